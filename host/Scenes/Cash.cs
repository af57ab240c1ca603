// Main scene, cash and data-migration windows: the IAP buttons (store stand-in, unpaid unless a test pays) whose
// purchase-complete hooks call IAPManager.Cash*, and the windows the Facebook save/load shows.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using QuasaBex;

namespace Host
{
    /// <summary>
    /// Builds the cash and data-migration windows onto an existing UIController and its canvas, so
    /// it can only run once that controller exists.
    /// </summary>
    public static class CashScene
    {
        public static void Build(UIController ui)
        {
            // The windows go under the parentless object named "Canvas" in Player.Objects; when
            // there is none, they go under the UI controller's own transform.
            var canvas = Player.Objects.FirstOrDefault(g => g.name == "Canvas" && g.transform.parent == null)?.transform ?? ui.transform;
            // Off makes an object and deactivates it at once, so every window built with it starts
            // closed.
            GameObject Off(string name, Transform parent, params Type[] t) { var g = SceneKit.Make(name, parent, t); g.SetActive(false); return g; }

            // The IAP Manager is made with no parent, so it sits at the scene root rather than
            // inside a window.
            var iap = SceneKit.Make("IAP Manager", null, typeof(IAPManager)).GetComponent<IAPManager>();
            ui.cashWindow = Off("Cash Window", canvas);
            ui.displayAdsPassOn = Off("Ads Pass On", ui.cashWindow.transform);
            // Each tuple pairs a button name and product id with the IAPManager method that grants
            // that product; adding a product means adding one tuple here.
            foreach (var (name, id, grant) in new (string, string, Action)[] {
                ("Diamond 1 Button", "rainbow_diamond_1", iap.CashRainbowDiamond1), ("Diamond 6 Button", "rainbow_diamond_6", iap.CashRainbowDiamond6),
                ("Diamond 12 Button", "rainbow_diamond_12_ads_pass", iap.CashRainbowDiamond12), ("Ads Pass Button", "ads_pass", iap.CashAdsPass) })
            {
                var b = SceneKit.Make(name, ui.cashWindow.transform, typeof(Image), typeof(IAPButton)).GetComponent<IAPButton>();
                b.productId = id;
                // The completion hook ignores the product it is given and calls its own paired
                // grant, so each completed purchase runs exactly one grant.
                b.onPurchaseComplete.Add(p => grant());
                // A failed purchase only logs the product id and the reason; nothing is granted.
                b.onPurchaseFailed.Add((p, why) => Debug.Log("purchase " + p.id + " failed: " + why));
            }

            ui.dataMigration = Off("Data Migration Window", canvas);
            ui.currentAuthentication = SceneKit.Make("Current Authentication", ui.dataMigration.transform, typeof(Text)).GetComponent<Text>();
            ui.authenticationLoading = Off("Authentication Loading", canvas);
            ui.authenticationSuccessWindow = Off("Authentication Success Window", canvas);
            var w = ui.authenticationSuccessWindow.transform;
            ui.authenticationSuccessText = SceneKit.Make("Authentication Success Text", w, typeof(Text)).GetComponent<Text>();
            // Both provider images start hidden inside the success window, which is itself hidden.
            ui.authenticationFacebookImg = Off("Facebook Image", w, typeof(Image));
            ui.authenticationTwitterImg = Off("Twitter Image", w, typeof(Image));
        }
    }
}
