// Main scene, the menus (M11-M17), from the host's start: launch -> Start -> Main, then what the buttons call.
using System;
using System.Linq;
using Host;
using QuasaBex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.TestKit;
using B = ShopController.CurrentButton;

namespace Tests
{
    /// <summary>
    /// Drives the Main scene's menus through the host the way a player would. Each test first
    /// brings a fresh device to Main with ToMain, then clicks the game's handlers by name, drags
    /// across the screen, and reads saved prefs and on-screen texts back. ToMain must come first
    /// because it makes the first launch, writes the saves, and swaps in a Launcher whose test
    /// switches grant currency and owned characters. Its Program.Setup call then restores plain
    /// launches for every later Relaunch. Holdings and PlayARun are shared helpers: one snapshots
    /// what a purchase may change, the other plays a run to its end and returns the coins picked.
    /// </summary>
    public class MenuTests
    {
        // A device's first launch (English); then its saves, and a later launch whose Launcher test switches grant
        // the currency and characters; Start opens Main.
        static void ToMain(int coins = 0, int points = 0, int diamonds = 0, string owned = "", params (string key, int value)[] saves)
        {
            Launch();
            Run("wait 3.5\nclick SelectEnglish\nwait 6");
            // The saves are written after the first launch's language choice and before the
            // Launcher loads, so the later launch reads them as the device's state.
            foreach (var (k, v) in saves) PlayerPrefs.SetInt(k, v);
            // The registered builder builds the Launcher as usual and only afterwards flips the
            // test switches, so they override whatever the build set.
            Player.RegisterScene("Launcher", () =>
            {
                LauncherScene.Build();
                var l = Player.Find<Launcher>();
                l.isTest = l.goldPayment = l.pointPayment = l.rainbowDiamondPayment = l.createCharacter = true;
                l.goldPaymentAmount = coins; l.pointPaymentAmount = points; l.rainbowDiamondPaymentAmount = diamonds;
                // Splitting on spaces and dropping empty entries makes the default "" grant no
                // characters, while "Bolt Nova" grants two.
                l.CreateCharacter = owned.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            });
            Player.Reset();
            Player.Load("Launcher");
            Program.Setup();   // later launches are plain ones
            Run("wait 4\nclick StartButton\nwait 3");
            // Failing here stops a test early when Start does not reach Main, rather than letting
            // later asserts fail on the wrong scene.
            Assert.Equal("Main", Player.CurrentScene);
        }

        [Fact]
        public void M11_CharacterList_DragCharactersAndMaps_ChooseOne_TheRunUsesIt_ChangersReroll()
        {
            // Only Bolt is granted, so Cubie, the starting character, is what the list shows
            // first.
            ToMain(owned: "Bolt");
            var cc = Find<CharactersController>();
            cc.cgcenterPoint.x = 6;   // the map strip's centre stands apart from the characters'
            Run("click HandleCharacterListButton\nwait 0.3");
            Assert.True(Active("Character List") && !Active("Start Panel"));
            Assert.Equal("Cubie", cc.characterName.text);
            // Unity's overloaded == makes a destroyed object compare equal to null, so holding
            // this reference lets the check below detect a rebuilt list.
            var cubie = cc.parentCharacters.transform.GetChild(0).gameObject;
            // The swipe starts on the character row at y 500 and ends on the map row at y 1100.
            Run("touch 400 500\nmove 340 500\nmove 280 500\nmove 280 1100\nrelease\nwait 1");   // a character swipe released on the maps
            Assert.True(cubie != null);   // the characters are not rebuilt
            Drag(280, 400, 500);
            Drag(360, 40, 1100);   // the map categories: Zigzag's characters
            // Moving the map row changes which characters the list offers, so the name shown
            // follows the map category.
            Assert.Equal("Shelly", cc.characterName.text);
            // Shelly was not granted, so the amount text opens with 0.
            Assert.Contains("0 <size", cc.amountText.text);
            Drag(40, 360, 1100);
            Drag(300, 180, 500);   // the characters: the next one
            Assert.Equal("Bolt", cc.characterName.text);
            // Bolt is owned, so this choice is accepted.
            Run("click HandleChooseCharacter");
            Drag(300, 180, 500);   // Nova is locked: not chosen
            Assert.Equal("Nova", cc.characterName.text);
            // The refused Nova does not replace the accepted choice, so leaving the list saves
            // Bolt.
            Run("click HandleChooseCharacter\nclick HandleCharacterListExitButton\nwait 1");
            Assert.Equal("Bolt", PlayerPrefs.GetString(CharacterManager.CURRENT_CHARACTER_KEY));
            Assert.True(Active("Start Panel") && !Active("Character List"));
            Assert.Equal("Bolt", CharacterManager.Instance.currentCharacter.name);
            // Choosing a character also swaps the mesh shown in Main, not only the saved key.
            Assert.Equal("Bolt", Pc.GetComponent<MeshFilter>().mesh.name);
            Run("click HandleGameStartButton\nwait 0.2");
            Assert.True(Pc.isGameStart);

            // Zigzag draws the start character: a changer draws again (unique: from the owned unique ones)
            ToMain(owned: "Bolt Nova", saves: new[] { ("CURRENT_MAP", 1), ("MAP_NUMBER1", 1), ("NORMAL CHANGER", 1), ("UNIQUE CHANGER", 1) });
            Run("click HandleUniqueChangerButton\nwait 3");
            Assert.Equal("Nova", CharacterManager.Instance.currentCharacter.name);
            // The draw is saved under the random-character key, kept apart from the key the
            // character list writes.
            Assert.Equal("Nova", PlayerPrefs.GetString(CharacterManager.CURRENT_RANDOM_CHARACTER_KEY));
            Assert.Equal(0, Pref("UNIQUE CHANGER"));
            Run("click HandleNormalChangerButton\nwait 3");   // the new character drops onto the first plane again
            Assert.Equal(0, Pref("NORMAL CHANGER"));
            // A normal draw may land on any character, so only its agreement with the saved key is
            // checked.
            Assert.Equal(CharacterManager.Instance.currentCharacter.name, PlayerPrefs.GetString(CharacterManager.CURRENT_RANDOM_CHARACTER_KEY));
            var drawn = CharacterManager.Instance.currentCharacter;
            Run("click HandleNormalChangerButton\nwait 1");   // none left: nothing happens
            Assert.Same(drawn, CharacterManager.Instance.currentCharacter);
            // After the draws the player again stands on the first plane, so a run can start
            // straight away.
            Assert.True(Pc.onFirstPlane);
            Run("click HandleGameStartButton\nwait 0.2");
            Assert.True(Pc.isGameStart);
            NoErrors();
        }

        [Fact]
        public void M12_LevelUpAtTheList_TheCardIsSpent_SuccessRaisesTheLevel_FailureResetsItToOne()
        {
            ToMain(saves: new[] { ("NORMAL CARD", 1), ("GOLD CARD", 1), ("Cubie", 9) });   // level 9: 10% (normal), 20% (gold)
            var ui = Find<UIController>();
            var cm = CharacterManager.Instance;
            Run("click HandleCharacterListButton\nwait 0.3\nclick HandleCharacterLevelUpAtList\nwait 0.3");
            Assert.True(Active("Level Up Panel") && !Active("Character List"));
            Assert.Equal("10%", ui.levelUpFrequencyNormalCard.text);
            Assert.Equal("20%", ui.levelUpFrequencyGoldCard.text);
            // Normal card first, then gold, each spent once in turn.
            foreach (var gold in new[] { false, true })
            {
                int level = Pref("Cubie");
                // The bool joins the command as "False" or "True", which picks the card kind.
                Run("click HandleCharacterLevelUpButtonAtList\nclick HandleChooseLevelUpItem " + gold + "\nclick HandleLevelUpContinue");
                // The card is spent as soon as Continue is clicked, before the outcome is known.
                Assert.Equal(0, Pref(gold ? "GOLD CARD" : "NORMAL CARD"));
                // The exit button stays hidden while the level-up plays out.
                Assert.False(Active("levelUpExitBtnAtList"));
                Run("wait 9");
                // The outcome is random, so the game's own flag is read: success raises the level
                // by one, failure sets it to 1. From level 9, success gives 10 and failure gives
                // 1, and the gold round then starts from that level.
                Assert.Equal(cm.charLevelupSuccess ? level + 1 : 1, Pref("Cubie"));
                Assert.Equal("Level " + Pref("Cubie"), ui.levelUpLevelAtList.text);
                Assert.True(Active("levelUpExitBtnAtList"));
            }
            Run("click HandleCharacterLevelUpButtonAtList");   // no card left: both choices blinded
            Assert.True(Active("askLevelUpNormalBlind") && Active("askLevelUpGoldBlind"));
            Run("click HandleLevelUpAskExit\nclick HandleExitCharacterLevelUpAtList\nwait 0.5");
            Assert.True(Active("Character List") && !Active("Level Up Panel"));
            // The list's level label picks up the new level once the panel closes.
            Assert.Equal("Level " + Pref("Cubie"), Find<CharactersController>().characterLevel.text);
            NoErrors();
        }

        [Fact]
        public void M13_ALongPressShowsTheCharacterInfo_AShortOneDoesNot()
        {
            ToMain(owned: "Bolt");
            // A press held for one second counts as short and opens nothing.
            Run("click HandlePointDownInfomation Main\nwait 1\nclick HandlePointUpInfomation\nwait 1");
            Assert.False(Active("Character Info Panel"));
            // Held for two seconds, the press opens the info panel on release.
            Run("click HandlePointDownInfomation Main\nwait 2\nclick HandlePointUpInfomation");
            var said = Run("show");
            Assert.Contains("window Character Info Panel", said);
            Assert.Contains("text charName: Cubie", said);
            Assert.Contains("text charLevel: Level 1", said);
            // The map category is shown through its language key, here in English.
            Assert.Contains("text mainCategoryMap1: normal.English", said);
            Run("click HandleExitCharacterInfomation\nclick HandleCharacterListButton\nwait 0.3");
            // One drag moves the list from Cubie to Bolt.
            Drag(300, 180, 500);
            // The scene name has a space, so it is quoted to stay one argument.
            Run("click HandlePointDownInfomation \"Character List\"\nwait 2\nclick HandlePointUpInfomation");
            Assert.Equal("Bolt", Find<UIController>().charInfo.charName.text);
            Assert.False(Find<CharactersController>().OnControl);   // the list holds still under the info
            Run("click HandleExitCharacterInfomation");
            Assert.False(Active("Character Info Panel"));
            Assert.True(Find<CharactersController>().OnControl);
            NoErrors();
        }

        [Fact]
        public void M14_ALockedMapIsBoughtWhenItsRuleAllows_ThenChosen_MainReloadsOnIt()
        {
            // 5000 points are enough to pay, but Normal's best of 40 falls short of Zigzag's rule.
            ToMain(points: 5000, saves: ("NORMAL_HIGHSCORE", 40));
            Run("click HandleMapListButton\nwait 0.3");
            Run("touch 400 500\nmove 360 500\nmove 330 500\nrelease\nwait 0.1");   // swiped again before the snap ends
            Drag(290, 280, 500);
            var mc = Find<MapController>();
            // Despite the interrupted swipe, one map must end within 0.01 of the centre point,
            // which proves the snap finished.
            Assert.Contains(mc.parentMap.transform.Cast<Transform>(), m => Mathf.Abs(m.position.x - mc.centerPoint.x) < 0.01f);
            Assert.Contains("text uiMapName: zigzag.English", Run("show"));
            Run("click HandleChooseMap");   // Normal's best is under the 50 planes Zigzag asks: refused
            Assert.Equal(5000, Pref("POINTS"));
            Assert.Equal(0, Pref("MAP_NUMBER1"));

            // Raising Normal's best to 60 passes the 50 planes Zigzag asks.
            PlayerPrefs.SetInt("NORMAL_HIGHSCORE", 60);
            var ui = Find<UIController>();
            Run("click HandleChooseMap");   // bought
            // 5000 minus 3000 leaves 2000, so Zigzag's price is 3000 points.
            Assert.Equal(2000, Pref("POINTS"));
            Assert.Equal(1, Pref("MAP_NUMBER1"));
            // Buying a map does not select it; a second click is needed.
            Assert.Equal(0, Pref("CURRENT_MAP"));
            Run("click HandleChooseMap\nwait 3");   // chosen: the list closes and Main loads again on Zigzag
            Assert.Equal(1, Pref("CURRENT_MAP"));
            // A different UIController instance shows the scene was loaded again rather than
            // updated in place.
            Assert.NotSame(ui, Find<UIController>());
            Assert.Equal(Map.Zigzag, GameManager.Instance.map);
            Assert.True(Active("Start Panel") && !Active("mapListPanel"));
            Assert.Contains("text startMapName: zigzag.English", Run("show"));
            NoErrors();
        }

        // what a chest or item can add to
        static readonly string[] Currencies = { "COINS", "POINTS", "RAINBOWDIAMONDS", "NORMAL CARD", "GOLD CARD", "NORMAL CHANGER", "UNIQUE CHANGER", "POPGUN" };
        /// <summary>
        /// The values follow the order of Currencies, plus one last slot for the owned character
        /// count. A currency's index in Currencies is therefore also its index in the snapshot.
        /// </summary>
        static int[] Holdings() => Currencies.Select(Pref).Append(CharacterManager.Instance.getTotalCharacter.listNormalCharacter.Count + CharacterManager.Instance.getTotalCharacter.listUniqueCharacter.Count).ToArray();

        [Fact]
        public void M15_Shop_EveryItemOfTheThreeTabsIsBoughtWithItsCurrency()
        {
            // Each tab's currency exactly covers all its prices. Coins: 200+100+300+600+1000+1500
            // = 3700. Points: 500+1500+300+1000+1000 = 4300. Diamonds: 3+5 = 8.
            ToMain(coins: 3700, points: 4300, diamonds: 8);
            var sc = Find<ShopController>();
            Run("click HandleShopButton\nwait 0.3");
            Assert.True(Active("shopPanel") && Active("coinPanel"));
            // Items are listed in the order they sit on screen, and each price belongs to the item
            // at the same index.
            var tabs = new (string currency, B[] items, int[] prices)[]
            {
                ("COINS", new[] { B.Popgun, B.Lv1Chest, B.Lv2Chest, B.Lv3Chest, B.Lv4Chest, B.Lv5Chest }, new[] { 200, 100, 300, 600, 1000, 1500 }),
                ("POINTS", new[] { B.Dice, B.GoldDice, B.NormalCard, B.GoldCard, B.CharacterBox }, new[] { 500, 1500, 300, 1000, 1000 }),
                ("RAINBOWDIAMONDS", new[] { B.RainbowBox, B.RainbowCharacterBox }, new[] { 3, 5 }),
            };
            foreach (var (currency, items, prices) in tabs)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    // The first item is centred when a tab opens, and each later one is one drag
                    // further.
                    if (i > 0) Drag(400, 280, 500);
                    Assert.Equal(items[i], sc.currentButton);
                    Assert.Equal(prices[i], sc.currentButtonPoint);
                    var charged = Holdings();
                    // The expected snapshot lowers only the paying currency's slot, by that item's
                    // price.
                    charged[Array.IndexOf(Currencies, currency)] -= prices[i];
                    Run("click HandleShopBuyButton");
                    // The charge is checked right after the click, before a chest's reward can add
                    // to the same currency.
                    Assert.Equal(charged[Array.IndexOf(Currencies, currency)], Pref(currency));
                    Run("wait 1");
                    // Only items whose names end in Chest or Box open the chest window.
                    Assert.Equal(items[i].ToString().EndsWith("Chest") || items[i].ToString().EndsWith("Box"), Active("Chest Window"));
                    if (Active("Chest Window"))   // a chest: tap it open, take the reward, back to the shop
                    {
                        Run("touch 360 640\nrelease\nwait 2.5\nclick HandleExitChest true\nwait 0.5");
                        Assert.NotEmpty(Find<Chest>().treasureContents);
                        Assert.True(Active("shopPanel"));
                    }
                    // At least one holding must exceed its charged value, whether through the item
                    // itself or a chest's reward, including a new character.
                    Assert.Contains(Holdings().Zip(charged), h => h.First > h.Second);
                }
                Drag(600, 280, 1100);   // the next tab
            }
            // The popgun was bought once and no chest here adds to it.
            Assert.Equal(1, Pref("POPGUN"));
            // Only lower bounds are asserted, because chest rewards may add more changers.
            Assert.True(Pref("NORMAL CHANGER") >= 5 && Pref("UNIQUE CHANGER") >= 5);
            NoErrors();
        }

        [Fact]
        public void M15_TooLittleCurrency_TheShopRefuses_NothingIsCharged()
        {
            // 150 coins fall short of the 200-coin popgun, no points are granted, and 2 diamonds
            // fall short of the 3-diamond box.
            ToMain(coins: 150, diamonds: 2);
            var sc = Find<ShopController>();
            sc.cgcenterPoint.x = 6;   // the tab strip's centre stands apart from the items'
            Run("click HandleShopButton\nwait 0.3");
            // As in the character list, a destroyed object compares equal to null, so this
            // reference reveals a rebuild.
            var popgun = sc.parentItems.transform.GetChild(0).gameObject;
            Run("touch 400 500\nmove 340 500\nmove 280 500\nmove 280 1100\nrelease\nwait 1");   // an item swipe released on the tabs
            Assert.True(popgun != null);   // the items are not rebuilt
            Drag(280, 400, 500);
            Run("click HandleShopBuyButton\nwait 1");   // popgun: 200 coins
            // A refused buy paints the buy button with the lock colour.
            Assert.Equal(sc.lockBtn, sc.buyButtonBackground.GetComponent<Image>().color);
            Assert.Equal(150, Pref("COINS"));
            Assert.Equal(0, Pref("POPGUN"));
            // One drag on the tab row moves to the points tab.
            Drag(600, 280, 1100);
            Run("click HandleShopBuyButton\nwait 1");   // dice: 500 points
            Assert.Equal(0, Pref("NORMAL CHANGER"));
            Drag(600, 280, 1100);
            Run("click HandleShopBuyButton\nwait 1");   // rainbow box: 3 diamonds
            // The refused purchase leaves the shop on the same item.
            Assert.Equal(B.RainbowBox, sc.currentButton);
            Assert.Equal(2, Pref("RAINBOWDIAMONDS"));
            Assert.False(Active("Chest Window"));
            Assert.True(Active("shopPanel"));
            NoErrors();
        }

        // a run picking coins from every plane, then the time runs out: its coins are banked
        static int PlayARun(int jumps)
        {
            Run("click HandleGameStartButton\nwait 0.2");
            // A coin frequency of 1 puts a coin on every plane, so each jump collects one.
            Pc.coinFrequency = 1;
            Steer(jumps);
            // The run's coins are read before the time runs out and the run ends.
            int free = CoinManager.Instance.FreeCoins;
            Run("wait " + (Pc.totalTimeToDestroyPlane + 2));
            Assert.True(Active("Game Over Panel"));
            return free;
        }

        [Fact]
        public void M16_TheDailyCoinGoalIsShown_AndPaidOnceADay()
        {
            // 195 of the 200-coin goal is already collected, so 5 more coins finish it.
            ToMain(coins: 1000, saves: (DailyRewardManager.TODAYCOINS, 195));
            Assert.Contains("text dailyAmountText: 195 / 200", Run("show"));
            int free = PlayARun(12);
            // At least 5 coins must be picked to cross the goal.
            Assert.True(free >= 5);
            // For example, 12 coins picked give 1000 + 12 + 200 = 1212.
            Assert.Equal(1000 + free + 200, Pref("COINS"));   // the run's coins and the goal's
            Assert.Equal(1, Pref(DailyRewardManager.TODAYCONISCOMPLETE));
            Run("click HandleGameRestartButton\nwait 3");
            // After the goal is paid, Main shows the completed text instead of the count.
            Assert.Contains("text completedailyAmountText: completeDailyX2.English", Run("show"));
            int coins = Pref("COINS");
            free = PlayARun(6);
            // The goal is already complete, so only the run's own coins are added.
            Assert.Equal(coins + free, Pref("COINS"));   // paid once
            Environment.SetEnvironmentVariable("UNITY_WWW_BASE", ConnectivityOnly());   // no server time: the day's progress stands
            Relaunch();
            Run("wait 4\nclick StartButton\nwait 3");
            int today = Pref(DailyRewardManager.TODAYCOINS);
            coins = Pref("COINS");
            free = PlayARun(6);
            // Both the coin total and the day's count rise by the run's coins, and the goal is not
            // paid again.
            Assert.True(coins + free == Pref("COINS") && today + free == Pref(DailyRewardManager.TODAYCOINS));
            Environment.SetEnvironmentVariable("UNITY_WWW_BASE", ServersUrl());

            var yesterday = DateTime.Now.AddDays(-1);   // the saves' day was yesterday: the server's date starts a new one
            PlayerPrefs.SetInt(DailyRewardManager.DAILYREWARDYEAR, yesterday.Year);
            PlayerPrefs.SetInt(DailyRewardManager.DAILYREWARDMONTH, yesterday.Month);
            PlayerPrefs.SetInt(DailyRewardManager.DAILYREWARDDAY, yesterday.Day);
            Relaunch();
            Run("wait 4\nclick StartButton\nwait 3");
            Assert.Equal(0, Pref(DailyRewardManager.TODAYCOINS));
            Assert.Equal(0, Pref(DailyRewardManager.TODAYCONISCOMPLETE));
            // The saved day is replaced by today's, taken from the server.
            Assert.Equal(DateTime.Now.Day, Pref(DailyRewardManager.DAILYREWARDDAY));
            Assert.Contains("text dailyAmountText: 0 / 200", Run("show"));
            NoErrors();
        }

        [Fact]
        public void M17_Options_LanguageSwitch_MutesKept_RateLeaderboardAndQuit()
        {
            ToMain();
            Run("click HandleStartToOptionButton\nwait 0.3");
            Assert.Contains("text OPBGM: BGM.English", Run("show"));
            Run("click HandleLanguagePackButton\nclick HandleLanguageKorean\nwait 0.5");
            Assert.Equal("KOR", PlayerPrefs.GetString(LanguageController.CURRENT_LANGUAGE_KEY));
            // Collects the text of every Text or TextMesh label in the scene; the null-coalescing
            // chain skips objects that have neither.
            var texts = Player.Objects.Select(g => g.GetComponent<Text>()?.text ?? g.GetComponent<TextMesh>()?.text).Where(t => t != null).ToList();
            Assert.DoesNotContain(texts, t => t.EndsWith(".English"));   // every label of Main follows
            // More than 40 labels must carry the Korean key, so the switch reaches beyond the
            // options panel.
            Assert.True(texts.Count(t => t.EndsWith(".Korean")) > 40);
            Assert.Contains("text OPBGM: BGM.Korean", Run("show"));
            Run("click HandleExitOption\nclick HandleShopButton\nwait 0.3");
            Assert.Contains("text itemName: popgun.Korean", Run("show"));
            // Both buttons toggle, turning sound and music from on to muted.
            Run("click HandleShopExitButton\nclick HandleStartToOptionButton\nclick HandleSoundButton\nclick HandleMusicButton");
            Assert.True(SoundManager.Instance.IsMuted() && SoundManager.Instance.IsMusicMuted());
            // Only what these three clicks print is captured, to be searched below.
            var said = Console(() => Run("click HandleOptionReviewButton\nclick HandleOptionRankingButton\nclick HandleOptionShareButton"));
            Assert.Contains("OpenURL " + AppInfo.Instance.GooglePlayLink, said);
            Assert.Contains("[share] \"" + AppInfo.Instance.GooglePlayLink + "\"", said);
            Assert.Contains("[gpgs] leaderboard UI", said);

            Relaunch();   // kept on the device
            Run("wait 4\nclick StartButton\nwait 3");
            Assert.True(SoundManager.Instance.IsMuted() && SoundManager.Instance.IsMusicMuted());
            Assert.Contains("text startShop: shop.Korean", Run("show"));
            PlayerPrefs.DeleteKey(LanguageController.CURRENT_LANGUAGE_KEY);   // no saved language: Korean throughout
            Player.Load("Main");
            Run("wait 3");
            var lc = Find<LanguageController>();
            // GoMultiplay is expected to hand back the Korean variant of the goMultiplay text.
            Assert.True(lc.langs == Languages.Korean && lc.GoMultiplay() == lc.goMultiplay.Korean);
            // A second click on music turns it back on. The power button then opens the quit
            // panel.
            Run("click HandleMusicButton\nclick HandlePowerButton\nwait 0.5");
            Assert.False(SoundManager.Instance.IsMusicMuted());
            Assert.True(Active("Power Off Panel"));
            Run("click HandlePowerCompleteButton");
            // The host records the quit request instead of closing.
            Assert.True(Player.QuitRequested);
            NoErrors();
        }
    }
}
