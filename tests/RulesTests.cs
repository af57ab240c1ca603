// The rules, branches and error paths the jobs rest on, part by part, through the host's scenes: the saves
// a case needs are made before a later launch, then the game's own buttons and managers are called.
using System;
using System.IO;
using System.Net.Sockets;
using Host;
using QuasaBex;
using UnityEngine;
using Xunit;
using static Tests.TestKit;
using B = ShopController.CurrentButton;

namespace Tests
{
    /// <summary>
    /// Checks the rules and edge cases beneath the menus, one per test. Each test starts from saved
    /// prefs on a fresh device, calls the game's buttons and managers, then reads prefs, manager
    /// state and console output back. RunOut plays a run of a given number of jumps to its timeout
    /// and returns what was printed while the time ran out, so leaderboard submissions can be
    /// checked. Several tests change live odds, prefs or environment variables between steps, then
    /// check what the next click, restart or relaunch does with them.
    /// </summary>
    public class RulesTests
    {
        // a run of some jumps, then the time runs out; what the engine printed meanwhile
        static string RunOut(int jumps)
        {
            Run("click HandleGameStartButton\nwait 0.2");
            Steer(jumps);
            // Only the wait is captured, so the output holds what happens at the run's end.
            var said = Console(() => Run("wait " + (Pc.totalTimeToDestroyPlane + 2)));
            Assert.True(Active("Game Over Panel"));
            return said;
        }

        [Fact]
        public void HighScore_KeptUnderItsMapsKey_NeverLowered_TheMapsLeaderboardGetsTheBest()
        {
            ToMain(null, "3", ("CURRENT_MAP", 1));   // Zigzag
            var said = RunOut(4);
            // Each jump scores one, so 4 jumps give a best of 4 under Zigzag's key.
            Assert.Equal(4, Pref(ScoreManager.ZIGZAG_HIGHSCORE));
            // Normal's key stays untouched by a Zigzag run.
            Assert.Equal(0, Pref(ScoreManager.NORMAL_HIGHSCORE));
            Assert.Contains("[gpgs] score leaderboard_single_beach_of_zigzag 4", said);
            Run("click HandleGameRestartButton\nwait 2.5");
            said = RunOut(2);
            Assert.Equal(4, Pref(ScoreManager.ZIGZAG_HIGHSCORE));
            // A run of 2 under the best of 4 sets no new high score.
            Assert.False(ScoreManager.Instance.HasNewHighScore);
            Assert.Contains("[gpgs] score leaderboard_single_beach_of_zigzag 4", said);   // the best, not the run's 2
            NoErrors();
        }

        [Fact]
        public void DailyDay_ALaterServerMonthStartsANewDay_ADateAheadOfTheServerKeepsToday()
        {
            Launch();
            Run("wait 3.5\nclick SelectEnglish\nwait 6");
            var now = DateTime.Now;
            // Writes a saved date together with a day already complete at 150 coins, then
            // relaunches so the manager compares the date on start.
            void Saved(int year, int month, int day)
            {
                PlayerPrefs.SetInt(DailyRewardManager.DAILYREWARDYEAR, year);
                PlayerPrefs.SetInt(DailyRewardManager.DAILYREWARDMONTH, month);
                PlayerPrefs.SetInt(DailyRewardManager.DAILYREWARDDAY, day);
                PlayerPrefs.SetInt(DailyRewardManager.TODAYCOINS, 150);
                PlayerPrefs.SetInt(DailyRewardManager.TODAYCONISCOMPLETE, 1);
                Relaunch();
                Run("wait 6");
            }
            var before = now.AddMonths(-1);
            Saved(before.Year, before.Month, 31);   // an earlier month with a later day number: a new day
            Assert.Equal(0, DailyRewardManager.Instance.TodayCoins);
            Assert.Equal(0, Pref(DailyRewardManager.TODAYCONISCOMPLETE));
            // The saved date is replaced by today's.
            Assert.Equal((now.Year, now.Month, now.Day), (Pref(DailyRewardManager.DAILYREWARDYEAR), Pref(DailyRewardManager.DAILYREWARDMONTH), Pref(DailyRewardManager.DAILYREWARDDAY)));
            // Three saved dates ahead of today: tomorrow, the first of next month, and the first
            // of next year.
            foreach (var (y, m, d) in new[] { (now.Year, now.Month, now.Day + 1), (now.Year, now.Month + 1, 1), (now.Year + 1, 1, 1) })
            {
                Saved(y, m, d);   // the saved day is ahead of the server's (a clock set back): today's progress kept
                Assert.Equal(150, DailyRewardManager.Instance.TodayCoins);
                // The completed flag survives along with the coins.
                Assert.True(DailyRewardManager.Instance.PayTodayCoins);
                // The saved day number is kept rather than replaced by today's.
                Assert.Equal(d, Pref(DailyRewardManager.DAILYREWARDDAY));
            }
            NoErrors();
        }

        [Fact]
        public void ShopChests_NoCoinRollButTheRainbowBoxs_AmountsByLevel_ARainbowBoxNeverFallsToDiamonds()
        {
            ToMain(null, "3", ("COINS", 1000), ("RAINBOWDIAMONDS", 6));
            var sc = Find<ShopController>();
            var chest = Find<Chest>();
            var odds = GameManager.Instance.treasureFrequency;
            // With coin and point odds at 100 and every other odd at 0, each roll's outcome is
            // fixed.
            odds.treasureCoinFrequency = odds.treasurePointFrequency = 100;
            odds.treasureNormalLevelUpCardFrequency = odds.treasureGoldLevelUpCardFrequency = odds.treasureCharacterFrequency = 0;
            // Buys the centred item and checks its chest contents right after, then opens the
            // chest and returns to the shop.
            void Buy(B item, string contents)
            {
                Assert.Equal(item, sc.currentButton);
                Run("click HandleShopBuyButton\nwait 1");
                Assert.Equal(contents, chest.treasureContents);
                Run("touch 360 640\nrelease\nwait 2.5\nclick HandleExitChest true\nwait 0.5");
                Assert.True(Active("shopPanel"));
            }
            Run("click HandleShopButton\nwait 0.3");
            // Popgun, Lv1Chest, Lv2Chest, Lv3Chest: three drags reach the third chest.
            for (int i = 0; i < 3; i++) Drag(400, 280, 500);
            Buy(B.Lv3Chest, "Point");   // a coin chest skips the coin roll
            // 1000 − 600 = 400 coins, and the chest's 300 points land in POINTS.
            Assert.Equal((400, 300), (Pref("COINS"), Pref("POINTS")));
            Drag(600, 280, 1100);
            Drag(600, 280, 1100);
            Buy(B.RainbowBox, "Coin");
            // The rainbow box does roll coins, adding its rainbowBoxAmount.
            Assert.Equal(400 + chest.coin.rainbowBoxAmount, Pref("COINS"));
            odds.treasureCoinFrequency = odds.treasurePointFrequency = 0;
            Buy(B.RainbowBox, "Character");   // every roll failed: a character all the same
            // Two boxes at 3 diamonds each use up all 6.
            Assert.Equal(0, Pref("RAINBOWDIAMONDS"));
            NoErrors();
        }

        [Fact]
        public void CharacterLevel_CappedAtTen_RaisesTheRunsStatsAtItsThresholds_ForItsStylesOnly()
        {
            ToMain(null, "3");   // Cubie (time), level 1
            float time = Pc.totalTimeToDestroyPlane, coins = Pc.coinFrequency;
            // At level 1 the run starts with 2 hearts and 1 obstacle removal.
            Assert.Equal((2, 1), (Pc.heart, Pc.deleteObstacle));
            PlayerPrefs.SetInt("Cubie", 7);
            Run("click HandleGameRestartButton\nwait 2.5");
            Assert.Equal((3, 2), (Pc.heart, Pc.deleteObstacle));
            // Six levels above 1 add 6 × 0.2 = 1.2 seconds to the plane timer.
            Assert.Equal(time + 6 * 0.2f, Pc.totalTimeToDestroyPlane, 3);
            // Cubie's style leaves coin frequency unchanged.
            Assert.Equal(coins, Pc.coinFrequency);

            PlayerPrefs.SetInt("Bolt", 12);   // coin style, counted as level 10
            PlayerPrefs.SetString(CharacterManager.CURRENT_CHARACTER_KEY, "Bolt");
            // The character list is reread so the restart picks up Bolt.
            CharacterManager.Instance.RefreshCharacterList();
            Run("click HandleGameRestartButton\nwait 2.5");
            Assert.Equal("Bolt", CharacterManager.Instance.currentCharacter.name);
            Assert.Equal((4, 3), (Pc.heart, Pc.deleteObstacle));
            // Counted as level 10, coin frequency rises by 10 × 0.02 = 0.2.
            Assert.Equal(coins + 10 * 0.02f, Pc.coinFrequency, 3);
            // Bolt's timer is 0.2 below Cubie's level-1 base.
            Assert.Equal(time - 0.2f, Pc.totalTimeToDestroyPlane, 3);
            NoErrors();
        }

        [Fact]
        public void Changers_RefusedWithoutAUniqueOwned_OrOnceTheRunHasStarted_NothingSpent()
        {
            ToMain(null, "3", ("CURRENT_MAP", 1), ("MAP_NUMBER1", 1), ("NORMAL CHANGER", 1), ("UNIQUE CHANGER", 1));
            var drawn = CharacterManager.Instance.currentCharacter;
            // No unique character is owned, so the changer is refused and the count stays at 1.
            Run("click HandleUniqueChangerButton\nwait 1");
            Assert.Equal(1, Pref("UNIQUE CHANGER"));
            Run("click HandleGameStartButton\nwait 0.2");
            // After one jump, the run has started.
            Steer(1);
            Run("click HandleNormalChangerButton\nwait 1");
            Assert.Equal(1, Pref("NORMAL CHANGER"));
            Assert.Same(drawn, CharacterManager.Instance.currentCharacter);
            // A score of 1 shows the run carried on after the refused click.
            Assert.Equal(1, ScoreManager.Instance.Score);
            NoErrors();
        }

        [Fact]
        public void MapPurchase_AsksTheBestOfItsOwnPreviousMap_ThenEnoughPoints()
        {
            ToMain(null, "3", ("POINTS", 5000), (ScoreManager.NORMAL_HIGHSCORE, 100), (ScoreManager.ZIGZAG_HIGHSCORE, 40));
            Run("click HandleMapListButton\nwait 0.3");
            // Two drags move from Normal past Zigzag to FourColor.
            Drag(400, 280, 500);
            Drag(400, 280, 500);
            Assert.Contains("text uiMapName: fourColor.English", Run("show"));
            Run("click HandleChooseMap");   // FourColor asks 50 on Zigzag; Normal's 100 does not count
            Assert.Equal((5000, 0), (Pref("POINTS"), Pref("MAP_NUMBER2")));
            PlayerPrefs.SetInt(ScoreManager.ZIGZAG_HIGHSCORE, 60);
            // Points drop to 4999, one short of the price.
            PointManager.Instance.RemovePoint(1);
            Run("click HandleChooseMap");   // 5000 points asked
            // Refused for being one point short, even with the score rule met.
            Assert.Equal((4999, 0), (Pref("POINTS"), Pref("MAP_NUMBER2")));
            PointManager.Instance.AddPoint(1);
            Run("click HandleChooseMap");
            // 5000 − 5000 = 0, so FourColor's price is 5000 points.
            Assert.Equal((0, 1), (Pref("POINTS"), Pref("MAP_NUMBER2")));
            NoErrors();
        }

        [Fact]
        public void CloudSave_NothingRecordedUnlinked_ALoadRestoresTextsAndEveryManagerRereads()
        {
            ToMain(null, "3", (ScoreManager.NORMAL_HIGHSCORE, 33), ("Bolt", 1), (CharacterManager.CURRENT_CHARACTER_KEY, "Bolt"));
            // With no account linked, these manager calls print nothing.
            Assert.Empty(Run("click CoinManager.AddCoins 50\nclick ItemManager.AddGoldCard 2\nclick RainbowDiamondManager.AddRainbowDiamonds 1"));
            // No save record exists until the first linked save.
            Assert.False(File.Exists(Db));
            Run("click HandleEnterDataMigration\nwait 0.5\nclick HandleSaveSNSAuthenticationAtFacebook\nwait 1\nclick HandleCloseAuthenticationSuccess\nwait 0.5");

            ToMain(File.ReadAllText(Db), "3");   // another device
            // The second device starts with none of the first device's progress.
            Assert.Equal((0, 0), (ScoreManager.Instance.HighScore(), ItemManager.Instance.GoldCard));
            // Loading through the same account restores the record; each manager is checked below
            // against its saved value.
            Run("click HandleEnterDataMigration\nwait 0.5\nclick HandleLoadSNSAuthenticationAtFacebook\nwait 1");
            Assert.Equal("Bolt", PlayerPrefs.GetString(CharacterManager.CURRENT_CHARACTER_KEY));
            Assert.Equal(33, ScoreManager.Instance.HighScore());
            Assert.Equal(2, ItemManager.Instance.GoldCard);
            Assert.Equal(1, RainbowDiamondManager.Instance.RainbowDiamonds);
            Assert.Equal(50, CoinManager.Instance.Coins);
            NoErrors();
        }

        [Fact]
        public void SavedKorean_TheUpdateAndOfflineWindowsSpeakIt()
        {
            Launch();
            // Korean is the saved language for every launch after this one.
            Run("wait 3.5\nclick SelectKorean\nwait 6");
            // The release version set here makes the relaunch show the update notice; the assert
            // expects its Korean text.
            Environment.SetEnvironmentVariable("RELEASE_VERSION", "1.0.1");
            Relaunch();
            Run("wait 6");
            Assert.Contains("text Notice: 새 버전이 나왔습니다", Run("show"));
            Environment.SetEnvironmentVariable("RELEASE_VERSION", null);
            // A free local port has no server behind it, so the relaunch shows the offline window,
            // checked here in Korean.
            Environment.SetEnvironmentVariable("UNITY_WWW_BASE", "http://127.0.0.1:" + FreePort());
            Relaunch();
            Run("wait 6");
            Assert.Contains("text Title: 네트워크에 연결되어 있지 않습니다", Run("show"));
        }

        [Fact]
        public void NetworkRecord_EachMapsWinIsComparedWithItsOwnRecord()
        {
            // A tiny Normal record that a Zigzag win must leave untouched.
            ToMain(null, "3", (NetworkRecordManager.NETWORK_NORMAL_RECORD, 0.01f));
            Run("click HandleMultiplayGame");
            Assert.True(Until(() => Active("Lobby Panel"), 10));
            Run("click HandleJoinRandomRoom\nclick HandleRandomMatchButton");
            Assert.True(Until(() => Active("Room Panel"), 5));
            var gm = NetworkGameManager.Instance;
            var server = Environment.GetEnvironmentVariable("PHOTON_SERVER").Split(':');
            using (var guest = new TcpClient(server[0], int.Parse(server[1])))   // another player: joins, readies on Zigzag, leaves at the start
            {
                var w = new StreamWriter(guest.GetStream()) { AutoFlush = true, NewLine = "\n" };
                // Each RPC is one JSON line addressed to the other players through the target's
                // PhotonView id.
                void Send(MonoBehaviour to, string method, string args = "") =>
                    w.WriteLine("{\"t\":\"rpc\",\"to\":\"others\",\"view\":" + to.GetComponent<PhotonView>().viewID + ",\"method\":\"" + method + "\",\"args\":[" + args + "]}");
                // Says hello with the game's own version, then joins a random room.
                w.WriteLine("{\"t\":\"hello\",\"version\":\"" + VersionCheckManager.Instance.CurrentVersion + "\"}\n{\"t\":\"joinRandom\"}");
                Assert.True(Until(() => Active("Player 2 Panel"), 5));
                Send(Find<NetworkManager>(), "RPCPlayerReady");
                // Map index 1, which the asserts below read as Zigzag.
                Send(Find<NetworkManager>(), "RPCNetworkRandomMap", "[\"i\",1]");
                Assert.True(Until(() => Active("Ready Or Start Button"), 5));
                Run("click HandleReadyOrStartButton");
                Send(gm, "RPCCreateObstaclePlaneNumberComplete");   // the course received
                Send(gm, "RPCCreatedObstacleTypesComplete");
                w.WriteLine("{\"t\":\"leave\"}");
                // With the guest gone, the game starts as a single run rather than a dual.
                Assert.True(Until(() => gm.isGameStart && !gm.isDual, 20));
            }
            var npc = gm.networkPlayerController;
            // Jumps until the last plane is reached.
            while (gm.currentJumpIndex < gm.MaxPlaneAmount())
            {
                int at = gm.currentJumpIndex;
                // The XOR flips the side whenever Exchanged() is true.
                var side = NextIsRight() ^ Exchanged() ? "Right" : "Left";
                Run("click Handle" + side + "ButtonPointDown\nclick Handle" + side + "ButtonPointUp");
                // Waits until the controller takes a jump again before the next press.
                Assert.True(Until(() => npc.enableJump && !npc.disableTouch, 3));
                if (gm.currentJumpIndex <= at) Until(() => false, 0.3f);   // a back-off obstacle moved the player back
            }
            Assert.True(Until(() => Active("Win Panel"), 8));
            Assert.Equal(("Zigzag", true), (gm.round1MapName, Find<NetworkUIController>().round1NewRecord.activeSelf));
            // The win is saved under Zigzag's record, both in the manager and in prefs.
            Assert.Equal(gm.round1Record, NetworkRecordManager.Instance.NetworkZigzagRecord);
            Assert.Equal(gm.round1Record, PlayerPrefs.GetFloat(NetworkRecordManager.NETWORK_ZIGZAG_RECORD));
            Assert.Equal(0.01f, NetworkRecordManager.Instance.NetworkNormalRecord);
            NoErrors();
            // Disconnects so the Photon connection does not outlast the test.
            PhotonNetwork.Disconnect();
        }
    }
}
