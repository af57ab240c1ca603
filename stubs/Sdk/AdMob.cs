// Stand-in for the rewarded-video ad SDK that AdMobManager uses: loading always succeeds, showing
// displays nothing and reports the ad watched to its end (the reward, then the close).
using System;

namespace MobileAds
{
    public class Reward
    {
        public string Type;
        public double Amount;
    }

    public class RewardedAd
    {
        public readonly string AdUnitId;
        bool loaded;

        public event Action OnAdLoaded;
        public event Action<Reward> OnUserEarnedReward;
        public event Action OnAdClosed;

        public RewardedAd(string adUnitId) { AdUnitId = adUnitId; }

        public bool IsLoaded() => loaded;

        public void LoadAd()
        {
            loaded = true;
            OnAdLoaded?.Invoke();
        }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("[ads] rewarded ad shown: " + AdUnitId);
            OnUserEarnedReward?.Invoke(new Reward { Type = "reward", Amount = 1 });
            OnAdClosed?.Invoke();
        }
    }
}
