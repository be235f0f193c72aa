/*
 * Drives the ad system through scene-like setups built in code. Four network adapters and
 * RenrenorAdSystem sit on one GameObject, AdStandIn decides which network has an ad and how a
 * shown ad ends, and EngineHost steps frames and game time. Most checks read the strings the
 * handlers write to the Unity log, captured into m_lLog, or the callbacks passed to the show
 * calls. Private fields of handlers are filled by reflection rather than by a scene.
 * AdServiceTests adds a web service connected to the fixture's server, so segment rules and the
 * game's trigger-driven ad handler can be exercised.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GoogleMobileAds.Api;
using Solmevio.AdSystem;
using Solmevio.AdSystem.Config;
using Solmevio.Trigger;
using Solmevio.Web;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using AdResult = Solmevio.AdSystem.RenrenorAdSystem.AdResult;

public class AdTests : IDisposable
{
	/// <summary>
	/// Every message logged while a test runs, in arrival order; assertions search it for the
	/// handlers' output strings.
	/// </summary>
	readonly List<string> m_lLog = new List<string>();

	public AdTests()
	{
		EngineHost.Reset();
		AdStandIn.Reset();
		Application.logMessageReceived += OnLog;
	}

	/// <summary>
	/// Unsubscribing matters because logMessageReceived is static: a leftover handler would keep
	/// filling an earlier test's log.
	/// </summary>
	public void Dispose()
	{
		Application.logMessageReceived -= OnLog;
	}

	void OnLog(string sText, string sStack, LogType eType)
	{
		m_lLog.Add(sText);
	}

	/// <summary>
	/// Writes a private instance field by name. If the name is not found, GetField returns null and
	/// the SetValue call throws, so a renamed field fails the test at setup.
	/// </summary>
	static void Set(object pTarget, string sField, object pValue)
	{
		pTarget.GetType().GetField(sField, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pTarget, pValue);
	}

	static AdSystemConfig LoadConfig()
	{
		return new AdSystemConfig(Resources.Load<TextAsset>("Game Settings/AdSystemConfig").text);
	}

	/// <summary>The ad object as a scene holds it: the four networks beside the ad system.</summary>
	internal static RenrenorAdSystem NewAdSystem(bool bInitialize = true)
	{
		GameObject pObject = new GameObject("Ads");
		// The adapters are added before RenrenorAdSystem, so they are already on the object when
		// Initialize runs with the config from Resources.
		pObject.AddComponent<RenrenorAdmob>();
		pObject.AddComponent<RenrenorUnityAds>();
		pObject.AddComponent<RenrenorFyberAds>();
		pObject.AddComponent<RenrenorAdColony>();
		RenrenorAdSystem pSystem = pObject.AddComponent<RenrenorAdSystem>();
		// Passing false leaves initialisation to the code under test, as the AdsExample test
		// requires.
		if (bInitialize)
		{
			pSystem.Initialize(LoadConfig());
		}
		return pSystem;
	}

	/// <summary>The test screen's handler with its three toggles.</summary>
	static Toggle[] NewTestScreen(RenrenorAdSystem pSystem)
	{
		TestAdsHandler pHandler = new GameObject("Handler").AddComponent<TestAdsHandler>();
		// The toggles are returned in reward, interstitial, banner order, which is how the tests
		// index them.
		Toggle[] vToggles = { new GameObject("R").AddComponent<Toggle>(), new GameObject("I").AddComponent<Toggle>(), new GameObject("B").AddComponent<Toggle>() };
		Set(pHandler, "m_pAdSystem", pSystem);
		Set(pHandler, "m_pRewardToggle", vToggles[0]);
		Set(pHandler, "m_pInterstitialToggle", vToggles[1]);
		Set(pHandler, "m_pBannerToggle", vToggles[2]);
		return vToggles;
	}

	[Fact]
	public void AdSystem_ReportsToHandlers_ByPriorityAndCooldown()
	{
		RenrenorAdSystem pSystem = NewAdSystem();
		NewTestScreen(pSystem);

		// No network has an ad: the preload asks all four (Fyber answers a frame later) and fails.
		pSystem.PreloadAd("Interstitial");
		// Two frames of 0.1 s give the delayed Fyber answer time to arrive before the log is
		// checked.
		EngineHost.RunFrames(2, 0.1f);
		Assert.Contains("Available: False Error: AdColony does not support preloads.", m_lLog);
		pSystem.ShowAd("Interstitial");
		Assert.Contains("Result: " + AdResult.NotAvailable, m_lLog);

		// Unity Ads (priority 2) comes before AdColony (4), then cools down for 30 s.
		AdStandIn.SetAvailable(AdStandIn.UNITY_ADS, true);
		AdStandIn.SetAvailable(AdStandIn.ADCOLONY, true);
		List<string> lServices = new List<string>();
		Action<string, AdResult, RewardInfo> dOnResult = (sService, eResult, pReward) => lServices.Add(sService + " " + eResult + " " + pReward);
		// With both networks available, the first call goes to Unity Ads and ends OK. After
		// NextOutcome is set to Skipped, Unity Ads is cooling down, so the second call falls to
		// AdColony and is ABORTED. Then 31 frames of 1 s pass the 30 s cooldown, so the third call
		// returns to Unity Ads and is still ABORTED, because NextOutcome is not reset after one
		// use.
		pSystem.ShowRewardAd("Reward", dOnResult, null);
		AdStandIn.NextOutcome = AdStandIn.Outcome.Skipped;
		pSystem.ShowRewardAd("Reward", dOnResult, null);
		EngineHost.RunFrames(31, 1f);
		pSystem.ShowRewardAd("Reward", dOnResult, null);
		Assert.Equal(new[] { "RenrenorUnityAds OK Reward x1", "RenrenorAdColony ABORTED Reward x1", "RenrenorUnityAds ABORTED Reward x1" }, lServices);
		// The test screen's handler logs the same OK result together with the reward text "Reward
		// x1".
		Assert.Contains("Result: " + AdResult.OK + " Reward: Reward x1", m_lLog);

		// Banners: only Admob serves them; loaded, shown, reported, hidden.
		Assert.False(pSystem.AreBannersAvailable("Banner"));
		// Admob is the only adapter that serves banners, so only its availability is switched on
		// here.
		AdStandIn.SetAvailable(AdStandIn.ADMOB, true);
		pSystem.PreloadBanner("Banner");
		// The empty text after "Error:" shows that the successful banner preload reported no
		// error.
		Assert.Contains("Available: True Error: ", m_lLog);
		pSystem.ShowBanner("Banner");
		Assert.Contains("Banner was show: True", m_lLog);
		Assert.True(pSystem.IsShowingBanner());

		// A new preload releases the shown banner; the new one, once shown, stays visible through
		// its refresh, which answers no preload again.
		RenrenorAdmob pAdmob = pSystem.GetComponent<RenrenorAdmob>();
		// The banner view is read by reflection from the adapter's private m_pBannerView, both
		// before and after the second preload replaces it.
		BannerView pFirst = BannerOf(pAdmob);
		pSystem.PreloadBanner("Banner");
		Assert.False(pFirst.IsVisible);
		pSystem.ShowBanner("Banner");
		// Counts the banner answers so far. Calling LoadAd on the current view stands for its
		// refresh, and the unchanged count shows the refresh logs no further availability answer.
		int iAnswers = m_lLog.FindAll(s => s == "Available: True Error: ").Count;
		BannerOf(pAdmob).LoadAd(new AdRequest.Builder().Build());
		Assert.True(BannerOf(pAdmob).IsVisible);
		Assert.Equal(iAnswers, m_lLog.FindAll(s => s == "Available: True Error: ").Count);
		pSystem.HideBanner();
		Assert.False(pSystem.IsShowingBanner());
	}

	/// <summary>
	/// Reads the adapter's private banner view; the cast gives null while none exists.
	/// </summary>
	static BannerView BannerOf(RenrenorAdmob pAdmob)
	{
		return (BannerView)typeof(RenrenorAdmob).GetField("m_pBannerView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pAdmob);
	}

	[Fact]
	public void Adapters_MapTheirSdkOutcomes()
	{
		// For each network alone, a Finished outcome must map to OK and a Skipped one to ABORTED.
		// Each run starts from reset state and a fresh ad system, so a previous network's cooldown
		// or loaded ad cannot leak in.
		string[] vNetworks = { AdStandIn.ADMOB, AdStandIn.UNITY_ADS, AdStandIn.FYBER, AdStandIn.ADCOLONY };
		foreach (string sNetwork in vNetworks)
		{
			foreach (AdStandIn.Outcome eOutcome in new[] { AdStandIn.Outcome.Finished, AdStandIn.Outcome.Skipped })
			{
				EngineHost.Reset();
				AdStandIn.Reset();
				AdStandIn.SetAvailable(sNetwork, true);
				AdStandIn.NextOutcome = eOutcome;
				RenrenorAdSystem pSystem = NewAdSystem();
				pSystem.PreloadAd("Reward");
				EngineHost.RunFrames(2, 0.1f);
				// Stays null if the callback never fires, which fails the comparison.
				AdResult? eResult = null;
				pSystem.ShowRewardAd("Reward", (sService, e, pReward) => eResult = e, null);
				Assert.Equal(eOutcome == AdStandIn.Outcome.Finished ? AdResult.OK : AdResult.ABORTED, eResult);
			}

			// Asked to show with nothing loaded, each adapter answers a failure.
			EngineHost.Reset();
			AdStandIn.Reset();
			RenrenorAdSystem pEmpty = NewAdSystem();
			AdResult? eFailed = null;
			// Each adapter is called directly, bypassing the system's choice of network. The match
			// is a substring test on the component's type name, so each AdStandIn network name
			// must appear in its adapter's class name, or eFailed stays null and the assertion
			// fails.
			foreach (IRenrenorAdvertisement pNetwork in pEmpty.GetComponents<IRenrenorAdvertisement>())
			{
				if (pNetwork.GetType().Name.Contains(sNetwork))
				{
					pNetwork.ShowAd(pEmpty.GetEvent("Reward"), e => eFailed = e);
				}
			}
			Assert.Equal(AdResult.ERROR, eFailed);
		}
	}

	[Fact]
	public void TestScreens_FollowAvailabilityAndBanner()
	{
		RenrenorAdSystem pSystem = NewAdSystem();
		Toggle[] vToggles = NewTestScreen(pSystem);
		Button pButton = new GameObject("Hide").AddComponent<Button>();
		// The handler is added to the button's own GameObject, and the checks below show the
		// button's interactable state following the banner.
		Set(pButton.gameObject.AddComponent<HideBannerButton>(), "m_pAdSystem", pSystem);

		// One frame lets the handlers' update run; with no network available, the reward toggle
		// and the hide button are off.
		EngineHost.RunFrames(1, 0.1f);
		Assert.False(vToggles[0].isOn);
		Assert.False(pButton.interactable);

		AdStandIn.SetAvailable(AdStandIn.UNITY_ADS, true);
		AdStandIn.SetAvailable(AdStandIn.ADMOB, true);
		pSystem.PreloadBanner("Banner");
		EngineHost.RunFrames(11, 0.1f);
		Assert.True(vToggles[0].isOn);
		Assert.True(vToggles[1].isOn);
		Assert.True(vToggles[2].isOn);

		pSystem.ShowBanner("Banner");
		EngineHost.RunFrames(1, 0.1f);
		Assert.True(pButton.interactable);
		// Interactable turned on a frame after the banner was shown. Invoking onClick hides the
		// banner, and the next frame turns the button off again.
		pButton.onClick.Invoke();
		EngineHost.RunFrames(1, 0.1f);
		Assert.False(pButton.interactable);
		Assert.False(pSystem.IsShowingBanner());
	}

	[Fact]
	public void AdsExample_LoadsConfigAndPreloadsOrShowsTheChosenKind()
	{
		RenrenorAdSystem pSystem = NewAdSystem(false);
		NewTestScreen(pSystem);
		GameObject pScreen = new GameObject("AdsExample");
		// The GameObject stays inactive while components are added and private fields set, so
		// AdsExample's activation callbacks run only on SetActive(true), with the fields in place.
		// The assertion after it shows that activation initialises the ad system left
		// uninitialised by NewAdSystem(false).
		pScreen.SetActive(false);
		AdsExample pExample = pScreen.AddComponent<AdsExample>();
		Dropdown pDropdown = pScreen.AddComponent<Dropdown>();
		pDropdown.captionText = pScreen.AddComponent<Text>();
		Set(pExample, "m_pAdSystem", pSystem);
		Set(pExample, "m_pAdTypeDropdown", pDropdown);
		pScreen.SetActive(true);
		Assert.True(pSystem.IsInitialized);

		AdStandIn.SetAvailable(AdStandIn.ADMOB, true);
		// The dropdown's caption text selects the ad kind. The lower-case "reward" still leads to
		// Admob's rewarded unit, as AdStandIn.Shown records.
		pDropdown.captionText.text = "reward";
		pExample.PreloadAd();
		pExample.ShowAd();
		Assert.Contains("Result: " + AdResult.OK + " Reward: Reward x1", m_lLog);
		Assert.Equal("Admob:admob-rewarded", AdStandIn.Shown[0]);

		pDropdown.captionText.text = "Banner";
		pExample.PreloadAd();
		pExample.ShowAd();
		Assert.True(pSystem.IsShowingBanner());
	}
}

/// <summary>
/// ServerFixture supplies the m_pServer, RunUntil and ConnectedService used below.
/// </summary>
public class AdServiceTests : ServerFixture
{
	[Fact]
	public void CanShowEvent_NeedsAdSystemReadyServiceAndSegment()
	{
		AdStandIn.Reset();
		// With no ad system, no web service and no segment, the event cannot be shown. Adding the
		// ad system and the "Ads" segment is still not enough while the service is unconnected.
		Assert.False(AdSystemHelper.CanShowEvent("Reward"));
		GameWebService pService = new GameObject("WebService").AddComponent<GameWebService>();
		AdTests.NewAdSystem();
		PlayerPrefs.SetString(RenrenorGameWebServiceBase.PREFS_SEGMENT_KEY, "Ads");
		Assert.False(AdSystemHelper.CanShowEvent("Reward"));

		bool bDone = false;
		// Both the success and the failure callback set bDone, so RunUntil also waits for IsReady
		// to tell a real connection from a failure.
		pService.TryConnect(m_pServer.ServerListUrl, "", 5, () => bDone = true, s => bDone = true);
		Assert.True(RunUntil(() => bDone && pService.IsReady()));
		Assert.True(AdSystemHelper.CanShowEvent("Reward"));
		// The second argument adds an availability check: false with no network available, true
		// once Unity Ads has an ad.
		Assert.False(AdSystemHelper.CanShowEvent("Reward", true));
		AdStandIn.SetAvailable(AdStandIn.UNITY_ADS, true);
		Assert.True(AdSystemHelper.CanShowEvent("Reward", true));

		// Changing the stored segment away from "Ads" turns the answer back to false.
		PlayerPrefs.SetString(RenrenorGameWebServiceBase.PREFS_SEGMENT_KEY, "NewbiePlayer");
		Assert.False(AdSystemHelper.CanShowEvent("Reward"));
	}

	[Fact]
	public void GameAdHandler_PreloadsOnStoreWake_ShowsOrPreloadsOnGameStart_RebroadcastsResults()
	{
		AdStandIn.Reset();
		ConnectedService(m_pServer.ServerListUrl);
		PlayerPrefs.SetString(RenrenorGameWebServiceBase.PREFS_SEGMENT_KEY, "Ads");
		RenrenorAdSystem pSystem = AdTests.NewAdSystem();
		new GameObject("AdHandler").AddComponent<OlympicRunnerAdHandler>();
		List<string> lResults = new List<string>();
		// Collects the parameters of every AD_TRIGGER broadcast, joined with spaces, so the final
		// assertion sees the results in broadcast order.
		Action<RenrenorTriggerEvent> dListener = pEvent => lResults.Add(string.Join(" ", pEvent.GetParams()));
		foreach (AD_TRIGGER eKey in Enum.GetValues(typeof(AD_TRIGGER)))
		{
			RenrenorTriggerManager.AddEvent(eKey, dListener);
		}

		// The store's reward ads preload when it wakes (Fyber answers a frame later).
		AdStandIn.SetAvailable(AdStandIn.FYBER, true);
		// Opening the store wakes it and its reward ads preload from Fyber, which answers a frame
		// later, hence two frames.
		new GameObject("Store").AddComponent<StorePopup>().Open();
		EngineHost.RunFrames(2, 0.1f);
		Assert.True(pSystem.AreAdsAvailable("RewardRuby"));

		// The interstitial is for GameMode.NONE only: preloaded when missing, shown when loaded.
		AdStandIn.SetAvailable(AdStandIn.ADMOB, true);
		// GameMode.Normal leaves the interstitial unloaded. The first NONE preloads it from Admob,
		// and the second NONE, finding it loaded, shows it, which yields the first expected
		// broadcast.
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnInitGame, GameMode.Normal);
		Assert.False(pSystem.AreAdsAvailable("Interstitial"));
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnInitGame, GameMode.NONE);
		Assert.True(pSystem.AreAdsAvailable("Interstitial"));
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnInitGame, GameMode.NONE);

		pSystem.ShowRewardAd("SecondChance");
		pSystem.PreloadBanner("Banner");
		pSystem.ShowBanner("Banner");
		// The three expected entries are the interstitial result, the SecondChance reward from
		// Fyber and the banner shown by Admob.
		RenrenorTriggerManager.RemoveEvent(dListener);
		Assert.Equal(new[]
		{
			string.Join(" ", "RenrenorAdmob", "Interstitial", AdResult.OK),
			string.Join(" ", "RenrenorFyberAds", "SecondChance", AdResult.OK),
			string.Join(" ", "RenrenorAdmob", "Banner", true),
		}, lResults);
	}
}
