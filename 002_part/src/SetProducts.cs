/*
 * Sets up a file system and the store manager, then fills a scroll view with one ProductUI for
 * each available product. Initialize does its work once. It builds a fixed config listing the same
 * four products under GoogleIAB and UnityEditorStore, adds a purchase validator component to this
 * object and starts a coroutine. The coroutine waits until the manager reports initialized and
 * asks it to validate stored purchases. It then gathers AvailableProducts from every available
 * store and spawns a pooled ProductUI for each one, one per frame, under the scroll view's
 * content.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Solmevio.Store;
using Solmevio.FileSystem;
using Solmevio.Spawnpool;

public class SetProducts : MonoBehaviour
{
    [SerializeField] private RenrenorStoreManager m_pRenrenorStoreManager;
    [SerializeField] private RenrenorFileSystem m_pRenrenorFileSystem;
    [SerializeField] private SpawnPool m_pProductPool;

    private ScrollRect m_pScrollRect;
    private RenrenorFileSystemConfig m_pFileSystemConfig;
    private RenrenorStoreConfig m_pStoreConfig;

    /// <summary>
    /// Guards against a second initialization, which would add a second validator and start a
    /// second coroutine.
    /// </summary>
    private bool m_bInitialized = false;

    public void Initialize()
    {
        if (!m_bInitialized)
        {
            // The ScrollRect comes from this object; WaitForStoreInit parents each item under its
            // content.
            if (m_pScrollRect == null)
            {
                m_pScrollRect = GetComponent<ScrollRect>();
            }

            // Each service is optional, and a missing reference skips it; the file system is set
            // up before the store.
            if (m_pRenrenorFileSystem != null)
            {
                m_pFileSystemConfig = GenerateFileSystemConfig();
                m_pRenrenorFileSystem.Initialize(m_pFileSystemConfig);
            }
            
            if (m_pRenrenorStoreManager != null)
            {
                m_pStoreConfig = GenerateRenrenorStoreConfig();
                m_pRenrenorStoreManager.Initialize(m_pStoreConfig);
                StartCoroutine(WaitForStoreInit());
            }

            // Set even when both references are null, so later calls do nothing.
            m_bInitialized = true;
        }
    }
    
    private RenrenorStoreConfig GenerateRenrenorStoreConfig()
    {
        RenrenorStoreConfig pConfig = new RenrenorStoreConfig();
        // Add throws if the key exists; the config is new on each call, so it cannot already be
        // there.
        pConfig.ProductDictionary.Add("GoogleIAB", new List<RenrenorStoreProduct>());
        pConfig.ProductDictionary["GoogleIAB"].Add(GenerateWithId("Pack 1", "GoogleIAB", "oktmovile.coins.pack1"));
        pConfig.ProductDictionary["GoogleIAB"].Add(GenerateWithId("Pack 2", "GoogleIAB", "oktmovile.coins.pack2"));
        pConfig.ProductDictionary["GoogleIAB"].Add(GenerateWithId("Pack 3", "GoogleIAB", "oktmovile.coins.pack3"));
        pConfig.ProductDictionary["GoogleIAB"].Add(GenerateWithId("Pack 4", "GoogleIAB", "oktmovile.coins.pack4"));

		// Same identifiers under a second key, so each store type gets its own product objects.
		pConfig.ProductDictionary.Add("UnityEditorStore", new List<RenrenorStoreProduct>());
        pConfig.ProductDictionary["UnityEditorStore"].Add(GenerateWithId("Pack 1", "UnityEditorStore", "oktmovile.coins.pack1"));
        pConfig.ProductDictionary["UnityEditorStore"].Add(GenerateWithId("Pack 2", "UnityEditorStore", "oktmovile.coins.pack2"));
        pConfig.ProductDictionary["UnityEditorStore"].Add(GenerateWithId("Pack 3", "UnityEditorStore", "oktmovile.coins.pack3"));
        pConfig.ProductDictionary["UnityEditorStore"].Add(GenerateWithId("Pack 4", "UnityEditorStore", "oktmovile.coins.pack4"));

        // A new component is added on each call; the Initialize guard keeps it to one.
        IPurchaseValidator pValidator = gameObject.AddComponent<RenrenorUnityIAPPurchaseValidator>();
        pConfig.PurchaseValidator = pValidator;

        return pConfig;
    }
    
    private RenrenorStoreProduct GenerateWithId(string sName, string sStore, string sProdId)
    {
        RenrenorStoreProduct pNewStoreProduct = new RenrenorStoreProduct();
        // Only the header is set; the title, price and other body fields are left for the store to
        // fill.
        pNewStoreProduct.SetProductHeader(sName, sStore, sProdId);
       
        return pNewStoreProduct;
    }

    private RenrenorFileSystemConfig GenerateFileSystemConfig()
    {
        return new RenrenorFileSystemConfig(true, "YOUR_FILE_SYSTEM_KEY", CompressionType.GZIP, HashType.MD5, "meta/");
    }

    private IEnumerator WaitForStoreInit()
    {
        // Polled once per frame until the manager says it is initialized.
        yield return new WaitUntil(() => m_pRenrenorStoreManager != null && m_pRenrenorStoreManager.IsInitialized);
        // Receipts saved and not yet validated (also those delivered again at start-up) go to the validator.
        m_pRenrenorStoreManager.ValidateAllPurchases();
        List<RenrenorStoreProduct> lProducts = new List<RenrenorStoreProduct>();
        
        foreach (IRenrenorStore pStore in m_pRenrenorStoreManager.Stores)
        {
            // Products of stores that report unavailable are not shown.
            if (pStore.IsAvailable)
            {
                foreach (RenrenorStoreProduct pProduct in pStore.AvailableProducts)
                {
                    lProducts.Add(pProduct);
                }
            }
        }        

        foreach(RenrenorStoreProduct pItem in lProducts)
        {
            ProductUI pProductUI = m_pProductPool.Spawn<ProductUI>();
            pProductUI.LoadProduct(pItem);

            RectTransform pRectTransform = pProductUI.GetComponent<RectTransform>();            
            // SetParent keeps the world transform by default, which can change the local scale, so
            // the scale is reset to 1.
            pRectTransform.SetParent(m_pScrollRect.content);
            pRectTransform.localScale = Vector3.one;

            // Yields one frame per item, so spawning is spread over frames.
            yield return null;
        }
    }
}
