// Stand-in for Prime31's GoogleIABManager: the billing service's object, which raises its answers as static events on a
// later frame. Its state (bound or not, the purchases owned and not consumed) lives on the object, so a run or a test that
// starts a fresh scene owns nothing; nothing is bought but what GoogleIAB.AllowOnePurchase let through.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class GoogleIABManager : MonoBehaviour
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        // Google's billing answer for a purchase that cannot be made.
        private const int ItemUnavailable = 4;

        private static GoogleIABManager s_service;

        private readonly Queue<Action> m_answers = new Queue<Action>();
        private readonly List<GooglePurchase> m_owned = new List<GooglePurchase>();
        private bool m_bound;
        private bool m_purchaseAllowed;
        private int m_orders;

        internal static GoogleIABManager Service()
        {
            if (s_service == null)
            {
                GameObject go = new GameObject("GoogleIABManager");
                DontDestroyOnLoad(go);
                s_service = go.AddComponent<GoogleIABManager>();
            }
            return s_service;
        }

        internal void Bind(bool bound)
        {
            m_bound = bound;
            if (bound) m_answers.Enqueue(() => { if (billingSupportedEvent != null) billingSupportedEvent(); });
        }

        internal void AllowOnePurchase()
        {
            m_purchaseAllowed = true;
        }

        // The purchases owned and not consumed; the store lists no products.
        internal void QueryInventory()
        {
            if (!m_bound)
            {
                m_answers.Enqueue(() => { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent("billing is not started"); });
                return;
            }
            List<GooglePurchase> owned = new List<GooglePurchase>(m_owned);
            m_answers.Enqueue(() => { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(owned, new List<GoogleSkuInfo>()); });
        }

        internal void Purchase(string sku)
        {
            bool allowed = m_purchaseAllowed;
            m_purchaseAllowed = false;
            if (!m_bound || !allowed || m_owned.Exists(p => p.productId == sku))
            {
                m_answers.Enqueue(() => { if (purchaseFailedEvent != null) purchaseFailedEvent("no payment taken for " + sku, ItemUnavailable); });
                return;
            }
            m_orders++;
            GooglePurchase purchase = new GooglePurchase();
            purchase.orderId = "order-" + m_orders;
            purchase.productId = sku;
            purchase.originalJson = "{\"orderId\":\"" + purchase.orderId + "\",\"productId\":\"" + sku + "\",\"purchaseState\":0}";
            purchase.signature = "";
            m_owned.Add(purchase);
            m_answers.Enqueue(() => { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); });
        }

        internal void Consume(string sku)
        {
            GooglePurchase purchase = m_owned.Find(p => p.productId == sku);
            if (!m_bound || purchase == null)
            {
                m_answers.Enqueue(() => { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(sku + " is not owned"); });
                return;
            }
            m_owned.Remove(purchase);
            m_answers.Enqueue(() => { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); });
        }

        // The answers given before this frame reach the game now.
        private void Update()
        {
            for (int count = m_answers.Count; count > 0; count--) m_answers.Dequeue()();
        }
    }
}
