/*
 * Shows one store product's name, description, identifier and price in UI texts and buys it
 * through the RenrenorStoreManager found in the scene. LoadProduct fills the texts and keeps the
 * product. OnEnable, OnDisable and LoadProduct keep the purchase button interactable only while a
 * product is loaded and the component is enabled. Purchase asks the manager for one unit by the
 * shown name, and a successful purchase makes the manager validate all stored purchases.
 */
using UnityEngine;
using UnityEngine.UI;
using Solmevio.Store;
using Solmevio.AsyncStore;

public class ProductUI : MonoBehaviour
{
    [SerializeField] private Text m_pProductName;
    [SerializeField] private Text m_pProductDescription;
    [SerializeField] private Text m_pProductIdentifier;
    [SerializeField] private Text m_pPrice;
    [SerializeField] private Button m_pPurchaseButton;

    /// <summary>
    /// Last product loaded; it stays null until LoadProduct gets a non-null product, and it gates
    /// the button.
    /// </summary>
    private IRenrenorAsyncStoreProduct m_pBaseProduct;
	private RenrenorStoreManager m_pRenrenorStoreManager;
    
    protected virtual void OnEnable()
    {
        m_pPurchaseButton.interactable = false;

        // A product loaded while the component was disabled turns the button on here.
        if (m_pBaseProduct != null)
        {
            m_pPurchaseButton.interactable = true;
        }

        // The manager is looked up on every enable; with none in the scene, Purchase logs an error
        // instead of buying.
        m_pRenrenorStoreManager = FindObjectOfType<RenrenorStoreManager>();        
    } 
    
    protected virtual void OnDisable()
    {
        m_pPurchaseButton.interactable = false;
    } 

    public void LoadProduct(RenrenorStoreProduct pProduct)
    {
        // Passing the same object again leaves the texts as they are; passing null keeps the
        // previous product.
        if (pProduct != null && pProduct != m_pBaseProduct)
        {            
            m_pProductName.text = ValidateString(pProduct.Name);
            m_pProductDescription.text = ValidateString(pProduct.Description);
            m_pProductIdentifier.text = ValidateString(pProduct.ProductIdentifier);
            m_pPrice.text = ValidateString(pProduct.FormattedPrice);

            m_pBaseProduct = pProduct;
        }

        m_pPurchaseButton.interactable = m_pBaseProduct != null && enabled;
    }

    public void Purchase()
    {
        if (m_pBaseProduct != null && m_pRenrenorStoreManager != null)
        {
			// The product is bought by the text in the name field, which is "NO DATA" if the
			// product had no name.
			string sProductName = m_pProductName.text;
			int iAmount = 1;
			m_pRenrenorStoreManager.PurchaseProductByProductName(sProductName, iAmount, PurchaseSuccess, PurchaseFailed, PurchaseCancelled);
		}
        else
        {
            Debug.LogError("[ProductUI]: BaseProduct and RenrenorStoreManager cannot be null!");
        }       
    }

    private void PurchaseCancelled(string sResult)
    {
        Debug.Log("[ProductUI]: Purchase cancelled. Result: " +  sResult);
    }

    private void PurchaseFailed(string sResult)
    {
        Debug.Log("[ProductUI]: Purchase failed. Result: " +  sResult);
    }

    private void PurchaseSuccess(string sResult)
    {
        Debug.Log("[ProductUI]: Purchase successful. Result: " +  sResult);
        m_pRenrenorStoreManager.ValidateAllPurchases();
    }


    /// <summary>
    /// Null or empty values become "NO DATA", so a missing field shows a placeholder instead of a
    /// blank.
    /// </summary>
    private string ValidateString(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return "NO DATA";
        }
        
        return s;
    }
}
