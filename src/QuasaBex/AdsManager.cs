/*
 * Shows Unity Ads video ads through one persistent instance that initializes the Ads SDK in Start.
 * ShowAd and ShowRewardedAd each play an ad from their own placement when it is ready, passing a
 * result callback. Each callback maps the SDK's ShowResult to an AdEvent and raises one of two
 * static events, so listeners subscribe to the events rather than holding the instance. If a
 * placement is not ready, the call only logs and no event is raised.
 */
using UnityEngine;
using UnityEngine.Advertisements;

namespace QuasaBex
{
    public class AdEventArgs
    {
        public AdEvent adEvent;
    }

    public class AdsManager : MonoBehaviour
    {
        /// <summary>
        /// Both events start with a no-op handler, so the callbacks below can raise them without a
        /// null check. They are static, so a subscriber does not need the instance.
        /// </summary>
        public static event System.Action<AdEventArgs> NewRewardedAdEvent = (AdEventArgs a) => { };
        public static event System.Action<AdEventArgs> NewRewardedVideoAdEvent = (AdEventArgs a) => { };

        /// <summary>
        /// Set by the first AdsManager to run Awake; later copies destroy themselves before they
        /// can overwrite it.
        /// </summary>
        public static AdsManager Instance;

        /// <summary>
        /// Placement ids passed to IsReady and Show; they must match the placements configured for
        /// the game.
        /// </summary>
        private const string REWARDEDVIDEO = "rewardedVideo";
        private const string VIDEO = "video";
        private string unityAdsGameId = "YOUR_UNITY_ADS_GAME_ID";

        void Awake()
        {
            // Unity's bool conversion treats a destroyed instance as false, so a new manager can
            // take over after the old one is gone.
            if (Instance)
            {
                DestroyImmediate(gameObject);
            }
            else
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            }

        }

        private void Start()
        {
            // Placements report ready only after this initialization, so Show calls made earlier
            // take the not-ready branch.
            Advertisement.Initialize(unityAdsGameId);
        }
        public void ShowAd()
        {
        
            // Returning here means the result callback never runs, so listeners get no event for
            // this attempt.
            if (!Advertisement.IsReady(VIDEO))
            {
                Debug.Log("Ads not ready for default zone");
                return;
            }

            // The SDK calls resultCallback once the ad ends, which is how a result reaches the
            // events.
            var options = new ShowOptions { resultCallback = VideoAdShowResult };
      

            Advertisement.Show(VIDEO, options);
        }

        public void ShowRewardedAd()
        {
            if (!Advertisement.IsReady(REWARDEDVIDEO))
            {
                Debug.Log(string.Format("Ads not ready for zone '{0}'", REWARDEDVIDEO));
                return;
            }

            var options = new ShowOptions { resultCallback = RewardedVideoAdShowResult };
        
            Advertisement.Show(REWARDEDVIDEO, options);
        }


        /// <summary>
        /// Handles results of the plain video placement: Finished maps to Displayed, Skipped to
        /// Skipped, Failed to Failed, and each is raised on NewRewardedAdEvent.
        /// </summary>
        void VideoAdShowResult(ShowResult result)
        {
            AdEventArgs arg = new AdEventArgs();
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("The ad was successfully shown.");
                    arg.adEvent = AdEvent.Displayed;
                    NewRewardedAdEvent(arg);

                    break;
                case ShowResult.Skipped:
                    Debug.Log("The ad was skipped before reaching the end.");
                    arg.adEvent = AdEvent.Skipped;
                    NewRewardedAdEvent(arg);

                    break;
                case ShowResult.Failed:
                    Debug.LogError("The ad failed to be shown.");
                    arg.adEvent = AdEvent.Failed;
                    NewRewardedAdEvent(arg);
                    break;
            }
        }

        /// <summary>
        /// Handles results of the rewarded placement; only Finished maps to ShouldRewardVideo, so
        /// listeners should grant a reward on that value alone.
        /// </summary>
        void RewardedVideoAdShowResult(ShowResult result)
        {

            AdEventArgs arg = new AdEventArgs();
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("The ad was successfully shown.");
                    arg.adEvent = AdEvent.ShouldRewardVideo;
                    NewRewardedVideoAdEvent(arg);
                    break;
                case ShowResult.Skipped:
                    Debug.Log("The ad was skipped before reaching the end.");
                    arg.adEvent = AdEvent.Skipped;
                    NewRewardedVideoAdEvent(arg);
                    break;
                case ShowResult.Failed:
                    Debug.LogError("The ad failed to be shown.");
                    arg.adEvent = AdEvent.Failed;
                    NewRewardedVideoAdEvent(arg);
                    break;
            }
        }
    }
}
