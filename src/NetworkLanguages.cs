/// <summary>
/// Lists two languages: Korean is zero and therefore the default, and English is one.
/// </summary>
public enum NetworkLanguages {
    Korean,
    English
}
