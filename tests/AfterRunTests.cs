// Main scene, after a run (M8, M9, M10, M20), from the host's start: launch -> Main, a run to game over, then
// the result screen's buttons as typed clicks; the saves read before and after.
using System;
using System.Collections.Generic;
using System.Linq;
using QuasaBex;
using UnityEngine;
using Xunit;
using static Tests.TestKit;

namespace Tests
{
    /// <summary>
    /// Each fact launches the game, reaches Main, plays a run to game over and then presses one
    /// result-screen button. It reads PlayerPrefs before and after to measure what that button
    /// granted.
    /// </summary>
    public class AfterRunTests
    {
        /// <summary>
        /// The controller is looked up again on every access instead of being cached. After a
        /// restart reloads Main, this returns the new scene's controller, which M10 compares
        /// against the old one.
        /// </summary>
        static UIController Ui => Find<UIController>();

        // First launch: language, tutorial, exit to Main.
        static void ToMain()
        {
            Launch();
            // The waits follow the launch. The language window appears only after about three
            // seconds, and the start button only once the launch has gone on. Shorter waits would
            // make the clicks land before their targets exist.
            Run("wait 3.5\nclick SelectEnglish\nwait 6\nclick StartButton\nwait 1\nclick HandleExitButton\nwait 3");
            Assert.Equal("Main", Player.CurrentScene);
        }

        // A run steered (the player's eyes: the side of the plane ahead) until `until` holds or `jumps` are made,
        // then three misses: game over. chests: every item plane from the start carries a chest ticket / free chest.
        static void RunToGameOver(int jumps, bool chests = false, Func<bool> until = null)
        {
            Run("click HandleGameStartButton\nwait 0.2");
            // With both probabilities at 1 and the minimum plane number at 0, every item plane
            // carries a chest from the start. This lets the chest tests meet their condition well
            // inside the jump cap.
            if (chests) { Pc.chestProbabilities = Pc.freeChestProbabilities = 1; Pc.minimumPlaneNumberOfCreateItem = 0; }
            // The condition is checked before each jump, so one that already holds stops steering
            // after zero jumps. With until null, exactly jumps correct jumps are made.
            for (int i = 0; i < jumps && !(until?.Invoke() ?? false); i++) Jump(NextIsRight());
            while (Pc.heart > 0) Jump(!NextIsRight());
            // Once the hearts reach zero, one more wrong jump ends the run. The wait gives the
            // game over panel time to come up.
            Jump(!NextIsRight());
            Run("wait 1.5");
            Assert.True(Active("Game Over Panel"));
        }

        /// <summary>
        /// Takes a snapshot of every saved key, read as an int, to serve as the baseline for Gain.
        /// </summary>
        static Dictionary<string, int> Prefs() => PlayerPrefs.Keys.ToDictionary(k => k, k => PlayerPrefs.GetInt(k));
        /// <summary>
        /// A key missing from the snapshot counts as 0, so a newly created key reports its whole
        /// value. For example, COINS at 120 before and 170 after gives 50.
        /// </summary>
        static int Gain(Dictionary<string, int> before, string key) => PlayerPrefs.GetInt(key) - before.GetValueOrDefault(key);

        [Fact]
        public void M8_PlayCoinsBankedByARewardedAd_OrAtOnceWithTheAdsPass()
        {
            ToMain();
            RunToGameOver(15);
            // The banked total and the unbanked result coins are captured before the ad, because
            // the ad moves one into the other.
            int result = CoinManager.Instance.ResultCoins, coins = PlayerPrefs.GetInt("COINS");
            Assert.True(result > 0 && Active("Result Coin Panel"));
            Assert.Equal(result.ToString(), Ui.plusResultCoin.text);
            Assert.Contains("[ads] rewarded ad shown", Console(() => Run("click HandleCoinAdsButton\nwait 2")));   // after the connectivity check answers
            // The rewarded ad adds the result coins to the bank. For example, 300 banked plus 40
            // result coins should read 340.
            Assert.Equal(coins + result, PlayerPrefs.GetInt("COINS"));
            Assert.True(Active("Complete Result Coin Panel") && !Active("Result Coin Panel"));

            // The pass is set directly in the saves before the restart, so the next run's game
            // over already sees it.
            PlayerPrefs.SetInt(AdsPassManager.ADSPASS, 1);
            Run("click HandleGameRestartButton\nwait 2.5");
            coins = PlayerPrefs.GetInt("COINS");
            RunToGameOver(15);
            Assert.Equal(0, CoinManager.Instance.ResultCoins);   // banked with the free coins at game over
            Assert.True(PlayerPrefs.GetInt("COINS") > coins && Active("Complete Result Coin Panel"));
            // The whole gain in COINS must equal the two numbers on the collected panel added
            // together.
            Assert.Equal(PlayerPrefs.GetInt("COINS") - coins, int.Parse(Ui.completeResultCoin.text) + int.Parse(Ui.plusCompleteResultCoin.text));
            Assert.NotEqual("0", Ui.plusCompleteResultCoin.text);   // the play coins banked, shown on the collected panel
            // With the pass active, the ads button must not show an ad.
            Assert.DoesNotContain("[ads]", Console(() => Run("click HandleCoinAdsButton\nwait 0.5")));
            NoErrors();
        }

        [Fact]
        public void M9_TheEarnedChestAndTheFreePresentChest_GrantTheirRewards()
        {
            ToMain();
            // Sixty jumps is only a cap. Steering stops as soon as both a chest ticket and a free
            // chest have been picked up.
            RunToGameOver(60, true, () => Pc.getChestTicket > 0 && Pc.getFreeChest);
            // The ticket count is read before the chest opens, because the expected amount is
            // computed from it as the level.
            int lv = Pc.getChestTicket;
            // The baseline is taken before the treasure button because the reward is saved on that
            // click, before the box is even tapped.
            var before = Prefs();
            Run("click HandleTreasureButton\nwait 1");
            var chest = Find<Chest>();
            Assert.True(Active("Chest Window") && Active(Chest.CHEST_NAME) && !Active("Chest Reward"));
            // Maps each possible content name to its pref key and its reward, so one lookup checks
            // whichever content was drawn.
            var key = new Dictionary<string, (string, Chest.Reward)> { ["Coin"] = ("COINS", chest.coin), ["NormalCard"] = ("NORMAL CARD", chest.normalCard),
                ["GoldCard"] = ("GOLD CARD", chest.goldCard), ["Point"] = ("POINTS", chest.point), ["RainbowDiamond"] = ("RAINBOWDIAMONDS", chest.rainbowDiamond) };
            // A character reward gives either the character itself or, for a duplicate, points.
            // Either gain passes.
            if (chest.treasureContents == "Character")
                Assert.True(Gain(before, CharacterManager.Instance.newCharacter.name) > 0 || Gain(before, "POINTS") > 0);
            else
                Assert.Equal(key[chest.treasureContents].Item2.Amount(lv, false), Gain(before, key[chest.treasureContents].Item1));
            // 360, 640 is the centre of the 720x1280 screen that LauncherTests asserts.
            Run("touch 360 640\nrelease\nwait 3");   // tap the box: it opens, the reward shows
            Assert.True(Active("Chest Reward") && !Active(Chest.CHEST_NAME) && chest.exit.activeSelf);
            Run("click HandleExitChest true\nwait 0.5");
            Assert.True(Active("Game Over Panel") && !Active("Chest Window") && !Active("Chest Button"));

            before = Prefs();
            Run("click HandlePresentChestButton\nwait 1");
            var drawn = CharacterManager.Instance.newCharacter.GetComponent<Character>();
            Assert.Equal(Character.Category.Normal, drawn.mainCategory);   // from the current map
            // An unowned character's key becomes 1. An already owned one pays points instead.
            Assert.True(before.GetValueOrDefault(drawn.englishName) == 0 ? PlayerPrefs.GetInt(drawn.englishName) == 1 : Gain(before, "POINTS") > 0);
            Run("touch 360 640\nrelease\nwait 3");
            Assert.True(Active(drawn.englishName + "(Clone)") && Active("Present Chest Reward") && !Active("Free Chest"));
            Run("click HandleExitChest true\nwait 0.5");
            Assert.True(Active("Game Over Panel") && !Active("Chest Window") && !Active("Present Chest Button"));
            NoErrors();
        }

        [Fact]
        public void M9_ADuplicateCharacterGivesPoints_OrTheirLevelUpRoll()
        {
            ToMain();
            // Owning all three characters makes any drawn character a duplicate. The refresh lets
            // the manager see the new saves.
            foreach (var c in new[] { "Cubie", "Bolt", "Nova" }) PlayerPrefs.SetInt(c, 1);   // every character of the map owned
            CharacterManager.Instance.RefreshCharacterList();
            RunToGameOver(60, true, () => Pc.getFreeChest);
            int points = PlayerPrefs.GetInt("POINTS");
            Run("click HandlePresentChestButton\nwait 1\ntouch 360 640\nrelease\nwait 3");
            var pm = PointManager.Instance;
            // The expected payment depends on whether the drawn character was unique.
            int paid = CharacterManager.Instance.uniqueCharacter ? pm.UNIQUE_POINT : pm.NORMAL_POINT;
            Assert.Equal(points + paid, PlayerPrefs.GetInt("POINTS"));
            Run("click HandleLevelUpOrPoint\nwait 0.5");
            Assert.True(Active("Level Up Window"));
            Assert.Equal("90% + 10%", Ui.levelUpWindowPercent.text);
            // The window is closed with time stopped to show its exit works at timeScale 0. The
            // scale is restored right after so the following waits and tests run.
            Time.timeScale = 0;   // closed while the game stands still
            Run("click HandleExitLevelUpWindow\nwait 0.5");   // keep the points
            Assert.True(Active("Game Over Panel") && !Active("Level Up Window"));
            Time.timeScale = 1;
            Assert.Equal(points + paid, PlayerPrefs.GetInt("POINTS"));

            Run("click HandleGameRestartButton\nwait 2.5");   // again: the points go into a level-up roll
            RunToGameOver(60, true, () => Pc.getFreeChest);
            points = PlayerPrefs.GetInt("POINTS");
            Run("click HandlePresentChestButton\nwait 1\ntouch 360 640\nrelease\nwait 3\nclick HandleLevelUpOrPoint\nwait 0.5");
            var name = CharacterManager.Instance.newCharacter.name;
            int level = PlayerPrefs.GetInt(name);
            // The long wait lets the level-up roll finish before its result is read.
            Run("click HandleCharacterLevelUp\nwait 8.5");
            // The roll spends the points the duplicate just paid, so POINTS returns to its value
            // from before this chest.
            Assert.Equal(points, PlayerPrefs.GetInt("POINTS"));
            // Success raises the level by one and failure sets it to 1. For example, level 3
            // becomes 4 or 1.
            Assert.Equal(CharacterManager.Instance.charLevelupSuccess ? level + 1 : 1, PlayerPrefs.GetInt(name));
            Assert.True(Active("levelingCompleteExitButton"));
            Run("click HandleExitChest true\nwait 0.5");
            Assert.True(Active("Game Over Panel") && !Active("Chest Window"));
            NoErrors();
        }

        [Fact]
        public void M10_RestartReloadsMain_MultiplayWaitsForTheConnection()
        {
            ToMain();
            RunToGameOver(5);
            // The old reference is kept so the next assertion can prove that Main was really
            // reloaded.
            var old = Ui;
            Run("click HandleGameRestartButton\nwait 2.5");
            Assert.Equal("Main", Player.CurrentScene);
            Assert.True(Ui != old && Active("Start Panel") && !Active("Game Over Panel") && Pc.onFirstPlane);
            Assert.Equal(0, ScoreManager.Instance.Score);

            // The real base is saved and put back afterwards, so later steps and tests reach the
            // servers again.
            var www = Environment.GetEnvironmentVariable("UNITY_WWW_BASE");
            // FreePort gives a port that nothing answers on, which makes every request fail as if
            // offline.
            Environment.SetEnvironmentVariable("UNITY_WWW_BASE", "http://127.0.0.1:" + FreePort());   // offline
            Run("click HandleMultiplayGame\nwait 2");
            Assert.True(Player.CurrentScene == "Main" && Active("Disconnected Window"));
            Environment.SetEnvironmentVariable("UNITY_WWW_BASE", www);
            // The retry succeeds only because the working base was restored first.
            Run("click RefreshInternetCheck\nwait 2");
            Assert.Equal("Multiplay", Player.CurrentScene);
            PhotonNetwork.Disconnect();   // the scene connected; a live link paces later tests' frames to the clock
        }

        [Fact]
        public void M20_ShareSendsTheResultScreenshot()
        {
            ToMain();
            RunToGameOver(5);
            // The share output must report a 720x720 screenshot.
            Assert.Contains("[share] 720x720", Console(() => Run("click HandleShareButton")));
            NoErrors();
        }
    }
}
