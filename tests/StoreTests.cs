/*
 * Tests of the store manager with its Unity IAP store: start-up, product lookups, merging of the
 * billing listing, purchases that fail, cancel or pay, and server validation of paid receipts
 * against the fixture's local server. UnityPurchasing is steered from the tests: PayNextPurchase
 * or CancelNextPurchase decides only the next purchase, which otherwise fails, and a paid purchase
 * stays pending with it until validated. Paid receipts wait in the file system's "validation_data"
 * json file, which HasUnvalidatedPurchases reports on. The last tests cover the catalogue built
 * from game data, the product-list screen and the older item Store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Solmevio.FileSystem;
using Solmevio.Spawnpool;
using Solmevio.Store;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class StoreTests : ServerFixture
{
	/// <summary>
	/// Frame time for every stepped frame here; two or three frames carry the asynchronous start
	/// and purchase answers.
	/// </summary>
	const float DT = 0.05f;

	// The store object as a scene holds it: the manager, the Unity IAP store under it, a file system.
	static RenrenorStoreManager NewStore()
	{
		// A new temporary data folder on each call means the file system starts with no receipts
		// queued by an earlier store.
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
		// Every product goes in the Unity IAP store type's list, named "Pack" plus the number,
		// with an identifier ending in that number.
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
		// Without this reset an earlier pending purchase is still delivered to the new store, as
		// PurchaseDeliveredAgainAtStart relies on.
		UnityPurchasing.Reset();
		RenrenorStoreManager pManager = NewStore();
		// Only pack 1 gets a billing listing, as ProductData shows, and that is enough for a start
		// without error.
		pManager.Initialize(Config(1, 4));
		EngineHost.RunFrames(2, DT);
		return pManager;
	}

	static string Buy(RenrenorStoreManager pManager, string sName)
	{
		// "none" remains if no callback comes within the two frames; otherwise the last callback
		// to fire sets the result.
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
		// Initialize returns before the store has answered; the answer comes only once frames are
		// stepped.
		Assert.False(pManager.IsInitialized);

		EngineHost.RunFrames(3, DT);

		Assert.Equal(1, iAnswers);
		Assert.False(bError);
		Assert.True(pManager.IsInitialized);
		IRenrenorStore pStore = pManager.GetStoreByType(RenrenorUnityIAP.STORE_TYPE);
		Assert.IsType<RenrenorUnityIAP>(pStore);
		Assert.Same(pStore, pManager.GetStoreByProductName("Pack 1"));
		Assert.Equal("oktmovile.coins.pack1", pManager.GetProductByName("Pack 1").ProductIdentifier);
		// An unregistered store type and an unknown product name both give null.
		Assert.Null(pManager.GetStoreByType("UnityEditorStore"));
		Assert.Null(pManager.GetProductByName("Pack 9"));
	}

	[Fact]
	public void StoreStart_NoProductListed_ManagerStillAnswersWithError()
	{
		UnityPurchasing.Reset();
		RenrenorStoreManager pManager = NewStore();
		bool? bError = null;
		// Pack 4 alone has no listing, so start-up reports an error, yet the manager still answers
		// and a purchase of it fails rather than waiting.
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
		// Title, price and currency come from the billing listing; the formatted price joins
		// symbol and price.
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

		// With nothing set on UnityPurchasing, a purchase fails whether or not the product is
		// listed.
		Assert.Equal("failed", Buy(pManager, "Pack 1"));
		Assert.Equal("failed", Buy(pManager, "Pack 4"));
		UnityPurchasing.CancelNextPurchase();
		Assert.Equal("cancelled", Buy(pManager, "Pack 1"));
		// A cancelled purchase queues no receipt.
		Assert.False(pManager.HasUnvalidatedPurchases());

		UnityPurchasing.PayNextPurchase();
		Assert.Equal("paid", Buy(pManager, "Pack 1"));
		Assert.True(pManager.HasUnvalidatedPurchases());
		// The paid purchase stays pending with the billing service until its receipt is validated.
		Assert.Equal(1, UnityPurchasing.PendingPurchaseCount);
		// Paying covers one purchase only, so the next one fails again.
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
		// UnityPurchasing is not reset, so the pending purchase from the first store is delivered
		// to this one at start.
		pManager.Initialize(Config(1));
		EngineHost.RunFrames(2, DT);

		Assert.True(pManager.HasUnvalidatedPurchases());
	}

	// The store with the receipt validator, the player's data and the connected web service; two paid purchases queued.
	RenrenorStoreManager PaidStore(out RenrenorFileSystem pFiles)
	{
		UnityPurchasing.Reset();
		RenrenorStoreManager pManager = NewStore();
		pFiles = pManager.GetComponent<RenrenorFileSystem>();
		// Validation needs the player's data: the sequential test shows it fails without Profile,
		// and rewards land in the Wallet.
		new GameObject("PlayerData", typeof(Profile), typeof(Wallet));
		PlayerDataManager.GetInstance();
		// The web service connects to the fixture's server, where receipts are sent.
		ConnectedService(m_pServer.ServerListUrl);
		RenrenorStoreConfig pConfig = Config(1, 2);
		pConfig.PurchaseValidator = pManager.gameObject.AddComponent<RenrenorUnityIAPPurchaseValidator>();
		pManager.Initialize(pConfig);
		EngineHost.RunFrames(2, DT);
		UnityPurchasing.PayNextPurchase();
		Assert.Equal("paid", Buy(pManager, "Pack 1"));
		UnityPurchasing.PayNextPurchase();
		Assert.Equal("paid", Buy(pManager, "Pack 2"));
		return pManager;
	}

	[Fact]
	public void Validation_QueuedReceiptsRewardedOnce_LeaveTheQueue_PurchasesConfirmed()
	{
		RenrenorStoreManager pManager = PaidStore(out RenrenorFileSystem pFiles);
		// The queue as saved after the two purchases, kept to be written back later.
		string sQueued = pFiles.LoadFileStringContent("validation_data", "json");
		int iGems = Wallet.CurrentHardCurrency;
		List<PurchaseValidationResult> lResults = new List<PurchaseValidationResult>();

		// Sequential validation sends one receipt after another; the callback gets one result per
		// receipt.
		pManager.ValidateAllPurchases(RenrenorStoreManager.SEQUENTIAL_VALIDATION, (e, d) => lResults.Add(e));
		Assert.True(RunUntil(() => lResults.Count == 2 && !pManager.HasUnvalidatedPurchases()));
		Assert.Equal(new[] { PurchaseValidationResult.RequestSuccessful, PurchaseValidationResult.RequestSuccessful }, lResults);
		// 350 is granted for packs 1 and 2 together; the same total is checked after the repeat to
		// show nothing was granted twice.
		Assert.Equal(iGems + 350, Wallet.CurrentHardCurrency);
		// Both purchases are confirmed with the billing service once their receipts pass.
		Assert.Equal(0, UnityPurchasing.PendingPurchaseCount);

		// The same receipts sent again: the server refuses them, they are dropped, nothing more is granted.
		pFiles.SaveFile("validation_data", "json", sQueued, true, false);
		lResults.Clear();
		pManager.ValidateAllPurchases(RenrenorStoreManager.SEQUENTIAL_VALIDATION, (e, d) => lResults.Add(e));
		Assert.True(RunUntil(() => lResults.Count == 2 && !pManager.HasUnvalidatedPurchases()));
		// Refused receipts report RequestTampered and still leave the queue.
		Assert.All(lResults, e => Assert.Equal(PurchaseValidationResult.RequestTampered, e));
		Assert.Equal(iGems + 350, Wallet.CurrentHardCurrency);
	}

	[Fact]
	public void Validation_ServerSilent_ReceiptKeptThenGrantedOnceWhenItAnswers()
	{
		RenrenorStoreManager pManager = PaidStore(out RenrenorFileSystem pFiles);
		int iGems = Wallet.CurrentHardCurrency;
		List<PurchaseValidationResult> lResults = new List<PurchaseValidationResult>();
		// Muted, the server takes requests but sends no reply.
		m_pServer.Mute = true;
		pManager.ValidateAllPurchases(RenrenorStoreManager.SEQUENTIAL_VALIDATION, (e, d) => lResults.Add(e));
		// The first receipt is sent after a second and never answered; the connection then drops.
		RunUntil(() => false, 2);
		m_pServer.Mute = false;
		// After unmuting the second receipt gets through, while the first has ended with
		// Exception.
		Assert.True(RunUntil(() => lResults.Count == 2));
		Assert.Equal(new[] { PurchaseValidationResult.Exception, PurchaseValidationResult.RequestSuccessful }, lResults);
		Assert.True(pManager.HasUnvalidatedPurchases());

		lResults.Clear();
		pManager.ValidateAllPurchases(RenrenorStoreManager.SEQUENTIAL_VALIDATION, (e, d) => lResults.Add(e));
		// Only the kept receipt is sent again, and the wallet ends at the same +350, so the
		// earlier success was not granted twice.
		Assert.True(RunUntil(() => lResults.Count == 1 && !pManager.HasUnvalidatedPurchases()));
		Assert.Equal(PurchaseValidationResult.RequestSuccessful, lResults[0]);
		Assert.Equal(iGems + 350, Wallet.CurrentHardCurrency);
	}

	[Fact]
	public void Validation_SequentialDoneAfterLastReply_FailureBeforeSendingKeepsTheReceipt()
	{
		RenrenorStoreManager pManager = PaidStore(out RenrenorFileSystem pFiles);
		// The queue is read straight from its file and handed to the validator, without the
		// manager.
		PurchaseValidationData[] vQueued = Solmevio.JSON.JsonObjectHelper.ParseJsonArray<PurchaseValidationData>(pFiles.LoadFileStringContent("validation_data", "json"));
		RenrenorUnityIAPPurchaseValidator pValidator = pManager.GetComponent<RenrenorUnityIAPPurchaseValidator>();
		List<string> lSteps = new List<string>();
		// The per-receipt callback gets each receipt's data in queue order, and the final callback
		// runs only after the last reply, so "done" is last.
		pValidator.ValidatePurchases(new List<PurchaseValidationData>(vQueued), (e, d) => lSteps.Add(d.ProductIdentifier), () => lSteps.Add("done"));
		Assert.True(RunUntil(() => lSteps.Contains("done")));
		Assert.Equal(new[] { "oktmovile.coins.pack1", "oktmovile.coins.pack2", "done" }, lSteps);

		// No player data: the validator fails before sending; the receipt stays queued.
		UnityEngine.Object.DestroyImmediate(Profile.Instance);
		PurchaseValidationResult? eResult = null;
		pManager.ValidateAllPurchases(RenrenorStoreManager.SEQUENTIAL_VALIDATION, (e, d) => eResult = e);
		Assert.True(RunUntil(() => eResult.HasValue));
		// A failure before sending is reported as Exception and the receipt stays queued, as with
		// a silent server.
		Assert.Equal(PurchaseValidationResult.Exception, eResult);
		Assert.True(pManager.HasUnvalidatedPurchases());
	}

	[Fact]
	public void CatalogueBuilder_JoinsShopAndIAPDataIntoAStoreConfig()
	{
		RenrenorStoreManager pManager = NewStore();
		RenrenorUnityIAPPurchaseValidator pValidator = pManager.gameObject.AddComponent<RenrenorUnityIAPPurchaseValidator>();

		// The builder joins the shop and IAP data of the game settings and takes the validator
		// found on the scene.
		RenrenorStoreConfig pConfig = RenrenorStoreConfigHelper.GenerateRenrenorStoreConfig();

		Assert.Same(pValidator, pConfig.PurchaseValidator);
		List<RenrenorStoreProduct> lProducts = pConfig.ProductDictionary[RenrenorUnityIAP.STORE_TYPE];
		Assert.Equal(2, lProducts.Count);
		Assert.Equal("coins_pack_2", lProducts[1].Name);
		Assert.Equal("oktmovile.coins.pack2", lProducts[1].ProductIdentifier);
		Assert.Equal("Coins Pack 2", lProducts[1].Title);
		// The shop's own price, before any billing listing.
		Assert.Equal("$1.99", lProducts[1].FormattedPrice);
		// The config starts the store: the billing service's listing takes over the shop's.
		pManager.Initialize(pConfig);
		EngineHost.RunFrames(2, DT);
		Assert.Equal("$4.99", pManager.GetProductByName("coins_pack_2").FormattedPrice);
	}

	[Fact]
	public void StoreTestScreen_OneRowPerProduct_RowPurchaseGoesThroughTheManager()
	{
		UnityPurchasing.Reset();
		RenrenorStoreManager pManager = NewStore();
		GameObject pScreen = new GameObject("Products", typeof(ScrollRect), typeof(SpawnPool));
		pScreen.GetComponent<ScrollRect>().content = new GameObject("Content").AddComponent<RectTransform>();
		GameObject pRow = new GameObject("Row");
		// The inactive row serves as the pool's prefab; shown rows are spawned from it.
		pRow.SetActive(false);
		pRow.AddComponent<RectTransform>();
		ProductUI pRowUI = pRow.AddComponent<ProductUI>();
		// The row's private text and button fields are filled by reflection, as a scene would set
		// them; the screen's manager, file system and pool follow.
		foreach (string sField in new[] { "m_pProductName", "m_pProductDescription", "m_pProductIdentifier", "m_pPrice" })
		{
			typeof(ProductUI).GetField(sField, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pRowUI, pRow.AddComponent<Text>());
		}
		typeof(ProductUI).GetField("m_pPurchaseButton", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pRowUI, pRow.AddComponent<Button>());
		pScreen.GetComponent<SpawnPool>().m_pPrefab = pRow;
		SetProducts pProducts = pScreen.AddComponent<SetProducts>();
		typeof(SetProducts).GetField("m_pRenrenorStoreManager", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pProducts, pManager);
		typeof(SetProducts).GetField("m_pRenrenorFileSystem", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pProducts, pManager.GetComponent<RenrenorFileSystem>());
		typeof(SetProducts).GetField("m_pProductPool", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pProducts, pScreen.GetComponent<SpawnPool>());

		pProducts.Initialize();
		// The rows exist only after these frames have run.
		EngineHost.RunFrames(8, DT);

		ProductUI[] vRows = pScreen.GetComponent<ScrollRect>().content.GetComponentsInChildren<ProductUI>();
		// Four rows, one per product; the first shows the listing's price.
		Assert.Equal(4, vRows.Length);
		Assert.Equal("$0.99", ((Text)typeof(ProductUI).GetField("m_pPrice", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(vRows[0])).text);
		UnityPurchasing.PayNextPurchase();
		// The row's purchase goes through the manager, so a paid purchase leaves a queued receipt.
		vRows[0].Purchase();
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
		// With no Store component in the scene, BuyItem answers Error.
		Assert.Equal(Store.Status.Error, Store.BuyItem(pItem));
		new GameObject("Store").AddComponent<Store>();
		Wallet pWallet = new GameObject("Wallet").AddComponent<Wallet>();
		Wallet.AddSoft(150);
		int iBought = 0;
		Action<Item> dBought = i => iBought++;
		Store.OnItemBought += dBought;

		// 150 soft coins buy one item at 100, leaving 50, which is too little for the second.
		Assert.Equal(Store.Status.BuySuccesfull, Store.BuyItem(pItem));
		Assert.Equal(Store.Status.NotEnoughCoins, Store.BuyItem(pItem));
		Assert.Equal(50, Wallet.CurrentSoftCurrency);
		Assert.Equal(1, pItem.quantity);

		// Sold through the store: unpaid by default, granted once the billing service delivers it.
		pItem.currency = SHOP_ITEM_CURRENCY.IAP;
		pItem.productName = "Pack 1";
		// An IAP item answers WaitingForInApp at once and is granted only when the purchase
		// callback comes frames later; unpaid, the quantity stays at 1.
		Assert.Equal(Store.Status.WaitingForInApp, Store.BuyItem(pItem));
		EngineHost.RunFrames(2, DT);
		Assert.Equal(1, pItem.quantity);
		UnityPurchasing.PayNextPurchase();
		Assert.Equal(Store.Status.WaitingForInApp, Store.BuyItem(pItem));
		EngineHost.RunFrames(2, DT);
		Assert.Equal(2, pItem.quantity);
		// maxQuantity 2 is reached, so the buy is refused; OnItemBought fired once for the coin
		// purchase and once for the IAP one.
		Assert.Equal(Store.Status.ConsumableAtMaxQuantity, Store.BuyItem(pItem));
		Assert.Equal(2, iBought);
		Store.OnItemBought -= dBought;
		// Removes the trigger listeners owned by the wallet, ending its reactions after the test.
		Solmevio.Trigger.RenrenorTriggerManager.RemoveEvent(pWallet);
	}
}
