/*
 * Runs one round of a colour-matching hop game. It loads map and character settings, spawns a path
 * of coloured planes ahead of the player, judges each left or right press against the colour of
 * the next plane, and ends the round when hearts or the countdown run out. Start applies the
 * stats, picks four distinct plane prefabs, lays out the first planes and colours the buttons;
 * CRStartGame then waits for the player to land before enabling input. Each press runs
 * ButtonClick, CRButtonClick, MovePlayer and OnJumpAnimation, which scores the landing, collects
 * items, spawns one plane through CreatePlane and drops a trailing one. Planes are named by their
 * running number and stored in listPlane at that same index, and the jump, fall and back-off code
 * all rely on this.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace QuasaBex
{ 
    #region Player Controller

    public class PlayerController : MonoBehaviour
    {
        #region Setting

        #region Event

        /// <summary>
        /// Raised with GameEvent.Start once the player stands on the first plane and input opens,
        /// and with GameEvent.GameOver after the failure animation. Like most events here it starts
        /// with an empty handler, so raising it with no listeners does not throw.
        /// </summary>
        public static event Action<GameEvent> NewGameEvent = delegate { };            // 게임 이벤트
        /// <summary>
        /// Raised at the start of every accepted press, with the name of the pressed button.
        /// </summary>
        public static event Action<string> TouchEvent = delegate { };                 // 터치 이벤트
        /// <summary>
        /// Raised with the new combo count each time a landing falls inside the combo window.
        /// </summary>
        public static event Action<int> ComboEvent = delegate { };                    // 콤보 이벤트
        /// <summary>
        /// Has no empty default handler, unlike most of its neighbours, and GameOver invokes it
        /// directly. A listener must therefore be attached before the first death, or the call
        /// throws a NullReferenceException.
        /// </summary>
        public static event Action PlayerDied;                                        // 사망 이벤트   
        /// <summary>
        /// Raised once per CRCreatePlayer run with the chosen character's component, after its stat
        /// bonuses are applied.
        /// </summary>
        public static event Action<Character> CreateCharacter = delegate { };         // 캐릭터 생성 이벤트
        /// <summary>
        /// The int is the number of hearts left. The bool is false when CRCreatePlayer announces
        /// the starting value and true when a mistake removes a heart.
        /// </summary>
        public static event Action<int, bool> NewHeartEvent = delegate { };           // 생명력 수치 변경 이벤트
        /// <summary>
        /// Carries the uses left of the character's special (deleteObstacle or chargeTime, or 0 for
        /// a character without one). The bool is false when the count is first shown and true when
        /// it changes during play.
        /// </summary>
        public static event Action<int, bool> NewSpecialButtonEvent = delegate { };   // 스페셜 버튼 수치 변경 이벤트
        /// <summary>
        /// Carries the new fourColorChangerNumber, from 0 to 4, each time an exchange obstacle
        /// reshuffles the four-colour buttons.
        /// </summary>
        public static event Action<int> FourColorButtonChangerEvent = delegate { };    // 4색 버튼 변경
        /// <summary>
        /// Invoked directly by OnJumpAnimation when the player lands on an exchange obstacle, so,
        /// like PlayerDied, it needs a listener by then.
        /// </summary>
        public static event Action ButtonChangeEvent;                                 // 버튼 변경 이벤트

        /// <summary>
        /// PlayerPrefs key read in Start. The round is set up only when the stored string is
        /// exactly "Normal"; for any other value Start does nothing.
        /// </summary>
        public static readonly string START_MODE = "START MODE";                      // 모드 선택 키

        #endregion

        #region Identity

        [Header("오브젝트 설정")] 
        
        [Header("메인카메라")]
        public CameraController cameraController;
        /// <summary>
        /// Receives timer, heart, coin, notice and alert effects. The length of its openingTitle
        /// clip sets how long CRStartGame and CRCreatePlaneButton wait before acting.
        /// </summary>
        [Header("UI 컨트롤러")]
        public UIController uiController;
        /// <summary>
        /// Becomes listPlane[0] in Start. Its position seeds the path of new planes, and its height
        /// is the baseline from which the countdown sinks planes.
        /// </summary>
        [Header("최초 플레인 오브젝트")]
        public GameObject firstPlane;
        /// <summary>
        /// Instantiated on a plane whenever the coin roll succeeds, parented to that plane and
        /// named "Coin".
        /// </summary>
        [Header("코인 오브젝트")]
        public GameObject coinPrefab;         
        /// <summary>
        /// The object that is actually moved and rotated for hops and the drop-in. Its Rigidbody is
        /// kept kinematic while the opening title plays.
        /// </summary>
        [Header("부모 플레이어 오브젝트")]
        public GameObject parentPlayer;
        /// <summary>
        /// Holds every spawned plane. Planes are found under it by name, which is their running
        /// number, and Update hides it while isGameStart is false.
        /// </summary>
        [Header("부모 플레인 오브젝트")]
        public GameObject parentPlane;
        /// <summary>
        /// Two complete button sets exist. The not-reversal pair shows each plane colour on its own
        /// side, the reversal pair shows the same two colours crossed, and CheckPlaneButtonLocation
        /// keeps exactly one pair and its borders active.
        /// </summary>
        [Header("좌우 버튼 부모 오브젝트")]
        public GameObject notReversalLeftButton;
        public GameObject reversalLeftButton;
        public GameObject notReversalRightButton;
        public GameObject reversalRightButton;        
        [Header("좌우 버튼 테두리")]
        public GameObject notReversalLeftLine;
        public GameObject reversalLeftLine;
        public GameObject notReversalRightLine;
        public GameObject reversalRightLine;
        /// <summary>
        /// Buttons for four-colour mode. CRCreateFourColorPlaneButton recolours them and their
        /// borders to match the slot mapping chosen by fourColorChangerNumber.
        /// </summary>
        [Header("4가지 버튼 부모 오브젝트")]
        public GameObject leftFirstButton;
        public GameObject leftSecondButton;
        public GameObject rightFirstButton;
        public GameObject rightSecondButton;
        [Header("4가지 버튼 테두리")]
        public GameObject leftFirstLine;
        public GameObject leftSecondLine;
        public GameObject rightFirstLine;
        public GameObject rightSecondLine;
        /// <summary>
        /// Chest ticket prefabs in tier order. CreatePlane picks one with a percentage roll whose
        /// weights move toward the later tiers as planeCount grows.
        /// </summary>
        [Header("보물 상자 티켓")]
        public GameObject chestTicket1;     // 브론즈
        public GameObject chestTicket2;     // 실버
        public GameObject chestTicket3;     // 골드
        public GameObject chestTicket4;     // 플래티넘
        public GameObject chestTicket5;     // 다이아몬드
        /// <summary>
        /// Spawned at most once per round, and only from minimumPlaneNumberOfCreateItem planes
        /// onward.
        /// </summary>
        [Header("무료 상자")]
        public GameObject freeChest;        // 무료 상자        
        /// <summary>
        /// Container for the map backdrop. GameStartSetting empties it and instantiates the current
        /// map's environment under it.
        /// </summary>
        [Header("맵 배경 오브젝트")]
        public GameObject parentEnvironment;       
        /// <summary>
        /// Attached to the player for one particle duration when a back-off obstacle is hit; the
        /// prefab needs a ParticleSystem on its root.
        /// </summary>
        [Header("뒤로 돌아가기 장애물 데미지 파티클 프리팹")]
        public GameObject backstepParticlePrefab;
        [Header("버튼 교환 장애물 데미지 파티클 프리팹")]
        public GameObject buttonChangeParticlePrefab;
        /// <summary>
        /// Container for the props CreatePlane spawns along the path. It is hidden together with
        /// parentPlane before the game starts and is emptied in CRGameOver.
        /// </summary>
        [Header("맵 환경 프리팹 부모 오브젝트")]
        public GameObject parentEnvironmentPrefabs;
        /// <summary>
        /// Only the lengths of the clips are used as timings. The jump length is the travel time of
        /// a hop, the wrong-plane length delays the game over event, and the button-change length
        /// keeps the exchange particle alive.
        /// </summary>
        [Header("애니메이션")]
        public Animator playerAnimator;
        public AnimationClip jumpAnimation;
        public AnimationClip wrongplaneAnimation;
        public AnimationClip buttonChangeAnimation;
        /// <summary>
        /// Effects played on this object: an explosion, a jump, item pickups, the obstacle-clearing
        /// special, a misfire and a new high score.
        /// </summary>
        [Header("파티클")]
        [Header("폭발")]
        public ParticleSystem particleBoom;
        [Header("점프")]
        public ParticleSystem particleJump;
        [Header("코인 습득")]
        public ParticleSystem particleItem;
        [Header("유니버셜 버튼 사용")]
        public ParticleSystem particleUniversal;
        [Header("불발")]
        public ParticleSystem particleMisfire;
        [Header("최고 점수 갱신 파티클")]
        public ParticleSystem particleHighScore;
        
        #endregion       

        #region Game Setting
        
        [Header("게임 설정")]

        #region Game Flow Setting

        [Header("게임 시작시 생성되는 플레인 수")]
        public int initialPlanes = 4;

        /// <summary>
        /// Random.Range with int arguments excludes the upper bound, so with 5 and 10 each straight
        /// leg after a turn has 5 to 9 planes.
        /// </summary>
        [Header("방향 전환되어 생성되는 플레인의 최소범위와 최대범위")]
        public int minPlaneNumber = 5;
        public int maxPlaneNumber = 10;

        [Header("플레이어 뒤에 생성되어있는 플레인의 최대 개수")]
        public int maxPlaneBehind = 7;

        /// <summary>
        /// Each new plane is spawned yPosition below its slot and rises back up over movePlaneTime
        /// seconds in MovePlane.
        /// </summary>
        [Header("플레인이 생성될 때 떠오르는 속도 및 최초 생성 위치 y값")]
        public float movePlaneTime = 1f;
        public float yPosition = 8f;
        
        /// <summary>
        /// Step length along currentDirection between consecutive planes.
        /// </summary>
        [Header("플레인 간의 간격")]
        public float planeDistance = 1f;

        #endregion     

        #region Game Speed Setting

        /// <summary>
        /// GameStartSetting replaces the inspector values in this region with the selected map's
        /// settings, and CRCreatePlayer then adds the character's bonuses. Editing them here
        /// therefore has no effect when the round is started by Start.
        /// </summary>
        [Header("게임 시작할 때 장애물이 나올 확률 \"10%\"(계속 상승, 최대 장애물 확률까지)")]
        public float obstacleFrequency = 0.1f;

        /// <summary>
        /// Added once every 100 planes in SetPlaneIndex, but only while the chance is still below
        /// the maximum.
        /// </summary>
        [Header("장애물이 나올 확률 증가치 (플레인 100 당 증가치) \"3%\"")]
        public float obstacleFrequencyIncrease = 0.03f;
        
        /// <summary>
        /// The cap is checked before each increase, so the chance can end up above it by less than
        /// one increment.
        /// </summary>
        [Header("최대 장애물이 나올 확률 \"40%\"")]
        public float maxObstacleFrequency = 0.4f;

        /// <summary>
        /// Free chests and level-up cards are not spawned on planes numbered below this value.
        /// </summary>
        [Header("아이템이 나오는 최소 플레인 넘버")]
        public int minimumPlaneNumberOfCreateItem = 100;

        /// <summary>
        /// Fraction of totalTimeToDestroyPlane restored every 100 planes. With 0.5 and a 10 second
        /// total, 5 seconds come back, but never past the total.
        /// </summary>
        [Header("일정 플레인에 도달했을 때 회복되는 시간 (전체 시간의 %)")]
        public float destroyTimeincreasePersent = 0.5f;

        /// <summary>
        /// Window after a landing within which the next press still counts as a combo. It is copied
        /// into comboDelayTime on every landing.
        /// </summary>
        [Header("콤보 연결 딜레이 시간")]
        public float maximumTimeToComboDelay = 0.3f;

        /// <summary>
        /// Seconds added to the countdown for each combo hop, through increaseTime.
        /// </summary>
        [Header("콤보 성공시 증가하는 파괴 지연 시간(초) \"0.1초\"")]
        public float increaseComboTime = 0.1f;

        #endregion

        #region Item Frequency Setting
        /// <summary>
        /// These chances are thresholds compared with Random.Range(0f, 1f). CRCreatePlayer scales
        /// the two chest chances by the character's bonus, while the card chance gets the bonus
        /// added.
        /// </summary>
        [Header("보물 상자가 나올 확률")]
        public float chestProbabilities = 0.01f;       // 보물 상자가 나올 확률

        [Header("무료 상자가 나올 확률")]
        public float freeChestProbabilities = 0.01f;   // 무료 상자가 나올 확률

        [Header("주사위(레벨업 카드)가 나올 확률")]
        public float normalCardProbabilities = 0.01f;  // 레벨업 카드가 나올 확률

        #endregion        

        #endregion

        #region Character Setting
        
        /// <summary>
        /// Every value in this region is set from the map and the chosen character in
        /// GameStartSetting and CRCreatePlayer. The heart count is the number of mistakes the
        /// player can absorb; a wrong colour at zero hearts ends the round unless tester is set.
        /// </summary>
        [Header("캐릭터 별 능력치")]

        [Header("생명력")]
        public int heart;
        
        /// <summary>
        /// Grows by 0.015 every 50 planes while it is below 0.55, so the last step can lift it just
        /// past 0.55.
        /// </summary>
        [Header("코인이 나올 확률")]
        public float coinFrequency;                                       // 코인이 나올 확률

        /// <summary>
        /// Full length of the countdown. Update clamps timeToDestroyPlane to it every frame.
        /// </summary>
        [Header("플레인 총 파괴시간")]
        public float totalTimeToDestroyPlane;                             // 플레인 총 파괴시간
        
        /// <summary>
        /// Remaining countdown in seconds. It drains each frame, sinks unpassed planes as it falls,
        /// and reaching zero ends the round.
        /// </summary>
        [Header("플레인이 파괴되는 시간")]
        public float timeToDestroyPlane;                                   // 플레인이 파괴되는 시간

        /// <summary>
        /// Controls only whether the plane and prop containers are shown; Update applies it every
        /// frame.
        /// </summary>
        [HideInInspector] public bool isGameStart;
        
        /// <summary>
        /// deleteObstacle is the number of clearing specials left. deleteObstacleCount is the
        /// number of landings, counted down once per landing, during which CreatePlane spawns no
        /// obstacles after a clear.
        /// </summary>
        [Header("스페셜 버튼")]
        [Header("장애물 삭제")]
        public int deleteObstacle;
        public int deleteObstacleCount;
        
        /// <summary>
        /// Number of timer refills left for a character whose special type is 2.
        /// </summary>
        [Header("시간 충전 버튼")]
        public int chargeTime;

        #endregion        

        #region Character Color Setting

        /// <summary>
        /// Colour flashed on the character after a mistake in CRChangeCharacterColor.
        /// </summary>
        [Header("캐릭터 색상")]
        public Color failColor;

        /// <summary>
        /// Captured from the character's material in CRCreatePlayer and restored after each flash.
        /// </summary>
        private Color originalColor;

        #endregion
        
        #region Environment Setting Field

        /// <summary>
        /// The number of turns without props that pass between two prop spawns.
        /// </summary>
        [Header("맵 환경 생성 주기 (낮을수록 많이 생성)")]
        public int maxCreateEnvironment;
        /// <summary>
        /// Start sets this to maxCreateEnvironment so that the first turn spawns props. Afterwards
        /// props appear on every (maxCreateEnvironment + 1)th turn; with 2, two turns pass without
        /// props between spawns.
        /// </summary>
        private int environmentCount;

        #endregion
        #endregion

        #region Local Field (게임 플레이 중 사용되는 변수들)

        /// <summary>
        /// Planes placed in the current straight leg; reset to 0 at each turn.
        /// </summary>
        private int count;                                               // 플레인의 개수

        /// <summary>
        /// Leg length rolled at each turn. The plane where count reaches planeNumber - 1 is flagged
        /// as the last before the turn.
        /// </summary>
        private int planeNumber;                                         // 경로 전환될 때마다 나오는 플레인 수

        /// <summary>
        /// Index into ObstacleManager.Instance.level. It rises by one step per 100 planes and never
        /// goes past the last level.
        /// </summary>
        private int indexOfObstacleLevel;                                // 장애물 레벨

        /// <summary>
        /// Random slot of the plane being built: 0 or 1 in two-colour mode, 0 to 3 in four-colour
        /// mode.
        /// </summary>
        private int leftOrRight;                                         // 왼쪽이냐 오른쪽이냐 저장하는 변수

        /// <summary>
        /// Indices into PlaneManager.Instance.plane; CreateRandomPlane keeps all four distinct.
        /// </summary>
        private int leftPlaneNumber, rightPlaneNumber;                   // 왼쪽 오른쪽 플레인 번호 저장 변수

        private int leftSecondPlaneNumber, rightSecondPlaneNumber;       // 4가지 색상 버튼 플레인 번호

        /// <summary>
        /// Total planes created this round. It becomes the name and planeNumber of each new plane,
        /// so the plane with running number k is listPlane[k].
        /// </summary>
        private int planeCount;                                          // 플레인 몇 개 생성되었는지 확인하기 위한 변수

        /// <summary>
        /// Planes left before another exchange obstacle may appear. It is set to
        /// minimumButtonChangerAmount when one is placed and is decremented for each new plane.
        /// </summary>
        private int buttonChangerObstacleCount;                          // 버튼 교환 장애물 카운트 (얼마나 떨어져 있어야 하는지)
        private int minimumButtonChangerAmount;                          // 버튼 교환 최소 거리

        /// <summary>
        /// Same spacing rule as the exchange counter, but for back-off obstacles and
        /// minimumBackOffAmount.
        /// </summary>
        private int backOffObstacleCount;                                // 뒤로 돌아가기 장애물 카운트 (얼마나 떨어져 있어야 하는지)
        private int minimumBackOffAmount;                                // 뒤로 돌아가기 최소 거리

        /// <summary>
        /// Combo window countdown. It runs only while input is open, so a press made while it is
        /// still above zero extends the combo on landing.
        /// </summary>
        private float comboDelayTime;                                    // 콤보가 추가될 때마다 늘어나는 값

        /// <summary>
        /// Time bonus for each combo hop. Every assignment to SetComboCount refreshes it from
        /// increaseComboTime.
        /// </summary>
        private float increaseTime;                                      // 콤보 할 때마다 늘어나는 시간

        /// <summary>
        /// Once set, no further free chest appears this round; the flag below does the same for
        /// chest tickets.
        /// </summary>
        private bool wasCreatedFreeChest;                                // 무료상자가 생성했는지 여부
        private bool wasCreatedChest;                                    // 보물 상자가 생성했는지 여부

        /// <summary>
        /// Set by GameOver; after that, special buttons do nothing.
        /// </summary>
        private bool died;                                               // 사망 체크 여부

        /// <summary>
        /// False until CreatePlane spawns the one-off props near the start of the path.
        /// </summary>
        private bool startEnvironmentPrefab;                             // 최초 환경 오브젝트 생성

        /// <summary>
        /// Coins granted per pickup: the map's value plus the character's bonus.
        /// </summary>
        private int addCoins = 1;                                        // 코인 습득 시 추가되는 코인 수

        /// <summary>
        /// Downward speed given to a plane when it is released to fall.
        /// </summary>
        private float SpeedPlaneFalling = 20f;                           // 플레인 낙하 속도

        /// <summary>
        /// Multiplier on the drain rate of timeToDestroyPlane; 1 drains one second per real second.
        /// </summary>
        private float decreaseDestroyTime = 1f;                          // 파괴 시간 감소 배율

        /// <summary>
        /// Alternates the sideways step of zigzag layouts. It is cleared at each turn, so the first
        /// plane of every leg steps to the same side.
        /// </summary>
        private bool zigzag = true;                                      // 지그재그 방향 전환 여부

        /// <summary>
        /// Every plane in creation order, with firstPlane at index 0. Destroyed planes are not
        /// removed, so indices stay aligned with running numbers.
        /// </summary>
        private List<GameObject> listPlane = new List<GameObject>();     // 생성된 플레인 목록

        private Vector3 startMousePos;
        private Vector3 moveMousePos;

        // 스폰되는 플레인 번호
        private GameObject leftPlanePrefab;
        /// <summary>
        /// The four slot prefabs chosen by CreateRandomPlane; two-colour mode uses only the left
        /// and right ones.
        /// </summary>
        private GameObject rightPlanePrefab;
        private GameObject leftSecondPlanePrefab;
        private GameObject rightSecondPlanePrefab;

        /// <summary>
        /// The plane, coin and obstacle most recently spawned by CreatePlane.
        /// </summary>
        private GameObject currentPlane;                                 // 현재 플레인 번호
        private GameObject currentCoin;                                  // 현재 코인 번호
        private GameObject currentObstacle;                              // 현재 장애물 번호

        // 좌우 버튼 색상
        private Color notReversalLeftColor;
        private Color notReversalRightColor;

        // 좌우 버튼 반전 색상
        private Color reversalLeftColor;
        private Color reversalRightColor;

        // 4가지 버튼
        private GameObject fourColorLeftFirstButton;
        private GameObject fourColorLeftSecondButton;
        private GameObject fourColorRightFirstButton;
        private GameObject fourColorRightSecondButton;
        
        /// <summary>
        /// Where the player's parent rests before the drop-in lifts it 30 units.
        /// </summary>
        private Vector3 originalPos;                                     // Scene 생성 전 캐릭터의 위치
        /// <summary>
        /// Position of the last placed plane; each CreatePlane advances it.
        /// </summary>
        private Vector3 currentPlanePosition;                            // 현재 플레인의 위치
        /// <summary>
        /// Either Vector3.right or Vector3.forward; flipped at each turn.
        /// </summary>
        private Vector3 currentDirection;                                // 현재 진행 방향
        /// <summary>
        /// Captured after the initial planes. Its y is the base height in the sinking formula.
        /// </summary>
        private Vector3 firstPlanePosition;                              // 최초 플레인의 위치

        /// <summary>
        /// Copied from GameManager in Start. When true, a mistake at zero hearts does not end the
        /// round.
        /// </summary>
        [HideInInspector] public bool tester;
        /// <summary>
        /// Running number of the plane the player stands on. A back step lowers it.
        /// </summary>
        [HideInInspector] public int currentJumpIndex;                   // 현재 점프한 플레인 인덱스
        /// <summary>
        /// Highest scored plane number, kept equal to the score through SetPlaneIndex. Reaching one
        /// past it ends a forced back-step run.
        /// </summary>
        [HideInInspector] public int currentPlaneIndex;                  // 미래에 점프할 플레인 인덱스
        [HideInInspector] public int forceJumpDistance;                  // 점프 거리

        [HideInInspector] public int comboCount;                         // 콤보 카운트
        [HideInInspector] public int zigzagLevel;                        // 지그재그 모드
        /// <summary>
        /// Set to the chest level of a collected chest ticket.
        /// </summary>
        [HideInInspector] public int getChestTicket;                     // 보물 상자 티켓 레벨
        /// <summary>
        /// Selects one of five button-to-slot mappings, where 0 keeps every slot. CreatePlane and
        /// CRCreateFourColorPlaneButton must agree on the meaning of each value.
        /// </summary>
        [HideInInspector] public int fourColorChangerNumber;             // 4가지 버튼이 무슨 버튼으로 이루어져있는지 판별해주는 번호

        /// <summary>
        /// CRStartGame waits for this flag and for checkToStartGame before it opens input.
        /// </summary>
        [HideInInspector] public bool onFirstPlane;                      // 처음의 플레인에 놓일 때
        [HideInInspector] public bool isLeftButtonHitted;                // 왼쪽 버튼이 눌렸는지 체크해주는 변수
        [HideInInspector] public bool isRightButtonHitted;               // 오른쪽 버튼이 눌렸는지 체크해주는 변수
        /// <summary>
        /// When both are true at once and no special is running, Update calls UseSpecialButton.
        /// </summary>
        [HideInInspector] public bool ingLeftButtonHitted;               // 왼쪽 버튼 눌렀는지 체크
        [HideInInspector] public bool ingRightButtonHitted;              // 오른쪽 버튼 눌렀는지 체크
        /// <summary>
        /// Set when a special fires and cleared only when both buttons are released, so holding
        /// both fires the special once.
        /// </summary>
        [HideInInspector] public bool ingSpecial;                        // 스페셜 버튼이 사용 중인지 체크
        [HideInInspector] public bool checkToStartGame;                  // 게임 시작할 준비가 되었는지 체크
        [HideInInspector] public bool checkToStartDestroy;               // 게임 중(파괴할 수 있는지 체크)
        /// <summary>
        /// Cleared when a press begins and set again on landing, so a new press cannot start in the
        /// middle of a hop.
        /// </summary>
        [HideInInspector] public bool enableJump;                        // 캐릭터 이동
        /// <summary>
        /// Chooses which of the two button sets is shown; exchange obstacles toggle it in
        /// two-colour mode.
        /// </summary>
        [HideInInspector] public bool reversalButton;                    // 색상 변환된 버튼
        /// <summary>
        /// Set by GameOver. It blocks presses and freezes the countdown.
        /// </summary>
        [HideInInspector] public bool disableTouch;                      // 터치 비활성
        /// <summary>
        /// True while the player replays planes after a back-off. Landings in this state skip
        /// scoring and plane creation.
        /// </summary>
        [HideInInspector] public bool ingForceJump;                      // 강제 점프 중
        /// <summary>
        /// Set when a free chest is collected.
        /// </summary>
        [HideInInspector] public bool getFreeChest;                      // 무료 상자를 얻었음?
        /// <summary>
        /// Turned on by the Zigzag map at setup, or on the Normal map once the plane index reaches
        /// that map's zigzag level.
        /// </summary>
        [HideInInspector] public bool applyZigzag;                       // 지그재그 모드 적용 여부
        [HideInInspector] public bool applyFourColor;                    // 4가지 색상 맵 모드 적용 여부
        /// <summary>
        /// When true, the next CreatePlane spawns a set of backdrop props and clears it.
        /// </summary>
        [HideInInspector] public bool createEnvironment;                 // 맵 배경 생성 여부   
        [HideInInspector] public bool isCameraFollow = true;             // 카메라 추적 여부

        #endregion

        #region Property

        /// <summary>
        /// Assigned the score after each scored landing. Besides storing the index, it raises
        /// difficulty every 100 planes, raises the coin chance every 50 planes and turns on zigzag
        /// for the Normal map.
        /// </summary>
        public int SetPlaneIndex
        {
            get { return currentPlaneIndex; }
            set
            {
                currentPlaneIndex = value;

                // Fires on multiples of 100. The obstacle chance rises, the obstacle level can
                // advance and part of the countdown is restored.
                if (value % 100 == 0)
                {
                    #region Increase difficulty
                    
                    // 장애물 생성 확률 증가
                    if (obstacleFrequency < maxObstacleFrequency)
                    {
                        obstacleFrequency += obstacleFrequencyIncrease;
                    }

                    // 레벨이 100이 넘어갔을 시 장애물과 큰 장애물을 생성
                    if (ObstacleManager.Instance.level.Length - 1 > indexOfObstacleLevel)
                    {
                        // Moves to the next obstacle level once at least 100 planes exist, as long
                        // as a further level remains.
                        if (planeCount >= 100)
                        {
                            indexOfObstacleLevel++;
                        }                        
                    }
                    
                    #endregion

                    #region Return game time

                    // Example: with a 10 second total, a fraction of 0.5 and 3 seconds left, 3 + 5
                    // = 8 is under 10, so the timer tweens from 3 to 8 and the UI shows +5. With 6
                    // seconds left the sum would pass 10, so the else branch tweens to 10 and
                    // shows +4.
                    if (timeToDestroyPlane + totalTimeToDestroyPlane * destroyTimeincreasePersent < totalTimeToDestroyPlane)
                    {
                        var from = timeToDestroyPlane;
                        var to = timeToDestroyPlane + totalTimeToDestroyPlane * destroyTimeincreasePersent;

                        // ReSharper disable once Unity.InefficientPropertyAccess
                        var tweenArgs = new Hashtable();
                        // iTween.ValueTo interpolates from one value to the other over 0.2
                        // seconds, ignoring time scale, and calls HandleChargeTime on this object
                        // with each value, so timeToDestroyPlane climbs gradually instead of
                        // jumping.
                        tweenArgs.Add("ignoretimescale", true);
                        tweenArgs.Add("from", from);
                        tweenArgs.Add("to", to);
                        tweenArgs.Add("time", 0.2f);
                        tweenArgs.Add("onupdate", "HandleChargeTime");
                        iTween.ValueTo(this.gameObject, tweenArgs);

                        // The amount shown is computed from the same sum up front, not from the
                        // tweened value.
                        uiController.HandleTimeIncrease(totalTimeToDestroyPlane * destroyTimeincreasePersent);
                    }
                    else
                    {
                        var from = timeToDestroyPlane;
                        var to = totalTimeToDestroyPlane;

                        // ReSharper disable once Unity.InefficientPropertyAccess
                        var tweenArgs = new Hashtable();
                        tweenArgs.Add("ignoretimescale", true);
                        tweenArgs.Add("from", from);
                        tweenArgs.Add("to", to);
                        tweenArgs.Add("time", 0.2f);
                        tweenArgs.Add("onupdate", "HandleChargeTime");
                        iTween.ValueTo(this.gameObject, tweenArgs);

                        // The amount shown is just the missing time, which is less than the full
                        // restore fraction.
                        uiController.HandleTimeIncrease(totalTimeToDestroyPlane - from);
                    }
                    
                    Debug.Log("일정 플레인 도달, 게임 시간 회복");
                    #endregion
                }

                // Example: from 0.5 the coin chance becomes 0.515 at plane 50, 0.53 at 100, 0.545
                // at 150 and 0.56 at 200, and then stops growing.
                if (value % 50 == 0)
                {
                    if (coinFrequency < 0.55f)
                    {
                        coinFrequency += 0.015f;
                    }
                }

                // Only the Normal map changes its layout here; the Zigzag case leaves everything
                // as it is.
                switch (GameManager.Instance.map)
                {
                    case Map.Normal:
                        {
                            if (value >= GameManager.Instance.normal.zigzagLevel)
                            {
                                applyZigzag = true;
                            }
                            break;
                        }

                    case Map.Zigzag:
                        {                            
                            break;
                        }
                }
            }
        }
        
        /// <summary>
        /// True once enough planes have been created since the last exchange obstacle. CreatePlane
        /// decrements the counter once per plane.
        /// </summary>
        private bool CanMakeButtonChangerObstacle()
        {
            if (buttonChangerObstacleCount <= 0)
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Same test as above, but for the back-off spacing counter.
        /// </summary>
        private bool CanMakeBackOffObstacle()
        {
            if (backOffObstacleCount <= 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when environmentCount has reached maxCreateEnvironment; it is checked at each turn.
        /// </summary>
        private bool CanCreateEnvironment()
        {
            if (environmentCount >= maxCreateEnvironment)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Every assignment, including a reset to 0, also refreshes increaseTime from
        /// increaseComboTime, so a change to increaseComboTime applies from the next combo update.
        /// </summary>
        public int SetComboCount
        {
            get { return comboCount; }
            set
            {
                increaseTime = increaseComboTime;
                comboCount = value;                
            }
        }
        #endregion     

        #region MonoBehaviour Callbacks

        /// <summary>
        /// The order matters. Map and character settings must be in place before planes spawn, and
        /// the slot prefabs must be chosen before the first CreatePlane.
        /// </summary>
        private void Start()
        {
            if (PlayerPrefs.GetString(START_MODE) == "Normal")
            {
                createEnvironment = true;
                
                tester = GameManager.Instance.tester;

                // Sets the map's base stats and then runs CRCreatePlayer, whose body up to its
                // first yield runs immediately, so character bonuses are already applied when the
                // lines below run.
                GameStartSetting();             // 맵 선택에 따른 초기 세팅

                // StartCoroutine runs CreateRandomPlane synchronously up to its yield, so the four
                // slot prefabs exist before the initial CreatePlane calls need them.
                StartCoroutine(CreateRandomPlane());

                ScoreManager.Instance.Reset();
                CoinManager.Instance.Reset();

                // firstPlane takes index 0, so that every later plane's index in listPlane equals
                // its running number.
                listPlane.Add(firstPlane);                

                currentDirection = Vector3.right;

                // With the default range, the first leg gets 5 to 9 planes.
                planeNumber = Random.Range(minPlaneNumber, maxPlaneNumber);      // 처음에 랜덤으로 플레인 스폰 숫자

                currentPlanePosition = firstPlane.transform.position;

                for (int i = 0; i < initialPlanes; i++)
                {
                    // The starting planes carry no coins, obstacles or items.
                    CreatePlane(false, false, false, false, false);
                }
                    
                firstPlanePosition = firstPlane.transform.position;

                // Four-colour buttons are coloured at once, while the two-colour buttons wait for
                // the opening title in CRCreatePlaneButton.
                if (applyFourColor)
                {
                    CreateFourColorPlaneButton();
                }
                else
                {
                    StartCoroutine(CRCreatePlaneButton());
                }

                // Gives the first hop the full combo window.
                comboDelayTime = maximumTimeToComboDelay;

                StartCoroutine(CRStartGame());

                // Set after the initial planes, so that the first turn during play spawns backdrop
                // props.
                environmentCount = maxCreateEnvironment;
            }            
        }        

        /// <summary>
        /// Each frame this drains the countdown, runs the combo window, fires the special when both
        /// buttons are held, clamps the countdown to its total and shows or hides the play field.
        /// </summary>
        private void Update()
        {
            WaitToDestroyTime();
            WaitToComboDelayTime();

            // ingSpecial blocks a repeat while both buttons stay held; releasing both clears it
            // for the next use.
            if (ingLeftButtonHitted && ingRightButtonHitted && !ingSpecial)
            {
                UseSpecialButton();
            }

            if (!ingLeftButtonHitted && !ingRightButtonHitted)
            {
                ingSpecial = false;
            }            
            
            // Tweens and combo bonuses can push the timer above the total, so it is capped here.
            if (timeToDestroyPlane > totalTimeToDestroyPlane)
            {
                timeToDestroyPlane = totalTimeToDestroyPlane;
            }

            if (!isGameStart)
            {                
                parentPlane.SetActive(false);
                parentEnvironmentPrefabs.SetActive(false);
            }
            else
            {                
                parentPlane.SetActive(true);
                parentEnvironmentPrefabs.SetActive(true);
            }
        }
        #endregion

        #region Game Flow

        #region Game Prepare

        /// <summary>
        /// Resets every map-dependent stat from GameManager's settings for the current map before
        /// CreatePlayer adds the character bonuses, so calling it again does not stack bonuses. The
        /// choose and unique arguments are passed on unless the map forces the saved character.
        /// </summary>
        public void GameStartSetting(bool choose = false, bool unique = false)
        {
            GameObject environment = null;
            
            // Empties the previous backdrop so that only one map environment exists under
            // parentEnvironment.
            foreach (Transform child in parentEnvironment.transform)
            {
                Destroy(child.gameObject);
            }            

            switch (GameManager.Instance.map)
            {
                case Map.Normal:
                    {
                        environment = Instantiate(GameManager.Instance.normal.environment, Vector3.zero, Quaternion.identity);
                        environment.transform.SetParent(parentEnvironment.transform);
                        environment.transform.localPosition = Vector3.zero;
                        environment.transform.localRotation = new Quaternion(0,0,0,0);

                        totalTimeToDestroyPlane = GameManager.Instance.normal.totalTimeToDestroyPlane;
                        addCoins = GameManager.Instance.normal.coin;
                        coinFrequency = GameManager.Instance.normal.coinFrequency;        

                        freeChestProbabilities = GameManager.Instance.normal.freeChestProbabilities;
                        chestProbabilities = GameManager.Instance.normal.chestProbabilities;

                        normalCardProbabilities = GameManager.Instance.normal.normalCardProbabilities;

                        obstacleFrequency = GameManager.Instance.normal.obstacleFrequency;
                        maxObstacleFrequency = GameManager.Instance.normal.maxObstacleFrequency;
                        minimumPlaneNumberOfCreateItem = GameManager.Instance.normal.minimumPlaneNumberOfCreateItem;

                        increaseComboTime = GameManager.Instance.normal.increaseComboTime;

                        obstacleFrequencyIncrease = GameManager.Instance.normal.obstacleFrequencyIncrease;
                        destroyTimeincreasePersent = GameManager.Instance.normal.destroyTimeincreasePersent;

                        minimumButtonChangerAmount = GameManager.Instance.normal.minimumButtonChangerAmount;
                        minimumBackOffAmount = GameManager.Instance.normal.minimumBackOffAmount;

                        // When the map requires the chosen character, the saved selection is
                        // loaded whatever the arguments say.
                        if (GameManager.Instance.normal.chooseCharacter)
                        {
                            CreatePlayer(true, false);
                        }
                        else
                        {                            
                            CreatePlayer(choose, unique);
                        }                                                

                        break;
                    }

                case Map.Zigzag:
                    {
                        environment = Instantiate(GameManager.Instance.zigzag.environment, Vector3.zero, Quaternion.identity);
                        environment.transform.SetParent(parentEnvironment.transform);
                        environment.transform.localPosition = Vector3.zero;
                        environment.transform.localRotation = new Quaternion(0, 0, 0, 0);

                        totalTimeToDestroyPlane = GameManager.Instance.zigzag.totalTimeToDestroyPlane;
                        addCoins = GameManager.Instance.zigzag.coin;
                        coinFrequency = GameManager.Instance.zigzag.coinFrequency;     
                        
                        freeChestProbabilities = GameManager.Instance.zigzag.freeChestProbabilities;
                        chestProbabilities = GameManager.Instance.zigzag.chestProbabilities;

                        normalCardProbabilities = GameManager.Instance.zigzag.normalCardProbabilities;

                        obstacleFrequency = GameManager.Instance.zigzag.obstacleFrequency;
                        maxObstacleFrequency = GameManager.Instance.zigzag.maxObstacleFrequency;
                        minimumPlaneNumberOfCreateItem = GameManager.Instance.zigzag.minimumPlaneNumberOfCreateItem;

                        increaseComboTime = GameManager.Instance.zigzag.increaseComboTime;

                        obstacleFrequencyIncrease = GameManager.Instance.zigzag.obstacleFrequencyIncrease;
                        destroyTimeincreasePersent = GameManager.Instance.zigzag.destroyTimeincreasePersent;

                        minimumButtonChangerAmount = GameManager.Instance.zigzag.minimumButtonChangerAmount;
                        minimumBackOffAmount = GameManager.Instance.zigzag.minimumBackOffAmount;

                        if (GameManager.Instance.zigzag.chooseCharacter)
                        {
                            CreatePlayer(true, false);
                        }
                        else
                        {
                            CreatePlayer(choose, unique);
                        }

                        // The Zigzag map uses the zigzag layout from the very first plane.
                        applyZigzag = true;           

                        break;
                    }

                case Map.FourColor:
                    {
                        environment = Instantiate(GameManager.Instance.fourColor.environment, Vector3.zero, Quaternion.identity);
                        environment.transform.SetParent(parentEnvironment.transform);
                        environment.transform.localPosition = Vector3.zero;
                        environment.transform.localRotation = new Quaternion(0, 0, 0, 0);

                        totalTimeToDestroyPlane = GameManager.Instance.fourColor.totalTimeToDestroyPlane;
                        addCoins = GameManager.Instance.fourColor.coin;
                        coinFrequency = GameManager.Instance.fourColor.coinFrequency;
                        
                        freeChestProbabilities = GameManager.Instance.fourColor.freeChestProbabilities;
                        chestProbabilities = GameManager.Instance.fourColor.chestProbabilities;

                        normalCardProbabilities = GameManager.Instance.fourColor.normalCardProbabilities;

                        obstacleFrequency = GameManager.Instance.fourColor.obstacleFrequency;
                        maxObstacleFrequency = GameManager.Instance.fourColor.maxObstacleFrequency;
                        minimumPlaneNumberOfCreateItem = GameManager.Instance.fourColor.minimumPlaneNumberOfCreateItem;

                        increaseComboTime = GameManager.Instance.fourColor.increaseComboTime;

                        obstacleFrequencyIncrease = GameManager.Instance.fourColor.obstacleFrequencyIncrease;
                        destroyTimeincreasePersent = GameManager.Instance.fourColor.destroyTimeincreasePersent;

                        minimumButtonChangerAmount = GameManager.Instance.fourColor.minimumButtonChangerAmount;
                        minimumBackOffAmount = GameManager.Instance.fourColor.minimumBackOffAmount;

                        if (GameManager.Instance.fourColor.chooseCharacter)
                        {
                            CreatePlayer(true, false);
                        }
                        else
                        {
                            CreatePlayer(choose, unique);
                        }

                        // Turns on four slots in CreatePlane and the four-button colouring in
                        // Start.
                        applyFourColor = true;

                        break;
                    }
            }           
        }

        /// <summary>
        /// The coroutine runs synchronously until its drop-in loop, so the caller sees the new
        /// stats as soon as this returns.
        /// </summary>
        public void CreatePlayer(bool choose, bool unique)
        {
            StartCoroutine(CRCreatePlayer(choose, unique));
        }

        /// <summary>
        /// Picks a character, copies its mesh and material onto this object, adds its stat bonuses
        /// to the map values, announces hearts and special uses, attaches a level particle, and
        /// then drops the player in from above. The saved choice is used when choose is set;
        /// otherwise a change key of 0 reuses the last random character, and any other value rolls
        /// a new one.
        /// </summary>
        private IEnumerator CRCreatePlayer(bool choose, bool unique)
        {
            Character newCharacter = null;
            bool uniqued = false;

            // Both lists are scanned in full, and the unique list is scanned after the normal one,
            // so a name found in both ends up as the unique entry.
            if (choose)
            {
                for (int i = 0; i < CharacterManager.Instance.getTotalCharacter.listNormalCharacter.Count; i++)
                {
                    var charData = CharacterManager.Instance.getTotalCharacter.listNormalCharacter[i].GetComponent<Character>();
                    if (charData.englishName == PlayerPrefs.GetString(CharacterManager.CURRENT_CHARACTER_KEY))
                    {
                        var getPrefab = CharacterManager.Instance.getTotalCharacter.listNormalCharacter[i];

                        newCharacter = getPrefab.GetComponent<Character>();

                        var selectedMesh = getPrefab.GetComponent<MeshFilter>().sharedMesh;
                        var selectedMaterial = getPrefab.GetComponent<Renderer>().sharedMaterial;
                        gameObject.GetComponent<MeshFilter>().mesh = selectedMesh;
                        gameObject.GetComponent<MeshRenderer>().material = selectedMaterial;
                        originalColor = gameObject.GetComponent<Renderer>().material.color;

                        CharacterManager.Instance.currentCharacter = getPrefab;

                        uniqued = false;
                    }
                }

                for (int i = 0; i < CharacterManager.Instance.getTotalCharacter.listUniqueCharacter.Count; i++)
                {
                    var charData = CharacterManager.Instance.getTotalCharacter.listUniqueCharacter[i].GetComponent<Character>();
                    if (charData.englishName == PlayerPrefs.GetString(CharacterManager.CURRENT_CHARACTER_KEY))
                    {
                        var getPrefab = CharacterManager.Instance.getTotalCharacter.listUniqueCharacter[i];

                        newCharacter = getPrefab.GetComponent<Character>();

                        var selectedMesh = getPrefab.GetComponent<MeshFilter>().sharedMesh;
                        var selectedMaterial = getPrefab.GetComponent<Renderer>().sharedMaterial;
                        gameObject.GetComponent<MeshFilter>().mesh = selectedMesh;
                        gameObject.GetComponent<MeshRenderer>().material = selectedMaterial;
                        originalColor = gameObject.GetComponent<Renderer>().material.color;

                        CharacterManager.Instance.currentCharacter = getPrefab;

                        uniqued = true;
                    }
                }
            }            
            else
            {
                // A key of 0 means the last random character is reused. GameOver sets it to 1, so
                // the next round rolls a new one.
                if (PlayerPrefs.GetInt(CharacterManager.CHARACTER_CHANGE_KEY) == 0)
                {
                    for (int i = 0; i < CharacterManager.Instance.getTotalCharacter.listNormalCharacter.Count; i++)
                    {
                        var charData = CharacterManager.Instance.getTotalCharacter.listNormalCharacter[i].GetComponent<Character>();
                        if (charData.englishName == PlayerPrefs.GetString(CharacterManager.CURRENT_RANDOM_CHARACTER_KEY))
                        {
                            var getPrefab = CharacterManager.Instance.getTotalCharacter.listNormalCharacter[i];

                            newCharacter = getPrefab.GetComponent<Character>();

                            var selectedMesh = getPrefab.GetComponent<MeshFilter>().sharedMesh;
                            var selectedMaterial = getPrefab.GetComponent<Renderer>().sharedMaterial;
                            gameObject.GetComponent<MeshFilter>().mesh = selectedMesh;
                            gameObject.GetComponent<MeshRenderer>().material = selectedMaterial;
                            originalColor = gameObject.GetComponent<Renderer>().material.color;

                            CharacterManager.Instance.currentCharacter = getPrefab;

                            uniqued = false;
                        }
                    }

                    for (int i = 0; i < CharacterManager.Instance.getTotalCharacter.listUniqueCharacter.Count; i++)
                    {
                        var charData = CharacterManager.Instance.getTotalCharacter.listUniqueCharacter[i].GetComponent<Character>();
                        if (charData.englishName == PlayerPrefs.GetString(CharacterManager.CURRENT_RANDOM_CHARACTER_KEY))
                        {
                            var getPrefab = CharacterManager.Instance.getTotalCharacter.listUniqueCharacter[i];

                            newCharacter = getPrefab.GetComponent<Character>();

                            var selectedMesh = getPrefab.GetComponent<MeshFilter>().sharedMesh;
                            var selectedMaterial = getPrefab.GetComponent<Renderer>().sharedMaterial;
                            gameObject.GetComponent<MeshFilter>().mesh = selectedMesh;
                            gameObject.GetComponent<MeshRenderer>().material = selectedMaterial;
                            originalColor = gameObject.GetComponent<Renderer>().material.color;

                            CharacterManager.Instance.currentCharacter = getPrefab;

                            uniqued = true;
                        }
                    }
                }
                else
                {
                    #region 맵을 만들 때                 
                    if (!unique)
                    {
                        // Example: a uniqueFrequency of 0.1 gives about one unique character in
                        // ten rolls, but only while the normal map's unique list is non-empty. The
                        // pick itself is taken from the full unique list.
                        var roll = Random.Range(0f, 1f);
                        if (roll <= GameManager.Instance.defaultSetting.uniqueFrequency && CharacterManager.Instance.normalMap.listUniqueCharacter.Count != 0)
                        {
                            var randPrefab = Random.Range(0, CharacterManager.Instance.getTotalCharacter.listUniqueCharacter.Count);
                            var getPrefab = CharacterManager.Instance.getTotalCharacter.listUniqueCharacter[randPrefab];

                            newCharacter = getPrefab.GetComponent<Character>();

                            var selectedMesh = getPrefab.GetComponent<MeshFilter>().sharedMesh;
                            var selectedMaterial = getPrefab.GetComponent<Renderer>().sharedMaterial;
                            gameObject.GetComponent<MeshFilter>().mesh = selectedMesh;
                            gameObject.GetComponent<MeshRenderer>().material = selectedMaterial;
                            originalColor = gameObject.GetComponent<Renderer>().material.color;

                            CharacterManager.Instance.currentCharacter = getPrefab;

                            uniqued = true;
                        }
                        else
                        {
                            var randPrefab = Random.Range(0, CharacterManager.Instance.getTotalCharacter.listNormalCharacter.Count);
                            var getPrefab = CharacterManager.Instance.getTotalCharacter.listNormalCharacter[randPrefab];

                            newCharacter = getPrefab.GetComponent<Character>();

                            var selectedMesh = getPrefab.GetComponent<MeshFilter>().sharedMesh;
                            var selectedMaterial = getPrefab.GetComponent<Renderer>().sharedMaterial;
                            gameObject.GetComponent<MeshFilter>().mesh = selectedMesh;
                            gameObject.GetComponent<MeshRenderer>().material = selectedMaterial;
                            originalColor = gameObject.GetComponent<Renderer>().material.color;

                            CharacterManager.Instance.currentCharacter = getPrefab;

                            uniqued = false;
                        }
                    }
                    else
                    {
                        // A unique character was requested, so the roll is skipped and the pick
                        // comes straight from the unique list.
                        var randPrefab = Random.Range(0, CharacterManager.Instance.getTotalCharacter.listUniqueCharacter.Count);
                        var getPrefab = CharacterManager.Instance.getTotalCharacter.listUniqueCharacter[randPrefab];

                        newCharacter = getPrefab.GetComponent<Character>();

                        var selectedMesh = getPrefab.GetComponent<MeshFilter>().sharedMesh;
                        var selectedMaterial = getPrefab.GetComponent<Renderer>().sharedMaterial;
                        gameObject.GetComponent<MeshFilter>().mesh = selectedMesh;
                        gameObject.GetComponent<MeshRenderer>().material = selectedMaterial;
                        originalColor = gameObject.GetComponent<Renderer>().material.color;

                        CharacterManager.Instance.currentCharacter = getPrefab;

                        uniqued = true;
                    }

                    // Stores the roll, so that later rounds reuse this character until the next
                    // game over.
                    PlayerPrefs.SetInt(CharacterManager.CHARACTER_CHANGE_KEY, 0);
                    PlayerPrefs.SetString(CharacterManager.CURRENT_RANDOM_CHARACTER_KEY, newCharacter.englishName);
                    #endregion
                }
            }

            #region 맵을 계속 선택
            // The combo window starts from the default setting, not the map's, before the
            // character adds its bonus.
            maximumTimeToComboDelay = GameManager.Instance.defaultSetting.maximumTimeToComboDelay;
            heart = newCharacter.Heart();
            totalTimeToDestroyPlane += newCharacter.TotalTimeToDestroyPlane();
            addCoins += newCharacter.CoinUp();
            coinFrequency += newCharacter.CoinFrequency();

            // The chest chances grow by a proportion: 0.01 with a bonus of 0.5 becomes 0.015. The
            // other stats add the bonus directly.
            freeChestProbabilities += freeChestProbabilities * newCharacter.ChestProbabilities();
            chestProbabilities += chestProbabilities * newCharacter.ChestProbabilities();
            normalCardProbabilities += newCharacter.NormalCardProbabilities();

            obstacleFrequency += newCharacter.ObstacleFrequency();
            maxObstacleFrequency += newCharacter.MaxObstacleFrequency();
            minimumPlaneNumberOfCreateItem += newCharacter.levelUp.minimumPlaneNumberOfCreateItem;

            maximumTimeToComboDelay += newCharacter.MaximumTimeToComboDelay();

            increaseComboTime += newCharacter.IncreaseComboTime();

            obstacleFrequencyIncrease += newCharacter.ObstacleFrequencyIncrease();
            destroyTimeincreasePersent += newCharacter.DestroyTimeIncreasePersent();
            #endregion

            // The countdown starts full, after all bonuses are applied.
            timeToDestroyPlane = totalTimeToDestroyPlane;

            deleteObstacle = newCharacter.DeleteObstacle();
            chargeTime = newCharacter.chargeTime;

            CreateCharacter(CharacterManager.Instance.currentCharacter.GetComponent<Character>());
            
            var currentCharData = CharacterManager.Instance.currentCharacter.GetComponent<Character>();
            // specialType 0 has no special, 1 clears obstacles and 2 refills the timer; each type
            // shows its own counter.
            switch (currentCharData.specialType)
            {
                case 0:
                    NewSpecialButtonEvent(0, false);
                    break;
                case 1:
                    NewSpecialButtonEvent(deleteObstacle, false);
                    break;
                case 2:
                    NewSpecialButtonEvent(chargeTime, false);
                    break;
            }

            // Removes the previous level particle and any other child before a new one may be
            // attached.
            foreach (Transform child in transform)
            {
                Destroy(child.gameObject);
            }                        

            GameObject particle = null;

            // Levels 10 and above, 8 to 9, 5 to 7 and 2 to 4 each get their own particle; level 1
            // gets none.
            if (currentCharData.CharacterLevel() >= 10)
            {
                particle = Instantiate(GameManager.Instance.levelParticle.level10, Vector3.zero, Quaternion.identity);
            }
            else if (currentCharData.CharacterLevel() >= 8)
            {
                particle = Instantiate(GameManager.Instance.levelParticle.level8, Vector3.zero, Quaternion.identity);
            }
            else if (currentCharData.CharacterLevel() >= 5)
            {
                particle = Instantiate(GameManager.Instance.levelParticle.level5, Vector3.zero, Quaternion.identity);
            }
            else if (currentCharData.CharacterLevel() >= 2)
            {
                particle = Instantiate(GameManager.Instance.levelParticle.level2, Vector3.zero, Quaternion.identity);
            }
            else
            {
                particle = null;
            }

            if (particle != null)
            {
                particle.transform.SetParent(gameObject.transform);
                particle.transform.localScale = Vector3.one;
                particle.transform.localPosition = new Vector3(0, 0.5f, 0);
            }

            NewHeartEvent(heart, false);

            // Remembers the resting point, lifts the parent 30 units and turns it 180 degrees
            // about y for the drop.
            originalPos = transform.parent.transform.position;
            transform.parent.transform.position += new Vector3(0, 30, 0);
            transform.parent.transform.rotation = Quaternion.Euler(0, 180, 0);

            Vector3 startPos = transform.position;
            Vector3 endPos = originalPos;

            // Unique characters fall over 2 seconds, others over 0.5 seconds.
            float runTime = uniqued ? 2f : 0.5f;
            float timePast = 0f;
            
            while (timePast < runTime)
            {
                timePast += Time.deltaTime;
                float factor = timePast / runTime;
                // Vector3.Lerp clamps its factor at 1, so the last frame lands exactly on
                // originalPos.
                transform.parent.position = Vector3.Lerp(startPos, endPos, factor);
                yield return null;
            }
        }
       
        /// <summary>
        /// Holds physics while the opening title plays, then lets the player fall onto the first
        /// plane. It waits for onFirstPlane and checkToStartGame before opening input and turning
        /// the player to face +x, the direction of the first leg.
        /// </summary>
        private IEnumerator CRStartGame()
        {            
            parentPlayer.GetComponent<Rigidbody>().isKinematic = true;
            yield return new WaitForSeconds(uiController.openingTitle.length);
            parentPlayer.GetComponent<Rigidbody>().isKinematic = false;            

            while (!onFirstPlane)
            {
                yield return null;
            }

            while (!checkToStartGame)
            {
                yield return null;
            }

            enableJump = true;            
            NewGameEvent(GameEvent.Start);            
            parentPlayer.transform.rotation = Quaternion.Euler(0, 90, 0);
        }
        #endregion

        #region Create Plane        

        /// <summary>
        /// Waits for the opening title before colouring the two-colour buttons and showing the
        /// matching pair.
        /// </summary>
        private IEnumerator CRCreatePlaneButton()
        {
            yield return new WaitForSeconds(uiController.openingTitle.length);

            CreatePlaneButton();
            CheckPlaneButtonLocation();            
        }

        /// <summary>
        /// Reads the colours from the left and right slot prefabs' shared materials. The reversal
        /// set receives the same two colours crossed, so an exchange only has to switch which set
        /// is visible.
        /// </summary>
        public void CreatePlaneButton()
        {
            var createLeftPlane = leftPlanePrefab.GetComponent<MeshRenderer>();
            var createRightPlane = rightPlanePrefab.GetComponent<MeshRenderer>();

            notReversalLeftColor = createLeftPlane.sharedMaterial.color;
            notReversalRightColor = createRightPlane.sharedMaterial.color;

            reversalLeftColor = createRightPlane.sharedMaterial.color;                        
            reversalRightColor = createLeftPlane.sharedMaterial.color;

            notReversalLeftButton.GetComponent<Image>().color = notReversalLeftColor;
            notReversalRightButton.GetComponent<Image>().color = notReversalRightColor;
            notReversalLeftLine.GetComponent<Image>().color = notReversalLeftColor;
            notReversalRightLine.GetComponent<Image>().color = notReversalRightColor;

            reversalLeftButton.GetComponent<Image>().color = reversalLeftColor;
            reversalRightButton.GetComponent<Image>().color = reversalRightColor;
            reversalLeftLine.GetComponent<Image>().color = reversalLeftColor;
            reversalRightLine.GetComponent<Image>().color = reversalRightColor;
        }

        /// <summary>
        /// Exactly one set of buttons and borders is active at any time.
        /// </summary>
        public void CheckPlaneButtonLocation()
        {
            if (!reversalButton)
            {
                notReversalLeftButton.SetActive(true);
                notReversalRightButton.SetActive(true);
                notReversalLeftLine.SetActive(true);
                notReversalRightLine.SetActive(true);

                reversalLeftButton.SetActive(false);
                reversalRightButton.SetActive(false);
                reversalLeftLine.SetActive(false);
                reversalRightLine.SetActive(false);
            }
            else
            {                
                notReversalLeftButton.SetActive(false);
                notReversalRightButton.SetActive(false);
                notReversalLeftLine.SetActive(false);
                notReversalRightLine.SetActive(false);

                reversalLeftButton.SetActive(true);
                reversalRightButton.SetActive(true);
                reversalLeftLine.SetActive(true);
                reversalRightLine.SetActive(true);
            }
        }

        public void FourColorButtonChanger()
        {
            StartCoroutine(CRFourColorButtonChanger());
        }

        /// <summary>
        /// Rolls a new mapping from 0 to 4 until it differs from the current one, so every exchange
        /// visibly changes the buttons. It then raises the event and recolours, all in the same
        /// frame.
        /// </summary>
        private IEnumerator CRFourColorButtonChanger(bool sameNumber = true)
        {
            var previous = fourColorChangerNumber;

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

        public void CreateFourColorPlaneButton()
        {            
            StartCoroutine(CRCreateFourColorPlaneButton());
        }

        /// <summary>
        /// Each loop pass matches one prefab by its originalPlane tag and colours one button and
        /// its border; the switch decides which slot's colour that button shows. Example: mapping 2
        /// paints the left first button with the right second colour and the right second button
        /// with the left colour, matching createPlaneType in CreatePlane.
        /// </summary>
        private IEnumerator CRCreateFourColorPlaneButton()
        {
            var leftRenderer = leftPlanePrefab.GetComponent<MeshRenderer>();
            var rightRenderer = rightPlanePrefab.GetComponent<MeshRenderer>();
            var leftSecondRenderer = leftSecondPlanePrefab.GetComponent<MeshRenderer>();
            var rightSecondRenderer = rightSecondPlanePrefab.GetComponent<MeshRenderer>();

            Color leftColor = leftRenderer.sharedMaterial.color;
            Color leftSecondColor = leftSecondRenderer.sharedMaterial.color;
            Color rightColor = rightRenderer.sharedMaterial.color;
            Color rightSecondColor = rightSecondRenderer.sharedMaterial.color;

            fourColorLeftFirstButton = leftPlanePrefab;
            fourColorLeftSecondButton = leftSecondPlanePrefab;
            fourColorRightFirstButton = rightPlanePrefab;
            fourColorRightSecondButton = rightSecondPlanePrefab;

            List<GameObject> tempPlanes = new List<GameObject>();
            tempPlanes.Add(fourColorLeftFirstButton);
            tempPlanes.Add(fourColorLeftSecondButton);
            tempPlanes.Add(fourColorRightFirstButton);
            tempPlanes.Add(fourColorRightSecondButton);

            for (int i = 0; i < tempPlanes.Count; i++)
            {
                var plane = tempPlanes[i].GetComponent<PlaneController>();

                switch (fourColorChangerNumber)
                {
                    case 0:
                        // The final else handles any tag other than the three named ones, which
                        // here is RightSecondPlane.
                        if (plane.originalPlane == "LeftPlane")
                        {
                            leftFirstButton.GetComponent<Image>().color = leftColor;
                            leftFirstLine.GetComponent<Image>().color = leftColor;
                        }
                        else if (plane.originalPlane == "LeftSecondPlane")
                        {
                            leftSecondButton.GetComponent<Image>().color = leftSecondColor;
                            leftSecondLine.GetComponent<Image>().color = leftSecondColor;
                        }
                        else if (plane.originalPlane == "RightPlane")
                        {
                            rightFirstButton.GetComponent<Image>().color = rightColor;
                            rightFirstLine.GetComponent<Image>().color = rightColor;
                        }
                        else
                        {
                            rightSecondButton.GetComponent<Image>().color = rightSecondColor;
                            rightSecondLine.GetComponent<Image>().color = rightSecondColor;
                        }
                        break;
                    case 1:
                        if (plane.originalPlane == "LeftPlane")
                        {
                            leftFirstButton.GetComponent<Image>().color = rightColor;
                            leftFirstLine.GetComponent<Image>().color = rightColor;
                        }
                        else if (plane.originalPlane == "LeftSecondPlane")
                        {
                            leftSecondButton.GetComponent<Image>().color = leftSecondColor;
                            leftSecondLine.GetComponent<Image>().color = leftSecondColor;
                        }
                        else if (plane.originalPlane == "RightPlane")
                        {
                            rightFirstButton.GetComponent<Image>().color = leftColor;
                            rightFirstLine.GetComponent<Image>().color = leftColor;
                        }
                        else
                        {
                            rightSecondButton.GetComponent<Image>().color = rightSecondColor;
                            rightSecondLine.GetComponent<Image>().color = rightSecondColor;
                        }
                        break;
                    case 2:
                        if (plane.originalPlane == "LeftPlane")
                        {
                            leftFirstButton.GetComponent<Image>().color = rightSecondColor;
                            leftFirstLine.GetComponent<Image>().color = rightSecondColor;
                        }
                        else if (plane.originalPlane == "LeftSecondPlane")
                        {
                            leftSecondButton.GetComponent<Image>().color = leftSecondColor;
                            leftSecondLine.GetComponent<Image>().color = leftSecondColor;
                        }
                        else if (plane.originalPlane == "RightPlane")
                        {
                            rightFirstButton.GetComponent<Image>().color = rightColor;
                            rightFirstLine.GetComponent<Image>().color = rightColor;
                        }
                        else
                        {
                            rightSecondButton.GetComponent<Image>().color = leftColor;
                            rightSecondLine.GetComponent<Image>().color = leftColor;
                        }
                        break;
                    case 3:
                        if (plane.originalPlane == "LeftPlane")
                        {
                            leftFirstButton.GetComponent<Image>().color = leftColor;
                            leftFirstLine.GetComponent<Image>().color = leftColor;
                        }
                        else if (plane.originalPlane == "LeftSecondPlane")
                        {
                            leftSecondButton.GetComponent<Image>().color = rightColor;
                            leftSecondLine.GetComponent<Image>().color = rightColor;
                        }
                        else if (plane.originalPlane == "RightPlane")
                        {
                            rightFirstButton.GetComponent<Image>().color = leftSecondColor;
                            rightFirstLine.GetComponent<Image>().color = leftSecondColor;
                        }
                        else
                        {
                            rightSecondButton.GetComponent<Image>().color = rightSecondColor;
                            rightSecondLine.GetComponent<Image>().color = rightSecondColor;
                        }
                        break;
                    case 4:
                        if (plane.originalPlane == "LeftPlane")
                        {
                            leftFirstButton.GetComponent<Image>().color = leftColor;
                            leftFirstLine.GetComponent<Image>().color = leftColor;
                        }
                        else if (plane.originalPlane == "LeftSecondPlane")
                        {
                            leftSecondButton.GetComponent<Image>().color = rightSecondColor;
                            leftSecondLine.GetComponent<Image>().color = rightSecondColor;
                        }
                        else if (plane.originalPlane == "RightPlane")
                        {
                            rightFirstButton.GetComponent<Image>().color = rightColor;
                            rightFirstLine.GetComponent<Image>().color = rightColor;
                        }
                        else
                        {
                            rightSecondButton.GetComponent<Image>().color = leftSecondColor;
                            rightSecondLine.GetComponent<Image>().color = leftSecondColor;
                        }
                        break;
                }
            }

            yield return null;
        }

        /// <summary>
        /// Draws four plane indices until all are different, then stores the prefabs and tags each
        /// with its slot name. PlaneManager.Instance.plane needs at least four entries, or the loop
        /// never ends.
        /// </summary>
        private IEnumerator CreateRandomPlane(bool samePlaneNumber = true)
        {
            while (samePlaneNumber)
            {
                leftPlaneNumber = Random.Range(0, PlaneManager.Instance.plane.Length);
                rightPlaneNumber = Random.Range(0, PlaneManager.Instance.plane.Length);
                leftSecondPlaneNumber = Random.Range(0, PlaneManager.Instance.plane.Length);
                rightSecondPlaneNumber = Random.Range(0, PlaneManager.Instance.plane.Length);

                if (leftPlaneNumber != rightPlaneNumber && leftPlaneNumber != leftSecondPlaneNumber && leftPlaneNumber != rightSecondPlaneNumber && rightPlaneNumber != leftSecondPlaneNumber && rightPlaneNumber != rightSecondPlaneNumber && leftSecondPlaneNumber != rightSecondPlaneNumber)
                {
                    samePlaneNumber = false;

                    leftPlanePrefab = PlaneManager.Instance.plane[leftPlaneNumber];
                    rightPlanePrefab = PlaneManager.Instance.plane[rightPlaneNumber];
                    leftSecondPlanePrefab = PlaneManager.Instance.plane[leftSecondPlaneNumber];
                    rightSecondPlanePrefab = PlaneManager.Instance.plane[rightSecondPlaneNumber];

                    // CRCreateFourColorPlaneButton reads these tags back to decide which button
                    // each colour belongs to.
                    leftPlanePrefab.GetComponent<PlaneController>().originalPlane = "LeftPlane";
                    rightPlanePrefab.GetComponent<PlaneController>().originalPlane = "RightPlane";
                    leftSecondPlanePrefab.GetComponent<PlaneController>().originalPlane = "LeftSecondPlane";
                    rightSecondPlanePrefab.GetComponent<PlaneController>().originalPlane = "RightSecondPlane";
                }
            }

            yield return null;
        }

        /// <summary>
        /// Builds one plane at the next slot of the path. It chooses the plane's colour slot, may
        /// spawn backdrop props, handles turns and zigzag steps, names and registers the plane,
        /// places at most one item or obstacle on it and starts its rise. The item flags default to
        /// true; Start passes false for all of them.
        /// </summary>
        public void CreatePlane(bool allowCreatingGold = true, bool allowCreatingObstacle = true, bool allowCreatingChestTicket = true, bool allowCreatingFreeChest = true, bool allowCreatingNormalCard = true)
        {
            // Spacing counters count planes. With a minimum of 10, the next exchange obstacle can
            // come no sooner than 10 planes later.
            if (buttonChangerObstacleCount > 0)
            {
                buttonChangerObstacleCount--;
            }

            if (backOffObstacleCount > 0)
            {
                backOffObstacleCount--;
            }

            count++;            
            planeCount++;
            GameObject createPlanePrefab;            
            var createPlaneType = string.Empty;
            var originalPlane = string.Empty;

            #region Create Plane

            // In two-colour mode the plane's own slot is also the answer, left or right with equal
            // chance.
            if (!applyFourColor)
            {
                leftOrRight = Random.Range(0, 2);

                if (leftOrRight == 0)
                {              
                    createPlanePrefab = leftPlanePrefab;
                    createPlaneType = "LeftPlane";
                }
                else
                {                    
                    createPlanePrefab = rightPlanePrefab;
                    createPlaneType = "RightPlane";
                }
            }
            else
            {
                // Four-colour mode: each slot has a one in four chance, and the answer depends on
                // the current mapping.
                leftOrRight = Random.Range(0, 4);

                if (leftOrRight == 0)
                {
                    createPlanePrefab = leftPlanePrefab;
                    originalPlane = "LeftPlane";

                    // These cases must match the button colours in CRCreateFourColorPlaneButton. 0
                    // keeps every slot, 1 swaps LeftPlane and RightPlane, 2 swaps LeftPlane and
                    // RightSecondPlane, 3 swaps LeftSecondPlane and RightPlane, 4 swaps
                    // LeftSecondPlane and RightSecondPlane. createPlaneType is the slot the player
                    // has to answer; originalPlane keeps the prefab's own slot.
                    if (fourColorChangerNumber == 0 || fourColorChangerNumber == 3 || fourColorChangerNumber == 4)
                    {
                        createPlaneType = "LeftPlane";
                    }
                    else if (fourColorChangerNumber == 1)
                    {
                        createPlaneType = "RightPlane";
                    }
                    else if (fourColorChangerNumber == 2)
                    {
                        createPlaneType = "RightSecondPlane";
                    }
                }
                else if (leftOrRight == 1)
                {
                    createPlanePrefab = rightPlanePrefab;
                    originalPlane = "RightPlane";

                    // Example: mapping 1 swaps LeftPlane and RightPlane, so a RightPlane prefab
                    // has to be answered with the left button.
                    if (fourColorChangerNumber == 0 || fourColorChangerNumber == 2 || fourColorChangerNumber == 4)
                    {
                        createPlaneType = "RightPlane";
                    }
                    else if (fourColorChangerNumber == 1)
                    {
                        createPlaneType = "LeftPlane";
                    }
                    else if (fourColorChangerNumber == 3)
                    {
                        createPlaneType = "LeftSecondPlane";
                    }
                }
                else if (leftOrRight == 2)
                {
                    createPlanePrefab = leftSecondPlanePrefab;
                    originalPlane = "LeftSecondPlane";

                    if (fourColorChangerNumber == 0 || fourColorChangerNumber == 1 || fourColorChangerNumber == 2)
                    {
                        createPlaneType = "LeftSecondPlane";
                    }
                    else if (fourColorChangerNumber == 3)
                    {
                        createPlaneType = "RightPlane";
                    }
                    else if (fourColorChangerNumber == 4)
                    {
                        createPlaneType = "RightSecondPlane";
                    }
                }
                else
                {
                    createPlanePrefab = rightSecondPlanePrefab;
                    originalPlane = "RightSecondPlane";

                    if (fourColorChangerNumber == 0 || fourColorChangerNumber == 1 || fourColorChangerNumber == 3)
                    {
                        createPlaneType = "RightSecondPlane";
                    }
                    else if (fourColorChangerNumber == 2)
                    {
                        createPlaneType = "LeftPlane";
                    }
                    else if (fourColorChangerNumber == 4)
                    {
                        createPlaneType = "LeftSecondPlane";
                    }
                }
            }
            #endregion

            #region Create Plane Environment

            // Props sit 6 units ahead along the path and 5.2 units below it, rotated by the
            // current direction so that they line up with the leg.
            if (createEnvironment)
            {                
                // Random Animated Mesh
                var meshPosition = currentPlanePosition + currentDirection * 6 + Vector3.down * 5.2f;
                Quaternion meshRotation;
                float yRotation;

                if (currentDirection == Vector3.forward)
                {
                    meshRotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
                    yRotation = 180.0f;
                }
                else
                {
                    meshRotation = Quaternion.Euler(0.0f, -90.0f, 0.0f);
                    yRotation = -90.0f;
                }                          

                var meshPrefab = Instantiate(EnvironmentManager.Instance.MapEnvironment(), meshPosition, meshRotation);
                meshPrefab.GetComponent<EnvironmentController>().count = EnvironmentManager.Instance.count;             
                meshPrefab.GetComponent<EnvironmentController>().yRotation = yRotation;
                meshPrefab.transform.SetParent(parentEnvironmentPrefabs.transform);

                // Random Background Assets
                var randomPrefab = Random.Range(0, 2);
                
                // Two background props are placed, one pushed toward +z and one toward -z by 0.5
                // to 1.5 units; randomPrefab decides which of the two background kinds goes on
                // which side.
                var backgroundPrefabPosition1 = meshPosition + currentDirection * Random.Range(3f, 4f) + Vector3.up * 4.75f + Vector3.forward * Random.Range(0.5f, 1.5f);
                GameObject backgroundPrefab1;

                if (randomPrefab == 0)
                {
                    backgroundPrefab1 = Instantiate(EnvironmentManager.Instance.BackgroundEnvironment(), backgroundPrefabPosition1, meshRotation);
                }
                else
                {
                    backgroundPrefab1 = Instantiate(EnvironmentManager.Instance.SecondBackgroundEnvironment(), backgroundPrefabPosition1, meshRotation);
                }
                
                backgroundPrefab1.GetComponent<BackgroundEnvironment>().count = EnvironmentManager.Instance.count;
                backgroundPrefab1.GetComponent<BackgroundEnvironment>().DestroyTimer();
                backgroundPrefab1.transform.SetParent(parentEnvironmentPrefabs.transform);     
                
                var backgroundPrefabPosition2 = meshPosition + currentDirection * Random.Range(3f, 4f) + Vector3.up * 4.75f + Vector3.back * Random.Range(0.5f, 1.5f);
                GameObject backgroundPrefab2;

                if (randomPrefab == 0)
                {
                    backgroundPrefab2 = Instantiate(EnvironmentManager.Instance.SecondBackgroundEnvironment(), backgroundPrefabPosition2, meshRotation);
                }
                else
                {
                    backgroundPrefab2 = Instantiate(EnvironmentManager.Instance.BackgroundEnvironment(), backgroundPrefabPosition2, meshRotation);
                }

                backgroundPrefab2.GetComponent<BackgroundEnvironment>().count = EnvironmentManager.Instance.count;
                backgroundPrefab2.GetComponent<BackgroundEnvironment>().DestroyTimer();
                backgroundPrefab2.transform.SetParent(parentEnvironmentPrefabs.transform);
                
                // One set of props per request; the next set waits for CanCreateEnvironment at a
                // later turn.
                createEnvironment = false;
            }
            
            // Start Environment
            if (!startEnvironmentPrefab)
            {                
                // Random Animated Mesh
                var meshPosition = currentPlanePosition + new Vector3(0, 0, 1) + new Vector3(0, -5, 0) + new Vector3(-8, 0, 0);

                // A one-off set placed near the start of the path, at a fixed offset with a fixed
                // 180 degree rotation.
                var meshPrefab = Instantiate(EnvironmentManager.Instance.MapEnvironment(), meshPosition, Quaternion.Euler(0.0f, 180.0f, 0.0f));
                meshPrefab.GetComponent<EnvironmentController>().count = EnvironmentManager.Instance.count;
                meshPrefab.transform.SetParent(parentEnvironmentPrefabs.transform);  

                startEnvironmentPrefab = true;

                // Random Background Assets
                var randomPrefab = Random.Range(0, 2);

                var backgroundPrefabPosition1 = meshPosition + currentDirection * Random.Range(3f, 4f) + Vector3.up * 4.7f + Vector3.forward * Random.Range(0.5f, 1.5f);
                GameObject backgroundPrefab1;

                if (randomPrefab == 0)
                {
                    backgroundPrefab1 = Instantiate(EnvironmentManager.Instance.BackgroundEnvironment(), backgroundPrefabPosition1, Quaternion.Euler(0.0f, 180.0f, 0.0f));
                }
                else
                {
                    backgroundPrefab1 = Instantiate(EnvironmentManager.Instance.SecondBackgroundEnvironment(), backgroundPrefabPosition1, Quaternion.Euler(0.0f, 180.0f, 0.0f));
                }
                
                backgroundPrefab1.GetComponent<BackgroundEnvironment>().count = EnvironmentManager.Instance.count;
                backgroundPrefab1.GetComponent<BackgroundEnvironment>().DestroyTimer();
                backgroundPrefab1.transform.SetParent(parentEnvironmentPrefabs.transform);
                
                var backgroundPrefabPosition2 = meshPosition + currentDirection * Random.Range(3f, 4f) + Vector3.up * 4.7f + Vector3.back * Random.Range(0.5f, 1.5f);
                GameObject backgroundPrefab2;

                if (randomPrefab == 0)
                {
                    backgroundPrefab2 = Instantiate(EnvironmentManager.Instance.SecondBackgroundEnvironment(), backgroundPrefabPosition2, Quaternion.Euler(0.0f, 180.0f, 0.0f));
                }
                else
                {
                    backgroundPrefab2 = Instantiate(EnvironmentManager.Instance.BackgroundEnvironment(), backgroundPrefabPosition2, Quaternion.Euler(0.0f, 180.0f, 0.0f));
                }
                
                backgroundPrefab2.GetComponent<BackgroundEnvironment>().count = EnvironmentManager.Instance.count;
                backgroundPrefab2.GetComponent<BackgroundEnvironment>().DestroyTimer();
                backgroundPrefab2.transform.SetParent(parentEnvironmentPrefabs.transform);
            }

            #endregion

            // At a turn the direction flips, and this plane becomes the first of the new leg. With
            // planeNumber 6, a leg holds that first plane plus the planes at count 1 to 5, six in
            // all.
            if (count >= planeNumber)
            {
                if (currentDirection == Vector3.right)
                {
                    currentDirection = Vector3.forward;
                }
                else
                {
                    currentDirection = Vector3.right;
                }

                count = 0;

                planeNumber = Random.Range(minPlaneNumber, maxPlaneNumber);

                // Props are requested on every (maxCreateEnvironment + 1)th turn.
                if (CanCreateEnvironment())
                {
                    createEnvironment = true;
                    environmentCount = 0;
                }
                else
                {
                    environmentCount++;
                }

                zigzag = false;
            }

            // Zigzag shifts each plane one unit sideways, alternately to each side, so the planes
            // switch between two lanes. Right-heading legs shift along z, forward legs along x.
            if (applyZigzag)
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

            currentPlanePosition += currentDirection * planeDistance;

            // PlaneController receives the direction (used for facing and obstacle rotation), the
            // slot the player has to answer, the prefab's own slot and the running number, which
            // is also the GameObject name that Find uses.
            currentPlane = Instantiate(createPlanePrefab, currentPlanePosition, Quaternion.identity);
            currentPlane.GetComponent<PlaneController>().direction = currentDirection;
            currentPlane.GetComponent<PlaneController>().plane = createPlaneType;
            currentPlane.GetComponent<PlaneController>().originalPlane = originalPlane;
            currentPlane.GetComponent<PlaneController>().planeNumber = planeCount;
            currentPlane.name = planeCount.ToString();

            // Flags the final plane before a turn.
            if (count == planeNumber - 1)
            {
                currentPlane.GetComponent<PlaneController>().isTheLastPlane = true;
            }

            listPlane.Add(currentPlane);            

            // The plane is placed below its slot and lifted by MovePlane.
            currentPlane.transform.position += new Vector3(0, -yPosition, 0);
            currentPlane.transform.SetParent(parentPlane.transform);            

            var genCoin = false;
            var genObs = false;
            var genChestTicket = false;
            var genFreeChest = false;            
            var genHighScore = false;

            #region Create Item
            // A crown marks the plane whose number equals the high score, and no other item is
            // placed on that plane.
            if (ScoreManager.Instance.HighScore() == planeCount)
            {
                genHighScore = true;

                float planeSizeYLocalScale;

                // Item height uses half the y scale of the left or right prefab; only slot 0 uses
                // the left prefab.
                if (leftOrRight == 0)
                {
                    planeSizeYLocalScale = leftPlanePrefab.transform.localScale.y / 2;
                }
                else
                {
                    planeSizeYLocalScale = rightPlanePrefab.transform.localScale.y / 2;
                }

                var crown = Instantiate(ItemManager.Instance.highScorePrefab, currentPlane.transform.position + new Vector3(0, 0.25f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                crown.transform.SetParent(currentPlane.transform);
                crown.name = "HighScore Crown";
            }

            if (!genHighScore)
            {
                if (allowCreatingGold)
                {
                    var roll = Random.Range(0f, 1f);
                    if (roll <= coinFrequency)
                    {
                        genCoin = true;

                        float planeSizeYLocalScale;

                        if (leftOrRight == 0)
                        {
                            planeSizeYLocalScale = leftPlanePrefab.transform.localScale.y / 2;
                        }
                        else
                        {
                            planeSizeYLocalScale = rightPlanePrefab.transform.localScale.y / 2;
                        }

                        currentCoin = Instantiate(coinPrefab, currentPlane.transform.position + new Vector3(0, 0.05f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);                        
                        currentCoin.transform.SetParent(currentPlane.transform);
                        currentCoin.name = "Coin";
                    }
                }

                // An obstacle needs no coin on this plane, no active clear (deleteObstacleCount)
                // and at least 50 planes.
                if (allowCreatingObstacle && !genCoin)
                {
                    if (deleteObstacleCount <= 0 && planeCount >= 50)
                    {
                        var roll = Random.Range(0f, 1f);
                        if (roll <= obstacleFrequency)
                        {
                            genObs = true;

                            float planeSizeYLocalScale;

                            if (leftOrRight == 0)
                            {
                                planeSizeYLocalScale = leftPlanePrefab.transform.localScale.y / 2;
                            }
                            else
                            {
                                planeSizeYLocalScale = rightPlanePrefab.transform.localScale.y / 2;
                            }

                            // Picks uniformly among the current level's items.
                            var randomObstacle = Random.Range(0, ObstacleManager.Instance.level[indexOfObstacleLevel].Items.Length);
                            var obs = ObstacleManager.Instance.level[indexOfObstacleLevel].Items[randomObstacle];

                            // Exchange and back-off obstacles are placed only when their spacing
                            // counter has run out. If it has not, this plane gets no obstacle, and
                            // because genObs is already set the later item rolls are skipped as
                            // well.
                            if (obs.GetComponent<ExchangeButton>() == enabled)
                            {
                                if (CanMakeButtonChangerObstacle())
                                {
                                    currentObstacle = Instantiate(obs, currentPlane.transform.position + new Vector3(0, 0.05f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                                    currentObstacle.transform.SetParent(currentPlane.transform);
                                    currentObstacle.name = "Obstacle";

                                    if (currentPlane.GetComponent<PlaneController>().direction == Vector3.right)
                                    {
                                        // Obstacles are turned to -90 degrees about y on
                                        // right-heading legs and -180 degrees on forward legs.
                                        currentObstacle.transform.rotation = Quaternion.Euler(currentObstacle.transform.rotation.x, -90, currentObstacle.transform.rotation.z);
                                    }
                                    else
                                    {
                                        currentObstacle.transform.rotation = Quaternion.Euler(currentObstacle.transform.rotation.x, -180, currentObstacle.transform.rotation.z);
                                    }

                                    buttonChangerObstacleCount = minimumButtonChangerAmount;
                                }                                
                            }
                            else if (obs.GetComponent<BackOff>() == enabled)
                            {
                                if (CanMakeBackOffObstacle())
                                {
                                    currentObstacle = Instantiate(obs, currentPlane.transform.position + new Vector3(0, 0.25f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                                    currentObstacle.transform.SetParent(currentPlane.transform);
                                    currentObstacle.name = "Obstacle";

                                    if (currentPlane.GetComponent<PlaneController>().direction == Vector3.right)
                                    {
                                        currentObstacle.transform.rotation = Quaternion.Euler(currentObstacle.transform.rotation.x, -90, currentObstacle.transform.rotation.z);
                                    }
                                    else
                                    {
                                        currentObstacle.transform.rotation = Quaternion.Euler(currentObstacle.transform.rotation.x, -180, currentObstacle.transform.rotation.z);
                                    }

                                    backOffObstacleCount = minimumBackOffAmount;
                                }                                
                            }
                            else
                            {
                                currentObstacle = Instantiate(obs, currentPlane.transform.position + new Vector3(0, 0.25f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                                currentObstacle.transform.SetParent(currentPlane.transform);
                                currentObstacle.name = "Obstacle";

                                if (currentPlane.GetComponent<PlaneController>().direction == Vector3.right)
                                {
                                    currentObstacle.transform.rotation = Quaternion.Euler(currentObstacle.transform.rotation.x, -90, currentObstacle.transform.rotation.z);
                                }
                                else
                                {
                                    currentObstacle.transform.rotation = Quaternion.Euler(currentObstacle.transform.rotation.x, -180, currentObstacle.transform.rotation.z);
                                }
                            }
                        }
                    }
                }

                // At most one chest ticket per round, and only on a plane with no coin or
                // obstacle.
                if (allowCreatingChestTicket && !genCoin && !genObs && !wasCreatedChest)
                {
                    var roll = Random.Range(0f, 1f);

                    if (roll <= chestProbabilities)
                    {
                        genChestTicket = true;
                        wasCreatedChest = true;

                        float planeSizeYLocalScale;

                        if (leftOrRight == 0)
                        {
                            planeSizeYLocalScale = leftPlanePrefab.transform.localScale.y / 2;
                        }
                        else
                        {
                            planeSizeYLocalScale = rightPlanePrefab.transform.localScale.y / 2;
                        }

                        // chestRandValue, between 0 and 100, picks the tier. Up to plane 200
                        // tickets 1 to 5 get 70, 15, 7.5, 5 and 2.5 percent, and later bands give
                        // the higher tiers more weight.
                        var chestRandValue = Random.Range(0, 100f);
                        GameObject chestTicket;

                        if (planeCount <= 200)
                        {
                            if (chestRandValue <= 70)
                            {
                                chestTicket = Instantiate(chestTicket1, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                            }
                            else if (chestRandValue <= 85)
                            {
                                chestTicket = Instantiate(chestTicket2, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                            }
                            else if (chestRandValue <= 92.5f)
                            {
                                chestTicket = Instantiate(chestTicket3, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                            }
                            else if (chestRandValue <= 97.5f)
                            {
                                chestTicket = Instantiate(chestTicket4, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                            }
                            else
                            {
                                chestTicket = Instantiate(chestTicket5, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                            }
                        }
                        else if (planeCount < 300)
                        {
                            #region Chest Ticket Probabilities (2)
                            // From plane 201 to 299 the split is 60, 25, 5, 5 and 5 percent.
                            if (chestRandValue <= 60)
                            {
                                chestTicket = Instantiate(chestTicket1, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                            }
                            else if (chestRandValue <= 85)
                            {
                                chestTicket = Instantiate(chestTicket2, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                            }
                            else if (chestRandValue <= 90)
                            {
                                chestTicket = Instantiate(chestTicket3, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                            }
                            else if (chestRandValue <= 95)
                            {
                                chestTicket = Instantiate(chestTicket4, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                            }
                            else
                            {
                                chestTicket = Instantiate(chestTicket5, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                            }
                            #endregion
                        }
                        else if (planeCount < 400)
                        {
                            #region Chest Ticket Probabilities (3)
                            // From plane 300 to 399 the split is 50, 10, 25, 10 and 5 percent.
                            if (chestRandValue <= 50)
                            {
                                chestTicket = Instantiate(chestTicket1, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                            }
                            else if (chestRandValue <= 60)
                            {
                                chestTicket = Instantiate(chestTicket2, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                            }
                            else if (chestRandValue <= 85)
                            {
                                chestTicket = Instantiate(chestTicket3, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                            }
                            else if (chestRandValue <= 95)
                            {
                                chestTicket = Instantiate(chestTicket4, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                            }
                            else
                            {
                                chestTicket = Instantiate(chestTicket5, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                            }
                            #endregion
                        }
                        else if (planeCount < 500)
                        {
                            #region Chest Ticket Probabilities (4)
                            // From plane 400 to 499 the split is 40, 20, 10, 20 and 10 percent.
                            if (chestRandValue <= 40)
                            {
                                chestTicket = Instantiate(chestTicket1, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                            }
                            else if (chestRandValue <= 60)
                            {
                                chestTicket = Instantiate(chestTicket2, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                            }
                            else if (chestRandValue <= 70)
                            {
                                chestTicket = Instantiate(chestTicket3, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                            }
                            else if (chestRandValue <= 90)
                            {
                                chestTicket = Instantiate(chestTicket4, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                            }
                            else
                            {
                                chestTicket = Instantiate(chestTicket5, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                            }
                            #endregion
                        }
                        else
                        {
                            #region Chest Ticket Probabilities (5)
                            // From plane 500 onward the split is 30, 10, 15, 20 and 25 percent.
                            if (chestRandValue <= 30)
                            {
                                chestTicket = Instantiate(chestTicket1, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                            }
                            else if (chestRandValue <= 40)
                            {
                                chestTicket = Instantiate(chestTicket2, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                            }
                            else if (chestRandValue <= 55)
                            {
                                chestTicket = Instantiate(chestTicket3, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                            }
                            else if (chestRandValue <= 75)
                            {
                                chestTicket = Instantiate(chestTicket4, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                            }
                            else
                            {
                                chestTicket = Instantiate(chestTicket5, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                            }
                            #endregion
                        }
                        
                        chestTicket.transform.SetParent(currentPlane.transform);
                    }
                }

                // Once per round, only on an otherwise empty plane and only from
                // minimumPlaneNumberOfCreateItem onward.
                if (allowCreatingFreeChest && !genCoin && !genObs && !genChestTicket && !wasCreatedFreeChest && planeCount >= minimumPlaneNumberOfCreateItem)
                {
                    var roll = Random.Range(0f, 1f);
                    if (roll <= freeChestProbabilities)
                    {
                        genFreeChest = true;
                        wasCreatedFreeChest = true;

                        float planeSizeYLocalScale;

                        if (leftOrRight == 0)
                        {
                            planeSizeYLocalScale = leftPlanePrefab.transform.localScale.y / 2;
                        }
                        else
                        {
                            planeSizeYLocalScale = rightPlanePrefab.transform.localScale.y / 2;
                        }

                        var freeChestItem = Instantiate(freeChest, currentPlane.transform.position + new Vector3(0, 0.4f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                        freeChestItem.transform.SetParent(currentPlane.transform);
                    }
                }

                // Level-up cards have no once-per-round flag, so several can appear in one round.
                if (allowCreatingNormalCard && !genCoin && !genObs && !genChestTicket && !genFreeChest && planeCount >= minimumPlaneNumberOfCreateItem)
                {
                    var roll = Random.Range(0f, 1f);
                    if (roll <= normalCardProbabilities)
                    {
                        float planeSizeYLocalScale;

                        if (leftOrRight == 0)
                        {
                            planeSizeYLocalScale = leftPlanePrefab.transform.localScale.y / 2;
                        }
                        else
                        {
                            planeSizeYLocalScale = rightPlanePrefab.transform.localScale.y / 2;
                        }

                        var card = Instantiate(ItemManager.Instance.normalCard, currentPlane.transform.position + new Vector3(0, 0.25f, 0) + Vector3.up * planeSizeYLocalScale, Quaternion.identity);
                        card.transform.SetParent(currentPlane.transform);
                    }
                }
            }
            #endregion            

            // Starts the rise from yPosition below the slot.
            StartCoroutine(MovePlane(currentPlane, movePlaneTime));
        }
        #endregion

        #region When Player Press Button (캐릭터 점프 로직)
        
        /// <summary>
        /// Entry point for the on-screen buttons. Presses are ignored until the game has started,
        /// while a hop is under way and after death.
        /// </summary>
        public void ButtonClick(string buttonName)
        {
            if (enableJump == true && !disableTouch && checkToStartGame)
            {
                StartCoroutine(CRButtonClick(buttonName));
            }           
        }

        /// <summary>
        /// Raises TouchEvent, locks input, records which side was pressed and plays the jump. After
        /// 0.02 seconds it judges the landing plane in OnJumpAnimation while the move is still
        /// running.
        /// </summary>
        private IEnumerator CRButtonClick(string buttonName)
        {
            TouchEvent(buttonName);

            if (enableJump)
            {
                enableJump = false;
                checkToStartDestroy = true;

                if (buttonName == "LeftButton")
                {
                    isLeftButtonHitted = true;
                    isRightButtonHitted = false;
                    SoundManager.Instance.PlaySound(SoundManager.Instance.jump);
                }
                else if (buttonName == "RightButton")
                {
                    isLeftButtonHitted = false;
                    isRightButtonHitted = true;
                    SoundManager.Instance.PlaySound(SoundManager.Instance.jump);
                }
                else if (buttonName == "DeleteObstacle")
                {
                    // The DeleteObstacle press clears both side flags, so OnJumpAnimation accepts
                    // the hop on any colour.
                    isLeftButtonHitted = false;
                    isRightButtonHitted = false;

                    // Refreshes the shown count without spending a use.
                    NewSpecialButtonEvent(deleteObstacle, true);
                }

                playerAnimator.Play(jumpAnimation.name);

                // The hop lasts exactly as long as the jump clip.
                MovePlayer(jumpAnimation.length);

                yield return new WaitForSeconds(0.02f);

                OnJumpAnimation();
            }

            yield return null;
        }

        public void MovePlayer(float timeRun, int distance = 1)
        {
            StartCoroutine(CRMovePlayer(timeRun, distance));
        }

        /// <summary>
        /// Moves parentPlayer onto the top surface (position plus half the y scale) of the plane
        /// named currentJumpIndex + distance. The distance is negative for a back step, and
        /// currentJumpIndex is read when the coroutine starts.
        /// </summary>
        private IEnumerator CRMovePlayer(float timeRun, int distance = 1)
        {
            var nextPlaneName = (currentJumpIndex + distance).ToString();
            var scaleY = parentPlane.transform.Find(nextPlaneName).transform.localScale.y / 2;

            Vector3 startPos = parentPlayer.transform.position;
            Vector3 endPos = parentPlane.transform.Find(nextPlaneName).transform.position + Vector3.up * scaleY;

            var t = 0f;

            while (t < timeRun)
            {
                t += Time.deltaTime;
                var fraction = t / timeRun;
                parentPlayer.transform.position = Vector3.Lerp(startPos, endPos, fraction);
                yield return null;
            }
        }        

        private IEnumerator MovePlane(GameObject plane, float timeMove)
        {
            Vector3 startPos = plane.transform.position;
            Vector3 endPos = plane.transform.position + new Vector3(0, yPosition, 0);

            var t = 0f;

            while (t < timeMove)
            {
                var fraction = t / timeMove;
                plane.transform.position = Vector3.Lerp(startPos, endPos, fraction);
                t += Time.deltaTime;
                yield return null;
            }

            // The last fraction computed in the loop is below 1, so the final assignment snaps the
            // plane exactly to its slot.
            plane.transform.position = endPos;
        }

        /// <summary>
        /// Drops the plane three behind the current index after each scored landing; nothing falls
        /// before index 3. It runs before SetPlaneIndex is updated, so the landing that makes the
        /// score 10 drops listPlane[6].
        /// </summary>
        public void AutoDestroyPlane()
        {
            if (!checkToStartGame)
            {
                return;
            }

            if (currentPlaneIndex < 3)
            {
                return;
            }

            PlaneFallingAndDestroy(3);
        }

        /// <summary>
        /// The countdown is stopped before the start and after death. Each frame it lowers unpassed
        /// planes in proportion to elapsed time and turns on the red alert at 3 seconds or less.
        /// </summary>
        private void WaitToDestroyTime()
        {
            if (!checkToStartGame)
            {
                return;
            }

            if (disableTouch)
            {
                return;
            }

            if (timeToDestroyPlane > 0)
            {
                if (timeToDestroyPlane <= totalTimeToDestroyPlane)
                {
                    timeToDestroyPlane -= Time.deltaTime * decreaseDestroyTime;                    

                    foreach (Transform plane in parentPlane.transform)
                    {
                        if (!plane.GetComponent<PlaneController>().passed)
                        {
                            // Example: a 10 second total with 4 seconds left gives (10 - 4) / 10 =
                            // 0.6, so planes sit 0.48 below the first plane's height; at zero they
                            // are 0.8 below.
                            plane.transform.position = new Vector3(plane.transform.position.x, firstPlanePosition.y + -0.8f * ((totalTimeToDestroyPlane - timeToDestroyPlane) / totalTimeToDestroyPlane), plane.transform.position.z);
                        }                        
                    }

                    if (timeToDestroyPlane <= 3)
                    {
                        uiController.StartRedAlert();
                    }
                    else
                    {
                        uiController.StopRedAlert();
                    }
                }
                else
                {
                    timeToDestroyPlane = totalTimeToDestroyPlane;
                }
            }
            else
            {
                // On timeout the plane one behind the current index drops and the round ends.
                // GameOver sets disableTouch, so this branch runs only once.
                PlaneFallingAndDestroy(1);
                GameOver();
            }
        }

        /// <summary>
        /// Releases listPlane[currentPlaneIndex - amount] to fall, marks it passed so the sinking
        /// loop no longer moves it, and destroys it after one second. An index of 0 means nothing
        /// has been scored yet.
        /// </summary>
        private void PlaneFallingAndDestroy(int amount)
        {
            if (currentPlaneIndex == 0)
            {
                return;
            }

            listPlane[currentPlaneIndex - amount].GetComponent<PlaneController>().passed = true;
            listPlane[currentPlaneIndex - amount].GetComponent<Rigidbody>().isKinematic = false;            
            listPlane[currentPlaneIndex - amount].GetComponent<Rigidbody>().velocity = Vector3.down * SpeedPlaneFalling;            
            Destroy(listPlane[currentPlaneIndex - amount], 1f);
        }

        /// <summary>
        /// Ends the round. It stops the alert, raises PlayerDied, starts the failure sequence,
        /// blocks input and the countdown, and flags the next round to roll a new random character.
        /// Then, only when signed in to Google Play Games, it reports the high score to the
        /// leaderboard for the current map.
        /// </summary>
        public void GameOver()
        {
            uiController.StopRedAlert();            
            StartCoroutine(CRHeartPanelActive());
            PlayerDied();
            died = true;
            SoundManager.Instance.PlaySound(SoundManager.Instance.gameOver);
            StartCoroutine(CRGameOver());            
            disableTouch = true;
            PlayerPrefs.SetInt(CharacterManager.CHARACTER_CHANGE_KEY, 1);

            if (!GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
            {
                return;
            }

            if (GameManager.Instance.map == Map.Normal)
            {
                GooglePlayGamesManager.Instance.SingleSpaceOfUnknownReportScore(ScoreManager.Instance.HighScore());
            }
            else if (GameManager.Instance.map == Map.Zigzag)
            {
                GooglePlayGamesManager.Instance.SingleBeachOfZigzagReportScore(ScoreManager.Instance.HighScore());
            }
            else
            {
                GooglePlayGamesManager.Instance.SingleRainbowVillageReportScore(ScoreManager.Instance.HighScore());
            }
        }

        private IEnumerator CRHeartPanelActive()
        {            
            yield return new WaitForSeconds(0.6f);
        }

        /// <summary>
        /// After the wrong-plane clip, removes the particles attached to the character and the path
        /// props, then raises GameOver for listeners.
        /// </summary>
        private IEnumerator CRGameOver()
        {
            playerAnimator.Play("Wrong Plane");
            yield return new WaitForSeconds(wrongplaneAnimation.length);
            
            foreach (Transform child in gameObject.transform)
            {
                Destroy(child.gameObject);
            }

            foreach (Transform child in parentEnvironmentPrefabs.transform)
            {
                Destroy(child.gameObject);
            }

            NewGameEvent(GameEvent.GameOver);
        }
        #endregion               

        #region Particle
        //BOOM
        private void HandleParticleBoom()
        {
            particleBoom.Play();
            SoundManager.Instance.PlaySound(SoundManager.Instance.boom);
        }        

        //JUMP
        public void HandleParticleJump()
        {
            particleJump.Play();
        }        

        //COIN
        public void HandleParticleItem()
        {
            particleItem.Play();
        }        

        //UNIVERSAL BUTTON
        public void HandleParticleUniversal()
        {
            particleUniversal.Play();
        }       

        //HIGH SCORE
        public void HandleParticleHighScore()
        {
            particleHighScore.Play();
        }
        #endregion

        #region Functions

        /// <summary>
        /// Runs only while the game waits for a press. When the window reaches zero the combo
        /// resets. Example: with a 0.3 second window, a press 0.2 seconds after landing leaves 0.1
        /// seconds, so that landing counts as a combo.
        /// </summary>
        private void WaitToComboDelayTime()
        {
            if (!enableJump)
            {
                return;
            }
            
            if (comboDelayTime > 0)
            {
                comboDelayTime -= Time.deltaTime;
            }
            else
            {
                comboDelayTime = 0;
                SetComboCount = 0;
            }            
        }

        private void ChangeCharacterColor()
        {
            StartCoroutine(CRChangeCharacterColor());
        }

        /// <summary>
        /// Three flashes, each 0.1 seconds of the original colour and then 0.1 seconds of the fail
        /// colour, ending on the original: about 0.6 seconds in all.
        /// </summary>
        private IEnumerator CRChangeCharacterColor()
        {
            int flashesLeft = 3;
            
            while (flashesLeft > 0)
            {
                gameObject.GetComponent<MeshRenderer>().material.color = originalColor;
                yield return new WaitForSeconds(0.1f);
                gameObject.GetComponent<MeshRenderer>().material.color = failColor;
                yield return new WaitForSeconds(0.1f);
                gameObject.GetComponent<MeshRenderer>().material.color = originalColor;
                flashesLeft--;
            }
        }

        /// <summary>
        /// Judges the plane just reached (currentJumpIndex + 1), applies mistakes and pickups, and
        /// then, for a scored landing, spawns the next plane, drops a trailing one and advances the
        /// score. The plane two ahead must also exist, because the player turns to face it.
        /// </summary>
        private void OnJumpAnimation()
        {
            var getPlane = parentPlane.transform.Find((currentJumpIndex + 1).ToString()).GetComponent<PlaneController>();
            var getForwardPlane = parentPlane.transform.Find((currentJumpIndex + 2).ToString()).GetComponent<PlaneController>();

            var previousPlane = parentPlane.transform.Find((currentJumpIndex + 1).ToString()).gameObject;

            var genBackStep = false;

            // Left slots need the left button and right slots the right one; a press on the other
            // side counts as a mistake.
            if ((getPlane.plane == "LeftPlane" && isRightButtonHitted) || (getPlane.plane == "RightPlane" && isLeftButtonHitted) || (getPlane.plane == "LeftSecondPlane" && isRightButtonHitted) || (getPlane.plane == "RightSecondPlane" && isLeftButtonHitted) && !died)
            {
                ChangeCharacterColor();

                cameraController.ShakeCamera(0);

                SetComboCount = 0;
                comboDelayTime = 0;
                uiController.HeartEffectAnimation();
                
                // Example: with 2 hearts, the first two mistakes leave 1 and then 0, and the third
                // ends the round.
                if (heart > 0)
                {
                    heart--;

                    NewHeartEvent(heart, true);
                }
                else
                {
                    if (!tester)
                    {
                        GameOver();
                        // Returning here skips scoring and plane creation for the fatal hop.
                        return;
                    }                    
                }

                uiController.StartCharacterChating("Fail");
            }
            
            // Each landing uses up one obstacle-free landing after a clear.
            if (deleteObstacleCount > 0)
            {
                deleteObstacleCount--;
            }
            
            // Grey marks the plane as visited; a back step restores its planeColor.
            getPlane.GetComponent<MeshRenderer>().material.color = Color.gray;

            // From here on the landed plane is the current one, whatever happened above.
            currentJumpIndex = getPlane.planeNumber;

            if (getPlane.onPlane == "COIN")
            {
                getPlane.onPlane = "NONE";

                SoundManager.Instance.PlaySound(SoundManager.Instance.hitItem);
                uiController.CoinEffectAnimation();
                HandleParticleItem();
                CoinManager.Instance.AddCoinsInFree(addCoins);
                CoinManager.Instance.AddCoinsInPlay(addCoins);

                // Combo bonus coins go only to the in-play total: +1 at a combo of 20 to 29, +2 at
                // 30 to 49 and +3 at 50 or more.
                if (comboCount >= 50)
                {
                    CoinManager.Instance.AddCoinsInPlay(3);
                }
                else if (comboCount >= 30 && comboCount < 50)
                {
                    CoinManager.Instance.AddCoinsInPlay(2);
                }
                else if (comboCount >= 20 &&  comboCount < 30)
                {
                    CoinManager.Instance.AddCoinsInPlay(1);
                }
            }
            else if (getPlane.onPlane == "EXCHANGE BUTTON")
            {
                getPlane.onPlane = "NONE";

                cameraController.ShakeCamera(1);

                // In four-colour mode the mapping is reshuffled; in two-colour mode the visible
                // button set is flipped.
                if (applyFourColor)
                {
                    FourColorButtonChanger();
                }
                else
                {
                    if (reversalButton)
                    {
                        reversalButton = false;
                    }
                    else
                    {
                        reversalButton = true;
                    }

                    CheckPlaneButtonLocation();
                }

                ButtonChangeEvent();
                StartCoroutine(CRButtonChangerParticle());
                SoundManager.Instance.PlaySound(SoundManager.Instance.buttonChange);
                // The fallback text remains when the language is neither Korean nor English.
                string tempStr = "Exchange Button Notice Error (On Jump Animation)";

                if (LanguageController.Instance.langs == Languages.Korean)
                {
                    tempStr = LanguageController.Instance.playNotice.ButtonChange.Korean;
                }
                else if (LanguageController.Instance.langs == Languages.English)
                {
                    tempStr = LanguageController.Instance.playNotice.ButtonChange.English;
                }
                uiController.StartCharacterChating("Change");
                uiController.HandlePlayingNotice(tempStr, false);
            }
            else if (getPlane.onPlane == "BACK OFF")
            {
                getPlane.onPlane = "NONE";

                genBackStep = true;

                cameraController.ShakeCamera(1);
                StartCoroutine(CRBackOffParticle());
                SoundManager.Instance.PlaySound(SoundManager.Instance.backOff);
                string tempStr = "Back Off Notice Error (On Jump Animation)";

                if (LanguageController.Instance.langs == Languages.Korean)
                {
                    // Reads the obstacle's distance before the loop below destroys the plane's
                    // children.
                    tempStr = getPlane.transform.Find("Obstacle").GetComponent<BackOff>().distance + " " + LanguageController.Instance.playNotice.BackOff.Korean;
                }
                else if (LanguageController.Instance.langs == Languages.English)
                {
                    tempStr = getPlane.transform.Find("Obstacle").GetComponent<BackOff>().distance + " " + LanguageController.Instance.playNotice.BackOff.English;
                }
                uiController.StartCharacterChating("Go Back");
                uiController.HandlePlayingNotice(tempStr, false);
            }
            else if (getPlane.onPlane == "CHEST TICKET")
            {
                getPlane.onPlane = "NONE";
                
                getChestTicket = getPlane.chestLevel;

                HandleParticleItem();
            }
            else if (getPlane.onPlane == "FREE CHEST")
            {
                getPlane.onPlane = "NONE";
                
                getFreeChest = true;                
                HandleParticleItem();
            }
            else if (getPlane.onPlane == "NORMAL CARD")
            {
                getPlane.onPlane = "NONE";
                
                ItemManager.Instance.AddNormalCard(1);
                HandleParticleItem();
            }
            else if (getPlane.onPlane == "NEW RECORD")
            {
                getPlane.onPlane = "NONE";

                uiController.HandleNewRecord();
                HandleParticleHighScore();
            }

            // previousPlane is the same plane as getPlane. Clearing its children removes the coin,
            // obstacle or crown, so each item takes effect only once.
            foreach (Transform child in previousPlane.transform)
            {
                Destroy(child.gameObject);
            }            

            // Turns the player to face the direction of the plane after the landed one; a back
            // step keeps the current facing.
            if (!genBackStep)
            {
                if (getForwardPlane.direction == Vector3.forward)
                {
                    parentPlayer.transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    parentPlayer.transform.rotation = Quaternion.Euler(0, 90, 0);
                }
            }            

            // During a forced run, reaching one past the highest scored plane ends it. Example:
            // after backing from 40 to 37, landings on 38 to 40 stay forced and 41 resumes
            // scoring.
            if (currentJumpIndex == currentPlaneIndex + 1)
            {
                if (ingForceJump)
                {
                    ingForceJump = false;
                }
            }
            
            // A landing inside the window extends the combo and adds its time bonus.
            if (comboDelayTime > 0)
            {
                SetComboCount++;
                ComboEvent(comboCount);

                timeToDestroyPlane += increaseTime;
            }

            // Reopens the window and input for the next press.
            comboDelayTime = maximumTimeToComboDelay;
            enableJump = true;

            // Forced replays neither create planes nor add score.
            if (ingForceJump)
            {
                return;
            }

            CreatePlane(); 
            
            AutoDestroyPlane();
            ScoreManager.Instance.AddScore(1);
            // Assigning the score triggers the difficulty steps in SetPlaneIndex.
            SetPlaneIndex = ScoreManager.Instance.Score;

            // backStepDistance is negative. The player moves back that many planes without a
            // landing check, and the planes skipped over get their colour back. Example: from 40
            // with -3 the player lands on 37, and planes 38, 39 and 40 are recoloured.
            if (genBackStep)
            {
                var backStepAmount = getPlane.backStepDistance * -1;

                ingForceJump = true;
                MovePlayer(jumpAnimation.length, getPlane.backStepDistance);
                currentJumpIndex = currentJumpIndex + getPlane.backStepDistance;

                for (int i = 0; i < backStepAmount; i++)
                {                    
                    var backStepPlane = parentPlane.transform.Find((currentJumpIndex + (i + 1)).ToString()).gameObject;
                    backStepPlane.GetComponent<MeshRenderer>().material.color = backStepPlane.GetComponent<PlaneController>().planeColor;
                }
            }            
        }

        /// <summary>
        /// The particle lives for its system's main duration and is then destroyed.
        /// </summary>
        private IEnumerator CRBackOffParticle()
        {
            var damageParticle = Instantiate(backstepParticlePrefab, parentPlayer.transform.position, Quaternion.identity);
            damageParticle.transform.SetParent(parentPlayer.transform);

            float particleDuration = damageParticle.GetComponent<ParticleSystem>().main.duration;
            yield return new WaitForSeconds(particleDuration);

            Destroy(damageParticle);
        }

        /// <summary>
        /// Sits 1.5 units below the player and lives for the length of the button-change clip.
        /// </summary>
        private IEnumerator CRButtonChangerParticle()
        {
            var damageParticle = Instantiate(buttonChangeParticlePrefab, parentPlayer.transform.position, Quaternion.identity);
            damageParticle.transform.SetParent(parentPlayer.transform);
            damageParticle.transform.localPosition = new Vector3(0, -1.5f, 0);

            yield return new WaitForSeconds(buttonChangeAnimation.length);

            Destroy(damageParticle);
        }        

        /// <summary>
        /// Spends one use of the character's special. ingSpecial is set before the checks, so even
        /// a press with no uses left counts until both buttons are released.
        /// </summary>
        public void UseSpecialButton()
        {
            if (died)
            {
                return;
            }

            if (ingSpecial)
            {
                return;
            }

            ingSpecial = true;            

            Character charData = CharacterManager.Instance.currentCharacter.GetComponent<Character>();

            switch (charData.specialType)
            {
                case 0:                    
                    break;
                case 1:
                    {
                        if (deleteObstacle <= 0)
                        {
                            return;
                        }

                        // Destroy waits until the end of the frame, so the second Find still
                        // returns the same obstacle, and its plane's onPlane is cleared.
                        foreach (Transform plane in parentPlane.transform)
                        {
                            if (plane.transform.Find("Obstacle") != null)
                            {
                                Destroy(plane.transform.Find("Obstacle").gameObject);
                                plane.transform.Find("Obstacle").transform.parent.GetComponent<PlaneController>().onPlane = "NONE";
                            }
                        }

                        // The clear also keeps new obstacles away for the character's number of
                        // landings.
                        deleteObstacleCount = charData.DeleteObstacleCount();
                        deleteObstacle--;
                        NewSpecialButtonEvent(deleteObstacle, true);

                        SoundManager.Instance.PlaySound(SoundManager.Instance.universal);
                        HandleParticleUniversal();
                    }
                    break;
                case 2:
                    {
                        if (chargeTime <= 0)
                        {
                            return;
                        }

                        chargeTime--;

                        SoundManager.Instance.PlaySound(SoundManager.Instance.chargeTime);                        
                        NewSpecialButtonEvent(chargeTime, true);

                        // ReSharper disable once Unity.InefficientPropertyAccess
                        var from = timeToDestroyPlane;
                        var to = totalTimeToDestroyPlane;

                        // ReSharper disable once Unity.InefficientPropertyAccess
                        var tweenArgs = new Hashtable();
                        tweenArgs.Add("ignoretimescale", true);
                        tweenArgs.Add("from", from);
                        tweenArgs.Add("to", to);
                        tweenArgs.Add("time", 0.2f);
                        tweenArgs.Add("onupdate", "HandleChargeTime");
                        iTween.ValueTo(this.gameObject, tweenArgs);

                        // The gain shown is taken before the tween starts: exactly the time
                        // missing from a full timer.
                        uiController.HandleTimeIncrease(totalTimeToDestroyPlane - timeToDestroyPlane);
                    }
                    break;
            }

            // The button animation plays for any character that has a special, even when no use
            // was left.
            if (charData.specialType != 0)
            {
                uiController.specialBtn.GetComponent<Animator>().Play("Special Button");    
            }            

            Debug.Log("스페셜 버튼 사용!");
        }

        /// <summary>
        /// Target of iTween's onupdate; each call overwrites the countdown with the tweened value.
        /// </summary>
        private void HandleChargeTime(float amount)
        {
            timeToDestroyPlane = amount;
        }        
        #endregion

        #endregion
    }
    #endregion
}
