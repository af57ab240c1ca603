// Game data the Main scene and its prefabs hold, in the plainest working form: a few characters per map
// with their stats, the plane/coin/item/obstacle/scenery prefabs, map tuning and the animation clips.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using QuasaBex;

namespace Host
{
    public class MainData
    {
        public const string DefaultCharacter = "Cube";   // Launcher.DefaultCharacter: owned from the first launch
        static MainData made;
        public static MainData Get() => made ??= new MainData();   // prefabs never go, so one set serves every load

        public readonly GameObject[] Planes, NormalChars, NormalUniques, ZigzagChars, ZigzagUniques, FourChars, FourUniques, Tickets, Maps, Categories;
        public readonly GameObject Coin, FreeChest, NormalCard, Crown, Exchange, BackOffObstacle, Block, BackstepParticle, ChangeParticle;
        public readonly ObstacleManager.Item[] ObstacleLevels;
        public readonly GameObject[] CoinShop, PointShop, DiamondShop;
        public readonly EnvironmentManager.EnvironmentPrefabs Scenery, Background, SecondBackground;
        public readonly AnimationClip Jump = SceneKit.Clip("Jump", 0.2f), WrongPlane = SceneKit.Clip("Wrong Plane", 0.5f),
            ButtonChange = SceneKit.Clip("Button Change", 0.5f), OpeningTitle = SceneKit.Clip("OpeningTitle", 2f),
            ClosingLanguages = SceneKit.Clip("ClosingLanguages", 0.3f), SpecialButton = SceneKit.Clip("Special Button", 0.5f);
        readonly GameManager.LevelParticle levelParticles;
        readonly GameObject[] themes, charListScenery, mapScenery;

        MainData()
        {
            Planes = new[] { Plane("Red", Color.red), Plane("Blue", Color.blue), Plane("Green", Color.green), Plane("Yellow", Color.yellow) };
            var C = Character.Category.Normal; var Z = Character.Category.Zigzag; var F = Character.Category.FourColor;
            var N = Character.CharacterType.Normal; var U = Character.CharacterType.Unique;
            NormalChars = new[] { Char("Cube", "큐브", N, C, "coin", 2, 2, 1), Char("Block", "블록", N, C, "obstacle", 2, 1, 2) };
            NormalUniques = new[] { Char("Star", "별", U, C, "coin lucky", 3, 2, 2) };
            ZigzagChars = new[] { Char("Shell", "조개", N, Z, "combo", 2, 0, 0) };
            ZigzagUniques = new[] { Char("Crab", "게", U, Z, "combo time", 3, 1, 3) };
            FourChars = new[] { Char("Prism", "프리즘", N, F, "time", 2, 2, 1) };
            FourUniques = new[] { Char("Rainbow", "무지개", U, F, "time lucky", 3, 1, 3) };

            Coin = Item("Coin", typeof(Coin));
            FreeChest = Item("Free Chest", typeof(FreeChest));
            NormalCard = Item("Normal Card", typeof(NormalCard));
            Crown = Item("HighScore Crown", typeof(NewRecord));
            Tickets = Enumerable.Range(1, 5).Select(i => { var t = Item("Chest Ticket " + i, typeof(ChestTicket)); t.GetComponent<ChestTicket>().chestLevel = i; return t; }).ToArray();
            Exchange = Item("Exchange Button", typeof(ExchangeButton), typeof(ObstacleController));
            BackOffObstacle = Item("Back Off", typeof(BackOff), typeof(ObstacleController));
            Block = Item("Block", typeof(ObstacleController));
            foreach (var o in new[] { Exchange, BackOffObstacle, Block }) o.GetComponent<ObstacleController>().obstacleName = o.name;
            ObstacleLevels = new[] { new ObstacleManager.Item { Items = new[] { Exchange, BackOffObstacle } },
                                     new ObstacleManager.Item { Items = new[] { Exchange, BackOffObstacle, Block } } };
            BackstepParticle = SceneKit.Prefab("Backstep Particle", typeof(ParticleSystem));
            ChangeParticle = SceneKit.Prefab("Button Change Particle", typeof(ParticleSystem));
            levelParticles = new GameManager.LevelParticle { level2 = Particle("Level 2"), level5 = Particle("Level 5"), level8 = Particle("Level 8"), level10 = Particle("Level 10") };

            string[] maps = { "Normal", "Zigzag", "FourColor" };
            themes = maps.Select(m => SceneKit.Prefab(m + " Theme")).ToArray();
            charListScenery = maps.Select(m => SceneKit.Prefab(m + " Character List Scenery")).ToArray();
            mapScenery = maps.Select(m => SceneKit.Prefab(m + " Scenery")).ToArray();
            GameObject[] Env(string kind, Type t) => maps.Select(m => SceneKit.Prefab(m + " " + kind, t)).ToArray();
            var env = Env("Island", typeof(EnvironmentController)); var bg = Env("Cloud", typeof(BackgroundEnvironment)); var bg2 = Env("Far Cloud", typeof(BackgroundEnvironment));
            Scenery = Prefabs(env); Background = Prefabs(bg); SecondBackground = Prefabs(bg2);

            Maps = new[] { MapInfomation.Type.Normal, MapInfomation.Type.Zigzag, MapInfomation.Type.FourColor }
                .Select(t => { var g = SceneKit.Prefab(t + " Map", typeof(MeshRenderer), typeof(MapInfomation)); g.GetComponent<MapInfomation>().type = t; return g; }).ToArray();
            Categories = maps.Select(m => { var g = SceneKit.Prefab(m + " Category", typeof(CategoryController)); g.GetComponent<CategoryController>().categoryName = m; return g; }).ToArray();

            GameObject Shop(string name, InfomationOfItem.Item item, int price)
            {
                var g = SceneKit.Prefab(name, typeof(MeshRenderer), typeof(ShopSetting_Item), typeof(InfomationOfItem));
                var s = g.GetComponent<ShopSetting_Item>(); s.Name = name; s.Info = name + " from the shop"; s.Point = price; s.item = item;
                g.GetComponent<InfomationOfItem>().item = item;
                return g;
            }
            var I = InfomationOfItem.Item.Popgun;
            CoinShop = new[] { Shop("Popgun", I, 100) }.Concat(Enumerable.Range(0, 5).Select(l => Shop("Lv" + (l + 1) + " Chest", InfomationOfItem.Item.Lv1Chest + l, 100 * (l + 1)))).ToArray();
            PointShop = new[] { InfomationOfItem.Item.Dice, InfomationOfItem.Item.GoldDice, InfomationOfItem.Item.NormalCard, InfomationOfItem.Item.GoldCard, InfomationOfItem.Item.CharacterBox }.Select(i => Shop(i.ToString(), i, 500)).ToArray();
            DiamondShop = new[] { InfomationOfItem.Item.RainbowBox, InfomationOfItem.Item.RainbowCharacterBox }.Select(i => Shop(i.ToString(), i, 1)).ToArray();
        }

        static EnvironmentManager.EnvironmentPrefabs Prefabs(GameObject[] g) =>
            new EnvironmentManager.EnvironmentPrefabs { normal = new[] { g[0] }, zigzag = new[] { g[1] }, fourColor = new[] { g[2] } };

        static GameObject Plane(string name, Color color)
        {
            var g = SceneKit.Prefab(name + " Plane", typeof(MeshRenderer), typeof(BoxCollider), typeof(Rigidbody), typeof(PlaneController));
            g.transform.localScale = new Vector3(0.9f, 1f, 0.9f);
            g.GetComponent<MeshRenderer>().sharedMaterial = new Material { name = name, color = color };
            g.GetComponent<Rigidbody>().isKinematic = true;
            return g;
        }

        // Pickups and obstacles: no collider (the plane under them answers their raycast), a resting body.
        static GameObject Item(string name, params Type[] scripts)
        {
            var g = SceneKit.Prefab(name, new[] { typeof(MeshRenderer), typeof(Rigidbody) }.Concat(scripts).ToArray());
            g.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            g.GetComponent<Rigidbody>().isKinematic = true;
            return g;
        }

        static GameObject Particle(string name) => SceneKit.Prefab(name + " Particle", typeof(ParticleSystem));

        static GameObject Char(string en, string ko, Character.CharacterType type, Character.Category cat, string styles, int heart, int special, int amount)
        {
            var g = SceneKit.Prefab(en, typeof(MeshFilter), typeof(MeshRenderer), typeof(Character));
            g.GetComponent<MeshFilter>().sharedMesh = new Mesh { name = en };
            g.GetComponent<MeshRenderer>().sharedMaterial = new Material { name = en, color = type == Character.CharacterType.Unique ? Color.yellow : Color.white };
            var c = g.GetComponent<Character>();
            bool S(string s) => styles.Contains(s);
            c.isType = type; c.mainCategory = cat; c.subCategory = cat;
            c.englishName = en; c.koreanName = ko; c.englishNote = "A " + styles + " character"; c.koreanNote = ko + " 캐릭터";
            c.isImage = new Sprite { name = en };
            c.isStyle = new Character.Style { coin = S("coin"), obstacle = S("obstacle"), time = S("time"), combo = S("combo"), lucky = S("lucky") };
            c.heart = heart; c.specialType = special;
            if (special == 1) { c.deleteObstacle = amount; c.deleteObstacleCount = 10; }
            if (special == 2) c.chargeTime = amount;
            c.multiplayAbility = new Character.MultiplayAbility { attackType = (AttackType)(1 + en.Length % 4), attackedStopTime = 1f, attackedStopTimeIncrease = 0.1f, hiddenBlindTime = 1f, hiddenBlindTimeIncrease = 0.1f, itemAvailableCount = 2 };
            // Only the stats of the character's own styles are set (Character.Reset zeroes the others).
            c.levelUp = new Character.LevelUp
            {
                addDeleteObstacle = new Character.LevelUp.AddDeleteObstacle { level = new[] { 5, 10 } },
                addPlaneDeleteObstacle = new Character.LevelUp.AddPlaneDeleteObstacle { addAmount = 2, level = new[] { 3, 7 } },
                heart = new Character.LevelUp.Heart { level = new[] { 5, 10 } },
                coinUp = new Character.LevelUp.CoinUp { level = new[] { 3, 6, 9 } },
                coinFrequency = S("coin") ? 0.02f : 0,
                obstacleFrequency = S("obstacle") ? -0.005f : 0, obstacleFrequencyIncrease = S("obstacle") ? -0.001f : 0, maxObstacleFrequency = S("obstacle") ? -0.01f : 0,
                destroyTimeIncreasePersent = S("time") ? 0.02f : 0, totalTimeToDestroyPlane = S("time") ? 0.5f : 0,
                maximumTimeToComboDelay = S("combo") ? 0.02f : 0, increaseComboTime = S("combo") ? 0.005f : 0,
                chestProbabilities = S("lucky") ? 0.1f : 0, normalCardProbabilities = S("lucky") ? 0.002f : 0,
            };
            return g;
        }

        // The map tuning and tables of the scene's GameManager.
        public void Fill(GameManager gm)
        {
            gm.characterLevelUp = new GameManager.CharacterLevelUp { frequency = new[] { 90, 80, 70, 60, 50, 40, 30, 20, 10, 5 } };
            gm.treasureFrequency = new GameManager.TreasureFrequency { treasureCoinFrequency = 40, treasureNormalLevelUpCardFrequency = 30, treasureGoldLevelUpCardFrequency = 20, treasurePointFrequency = 30, treasureCharacterFrequency = 50 };
            gm.levelParticle = levelParticles;
            gm.defaultSetting = new GameManager.DefaultSetting { uniqueFrequency = 0.1f, maximumTimeToComboDelay = 0.5f };
            gm.normal = new GameManager.Normal { mapNumber = 0, mapColor = new Color(0.3f, 0.4f, 0.9f), mapTheme = themes[0], isFree = true, environment = mapScenery[0], charListEnvironment = charListScenery[0], chooseCharacter = true, zigzagLevel = 200, minimumButtonChangerAmount = 5, minimumBackOffAmount = 5 };
            gm.zigzag = new GameManager.Zigzag { mapNumber = 1, mapColor = new Color(0.9f, 0.8f, 0.4f), mapTheme = themes[1], point = 3000, environment = mapScenery[1], charListEnvironment = charListScenery[1], minimumButtonChangerAmount = 5, minimumBackOffAmount = 5,
                previousPass = new GameManager.PreviousPass { previousMap = GameManager.PreviousPass.Previous.Normal, passPalne = 50 } };
            gm.fourColor = new GameManager.FourColor { mapNumber = 2, mapColor = new Color(0.8f, 0.4f, 0.8f), mapTheme = themes[2], point = 5000, environment = mapScenery[2], charListEnvironment = charListScenery[2], minimumButtonChangerAmount = 5, minimumBackOffAmount = 5,
                previousPass = new GameManager.PreviousPass { previousMap = GameManager.PreviousPass.Previous.Zigzag, passPalne = 50 } };
            gm.normalColor = Color.white; gm.uniqueColor = Color.yellow;
        }

        static CharacterManager.Characters L(GameObject[] g) => new CharacterManager.Characters { characters = g };

        // Data the DontDestroyOnLoad managers hold; given to whichever instance is live.
        public void Fill(CharacterManager cm)
        {
            cm.normalMap = new CharacterManager.NormalMap { normal = L(NormalChars), unique = L(NormalUniques) };
            cm.zigzagMap = new CharacterManager.ZigzagMap { normal = L(ZigzagChars), unique = L(ZigzagUniques) };
            cm.fourColorMap = new CharacterManager.FourColorMap { normal = L(FourChars), unique = L(FourUniques) };
            cm.totalCharacter ??= new CharacterManager.Total();
            cm.getTotalCharacter ??= new CharacterManager.GetTotal();
            cm.uniqueLevelFrequency = 0.1f; cm.numberOfCoinsToOpenChest = 100;
            cm.RefreshCharacterList();
        }
        public void Fill(PlaneManager pm) => pm.plane = Planes;
        public void Fill(ObstacleManager om) { om.level = ObstacleLevels; om.networkObstacle ??= new[] { Exchange, BackOffObstacle }; }
        public void Fill(ItemManager im) { im.normalCard = NormalCard; im.highScorePrefab = Crown; }
        public void Fill(ShopManager sm)
        {
            sm.coin = new ShopManager.Items { items = CoinShop.ToList() };
            sm.point = new ShopManager.Items { items = PointShop.ToList() };
            sm.rainbowDiamond = new ShopManager.Items { items = DiamondShop.ToList() };
            sm.needPoint = new ShopManager.Point { transPoint = 100, chestPoint = new[] { 100, 200, 300, 400, 500 }, dice = 500, goldDice = 1000, normalCard = 500, goldCard = 1000, characterBox = 1000, rainbowBox = 1, rainbowCharacterBox = 2, popgun = 100 };
        }
        public void Fill(EnvironmentManager em) { em.environmentPrefabs = Scenery; em.backgroundEnvironment = Background; em.secondBgEnvironment = SecondBackground; em.zPosDistance = 4; }
    }
}
