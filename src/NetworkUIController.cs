/*
 * Drives the UI of the networked match scene. It switches whole groups of panels when game-state
 * events arrive, slides windows in and out with iTween, passes lobby and in-match button presses
 * to the network manager and the local player controller, and plays the round, counter and
 * screen-effect animations. The state handlers are subscribed only while the component is enabled.
 * The local player controller becomes known only when its ItsMyPlayer event fires, so every
 * in-match button handler depends on that event having arrived first. Rematch agreement travels
 * through two Photon RPCs and two flags on NetworkGameManager, and the end of a game leads through
 * an ad or ad pass into a random reward roll and a cropped screenshot for sharing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using QuasaBex;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class NetworkUIController : Photon.MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no duplicate check, so the last instance to wake is the one every caller
    /// reaches.
    /// </summary>
    public static NetworkUIController Instance;

    [HideInInspector]
    public NetworkManager networkManager;
    [HideInInspector]
    public NetworkPlayerController networkPlayerController;

    [HideInInspector]
    public bool isCreatedPlayer;

    /// <summary>
    /// PlayerPrefs key written just before the Main scene is loaded; this class stores "Normal",
    /// "Network Character List", "Network Shop" or "Network Option" under it.
    /// </summary>
    public static readonly string START_MODE = "START MODE";

    public GameObject mainCam;

    /// <summary>
    /// Camera position restored each time the Lobby state arrives.
    /// </summary>
    public Vector3 mainCamPos;

    public Color selectColor;
    public Color noSelectColor;

    public GameObject processSliderPanel;
    public Slider mySlider;
    public Slider otherSlider;
    public GameObject mySliderImage;
    public GameObject otehrSliderImage;
    public GameObject playLight;
    public GameObject onLobby;
    public GameObject onWithFriend;
    public GameObject pleaseEnterRoomName;
    public GameObject lobbyStatistics;
    public GameObject alreadyCreated;
    public GameObject setMultiplayName;
    public GameObject onRoom;
    public Sprite[] onRoomSprites;
    public GameObject player2SubPanel;
    public GameObject readyOrStartButton;
    public GameObject singlePlayButton;
    public GameObject randomMatch;
    public GameObject withFriend;
    public GameObject withFriendKickButton;
    public GameObject playExitButton;
    public GameObject withFriendButton;
    public GameObject withFriendRoomNameButton;
    public GameObject rainbowOffensiveButtonOutline;
    public GameObject offensiveDefaultOutline;

    public GameObject winOrLosePanel;
    public GameObject winPanel;
    public GameObject losePanel;
    public GameObject winConfirmButton;
    public GameObject loseConfirmButton;
    public GameObject winRematchButton;
    public GameObject loseRematchButton;

    public GameObject loading;
    public GameObject player1Image;
    public GameObject player2Image;
    public GameObject stopwatchPanel;
    public GameObject exitMessage;

    public Text player1charNote;
    public Text player1charName;
    public Text player1record;
    public Text player2charNote;
    public Text player2charName;
    public Text player2record;

    public GameObject upperUi;
    public GameObject underUi;

    public GameObject randomStartButton;
    public GameObject withFriendStartButton;

    public GameObject shopBgColor;
    public GameObject charBgColor;
    public GameObject optionBgColor;

    public GameObject rewardWindow;
    public GameObject rewardCoin;
    public GameObject rewardDice;
    public GameObject rewardGoldDice;
    public GameObject rewardPoint;
    public GameObject rewardRainbowDiamond;
    public Text rewardItemText;
    public Text rewardThankYouFor;
    public Text rewardTitle;

    public GameObject initialScreen;
    public GameObject initialScreenPlayer;

    public GameObject initialThemeParent;
    public GameObject initialTheme1;
    public GameObject initialTheme2;
    public GameObject upper;
    public GameObject randomTab;
    public GameObject withFriendTab;
    public GameObject parentPlayEnvironment;

    public Text round1MapName;
    public Text round2MapName;
    public Text round3MapName;
    public Text round1Record;
    public Text round2Record;
    public Text round3Record;
    public GameObject round1NewRecord;
    public GameObject round2NewRecord;
    public GameObject round3NewRecord;
    public Text gameEndPlayerName;
    public Text gameEndPlayerTotalRecord;

    public Color theme1Color;
    public Color theme2Color;

    public GameObject ledPanel;
    public GameObject leftRainbow;
    public GameObject rightRainbow;
    public GameObject attackedEffect;
    public AnimationClip screenEffectAnim;

    [Header("애니메이션")]
    public Animator leftButtonAnimator;
    public Animator rightButtonAnimator;
    public Animator fourButtonLeftButtonAnimator;
    public Animator fourButtonRightButtonAnimator;
    public Animator leftSecondButtonAnimator;
    public Animator rightSecondButtonAnimator;

    public GameObject networkPlayCanvas;
    public GameObject canvasButtons;
    public GameObject canvas2Button;
    public GameObject canvas4Button;
    public GameObject playButtons;

    public GameObject selectMap;

    public Text roomsStatisticsAmount;
    public Text playersStatisticsAmount;
    public Text player1Name;
    public Text player2Name;
    public Text waitingTime;
    public Text readyOrStartButtonText;
    public Text joinedRoomInfomation;
    public Text playTimer;
    public Text specialAmount;

    [Header("라운드 알림 및 카운터 통합 패널")]
    public GameObject playReadyCount;

    [Header("카운터 패널")]
    public GameObject readyCounter;
    /// <summary>
    /// Digit images for the ready counter; CRReadyCounter shows only the one at the count minus
    /// two.
    /// </summary>
    public GameObject[] readyCounterNumber;

    [Header("라운드 알림 패널")]
    public GameObject roundNotice;
    /// <summary>
    /// Round banner images, indexed by the round number minus one.
    /// </summary>
    public GameObject[] roundNumber;

    [Header("라운드 승패 여부 패널")]
    public GameObject roundWinOrLose;
    /// <summary>
    /// Index 0 is the win image and index 1 the lose image; CRRoundWinOrLose shows exactly one of
    /// them.
    /// </summary>
    public GameObject[] roundWinOrLoseSprites;

    public Animator isOffensiveFullAnimator;

    public InputField withFriendInputField;
    public InputField multiplayNameInputField;


    [Header("공격 아이템 라인 색상")]
    public Color offColor;
    public Color onColor;

    [Header("방 이름")]
    public Text roomName;
    [Header("플레이 라운드 스코어")]
    public Text playRoundScore;

    [Header("윈도우 입장 및 퇴장 속도")]
    public float enterOrExitSpeed = 0.4f;
    [Header("윈도우 입장 및 퇴장 거리")]
    public float enterOrExitDistance = 2000f;

    [HideInInspector]
    public bool payReward = false;

    /// <summary>
    /// Records which lobby path opened the map selector. When the selector closes without a game
    /// starting, this decides whether the random lobby panel or the friend-room buttons come back.
    /// </summary>
    bool isRandomMatch = false;

    [HideInInspector]
    public bool ingAd = false;

    [HideInInspector]
    public bool isAdButtonClick = false;

    /// <summary>
    /// Texture built at each game over and given to the share call; it is destroyed and replaced at
    /// the next game over.
    /// </summary>
    Texture2D captureTexture2d;

    public GameObject sharerTexture2d;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Hooks NewGameEvent to the state events of both managers, so a state change from either one
    /// drives the same panel switch. OnDisable removes the same four handlers, so a disabled or
    /// destroyed controller stops receiving these static events.
    /// </summary>
    private void OnEnable()
    {
        NetworkGameManager.NewGameEvent += NewGameEvent;
        NetworkManager.NewGameEvent += NewGameEvent;
        NetworkPlayerController.ButtonChangeEvent += ButtonChangeEvent;

        NetworkPlayerController.ItsMyPlayer += NetworkPlayerControllerSetting;
    }

    private void OnDisable()
    {
        NetworkGameManager.NewGameEvent -= NewGameEvent;
        NetworkManager.NewGameEvent -= NewGameEvent;
        NetworkPlayerController.ButtonChangeEvent -= ButtonChangeEvent;

        NetworkPlayerController.ItsMyPlayer -= NetworkPlayerControllerSetting;
    }

    /// <summary>
    /// Restores the lobby mode saved before the Main scene was left, then resets the saved value to
    /// "Random", so a later load defaults to random matching unless a leaving handler writes it
    /// again. The theme is built here directly because HandleWithFriend and HandleExitWithFriend
    /// return early when matching already equals their mode, and in that case they would not build
    /// it.
    /// </summary>
    void Start()
    {
        if (PlayerPrefs.GetString(NetworkGameManager.MULTIPLAY_MATCH) == "With Friend")
        {
            CreateInitialTheme(2);
            HandleWithFriend();
        }
        else
        {
            CreateInitialTheme(1);
            HandleExitWithFriend();
        }

        PlayerPrefs.SetString(NetworkGameManager.MULTIPLAY_MATCH, "Random");
    }

    /// <summary>
    /// Handler for ItsMyPlayer; stores the local player's controller, which every in-match button
    /// handler forwards to.
    /// </summary>
    public void NetworkPlayerControllerSetting(NetworkPlayerController _npc)
    {
        networkPlayerController = _npc;
    }

    /// <summary>
    /// Applies the panel layout for each game state. Lobby and Ready hide the play UI, Play shows
    /// it, and GameOver shows the result panel and starts the screenshot crop. Any state not listed
    /// leaves the UI untouched.
    /// </summary>
    public void NewGameEvent(NetworkGameManager.State _state)
    {
        switch (_state)
        {
            case NetworkGameManager.State.Lobby:

                // Returns the camera to its lobby spot and clears every object spawned under the
                // play environment. Destroy takes effect at the end of the frame, so destroying
                // children while iterating over them is allowed.
                mainCam.transform.position = mainCamPos;

                foreach (Transform child in Instance.parentPlayEnvironment.transform)
                {
                    Destroy(child.gameObject);
                }

                initialScreen.SetActive(true);
                initialScreenPlayer.SetActive(true);
                networkPlayCanvas.SetActive(false);
                processSliderPanel.SetActive(false);
                canvasButtons.SetActive(false);
                playButtons.SetActive(false);
                canvas2Button.SetActive(false);
                canvas4Button.SetActive(false);
                playExitButton.SetActive(false);
                winOrLosePanel.SetActive(false);
                ledPanel.SetActive(false);
                stopwatchPanel.SetActive(false);
                playLight.SetActive(false);

                NetworkGameManager.Instance.parentPlane.gameObject.SetActive(false);

                // Looks up the saved current character by English name, first in the normal list
                // and then in the unique list. It copies that character's mesh and material onto
                // the lobby preview model and makes it the current character. If a name matches
                // more than once the last match wins, and if nothing matches the preview keeps its
                // previous look.
                for (int idx = 0; idx < CharacterManager.Instance.getTotalCharacter.listNormalCharacter.Count; idx++)
                {
                    Character c = CharacterManager.Instance.getTotalCharacter.listNormalCharacter[idx].GetComponent<Character>();
                    if (c.englishName == PlayerPrefs.GetString(CharacterManager.CURRENT_CHARACTER_KEY))
                    {
                        GameObject obj = CharacterManager.Instance.getTotalCharacter.listNormalCharacter[idx];
                        Mesh mesh = obj.GetComponent<MeshFilter>().sharedMesh;
                        Material material = obj.GetComponent<Renderer>().sharedMaterial;
                        initialScreenPlayer.GetComponent<MeshFilter>().mesh = mesh;
                        initialScreenPlayer.GetComponent<MeshRenderer>().material = material;
                        CharacterManager.Instance.currentCharacter = obj;
                    }
                }

                for (int idx = 0; idx < CharacterManager.Instance.getTotalCharacter.listUniqueCharacter.Count; idx++)
                {
                    Character c = CharacterManager.Instance.getTotalCharacter.listUniqueCharacter[idx].GetComponent<Character>();
                    if (c.englishName == PlayerPrefs.GetString(CharacterManager.CURRENT_CHARACTER_KEY))
                    {
                        GameObject obj = CharacterManager.Instance.getTotalCharacter.listUniqueCharacter[idx];
                        Mesh mesh = obj.GetComponent<MeshFilter>().sharedMesh;
                        Material material = obj.GetComponent<Renderer>().sharedMaterial;
                        initialScreenPlayer.GetComponent<MeshFilter>().mesh = mesh;
                        initialScreenPlayer.GetComponent<MeshRenderer>().material = material;
                        CharacterManager.Instance.currentCharacter = obj;
                    }
                }
                break;

            // Ready hides both the play UI and the lobby panels and leaves only the play light on
            // while the match is prepared.
            case NetworkGameManager.State.Ready:
                networkPlayCanvas.SetActive(false);
                processSliderPanel.SetActive(false);
                canvasButtons.SetActive(false);
                playButtons.SetActive(false);
                canvas2Button.SetActive(false);
                canvas4Button.SetActive(false);
                playExitButton.SetActive(false);
                winOrLosePanel.SetActive(false);
                ledPanel.SetActive(false);
                stopwatchPanel.SetActive(false);
                onWithFriend.SetActive(false);
                onLobby.SetActive(false);
                initialScreen.SetActive(false);
                initialScreenPlayer.SetActive(false);
                playLight.SetActive(true);
                NetworkGameManager.Instance.parentPlane.gameObject.SetActive(false);
                break;

            case NetworkGameManager.State.Play:
                networkPlayCanvas.SetActive(true);
                canvasButtons.SetActive(true);
                processSliderPanel.SetActive(true);
                ledPanel.SetActive(true);
                stopwatchPanel.SetActive(true);
                initialScreen.SetActive(false);
                initialScreenPlayer.SetActive(false);
                playLight.SetActive(true);

                // The four-button layout replaces the two-button one when applyFourButton says so;
                // exactly one of the two canvases is left active.
                if (NetworkGameManager.Instance.applyFourButton())
                {
                    canvas2Button.SetActive(false);
                    canvas4Button.SetActive(true);
                }
                else
                {
                    canvas2Button.SetActive(true);
                    canvas4Button.SetActive(false);
                }

                // Tints the top and bottom bars with the current map's color; a map value outside
                // these three cases keeps the previous tint.
                switch (NetworkGameManager.Instance.gameMap)
                {
                    case NetworkGameManager.GameMap.Normal:
                        upperUi.GetComponent<Image>().color = NetworkGameManager.Instance.normalMap.mapColor;
                        underUi.GetComponent<Image>().color = NetworkGameManager.Instance.normalMap.mapColor;
                        break;
                    case NetworkGameManager.GameMap.Zigzag:
                        upperUi.GetComponent<Image>().color = NetworkGameManager.Instance.zigzagMap.mapColor;
                        underUi.GetComponent<Image>().color = NetworkGameManager.Instance.zigzagMap.mapColor;
                        break;
                    case NetworkGameManager.GameMap.FourColor:
                        upperUi.GetComponent<Image>().color = NetworkGameManager.Instance.fourColorMap.mapColor;
                        underUi.GetComponent<Image>().color = NetworkGameManager.Instance.fourColorMap.mapColor;
                        break;
                }

                winOrLosePanel.SetActive(false);
                break;

            // GameOver keeps the progress sliders visible beside the result panel and starts
            // waiting for the screenshot that the share button uses.
            case NetworkGameManager.State.GameOver:
                winOrLosePanel.SetActive(true);
                networkPlayCanvas.SetActive(true);
                playButtons.SetActive(false);
                canvas2Button.SetActive(false);
                canvas4Button.SetActive(false);
                playExitButton.SetActive(false);
                processSliderPanel.SetActive(true);
                ledPanel.SetActive(false);
                stopwatchPanel.SetActive(false);
                initialScreen.SetActive(false);
                initialScreenPlayer.SetActive(false);
                playLight.SetActive(true);
                InsertTexture2D();
                break;
        }
    }

    /// <summary>
    /// Starts the random-match path. It marks matching as Random, shows the random variant of the
    /// map selector and slides it in from the left, for example from x -2000 to 0 over 0.4 seconds.
    /// The tween ignores the time scale, so it still plays while the game is paused.
    /// </summary>
    public void HandleJoinRandomRoom()
    {
        NetworkGameManager.Instance.matching = NetworkGameManager.Matching.Random;
        isRandomMatch = true;
        randomMatch.SetActive(true);
        withFriend.SetActive(false);
        onLobby.SetActive(false);

        selectMap.transform.localPosition = new Vector3(-enterOrExitDistance, 0f, 0f);
        selectMap.SetActive(true);
        iTween.MoveBy(selectMap, iTween.Hash("ignoretimescale", true, "x", enterOrExitDistance, "time", enterOrExitSpeed));
    }

    /// <summary>
    /// Switches the lobby to the friend-room panel and its theme; a repeated call while already in
    /// WithFriend mode does nothing.
    /// </summary>
    public void HandleWithFriend()
    {
        if (NetworkGameManager.Instance.matching == NetworkGameManager.Matching.WithFriend)
        {
            return;
        }

        NetworkGameManager.Instance.matching = NetworkGameManager.Matching.WithFriend;

        onLobby.SetActive(false);
        onWithFriend.SetActive(true);
        selectMap.SetActive(false);
        CreateInitialTheme(2);
    }

    /// <summary>
    /// Mirror of HandleWithFriend for the random lobby, and it also restores the single-play
    /// button; it does nothing when matching is already Random.
    /// </summary>
    public void HandleExitWithFriend()
    {
        if (NetworkGameManager.Instance.matching == NetworkGameManager.Matching.Random)
        {
            return;
        }

        NetworkGameManager.Instance.matching = NetworkGameManager.Matching.Random;

        onLobby.SetActive(true);
        singlePlayButton.SetActive(true);
        onWithFriend.SetActive(false);
        selectMap.SetActive(false);
        CreateInitialTheme(1);
    }

    /// <summary>
    /// Opens the map selector for a friend room, but only once a room name is typed; with an empty
    /// field it shows the prompt window instead. isRandomMatch is cleared first in either case. As
    /// a result, closing the selector later restores the friend-room buttons, which stay hidden
    /// while the selector is open.
    /// </summary>
    public void HandleWithFriendJoinOrCreate()
    {
        isRandomMatch = false;
        string roomName = withFriendInputField.text;

        if (roomName == string.Empty)
        {
            HandlePleaseEnterRoomName();
            return;
        }

        randomMatch.SetActive(false);
        withFriend.SetActive(true);
        withFriendButton.SetActive(false);
        withFriendRoomNameButton.SetActive(false);

        selectMap.transform.localPosition = new Vector3(-enterOrExitDistance, 0f, 0f);
        selectMap.SetActive(true);
        iTween.MoveBy(selectMap, iTween.Hash("ignoretimescale", true, "x", enterOrExitDistance, "time", enterOrExitSpeed));
    }

    /// <summary>
    /// Places the prompt below the view by enterOrExitDistance and slides it up to local zero.
    /// </summary>
    public void HandlePleaseEnterRoomName()
    {
        pleaseEnterRoomName.transform.localPosition = new Vector3(0f, -enterOrExitDistance, 0f);

        pleaseEnterRoomName.SetActive(true);
        iTween.MoveBy(pleaseEnterRoomName, iTween.Hash("ignoretimescale", true, "y", enterOrExitDistance, "time", enterOrExitSpeed));
    }

    /// <summary>
    /// Slides the prompt back down and deactivates it after the same duration, so the slide stays
    /// visible.
    /// </summary>
    public void HandleExitPleaseEnterRoomName()
    {
        iTween.MoveBy(pleaseEnterRoomName, iTween.Hash("ignoretimescale", true, "y", -enterOrExitDistance, "time", enterOrExitSpeed));
        StartCoroutine(CRHandleExitPleaseEnterRoomName(enterOrExitSpeed));
    }

    IEnumerator CRHandleExitPleaseEnterRoomName(float time)
    {
        yield return new WaitForSeconds(time);
        pleaseEnterRoomName.SetActive(false);
    }

    /// <summary>
    /// Slides the map selector back out to the left. gameStart is true when a match request
    /// follows; in that case the lobby controls stay hidden after the selector is deactivated.
    /// </summary>
    public void HandleExitSelectMap(bool gameStart = false)
    {
        iTween.MoveBy(selectMap, iTween.Hash("ignoretimescale", true, "x", -enterOrExitDistance, "time", enterOrExitSpeed));
        StartCoroutine(CRHandleExitSelectMap(enterOrExitSpeed, gameStart));
    }

    IEnumerator CRHandleExitSelectMap(float time, bool gameStart)
    {
        yield return new WaitForSeconds(time);
        selectMap.SetActive(false);

        if (!gameStart)
        {
            if (isRandomMatch)
            {
                onLobby.SetActive(true);
            }
            else
            {
                withFriendButton.SetActive(true);
                withFriendRoomNameButton.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The selector is sent out with gameStart true before the network manager is asked to join or
    /// create a random room, so the lobby is not restored over the match that is starting.
    /// </summary>
    public void HandleRandomMatchButton()
    {
        HandleExitSelectMap(true);
        networkManager.RandomMatchingJoinOrCreateRoom();
    }

    /// <summary>
    /// Sends the typed friend-room name to the network manager. The name was checked as non-empty
    /// when the selector opened, but the field is read again here.
    /// </summary>
    public void HandleWithFriendGoMatchButton()
    {
        HandleExitSelectMap(true);
        networkManager.WithFriendGoMatch(withFriendInputField.text);
    }

    /// <summary>
    /// General slide-in for a small message window passed in from the UI, using the same offset and
    /// speed as the other windows.
    /// </summary>
    public void HandleSmallMessage(GameObject message)
    {
        message.transform.localPosition = new Vector3(0f, -enterOrExitDistance, 0f);

        message.SetActive(true);
        iTween.MoveBy(message, iTween.Hash("ignoretimescale", true, "y", enterOrExitDistance, "time", enterOrExitSpeed));
    }

    /// <summary>
    /// Dismissing a small message always leaves the current room first, then slides the message
    /// down and deactivates it after the slide.
    /// </summary>
    public void HandleExitSmallMessage(GameObject message)
    {
        HandleLeaveRoom();
        iTween.MoveBy(message, iTween.Hash("ignoretimescale", true, "y", -enterOrExitDistance, "time", enterOrExitSpeed));
        StartCoroutine(CRHandleExitSmallMessage(enterOrExitSpeed, message));
    }

    IEnumerator CRHandleExitSmallMessage(float time, GameObject message)
    {
        yield return new WaitForSeconds(time);
        message.SetActive(false);
    }

    /// <summary>
    /// Opens the name window with the field prefilled from NetworkGameManager's current multiplayer
    /// name.
    /// </summary>
    public void HandleSetMultiplayName()
    {
        setMultiplayName.transform.localPosition = new Vector3(0f, -enterOrExitDistance, 0f);

        setMultiplayName.SetActive(true);
        iTween.MoveBy(setMultiplayName, iTween.Hash("ignoretimescale", true, "y", enterOrExitDistance, "time", enterOrExitSpeed));
        multiplayNameInputField.text = NetworkGameManager.Instance.MyPlayerName();
    }

    /// <summary>
    /// Closes the name window without saving; an empty field keeps it open.
    /// </summary>
    public void HandleExitSetMultiplayName()
    {
        if (multiplayNameInputField.text == string.Empty)
        {
            return;
        }

        iTween.MoveBy(setMultiplayName, iTween.Hash("ignoretimescale", true, "y", -enterOrExitDistance, "time", enterOrExitSpeed));
        StartCoroutine(CRHandleExitSetMultiplayName(enterOrExitSpeed));
    }

    IEnumerator CRHandleExitSetMultiplayName(float time)
    {
        yield return new WaitForSeconds(time);
        setMultiplayName.SetActive(false);
    }

    /// <summary>
    /// Closes the name window and stores the typed name under MULTIPLAYNAME_KEY; an empty field
    /// keeps the window open and saves nothing.
    /// </summary>
    public void HandleSaveExitSetMultiplayName()
    {
        if (multiplayNameInputField.text == string.Empty)
        {
            return;
        }

        iTween.MoveBy(setMultiplayName, iTween.Hash("ignoretimescale", true, "y", -enterOrExitDistance, "time", enterOrExitSpeed));
        StartCoroutine(CRHandleSaveExitSetMultiplayName(enterOrExitSpeed));
        PlayerPrefs.SetString(NetworkGameManager.MULTIPLAYNAME_KEY, multiplayNameInputField.text);
    }

    IEnumerator CRHandleSaveExitSetMultiplayName(float time)
    {
        yield return new WaitForSeconds(time);
        setMultiplayName.SetActive(false);
    }

    /// <summary>
    /// Leaves the Photon room and returns to the lobby panel that matches the current matching
    /// mode. It also slides the quit confirmation down and clears the spawned environment objects
    /// and their prefabs, so the next match starts from empty parents.
    /// </summary>
    public void HandleLeaveRoom()
    {
        if (onRoom.activeSelf)
        {
            onRoom.SetActive(false);
        }

        networkManager.LeaveRoom();

        HandleExitMessageWindow();

        foreach (Transform child in NetworkGameManager.Instance.parentEnvironment.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (Transform child in NetworkGameManager.Instance.parentEnvironmentPrefabs.transform)
        {
            Destroy(child.gameObject);
        }

        if (NetworkGameManager.Instance.matching == NetworkGameManager.Matching.Random)
        {
            onLobby.SetActive(true);
            lobbyStatistics.SetActive(true);
            singlePlayButton.SetActive(true);
        }
        else if (NetworkGameManager.Instance.matching == NetworkGameManager.Matching.WithFriend)
        {
            withFriendButton.SetActive(true);
            withFriendRoomNameButton.SetActive(true);
            onWithFriend.SetActive(true);
        }
    }

    /// <summary>
    /// Lobby button on the end screen; ingAd blocks repeated presses. The waiting coroutine starts
    /// first, sees ingAd still true at its first step, and yields. With an ad pass, AfterAdsReward
    /// clears ingAd at once and the room is left on the next frame. Without a pass, a reward ad is
    /// shown and the wait lasts until ingAd is set false; in this class only AfterAdsReward does
    /// that.
    /// </summary>
    public void HandleGoLobbyButtonInGameEnd()
    {
        if (ingAd)
        {
            return;
        }

        ingAd = true;

        StartCoroutine(CRHandleGoLobbyButtonInGameEnd());

        if (!AdsPassManager.Instance.AdsPass())
        {
            AdMobManager.Instance.ShowRewardAd(false);
        }
        else
        {
            AfterAdsReward();
        }
    }

    /// <summary>
    /// Checks once per frame until the ad flow ends, then leaves the room.
    /// </summary>
    IEnumerator CRHandleGoLobbyButtonInGameEnd()
    {
        while (ingAd)
        {
            yield return null;
        }

        HandleLeaveRoom();
    }

    /// <summary>
    /// Confirm button on the end screen. It runs the same ad and reward flow as the lobby button,
    /// but ends in a solo rematch instead of leaving the room.
    /// </summary>
    public void HandleConfirmButtonInGameEnd()
    {
        if (ingAd)
        {
            return;
        }

        ingAd = true;

        StartCoroutine(CRHandleConfirmButtonInGameEnd());

        if (!AdsPassManager.Instance.AdsPass())
        {
            AdMobManager.Instance.ShowRewardAd(false);
        }
        else
        {
            AfterAdsReward();
        }
    }

    IEnumerator CRHandleConfirmButtonInGameEnd()
    {
        while (ingAd)
        {
            yield return null;
        }
        
        HandleSoloRematch();
    }

    /// <summary>
    /// Slides the confirmation window for quitting a match up into view.
    /// </summary>
    public void HandleExitPlayGame()
    {
        exitMessage.transform.localPosition = new Vector3(0f, -enterOrExitDistance, 0f);

        exitMessage.SetActive(true);
        iTween.MoveBy(exitMessage, iTween.Hash("ignoretimescale", true, "y", enterOrExitDistance, "time", enterOrExitSpeed));
    }

    /// <summary>
    /// Slides the quit confirmation down and deactivates it after the slide; HandleLeaveRoom calls
    /// this as well.
    /// </summary>
    public void HandleExitMessageWindow()
    {
        iTween.MoveBy(exitMessage, iTween.Hash("ignoretimescale", true, "y", -enterOrExitDistance, "time", enterOrExitSpeed));
        StartCoroutine(CRHandleExitPlayGame(enterOrExitSpeed));
    }

    IEnumerator CRHandleExitPlayGame(float time)
    {
        yield return new WaitForSeconds(time);
        exitMessage.SetActive(false);
    }

    /// <summary>
    /// Rematch with no agreement step. It hides the room panel, asks the network manager for the
    /// rematch room, removes all networked objects and clears the local environment parents.
    /// </summary>
    public void HandleSoloRematch()
    {
        if (onRoom.activeSelf)
        {
            onRoom.SetActive(false);
        }

        networkManager.OnRematchRoom();
        PhotonNetwork.DestroyAll();
        
        foreach (Transform child in NetworkGameManager.Instance.parentEnvironment.transform)
        {            
            Destroy(child.gameObject);
        }

        foreach (Transform child in NetworkGameManager.Instance.parentEnvironmentPrefabs.transform)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Requests a rematch against the other player. The first RPC marks otherRematch on the remote
    /// side only; the second runs RPCHandleRematch everywhere, and it proceeds only where both
    /// flags are set. For example, if player A presses first, otherRematch is false on A and
    /// myRematch is false on B, so nothing happens. When B presses, both clients hold both flags
    /// and the rematch starts. The local environment is cleared on every press either way.
    /// </summary>
    public void HandleRematch()
    {
        NetworkGameManager.Instance.myRematch = true;
        photonView.RPC("OtherRematchButton", PhotonTargets.Others);

        photonView.RPC("RPCHandleRematch", PhotonTargets.All);

        foreach (Transform child in NetworkGameManager.Instance.parentEnvironment.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (Transform child in NetworkGameManager.Instance.parentEnvironmentPrefabs.transform)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Received from the other player; records that they want a rematch.
    /// </summary>
    [PunRPC]
    public void OtherRematchButton()
    {
        NetworkGameManager.Instance.otherRematch = true;
    }

    /// <summary>
    /// Runs on every client after any rematch press and does nothing until both this client and the
    /// other player have asked.
    /// </summary>
    [PunRPC]
    public void RPCHandleRematch()
    {
        if (!NetworkGameManager.Instance.otherRematch || !NetworkGameManager.Instance.myRematch)
        {
            return;
        }

        if (onRoom.activeSelf)
        {
            onRoom.SetActive(false);
        }

        networkManager.OnRematchRoom();
        // In dual mode only the master client removes the networked objects; otherwise every
        // client calls DestroyAll.
        if (NetworkGameManager.Instance.isDual)
        {
            if (PhotonNetwork.isMasterClient)
                PhotonNetwork.DestroyAll();
        }
        else
        {
            PhotonNetwork.DestroyAll();
        }
    }

    public void HandleReadyOrStartButton()
    {
        networkManager.PlayerReadyOrStart();
    }

    /// <summary>
    /// Only the room's master client may kick; presses from other clients are ignored.
    /// </summary>
    public void HandleWithFriendKickButton()
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }

        networkManager.WithFriendKick();
    }

    /// <summary>
    /// On release the held flag is cleared before anything else, so it resets even while a special
    /// move blocks the click. With reversalButton set, the left button sends the right-hand action
    /// and the right button the left-hand one.
    /// </summary>
    public void HandleLeftButtonPointUp()
    {
        networkPlayerController.ingLeftButtonHitted = false;

        if (networkPlayerController.ingSpecial)
        {
            return;
        }

        if (!NetworkGameManager.Instance.reversalButton)
        {
            networkPlayerController.ButtonClick("LeftButton");
        }
        else
        {
            networkPlayerController.ButtonClick("RightButton");
        }
    }

    /// <summary>
    /// Marks the left button as held from press until release.
    /// </summary>
    public void HandleLeftButtonPointDown()
    {
        networkPlayerController.ingLeftButtonHitted = true;
    }

    /// <summary>
    /// Same as the left release with the sides swapped: RightButton normally, LeftButton when
    /// reversalButton is set.
    /// </summary>
    public void HandleRightButtonPointUp()
    {
        networkPlayerController.ingRightButtonHitted = false;
        if (networkPlayerController.ingSpecial)
        {
            return;
        }

        if (!NetworkGameManager.Instance.reversalButton)
        {
            networkPlayerController.ButtonClick("RightButton");
        }
        else
        {
            networkPlayerController.ButtonClick("LeftButton");
        }
    }

    public void HandleRightButtonPointDown()
    {
        networkPlayerController.ingRightButtonHitted = true;
    }

    /// <summary>
    /// Plays the change effect on the buttons of the active layout: four animators for the
    /// four-button layout, two otherwise.
    /// </summary>
    private void ButtonChangeEvent()
    {
        if (NetworkGameManager.Instance.applyFourButton())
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
    /// Starts the ready counter animation; _count picks the digit shown and _time sets how long the
    /// sequence runs.
    /// </summary>
    public void ReadyCounter(int _count, float _time)
    {
        StartCoroutine(CRReadyCounter(_count, _time));
    }

    /// <summary>
    /// Shows only the digit at index _count minus two, so a count of 3 shows readyCounterNumber[1],
    /// and a count with no matching index hides them all. The panel starts 1.5 screen widths to the
    /// right, moves to the centre, holds, then moves 1.5 widths to the left and is hidden. The move
    /// in happens during the hold wait. With _time 1.0 it arrives at 0.2 s, leaves at 0.6 s and is
    /// hidden at 0.8 s.
    /// </summary>
    IEnumerator CRReadyCounter(int _count, float _time)
    {
        float moveTime = 0.2f;

        for (int idx = 0; idx < readyCounterNumber.Length; idx++)
        {
            if (idx == _count - 2)
            {
                readyCounterNumber[idx].SetActive(true);
            }
            else
            {
                readyCounterNumber[idx].SetActive(false);
            }
        }

        roundNotice.SetActive(false);
        readyCounter.SetActive(true);
        readyCounter.transform.position = new Vector3(Screen.width * 1.5f, readyCounter.transform.position.y, readyCounter.transform.position.z);

        Hashtable InCounterEffect = new Hashtable();
        InCounterEffect.Add("ignoretimescale", true);
        // Screen.width / 2 is integer division, so a screen 1081 pixels wide gives 540.
        InCounterEffect.Add("x", Screen.width / 2);
        InCounterEffect.Add("time", moveTime);
        InCounterEffect.Add("easetype", iTween.EaseType.easeInQuad);

        iTween.MoveTo(readyCounter.gameObject, InCounterEffect);



        yield return new WaitForSeconds(_time - moveTime * 2);



        Hashtable OutCounterEffect = new Hashtable();
        OutCounterEffect.Add("ignoretimescale", true);
        OutCounterEffect.Add("x", Screen.width * -1.5f);
        OutCounterEffect.Add("time", moveTime);
        OutCounterEffect.Add("easetype", iTween.EaseType.easeInQuad);

        iTween.MoveTo(readyCounter.gameObject, OutCounterEffect);

        yield return new WaitForSeconds(moveTime);

        readyCounter.SetActive(false);
    }

    /// <summary>
    /// Starts the round banner animation for _round, which selects roundNumber[_round - 1].
    /// </summary>
    public void RoundNotice(int _round, float _time)
    {
        StartCoroutine(CRRoundNotice(_round, _time));
    }

    /// <summary>
    /// Same slide sequence as the ready counter, with 0.25 s moves, and the counter is hidden first
    /// so the two banners never overlap. With _time 2.0 the banner is centred from 0.25 s until 1.5
    /// s and hidden at 1.75 s.
    /// </summary>
    IEnumerator CRRoundNotice(int _round, float _time)
    {
        float moveTime = 0.25f;

        for (int idx = 0; idx < roundNumber.Length; idx++)
        {
            if (idx == _round - 1)
            {
                roundNumber[idx].SetActive(true);
            }
            else
            {
                roundNumber[idx].SetActive(false);
            }
        }

        readyCounter.SetActive(false);
        roundNotice.SetActive(true);
        roundNotice.transform.position = new Vector3(Screen.width * 1.5f, roundNotice.transform.position.y, roundNotice.transform.position.z);

        Hashtable InCounterEffect = new Hashtable();
        InCounterEffect.Add("ignoretimescale", true);
        InCounterEffect.Add("x", Screen.width / 2);
        InCounterEffect.Add("time", moveTime);
        InCounterEffect.Add("easetype", iTween.EaseType.easeInQuad);

        iTween.MoveTo(roundNotice.gameObject, InCounterEffect);



        yield return new WaitForSeconds(_time - moveTime * 2);



        Hashtable OutCounterEffect = new Hashtable();
        OutCounterEffect.Add("ignoretimescale", true);
        OutCounterEffect.Add("x", Screen.width * -1.5f);
        OutCounterEffect.Add("time", moveTime);
        OutCounterEffect.Add("easetype", iTween.EaseType.easeInQuad);

        iTween.MoveTo(roundNotice.gameObject, OutCounterEffect);

        yield return new WaitForSeconds(moveTime);

        roundNotice.SetActive(false);
    }

    /// <summary>
    /// Starts the round result banner after waiting _delay seconds.
    /// </summary>
    public void RoundWinOrLose(bool win, float _time, float _delay)
    {
        StartCoroutine(CRRoundWinOrLose(win, _time, _delay));
    }

    /// <summary>
    /// Uses 0.1 s moves after the initial delay. With _delay 0.5 and _time 1.0, the banner appears
    /// at 0.5 s, starts leaving at 1.3 s and is hidden at 1.4 s.
    /// </summary>
    IEnumerator CRRoundWinOrLose(bool win, float _time, float _delay)
    {
        float moveTime = 0.1f;

        yield return new WaitForSeconds(_delay);

        if (win)
        {
            roundWinOrLoseSprites[0].SetActive(true);
            roundWinOrLoseSprites[1].SetActive(false);
        }
        else
        {
            roundWinOrLoseSprites[0].SetActive(false);
            roundWinOrLoseSprites[1].SetActive(true);
        }

        roundWinOrLose.SetActive(true);
        roundWinOrLose.transform.position = new Vector3(Screen.width * 1.5f, roundWinOrLose.transform.position.y, roundWinOrLose.transform.position.z);

        Hashtable InCounterEffect = new Hashtable();
        InCounterEffect.Add("ignoretimescale", true);
        InCounterEffect.Add("x", Screen.width / 2);
        InCounterEffect.Add("time", moveTime);
        InCounterEffect.Add("easetype", iTween.EaseType.easeInQuad);

        iTween.MoveTo(roundWinOrLose.gameObject, InCounterEffect);



        yield return new WaitForSeconds(_time - moveTime * 2);



        Hashtable OutCounterEffect = new Hashtable();
        OutCounterEffect.Add("ignoretimescale", true);
        OutCounterEffect.Add("x", Screen.width * -1.5f);
        OutCounterEffect.Add("time", moveTime);
        OutCounterEffect.Add("easetype", iTween.EaseType.easeInQuad);

        iTween.MoveTo(roundWinOrLose.gameObject, OutCounterEffect);

        yield return new WaitForSeconds(moveTime);

        roundWinOrLose.SetActive(false);
    }

    /// <summary>
    /// Stores Normal as the start mode and loads the Main scene. The scene switch completes on a
    /// later frame, so the disconnect that follows still runs from here.
    /// </summary>
    public void HandleSingleplay()
    {
        PlayerPrefs.SetString(NetworkUIController.START_MODE, "Normal");
        SceneManager.LoadScene("Main");

        PhotonNetwork.Disconnect();
    }

    /// <summary>
    /// Lights the attack indicator only when the player holds at least one item and either of the
    /// character's two categories matches the current map. Any map other than Normal or Zigzag is
    /// checked against FourColor. HandleAttackButton applies the same rule before spending an item.
    /// </summary>
    public void CheckOffensiveButtonLight()
    {
        if (networkPlayerController.itemAvailableCount <= 0)
        {
            isOffensiveFullAnimator.SetBool("Can Attack", false);
            return;
        }

        if (NetworkGameManager.Instance.gameMap == NetworkGameManager.GameMap.Normal)
        {
            if (networkPlayerController.characterMainCategory == NetworkPlayerController.Category.Normal ||
                networkPlayerController.characterSubCategory == NetworkPlayerController.Category.Normal)
                isOffensiveFullAnimator.SetBool("Can Attack", true);
            else
                isOffensiveFullAnimator.SetBool("Can Attack", false);
        }
        else if (NetworkGameManager.Instance.gameMap == NetworkGameManager.GameMap.Zigzag)
        {
            if (networkPlayerController.characterMainCategory == NetworkPlayerController.Category.Zigzag ||
                networkPlayerController.characterSubCategory == NetworkPlayerController.Category.Zigzag)
                isOffensiveFullAnimator.SetBool("Can Attack", true);
            else
                isOffensiveFullAnimator.SetBool("Can Attack", false);
        }
        else
        {
            if (networkPlayerController.characterMainCategory == NetworkPlayerController.Category.FourColor ||
                networkPlayerController.characterSubCategory == NetworkPlayerController.Category.FourColor)
                isOffensiveFullAnimator.SetBool("Can Attack", true);
            else
                isOffensiveFullAnimator.SetBool("Can Attack", false);
        }
    }

    /// <summary>
    /// Spends one item and attacks the other player when the same rule as CheckOffensiveButtonLight
    /// allows it.
    /// </summary>
    public void HandleAttackButton()
    {
        if (networkPlayerController.itemAvailableCount <= 0)
        {
            return;
        }

        if (NetworkGameManager.Instance.gameMap == NetworkGameManager.GameMap.Normal)
        {
            if (networkPlayerController.characterMainCategory != NetworkPlayerController.Category.Normal &&
                networkPlayerController.characterSubCategory != NetworkPlayerController.Category.Normal)
                return;
        }
        else if (NetworkGameManager.Instance.gameMap == NetworkGameManager.GameMap.Zigzag)
        {
            if (networkPlayerController.characterMainCategory != NetworkPlayerController.Category.Zigzag &&
                networkPlayerController.characterSubCategory != NetworkPlayerController.Category.Zigzag)
                return;
        }
        else
        {
            if (networkPlayerController.characterMainCategory != NetworkPlayerController.Category.FourColor &&
                networkPlayerController.characterSubCategory != NetworkPlayerController.Category.FourColor)
                return;
        }

        // The local count drops and one item is removed from ItemManager before the attack is
        // sent. The text then shows the new amount, and the indicator turns off once the count
        // reaches zero.
        networkPlayerController.itemAvailableCount -= 1;
        ItemManager.Instance.RemovePopgun(1);
        specialAmount.text = networkPlayerController.itemAvailableCount.ToString();
        NetworkGameManager.Instance.AttackOtherPlayer();
        CheckOffensiveButtonLight();
    }

    /// <summary>
    /// Leaves the match scene for the character list in Main. It stores the start mode and the
    /// current matching mode, so Start can restore the right lobby on return, then disconnects and
    /// loads Main.
    /// </summary>
    public void HandleNetworkCharacterList()
    {
        PlayerPrefs.SetString(NetworkUIController.START_MODE, "Network Character List");
        PhotonNetwork.Disconnect();
        if (NetworkGameManager.Instance.matching == NetworkGameManager.Matching.Random)
        {
            PlayerPrefs.SetString(NetworkGameManager.MULTIPLAY_MATCH, "Random");
        }
        else if (NetworkGameManager.Instance.matching == NetworkGameManager.Matching.WithFriend)
        {
            PlayerPrefs.SetString(NetworkGameManager.MULTIPLAY_MATCH, "With Friend");
        }
        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// Same sequence as HandleNetworkCharacterList, with the shop start mode.
    /// </summary>
    public void HandleNetworkShop()
    {
        PlayerPrefs.SetString(NetworkUIController.START_MODE, "Network Shop");
        PhotonNetwork.Disconnect();
        if (NetworkGameManager.Instance.matching == NetworkGameManager.Matching.Random)
        {
            PlayerPrefs.SetString(NetworkGameManager.MULTIPLAY_MATCH, "Random");
        }
        else if (NetworkGameManager.Instance.matching == NetworkGameManager.Matching.WithFriend)
        {
            PlayerPrefs.SetString(NetworkGameManager.MULTIPLAY_MATCH, "With Friend");
        }
        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// Same sequence as HandleNetworkCharacterList, with the option start mode.
    /// </summary>
    public void HandleNetworkOption()
    {
        PlayerPrefs.SetString(NetworkUIController.START_MODE, "Network Option");
        PhotonNetwork.Disconnect();
        if (NetworkGameManager.Instance.matching == NetworkGameManager.Matching.Random)
        {
            PlayerPrefs.SetString(NetworkGameManager.MULTIPLAY_MATCH, "Random");
        }
        else if (NetworkGameManager.Instance.matching == NetworkGameManager.Matching.WithFriend)
        {
            PlayerPrefs.SetString(NetworkGameManager.MULTIPLAY_MATCH, "With Friend");
        }
        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// Shows one of three speech bubbles over the local character and hides the bubble after one
    /// second. An unknown chat string shows the bubble with its children left as they were. Each
    /// call starts its own timer, so a bubble from a second call made within the same second is
    /// hidden by the first call's timer.
    /// </summary>
    public void StartCharacterChating(string chat)
    {
        networkPlayerController.charChat.SetActive(true);

        switch (chat)
        {
            case "Change":
                networkPlayerController.chatChange.SetActive(true);
                networkPlayerController.chatGoBack.SetActive(false);
                networkPlayerController.chatFail.SetActive(false);
                break;
            case "Go Back":
                networkPlayerController.chatChange.SetActive(false);
                networkPlayerController.chatGoBack.SetActive(true);
                networkPlayerController.chatFail.SetActive(false);
                break;
            case "Fail":
                networkPlayerController.chatChange.SetActive(false);
                networkPlayerController.chatGoBack.SetActive(false);
                networkPlayerController.chatFail.SetActive(true);
                break;
        }

        StartCoroutine(CREndCharacterChating());
    }

    IEnumerator CREndCharacterChating()
    {
        yield return new WaitForSeconds(1);
        networkPlayerController.charChat.SetActive(false);
    }

    /// <summary>
    /// Runs a named screen effect; any other name does nothing.
    /// </summary>
    public void ScreenEffect(string effectStyle)
    {
        switch (effectStyle)
        {
            case "Rainbow":
                StartCoroutine(CRRainbowScreenEffect());
                break;

            case "Red Alert":
                StartCoroutine(CRRedAlertOrGreenLightScreenEffect());
                break;
        }
    }

    /// <summary>
    /// Resets both rainbow images to empty with fill origins 0 and 1. It then tweens their fill
    /// from 0 to 1 over 0.25 s and back to 0 over the next 0.25 s before hiding them. iTween
    /// reports each step by calling RainbowScreenEffect on this object by name, so that method name
    /// must stay as it is.
    /// </summary>
    IEnumerator CRRainbowScreenEffect()
    {
        leftRainbow.SetActive(true);
        rightRainbow.SetActive(true);

        leftRainbow.GetComponent<Image>().fillOrigin = 0;
        rightRainbow.GetComponent<Image>().fillOrigin = 1;
        leftRainbow.GetComponent<Image>().fillAmount = 0;
        rightRainbow.GetComponent<Image>().fillAmount = 0;

        Hashtable startRainbowHash = new Hashtable();
        startRainbowHash.Add("ignoretimescale", true);
        startRainbowHash.Add("from", 0);
        startRainbowHash.Add("to", 1);
        startRainbowHash.Add("time", 0.25f);
        startRainbowHash.Add("onupdate", "RainbowScreenEffect");

        iTween.ValueTo(gameObject, startRainbowHash);

        yield return new WaitForSeconds(0.25f);

        Hashtable endRainbowHash = new Hashtable();
        endRainbowHash.Add("ignoretimescale", true);
        endRainbowHash.Add("from", 1);
        endRainbowHash.Add("to", 0);
        endRainbowHash.Add("time", 0.25f);
        endRainbowHash.Add("onupdate", "RainbowScreenEffect");

        iTween.ValueTo(gameObject, endRainbowHash);

        yield return new WaitForSeconds(0.25f);

        leftRainbow.SetActive(false);
        rightRainbow.SetActive(false);
    }

    /// <summary>
    /// Callback for the rainbow tween; applies the same fill amount to both sides.
    /// </summary>
    void RainbowScreenEffect(float fillAmount)
    {
        leftRainbow.GetComponent<Image>().fillAmount = fillAmount;
        rightRainbow.GetComponent<Image>().fillAmount = fillAmount;
    }

    /// <summary>
    /// Shows the attacked overlay, plays its animation from the start and hides it after
    /// screenEffectAnim's length, so that clip's length sets how long the overlay stays.
    /// </summary>
    IEnumerator CRRedAlertOrGreenLightScreenEffect()
    {
        attackedEffect.SetActive(true);
        attackedEffect.GetComponent<Animator>().Play("Screen Effect");
        yield return new WaitForSeconds(screenEffectAnim.length);

        attackedEffect.SetActive(false);
    }

    /// <summary>
    /// Replaces the lobby theme. The current theme children are destroyed, the chosen prefab is
    /// created under the theme parent, and the top bar, start buttons and menu backgrounds take
    /// that theme's color. A number of 1 selects the random theme and tab; any other number selects
    /// the friend theme and tab. Destroy is deferred, so for the rest of the frame the old theme
    /// still sits beside the new one.
    /// </summary>
    public void CreateInitialTheme(int number)
    {
        if (number == 1)
        {
            foreach (Transform child in initialThemeParent.transform)
            {
                Destroy(child.gameObject);
            }

            GameObject theme = Instantiate(initialTheme1, Vector3.zero, Quaternion.identity);
            theme.transform.SetParent(initialThemeParent.transform);

            upper.gameObject.GetComponent<Image>().color = theme1Color;
            randomTab.gameObject.GetComponent<Image>().color = theme1Color;
            randomStartButton.gameObject.GetComponent<Image>().color = theme1Color;
            withFriendStartButton.gameObject.GetComponent<Image>().color = theme1Color;
            shopBgColor.gameObject.GetComponent<Image>().color = theme1Color;
            charBgColor.gameObject.GetComponent<Image>().color = theme1Color;
            optionBgColor.gameObject.GetComponent<Image>().color = theme1Color;

            randomTab.SetActive(true);
            withFriendTab.SetActive(false);
        }
        else
        {
            foreach (Transform child in initialThemeParent.transform)
            {
                Destroy(child.gameObject);
            }

            GameObject theme = Instantiate(initialTheme2, Vector3.zero, Quaternion.identity);
            theme.transform.SetParent(initialThemeParent.transform);

            upper.gameObject.GetComponent<Image>().color = theme2Color;
            withFriendTab.gameObject.GetComponent<Image>().color = theme2Color;
            randomStartButton.gameObject.GetComponent<Image>().color = theme2Color;
            withFriendStartButton.gameObject.GetComponent<Image>().color = theme2Color;
            shopBgColor.gameObject.GetComponent<Image>().color = theme2Color;
            charBgColor.gameObject.GetComponent<Image>().color = theme2Color;
            optionBgColor.gameObject.GetComponent<Image>().color = theme2Color;

            randomTab.SetActive(false);
            withFriendTab.SetActive(true);
        }
    }

    public void InsertTexture2D()
    {
        StartCoroutine(CRInsertTexture2D());
    }

    /// <summary>
    /// Waits each frame until the screenshot sharer has a capture. The end-screen sprite uses a
    /// band 405 pixels tall starting 250 pixels from the bottom, across the full width.
    /// </summary>
    IEnumerator CRInsertTexture2D()
    {
        while (NetworkScreenshotSharer.Instance.CapturedScreenshot == null)
        {
            yield return null;
        }

        Texture2D texture = NetworkScreenshotSharer.Instance.CapturedScreenshot;
        // The sprite and texture made at the previous game over are destroyed before new ones replace them.
        if (captureTexture2d != null)
        {
            Destroy(sharerTexture2d.GetComponent<Image>().sprite);
            Destroy(captureTexture2d);
        }
        Sprite capturedSprite = Sprite.Create(texture, new Rect(0f, 250, texture.width, 405), new Vector2(0.5f, 0.5f));
        sharerTexture2d.GetComponent<Image>().sprite = capturedSprite;

        // Copies 720 rows starting at row 100 into a 720 by 720 texture, so the capture must be at
        // least 820 pixels tall and readable. SetPixels needs exactly 720 times 720 colors, so the
        // capture must also be 720 pixels wide.
        Color[] pix = texture.GetPixels(0, 100, texture.width, 720);
        Texture2D newTexture = new Texture2D(720, 720);
        newTexture.SetPixels(pix);
        newTexture.Apply();

        captureTexture2d = newTexture;
        Debug.LogWarning("캡쳐 텍스쳐와 스프리트 리사이즈");
    }

    /// <summary>
    /// Shares the last cropped texture with empty text; before the first game over captureTexture2d
    /// is still null.
    /// </summary>
    public void HandleShareButton()
    {
        NativeShare.ShareTexture(captureTexture2d, string.Empty);
        Debug.LogWarning("장면이 캡쳐되었습니다");
    }

    /// <summary>
    /// Ends the ad guard, which releases the waiting game-end coroutine, and resets payReward
    /// before a new reward roll starts.
    /// </summary>
    public void AfterAdsReward()
    {
        ingAd = false;
        payReward = false;
        StartCoroutine(CRAfterAdsReward());
    }

    /// <summary>
    /// Each frame tries the rewards in a fixed order: coin, dice, gold dice, point, then rainbow
    /// diamond. Each gets a fresh roll against its configured chance, and the first success is
    /// granted and sets payReward. A later reward is reached only when every earlier roll fails.
    /// With coin 0.5 and dice 0.5, dice wins a given frame only a quarter of the time. Frames where
    /// every roll fails simply repeat, and the flags stop a second reward being granted in the same
    /// frame.
    /// </summary>
    IEnumerator CRAfterAdsReward()
    {
        bool _gold = false;
        bool _dice = false;
        bool _goldDice = false;
        bool _point = false;
        bool _rainbowDiamond = false;

        while (!payReward)
        {
            if (!_gold && !_dice && !_goldDice && !_point && !_rainbowDiamond)
            {
                if (UnityEngine.Random.Range(0f, 1f) <= NetworkGameManager.Instance.afterAdsPercentage.coin)
                {
                    rewardCoin.SetActive(true);
                    rewardDice.SetActive(false);
                    rewardGoldDice.SetActive(false);
                    rewardPoint.SetActive(false);
                    rewardRainbowDiamond.SetActive(false);

                    NetworkLanguageController.Instance.TextByLanguage(rewardItemText, NetworkLanguageController.Instance.rewardItemName.Coin() + " X " + NetworkGameManager.Instance.rewardItemAmount.coinAmount);

                    CoinManager.Instance.AddCoins(NetworkGameManager.Instance.rewardItemAmount.coinAmount);
                    _gold = true;
                    payReward = true;
                }
            }

            if (!_gold && !_dice && !_goldDice && !_point && !_rainbowDiamond)
            {
                if (UnityEngine.Random.Range(0f, 1f) <= NetworkGameManager.Instance.afterAdsPercentage.dice)
                {
                    rewardCoin.SetActive(false);
                    rewardDice.SetActive(true);
                    rewardGoldDice.SetActive(false);
                    rewardPoint.SetActive(false);
                    rewardRainbowDiamond.SetActive(false);

                    NetworkLanguageController.Instance.TextByLanguage(rewardItemText, NetworkLanguageController.Instance.rewardItemName.Dice() + " X " + NetworkGameManager.Instance.rewardItemAmount.diceAmount);

                    ItemManager.Instance.AddNormalCard(NetworkGameManager.Instance.rewardItemAmount.diceAmount);
                    _dice = true;
                    payReward = true;
                }
            }

            if (!_gold && !_dice && !_goldDice && !_point && !_rainbowDiamond)
            {
                if (UnityEngine.Random.Range(0f, 1f) <= NetworkGameManager.Instance.afterAdsPercentage.goldDice)
                {
                    rewardCoin.SetActive(false);
                    rewardDice.SetActive(false);
                    rewardGoldDice.SetActive(true);
                    rewardPoint.SetActive(false);
                    rewardRainbowDiamond.SetActive(false);

                    NetworkLanguageController.Instance.TextByLanguage(rewardItemText, NetworkLanguageController.Instance.rewardItemName.GoldDice() + " X " + NetworkGameManager.Instance.rewardItemAmount.goldDiceAmount);

                    ItemManager.Instance.AddGoldCard(NetworkGameManager.Instance.rewardItemAmount.goldDiceAmount);
                    _goldDice = true;
                    payReward = true;
                }
            }

            if (!_gold && !_dice && !_goldDice && !_point && !_rainbowDiamond)
            {
                if (UnityEngine.Random.Range(0f, 1f) <= NetworkGameManager.Instance.afterAdsPercentage.point)
                {
                    rewardCoin.SetActive(false);
                    rewardDice.SetActive(false);
                    rewardGoldDice.SetActive(false);
                    rewardPoint.SetActive(true);
                    rewardRainbowDiamond.SetActive(false);

                    NetworkLanguageController.Instance.TextByLanguage(rewardItemText, NetworkLanguageController.Instance.rewardItemName.Point() + " X " + NetworkGameManager.Instance.rewardItemAmount.pointAmount);

                    PointManager.Instance.AddPoint(NetworkGameManager.Instance.rewardItemAmount.pointAmount);
                    _point = true;
                    payReward = true;
                }
            }

            if (!_gold && !_dice && !_goldDice && !_point && !_rainbowDiamond)
            {
                if (UnityEngine.Random.Range(0f, 1f) <= NetworkGameManager.Instance.afterAdsPercentage.rainbowDiamond)
                {
                    rewardCoin.SetActive(false);
                    rewardDice.SetActive(false);
                    rewardGoldDice.SetActive(false);
                    rewardPoint.SetActive(false);
                    rewardRainbowDiamond.SetActive(true);

                    NetworkLanguageController.Instance.TextByLanguage(rewardItemText, NetworkLanguageController.Instance.rewardItemName.RainbowDiamond() + " X " + NetworkGameManager.Instance.rewardItemAmount.rainbowDiamondAmount);

                    RainbowDiamondManager.Instance.AddRainbowDiamonds(NetworkGameManager.Instance.rewardItemAmount.rainbowDiamondAmount);
                    _rainbowDiamond = true;
                    payReward = true;
                }
            }

            yield return null;
        }

        // Ad-pass holders get their own thanks text; then the title is set and the reward window
        // slides in.
        if (AdsPassManager.Instance.AdsPass())
        {
            NetworkLanguageController.Instance.TextByLanguage(rewardThankYouFor, NetworkLanguageController.Instance.rewardWindow.ThanksForAdsPass());
        }
        else
        {
            NetworkLanguageController.Instance.TextByLanguage(rewardThankYouFor, NetworkLanguageController.Instance.rewardWindow.ThanksFor());
        }

        NetworkLanguageController.Instance.TextByLanguage(rewardTitle, NetworkLanguageController.Instance.rewardWindow.RewardItem());

        ITweenEnterWindow(rewardWindow);
    }

    /// <summary>
    /// Slides the reward window out and deactivates it after the slide.
    /// </summary>
    public void HandleExitRewardWindow()
    {
        ITweenExitWindow(rewardWindow);
    }

    /// <summary>
    /// Shared slide-in: puts the window enterOrExitDistance below its local origin, activates it
    /// and moves it up by the same amount.
    /// </summary>
    public void ITweenEnterWindow(GameObject _window)
    {
        _window.transform.localPosition = new Vector3(0f, -enterOrExitDistance, 0f);

        _window.SetActive(true);
        iTween.MoveBy(_window, iTween.Hash("ignoretimescale", true, "y", enterOrExitDistance, "time", enterOrExitSpeed));
    }

    /// <summary>
    /// Shared slide-out: moves the window down by enterOrExitDistance and deactivates it once the
    /// slide time has passed.
    /// </summary>
    public void ITweenExitWindow(GameObject _window)
    {
        iTween.MoveBy(_window, iTween.Hash("ignoretimescale", true, "y", -enterOrExitDistance, "time", enterOrExitSpeed));
        StartCoroutine(CRITweenExitWindow(_window, enterOrExitSpeed));
    }

    IEnumerator CRITweenExitWindow(GameObject _window, float time)
    {
        yield return new WaitForSeconds(time);
        _window.SetActive(false);
    }
}
