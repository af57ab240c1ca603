// Main scene, a run (M1-M7), from the host's start: launch -> Start -> Main, then typed clicks.
using System.Linq;
using GooglePlayGames;
using QuasaBex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.TestKit;

namespace Tests
{
    /// <summary>
    /// Each fact reaches Main with a chosen map, starts a run and steers it through jumps. It then
    /// checks score, timer, items, hearts and the special power through Pc fields, UI texts and
    /// PlayerPrefs.
    /// </summary>
    public class MainRunTests
    {
        // Main on that map (the opening title played), then a run starts
        static void Start(int map = 0) { ToMain(saves: ("CURRENT_MAP", map)); Assert.True(Pc.onFirstPlane); Run("click HandleGameStartButton\nwait 0.2"); }

        /// <summary>
        /// Steps one frame at a time for up to seconds / FixedStep frames and returns as soon as
        /// the object is active, so even a panel that blinks is caught. For example, at a 0.02 s
        /// step, 1.5 s checks up to 75 frames.
        /// </summary>
        static bool Seen(string name, float seconds)
        {
            for (int i = 0; i < seconds / Player.FixedStep; i++) { Player.Frame(); if (Active(name)) return true; }
            return false;
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        public void M1_ARunStartsOnEachMap_OnceThePlayerStandsOnTheFirstPlane(int map)
        {
            // The map is passed in through the saves, so Main opens on it.
            ToMain(saves: ("CURRENT_MAP", map));
            Assert.Equal((Map)map, GameManager.Instance.map);
            Assert.True(Pc.onFirstPlane);
            Assert.True(Active("Start Panel"));
            Assert.False(Pc.enableJump);
            Assert.NotNull(CharacterManager.Instance.currentCharacter);
            Assert.True(Pc.heart > 0);
            Run("click HandleGameStartButton\nwait 0.2");
            Assert.True(Pc.enableJump && Pc.isGameStart);
            Assert.True(Active("Play Panel") && !Active("Start Panel"));
            // Only map 2 shows the four-button panel and uses four colours, and only map 1
            // zigzags.
            Assert.Equal(map == 2, Active("Four Buttons Panel"));
            Assert.Equal(map == 1, Pc.applyZigzag);
            Assert.Equal(map == 2, Pc.applyFourColor);
            Steer(5);
            // Each correct jump scores exactly one point.
            Assert.Equal(5, ScoreManager.Instance.Score);
            NoErrors();
        }

        [Fact]
        public void M2_Steering_ScoresSavesTheHighScoreAndItsCrown_CombosAddTime()
        {
            Start();
            Steer(12);
            Assert.Equal(12, ScoreManager.Instance.Score);
            // The high score is saved during the run, not only at game over.
            Assert.Equal(12, PlayerPrefs.GetInt(ScoreManager.NORMAL_HIGHSCORE));
            Assert.Equal("12", Find<UIController>().score.text);
            // Twelve correct jumps in a row must build a combo of at least 10.
            Assert.True(Pc.comboCount >= 10);
            Assert.Contains("COMBO", Find<UIController>().combo.text);

            Run("click HandleGameRestartButton\nwait 2.5\nclick HandleGameStartButton\nwait 0.2");
            Assert.Equal(0, ScoreManager.Instance.Score);
            // After 8 jumps, the plane named 12, which matches the high score, sits ahead and
            // carries the crown.
            Steer(8);   // the plane numbered like the high score carries the crown
            Assert.NotNull(Pc.parentPlane.transform.Find("12/HighScore Crown"));
            Steer(6);
            // Fourteen beats the saved 12, so it replaces it.
            Assert.Equal(14, PlayerPrefs.GetInt(ScoreManager.NORMAL_HIGHSCORE));
            NoErrors();
        }

        [Fact]
        public void M3_TheTimerSinksThePlanes_RedAlertAtThreeSeconds_RefillEveryHundred()
        {
            Start();
            var total = Pc.totalTimeToDestroyPlane;
            Steer(1);
            Run("wait 2");
            // Two seconds of play must have used more than 1.5 s of the timer.
            Assert.True(Pc.timeToDestroyPlane < total - 1.5f);
            Assert.True(Pc.parentPlane.transform.Find("3").position.y < -0.1f);   // planes ahead sink with the time used
            // With the full time left, the alert must not appear.
            Assert.False(Seen("Red Alert Panel", 1));
            // 3.5 s is set so the timer crosses three seconds inside the 1.5 s being watched.
            Pc.timeToDestroyPlane = 3.5f;
            Assert.True(Seen("Red Alert Panel", 1.5f));
            Pc.timeToDestroyPlane = total;
            Run("wait 1");
            // After a refill, crossing three seconds again must bring the alert back.
            Pc.timeToDestroyPlane = 3.5f;   // a second alert blinks again
            Assert.True(Seen("Red Alert Panel", 1.5f));
            Pc.timeToDestroyPlane = total;
            var obstacles = Pc.obstacleFrequency;
            // The run is steered up to 99, with a cap of 200 jumps.
            for (int i = 0; i < 200 && ScoreManager.Instance.Score < 99; i++) Steer(1);
            // The timer is set low before the hundredth plane, so the refill can be measured above
            // 2.
            Pc.timeToDestroyPlane = 2;
            Steer(1);
            Run("wait 0.3");
            Assert.Equal(100, ScoreManager.Instance.Score);
            Assert.True(Pc.timeToDestroyPlane > 2 + total * 0.4f);   // refilled by destroyTimeincreasePersent of the total
            Assert.Equal("+ " + (total * Pc.destroyTimeincreasePersent).ToString("N1") + " SEC", Find<UIController>().increaseDestroyTimeText.text);
            // Setting the timer to total - 1.5 and the plane index to 200 triggers a refill capped
            // at the total. For example, with a total of 10, the timer goes from 8.5 to 10, and
            // the notice reads "+ 1.5 SEC".
            Pc.timeToDestroyPlane = total - 1.5f;   // a refill past the total: the notice tells what was added
            Pc.SetPlaneIndex = 200;
            Assert.Equal("+ 1.5 SEC", Find<UIController>().increaseDestroyTimeText.text);
            Assert.True(Pc.obstacleFrequency > obstacles);           // difficulty rose
            NoErrors();
        }

        [Fact]
        public void M4_PickupsAndObstacles()
        {
            Start();
            // Every item is forced onto every plane from the start, so 20 jumps are enough to
            // collect each kind.
            Pc.chestProbabilities = Pc.freeChestProbabilities = Pc.normalCardProbabilities = 1;
            Pc.minimumPlaneNumberOfCreateItem = 0;
            int cards = ItemManager.Instance.NormalCard;
            Steer(20);
            Assert.True(CoinManager.Instance.FreeCoins > 0 && CoinManager.Instance.ResultCoins > 0);
            Assert.True(Pc.getChestTicket >= 1);
            Assert.True(Pc.getFreeChest);
            Assert.True(ItemManager.Instance.NormalCard > cards);

            Steer(30);   // obstacles from plane 50 on
            // Obstacles are put on every plane and coins on none, so the next 40 jumps meet both
            // obstacle kinds.
            Pc.obstacleFrequency = 1;
            Pc.coinFrequency = 0;
            bool exchanged = false, backedOff = false;
            for (int i = 0; i < 40; i++)
            {
                bool before = Pc.reversalButton; int at = Pc.currentJumpIndex;
                Jump(NextIsRight());
                // An exchange flips the reversal flag, and a back-off lowers the jump index. Each
                // is recorded if seen at least once.
                exchanged |= Pc.reversalButton != before;
                backedOff |= Pc.currentJumpIndex < at;
            }
            Assert.True(exchanged && backedOff);
            var d = Host.MainData.Get();   // a piece that starts before it is given its plane waits for one, then tags it
            foreach (var (piece, tag) in new[] { (d.Crown, "NEW RECORD"), (d.NormalCard, "NORMAL CARD"), (d.Tickets[0], "CHEST TICKET"),
                                                 (d.FreeChest, "FREE CHEST"), (d.Exchange, "EXCHANGE BUTTON"), (d.BackOffObstacle, "BACK OFF") })
            {
                var plane = Pc.parentPlane.transform.Find((Pc.currentJumpIndex + 3).ToString()).GetComponent<PlaneController>();
                // Spawned unparented and parented 0.1 s later, the piece starts before it has a
                // plane. This checks that it still tags the plane it ends up on.
                var o = Object.Instantiate(piece, plane.transform.position + Vector3.up, Quaternion.identity);
                Run("wait 0.1");
                o.transform.SetParent(plane.transform);
                Run("wait 0.1");
                Assert.Equal(tag, plane.onPlane);
                Object.Destroy(o);
            }
            // Every jump was made correctly, so no heart may have been lost.
            Assert.True(Pc.heart > 0);
            NoErrors();
        }

        [Fact]
        public void M5_AWrongSideCostsAHeart_ThenGameOverBanksTheCoinsAndReports()
        {
            Start();
            Steer(15);
            // The banked coins and run coins are captured so the banking at game over can be
            // checked.
            int hearts = Pc.heart, coins = CoinManager.Instance.Coins, free = CoinManager.Instance.FreeCoins;
            Jump(!NextIsRight());
            Assert.Equal(hearts - 1, Pc.heart);
            Assert.Equal(hearts.ToString(), Find<UIController>().heartAmountText.text);
            for (int i = 1; i < hearts; i++) Jump(!NextIsRight());
            free = CoinManager.Instance.FreeCoins;   // a miss still lands and picks up
            Jump(!NextIsRight());   // no heart left
            Run("wait 1.5");
            Assert.True(Active("Game Over Panel"));
            // At game over the free coins are banked on top of the saved total.
            Assert.Equal(coins + free, PlayerPrefs.GetInt("COINS"));
            Assert.Equal(ScoreManager.Instance.Score.ToString(), Find<UIController>().resultScore.text);
            Assert.Equal(PlayerPrefs.GetInt("COINS").ToString(), Find<UIController>().totalCoin.text);
            // The high score must have been reported to the Play Games leaderboard.
            Assert.Equal(ScoreManager.Instance.HighScore(), PlayGamesPlatform.Instance.BestScore(GooglePlayGamesManager.Instance.SingleSpaceOfUnknownID));
            Assert.NotNull(ScreenshotSharer.Instance.CapturedScreenshot);

            ToMain(saves: ("CURRENT_MAP", 1));   // no steering: the time runs out into game over
            Run("click HandleGameStartButton\nwait 0.2");
            Steer(2);
            // Waiting the full timer plus 2 s makes the time run out.
            Run("wait " + (Pc.totalTimeToDestroyPlane + 2));
            Assert.True(Pc.disableTouch && Active("Game Over Panel"));
            NoErrors();
        }

        [Fact]
        public void M6_SpecialPower_HoldingBothButtonsOrTheSpecialButton()
        {
            Start();   // the default character clears obstacles
            // The default character starts with one obstacle-clearing charge.
            Assert.Equal(1, Pc.deleteObstacle);
            // Fifty jumps pass plane 50, where obstacles begin.
            Steer(50);
            Pc.obstacleFrequency = 1; Pc.coinFrequency = 0;
            Steer(3);
            Assert.Contains(Pc.parentPlane.transform.Cast<Transform>(), p => p.Find("Obstacle") != null);
            // Holding both buttons spends the charge and clears every obstacle on the planes.
            Run("click HandleLeftButtonPointDown\nclick HandleRightButtonPointDown\nwait 0.1");
            Assert.DoesNotContain(Pc.parentPlane.transform.Cast<Transform>(), p => p.Find("Obstacle") != null);
            Assert.Equal(0, Pc.deleteObstacle);
            Assert.True(Pc.deleteObstacleCount > 0);
            Run("click HandleLeftButtonPointUp\nclick HandleRightButtonPointUp\nwait 0.6");
            Assert.False(Active("Special Button"));   // no charge left

            // Bolt is saved as owned and current before the restart, so the next run uses its
            // special.
            PlayerPrefs.SetString(CharacterManager.CURRENT_CHARACTER_KEY, "Bolt");   // refills the time instead
            PlayerPrefs.SetInt("Bolt", 1);
            CharacterManager.Instance.RefreshCharacterList();
            Run("click HandleGameRestartButton\nwait 2.5\nclick HandleGameStartButton\nwait 0.2");
            Steer(2);
            Run("wait 3");
            float left = Pc.timeToDestroyPlane;
            Run("click HandleSpecialButton\nwait 0.3");
            // The special button must add more than 2.5 s and use up the charge.
            Assert.True(Pc.timeToDestroyPlane > left + 2.5f);
            Assert.Equal(0, Pc.chargeTime);
            NoErrors();
        }

        [Fact]
        public void M7_PauseStopsTimeAndResumes()
        {
            Start();
            Steer(3);
            Run("click HandlePauseButton\nwait 0.5");
            // Pausing stops the game time completely.
            Assert.Equal(0, Time.timeScale);
            Assert.True(Pc.disableTouch && Active("Paused Panel") && !Active("Touch Buttons"));
            float left = Pc.timeToDestroyPlane;
            Run("wait 2");
            // The timer stays frozen while paused.
            Assert.Equal(left, Pc.timeToDestroyPlane);
            Jump(NextIsRight());
            // A jump while paused does not score, so the score stays at 3.
            Assert.Equal(3, ScoreManager.Instance.Score);
            Run("click HandlePauseButton\nwait 0.5");
            Assert.Equal(1, Time.timeScale);
            Assert.True(!Pc.disableTouch && !Active("Paused Panel") && Active("Touch Buttons"));
            // After resuming, the timer runs down again.
            Assert.True(Pc.timeToDestroyPlane < left);
            Steer(2);
            // Scoring resumes from 3, so two more correct jumps make 5.
            Assert.Equal(5, ScoreManager.Instance.Score);
            NoErrors();
        }
    }
}
