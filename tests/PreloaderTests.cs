using System;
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
    private bool m_bMainMenu;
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
            ConnectedService(m_pServer.ServerListUrl, pServices);
        }
        else
        {
            pServices.AddComponent<GameWebService>().enabled = false;
        }
        pServices.AddComponent<RenrenorFileSystem>();
        pServices.AddComponent<Profile>();
        pServices.AddComponent<Wallet>();
        pServices.AddComponent<ResourceLogManager>();
        pServices.AddComponent<DeviceDataManager>();
        UnityEngine.Object.DontDestroyOnLoad(pServices);
        EngineHost.RegisterScene("Restarter", () => m_bRestarter = true);
        EngineHost.RegisterScene("Preloader", () =>
        {
            GameObject pRoot = new GameObject("Preloader", typeof(RenrenorCoroutineTrees));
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
            if (dCondition())
            {
                return true;
            }
            LoginWindow pLogin = UIWindowManager.GetWindow<LoginWindow>(false);
            if (pLogin != null && pLogin.IsOpen() && !pLogin.IsAnimating())
            {
                pLogin.OnClickGuest();
            }
            SelectCountryPopup pCountry = UIPopupManager.GetPopup<SelectCountryPopup>(false);
            if (pCountry != null && pCountry.IsOpen() && !pCountry.IsAnimating())
            {
                pCountry.SelectCountry(pCountry.GetCountries()[0].Id);
            }
            return dCondition();
        }, 20);
    }

    [Fact]
    public void FirstStartCreatesTheAccountDownloadsAndReachesTheMenuASecondStartLoadsTheSave()
    {
        Action<RenrenorTriggerEvent> dMenu = e => m_bMainMenu = true;
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnEndLoadingMainMenu, dMenu);
        try
        {
            Start(true);
            Assert.True(Play(() => UIPopupManager.IsOpen<SelectCountryPopup>() && !UIPopupManager.GetPopup<SelectCountryPopup>(false).IsAnimating()));
            Input.PressKey(KeyCode.Escape);
            EngineHost.Step(0.02f);
            Assert.True(UIPopupManager.IsOpen<SelectCountryPopup>());
            Assert.True(Play(() => m_bMainMenu));
            Assert.False(GameUtility.IsFirstLogin());
            Assert.Contains("RequestSettingsChangedDates", m_pServer.Actions);
            int iPlayerId = Profile.Instance.ProfileData.PlayerId;
            Assert.True(iPlayerId >= 1000);
            Assert.Equal(5, Wallet.CurrentHardCurrency);
            Wallet.AddSoft(23);

            Start(true);
            Assert.True(RunUntil(() => m_bMainMenu));
            Assert.Null(UIWindowManager.GetWindow<LoginWindow>(false));
            Assert.Equal(iPlayerId, Profile.Instance.ProfileData.PlayerId);
            Assert.True(Profile.Instance.ProfileData.CountryId > 0);
            Assert.Equal(123, Wallet.CurrentSoftCurrency);
        }
        finally
        {
            RenrenorTriggerManager.RemoveEvent(GAME_TRIGGER.OnEndLoadingMainMenu, dMenu);
        }
    }

    [Fact]
    public void FailingNodeAsksToRestartThroughTheRestarterBackToThePreloader()
    {
        Start(false);
        Assert.True(RunUntil(() => UIPopupManager.IsOpen<GenericPopup>() && !UIPopupManager.GetPopup<GenericPopup>(false).IsAnimating()));
        Assert.True(GameUtility.IsFirstLogin());

        UIPopupManager.GetPopup<GenericPopup>(false).Close();
        Assert.True(RunUntil(() => m_bRestarter && Application.loadedLevelName == "Preloader" && ScenePreload.Instance != null));
        Assert.True(ScenePreload.Instance.GetState() != ScenePreload.LOADING_STATES.DESTROYING);
    }

    /// <summary>The store object: the manager, the receipt validator, the Unity IAP store under it.</summary>
    private static RenrenorStoreManager AddStore()
    {
        GameObject pStore = new GameObject("Store", typeof(RenrenorStoreManager), typeof(RenrenorUnityIAPPurchaseValidator));
        new GameObject("UnityIAP", typeof(RenrenorUnityIAP)).transform.SetParent(pStore.transform);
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
            Assert.Equal("Pouch of gems", pStore.GetProductByName("coins_pack_1").Title);
            UnityPurchasing.PayNextPurchase();
            pStore.PurchaseProductByProductName("coins_pack_1", 1, s => { }, s => { }, s => { });
            Assert.True(RunUntil(() => UnityPurchasing.PendingPurchaseCount == 1 && pStore.HasUnvalidatedPurchases()));
            int iGems = Wallet.CurrentHardCurrency;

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
