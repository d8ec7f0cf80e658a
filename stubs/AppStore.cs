// Stand-in for the app store's billing service, not its code: it initialises, owns nothing,
// restores nothing and fails every purchase. Only a test's own call to Approve lets a purchase
// through; what it lets through is owned from then on.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Billing
{
    public static class AppStore
    {
        static readonly HashSet<string> owned = new HashSet<string>();
        static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
        static int approved;
        /// <summary>Test only: false makes the initialisation fail.</summary>
        public static bool available = true;

        /// <summary>Test only: the next purchases, this many, are paid.</summary>
        public static void Approve(int purchases) { approved += purchases; }

        /// <summary>Test only: a new account that owns nothing.</summary>
        public static void Reset()
        {
            owned.Clear();
            approved = 0;
            available = true;
        }

        /// <summary>Registers the products with their prices in US dollars, then reports success.</summary>
        public static void Initialize(IDictionary<string, string> products, Action<bool> done)
        {
            foreach (var p in products) prices[p.Key] = p.Value;
            done(available);
        }

        public static string[] GetOwnedProducts() { return owned.ToArray(); }

        public static string GetLocalizedPrice(string sku) { return prices.TryGetValue(sku, out string p) ? "$" + p : string.Empty; }

        public static void Purchase(string sku, Action<string, bool> done)
        {
            bool paid = approved > 0;
            if (paid) { approved--; owned.Add(sku); }
            done(sku, paid);
        }

        public static void Restore(Action<string[]> done) { done(GetOwnedProducts()); }
    }
}
