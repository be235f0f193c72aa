/*
 * Builds a RenrenorStoreConfig from two downloaded XML files. ShoppingInfo gives each item's
 * title, price and currency, keyed by its product_name, and items in the ADS currency are skipped.
 * IAPInfo lists products by name, identifier and type; each one copies the body of its
 * ShoppingInfo match and is grouped in ProductDictionary under its type. The purchase validator
 * found under RenrenorDirect.Store is attached last.
 */
using Solmevio.Store;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Linq;
using UnityEngine;

public class RenrenorStoreConfigHelper : MonoBehaviour
{
    public static RenrenorStoreConfig GenerateRenrenorStoreConfig()
    {
        RenrenorStoreConfig pConfig = new RenrenorStoreConfig();

        Dictionary<string, RenrenorStoreProduct> mapOfProductsPerProductName = new Dictionary<string, RenrenorStoreProduct>();

        TextAsset pConfigData = Resources.Load<TextAsset>("GameSettings/ShoppingInfo");
        string rawData = GameDataDownloader.GetInstance().GetFile(GameDataDownloader.FILES.ShoppingInfo);
        // The root element has to be named ShoppingInfo; otherwise Element returns null and the
        // next call throws.
        XElement shoppingInfoRoot = XDocument.Parse(rawData).Element("ShoppingInfo");

        IEnumerable<XElement> shoppingItems = shoppingInfoRoot.Elements("item");
        foreach(XElement item in shoppingItems)
        {
            // A missing attribute makes Attribute return null, so reading Value throws.
            string name = item.Attribute("item_name").Value;
            string consumablePrice = item.Attribute("price").Value;
            string currency = item.Attribute("currency").Value;
            // Compared with the enum member's name as text.
            if(currency == SHOP_ITEM_CURRENCY.ADS.ToString())
            {
                continue;
            }

            // The symbol is fixed, so for example price "0.99" gives formatted price "$0.99".
            string currencySymbol = "$";
            string formattedPrice = currencySymbol + consumablePrice;

            string key = item.Attribute("product_name").Value;
            RenrenorStoreProduct product = new RenrenorStoreProduct();
			product.SetProductBody(name, string.Empty, consumablePrice, currencySymbol, currency, formattedPrice);

            // Add throws on a duplicate product_name.
            mapOfProductsPerProductName.Add(key, product);
        }


        string iapInfoData = GameDataDownloader.GetInstance().GetFile(GameDataDownloader.FILES.IAPInfo);
        XElement shoppingIAPRoot = XDocument.Parse(iapInfoData).Element("IAPInfo");
        IEnumerable< XElement> shoppingIAPItems = shoppingIAPRoot.Elements("Product");
        foreach(XElement item in shoppingIAPItems)
        {
            string productName = item.Attribute("name").Value;
            string productId = item.Attribute("identifier").Value;
            string type = item.Attribute("type").Value;

            // Throws KeyNotFoundException when the name is not in ShoppingInfo, including items
            // skipped above for the ADS currency.
            RenrenorStoreProduct baseProduct = mapOfProductsPerProductName[productName];

            // A new product is made for each IAP entry, so one shopping item can back several
            // entries.
            RenrenorStoreProduct product = new RenrenorStoreProduct();
            product.SetProductHeader(productName, type, productId);
            product.SetProductBody(baseProduct.Title, baseProduct.Description, baseProduct.Price, baseProduct.CurrencySymbol, baseProduct.CurrencyCode, baseProduct.FormattedPrice);
            // The list for a type is created when its first product arrives.
            if (!pConfig.ProductDictionary.ContainsKey(type))
            {
                pConfig.ProductDictionary.Add(type, new List<RenrenorStoreProduct>());
            }
            pConfig.ProductDictionary[type].Add(product);
        }

        // GetComponentInChildren gives null when no validator is found, and the config then
        // carries a null validator.
        RenrenorUnityIAPPurchaseValidator pValidator = RenrenorDirect.Store.GetComponentInChildren<RenrenorUnityIAPPurchaseValidator>();
        pConfig.PurchaseValidator = pValidator;

        return pConfig;
    }
}
