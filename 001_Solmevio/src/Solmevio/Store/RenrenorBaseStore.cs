namespace Solmevio.Store
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Solmevio.AsyncStore;
    using Solmevio.Exceptions;
    using Solmevio.FileSystem;
    using Solmevio.JSON;
    using UnityEngine;

    /// <summary>
    /// Behaviour that implements the basic functionality of a store. 
    /// </summary>
    public abstract class RenrenorBaseStore : MonoBehaviour, IRenrenorStore
    {
        /// <summary>
        /// Callback when we get a response from our request for item information.
        /// </summary>
        protected OnRequestProductCallback m_pOnRequestProduct;

        /// <summary>
        /// Called when a product purchase is finished with success.
        /// If a receipt is provided in the purchase transaction, this param <c>sReceipt</c> will be set.
        /// </summary>
        protected Action<string> m_pOnPurchaseSuccessfulCallback;

        /// <summary>
        /// Called when a product is cancelled by the user.
        /// </summary>
        protected Action<string> m_pOnPurchaseCancelledCallback;

        /// <summary>
        /// Called when a product purchase has failed on the store.
        /// </summary>
        protected Action<string> m_pOnPurchaseFailedCallback;

        /// <summary>
        /// Set when calling an async command to track status.
        /// </summary>
        protected bool m_bRequestingItemList, m_bProductDataReceived;

        /// <summary>
        /// Is there a purchasing process going on?
        /// </summary>
        protected bool m_bIsPurchasing;

        /// <summary>
        /// Backing variable for AvailableProducts.
        /// </summary>
        protected List<RenrenorStoreProduct> m_pStoreProducts;

        /// <summary>
        /// Backing store for the store's <c>IRenrenorStore.PurchasingProduct</c>.
        /// </summary>
        protected RenrenorStoreProduct m_pPurchasingProduct;

        /// <summary>
        /// The RenrenorFileSystem which will be used for saving data.
        /// </summary>
        protected RenrenorFileSystem m_pFileSystem;

        /// <summary>
        /// Accessor for <c>m_pFileSystem</c>. If this value is null will try to fetch the RenrenorFileSystem from the scene the first time.
        /// </summary>
        protected RenrenorFileSystem FileSystem
        {
            get
            {
                // Fetch the RenrenorFileSystem if it is null
                if (m_pFileSystem == null)
                {
                    m_pFileSystem = FindObjectOfType<RenrenorFileSystem>();
                }

                return m_pFileSystem;
            }
        }

        /// <summary>
        /// Gets the store type.
        /// </summary>
        /// <value>The store type.</value>
        public abstract string StoreType
        {
            get;
        }

        /// <summary>
        /// Gets the available products.
        /// </summary>
        /// <value>The available products.</value>
        public List<RenrenorStoreProduct> AvailableProducts
        {
            get
            {
                return m_pStoreProducts;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is initialized.
        /// </summary>
        /// <value><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</value>
        public abstract bool IsInitialized
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is purchasing.
        /// </summary>
        /// <value><c>true</c> if this instance is purchasing; otherwise, <c>false</c>.</value>
        public bool IsPurchasing 
        { 
            get
            {
                return this.m_bIsPurchasing;
            }
            
            set
            {
                this.m_bIsPurchasing = value;
            }
        }
        
        /// <summary>
        /// Gets the currently purchased product. (null if isPurchasing is false)
        /// </summary>
        /// <value>The purchasing product.</value>
        public RenrenorStoreProduct PurchasingProduct 
        { 
            get
            {
                return this.m_pPurchasingProduct;
            }
            
            set
            {
                this.m_pPurchasingProduct = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is available.
        /// </summary>
        /// <value><c>true</c> if this instance is available; otherwise, <c>false</c>.</value>
        public abstract bool IsAvailable { get; }

        /// <summary>
        /// Action triggered when the validation of purchases has finished
        /// </summary>
        public abstract void OnValidationFinished();

        /// <summary>
        /// Action triggered when a purchase has been validated
        /// </summary>
        public abstract void OnPurchaseValidated(PurchaseValidationData dPurchaseData);

        public abstract void OnPurchaseNotValidated(PurchaseValidationData dPurchaseData);

        /// <summary>
        /// Resets the product list.
        /// </summary>
        public virtual void Awake()
        {
            // Reset the product list
            m_pStoreProducts = new List<RenrenorStoreProduct>();
        }


        /// <summary>
        /// Initialize a specific store for the specified lProducts and pRequestProductInfoHandler.
        /// </summary>
        /// <param name="lProducts">L products.</param>
        /// <param name="dRequestProductInfoHandler">Delegate to handle the response from the store reply of the OnRequestProductData call.</param>
        public virtual void Initialize(List<RenrenorStoreProduct> lProducts, OnRequestProductCallback dRequestProductInfoHandler = null)
        {
            // The caller's list is kept by reference, not copied, so later changes to it are seen
            // by this store.
            m_pStoreProducts = lProducts;
            RequestProductData(GetStoreProductsIdentifiers(), dRequestProductInfoHandler, true);
        }

        /// <summary>
        /// Resets this instance so it can be reinitialized. Unity Awake() methods are only called once, so do not call this method in the
        /// Unity Awake() method, instead call it on unexpected recoverable events.
        /// </summary>
        public virtual void Reset()
        {
            IsInitialized = false;
        }

        /// <summary>
        /// Purchase the specified product by its Name.
        /// </summary>
        /// <param name="sProductName">Product identifier.</param>
        /// <param name="iAmount">The quantity of the product to purchase.</param>
        /// <param name="delOnSuccess">Triggered when the purchase succedes.</param>
        /// <param name="delOnFail">Triggered when the purchase fails.</param>
        /// <param name="delOnCancel">Triggered when the product is cancelled.</param>
        public void Purchase(string sProductName, int iAmount, Action<string> delOnSuccess, Action<string> delOnFail, Action<string> delOnCancel)
        {
            // A name with no match gives null, and PurchaseProduct is still called with that null
            // product.
            RenrenorStoreProduct pProduct = GetProductByName(sProductName);
            m_pOnPurchaseSuccessfulCallback = delOnSuccess;
            m_pOnPurchaseCancelledCallback = delOnCancel;
            m_pOnPurchaseFailedCallback = delOnFail;
            PurchaseProduct(pProduct, iAmount);
        }

        /// <param name="pProduct">Product identifier.</param>
        public void Purchase(RenrenorStoreProduct pProduct, int iAmount, Action<string> delOnSuccess, Action<string> delOnFail, Action<string> delOnCancel)
        {
            m_pOnPurchaseSuccessfulCallback = delOnSuccess;
            m_pOnPurchaseCancelledCallback = delOnCancel;
            m_pOnPurchaseFailedCallback = delOnFail;
            PurchaseProduct(pProduct, iAmount);
        }

        /// <summary>
        /// Serves as a wrapper for actions that should take place when a purchase succeeds.
        /// </summary>
        /// <param name="sReceipt">The receipt of the purchase transaction if one exists.</param>
        protected virtual void OnPurchaseSuccess(string sReceipt)
        {
            // The file system is checked before any callback runs, so a missing RenrenorFileSystem
            // throws here and the success callback and OnPurchaseFinish are never reached, leaving
            // IsPurchasing set.
            if (this.FileSystem != null)
            {
                // Save validation data to validate in a later stage
                PurchaseValidationData pValidationData = SavePurchaseValidationData(PurchasingProduct.ProductIdentifier, sReceipt);

                // Load the existing validation data, if one exists
                string sValidationData = string.Empty;
                List<PurchaseValidationData> pPreviouslyPendingValidation = new List<PurchaseValidationData>();
                // The file holds every receipt not yet validated; reading it first and rewriting
                // the whole array keeps earlier pending entries instead of overwriting them with
                // only the new one.
                if (this.FileSystem.TryLoadFileStringContent("validation_data", "json", out sValidationData))
                {
                    pPreviouslyPendingValidation = new List<PurchaseValidationData>(JsonObjectHelper.ParseJsonArray<PurchaseValidationData>(sValidationData));
                }

                // Add the new validation data to the existing one and save the result; a receipt
                // that billing delivers again while it is queued stays queued once.
                if (!pPreviouslyPendingValidation.Contains(pValidationData))
                {
                    pPreviouslyPendingValidation.Add(pValidationData);
                }
                // The full list is encoded, so with three pending receipts and one new purchase
                // the saved array has four entries.
                string sJson = JsonObjectHelper.EncodeJsonArray(pPreviouslyPendingValidation.ToArray());

                // Save the file, replacing any existing one
                this.FileSystem.SaveFile("validation_data", "json", sJson, replaceIfExists: true, async: true);
            }
            else
            {
                throw new NotInitializedException("[RenrenorBaseStore] No RenrenorFileSystem found."
                    + "Failure to store purchase data locally. "
                    + "Please ensure that an RenrenorFileSystem object exists and is initialized in the scene.");
            }

            // The callback runs before OnPurchaseFinish, because OnPurchaseFinish clears the
            // delegates and the purchasing product.
            if (m_pOnPurchaseSuccessfulCallback != null)
            {
                m_pOnPurchaseSuccessfulCallback(sReceipt);
            }

            OnPurchaseFinish();
        }

        /// <summary>
        /// Serves as a wrapper of logic for actions that should take place when a user cancels a purchase.
        /// </summary>
        /// <param name="sErrorMessage">The cancellation message, if one exists.</param>
        protected virtual void OnPurchaseCancel(string sErrorMessage)
        {
            if (m_pOnPurchaseCancelledCallback != null)
            {
                m_pOnPurchaseCancelledCallback(sErrorMessage);
            }

            OnPurchaseFinish();
        }

        /// <summary>
        /// Serves as a wrapper of logic for actions that should take place when a purchase fails.
        /// </summary>
        protected virtual void OnPurchaseFail(string sErrorMessage)
        {
            if (m_pOnPurchaseFailedCallback != null)
            {
                m_pOnPurchaseFailedCallback(sErrorMessage);
            }

            OnPurchaseFinish();
        }

        /// <summary>
        /// Serves as a wrapper of business logic that should be processed when a product purchase initiates. Depending on implementation, this method
        /// might simply forward the call to the store service.
        /// </summary>
        /// <param name="pStoreProduct">The product to purchase.</param>
        /// <param name="iAmount">The quantity of the product to purchase.</param>
        protected virtual void PurchaseProduct(RenrenorStoreProduct pStoreProduct, int iAmount)
        {
            IsPurchasing = true;
            m_pPurchasingProduct = pStoreProduct;
        }

        /// <summary>
        /// Called when a purchase process has finished.
        /// </summary>
        protected virtual void OnPurchaseFinish()
        {
            // Delegates are cleared on every outcome so a later purchase never fires callbacks
            // registered for an earlier one.
            ClearDelegates();
            PurchasingProduct = null;
            IsPurchasing = false;
        }

        /// <summary>
        /// Gets product data for products registered on the store.
        /// </summary>
        /// <param name="pOnRequestProductCallback">Handler for the callback.</param>
        public void RequestProductData(string[] sProductsIdentifiers, OnRequestProductCallback pOnRequestProductCallback, bool bShouldChange)
        {
            // Register the callback
            m_pOnRequestProduct += pOnRequestProductCallback;
            // If the data should not change, we can dispatch the callback immediately
            if (bShouldChange == false)
            {
                OnFinishRequestProductData(false, "success");
            }
            else
            {
                // The base overload only marks the request as running; subclasses are expected to call
                // OnFinishRequestProductData when the store replies.
                RequestProductData(sProductsIdentifiers);
            }
        }

        /// <summary>
        /// Wrapper call for handling actions that should occur when a store replies with product information. Forwards a call
        /// to <c>m_pOnRequestProduct</c> if it is not Null. Resets <c>m_pOnRequestProduct</c> to null.
        /// </summary>
        /// <param name="bError">Flag to set default error response or success response in the out parameter <code>sMessage</code>.</param>
        /// <param name="sMessage">The message, payload of the response.</param>
        protected virtual void OnFinishRequestProductData(bool bError, string sMessage)
        {
            if (m_pOnRequestProduct != null)
            {
                // The handler is read and invoked before being nulled, so a handler added during
                // this call is dropped by the next line.
                m_pOnRequestProduct(bError, sMessage);
            }

            m_pOnRequestProduct = null;
            m_bRequestingItemList = false;

            // Only a successful reply marks the store initialized; an error leaves IsInitialized
            // as it was.
            if (!bError)
            {
                m_bProductDataReceived = true;
                IsInitialized = true;
            }
        }

        /// <summary>
        /// Calls the appropriate methods on the self-managed inventory so that information about the payment store products such as product titles, current prices and currency symbols
        /// is retrieved from the store.
        /// </summary>
        /// <param name="sProductsIdentifiers">All the product identifiers used in the game for all the payment stores.</param>
        protected virtual void RequestProductData(string[] sProductsIdentifiers)
        {
            m_bRequestingItemList = true;
        }

        /// <summary>
        /// Gets the product with the specified product identifier.
        /// </summary>
        /// <returns>The product with the given identifier.</returns>
        /// <param name="sIdentifier">The Identifier to use as a query for the method.</param>
        public virtual RenrenorStoreProduct GetProductByIdentifier(string sIdentifier)
        {
            if (m_pStoreProducts != null)
            {
                foreach (RenrenorStoreProduct pProduct in m_pStoreProducts)
                {
                    // The first product with a matching identifier wins; duplicates later in the
                    // list are never returned.
                    if (pProduct.ProductIdentifier == sIdentifier)
                    {
                        return pProduct;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the product of this store from the specified product sName.
        /// </summary>
        /// <returns>The product by name.</returns>
        /// <param name="sName">The Identifier to use as a query for the method.</param>
        public RenrenorStoreProduct GetProductByName(string sName)
        {
            if (m_pStoreProducts != null)
            {
                foreach (RenrenorStoreProduct pProduct in m_pStoreProducts)
                {
                    if (pProduct.Name == sName)
                    {
                        return pProduct;
                    }
                }
            }

            return null;
        }

        private string GetResume()
        {
            string rString = string.Empty;

            // Throws if the product list is null, unlike the lookups above that check for null.
            foreach (RenrenorStoreProduct pProd in m_pStoreProducts)
            {
                rString += "[" + pProd.Name + "] ";
            }

            return rString;
        }

        [ValidationDataKey]
        public const string SAVE_STORE_TYPE = "StoreType";
        [ValidationDataKey]
        public const string SAVE_PRODUCT_IDENTIFIER = "Store_ProductIdentifier";
        [ValidationDataKey]
        public const string SAVE_TRANSACTION_RECEIPT = "Store_TransactionReceipt";
        [ValidationDataKey]
        public const string SAVE_TRANSACTION_IDENTIFIER = "Store_TransactionIdentifier";
        [ValidationDataKey]
        public const string SAVE_PRODUCT_QUANTITY = "Store_Quantity";
        /// <summary>
        /// Creates the validation data which should be stored securely locally when a purchase request is sent by the user on the client.
        /// Overriding this method will serve to store the information needed on the validation server to validate the purchase. 
        /// </summary>
        /// <returns>The PurchaseValidationData object to be used for purchase validation.</returns>
        public virtual PurchaseValidationData SavePurchaseValidationData(string sProductIdentifier, string sTransactionReceipt)
        {
            PurchaseValidationData pData = new PurchaseValidationData();
            // The store type is saved with each receipt so the manager can route the validation
            // result back to the store that sold it.
            pData.Add(SAVE_STORE_TYPE, StoreType);
            pData.Add(SAVE_PRODUCT_IDENTIFIER, sProductIdentifier);
            pData.Add(SAVE_TRANSACTION_RECEIPT, sTransactionReceipt);

            return pData;
        }

        /// <summary>
        /// Gets the store product identifiers.
        /// </summary>
        public string[] GetStoreProductsIdentifiers()
        {
            List<string> lReturn = new List<string>();

            if (AvailableProducts != null)
            {
                foreach (RenrenorStoreProduct pProd in AvailableProducts)
                {
                    lReturn.Add(pProd.ProductIdentifier);
                }
            }

            return lReturn.ToArray();
        }

        /// <summary>
        /// Clears the delegates.
        /// </summary>
        protected virtual void OnDestroy()
        {
            // Clears only the purchase callbacks; a pending product data callback is left in
            // place.
            ClearDelegates();
        }

        /// <summary>
        /// Clears the delegates.
        /// </summary>
        protected void ClearDelegates()
        {
            m_pOnPurchaseSuccessfulCallback = null;
            m_pOnPurchaseCancelledCallback = null;
            m_pOnPurchaseFailedCallback = null;
        }

        /// <summary>
        /// Log the specified sLog using store type.
        /// </summary>
        /// <param name="sLog">S log.</param>
        [Conditional("RENRENOR_DEBUG")]
        public void Log(string sLog)
        {
            // Compiled out unless the RENRENOR_DEBUG symbol is defined, so calls cost nothing in other
            // builds.
            UnityEngine.Debug.Log("RenrenorBaseStore." + StoreType + ": " + sLog);
        }
    }
}
