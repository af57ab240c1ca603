/*
 * Holds the per-scene game settings edited in the inspector: the map being played, tuning for each
 * of the three maps, treasure and level-up odds, level particles and rarity colours. Awake
 * publishes the instance, marks the play type as single play in PlayerPrefs and picks the map from
 * the saved map number. SinglePlay, IsFourButton and IsZigzag read that state back for other
 * classes. The nested serializable classes only group inspector fields, apart from PreviousPass,
 * which turns an unlock requirement into a score key and a localized map name.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

namespace QuasaBex
{
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Set by each Awake with no duplicate check, so it refers to the most recently awakened
        /// GameManager.
        /// </summary>
        public static GameManager Instance;

        public static readonly string LOGIN_COUNT = "LOGIN_COUNT";
        /// <summary>
        /// PlayerPrefs key holding the play type; Awake writes it and SinglePlay compares it
        /// against the same literal.
        /// </summary>
        public static readonly string PLAYTYPE_KEY = "QUASABEX_PLAY_TYPE";

        [System.Serializable]
        public class LevelParticle
        {
            [Header("레벨2")]
            public GameObject level2;
            [Header("레벨5")]
            public GameObject level5;
            [Header("레벨8")]
            public GameObject level8;
            [Header("레벨10")]
            public GameObject level10;
        }

        [System.Serializable]
        public class CharacterLevelUp
        {
            [Header("레벨업 확률")]
            public int[] frequency;
        }

        [System.Serializable]
        public class DefaultSetting
        {
            [Header("유니크 캐릭터가 나올 확률")]
            [Range(0, 1)]
            public float uniqueFrequency;
            [Header("캐릭터의 기본 콤보 연결 시간")]
            public float maximumTimeToComboDelay;
        }

        [System.Serializable]
        public class PreviousPass
        {
            /// <summary>
            /// Names the map whose progress unlocks another map; the three values match the Map
            /// choices that IsZigzag and IsFourButton test.
            /// </summary>
            public enum Previous { Normal, Zigzag, FourColor }
            public Previous previousMap;

            public int passPalne;

            /// <summary>
            /// Maps the required map to the ScoreManager PlayerPrefs key of its high score, so the
            /// best score on that map can be looked up; an enum value outside the three cases gives
            /// an empty string.
            /// </summary>
            public string previousMapPlayerPrefab()
            {
                if (previousMap == Previous.Normal)
                {
                    return ScoreManager.NORMAL_HIGHSCORE;
                }
                else if (previousMap == Previous.Zigzag)
                {
                    return ScoreManager.ZIGZAG_HIGHSCORE;
                }
                else if (previousMap == Previous.FourColor)
                {
                    return ScoreManager.FOURCOLOR_HIGHSCORE;
                }
                return string.Empty;
            }

            /// <summary>
            /// Picks the required map's name in the language currently set on LanguageController. A
            /// language other than Korean or English yields an empty string, so a new language
            /// needs a branch in each of the three map cases.
            /// </summary>
            public string previousMapName()
            {
                if (previousMap == Previous.Normal)
                {
                    if (LanguageController.Instance.langs == Languages.Korean)
                    {
                        return LanguageController.Instance.mapName.normal.Korean;
                    }
                    else if (LanguageController.Instance.langs == Languages.English)
                    {
                        return LanguageController.Instance.mapName.normal.English;
                    }
                    else return string.Empty;
                }
                else if (previousMap == Previous.Zigzag)
                {
                    if (LanguageController.Instance.langs == Languages.Korean)
                    {
                        return LanguageController.Instance.mapName.zigzag.Korean;
                    }
                    else if (LanguageController.Instance.langs == Languages.English)
                    {
                        return LanguageController.Instance.mapName.zigzag.English;
                    }
                    else return string.Empty;
                }
                else if (previousMap == Previous.FourColor)
                {
                    if (LanguageController.Instance.langs == Languages.Korean)
                    {
                        return LanguageController.Instance.mapName.fourColor.Korean;
                    }
                    else if (LanguageController.Instance.langs == Languages.English)
                    {
                        return LanguageController.Instance.mapName.fourColor.English;
                    }
                    else return string.Empty;
                }
                return string.Empty;
            }
        }

        [System.Serializable]
        public class TreasureFrequency
        {
            [Header("코인이 나올 확률")]
            public float treasureCoinFrequency;
            [Header("레벨업 카드가 나올 확률")]
            public float treasureNormalLevelUpCardFrequency;
            [Header("확률 업 레벨업 카드가 나올 확률")]
            public float treasureGoldLevelUpCardFrequency;
            [Header("포인트가 나올 확률")]
            public float treasurePointFrequency;
            [Header("캐릭터가 나올 확률")]
            public float treasureCharacterFrequency;
        }

        [System.Serializable]
        public class Normal
        {
            [Header("맵 번호")]
            public int mapNumber;

            [Header("맵 컬러")]
            public Color mapColor;

            [Header("맵 테마 오브젝트")]
            public GameObject mapTheme;

            [Header("무료 맵")]
            public bool isFree;

            [Header("배경")]
            public GameObject environment;

            [Header("캐릭터 리스트 배경")]
            public GameObject charListEnvironment;

            [Header("캐릭터 선택 가능")]
            public bool chooseCharacter;

            /// <summary>
            /// Always returns the English name, whatever language LanguageController has selected;
            /// the Zigzag and FourColor versions do the same.
            /// </summary>
            public string mapName()
            {
                return LanguageController.Instance.mapName.normal.English;
            }

            [Header("지그재그 플레인이 나오는 레벨")]
            public int zigzagLevel;

            [Header("버튼 교환 플레인 장애물의 최소 간격")]
            public int minimumButtonChangerAmount;

            [Header("뒤로 돌아가기 장애물의 최소 간격")]
            public int minimumBackOffAmount;

            /// <summary>
            /// The initializers below are only defaults for a newly added component; once the
            /// object is saved, the inspector values are the ones used.
            /// </summary>
            [Header("플레인 총 파괴시간")]
            public float totalTimeToDestroyPlane = 15;

            /// <summary>
            /// Probabilities in this block are fractions, so 0.01 means 1% and 0.3 means 30%, as
            /// the quoted numbers in the headers show.
            /// </summary>
            [Header("무료 상자가 나올 확률 \"1%\"")]
            public float freeChestProbabilities = 0.01f;
            [Header("보물 상자가 나올 확률")]
            public float chestProbabilities = 0.01f;
            
            [Header("주사위(레벨업 카드)가 나올 확률 \"1%\"")]
            public float normalCardProbabilities = 0.01f;

            [Header("코인이 나올 확률 \"30%\"")]
            public float coinFrequency = 0.3f;
            [Header("증가하는 코인 수")]
            public int coin = 1;

            /// <summary>
            /// By default the obstacle chance starts at 0.1 and is capped at 0.4, which leaves room
            /// for (0.4 - 0.1) / 0.03 = 10 steps of the increase before the cap is reached.
            /// </summary>
            [Header("게임 시작할 때 장애물이 나올 확률 \"10%\"(계속 상승, 최대 장애물 확률까지)")]
            public float obstacleFrequency = 0.1f;
            [Header("장애물이 나올 확률 증가치 (플레인 100 당 증가치) \"3%\"")]
            public float obstacleFrequencyIncrease = 0.03f;
            [Header("최대 장애물이 나올 확률 \"40%\"")]
            public float maxObstacleFrequency = 0.4f;
            [Header("아이템이 나오는 최소 플레인 넘버 \"100\"")]
            public int minimumPlaneNumberOfCreateItem = 100;

            /// <summary>
            /// With the defaults this share is 0.5 of totalTimeToDestroyPlane = 15, which is 7.5
            /// seconds.
            /// </summary>
            [Header("일정 플레인에 도달했을 때 회복되는 시간 (전체 시간의 %) \"0.5f\"")]
            public float destroyTimeincreasePersent = 0.5f;
            [Header("콤보 성공시 증가하는 파괴 지연 시간(초) \"0.1초\"")]
            public float increaseComboTime = 0.1f;
        }

        [System.Serializable]
        public class Zigzag
        {
            [Header("맵 번호")]
            public int mapNumber = 1;

            [Header("맵 컬러")]
            public Color mapColor;

            [Header("맵 테마 오브젝트")]
            public GameObject mapTheme;

            [Header("무료 맵")]
            public bool isFree;

            /// <summary>
            /// Unlock condition for this map; Normal has neither this field nor point.
            /// </summary>
            [Header("지정맵의 일정 플레인을 통과해야 오픈 가능 조건")]
            public PreviousPass previousPass;

            [Header("포인트")]
            public int point;

            [Header("배경")]
            public GameObject environment;

            [Header("캐릭터 리스트 배경")]
            public GameObject charListEnvironment;

            [Header("캐릭터 선택 가능")]
            public bool chooseCharacter;

            public string mapName()
            {
                return LanguageController.Instance.mapName.zigzag.English;
            }

            /// <summary>
            /// Unlike Normal and FourColor, Zigzag has no zigzagLevel field.
            /// </summary>
            [Header("버튼 교환 플레인 장애물의 최소 간격")]
            public int minimumButtonChangerAmount;

            [Header("뒤로 돌아가기 장애물의 최소 간격")]
            public int minimumBackOffAmount;

            [Header("플레인 총 파괴시간")]
            public float totalTimeToDestroyPlane = 15;

            [Header("무료 상자가 나올 확률 \"1%\"")]
            public float freeChestProbabilities = 0.01f;
            [Header("보물 상자가 나올 확률")]
            public float chestProbabilities = 0.01f;

            [Header("주사위(레벨업 카드)가 나올 확률 \"1%\"")]
            public float normalCardProbabilities = 0.01f;

            [Header("코인이 나올 확률 \"30%\"")]
            public float coinFrequency = 0.3f;
            [Header("증가하는 코인 수")]
            public int coin = 2;

            [Header("게임 시작할 때 장애물이 나올 확률 \"10%\"(계속 상승, 최대 장애물 확률까지)")]
            public float obstacleFrequency = 0.1f;
            [Header("장애물이 나올 확률 증가치 (플레인 100 당 증가치) \"3%\"")]
            public float obstacleFrequencyIncrease = 0.03f;
            [Header("최대 장애물이 나올 확률 \"40%\"")]
            public float maxObstacleFrequency = 0.4f;
            [Header("아이템이 나오는 최소 플레인 넘버 \"100\"")]
            public int minimumPlaneNumberOfCreateItem = 100;

            [Header("일정 플레인에 도달했을 때 회복되는 시간 (전체 시간의 %) \"0.5f\"")]
            public float destroyTimeincreasePersent = 0.5f;
            [Header("콤보 성공시 증가하는 파괴 지연 시간(초) \"0.1초\"")]
            public float increaseComboTime = 0.1f;
        }

        [System.Serializable]
        public class FourColor
        {
            [Header("맵 번호")]
            public int mapNumber = 2;

            [Header("맵 컬러")]
            public Color mapColor;

            [Header("맵 테마 오브젝트")]
            public GameObject mapTheme;

            [Header("무료 맵")]
            public bool isFree;

            [Header("지정맵의 일정 플레인을 통과해야 오픈 가능 조건")]
            public PreviousPass previousPass;

            [Header("포인트")]
            public int point;

            [Header("배경")]
            public GameObject environment;

            [Header("캐릭터 리스트 배경")]
            public GameObject charListEnvironment;

            [Header("캐릭터 선택 가능")]
            public bool chooseCharacter;

            public string mapName()
            {
                return LanguageController.Instance.mapName.fourColor.English;
            }

            [Header("지그재그 플레인이 나오는 레벨")]
            public int zigzagLevel;

            [Header("버튼 교환 플레인 장애물의 최소 간격")]
            public int minimumButtonChangerAmount;

            [Header("뒤로 돌아가기 장애물의 최소 간격")]
            public int minimumBackOffAmount;

            [Header("플레인 총 파괴시간")]
            public float totalTimeToDestroyPlane = 15;

            [Header("무료 상자가 나올 확률 \"1%\"")]
            public float freeChestProbabilities = 0.01f;
            [Header("보물 상자가 나올 확률")]
            public float chestProbabilities = 0.01f;

            [Header("주사위(레벨업 카드)가 나올 확률 \"1%\"")]
            public float normalCardProbabilities = 0.01f;

            [Header("코인이 나올 확률 \"30%\"")]
            public float coinFrequency = 0.3f;
            [Header("증가하는 코인 수")]
            public int coin = 2;

            [Header("게임 시작할 때 장애물이 나올 확률 \"10%\"(계속 상승, 최대 장애물 확률까지)")]
            public float obstacleFrequency = 0.1f;
            [Header("장애물이 나올 확률 증가치 (플레인 100 당 증가치) \"3%\"")]
            public float obstacleFrequencyIncrease = 0.03f;
            [Header("최대 장애물이 나올 확률 \"40%\"")]
            public float maxObstacleFrequency = 0.4f;
            [Header("아이템이 나오는 최소 플레인 넘버 \"100\"")]
            public int minimumPlaneNumberOfCreateItem = 100;

            [Header("일정 플레인에 도달했을 때 회복되는 시간 (전체 시간의 %) \"0.5f\"")]
            public float destroyTimeincreasePersent = 0.5f;
            [Header("콤보 성공시 증가하는 파괴 지연 시간(초) \"0.1초\"")]
            public float increaseComboTime = 0.1f;
        }

        /// <summary>
        /// Nothing in this class reads this flag.
        /// </summary>
        [Header("테스트 (타임오버 외 게임오버가 되지 않는다)")]
        public bool tester = false;

        /// <summary>
        /// Reset overwrites this from the saved map number when that number is 0, 1 or 2; any other
        /// number keeps the value set in the inspector.
        /// </summary>
        [Header("플레이 중인 맵")]
        public Map map;

        [Header("캐릭터 레벨업 확률")]
        public CharacterLevelUp characterLevelUp;

        /// <summary>
        /// The five chances are separate floats; nothing here checks that they add up to 1.
        /// </summary>
        [Header("보물상자 확률 정보")]
        public TreasureFrequency treasureFrequency;

        [Header("캐릭터 레벨별 파티클")]
        public LevelParticle levelParticle;

        [Header("기본 설정")]
        public DefaultSetting defaultSetting;

        [Header("노멀맵 설정")]
        public Normal normal;

        [Header("지그재그맵 설정")]
        public Zigzag zigzag;

        [Header("4색맵 설정")]
        public FourColor fourColor;

        [Header("색상표")]
        [Header("일반 색상")]
        public Color normalColor;
        [Header("유니크 색상")]
        public Color uniqueColor;

        /// <summary>
        /// 싱글 플레이일 경우
        /// </summary>
        /// <returns></returns>
        public bool SinglePlay()
        {
            // Compares against the exact literal that Awake stores, so a missing key or any other
            // value gives false.
            if (PlayerPrefs.GetString(PLAYTYPE_KEY) == "SINGLEPLAY")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 4버튼 플레이인지 체크
        /// </summary>
        /// <returns></returns>
        public bool IsFourButton()
        {
            // Only the FourColor map uses the four-button layout; Normal and Zigzag both give
            // false.
            if (map == Map.FourColor) return true;
            return false;
        }

        /// <summary>
        /// 지그재그 모드인지 체크
        /// </summary>
        /// <returns></returns>
        public bool IsZigzag()
        {
            if (map == Map.Zigzag) return true;
            return false;
        }

        void Awake()
        {
            Instance = this;

            // Written before anything else in this scene can call SinglePlay, so SinglePlay
            // returns true from here on unless other code changes the key.
            PlayerPrefs.SetString(PLAYTYPE_KEY, "SINGLEPLAY");

            // Requires SoundManager.Instance to be set already, because the Awake order between
            // objects is not fixed; if it is still null, this line throws.
            SoundManager.Instance.currentScene = CurrentScene.Main;

            // Unity also calls a method named Reset in the editor when the component is added or
            // reset, so the map is derived from PlayerPrefs then as well.
            Reset();
        }

        void OnEnable()
        {
            // Subscribes to the static PlayerController event while enabled; OnDisable removes the
            // handler, so a disabled or destroyed manager stops receiving game events.
            PlayerController.NewGameEvent += NewGameEvent;
        }

        void OnDisable()
        {
            PlayerController.NewGameEvent -= NewGameEvent;
        }

        /// <summary>
        /// 초기 맵 설정
        /// </summary>
        void Reset()
        {
            // GetInt returns 0 for a missing key, so a first launch starts on the Normal map.
            switch (PlayerPrefs.GetInt(MapController.CURRENT_MAP))
            {
                case 0: map = Map.Normal; break;
                case 1: map = Map.Zigzag; break;
                case 2: map = Map.FourColor; break;
            }
        }

        void NewGameEvent(GameEvent newGameEvent)
        {
            switch (newGameEvent)
            {
                // 플레이어 시작시
                case GameEvent.Start:    break;

                // 게임 일시정지시
                case GameEvent.Pause:    break;

                // 게임 오버시
                case GameEvent.GameOver: break;
            }
        }
    }
}
