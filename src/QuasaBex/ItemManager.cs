/*
 * Tracks five persistent item counts, each saved under its own PlayerPrefs key and announced
 * through its own static event with the count before and after the change. Start reloads all five
 * from PlayerPrefs, and every Add and Remove writes the new value straight back and then raises
 * the event. Card, gold card and popgun changes also ask FirebaseManager to record item data. The
 * first instance persists across scene loads, and later copies are destroyed in Awake before their
 * Start can run.
 */
using UnityEngine;

namespace QuasaBex
{
    public class ItemManager : MonoBehaviour
    {
        /// <summary>
        /// Each event starts with an empty handler, so the methods below raise it without checking
        /// for subscribers.
        /// </summary>
        public static event System.Action<int, int> UniqueChangerUpdated = (_a, _b) => { };
        public static event System.Action<int, int> NormalChangerUpdated = (_a, _b) => { };
        public static event System.Action<int, int> NormalCardUpdated = (_a, _b) => { };
        public static event System.Action<int, int> GoldCardUpdated = (_a, _b) => { };
        public static event System.Action<int, int> PopgunUpdated = (_a, _b) => { };
        public static ItemManager Instance;

        public int NormalChanger { get; private set; }
        public int UniqueChanger { get; private set; }
        public int NormalCard { get; private set; }
        public int GoldCard { get; private set; }
        public int Popgun { get; private set; }
        /// <summary>
        /// These strings are the PlayerPrefs keys, so renaming one makes its saved count read as 0
        /// on the next Reset.
        /// </summary>
        private const string UNIQUECHANGER = "UNIQUE CHANGER";
        private const string NORMALCHANGER = "NORMAL CHANGER";
        private const string NORMALCARD = "NORMAL CARD";
        private const string GOLDCARD = "GOLD CARD";
        private const string POPGUN = "POPGUN";

        [Header("주사위(레벨업 카드)")]
        public GameObject normalCard;

        [Header("최고 점수 왕관 프리팹")]
        public GameObject highScorePrefab;

        private void Awake()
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
            Reset();
        }

        /// <summary>
        /// Reads every count from PlayerPrefs and gives 0 for any key never written, as on a first
        /// launch.
        /// </summary>
        public void Reset()
        {
            UniqueChanger = PlayerPrefs.GetInt(UNIQUECHANGER, 0);
            NormalChanger = PlayerPrefs.GetInt(NORMALCHANGER, 0);
            GoldCard = PlayerPrefs.GetInt(GOLDCARD, 0);
            NormalCard = PlayerPrefs.GetInt(NORMALCARD, 0);
            Popgun = PlayerPrefs.GetInt(POPGUN, 0);
        }

        public void AddUniqueChanger(int amount)
        {
            int before = UniqueChanger;
            // The amount is applied as given with no range check: with 2 held, AddUniqueChanger(3)
            // saves 5 and raises (2, 5).
            UniqueChanger += amount;
            PlayerPrefs.SetInt(UNIQUECHANGER, UniqueChanger);
            UniqueChangerUpdated(before, UniqueChanger);
        }

        public void RemoveUniqueChanger(int amount)
        {
            int before = UniqueChanger;
            // Returns early without saving or raising the event when the count is already 0 or
            // below.
            if (before <= 0) return;
            UniqueChanger -= amount;
            PlayerPrefs.SetInt(UNIQUECHANGER, UniqueChanger);
            UniqueChangerUpdated(before, UniqueChanger);
        }

        public void AddNormalChanger(int amount)
        {
            int before = NormalChanger;
            NormalChanger += amount;
            PlayerPrefs.SetInt(NORMALCHANGER, NormalChanger);
            NormalChangerUpdated(before, NormalChanger);
        }

        public void RemoveNormalChanger(int amount)
        {
            int before = NormalChanger;
            if (before <= 0) return;
            NormalChanger -= amount;
            PlayerPrefs.SetInt(NORMALCHANGER, NormalChanger);
            NormalChangerUpdated(before, NormalChanger);
        }

        /// <summary>
        /// Unlike the changer methods, this one and the gold card and popgun methods call
        /// FirebaseManager.Instance.RecordingItemData after the save and the event, so that
        /// singleton must exist whenever they run.
        /// </summary>
        public void AddNormalCard(int amount)
        {
            int before = NormalCard;
            NormalCard += amount;
            PlayerPrefs.SetInt(NORMALCARD, NormalCard);
            NormalCardUpdated(before, NormalCard);
            FirebaseManager.Instance.RecordingItemData();
        }

        public void RemoveNormalCard(int amount)
        {
            int before = NormalCard;
            if (before <= 0) return;
            NormalCard -= amount;
            PlayerPrefs.SetInt(NORMALCARD, NormalCard);
            NormalCardUpdated(before, NormalCard);
            FirebaseManager.Instance.RecordingItemData();
        }

        public void AddGoldCard(int amount)
        {
            int before = GoldCard;
            GoldCard += amount;
            PlayerPrefs.SetInt(GOLDCARD, GoldCard);
            GoldCardUpdated(before, GoldCard);
            FirebaseManager.Instance.RecordingItemData();
        }

        public void RemoveGoldCard(int amount)
        {
            int before = GoldCard;
            if (before <= 0) return;
            GoldCard -= amount;
            PlayerPrefs.SetInt(GOLDCARD, GoldCard);
            GoldCardUpdated(before, GoldCard);
            FirebaseManager.Instance.RecordingItemData();
        }

        public void AddPopgun(int amount)
        {
            int before = Popgun;
            Popgun += amount;
            PlayerPrefs.SetInt(POPGUN, Popgun);
            PopgunUpdated(before, Popgun);
            FirebaseManager.Instance.RecordingItemData();
        }

        /// <summary>
        /// Has the same early return as the other Remove methods, so nothing is saved, raised or
        /// recorded remotely when the count is 0 or below.
        /// </summary>
        public void RemovePopgun(int amount)
        {
            int before = Popgun;
            if (before <= 0) return;
            Popgun -= amount;
            PlayerPrefs.SetInt(POPGUN, Popgun);
            PopgunUpdated(before, Popgun);
            FirebaseManager.Instance.RecordingItemData();
        }
    }
}
