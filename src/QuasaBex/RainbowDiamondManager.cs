/*
 * Keeps a persistent rainbow diamond count. It loads the count from PlayerPrefs, and after every
 * add or remove it saves the count, raises RainbowDiamondUpdated with the old and new values, and
 * asks FirebaseManager to record item data.
 */
using UnityEngine;

namespace QuasaBex
{
    public class RainbowDiamondManager : MonoBehaviour
    {
        public static event System.Action<int, int> RainbowDiamondUpdated = (_a, _b) => { };
        public static RainbowDiamondManager Instance;

        public int RainbowDiamonds { get; private set; }
        [SerializeField]
        private const string RAINBOWDIAMONDS = "RAINBOWDIAMONDS";

        private void Awake()
        {
            // Runs before the singleton check, so even a duplicate about to be destroyed reads
            // PlayerPrefs; a missing key gives 0.
            Reset();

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

        public void Reset()
        {
            RainbowDiamonds = 0;
            RainbowDiamonds = PlayerPrefs.GetInt(RAINBOWDIAMONDS);
        }

        public void AddRainbowDiamonds(int amount)
        {
            int before = RainbowDiamonds;
            // For example, with 40 held, AddRainbowDiamonds(10) saves 50 and raises (40, 50)
            // before the remote record.
            RainbowDiamonds += amount;
            PlayerPrefs.SetInt(RAINBOWDIAMONDS, RainbowDiamonds);
            RainbowDiamondUpdated(before, RainbowDiamonds);
            FirebaseManager.Instance.RecordingItemData();
        }

        public void RemoveRainbowDiamonds(int amount)
        {
            int before = RainbowDiamonds;
            RainbowDiamonds -= amount;
            PlayerPrefs.SetInt(RAINBOWDIAMONDS, RainbowDiamonds);
            RainbowDiamondUpdated(before, RainbowDiamonds);
            FirebaseManager.Instance.RecordingItemData();
        }
    }
}
