/*
 * Holds the player's coin balance, stored in PlayerPrefs under COINS. It also keeps two pending
 * amounts, ResultCoins and FreeCoins, in memory until SaveCoinsInPlay or SaveCoinsInFree folds
 * them into the balance. Each balance change writes PlayerPrefs and fires CoinsUpdated with the
 * old and new totals. The save methods also feed their amount into DailyRewardManager's daily coin
 * total.
 */
using UnityEngine;
using UnityEngine.Events;

namespace QuasaBex
{
    public class CoinManager : MonoBehaviour
    {
        //------------------------------// Coins Manager //------------------------------//
        public static CoinManager Instance;

        public int Coins { get; private set; }
        public int ResultCoins { get; private set; }
        public int FreeCoins { get; private set; }
        
    	[SerializeField]
    	private const string COINS = "COINS";

        //------------------------------// Method //------------------------------//
        private void Awake()
        {
            Reset();
            //복제 방지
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

        private void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable keeps the static ad events from
            // calling a disabled instance.
            AdsManager.NewRewardedAdEvent += AdsResultCallback;
            AdsManager.NewRewardedVideoAdEvent += AdsResultCallback;
        }

        private void OnDisable()
        {
            AdsManager.NewRewardedAdEvent -= AdsResultCallback;
            AdsManager.NewRewardedVideoAdEvent -= AdsResultCallback;
        }

        /// <summary>
        /// Clears both pending amounts, so any unsaved play or free coins are dropped; the balance
        /// is reloaded from PlayerPrefs and is 0 if none is stored.
        /// </summary>
        public void Reset()
        {
            ResultCoins = 0;
            FreeCoins = 0;

            Coins = PlayerPrefs.GetInt(COINS);
        }

        public void AddCoins(int amount)
        {
            var oldCoins = Coins;
            Coins = Coins + amount;

            PlayerPrefs.SetInt(COINS, Coins);
            CoinsUpdated.Invoke(oldCoins, Coins);

            /////////////// 기록 /////////////
            FirebaseManager.Instance.RecordingItemData();
            /////////////// 기록 /////////////
        }

        public void RemoveCoins(int amount)
        {
            var oldCoins = Coins;
            // There is no lower bound, so removing more than the balance stores a negative number.
            Coins = Coins - amount;

            PlayerPrefs.SetInt(COINS, Coins);
            CoinsUpdated.Invoke(oldCoins, Coins);
        }

        public void AdsResultCallback(AdEventArgs eventArgs)
        {
            switch (eventArgs.adEvent)
            {
                case AdEvent.Displayed:
                    break;

                case AdEvent.ShouldRewardVideo:
                    break;

                case AdEvent.Skipped:
                    break;

                case AdEvent.Failed:
                    break;
            }
        }

        //게임 플레이 대한 코인
        public void AddCoinsInPlay(int amount)
        {
            ResultCoins += amount;
        }

        public void SaveCoinsInPlay()
        {
            var oldCoins = Coins;
            Coins += ResultCoins;
            // Adding to the daily total can reach the daily goal, and that reward calls AddCoins
            // inside this method. Example: with a balance of 100, ResultCoins of 50 and a goal
            // reward of 200, the nested event reports 150 to 350, then this method's event reports
            // 100 to 350.
            AddDailyCoins(ResultCoins);
            ResultCoins = 0;

            PlayerPrefs.SetInt(COINS, Coins);
            CoinsUpdated.Invoke(oldCoins, Coins);

            /////////////// 기록 /////////////
            FirebaseManager.Instance.RecordingItemData();
            /////////////// 기록 /////////////
        }

        //부스터아이템 같은 선택에 대한 득을 보는 코인
        public void AddCoinsInFree(int amount)
        {
            FreeCoins += amount;
        }

        public void SaveCoinsInFree()
        {
            var oldCoins = Coins;
            Coins += FreeCoins;
            AddDailyCoins(FreeCoins);
            FreeCoins = 0;

            PlayerPrefs.SetInt(COINS, Coins);
            CoinsUpdated.Invoke(oldCoins, Coins);

            /////////////// 기록 /////////////
            FirebaseManager.Instance.RecordingItemData();
            /////////////// 기록 /////////////
        }

        public void AddDailyCoins(int amount)
        {
            DailyRewardManager.Instance.AddTodayCoins(amount);
        }

        /// <summary>
        /// Starts with an empty delegate, so Invoke works even with no subscribers.
        /// </summary>
        public static event System.Action<int, int> CoinsUpdated = delegate { };
    }
}
