// Stand-in for Unity IAP (a billing service, not rebuilt). It starts the store with the configured
// products that its catalogue lists (Catalog.xml, the billing console's listing) and answers on the
// next frame, as the billing service does. Every purchase is answered unpaid (declined) unless a
// test's own call (PayNextPurchase, CancelNextPurchase) says otherwise. A delivered purchase stays
// pending with the service until the game confirms it, and is delivered again at the next start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        private enum Answer { Declined, Paid, Cancelled }

        private static readonly List<string[]> s_lUnconfirmed = new List<string[]>();
        private static Answer s_eNextAnswer = Answer.Declined;
        private static int s_iTransactions;
        private static PurchasingDispatcher s_pDispatcher;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Dictionary<string, ProductMetadata> dCatalog = LoadCatalog();
            List<Product> lProducts = new List<Product>();
            foreach (ProductDefinition pDefinition in builder.m_lProducts)
            {
                ProductMetadata pMetadata;
                dCatalog.TryGetValue(pDefinition.id, out pMetadata);
                lProducts.Add(new Product(pDefinition, pMetadata));
            }
            StoreController pController = new StoreController(listener, new ProductCollection(lProducts));
            Dispatch(() =>
            {
                if (!lProducts.Exists(p => p.availableToPurchase))
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                listener.OnInitialized(pController, pController);
                foreach (string[] vPending in s_lUnconfirmed.ToArray())
                {
                    Product pProduct = pController.products.WithID(vPending[1]);
                    if (pProduct != null)
                    {
                        Deliver(listener, pProduct, vPending);
                    }
                }
            });
        }

        /// <summary>A test's call: the next purchase is paid and delivered.</summary>
        public static void PayNextPurchase()
        {
            s_eNextAnswer = Answer.Paid;
        }

        /// <summary>A test's call: the user cancels the next purchase.</summary>
        public static void CancelNextPurchase()
        {
            s_eNextAnswer = Answer.Cancelled;
        }

        /// <summary>Forgets the purchases still pending with the service and the next answer (a fresh account).</summary>
        public static void Reset()
        {
            s_lUnconfirmed.Clear();
            s_eNextAnswer = Answer.Declined;
        }

        /// <summary>Number of delivered purchases the game has not confirmed yet.</summary>
        public static int PendingPurchaseCount
        {
            get { return s_lUnconfirmed.Count; }
        }

        internal static void Purchase(IStoreListener pListener, Product pProduct)
        {
            Answer eAnswer = s_eNextAnswer;
            s_eNextAnswer = Answer.Declined;
            Dispatch(() =>
            {
                if (!pProduct.availableToPurchase)
                {
                    pListener.OnPurchaseFailed(pProduct, PurchaseFailureReason.ProductUnavailable);
                }
                else if (eAnswer == Answer.Paid)
                {
                    string[] vPurchase = NewPurchase(pProduct.definition.id);
                    s_lUnconfirmed.Add(vPurchase);
                    Deliver(pListener, pProduct, vPurchase);
                }
                else
                {
                    pListener.OnPurchaseFailed(pProduct, eAnswer == Answer.Cancelled ? PurchaseFailureReason.UserCancelled : PurchaseFailureReason.PaymentDeclined);
                }
            });
        }

        internal static void Confirm(Product pProduct)
        {
            s_lUnconfirmed.RemoveAll(v => v[0] == pProduct.transactionID && v[1] == pProduct.definition.id);
        }

        private static void Deliver(IStoreListener pListener, Product pProduct, string[] vPurchase)
        {
            pProduct.transactionID = vPurchase[0];
            pProduct.receipt = vPurchase[2];
            if (pListener.ProcessPurchase(new PurchaseEventArgs(pProduct)) == PurchaseProcessingResult.Complete)
            {
                Confirm(pProduct);
            }
        }

        /// <summary>Transaction id, product id and the receipt: the purchase data and its digest, wrapped as the Android receipt is.</summary>
        private static string[] NewPurchase(string sProductId)
        {
            s_iTransactions++;
            string sTransaction = "GPA." + DateTime.UtcNow.Ticks + "-" + s_iTransactions;
            string sJson = "{\"orderId\":\"" + sTransaction + "\",\"productId\":\"" + sProductId + "\",\"purchaseState\":0}";
            string sSignature = Convert.ToBase64String(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(sJson)));
            string sPayload = "{\"json\":" + Quote(sJson) + ",\"signature\":" + Quote(sSignature) + "}";
            string sReceipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":" + Quote(sTransaction) + ",\"Payload\":" + Quote(sPayload) + "}";
            return new[] { sTransaction, sProductId, sReceipt };
        }

        private static string Quote(string s)
        {
            return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        private static Dictionary<string, ProductMetadata> LoadCatalog()
        {
            Dictionary<string, ProductMetadata> dCatalog = new Dictionary<string, ProductMetadata>();
            string sPath = Path.Combine(AppContext.BaseDirectory, "Purchasing", "Catalog.xml");
            foreach (XElement pItem in XDocument.Load(sPath).Root.Elements("Product"))
            {
                ProductMetadata pMetadata = new ProductMetadata();
                pMetadata.localizedTitle = (string)pItem.Attribute("title");
                pMetadata.localizedDescription = (string)pItem.Attribute("description");
                pMetadata.isoCurrencyCode = (string)pItem.Attribute("currency");
                pMetadata.localizedPrice = decimal.Parse((string)pItem.Attribute("price"), System.Globalization.CultureInfo.InvariantCulture);
                pMetadata.localizedPriceString = (string)pItem.Attribute("symbol") + pMetadata.localizedPrice;
                dCatalog[(string)pItem.Attribute("id")] = pMetadata;
            }
            return dCatalog;
        }

        private static void Dispatch(Action dAction)
        {
            if (s_pDispatcher == null)
            {
                GameObject pGo = new GameObject("UnityPurchasing");
                Object.DontDestroyOnLoad(pGo);
                s_pDispatcher = pGo.AddComponent<PurchasingDispatcher>();
            }
            s_pDispatcher.m_lQueue.Add(dAction);
        }
    }
}
