using UnityEngine;
using MobileAds;

namespace QuasaBex
{
    /// <summary>
    /// Shows the rewarded video for players without the ads pass. The reward does what the ads-pass
    /// branch beside each caller does: in single play the run's coins are banked and the result shows
    /// them collected; in multiplayer NetworkUIController.AfterAdsReward lets the game-end buttons go on.
    /// </summary>
    public class AdMobManager : MonoBehaviour
    {
        public static AdMobManager Instance;

        private string rewardAdUnitId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";

        private RewardedAd rewardedAd;
        private bool showWhenLoaded;
        private bool isSinglePlay;

        void Awake()
        {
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
            RequestRewardAd();
        }

        /// <summary>
        /// A fresh ad is loaded after each one closes, so the next show has one ready.
        /// </summary>
        private void RequestRewardAd()
        {
            rewardedAd = new RewardedAd(rewardAdUnitId);
            rewardedAd.OnAdLoaded += HandleAdLoaded;
            rewardedAd.OnUserEarnedReward += HandleUserEarnedReward;
            rewardedAd.OnAdClosed += RequestRewardAd;
            rewardedAd.LoadAd();
        }

        /// <summary>
        /// singlePlay picks the reward: true from the single-play result, false from a match end.
        /// </summary>
        public void ShowRewardAd(bool singlePlay)
        {
            isSinglePlay = singlePlay;
            if (rewardedAd != null && rewardedAd.IsLoaded())
            {
                rewardedAd.Show();
            }
            else
            {
                Debug.Log("Reward ad not ready, loading");
                showWhenLoaded = true;
                if (rewardedAd == null) RequestRewardAd();
                else rewardedAd.LoadAd();
            }
        }

        private void HandleAdLoaded()
        {
            if (showWhenLoaded)
            {
                showWhenLoaded = false;
                rewardedAd.Show();
            }
        }

        private void HandleUserEarnedReward(Reward reward)
        {
            if (isSinglePlay)
            {
                CoinManager.Instance.SaveCoinsInPlay();
                if (GameObject.Find("UI Controller") != null)
                {
                    UIController uiController = GameObject.Find("UI Controller").GetComponent<UIController>();
                    uiController.completeResultCoinPanel.SetActive(true);
                    uiController.resultCoinPanel.SetActive(false);
                }
            }
            else
            {
                NetworkUIController.Instance.AfterAdsReward();
            }
        }
    }
}
