namespace Solmevio.Store
{
    using Solmevio.AsyncStore;
    using System.Diagnostics;
    using System.Collections.Generic;
    using UnityEngine;

    [DebuggerDisplay("Title = \"{Title}\", Price = {FormattedPrice}")]
    public class RenrenorStoreProduct : IRenrenorAsyncStoreProduct
	{
		#region Private Properties
		private string m_sName;
		private string m_eStoreType;
		private string m_sProductIdentifier;
		private string m_sTitle;
		private string m_sDescription;
		private string m_sPrice;
		private string m_sCurrencySymbol;
		private string m_sCurrencyCode;
		private string m_sFormattedPrice;
		private bool m_bEnabledIAP;
		private string m_data1;
		private string m_data2;
		private string m_data3;
		/// <summary>
		/// The extra data starts as an empty dictionary so the indexer works before any header with
		/// extra data is set.
		/// </summary>
		private Dictionary<string, object> m_dExtraData = new Dictionary<string, object> ();
		#endregion
		#region Properties
		public string Name
		{
			get
			{
				return m_sName;
			}
		}

		public string StoreType
		{
			get
			{
				return m_eStoreType;
			}
		}
		/// <summary>
		/// Gets the product identifier.
		/// </summary>
		/// <value>The product identifier.</value>
		public string ProductIdentifier
		{
			get
			{
				return m_sProductIdentifier;
			}
		}

		/// <summary>
		/// Gets the title.
		/// </summary>
		/// <value>The title.</value>
		public string Title
		{
			get
			{
				return m_sTitle;
			}
		}

		/// <summary>
		/// Gets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get
			{
				return m_sDescription;
			}
		}

		/// <summary>
		/// Gets the price.
		/// </summary>
		/// <value>The price.</value>
		public string Price
		{
			get
			{
				return m_sPrice;
			}
		}

		/// <summary>
		/// Gets the currency symbol.
		/// </summary>
		/// <value>The currency symbol.</value>
		public string CurrencySymbol
		{
			get
			{
				return m_sCurrencySymbol;
			}
		}

		/// <summary>
		/// Gets the currency code.
		/// </summary>
		/// <value>The currency code.</value>
		public string CurrencyCode
		{
			get
			{
				return m_sCurrencyCode;
			}
		}
		/// <summary>
		/// Gets the formatted price.
		/// </summary>
		/// <value>The formatted price.</value>
		public string FormattedPrice
		{
			get
			{
				return m_sFormattedPrice;
			}
		}
		/// <summary>
		/// Determines whether this instance is enabled. If is enabled it means that Info about this item was downloaded from the server
		/// </summary>
		/// <returns><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</returns>
		public bool IsEnabled()
		{
			return m_bEnabledIAP;
		}

		public Dictionary<string, object> ExtraData
		{ 
            get
            { 
                return m_dExtraData; 
            }
		}
		public object this[ string pKey ]
		{ 
            get
			{
                // Reading a missing key returns null instead of throwing.
                if (m_dExtraData.ContainsKey (pKey))
                {
                    return m_dExtraData [pKey];
                }

				return null;
			}

            set
			{
                // Writing a missing key adds it, so the setter works as an insert or an update.
                if (m_dExtraData.ContainsKey(pKey))
				{
					m_dExtraData [pKey] = value;
				} 
				else
				{
					m_dExtraData.Add (pKey, value);
				}
			}
		}

		#endregion

		/// <summary>
		/// Sets the product header and body.
		/// </summary>
		/// <param name="sName">S name.</param>
		/// <param name="eStore">E store.</param>
		/// <param name="sProductIdentifier">S product identifier.</param>
		/// <param name="sTitle">S title.</param>
		/// <param name="sDescription">S description.</param>
		/// <param name="sPrice">S price.</param>
		/// <param name="sCurrencySymbol">S currency symbol.</param>		
		/// <param name="sCurrencyCode">S currency code.</param>
		/// <param name="sFormattedPrice">S formatted price.</param>
		public void SetProduct(string sName, string eStore, string sProductIdentifier, string sTitle, string sDescription, string sPrice, string sCurrencySymbol, string sCurrencyCode, string sFormattedPrice)
		{
			SetProductHeader (sName, eStore, sProductIdentifier);
			SetProductBody (sTitle, sDescription, sPrice, sCurrencySymbol, sCurrencyCode, sFormattedPrice);
		}

		/// <summary>
		/// Sets the product heder.
		/// </summary>
		/// <param name="sName">S name.</param>
		/// <param name="eStore">E store.</param>
		/// <param name="sProductIdentifier">S product identifier.</param>
		public void SetProductHeader(string sName, string eStore, string sProductIdentifier)
		{
			m_sName = sName;
			m_eStoreType = eStore;
			m_sProductIdentifier = sProductIdentifier;
		}

		/// <summary>
		/// Sets the product header.
		/// </summary>
		/// <param name="sName">S name.</param>
		/// <param name="eStore">E store.</param>
		/// <param name="sProductIdentifier">S product identifier.</param>
		/// <param name="dExtraData">D extra data.</param>
		public void SetProductHeader(string sName, string eStore, string sProductIdentifier, Dictionary<string, object> dExtraData)
		{
			SetProductHeader (sName, eStore, sProductIdentifier);
			// The given dictionary replaces the old one and is kept by reference; a null here
			// makes the indexer throw.
			m_dExtraData = dExtraData;
		}

		/// <summary>
		/// Sets the product body.
		/// </summary>
		/// <param name="sTitle">S title.</param>
		/// <param name="sDescription">S description.</param>
		/// <param name="sPrice">S price.</param>
		/// <param name="sCurrencySymbol">S currency symbol.</param>		
		/// <param name="sCurrencyCode">S currency code.</param>
		/// <param name="sFormattedPrice">S formatted price.</param>
		public void SetProductBody(string sTitle, string sDescription, string sPrice, string sCurrencySymbol, string sCurrencyCode, string sFormattedPrice)
		{
			m_sTitle = sTitle;
			m_sDescription = sDescription;
			m_sPrice = sPrice;
			m_sCurrencySymbol = sCurrencySymbol;
			m_sCurrencyCode = sCurrencyCode;	
			m_sFormattedPrice = sFormattedPrice;
			// A product counts as enabled only once store details have been set through the body.
			m_bEnabledIAP = true;
		}

		/// <summary>
		/// Determines whether this instance is same store the specified eStore.
		/// </summary>
		/// <returns><c>true</c> if this instance is same store the specified eStore; otherwise, <c>false</c>.</returns>
		/// <param name="eStore">E store.</param>
		public bool IsSameStore(string eStore)
		{
			return m_eStoreType == eStore;
		}

		/// <summary>
		/// Determines whether this instance is same the specified pProd.
		/// </summary>
		/// <returns><c>true</c> if this instance is same the specified pProd; otherwise, <c>false</c>.</returns>
		/// <param name="pProd">P prod.</param>
		public bool IsSame(RenrenorStoreProduct pProd)
		{
			// Throws if pProd is null.
			return pProd.Name == Name && pProd.ProductIdentifier == ProductIdentifier && pProd.StoreType == StoreType;
		}

		/// <summary>
		/// Gets the formatted price.
		/// </summary>
		/// <returns>The formatted price.</returns>
		public string GetFormattedPrice()
		{
			if(!string.IsNullOrEmpty(FormattedPrice))
			{
				// For example "US$4.99" becomes "$4.99" and "R$4,99" becomes "R$ 4,99".
				string sFormattedPrice = FormattedPrice.Replace ("US$", "$");

				if (sFormattedPrice.StartsWith ("R$")) {
					sFormattedPrice = sFormattedPrice.Replace ("R$", "R$ ");
				}

				return sFormattedPrice;
			}
			// A null or empty formatted price gives an empty string, never null.
			return string.Empty;
		}
	}
}
