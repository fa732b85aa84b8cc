// Stand-in for the store's billing service: no purchase is ever paid here and nothing is restored.
// Only a test's own call to MarkPaid lets a product be bought.
using System.Collections.Generic;

namespace Billing
{
    public static class BillingStore
    {
        private static readonly Dictionary<string, int> paidPrices = new Dictionary<string, int>();

        /// <summary>For tests only: the next purchases of that product are paid at that price.</summary>
        public static void MarkPaid(string productId, int priceInCents)
        {
            paidPrices[productId] = priceInCents;
        }

        /// <summary>True when the product was paid; the price comes with it.</summary>
        public static bool Purchase(string productId, out int priceInCents)
        {
            return paidPrices.TryGetValue(productId, out priceInCents);
        }

        public static void RestorePurchases()
        {
        }
    }
}
