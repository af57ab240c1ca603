using UnityEngine;

namespace QuasaBex
{
    /// <summary>
    /// Holds the saved multiplayer record: wins, losses and the best round time of each map. A round
    /// time is in seconds and lower is better; a map never won reads NO_RECORD, so any win beats it.
    /// </summary>
    public class NetworkRecordManager : MonoBehaviour
    {
        public static NetworkRecordManager Instance;

        public static readonly string NETWORK_WIN = "NETWORK_WIN";
        public static readonly string NETWORK_LOSE = "NETWORK_LOSE";
        public static readonly string NETWORK_NORMAL_RECORD = "NETWORK_NORMAL_RECORD";
        public static readonly string NETWORK_ZIGZAG_RECORD = "NETWORK_ZIGZAG_RECORD";
        public static readonly string NETWORK_FOURCOLOR_RECORD = "NETWORK_FOURCOLOR_RECORD";

        public const float NO_RECORD = 9999f;

        public int NetworkWin { get; private set; }
        public int NetworkLose { get; private set; }
        public float NetworkNormalRecord { get; private set; }
        public float NetworkZigzagRecord { get; private set; }
        public float NetworkFourColorRecord { get; private set; }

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

        public void Reset()
        {
            NetworkWin = PlayerPrefs.GetInt(NETWORK_WIN, 0);
            NetworkLose = PlayerPrefs.GetInt(NETWORK_LOSE, 0);
            NetworkNormalRecord = PlayerPrefs.GetFloat(NETWORK_NORMAL_RECORD, NO_RECORD);
            NetworkZigzagRecord = PlayerPrefs.GetFloat(NETWORK_ZIGZAG_RECORD, NO_RECORD);
            NetworkFourColorRecord = PlayerPrefs.GetFloat(NETWORK_FOURCOLOR_RECORD, NO_RECORD);
        }

        public void AddNetworkWin(int amount)
        {
            NetworkWin += amount;
            PlayerPrefs.SetInt(NETWORK_WIN, NetworkWin);
        }

        /// <summary>
        /// A loss is counted when a match starts and taken back when it is won.
        /// </summary>
        public void AddNetworkLose(int amount)
        {
            NetworkLose += amount;
            PlayerPrefs.SetInt(NETWORK_LOSE, NetworkLose);
        }

        public void RemoveNetworkLose(int amount)
        {
            NetworkLose -= amount;
            PlayerPrefs.SetInt(NETWORK_LOSE, NetworkLose);
        }

        /// <summary>
        /// The caller checks that the time beats the map's record; these only store it.
        /// </summary>
        public void NewRecordNetworkNormal(float record)
        {
            NetworkNormalRecord = record;
            PlayerPrefs.SetFloat(NETWORK_NORMAL_RECORD, record);
        }

        public void NewRecordNetworkZigzag(float record)
        {
            NetworkZigzagRecord = record;
            PlayerPrefs.SetFloat(NETWORK_ZIGZAG_RECORD, record);
        }

        public void NewRecordNetworkFourColor(float record)
        {
            NetworkFourColorRecord = record;
            PlayerPrefs.SetFloat(NETWORK_FOURCOLOR_RECORD, record);
        }
    }
}
