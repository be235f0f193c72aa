using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Purchasing;
using Solmevio.Store;
using Solmevio.JSON;
using System.Linq;

/// <summary>
/// Base class for unity store.
/// </summary>
public class RenrenorUnityIAP : RenrenorBaseStore, IStoreListener
{
    /// <summary>
    /// Must match the key products are grouped under in the store config so that this store
    /// receives its list.
    /// </summary>
    public const string STORE_TYPE = "GoogleIAB";
    public const string RECEIPT = "Receipt";
    public const string SIGNATURE = "Signature";

    // Unity Purchasing system.
    private IStoreController m_pStoreController;
    private IExtensionProvider m_pExtensionProvider;
    private OnRequestProductCallback m_pRequestProductInfoHandler = null;
    
    /// <summary>
    /// Gets a value indicating whether Store.IsAvailable
    /// </summary>
    /// <value><c>true</c> if is available; otherwise, <c>false</c>.</value>
    public override bool IsAvailable
    {
        get
        {
            return true;
        }
    }
    
    /// <summary>
    /// Gets a value indicating whether this RenrenorUnityIAP is initialized.
    /// </summary>
    /// <value><c>true</c> if is initialized; otherwise, <c>false</c>.</value>
    public override bool IsInitialized
    {
        get
        {
            // Initialized means the Unity IAP callback has delivered both handles; the setter can
            // only clear them.
            return m_pStoreController != null && m_pExtensionProvider != null;
        }

        set
        {
            bool bValue = value;
            if (!bValue)
            {
                m_pStoreController = null;
                m_pExtensionProvider = null;
            }
        }
    }

    /// <summary>
    /// Gets the type of the store.
    /// </summary>
    /// <value>The type of the store.</value>
    public override string StoreType
    {
        get
        {
            return STORE_TYPE;
        }
    }

    public override void Initialize(List<RenrenorStoreProduct> lProducts, OnRequestProductCallback dRequestProductInfoHandler = null)
    {
        // Unity Purchasing initializes only once; a repeat call keeps the first product list and
        // handler.
        if (IsInitialized)
        {
            return;
        }

        m_pStoreProducts = lProducts;
        m_pRequestProductInfoHandler = dRequestProductInfoHandler;

        ConfigurationBuilder pConfigurationBuilder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (RenrenorStoreProduct pProduct in lProducts)
        {
            if (pProduct != null)
            {
                string sProductId = pProduct.ProductIdentifier;
                // Every product is registered as consumable, so a product has to be confirmed
                // before it can be bought again.
                ProductType eProductType = ProductType.Consumable; // Setting as consumable.
                pConfigurationBuilder.AddProduct(sProductId, eProductType, new IDs(){
                        {sProductId, new string[]{}},
                        {"GooglePlay", new string[]{}},
                    });
            }
        }

        // Completion comes back asynchronously through OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, pConfigurationBuilder);
    }
    
    protected override void RequestProductData(string[] sProductsIdentifiers)
    {
        if (!IsInitialized)
        {
            OnFinishRequestProductData(true, "Store is not initialized!");
            return;
        }
        try
        {
            if (sProductsIdentifiers != null)
            {
                int iNumberOfAvailableProducts = 0;
                // Count the products that are available for purchase.
                for(int i = 0; i < sProductsIdentifiers.Length; i++)
                {
                    Product pProduct = m_pStoreController.products.WithID(sProductsIdentifiers[i]);
                    if (pProduct != null && pProduct.availableToPurchase)
                    {
                        iNumberOfAvailableProducts++;
                        continue;
                    }
                }
                
                // The first argument marks an error: true only when nothing can be bought; a
                // partial set still counts as success.
                if (iNumberOfAvailableProducts == 0)
                {
                    OnFinishRequestProductData(true, "No products available for purchase! Check the product identifiers!");
                }
                else if (sProductsIdentifiers.Length > iNumberOfAvailableProducts)
                {
                    OnFinishRequestProductData(false, "Some products are available!");
                }
                else
                {
                    OnFinishRequestProductData(false, "All products are available!");
                }
            }
        }
        catch (Exception e)
        {
            OnFinishRequestProductData(true, e.Message);
        }
    }

    protected override void PurchaseProduct(RenrenorStoreProduct pStoreProduct, int iAmount)
    {
        try
        {
            Product pProduct = m_pStoreController.products.WithID(pStoreProduct.ProductIdentifier);
            if (pProduct != null && pProduct.availableToPurchase)
            {
                // The base call must run before InitiatePurchase, because the platform may call
                // back with the result before this method returns.
                base.PurchaseProduct(pStoreProduct, iAmount);
				m_pStoreController.InitiatePurchase(pProduct);
            }
            else
            {
                OnPurchaseFail("Purchase failed. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        catch (Exception e)
        {
			OnPurchaseFail("Store threw an exception: " + e.Message);
        }
    }

    public override PurchaseValidationData SavePurchaseValidationData(string sProductIdentifier, string sTransactionReceipt)
    {
        try
        {
            // Apparently Unity does not help when it comes to android receipts, such fields
            // are left empty so we must parse manually:

            // Dictionary of receipt returned by Unity:
            System.Collections.Hashtable pResultDictionary = MiniJSON.JsonDecode(sTransactionReceipt) as System.Collections.Hashtable;
            // Unity wraps the Google Play data in a Payload string, which is itself JSON holding
            // the receipt json and signature.
            string sPayload = pResultDictionary["Payload"].ToString();

            // Dictionary of payload:
            System.Collections.Hashtable pPayloadDictionary = MiniJSON.JsonDecode(sPayload) as System.Collections.Hashtable;

            // Final Data we can use:
            PurchaseValidationData pPurchaseData = base.SavePurchaseValidationData(sProductIdentifier, sTransactionReceipt);
            pPurchaseData.Add(RECEIPT, pPayloadDictionary["json"].ToString());  // Android json receipt
            pPurchaseData.Add(SIGNATURE, pPayloadDictionary["signature"].ToString());  // Android signature
            return pPurchaseData;
        }
        catch (Exception e)
        {
            Debug.LogError("[RenrenorUnityIAP]: An exception was throw when trying to parse transaction receipt from Android: " + e.Message);
        }
        // On a parse failure the data has no receipt or signature keys, so the validator's lookups
        // of those keys will fail.
        return base.SavePurchaseValidationData(sProductIdentifier, sTransactionReceipt);
    }

    private void ConsumeProduct(PurchaseValidationData dPurchaseData)
    {
        Product pProduct = m_pStoreController.products.WithID(dPurchaseData.ProductIdentifier);
        if (pProduct != null)
        {
            // Confirming consumes the pending purchase; this runs on valid and invalid results
            // alike, so a rejected receipt is not offered again.
            m_pStoreController.ConfirmPendingPurchase(pProduct);
        }
    }

    public override void OnPurchaseValidated(PurchaseValidationData dPurchaseData)
    {
        ConsumeProduct(dPurchaseData);
    }

    public override void OnPurchaseNotValidated(PurchaseValidationData dPurchaseData)
    {
        ConsumeProduct(dPurchaseData);
    }

    public override void OnValidationFinished()
    {
    }
    
    public override RenrenorStoreProduct GetProductByIdentifier(string sIdentifier)
    {
        return base.GetProductByIdentifier(sIdentifier);
    }

    /// <summary>
    /// Called when Unity IAP is ready to make purchases.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_pStoreController = controller;
        m_pExtensionProvider = extensions;

        List<RenrenorStoreProduct> lAuxProducts = new List<RenrenorStoreProduct>();

        // At this point the IAP API is initialized. We reset the list of products and get it from there
        foreach (Product pProduct in m_pStoreController.products.all)
        {
            string sName = string.Empty;
            string sStore = STORE_TYPE;
            string sProductIdentifier = pProduct.definition.id;
            string sTitle = pProduct.metadata.localizedTitle;
            string sDescription = pProduct.metadata.localizedDescription;
            decimal fPrice = pProduct.metadata.localizedPrice;
            string sCurrency = pProduct.metadata.isoCurrencyCode;
            // The symbol is whatever is left of the price string once the number is removed, for
            // example "$0.99" minus "0.99" gives "$"; when the number text does not match, the
            // whole string stays.
            string sCurrencySymbol = pProduct.metadata.localizedPriceString.Replace(fPrice.ToString(), string.Empty);
            string sFormattedPrice = pProduct.metadata.localizedPriceString;

            // Only products already in the config are kept, with their configured names merged
            // into the store's localized data.
            RenrenorStoreProduct pData = GetProductByIdentifier(sProductIdentifier);
            if (pData != null)
            {
                sName = pData.Name;

                pData.SetProduct(sName, sStore, sProductIdentifier, sTitle, sDescription, fPrice.ToString(),
                                 sCurrencySymbol, sCurrency, sFormattedPrice);
            
                lAuxProducts.Add(pData);
            }
        }

        // This clears the same list object the caller passed into Initialize, not a copy.
        m_pStoreProducts.Clear();
        m_pStoreProducts = lAuxProducts;
        base.RequestProductData(GetStoreProductsIdentifiers(), m_pRequestProductInfoHandler, true);
    }

    /// <summary>
    /// Called when Unity IAP encounters an unrecoverable initialization error.
    /// </summary>
    /// <param name="error">The initialization failure reason.</param>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        m_pStoreController = null;
        m_pExtensionProvider = null;
        if (m_pStoreProducts != null)
        {
            m_pStoreProducts.Clear();
        }

        m_pStoreProducts = null;
        IsInitialized = false;
        // The request for product data is answered, with an error, so the manager is not left waiting.
        base.RequestProductData(GetStoreProductsIdentifiers(), m_pRequestProductInfoHandler, true);
    }

    /// <summary>
    /// A purchase has being successfully processed.
    /// Here we should validate the purchase if possible or save data on receipts on a safe location.
    /// </summary>
    /// <param name="e">The purchase event.</param>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        if (e != null && e.purchasedProduct != null)
        {
            if (e.purchasedProduct.availableToPurchase)
            {
                string sTransactionRecipt = e.purchasedProduct.receipt;
                if(!string.IsNullOrEmpty(sTransactionRecipt))
                {
                    // A purchase delivered again at start-up comes with no product being bought.
                    if (PurchasingProduct == null)
                    {
                        PurchasingProduct = GetProductByIdentifier(e.purchasedProduct.definition.id);
                    }
                    OnPurchaseSuccess(sTransactionRecipt);                 

                    // IAP Apparently does not consume the product on the next ProcessPurchase call if it's set to complete.
                    // We must manually consume it. Currently we setup validators to do so based on the validation response.
                    return PurchaseProcessingResult.Pending;
                }
                else
                {
                    OnPurchaseFail("Product had no receipt!");
                }
            }
            else
            {
                OnPurchaseFail("Purchased Product not available for purchase!");
            }
        }
        else
        {
            OnPurchaseFail("Purchased Product was null!");
        }
        // Failure paths complete at once, so a purchase with no receipt is closed without
        // validation.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Called when a purchase fails, either throws an error or cancels the purchase based on the failure reason.
    /// </summary>
    /// <param name="i">The product.</param>
    /// <param name="p">The failure reason.</param>
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        string sResult = "Purchase with Transaction ID: [" + i.transactionID + "] failed. Reason: [" + p.ToString() + "]";

        // User cancellation is reported separately from failure so the UI can treat it as a
        // non-error.
        if (p != PurchaseFailureReason.UserCancelled)
        {
            OnPurchaseFail(sResult);
        }
        else
        {
            OnPurchaseCancel(sResult);
        }
    }
}
