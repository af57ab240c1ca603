// Launcher and Tutorial jobs (L1-L7, T1), from the host's start through its scenes.
using System;
using GooglePlayGames;
using Host;
using QuasaBex;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using static Tests.TestKit;

namespace Tests
{
    /// <summary>
    /// Each fact starts from a fresh or relaunched Launcher and checks the saves, windows and
    /// service flags that the launch path sets on the way to Tutorial or Main.
    /// </summary>
    public class LauncherTests
    {
        /// <summary>
        /// On a first launch this key must be empty (L1). After a Korean choice it holds KOR (L2).
        /// </summary>
        const string Language = "SOLROTO_CURRENT_LANGUAGE";

        // a first launch: the language window after 3 s, a choice, then the launch goes on to the start button
        static void ToStart(string choice = "SelectEnglish") => Run("wait 3.5\nclick " + choice + "\nwait 6");

        [Fact]
        public void L1_FirstLaunch_MakesSaveDataAndAsksLanguage_ALaterLaunchSkipsBoth()
        {
            Launch();
            // 2.9 s is just short of the language window's three seconds. The next 0.3 s pushes
            // past that threshold.
            Run("wait 2.9");
            Assert.False(Active("Select Language Window"));
            // The saves a first launch creates are checked before the language is chosen.
            Assert.Equal(1, PlayerPrefs.GetInt("MAP_NUMBER0"));
            Assert.True(PlayerPrefs.HasKey("CURRENT_MAP"));
            Assert.Equal(1, PlayerPrefs.GetInt(PersistentScene.DefaultCharacter));
            Assert.Equal(PersistentScene.DefaultCharacter, PlayerPrefs.GetString(CharacterManager.CURRENT_CHARACTER_KEY));
            Assert.Equal(1, PlayerPrefs.GetInt(Launcher.LOGIN_COUNT));
            Assert.Contains("window Select Language Window", Run("wait 0.3\nshow"));
            Run("click SelectEnglish\nwait 6");
            Assert.True(Active("StartButton"));

            Relaunch();
            Run("wait 4");
            Assert.False(Active("Select Language Window"));
            // On a relaunch the launcher is no longer on its first login, and the count goes from
            // 1 to 2.
            Assert.False(Find<Launcher>().isFirstLogin);
            Assert.Equal(2, PlayerPrefs.GetInt(Launcher.LOGIN_COUNT));

            // the scene's test switches: wipe the saves, then grant coins and a character
            Player.RegisterScene("Launcher", () =>
            {
                LauncherScene.Build();
                var l = Player.Find<Launcher>();
                // All four test switches are set, so the wipe runs first and the grants follow.
                l.ClearAllData = l.isTest = l.goldPayment = l.createCharacter = true;
                l.goldPaymentAmount = 500;
                l.CreateCharacter = new[] { "Nova" };
            });
            // Reset and Load rebuild the scene with the switches. The wipe returns the login count
            // to 1 and empties the language.
            Player.Reset();
            Player.Load("Launcher");
            Assert.True(Find<Launcher>().isFirstLogin);
            Assert.Equal(1, PlayerPrefs.GetInt(Launcher.LOGIN_COUNT));
            Assert.Equal("", PlayerPrefs.GetString(Language));
            Assert.Equal(500, PlayerPrefs.GetInt("COINS"));
            Assert.Equal(1, PlayerPrefs.GetInt("Nova"));
            // The host's normal scene setup is restored so later tests do not inherit the
            // switches.
            Program.Setup();
        }

        [Fact]
        public void L2_LanguageChoice_ReachesTheStartButtonAndTutorial()
        {
            Launch();
            ToStart("SelectKorean");
            Assert.Equal("KOR", PlayerPrefs.GetString(Language));
            // The start text must now come from the Korean strings.
            Assert.Contains("text Start Button Text: 시작하기", Run("show"));
            Run("click StartButton");
            Assert.Equal(TutorialLanguages.Korean, Find<TutorialLanguageManager>().tutorialLangs);
            Assert.Contains("text group1_1: group1_1text.Korean", Run("show"));
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void L3_Offline_ShowsTheDisconnectedWindow_RetryGoesOnOnceServersAnswer()
        {
            // Launching against a port nothing answers on makes every connectivity check fail.
            int port = FreePort();
            Launch("http://127.0.0.1:" + port);
            ToStart();
            Assert.False(InternetManager.Instance.onInternet);
            Assert.Contains("window Disconnected Window", Run("show"));
            Assert.Contains("No network connection", Run("show"));
            Assert.False(Active("StartButton"));

            // The same port starts answering, so the retry finds the servers reachable.
            StartHttp(port);
            Run("click RefreshInternetCheck\nwait 6");
            Assert.True(InternetManager.Instance.onInternet);
            Assert.False(Active("Disconnected Window"));
            Assert.True(Active("StartButton"));
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void L4_AnotherReleaseVersion_ShowsTheUpdateWindow_GoMarketOpensTheStore()
        {
            Fresh();
            // A release version different from the app's own makes the version check ask for an
            // update.
            Environment.SetEnvironmentVariable("RELEASE_VERSION", "1.0.1");
            Player.Load("Launcher");
            ToStart();
            Assert.True(Active("App Update Window"));
            Assert.False(VersionCheckManager.Instance.isSameVersion);
            Assert.False(Active("StartButton"));
            // GoMarket's OpenURL is captured from the console output.
            Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=", Console(() => Run("click GoMarket")));

            // The variable is cleared before the relaunch, so the versions match again.
            Environment.SetEnvironmentVariable("RELEASE_VERSION", null);
            Relaunch();
            Run("wait 6");
            Assert.True(VersionCheckManager.Instance.isSameVersion);
            Assert.False(Active("App Update Window"));
            Assert.True(Active("StartButton"));

            // Only connectivity answers here, so the version request fails. The check still
            // completes as the same version.
            Launch(ConnectivityOnly());   // the version request fails: the check still ends, no update is asked
            ToStart();
            Assert.True(VersionCheckManager.Instance.isSameVersion && Active("StartButton") && !Active("App Update Window"));
        }

        [Fact]
        public void L5_AFacebookLinkedAccount_SignsInAtLaunch_NoneShowsTheStartButtonUnlinked()
        {
            Fresh();
            // A login count of 1 makes this a later launch, so the language window is skipped.
            PlayerPrefs.SetInt(Launcher.LOGIN_COUNT, 1);
            // Any stored Facebook id makes the launcher sign in with that account.
            PlayerPrefs.SetString(FirebaseManager.FACEBOOK_AUTHENTICATION_ID_KEY, "linked");
            Player.Load("Launcher");
            Run("wait 6");
            var firebase = FirebaseManager.Instance;
            Assert.Equal(InterlockingCompany.Facebook, firebase.interlockingCompany);
            Assert.Equal(CurrentInterlocking.ingFacebook, firebase.currentInterlocking);
            Assert.True(firebase.inFirebase);
            Assert.False(firebase.inUnityPlayer);
            Assert.True(Active("StartButton"));
            Assert.Empty(Player.Errors);

            // A plain launch has no stored id, so it stays unlinked as a local player.
            Launch();
            ToStart();
            Assert.Equal(InterlockingCompany.None, FirebaseManager.Instance.interlockingCompany);
            Assert.True(FirebaseManager.Instance.inUnityPlayer);
            Assert.True(Active("StartButton"));
        }

        [Fact]
        public void L6_StartButton_OpensTutorialOnTheFirstLaunch_MainAfter()
        {
            Launch();
            ToStart();
            Run("click StartButton");
            // On the first launch the start button leads to Tutorial, and on later launches it
            // leads to Main.
            Assert.Equal("Tutorial", Player.CurrentScene);

            Relaunch();
            Run("wait 6\nclick StartButton");
            Assert.Equal("Main", Player.CurrentScene);
            // The managers that Main needs must exist once it loads.
            Assert.True(CoinManager.Instance && CharacterManager.Instance && SoundManager.Instance);
        }

        [Fact]
        public void L7_BootServices_SignInAdsScreenAndTheDailyReset()
        {
            // Signing out first means the later authentication check can only pass if the launch
            // signed in.
            PlayGamesPlatform.Instance.SignOut();
            Screen.SetResolution(1080, 1920, true);   // the device's own size, until the game sets its own
            Launch();
            ToStart();
            Assert.True(PlayGamesPlatform.Instance.IsAuthenticated());
            Assert.True(Advertisement.IsReady("rewardedVideo"));
            Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
            // The launch must replace the 1080x1920 set above with 720x1280.
            Assert.Equal((720, 1280), (Screen.width, Screen.height));
            var today = DateTime.Now;
            Assert.Equal(today.Year, PlayerPrefs.GetInt(DailyRewardManager.DAILYREWARDYEAR));
            Assert.Equal(today.Day, PlayerPrefs.GetInt(DailyRewardManager.DAILYREWARDDAY));
            Assert.True(PlayerPrefs.HasKey(DailyRewardManager.TODAYCOINS));

            // the same day: today's progress is loaded back
            PlayerPrefs.SetInt(DailyRewardManager.TODAYCOINS, 50);
            // Today's progress is stored under today's date, so the relaunch must load it back
            // unchanged.
            PlayerPrefs.SetInt(DailyRewardManager.TODAYCONISCOMPLETE, 1);
            Relaunch();
            Run("wait 6");
            Assert.Equal(50, DailyRewardManager.Instance.TodayCoins);
            Assert.True(DailyRewardManager.Instance.PayTodayCoins);

            // a later day: today's progress starts again
            PlayerPrefs.SetInt(DailyRewardManager.DAILYREWARDYEAR, today.Year - 1);
            // Moving the stored year back one makes the launch treat today as a new day.
            Relaunch();
            Run("wait 6");
            Assert.Equal(0, DailyRewardManager.Instance.TodayCoins);
            // On a new day the completion flag is cleared and the stored year becomes the current
            // one.
            Assert.Equal(0, PlayerPrefs.GetInt(DailyRewardManager.TODAYCONISCOMPLETE));
            Assert.Equal(today.Year, PlayerPrefs.GetInt(DailyRewardManager.DAILYREWARDYEAR));
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void T1_Tutorial_PagesInTheChosenLanguage_ExitGoesToMain()
        {
            Launch();
            ToStart("SelectEnglish");
            Run("click StartButton");
            var tutorial = Find<TutorialManager>();
            Assert.Equal(TutorialLanguages.English, Find<TutorialLanguageManager>().tutorialLangs);
            Assert.Contains("text group1_1: group1_1text.English", Run("show"));
            // The first page shows neither a left button nor an exit button.
            Assert.False(Active("Left Button"));
            Assert.False(Active("Exit Button"));

            Run("click HandleRightButton");
            // One step right moves to index 1 and shows the second photo.
            Assert.Equal(1, tutorial.tutorialIndex);
            Assert.True(Active("Photo 2") && !Active("Photo 1") && Active("Left Button"));
            Assert.Contains("text group2: group2text.English", Run("show"));
            Run("click HandleLeftButton");
            Assert.Equal(0, tutorial.tutorialIndex);
            Assert.True(Active("Photo 1"));

            // Starting from page 0, Pages - 1 right clicks reach the last page.
            for (int i = 1; i < TutorialScene.Pages; i++) Run("click HandleRightButton");
            Assert.Equal(TutorialScene.Pages - 1, tutorial.tutorialIndex);
            Assert.True(Active("Exit Button"));
            // On the last page the right button is replaced by the exit button.
            Assert.False(Active("Right Button"));
            Run("click HandleExitButton");
            Assert.Equal("Main", Player.CurrentScene);
            Assert.Equal(Languages.English, LanguageController.Instance.langs);
        }
    }
}
