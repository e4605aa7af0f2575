// Stand-in for Plugin.InAppBilling (CrossInAppBilling.Current): the store's billing service. Off the
// device nobody pays, so a purchase answers null (unpaid). Only a test's own call,
// ApproveNextPurchaseForTest, makes the next purchase of one product go through.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public enum ItemType
    {
        InAppPurchase,
        Subscription
    }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
    }

    public static class CrossInAppBilling
    {
        public static InAppBillingService Current { get; } = new InAppBillingService();
    }

    public class InAppBillingService
    {
        readonly object gate = new object();
        readonly List<string> approved = new List<string>();
        readonly List<InAppBillingPurchase> unconsumed = new List<InAppBillingPurchase>();
        bool connected;

        internal InAppBillingService()
        {
        }

        /// <summary>TEST ONLY: the user will pay for the next purchase of this product (once).</summary>
        public void ApproveNextPurchaseForTest(string productId)
        {
            lock (gate)
            {
                approved.Add(productId);
            }
        }

        public Task<bool> ConnectAsync(bool enablePendingPurchases = true)
        {
            lock (gate)
            {
                connected = true;
            }
            return Task.FromResult(true);
        }

        public Task DisconnectAsync()
        {
            lock (gate)
            {
                connected = false;
            }
            return Task.CompletedTask;
        }

        /// <summary>The purchase, or null when the user did not pay (always, unless a test approved it).</summary>
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload, object verifyPurchase = null)
        {
            lock (gate)
            {
                if (!connected)
                {
                    throw new InvalidOperationException("Not connected to the billing service: call ConnectAsync first.");
                }
                if (!approved.Remove(productId))
                {
                    return Task.FromResult<InAppBillingPurchase>(null);
                }
                InAppBillingPurchase purchase = new InAppBillingPurchase
                {
                    ProductId = productId,
                    PurchaseToken = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant()
                };
                unconsumed.Add(purchase);
                return Task.FromResult(purchase);
            }
        }

        /// <summary>Consumes a purchase made and not yet consumed; false for an unknown token or product.</summary>
        public Task<bool> ConsumePurchaseAsync(string productId, string purchaseToken)
        {
            lock (gate)
            {
                if (!connected)
                {
                    throw new InvalidOperationException("Not connected to the billing service: call ConnectAsync first.");
                }
                int removed = unconsumed.RemoveAll(p => p.ProductId == productId && p.PurchaseToken == purchaseToken);
                return Task.FromResult(removed > 0);
            }
        }
    }
}
