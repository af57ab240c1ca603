// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi) as the game
// calls it: sign-in always succeeds, reported scores are kept (best per leaderboard) and printed,
// the leaderboard UI prints a line.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : UnityEngine.SocialPlatforms.ISocialPlatform
    {
        static PlayGamesPlatform instance;
        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            // The configuration is ignored; a new platform replaces any earlier one and drops its
            // sign-in state and its kept scores.
            instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            UnityEngine.Social.Active = Instance;
            return Instance;
        }

        bool signedIn;
        readonly Dictionary<string, long> best = new Dictionary<string, long>();

        public void Authenticate(Action<bool> callback)
        {
            // Always succeeds at once with no account prompt, where the real plugin can fail or be
            // cancelled.
            signedIn = true;
            Console.WriteLine("[gpgs] signed in");
            if (callback != null) callback(true);
        }

        public bool IsAuthenticated() { return signedIn; }

        public void SignOut() { signedIn = false; }

        public void ReportScore(long score, string leaderboardId, Action<bool> callback)
        {
            if (signedIn)
            {
                long old;
                if (!best.TryGetValue(leaderboardId ?? "", out old) || score > old) best[leaderboardId ?? ""] = score;
                Console.WriteLine("[gpgs] score " + leaderboardId + " " + score);
            }
            if (callback != null) callback(signedIn);
        }

        /// <summary>The best score kept for a leaderboard (0 if none was reported).</summary>
        public long BestScore(string leaderboardId)
        {
            long value;
            return best.TryGetValue(leaderboardId ?? "", out value) ? value : 0;
        }

        public void ShowLeaderboardUI() { Console.WriteLine("[gpgs] leaderboard UI"); }
    }
}
