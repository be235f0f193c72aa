/*
 * Runs the boot sequence against the ServerFixture server. Start rebuilds the services that
 * persist across scenes, registers the Restarter and Preloader scenes and loads the preloader.
 * Play, or RunUntil, then steps frames until a condition holds, and Play also answers the login
 * window with a guest login and the country popup with its first country. Tests cover a first
 * start followed by a start with changed server files, a synced segment enabling ads, the
 * notification and reward centres, a failing boot that goes through the Restarter, and store
 * start-up with a purchase delivered again. Tests that wait for the menu register an
 * OnEndLoadingMainMenu handler and remove it in finally.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Solmevio.NotificationCenter;
using Solmevio.PlayerSegmentSystem;
using Solmevio.RewardCenter;
using Solmevio.CoroutineTrees;
using Solmevio.FileSystem;
using Solmevio.Store;
using Solmevio.Trigger;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

public class PreloaderTests : ServerFixture
{
    /// <summary>
    /// Set by the main-menu trigger handler; Start clears it before each load.
    /// </summary>
    private bool m_bMainMenu;
    /// <summary>
    /// Set when the Restarter scene loads.
    /// </summary>
    private bool m_bRestarter;

    /// <summary>
    /// A start as the example makes it: the services and the player's data kept across scenes, then
    /// the "Preloader" scene with its tree and ScenePreload.
    /// </summary>
    private void Start(bool bConnected)
    {
        EngineHost.Reset();
        GameObject pServices = new GameObject("Services", typeof(SceneInitializer));
        if (bConnected)
        {
            // The service starts connecting with the boot; the preloader loads before the server has answered.
            pServices.AddComponent<GameWebService>().TryConnect(m_pServer.ServerListUrl);
        }
        else
        {
            // A disabled service never connects, which makes a boot node fail.
            pServices.AddComponent<GameWebService>().enabled = false;
        }
        pServices.AddComponent<RenrenorFileSystem>();
        pServices.AddComponent<Profile>();
        pServices.AddComponent<Wallet>();
        pServices.AddComponent<ResourceLogManager>();
        pServices.AddComponent<DeviceDataManager>();
        // Kept across scene loads, as the preloader and Restarter replace the scene.
        UnityEngine.Object.DontDestroyOnLoad(pServices);
        EngineHost.RegisterScene("Restarter", () => m_bRestarter = true);
        EngineHost.RegisterScene("Preloader", () =>
        {
            GameObject pRoot = new GameObject("Preloader", typeof(RenrenorCoroutineTrees));
            // The six nodes the coroutine tree runs under the root during the preload.
            GameObject pTree = new GameObject("Scene Preload", typeof(AttemptLoginNode), typeof(CreateAccountNode), typeof(DownloadGameSettingsNode),
                typeof(SelectCountryNode), typeof(SyncAccountNode), typeof(SyncFacebookFriendsNode));
            pTree.transform.SetParent(pRoot.transform);
            new GameObject("ScenePreload").AddComponent<ScenePreload>();
        });
        m_bMainMenu = false;
        SceneManager.LoadScene("Preloader");
    }

    /// <summary>Frames until the condition, with the player's taps: guest login, the first country.</summary>
    private bool Play(Func<bool> dCondition)
    {
        return RunUntil(() =>
        {
            // Checked first so no tap is made once the goal is met.
            if (dCondition())
            {
                return true;
            }
            LoginWindow pLogin = UIWindowManager.GetWindow<LoginWindow>(false);
            // A tap is only made once the window has finished animating.
            if (pLogin != null && pLogin.IsOpen() && !pLogin.IsAnimating())
            {
                pLogin.OnClickGuest();
            }
            SelectCountryPopup pCountry = UIPopupManager.GetPopup<SelectCountryPopup>(false);
            if (pCountry != null && pCountry.IsOpen() && !pCountry.IsAnimating())
            {
                // The first country in the list is chosen.
                pCountry.SelectCountry(pCountry.GetCountries()[0].Id);
            }
            // Rechecked after the taps so a goal the taps just reached ends the wait in this
            // frame.
            return dCondition();
        }, 20);
    }

    [Fact]
    public void FirstStartWaitsForTheConnectionAndCreatesTheAccountASavedStartLoadsItAndDownloadsAChangedFile()
    {
        Action<RenrenorTriggerEvent> dMenu = e => m_bMainMenu = true;
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnEndLoadingMainMenu, dMenu);
        try
        {
            Start(true);
            Assert.True(Play(() => UIPopupManager.IsOpen<SelectCountryPopup>() && !UIPopupManager.GetPopup<SelectCountryPopup>(false).IsAnimating()));
            // Escape leaves the country popup open, as a country must be chosen.
            Input.PressKey(KeyCode.Escape);
            EngineHost.Step(0.02f);
            Assert.True(UIPopupManager.IsOpen<SelectCountryPopup>());
            Assert.True(Play(() => m_bMainMenu));
            Assert.False(m_bRestarter);
            Assert.False(GameUtility.IsFirstLogin());
            // The server received the settings-changed-dates request during the boot.
            Assert.Contains("RequestSettingsChangedDates", m_pServer.Actions);
            int iPlayerId = Profile.Instance.ProfileData.PlayerId;
            Assert.True(iPlayerId >= 1000);
            // A newly created account starts with 5 gems.
            Assert.Equal(5, Wallet.CurrentHardCurrency);
            // These 23 must come back after the restart, where the balance is expected at 123.
            Wallet.AddSoft(23);

            // The server changes the power-up prices and the language table.
            string sPowerups = Path.Combine(m_sServerFiles, "PowerupInfo.xml");
            string sTable = Path.Combine(m_sServerFiles, "..", "Lokakit.txt");
            File.WriteAllText(sPowerups, File.ReadAllText(sPowerups).Replace("Price=\"150\"", "Price=\"175\""));
            File.WriteAllText(sTable, File.ReadAllText(sTable).Replace("\tError\t", "\tFailure\t"));
            // Write times are set a minute ahead so the changed-dates check sees both files as
            // newer than the copies already downloaded.
            File.SetLastWriteTimeUtc(sPowerups, DateTime.UtcNow.AddMinutes(1));
            File.SetLastWriteTimeUtc(sTable, DateTime.UtcNow.AddMinutes(1));
            Start(true);
            Assert.True(RunUntil(() => m_bMainMenu));
            // The saved account logs in by itself, so no login window is made.
            Assert.Null(UIWindowManager.GetWindow<LoginWindow>(false));
            Assert.Equal(iPlayerId, Profile.Instance.ProfileData.PlayerId);
            Assert.True(Profile.Instance.ProfileData.CountryId > 0);
            Assert.Equal(123, Wallet.CurrentSoftCurrency);
            Assert.Equal(175, PowerupDataManager.Instance.GetPowerupByName(PowerUpName.Dash).GetItemLevelBuy().Price);
            // The downloaded language table is stored as Lokakit.dat in persistent data, holding
            // the replaced word.
            Assert.Contains("\tFailure\t", File.ReadAllText(Path.Combine(Application.persistentDataPath, "Lokakit.dat")));
        }
        finally
        {
            RenrenorTriggerManager.RemoveEvent(GAME_TRIGGER.OnEndLoadingMainMenu, dMenu);
            // Reloads the bundled power-up data, so later tests see the Dash price of 150 again.
            PowerupDataManager.Instance.LoadXmlData(Resources.Load<TextAsset>("GameSettings/PowerupInfo").text);
        }
    }

    [Fact]
    public void AtTheMainMenuTheSyncedSegmentMakesTheRewardedAdEligibleAndTheCentresHoldTheServersItems()
    {
        // Tags the server gives a new player; they become the synced segment and part of the
        // settings download URL.
        m_pServer.NewPlayerSegment = new[] { "Ads", "NewbiePlayer" };
        m_pServer.Notifications.Add(JObject.Parse("{'id':1,'name_English':'Hi','action':'DoNothing'}"));
        // Reward 7 grants 3 hard currency.
        m_pServer.Rewards.Add(JObject.Parse("{'id':7,'reward_json':[{'type':'SHOP_ITEM_CURRENCY','data':'HARD_CURRENCY','amount':3}]}"));
        NotificationManager.GetInstance().Clear();
        RewardManager.GetInstance().Clear();
        AdStandIn.Reset();
        Action<RenrenorTriggerEvent> dMenu = e => m_bMainMenu = true;
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnEndLoadingMainMenu, dMenu);
        try
        {
            Start(true);
            // Kept across scene loads so the ad system is still there at the main menu.
            UnityEngine.Object.DontDestroyOnLoad(AdTests.NewAdSystem().gameObject);
            // The wait lasts until the menu is loaded and both centres have fetched the server's
            // items.
            Assert.True(Play(() => m_bMainMenu && NotificationManager.GetInstance().HasNotification() && RewardManager.GetInstance().GetReward(7) != null));
            Assert.Single(NotificationManager.GetInstance().GetNotificationAll());
            Assert.True(PlayerSegmentSystem.HasTag("NewbiePlayer"));
            Assert.True(AdSystemHelper.CanShowEvent("Reward"));
            Assert.EndsWith("/Ads,NewbiePlayer/", GameWebService.GetInstance().GetDownloadSettingsUrl());
            // With an ad loaded, the second chance offers its ad-priced level.
            AdStandIn.SetAvailable(AdStandIn.UNITY_ADS, true);
            // With an ad available, SecondChance offers a level priced in ads.
            Assert.Contains(PowerupDataManager.Instance.GetPowerupByName(PowerUpName.SecondChance).GetItemLevels(0), l => l.CurrencyType == SHOP_ITEM_CURRENCY.ADS);
        }
        finally
        {
            RenrenorTriggerManager.RemoveEvent(GAME_TRIGGER.OnEndLoadingMainMenu, dMenu);
            AdStandIn.Reset();
        }
    }

    [Fact]
    public void FailingNodeAsksToRestartThroughTheRestarterBackToThePreloader()
    {
        // With the service disabled a boot node fails and a generic popup asks to restart; no
        // account exists yet, so this is still a first login.
        Start(false);
        Assert.True(RunUntil(() => UIPopupManager.IsOpen<GenericPopup>() && !UIPopupManager.GetPopup<GenericPopup>(false).IsAnimating()));
        Assert.True(GameUtility.IsFirstLogin());

        UIPopupManager.GetPopup<GenericPopup>(false).Close();
        // Closing the popup loads the Restarter, which goes back to a new Preloader.
        Assert.True(RunUntil(() => m_bRestarter && Application.loadedLevelName == "Preloader" && ScenePreload.Instance != null));
        Assert.True(ScenePreload.Instance.GetState() != ScenePreload.LOADING_STATES.DESTROYING);
    }

    /// <summary>The store object: the manager, the receipt validator, the Unity IAP store under it.</summary>
    private static RenrenorStoreManager AddStore()
    {
        // The validator sits on the store manager's object, with the Unity IAP store on a child.
        GameObject pStore = new GameObject("Store", typeof(RenrenorStoreManager), typeof(RenrenorUnityIAPPurchaseValidator));
        new GameObject("UnityIAP", typeof(RenrenorUnityIAP)).transform.SetParent(pStore.transform);
        // Kept across loads, so the store starts during the boot.
        UnityEngine.Object.DontDestroyOnLoad(pStore);
        return pStore.GetComponent<RenrenorStoreManager>();
    }

    [Fact]
    public void TheBootStartsTheStoreWithTheDownloadedDataAndValidatesAPurchaseDeliveredAgain()
    {
        UnityPurchasing.Reset();
        Action<RenrenorTriggerEvent> dMenu = e => m_bMainMenu = true;
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnEndLoadingMainMenu, dMenu);
        try
        {
            Start(true);
            RenrenorStoreManager pStore = AddStore();
            Assert.True(Play(() => m_bMainMenu && pStore.IsInitialized));
            // The title comes from the store data the boot downloaded.
            Assert.Equal("Pouch of gems", pStore.GetProductByName("coins_pack_1").Title);
            UnityPurchasing.PayNextPurchase();
            pStore.PurchaseProductByProductName("coins_pack_1", 1, s => { }, s => { }, s => { });
            // The paid purchase stays pending and unvalidated, as this boot never validates it.
            Assert.True(RunUntil(() => UnityPurchasing.PendingPurchaseCount == 1 && pStore.HasUnvalidatedPurchases()));
            int iGems = Wallet.CurrentHardCurrency;

            // On the next boot the store gets the purchase again, validates it and adds its 100
            // gems once.
            Start(true);
            pStore = AddStore();
            Assert.True(RunUntil(() => m_bMainMenu && UnityPurchasing.PendingPurchaseCount == 0 && Wallet.CurrentHardCurrency > iGems && !pStore.HasUnvalidatedPurchases()));
            Assert.Equal(iGems + 100, Wallet.CurrentHardCurrency);
        }
        finally
        {
            RenrenorTriggerManager.RemoveEvent(GAME_TRIGGER.OnEndLoadingMainMenu, dMenu);
        }
    }
}
