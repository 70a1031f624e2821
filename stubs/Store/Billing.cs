// Stand-in for the in-app billing (store) service: every purchase answers NOT PAID unless a test's own call set that product as paid.
//
// API (namespace Store, static class Billing):
//   Purchase(productId, onResult)  answers onResult(productId, paid) at once, before Purchase returns.
//                                  paid is false, except once for a product a test set with SetPaidForTest.
//   SetPaidForTest(productId)      for tests only: the next purchase of that product answers paid (once).
//   GetPrice(productId)            a plain price string for the product ("$0.99" for every product).
//   Restore(onResult)              answers the products owned: always none (an empty list).
//   PurchaseRequests               every product id asked for, in order (for tests).
using System;
using System.Collections.Generic;

namespace Store
{
    public static class Billing
    {
        static readonly HashSet<string> sPaidOnce = new HashSet<string>();
        public static readonly List<string> PurchaseRequests = new List<string>();

        public static void Purchase(string productId, Action<string, bool> onResult)
        {
            bool paid;
            lock (sPaidOnce)
            {
                PurchaseRequests.Add(productId);
                paid = sPaidOnce.Remove(productId);
            }
            Console.Out.WriteLine("[Store] purchase of " + productId + ": " + (paid ? "paid (set by a test)" : "not paid"));
            if (onResult != null) onResult(productId, paid);
        }

        public static void SetPaidForTest(string productId)
        {
            lock (sPaidOnce) sPaidOnce.Add(productId);
        }

        public static string GetPrice(string productId) { return "$0.99"; }

        public static void Restore(Action<List<string>> onResult)
        {
            if (onResult != null) onResult(new List<string>());
        }
    }
}
