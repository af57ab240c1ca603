// Host: the persistent managers (DontDestroyOnLoad singletons) that the Launcher scene holds, with the plain
// game data later scenes read (characters per map with their stats, shop prices, daily goals, store link).
using System;
using System.Collections.Generic;
using QuasaBex;
using UnityEngine;
using UnityEngine.UI;
using Cat = Character.Category;
using Kind = Character.CharacterType;

namespace Host
{
    /// <summary>
    /// Creates the managers that outlive scene loads and fills them with the game's fixed data.
    /// </summary>
    public static class PersistentScene
    {
        public const string DefaultCharacter = "Cubie";   // Launcher.DefaultCharacter: owned and current on first launch

        // builds the managers only when they are not there yet (a scene loaded directly in a test)
        public static void Ensure() { if (CoinManager.Instance == null) Build(); }

        /// <summary>
        /// Each manager gets its own top-level object. All of them go to SceneKit.Fill together,
        /// and the character selection is cleared only after that call.
        /// </summary>
        public static void Build()
        {
            var roots = new List<GameObject>();
            // The object takes the type's name, so M<CoinManager>() makes an object named
            // "CoinManager".
            T M<T>() where T : Component { var g = SceneKit.Make(typeof(T).Name, null, typeof(T)); roots.Add(g); return g.GetComponent<T>(); }

            var app = M<AppInfo>();
            app.GooglePlayLink = "https://play.google.com/store/apps/details?id=com.example.quasabex";
            // Built by appending to GooglePlayLink with '&', which needs that link to already
            // carry a query string.
            app.ReaderBoardUrl = app.GooglePlayLink + "&showAllReviews=true";
            var window = M<WindowManager>();
            window.distance = 200; window.time = 0.5f;
            M<SoundManager>();

            var internet = M<InternetManager>();
            // The window sits under its own Canvas beneath the manager and starts hidden; w is
            // reused for the version window below.
            var w = Window("Disconnected Window", internet.transform);
            internet.uiStuff = new InternetManager.UiStuff { disconnectedWindow = w, disNetworkTitle = Label("Title", w), disNetworkWarning = Label("Warning", w) };
            // Each Pair fills the Korean and English fields of the manager's nested text type.
            internet.disconnected = new InternetManager.Disconnected
            {
                disconnectedTitle = Pair<InternetManager.TextArea>("네트워크에 연결되어 있지 않습니다", "No network connection"),
                disconnectedWarning = Pair<InternetManager.TextArea>("연결을 확인하고 다시 시도하세요", "Check the connection and try again"),
            };

            var version = M<VersionCheckManager>();
            w = Window("App Update Window", version.transform);
            version.uiStuff = new VersionCheckManager.UIStuff { appUpdate = w, noticeText = Label("Notice", w), buttonText = Label("Go Update Button", w) };
            version.goUpdate = new VersionCheckManager.GoUpdate
            {
                updateNotice = Pair<VersionCheckManager.TextArea>("새 버전이 나왔습니다", "A new version is out"),
                goUpdateButton = Pair<VersionCheckManager.Language>("업데이트", "Update"),
            };

            var daily = M<DailyRewardManager>();
            daily.CompleteCoins = 200; daily.CompleteRainbowDiamond = 5;
            M<AdsManager>();
            M<AdMobManager>();
            M<AdsPassManager>();
            var gpg = M<GooglePlayGamesManager>();
            // The leaderboard ids are kept as plain strings on the manager.
            gpg.SingleSpaceOfUnknownID = "leaderboard_single_space_of_unknown";
            gpg.SingleBeachOfZigzagID = "leaderboard_single_beach_of_zigzag";
            gpg.SingleRainbowVillageID = "leaderboard_single_rainbow_village";
            gpg.CubeRaceRankingID = "leaderboard_multi_ranking";
            M<FirebaseManager>();
            M<CoinManager>();
            M<PointManager>();
            M<RainbowDiamondManager>();
            M<ItemManager>();
            M<ScoreManager>();
            M<NetworkRecordManager>();
            // chestPoint holds five prices in rising order.
            M<ShopManager>().needPoint = new ShopManager.Point
            {
                transPoint = 100, chestPoint = new[] { 100, 300, 600, 1000, 1500 }, dice = 500, goldDice = 1500,
                normalCard = 300, goldCard = 1000, characterBox = 1000, rainbowBox = 3, rainbowCharacterBox = 5, popgun = 200,
            };

            var cm = M<CharacterManager>();
            cm.numberOfCoinsToOpenChest = 100;
            cm.uniqueLevelFrequency = 0.1f;
            // Each map has two normal characters and one unique one; Cubie here matches the
            // DefaultCharacter name.
            cm.normalMap = new CharacterManager.NormalMap { normal = Chars(Char("Cubie", "큐비", Kind.Normal, Cat.Normal, "time", 1), Char("Bolt", "볼트", Kind.Normal, Cat.Normal, "coin", 2)), unique = Chars(Char("Nova", "노바", Kind.Unique, Cat.Normal, "coin lucky", 1)) };
            cm.zigzagMap = new CharacterManager.ZigzagMap { normal = Chars(Char("Shelly", "셸리", Kind.Normal, Cat.Zigzag, "combo", 2), Char("Wave", "웨이브", Kind.Normal, Cat.Zigzag, "obstacle", 1)), unique = Chars(Char("Coral", "코랄", Kind.Unique, Cat.Zigzag, "time combo", 2)) };
            cm.fourColorMap = new CharacterManager.FourColorMap { normal = Chars(Char("Prism", "프리즘", Kind.Normal, Cat.FourColor, "lucky", 1), Char("Dot", "닷", Kind.Normal, Cat.FourColor, "coin", 2)), unique = Chars(Char("Rainbow", "레인보우", Kind.Unique, Cat.FourColor, "coin time", 1)) };

            SceneKit.Fill(roots.ToArray());
            // Cleared after Fill, so both are null when Build returns, whatever Fill did.
            cm.currentCharacter = cm.chooseCharacter = null;   // set at run time by the game
        }

        /// <summary>
        /// Makes a Canvas under the manager and the window under that Canvas, inactive.
        /// </summary>
        static GameObject Window(string name, Transform manager)
        {
            var w = SceneKit.Make(name, SceneKit.Make("Canvas", manager).transform);
            w.SetActive(false);
            return w;
        }

        static Text Label(string name, GameObject parent) => SceneKit.Make(name, parent.transform, typeof(Text)).GetComponent<Text>();

        // a serialized Korean/English text pair of any of the game's nested pair classes
        public static T Pair<T>(string korean, string english) where T : new()
        {
            var p = new T();
            typeof(T).GetField("Korean").SetValue(p, korean);
            typeof(T).GetField("English").SetValue(p, english);
            return p;
        }

        /// <summary>
        /// Wraps the prefabs, in the order given, in the manager's character list type.
        /// </summary>
        static CharacterManager.Characters Chars(params GameObject[] c) => new CharacterManager.Characters { characters = c };

        // a character prefab: Character with its stats for its styles (one style for Normal, two for Unique),
        // mesh and material (PlayerController copies them onto the player)
        static GameObject Char(string en, string ko, Kind kind, Cat map, string styles, int special)
        {
            // Every value comes from the arguments, so the same call always gives the same prefab.
            var g = SceneKit.Prefab(en, typeof(MeshFilter), typeof(MeshRenderer), typeof(Character));
            g.GetComponent<MeshFilter>().sharedMesh = new Mesh { name = en };
            var mat = new Material { name = en };
            // The color comes from the name. For "Cubie": length 5 % 3 = 2 gives red 1, 'C' (67) %
            // 5 = 2 gives green 0.5, and 'e' (101) % 4 = 1 gives blue 1/3. An empty name would
            // throw on en[0].
            mat.color = new Color(en.Length % 3 / 2f, en[0] % 5 / 4f, en[en.Length - 1] % 4 / 3f);
            g.GetComponent<MeshRenderer>().sharedMaterial = mat;
            var c = g.GetComponent<Character>();
            c.englishName = en; c.koreanName = ko; c.englishNote = en + " (" + styles + ")"; c.koreanNote = ko + " (" + styles + ")";
            // subCategory is mainCategory's integer value plus one, modulo 3.
            c.isType = kind; c.mainCategory = map; c.subCategory = (Cat)(((int)map + 1) % 3);
            // The flags come from substring checks on styles, so "coin lucky" sets coin and lucky
            // and leaves the others false.
            c.isStyle = new Character.Style { coin = styles.Contains("coin"), obstacle = styles.Contains("obstacle"), time = styles.Contains("time"), combo = styles.Contains("combo"), lucky = styles.Contains("lucky") };
            // Normal characters get 2 hearts, unique ones 3.
            c.heart = kind == Kind.Normal ? 2 : 3;
            c.specialType = special; c.deleteObstacle = 1; c.deleteObstacleCount = 3; c.chargeTime = 1;
            c.multiplayAbility = new Character.MultiplayAbility
            {
                attackType = kind == Kind.Normal ? AttackType.Stop : AttackType.Hidden,
                attackedStopTime = 1f, attackedStopTimeIncrease = 0.1f, hiddenBlindTime = 1f, hiddenBlindTimeIncrease = 0.1f, itemAvailableCount = 2,
            };
            var l = c.levelUp = new Character.LevelUp
            {
                addDeleteObstacle = new Character.LevelUp.AddDeleteObstacle { level = new[] { 4, 8 } },
                addPlaneDeleteObstacle = new Character.LevelUp.AddPlaneDeleteObstacle { addAmount = 1, level = new[] { 5 } },
                heart = new Character.LevelUp.Heart { level = new[] { 5, 10 } },
                coinUp = new Character.LevelUp.CoinUp { level = new[] { 3, 6, 9 } },
            };
            // Style-specific level-up values are set only for styles the character has; the others
            // keep the values LevelUp starts with. The obstacle values are negative.
            if (c.isStyle.coin) l.coinFrequency = 0.02f;
            if (c.isStyle.obstacle) { l.obstacleFrequency = -0.005f; l.obstacleFrequencyIncrease = -0.0005f; l.maxObstacleFrequency = -0.01f; }
            if (c.isStyle.time) { l.destroyTimeIncreasePersent = 0.01f; l.totalTimeToDestroyPlane = 0.2f; }
            if (c.isStyle.combo) { l.maximumTimeToComboDelay = 0.02f; l.increaseComboTime = 0.005f; }
            if (c.isStyle.lucky) { l.chestProbabilities = 0.1f; l.normalCardProbabilities = 0.002f; }
            SceneKit.Fill(g);
            return g;
        }
    }
}
