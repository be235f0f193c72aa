// Stand-in for the game's server (not rebuilt): receipt validation for the billing stand-in's purchases.
// A receipt passes once: its purchase data must carry the digest the billing service signed it with and
// name a product of the IAP catalogue; the reply grants that product's reward.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class LocalGameServer
    {
        private readonly HashSet<string> m_vValidatedOrders = new HashSet<string>();

        private JObject ValidateStoreReceipt(string sReceipt)
        {
            JObject pReceipt;
            JObject pPurchase;
            try
            {
                pReceipt = JObject.Parse(sReceipt);
                pPurchase = JObject.Parse((string)pReceipt["receipt"]);
            }
            catch (Exception)
            {
                return Fail("receipt not valid");
            }
            string sDigest = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes((string)pReceipt["receipt"])));
            XmlDocument pCatalogue = new XmlDocument();
            pCatalogue.Load(Path.Combine(m_sSettingsFolder, "IAPInfo.xml"));
            XmlElement pProduct = null;
            foreach (XmlElement pItem in pCatalogue.DocumentElement.GetElementsByTagName("Product"))
            {
                if (pItem.GetAttribute("identifier") == (string)pPurchase["productId"])
                {
                    pProduct = pItem;
                }
            }
            lock (m_vValidatedOrders)
            {
                if (sDigest != (string)pReceipt["signature"] || pProduct == null || !m_vValidatedOrders.Add((string)pPurchase["orderId"]))
                {
                    return Fail("receipt not valid");
                }
            }
            JObject pReward = new JObject(new JProperty("type", "SHOP_ITEM_CURRENCY"), new JProperty("data", pProduct.GetAttribute("reward")),
                new JProperty("amount", int.Parse(pProduct.GetAttribute("amount"))));
            return Pass(new JObject(new JProperty("receipt_valid", 1), new JProperty("reward_json", new JArray(pReward))));
        }
    }
}
