/// <summary>
/// Holds a compile-time leaderboard identifier string that any code can read without an instance.
/// </summary>
public static class GPGSIds {
  public const string leaderboard_space_of_the_unknown = "YOUR_LEADERBOARD_ID";
}
