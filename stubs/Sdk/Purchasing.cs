// Stand-in for the in-app purchase store and its codeless IAP buttons (UnityEngine.Purchasing).
// The store answers every purchase unpaid (a failed purchase, nothing granted); only a test's own call
// to Store.PayNextPurchase() makes the next purchase pay.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class Product
    {
        public string id;
    }

    public enum PurchaseFailureReason { PaymentDeclined }

    public static class Store
    {
        static bool payNext;

        public static void PayNextPurchase() { payNext = true; }

        internal static bool Charge(string productId)
        {
            bool paid = payNext;
            payNext = false;
            Console.WriteLine("[store] " + productId + (paid ? " paid" : " unpaid"));
            return paid;
        }
    }

    // what a scene's IAP button holds: its product id and the purchase-complete / purchase-failed hooks
    public class IAPButton : MonoBehaviour
    {
        public string productId;
        public readonly List<Action<Product>> onPurchaseComplete = new List<Action<Product>>();
        public readonly List<Action<Product, PurchaseFailureReason>> onPurchaseFailed = new List<Action<Product, PurchaseFailureReason>>();

        public void PurchaseProduct()
        {
            var product = new Product { id = productId };
            if (Store.Charge(productId)) onPurchaseComplete.ForEach(a => a(product));
            else onPurchaseFailed.ForEach(a => a(product, PurchaseFailureReason.PaymentDeclined));
        }
    }
}
