/*
 * Runs the power-up features of a run through the engine host. Each test builds a gameplay scene
 * with GameplayScene.Build, sets stock or segment tags, starts the run with Play, then steps
 * frames with EngineHost.RunFrames before checking state. The helpers Item, Picker and Segment do
 * three jobs: Item reads entries from the PowerupDataManager singleton, Picker builds a picker
 * popup whose private pool and container are filled by reflection, and Segment writes
 * player-segment tags into PlayerPrefs. Segment tags and item stock live outside any one scene, so
 * every test that sets a segment writes the empty segment back as its last step.
 */
using System.Collections.Generic;
using System.Reflection;
using Solmevio.Spawnpool;
using Solmevio.Trigger;
using Solmevio.Web;
using UnityEngine;
using Xunit;

/// <summary>
/// Power-ups in a run: the per-run flow, catalogue and stock, the picker, the second chance, the
/// giver, and the sounds (jobs 2 to 7 of the power-up issue).
/// </summary>
[Collection("Engine")]
public class PowerUpTests
{
	/// <summary>
	/// Frame step shared with GameplayScene, so a wait of N frames below covers N times DT of game
	/// time.
	/// </summary>
	const float DT = GameplayScene.DT;

	internal static PowerupDataManager.PowerupItem Item(PowerUpName eName)
	{
		// Looks the entry up by name in the PowerupDataManager singleton; tests set stock through
		// its pItemSave.
		return PowerupDataManager.Instance.GetPowerupByName(eName);
	}

	/// <summary>
	/// The picker as the game scene holds it: a tile pool and the tiles' container; each tile slides
	/// in with its own tween, which waits to be played.
	/// </summary>
	internal static ConsumablePowerPopup Picker()
	{
		// The popup object carries a UIPanel and starts with no tiles; the tiles come from the
		// pool built below.
		GameObject pGo = new GameObject("ConsumablePowerPopup", typeof(UIPanel));
		ConsumablePowerPopup pPopup = pGo.AddComponent<ConsumablePowerPopup>();
		// Tile template for the pool: a widget, the power-up view the picker fills, and the tween
		// that slides it in.
		GameObject pTile = new GameObject("Tile", typeof(UIWidget), typeof(UIViewPowerupItem), typeof(TweenPosition));
		// The tween stays disabled until the picker plays it; the 0.1 s duration ends well within
		// the frames the tests later wait.
		pTile.GetComponent<TweenPosition>().enabled = false;
		pTile.GetComponent<TweenPosition>().duration = 0.1f;
		// An inactive template runs no Update and stays hidden, so only spawned copies act as
		// tiles.
		pTile.SetActive(false);
		SpawnPool pPool = new GameObject("Pool").AddComponent<SpawnPool>();
		pPool.m_pPrefab = pTile;
		// The container lives under the popup and lays the tiles out along X; the picker test
		// checks that no two tiles end up at the same x.
		GameObject pContainer = new GameObject("Container", typeof(UIRenrenorContainer));
		pContainer.transform.SetParent(pGo.transform);
		pContainer.GetComponent<UIRenrenorContainer>().m_AlignSettings = new AlignSetting();
		pContainer.GetComponent<UIRenrenorContainer>().m_AlignSettings.alignX.enabled = true;
		// Both fields are non-public, so they are set by reflection; if either is renamed,
		// GetField returns null and SetValue throws.
		BindingFlags eFlags = BindingFlags.Instance | BindingFlags.NonPublic;
		typeof(ConsumablePowerPopup).GetField("m_poolPowerups", eFlags).SetValue(pPopup, pPool);
		typeof(ConsumablePowerPopup).GetField("m_pContainerPowerup", eFlags).SetValue(pPopup, pContainer.GetComponent<UIRenrenorContainer>());
		// The popup starts inactive, so IsOpen only turns true once the game opens it.
		pGo.SetActive(false);
		return pPopup;
	}

	/// <summary>
	/// Stores the tags string as given under the web service's segment key, where segment-aware
	/// code reads it.
	/// </summary>
	internal static void Segment(string sTags)
	{
		PlayerPrefs.SetString(RenrenorGameWebServiceBase.PREFS_SEGMENT_KEY, sTags);
	}

	[Fact]
	public void PerRun_PickerBeforeTheRunUsesStock_SpawnRuleBySegment()
	{
		// The empty segment gives the default flow: the picker opens before the run, before the
		// HUD.
		Segment("");
		RunnerPlayer pPlayer = GameplayScene.Build(false, 0f, 400f);
		ConsumablePowerPopup pPicker = Picker();
		// One Invulnerability in stock; the pick must use it, leaving 0.
		Item(PowerUpName.Invulnerability).pItemSave.Quantity = 1;
		GameplayScene.Play();
		EngineHost.RunFrames(20, DT);
		Assert.True(pPicker.IsOpen());
		Assert.False(UIWindowManager.IsOpen<GameplayHUDWindow>());
		// Reading Played() here drops the sounds so far, so the next read covers only what the
		// pick sets off.
		GameplayScene.Played();

		// SendMessage("OnClick") runs the tile's click handler as an NGUI tap would.
		pPicker.GetPowerupItemByType(PowerUpName.Invulnerability).SendMessage("OnClick");
		EngineHost.RunFrames(30, DT);
		PowerUpBehaviour pInvulnerable = pPlayer.PowerUpsController.GetPowerup(PowerUpName.Invulnerability);
		Assert.True(pInvulnerable.IsEnabled);
		Assert.Equal(0, Item(PowerUpName.Invulnerability).Quantity);
		Assert.True(UIWindowManager.IsOpen<GameplayHUDWindow>());
		Assert.Contains("invincibility", GameplayScene.Played());
		Assert.Equal("Default", pPlayer.PowerUpsController.MySpawnSelector.CurrentSelectorRule.Name);

		// A newbie gets no picker, the HUD at once and the newbie's spawn rule.
		Segment("NewbiePlayer");
		// LoadGame starts a new run, which reads the newbie segment from PlayerPrefs.
		GameUtility.LoadGame();
		EngineHost.RunFrames(20, DT);
		Assert.False(pPicker.IsOpen());
		Assert.True(UIWindowManager.IsOpen<GameplayHUDWindow>());
		Assert.Equal("NewbiePlayer", pPlayer.PowerUpsController.MySpawnSelector.CurrentSelectorRule.Name);
		// Under the newbie rule the spawn selector picks Dash at the player's position.
		Assert.Equal("Dash", pPlayer.PowerUpsController.GetSpawnPowerupName(pPlayer.transform.position));

		// Back on the default floor, the special floor's obstacles become the SuperStart dash.
		FloorTransition.StartTransition(Platform.Floor.Mod_1);
		EngineHost.RunFrames(300, DT);
		// Two obstacles broken on the Mod_1 floor; after returning to Default they show as a
		// SuperStart PowerupValue of 2.
		GameManager.ObstacleBroken();
		GameManager.ObstacleBroken();
		FloorTransition.StartTransition(Platform.Floor.Default);
		EngineHost.RunFrames(300, DT);
		PowerUpBehaviour pSuperStart = pPlayer.PowerUpsController.GetPowerup(PowerUpName.SuperStart);
		Assert.True(GameCycle.IsNormalMode);
		Assert.True(pSuperStart.IsEnabled);
		Assert.Equal(2f, pSuperStart.PowerupValue);
		Segment("");
	}

	[Fact]
	public void Catalogue_BuyChargesOrRefuses_UpgradeRaisesJumps_SaveAndLoad()
	{
		EngineHost.Reset();
		// The buy path needs the file system, profile and wallet, so they share one player-data
		// object.
		new GameObject("PlayerData", typeof(Solmevio.FileSystem.RenrenorFileSystem), typeof(Profile), typeof(Wallet));
		PowerupDataManager.PowerupItem pDash = Item(PowerUpName.Dash);
		Assert.Equal(150, pDash.GetItemLevelBuy().Price);
		Assert.Equal(SHOP_ITEM_CURRENCY.SOFT_CURRENCY, pDash.GetItemLevelBuy().CurrencyType);
		// Spending the whole current balance leaves the wallet at zero soft currency.
		Wallet.UseSoftCurrency(Wallet.CurrentSoftCurrency);
		pDash.pItemSave.Quantity = 0;

		Assert.False(GameUtility.MayBuyPowerup(pDash));
		// Nullable, so Assert.False fails if the callback never runs as well as when it reports
		// true.
		bool? bBought = null;
		PowerupDataManager.Instance.BuyPowerup(pDash, b => bBought = b);
		Assert.False(bBought);
		Assert.Equal(0, pDash.Quantity);

		// With 650 added, one Dash at 150 leaves 500.
		Wallet.AddSoft(650);
		GameUtility.DoBuyPowerupProcess(pDash);
		Assert.Equal(1, pDash.Quantity);
		Assert.Equal(500, Wallet.CurrentSoftCurrency);

		PowerupDataManager.PowerupItem pJump = Item(PowerUpName.DoubleJump);
		Assert.Equal(1f, pJump.GetItemLevel().Value);
		// DoubleJump starts at level 1 with value 1; one purchase takes it to level 2, which is
		// its last, so buying is refused after that.
		GameUtility.DoBuyPowerupProcess(pJump);
		Assert.Equal(2, pJump.pItemSave.CurrentLevel);
		Assert.True(pJump.IsMaxLevel());
		Assert.False(GameUtility.MayBuyPowerup(pJump));

		// The saved stock comes back over changes made since.
		pDash.pItemSave.Quantity = 9;
		// LoadLocal restores the saved stock of 1 over the unsaved 9, which shows that
		// DoBuyPowerupProcess saved both purchases.
		PowerupDataManager.Instance.LoadLocal();
		Assert.Equal(1, Item(PowerUpName.Dash).Quantity);
		Assert.Equal(2, Item(PowerUpName.DoubleJump).pItemSave.CurrentLevel);

		// The run's extra jumps follow the DoubleJump level.
		GameplayScene.Build(false, 0f, 400f);
		GameplayScene.Play();
		// jumpCount is read with both public and non-public flags; at DoubleJump level 2 the run
		// starts with 2.
		Assert.Equal(2, (int)typeof(MoveController).GetField("jumpCount", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(GameplayScene.Player.MoveController));
		// Level 1 is saved back so later tests start from it.
		Item(PowerUpName.DoubleJump).pItemSave.CurrentLevel = 1;
		PowerupDataManager.Instance.Save();
	}

	[Fact]
	public void Picker_OneTilePerChoice_TicksEachSecond_ClosesAtZero_AdAddsTheItem()
	{
		EngineHost.Reset();
		// No Profile here; the picker and countdown only need the file system and wallet.
		new GameObject("PlayerData", typeof(Solmevio.FileSystem.RenrenorFileSystem), typeof(Wallet));
		ConsumablePowerPopup pPicker = Picker();
		List<int> lTicks = new List<int>();
		// Records the int parameter of each countdown trigger, which is the seconds left.
		System.Action<RenrenorTriggerEvent> dTick = e => lTicks.Add(e.GetParam<int>(0));
		RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnConsumableCountDown, dTick);
		List<PowerupDataManager.PowerupItem> lChosen = new List<PowerupDataManager.PowerupItem>();
		PowerupDataManager.PowerupItem[] vItems = PowerupDataManager.Instance.GetGameplayPowerups();
		// Offers every gameplay power-up with a 3 s limit; each choice is sent to lChosen.Add.
		GameUtility.OpenSelectPowerup(vItems, lChosen.Add, 3f);
		EngineHost.RunFrames(2, DT);
		UIViewPowerupItem[] vTiles = pPicker.GetComponentsInChildren<UIViewPowerupItem>();
		Assert.Equal(vItems.Length, vTiles.Length);
		// The tiles slide in and stay where the container laid them out.
		EngineHost.RunFrames(60, DT);
		// Distinct x positions equal the tile count, so the slide-in tweens left each tile where
		// the container placed it.
		Assert.Equal(vItems.Length, System.Linq.Enumerable.Count(System.Linq.Enumerable.Distinct(System.Array.ConvertAll(vTiles, t => t.transform.localPosition.x))));
		EngineHost.RunFrames(180, DT);
		// Removed before the asserts so later triggers neither reach lTicks nor outlive this test.
		RenrenorTriggerManager.RemoveEvent(GAME_TRIGGER.OnConsumableCountDown, dTick);
		// One tick per second, from the 3 given down to 0, at which point the picker closes.
		Assert.Equal(new[] { 3, 2, 1, 0 }, lTicks);
		Assert.False(pPicker.IsOpen());
		// Running out of time calls the callback once, with null.
		Assert.Equal(new PowerupDataManager.PowerupItem[] { null }, lChosen);

		// An ad-priced choice: the finished ad adds one and picks it.
		AdStandIn.Reset();
		Segment("Ads");
		AdTests.NewAdSystem();
		AdStandIn.SetAvailable(AdStandIn.UNITY_ADS, true);
		// The next ad shown reports Finished, which is the outcome that grants the item.
		AdStandIn.NextOutcome = AdStandIn.Outcome.Finished;
		PowerupDataManager.PowerupItem pReal = Item(PowerUpName.SecondChance);
		PowerupDataManager.PowerupItem pAdItem = new PowerupDataManager.PowerupItem(PowerUpName.SecondChance);
		// The copy's only level is the real SecondChance's ADS-priced level, so its tile can only
		// be paid for by watching an ad.
		PowerupData.PowerupXmlReader.ItemLevel pAdLevel = System.Array.Find(pReal.pItemData.ItemLevelList, l => l.CurrencyType == SHOP_ITEM_CURRENCY.ADS);
		pAdItem.pItemData = new PowerupData.PowerupXmlReader.Item(PowerUpName.SecondChance, pReal.pItemData.Category, 0, 0, new[] { pAdLevel }, true);
		lChosen.Clear();
		GameUtility.OpenSelectPowerup(new[] { pAdItem }, lChosen.Add, 3f);
		EngineHost.RunFrames(2, DT);
		pPicker.GetPowerupItemByType(PowerUpName.SecondChance).SendMessage("OnClick");
		EngineHost.RunFrames(30, DT);
		// The callback gets this very item, once, and the finished ad added one to its stock.
		Assert.Same(pAdItem, Assert.Single(lChosen));
		Assert.Equal(1, pAdItem.Quantity);
		Segment("");
	}

	[Fact]
	public void SecondChance_TutorialStepFirst_RevivesWhenTaken_PriceRisesPerOffer_DeclineEndsRun()
	{
		Segment("NewbiePlayer");
		RunnerPlayer pPlayer = GameplayScene.Build(false, 0f, 400f);
		new GameObject("PlayerData", typeof(Solmevio.FileSystem.RenrenorFileSystem), typeof(Profile), typeof(Wallet));
		// Profile data is loaded and every tutorial reset, so the first hit runs the life-part
		// tutorial step.
		Profile.Instance.load = true;
		Profile.Instance.Load();
		Profile.ResetAllTutorial();
		ConsumablePowerPopup pPicker = Picker();
		Item(PowerUpName.SecondChance).pItemSave.Quantity = 0;
		// 10 gems cover the offers below: 1 and 2 in the first run, then 1 again in the second.
		Wallet.AddHard(10);
		List<string> lSteps = new List<string>();
		System.Action<RenrenorTriggerEvent> dStep = e => lSteps.Add(e.GetParam<string>(0));
		RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnTutorialPlatformTrigger, dStep);
		GameplayScene.Play();

		pPlayer.Health.Damage();
		// The first damage only raises the tutorial step; no paid offer comes with it.
		Assert.Equal(new[] { "GetStartTutorial_LifePart" }, lSteps);
		// With both tutorials done, later hits go to the paid second-chance offer.
		Profile.SetTutorialCompleted("GetStartTutorial_LifePart");
		Profile.SetTutorialCompleted("GetStartTutorial_FreeLife");
		RenrenorTriggerManager.RemoveEvent(GAME_TRIGGER.OnTutorialPlatformTrigger, dStep);

		int[] vPrices = new int[2];
		for (int i = 0; i < 2; i++)
		{
			// Each pass starts a new run, so the offer price starts over from its first level.
			GameUtility.LoadGame();
			EngineHost.RunFrames(2, DT);
			int iGems = Wallet.CurrentHardCurrency;
			pPlayer.Health.Damage();
			EngineHost.RunFrames(2, DT);
			Assert.True(pPicker.IsOpen());
			pPicker.GetPowerupItemByType(PowerUpName.SecondChance).SendMessage("OnClick");
			EngineHost.RunFrames(10, DT);
			Assert.False(pPlayer.Health.Dead);
			// Gems spent on the first offer of the run; taking it keeps the player alive.
			vPrices[i] = iGems - Wallet.CurrentHardCurrency;
			// A second offer in the same run costs the next level.
			pPlayer.Health.Damage();
			EngineHost.RunFrames(2, DT);
			iGems = Wallet.CurrentHardCurrency;
			pPicker.GetPowerupItemByType(PowerUpName.SecondChance).SendMessage("OnClick");
			EngineHost.RunFrames(10, DT);
			// Only the first run checks the second-offer price; a second run's repeat offer is
			// taken without a check.
			if (i == 0)
				Assert.Equal(2, iGems - Wallet.CurrentHardCurrency);
		}
		// Both runs charged 1 for their first offer, so the rise does not carry from one run to
		// the next.
		Assert.Equal(new[] { 1, 1 }, vPrices);

		// Declining (the countdown runs out) ends the run.
		pPlayer.Health.Damage();
		EngineHost.RunFrames(2, DT);
		Assert.True(pPicker.IsOpen());
		// Nothing is picked; 400 frames let the countdown run out, which kills the player and
		// opens the results popup.
		EngineHost.RunFrames(400, DT);
		Assert.True(pPlayer.Health.Dead);
		Assert.True(UIPopupManager.IsOpen<ResultsNormalPopup>());
		Segment("");
	}

	[Fact]
	public void Giver_ArmsTheMedianAtTheRunCount_GivesBootsAfterIt()
	{
		Segment("NewbiePlayer");
		GameplayScene.Build(false, 0f, 400f);
		new GameObject("PlayerData", typeof(Solmevio.FileSystem.RenrenorFileSystem), typeof(Profile), typeof(Wallet));
		PowerUpsGiver pGiver = new GameObject("Giver").AddComponent<PowerUpsGiver>();
		pGiver.easyPosition = new GameObject("Easy").transform;
		// The boots spawn relative to this point; the check below expects y 16 for its y of 1.
		pGiver.easyPosition.position = new Vector3(30f, 1f, 0f);
		GameObject pPrefab = new GameObject("Boots");
		// The pickup calls GameManager.BootsCollected when a collider tagged Player enters it.
		TriggerEvent pPickup = pPrefab.AddComponent<TriggerEvent>();
		pPickup.TargetTag = "Player";
		pPickup.m_TriggerEnterEvent = new UnityEngine.Events.UnityEvent();
		pPickup.m_TriggerEnterEvent.AddListener(GameManager.BootsCollected);
		pGiver.boots = new PowerUpsGiver.Config { prefab = pPrefab, cameraZoom = new GameObject("Zoom").AddComponent<CameraZoom>(), bonePath = "Foot" };
		// The zoom starts disabled; collecting the boots turns it on.
		pGiver.boots.cameraZoom.enabled = false;
		pGiver.playerMesh = GameplayScene.Player.gameObject.AddComponent<PlayerMesh>();
		// The bone path "Foot" is found under the player, and the zoom later focuses on it.
		new GameObject("Foot").transform.SetParent(GameplayScene.Player.transform, false);
		Profile.HeadphoneCollected = true;
		Profile.BootsCollected = false;
		// Six distances; sorted 50, 100, 200, 300, 400, 500, the median is (200 + 300) / 2 = 250,
		// the distance armed below.
		Profile.LatestDistances = new List<int> { 100, 300, 200, 50, 500, 400 };
		GameplayScene.Play();
		float fDistance;
		Assert.True(PowerUpsGiver.CanGivePowerUp(out fDistance));
		Assert.Equal(250f, fDistance);

		// A seventh run's distance; after the next load the giver has given the boots, so it
		// reports false.
		Profile.LatestDistances.Add(700);
		GameUtility.LoadGame();
		Assert.False(PowerUpsGiver.CanGivePowerUp(out fDistance));
		// The spawned boots share the prefab's name prefix, so the prefab itself is excluded.
		GameObject pBoots = System.Array.Find(Object.FindObjectsOfType<GameObject>(), g => g.name.StartsWith("Boots") && g != pGiver.boots.prefab);
		Assert.Equal(new Vector3(30f, 16f, 0f), pBoots.transform.position);

		GameplayScene.Player.gameObject.tag = "Player";
		pBoots.SendMessage("OnTriggerEnter", GameplayScene.Player.GetComponent<Collider>());
		Assert.True(Profile.BootsCollected);
		Assert.True(pGiver.boots.cameraZoom.enabled);
		Assert.Equal("Foot", pGiver.boots.cameraZoom.focus.name);
		Segment("");
	}

	[Fact]
	public void PlatformBroughtUp_SpawnsTheNamedPickup_TouchCollectsIt()
	{
		Segment("NewbiePlayer");
		// Build with true and the three extra values gives a level whose platform brings up a
		// pickup; it appears at x 250.
		RunnerPlayer pPlayer = GameplayScene.Build(true, 0f, 100f, 100f, 100f);
		GameObject pPrefab = new GameObject("DashPickup", typeof(BoxCollider));
		pPrefab.AddComponent<PowerupPickup>().powerUpName = PowerUpName.Dash;
		// Inactive so the template never counts as a spawned pickup in FindObjectOfType.
		pPrefab.SetActive(false);
		SpawnPool pPool = new GameObject("DashPool").AddComponent<SpawnPool>();
		// The pool carries the power-up's name, which the spawn looks up.
		pPool.m_sPoolName = "Dash";
		pPool.m_pPrefab = pPrefab;
		Item(PowerUpName.Dash).pItemSave.Quantity = 1;
		GameplayScene.Play();

		// Up to 3000 frames until a pickup is active in the scene.
		Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<PowerupPickup>() != null, 3000, DT));
		PowerupPickup pPickup = Object.FindObjectOfType<PowerupPickup>();
		Assert.Equal(250f, pPickup.transform.position.x);
		pPlayer.gameObject.tag = "Player";
		pPickup.SendMessage("OnTriggerEnter", pPlayer.CapsCollider);
		Assert.True(pPlayer.PowerUpsController.GetPowerup(PowerUpName.Dash).IsEnabled);
		// Collecting hands the power-up to the player and deactivates the pickup.
		Assert.False(pPickup.gameObject.activeSelf);
		Segment("");
	}

	[Fact]
	public void Timed_PowerUpTurnsOffWhenItsTimeRunsOut_ItsBarFollowing()
	{
		Segment("NewbiePlayer");
		RunnerPlayer pPlayer = GameplayScene.Build(false, 0f, 400f);
		GameplayHUDWindow pHud = UIWindowManager.GetWindow<GameplayHUDWindow>(true);
		// The HUD needs an energy bar for a power-up that uses one; this one starts empty.
		pHud.energy = new GameObject("energy").AddComponent<GameplayHUDWindow.PowerBar>();
		PowerUpBehaviour pDash = pPlayer.PowerUpsController.GetPowerup(PowerUpName.Dash);
		pDash.m_UsesEnergyBar = true;
		Item(PowerUpName.Dash).pItemSave.Quantity = 1;
		List<PowerUpName> lFinished = new List<PowerUpName>();
		pPlayer.PowerUpsController.OnFinishUsePowerup += r => lFinished.Add(r.m_PowerUpName);
		GameplayScene.Play();

		// The bar is near half at 90 frames and the dash is off by 190, so its time runs out
		// between them.
		pPlayer.PowerUpsController.OnPowerupCollected(PowerUpName.Dash);
		EngineHost.RunFrames(90, DT);
		Assert.True(pDash.IsEnabled);
		Assert.InRange(pHud.energy.Value, 0.45f, 0.55f);
		EngineHost.RunFrames(100, DT);
		Assert.False(pDash.IsEnabled);
		// The finish event fires exactly once; the bar then drops to 0 and hides.
		Assert.Equal(new[] { PowerUpName.Dash }, lFinished);
		Assert.Equal(0f, pHud.energy.Value);
		Assert.False(pHud.energy.gameObject.activeSelf);
		Segment("");
	}

	[Fact]
	public void Protected_HitBreaksTheObstacle_ByTheBootsOnceCollected_UnprotectedHurts()
	{
		Segment("NewbiePlayer");
		RunnerPlayer pPlayer = GameplayScene.Build(false, 0f, 400f);
		new GameObject("PlayerData", typeof(Solmevio.FileSystem.RenrenorFileSystem), typeof(Profile));
		Profile.BootsCollected = false;
		MissionManager.Instance.Clear();
		// Each mission completes after one broken obstacle, so each can be checked after a single
		// hit.
		BreakingBad pBreaker = GameplayScene.Make<BreakingBad>("BreakingBad", m => m.obstaclesBroken = 1);
		ItalianPlumber pPlumber = GameplayScene.Make<ItalianPlumber>("ItalianPlumber", m => m.obstaclesBroken = 1);
		GameObject pPieces = new GameObject("Pieces", typeof(ParticleSystem));
		ObstacleFX[] vObstacles = new ObstacleFX[3];
		for (int i = 0; i < vObstacles.Length; i++)
			vObstacles[i] = GameplayScene.Make<ObstacleFX>("Obstacle", o => { o.gameObject.AddComponent<ObstacleBehaviour>(); o.brokenParticles = pPieces; o.transform.position = new Vector3(50f, 0.5f, 0f); });
		GameplayScene.Play();
		GameplayScene.Played();

		// Invulnerability is turned on directly, without stock.
		pPlayer.PowerUpsController.UseCheatedPowerup(PowerUpName.Invulnerability, 1f, 1f);
		vObstacles[0].SendMessage("OnTriggerEnter", pPlayer.CapsCollider);
		Assert.False(pPlayer.Health.Dead);
		Assert.Equal(1, GameManager.Obstacles);
		// Two particle systems: the shared template and the pieces spawned by this break.
		Assert.Equal(2, Object.FindObjectsOfType<ParticleSystem>().Length);
		Assert.True(pBreaker.Completed);
		Assert.Contains("obstacle", GameplayScene.Played());

		GameManager.BootsCollected();
		// With the boots, the break also completes ItalianPlumber and plays "smash".
		vObstacles[1].SendMessage("OnTriggerEnter", pPlayer.CapsCollider);
		Assert.True(pPlumber.Completed);
		Assert.Contains("smash", GameplayScene.Played());

		// After 70 frames the invulnerability is over, and the boots alone do not stop the third
		// obstacle from killing.
		EngineHost.RunFrames(70, DT);
		vObstacles[2].SendMessage("OnTriggerEnter", pPlayer.CapsCollider);
		Assert.True(pPlayer.Health.Dead);
		// Boots set back so later tests start without them.
		Profile.BootsCollected = false;
		Segment("");
	}

	[Fact]
	public void Sounds_GameAndUiEventsPlayTheirNames_VolumeOffIsSaved()
	{
		Segment("NewbiePlayer");
		GameplayScene.Build(false, 0f, 400f);
		GameplayScene.Play();
		// Drains earlier sounds so the list below holds only these five events, in order.
		GameplayScene.Played();
		GameManager.PlayerJump(true, Vector3.zero, 0);
		GameManager.PlayerHit();
		GameManager.ObstacleBroken();
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnConsumableCountDown, 2);
		RenrenorTriggerManager.TriggerEvent(RenrenorNGUI_TRIGGER.EVENT_ON_CLICK_BUTTON, new GameObject("B").AddComponent<UIRenrenorButton>());
		Assert.Equal(new[] { "jumping", "hurt", "obstacle", "countdown", "click" }, GameplayScene.Played());

		FXManager.ToggleOnOff();
		Assert.False(FXManager.IsOn());
		// Sources of the current scene, kept to show later that the rebuilt scene's footstep never
		// reaches them.
		List<AudioSource> lOldSounds = GameplayScene.Sounds;
		GameplayScene.Build(false, 0f, 400f);
		// Still off after a rebuild, so the off state is saved.
		Assert.False(FXManager.IsOn());
		// Off from a partial level too.
		FXManager.SetVolume(0.5f);
		FXManager.ToggleOnOff();
		Assert.False(FXManager.IsOn());
		Assert.Equal(0f, PlayerPrefs.GetFloat("FxVolumeKey"));
		FXManager.SetVolume(1f);
		Assert.True(FXManager.IsOn());

		// A footstep reaches the new scene's sound manager only, not the one destroyed with the last.
		PlayerAnimation pAnim = GameplayScene.Player.GetComponentInChildren<PlayerAnimation>();
		Spine.Unity.SkeletonAnimator pSpine = GameplayScene.Make<Spine.Unity.SkeletonAnimator>("Feet", c =>
		{
			c.gameObject.AddComponent<Animator>();
			PlayerAnimation pFeet = c.gameObject.AddComponent<PlayerAnimation>();
			pFeet.SendFootstepEvents = true;
			pFeet.motor = pAnim.motor; pFeet.moveController = pAnim.moveController; pFeet.m_Health = pAnim.m_Health; pFeet.m_LongJumpMotor = pAnim.m_LongJumpMotor;
			pFeet.runName = "Run"; pFeet.takeoffName = "Takeoff"; pFeet.jumpName = "Jump"; pFeet.flipName = "Flip"; pFeet.fallName = "Fall";
			pFeet.landingName = "Land"; pFeet.rollingName = "Roll"; pFeet.glideJump = "GlideJump"; pFeet.glideStart = "GlideStart"; pFeet.glideFinish = "GlideFinish";
		});
		// A Spine "Footstep" event reaches PlayerAnimation, which plays "FootStep" through the
		// current sound manager.
		pSpine.FireEvent(new Spine.Event(new Spine.EventData("Footstep")), 1f);
		Assert.Equal(new[] { "FootStep" }, GameplayScene.Played());
		Assert.DoesNotContain(lOldSounds, s => s.m_pLastOneShot != null);
		Segment("");
	}
}
