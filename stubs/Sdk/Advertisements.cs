// Stand-in for the Unity Ads legacy API (UnityEngine.Advertisements) as AdsManager calls it:
// an ad that shows nothing and reports itself watched to its end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool initialized;

        public static void Initialize(string gameId) { initialized = true; }

        public static bool IsReady(string placementId) { return initialized; }

        public static void Show(string placementId, ShowOptions options)
        {
            if (initialized) Console.WriteLine("[ads] shown " + placementId);
            if (options != null && options.resultCallback != null)
                options.resultCallback(initialized ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}
