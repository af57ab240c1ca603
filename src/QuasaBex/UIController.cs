/*
 * Drives every screen of the main scene from one MonoBehaviour: the start menu, the in-play HUD,
 * the game-over results, chest and present rewards, character level-ups, the character list, the
 * map list and shop, the option and language panels, and the data-migration windows. OnEnable
 * subscribes to static events of the score, coin, point, item, sound, ad and player managers, and
 * Update polls the same managers every frame to refresh texts, sliders and button tints. Start
 * reads the START_MODE preference to decide which screen to build first, and several exit handlers
 * load a scene instead of restoring panels when that mode is not "Normal". Counting animations run
 * through iTween ValueTo, which calls the private "onupdate" and "oncomplete" handlers by the
 * names given as strings, so those names must stay in step with the handlers. Private flags such
 * as isClick, openedChest, openedShopChest and chestType carry state between the button handlers,
 * the coroutines and HandleExitChest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using GooglePlayGames;

namespace QuasaBex
{
    public class UIController : MonoBehaviour
    {
        /// <summary>
        /// PlayerPrefs key whose string value chooses the opening path in Start: "Normal" builds
        /// the single-player start screen, "Network Character List" and "Network Shop" open those
        /// screens directly, and any other value, an unset key included, opens the options panel.
        /// The exit handlers of the options, the character list and the shop read the same key to
        /// decide between restoring the main screen and loading the "Multiplay" scene.
        /// </summary>
        public static readonly string START_MODE = "START MODE";
        #region Action Part

        /// <summary>
        /// 캐릭터 리스트 액션
        /// </summary>
        public static event System.Action<string> NewCharacterList = (string a) => { };
        /// <summary>
        /// 캐릭터 레벨업 액션
        /// </summary>
        public static event System.Action StartCharacterLeveling;
        /// <summary>
        /// This event, the one above it and the five below have no default handler, unlike
        /// NewCharacterList, which starts with an empty lambda. Raising any of them with no
        /// subscriber attached throws a NullReferenceException, and the leveling and choosing
        /// methods raise them unconditionally.
        /// </summary>
        public static event System.Action EndCharacterLeveling;
        /// <summary>
        /// The at-list pair is raised by HandleNormalCardLevelUpAtList and
        /// HandleGoldCardLevelUpAtList when the slider starts, and by HandleLevelingCompleteAtList
        /// when the 8-second tween ends.
        /// </summary>
        public static event System.Action StartCharacterLevelingAtList;
        public static event System.Action EndCharacterLevelingAtList;
        public static event System.Action ChooseCharacter;
        /// <summary>
        /// ChooseCharacter and ChooseMap are raised only by HandleChooseCharacter and
        /// HandleChooseMap; HandleChooseMap expects a subscriber to set mapController.isMapChange
        /// before it returns if the map really changed.
        /// </summary>
        public static event System.Action ChooseMap;
        /// <summary>
        /// Raised when the character-list level-up screen opens, before its card counts and success
        /// chances are written.
        /// </summary>
        public static event System.Action LevelUp;

        #endregion

        #region Script Part
        /// <summary>
        /// Scene controllers called directly: playerController receives button clicks and reports
        /// game state, charController and mapController run the list scrollers, shopController
        /// builds the shop and reports the selected buy button and its price, and langController
        /// applies language packs.
        /// </summary>
        [Header("Script Stuff")]
        public PlayerController playerController;
        public CharactersController charController;
        public ShopController shopController;
        public LanguageController langController;
        public MapController mapController;
        #endregion

        #region UI Part
        /// <summary>
        /// Texts and sliders written by this class. Several come in pairs that are always given the
        /// same value, such as score and captureScore or resultCoin and completeResultCoin, so
        /// whichever view is on screen shows the current number.
        /// </summary>
        [Header("UI Stuff")]
        public Text score;
        public Text topScore;
        public Text captureScore;
        public Text captureTopScore;
        public Text coin;
        public Text resultScore;
        public Text resultTopScore;
        public Text totalCoin;
        public Text resultCoin;
        public Text plusResultCoin;
        public Text completeResultCoin;
        public Text plusCompleteResultCoin;
        public Text combo;
        public Text uniqueChanger;
        public Text normalChanger;
        public Text specialAmountText;
        public Text pointAmountText;
        public Text coinAmountText;
        public Text rainbowDiamondAmountText;
        public Text heartAmountText;
        public Text increaseDestroyTimeText;
        public Text playingNoticeText;
        public Text pointAmountMapList;
        public Text levelUpPointText;
        public Text levelUpWindowLevelUp;
        public Text levelUpWindowPercent;
        public Text startPointText;
        public Text startCoinText;
        public Text startRainbowDiamondText;
        public Text mapHighScoreText;
        public Text levelingCharacterLevelText;
        public Text dailyAmountText;
        public Text completedailyAmountText;
        /// <summary>
        /// Shows the remaining plane time; Update re-reads both its range and its value from
        /// playerController every frame.
        /// </summary>
        public Slider destroyTimer;
        /// <summary>
        /// The level-up bars are only a visual countdown from 0 to 1 over 8 seconds; the success
        /// result is read from CharacterManager when the tween completes.
        /// </summary>
        public Slider levelingSlider;
        public Slider levelingSliderAtList;
        public GameObject playerObj;
        public GameObject levelingCharacterLevel;
        #endregion

        #region Panel,Object Parts
        public GameObject optionButtonPanel;
        public GameObject pausedPanel;
        public GameObject soundBtn;
        public GameObject musicBtn;
        public GameObject optionSoundBtn;
        public GameObject optionMusicBtn;
        public GameObject powerButtonPanel;
        public GameObject gameOverUI;
        public GameObject playUI;
        public GameObject resultCoinPanel;
        public GameObject completeResultCoinPanel;
        public GameObject emblem;
        public GameObject playing;
        public GameObject touchButtons;
        public GameObject chestUI;
        public GameObject chest;
        public GameObject presentChest;
        public GameObject characterList;
        public GameObject levelupUnderCamera;
        public GameObject canvasLevelUp;
        public GameObject shop;
        public GameObject gameoverChest;
        public GameObject gameoverPresentChest;
        public GameObject btnGroup;
        public GameObject touchCursor;
        public GameObject startUI;
        public GameObject uniqueChangerButton;
        public GameObject normalChangerButton;
        public GameObject optionUI;
        public GameObject title;
        public GameObject characterListPanel;
        public GameObject characterListCamera;
        public GameObject shopPanel;
        public GameObject shopCamera;
        public GameObject optionicons;
        public GameObject specialBtn;
        public GameObject characterInfoPanel;
        public GameObject specialBtnImg;
        public GameObject heartPanel;
        public GameObject sharerTexture2d;
        public GameObject mapListPanel;
        public GameObject mapListCamera;
        public GameObject chestExitButton;
        public GameObject levelingCompleteExitButton;
        public GameObject levelingCharInfoBefore;
        public GameObject levelingCharInfoAfter;
        public GameObject chestTouch;
        public GameObject redAlertPanel;
        public GameObject canvasTwoButton;
        public GameObject canvasFourButton;
        public GameObject canvasCharacterInfomaiton;
        public GameObject charChat;
        public GameObject chatChange;
        public GameObject chatGoBack;
        public GameObject chatFail;

        /// <summary>
        /// Backgrounds for the information panel indexed by the character's main category: 0 for
        /// Normal, 1 for Zigzag and 2 for any other category, so the array needs at least three
        /// entries.
        /// </summary>
        [Header("캐릭터 정보창")]
        public Sprite[] emptyMapSprites;
        public GameObject infoBackground;
        public GameObject subCategoryPanel;
        public Text mainCategoryMap1;
        public Text mainCategoryMap2;
        public Text mainCategoryMap3;
        public Text subCategoryMap1;
        public Text subCategoryMap2;
        public Text subCategoryMap3;
        /// <summary>
        /// Slid in from the right by HandleEnterCashWindow; displayAdsPassOn is shown there only
        /// while an ads pass is active.
        /// </summary>
        public GameObject cashWindow;
        public GameObject displayAdsPassOn;

        [Header("캐릭터 리스트 내 레벨업 패널 나가기 버튼")]
        public GameObject levelUpExitBtnAtList;

        [Header("레벨업 버튼 (캐릭터 리스트)")]
        public GameObject levelUpButtonAtList;

        [Header("레벨업 사용 아이템 묻기 패널")]
        public GameObject askLevelUpItem;
        public GameObject askLevelUpItemExitBtn;
        public GameObject askLevelUpNormalPanel;
        public GameObject askLevelUpGoldPanel;
        public GameObject askLevelUpNormalBlind;
        public GameObject askLevelUpGoldBlind;
        /// <summary>
        /// Card type picked in HandleChooseLevelUpItem and read by HandleLevelUpContinue to decide
        /// which card to spend.
        /// </summary>
        bool isGoldCard = false;

        [Header("캐릭터 리스트 (레벨업) 일반 & 골드 카드 수량")]
        public Text levelUpNormalCardAmount;
        public Text levelUpGoldCardAmount;
        public Text levelUpNormalCardAmountListMain;
        public Text levelUpGoldCardAmountListMain;

        [Header("캐릭터 리스트 (레벨업) 레벨업 성공 확률")]
        public Text levelUpFrequencyNormalCard;
        public Text levelUpFrequencyGoldCard;

        [Header("레벨업 재확인 패널")]
        public GameObject reAskLevelUp;
        public Text reAskContinueText;
        public Text reAskWarningText;
        public Text levelUpLevelAtList;
        public GameObject levelUpCharacterNameAtList;
        public GameObject levelUpCharacterInfoAtList;

        [Header("캐릭터 리스트 일반 카드 & 골드 카드 수량")]
        public Text charlistNormalCardAmount;
        public Text charlistGoldCardAmount;

        [Header("테마별 색상 변경 오브젝트")]
        public GameObject upperStart;
        public GameObject upperPlay;
        public GameObject underPlay;
        public GameObject playingSliderBackgound;
        public GameObject playingSliderFill;
        public GameObject mapButtonBackground;
        public GameObject startButtonBackground;
        public GameObject goldBackground;
        public GameObject pointBackground;
        public GameObject rainbowDiamondBackground;
        public GameObject shopBgColor;
        public GameObject charBgColor;
        public GameObject optionBgColor;

        [Header("데이터 이전")]
        public GameObject dataMigration;
        public GameObject saveFacebookButton;
        public GameObject saveTwitterButton;
        public GameObject loadFacebookButton;
        public GameObject loadTwitterButton;
        public Text currentAuthentication;
        [Header("인증 성공")]
        public GameObject authenticationSuccessWindow;
        public GameObject authenticationFacebookImg;
        public GameObject authenticationTwitterImg;
        public Text authenticationSuccessText;
        public GameObject authenticationLoading;
        [Header("싱글 테마 부모 오브젝트")]
        public GameObject initialParent;

        #endregion

        #region Sprite Parts
        public Sprite unMuteBtn;
        public Sprite muteBtn;
        public Sprite unMuteMusicBtn;
        public Sprite muteMusicBtn;
        #endregion

        #region Animator Parts
        public Animator leftButtonAnimator;
        public Animator rightButtonAnimator;
        public Animator fourButtonLeftButtonAnimator;
        public Animator fourButtonRightButtonAnimator;
        public Animator leftSecondButtonAnimator;
        public Animator rightSecondButtonAnimator;
        public Animator comboAnimator;
        public Animator languagePackAnimator;
        public Animator timeIncreaseAnimator;
        public Animator newRocordAnimator;
        public Animator playingNoticeAnimator;
        #endregion

        #region Clip Parts
        public AnimationClip openingTitle;
        public AnimationClip closingLanguages;
        public AnimationClip specialButtonClip;
        #endregion

        #region iTween Window Setting Part
        /// <summary>
        /// Seconds a window takes to slide in or out in ITweenEnterWindow and ITweenExitWindow;
        /// CRITweenExitWindow waits the same time before deactivating the window.
        /// </summary>
        [Header("윈도우 입장 및 퇴장 속도")]
        public float enterOrExitSpeed = 0.4f;
        /// <summary>
        /// Distance a window travels: ITweenEnterWindow starts it this far below its local origin
        /// and moves it up by the same amount, so it stops at 0.
        /// </summary>
        [Header("윈도우 입장 및 퇴장 거리")]
        public float enterOrExitDistance = 2000f;
        #endregion

        #region etc Parts
        /// <summary>
        /// Set when a character-list level-up starts, together with hiding the level-up and exit
        /// buttons.
        /// </summary>
        [HideInInspector]
        public bool ingLevelUp;
        /// <summary>
        /// Set by the rainbow-box purchase and read by the next shop draw in CRTreasureFrequency,
        /// which clears it whether or not the coin roll wins; it is the only way a shop chest can
        /// roll for coins.
        /// </summary>
        [HideInInspector]
        public bool isRainbowBox;
        #endregion

        #region Private Part
        /// <summary>
        /// Map index saved when the map list opens; HandleExitMapListButton reloads the Main scene
        /// only if the stored CURRENT_MAP preference differs from it on exit.
        /// </summary>
        int currentMapNumber;
        /// <summary>
        /// Starting Y angles of the chat bubble and the player, captured in the Normal branch of
        /// Start; Update uses the player's change from its start angle to counter-rotate the
        /// bubble.
        /// </summary>
        float chatDefalutRotationY;
        float playerDefalutRotationY;
        /// <summary>
        /// Either "Chest" or "Present"; CharacterLevelParticle reads it to pick which reward view
        /// receives the level particle.
        /// </summary>
        string chestType;
        /// <summary>
        /// Grace time in seconds before the combo text hides after the combo count drops to zero.
        /// </summary>
        float comboFade;
        /// <summary>
        /// Seconds the current long press has lasted; both long-press coroutines share it, and it
        /// is reset on pointer up and when HandleCharacterInfomation opens the panel.
        /// </summary>
        float pointDownTime;
        /// <summary>
        /// Toggle state for HandlePauseButton: false opens the options panel on the next press,
        /// true closes it.
        /// </summary>
        bool activeOptionPanel = false;
        /// <summary>
        /// True while the quit-confirmation panel is open; it blocks the pause and power buttons
        /// and is the gate for the cancel and confirm buttons.
        /// </summary>
        bool enablePowerOff = false;
        /// <summary>
        /// Screen that opened the options panel, "Game Over" or "Start", so HandleExitOption can
        /// re-show it.
        /// </summary>
        string openOptionPos;
        /// <summary>
        /// Once-per-result flags: each game-over reward opens at most once until HandleExitChest
        /// clears its flag, and openedShopChest also routes that exit back to the shop instead of
        /// the game-over panel.
        /// </summary>
        bool openedChest = false;
        bool openedPresentChest = false;
        bool openedShopChest = false;
        string currentCharacterName;
        bool openedLanguagePack = false;
        /// <summary>
        /// redAlert asks the blink loop to keep running; onRedAlert is true while CRRedAlert runs,
        /// so StartRedAlert never starts a second loop.
        /// </summary>
        bool redAlert;
        bool onRedAlert;
        /// <summary>
        /// Set by PlayerDiedEvent; stops Update from switching the combo text back on after death.
        /// </summary>
        bool isPlayerDied;
        /// <summary>
        /// Set when a game-over chest or present starts opening and cleared only in
        /// HandleExitChest, so it blocks both game-over reward buttons for that whole time.
        /// </summary>
        bool isClick;
        /// <summary>
        /// True while a long press is held; the long-press coroutines loop until it is cleared.
        /// </summary>
        bool ingPointDown;
        /// <summary>
        /// Kept because the object is looked up by name while active and then hidden;
        /// GameObject.Find does not return inactive objects, so the exit handlers need this stored
        /// reference to show it again.
        /// </summary>
        GameObject sparklingStars;
        /// <summary>
        /// Square 720 by 720 crop of the death screenshot, built in CRInsertTexture2D and handed to
        /// the native share sheet by HandleShareButton.
        /// </summary>
        Texture2D captureTexture2d;

        /// <summary>
        /// These animators are cached only in the Normal branch of Start, so methods that play them
        /// expect the scene to have started in that mode.
        /// </summary>
        Animator optionButtonAnimator;
        Animator powerOffAnimator;
        Animator gameOverPanelAnimator;
        Animator emblemAnimator;

        /// <summary>
        /// Per-category rejection flags for CRTreasureFrequency: each becomes true when that reward
        /// was rolled and not granted, which lets the next category be tried, and treasureComplete
        /// ends the draw.
        /// </summary>
        bool treasureCoin;
        bool treasureNormalLevelUpCard;
        bool treasureGoldLevelUpCard;
        bool treasurePoint;
        bool treasureCharacter;
        bool treasureComplete;

        /// <summary>
        /// Set by the save and load coroutines; HandleCloseAuthenticationSuccess reloads the
        /// Launcher scene when it is false.
        /// </summary>
        [HideInInspector]
        public bool isSave;

        #endregion

        /// <summary>
        /// Which reward view is open; HandleLevelUpOrPoint branches on it, and the chest and
        /// present buttons set it.
        /// </summary>
        public enum ChestStyle { Chest, PresentBox }
        public ChestStyle chestStyle;

        [Header("Character Infomation Window")]
        public CharacterInfomation charInfo;
        /// <summary>
        /// Serializable group of the character information panel's widgets, filled by
        /// HandleCharacterInfomation and HandleCharacterLevelUpBeforeInfomation.
        /// </summary>
        [System.Serializable]
        public class CharacterInfomation
        {
            public Text charName;
            public Text charLevel;
            public Text charNote;
            public Text charHeart;
            public GameObject coinType;
            public GameObject obstacleType;
            public GameObject timeType;
            public GameObject comboType;
            public GameObject luckyType;
            public GameObject coin1;
            public GameObject coin2;
            public GameObject coin3;
            public GameObject obstacle1;
            public GameObject obstacle2;
            public GameObject obstacle3;
            public GameObject time1;
            public GameObject time2;
            public GameObject combo1;
            public GameObject combo2;
            public GameObject combo3;
            public GameObject lucky1;
            public GameObject lucky2;
            public GameObject lucky3;
            /// <summary>
            /// charInfoSize, charInfoPanelSize and categoryType carry ContentSizeFitter components
            /// that CRCharacterInfomationSize toggles to force a fresh layout after the texts
            /// change.
            /// </summary>
            public GameObject charInfoSize;
            public GameObject charInfoPanelSize;
            public GameObject multiplayChange;
            public GameObject multiplayGoBack;
            public GameObject multiplayStop;
            public GameObject multiplayHidden;
            public GameObject categoryType;
            public Text ciCoin1Amount;
            public Text ciCoin2Amount;
            public Text ciCoin3Amount;
            public Text ciObstacle1Amount;
            public Text ciObstacle2Amount;
            public Text ciObstacle3Amount;
            public Text ciTime1Amount;
            public Text ciTime2Amount;
            public Text ciCombo1Amount;
            public Text ciCombo2Amount;
            public Text ciCombo3Amount;
            public Text ciLucky1Amount;
            public Text ciLucky2Amount;
            public Text ciLucky3Amount;
            public Text multiplayDecreaseAmount;
            public Text multiplayAttackPointAmount;
            public Text multiplayDefenseAmount;
            public Text multiplayDefenseIncrease;
            public GameObject charImage;
        }

        /// <summary>
        /// Every subscription added here is removed in OnDisable in the same order, so a disabled
        /// or destroyed controller stops being called by these static events. PlayerDied has two
        /// handlers, the screenshot capture and the HUD teardown, and both ad events share
        /// AdsResultCallback.
        /// </summary>
        private void OnEnable()
        {
            ScoreManager.ScoreUpdated += OnScoreUpdated;
            PlayerController.NewGameEvent += NewGameEvent;
            PlayerController.TouchEvent += OnTouchEvent;
            PlayerController.ComboEvent += OnComboUpdated;
            PlayerController.NewHeartEvent += HandleHeart;
            PlayerController.NewSpecialButtonEvent += DisplaySpecialButton;
            PlayerController.PlayerDied += InsertTexture2D;
            PlayerController.PlayerDied += PlayerDiedEvent;
            PlayerController.ButtonChangeEvent += ButtonChangeEvent;
            CoinManager.CoinsUpdated += CoinsUpdated;
            AdsManager.NewRewardedAdEvent += AdsResultCallback;
            AdsManager.NewRewardedVideoAdEvent += AdsResultCallback;
            ItemManager.UniqueChangerUpdated += UniqueChangerUpdated;
            ItemManager.NormalChangerUpdated += NormalChangerUpdated;
            ItemManager.NormalCardUpdated += NormalCardUpdated;
            ItemManager.GoldCardUpdated += GoldCardUpdated;
            SoundManager.MuteStatusChanged += UpdateMuteButtons;
            SoundManager.MusicMuteStatusChanged += UpdateMusicMuteButtons;
            PointManager.PointsUpdated += PointsUpdated;
            RainbowDiamondManager.RainbowDiamondUpdated += RainbowDiamondUpdated;
        }

        /// <summary>
        /// Each handler is removed by the same method group it was added with; a mismatch would
        /// leave the static event holding this instance after it is gone.
        /// </summary>
        private void OnDisable()
        {
            ScoreManager.ScoreUpdated -= OnScoreUpdated;
            PlayerController.NewGameEvent -= NewGameEvent;
            PlayerController.TouchEvent -= OnTouchEvent;
            PlayerController.ComboEvent -= OnComboUpdated;
            PlayerController.NewHeartEvent -= HandleHeart;
            PlayerController.NewSpecialButtonEvent -= DisplaySpecialButton;
            PlayerController.PlayerDied -= InsertTexture2D;
            PlayerController.PlayerDied -= PlayerDiedEvent;
            PlayerController.ButtonChangeEvent -= ButtonChangeEvent;
            CoinManager.CoinsUpdated -= CoinsUpdated;
            AdsManager.NewRewardedAdEvent -= AdsResultCallback;
            AdsManager.NewRewardedVideoAdEvent -= AdsResultCallback;
            ItemManager.UniqueChangerUpdated -= UniqueChangerUpdated;
            ItemManager.NormalChangerUpdated -= NormalChangerUpdated;
            ItemManager.NormalCardUpdated -= NormalCardUpdated;
            ItemManager.GoldCardUpdated -= GoldCardUpdated;
            SoundManager.MuteStatusChanged -= UpdateMuteButtons;
            SoundManager.MusicMuteStatusChanged -= UpdateMusicMuteButtons;
            PointManager.PointsUpdated -= PointsUpdated;
            RainbowDiamondManager.RainbowDiamondUpdated -= RainbowDiamondUpdated;
        }

        /// <summary>
        /// Builds the first screen according to START_MODE. Only the Normal branch caches the
        /// option, power, game-over and emblem animators and the rotation baselines; the other
        /// branches open the list, the shop or the options panel directly.
        /// </summary>
        void Start()
        {
            if (PlayerPrefs.GetString(START_MODE) == "Normal")
            {
                CreateInitialTheme();
                optionButtonAnimator = optionButtonPanel.GetComponent<Animator>();
                powerOffAnimator = powerButtonPanel.GetComponent<Animator>();
                gameOverPanelAnimator = gameOverUI.GetComponent<Animator>();
                emblemAnimator = emblem.GetComponent<Animator>();
                gameOverUI.SetActive(false);
                powerButtonPanel.SetActive(false);
                optionButtonPanel.SetActive(false);
                pausedPanel.SetActive(false);
                canvasTwoButton.SetActive(false);
                canvasFourButton.SetActive(false);
                charChat.SetActive(false);
                // The intro coroutine starts after every panel has been hidden, so the emblem
                // animation plays over an empty screen and the start UI appears only when it ends.
                StartCoroutine(SceneStart());
                // Baselines captured once; Update rotates the chat bubble by the player's change
                // from this starting angle.
                chatDefalutRotationY = charChat.transform.localEulerAngles.y;
                playerDefalutRotationY = playerController.parentPlayer.transform.localEulerAngles.y;
            }
            else if (PlayerPrefs.GetString(START_MODE) == "Network Character List")
            {
                // Network modes jump straight to the list or the shop; those screens' exit buttons
                // then load the "Multiplay" scene because START_MODE is not "Normal".
                HandleCharacterListButton();
            }
            else if (PlayerPrefs.GetString(START_MODE) == "Network Shop")
            {
                HandleShopButton();
            }
            else
            {
                CreateInitialTheme();
                // Any other mode, an empty value included, hides the player and opens the options
                // panel; HandleExitOption then loads "Multiplay" since the mode is not "Normal".
                playerObj.SetActive(false);
                HandleStartToOptionButton();
            }

            // Runs for every mode. The start-screen counters are seeded from stored preferences
            // here, but Update overwrites the same three texts from the managers on every later
            // frame.
            ThemeColorSetting();
            startCoinText.text = PlayerPrefs.GetInt("COINS").ToString();
            startPointText.text = PlayerPrefs.GetInt("POINTS").ToString();
            startRainbowDiamondText.text = PlayerPrefs.GetInt("RAINBOWDIAMONDS").ToString();
        }

        /// <summary>
        /// Polls the managers every frame rather than waiting for events: score and currency texts,
        /// the plane timer, combo visibility, the daily reward line, the changer button tints and
        /// the chat bubble's rotation.
        /// </summary>
        void Update()
        {
            // 텍스트
            score.text = ScoreManager.Instance.Score.ToString();
            captureScore.text = ScoreManager.Instance.Score.ToString();
            topScore.text = ScoreManager.Instance.HighScore().ToString();
            captureTopScore.text = ScoreManager.Instance.HighScore().ToString();
            coin.text = CoinManager.Instance.ResultCoins.ToString();
            startCoinText.text = CoinManager.Instance.Coins.ToString();
            startPointText.text = PointManager.Instance.Points.ToString();
            startRainbowDiamondText.text = RainbowDiamondManager.Instance.RainbowDiamonds.ToString();
            mapHighScoreText.text = ScoreManager.Instance.HighScore().ToString();
            pointAmountMapList.text = PointManager.Instance.Points.ToString();

            // Time Slider
            destroyTimer.minValue = 0;
            // The slider range is reset each frame so a change to totalTimeToDestroyPlane during
            // play is applied before the value is written further down.
            destroyTimer.maxValue = playerController.totalTimeToDestroyPlane;

            // The combo text stays on while a combo runs and lingers after it ends: with the count
            // back at 0, comboFade drops from 0.1 by each frame's deltaTime, so at 60 fps about
            // six frames pass before the text hides. After death it is only ever hidden here.
            if (playerController.comboCount > 0)
            {
                if (!isPlayerDied)
                {
                    combo.gameObject.SetActive(true);
                }
                comboFade = 0.1f;
            }
            else
            {
                comboFade -= Time.deltaTime;
                if (comboFade <= 0)
                {
                    combo.gameObject.SetActive(false);
                }
            }

            // Shows progress as "today / complete", for example 30 coins of 100 gives "30 / 100";
            // once the day's reward is paid the completed text replaces it.
            dailyAmountText.text = DailyRewardManager.Instance.TodayCoins + " / " + DailyRewardManager.Instance.CompleteCoins;

            if (DailyRewardManager.Instance.PayTodayCoins)
            {
                dailyAmountText.gameObject.SetActive(false);
                completedailyAmountText.gameObject.SetActive(true);
            }
            else
            {
                dailyAmountText.gameObject.SetActive(true);
                completedailyAmountText.gameObject.SetActive(false);
            }

            destroyTimer.value = playerController.timeToDestroyPlane;

            // Unique Changer
            if (ItemManager.Instance.UniqueChanger <= 0 || CharacterManager.Instance.getTotalCharacter.listUniqueCharacter.Count == 0)
            {
                // The unique changer button is dimmed to alpha 100 of 255 when none is owned or
                // the unique character list is empty, and shown opaque otherwise;
                // HandleUniqueChangerButton makes its own checks before spending one.
                uniqueChangerButton.GetComponent<Image>().color = new Color32(255, 255, 255, 100);
                uniqueChanger.color = new Color32(255, 255, 255, 100);
            }
            else
            {
                uniqueChangerButton.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                uniqueChanger.color = new Color32(255, 255, 255, 255);
            }

            // Normal Changer
            if (ItemManager.Instance.NormalChanger <= 0)
            {
                // The normal changer is dimmed on its owned count alone.
                normalChangerButton.GetComponent<Image>().color = new Color32(255, 255, 255, 100);
                normalChanger.color = new Color32(255, 255, 255, 100);
            }
            else
            {
                normalChangerButton.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                normalChanger.color = new Color32(255, 255, 255, 255);
            }

            // Counter-rotates the chat bubble: its Y angle is its starting angle plus the player's
            // start angle minus the player's current angle. Example: bubble start 0°, player start
            // 90°, player now 120° gives a bubble angle of -30°, undoing the player's 30° turn.
            charChat.transform.localEulerAngles
                = new Vector3(charChat.transform.localEulerAngles.x, chatDefalutRotationY + (playerDefalutRotationY - playerController.parentPlayer.transform.localEulerAngles.y), charChat.transform.localEulerAngles.z);
        }

        #region 테마 색상 설정

        /// <summary>
        /// Tints twelve UI images with the current map's colour. Normal and Zigzag have their own
        /// branches, and every other map value falls through to the fourColor colour.
        /// </summary>
        public void ThemeColorSetting()
        {
            if (GameManager.Instance.map == Map.Normal)
            {
                upperStart.GetComponent<Image>().color = GameManager.Instance.normal.mapColor;
                upperPlay.GetComponent<Image>().color = GameManager.Instance.normal.mapColor;
                underPlay.GetComponent<Image>().color = GameManager.Instance.normal.mapColor;
                playingSliderBackgound.GetComponent<Image>().color = GameManager.Instance.normal.mapColor;
                mapButtonBackground.GetComponent<Image>().color = GameManager.Instance.normal.mapColor;
                startButtonBackground.GetComponent<Image>().color = GameManager.Instance.normal.mapColor;
                goldBackground.GetComponent<Image>().color = GameManager.Instance.normal.mapColor;
                pointBackground.GetComponent<Image>().color = GameManager.Instance.normal.mapColor;
                rainbowDiamondBackground.GetComponent<Image>().color = GameManager.Instance.normal.mapColor;
                shopBgColor.GetComponent<Image>().color = GameManager.Instance.normal.mapColor;
                charBgColor.GetComponent<Image>().color = GameManager.Instance.normal.mapColor;
                optionBgColor.GetComponent<Image>().color = GameManager.Instance.normal.mapColor;
            }
            else if (GameManager.Instance.map == Map.Zigzag)
            {
                upperStart.GetComponent<Image>().color = GameManager.Instance.zigzag.mapColor;
                upperPlay.GetComponent<Image>().color = GameManager.Instance.zigzag.mapColor;
                underPlay.GetComponent<Image>().color = GameManager.Instance.zigzag.mapColor;
                playingSliderBackgound.GetComponent<Image>().color = GameManager.Instance.zigzag.mapColor;
                mapButtonBackground.GetComponent<Image>().color = GameManager.Instance.zigzag.mapColor;
                startButtonBackground.GetComponent<Image>().color = GameManager.Instance.zigzag.mapColor;
                goldBackground.GetComponent<Image>().color = GameManager.Instance.zigzag.mapColor;
                pointBackground.GetComponent<Image>().color = GameManager.Instance.zigzag.mapColor;
                rainbowDiamondBackground.GetComponent<Image>().color = GameManager.Instance.zigzag.mapColor;
                shopBgColor.GetComponent<Image>().color = GameManager.Instance.zigzag.mapColor;
                charBgColor.GetComponent<Image>().color = GameManager.Instance.zigzag.mapColor;
                optionBgColor.GetComponent<Image>().color = GameManager.Instance.zigzag.mapColor;
            }
            else
            {
                upperStart.GetComponent<Image>().color = GameManager.Instance.fourColor.mapColor;
                upperPlay.GetComponent<Image>().color = GameManager.Instance.fourColor.mapColor;
                underPlay.GetComponent<Image>().color = GameManager.Instance.fourColor.mapColor;
                playingSliderBackgound.GetComponent<Image>().color = GameManager.Instance.fourColor.mapColor;
                mapButtonBackground.GetComponent<Image>().color = GameManager.Instance.fourColor.mapColor;
                startButtonBackground.GetComponent<Image>().color = GameManager.Instance.fourColor.mapColor;
                goldBackground.GetComponent<Image>().color = GameManager.Instance.fourColor.mapColor;
                pointBackground.GetComponent<Image>().color = GameManager.Instance.fourColor.mapColor;
                rainbowDiamondBackground.GetComponent<Image>().color = GameManager.Instance.fourColor.mapColor;
                shopBgColor.GetComponent<Image>().color = GameManager.Instance.fourColor.mapColor;
                charBgColor.GetComponent<Image>().color = GameManager.Instance.fourColor.mapColor;
                optionBgColor.GetComponent<Image>().color = GameManager.Instance.fourColor.mapColor;
            }
        }

        #endregion

        #region 메인화면 씬 구축
        /// <summary>
        /// Intro sequence: plays the opening title clip and waits its length in scaled time, then
        /// shows the start UI with the two- or four-button canvas chosen by GameManager. The touch
        /// cursor appears only once the player stands on the first plane, the same condition
        /// HandleGameStartButton and the changer buttons check.
        /// </summary>
        IEnumerator SceneStart()
        {
            startUI.SetActive(false);
            emblem.SetActive(true);
            emblemAnimator.Play(openingTitle.name);
            yield return new WaitForSeconds(openingTitle.length);

            // Changer counts are written directly from preferences here; later changes arrive
            // through the ItemManager events and their count-up tweens.
            uniqueChanger.text = PlayerPrefs.GetInt("UNIQUE CHANGER").ToString();
            normalChanger.text = PlayerPrefs.GetInt("NORMAL CHANGER").ToString();
            startUI.SetActive(true);
            playUI.SetActive(false);
            touchButtons.SetActive(false);

            if (GameManager.Instance.IsFourButton())
            {
                canvasFourButton.SetActive(true);
                canvasTwoButton.SetActive(false);
            }
            else
            {
                canvasTwoButton.SetActive(true);
                canvasFourButton.SetActive(false);
            }

            // Polled once per frame with no time limit.
            while (!playerController.onFirstPlane)
            {
                yield return null;
            }

            touchCursor.SetActive(true);
        }

        /// <summary>
        /// 네트워크 버튼 [인터넷 체크 & 네트워크 씬으로 넘어감]
        /// </summary>
        public void HandleMultiplayGame()
        {
            StartCoroutine(CRHandleMultiplayGame());
        }

        /// <summary>
        /// Starts an internet check and waits frame by frame until InternetManager reports a
        /// connection, then loads the "Multiplay" scene. If the flag never turns true the coroutine
        /// keeps waiting and no scene is loaded.
        /// </summary>
        IEnumerator CRHandleMultiplayGame()
        {
            InternetManager.Instance.InternetCheck();
            while (!InternetManager.Instance.onInternet)
            {
                yield return null;
            }

            if (InternetManager.Instance.onInternet)
            {
                SceneManager.LoadScene("Multiplay");
            }
        }
        #endregion

        #region Event 연결

        /// <summary>
        /// Score texts are refreshed by polling in Update, so this handler has no work of its own.
        /// </summary>
        void OnScoreUpdated(int newScore)
        {
        }

        /// <summary>
        /// Plays the press effect for a touched side. In four-colour mode each side has two
        /// animators and both play; otherwise reversalButton swaps which side's animator plays, the
        /// same swap the PointUp handlers apply when turning a screen button into a ButtonClick
        /// name. Names other than "LeftButton" and "RightButton" play nothing.
        /// </summary>
        void OnTouchEvent(string buttonName)
        {
            if (playerController.applyFourColor)
            {
                switch (buttonName)
                {
                    case "LeftButton":
                        fourButtonLeftButtonAnimator.Play("ButtonEffect");
                        leftSecondButtonAnimator.Play("ButtonEffect");
                        break;
                    case "RightButton":
                        fourButtonRightButtonAnimator.Play("ButtonEffect");
                        rightSecondButtonAnimator.Play("ButtonEffect");
                        break;
                }
            }
            else
            {
                switch (buttonName)
                {
                    case "LeftButton":
                        if (!playerController.reversalButton)
                        {
                            leftButtonAnimator.Play("ButtonEffect");
                        }
                        else
                        {
                            rightButtonAnimator.Play("ButtonEffect");
                        }
                        break;
                    case "RightButton":
                        if (!playerController.reversalButton)
                        {
                            rightButtonAnimator.Play("ButtonEffect");
                        }
                        else
                        {
                            leftButtonAnimator.Play("ButtonEffect");
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Plays the change effect on every button animator of the active layout: four animators in
        /// four-colour mode, two otherwise.
        /// </summary>
        void ButtonChangeEvent()
        {
            if (playerController.applyFourColor)
            {
                fourButtonLeftButtonAnimator.Play("ChangeEffect");
                leftSecondButtonAnimator.Play("ChangeEffect");
                fourButtonRightButtonAnimator.Play("ChangeEffect");
                rightSecondButtonAnimator.Play("ChangeEffect");
            }
            else
            {
                leftButtonAnimator.Play("ChangeEffect");
                rightButtonAnimator.Play("ChangeEffect");
            }
        }

        /// <summary>
        /// Only sets the text, for example 5 gives "5 COMBO"; whether the text is visible is
        /// decided in Update.
        /// </summary>
        void OnComboUpdated(int comboCount)
        {
            combo.text = comboCount.ToString() + " COMBO";
        }

        // 버튼 터치
        public void HandleLeftButtonPointUp()
        {
            // The held flag is cleared before the special-move check, so releasing always ends the
            // hold even when the click itself is ignored. With reversalButton set, the left screen
            // button sends "RightButton" to the player.
            playerController.ingLeftButtonHitted = false;
            if (playerController.ingSpecial)
            {
                return;
            }

            if (!playerController.reversalButton)
            {
                playerController.ButtonClick("LeftButton");
            }
            else
            {
                playerController.ButtonClick("RightButton");
            }
        }

        public void HandleLeftButtonPointDown()
        {
            // Marks the left button as held until its PointUp handler clears it.
            playerController.ingLeftButtonHitted = true;
        }

        public void HandleRightButtonPointUp()
        {
            // Same rule as the left button: clear the hold, ignore the click during a special
            // move, and send "LeftButton" instead when reversed.
            playerController.ingRightButtonHitted = false;
            if (playerController.ingSpecial)
            {
                return;
            }

            if (!playerController.reversalButton)
            {
                playerController.ButtonClick("RightButton");
            }
            else
            {
                playerController.ButtonClick("LeftButton");
            }
        }

        public void HandleRightButtonPointDown()
        {
            playerController.ingRightButtonHitted = true;
        }

        #endregion

        #region 버튼

        /// <summary>
        /// 옵션 버튼
        /// </summary>
        public void HandlePauseButton()
        {
            // Toggles the options panel, but is ignored while the quit dialog is open. Opening
            // hides the play HUD and touch buttons; closing only flips the flag and plays the
            // ClosingOption clip, and this method does not re-show what opening hid.
            if (enablePowerOff)
            {
                return;
            }

            if (!activeOptionPanel)
            {
                SoundManager.Instance.PlaySound(SoundManager.Instance.button, true);
                optionButtonPanel.SetActive(true);
                pausedPanel.SetActive(true);
                playing.SetActive(false);
                touchButtons.SetActive(false);
                activeOptionPanel = true;
                optionButtonAnimator.Play("OpeningOption");
            }
            else
            {
                SoundManager.Instance.PlaySound(SoundManager.Instance.button, true);
                activeOptionPanel = false;
                optionButtonAnimator.Play("ClosingOption");
            }
        }

        /// <summary>
        /// 소리 끄기
        /// </summary>
        public void HandleSoundButton()
        {
            // The click is played only while sound is muted, that is just before turning sound
            // back on; muting plays no click.
            if (SoundManager.Instance.IsMuted())
            {
                SoundManager.Instance.PlaySound(SoundManager.Instance.button, true);
            }
            SoundManager.Instance.ToggleMute();
        }

        void UpdateMuteButtons(bool isMute)
        {
            // Called with the new mute state; the start-screen and the options sound buttons
            // always get the same sprite.
            if (isMute)
            {
                soundBtn.GetComponent<Image>().sprite = muteBtn;
                optionSoundBtn.GetComponent<Image>().sprite = muteBtn;
            }
            else
            {
                soundBtn.GetComponent<Image>().sprite = unMuteBtn;
                optionSoundBtn.GetComponent<Image>().sprite = unMuteBtn;
            }
        }

        /// <summary>
        /// 배경음악 끄기
        /// </summary>
        public void HandleMusicButton()
        {
            // The click plays before the music toggle in both directions, unlike
            // HandleSoundButton.
            SoundManager.Instance.PlaySound(SoundManager.Instance.button, true);
            SoundManager.Instance.ToggleMusicMute();
        }

        void UpdateMusicMuteButtons(bool isMute)
        {
            if (isMute)
            {
                musicBtn.GetComponent<Image>().sprite = muteMusicBtn;
                optionMusicBtn.GetComponent<Image>().sprite = muteMusicBtn;
            }
            else
            {
                musicBtn.GetComponent<Image>().sprite = unMuteMusicBtn;
                optionMusicBtn.GetComponent<Image>().sprite = unMuteMusicBtn;
            }
        }

        /// <summary>
        /// 게임 시작 버튼
        /// </summary>
        public void HandleGameStartButton()
        {
            // A press before the player has landed on the first plane is dropped, not queued.
            if (!playerController.onFirstPlane)
            {
                return;
            }
            playerController.checkToStartGame = true;
            playerController.isGameStart = true;
        }

        /// <summary>
        /// 게임 종료 버튼
        /// </summary>
        public void HandlePowerButton()
        {
            // Opens the quit confirmation once; repeated presses while it is open are ignored.
            if (enablePowerOff)
            {
                return;
            }

            SoundManager.Instance.PlaySound(SoundManager.Instance.button, true);
            enablePowerOff = true;
            powerButtonPanel.SetActive(true);
            powerOffAnimator.Play("OpeningCheckPowerOff");
        }

        public void HandlePowerCancelButton()
        {
            // Cancel and confirm act only while the dialog is open, so a stray press after
            // cancelling cannot quit.
            if (!enablePowerOff)
            {
                return;
            }

            SoundManager.Instance.PlaySound(SoundManager.Instance.button, true);
            enablePowerOff = false;
            powerOffAnimator.Play("ClosingCheckPowerOff");
        }

        public void HandlePowerCompleteButton()
        {
            if (!enablePowerOff)
            {
                return;
            }

            SoundManager.Instance.PlaySound(SoundManager.Instance.button, true);
            // Application.Quit ends the player on device builds and has no effect in the editor.
            Application.Quit();
        }

        /// <summary>
        /// 게임 시작 및 사망
        /// </summary>
        public void NewGameEvent(GameEvent newEvent)
        {
            switch (newEvent)
            {
                // On Start the title closes, the play HUD and touch buttons replace the start UI,
                // and any open character information panel is closed so charController regains
                // control.
                case GameEvent.Start:
                    emblemAnimator.Play("ClosingTitle");
                    startUI.SetActive(false);
                    playUI.SetActive(true);
                    touchButtons.SetActive(true);
                    touchCursor.SetActive(false);
                    btnGroup.SetActive(true);
                    HandleExitCharacterInfomation();
                    break;
                case GameEvent.GameOver:
                    // FreeCoins is read before SaveCoinsInFree is called, so the count-up below
                    // shows the amount as it stood before saving.
                    int resultCoin = CoinManager.Instance.FreeCoins;
                    CoinManager.Instance.SaveCoinsInFree();
                    // The play coins too, before the ad-pass branch banks them.
                    int adResultCoin = CoinManager.Instance.ResultCoins;
                    // With no play coins the result coin panel is hidden. With the ads pass the
                    // play coins are banked at once and the completed panel is shown instead of
                    // the offer.
                    if (CoinManager.Instance.ResultCoins <= 0)
                    {
                        resultCoinPanel.SetActive(false);
                    }

                    if (AdsPassManager.Instance.AdsPass())
                    {
                        resultCoinPanel.SetActive(false);
                        CoinManager.Instance.SaveCoinsInPlay();
                        completeResultCoinPanel.SetActive(true);
                    }
                    else
                    {
                        completeResultCoinPanel.SetActive(false);
                    }

                    // Game-over reward buttons stay only when earned: the chest needs a ticket
                    // level other than 0 and the present needs the free-chest flag.
                    if (playerController.getChestTicket == 0)
                    {
                        gameoverChest.SetActive(false);
                    }

                    if (!playerController.getFreeChest)
                    {
                        gameoverPresentChest.SetActive(false);
                    }

                    // Looked up by name twice; once hidden here it can no longer be found by
                    // GameObject.Find.
                    if (GameObject.Find("SparklingStars") != null)
                    {
                        GameObject.Find("SparklingStars").SetActive(false);
                    }

                    gameOverUI.SetActive(true);
                    gameOverPanelAnimator.Play("OpeningGameOver");

                    // Five count-up tweens run side by side, each from 0 to its target over 0.5 s
                    // of real time, so they still run with the game paused; iTween calls the named
                    // handler with each step. Example: a high score of 1200 makes HandleHighScore
                    // write rising values into the top-score text until it reads 1200.
                    Hashtable highScorePanel = new Hashtable();
                    highScorePanel.Add("ignoretimescale", true);
                    highScorePanel.Add("from", 0);
                    highScorePanel.Add("to", ScoreManager.Instance.HighScore());
                    highScorePanel.Add("time", 0.5f);
                    highScorePanel.Add("onupdate", "HandleHighScore");
                    iTween.ValueTo(this.gameObject, highScorePanel);

                    Hashtable totalCoinPanel = new Hashtable();
                    totalCoinPanel.Add("ignoretimescale", true);
                    totalCoinPanel.Add("from", 0);
                    totalCoinPanel.Add("to", CoinManager.Instance.Coins);
                    totalCoinPanel.Add("time", 0.5f);
                    totalCoinPanel.Add("onupdate", "HandleTotalCoin");
                    iTween.ValueTo(this.gameObject, totalCoinPanel);

                    Hashtable scoreResultPanel = new Hashtable();
                    scoreResultPanel.Add("ignoretimescale", true);
                    scoreResultPanel.Add("from", 0);
                    scoreResultPanel.Add("to", ScoreManager.Instance.Score);
                    scoreResultPanel.Add("time", 0.5f);
                    scoreResultPanel.Add("onupdate", "HandleResultScore");
                    iTween.ValueTo(this.gameObject, scoreResultPanel);

                    Hashtable coinResultPanel = new Hashtable();
                    coinResultPanel.Add("ignoretimescale", true);
                    coinResultPanel.Add("from", 0);
                    coinResultPanel.Add("to", resultCoin);
                    coinResultPanel.Add("time", 0.5f);
                    coinResultPanel.Add("onupdate", "HandleResultCoin");
                    iTween.ValueTo(this.gameObject, coinResultPanel);

                    Hashtable adResultPanel = new Hashtable();
                    adResultPanel.Add("ignoretimescale", true);
                    adResultPanel.Add("from", 0);
                    adResultPanel.Add("to", adResultCoin);
                    adResultPanel.Add("time", 0.5f);
                    adResultPanel.Add("onupdate", "HandleAdResultCoin");
                    iTween.ValueTo(this.gameObject, adResultPanel);

                    playUI.SetActive(false);
                    touchButtons.SetActive(false);
                    btnGroup.SetActive(false);
                    canvasTwoButton.SetActive(false);
                    canvasFourButton.SetActive(false);
                    // Score and daily data are recorded once per game over, after the result
                    // panels are set up.
                    FirebaseManager.Instance.RecordingScoreData();
                    FirebaseManager.Instance.RecordingDailyData();
                    break;
            }
        }

        /// <summary>
        /// Writes the same count into the normal and the ads-pass result panels so whichever one is
        /// visible shows it.
        /// </summary>
        private void HandleResultCoin(int amount)
        {
            resultCoin.text = amount.ToString();
            completeResultCoin.text = amount.ToString();
        }

        /// <summary>
        /// Same pairing for the play coins counted up from adResultCoin.
        /// </summary>
        private void HandleAdResultCoin(int amount)
        {
            plusResultCoin.text = amount.ToString();
            plusCompleteResultCoin.text = amount.ToString();
        }

        private void HandleResultScore(int amount)
        {
            resultScore.text = amount.ToString();
        }

        private void HandleTotalCoin(int amount)
        {
            totalCoin.text = amount.ToString();
        }

        private void HandleHighScore(int amount)
        {
            resultTopScore.text = amount.ToString();
        }

        /// <summary>
        /// 게임 재시작
        /// </summary>
        public void HandleGameRestartButton()
        {
            // Restart reloads the Main scene, so every flag of this controller starts again from
            // its initial value.
            SoundManager.Instance.PlaySound(SoundManager.Instance.button, true);
            SceneManager.LoadScene("Main");
        }

        /// <summary>
        /// 상자활성화
        /// </summary>
        public void HandleTreasureButton()
        {
            // Entry for the game-over chest button; the isClick guard stops a second tap while a
            // chest or present is opening.
            if (isClick)
            {
                return;
            }

            HandleChestButton();
        }

        /// <summary>
        /// 광고보기를 통해 코인 받기
        /// </summary>
        public void HandleCoinAdsButton()
        {
            // Waits for internet, then banks the play coins directly for ads-pass owners or asks
            // AdMobManager for a rewarded ad; AdsResultCallback hides the offer once the ad is
            // displayed or a reward is due.
            StartCoroutine(CRHandleCoinAdsButton());
        }

        IEnumerator CRHandleCoinAdsButton()
        {
            InternetManager.Instance.InternetCheck();
            while (!InternetManager.Instance.onInternet)
            {
                yield return null;
            }

            if (AdsPassManager.Instance.AdsPass())
            {
                CoinManager.Instance.SaveCoinsInPlay();
                completeResultCoinPanel.SetActive(true);
                resultCoinPanel.SetActive(false);
            }
            else
            {
                AdMobManager.Instance.ShowRewardAd(true);
            }
        }

        public void HandleChestButton()
        {
            // isClick is set before the openedChest test and is cleared only by HandleExitChest.
            // The panels are hidden and openedChest set at once, while the chest itself appears
            // after the half-second delay in CRHandleChestButton.
            if (isClick)
            {
                return;
            }
            isClick = true;

            if (openedChest)
            {
                return;
            }

            chestStyle = ChestStyle.Chest;
            levelingCharInfoBefore.SetActive(false);
            levelingCharInfoAfter.SetActive(false);
            canvasCharacterInfomaiton.SetActive(false);
            gameoverChest.SetActive(false);
            chestType = "Chest";
            openedChest = true;
            StartCoroutine(CRHandleChestButton());
        }

        /// <summary>
        /// After 0.5 s the game-over panel is replaced by the chest view, which is reset, opened
        /// and built for the ticket level before the reward draw starts.
        /// </summary>
        IEnumerator CRHandleChestButton()
        {
            yield return new WaitForSeconds(0.5f);
            chestUI.SetActive(true);
            chest.SetActive(true);
            gameOverUI.SetActive(false);
            chestTouch.SetActive(true);
            levelingCharacterLevel.SetActive(false);

            Chest chestScript = chest.GetComponent<Chest>();
            chestScript.exit.SetActive(false);
            chestScript.openedChest = false;
            // The chest's exit button and opened state are reset before OpenTheChest runs;
            // ChestPrefabSetting gets onlyChar false because game-over chests never restrict the
            // draw to characters, and the draw is started with inShop false so coins are possible.
            chestScript.OpenTheChest();
            chestScript.ChestPrefabSetting(playerController.getChestTicket, false);

            StartCoroutine(CRTreasureFrequency(playerController.getChestTicket, false, false));
        }

        /// <summary>
        /// Picks exactly one reward by a cascade: coin, normal card, gold card, point, character,
        /// then rainbow diamond as the fallback. Each category rolls 0 to 100 against its
        /// frequency, and a miss marks it rejected so the next block runs in the same pass. Every
        /// branch either grants or marks, so the first pass always ends with treasureComplete set.
        /// Odds multiply: with a coin frequency of 20 and a normal card frequency of 30, a card
        /// needs a coin miss (0.8) times a card hit (0.3) before its level roll.
        /// </summary>
        IEnumerator CRTreasureFrequency(int lv, bool inShop, bool onlyChar)
        {
            // All flags reset first so a draw never inherits the previous chest's rejections.
            treasureCoin = false;
            treasureNormalLevelUpCard = false;
            treasureGoldLevelUpCard = false;
            treasurePoint = false;
            treasureCharacter = false;
            treasureComplete = false;

            while (!treasureComplete)
            {
                Chest chestScript = chest.GetComponent<Chest>();

                float randomFrequency = 0f;

                // 코인
                if (!treasureCoin)
                {
                    if (!onlyChar)
                    {
                        // Outside the shop the coin is rolled normally; in the shop only a rainbow
                        // box rolls for coins, and isRainbowBox is cleared as soon as it is read,
                        // so it covers one draw.
                        if (!inShop)
                        {
                            randomFrequency = Random.Range(0f, 100f);
                            if (randomFrequency < GameManager.Instance.treasureFrequency.treasureCoinFrequency)
                            {
                                treasureComplete = true;
                                Debug.Log("코인이 지급되었습니다");
                                chestScript.CreateCoin(lv, false);
                            }
                            else
                            {
                                treasureCoin = true;
                            }
                        }
                        else
                        {
                            if (isRainbowBox)
                            {
                                isRainbowBox = false;
                                randomFrequency = Random.Range(0f, 100f);
                                if (randomFrequency < GameManager.Instance.treasureFrequency.treasureCoinFrequency)
                                {
                                    treasureComplete = true;
                                    Debug.Log("코인이 지급되었습니다");
                                    chestScript.CreateCoin(lv, true);
                                }
                                else
                                {
                                    treasureCoin = true;
                                }
                            }
                            else
                            {
                                treasureCoin = true;
                            }
                        }
                    }
                    else
                    {
                        // A character-only box skips straight past the coin category.
                        treasureCoin = true;
                    }
                }

                // 일반 카드
                if (treasureCoin && !treasureNormalLevelUpCard)
                {
                    randomFrequency = Random.Range(0f, 100f);
                    if (!onlyChar)
                    {
                        if (randomFrequency < GameManager.Instance.treasureFrequency.treasureNormalLevelUpCardFrequency)
                        {
                            // A card hit must also pass a level roll below 100 - lv × 10: level 1
                            // passes 90 % of the time, level 3 passes 70 %, level 6 passes 40 %
                            // and level 10 never passes. A failed level roll counts as rejecting
                            // the normal card, so the gold card is tried next.
                            float probability = Random.Range(0f, 100f);
                            if (probability < 100f - lv * 10f)
                            {
                                treasureComplete = true;
                                Debug.Log("일반 레벨업 카드가 지급되었습니다");
                                // Level 6, which the rainbow boxes pass from HandleShopBuyButton,
                                // and anything above it gives true as the last argument of
                                // CreateLevelUpCard; lower levels give false.
                                if (lv < 6)
                                {
                                    chestScript.CreateLevelUpCard(false, lv, false);
                                }
                                else
                                {
                                    chestScript.CreateLevelUpCard(false, lv, true);
                                }
                            }
                            else
                            {
                                treasureNormalLevelUpCard = true;
                            }
                        }
                        else
                        {
                            treasureNormalLevelUpCard = true;
                        }
                    }
                    else
                    {
                        treasureNormalLevelUpCard = true;
                    }
                }

                // 골드 카드
                if (treasureCoin && treasureNormalLevelUpCard && !treasureGoldLevelUpCard)
                {
                    randomFrequency = Random.Range(0f, 100f);
                    if (!onlyChar)
                    {
                        // The gold card has no level roll, only its frequency, with the same
                        // level-6 split for its last argument.
                        if (randomFrequency < GameManager.Instance.treasureFrequency.treasureGoldLevelUpCardFrequency)
                        {
                            treasureComplete = true;
                            Debug.Log("골드 레벨업 카드가 지급되었습니다");
                            if (lv < 6)
                            {
                                chestScript.CreateLevelUpCard(true, lv, false);
                            }
                            else
                            {
                                chestScript.CreateLevelUpCard(true, lv, true);
                            }
                        }
                        else
                        {
                            treasureGoldLevelUpCard = true;
                        }
                    }
                    else
                    {
                        treasureGoldLevelUpCard = true;
                    }
                }

                // 포인트
                if (treasureCoin && treasureNormalLevelUpCard && treasureGoldLevelUpCard && !treasurePoint)
                {
                    randomFrequency = Random.Range(0f, 100f);
                    if (!onlyChar)
                    {
                        if (randomFrequency < GameManager.Instance.treasureFrequency.treasurePointFrequency)
                        {
                            treasureComplete = true;
                            Debug.Log("포인트가 지급되었습니다");
                            // Points follow the same level-6 split as the cards.
                            if (lv < 6)
                            {
                                chestScript.CreatePoint(lv, false);
                            }
                            else
                            {
                                chestScript.CreatePoint(lv, true);
                            }
                        }
                        else
                        {
                            treasurePoint = true;
                        }
                    }
                    else
                    {
                        treasurePoint = true;
                    }
                }

                // 캐릭터
                if (treasureCoin && treasureNormalLevelUpCard && treasureGoldLevelUpCard && treasurePoint && !treasureCharacter)
                {
                    randomFrequency = Random.Range(0f, 100f);
                    if (!onlyChar)
                    {
                        // Below level 6 a character is rolled; from level 6 up a character is
                        // granted without a roll once the earlier categories missed, so such boxes
                        // never reach the rainbow diamond. The first argument is true for a
                        // game-over chest and false in the shop.
                        if (lv < 6)
                        {
                            if (randomFrequency < GameManager.Instance.treasureFrequency.treasureCharacterFrequency)
                            {
                                treasureComplete = true;
                                Debug.Log("캐릭터가 지급되었습니다");
                                if (!inShop)
                                {
                                    chestScript.CreateCharacter(true, lv);
                                }
                                else
                                {
                                    chestScript.CreateCharacter(false, lv);
                                }
                            }
                            else
                            {
                                treasureCharacter = true;
                            }
                        }
                        else
                        {
                            treasureComplete = true;
                            Debug.Log("캐릭터가 지급되었습니다");
                            chestScript.CreateCharacter(false, lv);
                        }
                    }
                    else
                    {
                        // Character-only boxes always end here, so their whole draw is a
                        // guaranteed character.
                        treasureComplete = true;
                        Debug.Log("캐릭터가 지급되었습니다");
                        if (!inShop)
                        {
                            chestScript.CreateCharacter(true, lv);
                        }
                        else
                        {
                            chestScript.CreateCharacter(false, lv);
                        }
                    }
                }

                // 무지개 보석
                if (treasureCoin && treasureNormalLevelUpCard && treasureGoldLevelUpCard && treasurePoint && treasureCharacter)
                {
                    // Reached only when every category above was rejected, which needs lv below 6
                    // and onlyChar false.
                    treasureComplete = true;
                    Debug.Log("무지개 보석이 지급되었습니다");
                    chestScript.CreateRainbowDiamond(lv);
                }

                // One yield per pass; since the first pass always completes the draw, the
                // coroutine ends on the next frame.
                yield return null;
            }
        }

        /// <summary>
        /// 선물 활성화
        /// </summary>
        public void HandlePresentChestButton()
        {
            // Same guard pattern as HandleChestButton, using openedPresentChest. chestType
            // "Present" later steers CharacterLevelParticle to the present chest's character view.
            if (isClick)
            {
                return;
            }
            isClick = true;

            if (openedPresentChest)
            {
                return;
            }

            chestStyle = ChestStyle.PresentBox;
            levelingCharInfoBefore.SetActive(false);
            levelingCharInfoAfter.SetActive(false);
            canvasCharacterInfomaiton.SetActive(false);
            gameoverPresentChest.SetActive(false);
            chestType = "Present";
            openedPresentChest = true;
            StartCoroutine(CRHandlePresentChestButton());
        }

        /// <summary>
        /// The present chest has no draw: after the half-second delay it is reset, opened and
        /// always creates a character.
        /// </summary>
        IEnumerator CRHandlePresentChestButton()
        {
            yield return new WaitForSeconds(0.5f);
            chestUI.SetActive(true);
            presentChest.SetActive(true);
            gameOverUI.SetActive(false);
            chestTouch.SetActive(true);
            levelingCharacterLevel.SetActive(false);

            PresentChest chestScript = presentChest.GetComponent<PresentChest>();
            chestScript.exit.SetActive(false);
            chestScript.openedChest = false;
            chestScript.OpenTheChest();
            chestScript.CreateCharacter();
        }

        /// <summary>
        /// Shop purchase path. It checks only openedChest, not isClick, and sets openedShopChest so
        /// HandleExitChest returns to the shop; openedChest itself is not set here.
        /// </summary>
        public void HandleShopChestButton(int lv, bool onlyChar)
        {
            if (openedChest)
            {
                return;
            }

            chestType = "Chest";
            chestStyle = ChestStyle.Chest;
            openedShopChest = true;
            levelingCharInfoBefore.SetActive(false);
            levelingCharInfoAfter.SetActive(false);
            canvasCharacterInfomaiton.SetActive(false);
            StartCoroutine(CRHandleShopChestButton(lv, onlyChar));
        }

        /// <summary>
        /// Hides the shop and its camera, builds the chest for the bought level, then draws with
        /// inShop true, which limits coins to rainbow boxes.
        /// </summary>
        IEnumerator CRHandleShopChestButton(int lv, bool onlyChar)
        {
            yield return new WaitForSeconds(0.5f);
            chestUI.SetActive(true);
            chest.SetActive(true);
            shopPanel.SetActive(false);
            shopCamera.SetActive(false);
            shop.SetActive(false);
            chestTouch.SetActive(true);
            levelingCharacterLevel.SetActive(false);

            Chest chestScript = chest.GetComponent<Chest>();
            chestScript.exit.SetActive(false);
            chestScript.openedChest = false;
            chestScript.OpenTheChest();
            chestScript.ChestPrefabSetting(lv, onlyChar);
            StartCoroutine(CRTreasureFrequency(lv, true, onlyChar));
        }

        /// <summary>
        /// 옵션창 게임종료 버튼에서 옵션 창으로
        /// </summary>
        public void HandleGameoverToOptionButton()
        {
            // Records where options were opened from so HandleExitOption can restore that screen.
            SoundManager.Instance.PlaySound(SoundManager.Instance.button, true);
            openOptionPos = "Game Over";
            gameOverUI.SetActive(false);
            optionUI.SetActive(true);
        }

        /// <summary>
        /// 옵션창 시작 버튼에서 옵셥 창으로
        /// </summary>
        public void HandleStartToOptionButton()
        {
            SoundManager.Instance.PlaySound(SoundManager.Instance.button, true);
            openOptionPos = "Start";
            startUI.SetActive(false);
            optionUI.SetActive(true);
        }

        /// <summary>
        /// 옵션창 X 버튼
        /// </summary>
        public void HandleExitOption()
        {
            SoundManager.Instance.PlaySound(SoundManager.Instance.button, true);
            // In Normal mode the screen that opened options is re-shown; an openOptionPos matching
            // neither case leaves both hidden. In any other mode closing options loads the
            // "Multiplay" scene.
            if (PlayerPrefs.GetString(START_MODE) == "Normal")
            {
                optionUI.SetActive(false);
                switch (openOptionPos)
                {
                    case "Game Over":
                        gameOverUI.SetActive(true);
                        break;
                    case "Start":
                        startUI.SetActive(true);
                        break;
                }
            }
            else
            {
                SceneManager.LoadScene("Multiplay");
            }
        }

        /// <summary>
        /// 레벨업,포인트의 상자 버튼
        /// </summary>
        public void HandleLevelUpOrPoint()
        {
            SoundManager.Instance.PlaySound(SoundManager.Instance.button, true);
            // Button under a revealed reward. A chest that gave anything but a character just
            // closes; a character opens the level-up offer only when CharacterManager's unlock
            // flag is set and the stored level is below 10, otherwise the reward view closes.
            if (chestStyle == ChestStyle.Chest)
            {
                Chest chestScript = chest.GetComponent<Chest>();
                if (chestScript.treasureContents == "Character")
                {
                    // The level is read from the preference keyed by the character's englishName
                    // and must be 1 to 9 for the offer, since it indexes frequency[openLevel - 1].
                    // Example: level 3 shows frequency[2] followed by "% + 10%" and "Level 4 Up";
                    // the bonus is shown as text, not added.
                    int openLevel = PlayerPrefs.GetInt(CharacterManager.Instance.newCharacter.GetComponent<Character>().englishName);

                    if (!(CharacterManager.Instance.unlock && openLevel < 10))
                    {
                        HandleExitChest(false);
                    }
                    else
                    {
                        levelingCharacterLevel.gameObject.SetActive(true);
                        levelingCharacterLevelText.text = "Level " + PlayerPrefs.GetInt(CharacterManager.Instance.newCharacter.GetComponent<Character>().englishName).ToString();
                        MessageManager.Instance.EnterLevelUpWindow();
                        levelingCharInfoBefore.SetActive(false);
                        levelingCharInfoAfter.SetActive(false);
                        levelUpWindowPercent.text = GameManager.Instance.characterLevelUp.frequency[openLevel - 1].ToString() + "% + 10%";
                        levelUpWindowLevelUp.text = "Level " + (openLevel + 1) + " Up";
                        if (CharacterManager.Instance.uniqueCharacter)
                        {
                            // The point reward shown depends on whether CharacterManager marks the
                            // new character as unique.
                            levelUpPointText.text = "+ " + PointManager.Instance.UNIQUE_POINT.ToString();
                        }
                        else
                        {
                            levelUpPointText.text = "+ " + PointManager.Instance.NORMAL_POINT.ToString();
                        }
                        // The exit button is hidden so the offer must be answered through the
                        // level-up window.
                        chestExitButton.SetActive(false);
                    }
                }
                else
                {
                    HandleExitChest(false);
                }
            }
            else
            {
                // Present boxes always hold a character, so no content check is made; chestStyle
                // is set back to Chest so the next call takes the chest branch unless a present
                // sets it again.
                chestStyle = ChestStyle.Chest;
                PresentChest chestScript = presentChest.GetComponent<PresentChest>();
                int openLevel = PlayerPrefs.GetInt(CharacterManager.Instance.newCharacter.GetComponent<Character>().englishName);

                if (!(CharacterManager.Instance.unlock && openLevel < 10))
                {
                    HandleExitChest(false);
                }
                else
                {
                    levelingCharacterLevel.gameObject.SetActive(true);
                    levelingCharacterLevelText.text = "Level " + PlayerPrefs.GetInt(CharacterManager.Instance.newCharacter.GetComponent<Character>().englishName).ToString();
                    MessageManager.Instance.EnterLevelUpWindow();
                    levelingCharInfoBefore.SetActive(false);
                    levelingCharInfoAfter.SetActive(false);
                    levelUpWindowPercent.text = GameManager.Instance.characterLevelUp.frequency[openLevel - 1].ToString() + "% + 10%";
                    levelUpWindowLevelUp.text = "Level " + (openLevel + 1) + " Up";
                    if (CharacterManager.Instance.uniqueCharacter)
                    {
                        levelUpPointText.text = "+ " + PointManager.Instance.UNIQUE_POINT.ToString();
                    }
                    else
                    {
                        levelUpPointText.text = "+ " + PointManager.Instance.NORMAL_POINT.ToString();
                    }
                    chestExitButton.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 레벨업 창 확인 버튼
        /// </summary>
        public void HandleCharacterLevelUp()
        {
            // Level-up accepted from a chest reward. The current level and its particle are shown
            // first, then LevelUpCharacter runs, and an 8-second slider tween ends in
            // HandleLevelingComplete, which reads charLevelupSuccess to show the outcome. The
            // level text therefore shows the old level for the whole animation.
            MessageManager.Instance.ExitLevelUpWindowForLeveling();
            Character chestContents = CharacterManager.Instance.newCharacter.GetComponent<Character>();
            int charLevel = PlayerPrefs.GetInt(chestContents.englishName);
            levelingCharacterLevel.gameObject.SetActive(true);
            levelingCharacterLevelText.text = "Level " + charLevel.ToString();
            CharacterLevelParticle(charLevel);

            levelingSlider.gameObject.SetActive(true);
            // LevelUpCharacter runs before the slider starts; HandleLevelingComplete only reads
            // charLevelupSuccess afterwards.
            CharacterManager.Instance.LevelUpCharacter();
            levelingSlider.minValue = 0f;
            levelingSlider.maxValue = 1f;

            // The tween runs 8 s regardless of time scale, calls HandleLevelingSlider with each
            // step and HandleLevelingComplete once at the end.
            Hashtable hashTable = new Hashtable();
            hashTable.Add("ignoretimescale", true);
            hashTable.Add("from", 0f);
            hashTable.Add("to", 1f);
            hashTable.Add("time", 8f);
            hashTable.Add("onupdate", "HandleLevelingSlider");
            hashTable.Add("oncomplete", "HandleLevelingComplete");
            iTween.ValueTo(this.gameObject, hashTable);
            StartCharacterLeveling();
        }

        public void HandleCharacterLevelUpAtList()
        {
            // Opens the level-up screen from the character list: hides the list and its camera,
            // raises LevelUp and fills both card counts from ItemManager.
            characterList.SetActive(false);
            characterListPanel.SetActive(false);
            characterListCamera.SetActive(false);

            LevelUp();

            levelupUnderCamera.SetActive(true);
            canvasLevelUp.SetActive(true);

            levelUpNormalCardAmount.text = ItemManager.Instance.NormalCard.ToString();
            levelUpGoldCardAmount.text = ItemManager.Instance.GoldCard.ToString();
            levelUpNormalCardAmountListMain.text = ItemManager.Instance.NormalCard.ToString();
            levelUpGoldCardAmountListMain.text = ItemManager.Instance.GoldCard.ToString();

            float normalCardFrequency = 0f;
            float goldCardFrequency = 0f;

            Character chooseCharacter = CharacterManager.Instance.chooseCharacter.GetComponent<Character>();

            // Chances shown below level 10: the normal card uses frequency[level - 1] and the gold
            // card adds 10 points. Example: level 4 with frequency[3] = 35 shows "35%" and "45%";
            // "N0" rounds to whole numbers. From level 10 both show "Max".
            if (chooseCharacter.CharacterLevel() < 10)
            {
                normalCardFrequency = GameManager.Instance.characterLevelUp.frequency[chooseCharacter.CharacterLevel() - 1];
                goldCardFrequency = GameManager.Instance.characterLevelUp.frequency[chooseCharacter.CharacterLevel() - 1] + 10f;
                levelUpFrequencyNormalCard.text = normalCardFrequency.ToString("N0") + "%";
                levelUpFrequencyGoldCard.text = goldCardFrequency.ToString("N0") + "%";
            }
            else
            {
                levelUpFrequencyNormalCard.text = "Max";
                levelUpFrequencyGoldCard.text = "Max";
            }

            GameObject prefabParticle;
            int openLevel = chooseCharacter.CharacterLevel();

            // Particle tier by level: 10 and up, 8 to 9, 5 to 7, 2 to 4, and none at level 1, the
            // same tiers as CharacterLevelParticle.
            if (openLevel >= 10)
            {
                prefabParticle = Instantiate(GameManager.Instance.levelParticle.level10, Vector3.zero, Quaternion.identity);
            }
            else if (openLevel >= 8)
            {
                prefabParticle = Instantiate(GameManager.Instance.levelParticle.level8, Vector3.zero, Quaternion.identity);
            }
            else if (openLevel >= 5)
            {
                prefabParticle = Instantiate(GameManager.Instance.levelParticle.level5, Vector3.zero, Quaternion.identity);
            }
            else if (openLevel >= 2)
            {
                prefabParticle = Instantiate(GameManager.Instance.levelParticle.level2, Vector3.zero, Quaternion.identity);
            }
            else
            {
                prefabParticle = null;
            }

            Transform parent = charController.character.transform;

            // Every grandchild under the list's character is destroyed, then the single particle
            // instance is re-parented to each child in turn, so it ends under the last child. With
            // no particle the old effects are still removed.
            foreach (Transform child in parent)
            {
                foreach (Transform grandChild in child)
                {
                    Destroy(grandChild.gameObject);
                }
                if (prefabParticle != null)
                {
                    prefabParticle.transform.SetParent(child.transform);
                }
            }

            if (prefabParticle != null)
            {
                prefabParticle.transform.localScale = Vector3.one;
                prefabParticle.transform.localPosition = Vector3.zero;
            }
        }

        public void HandleCharacterLevelUpButtonAtList()
        {
            // Covers a card choice with its blind when the stored count is 0 or less; the counts
            // are read straight from the NORMAL CARD and GOLD CARD preferences.
            if (PlayerPrefs.GetInt("NORMAL CARD") > 0)
            {
                askLevelUpNormalBlind.SetActive(false);
            }
            else
            {
                askLevelUpNormalBlind.SetActive(true);
            }

            if (PlayerPrefs.GetInt("GOLD CARD") > 0)
            {
                askLevelUpGoldBlind.SetActive(false);
            }
            else
            {
                askLevelUpGoldBlind.SetActive(true);
            }

            askLevelUpItem.SetActive(true);
            askLevelUpNormalPanel.SetActive(true);
            askLevelUpGoldPanel.SetActive(true);
            askLevelUpItemExitBtn.SetActive(true);
        }

        public void HandleChooseLevelUpItem(bool gold)
        {
            // Keeps only the chosen card's panel, hides its blind and stores the choice in
            // isGoldCard before the confirmation panel asks again.
            reAskLevelUp.SetActive(true);
            askLevelUpItemExitBtn.SetActive(false);
            if (!gold)
            {
                askLevelUpGoldPanel.SetActive(false);
                askLevelUpGoldBlind.SetActive(false);
                isGoldCard = false;
            }
            else
            {
                askLevelUpNormalPanel.SetActive(false);
                askLevelUpNormalBlind.SetActive(false);
                isGoldCard = true;
            }
        }

        public void HandleLevelUpContinue()
        {
            // Spends the chosen card and starts the level-up before the dialogs close. ingLevelUp
            // is then set and the level-up and exit buttons hidden, so the screen cannot be left
            // during the animation.
            if (!isGoldCard)
            {
                HandleNormalCardLevelUpAtList();
            }
            else
            {
                HandleGoldCardLevelUpAtList();
            }

            askLevelUpItem.SetActive(false);
            reAskLevelUp.SetActive(false);

            ingLevelUp = true;
            levelUpButtonAtList.SetActive(false);
            levelUpExitBtnAtList.SetActive(false);
        }

        public void HandleLevelUpAskExit()
        {
            askLevelUpItem.SetActive(false);
        }

        public void HandleLevelUpCancel()
        {
            // Back from the confirmation to the choice, with both card panels and the exit button
            // shown again.
            reAskLevelUp.SetActive(false);
            askLevelUpItemExitBtn.SetActive(true);
            askLevelUpNormalPanel.SetActive(true);
            askLevelUpGoldPanel.SetActive(true);
        }

        public void HandleExitCharacterLevelUpAtList()
        {
            // Returns from the level-up screen to the character list and its camera.
            characterList.SetActive(true);
            characterListPanel.SetActive(true);
            characterListCamera.SetActive(true);
            levelupUnderCamera.SetActive(false);
            canvasLevelUp.SetActive(false);
        }

        public void HandleNormalCardLevelUpAtList()
        {
            // Spends one normal card, shows the current level and its particle on the list
            // character, then calls LevelUpCharacterAtList with false. The slider tween runs 8 s
            // of real time and ends in HandleLevelingCompleteAtList.
            Character chooseCharacter = CharacterManager.Instance.chooseCharacter.GetComponent<Character>();
            int charLevel = PlayerPrefs.GetInt(chooseCharacter.englishName);
            Debug.Log("일반 레벨업 카드 1개 소모");
            ItemManager.Instance.RemoveNormalCard(1);
            levelUpLevelAtList.gameObject.SetActive(true);
            levelUpLevelAtList.text = "Level " + charLevel.ToString();
            CharacterLevelParticle(charLevel, true);

            levelingSliderAtList.gameObject.SetActive(true);
            CharacterManager.Instance.LevelUpCharacterAtList(false);
            levelingSliderAtList.minValue = 0f;
            levelingSliderAtList.maxValue = 1f;

            Hashtable hashTable = new Hashtable();
            hashTable.Add("ignoretimescale", true);
            hashTable.Add("from", 0f);
            hashTable.Add("to", 1f);
            hashTable.Add("time", 8f);
            hashTable.Add("onupdate", "HandleLevelingSliderAtList");
            hashTable.Add("oncomplete", "HandleLevelingCompleteAtList");
            iTween.ValueTo(this.gameObject, hashTable);
            StartCharacterLevelingAtList();
        }

        public void HandleGoldCardLevelUpAtList()
        {
            // Same sequence as the normal card, but one gold card is spent and
            // LevelUpCharacterAtList gets true.
            Character chooseCharacter = CharacterManager.Instance.chooseCharacter.GetComponent<Character>();
            int charLevel = PlayerPrefs.GetInt(chooseCharacter.englishName);
            Debug.Log("골드 레벨업 카드 1개 소모");
            ItemManager.Instance.RemoveGoldCard(1);
            levelUpLevelAtList.gameObject.SetActive(true);
            levelUpLevelAtList.text = "Level " + charLevel.ToString();
            CharacterLevelParticle(charLevel, true);

            levelingSliderAtList.gameObject.SetActive(true);
            CharacterManager.Instance.LevelUpCharacterAtList(true);
            levelingSliderAtList.minValue = 0f;
            levelingSliderAtList.maxValue = 1f;

            Hashtable hashTable = new Hashtable();
            hashTable.Add("ignoretimescale", true);
            hashTable.Add("from", 0f);
            hashTable.Add("to", 1f);
            hashTable.Add("time", 8f);
            hashTable.Add("onupdate", "HandleLevelingSliderAtList");
            hashTable.Add("oncomplete", "HandleLevelingCompleteAtList");
            iTween.ValueTo(this.gameObject, hashTable);
            StartCharacterLevelingAtList();
        }

        /// <summary>
        /// 레벨업 슬라이더
        /// </summary>
        void HandleLevelingSlider(float amount)
        {
            // Receives each step of the 0 to 1 tween, so the bar fills evenly over the 8 seconds.
            levelingSlider.value = amount;
        }

        /// <summary>
        /// 레벨업 슬라이더 종료
        /// </summary>
        void HandleLevelingComplete()
        {
            // Shows the outcome. On success the new stored level and its particle appear; on
            // failure the text shows "Level 1" and CharacterLevelParticle(1) clears the effects
            // without adding one. The before panel is hidden and the after panel and exit button
            // shown.
            Character chestContents = CharacterManager.Instance.newCharacter.GetComponent<Character>();

            if (CharacterManager.Instance.charLevelupSuccess)
            {
                Debug.Log("레벨업 성공시 애니메이션 및 사운드");
                levelingCharacterLevelText.text = "Level " + PlayerPrefs.GetInt(chestContents.englishName).ToString();
                CharacterLevelParticle(PlayerPrefs.GetInt(chestContents.englishName));
                SoundManager.Instance.PlaySound(SoundManager.Instance.levelingSuccess, true);
            }
            else
            {
                Debug.Log("레벨업 실패시 애니메이션 및 사운드");
                levelingCharacterLevelText.text = "Level 1";
                CharacterLevelParticle(1);
                SoundManager.Instance.PlaySound(SoundManager.Instance.levelingFail, true);
            }

            levelingSlider.gameObject.SetActive(false);
            levelingCompleteExitButton.SetActive(true);
            levelingCharInfoBefore.SetActive(false);
            levelingCharInfoAfter.SetActive(true);
            EndCharacterLeveling();
        }

        void HandleLevelingSliderAtList(float amount)
        {
            levelingSliderAtList.value = amount;
        }

        void HandleLevelingCompleteAtList()
        {
            // Character-list counterpart: the same success and failure display on the list
            // character, without the exit button, then EndCharacterLevelingAtList.
            Character chooseCharacter = CharacterManager.Instance.chooseCharacter.GetComponent<Character>();

            if (CharacterManager.Instance.charLevelupSuccess)
            {
                Debug.Log("레벨업 성공시 애니메이션 및 사운드");
                levelUpLevelAtList.text = "Level " + PlayerPrefs.GetInt(chooseCharacter.englishName).ToString();
                CharacterLevelParticle(PlayerPrefs.GetInt(chooseCharacter.englishName), true);
                SoundManager.Instance.PlaySound(SoundManager.Instance.levelingSuccess, true);
            }
            else
            {
                Debug.Log("레벨업 실패시 애니메이션 및 사운드");
                levelUpLevelAtList.text = "Level 1";
                CharacterLevelParticle(1, true);
                SoundManager.Instance.PlaySound(SoundManager.Instance.levelingFail, true);
            }

            levelingSliderAtList.gameObject.SetActive(false);
            EndCharacterLevelingAtList();
        }

        /// <summary>
        /// Replaces the level effect on one character view. The tier follows the level: 10 and up
        /// level10, 8 to 9 level8, 5 to 7 level5, 2 to 4 level2, below 2 none. atCharacterList
        /// picks the list character; otherwise chestType picks the chest or the present chest.
        /// Example: level 9 under a chest instantiates level8 and parents it to the chest
        /// character's last child.
        /// </summary>
        void CharacterLevelParticle(int charLevel, bool atCharacterList = false)
        {
            GameObject prefabParticle;
            if (charLevel >= 10)
            {
                prefabParticle = Instantiate(GameManager.Instance.levelParticle.level10, Vector3.zero, Quaternion.identity);
            }
            else if (charLevel >= 8)
            {
                prefabParticle = Instantiate(GameManager.Instance.levelParticle.level8, Vector3.zero, Quaternion.identity);
            }
            else if (charLevel >= 5)
            {
                prefabParticle = Instantiate(GameManager.Instance.levelParticle.level5, Vector3.zero, Quaternion.identity);
            }
            else if (charLevel >= 2)
            {
                prefabParticle = Instantiate(GameManager.Instance.levelParticle.level2, Vector3.zero, Quaternion.identity);
            }
            else
            {
                prefabParticle = null;
            }

            // Any chestType other than "Chest" is treated as the present chest.
            if (!atCharacterList)
            {
                if (chestType == "Chest")
                {
                    Transform parent = chest.GetComponent<Chest>().character.transform;

                    foreach (Transform child in parent)
                    {
                        foreach (Transform grandChild in child)
                        {
                            Destroy(grandChild.gameObject);
                        }
                        if (prefabParticle != null)
                        {
                            prefabParticle.transform.SetParent(child.transform);
                        }
                    }
                }
                else
                {
                    Transform parent = presentChest.GetComponent<PresentChest>().character.transform;

                    foreach (Transform child in parent)
                    {
                        foreach (Transform grandChild in child)
                        {
                            Destroy(grandChild.gameObject);
                        }
                        if (prefabParticle != null)
                        {
                            prefabParticle.transform.SetParent(child.transform);
                        }
                    }
                }
            }
            else
            {
                Transform parent = charController.character.transform;

                foreach (Transform child in parent)
                {
                    foreach (Transform grandChild in child)
                    {
                        Destroy(grandChild.gameObject);
                    }
                    if (prefabParticle != null)
                    {
                        prefabParticle.transform.SetParent(child.transform);
                    }
                }
            }

            // Scale and position are reset after parenting so the effect sits at the child's
            // origin at unit scale.
            if (prefabParticle == null)
            {
                return;
            }
            prefabParticle.transform.localScale = Vector3.one;
            prefabParticle.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// 상자,선물 나가기 버튼
        /// </summary>
        public void HandleExitChest(bool btnClick)
        {
            // Closes every reward view and clears the success or fail children of both chests.
            // isClick is cleared first so the game-over buttons respond again; btnClick is false
            // when called from code, so no click sound plays.
            isClick = false;
            if (btnClick)
            {
                SoundManager.Instance.PlaySound(SoundManager.Instance.button, true);
            }

            chestUI.SetActive(false);
            chest.SetActive(false);
            presentChest.SetActive(false);
            levelingCompleteExitButton.SetActive(false);
            levelingCharInfoBefore.SetActive(false);
            levelingCharInfoAfter.SetActive(false);
            chest.GetComponent<Chest>().characterName.gameObject.SetActive(false);
            presentChest.GetComponent<PresentChest>().characterName.gameObject.SetActive(false);
            chest.GetComponent<Chest>().amountBackground.gameObject.SetActive(false);

            foreach (Transform child in chest.GetComponent<Chest>().successOrFail.transform)
            {
                Destroy(child.gameObject);
            }

            foreach (Transform child in presentChest.GetComponent<PresentChest>().successOrFail.transform)
            {
                Destroy(child.gameObject);
            }

            // Each opened reward also loses its game-over button, so a chest or present opens once
            // per result screen.
            if (openedChest)
            {
                openedChest = false;
                gameoverChest.SetActive(false);
            }

            if (openedPresentChest)
            {
                openedPresentChest = false;
                gameoverPresentChest.SetActive(false);
            }

            // A shop purchase returns to the shop; any other reward returns to the game-over
            // panel.
            if (openedShopChest)
            {
                openedShopChest = false;
                shop.SetActive(true);
                shopCamera.SetActive(true);
                shopPanel.SetActive(true);
            }
            else
            {
                gameOverUI.SetActive(true);
            }
        }

        /// <summary>
        /// 레벨업,포인트의 나가기 버튼
        /// </summary>
        public void HandleExitLevelUpWindow()
        {
            // Closes the level-up offer without leveling.
            MessageManager.Instance.ExitLevelUpWindow();
            SoundManager.Instance.PlaySound(SoundManager.Instance.button, true);
        }

        #endregion

        #region 아이템,포인트,코인 갱신

        /// <summary>
        /// 포인트가 갱신 되었을 때
        /// </summary>
        public void PointsUpdated(int previous, int points)
        {
            // Counts the point display from the previous to the new amount over 0.2 s of real time
            // through HandlePointsUpdated. Example: 120 to 150 shows the values in between before
            // settling on 150.
            Hashtable itweenValue = new Hashtable();
            itweenValue.Add("ignoretimescale", true);
            itweenValue.Add("from", previous);
            itweenValue.Add("to", points);
            itweenValue.Add("time", 0.2f);
            itweenValue.Add("onupdate", "HandlePointsUpdated");
            iTween.ValueTo(this.gameObject, itweenValue);
        }

        void HandlePointsUpdated(int amount)
        {
            pointAmountText.text = amount.ToString();
        }

        /// <summary>
        /// 버튼 Coins 갱신
        /// </summary>
        public void CoinsUpdated(int previous, int coins)
        {
            // Same count-up for coins; HandleCoinsUpdated also writes the game-over total, so that
            // text follows coin changes after the result tween.
            Hashtable itweenValue = new Hashtable();
            itweenValue.Add("ignoretimescale", true);
            itweenValue.Add("from", previous);
            itweenValue.Add("to", coins);
            itweenValue.Add("time", 0.2f);
            itweenValue.Add("onupdate", "HandleCoinsUpdated");
            iTween.ValueTo(this.gameObject, itweenValue);
        }

        void HandleCoinsUpdated(int amount)
        {
            coinAmountText.text = amount.ToString();
            totalCoin.text = amount.ToString();
        }

        /// <summary>
        /// 무지개 보석이 갱신 되었을 때
        /// </summary>
        public void RainbowDiamondUpdated(int previous, int rainbowDiamonds)
        {
            Hashtable itweenValue = new Hashtable();
            itweenValue.Add("ignoretimescale", true);
            itweenValue.Add("from", previous);
            itweenValue.Add("to", rainbowDiamonds);
            itweenValue.Add("time", 0.2f);
            itweenValue.Add("onupdate", "HandleRainbowDiamondUpdated");
            iTween.ValueTo(this.gameObject, itweenValue);
        }

        void HandleRainbowDiamondUpdated(int amount)
        {
            rainbowDiamondAmountText.text = amount.ToString();
        }

        /// <summary>
        /// 일반 카드가 갱신 되었을 때
        /// </summary>
        public void NormalCardUpdated(int previous, int normalCardAmount)
        {
            // Card counts update three texts, the level-up screen, its list header and the
            // character list; HandleCharacterListButton calls this with previous 0 to refresh them
            // on opening.
            Hashtable itweenValue = new Hashtable();
            itweenValue.Add("ignoretimescale", true);
            itweenValue.Add("from", previous);
            itweenValue.Add("to", normalCardAmount);
            itweenValue.Add("time", 0.2f);
            itweenValue.Add("onupdate", "HandleNormalCardUpdated");
            iTween.ValueTo(this.gameObject, itweenValue);
        }

        void HandleNormalCardUpdated(int amount)
        {
            levelUpNormalCardAmount.text = amount.ToString();
            levelUpNormalCardAmountListMain.text = amount.ToString();
            charlistNormalCardAmount.text = amount.ToString();
        }

        /// <summary>
        /// 골드 카드가 갱신 되었을 때
        /// </summary>
        public void GoldCardUpdated(int previous, int goldCardAmount)
        {
            Hashtable itweenValue = new Hashtable();
            itweenValue.Add("ignoretimescale", true);
            itweenValue.Add("from", previous);
            itweenValue.Add("to", goldCardAmount);
            itweenValue.Add("time", 0.2f);
            itweenValue.Add("onupdate", "HandleGoldCardUpdated");
            iTween.ValueTo(this.gameObject, itweenValue);
        }

        void HandleGoldCardUpdated(int amount)
        {
            levelUpGoldCardAmount.text = amount.ToString();
            levelUpGoldCardAmountListMain.text = amount.ToString();
            charlistGoldCardAmount.text = amount.ToString();
        }

        /// <summary>
        /// 유니크 체인저 갱신
        /// </summary>
        public void UniqueChangerUpdated(int previous, int uniqueChangerAmount)
        {
            Hashtable itweenValue = new Hashtable();
            itweenValue.Add("ignoretimescale", true);
            itweenValue.Add("from", previous);
            itweenValue.Add("to", uniqueChangerAmount);
            itweenValue.Add("time", 0.2f);
            itweenValue.Add("onupdate", "HandleUniqueChangerUpdated");
            iTween.ValueTo(this.gameObject, itweenValue);
        }

        void HandleUniqueChangerUpdated(int amount)
        {
            uniqueChanger.text = amount.ToString();
        }

        /// <summary>
        /// 버튼[유니크 체인저]을 눌렀을 때
        /// </summary>
        public void HandleUniqueChangerButton()
        {
            // Spends one unique changer only when one is owned, the normal map's unique list is
            // not empty and the player is on the first plane. CHARACTER_CHANGE_KEY is set to 1
            // before GameStartSetting rebuilds the player; its second argument true is what sets
            // it apart from the normal changer.
            if (ItemManager.Instance.UniqueChanger <= 0 || CharacterManager.Instance.normalMap.listUniqueCharacter.Count == 0)
            {
                return;
            }

            if (!playerController.onFirstPlane)
            {
                return;
            }

            ItemManager.Instance.RemoveUniqueChanger(1);
            PlayerPrefs.SetInt(CharacterManager.CHARACTER_CHANGE_KEY, 1);
            playerController.GameStartSetting(false, true);
        }

        /// <summary>
        /// 일반 체인저가 갱신 되었을 때
        /// </summary>
        public void NormalChangerUpdated(int previous, int normalChangerAmount)
        {
            Hashtable itweenValue = new Hashtable();
            itweenValue.Add("ignoretimescale", true);
            itweenValue.Add("from", previous);
            itweenValue.Add("to", normalChangerAmount);
            itweenValue.Add("time", 0.2f);
            itweenValue.Add("onupdate", "HandleNormalChangerUpdated");
            iTween.ValueTo(this.gameObject, itweenValue);
        }

        void HandleNormalChangerUpdated(int amount)
        {
            normalChanger.text = amount.ToString();
        }

        /// <summary>
        /// 버튼[노말 체인저]을 눌렀을 때
        /// </summary>
        public void HandleNormalChangerButton()
        {
            // The normal changer checks only its count and the first plane, then calls
            // GameStartSetting with false for both arguments.
            if (ItemManager.Instance.NormalChanger <= 0)
            {
                return;
            }

            if (!playerController.onFirstPlane)
            {
                return;
            }

            ItemManager.Instance.RemoveNormalChanger(1);
            PlayerPrefs.SetInt(CharacterManager.CHARACTER_CHANGE_KEY, 1);
            playerController.GameStartSetting(false, false);
        }

        #endregion

        #region 캐릭터 리스트

        /// <summary>
        /// Opens the character list over the main scene. The player's grandchildren and the
        /// environment prefabs are deactivated, not destroyed, so the exit handler can switch them
        /// back on. The current character's name is saved for the exit check, and the start screen
        /// and both button canvases are hidden.
        /// </summary>
        public void HandleCharacterListButton()
        {
            ////////////
            // Before //
            ////////////
            foreach (Transform child in playerController.parentPlayer.transform)
            {
                foreach (Transform grandChild in child.transform)
                {
                    grandChild.gameObject.SetActive(false);
                }
            }

            foreach (Transform child in playerController.parentEnvironmentPrefabs.transform)
            {
                child.gameObject.SetActive(false);
            }
            ////////////
            // Before //
            ////////////

            currentCharacterName = PlayerPrefs.GetString(CharacterManager.CURRENT_CHARACTER_KEY);
            // The current character's category goes to NewCharacterList, which has an empty
            // default handler, so raising it needs no subscriber.
            NewCharacterList(CharacterManager.Instance.currentCharacter.GetComponent<Character>().category());
            SoundManager.Instance.PlaySound(SoundManager.Instance.button, true);
            charController.OnCharacterScroller();
            startUI.SetActive(false);
            title.SetActive(false);
            touchCursor.SetActive(false);
            btnGroup.SetActive(false);
            canvasTwoButton.SetActive(false);
            canvasFourButton.SetActive(false);
            characterList.SetActive(true);
            characterListPanel.SetActive(true);
            characterListCamera.SetActive(true);
            initialParent.SetActive(false);

            // SparklingStars is found while still active and kept in the field, since
            // GameObject.Find would not return it once hidden.
            if (GameObject.Find("SparklingStars") != null)
            {
                sparklingStars = GameObject.Find("SparklingStars");
                sparklingStars.SetActive(false);
            }

            // Card counts are refreshed by tweening from 0, so they count up when the list opens.
            NormalCardUpdated(0, ItemManager.Instance.NormalCard);
            GoldCardUpdated(0, ItemManager.Instance.GoldCard);
        }

        /// <summary>
        /// Closing the list restores the scene in Normal mode and loads "Multiplay" in network
        /// modes. In both, if the current map's chooseCharacter flag is set and the selected name
        /// differs from the one saved on opening, GameStartSetting rebuilds the player; choosing
        /// the same character again does nothing.
        /// </summary>
        public void HandleCharacterListExitButton()
        {
            if (PlayerPrefs.GetString(START_MODE) == "Normal")
            {
                ///////////
                // After //
                ///////////
                foreach (Transform child in playerController.parentPlayer.transform)
                {
                    foreach (Transform grandChild in child.transform)
                    {
                        grandChild.gameObject.SetActive(true);
                    }
                }

                foreach (Transform child in playerController.parentEnvironmentPrefabs.transform)
                {
                    child.gameObject.SetActive(true);
                }
                ///////////
                // After //
                ///////////

                SoundManager.Instance.PlaySound(SoundManager.Instance.button, true);
                charController.OffCharacterScroller();
                startUI.SetActive(true);
                title.SetActive(true);
                touchCursor.SetActive(true);
                characterList.SetActive(false);
                characterListPanel.SetActive(false);
                characterListCamera.SetActive(false);
                initialParent.SetActive(true);

                // Only the layout chosen by GameManager is re-shown; both canvases were hidden on
                // opening.
                if (GameManager.Instance.IsFourButton())
                {
                    canvasFourButton.SetActive(true);
                }
                else
                {
                    canvasTwoButton.SetActive(true);
                }

                // Only the three known maps are checked; with chooseCharacter false for the
                // current map, a new selection is not applied here.
                switch (GameManager.Instance.map)
                {
                    case Map.Normal:
                        if (GameManager.Instance.normal.chooseCharacter && currentCharacterName != PlayerPrefs.GetString(CharacterManager.CURRENT_CHARACTER_KEY))
                        {
                            playerController.GameStartSetting(false, false);
                        }
                        break;
                    case Map.Zigzag:
                        if (GameManager.Instance.zigzag.chooseCharacter && currentCharacterName != PlayerPrefs.GetString(CharacterManager.CURRENT_CHARACTER_KEY))
                        {
                            playerController.GameStartSetting(false, false);
                        }
                        break;
                    case Map.FourColor:
                        if (GameManager.Instance.fourColor.chooseCharacter && currentCharacterName != PlayerPrefs.GetString(CharacterManager.CURRENT_CHARACTER_KEY))
                        {
                            playerController.GameStartSetting(false, false);
                        }
                        break;
                }

                if (sparklingStars != null)
                {
                    sparklingStars.SetActive(true);
                }
            }
            else
            {
                switch (GameManager.Instance.map)
                {
                    case Map.Normal:
                        if (GameManager.Instance.normal.chooseCharacter && currentCharacterName != PlayerPrefs.GetString(CharacterManager.CURRENT_CHARACTER_KEY))
                        {
                            playerController.GameStartSetting(false, false);
                        }
                        break;
                    case Map.Zigzag:
                        if (GameManager.Instance.zigzag.chooseCharacter && currentCharacterName != PlayerPrefs.GetString(CharacterManager.CURRENT_CHARACTER_KEY))
                        {
                            playerController.GameStartSetting(false, false);
                        }
                        break;
                    case Map.FourColor:
                        if (GameManager.Instance.fourColor.chooseCharacter && currentCharacterName != PlayerPrefs.GetString(CharacterManager.CURRENT_CHARACTER_KEY))
                        {
                            playerController.GameStartSetting(false, false);
                        }
                        break;
                }

                // Network modes leave through a scene load instead of restoring the main screen.
                SceneManager.LoadScene("Multiplay");
            }
        }
        #endregion

        #region 맵 리스트
        /// <summary>
        /// Remembers the current map, builds the map cards and opens the list; points are tweened
        /// from 0 so the counter fills on opening.
        /// </summary>
        public void HandleMapListButton()
        {
            currentMapNumber = PlayerPrefs.GetInt("CURRENT_MAP");
            mapController.CreateAndArrangeMaps();
            SoundManager.Instance.PlaySound(SoundManager.Instance.button, true);
            PointsUpdated(0, PlayerPrefs.GetInt("POINTS"));
            mapController.OnMapListScroller();
            startUI.SetActive(false);
            title.SetActive(false);
            touchCursor.SetActive(false);
            btnGroup.SetActive(false);
            mapListPanel.SetActive(true);
            mapListCamera.SetActive(true);
        }

        /// <summary>
        /// Closes the map list; a changed CURRENT_MAP reloads the Main scene so Start rebuilds the
        /// theme and colours for the new map.
        /// </summary>
        public void HandleExitMapListButton()
        {
            mapController.OffMapListScroller();
            startUI.SetActive(true);
            title.SetActive(true);
            touchCursor.SetActive(true);
            mapListPanel.SetActive(false);
            mapListCamera.SetActive(false);
            if (currentMapNumber != PlayerPrefs.GetInt("CURRENT_MAP"))
            {
                SceneManager.LoadScene("Main");
            }
        }
        #endregion

        #region 상점

        /// <summary>
        /// Same hide-and-remember pattern as the character list, but the shop is built with
        /// CreateShop before its scroller is turned on.
        /// </summary>
        public void HandleShopButton()
        {
            ////////////
            // Before //
            ////////////
            foreach (Transform child in playerController.parentPlayer.transform)
            {
                foreach (Transform grandChild in child.transform)
                {
                    grandChild.gameObject.SetActive(false);
                }
            }

            foreach (Transform child in playerController.parentEnvironmentPrefabs.transform)
            {
                child.gameObject.SetActive(false);
            }
            ////////////
            // Before //
            ////////////

            shopController.CreateShop();
            SoundManager.Instance.PlaySound(SoundManager.Instance.button, true);
            shopController.OnShopScroller();
            startUI.SetActive(false);
            title.SetActive(false);
            touchCursor.SetActive(false);
            btnGroup.SetActive(false);
            canvasTwoButton.SetActive(false);
            canvasFourButton.SetActive(false);
            shop.SetActive(true);
            shopPanel.SetActive(true);
            shopCamera.SetActive(true);
            initialParent.SetActive(false);

            if (GameObject.Find("SparklingStars") != null)
            {
                sparklingStars = GameObject.Find("SparklingStars");
                sparklingStars.SetActive(false);
            }
        }

        /// <summary>
        /// Normal mode restores the start screen, the layout canvas and the sparkling stars.
        /// Network modes switch the player and environment objects back on and then load
        /// "Multiplay".
        /// </summary>
        public void HandleShopExitButton()
        {
            if (PlayerPrefs.GetString(START_MODE) == "Normal")
            {
                ///////////
                // After //
                ///////////
                foreach (Transform child in playerController.parentPlayer.transform)
                {
                    foreach (Transform grandChild in child.transform)
                    {
                        grandChild.gameObject.SetActive(true);
                    }
                }

                foreach (Transform child in playerController.parentEnvironmentPrefabs.transform)
                {
                    child.gameObject.SetActive(true);
                }
                ///////////
                // After //
                ///////////

                SoundManager.Instance.PlaySound(SoundManager.Instance.button, true);
                shopController.OffShopScroller();
                startUI.SetActive(true);
                title.SetActive(true);
                touchCursor.SetActive(true);
                shop.SetActive(false);
                shopPanel.SetActive(false);
                shopCamera.SetActive(false);
                initialParent.SetActive(true);

                if (GameManager.Instance.IsFourButton())
                {
                    canvasFourButton.SetActive(true);
                }
                else
                {
                    canvasTwoButton.SetActive(true);
                }

                if (sparklingStars != null)
                {
                    sparklingStars.SetActive(true);
                }
            }
            else
            {

                foreach (Transform child in playerController.parentPlayer.transform)
                {
                    foreach (Transform grandChild in child.transform)
                    {
                        grandChild.gameObject.SetActive(true);
                    }
                }

                foreach (Transform child in playerController.parentEnvironmentPrefabs.transform)
                {
                    child.gameObject.SetActive(true);
                }

                
                SoundManager.Instance.PlaySound(SoundManager.Instance.button, true);
                SceneManager.LoadScene("Multiplay");
            }
        }
        #endregion

        #region 광고
        /// <summary>
        /// Shared by both ad events. The result coin panel is hidden once an ad is displayed or a
        /// reward is due; a skipped or failed ad leaves it visible so the offer remains.
        /// </summary>
        public void AdsResultCallback(AdEventArgs eventArgs)
        {
            switch (eventArgs.adEvent)
            {
                case AdEvent.Displayed:
                    resultCoinPanel.SetActive(false);
                    break;
                case AdEvent.ShouldRewardVideo:
                    resultCoinPanel.SetActive(false);
                    break;
                case AdEvent.Skipped:
                    break;
                case AdEvent.Failed:
                    break;
            }
        }
        #endregion

        #region 언어 팩
        /// <summary>
        /// Toggles the language list. Opening hides the option icons at once; closing plays the
        /// clip and restores the icons only after it.
        /// </summary>
        public void HandleLanguagePackButton()
        {
            if (openedLanguagePack == false)
            {
                SoundManager.Instance.PlaySound(SoundManager.Instance.button, true);
                openedLanguagePack = true;
                optionicons.SetActive(false);
                languagePackAnimator.Play("OpeningLanguages");
            }
            else
            {
                SoundManager.Instance.PlaySound(SoundManager.Instance.button, true);
                openedLanguagePack = false;
                StartCoroutine(CRClosingLanguagePack());
            }
        }

        /// <summary>
        /// Waits the clip's length in real time, so the icons come back even with the game paused.
        /// </summary>
        IEnumerator CRClosingLanguagePack()
        {
            languagePackAnimator.Play(closingLanguages.name);
            yield return new WaitForSecondsRealtime(closingLanguages.length);
            optionicons.SetActive(true);
        }

        /// <summary>
        /// Saves and applies the language, then calls the toggle, which closes the list because it
        /// is open when a language is picked.
        /// </summary>
        public void HandleLanguageKorean()
        {
            PlayerPrefs.SetString(LanguageController.CURRENT_LANGUAGE_KEY, "KOR");
            langController.ApplyLanguagePack("KOR");
            HandleLanguagePackButton();
        }

        public void HandleLanguageEnglish()
        {
            PlayerPrefs.SetString(LanguageController.CURRENT_LANGUAGE_KEY, "ENG");
            langController.ApplyLanguagePack("ENG");
            HandleLanguagePackButton();
        }

        #endregion

        #region 상점 구입 필터

        /// <summary>
        /// Buys the item selected in the shop. The balance is read from the COINS, POINTS or
        /// RAINBOWDIAMONDS preference and compared with currentButtonPoint; too little only logs,
        /// enough spends through the matching manager and then grants. Lv1 to Lv5 chests open level
        /// 1 to 5 draws, Dice gives five normal changers, GoldDice five unique changers and each
        /// card type one card.
        /// </summary>
        public void HandleShopBuyButton()
        {
            switch (shopController.currentButton)
            {
                case ShopController.CurrentButton.Lv1Chest:
                    if (PlayerPrefs.GetInt("COINS") < shopController.currentButtonPoint)
                    {
                        Debug.Log("코인이 부족합니다");
                    }
                    else
                    {
                        CoinManager.Instance.RemoveCoins(shopController.currentButtonPoint);
                        HandleShopChestButton(1, false);
                    }
                    break;
                case ShopController.CurrentButton.Lv2Chest:
                    if (PlayerPrefs.GetInt("COINS") < shopController.currentButtonPoint)
                    {
                        Debug.Log("코인이 부족합니다");
                    }
                    else
                    {
                        CoinManager.Instance.RemoveCoins(shopController.currentButtonPoint);
                        HandleShopChestButton(2, false);
                    }
                    break;
                case ShopController.CurrentButton.Lv3Chest:
                    if (PlayerPrefs.GetInt("COINS") < shopController.currentButtonPoint)
                    {
                        Debug.Log("코인이 부족합니다");
                    }
                    else
                    {
                        CoinManager.Instance.RemoveCoins(shopController.currentButtonPoint);
                        HandleShopChestButton(3, false);
                    }
                    break;
                case ShopController.CurrentButton.Lv4Chest:
                    if (PlayerPrefs.GetInt("COINS") < shopController.currentButtonPoint)
                    {
                        Debug.Log("코인이 부족합니다");
                    }
                    else
                    {
                        CoinManager.Instance.RemoveCoins(shopController.currentButtonPoint);
                        HandleShopChestButton(4, false);
                    }
                    break;
                case ShopController.CurrentButton.Lv5Chest:
                    if (PlayerPrefs.GetInt("COINS") < shopController.currentButtonPoint)
                    {
                        Debug.Log("코인이 부족합니다");
                    }
                    else
                    {
                        CoinManager.Instance.RemoveCoins(shopController.currentButtonPoint);
                        HandleShopChestButton(5, false);
                    }
                    break;
                case ShopController.CurrentButton.Dice:
                    if (PlayerPrefs.GetInt("POINTS") < shopController.currentButtonPoint)
                    {
                        Debug.Log("포인트가 부족합니다");
                    }
                    else
                    {
                        PointManager.Instance.RemovePoint(shopController.currentButtonPoint);
                        ItemManager.Instance.AddNormalChanger(5);
                    }
                    break;
                case ShopController.CurrentButton.GoldDice:
                    if (PlayerPrefs.GetInt("POINTS") < shopController.currentButtonPoint)
                    {
                        Debug.Log("포인트가 부족합니다");
                    }
                    else
                    {
                        PointManager.Instance.RemovePoint(shopController.currentButtonPoint);
                        ItemManager.Instance.AddUniqueChanger(5);
                    }
                    break;
                case ShopController.CurrentButton.NormalCard:
                    if (PlayerPrefs.GetInt("POINTS") < shopController.currentButtonPoint)
                    {
                        Debug.Log("포인트가 부족합니다");
                    }
                    else
                    {
                        PointManager.Instance.RemovePoint(shopController.currentButtonPoint);
                        ItemManager.Instance.AddNormalCard(1);
                    }
                    break;
                case ShopController.CurrentButton.GoldCard:
                    if (PlayerPrefs.GetInt("POINTS") < shopController.currentButtonPoint)
                    {
                        Debug.Log("포인트가 부족합니다");
                    }
                    else
                    {
                        PointManager.Instance.RemovePoint(shopController.currentButtonPoint);
                        ItemManager.Instance.AddGoldCard(1);
                    }
                    break;
                case ShopController.CurrentButton.CharacterBox:
                    if (PlayerPrefs.GetInt("POINTS") < shopController.currentButtonPoint)
                    {
                        Debug.Log("포인트가 부족합니다");
                    }
                    else
                    {
                        PointManager.Instance.RemovePoint(shopController.currentButtonPoint);
                        Debug.Log("캐릭터 상자 지급");
                        // The character box is a level 1 draw with onlyChar true, so it always
                        // gives a character.
                        HandleShopChestButton(1, true);
                    }
                    break;
                case ShopController.CurrentButton.RainbowBox:
                    if (PlayerPrefs.GetInt("RAINBOWDIAMONDS") < shopController.currentButtonPoint)
                    {
                        Debug.Log("무지개보석이 부족합니다");
                    }
                    else
                    {
                        RainbowDiamondManager.Instance.RemoveRainbowDiamonds(shopController.currentButtonPoint);
                        Debug.Log("무지개 상자 지급");
                        // isRainbowBox is set after the call, yet the draw still sees it because
                        // CRHandleShopChestButton waits 0.5 s before starting CRTreasureFrequency.
                        // At level 6 the normal card's level roll passes 40 % of the time, and a
                        // character is guaranteed if the earlier categories miss.
                        HandleShopChestButton(6, false);
                        isRainbowBox = true;
                    }
                    break;
                case ShopController.CurrentButton.RainbowCharacterBox:
                    if (PlayerPrefs.GetInt("RAINBOWDIAMONDS") < shopController.currentButtonPoint)
                    {
                        Debug.Log("무지개보석이 부족합니다");
                    }
                    else
                    {
                        RainbowDiamondManager.Instance.RemoveRainbowDiamonds(shopController.currentButtonPoint);
                        Debug.Log("무지개 캐릭터 상자 지급");
                        // Rainbow character box: a level 6 draw with onlyChar true.
                        HandleShopChestButton(6, true);
                    }
                    break;
                case ShopController.CurrentButton.Popgun:
                    if (PlayerPrefs.GetInt("COINS") < shopController.currentButtonPoint)
                    {
                        Debug.Log("코인이 부족합니다");
                    }
                    else
                    {
                        CoinManager.Instance.RemoveCoins(shopController.currentButtonPoint);
                        Debug.Log("장난감 총 지급");
                        ItemManager.Instance.AddPopgun(1);
                    }
                    break;
            }
        }
        #endregion

        #region 스페셜 버튼
        public void DisplaySpecialButton(int amount, bool animation)
        {
            StartCoroutine(CRDisplaySpecialButton(amount, animation));
        }

        /// <summary>
        /// With animation the display change waits for the special button clip to finish. An amount
        /// of 0 or less hides the button; otherwise it is shown with the count.
        /// </summary>
        IEnumerator CRDisplaySpecialButton(int amount, bool animation)
        {
            if (animation)
            {
                yield return new WaitForSeconds(specialButtonClip.length);
            }

            if (amount <= 0)
            {
                specialBtn.SetActive(false);
            }
            else
            {
                specialBtn.SetActive(true);
                specialAmountText.text = amount.ToString();
            }
        }
        #endregion

        #region 하트
        /// <summary>
        /// The text shows heart + 1, so a value of 0 displays 1; PlayerDiedEvent writes "0"
        /// directly.
        /// </summary>
        public void HandleHeart(int heart, bool animation)
        {
            heartPanel.SetActive(true);
            heartAmountText.text = (heart + 1).ToString();
        }
        #endregion

        #region Sparkling Stars
        /// <summary>
        /// The animator on the coin text's parent plays the new-coins effect.
        /// </summary>
        public void CoinEffectAnimation()
        {
            coin.gameObject.GetComponentInParent<Animator>().Play("NewCoins");
        }

        public void HeartEffectAnimation()
        {
            heartPanel.GetComponent<Animator>().Play("DecreaseHeart");
        }

        /// <summary>
        /// Uses the special and clears ingSpecial, which lets the PointUp handlers pass clicks on
        /// again.
        /// </summary>
        public void HandleSpecialButton()
        {
            playerController.UseSpecialButton();
            playerController.ingSpecial = false;
        }
        #endregion

        #region 기타
        /// <summary>
        /// 시간 증가
        /// </summary>
        public void HandleTimeIncrease(float increase)
        {
            // Formats with one decimal, for example 2 gives "+ 2.0 SEC".
            increaseDestroyTimeText.text = "+ " + increase.ToString("N1") + " SEC";
            timeIncreaseAnimator.Play("Time Increase");
        }

        /// <summary>
        /// hanlde Playing Notice
        /// </summary>
        public void HandlePlayingNotice(string message, bool isNormal)
        {
            // The message is localised through LanguageController; isNormal true plays the Notice
            // clip and false plays Warning.
            LanguageController.Instance.TextByLanguage(playingNoticeText, message);
            if (isNormal)
            {
                playingNoticeAnimator.Play("Notice");
            }
            else
            {
                playingNoticeAnimator.Play("Warning");
            }
        }

        /// <summary>
        /// PlayerDied 실행시
        /// </summary>
        public void PlayerDiedEvent()
        {
            // Tears down the HUD on death: hearts to 0, combo, timer and chat hidden; isPlayerDied
            // keeps Update from showing the combo again.
            isPlayerDied = true;
            heartAmountText.text = "0";
            combo.gameObject.SetActive(false);
            destroyTimer.gameObject.SetActive(false);
            charChat.SetActive(false);
        }

        /// <summary>
        /// 스크린샷 사진을 캡쳐
        /// </summary>
        public void InsertTexture2D()
        {
            StartCoroutine(CRInsertTexture2D());
        }

        /// <summary>
        /// Waits each frame until ScreenshotSharer has a captured screenshot, then builds two crops
        /// from it: a sprite for the game-over image and a square texture for sharing.
        /// </summary>
        IEnumerator CRInsertTexture2D()
        {
            while (ScreenshotSharer.Instance.CapturedScreenshot == null)
            {
                yield return null;
            }

            // 새로 캡쳐된 화면
            Texture2D texture = ScreenshotSharer.Instance.CapturedScreenshot;
            // 새로 캡쳐된 화면을 스프리드로 변환하고 리사이즈
            Sprite capturedSprite = Sprite.Create(texture, new Rect(0f, 480, texture.width, 405), new Vector2(0.5f, 0.5f));
            // The sprite crop is full width and 405 pixels high starting 480 pixels from the
            // bottom, so the capture must be at least 885 pixels tall.
            sharerTexture2d.GetComponent<Image>().sprite = capturedSprite;
            // 새로 캡쳐된 화면을 텍스쳐로 변환하고 리사이즈
            Color[] pix = texture.GetPixels(0, 350, texture.width, 720);
            // GetPixels above reads width × 720 pixels from y 350, while SetPixels on this 720 ×
            // 720 texture expects exactly 518400 colours, so the copy fits a capture exactly 720
            // pixels wide and at least 1070 tall.
            Texture2D newTexture = new Texture2D(720, 720);
            newTexture.SetPixels(pix);
            newTexture.Apply();
            // Kept for HandleShareButton; until this runs the field holds no texture.
            captureTexture2d = newTexture;
            Debug.Log("캡쳐 텍스쳐와 스프리트 리사이즈");
        }

        /// <summary>
        /// Only relays the button press to ChooseCharacter subscribers.
        /// </summary>
        public void HandleChooseCharacter()
        {
            ChooseCharacter();
        }

        public void HandleChooseMap()
        {
            // A ChooseMap subscriber may set mapController.isMapChange; when it does, the flag is
            // cleared and the list closes, which reloads Main if the stored map changed.
            ChooseMap();
            if (mapController.isMapChange)
            {
                mapController.isMapChange = false;
                HandleExitMapListButton();
            }
        }

        /// <summary>
        /// Starts the blink loop only if none is running; a second call just keeps redAlert true.
        /// </summary>
        public void StartRedAlert()
        {
            redAlert = true;
            if (!onRedAlert)
            {
                StartCoroutine(CRRedAlert());
            }
        }

        public void StopRedAlert()
        {
            redAlert = false;
        }

        /// <summary>
        /// Blinks the red panel on and off every 0.3 s of scaled time while redAlert holds. After
        /// StopRedAlert the current cycle still finishes, up to 0.6 s, and the panel ends hidden;
        /// onRedAlert stays true until then, so a restart during that time keeps the same loop
        /// going.
        /// </summary>
        IEnumerator CRRedAlert()
        {
            onRedAlert = true;
            while (redAlert)
            {
                yield return new WaitForSeconds(0.3f);
                redAlertPanel.SetActive(true);
                yield return new WaitForSeconds(0.3f);
                redAlertPanel.SetActive(false);
            }
            redAlertPanel.SetActive(false);
            onRedAlert = false;
        }

        public void HandleNewRecord()
        {
            newRocordAnimator.Play("NewRecord");
        }
        #endregion

        #region 공유
        public void HandleShareButton()
        {
            // Shares the square death capture with an empty message.
            NativeShare.ShareTexture(captureTexture2d, string.Empty);
            Debug.LogWarning("장면이 캡쳐되었습니다");
        }
        #endregion

        #region 캐릭터 정보창
        /// <summary>
        /// Fills the information panel for the reward character before it levels up. Unlike
        /// HandleCharacterInfomation it hides the level and reads the base levelUp fields directly
        /// instead of the level-dependent methods, and it leaves the multiplay icons as they were.
        /// </summary>
        public void HandleCharacterLevelUpBeforeInfomation()
        {
            Character chooseCharacterScript = CharacterManager.Instance.newCharacter.GetComponent<Character>();

            charInfo.charLevel.gameObject.SetActive(false);
            LanguageController.Instance.TextByLanguage(charInfo.charNote, chooseCharacterScript.CharacterNote());
            LanguageController.Instance.TextByLanguage(charInfo.charName, chooseCharacterScript.CharacterName());
            charInfo.charImage.GetComponent<Image>().sprite = chooseCharacterScript.isImage;
            // Hearts are shown as Heart() + 1, the same offset as the play HUD.
            charInfo.charHeart.text = (chooseCharacterScript.Heart() + 1).ToString();
            // The sub-category panel is shown for every character type except Normal.
            if (chooseCharacterScript.isType == Character.CharacterType.Normal)
            {
                subCategoryPanel.SetActive(false);
            }
            else
            {
                subCategoryPanel.SetActive(true);
            }

            // The main category sets the background sprite and shows one of three map labels, with
            // any category other than Normal or Zigzag using the third. Each label gets the Korean
            // map name when the stored language is "KOR" and the English name otherwise.
            if (chooseCharacterScript.mainCategory == Character.Category.Normal)
            {
                infoBackground.GetComponent<Image>().sprite = emptyMapSprites[0];
                mainCategoryMap1.gameObject.SetActive(true);
                mainCategoryMap2.gameObject.SetActive(false);
                mainCategoryMap3.gameObject.SetActive(false);
                if (PlayerPrefs.GetString(LanguageController.CURRENT_LANGUAGE_KEY) == "KOR")
                {
                    langController.TextByLanguage(mainCategoryMap1, langController.mapName.normal.Korean);
                }
                else
                {
                    langController.TextByLanguage(mainCategoryMap1, langController.mapName.normal.English);
                }
            }
            else if (chooseCharacterScript.mainCategory == Character.Category.Zigzag)
            {
                infoBackground.GetComponent<Image>().sprite = emptyMapSprites[1];
                mainCategoryMap1.gameObject.SetActive(false);
                mainCategoryMap2.gameObject.SetActive(true);
                mainCategoryMap3.gameObject.SetActive(false);
                if (PlayerPrefs.GetString(LanguageController.CURRENT_LANGUAGE_KEY) == "KOR")
                {
                    langController.TextByLanguage(mainCategoryMap2, langController.mapName.zigzag.Korean);
                }
                else
                {
                    langController.TextByLanguage(mainCategoryMap2, langController.mapName.zigzag.English);
                }
            }
            else
            {
                infoBackground.GetComponent<Image>().sprite = emptyMapSprites[2];
                mainCategoryMap1.gameObject.SetActive(false);
                mainCategoryMap2.gameObject.SetActive(false);
                mainCategoryMap3.gameObject.SetActive(true);
                if (PlayerPrefs.GetString(LanguageController.CURRENT_LANGUAGE_KEY) == "KOR")
                {
                    langController.TextByLanguage(mainCategoryMap3, langController.mapName.fourColor.Korean);
                }
                else
                {
                    langController.TextByLanguage(mainCategoryMap3, langController.mapName.fourColor.English);
                }
            }
            if (chooseCharacterScript.subCategory == Character.Category.Normal)
            {
                subCategoryMap1.gameObject.SetActive(true);
                subCategoryMap2.gameObject.SetActive(false);
                subCategoryMap3.gameObject.SetActive(false);
                if (PlayerPrefs.GetString(LanguageController.CURRENT_LANGUAGE_KEY) == "KOR")
                {
                    langController.TextByLanguage(subCategoryMap1, langController.mapName.normal.Korean);
                }
                else
                {
                    langController.TextByLanguage(subCategoryMap1, langController.mapName.normal.English);
                }
            }
            else if (chooseCharacterScript.subCategory == Character.Category.Zigzag)
            {
                subCategoryMap1.gameObject.SetActive(false);
                subCategoryMap2.gameObject.SetActive(true);
                subCategoryMap3.gameObject.SetActive(false);
                if (PlayerPrefs.GetString(LanguageController.CURRENT_LANGUAGE_KEY) == "KOR")
                {
                    langController.TextByLanguage(subCategoryMap2, langController.mapName.zigzag.Korean);
                }
                else
                {
                    langController.TextByLanguage(subCategoryMap2, langController.mapName.zigzag.English);
                }
            }
            else
            {
                subCategoryMap1.gameObject.SetActive(false);
                subCategoryMap2.gameObject.SetActive(false);
                subCategoryMap3.gameObject.SetActive(true);
                if (PlayerPrefs.GetString(LanguageController.CURRENT_LANGUAGE_KEY) == "KOR")
                {
                    langController.TextByLanguage(subCategoryMap3, langController.mapName.fourColor.Korean);
                }
                else
                {
                    langController.TextByLanguage(subCategoryMap3, langController.mapName.fourColor.English);
                }
            }

            // Each ability group shows its header and rows only when the character's style
            // includes that ability.
            if (chooseCharacterScript.isStyle.coin)
            {
                charInfo.coinType.SetActive(true);
                charInfo.coin1.SetActive(true);
                charInfo.coin2.SetActive(true);
            }
            else
            {
                charInfo.coinType.SetActive(false);
                charInfo.coin1.SetActive(false);
                charInfo.coin2.SetActive(false);
            }

            if (chooseCharacterScript.isStyle.obstacle)
            {
                charInfo.obstacleType.SetActive(true);
                charInfo.obstacle1.SetActive(true);
                charInfo.obstacle2.SetActive(true);
                charInfo.obstacle3.SetActive(true);
            }
            else
            {
                charInfo.obstacleType.SetActive(false);
                charInfo.obstacle1.SetActive(false);
                charInfo.obstacle2.SetActive(false);
                charInfo.obstacle3.SetActive(false);
            }

            if (chooseCharacterScript.isStyle.time)
            {
                charInfo.timeType.SetActive(true);
                charInfo.time1.SetActive(true);
                charInfo.time2.SetActive(true);
            }
            else
            {
                charInfo.timeType.SetActive(false);
                charInfo.time1.SetActive(false);
                charInfo.time2.SetActive(false);
            }

            if (chooseCharacterScript.isStyle.combo)
            {
                charInfo.comboType.SetActive(true);
                charInfo.combo1.SetActive(true);
                charInfo.combo2.SetActive(true);
            }
            else
            {
                charInfo.comboType.SetActive(false);
                charInfo.combo1.SetActive(false);
                charInfo.combo2.SetActive(false);
            }

            if (chooseCharacterScript.isStyle.lucky)
            {
                charInfo.luckyType.SetActive(true);
                charInfo.lucky1.SetActive(true);
            }
            else
            {
                charInfo.luckyType.SetActive(false);
                charInfo.lucky1.SetActive(false);
            }

            // Fractions are shown as percentages with one decimal, for example 0.125 gives "12.5
            // %"; the coin limit is the number of coin-up levels after "MAX ".
            charInfo.ciCoin1Amount.text = (chooseCharacterScript.levelUp.coinFrequency * 100f).ToString("N1") + " %";
            charInfo.ciCoin2Amount.text = "MAX " + chooseCharacterScript.levelUp.coinUp.level.Length.ToString();

            charInfo.ciObstacle1Amount.text = (chooseCharacterScript.levelUp.obstacleFrequency * 100f).ToString("N1") + " %";
            charInfo.ciObstacle2Amount.text = (chooseCharacterScript.levelUp.obstacleFrequencyIncrease * 100f).ToString("N1") + " %";
            charInfo.ciObstacle3Amount.text = (chooseCharacterScript.levelUp.maxObstacleFrequency * 100f).ToString("N1") + " %";

            charInfo.ciTime1Amount.text = (chooseCharacterScript.levelUp.destroyTimeIncreasePersent * 100f).ToString("N1") + " %";
            charInfo.ciTime2Amount.text = (chooseCharacterScript.levelUp.totalTimeToDestroyPlane).ToString("N1") + " s";

            charInfo.ciCombo1Amount.text = (chooseCharacterScript.levelUp.maximumTimeToComboDelay).ToString("N2") + " s";
            charInfo.ciCombo2Amount.text = (chooseCharacterScript.levelUp.increaseComboTime).ToString("N2") + " s";

            charInfo.ciLucky1Amount.text = (chooseCharacterScript.levelUp.chestProbabilities * 100f).ToString() + " %";

            // The panel starts 3000 units down and moves to half its own height over 0.5 s of real
            // time, while the layout coroutine runs alongside.
            characterInfoPanel.transform.localPosition = new Vector3(0, -3000f, 0f);
            characterInfoPanel.SetActive(true);
            Hashtable positionPanel = new Hashtable();
            positionPanel.Add("ignoretimescale", true);
            positionPanel.Add("y", characterInfoPanel.GetComponent<RectTransform>().rect.height / 2f);
            positionPanel.Add("time", 0.5f);
            iTween.MoveTo(characterInfoPanel, positionPanel);
            StartCoroutine(CRCharacterInfomationSize());
        }

        /// <summary>
        /// Opens the information panel for a character chosen by location: "Main" uses
        /// CharacterManager.currentCharacter, "Character List" the scroller's current character,
        /// anything else the new reward character. Scrolling is disabled until
        /// HandleExitCharacterInfomation, and pointDownTime is reset so the next long press starts
        /// from 0.
        /// </summary>
        public void HandleCharacterInfomation(string location)
        {
            charController.OnControl = false;
            pointDownTime = 0f;
            GameObject chooseCharacter;
            if (location == "Main")
            {
                chooseCharacter = CharacterManager.Instance.currentCharacter;
            }
            else if (location == "Character List")
            {
                chooseCharacter = charController.currentCharacter;
            }
            else
            {
                chooseCharacter = CharacterManager.Instance.newCharacter;
            }

            Character chooseCharacterScript = chooseCharacter.GetComponent<Character>();

            charInfo.charLevel.gameObject.SetActive(true);
            // Levels below 10 show the number; 10 and above show "Level Max".
            if (chooseCharacterScript.CharacterLevel() < 10)
            {
                charInfo.charLevel.text = "Level " + chooseCharacterScript.CharacterLevel();
            }
            else
            {
                charInfo.charLevel.text = "Level Max";
            }
            LanguageController.Instance.TextByLanguage(charInfo.charNote, chooseCharacterScript.CharacterNote());
            LanguageController.Instance.TextByLanguage(charInfo.charName, chooseCharacterScript.CharacterName());
            charInfo.charImage.GetComponent<Image>().sprite = chooseCharacterScript.isImage;
            charInfo.charHeart.text = (chooseCharacterScript.Heart() + 1).ToString();
            if (chooseCharacterScript.isType == Character.CharacterType.Normal)
            {
                subCategoryPanel.SetActive(false);
            }
            else
            {
                subCategoryPanel.SetActive(true);
            }

            if (chooseCharacterScript.mainCategory == Character.Category.Normal)
            {
                infoBackground.GetComponent<Image>().sprite = emptyMapSprites[0];
                mainCategoryMap1.gameObject.SetActive(true);
                mainCategoryMap2.gameObject.SetActive(false);
                mainCategoryMap3.gameObject.SetActive(false);
                if (PlayerPrefs.GetString(LanguageController.CURRENT_LANGUAGE_KEY) == "KOR")
                {
                    langController.TextByLanguage(mainCategoryMap1, langController.mapName.normal.Korean);
                }
                else
                {
                    langController.TextByLanguage(mainCategoryMap1, langController.mapName.normal.English);
                }
            }
            else if (chooseCharacterScript.mainCategory == Character.Category.Zigzag)
            {
                infoBackground.GetComponent<Image>().sprite = emptyMapSprites[1];
                mainCategoryMap1.gameObject.SetActive(false);
                mainCategoryMap2.gameObject.SetActive(true);
                mainCategoryMap3.gameObject.SetActive(false);
                if (PlayerPrefs.GetString(LanguageController.CURRENT_LANGUAGE_KEY) == "KOR")
                {
                    langController.TextByLanguage(mainCategoryMap2, langController.mapName.zigzag.Korean);
                }
                else
                {
                    langController.TextByLanguage(mainCategoryMap2, langController.mapName.zigzag.English);
                }
            }
            else
            {
                infoBackground.GetComponent<Image>().sprite = emptyMapSprites[2];
                mainCategoryMap1.gameObject.SetActive(false);
                mainCategoryMap2.gameObject.SetActive(false);
                mainCategoryMap3.gameObject.SetActive(true);
                if (PlayerPrefs.GetString(LanguageController.CURRENT_LANGUAGE_KEY) == "KOR")
                {
                    langController.TextByLanguage(mainCategoryMap3, langController.mapName.fourColor.Korean);
                }
                else
                {
                    langController.TextByLanguage(mainCategoryMap3, langController.mapName.fourColor.English);
                }
            }
            if (chooseCharacterScript.subCategory == Character.Category.Normal)
            {
                subCategoryMap1.gameObject.SetActive(true);
                subCategoryMap2.gameObject.SetActive(false);
                subCategoryMap3.gameObject.SetActive(false);
                if (PlayerPrefs.GetString(LanguageController.CURRENT_LANGUAGE_KEY) == "KOR")
                {
                    langController.TextByLanguage(subCategoryMap1, langController.mapName.normal.Korean);
                }
                else
                {
                    langController.TextByLanguage(subCategoryMap1, langController.mapName.normal.English);
                }
            }
            else if (chooseCharacterScript.subCategory == Character.Category.Zigzag)
            {
                subCategoryMap1.gameObject.SetActive(false);
                subCategoryMap2.gameObject.SetActive(true);
                subCategoryMap3.gameObject.SetActive(false);
                if (PlayerPrefs.GetString(LanguageController.CURRENT_LANGUAGE_KEY) == "KOR")
                {
                    langController.TextByLanguage(subCategoryMap2, langController.mapName.zigzag.Korean);
                }
                else
                {
                    langController.TextByLanguage(subCategoryMap2, langController.mapName.zigzag.English);
                }
            }
            else
            {
                subCategoryMap1.gameObject.SetActive(false);
                subCategoryMap2.gameObject.SetActive(false);
                subCategoryMap3.gameObject.SetActive(true);
                if (PlayerPrefs.GetString(LanguageController.CURRENT_LANGUAGE_KEY) == "KOR")
                {
                    langController.TextByLanguage(subCategoryMap3, langController.mapName.fourColor.Korean);
                }
                else
                {
                    langController.TextByLanguage(subCategoryMap3, langController.mapName.fourColor.English);
                }
            }

            if (chooseCharacterScript.isStyle.coin)
            {
                charInfo.coinType.SetActive(true);
                charInfo.coin1.SetActive(true);
                charInfo.coin2.SetActive(true);
            }
            else
            {
                charInfo.coinType.SetActive(false);
                charInfo.coin1.SetActive(false);
                charInfo.coin2.SetActive(false);
            }

            if (chooseCharacterScript.isStyle.obstacle)
            {
                charInfo.obstacleType.SetActive(true);
                charInfo.obstacle1.SetActive(true);
                charInfo.obstacle2.SetActive(true);
                charInfo.obstacle3.SetActive(true);
            }
            else
            {
                charInfo.obstacleType.SetActive(false);
                charInfo.obstacle1.SetActive(false);
                charInfo.obstacle2.SetActive(false);
                charInfo.obstacle3.SetActive(false);
            }

            if (chooseCharacterScript.isStyle.time)
            {
                charInfo.timeType.SetActive(true);
                charInfo.time1.SetActive(true);
                charInfo.time2.SetActive(true);
            }
            else
            {
                charInfo.timeType.SetActive(false);
                charInfo.time1.SetActive(false);
                charInfo.time2.SetActive(false);
            }

            if (chooseCharacterScript.isStyle.combo)
            {
                charInfo.comboType.SetActive(true);
                charInfo.combo1.SetActive(true);
                charInfo.combo2.SetActive(true);
            }
            else
            {
                charInfo.comboType.SetActive(false);
                charInfo.combo1.SetActive(false);
                charInfo.combo2.SetActive(false);
            }

            if (chooseCharacterScript.isStyle.lucky)
            {
                charInfo.luckyType.SetActive(true);
                charInfo.lucky1.SetActive(true);
            }
            else
            {
                charInfo.luckyType.SetActive(false);
                charInfo.lucky1.SetActive(false);
            }

            // One multiplay attack icon is shown per attack type; any other type hides all four.
            if (chooseCharacterScript.multiplayAbility.attackType == AttackType.Change)
            {
                charInfo.multiplayChange.SetActive(true);
                charInfo.multiplayGoBack.SetActive(false);
                charInfo.multiplayStop.SetActive(false);
                charInfo.multiplayHidden.SetActive(false);
            }
            else if (chooseCharacterScript.multiplayAbility.attackType == AttackType.GoBack)
            {
                charInfo.multiplayChange.SetActive(false);
                charInfo.multiplayGoBack.SetActive(true);
                charInfo.multiplayStop.SetActive(false);
                charInfo.multiplayHidden.SetActive(false);
            }
            else if (chooseCharacterScript.multiplayAbility.attackType == AttackType.Stop)
            {
                charInfo.multiplayChange.SetActive(false);
                charInfo.multiplayGoBack.SetActive(false);
                charInfo.multiplayStop.SetActive(true);
                charInfo.multiplayHidden.SetActive(false);
            }
            else if (chooseCharacterScript.multiplayAbility.attackType == AttackType.Hidden)
            {
                charInfo.multiplayChange.SetActive(false);
                charInfo.multiplayGoBack.SetActive(false);
                charInfo.multiplayStop.SetActive(false);
                charInfo.multiplayHidden.SetActive(true);
            }
            else
            {
                charInfo.multiplayChange.SetActive(false);
                charInfo.multiplayGoBack.SetActive(false);
                charInfo.multiplayStop.SetActive(false);
                charInfo.multiplayHidden.SetActive(false);
            }

            // Values come from the level-dependent methods, so they match the character's current
            // level, unlike the before-level-up panel.
            charInfo.ciCoin1Amount.text = (chooseCharacterScript.CoinFrequency() * 100f).ToString("N1") + " %";
            charInfo.ciCoin2Amount.text = chooseCharacterScript.CoinUp().ToString();

            charInfo.ciObstacle1Amount.text = (chooseCharacterScript.ObstacleFrequency() * 100f).ToString("N1") + " %";
            charInfo.ciObstacle2Amount.text = (chooseCharacterScript.ObstacleFrequencyIncrease() * 100f).ToString("N1") + " %";
            charInfo.ciObstacle3Amount.text = (chooseCharacterScript.MaxObstacleFrequency() * 100f).ToString("N1") + " %";

            charInfo.ciTime1Amount.text = (chooseCharacterScript.DestroyTimeIncreasePersent() * 100f).ToString("N1") + " %";
            charInfo.ciTime2Amount.text = (chooseCharacterScript.TotalTimeToDestroyPlane()).ToString("N1") + " s";

            charInfo.ciCombo1Amount.text = (chooseCharacterScript.MaximumTimeToComboDelay()).ToString("N2") + " s";
            charInfo.ciCombo2Amount.text = (chooseCharacterScript.IncreaseComboTime()).ToString("N2") + " s";

            charInfo.ciLucky1Amount.text = (chooseCharacterScript.ChestProbabilities() * 100f).ToString() + " %";

            // Shown as plain seconds with no fixed decimals.
            charInfo.multiplayDecreaseAmount.text = (chooseCharacterScript.MinusJumpFailedTime()).ToString() + " s";

            characterInfoPanel.transform.localPosition = new Vector3(0, -3000f, 0f);
            characterInfoPanel.SetActive(true);
            Hashtable positionPanel = new Hashtable();
            positionPanel.Add("ignoretimescale", true);
            positionPanel.Add("y", characterInfoPanel.GetComponent<RectTransform>().rect.height / 2f);
            positionPanel.Add("time", 0.5f);
            iTween.MoveTo(characterInfoPanel, positionPanel);
            StartCoroutine(CRCharacterInfomationSize());
        }

        /// <summary>
        /// Forces the ContentSizeFitters to re-measure after the texts change: all three are set to
        /// MinSize, then each returns to PreferredSize 0.02 s after the previous one, in the order
        /// charInfoSize, charInfoPanelSize, categoryType.
        /// </summary>
        IEnumerator CRCharacterInfomationSize()
        {
            charInfo.charInfoSize.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.MinSize;
            charInfo.charInfoPanelSize.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.MinSize;
            charInfo.categoryType.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.MinSize;
            yield return new WaitForSeconds(0.02f);
            charInfo.charInfoSize.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
            yield return new WaitForSeconds(0.02f);
            charInfo.charInfoPanelSize.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
            yield return new WaitForSeconds(0.02f);
            charInfo.categoryType.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
            yield return null;
        }

        /// <summary>
        /// Closing the panel hands control back to the character scroller.
        /// </summary>
        public void HandleExitCharacterInfomation()
        {
            characterInfoPanel.SetActive(false);
            charController.OnControl = true;
        }

        /// <summary>
        /// Long press: starts a coroutine that opens the information panel after 1.5 s of holding.
        /// </summary>
        public void HandlePointDownInfomation(string location)
        {
            ingPointDown = true;
            StartCoroutine(CRHandlePointDownInfomation(location));
        }

        /// <summary>
        /// Adds each frame's deltaTime while the press lasts and opens the panel once 1.5 s is
        /// reached. Releasing earlier clears ingPointDown through HandlePointUpInfomation, and the
        /// loop ends without opening. Example: at 60 fps about 90 frames of holding open the panel;
        /// letting go at 1.0 s opens nothing.
        /// </summary>
        IEnumerator CRHandlePointDownInfomation(string location)
        {
            bool onInfomation = false;
            while (ingPointDown)
            {
                if (pointDownTime < 1.5f)
                {
                    pointDownTime += Time.deltaTime;
                }
                else
                {
                    onInfomation = true;
                    ingPointDown = false;
                }
                yield return null;
            }

            if (onInfomation)
            {
                HandleCharacterInfomation(location);
            }
        }

        public void HandlePointDownLevelUpBeforeInfomation()
        {
            ingPointDown = true;
            StartCoroutine(CRHandlePointDownLevelUpBeforeInfomation());
        }

        /// <summary>
        /// Same long-press loop for the reward character's before-level-up panel; here
        /// pointDownTime is reset only on pointer up, not on opening.
        /// </summary>
        IEnumerator CRHandlePointDownLevelUpBeforeInfomation()
        {
            bool onInfomation = false;
            while (ingPointDown)
            {
                if (pointDownTime < 1.5f)
                {
                    pointDownTime += Time.deltaTime;
                }
                else
                {
                    onInfomation = true;
                    ingPointDown = false;
                }
                yield return null;
            }

            if (onInfomation)
            {
                HandleCharacterLevelUpBeforeInfomation();
            }
        }

        /// <summary>
        /// Pointer up resets the timer and ends any running long-press loop.
        /// </summary>
        public void HandlePointUpInfomation()
        {
            pointDownTime = 0;
            ingPointDown = false;
        }
        #endregion

        #region 캐릭터 채팅
        /// <summary>
        /// Shows the chat bubble with one of three variants and hides it after 1 s of scaled time;
        /// an unknown string leaves whichever variant was shown last.
        /// </summary>
        public void StartCharacterChating(string chat)
        {
            charChat.SetActive(true);
            switch (chat)
            {
                case "Change":
                    chatChange.SetActive(true);
                    chatGoBack.SetActive(false);
                    chatFail.SetActive(false);
                    break;
                case "Go Back":
                    chatChange.SetActive(false);
                    chatGoBack.SetActive(true);
                    chatFail.SetActive(false);
                    break;
                case "Fail":
                    chatChange.SetActive(false);
                    chatGoBack.SetActive(false);
                    chatFail.SetActive(true);
                    break;
            }
            StartCoroutine(CREndCharacterChating());
        }

        IEnumerator CREndCharacterChating()
        {
            yield return new WaitForSeconds(1f);
            charChat.SetActive(false);
        }

        #endregion

        #region 캐시 윈도우
        public void HandleEnterCashWindow()
        {
            // The window is placed 1000 pixels right of the screen centre, then moves to the
            // centre over 0.3 s of real time. Screen.width / 2 is integer division, so a width of
            // 1081 gives 540.
            cashWindow.transform.position = new Vector3((Screen.width / 2) + 1000f, cashWindow.transform.position.y, cashWindow.transform.position.z);
            cashWindow.SetActive(true);
            if (AdsPassManager.Instance.AdsPass())
            {
                displayAdsPassOn.SetActive(true);
            }
            else
            {
                displayAdsPassOn.SetActive(false);
            }
            Hashtable move = new Hashtable();
            move.Add("ignoretimescale", true);
            move.Add("x", Screen.width / 2);
            move.Add("time", 0.3f);
            iTween.MoveTo(cashWindow, move);
        }

        public void HandleExitCashWindow()
        {
            StartCoroutine(CRHandleExitCashWindow());
        }

        /// <summary>
        /// Slides back out over 0.3 s and deactivates after 0.5 s of scaled time, after the slide
        /// has ended.
        /// </summary>
        IEnumerator CRHandleExitCashWindow()
        {
            Hashtable move = new Hashtable();
            move.Add("ignoretimescale", true);
            move.Add("x", (Screen.width / 2) + 1000f);
            move.Add("time", 0.3f);
            iTween.MoveTo(cashWindow, move);
            yield return new WaitForSeconds(0.5f);
            cashWindow.SetActive(false);
        }
        #endregion

        #region 싱글 테마 구축
        /// <summary>
        /// Rebuilds the map theme under initialParent: existing children are destroyed and the
        /// current map's theme is instantiated, with any map other than Normal or Zigzag using the
        /// fourColor theme. Destroy takes effect at the end of the frame, so the old theme still
        /// exists during the frame the new one appears.
        /// </summary>
        public void CreateInitialTheme()
        {
            if (GameManager.Instance.map == Map.Normal)
            {
                foreach (Transform child in initialParent.transform)
                {
                    Destroy(child.gameObject);
                }

                GameObject prefabMap = Instantiate(GameManager.Instance.normal.mapTheme, Vector3.zero, Quaternion.identity);
                prefabMap.transform.SetParent(initialParent.transform);
            }
            else if (GameManager.Instance.map == Map.Zigzag)
            {
                foreach (Transform child in initialParent.transform)
                {
                    Destroy(child.gameObject);
                }
                GameObject prefabMap = Instantiate(GameManager.Instance.zigzag.mapTheme, Vector3.zero, Quaternion.identity);
                prefabMap.transform.SetParent(initialParent.transform);
            }
            else
            {
                foreach (Transform child in initialParent.transform)
                {
                    Destroy(child.gameObject);
                }
                GameObject prefabMap = Instantiate(GameManager.Instance.fourColor.mapTheme, Vector3.zero, Quaternion.identity);
                prefabMap.transform.SetParent(initialParent.transform);
            }
        }
        #endregion

        #region 데이터 이전

        /// <summary>
        /// Opens the data-migration window. With no linked account all four link buttons are
        /// opaque; once any account is linked they are dimmed to alpha 0.3 and the linked service's
        /// name is shown.
        /// </summary>
        public void HandleEnterDataMigration()
        {
            Image backgroundSaveFacebookButton = saveFacebookButton.GetComponent<Image>();
            Image backgroundLoadFacebookButton = loadFacebookButton.GetComponent<Image>();
            Image backgroundSaveTwitterButton = saveTwitterButton.GetComponent<Image>();
            Image backgroundLoadTwitterButton = loadTwitterButton.GetComponent<Image>();

            // Color is a struct, so these copies are edited and then assigned back below; editing
            // them alone would leave the images unchanged.
            Color currentColorSaveFacebookButton = backgroundSaveFacebookButton.color;
            Color currentColorLoadFacebookButton = backgroundLoadFacebookButton.color;
            Color currentColorSaveTwitterButton = backgroundSaveTwitterButton.color;
            Color currentColorLoadTwitterButton = backgroundLoadTwitterButton.color;

            if (FirebaseManager.Instance.interlockingCompany == InterlockingCompany.None)
            {
                currentColorSaveFacebookButton.a = 1f;
                currentColorLoadFacebookButton.a = 1f;
                currentColorSaveTwitterButton.a = 1f;
                currentColorLoadTwitterButton.a = 1f;
            }
            else
            {
                currentColorSaveFacebookButton.a = 0.3f;
                currentColorLoadFacebookButton.a = 0.3f;
                currentColorSaveTwitterButton.a = 0.3f;
                currentColorLoadTwitterButton.a = 0.3f;
            }

            if (FirebaseManager.Instance.interlockingCompany == InterlockingCompany.Facebook)
            {
                currentAuthentication.text = "Facebook";
            }
            else if (FirebaseManager.Instance.interlockingCompany == InterlockingCompany.Twitter)
            {
                currentAuthentication.text = "Twitter";
            }
            else
            {
                currentAuthentication.text = string.Empty;
            }

            backgroundSaveFacebookButton.color = currentColorSaveFacebookButton;
            backgroundLoadFacebookButton.color = currentColorLoadFacebookButton;
            backgroundSaveTwitterButton.color = currentColorSaveTwitterButton;
            backgroundLoadTwitterButton.color = currentColorLoadTwitterButton;

            ITweenEnterWindow(dataMigration);
        }

        public void HandleExitDataMigration()
        {
            ITweenExitWindow(dataMigration);
        }

        public void HandleSaveSNSAuthenticationAtFacebook()
        {
            // Already linked to the same service means there is nothing to link again.
            if (FirebaseManager.Instance.interlockingCompany == InterlockingCompany.Facebook)
            {
                return;
            }

            StartCoroutine(CRHandleSaveSNSAuthenticationAtFacebook());
        }

        /// <summary>
        /// Authenticates, then waits for FirebaseManager to report it is signed in. saving is
        /// raised before SaveAllData so the wait loop cannot pass before the save has started, and
        /// the loop then waits for the manager to clear it. isSave true makes closing the success
        /// window keep this scene.
        /// </summary>
        IEnumerator CRHandleSaveSNSAuthenticationAtFacebook()
        {
            authenticationLoading.SetActive(true);
            FirebaseManager.Instance.AuthenticationFacebook();
            while (!FirebaseManager.Instance.inFirebase)
            {
                yield return null;
            }

            if (FirebaseManager.Instance.inUnityPlayer)
            {
                FirebaseManager.Instance.inUnityPlayer = false;
            }

            FirebaseManager.Instance.saving = true;
            FirebaseManager.Instance.SaveAllData();

            while (FirebaseManager.Instance.saving)
            {
                yield return null;
            }

            authenticationLoading.SetActive(false);
            HandleExitDataMigration();
            authenticationTwitterImg.SetActive(false);
            authenticationFacebookImg.SetActive(true);
            LanguageController.Instance.TextByLanguage(authenticationSuccessText, LanguageController.Instance.authenticationSuccess.SaveAuthentication());
            isSave = true;
            HandleOpenAuthenticationSuccess();
        }

        public void HandleLoadSNSAuthenticationAtFacebook()
        {
            if (FirebaseManager.Instance.interlockingCompany == InterlockingCompany.Facebook)
            {
                return;
            }

            StartCoroutine(CRHandleLoadSNSAuthenticationAtFacebook());
        }

        /// <summary>
        /// Loading mirrors saving, then re-checks the daily reward against the loaded data before
        /// the success window opens. isSave false makes HandleCloseAuthenticationSuccess reload the
        /// Launcher scene.
        /// </summary>
        IEnumerator CRHandleLoadSNSAuthenticationAtFacebook()
        {
            authenticationLoading.SetActive(true);
            FirebaseManager.Instance.AuthenticationFacebook();
            while (!FirebaseManager.Instance.inFirebase)
            {
                yield return null;
            }

            if (FirebaseManager.Instance.inUnityPlayer)
            {
                FirebaseManager.Instance.inUnityPlayer = false;
            }

            FirebaseManager.Instance.loading = true;
            FirebaseManager.Instance.LoadUserData();

            while (FirebaseManager.Instance.loading)
            {
                yield return null;
            }

            authenticationLoading.SetActive(false);
            DailyRewardManager.Instance.CheckDailyReward();
            HandleExitDataMigration();
            authenticationTwitterImg.SetActive(false);
            authenticationFacebookImg.SetActive(true);
            LanguageController.Instance.TextByLanguage(authenticationSuccessText, LanguageController.Instance.authenticationSuccess.LoadAuthentication());
            isSave = false;
            HandleOpenAuthenticationSuccess();
        }

        public void HandleOpenAuthenticationSuccess()
        {
            ITweenEnterWindow(authenticationSuccessWindow);
        }

        public void HandleCloseAuthenticationSuccess()
        {
            ITweenExitWindow(authenticationSuccessWindow);
            // A load ends by reloading the Launcher scene as the window closes; a save only closes
            // the window.
            if (!isSave)
            {
                SceneManager.LoadScene("Launcher");
            }
        }
        #endregion

        #region 공용 판넬 설정
        // Enter and Exit Windows by ITween
        public void ITweenEnterWindow(GameObject _window)
        {
            // Slides a window up from enterOrExitDistance below its local origin by the same
            // distance, so with the defaults it starts at y -2000 and stops at 0 after 0.4 s of
            // real time.
            _window.transform.localPosition = new Vector3(0, -enterOrExitDistance, 0);
            _window.SetActive(true);
            Hashtable positionWindow = new Hashtable();
            positionWindow.Add("ignoretimescale", true);
            positionWindow.Add("y", enterOrExitDistance);
            positionWindow.Add("time", enterOrExitSpeed);
            iTween.MoveBy(_window, positionWindow);
        }

        public void ITweenExitWindow(GameObject _window)
        {
            // Moves the window down by the same distance and deactivates it once the slide's
            // duration has passed.
            Hashtable positionWindow = new Hashtable();
            positionWindow.Add("ignoretimescale", true);
            positionWindow.Add("y", -enterOrExitDistance);
            positionWindow.Add("time", enterOrExitSpeed);
            iTween.MoveBy(_window, positionWindow);

            StartCoroutine(CRITweenExitWindow(_window, enterOrExitSpeed));
        }

        /// <summary>
        /// Waits in real time, like the slide, so a window closed at time scale 0 is deactivated too.
        /// </summary>
        IEnumerator CRITweenExitWindow(GameObject _window, float time)
        {
            yield return new WaitForSecondsRealtime(time);
            _window.SetActive(false);
        }
        #endregion

        #region Option 설정 판넬 버튼 설정

        /// <summary>
        /// Opens the store listing stored in AppInfo.
        /// </summary>
        public void HandleOptionReviewButton()
        {
            Application.OpenURL(AppInfo.Instance.GooglePlayLink);
        }

        public void HandleOptionShareButton()
        {
            NativeShare.ShareText(AppInfo.Instance.GooglePlayLink);
        }

        /// <summary>
        /// Casts Social.Active to PlayGamesPlatform, so Play Games must be the active social
        /// platform or the cast throws an InvalidCastException.
        /// </summary>
        public void HandleOptionRankingButton()
        {
            ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI();
        }

        #endregion
    }
}
