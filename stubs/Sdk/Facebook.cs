// Stand-in for the Facebook sign-in SDK (Facebook.Unity) as FirebaseManager uses it: Init, and a
// login that always signs in one fixed test account and hands back its access token.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
    }

    public class LoginResult
    {
        public AccessToken AccessToken { get; internal set; }
        public string Error { get; internal set; }
        public bool Cancelled { get; internal set; }
    }

    public static class FB
    {
        public const string TestUserId = "100000000000001";
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(Action onInitComplete)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<LoginResult> callback)
        {
            var result = new LoginResult();
            if (!IsInitialized) result.Error = "FB.Init has not been called";
            else
            {
                // Signs in the fixed test account at once, with no login dialog, and never sets
                // Cancelled; the real SDK asks the user and can report a cancel.
                AccessToken.CurrentAccessToken = new AccessToken { UserId = TestUserId, TokenString = "test-token-" + TestUserId };
                result.AccessToken = AccessToken.CurrentAccessToken;
                Console.WriteLine("[facebook] signed in test account " + TestUserId + " (" + string.Join(",", permissions ?? Array.Empty<string>()) + ")");
            }
            callback?.Invoke(result);
        }
    }
}
