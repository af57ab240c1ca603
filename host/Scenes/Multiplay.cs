// The Multiplay scene as its scene file would hold it: the network managers with their scene PhotonViews (fixed
// ids, the same in every process, owned by the master client), the lobby/room/play/result UI the code drives,
// the camera, the course parents and "First Plane". The data and prefabs are in MultiplayData.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using QuasaBex;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// Builds the whole Multiplay scene in code; everything hangs off the single Build call.
    /// </summary>
    public static class MultiplayScene
    {
        /// <summary>
        /// Runs top to bottom in a fixed order: shared data, persistent managers, kept managers,
        /// the network controllers, camera, course, UI, labels, and last SceneKit.Fill over every
        /// top-level object collected in roots. Several steps read fields that an earlier step set,
        /// so the steps cannot be reordered freely.
        /// </summary>
        public static void Build()
        {
            // Both Get calls return cached instances, so every build of this scene reuses the same
            // prefabs and clips.
            var d = MultiplayData.Get();
            var main = MainData.Get();
            var roots = new List<GameObject>();
            // Makes a top-level object (no parent) and records it in roots. Children made with
            // SceneKit.Make under a parent are not listed there.
            GameObject Root(string name, params Type[] t) { var g = SceneKit.Make(name, null, t); roots.Add(g); return g; }
            // Builds the persistent managers when CoinManager.Instance is null, so the scene still
            // works when it is the first one loaded.
            PersistentScene.Ensure();
            Keep<NetworkScreenshotSharer>(roots);
            main.Fill(Keep<PlaneManager>(roots));
            main.Fill(Keep<ObstacleManager>(roots));

            // Awake order: the language and UI controllers first (NetworkManager.Awake reads NetworkUIController).
            var lang = Root("Network Language Controller", typeof(NetworkLanguageController)).GetComponent<NetworkLanguageController>();
            var ui = Root("Network UI Controller", typeof(PhotonView), typeof(NetworkUIController)).GetComponent<NetworkUIController>();
            var gm = Root("Network Game Manager", typeof(PhotonView), typeof(NetworkGameManager)).GetComponent<NetworkGameManager>();
            var nm = Root("Network Manager", typeof(PhotonView), typeof(NetworkManager)).GetComponent<NetworkManager>();
            // The ids are assigned by hand and must stay distinct from one another: UI controller
            // 1, game manager 2, network manager 3.
            ui.GetComponent<PhotonView>().viewID = 1; gm.GetComponent<PhotonView>().viewID = 2; nm.GetComponent<PhotonView>().viewID = 3;
            // nm is created after these two, so the links are wired here rather than when the
            // objects are created.
            ui.networkManager = nm; gm.networkManager = nm;
            // Fill sets gm.player1Pos and gm.player2Pos, which the camera setup below copies;
            // moving this call after that setup would give the camera zero vectors.
            d.Fill(gm);
            // The environment manager gets MultiplayData's conversion of MainData's scenery sets.
            d.Fill(Root("Network Environment Manager", typeof(NetworkEnvironmentManager)).GetComponent<NetworkEnvironmentManager>());

            var cam = Root("Main Camera", typeof(Camera), typeof(NetworkCameraController));
            cam.tag = "MainCamera";
            // The same start position is both applied to the camera and stored in ui.mainCamPos,
            // so the two start out equal.
            cam.transform.position = ui.mainCamPos = new Vector3(-10, 14, -10);
            // Pitch 40 and yaw 45, from (-10, 14, -10), make the orthographic camera look down
            // diagonally toward the +x, +z side, where the player start points at x = -2 lie.
            cam.transform.rotation = Quaternion.Euler(40, 45, 0);
            cam.GetComponent<Camera>().orthographic = true;
            var cc = cam.GetComponent<NetworkCameraController>();
            // Vector3 is a value type, so these are copies: changing gm.player1Pos later does not
            // move the camera targets.
            cc.player1 = gm.player1Pos; cc.player2 = gm.player2Pos; cc.cameraFollowSpeed = 2;
            ui.mainCam = cam; gm.networkCameraController = cc;
            // The environment parent is a child of the camera, so scenery placed under it follows
            // the camera as it moves.
            gm.parentEnvironment = SceneKit.Make("Parent Environment", cam.transform);

            // The course: "Parent Plane" with "First Plane" (both players jump onto it) and "Created Plane".
            gm.parentPlane = Root("Parent Plane");
            // First Plane is a child of Parent Plane, so deactivating the parent below also hides
            // it.
            gm.firstPlane = SceneKit.Make("First Plane", gm.parentPlane.transform, typeof(MeshRenderer), typeof(BoxCollider), typeof(PlaneController));
            // Scaled to 0.9 on x and z only, keeping full height.
            gm.firstPlane.transform.localScale = new Vector3(0.9f, 1f, 0.9f);
            gm.firstPlane.GetComponent<MeshRenderer>().sharedMaterial = new Material { name = "First Plane", color = Color.gray };
            gm.parentCreatedPlane = SceneKit.Make("Created Plane", gm.parentPlane.transform);
            // Starting inactive hides First Plane and Created Plane with it; the children's own
            // active flags stay true, so activating the parent alone brings them back.
            gm.parentPlane.SetActive(false);
            gm.parentEnvironmentPrefabs = Root("Parent Environment Prefabs");

            // The UI the code drives.
            var canvas = Root("Canvas");
            // Short names for the component types that most Put calls add.
            Type I = typeof(Image), T = typeof(Text);
            // Put's result is also stored in ui.initialScreen, and the next calls use it as their
            // parent.
            ui.initialScreen = Put(ui, canvas, true, "initialScreen=Initial Screen");
            Put(ui, ui.initialScreen, true, "initialThemeParent parentPlayEnvironment");
            Put(ui, ui.initialScreen, true, "initialScreenPlayer", typeof(MeshFilter), typeof(MeshRenderer));
            // Later lines read the fields these calls name, such as ui.upper just below, so a
            // parent's Put must come before the Puts that nest under it.
            Put(ui, ui.initialScreen, true, "upper randomStartButton withFriendStartButton shopBgColor charBgColor optionBgColor singlePlayButton", I);
            Put(ui, ui.upper, true, "randomTab withFriendTab", I);
            // Specs with names that contain spaces are written as field=Name pairs separated by
            // commas; plain field names are separated by spaces.
            Put(ui, canvas, false, "onLobby=Lobby Panel, lobbyStatistics=Lobby Statistics Panel, onWithFriend=With Friend Panel, selectMap=Select Map Window, setMultiplayName=Multiplay Name Window, pleaseEnterRoomName=Enter Room Name Window, alreadyCreated=Already Created Window, exitMessage=Exit Message Window, loading=Loading Panel");
            Put(ui, ui.lobbyStatistics, true, "roomsStatisticsAmount playersStatisticsAmount", T);
            Put(ui, ui.onWithFriend, true, "withFriendButton withFriendRoomNameButton");
            Put(ui, ui.onWithFriend, true, "withFriendInputField", typeof(InputField));
            Put(ui, ui.selectMap, false, "randomMatch withFriend");
            Put(ui, ui.setMultiplayName, true, "multiplayNameInputField", typeof(InputField));
            Put(ui, canvas, false, "onRoom=Room Panel", I);
            Put(ui, ui.onRoom, true, "roomName player1Name player1charName player1charNote player1record joinedRoomInfomation waitingTime", T);
            Put(ui, ui.onRoom, true, "player1Image", I);
            Put(ui, ui.onRoom, false, "player2SubPanel=Player 2 Panel, readyOrStartButton=Ready Or Start Button, withFriendKickButton=Kick Button");
            Put(ui, ui.player2SubPanel, true, "player2Name player2charName player2charNote player2record", T);
            Put(ui, ui.player2SubPanel, true, "player2Image", I);
            Put(ui, ui.readyOrStartButton, true, "readyOrStartButtonText", T);
            // Two sprites: index 0 is named for random rooms and index 1 for friend rooms.
            ui.onRoomSprites = new[] { new Sprite { name = "Random Room" }, new Sprite { name = "Friend Room" } };

            Put(ui, canvas, false, "networkPlayCanvas=Play Canvas");
            // Shorthand for ui.networkPlayCanvas, which the previous Put has just assigned.
            var play = ui.networkPlayCanvas;
            Put(ui, play, true, "upperUi underUi", I);
            Put(ui, play, false, "processSliderPanel=Process Slider Panel, stopwatchPanel=Stopwatch Panel, ledPanel=Led Panel, playLight, playExitButton, playButtons=Play Buttons, canvasButtons=Buttons Panel, playReadyCount=Ready Count Panel, roundWinOrLose=Round Win Or Lose Panel, winOrLosePanel=Win Or Lose Panel");
            Put(ui, ui.processSliderPanel, true, "mySlider otherSlider", typeof(Slider));
            Put(ui, ui.processSliderPanel, true, "mySliderImage otehrSliderImage", I);
            Put(ui, ui.stopwatchPanel, true, "playTimer playRoundScore", T);
            Put(ui, ui.playButtons, true, "specialAmount", T);
            Put(ui, ui.playButtons, false, "rainbowOffensiveButtonOutline", I);
            Put(ui, ui.playButtons, true, "offensiveDefaultOutline", I);
            Put(ui, ui.playButtons, true, "isOffensiveFullAnimator", typeof(Animator));
            Put(ui, play, false, "leftRainbow=Left Rainbow, rightRainbow=Right Rainbow", I);
            Put(ui, play, false, "attackedEffect=Red Alert Panel", typeof(Animator));
            // The clip is added to the animator and also kept in ui.screenEffectAnim; both refer
            // to the one cached MultiplayData clip.
            ui.attackedEffect.GetComponent<Animator>().clips.Add(d.ScreenEffect);
            ui.screenEffectAnim = d.ScreenEffect;
            Put(ui, ui.canvasButtons, false, "canvas2Button=Two Buttons Panel, canvas4Button=Four Buttons Panel");
            Put(ui, ui.canvas2Button, true, "leftButtonAnimator rightButtonAnimator", typeof(Animator));
            Put(ui, ui.canvas4Button, true, "fourButtonLeftButtonAnimator fourButtonRightButtonAnimator leftSecondButtonAnimator rightSecondButtonAnimator", typeof(Animator));
            // These button images belong to gm, not ui: the first argument picks the object whose
            // fields are filled, while the parents still come from ui.
            Put(gm, ui.canvas2Button, true, "notReversalLeftButton notReversalRightButton reversalLeftButton reversalRightButton", I);
            Put(gm, ui.canvas4Button, true, "leftFirstButton leftSecondButton rightFirstButton rightSecondButton", I);
            Put(ui, ui.playReadyCount, false, "readyCounter=Ready Counter, roundNotice=Round Notice");
            ui.readyCounterNumber = Numbered(ui.readyCounter, "Count 1,Count 2,Count 3,Go");   // shown from index readyCount-1 down, then "Go"
            // The list contains commas, so it splits on ',' into three inactive children, Round 1
            // to Round 3, in list order.
            ui.roundNumber = Numbered(ui.roundNotice, "Round 1,Round 2,Round 3");
            // Index 0 is the win image and index 1 the lose image, in list order.
            ui.roundWinOrLoseSprites = Numbered(ui.roundWinOrLose, "Round Win,Round Lose");
            Put(ui, ui.winOrLosePanel, false, "winPanel=Win Panel, losePanel=Lose Panel, round1NewRecord, round2NewRecord, round3NewRecord");
            Put(ui, ui.winOrLosePanel, true, "round1MapName round2MapName round3MapName round1Record round2Record round3Record gameEndPlayerName gameEndPlayerTotalRecord", T);
            Put(ui, ui.winOrLosePanel, true, "sharerTexture2d", I);
            Put(ui, ui.winPanel, false, "winConfirmButton=Win Confirm Button, winRematchButton=Win Rematch Button");
            Put(ui, ui.losePanel, false, "loseConfirmButton=Lose Confirm Button, loseRematchButton=Lose Rematch Button");

            Put(ui, canvas, false, "rewardWindow=Reward Window");
            Put(ui, ui.rewardWindow, false, "rewardCoin=Reward Coin, rewardDice=Reward Dice, rewardGoldDice=Reward Gold Dice, rewardPoint=Reward Point, rewardRainbowDiamond=Reward Rainbow Diamond");
            Put(ui, ui.rewardWindow, true, "rewardItemText rewardThankYouFor rewardTitle", T);
            // The two lobby themes come straight from the shared MultiplayData prefabs.
            ui.initialTheme1 = d.InitialTheme1; ui.initialTheme2 = d.InitialTheme2;
            // the labels NetworkLanguageController writes, on what they label
            lang.uiStuff = new NetworkLanguageController.UIStuff();
            // Each pair gives one or more label field names of lang.uiStuff, separated by spaces,
            // and the object they go under. The loop comes after all UI Puts because it reads
            // objects such as ui.winPanel that those calls assigned.
            foreach (var (labels, on) in new[] { ("kick", ui.withFriendKickButton), ("initialRandom", ui.randomTab), ("initialWithFriend", ui.withFriendTab),
                ("randomMatchStartButton", ui.randomStartButton), ("withFriendStartButton", ui.withFriendStartButton), ("enterRoomName", ui.onWithFriend),
                ("rooms players", ui.lobbyStatistics), ("multiplayName inputMultiplayName", ui.setMultiplayName), ("leftButton rightButton", ui.canvas2Button),
                ("leftButton4 rightButton4", ui.canvas4Button), ("pleaseEnterRoomName", ui.pleaseEnterRoomName), ("goSingleplay", ui.singlePlayButton),
                ("editNameText networkShopText networkCharListText networkOptionText", ui.initialScreen), ("winnerRematch", ui.winRematchButton),
                ("loserRematch", ui.loseRematchButton), ("winnerConfirm", ui.winConfirmButton), ("loserConfirm", ui.loseConfirmButton),
                ("winnerGoLobby", ui.winPanel), ("loserGoLobby", ui.losePanel) })
                Put(lang.uiStuff, on, true, labels, T);

            // Receives every object collected in roots, including the managers kept at the start.
            SceneKit.Fill(roots.ToArray());
        }

        // Inactive children of parent named by the list (','-separated when the names have spaces, else spaces).
        static GameObject[] Numbered(GameObject parent, string names) =>
            names.Split(names.Contains(',') ? ',' : ' ').Select(n => { var g = SceneKit.Make(n, parent.transform); g.SetActive(false); return g; }).ToArray();
    }
}
