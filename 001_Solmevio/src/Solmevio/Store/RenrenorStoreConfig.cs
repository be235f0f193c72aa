namespace Solmevio.Store
{
	using System.Collections.Generic;

	/// Wrapper class for configurations that should be passed to the store when initializing.
	public class RenrenorStoreConfig
	{
		/// <summary>
		/// Maps a store type to the products that store should be initialized with.
		/// </summary>
		public Dictionary<string,List<RenrenorStoreProduct>> ProductDictionary;

		/// <summary>
		/// Needed by ValidateAllPurchases, which throws when this is null.
		/// </summary>
		public IPurchaseValidator PurchaseValidator { get; set; }

		public RenrenorStoreConfig()
		{
			ProductDictionary = new Dictionary<string, List<RenrenorStoreProduct>>();
		}

	}
}
