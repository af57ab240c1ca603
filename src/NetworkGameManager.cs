/*
 * Runs a two-player or solo race over Photon PUN: it holds match settings, builds each round's
 * course and judges every round up to the end of the match. GameStart places the map theme, clears
 * old planes and spawns the player. In two-player mode only the master picks four distinct plane
 * prefabs and generates the course one plane at a time, and each plane's settings go to the other
 * client by RPC so both build the same course. Obstacle positions and types are drawn on one side
 * and pushed by RPC, and flags are set once the counts reach ObstacleAmount. When a player's plane
 * index reaches MaxPlaneAmount, the master decides the round through a chain of RPCs. It then
 * shows the final panels or picks an unplayed map and restarts. Other scripts share state through
 * public fields and the static Instance assigned in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using QuasaBex;

public class NetworkGameManager : Photon.PunBehaviour
{
    /// <summary>
    /// Values passed to NewGameEvent: GameStart sets Play and CRGameEnd sets GameOver when the
    /// whole match is decided.
    /// </summary>
    public enum State
    {
        Lobby,
        Ready,
        Play,
        GameOver
    }
    /// <summary>
    /// Awake overwrites the inspector choice with Random, so any value set in the scene does not
    /// survive start-up.
    /// </summary>
    public enum Matching
    {
        Random,
        WithFriend
    }

    /// <summary>
    /// PlayerPrefs key for the player's display name: SetMultiplayName writes it, and MyPlayerName
    /// and the name input field read it.
    /// </summary>
    public static readonly string MULTIPLAYNAME_KEY = "QUASABEX_MULTIPLAY_NAME";
    /// <summary>
    /// PlayerPrefs key counting scene starts; Start prompts for a name while it is 0 and then
    /// increments it.
    /// </summary>
    public static readonly string MULTIPLAYLOGINCOUNT_KEY = "QUASABEX_MULTIPLAY_LOGIN_COUNT";
    /// <summary>
    /// SinglePlay compares the stored value to "SINGLEPLAY"; Awake writes "MULTIPLAY" here.
    /// </summary>
    public static readonly string PLAYTYPE_KEY = "QUASABEX_PLAY_TYPE";
    public static readonly string MULTIPLAY_MATCH = "QUASABEX_MULTIPLAY_MATCH";

    /// <summary>
    /// Each event starts with an empty handler, so raising it with no subscribers does not throw a
    /// NullReferenceException.
    /// </summary>
    public static event System.Action<State> NewGameEvent = (State a) => { };
    public static event System.Action<bool> NetworkCaptureEvent = (bool a) => { };
    public static event System.Action<int> FourColorButtonChangerEvent = (int a) => { };
    /// <summary>
    /// The order matters: RoundMapSetting and RPCMapRefresh send maps over the network as 0, 1 and
    /// 2 in this order.
    /// </summary>
    public enum GameMap
    {
        Normal,
        Zigzag,
        FourColor
    }

    #region Public Variable : normal, zigzag, fourColor, afterAds
    /// <summary>
    /// Per-map tuning that MaxPlaneAmount, ObstacleAmount, MinPlaneNumber and MaxPlaneNumber read
    /// when gameMap is Normal. minPlaneNumber and maxPlaneNumber feed an integer Random.Range whose
    /// upper bound is exclusive, so the defaults 5 and 10 give straight runs of 5 to 9 planes
    /// between turns.
    /// </summary>
    [System.Serializable]
    public class Normal
    {
        [Header("맵 컬러")]
        public Color mapColor;
        [Header("맵 테마")]
        public GameObject mapTheme;
        [Header("맵 플레인 수")]
        public int maxPlaneAmount;
        [Header("한 게임당 장애물 수")]
        public int obstacleAmount = 15;
        [Header("방향 전환되어 생성되는 플레인의 최소범위와 최대범위")]
        public int minPlaneNumber = 5;
        public int maxPlaneNumber = 10;
    }

    /// <summary>
    /// Same layout as Normal; the getters read it when gameMap is Zigzag.
    /// </summary>
    [System.Serializable]
    public class Zigzag
    {
        [Header("맵 컬러")]
        public Color mapColor;
        [Header("맵 테마")]
        public GameObject mapTheme;
        [Header("맵 플레인 수")]
        public int maxPlaneAmount;
        [Header("한 게임당 장애물 수")]
        public int obstacleAmount = 15;
        [Header("방향 전환되어 생성되는 플레인의 최소범위와 최대범위")]
        public int minPlaneNumber = 5;
        public int maxPlaneNumber = 10;
    }

    /// <summary>
    /// Same layout as Normal; the getters read it when gameMap is FourColor.
    /// </summary>
    [System.Serializable]
    public class FourColor
    {
        [Header("맵 컬러")]
        public Color mapColor;
        [Header("맵 테마")]
        public GameObject mapTheme;
        [Header("맵 플레인 수")]
        public int maxPlaneAmount;
        [Header("한 게임당 장애물 수")]
        public int obstacleAmount = 15;
        [Header("방향 전환되어 생성되는 플레인의 최소범위와 최대범위")]
        public int minPlaneNumber = 5;
        public int maxPlaneNumber = 10;
    }

    /// <summary>
    /// MapSetting instantiates exactly one of these three prefabs, chosen by gameMap, under
    /// parentEnvironment.
    /// </summary>
    [System.Serializable]
    public class MapPrefabs
    {
        public GameObject normal;
        public GameObject zigzag;
        public GameObject fourColor;
    }

    [System.Serializable]
    public class AfterAdsPercentage
    {
        [Header("코인이 나올 확률")]
        public float coin;
        [Header("주사위가 나올 확률")]
        public float dice;
        [Header("골드주사위가 나올 확률")]
        public float goldDice;
        [Header("포인트가 나올 확률")]
        public float point;
        [Header("무지개 다이아몬드가 나올 확률")]
        public float rainbowDiamond;
    }

    [System.Serializable]
    public class RewardItemAmount
    {
        [Header("지급되는 코인 수량")]
        public int coinAmount;
        [Header("지급되는 주사위 수량")]
        public int diceAmount;
        [Header("지급되는 골드주사위 수량")]
        public int goldDiceAmount;
        [Header("지급되는 포인트 수량")]
        public int pointAmount;
        [Header("지급되는 무지개 다이아몬드 수량")]
        public int rainbowDiamondAmount;
    }
    #endregion
    #region Static Variable : instance
    /// <summary>
    /// Assigned in Awake, so each new manager replaces the previous reference.
    /// </summary>
    public static NetworkGameManager Instance;
    #endregion
    #region Matching, Map, Round Variable : matching, gameMap, round
    [Header("Matching Type")]
    public Matching matching;
    [Header("Network Game Map")]
    public GameMap gameMap;
    [Header("광고 후 보상 아이템 확률")]
    public AfterAdsPercentage afterAdsPercentage;
    [Header("광고 후 보상 아이템 수량")]
    public RewardItemAmount rewardItemAmount;
    #endregion
    #region Float Variable : failedTime, planeDistance
    [Header("점프 실패 정지 시간")]
    public float failedTime = 2.0f;
    [Header("플레인 간의 간격")]
    public float planeDistance = 1f;
    #endregion
    #region Int Variable : readyCount, mapAmount,
    [Header("게임 준비 카운트")]
    public int readyCount = 3;
    [Header("맵 총 개수")]
    public int mapAmount;
    #endregion
    #region Int List : obstacleNumbers
    [Header("장애물이 생성될 플레인 넘버")]
    public List<int> obstacleNumbers = new List<int>();
    /// <summary>
    /// Indices into ObstacleManager.networkObstacle, one per entry of obstacleNumbers at the same
    /// position.
    /// </summary>
    public List<int> obstacleTypes = new List<int>();
    #endregion
    #region Prefabs & Parent Variable : mapPrefabs, environmentPrefabs, parentEnvironmentPrefabs
    [Header("맵 배경 프리팹")]
    public MapPrefabs mapPrefabs;
    [Header("맵 배경 프리팹 생성 주기")]
    public int maxEnvironment;
    /// <summary>
    /// Number of direction turns to skip before the next scenery spawn. Start sets it to
    /// maxEnvironment; CreatePlane re-rolls it.
    /// </summary>
    int currentMaxEnvironment;
    [Header("맵 부모 오브젝트 (in camera)")]
    public GameObject parentEnvironment;
    #endregion
    #region GameObject Variable : playReadyCount
    public NetworkManager networkManager;
    /// <summary>
    /// Set by the ItsMyPlayer event handler; end-of-round animations, countdown jump enabling and
    /// attack handling all use it.
    /// </summary>
    [HideInInspector]public NetworkPlayerController networkPlayerController;
    /// <summary>
    /// Set by the ItsYourPlayer handler. Update clears it every frame when isDual is false, so solo
    /// code paths see null here.
    /// </summary>
    public NetworkPlayerController networkOtherPlayerController;
    [HideInInspector]public string otherCharacterName;
    [HideInInspector]public int otherCharacterLevel;
    [HideInInspector]public string otherPlayerName;
    [HideInInspector]public string otherPlayerCharName;
    [HideInInspector]public string otherPlayerCharNote;
    [HideInInspector]public int otherPlayerWin;
    [HideInInspector]public int otherPlayerLose;

    [HideInInspector]public string myCharName;
    [HideInInspector]public string myCharNote;
    #endregion

    [Header("플레이어 위치 지정")]
    public Vector3 player1Pos;
    public Vector3 player2Pos;

    #region Boolean Variable : isSingle, winOrLose
    [Header("Login Count & Multiplay Name Default")]
    public bool defaultNetwork;
    [HideInInspector] public bool thereIsAPlayer;
    /// <summary>
    /// Round result from this client's point of view, written by RPCRoundWinner and read when the
    /// result rows are filled.
    /// </summary>
    bool round1Win;
    bool round2Win;
    bool round3Win;
    /// <summary>
    /// Marks which rounds have been played so the result screen fills only those rows. GameStart
    /// sets them and RoundReset clears them.
    /// </summary>
    bool is1Rounded;
    bool is2Rounded;
    bool isLastRounded;
    /// <summary>
    /// Icons that GameStart puts on this player's and the opponent's progress sliders.
    /// </summary>
    public Sprite MyImage;
    public Sprite OtherImage;
    #endregion

    public NetworkCameraController networkCameraController;
    [Header("노멀맵 설정")]
    public Normal normalMap;
    [Header("지그재그맵 설정")]
    public Zigzag zigzagMap;
    [Header("4색맵 설정")]
    public FourColor fourColorMap;

    /// <summary>
    /// Holds "Normal", "Zigzag", "FourColor" or empty; Round1MapName turns it into a localized
    /// label.
    /// </summary>
    [HideInInspector] public string round1MapName = string.Empty;
    [HideInInspector] public string round2MapName = string.Empty;
    [HideInInspector] public string round3MapName = string.Empty;
    /// <summary>
    /// Finish time of a won round. It stays 999 until RPCRoundWinner writes playTime, and it is
    /// compared with the stored best only when the round was won.
    /// </summary>
    [HideInInspector] public float round1Record = 999f;
    [HideInInspector] public float round2Record = 999f;
    [HideInInspector] public float round3Record = 999f;

    [Header("첫 플레인")]
    public GameObject firstPlane;
    [Header("좌우 버튼 부모 오브젝트")]
    public GameObject notReversalLeftButton;
    public GameObject reversalLeftButton;
    public GameObject notReversalRightButton;
    public GameObject reversalRightButton;
    [Header("4가지 버튼 부모 오브젝트")]
    public GameObject leftFirstButton;
    public GameObject leftSecondButton;
    public GameObject rightFirstButton;
    public GameObject rightSecondButton;
    /// <summary>
    /// Every plane spawned by RPCCreatePlane is appended here.
    /// </summary>
    List<GameObject> listPlane = new List<GameObject>();

    /// <summary>
    /// Holds scenery spawned beside the course; RPCClearObstacleTypes destroys its children.
    /// </summary>
    public GameObject parentEnvironmentPrefabs;
    public GameObject parentPlane;
    /// <summary>
    /// Parent of all spawned planes; DefaultPlanes empties it.
    /// </summary>
    public GameObject parentCreatedPlane;
    /// <summary>
    /// Set at a direction turn when scenery is due. RPCCreatePlane spawns scenery for that plane
    /// only and then resets it.
    /// </summary>
    [HideInInspector] public bool createEnvironment;
    /// <summary>
    /// On the Zigzag map it flips on every plane to alternate the sideways offset; each turn resets
    /// it to false.
    /// </summary>
    bool zigzag = true;
    /// <summary>
    /// Countdown steps left in CRMasterReadyCount; DisplayCountDown shows it plus one.
    /// </summary>
    private int playReadyCount;

    [Header("공격 및 방어 파티클")]
    public GameObject wasAttackedParticle;
    public GameObject wasDefensedParticle;
    public GameObject offensiveSuccessParticle;
    public GameObject offensiveFailParticle;
    /// <summary>
    /// Seconds left of a Hidden attack. CRHiddenCounter drains it and isHidden reports whether it
    /// is above zero.
    /// </summary>
    float hiddenCount;

    #region int Variable : fourColorChangerNumber, currentRound, currentJumpIndex, playerJumpIndex, planeIndex, currentPlaneIndex
    [Header("현재 진행중인 라운드")]
    public int currentRound;
    [HideInInspector] public int currentJumpIndex;
    /// <summary>
    /// Backing field of SetPlaneIndex; write through the property so the end-of-course check runs.
    /// </summary>
    [HideInInspector] public int currentPlaneIndex;

    [HideInInspector] public int otherPlayerJumpIndex;

    /// <summary>
    /// Button mapping from 0 to 4 for the FourColor map. 0 keeps the buttons in place, and 1 to 4
    /// each swap one pair of button colors. CreatePlane uses the same number to label planes with
    /// the button that now shows their color.
    /// </summary>
    [HideInInspector] public int fourColorChangerNumber;
    #endregion

    #region Bool Variable : reversalButton, isCreatedPlayer, onFirstPlaneOtherPlayer, isGameStart, isGameEnd, myRematch, otherRematch, createdObstacleNumber, createdObstacleTypes
    /// <summary>
    /// Picks which two-button pair CheckPlaneButtonLocation shows.
    /// </summary>
    [HideInInspector] public bool reversalButton;

    [HideInInspector] public bool isCreatedPlayer;
    [HideInInspector] public bool onFirstPlaneOtherPlayer;

    [HideInInspector] public bool isGameStart;
    [HideInInspector] public bool isGameEnd;

    /// <summary>
    /// Rematch flags, cleared in GameDefaultSetting at each round reset.
    /// </summary>
    [HideInInspector] public bool myRematch;
    [HideInInspector] public bool otherRematch;

    /// <summary>
    /// Become true when RPCCreateObstaclePlaneNumberComplete and RPCCreatedObstacleTypesComplete
    /// arrive, and are cleared in GameDefaultSetting.
    /// </summary>
    [HideInInspector] public bool createdObstacleNumber;
    [HideInInspector] public bool createdObstacleTypes;
    #endregion

    #region Wasted Variable : round, wasPlayerOneWin, wasPlayerTwoWin, wasNormalMap, wasZigzagMap, wasFourColorMap, startEnvironmentPrefab, receivedEndMessage, count, planeCount, planeNumber, leftOrRight

    /// <summary>
    /// Round being played. GameStart sets it and the master's RPCRoundChecked advances it; 0 and 1
    /// both count as the first round everywhere.
    /// </summary>
    [HideInInspector] public int round;

    [HideInInspector] public bool wasPlayerOneWin;   // 한 게임 내에서 칠한 것 방지
    [HideInInspector] public bool wasPlayerTwoWin;   // 한 게임 내에서 칠한 것 방지

    /// <summary>
    /// GameStart sets the flag of the map it starts, RoundMapSetting reads the flags to pick an
    /// unplayed map, and RoundReset clears them for a new match.
    /// </summary>
    [HideInInspector] public bool wasNormalMap;      // 한 게임 내에서 한번씩 진행한 맵 방지
    [HideInInspector] public bool wasZigzagMap;      // 한 게임 내에서 한번씩 진행한 맵 방지
    [HideInInspector] public bool wasFourColorMap;   // 한 게임 내에서 한번씩 진행한 맵 방지

    /// <summary>
    /// False until the first plane of a course spawns the opening scenery and map theme;
    /// RPCClearObstacleTypes resets it.
    /// </summary>
    bool startEnvironmentPrefab;
    bool receivedEndMessage;
    /// <summary>
    /// Planes placed since the last direction turn; CreatePlane resets it to 0 at a turn.
    /// </summary>
    int count;
    /// <summary>
    /// Planes placed this round, counting from 1. It names each plane, is matched against
    /// obstacleNumbers and stops generation at MaxPlaneAmount.
    /// </summary>
    int planeCount;

    /// <summary>
    /// Length of the current straight run. Starting from 0 makes the first CreatePlane of a round
    /// turn at once and roll a real length.
    /// </summary>
    int planeNumber;
    /// <summary>
    /// The generator's last random slot: 0 or 1 on two-plane maps and 0 to 3 on FourColor. It also
    /// picks which prefab's height sets obstacle placement.
    /// </summary>
    int leftOrRight;
    /// <summary>
    /// Indices into PlaneManager.plane chosen by CreateRandomPlane or received through
    /// RPCPlaneNumber; PlaneSetting turns them into prefabs.
    /// </summary>
    int leftPlaneNumber;
    int rightPlaneNumber;
    int leftSecondPlaneNumber;
    int rightSecondPlaneNumber;
    #endregion

    #region Float Variable : playTime
    /// <summary>
    /// Seconds since the countdown's go step; Update advances it, and it becomes the round record
    /// for the winner.
    /// </summary>
    float playTime;
    #endregion

    #region GameObject Variable : leftPlanePrefab, rightPlanePrefab, leftSecondPlanePrefab, rightSecondPlanePrefab
    /// <summary>
    /// Plane prefabs picked by PlaneSetting; CreatePlane and RPCPrefabSetting choose among them for
    /// each plane.
    /// </summary>
    GameObject leftPlanePrefab;
    GameObject rightPlanePrefab;
    GameObject leftSecondPlanePrefab;
    GameObject rightSecondPlanePrefab;
    GameObject currentPlane;
    #endregion

    #region Color Variable : notReversalLeftColor, notReversalRightColor, reversalLeftColor, reversalRightColor
    /// <summary>
    /// Button colors read from the left and right prefabs' shared materials; the reversal pair
    /// holds them swapped.
    /// </summary>
    Color notReversalLeftColor;
    Color notReversalRightColor;
    Color reversalLeftColor;
    Color reversalRightColor;
    #endregion

    #region 4색 맵용 Color Variable
    /// <summary>
    /// References to the four plane prefabs, gathered into a list in CreateFourColorPlaneButton.
    /// </summary>
    GameObject fourColorLeftFirstButton;
    GameObject fourColorLeftSecondButton;
    GameObject fourColorRightFirstButton;
    GameObject fourColorRightSecondButton;
    #endregion

    GameObject currentObstacle;

    #region Vector3 Variable : firstPlanePosition, currentPlanePosition, currentDirection
    /// <summary>
    /// Running spawn point. GameStart sets it to the first plane, CreatePlane and RPCCreatePlane
    /// advance it, and RPCCreatePlaneSetting copies the generator's value to the other client.
    /// </summary>
    Vector3 currentPlanePosition;
    /// <summary>
    /// Either Vector3.right or Vector3.forward. The first plane of a round sets right, and later
    /// turns alternate between the two.
    /// </summary>
    Vector3 currentDirection;
    #endregion

    #region Public bool Variable : isDual
    [HideInInspector]
    public bool isDual;
    #endregion

    #region Prefab
    /// <summary>
    /// Prefab that RPCCreatePlane instantiates: the generator sets it directly, and the other
    /// client sets it through RPCPrefabSetting.
    /// </summary>
    GameObject prefab;
    #endregion

    /// <summary>
    /// Direction turns since scenery last spawned. GameDefaultSetting does not reset it, so the
    /// spacing carries across rounds.
    /// </summary>
    int environmentCount;

    bool RPCCreateEnvironment;

    /// <summary>
    /// Current phase, raised through NewGameEvent whenever it changes.
    /// </summary>
    public State state;

    /// <summary>
    /// plane is the slot label copied into each spawned PlaneController.plane, possibly remapped on
    /// FourColor. originalPlane is the prefab slot the plane came from.
    /// </summary>
    string plane = string.Empty;
    string originalPlane = string.Empty;

    #region Public Method
    #region Get Setting Method : SinglePlay(), MyPlayerName(), Round1MapName(), Round2MapName(), Round3MapName(), applyFourButton()
    /// <summary>
    /// Reads the play type key; Awake stores "MULTIPLAY" there, so this returns false after Awake
    /// until the key is rewritten.
    /// </summary>
    public bool SinglePlay()
    {
        if (PlayerPrefs.GetString(PLAYTYPE_KEY) == "SINGLEPLAY")
        {
            return true;
        }
        return false;
    }

	[HideInInspector]
	public string MyPlayerName()
	{
        return PlayerPrefs.GetString(MULTIPLAYNAME_KEY, string.Empty);
	}

	public string Round1MapName()
	{
        if (round1MapName == "Normal")
        {
			return NetworkLanguageController.Instance.mapName.NormalMap();
        }
        else if (round1MapName == "Zigzag")
        {
			return NetworkLanguageController.Instance.mapName.ZigzagMap();
        }
        else if (round1MapName == "FourColor")
        {
			return NetworkLanguageController.Instance.mapName.FourColorMap();
        }
        else return string.Empty;
	}

	public string Round2MapName()
	{
		if (round2MapName == "Normal")
		{
			return NetworkLanguageController.Instance.mapName.NormalMap();
		}
		else if (round2MapName == "Zigzag")
		{
			return NetworkLanguageController.Instance.mapName.ZigzagMap();
		}
		else if (round2MapName == "FourColor")
		{
			return NetworkLanguageController.Instance.mapName.FourColorMap();
		}
		else return string.Empty;
	}

	public string Round3MapName()
	{
        if (round3MapName == "Normal")
        {
			return NetworkLanguageController.Instance.mapName.NormalMap();
        }
        else if (round3MapName == "Zigzag")
        {
			return NetworkLanguageController.Instance.mapName.ZigzagMap();
        }
        else if (round3MapName == "FourColor")
        {
			return NetworkLanguageController.Instance.mapName.FourColorMap();
        }
        else return string.Empty;
	}

    /// <summary>
    /// True on the FourColor map; CRHiddenCounter uses it to decide which button canvas to bring
    /// back.
    /// </summary>
    public bool applyFourButton()
    {
        if (gameMap == GameMap.FourColor)
        {
            return true;
        }
        return false;
    }
    #endregion
    #region Current Setting : CurrentJumpIndex, SetPlaneIndex, MaxPlaneAmount(), ObstacleAmount(), MinPlaneNumber(), MaxPlaneNumber()
    public int CurrentJumpIndex
    {
        get { return currentJumpIndex; }
        set { currentJumpIndex = value; }
    }

    /// <summary>
    /// Writing the index starts the end-of-course check. Only an exact match counts, so with
    /// maxPlaneAmount 50, setting 50 starts CREndWaiting. GameDefaultSetting's reset to 0 starts it
    /// only when the current map has zero planes.
    /// </summary>
    public int SetPlaneIndex
    {
        get { return currentPlaneIndex; }
        set
        {
			currentPlaneIndex = value;

			if (value == MaxPlaneAmount())
			{
				StartCoroutine(CREndWaiting());
			}
		}
    }

    /// <summary>
    /// Reads the plane count of the current map's settings block. The final 0 is reached only for a
    /// value outside the three enum members.
    /// </summary>
    public int MaxPlaneAmount()
    {
        if (gameMap == GameMap.Normal)
        {
            return normalMap.maxPlaneAmount;
        }
		else if (gameMap == GameMap.Zigzag)
		{
            return zigzagMap.maxPlaneAmount;
		}
        else if (gameMap == GameMap.FourColor)
        {
            return fourColorMap.maxPlaneAmount;
        }
        else return 0;
    }

	/// <summary>
	/// Obstacle count for the current map. CRSetObstaclePlaneNumber draws this many numbers, and
	/// the RPC handlers treat reaching this count as complete.
	/// </summary>
	public int ObstacleAmount()
	{
        if (gameMap == GameMap.Normal)
        {
            return normalMap.obstacleAmount;
        }
        else if (gameMap == GameMap.Zigzag)
		{
            return zigzagMap.obstacleAmount;
		}
        else if (gameMap == GameMap.FourColor)
		{
            return fourColorMap.obstacleAmount;
		}
        else return 0;
	}

    /// <summary>
    /// Lower bound, inclusive, of the run length that CreatePlane rolls at each turn.
    /// </summary>
    public int MinPlaneNumber()
    {
		if (gameMap == GameMap.Normal)
		{
            return normalMap.minPlaneNumber;
		}
		else if (gameMap == GameMap.Zigzag)
		{
            return zigzagMap.minPlaneNumber;
		}
		else if (gameMap == GameMap.FourColor)
		{
            return fourColorMap.minPlaneNumber;
		}
        else return 0;
    }

    /// <summary>
    /// Upper bound of the run length, used as the exclusive end of an integer Random.Range.
    /// </summary>
    public int MaxPlaneNumber()
    {
        if (gameMap == GameMap.Normal)
        {
            return normalMap.maxPlaneNumber;
        }
        else if (gameMap == GameMap.Zigzag)
        {
            return zigzagMap.maxPlaneNumber;
        }
        else if (gameMap == GameMap.FourColor)
        {
            return fourColorMap.maxPlaneNumber;
        }
        else return 0;
    }
    #endregion

    public bool isHidden()
    {
        if (hiddenCount > 0f)
        {
            return true;
        }
        return false;
    }

    int LoginCount()
    {
        return PlayerPrefs.GetInt(MULTIPLAYLOGINCOUNT_KEY, 0);
    }

    /// <summary>
    /// Becomes true once environmentCount reaches currentMaxEnvironment. With currentMaxEnvironment
    /// 3 and a count of 0, three turns increment the count and the fourth spawns scenery and resets
    /// the count.
    /// </summary>
    bool CanCreateEnvironment()
    {
        if (environmentCount >= currentMaxEnvironment)
        {
            return true;
        }
        else return false;
    }

    /// <summary>
    /// Returns the key string that GameStart stores per round; any value other than Normal or
    /// Zigzag yields "FourColor".
    /// </summary>
    public string Map()
    {
        if (gameMap == GameMap.Normal)
        {
            return "Normal";
        }
        else if (gameMap == GameMap.Zigzag)
        {
            return "Zigzag";
        }
        else
        {
            return "FourColor";
        }
    }
    #endregion

    /// <summary>
    /// Runs before Start, so the login count wiped here makes Start ask for a name in the same
    /// launch.
    /// </summary>
    void Awake()
    {
        Instance = this;
        matching = Matching.Random;
		QuasaBex.SoundManager.Instance.currentScene = QuasaBex.CurrentScene.Multiplay;
        PlayerPrefs.SetString(PLAYTYPE_KEY, "MULTIPLAY");

        if (defaultNetwork)
        {
            PlayerPrefs.SetInt(MULTIPLAYLOGINCOUNT_KEY, 0);
            PlayerPrefs.SetString(MULTIPLAYNAME_KEY, string.Empty);
        }
    }

    /// <summary>
    /// Finds the selected character by English name in the normal list, then the unique list, and
    /// stores its name and note in Korean or English. A match in the unique list overrides one in
    /// the normal list because it runs second. With no match, the old values stay.
    /// </summary>
    void OnEnable()
    {
		if (PlayerPrefs.GetString(NetworkLanguageController.CURRENT_LANGUAGE_KEY) == "KOR")
		{
			for (int i = 0; i < CharacterManager.Instance.totalCharacter.listNormalCharacter.Count; i++)
			{
				if (CharacterManager.Instance.totalCharacter.listNormalCharacter[i].GetComponent<Character>().englishName == PlayerPrefs.GetString(CharacterManager.CURRENT_CHARACTER_KEY))
				{
					myCharName = CharacterManager.Instance.totalCharacter.listNormalCharacter[i].GetComponent<Character>().koreanName;
					myCharNote = CharacterManager.Instance.totalCharacter.listNormalCharacter[i].GetComponent<Character>().koreanNote;
				}
			}
			for (int i = 0; i < CharacterManager.Instance.totalCharacter.listUniqueCharacter.Count; i++)
			{
				if (CharacterManager.Instance.totalCharacter.listUniqueCharacter[i].GetComponent<Character>().englishName == PlayerPrefs.GetString(CharacterManager.CURRENT_CHARACTER_KEY))
				{
					myCharName = CharacterManager.Instance.totalCharacter.listUniqueCharacter[i].GetComponent<Character>().koreanName;
					myCharNote = CharacterManager.Instance.totalCharacter.listUniqueCharacter[i].GetComponent<Character>().koreanNote;
				}
			}
		}
		else
		{
			for (int i = 0; i < CharacterManager.Instance.totalCharacter.listNormalCharacter.Count; i++)
			{
				if (CharacterManager.Instance.totalCharacter.listNormalCharacter[i].GetComponent<Character>().englishName == PlayerPrefs.GetString(CharacterManager.CURRENT_CHARACTER_KEY))
				{
					myCharName = CharacterManager.Instance.totalCharacter.listNormalCharacter[i].GetComponent<Character>().englishName;
					myCharNote = CharacterManager.Instance.totalCharacter.listNormalCharacter[i].GetComponent<Character>().englishNote;
				}
			}
			for (int i = 0; i < CharacterManager.Instance.totalCharacter.listUniqueCharacter.Count; i++)
			{
				if (CharacterManager.Instance.totalCharacter.listUniqueCharacter[i].GetComponent<Character>().englishName == PlayerPrefs.GetString(CharacterManager.CURRENT_CHARACTER_KEY))
				{
					myCharName = CharacterManager.Instance.totalCharacter.listUniqueCharacter[i].GetComponent<Character>().englishName;
					myCharNote = CharacterManager.Instance.totalCharacter.listUniqueCharacter[i].GetComponent<Character>().englishNote;
				}
			}
		}

		// Picks up the controllers as they announce themselves. OnDisable removes the same
		// handlers so a disabled manager stops receiving them.
		NetworkPlayerController.ItsMyPlayer += ItsMyPlayer;
        NetworkPlayerController.ItsYourPlayer += ItsYourPlayer;
    }

    void OnDisable()
    {
		NetworkPlayerController.ItsMyPlayer -= ItsMyPlayer;
		NetworkPlayerController.ItsYourPlayer -= ItsYourPlayer;
    }

    public void ItsMyPlayer(NetworkPlayerController isMine)
    {
        networkPlayerController = isMine;
    }

    public void ItsYourPlayer(NetworkPlayerController isYour)
    {
        networkOtherPlayerController = isYour;
    }

    /// <summary>
    /// Prompts for a name only while the stored count is 0, then increments the count so later
    /// launches skip the prompt.
    /// </summary>
    void Start()
    {
		Debug.Log("Login Count : " + LoginCount());
        if (LoginCount() == 0)
        {
            NetworkUIController.Instance.HandleSetMultiplayName();
        }

        PlayerPrefs.SetInt(MULTIPLAYLOGINCOUNT_KEY, PlayerPrefs.GetInt(MULTIPLAYLOGINCOUNT_KEY) + 1);

        SetMultiplayNameInputField();

        // Seeds the scenery spacing before any course is generated.
        currentMaxEnvironment = maxEnvironment;
    }

    void Update()
    {
        // The timer runs only between the countdown's go step and the round end, because isGameEnd
        // freezes it. N2 shows two decimals, so 12.345 is shown as 12.35.
        if (isGameStart && !isGameEnd)
        {
            playTime += Time.deltaTime;
            NetworkUIController.Instance.playTimer.text = playTime.ToString("N2");
        }

        if (!isDual)
        {
            networkOtherPlayerController = null;
        }
    }

    /// <summary>
    /// Fills the input only when it exists and a name was saved, so a first launch leaves it as it
    /// is.
    /// </summary>
    public void SetMultiplayNameInputField()
    {
        if (NetworkUIController.Instance.multiplayNameInputField != null && PlayerPrefs.HasKey(MULTIPLAYNAME_KEY))
        {
            NetworkUIController.Instance.multiplayNameInputField.text = PlayerPrefs.GetString(MULTIPLAYNAME_KEY);
        }
    }

    public void SetMultiplayName()
    {
        PlayerPrefs.SetString(MULTIPLAYNAME_KEY, NetworkUIController.Instance.multiplayNameInputField.text);
    }

    /// <summary>
    /// Starts a round on this client. It records which map this round uses, places the map and
    /// clears old planes, starts course generation where this client generates, spawns the player
    /// and resets the progress sliders. The timer stays stopped, because isGameStart is set only by
    /// the countdown's go step.
    /// </summary>
    public void GameStart(int _round)
    {
        state = State.Play;
        round = _round;
        NetworkUIController.Instance.playReadyCount.gameObject.SetActive(false);
        NetworkUIController.Instance.playButtons.SetActive(false);

        isGameEnd = false;
        isGameStart = false;
        NetworkUIController.Instance.playTimer.text = playTime.ToString("N2");

        // Closing the room stops further players from joining once play begins.
        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.room.IsOpen = false;
        }

		// Marks the current map as played; when the flag is already set, only a warning is logged
		// and the round goes ahead.
		if (gameMap == GameMap.Normal)
		{
            if (wasNormalMap == false)
            {
                wasNormalMap = true;
            }
            else
            {
                Debug.LogWarning("맵 중복 에러");
            }
		}
        else if (gameMap == GameMap.Zigzag)
		{
            if (wasZigzagMap == false)
			{
				wasZigzagMap = true;
			}
			else
			{
				Debug.LogWarning("맵 중복 에러");
			}
		}
        else
		{
            if (wasFourColorMap == false)
			{
				wasFourColorMap = true;
			}
			else
			{
				Debug.LogWarning("맵 중복 에러");
			}
		}

        // Rounds 0 and 1 both fill the first slot, 2 fills the second and any other value fills
        // the third.
        if (_round == 0 || _round == 1)
        {
			if (gameMap == GameMap.Normal)
			{
				round1MapName = "Normal";
			}
			else if (gameMap == GameMap.Zigzag)
			{
				round1MapName = "Zigzag";
			}
			else
			{
				round1MapName = "FourColor";
			}
		}
        else if (_round == 2)
        {
			if (gameMap == GameMap.Normal)
			{
				round2MapName = "Normal";
			}
			else if (gameMap == GameMap.Zigzag)
			{
				round2MapName = "Zigzag";
			}
			else
			{
				round2MapName = "FourColor";
			}
		}
        else
        {
			if (gameMap == GameMap.Normal)
			{
				round3MapName = "Normal";
			}
			else if (gameMap == GameMap.Zigzag)
			{
				round3MapName = "Zigzag";
			}
			else
			{
				round3MapName = "FourColor";
			}
		}

        if (_round == 0 || _round == 1)
        {
            is1Rounded = true;
        }
        else if (_round == 2)
        {
            is2Rounded = true;
        }
        else
        {
            isLastRounded = true;
        }

		MapSetting();

		if (!isDual || PhotonNetwork.isMasterClient) DefaultPlanes(); // the guest may already hold the master's course; the round reset cleared the old one
		CheckPlaneButtonLocation();

		// CreatePlane advances from this point, so it has to be reset before generation starts.
		currentPlanePosition = firstPlane.transform.position;
		parentPlane.SetActive(true);

		// In two-player mode only the master generates; the other client builds the same planes
		// from the RPCs that generation sends.
		if (isDual)
		{
			if (PhotonNetwork.isMasterClient)
			{
				StartCoroutine(CreateRandomPlane());
			}
		}
		else
		{
			StartCoroutine(CreateRandomPlane());
		}

		CreatePlayer();

        // Both sliders run from 0 to the course length so progress in planes maps straight onto
        // them.
        NetworkUIController.Instance.mySlider.minValue = 0;
        NetworkUIController.Instance.mySlider.maxValue = MaxPlaneAmount();
        NetworkUIController.Instance.mySliderImage.GetComponent<Image>().sprite = MyImage;
        NetworkUIController.Instance.otherSlider.minValue = 0;
        NetworkUIController.Instance.otherSlider.maxValue = MaxPlaneAmount();
        NetworkUIController.Instance.otehrSliderImage.GetComponent<Image>().sprite = OtherImage;

        NewGameEvent(state);
	}

    /// <summary>
    /// Picks the next round's map from those not yet played, marks it and sends it to the other
    /// client. For example, after Normal alone it picks Zigzag or FourColor at random, and after
    /// Normal and Zigzag it picks FourColor. With no flags set it just marks the current map.
    /// </summary>
    void RoundMapSetting()
    {
        if (!wasNormalMap && !wasZigzagMap && !wasFourColorMap)
        {
            if (gameMap == GameMap.Normal)
            {
                wasNormalMap = true;
            }

            if (gameMap == GameMap.Zigzag)
            {
                wasZigzagMap = true;
            }

            if (gameMap == GameMap.FourColor)
            {
                wasFourColorMap = true;
            }
        }
        else
        {
            if (wasNormalMap)
            {
                if (wasZigzagMap || wasFourColorMap)
                {
                    if (wasZigzagMap)
                    {
                        gameMap = GameMap.FourColor;
                        wasFourColorMap = true;
                    }
                    else
                    {
                        gameMap = GameMap.Zigzag;
                        wasZigzagMap = true;
                    }
                }
                else
                {
                    // Integer Random.Range(0, 2) returns 0 or 1, so each remaining map has an even
                    // chance.
                    if (Random.Range(0, 2) == 0)
                    {
                        gameMap = GameMap.Zigzag;
                        wasZigzagMap = true;
                    }
                    else
                    {
                        gameMap = GameMap.FourColor;
                        wasFourColorMap = true;
                    }
                }
            }
            else if (wasZigzagMap)
            {
                // This branch runs only when Normal has not been played, so this test depends on
                // FourColor alone: Zigzag plus FourColor leads to Normal.
                if (wasNormalMap || wasFourColorMap)
                {
                    if (wasNormalMap)
                    {
                        gameMap = GameMap.FourColor;
                        wasFourColorMap = true;
                    }
                    else
                    {
                        gameMap = GameMap.Normal;
                        wasNormalMap = true;
                    }
                }
                else
                {
                    if (Random.Range(0, 2) == 0)
                    {
                        gameMap = GameMap.Normal;
                        wasNormalMap = true;
                    }
                    else
                    {
                        gameMap = GameMap.FourColor;
                        wasFourColorMap = true;
                    }
                }
            }
            else if (wasFourColorMap)
            {
                // This branch runs only when neither Normal nor Zigzag has been played, so this
                // test is false and the random pick below always applies.
                if (wasZigzagMap || wasNormalMap)
                {
					if (wasZigzagMap)
					{
						gameMap = GameMap.Normal;
						wasNormalMap = true;
					}
					else
					{
						gameMap = GameMap.Zigzag;
						wasZigzagMap = true;
					}
				}
				else
				{
					if (Random.Range(0, 2) == 0)
					{
						gameMap = GameMap.Zigzag;
						wasZigzagMap = true;
					}
					else
					{
						gameMap = GameMap.Normal;
						wasNormalMap = true;
					}
				}
            }
        }

        // Encodes the map as 0, 1 or 2 in enum order, which is what RPCMapRefresh decodes.
        int gameMapNumber;
        if (gameMap == GameMap.Normal)
        {
            gameMapNumber = 0;
        }
        else if (gameMap == GameMap.Zigzag)
        {
            gameMapNumber = 1;
        }
        else
        {
            gameMapNumber = 2;
        }
        // Sent to Others only, because the local gameMap is already set above.
        photonView.RPC("RPCMapRefresh", PhotonTargets.Others, gameMapNumber);
    }

    [PunRPC]
	public void RPCMapRefresh(int mapNumber)
    {
        if (mapNumber == 0)
        {
            gameMap = GameMap.Normal;
        }
        else if (mapNumber == 1)
        {
            gameMap = GameMap.Zigzag;
        }
        else
        {
            gameMap = GameMap.FourColor;
        }
    }

    /// <summary>
    /// Resets per-round counters, flags, sliders and the course on each client before the next
    /// round. It runs through RPCGameDefaultSetting before networkManager restarts the round.
    /// Match-wide results and map flags survive; RoundReset clears those.
    /// </summary>
    public void GameDefaultSetting()
    {
        // Plane
		leftPlaneNumber = 0;
		rightPlaneNumber = 0;
		leftSecondPlaneNumber = 0;
		rightSecondPlaneNumber = 0;

        CurrentJumpIndex = 0;
        otherPlayerJumpIndex = 0;
		// Goes through the property, so it starts an end check only when the current map has zero
		// planes.
		SetPlaneIndex = 0;
		playTime = 0f;
        // planeNumber 0 forces a turn on the first plane, and planeCount 0 makes that first turn
        // face right.
        planeNumber = 0;
        leftOrRight = 0;
        count = 0;
        planeCount = 0;

        myRematch = false;
        otherRematch = false;

        createdObstacleNumber = false;
        createdObstacleTypes = false;

        reversalButton = false;
        fourColorChangerNumber = 0;

        // Clearing this lets the master accept the first end report of the next round.
        receivedEndMessage = false;

        isCreatedPlayer = onFirstPlaneOtherPlayer = false;

        NetworkUIController.Instance.mySlider.value = 0f;
        NetworkUIController.Instance.otherSlider.value = 0f;

        // Unity's Destroy takes effect after the current frame, so removing children while
        // iterating them is fine. MapSetting spawns a fresh map in the next GameStart.
        foreach (Transform child in parentEnvironment.transform)
        {
            Destroy(child.gameObject);
        }

		DefaultPlanes();
    }

	/// <summary>
	/// Clears both obstacle lists on every client, then draws new positions and types. The
	/// coroutine runs its first draw attempt before StartCoroutine returns, and SetObstacleTypes
	/// runs straight after.
	/// </summary>
	public void SetObstaclePlaneNumber()
    {
		photonView.RPC("RPCClearObstaclePlaneNumbers", PhotonTargets.All);
		photonView.RPC("RPCClearObstacleTypes", PhotonTargets.All);

        StartCoroutine(CRSetObstaclePlaneNumber());

        SetObstacleTypes();
    }

    /// <summary>
    /// Besides the types, it removes the last course's scenery and re-arms the opening scenery for
    /// the next first plane.
    /// </summary>
    [PunRPC]
    public void RPCClearObstacleTypes()
    {
        obstacleTypes.Clear();
        foreach (Transform child in parentEnvironmentPrefabs.transform)
        {
            Destroy(child.gameObject);
        }
        startEnvironmentPrefab = false;
    }

    /// <summary>
    /// Draws one random index into networkObstacle per obstacle; the integer Random.Range excludes
    /// its upper bound, so every index is valid. In two-player mode the master keeps its list and
    /// sends each value to Others. The master's completion flag is set when the other client's list
    /// reaches ObstacleAmount and that client broadcasts completion.
    /// </summary>
    public void SetObstacleTypes()
    {
        for (int i = 0; i < ObstacleAmount(); i++)
		{
            obstacleTypes.Add(Random.Range(0, ObstacleManager.Instance.networkObstacle.Length));

            if (isDual)
            {
                if (PhotonNetwork.isMasterClient)
                {
                    photonView.RPC("RPCSetObstacleTypes", PhotonTargets.Others, obstacleTypes[i]);
                }
            }
            else
            {
                // The RPC to All runs here at once and adds the type itself, so the local add is taken back.
                int type = obstacleTypes[i];
                // For example, with one type already stored at index 0, i is 1: the new value is
                // added at index 1, removed, and the RPC puts it back as the last item.
                obstacleTypes.RemoveAt(i);
                photonView.RPC("RPCSetObstacleTypes", PhotonTargets.All, type);
            }
		}
    }

	[PunRPC]
	public void RPCSetObstacleTypes(int num)
	{
		// Completion fires only when the count equals ObstacleAmount exactly. The receiver
		// broadcasts completion to All, so every client sets the flag.
		obstacleTypes.Add(num);

        if (obstacleTypes.Count == ObstacleAmount())
		{
            photonView.RPC("RPCCreatedObstacleTypesComplete", PhotonTargets.All);
		}
	}

    [PunRPC]
    public void RPCCreatedObstacleTypesComplete()
    {
        createdObstacleTypes = true;
    }

    [PunRPC]
    public void RPCClearObstaclePlaneNumbers()
    {
        obstacleNumbers.Clear();
    }

    /// <summary>
    /// Draws ObstacleAmount plane numbers from 10 to MaxPlaneAmount - 1, which keeps the first ten
    /// planes clear, and redraws the whole set until no number repeats. For example, 50 planes and
    /// 15 obstacles take 15 distinct values out of 40. The loop ends only if ObstacleAmount does
    /// not exceed MaxPlaneAmount - 10, the number of values in that range.
    /// </summary>
    IEnumerator CRSetObstaclePlaneNumber(bool sameObstacleNumber = true)
    {
        if (ObstacleAmount() < MaxPlaneAmount())
        {
            while (sameObstacleNumber)
            {
                obstacleNumbers.Clear();
                int overlap = 0;

                for(int i=0; i < ObstacleAmount(); i++)
                {
                    obstacleNumbers.Add(Random.Range(10, MaxPlaneAmount()));
                }

                // Counts elements that appear more than once; [12, 12, 30] gives an overlap of 2,
                // and any nonzero overlap forces another draw.
                foreach(int num in obstacleNumbers)
                {
                    int occurrences = 0;

                    for (int i=0; i < obstacleNumbers.Count; i++)
                    {
                        if (num == obstacleNumbers[i])
                        {
                            occurrences++;
                        }
                    }

                    if (occurrences > 1)
                    {
                        overlap++;
                    }
                }

                if (overlap == 0)
                {
                    sameObstacleNumber = false;
                }
                // One attempt per frame, so a run of unlucky draws spreads over frames.
                yield return null;
            }

			// The master keeps its drawn list locally and only sends it on, one RPC per number.
			if (isDual)
			{
				if (PhotonNetwork.isMasterClient)
				{
					for (int i = 0; i < obstacleNumbers.Count; i++)
					{
						photonView.RPC("RPCSetObstaclePlaneNumber", PhotonTargets.Others, obstacleNumbers[i]);
					}
                }
            }
            else
            {
				// The RPC to All runs here at once and adds each number back, so the drawn list is emptied first.
				int[] drawn = obstacleNumbers.ToArray();
				obstacleNumbers.Clear();
				for (int i = 0; i < drawn.Length; i++)
				{
					photonView.RPC("RPCSetObstaclePlaneNumber", PhotonTargets.All, drawn[i]);
				}
			}
        }
        else
        {
            // Reached when obstacles are at least as many as planes. Nothing is drawn or sent in
            // that case, so the list stays empty and no completion message is sent from here.
            Debug.LogWarning("장애물 수가 총 플레인 수보다 많습니다! 플레인과 장애물 수를 조절하세요!");
        }

        yield return null;
    }

    [PunRPC]
    public void RPCSetObstaclePlaneNumber(int num)
    {
        // Completion fires once the list reaches ObstacleAmount and is broadcast to All, so both
        // sides set createdObstacleNumber.
        obstacleNumbers.Add(num);
        if (obstacleNumbers.Count == ObstacleAmount())
        {
            photonView.RPC("RPCCreateObstaclePlaneNumberComplete", PhotonTargets.All);
        }
    }

    [PunRPC]
    public void RPCCreateObstaclePlaneNumberComplete()
    {
        createdObstacleNumber = true;
    }

    [PunRPC]
    public void RPCGameEnd(bool win)
    {
        // Each client runs its own end sequence; the master sends win to one side and lose to the
        // other.
        StartCoroutine(CRGameEnd(win));
    }

    /// <summary>
    /// Shows this client's result, has the master settle the round score, then waits for the
    /// master's go-ahead before filling the result screen. After the animation delay it either ends
    /// the match or starts the next round. Every client waits in the isMasterChecked loop, so the
    /// master's RPCs set the total-end flag and round data before that loop releases.
    /// </summary>
    IEnumerator CRGameEnd(bool win)
    {
        // Setting isGameEnd freezes playTime in Update, so RPCRoundWinner stores the finish time
        // as the round record.
        isGameEnd = true;
        isGameStart = false;

        if (win)
        {
            networkPlayerController.PlayAnimation(networkPlayerController.winAnimation);
			if (networkOtherPlayerController != null)
			networkOtherPlayerController.PlayAnimation(networkOtherPlayerController.loseAnimation);

            // Game End Display : win
            NetworkUIController.Instance.RoundWinOrLose(true, 2f, networkPlayerController.winAnimation.length);
		}
        else
        {
			networkPlayerController.PlayAnimation(networkPlayerController.loseAnimation);
            if (networkOtherPlayerController != null)
			networkOtherPlayerController.PlayAnimation(networkOtherPlayerController.winAnimation);

            // Game End Display : lose
            NetworkUIController.Instance.RoundWinOrLose(false, 2f, networkPlayerController.winAnimation.length);
        }

		if (!win)
		{
            NetworkUIController.Instance.playTimer.text = "Lose";
		}

		// In two-player mode the master alone sends the score and flag RPCs; the other client only
		// receives them.
		if (isDual)
        {
            // First round: the winner leads 1-0, so the match continues. The master's score shows
            // its own wins first, and the other client gets the mirrored numbers. Every client's
            // round then advances to 2 before isMasterChecked releases the wait.
            if (round == 0 || round == 1)
            {
                if (PhotonNetwork.isMasterClient)
                {
                    if (win)
                    {
                        photonView.RPC("RPCWasWin", PhotonTargets.All, true, false);
                        photonView.RPC("RPCIsTotalGameEnd", PhotonTargets.All, false);

                        photonView.RPC("RPCDisplayRoundScore", PhotonTargets.MasterClient, 1, 0);
						photonView.RPC("RPCDisplayRoundScore", PhotonTargets.Others, 0, 1);

						photonView.RPC("RPCRoundWinner", PhotonTargets.All, true, 1);
                    }
                    else
                    {
                        photonView.RPC("RPCWasWin", PhotonTargets.All, false, true);
                        photonView.RPC("RPCIsTotalGameEnd", PhotonTargets.All, false);

						photonView.RPC("RPCDisplayRoundScore", PhotonTargets.MasterClient, 0, 1);
						photonView.RPC("RPCDisplayRoundScore", PhotonTargets.Others, 1, 0);

						photonView.RPC("RPCRoundWinner", PhotonTargets.All, false, 1);
                    }

                    photonView.RPC("RPCRoundChecked", PhotonTargets.All, 2);
                    photonView.RPC("RPCIsMasterChecked", PhotonTargets.All, true);
                }
            }
            else if (round == 2)
            {
                // Second round: wasPlayerOneWin tells whether the master won round one. Two wins
                // by the same side end the match 2-0 and a split result leaves 1-1, which leads to
                // a third round.
                if (PhotonNetwork.isMasterClient)
                {

                    if (win)
                    {
                        if (wasPlayerOneWin)
                        {
                            // 누적승
                            photonView.RPC("RPCIsTotalGameEnd", PhotonTargets.All, true);
                        
							photonView.RPC("RPCDisplayRoundScore", PhotonTargets.MasterClient, 2, 0);
							photonView.RPC("RPCDisplayRoundScore", PhotonTargets.Others, 0, 2);
						}
                        else
                        {
                            photonView.RPC("RPCWasWin", PhotonTargets.All, true, true);
                            photonView.RPC("RPCIsTotalGameEnd", PhotonTargets.All, false);

							photonView.RPC("RPCDisplayRoundScore", PhotonTargets.All, 1, 1);
						}
                        photonView.RPC("RPCRoundWinner", PhotonTargets.All, true, 2);
                    }
                    else
                    {
                        if (wasPlayerOneWin)
                        {
                            photonView.RPC("RPCWasWin", PhotonTargets.All, true, true);
                            photonView.RPC("RPCIsTotalGameEnd", PhotonTargets.All, false);

							photonView.RPC("RPCDisplayRoundScore", PhotonTargets.All, 1, 1);
						}
                        else
                        {
                            // 누적패
                            photonView.RPC("RPCIsTotalGameEnd", PhotonTargets.All, true);

							photonView.RPC("RPCDisplayRoundScore", PhotonTargets.MasterClient, 0, 2);
							photonView.RPC("RPCDisplayRoundScore", PhotonTargets.Others, 2, 0);
						}
                        photonView.RPC("RPCRoundWinner", PhotonTargets.All, false, 2);
                    }

                    photonView.RPC("RPCRoundChecked", PhotonTargets.All, 3);
                    photonView.RPC("RPCIsMasterChecked", PhotonTargets.All, true);
                }
            }
            else
            {
                // Third round: it always ends the match, with the score 2-1 for the winner.
                if (PhotonNetwork.isMasterClient)
                {
                    photonView.RPC("RPCIsTotalGameEnd", PhotonTargets.All, true);
                    photonView.RPC("RPCIsMasterChecked", PhotonTargets.All, true);

                    if (win)
                    {
                        photonView.RPC("RPCDisplayRoundScore", PhotonTargets.MasterClient, 2, 1);
						photonView.RPC("RPCDisplayRoundScore", PhotonTargets.Others, 1, 2);
						photonView.RPC("RPCRoundWinner", PhotonTargets.All, true, 3);
                    }
                    else
                    {
						photonView.RPC("RPCDisplayRoundScore", PhotonTargets.MasterClient, 1, 2);
						photonView.RPC("RPCDisplayRoundScore", PhotonTargets.Others, 2, 1);
						photonView.RPC("RPCRoundWinner", PhotonTargets.All, false, 3);
                    }
                }
            }
        }
        else
        {
            // Solo: the round is recorded with the master flag set, and the match ends after this
            // single round with no wait for the master.
            if (round == 0 || round == 1)
            {
                photonView.RPC("RPCRoundWinner", PhotonTargets.All, true, 1);
            }
            else if (round == 2)
            {
                photonView.RPC("RPCRoundWinner", PhotonTargets.All, true, 2);
            }
            else
            {
                photonView.RPC("RPCRoundWinner", PhotonTargets.All, true, 3);
            }

            isTotalGameEnd = true;
            isMasterChecked = true;
        }

        // Waits until RPCIsMasterChecked arrives, then re-arms the flag so the next round waits
        // again.
        while (!isMasterChecked)
        {
            yield return null;
        }

        isMasterChecked = false;

        // On a decided two-player match both panels get rematch buttons; a solo win gets the
        // confirm button. Only the win branch updates the stored tallies here.
        if (isTotalGameEnd)
        {
            if (win)
            {
				Debug.Log("Win");
                if (isDual)
                {
					Debug.Log("Dual Win");
					NetworkUIController.Instance.winConfirmButton.SetActive(false);
					NetworkUIController.Instance.winRematchButton.SetActive(true);
                    NetworkUIController.Instance.loseConfirmButton.SetActive(false);
                    NetworkUIController.Instance.loseRematchButton.SetActive(true);
                }
                else
                {
					Debug.Log("Solo Win");
					NetworkUIController.Instance.winConfirmButton.SetActive(true);
					NetworkUIController.Instance.winRematchButton.SetActive(false);
                }

                NetworkRecordManager.Instance.AddNetworkWin(1);
                NetworkRecordManager.Instance.RemoveNetworkLose(1);
            }
            else
            {
				Debug.Log("Lose");
				if (isDual)
				{
					Debug.Log("Dual Lose");
					NetworkUIController.Instance.winConfirmButton.SetActive(false);
					NetworkUIController.Instance.winRematchButton.SetActive(true);
					NetworkUIController.Instance.loseConfirmButton.SetActive(false);
					NetworkUIController.Instance.loseRematchButton.SetActive(true);
				}
			}
        }

        // 모드맵 이름 텍스트 설정
        NetworkLanguageController.Instance.TextByLanguage(NetworkUIController.Instance.round1MapName, Round1MapName());
        NetworkLanguageController.Instance.TextByLanguage(NetworkUIController.Instance.round2MapName, Round2MapName());
        NetworkLanguageController.Instance.TextByLanguage(NetworkUIController.Instance.round3MapName, Round3MapName());
        // 라운드 기록 텍스트 설정 및 기록 갱신
        NetworkUIController.Instance.round1NewRecord.SetActive(false);
        NetworkUIController.Instance.round2NewRecord.SetActive(false);
        NetworkUIController.Instance.round3NewRecord.SetActive(false);
        if (is1Rounded)
        {
            if (round1Win)
            {
                NetworkUIController.Instance.round1Record.text = round1Record.ToString("N2");
                if (round1MapName == "Normal")
                {
                    if (round1Record < NetworkRecordManager.Instance.NetworkNormalRecord)
                    {
                        NetworkRecordManager.Instance.NewRecordNetworkNormal(round1Record);
                        NetworkUIController.Instance.round1NewRecord.SetActive(true);
                    }
                }
                else if (round1MapName == "Zigzag")
                {
                    if (round1Record < NetworkRecordManager.Instance.NetworkZigzagRecord)
                    {
                        NetworkRecordManager.Instance.NewRecordNetworkZigzag(round1Record);
                        NetworkUIController.Instance.round1NewRecord.SetActive(true);
                    }
                }
                else if (round1MapName == "FourColor")
                {
                    if (round1Record < NetworkRecordManager.Instance.NetworkFourColorRecord)
                    {
                        NetworkRecordManager.Instance.NewRecordNetworkFourColor(round1Record);
                        NetworkUIController.Instance.round1NewRecord.SetActive(true);
                    }
                }
            }
            else
            {
                NetworkUIController.Instance.round1Record.text = "Lose";
            }
        }
        else
        {
            NetworkUIController.Instance.round1Record.text = string.Empty;
        }

        if (is2Rounded)
        {
            if (round2Win)
            {
                NetworkUIController.Instance.round2Record.text = round2Record.ToString("N2");
                if (round2MapName == "Normal")
                {
                    if (round2Record < NetworkRecordManager.Instance.NetworkNormalRecord)
                    {
                        NetworkRecordManager.Instance.NewRecordNetworkNormal(round2Record);
                        NetworkUIController.Instance.round2NewRecord.SetActive(true);
                    }
                }
                else if (round2MapName == "Zigzag")
                {
                    if (round2Record < NetworkRecordManager.Instance.NetworkZigzagRecord)
                    {
                        NetworkRecordManager.Instance.NewRecordNetworkZigzag(round2Record);
                        NetworkUIController.Instance.round2NewRecord.SetActive(true);
                    }
                }
                else if (round2MapName == "FourColor")
                {
                    if (round2Record < NetworkRecordManager.Instance.NetworkFourColorRecord)
                    {
                        NetworkRecordManager.Instance.NewRecordNetworkFourColor(round2Record);
                        NetworkUIController.Instance.round2NewRecord.SetActive(true);
                    }
                }
            }
            else
            {
                NetworkUIController.Instance.round2Record.text = "Lose";
            }
        }
        else
        {
			NetworkUIController.Instance.round2Record.text = string.Empty;
        }

        if (isLastRounded)
        {
            if (round3Win)
            {
                NetworkUIController.Instance.round3Record.text = round3Record.ToString("N2");
                if (round3MapName == "Normal")
                {
                    if (round3Record < NetworkRecordManager.Instance.NetworkNormalRecord)
                    {
                        NetworkRecordManager.Instance.NewRecordNetworkNormal(round3Record);
                        NetworkUIController.Instance.round3NewRecord.SetActive(true);
                    }
                }
                else if (round3MapName == "Zigzag")
                {
                    if (round3Record < NetworkRecordManager.Instance.NetworkZigzagRecord)
                    {
                        NetworkRecordManager.Instance.NewRecordNetworkZigzag(round3Record);
                        NetworkUIController.Instance.round3NewRecord.SetActive(true);
                    }
                }
                else if (round3MapName == "FourColor")
                {
                    if (round3Record < NetworkRecordManager.Instance.NetworkFourColorRecord)
                    {
                        NetworkRecordManager.Instance.NewRecordNetworkFourColor(round3Record);
                        NetworkUIController.Instance.round3NewRecord.SetActive(true);
                    }
                }
            }
            else
            {
				NetworkUIController.Instance.round3Record.text = "Lose";
			}
        }
        else
        {
            NetworkUIController.Instance.round3Record.text = string.Empty;
        }

        // 게임 종료 이름 설정
        NetworkUIController.Instance.gameEndPlayerName.text = MyPlayerName();
		int _totalWin = NetworkRecordManager.Instance.NetworkWin;
		int _totalLose = NetworkRecordManager.Instance.NetworkLose;
		// Win rate in percent: 3 wins and 1 loss give 75. With no wins it is forced to 0, which
		// also covers 0 wins and 0 losses, where the division would give NaN.
		float _winRatio = (_totalWin / ((float)_totalWin + _totalLose)) * 100f;

		if (_totalWin <= 0)
        {
            _winRatio = 0f;
        }

        // Formats as, for example, "W 3 / L 1 (75.0%)".
        NetworkUIController.Instance.gameEndPlayerTotalRecord.text = "W " + _totalWin.ToString() + " / L " + _totalLose.ToString() + " (" + _winRatio.ToString("N1") + "%)";

		NetworkCaptureEvent(win);
		// Holds the result on screen for the win animation plus two seconds before the panels or
		// the next round.
		yield return new WaitForSeconds(networkPlayerController.winAnimation.length + 2f);

        // Decided match: switch to GameOver and show the panel for this client's result.
        if (isTotalGameEnd)
        {
            state = NetworkGameManager.State.GameOver;
            NewGameEvent(state);

            if (win)
            {
                NetworkUIController.Instance.winPanel.SetActive(true);
                NetworkUIController.Instance.losePanel.SetActive(false);
            }
            else
            {
                NetworkUIController.Instance.winPanel.SetActive(false);
                NetworkUIController.Instance.losePanel.SetActive(true);
            }
        }
        else
        {
            // Next round: the master, or the solo player, picks the map, resets every client,
            // restarts through networkManager and removes the networked objects such as the
            // players CreatePlayer spawned. RoundMapSetting runs before the reset so the other
            // client has the new map before GameStart.
            if (isDual)
            {
                if (PhotonNetwork.isMasterClient)
                { 
                    // 다시하기 맵 설정
                    RoundMapSetting();
                    photonView.RPC("RPCGameDefaultSetting", PhotonTargets.All);
                    networkManager.ReRoundStart(round);
                    PhotonNetwork.DestroyAll();
                }
            }
            else
            {
                RoundMapSetting();
                photonView.RPC("RPCGameDefaultSetting", PhotonTargets.All);
                networkManager.ReRoundStart(round);
                PhotonNetwork.DestroyAll();
            }
        }
    }

    /// <summary>
    /// Turns the master-relative result into this client's view: the master client wins when
    /// _isMaster is true and the other client wins when it is false. The winner stores its frozen
    /// playTime as that round's record. Round 0 or 1 fills slot one, 2 fills slot two and any other
    /// value fills slot three.
    /// </summary>
    [PunRPC]
    public void RPCRoundWinner(bool _isMaster, int _round)
    {
        if (_round == 0 || _round == 1)
        {
            if (PhotonNetwork.isMasterClient)
            {
                if (_isMaster)
                {
					round1Win = true;
                    round1Record = playTime;
                }
                else
                {
					round1Win = false;
                }
            }
            else
            {
                if (_isMaster)
                {
					round1Win = false;
                }
                else
                {
					round1Win = true;
                    round1Record = playTime;
                }
            }
        }
        else if (_round == 2)
        {
            if (PhotonNetwork.isMasterClient)
            {
                if (_isMaster)
                {
					round2Win = true;
                    round2Record = playTime;
                }
                else
                {
					round2Win = false;
                }
            }
            else
            {
                if (_isMaster)
                {
					round2Win = false;
                }
                else
                {
					round2Win = true;
                    round2Record = playTime;
                }
            }
        }
        else // 3Round
        {
            if (PhotonNetwork.isMasterClient)
            {
                if (_isMaster)
                {
					round3Win = true;
                    round3Record = playTime;
                }
                else
                {
					round3Win = false;
                }
            }
            else
            {
                if (_isMaster)
                {
					round3Win = false;
                }
                else
                {
					round3Win = true;
                    round3Record = playTime;
                }
            }
        }
    }

	/// <summary>
	/// Sets both clients' score text to 0 wins and 0 losses.
	/// </summary>
	public void RoundScoreReset()
	{
		photonView.RPC("RPCDisplayRoundScore", PhotonTargets.All, 0, 0);
	}

	[PunRPC]
    public void RPCDisplayRoundScore(int _win, int _lose)
    {
        // Rich-text line with the win count in yellow; the master and the other client receive
        // mirrored numbers.
        NetworkUIController.Instance.playRoundScore.text = "<color=yellow>Win " + _win + "</color> / Lose " + _lose;
    }

	[PunRPC]
	public void RPCRoundChecked(int _round)
	{
		round = _round;
	}

	/// <summary>
	/// Set by the master's RPCIsTotalGameEnd, or directly in solo play; CRGameEnd reads it to
	/// choose between the final panels and the next round.
	/// </summary>
	bool isTotalGameEnd;

	[PunRPC]
    public void RPCIsMasterChecked(bool _isMasterChecked)
    {
        isMasterChecked = _isMasterChecked;
    }

    /// <summary>
    /// Handshake flag that releases CRGameEnd's wait once the master has sent the round data.
    /// </summary>
    bool isMasterChecked;

    [PunRPC]
    public void RPCIsTotalGameEnd(bool _isTotalGameEnd)
    {
        isTotalGameEnd = _isTotalGameEnd;
    }

    [PunRPC]
    public void RPCWasWin(bool player1, bool player2)
    {
        // Only the master sends this; round two reads wasPlayerOneWin to tell whether the master
        // already has a win.
        wasPlayerOneWin = player1;
        wasPlayerTwoWin = player2;
    }

    [PunRPC]
    public void RPCGameDefaultSetting()
    {
        GameDefaultSetting();
    }

    /// <summary>
    /// Tells the other client that this player is on the first plane; GameDefaultSetting clears the
    /// received flag.
    /// </summary>
    public void OnFirstPlaneOtherPlayer()
    {
        photonView.RPC("RPCOnFirstPlaneOtherPlayer", PhotonTargets.Others);
    }

    [PunRPC]
    public void RPCOnFirstPlaneOtherPlayer()
    {
        onFirstPlaneOtherPlayer = true;
    }

    /// <summary>
    /// In two-player mode only the master starts the countdown, and the RPC goes to All, so both
    /// countdowns start from one message and the master's also runs at once.
    /// </summary>
    public void ReadyCount()
    {
        if (isDual)
        {
            if (PhotonNetwork.isMasterClient)
            {
                photonView.RPC("RPCCountStart", PhotonTargets.All);
            }
        }
        else
        {
            photonView.RPC("RPCCountStart", PhotonTargets.All);
        }
    }

    [PunRPC]
    public void RPCCountStart()
    {
        StartCoroutine(CRMasterReadyCount(readyCount));
    }

    /// <summary>
    /// Shows the round banner for 2 seconds, then one countdown step per second, then the go step
    /// for 1.2 seconds. With readyCount 3, go comes about 5 seconds after the start.
    /// </summary>
    IEnumerator CRMasterReadyCount(int _count)
    {
        playReadyCount = _count;

        float roundDisplayTime = 2f;
        DisplayRound(round, roundDisplayTime);

        yield return new WaitForSeconds(roundDisplayTime);

        while (playReadyCount > 0)
        {
            float countTime = 1f;
            DisplayCountDown(false, countTime);
            yield return new WaitForSeconds(countTime);

            playReadyCount--;
        }

        // "Go!"
        float messageGoTime = 1.2f;

        DisplayCountDown(true, messageGoTime);
    }

    public void DisplayRound(int _round, float _time)
    {
        Debug.Log("라운드 표시 (한글과 영문 구분을 위해 수정해주세요)");

		NetworkUIController.Instance.playReadyCount.gameObject.SetActive(true);

        NetworkUIController.Instance.RoundNotice(_round, _time);
	}

	public void DisplayCountDown(bool go, float _time)
    {
		NetworkUIController.Instance.playReadyCount.gameObject.SetActive(true);

		if (!go)
        {
			// playReadyCount is decremented only after each step, so the plus one makes the first
			// step show readyCount + 1.
			NetworkUIController.Instance.ReadyCounter(playReadyCount + 1, _time);
        }
        else
        {
			// The go step passes readyCount + 2, a value above every countdown number, and it is
			// the step that unlocks play: the timer starts, the buttons appear and jumping is
			// enabled.
			NetworkUIController.Instance.ReadyCounter(readyCount + 2, _time);

            StartCoroutine(CROffCounter());

            Debug.Log("Network Game Manager : 카운트 다운 후 게임 스타트");

			isGameStart = true;

			NetworkUIController.Instance.CheckOffensiveButtonLight();
			NetworkUIController.Instance.playTimer.gameObject.SetActive(true);
            NetworkUIController.Instance.playButtons.SetActive(true);
            NetworkUIController.Instance.playExitButton.SetActive(true);
			networkPlayerController.enableJump = true;
		}
    }

    /// <summary>
    /// Hides the counter one second after the go step.
    /// </summary>
    IEnumerator CROffCounter()
    {
        yield return new WaitForSeconds(1f);
        NetworkUIController.Instance.playReadyCount.gameObject.SetActive(false);
    }

    /// <summary>
    /// Spawns the current map's prefab, then parents it and zeroes its local position and rotation
    /// so it sits at parentEnvironment's origin.
    /// </summary>
    public void MapSetting()
    {
        GameObject currentMap = null;

		if (gameMap == GameMap.Normal)
		{
            currentMap = Instantiate(mapPrefabs.normal, Vector3.zero, Quaternion.identity);
		}
        else if (gameMap == GameMap.Zigzag)
        {
            currentMap = Instantiate(mapPrefabs.zigzag, Vector3.zero, Quaternion.identity);
        }
        else
        {
            currentMap = Instantiate(mapPrefabs.fourColor, Vector3.zero, Quaternion.identity);
        }

		currentMap.transform.SetParent(parentEnvironment.transform);
		currentMap.transform.localPosition = Vector3.zero;
        currentMap.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Spawns this client's player through PhotonNetwork.Instantiate, which loads "Parent Network
    /// Player" from Resources and replicates it to the room. The master takes slot 1 and the other
    /// client slot 2. The new name is set only on this client.
    /// </summary>
    public void CreatePlayer()
    {
        GameObject tempPlayer;
        if (PhotonNetwork.isMasterClient)
        {
            tempPlayer = PhotonNetwork.Instantiate("Parent Network Player", player1Pos, new Quaternion(0f, 180f, 0f, 0f), 0);
            tempPlayer.name = "Player 1";
        }
        else
        {
            tempPlayer = PhotonNetwork.Instantiate("Parent Network Player", player2Pos, new Quaternion(0f, 180f, 0f, 0f), 0);
            tempPlayer.name = "Player 2";
        }

		GameObject characterLevelEffect = null;
		// The level is stored in PlayerPrefs under the selected character's name. Thresholds are
		// checked from the top, so level 7 gets the Level 5 effect and levels below 2 get none.
		int characterLevel = PlayerPrefs.GetInt(PlayerPrefs.GetString(CharacterManager.CURRENT_CHARACTER_KEY));

		if (characterLevel >= 10)
		{
			characterLevelEffect = PhotonNetwork.Instantiate("Character effect by level/Level 10", Vector3.zero, Quaternion.identity, 0);
		}
		else if (characterLevel >= 8)
		{
			characterLevelEffect = PhotonNetwork.Instantiate("Character effect by level/Level 8", Vector3.zero, Quaternion.identity, 0);
		}
		else if (characterLevel >= 5)
		{
			characterLevelEffect = PhotonNetwork.Instantiate("Character effect by level/Level 5", Vector3.zero, Quaternion.identity, 0);
		}
		else if (characterLevel >= 2)
		{
			characterLevelEffect = PhotonNetwork.Instantiate("Character effect by level/Level 2", Vector3.zero, Quaternion.identity, 0);
		}
		else
		{
			characterLevelEffect = null;
		}

		if (characterLevelEffect != null)
		{
			// The effect is attached to the child named "Network Player" and placed half a unit
			// above it at unit scale.
			Transform characterInParent = tempPlayer.transform.Find("Network Player").transform;
			characterLevelEffect.transform.SetParent(characterInParent);
			characterLevelEffect.transform.localScale = Vector3.one;
			characterLevelEffect.transform.localPosition = new Vector3(0f, 0.5f, 0f);
		}

		isCreatedPlayer = true;
    }

    public void DefaultPlanes()
    {
        foreach(Transform child in parentCreatedPlane.transform)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Draws four plane indices until all differ, within a single frame, then sends them to Others
    /// and builds locally. PlaneManager.plane needs at least four entries for this loop to end.
    /// </summary>
    IEnumerator CreateRandomPlane(bool samePlaneNumber = true)
    {
        while (samePlaneNumber)
        {
            leftPlaneNumber = Random.Range(0, PlaneManager.Instance.plane.Length);
            rightPlaneNumber = Random.Range(0, PlaneManager.Instance.plane.Length);
            leftSecondPlaneNumber = Random.Range(0, PlaneManager.Instance.plane.Length);
            rightSecondPlaneNumber = Random.Range(0, PlaneManager.Instance.plane.Length);

            if (leftPlaneNumber != rightPlaneNumber && leftPlaneNumber != leftSecondPlaneNumber && leftPlaneNumber != rightSecondPlaneNumber
                && rightPlaneNumber != leftSecondPlaneNumber && rightPlaneNumber != rightSecondPlaneNumber && leftSecondPlaneNumber != rightSecondPlaneNumber)
            {
                samePlaneNumber = false;

                photonView.RPC("RPCPlaneNumber", PhotonTargets.Others, leftPlaneNumber, rightPlaneNumber, leftSecondPlaneNumber, rightSecondPlaneNumber);

                PlaneSetting();
            }
        }

        yield return null;
    }

    /// <summary>
    /// Colors the two-button layout from the left and right prefabs' shared materials; the reversal
    /// pair gets the same two colors swapped.
    /// </summary>
    public void CreatePlaneButton()
    {
        MeshRenderer leftMesh = leftPlanePrefab.GetComponent<MeshRenderer>();
        MeshRenderer rightMesh = rightPlanePrefab.GetComponent<MeshRenderer>();

        notReversalLeftColor = leftMesh.sharedMaterial.color;
        notReversalRightColor = rightMesh.sharedMaterial.color;
        reversalLeftColor = rightMesh.sharedMaterial.color;
        reversalRightColor = leftMesh.sharedMaterial.color;

        notReversalLeftButton.GetComponent<Image>().color = notReversalLeftColor;
        notReversalRightButton.GetComponent<Image>().color = notReversalRightColor;
        reversalLeftButton.GetComponent<Image>().color = reversalLeftColor;
        reversalRightButton.GetComponent<Image>().color = reversalRightColor;
    }

    /// <summary>
    /// Shows the normal pair or the reversal pair according to reversalButton, never both.
    /// </summary>
    public void CheckPlaneButtonLocation()
    {
        if (!reversalButton)
        {
            notReversalLeftButton.SetActive(true);
            notReversalRightButton.SetActive(true);

            reversalLeftButton.SetActive(false);
            reversalRightButton.SetActive(false);
        }
        else
        {
            notReversalLeftButton.SetActive(false);
            notReversalRightButton.SetActive(false);

            reversalLeftButton.SetActive(true);
            reversalRightButton.SetActive(true);
        }
    }

    public void FourColorButtonChanger()
    {
        StartCoroutine(CRFourColorButtonChanger());
    }

	/// <summary>
	/// Draws a mapping from 0 to 4 that differs from the current one, all in the first frame. It
	/// raises FourColorButtonChangerEvent and recolors the four buttons.
	/// </summary>
	IEnumerator CRFourColorButtonChanger(bool sameNumber = true)
    {
		int previous = fourColorChangerNumber;

        while (sameNumber)
        {
            fourColorChangerNumber = Random.Range(0, 5);

            if (previous != fourColorChangerNumber)
            {
                sameNumber = false;
            }
        }

        FourColorButtonChangerEvent(fourColorChangerNumber);
        CreateFourColorPlaneButton();

        yield return null;
    }

	/// <summary>
	/// Recolors the four buttons for fourColorChangerNumber. Mapping 0 keeps every color in place.
	/// 1 swaps the left-first and right-first colors, 2 swaps left-first and right-second, 3 swaps
	/// left-second and right-first, and 4 swaps left-second and right-second. Each prefab's
	/// originalPlane tag, set in PlaneSetting, decides which button its pass writes.
	/// </summary>
	public void CreateFourColorPlaneButton()
	{
		MeshRenderer leftMesh = leftPlanePrefab.GetComponent<MeshRenderer>();
		MeshRenderer rightMesh = rightPlanePrefab.GetComponent<MeshRenderer>();
        MeshRenderer leftSecondMesh = leftSecondPlanePrefab.GetComponent<MeshRenderer>();
        MeshRenderer rightSecondMesh = rightSecondPlanePrefab.GetComponent<MeshRenderer>();

		Color leftMeshColor = leftMesh.sharedMaterial.color;
		Color leftSecondMeshColor = leftSecondMesh.sharedMaterial.color;
		Color rightMeshColor = rightMesh.sharedMaterial.color;
		Color rightSecondMeshColor = rightSecondMesh.sharedMaterial.color;

		fourColorLeftFirstButton = leftPlanePrefab;
		fourColorLeftSecondButton = leftSecondPlanePrefab;
		fourColorRightFirstButton = rightPlanePrefab;
		fourColorRightSecondButton = rightSecondPlanePrefab;

		List<GameObject> planeButtonList = new List<GameObject>();
		planeButtonList.Add(fourColorLeftFirstButton);
		planeButtonList.Add(fourColorLeftSecondButton);
		planeButtonList.Add(fourColorRightFirstButton);
		planeButtonList.Add(fourColorRightSecondButton);

		for (int i = 0; i < planeButtonList.Count; i++)
		{
			PlaneController planeController = planeButtonList[i].GetComponent<PlaneController>();

			switch (fourColorChangerNumber)
			{
				case 0:
				{
					if (planeController.originalPlane == "LeftPlane")
					{
						leftFirstButton.GetComponent<Image>().color = leftMeshColor;
					}
					else if (planeController.originalPlane == "LeftSecondPlane")
					{
						leftSecondButton.GetComponent<Image>().color = leftSecondMeshColor;
					}
					else if (planeController.originalPlane == "RightPlane")
					{
						rightFirstButton.GetComponent<Image>().color = rightMeshColor;
					}
					else
					{
						rightSecondButton.GetComponent<Image>().color = rightSecondMeshColor;
					}
				}
				break;

				case 1:
				{
					if (planeController.originalPlane == "LeftPlane")
					{
						leftFirstButton.GetComponent<Image>().color = rightMeshColor;
					}
					else if (planeController.originalPlane == "LeftSecondPlane")
					{
						leftSecondButton.GetComponent<Image>().color = leftSecondMeshColor;
					}
					else if (planeController.originalPlane == "RightPlane")
					{
						rightFirstButton.GetComponent<Image>().color = leftMeshColor;
					}
					else
					{
						rightSecondButton.GetComponent<Image>().color = rightSecondMeshColor;
					}
				}
				break;

				case 2:
				{
					if (planeController.originalPlane == "LeftPlane")
					{
						leftFirstButton.GetComponent<Image>().color = rightSecondMeshColor;
					}
					else if (planeController.originalPlane == "LeftSecondPlane")
					{
						leftSecondButton.GetComponent<Image>().color = leftSecondMeshColor;
					}
					else if (planeController.originalPlane == "RightPlane")
					{
						rightFirstButton.GetComponent<Image>().color = rightMeshColor;
					}
					else
					{
						rightSecondButton.GetComponent<Image>().color = leftMeshColor;
					}
				}
				break;

				case 3:
				{
					if (planeController.originalPlane == "LeftPlane")
					{
						leftFirstButton.GetComponent<Image>().color = leftMeshColor;
					}
					else if (planeController.originalPlane == "LeftSecondPlane")
					{
						leftSecondButton.GetComponent<Image>().color = rightMeshColor;
					}
					else if (planeController.originalPlane == "RightPlane")
					{
						rightFirstButton.GetComponent<Image>().color = leftSecondMeshColor;
					}
					else
					{
						rightSecondButton.GetComponent<Image>().color = rightSecondMeshColor;
					}
				}
				break;

				case 4:
				{
					if (planeController.originalPlane == "LeftPlane")
					{
						leftFirstButton.GetComponent<Image>().color = leftMeshColor;
					}
					else if (planeController.originalPlane == "LeftSecondPlane")
					{
						leftSecondButton.GetComponent<Image>().color = rightSecondMeshColor;
					}
					else if (planeController.originalPlane == "RightPlane")
					{
						rightFirstButton.GetComponent<Image>().color = rightMeshColor;
					}
					else
					{
						rightSecondButton.GetComponent<Image>().color = leftSecondMeshColor;
					}
				}
				break;
			}
		}
	}

    /// <summary>
    /// The other client receives the master's four indices. In two-player mode PlaneSetting
    /// generates planes only on the master, so here it only sets the prefabs and buttons.
    /// </summary>
    [PunRPC]
    public void RPCPlaneNumber(int _left, int _right, int _leftSecond, int _rightSecond)
    {
        leftPlaneNumber = _left;
        rightPlaneNumber = _right;
        leftSecondPlaneNumber = _leftSecond;
        rightSecondPlaneNumber = _rightSecond;
        PlaneSetting();
    }

    /// <summary>
    /// Resolves the four indices to prefabs and tags each one with its slot, which
    /// CreateFourColorPlaneButton needs. It recolors both button layouts and, where this client
    /// generates, starts building the course.
    /// </summary>
    public void PlaneSetting()
    {
        leftPlanePrefab = PlaneManager.Instance.plane[leftPlaneNumber];
        rightPlanePrefab = PlaneManager.Instance.plane[rightPlaneNumber];
        leftSecondPlanePrefab = PlaneManager.Instance.plane[leftSecondPlaneNumber];
        rightSecondPlanePrefab = PlaneManager.Instance.plane[rightSecondPlaneNumber];

        leftPlanePrefab.GetComponent<PlaneController>().originalPlane = "LeftPlane";
        rightPlanePrefab.GetComponent<PlaneController>().originalPlane = "RightPlane";
        leftSecondPlanePrefab.GetComponent<PlaneController>().originalPlane = "LeftSecondPlane";
        rightSecondPlanePrefab.GetComponent<PlaneController>().originalPlane = "RightSecondPlane";

        FourColorButtonChangerEvent(fourColorChangerNumber);
        CreateFourColorPlaneButton();
        CreatePlaneButton();

		if (isDual)
		{
			if (PhotonNetwork.isMasterClient)
			{
				CreatePlane();
			}
		}
		else
		{
			CreatePlane();
		}
	}

	[PunRPC]
	public void RPCPrefabSetting(int num)
	{
		// 1 to 4 select left, right, left-second and right-second; any other number falls through
		// to right-second.
		if (num == 1)
		{
			prefab = leftPlanePrefab;
		}
		else if (num == 2)
		{
			prefab = rightPlanePrefab;
		}
		else if (num == 3)
		{
			prefab = leftSecondPlanePrefab;
		}
		else
		{
			prefab = rightSecondPlanePrefab;
		}
	}

	[PunRPC]
	public void RPCPlaneSetting(string _plane)
	{
		plane = _plane;
	}

	[PunRPC]
	public void RPCOriginalPlaneSetting(string _originalPlane)
	{
		originalPlane = _originalPlane;
	}

	/// <summary>
	/// Generates one plane: it picks a prefab slot and label, updates the run and turn state, syncs
	/// that state to Others, then creates the plane everywhere through RPCCreatePlane. That RPC
	/// calls back into CreatePlane while planeCount is below MaxPlaneAmount. With 50 planes the
	/// generator places planes 1 to 50 in one chain within a single frame.
	/// </summary>
	public void CreatePlane()
	{
        count++;
        planeCount++;

		// 4색 맵이 아니라면
		if (gameMap != GameMap.FourColor)
		{
			// On two-plane maps each plane is left or right with equal odds, and its label matches
			// its prefab.
			leftOrRight = Random.Range(0, 2);

			// Left Plane Setting
			if (leftOrRight == 0)
			{
                prefab = leftPlanePrefab;
				photonView.RPC("RPCPrefabSetting", PhotonTargets.Others, 1);

                plane = "LeftPlane";
                photonView.RPC("RPCPlaneSetting", PhotonTargets.Others, plane);
			}

			// Right Plane Setting
			else
			{
                prefab = rightPlanePrefab;
				photonView.RPC("RPCPrefabSetting", PhotonTargets.Others, 2);

				plane = "RightPlane";
				photonView.RPC("RPCPlaneSetting", PhotonTargets.Others, plane);
			}
		}
		else
		{
			// On FourColor the prefab slot is one of four. The label becomes the button that
			// currently shows this prefab's color, matching CreateFourColorPlaneButton: under
			// mapping 1 a left prefab is labelled "RightPlane", because the right-first button now
			// wears the left color.
			leftOrRight = Random.Range(0, 4);

			if (leftOrRight == 0)
			{
                prefab = leftPlanePrefab;
				photonView.RPC("RPCPrefabSetting", PhotonTargets.Others, 1);

                originalPlane = "LeftPlane";
                photonView.RPC("RPCOriginalPlaneSetting", PhotonTargets.Others, originalPlane);

                plane = "LeftPlane";
                photonView.RPC("RPCPlaneSetting", PhotonTargets.Others, plane);

                // Left Plane Setting
				if (fourColorChangerNumber == 0 || fourColorChangerNumber == 3 || fourColorChangerNumber == 4)
				{
					plane = "LeftPlane";
					photonView.RPC("RPCPlaneSetting", PhotonTargets.Others, plane);
				}
				// Right Plane Setting
				else if (fourColorChangerNumber == 1)
				{
					plane = "RightPlane";
					photonView.RPC("RPCPlaneSetting", PhotonTargets.Others, plane);
				}
                // RightSecond Plane Setting
                else if (fourColorChangerNumber == 2)
                {
                    plane = "RightSecondPlane";
                    photonView.RPC("RPCPlaneSetting", PhotonTargets.Others, plane);
                }
			}
			// Right Plane Setting
			else if (leftOrRight == 1)
			{
                prefab = rightPlanePrefab;
				photonView.RPC("RPCPrefabSetting", PhotonTargets.Others, 2);

				originalPlane = "RightPlane";
				photonView.RPC("RPCOriginalPlaneSetting", PhotonTargets.Others, originalPlane);

                if (fourColorChangerNumber == 0 || fourColorChangerNumber == 2 || fourColorChangerNumber == 4)
				{
					plane = "RightPlane";
					photonView.RPC("RPCPlaneSetting", PhotonTargets.Others, plane);
				}
				else if (fourColorChangerNumber == 1)
				{
					plane = "LeftPlane";
					photonView.RPC("RPCPlaneSetting", PhotonTargets.Others, plane);
				}
                else if (fourColorChangerNumber == 3)
                {
                    plane = "LeftSecondPlane";
                    photonView.RPC("RPCPlaneSetting", PhotonTargets.Others, plane);
                }
			}
            else if (leftOrRight == 2)
            {
                prefab = leftSecondPlanePrefab;
				photonView.RPC("RPCPrefabSetting", PhotonTargets.Others, 3);

				originalPlane = "LeftSecondPlane";
				photonView.RPC("RPCOriginalPlaneSetting", PhotonTargets.Others, originalPlane);

                if (fourColorChangerNumber == 0 || fourColorChangerNumber == 1 || fourColorChangerNumber == 2)
                {
                    plane = "LeftSecondPlane";
                    photonView.RPC("RPCPlaneSetting", PhotonTargets.Others, plane);
                }
                else if (fourColorChangerNumber == 3)
                {
                    plane = "RightPlane";
                    photonView.RPC("RPCPlaneSetting", PhotonTargets.Others, plane);
                }
                else if (fourColorChangerNumber == 4)
                {
                    plane = "RightSecondPlane";
                    photonView.RPC("RPCPlaneSetting", PhotonTargets.Others, plane);
                }
            }
            else
            {
                prefab = rightSecondPlanePrefab;
				photonView.RPC("RPCPrefabSetting", PhotonTargets.Others, 4);

				originalPlane = "RightSecondPlane";
				photonView.RPC("RPCOriginalPlaneSetting", PhotonTargets.Others, originalPlane);

                if (fourColorChangerNumber == 0 || fourColorChangerNumber == 1 || fourColorChangerNumber == 3)
                {
                    plane = "RightSecondPlane";
                    photonView.RPC("RPCPlaneSetting", PhotonTargets.Others, plane);
                }
                else if (fourColorChangerNumber == 2)
                {
                    plane = "LeftPlane";
                    photonView.RPC("RPCPlaneSetting", PhotonTargets.Others, plane);
                }
                else if (fourColorChangerNumber == 4)
                {
                    plane = "LeftSecondPlane";
                    photonView.RPC("RPCPlaneSetting", PhotonTargets.Others, plane);
                }
            }
		}

		// A run ends when count reaches planeNumber. The first plane of a round always faces right
		// and later turns alternate right and forward. For example, a roll of 7 makes the turning
		// plane count 0 and flags count 6 as the run's last plane, so each run holds planeNumber
		// planes.
		if (count >= planeNumber)
		{
			if (planeCount == 1)
			{
				currentDirection = Vector3.right;
			}
			else
				if (currentDirection == Vector3.right)
			{
				currentDirection = Vector3.forward;
			}
			else
			{
				currentDirection = Vector3.right;
			}

			// 방향이 바뀌면
			count = 0;
			planeNumber = Random.Range(MinPlaneNumber(), MaxPlaneNumber());
			
            // Scenery is decided only at turns, so at most one plane per run carries it.
            if (CanCreateEnvironment())
            {
                environmentCount = 0;
                createEnvironment = true;

                currentMaxEnvironment = Random.Range(maxEnvironment - 1, maxEnvironment + 2);
            }
            else
            {
                environmentCount++;
                createEnvironment = false;
            }
			zigzag = false;
		}

		// The Zigzag map alternates a one-unit sideways step on top of the move forward. A
		// rightward run goes forward then back, a forward-facing run goes right then left, so the
		// line wiggles around its axis.
		if (gameMap == GameMap.Zigzag)
		{
			if (zigzag)
			{
				if (currentDirection == Vector3.right)
				{
					currentPlanePosition += Vector3.back;
				}
				else
				{
					currentPlanePosition += Vector3.left;
				}
				zigzag = false;
			}
			else
			{
				if (currentDirection == Vector3.right)
				{
					currentPlanePosition += Vector3.forward;
				}
				else
				{
					currentPlanePosition += Vector3.right;
				}
				zigzag = true;
			}
		}

		// The position is sent before RPCCreatePlane adds planeDistance, so each side adds that
		// step exactly once and the planes line up.
		photonView.RPC("RPCCreatePlaneSetting", PhotonTargets.Others, currentDirection, currentPlanePosition, planeCount, count, planeNumber ,createEnvironment);

		// PUN runs an All-target RPC on the sender at once, which is what drives the recursive
		// generation on this client.
		photonView.RPC("RPCCreatePlane", PhotonTargets.All);
	}

	[PunRPC]
	public void RPCCreatePlaneSetting(Vector3 _currentDirection, Vector3 _currentPlanePosition, int _planeCount, int _count, int _planeNumber, bool _createEnvironment)
	{
		currentPlanePosition = _currentPlanePosition;
		currentDirection = _currentDirection;

		planeCount = _planeCount;
		count = _count;

		planeNumber = _planeNumber;
		createEnvironment = _createEnvironment;
	}

	/// <summary>
	/// Builds one plane on every client from the synced state, labels it, checks it for an obstacle
	/// and adds scenery. On the generator it then asks for the next plane.
	/// </summary>
	[PunRPC]
	public void RPCCreatePlane()
	{
        // 떨어지는 간격 만큼 수정
        currentPlanePosition += currentDirection * planeDistance;
        currentPlane = Instantiate<GameObject>(prefab, currentPlanePosition, Quaternion.identity);
        currentPlane.GetComponent<PlaneController>().direction = currentDirection;
        currentPlane.GetComponent<PlaneController>().plane = plane;
        currentPlane.GetComponent<PlaneController>().originalPlane = originalPlane;
        currentPlane.GetComponent<PlaneController>().planeNumber = planeCount;
        currentPlane.name = planeCount.ToString();

        // Flags the final plane of a straight run, for example count 6 when planeNumber is 7.
        if (count == planeNumber - 1)
        {
            currentPlane.GetComponent<PlaneController>().isTheLastPlane = true;
        }

        listPlane.Add(currentPlane);

        currentPlane.transform.position += new Vector3(0f, 0f, 0f);
		currentPlane.transform.SetParent(parentCreatedPlane.transform);

		bool obstacleNumberCheck = false;
		int obstacleType = 0;

        // Linear scan with the last match winning; obstacleTypes must hold an entry at the same
        // index as each matched number.
        for (int i = 0; i < obstacleNumbers.Count; i++)
        {
            if (obstacleNumbers[i] == planeCount)
            {
                obstacleNumberCheck = true;
                obstacleType = obstacleTypes[i];
            }
        }

		// Show Environment
		if (createEnvironment)
        {
            // 맵 환경 바닥 돌 생성
			Vector3 tempPosition = currentPlanePosition + currentDirection * 10 + Vector3.down * 5.25f;

            Quaternion tempRotation;
            float tempRotationFloat;

            if (currentDirection == Vector3.forward)
            {
                tempRotation = Quaternion.Euler(0f, 180f, 0f);
                tempRotationFloat = 180f;
            }
            else
            {
                tempRotation = Quaternion.Euler(0f, -90f, 0f);
                tempRotationFloat = -90f;
            }

            GameObject tempEnvironment = Instantiate<GameObject>(NetworkEnvironmentManager.Instance.MapEnvironment(), tempPosition, tempRotation);
            tempEnvironment.GetComponent<EnvironmentController>().yRotation = tempRotationFloat;
            tempEnvironment.transform.SetParent(parentEnvironmentPrefabs.transform);

            // 맵 환경 배경 생성
            int backgroundChanger = Random.Range(0, 2);

            Vector3 tempRightPosition = tempPosition + currentDirection * Random.Range(3f, 4f) + Vector3.up * 4.7f + Vector3.forward * Random.Range(0.5f, 1.5f);
            GameObject tempRight;

            if (backgroundChanger == 0)
            {
                tempRight = Instantiate<GameObject>(NetworkEnvironmentManager.Instance.BackgroundEnvironment(), tempRightPosition, tempRotation);
            }
            else
            {
                tempRight = Instantiate<GameObject>(NetworkEnvironmentManager.Instance.SecondBackgroundEnvironment(), tempRightPosition, tempRotation);
            }
            tempRight.transform.SetParent(parentEnvironmentPrefabs.transform);

            Vector3 tempLeftPosition = tempPosition + currentDirection * Random.Range(3f, 4f) + Vector3.up * 4.7f + Vector3.back * Random.Range(0.5f, 1.5f);
            GameObject tempLeft;

            if (backgroundChanger == 0)
            {
                tempLeft = Instantiate<GameObject>(NetworkEnvironmentManager.Instance.SecondBackgroundEnvironment(), tempLeftPosition, tempRotation);
            }
            else
            {
                tempLeft = Instantiate<GameObject>(NetworkEnvironmentManager.Instance.BackgroundEnvironment(), tempLeftPosition, tempRotation);
            }
            tempLeft.transform.SetParent(parentEnvironmentPrefabs.transform);

            createEnvironment = false;
		}

		// Runs once per course, on its first plane: it places opening scenery behind the start and
		// swaps the UI's play theme for the current map's theme.
		if (!startEnvironmentPrefab)
		{
			startEnvironmentPrefab = true;

			Vector3 tempPosition = currentPlanePosition + Vector3.forward * 1f + Vector3.down * 5f + Vector3.left * 13f;

			GameObject tempEnvironment = Instantiate<GameObject>(NetworkEnvironmentManager.Instance.MapEnvironment(), tempPosition, Quaternion.Euler(0f, 180f, 0f));
			tempEnvironment.transform.SetParent(parentEnvironmentPrefabs.transform);

			int backgroundChanger = Random.Range(0, 2);

			Vector3 tempRightPosition = tempPosition + currentDirection * Random.Range(3f, 4f) + Vector3.up * 4.7f + Vector3.forward * Random.Range(0.5f, 1.5f);
            GameObject tempRight;
			if (backgroundChanger == 0)
			{
				tempRight = Instantiate<GameObject>(NetworkEnvironmentManager.Instance.BackgroundEnvironment(), tempRightPosition, Quaternion.Euler(0f, 180f, 0f));
			}
			else
			{
				tempRight = Instantiate<GameObject>(NetworkEnvironmentManager.Instance.SecondBackgroundEnvironment(), tempRightPosition, Quaternion.Euler(0f, 180f, 0f));
			}
			tempRight.transform.SetParent(parentEnvironmentPrefabs.transform);

			Vector3 tempLeftPosition = tempPosition + currentDirection * Random.Range(3f, 4f) + Vector3.up * 4.7f + Vector3.back * Random.Range(0.5f, 1.5f);
            GameObject tempLeft;
			if (backgroundChanger == 0)
			{
				tempLeft = Instantiate<GameObject>(NetworkEnvironmentManager.Instance.SecondBackgroundEnvironment(), tempLeftPosition, Quaternion.Euler(0f, 180f, 0f));
			}
			else
			{
				tempLeft = Instantiate<GameObject>(NetworkEnvironmentManager.Instance.BackgroundEnvironment(), tempLeftPosition, Quaternion.Euler(0f, 180f, 0f));
			}
			tempLeft.transform.SetParent(parentEnvironmentPrefabs.transform);

			foreach (Transform child in NetworkUIController.Instance.parentPlayEnvironment.transform)
			{
				Destroy(child.gameObject);
			}

            GameObject playEnvironment = null;
			if (gameMap == GameMap.Normal)
			{
				playEnvironment = Instantiate(normalMap.mapTheme, Vector3.zero, Quaternion.identity);
			}
			else if (gameMap == GameMap.Zigzag)
			{
				playEnvironment = Instantiate(zigzagMap.mapTheme, Vector3.zero, Quaternion.identity);
			}
			else if (gameMap == GameMap.FourColor)
			{
				playEnvironment = Instantiate(fourColorMap.mapTheme, Vector3.zero, Quaternion.identity);
			}
			else
			{
				playEnvironment = Instantiate(normalMap.mapTheme, Vector3.zero, Quaternion.identity);
			}
			playEnvironment.transform.SetParent(NetworkUIController.Instance.parentPlayEnvironment.transform);
		}

		// The obstacle sits 0.25 units plus half the prefab's height above the plane center. It is
		// parented to the plane and faces -90 degrees on rightward planes and -180 otherwise; all
		// three branches place it the same way.
		if (obstacleNumberCheck)
		{
			float distance;

			if (leftOrRight == 0)
			{
				distance = leftPlanePrefab.transform.localScale.y / 2f;
			}
			else
			{
				distance = rightPlanePrefab.transform.localScale.y / 2f;
			}

			GameObject obstacle = ObstacleManager.Instance.networkObstacle[obstacleType];

			if (obstacle.GetComponent<ExchangeButton>() == enabled)
			{
				// 부딪히면 버튼 바꾸기
				currentObstacle = Instantiate(obstacle, currentPlane.transform.position + new Vector3(0f, 0.25f, 0f) + Vector3.up * (distance), Quaternion.identity);
				currentObstacle.transform.SetParent(currentPlane.transform);
				currentObstacle.name = "Obstacle";

				if (currentPlane.GetComponent<PlaneController>().direction == Vector3.right)
				{
					currentObstacle.transform.rotation = Quaternion.Euler(currentObstacle.transform.rotation.x, -90f, currentObstacle.transform.rotation.z);
				}
				else
				{
					currentObstacle.transform.rotation = Quaternion.Euler(currentObstacle.transform.rotation.x, -180f, currentObstacle.transform.rotation.z);
				}
			}
			else if (obstacle.GetComponent<BackOff>() == enabled)
			{
				// 뒤부터 다시 움직이기
				currentObstacle = Instantiate(obstacle, currentPlane.transform.position + new Vector3(0f, 0.25f, 0f) + Vector3.up * (distance), Quaternion.identity);
				currentObstacle.transform.SetParent(currentPlane.transform);
				currentObstacle.name = "Obstacle";

				if (currentPlane.GetComponent<PlaneController>().direction == Vector3.right)
				{
					currentObstacle.transform.rotation = Quaternion.Euler(currentObstacle.transform.rotation.x, -90f, currentObstacle.transform.rotation.z);
				}
				else
				{
					currentObstacle.transform.rotation = Quaternion.Euler(currentObstacle.transform.rotation.x, -180f, currentObstacle.transform.rotation.z);
				}
			}
			else
			{
				// 정지
				currentObstacle = Instantiate(obstacle, currentPlane.transform.position + new Vector3(0f, 0.25f, 0f) + Vector3.up * (distance), Quaternion.identity);
				currentObstacle.transform.SetParent(currentPlane.transform);
				currentObstacle.name = "Obstacle";

				if (currentPlane.GetComponent<PlaneController>().direction == Vector3.right)
				{
					currentObstacle.transform.rotation = Quaternion.Euler(currentObstacle.transform.rotation.x, -90f, currentObstacle.transform.rotation.z);
				}
				else
				{
					currentObstacle.transform.rotation = Quaternion.Euler(currentObstacle.transform.rotation.x, -180f, currentObstacle.transform.rotation.z);
				}
			}
		}

		// Keeps the chain going until planeCount reaches MaxPlaneAmount, only on the client that
		// generates.
		if (isDual)
		{
			if (PhotonNetwork.isMasterClient)
			{
				if (MaxPlaneAmount() > planeCount)
				{
					CreatePlane();
				}
			}

		}
		else
		{   
			if (MaxPlaneAmount() > planeCount)
			{
				CreatePlane();
			}
		}
	}

    /// <summary>
    /// Waits until networkPlayerController.disableTouch is false, then reports the finish to the
    /// master along with whether the reporter is the master.
    /// </summary>
    IEnumerator CREndWaiting()
    {
        while (networkPlayerController.disableTouch)
        {
            yield return null;
        }
		// MAX Plane Amount를 넘겨 Index가 발생 했을 때, Game End
		// 9개의 플레인은 0~8, Index 9이 발생했을 때
		// 이후 Master/Not Master, Idle이 아닐 때 각각의 승패를 판정
		Debug.Log("Game End");

		bool isMaster = PhotonNetwork.isMasterClient;

		photonView.RPC("RPCMasterGameEndCheck", PhotonTargets.MasterClient, isMaster);
    }

    [PunRPC]
    public void RPCMasterGameEndCheck(bool isMaster)
    {
        // receivedEndMessage drops the second finisher's report. GameDefaultSetting clears it for
        // the next round.
        if (receivedEndMessage)
        {
            return;
        }
        receivedEndMessage = true;

		// The reporter wins: a master report gives the master true and the other client false, and
		// any other report gives the opposite.
		if (isMaster)
        {
			photonView.RPC("RPCGameEnd", PhotonTargets.MasterClient, true);
			photonView.RPC("RPCGameEnd", PhotonTargets.Others, false);
		}
		else
		{
			photonView.RPC("RPCGameEnd", PhotonTargets.MasterClient, false);
			photonView.RPC("RPCGameEnd", PhotonTargets.Others, true);
		}
    }

    /// <summary>
    /// Clears match-wide history: map flags, map names, records, results and played-round markers.
    /// GameDefaultSetting leaves all of these alone, so they persist from round to round within a
    /// match.
    /// </summary>
    public void RoundReset()
    {
        wasPlayerOneWin = false;
        wasPlayerTwoWin = false;
        wasNormalMap = false;
        wasZigzagMap = false;
        wasFourColorMap = false;
        round1MapName = string.Empty;
        round2MapName = string.Empty;
        round3MapName = string.Empty;
        round1Record = 999f;
        round2Record = 999f;
        round3Record = 999f;
        round1Win = false;
        round2Win = false;
        round3Win = false;
        is1Rounded = false;
        is2Rounded = false;
        isLastRounded = false;
    }

    /// <summary>
    /// Sends this player's current attack type to the opponent, whose client applies it.
    /// </summary>
    public void AttackOtherPlayer()
    {
        photonView.RPC("RPCWasAttacked", PhotonTargets.Others, networkPlayerController.attackType);
    }

    /// <summary>
    /// Runs on the victim. It confirms the hit back to the attacker, who then shows the rainbow
    /// effect, plays this side's hit effect and stores the attack name on the local player. A
    /// Hidden attack blinds the buttons for the attacker's hiddenBlindTime, read from the
    /// attacker's controller on this client.
    /// </summary>
    [PunRPC]
    public void RPCWasAttacked(AttackType attacked)
    {
        photonView.RPC("RPCAttackSuccess", PhotonTargets.Others);
        StartCoroutine(CRDefenseFailEffect());

        switch(attacked)
        {
            case AttackType.None:
                networkPlayerController.wasAttacked = "None";
                break;

            case AttackType.Change:
                networkPlayerController.wasAttacked = "Change";
                break;
                
            case AttackType.GoBack:
                networkPlayerController.wasAttacked = "GoBack";
                break;

            case AttackType.Stop:
                networkPlayerController.wasAttacked = "Stop";
                break;

            case AttackType.Hidden:
                networkPlayerController.wasAttacked = "Hidden";
                StartCoroutine(CRHiddenCounter(networkOtherPlayerController.hiddenBlindTime));
                break;
        }
    }

    [PunRPC]
    public void RPCAttackSuccess()
    {
        AttackSuccessEffect();
    }

    public void AttackSuccessEffect()
    {
        NetworkUIController.Instance.ScreenEffect("Rainbow");
    }

    /// <summary>
    /// Attaches the hit particle to the player's parent object, flashes the red alert and removes
    /// the particle after one second.
    /// </summary>
    IEnumerator CRDefenseFailEffect()
    {
        GameObject defenseFail = Instantiate(wasAttackedParticle, networkPlayerController.parentPlayer.transform.position, Quaternion.identity);

        defenseFail.transform.SetParent(networkPlayerController.parentPlayer.transform);

        NetworkUIController.Instance.ScreenEffect("Red Alert");

        yield return new WaitForSeconds(1f);
        Destroy(defenseFail.gameObject);
    }

    /// <summary>
    /// Keeps both button canvases off every frame until the given seconds have passed; 3 means
    /// about three seconds of hidden buttons. It then clears the attack state and brings back the
    /// four-button canvas on FourColor or the two-button canvas elsewhere.
    /// </summary>
    IEnumerator CRHiddenCounter(float countAmount)
    {
        hiddenCount = countAmount;
        while (hiddenCount > 0f)
        {
            hiddenCount -= Time.deltaTime;
            NetworkUIController.Instance.canvas2Button.SetActive(false);
            NetworkUIController.Instance.canvas4Button.SetActive(false);
            yield return null;
        }
        hiddenCount = 0f;
        networkPlayerController.wasAttacked = "None";
		if (applyFourButton())
		{
            NetworkUIController.Instance.canvas2Button.SetActive(false);
            NetworkUIController.Instance.canvas4Button.SetActive(true);
		}
		else
		{
            NetworkUIController.Instance.canvas2Button.SetActive(true);
            NetworkUIController.Instance.canvas4Button.SetActive(false);
		}
    }
}
