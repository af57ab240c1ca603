// The Main scene as its scene file would hold it: the managers, the run (player, planes, camera, scenery),
// the UI the code drives, and the menus (characters, maps, shop, chests). The data is in MainData.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using QuasaBex;
using static Host.SceneKit;

namespace Host
{
    public static class MainScene
    {
        /// <summary>
        /// Builds the whole Main scene in one pass; the order of the sections matters because
        /// several components read others in Awake, OnEnable or Start, as the notes above those
        /// sections say.
        /// </summary>
        public static void Build()
        {
            // MainData.Get returns one cached instance, so every load of this scene reuses the
            // same prefabs and clips.
            var d = MainData.Get();
            // roots collects every parentless object made through Root; the list goes to
            // SceneKit.Fill near the end, so an object made directly with SceneKit.Make and no
            // parent is not in it.
            var roots = new List<GameObject>();
            GameObject Root(string name, params Type[] t) { var g = SceneKit.Make(name, null, t); roots.Add(g); return g; }
            // DontDestroyOnLoad managers: Launcher's (PersistentScene) when the game came through it, else made
            // here first (GameManager.Awake reads SoundManager); the live one of each gets the Main scene's data.
            PersistentScene.Ensure();
            // Keep is given roots like Root is; the component it returns for each manager goes to
            // the matching MainData.Fill overload, and ScreenshotSharer receives no data.
            Keep<ScreenshotSharer>(roots);
            d.Fill(Keep<ItemManager>(roots));
            d.Fill(Keep<ShopManager>(roots));
            d.Fill(Keep<PlaneManager>(roots));
            d.Fill(Keep<ObstacleManager>(roots));

            // Scene managers (before "First Plane": GameManager.Awake sets the play type its OnEnable reads).
            d.Fill(Root("Game Manager", typeof(GameManager)).GetComponent<GameManager>());
            // The Language Controller object is kept so that its child labels can be turned off at
            // the very end, once Menus has moved its own labels into the menus.
            var labels = Root("Language Controller", typeof(LanguageController));
            var cam = Root("Main Camera", typeof(Camera), typeof(CameraController));
            cam.tag = "MainCamera";
            // Placed at (-10, 14, -10) and turned 40° down and 45° sideways, the camera looks
            // diagonally at the area around the origin; orthographic size 12 is half the view
            // height, so it shows 24 units from top to bottom.
            cam.transform.position = new Vector3(-10, 14, -10);
            cam.transform.rotation = Quaternion.Euler(40, 45, 0);
            cam.GetComponent<Camera>().orthographic = true;
            cam.GetComponent<Camera>().orthographicSize = 12;
            var em = Root("Environment Manager", typeof(EnvironmentManager)).GetComponent<EnvironmentManager>();
            d.Fill(em);
            // The environment manager is given the camera's GameObject itself, not its Camera
            // component.
            em.mainCam = cam;

            // The run: "First Plane" (outside the plane parent) and "Parent Player"/"Player" standing above it.
            var first = Root("First Plane", typeof(MeshRenderer), typeof(BoxCollider), typeof(Rigidbody), typeof(PlaneController));
            // A new gray material is made on each build; it is not one of the coloured plane
            // materials MainData makes.
            first.GetComponent<MeshRenderer>().sharedMaterial = new Material { name = "First Plane", color = Color.gray };
            first.GetComponent<Rigidbody>().isKinematic = true;
            var parentPlayer = Root("Parent Player", typeof(Rigidbody));
            // The first plane's default unit box collider is centred at the origin, so its top
            // face is at y 0.5 and the parent stands 0.05 above it.
            parentPlayer.transform.position = new Vector3(0, 0.55f, 0);
            parentPlayer.GetComponent<Rigidbody>().isKinematic = true;
            // The body's box sits on the parent's pivot (a box collider here has no centre offset).
            var body = SceneKit.Make("Body", parentPlayer.transform, typeof(BoxCollider));
            // With a scale of 0.5 the box is 0.5 high, so lifting it by 0.25 puts its bottom at
            // the pivot and its top at 0.5.
            body.transform.localPosition = new Vector3(0, 0.25f, 0);
            body.transform.localScale = Vector3.one * 0.5f;
            var playerGo = SceneKit.Make("Player", parentPlayer.transform, typeof(MeshFilter), typeof(MeshRenderer), typeof(Animator), typeof(PlayerController));
            // The Player model uses the same offset and scale as Body, so the visible model and
            // the collider line up.
            playerGo.transform.localPosition = new Vector3(0, 0.25f, 0);
            playerGo.transform.localScale = Vector3.one * 0.5f;
            var pc = playerGo.GetComponent<PlayerController>();
            pc.firstPlane = first; pc.coinPrefab = d.Coin; pc.parentPlayer = parentPlayer;
            // The plane, environment and environment-prefab parents are made through Root, so they
            // are scene roots recorded in roots rather than children of the player.
            pc.parentPlane = Root("Parent Plane");
            pc.parentEnvironment = Root("Parent Environment");
            pc.parentEnvironmentPrefabs = Root("Parent Environment Prefabs");
            // The Tickets indices 0 to 4 are the chest tickets MainData makes with chestLevel 1 to
            // 5, so chestTicket3 is the level-3 ticket.
            pc.chestTicket1 = d.Tickets[0]; pc.chestTicket2 = d.Tickets[1]; pc.chestTicket3 = d.Tickets[2]; pc.chestTicket4 = d.Tickets[3]; pc.chestTicket5 = d.Tickets[4];
            pc.freeChest = d.FreeChest; pc.backstepParticlePrefab = d.BackstepParticle; pc.buttonChangeParticlePrefab = d.ChangeParticle;
            pc.playerAnimator = playerGo.GetComponent<Animator>();
            // The three clips go into the Animator's clip list and are also kept in named fields
            // below, which the controller uses to refer to them.
            pc.playerAnimator.clips.AddRange(new[] { d.Jump, d.WrongPlane, d.ButtonChange });
            pc.jumpAnimation = d.Jump; pc.wrongplaneAnimation = d.WrongPlane; pc.buttonChangeAnimation = d.ButtonChange;
            pc.failColor = Color.red; pc.maxCreateEnvironment = 3;
            Put(pc, parentPlayer, true, "particleBoom particleJump particleItem particleUniversal particleMisfire particleHighScore", typeof(ParticleSystem));

            // Made before the UI Controller: its Start fills the lists that UIController.Start opens from Multiplay.
            var cc = Root("Characters Controller", typeof(CharactersController)).GetComponent<CharactersController>();

            // The UI the code drives.
            var canvas = Root("Canvas").transform;
            // The UI Controller is a root of its own, apart from the Canvas; the panels it drives
            // are parented under the canvas.
            var ui = Root("UI Controller", typeof(UIController)).GetComponent<UIController>();
            // Ui is Root with a parent and without recording in roots, because these objects all
            // hang under the canvas or another root.
            GameObject Ui(string name, Transform parent, params Type[] t) => SceneKit.Make(name, parent, t);
            var touch = Ui("Touch Buttons", canvas);
            ui.touchButtons = touch;
            // Each button layout gets its own panel under Touch Buttons, and the images for that
            // layout are put into it.
            ui.canvasTwoButton = Ui("Two Buttons Panel", touch.transform);
            ui.canvasFourButton = Ui("Four Buttons Panel", touch.transform);
            Put(pc, ui.canvasTwoButton, true, "notReversalLeftButton reversalLeftButton notReversalRightButton reversalRightButton notReversalLeftLine reversalLeftLine notReversalRightLine reversalRightLine", typeof(Image));
            Put(pc, ui.canvasFourButton, true, "leftFirstButton leftSecondButton rightFirstButton rightSecondButton leftFirstLine leftSecondLine rightFirstLine rightSecondLine", typeof(Image));
            ui.startUI = Ui("Start Panel", canvas);
            ui.playUI = Ui("Play Panel", canvas);
            ui.playing = Ui("Playing Panel", ui.playUI.transform);
            var play = ui.playing.transform;
            // The coin Text is a child of a Coin Panel that holds the Animator; only the Text is
            // stored on the controller.
            ui.coin = Ui("coin", Ui("Coin Panel", play, typeof(Animator)).transform, typeof(Text)).GetComponent<Text>();
            ui.heartPanel = Ui("Heart Panel", play, typeof(Animator));
            ui.heartAmountText = Ui("heartAmountText", ui.heartPanel.transform, typeof(Text)).GetComponent<Text>();
            ui.specialBtn = Ui("Special Button", play, typeof(Image), typeof(Animator));
            ui.specialAmountText = Ui("specialAmountText", ui.specialBtn.transform, typeof(Text)).GetComponent<Text>();
            // The special button's clip goes into its Animator list and is also kept in
            // ui.specialButtonClip below.
            ui.specialBtn.GetComponent<Animator>().clips.Add(d.SpecialButton);
            ui.destroyTimer = Ui("Time Slider", play, typeof(Slider)).GetComponent<Slider>();
            ui.redAlertPanel = Ui("Red Alert Panel", canvas);
            ui.pausedPanel = Ui("Paused Panel", canvas);
            ui.emblem = Ui("Emblem", canvas, typeof(Animator));
            // OpeningTitle comes from MainData and is also stored in ui.openingTitle; ClosingTitle
            // is a new 0.5-second clip made here.
            ui.emblem.GetComponent<Animator>().clips.AddRange(new[] { d.OpeningTitle, SceneKit.Clip("ClosingTitle", 0.5f) });
            ui.openingTitle = d.OpeningTitle; ui.closingLanguages = d.ClosingLanguages; ui.specialButtonClip = d.SpecialButton;
            ui.gameOverUI = Ui("Game Over Panel", canvas, typeof(Animator));
            ui.gameOverUI.GetComponent<Animator>().clips.Add(SceneKit.Clip("OpeningGameOver", 0.5f));
            ui.resultCoinPanel = Ui("Result Coin Panel", ui.gameOverUI.transform);
            ui.completeResultCoinPanel = Ui("Complete Result Coin Panel", ui.gameOverUI.transform);
            ui.gameoverChest = Ui("Chest Button", ui.gameOverUI.transform);
            ui.gameoverPresentChest = Ui("Present Chest Button", ui.gameOverUI.transform);
            ui.powerButtonPanel = Ui("Power Off Panel", canvas, typeof(Animator), typeof(PowerOffAnimationEvent));
            // The closing clip's DisableThisObject event fires at 0.3 seconds, the clip's last
            // moment, on the panel that carries PowerOffAnimationEvent.
            ui.powerButtonPanel.GetComponent<Animator>().clips.AddRange(new[] { SceneKit.Clip("OpeningCheckPowerOff", 0.3f), SceneKit.Clip("ClosingCheckPowerOff", 0.3f, (0.3f, "DisableThisObject")) });
            // Pause: the option panel's clips answer OptionAnimationEvent; it runs on unscaled time (it sets timeScale 0).
            ui.optionButtonPanel = Ui("Option Button Panel", canvas, typeof(Animator), typeof(OptionAnimationEvent));
            var optionAnim = ui.optionButtonPanel.GetComponent<Animator>();
            // With timeScale at 0 a scaled-time Animator would not advance, so the closing clip
            // and its event would never run and the game could not unpause.
            optionAnim.updateMode = AnimatorUpdateMode.UnscaledTime;
            // Each event fires at 0.3 seconds, the end of its clip; the handler names must match
            // OptionAnimationEvent's methods exactly as they are written.
            optionAnim.clips.AddRange(new[] { SceneKit.Clip("OpeningOption", 0.3f, (0.3f, "OpeningOptionEvent")), SceneKit.Clip("ClosingOption", 0.3f, (0.3f, "ClosingOptionEvnet")) });
            var oae = ui.optionButtonPanel.GetComponent<OptionAnimationEvent>();
            oae.pauseButton = Ui("Pause Button", play, typeof(Image));
            // The option events are given the same parentPlane object as PlayerController and the
            // same touch-button root as the UI controller.
            oae.pausedPanel = ui.pausedPanel; oae.parentPlane = pc.parentPlane; oae.playing = ui.playing; oae.touchButtons = touch;
            // These sprites hold only a name and no texture.
            oae.play = new Sprite { name = "Play" }; oae.pause = new Sprite { name = "Pause" };
            Put(ui, canvas.gameObject, true, "upperStart upperPlay underPlay playingSliderBackgound mapButtonBackground startButtonBackground goldBackground pointBackground rainbowDiamondBackground shopBgColor charBgColor optionBgColor uniqueChangerButton normalChangerButton sharerTexture2d soundBtn musicBtn optionSoundBtn optionMusicBtn saveFacebookButton saveTwitterButton loadFacebookButton loadTwitterButton infoBackground", typeof(Image));
            ui.initialParent = Root("Initial Parent");
            // The extra RectTransform is what the existing note refers to: the panel is slid by
            // its rect.
            ui.characterInfoPanel = Ui("Character Info Panel", canvas, typeof(RectTransform));   // the code slides it by its rect
            ui.charInfo = new UIController.CharacterInfomation
            {
                charInfoSize = Ui("charInfoSize", ui.characterInfoPanel.transform, typeof(ContentSizeFitter)),
                charInfoPanelSize = Ui("charInfoPanelSize", ui.characterInfoPanel.transform, typeof(ContentSizeFitter)),
                categoryType = Ui("categoryType", ui.characterInfoPanel.transform, typeof(ContentSizeFitter)),
                charImage = Ui("charImage", ui.characterInfoPanel.transform, typeof(Image)),
            };

            // After-run chests: the earned chest and the free present chest.
            ui.chestUI = Ui("Chest Window", canvas);
            ui.chest = Ui("Chest", ui.chestUI.transform, typeof(Chest), typeof(Animator));
            ui.presentChest = Ui("Present Chest", ui.chestUI.transform, typeof(PresentChest), typeof(Animator));
            var chest = ui.chest.GetComponent<Chest>();
            // ChestBoxes must hold at least eight entries: the first six are the level and rainbow
            // boxes, index 6 is the character box and index 7 the rainbow character box.
            chest.chestPrefabs = d.ChestBoxes.Take(6).ToArray(); chest.characterBoxPrefab = d.ChestBoxes[6]; chest.rainbowCharacterBoxPrefab = d.ChestBoxes[7];
            // The reward indices follow MainData's ChestRewards order: 0 coin, 1 normal card, 2
            // gold card, 3 point, 4 rainbow diamond.
            chest.coin.prefab = d.ChestRewards[0]; chest.normalCard.prefab = d.ChestRewards[1]; chest.goldCard.prefab = d.ChestRewards[2]; chest.point.prefab = d.ChestRewards[3]; chest.rainbowDiamond.prefab = d.ChestRewards[4];
            var amountBox = Ui("amountBackground", ui.chest.transform, typeof(Image));   // the reward's name and amount show once it is out
            chest.amountBackground = amountBox.GetComponent<Image>(); chest.amount = Ui("amount", amountBox.transform, typeof(Text)).GetComponent<Text>();
            // Each string is both the new object's name and the field that Set gives it on that
            // component; the Chest gets characterName, the PresentChest gets characterName and
            // characterInfomation, and each of these texts starts hidden.
            foreach (var (c, n) in new (Component, string)[] { (chest, "characterName"), (ui.presentChest.GetComponent<PresentChest>(), "characterName"), (ui.presentChest.GetComponent<PresentChest>(), "characterInfomation") }) { var t = Ui(n, c.transform, typeof(Text)); Set(c, n, t); t.SetActive(false); }
            // The amount box is hidden only now, after its amount text has been made inside it.
            amountBox.SetActive(false);
            // The chest level-up roll (a duplicate character) shows in the chest window and closes with it.
            ui.levelingCharacterLevel = Ui("levelingCharacterLevel", ui.chestUI.transform);
            ui.levelingCharacterLevelText = Ui("levelingCharacterLevelText", ui.levelingCharacterLevel.transform, typeof(Text)).GetComponent<Text>();
            ui.levelingSlider = Ui("levelingSlider", ui.chestUI.transform, typeof(Slider)).GetComponent<Slider>();
            ui.levelingCompleteExitButton = Ui("levelingCompleteExitButton", ui.chestUI.transform, typeof(Image));
            foreach (var g in new[] { ui.levelingCharacterLevel, ui.levelingSlider.gameObject, ui.levelingCompleteExitButton }) g.SetActive(false);
            ChestParts(chest, cam.transform, d, "Opening Chest");
            // The present chest's tappable box is a Free Chest mesh with a collider, placed inside
            // the box holder that ChestParts returns.
            SceneKit.Make("Free Chest", ChestParts(ui.presentChest.GetComponent<PresentChest>(), cam.transform, d, "Opening Present Chest").transform, typeof(MeshRenderer), typeof(BoxCollider));
            // Each object is hidden separately, so chest and presentChest stay off even after the
            // chest window is opened.
            foreach (var g in new[] { ui.chest, ui.presentChest, ui.chestUI, ui.redAlertPanel, ui.characterInfoPanel }) g.SetActive(false);
            var ms = Root("Message Manager", typeof(MessageManager)).GetComponent<MessageManager>();
            ms.levelUpWindow = Ui("Level Up Window", canvas);
            // The level-up texts are made inside the message manager's window, but the fields they
            // fill belong to the UIController.
            foreach (var (n, f) in new[] { ("Level Up Title", "levelUpWindowLevelUp"), ("Level Up Chance", "levelUpWindowPercent"), ("Level Up Points", "levelUpPointText") }) Set(ui, f, Ui(n, ms.levelUpWindow.transform, typeof(Text)));
            ms.levelUpWindow.SetActive(false);

            // Menus: character list, map list, shop.
            cc.categorys = d.Categories;
            // Each character map starts with an empty Characters list.
            cc.normal = new CharactersController.Characters(); cc.zigzag = new CharactersController.Characters(); cc.fourColor = new CharactersController.Characters();
            cc.parentCharacters = Root("Parent Characters"); cc.parentCategorys = Root("Parent Categorys"); cc.environment = Root("Character List Environment");
            cc.upper = Ui("Upper", cc.transform, typeof(SpriteRenderer));
            cc.chooseButton = LockCheck("Choose Button", canvas);
            cc.cgcenterPoint = new Vector3(0, 4, 0); cc.centerPoint = Vector3.zero;
            // The TextMesh labels start under the controller; Menus later moves them into the
            // character list window.
            foreach (var n in new[] { "characterName", "characterNote", "characterLevel" }) Set(cc, n, Ui(n, cc.transform, typeof(TextMesh), typeof(MeshRenderer)));
            // All three leveling effects use the same Sparkle prefab.
            cc.levelingParticle = cc.levelingSuccess = cc.levelingFail = d.Sparkle;
            var mc = Root("Map Controller", typeof(MapController)).GetComponent<MapController>();
            mc.maps = d.Maps; mc.parentMap = Root("Parent Map"); mc.mapChooseButton = LockCheck("Map Choose Button", canvas);
            mc.unlockColor = Color.white; mc.lockColor = Color.gray; mc.selectColor = Color.yellow;
            var sc = Root("Shop Controller", typeof(ShopController)).GetComponent<ShopController>();
            // Each shop category is a prefab named "<name> Shop" whose categoryName is that same
            // string, in the order Coin, Point, Rainbow Diamond.
            sc.shopCategorys = new[] { "Coin", "Point", "Rainbow Diamond" }.Select(n => { var g = SceneKit.Prefab(n + " Shop", typeof(ShopCategoryController)); g.GetComponent<ShopCategoryController>().categoryName = n; return g; }).ToArray();
            sc.parentItems = Root("Parent Items"); sc.parentCategorys = Root("Parent Shop Categorys");
            sc.buyButtonBackground = Ui("Buy Button", canvas, typeof(Image));
            sc.unlockBtn = Color.white; sc.lockBtn = Color.gray;

            // The cash and migration windows are built before Menus, which moves the cash labels
            // into ui.cashWindow and the migration labels into ui.dataMigration.
            CashScene.Build(ui);
            // SceneKit.Fill runs only once every root has been made and recorded.
            SceneKit.Fill(roots.ToArray());
            // Menus reads objects such as ui.optionUI, ui.characterList and sc.itemName, which
            // Build never assigns, so it has to run after SceneKit.Fill.
            Menus(ui, cc, mc, sc, labels.GetComponent<LanguageController>());
            // Only the direct children are turned off; any labels Menus has already moved into the
            // menus are no longer children here.
            foreach (Transform t in labels.transform) t.gameObject.SetActive(false);   // its labels sit in the menus, closed at start
        }

        // A chest window's parts: the box to tap and the reward sit in front of the main camera (the chest scripts
        // raycast from it); its opening clip's events reveal the reward. Returns the box holder.
        static GameObject ChestParts(Component c, Transform cam, MainData d, string clip)
        {
            // Holder makes a hidden child of the camera, 10 units in front of it and scaled by 3,
            // named after the component's object; for the Chest object this gives "Chest Box" and
            // "Chest Reward".
            GameObject Holder(string n) { var g = SceneKit.Make(c.name + n, cam); g.transform.localPosition = new Vector3(0, 0, 10); g.transform.localScale = Vector3.one * 3; g.SetActive(false); return g; }
            var box = Holder(" Box");
            // Set assigns by field name, so the component needs fields called chest and character.
            Set(c, "chest", box); Set(c, "character", Holder(" Reward"));
            foreach (var n in new[] { "levelingParticle", "levelingSuccess", "levelingFail" }) Set(c, n, d.Sparkle);
            // Over 1.5 seconds the clip removes the touch cursor at 0, plays the opening sound at
            // 0.5, and at 1 second ends the opening and starts the particles; both chest objects
            // were made with the Animator this needs.
            c.GetComponent<Animator>().clips.Add(SceneKit.Clip(clip, 1.5f, (0f, "RemoveChestTouchCursor"), (0.5f, "OpenTheChestSound"), (1f, "EndOpeningChest"), (1f, "StartParticleSystem")));
            return box;
        }

        // The menus: each text sits in the window that shows it (and closes with it); LanguageController's labels sit
        // in the menus they name (the shop's name/info, the daily-complete and level-up question labels are the menus' own).
        static void Menus(UIController ui, CharactersController cc, MapController mc, ShopController sc, LanguageController lc)
        {
            var u = lc.uiStuff;
            // The three info sprites follow the map order Normal, Zigzag, FourColor and hold only
            // a name.
            ui.emptyMapSprites = new[] { "Normal", "Zigzag", "FourColor" }.Select(n => new Sprite { name = n + " Info" }).ToArray();
            // Every Shop field that holds an Items gets info text built from its own name; a field
            // F gets "F.KoreanInfo" and "F.EnglishInfo".
            foreach (var f in typeof(LanguageController.Shop).GetFields())
                if (f.GetValue(lc.shop) is LanguageController.Items i) { i.KoreanInfo = f.Name + ".KoreanInfo"; i.EnglishInfo = f.Name + ".EnglishInfo"; }
            u.shopItemName = sc.itemName; u.shopItemInfo = sc.itemInfo; u.completeDailyAmount = ui.completedailyAmountText;
            u.levelupAskTitleText = ui.reAskContinueText; u.levelupAskNoticeText = ui.reAskWarningText;
            ui.optionUI.name = "Option Window"; ui.characterList.name = "Character List"; ui.canvasLevelUp.name = "Level Up Panel";
            ui.askLevelUpItem.name = "Ask Level Up Window"; ui.reAskLevelUp.name = "Re-Ask Level Up Window";
            // A listed name that matches no public field is skipped without any error, so a
            // misspelt name just leaves its object where it is.
            Into(ui.optionUI, ui, "optionicons optionSoundBtn optionMusicBtn");
            Into(ui.optionUI, u, "OPBGM OPSound OPMigration OPReview OPShare OPRank OPLanguage");
            Into(ui.startUI, ui, "uniqueChanger normalChanger startPointText startCoinText startRainbowDiamondText mapHighScoreText dailyAmountText completedailyAmountText");
            Into(ui.startUI, u, "startDice startGoldDice startShop startCharacter startOption startMapName goMultiplay dailyTitleText singlePlayStartMessage special");
            Into(ui.characterList, cc, "characterName characterNote characterLevel");
            Into(ui.characterListPanel, cc, "amountText chooseButton charListNotice levelUpButton");
            Into(ui.characterListPanel, ui, "charlistNormalCardAmount charlistGoldCardAmount");
            Into(cc.charListNotice, u, "charListNotice");
            Into(ui.canvasLevelUp, ui, "levelUpNormalCardAmount levelUpGoldCardAmount levelUpNormalCardAmountListMain levelUpGoldCardAmountListMain levelUpFrequencyNormalCard levelUpFrequencyGoldCard levelUpLevelAtList levelingSliderAtList levelUpButtonAtList levelUpExitBtnAtList askLevelUpItem reAskLevelUp");
            Into(ui.canvasLevelUp, cc, "levelUpLv levelUpCharacterName levelUpCharacterInfo");
            Into(ui.canvasLevelUp, u, "levelupDice levelupGoldDice");
            Into(ui.askLevelUpItem, ui, "askLevelUpNormalPanel askLevelUpGoldPanel askLevelUpNormalBlind askLevelUpGoldBlind askLevelUpItemExitBtn");
            Into(ui.reAskLevelUp, ui, "reAskContinueText reAskWarningText");
            // Passing null moves the objects of every public field of charInfo.
            Into(ui.characterInfoPanel, ui.charInfo, null);
            Into(ui.characterInfoPanel, u.charInfoWindow, null);
            Into(ui.characterInfoPanel, ui, "subCategoryPanel infoBackground mainCategoryMap1 mainCategoryMap2 mainCategoryMap3");
            Into(ui.subCategoryPanel, ui, "subCategoryMap1 subCategoryMap2 subCategoryMap3");
            Into(ui.mapListPanel, mc, "uiMapName uiOptionText pointText previousText getCoinText mapChooseButton");
            Into(ui.mapListPanel, ui, "pointAmountMapList");
            Into(ui.shopPanel, sc, "point itemName itemInfo itemAmountObj coinPanel pointPanel rainbowDiamondPanel buyButtonBackground");
            Into(sc.itemAmountObj, sc, "itemAmount");
            Into(ui.canvasTwoButton, u, "leftBtn rightBtn");
            Into(ui.canvasFourButton, u, "leftBtnFour rightBtnFour");
            Into(ui.cashWindow, u, "cashRainbow1 cashRainbow6 cashRainbow12 cashAdsPass");
            Into(ui.dataMigration, u, "authSaveText authLoadText pleaseBackupText");
            Into(ui.authenticationLoading, u, "loadingText");
            Into(ui.gameoverChest, u, "chestText");
            Into(ui.gameoverPresentChest, u, "presentText");
        }

        // the objects of those fields of o (every field when null) go under the panel
        static void Into(GameObject panel, object o, string fields)
        {
            // Padding the list with spaces makes each name match whole, so "levelUp" would not
            // match inside "levelUpButton"; a value is used as a GameObject or as a Component's
            // gameObject, and null or any other value is skipped; SetParent with false keeps each
            // object's local position and scale.
            foreach (var f in o.GetType().GetFields())
                if (fields == null || (" " + fields + " ").Contains(" " + f.Name + " "))
                    (f.GetValue(o) as GameObject ?? (f.GetValue(o) as Component)?.gameObject)?.transform.SetParent(panel.transform, false);
        }

        // A button whose "Lock" and "Check" children the menus tint.
        static GameObject LockCheck(string name, Transform parent)
        {
            // The Lock and Check children are Images with exactly those names, so the menus can
            // find and tint them.
            var g = SceneKit.Make(name, parent, typeof(Image));
            SceneKit.Make("Lock", g.transform, typeof(Image));
            SceneKit.Make("Check", g.transform, typeof(Image));
            return g;
        }
    }
}
