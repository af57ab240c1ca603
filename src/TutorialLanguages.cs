/// <summary>
/// Lists Korean (zero, the default) and English (one), in the same order as NetworkLanguages.
/// </summary>
public enum TutorialLanguages {
    Korean,
    English
}
