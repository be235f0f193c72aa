using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Solmevio.FileSystem;
using Solmevio.Store;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests
{
	const float DT = 0.05f;

	// The store object as a scene holds it: the manager, the Unity IAP store under it, a file system.
	static RenrenorStoreManager NewStore()
	{
		EngineHost.Reset();
		EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "store-tests-" + Guid.NewGuid().ToString("N"));
		GameObject pRoot = new GameObject("Store");
		RenrenorStoreManager pManager = pRoot.AddComponent<RenrenorStoreManager>();
		GameObject pIAP = new GameObject("UnityIAP");
		pIAP.transform.SetParent(pRoot.transform);
		pIAP.AddComponent<RenrenorUnityIAP>();
		pRoot.AddComponent<RenrenorFileSystem>().Initialize(new RenrenorFileSystemConfig(true, "store-tests", CompressionType.GZIP, HashType.MD5, "meta/"));
		return pManager;
	}

	static RenrenorStoreConfig Config(params int[] vPacks)
	{
		RenrenorStoreConfig pConfig = new RenrenorStoreConfig();
		pConfig.ProductDictionary[RenrenorUnityIAP.STORE_TYPE] = new List<RenrenorStoreProduct>();
		foreach (int i in vPacks)
		{
			RenrenorStoreProduct pProduct = new RenrenorStoreProduct();
			pProduct.SetProductHeader("Pack " + i, RenrenorUnityIAP.STORE_TYPE, "oktmovile.coins.pack" + i);
			pConfig.ProductDictionary[RenrenorUnityIAP.STORE_TYPE].Add(pProduct);
		}
		return pConfig;
	}

	static RenrenorStoreManager StartedStore()
	{
		UnityPurchasing.Reset();
		RenrenorStoreManager pManager = NewStore();
		pManager.Initialize(Config(1, 4));
		EngineHost.RunFrames(2, DT);
		return pManager;
	}

	static string Buy(RenrenorStoreManager pManager, string sName)
	{
		string sResult = "none";
		pManager.PurchaseProductByProductName(sName, 1, s => sResult = "paid", s => sResult = "failed", s => sResult = "cancelled");
		EngineHost.RunFrames(2, DT);
		return sResult;
	}

	[Fact]
	public void StoreStart_EachStoreAnswersThenCallbackOnce_LookupsByNameAndType()
	{
		UnityPurchasing.Reset();
		RenrenorStoreManager pManager = NewStore();
		int iAnswers = 0;
		bool bError = true;
		pManager.Initialize(Config(1, 4), (e, m) => { iAnswers++; bError = e; });
		Assert.False(pManager.IsInitialized);

		EngineHost.RunFrames(3, DT);

		Assert.Equal(1, iAnswers);
		Assert.False(bError);
		Assert.True(pManager.IsInitialized);
		IRenrenorStore pStore = pManager.GetStoreByType(RenrenorUnityIAP.STORE_TYPE);
		Assert.IsType<RenrenorUnityIAP>(pStore);
		Assert.Same(pStore, pManager.GetStoreByProductName("Pack 1"));
		Assert.Equal("oktmovile.coins.pack1", pManager.GetProductByName("Pack 1").ProductIdentifier);
		Assert.Null(pManager.GetStoreByType("UnityEditorStore"));
		Assert.Null(pManager.GetProductByName("Pack 9"));
	}

	[Fact]
	public void StoreStart_NoProductListed_ManagerStillAnswersWithError()
	{
		UnityPurchasing.Reset();
		RenrenorStoreManager pManager = NewStore();
		bool? bError = null;
		pManager.Initialize(Config(4), (e, m) => bError = e);
		EngineHost.RunFrames(3, DT);

		Assert.True(bError);
		Assert.Equal("failed", Buy(pManager, "Pack 4"));
	}

	[Fact]
	public void ProductData_StoreListingMergedIntoConfiguredProducts()
	{
		RenrenorStoreManager pManager = StartedStore();

		RenrenorStoreProduct pProduct = pManager.GetProductByName("Pack 1");
		Assert.Equal("Pouch of gems", pProduct.Title);
		Assert.Equal("0.99", pProduct.Price);
		Assert.Equal("USD", pProduct.CurrencyCode);
		Assert.Equal("$", pProduct.CurrencySymbol);
		Assert.Equal("$0.99", pProduct.GetFormattedPrice());
		// Not listed by the billing service: kept, with no listing.
		Assert.Equal(string.Empty, pManager.GetProductByName("Pack 4").GetFormattedPrice());
	}

	[Fact]
	public void Purchase_UnpaidByDefault_CancelAndPaidQueueTheReceipt()
	{
		RenrenorStoreManager pManager = StartedStore();

		Assert.Equal("failed", Buy(pManager, "Pack 1"));
		Assert.Equal("failed", Buy(pManager, "Pack 4"));
		UnityPurchasing.CancelNextPurchase();
		Assert.Equal("cancelled", Buy(pManager, "Pack 1"));
		Assert.False(pManager.HasUnvalidatedPurchases());

		UnityPurchasing.PayNextPurchase();
		Assert.Equal("paid", Buy(pManager, "Pack 1"));
		Assert.True(pManager.HasUnvalidatedPurchases());
		Assert.Equal(1, UnityPurchasing.PendingPurchaseCount);
		Assert.Equal("failed", Buy(pManager, "Pack 1"));
	}

	[Fact]
	public void PurchaseDeliveredAgainAtStart_IsQueuedWithNoProductBeingBought()
	{
		RenrenorStoreManager pManager = StartedStore();
		UnityPurchasing.PayNextPurchase();
		Assert.Equal("paid", Buy(pManager, "Pack 1"));
		// Next start, on an empty data folder: the billing service delivers the unconfirmed purchase again.
		pManager = NewStore();
		pManager.Initialize(Config(1));
		EngineHost.RunFrames(2, DT);

		Assert.True(pManager.HasUnvalidatedPurchases());
	}

	[Fact]
	public void OlderStore_BuyItemAnswersByStatus_GrantsOnSuccess()
	{
		RenrenorStoreManager pManager = StartedStore();
		Item pItem = new GameObject("Item").AddComponent<Item>();
		pItem.price = 100;
		pItem.maxQuantity = 2;
		Assert.Equal(Store.Status.Error, Store.BuyItem(pItem));
		new GameObject("Store").AddComponent<Store>();
		Wallet pWallet = new GameObject("Wallet").AddComponent<Wallet>();
		Wallet.AddSoft(150);
		int iBought = 0;
		Action<Item> dBought = i => iBought++;
		Store.OnItemBought += dBought;

		Assert.Equal(Store.Status.BuySuccesfull, Store.BuyItem(pItem));
		Assert.Equal(Store.Status.NotEnoughCoins, Store.BuyItem(pItem));
		Assert.Equal(50, Wallet.CurrentSoftCurrency);
		Assert.Equal(1, pItem.quantity);

		// Sold through the store: unpaid by default, granted once the billing service delivers it.
		pItem.currency = SHOP_ITEM_CURRENCY.IAP;
		pItem.productName = "Pack 1";
		Assert.Equal(Store.Status.WaitingForInApp, Store.BuyItem(pItem));
		EngineHost.RunFrames(2, DT);
		Assert.Equal(1, pItem.quantity);
		UnityPurchasing.PayNextPurchase();
		Assert.Equal(Store.Status.WaitingForInApp, Store.BuyItem(pItem));
		EngineHost.RunFrames(2, DT);
		Assert.Equal(2, pItem.quantity);
		Assert.Equal(Store.Status.ConsumableAtMaxQuantity, Store.BuyItem(pItem));
		Assert.Equal(2, iBought);
		Store.OnItemBought -= dBought;
		Solmevio.Trigger.RenrenorTriggerManager.RemoveEvent(pWallet);
	}
}
