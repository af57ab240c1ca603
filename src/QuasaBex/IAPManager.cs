/*
 * Turns purchase callbacks into rewards: each Cash method grants a fixed number of rainbow
 * diamonds, an ads pass, or both, through the RainbowDiamondManager and AdsPassManager singletons,
 * which must exist when the method runs.
 */
using UnityEngine;

namespace QuasaBex
{
    public class IAPManager : MonoBehaviour
    {
        public static IAPManager Instance;

        void Awake()
        {
            Instance = this;
        }

        public void CashRainbowDiamond1()
        {
            RainbowDiamondManager.Instance.AddRainbowDiamonds(1);
        }

        public void CashRainbowDiamond6()
        {
            RainbowDiamondManager.Instance.AddRainbowDiamonds(6);
        }

        public void CashRainbowDiamond12()
        {
            RainbowDiamondManager.Instance.AddRainbowDiamonds(12);
            // The 12-diamond pack is the only one that also turns on the ads pass.
            AdsPassManager.Instance.OnAdsPass();
        }

        public void CashAdsPass()
        {
            AdsPassManager.Instance.OnAdsPass();
        }
    }
}
