namespace Solmevio.Store
{
	using System.Collections.Generic;
	using System;
	using UnityEngine;
	using Solmevio.FileSystem;
	using Solmevio.JSON;
	using Solmevio.Exceptions;
	using Solmevio.Exceptions.Store;
	using Solmevio.AsyncStore;

	///	The RenrenorStoreManager class acts as a dispatcher for calls made to the platform stores. Calls should be made to this object, and the
	/// RenrenorStoreManager will handle item data and purchases, in addition to keeping state on the platform.
	public class RenrenorStoreManager : MonoBehaviour
	{
		public const string SEQUENTIAL_VALIDATION = "Sequential";
		public const string PARALLEL_VALIDATION = "Parallel";
		public const string UNVALIDATED_PURCHASES_KEY = "UnvalidatedPurchases";
		protected List<IRenrenorStore> m_lStores;
		protected RenrenorStoreConfig m_pConfiguration;

		/// <summary>
		/// Counts replies from stores; initialization completes when it equals the store count.
		/// </summary>
		private int m_iReceivedProductDataCounter;

		private OnRequestProductCallback m_pOnRequestProduct;
		private IRenrenorStore m_pLastStore;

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
					m_pFileSystem = FindObjectOfType<RenrenorFileSystem> ();
				}

				return m_pFileSystem;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is initialized.
		/// </summary>
		/// <value><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</value>
		public bool IsInitialized { get; set; }

		private void Awake()
		{
			IsInitialized = false;
			m_lStores = new List<IRenrenorStore>();
		}

		/// <summary>
		/// Initialize the specified store config.
		/// </summary>
		/// <param name="config">Config.</param>
		/// <param name="dRequestProductDataHandler">R product data handler.</param>
		public void Initialize(RenrenorStoreConfig pConfig, OnRequestProductCallback dRequestProductDataHandler = null)
		{
			// A second Initialize is ignored; UpdateExistingStores must be used to reinitialize.
			if (IsInitialized == true)
			{
				Debug.Log("[RenrenorStoreManager] Already Initialized the RenrenorStoreManager. If you want to reinitialize the implementations see RenrenorStoreManager::InitializeStores.");
				return;
			}

			m_pConfiguration = pConfig;
			UpdateExistingStores(true, dRequestProductDataHandler);
		}

		/// <summary>
		/// Updates the existing stores by adding new existing stores or updating product information.
		/// </summary>
		/// <param name="dRequestProductDataHandler">Optional Delegate to handle the response from the store reply of the OnRequestProductData call.</param>
		public void UpdateExistingStores(bool bShouldReplace, OnRequestProductCallback dRequestProductDataHandler)
		{
			if (bShouldReplace)
			{
				// Stores are reset before the list is cleared so each can be initialized again
				// when found below.
				m_lStores.ForEach((IRenrenorStore store) =>{store.Reset();});
				m_lStores.Clear();
			}

			m_pOnRequestProduct = dRequestProductDataHandler;
			// Stores are found as child components, so a store must sit under this object to be
			// registered.
			IRenrenorStore[] lStores = GetComponentsInChildren<IRenrenorStore>();
			if (lStores != null)
			{
				foreach (IRenrenorStore eStore in lStores)
				{
					// Stores already in the list are skipped, so calling this without replacing
					// only initializes newly added children.
					if(m_lStores.Contains(eStore))
					{
						continue;
					}
					m_lStores.Add(eStore);
					try
					{
						// A store with no entry in the dictionary is still kept in the list but
						// never initialized, so it never reports back and the reply counter can
						// fall short of the store count.
						if (m_pConfiguration.ProductDictionary.ContainsKey (eStore.StoreType)) {

							eStore.Initialize (m_pConfiguration.ProductDictionary [eStore.StoreType], OnFinishRequestProductData);
						} else {
							Debug.LogWarning ("Store [" + eStore.StoreType + "] not presented in ProductDictionary");
						}
					} 
					catch(Exception exc)
					{
						// One store failing to initialize is logged and does not stop the others
						// from being set up.
						Debug.LogError("UpdateExistingStores.Error getting lProducts from storetype: " + eStore.StoreType + " Full Error: " +  exc );
					}
				}
			}
		}

		/// <summary>
		/// Gets a value indicating if this Store Manager contains the store of the specified type.
		/// </summary>
		/// <param name="eStore">Store Type.</param>
		/// <returns>The contains store.</returns>
		public bool ContainsStore(string eStore)
		{
			VerifyStoresIntegrity();
			foreach (IRenrenorStore pStore in m_lStores)
			{
				if (pStore != null && pStore.StoreType == eStore)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Gets the stores.
		/// </summary>
		/// <value>The stores.</value>
		public IRenrenorStore[] Stores
		{
			get
			{
				return m_lStores.ToArray();
			}
		}

		public IRenrenorStore GetLastStore()
		{
			return m_pLastStore;
		}
		public IRenrenorStore GetStoreByType(string eStore)
		{
			foreach (IRenrenorStore pStore in m_lStores)
			{
				if (pStore != null && pStore.StoreType == eStore)
				{
					return pStore;
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the first store that offers a product with the given name.
		/// </summary>
		/// <returns>The store, or null if none was found.</returns>
		/// <param name="sName">The product name.</param>
		public IRenrenorStore GetStoreByProductName(string sName)
		{
			for (int i = 0; i < m_lStores.Count; i++) 
			{
				if (m_lStores[i] != null && m_lStores[i].GetProductByName(sName) != null) 
				{
					return m_lStores[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Gets an array of product identifiers which are offered by the store of the given store type.
		/// </summary>
		/// <returns>The identifiers.</returns>
		/// <param name="eStore">The store type to query the identifiers from.</param>
		public string[] GetIdentifiersByStore(string eStore)
		{
			// Only products whose own StoreType equals the store's type are returned, so a product
			// listed under the wrong store is left out.
			IRenrenorStore pStore = GetStoreByType(eStore);
			List<string> lReturn = new List<string>();
			if (pStore != null && pStore.AvailableProducts != null)
			{
				foreach (RenrenorStoreProduct pProd in pStore.AvailableProducts)
				{
					if (pProd.StoreType == eStore)
					{
						lReturn.Add(pProd.ProductIdentifier);
					}
				}
			}

			return lReturn.ToArray();
		}

		/// <summary>
		/// Determines whether this instance is product available the specified sName.
		/// </summary>
		/// <returns><c>true</c> if this instance is product available the specified sName; otherwise, <c>false</c>.</returns>
		/// <param name="sName">S name.</param>
		public bool IsProductAvailable(string sName)
		{
			return GetStoreByProductName(sName) != null;
		}

		/// <summary>
		/// Searches in the stores for the product with a certain name and returns it, if found null otherwise.
		/// </summary>
		/// <returns>The product by name.</returns>
		/// <param name="sName">The query name for the product.</param>
		public RenrenorStoreProduct GetProductByName(string sName)
		{
			if (m_lStores != null)
			{
				for (int i = 0; i < m_lStores.Count; i++)
				{
					if (m_lStores[i] != null)
					{
						RenrenorStoreProduct pProd = m_lStores[i].GetProductByName(sName);
						if (pProd != null)
						{
							return pProd;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Gets product data for products registered on the store.
		/// </summary>
		/// <param name="pOnRequestProductCallback">Handler for the callback.</param>
		/// <param name="bShouldChange">Should the information be reloaded.</param>
		public void RequestProductData(OnRequestProductCallback pOnRequestProductCallback, bool bShouldChange)
		{
			m_pOnRequestProduct = pOnRequestProductCallback;
			m_iReceivedProductDataCounter = 0;
			VerifyStoresIntegrity();
			// The loop casts each entry to RenrenorBaseStore, so an IRenrenorStore that is not an
			// RenrenorBaseStore throws here.
			foreach (RenrenorBaseStore eSt in m_lStores) 
			{
				if(eSt == null){
					Log("eSt == null!!");
				}
				else
				{
					eSt.RequestProductData(GetIdentifiersByStore(eSt.StoreType), OnFinishRequestProductData, bShouldChange);
				}
			}
		}

		/// <summary>
		/// Handles the m_pOnRequestProduct issued by a delegate.
		/// </summary>
		/// <param name="bError">This flag tells if the request was successfull or not.</param>
		/// <param name="sMessage">Server callback message for detailed information about the reply.</param>
		private void OnFinishRequestProductData(bool bError, string sMessage)
		{
			m_iReceivedProductDataCounter++;
			Log(string.Format("OnFinishRequestProductData bError[{0}] sMessage[{1}] count[{2}/{3}]", bError, sMessage,m_iReceivedProductDataCounter, m_lStores.Count));

			// Exact equality fires the callback once; only the last reply's error flag and message
			// reach the caller, so an earlier error is hidden if the final store succeeds.
			if(m_iReceivedProductDataCounter == m_lStores.Count){

				IsInitialized = true;
				if(m_pOnRequestProduct != null){
					m_pOnRequestProduct(bError, sMessage);
				}
			}
		}

		/// <summary>
		/// Purchases the product by name.
		/// </summary>
		/// <param name="sName">S name.</param>
		/// <param name="iAmount">I amount.</param>
		/// <param name="pPurchaseSuccess">P purchase success.</param>
		/// <param name="pPurchaseFailed">P purchase failed.</param>
		/// <param name="pPurchaseCancelled">P purchase cancelled.</param>
		public void PurchaseProductByProductName(string sName, int iAmount, Action<string> pPurchaseSuccess, Action<string> pPurchaseFailed, Action<string> pPurchaseCancelled)
		{
			IRenrenorStore pStore = GetStoreByProductName(sName);
			if (pStore == null)
			{
				Debug.LogError("No store found for this product:" + sName);
				// The fail callback is invoked without a null check, so a null pPurchaseFailed
				// throws here.
				pPurchaseFailed("NO STORE FOUND");
				return;
			}

			RenrenorStoreProduct pProduct = pStore.GetProductByName (sName);
			if (pStore != null && pProduct != null)
			{
				// The store is remembered so GetLastStore can return the store that handled the
				// latest purchase.
				m_pLastStore = pStore;
				pStore.Purchase(pProduct, iAmount, pPurchaseSuccess, pPurchaseFailed, pPurchaseCancelled);
			}
			else
			{
				Debug.LogError("Invalid Identifier");
			}
		}

		/// <summary>
		/// Determines whether all the registered stores are avilable
		/// </summary>
		/// <returns><c>true</c> if this instance is available; otherwise, <c>false</c>.</returns>
		public bool IsStoreAvailable()
		{
			foreach (IRenrenorStore iStore in m_lStores)
			{
				// Returns true when no stores are registered, since the loop has nothing to
				// reject.
				if (!iStore.IsAvailable)
					return false;
			}

			return true;
		}			

		/// <summary>
		/// Checks whether there are unvalidated purchases waiting.
		/// </summary>
		public bool HasUnvalidatedPurchases()
		{
			if (this.FileSystem == null)
			{
				throw new NotInitializedException("[RenrenorStoreManager] No RenrenorFileSystem found. Failure load local purchase data. "
					+ "Please ensure that an RenrenorFileSystem object exists and is initialized in the scene.");
			}

			// Try loading the validation data
			string sValidationData = string.Empty;
			if (this.FileSystem.TryLoadFileStringContent("validation_data", "json", out sValidationData))
			{
				// If data is available, check if the data is empty
				PurchaseValidationData[] pValidationArray = JsonObjectHelper.ParseJsonArray<PurchaseValidationData> (sValidationData);
				// A file that exists but holds an empty array counts as nothing pending.
				return pValidationArray.Length > 0;
			}

			return false;
		}

		protected List<IRenrenorStore> m_lValidatingStores = new List<IRenrenorStore> ();
		/// <summary>
		/// Gets the purchases unvalidated.
		/// </summary>
		/// <returns>The purchases unvalidated.</returns>
		protected List<PurchaseValidationData> GetUnvalidatedPurchasesData()
		{
			// Check if we should skip, because no unvalidated purchases are available
			if (!HasUnvalidatedPurchases())
			{
				return new List<PurchaseValidationData> ();
			}

			// Check if an validation data object already exists
			string sValidationData = null;
			try 
			{
				// A read failure is treated as no pending purchases rather than an error.
				sValidationData = this.FileSystem.LoadFileStringContent ("validation_data", "json");
			}
			catch (Exception)
			{
				// Loading failed, so there is nothing to validate.
				return new List<PurchaseValidationData> ();
			}

			// Get the pending validation data objects and load them in the pending validation data map
			List<PurchaseValidationData> pUnvalidatedPurchases = new List<PurchaseValidationData> (JsonObjectHelper.ParseJsonArray<PurchaseValidationData>(sValidationData));

			return pUnvalidatedPurchases;
		}


		public void ValidateAllPurchases(string sValidationType = SEQUENTIAL_VALIDATION, Action<PurchaseValidationResult, PurchaseValidationData> OnPurchaseValidationResult = null)
		{
			IPurchaseValidator pValidator = m_pConfiguration.PurchaseValidator;
			if(pValidator == null)
			{
				throw new NoValidatorDefinedException( "[RenrenorStoreManager] No IPurchaseValidator configured! Check the creation of the RenrenorStoreConfig object and ensure that it has "+
						"a IPurchaseValidator set if you wish the validation to function.");
			}

			List<PurchaseValidationData> pUnvalidatedPurchases = GetUnvalidatedPurchasesData();
			if (pUnvalidatedPurchases.Count == 0)
			{
				Log ("No purchases to validate were found.");
				return;
			}

			// Sequential Validation Method
			if(sValidationType == SEQUENTIAL_VALIDATION)
			{
				// Ask the validator to validate the unvalidated purchases in sequence - this is the safest method as it prevents double validation for not yet cleaned purchases
				pValidator.ValidatePurchases(pUnvalidatedPurchases, (PurchaseValidationResult eResult, PurchaseValidationData pData) => {   

					// Cached response to check if we should generate an event callback
					string sSellerStore = pData.SellerStoreType;

					// Retrieve the store which made the purchase and still has it in memory
					IRenrenorStore pStore = this.GetStoreByType(sSellerStore);

					// The behaviour depens on the validation result
					switch (eResult)
					{
					case PurchaseValidationResult.RequestSuccessful:
						if (pStore != null)
						{
							pStore.OnPurchaseValidated(pData);

							if(!m_lValidatingStores.Contains(pStore))
							{
								Debug.Log("Adding store: " + pStore.StoreType);
								m_lValidatingStores.Add(pStore);
								Debug.Log("Added store: " + pStore.StoreType);
							}
						}
						// Successful and tampered purchases are removed from the pending file; any
						// other result keeps the entry so it is retried on a later call.
						CleanValidatedPurchase(pData);
						break;

					case PurchaseValidationResult.RequestTampered:
						if (pStore != null)
						{
							pStore.OnPurchaseNotValidated(pData);
						}
						// A tampered receipt is dropped so it is not sent again.
						CleanValidatedPurchase(pData);
                        break;
					default:
						if (pStore != null)
						{
							pStore.OnPurchaseNotValidated(pData);
						}

						Debug.Log ("Failed validation for: " + pData);
						break;
				    }

					if(OnPurchaseValidationResult != null)
					{
						OnPurchaseValidationResult (eResult, pData);
					}
				}, 
					() => 
					{
						Debug.Log ("Done validating all purchases!"+m_lValidatingStores.Count);
						for(int i = 0; i < m_lValidatingStores.Count;i++)
						{
							Debug.Log("Validating for store: " + m_lValidatingStores[i].StoreType);
							m_lValidatingStores[i].OnValidationFinished();
						}
						// Cleared so stores from this run are not notified again by the next run.
						m_lValidatingStores.Clear();
					});
			}
			// Parallel Validation Method
			else if(sValidationType == PARALLEL_VALIDATION)
			{
				// Ask the validator to validate the unvalidated purchases individually
				for(int i = 0; i < pUnvalidatedPurchases.Count; i++) 
				{ 
					// Ask the validator to validate each purchase in paralel
					pValidator.ValidatePurchase(pUnvalidatedPurchases[i], (PurchaseValidationResult eResult, PurchaseValidationData pData) => {   

						// Cached response to check if we should generate an event callback
						string sSellerStore = pData.SellerStoreType;

						// Retrieve the store which made the purchase and still has it in memory
						IRenrenorStore pStore = this.GetStoreByType(sSellerStore);

						// The behaviour depens on the validation result
						switch (eResult)
						{
						case PurchaseValidationResult.RequestSuccessful:
							if (pStore != null)
							{
								pStore.OnPurchaseValidated(pData);
								pStore.OnValidationFinished();
							}
							CleanValidatedPurchase(pData);
							break;

						// Here a tampered result neither notifies the store nor removes the entry,
						// so it stays pending, unlike the sequential path.
						case PurchaseValidationResult.RequestTampered:
							break;
						default:
							Debug.Log ("Failed validation for: " + pData);
							break;
						}

						if(OnPurchaseValidationResult != null)
						{
							OnPurchaseValidationResult(eResult, pData);
						}
					});
				}
			}
			else
			{
				Log("ValidationType [" + sValidationType + "] not found. Accepted types are: " + SEQUENTIAL_VALIDATION + " and " + PARALLEL_VALIDATION + ".");
				return;
			}
		}

		public void CleanValidatedPurchase(PurchaseValidationData pValidationData)
		{

			// The file is reread on each removal, so results arriving one after another each
			// remove from the latest saved list.
			List<PurchaseValidationData> pUnvalidatedPurchases = GetUnvalidatedPurchasesData();
			// Remove relies on PurchaseValidationData equality; if it finds no equal entry, the
			// file is rewritten unchanged.
			pUnvalidatedPurchases.Remove(pValidationData);

			string sJson = JsonObjectHelper.EncodeJsonArray(pUnvalidatedPurchases.ToArray());
			this.FileSystem.SaveFile("validation_data", "json", sJson, replaceIfExists: true,async: true);
		}
		/// <summary>
		/// Log the specified sLog.
		/// </summary>
		/// <param name="sLog">S log.</param>
		public static void Log(string sLog)
		{
		}

		/// <summary>
		/// Verify the stores state. Almost always this method does nothing but log to the console. Extremely usefull to fix problems.
		/// </summary>
		private void VerifyStoresIntegrity()
		{
			// This only logs; it never repairs the list.
			if (m_lStores.Count <= 0)
			{
				Debug.LogError( "RenrenorStoreManager has no stores in instance. Just call Reset to fix");
			}
		}
	}
}
