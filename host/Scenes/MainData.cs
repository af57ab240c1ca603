// Game data the Main scene and its prefabs hold, in the plainest working form: the plane/coin/item/obstacle/
// scenery/map/shop prefabs, map tuning and the animation clips (the characters are PersistentScene's).
using System;
using System.Linq;
using UnityEngine;
using QuasaBex;
using It = InfomationOfItem.Item;

namespace Host
{
    /// <summary>
    /// Builds every prefab, clip and table the Main scene needs, and hands them to the scene's
    /// managers through the Fill overloads.
    /// </summary>
    public class MainData
    {
        static MainData made;
        /// <summary>
        /// The instance is made on the first Get and then returned on every later call.
        /// </summary>
        public static MainData Get() => made ??= new MainData();   // prefabs never go, so one set serves every load

        public readonly GameObject[] Planes, Tickets, Maps, Categories;
        public readonly GameObject[] ChestBoxes;   // Lv1-Lv5 and the rainbow box, then the character boxes
        public readonly GameObject[] ChestRewards; // what a chest shows: coin, normal card, gold card, point, rainbow diamond
        public readonly GameObject Sparkle, Coin, FreeChest, NormalCard, Crown, Exchange, BackOffObstacle, BackstepParticle, ChangeParticle;
        public readonly ObstacleManager.Item[] ObstacleLevels;
        public readonly GameObject[] CoinShop, PointShop, DiamondShop;
        public readonly EnvironmentManager.EnvironmentPrefabs Scenery, Background, SecondBackground;
        /// <summary>
        /// Each clip is made with its length in seconds, from 0.2 for Jump to 2 for OpeningTitle.
        /// </summary>
        public readonly AnimationClip Jump = SceneKit.Clip("Jump", 0.2f), WrongPlane = SceneKit.Clip("Wrong Plane", 0.5f),
            ButtonChange = SceneKit.Clip("Button Change", 0.5f), OpeningTitle = SceneKit.Clip("OpeningTitle", 2f),
            ClosingLanguages = SceneKit.Clip("ClosingLanguages", 0.3f), SpecialButton = SceneKit.Clip("Special Button", 0.5f);
        readonly GameManager.LevelParticle levelParticles;
        readonly GameObject[] themes, charListScenery, mapScenery;

        MainData()
        {
            // The four planes are in the order red, blue, green, yellow, and PlaneManager receives
            // this same array.
            Planes = new[] { Plane("Red", Color.red), Plane("Blue", Color.blue), Plane("Green", Color.green), Plane("Yellow", Color.yellow) };

            Coin = Item("Coin", typeof(Coin));
            FreeChest = Item("Free Chest", typeof(FreeChest));
            NormalCard = Item("Normal Card", typeof(NormalCard));
            Crown = Item("HighScore Crown", typeof(NewRecord));
            // Range(1, 5) yields 1 to 5, so "Chest Ticket 3" gets chestLevel 3.
            Tickets = Enumerable.Range(1, 5).Select(i => { var t = Item("Chest Ticket " + i, typeof(ChestTicket)); t.GetComponent<ChestTicket>().chestLevel = i; return t; }).ToArray();
            Exchange = Item("Exchange Button", typeof(ExchangeButton), typeof(ObstacleController));
            BackOffObstacle = Item("Back Off", typeof(BackOff), typeof(ObstacleController));
            // Each obstacle's obstacleName is its prefab name, "Exchange Button" or "Back Off".
            foreach (var o in new[] { Exchange, BackOffObstacle }) o.GetComponent<ObstacleController>().obstacleName = o.name;
            // Both obstacle levels use the same two obstacles.
            ObstacleLevels = new[] { new ObstacleManager.Item { Items = new[] { Exchange, BackOffObstacle } },
                                     new ObstacleManager.Item { Items = new[] { Exchange, BackOffObstacle } } };
            // This makes eight boxes; MainScene takes the first six as chest boxes and uses
            // indices 6 and 7 for the character boxes.
            ChestBoxes = new[] { "Lv1", "Lv2", "Lv3", "Lv4", "Lv5", "Rainbow", "Character", "Rainbow Character" }.Select(n => SceneKit.Prefab(n + " Box", typeof(MeshRenderer), typeof(BoxCollider))).ToArray();
            ChestRewards = new[] { "Coin", "Normal Card", "Gold Card", "Point", "Rainbow Diamond" }.Select(n => SceneKit.Prefab(n + " Reward", typeof(MeshRenderer))).ToArray();
            Sparkle = SceneKit.Prefab("Sparkle", typeof(ParticleSystem));
            BackstepParticle = SceneKit.Prefab("Backstep Particle", typeof(ParticleSystem));
            ChangeParticle = SceneKit.Prefab("Button Change Particle", typeof(ParticleSystem));
            levelParticles = new GameManager.LevelParticle { level2 = Particle("Level 2"), level5 = Particle("Level 5"), level8 = Particle("Level 8"), level10 = Particle("Level 10") };

            // The map order Normal, Zigzag, FourColor gives the indices 0, 1 and 2 that Prefabs
            // and Fill(GameManager) rely on.
            string[] maps = { "Normal", "Zigzag", "FourColor" };
            themes = maps.Select(m => SceneKit.Prefab(m + " Theme")).ToArray();
            charListScenery = maps.Select(m => SceneKit.Prefab(m + " Character List Scenery")).ToArray();
            mapScenery = maps.Select(m => SceneKit.Prefab(m + " Scenery")).ToArray();
            // Env makes one prefab per map, in map order, each with the given script.
            GameObject[] Env(string kind, Type t) => maps.Select(m => SceneKit.Prefab(m + " " + kind, t)).ToArray();
            var env = Env("Island", typeof(EnvironmentController)); var bg = Env("Cloud", typeof(BackgroundEnvironment)); var bg2 = Env("Far Cloud", typeof(BackgroundEnvironment));
            Scenery = Prefabs(env); Background = Prefabs(bg); SecondBackground = Prefabs(bg2);

            // The map prefabs follow the same order, and each MapInfomation has its type set to
            // match its name.
            Maps = new[] { MapInfomation.Type.Normal, MapInfomation.Type.Zigzag, MapInfomation.Type.FourColor }
                .Select(t => { var g = SceneKit.Prefab(t + " Map", typeof(MeshRenderer), typeof(MapInfomation)); g.GetComponent<MapInfomation>().type = t; return g; }).ToArray();
            Categories = maps.Select(m => { var g = SceneKit.Prefab(m + " Category", typeof(CategoryController)); g.GetComponent<CategoryController>().categoryName = m; return g; }).ToArray();

            GameObject Shop(It i)
            {
                // Each shop prefab is named after its item and also uses that item for its display
                // name and info.
                var g = SceneKit.Prefab(i + " Item", typeof(MeshRenderer), typeof(ShopSetting_Item), typeof(InfomationOfItem));
                var s = g.GetComponent<ShopSetting_Item>();
                // ShopSetting_Item and InfomationOfItem are given the same item value.
                s.Name = i.ToString(); s.Info = i + " from the shop"; s.item = g.GetComponent<InfomationOfItem>().item = i;
                return g;
            }
            CoinShop = new[] { It.Popgun, It.Lv1Chest, It.Lv2Chest, It.Lv3Chest, It.Lv4Chest, It.Lv5Chest }.Select(Shop).ToArray();
            PointShop = new[] { It.Dice, It.GoldDice, It.NormalCard, It.GoldCard, It.CharacterBox }.Select(Shop).ToArray();
            DiamondShop = new[] { It.RainbowBox, It.RainbowCharacterBox }.Select(Shop).ToArray();
        }

        static EnvironmentManager.EnvironmentPrefabs Prefabs(GameObject[] g) =>
            new EnvironmentManager.EnvironmentPrefabs { normal = new[] { g[0] }, zigzag = new[] { g[1] }, fourColor = new[] { g[2] } };

        static GameObject Plane(string name, Color color)
        {
            var g = SceneKit.Prefab(name + " Plane", typeof(MeshRenderer), typeof(BoxCollider), typeof(Rigidbody), typeof(PlaneController));
            // Planes are scaled to 0.9 across x and z but keep their full height.
            g.transform.localScale = new Vector3(0.9f, 1f, 0.9f);
            g.GetComponent<MeshRenderer>().sharedMaterial = new Material { name = name, color = color };
            g.GetComponent<Rigidbody>().isKinematic = true;
            return g;
        }

        // Pickups and obstacles: no collider (the plane under them answers their raycast), a resting body.
        static GameObject Item(string name, params Type[] scripts)
        {
            // MeshRenderer and Rigidbody always come first, then the given scripts.
            var g = SceneKit.Prefab(name, new[] { typeof(MeshRenderer), typeof(Rigidbody) }.Concat(scripts).ToArray());
            g.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            g.GetComponent<Rigidbody>().isKinematic = true;
            return g;
        }

        static GameObject Particle(string name) => SceneKit.Prefab(name + " Particle", typeof(ParticleSystem));

        // The map tuning and tables of the scene's GameManager.
        public void Fill(GameManager gm)
        {
            // The frequency table has ten entries, falling from 90 to 5.
            gm.characterLevelUp = new GameManager.CharacterLevelUp { frequency = new[] { 90, 80, 70, 60, 50, 40, 30, 20, 10, 5 } };
            gm.treasureFrequency = new GameManager.TreasureFrequency { treasureCoinFrequency = 40, treasureNormalLevelUpCardFrequency = 30, treasureGoldLevelUpCardFrequency = 20, treasurePointFrequency = 30, treasureCharacterFrequency = 50 };
            gm.levelParticle = levelParticles;
            gm.defaultSetting = new GameManager.DefaultSetting { uniqueFrequency = 0.1f, maximumTimeToComboDelay = 0.5f };
            // Normal is map 0 and the only one marked free with chooseCharacter; Zigzag and
            // FourColor cost 3000 and 5000 points and each names the map before it with a
            // passPalne of 50.
            gm.normal = new GameManager.Normal { mapNumber = 0, mapColor = new Color(0.3f, 0.4f, 0.9f), mapTheme = themes[0], isFree = true, environment = mapScenery[0], charListEnvironment = charListScenery[0], chooseCharacter = true, zigzagLevel = 200, minimumButtonChangerAmount = 5, minimumBackOffAmount = 5 };
            gm.zigzag = new GameManager.Zigzag { mapNumber = 1, mapColor = new Color(0.9f, 0.8f, 0.4f), mapTheme = themes[1], point = 3000, environment = mapScenery[1], charListEnvironment = charListScenery[1], minimumButtonChangerAmount = 5, minimumBackOffAmount = 5,
                previousPass = new GameManager.PreviousPass { previousMap = GameManager.PreviousPass.Previous.Normal, passPalne = 50 } };
            gm.fourColor = new GameManager.FourColor { mapNumber = 2, mapColor = new Color(0.8f, 0.4f, 0.8f), mapTheme = themes[2], point = 5000, environment = mapScenery[2], charListEnvironment = charListScenery[2], minimumButtonChangerAmount = 5, minimumBackOffAmount = 5,
                previousPass = new GameManager.PreviousPass { previousMap = GameManager.PreviousPass.Previous.Zigzag, passPalne = 50 } };
            gm.normalColor = Color.white; gm.uniqueColor = Color.yellow;
        }

        // Data the DontDestroyOnLoad managers hold; given to whichever instance is live.
        public void Fill(PlaneManager pm) => pm.plane = Planes;
        /// <summary>
        /// The level table is always replaced, but ??= keeps a networkObstacle array the live
        /// manager already holds.
        /// </summary>
        public void Fill(ObstacleManager om) { om.level = ObstacleLevels; om.networkObstacle ??= new[] { Exchange, BackOffObstacle }; }
        public void Fill(ItemManager im) { im.normalCard = NormalCard; im.highScorePrefab = Crown; }
        public void Fill(ShopManager sm)
        {
            // ToList makes a new list on each call, so a live manager filled again gets fresh
            // lists that still hold the same prefabs.
            sm.coin = new ShopManager.Items { items = CoinShop.ToList() };
            sm.point = new ShopManager.Items { items = PointShop.ToList() };
            sm.rainbowDiamond = new ShopManager.Items { items = DiamondShop.ToList() };
        }
        /// <summary>
        /// The environment manager gets the three scenery sets together with a zPosDistance of 4.
        /// </summary>
        public void Fill(EnvironmentManager em) { em.environmentPrefabs = Scenery; em.backgroundEnvironment = Background; em.secondBgEnvironment = SecondBackground; em.zPosDistance = 4; }
    }
}
