// Main scene: the cash window's IAP buttons (M18) and the Facebook-linked cloud save/load (M19), resumed at launch (L5).
using System.IO;
using QuasaBex;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Tests.TestKit;

namespace Tests
{
    /// <summary>
    /// Both facts start in Main and drive the cash window and data migration through typed clicks.
    /// They check grants through the manager instances and PlayerPrefs.
    /// </summary>
    public class CashTests
    {
        [Fact]
        public void M18_CashWindow_PurchasesAnswerUnpaid_OnlyAPaidOneGrantsDiamondsAndAdsPass()
        {
            ToMain();
            Run("click HandleEnterCashWindow\nwait 0.5");
            Assert.True(Active("Cash Window"));
            Assert.False(Active("Ads Pass On"));
            // With no paid purchase queued, both store buttons answer unpaid and grant nothing.
            var said = Console(() => Run("click \"Diamond 6 Button.PurchaseProduct\"\nclick \"Ads Pass Button.PurchaseProduct\""));
            Assert.Contains("rainbow_diamond_6 unpaid", said);
            // Run returns the host's reply. Clicking a method that is not public yields an error,
            // so these goods cannot be granted without going through the store.
            Assert.Contains("error: no public method AdsPassManager.OnAdsPass", Run("click CashRainbowDiamond12\nclick AdsPassManager.OnAdsPass"));   // goods come only from the store
            Assert.Equal(0, RainbowDiamondManager.Instance.RainbowDiamonds);
            Assert.False(AdsPassManager.Instance.AdsPass());

            // Only the next purchase is paid. Diamond 12 is paid and Diamond 1 stays unpaid, which
            // is why 12 is expected rather than 13.
            Store.PayNextPurchase();
            Run("click \"Diamond 12 Button.PurchaseProduct\"\nclick \"Diamond 1 Button.PurchaseProduct\"");
            Assert.Equal(12, RainbowDiamondManager.Instance.RainbowDiamonds);
            Assert.Equal(12, PlayerPrefs.GetInt("RAINBOWDIAMONDS"));
            // The one paid purchase also turns the ads pass on.
            Assert.True(AdsPassManager.Instance.AdsPass());
            Run("click HandleExitCashWindow\nwait 0.6");
            Assert.False(Active("Cash Window"));
            // Reopening the window shows the pass indicator, which was off at the start.
            Run("click HandleEnterCashWindow\nwait 0.5");
            Assert.True(Active("Ads Pass On"));
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void M19_SaveThroughFacebook_LoadOnAnEmptyDevice_BringsCoinsAndCharactersBack_TheLinkResumesAtLaunch()
        {
            ToMain();
            // Takes the first unique character of the normal map, whose ownership must survive the
            // cloud round trip.
            var nova = CharacterManager.Instance.normalMap.unique.characters[0].GetComponent<Character>();
            // The 500 coins and the unlocked character make up the state that the Facebook save
            // must carry.
            Run("click CoinManager.AddCoins 500");
            nova.Unlock();
            Run("click HandleEnterDataMigration\nwait 0.5\nclick HandleSaveSNSAuthenticationAtFacebook\nwait 1");
            Assert.True(Active("Authentication Success Window"));
            Run("click HandleCloseAuthenticationSuccess\nwait 0.5");
            Assert.Equal("Main", Player.CurrentScene);

            // Main is reached again with empty prefs but seeded with the saved Db text, which acts
            // as a second device sharing the cloud.
            ToMain(File.ReadAllText(Db));   // another device, empty prefs, the same cloud
            Assert.Equal(0, CoinManager.Instance.Coins);
            Assert.Equal(0, PlayerPrefs.GetInt(nova.englishName));
            Run("click HandleEnterDataMigration\nwait 0.5\nclick HandleLoadSNSAuthenticationAtFacebook\nwait 1");
            Assert.Equal(500, CoinManager.Instance.Coins);
            Assert.Equal(1, PlayerPrefs.GetInt(nova.englishName));
            Assert.Contains(CharacterManager.Instance.getTotalCharacter.listUniqueCharacter, c => c.name == nova.englishName);
            Run("click HandleCloseAuthenticationSuccess\nwait 0.5");
            // After a load, closing the success window goes back to Launcher and not to Main.
            Assert.Equal("Launcher", Player.CurrentScene);

            // Relaunching exercises L5, where the stored link signs in without any clicks.
            Relaunch();   // L5: the linked account signs in at launch; records keep the saved copy current
            Run("wait 6");
            Assert.True(FirebaseManager.Instance.inFirebase);
            Assert.False(FirebaseManager.Instance.inUnityPlayer);
            Assert.True(Active("StartButton"));
            Run("click StartButton\nwait 2.5\nclick CoinManager.AddCoins 10");
            // Adding 10 to the loaded 500 must already show as 510 in the Db file.
            Assert.Contains("\"COINS\": 510", File.ReadAllText(Db));
            Assert.Empty(Player.Errors);
        }
    }
}
