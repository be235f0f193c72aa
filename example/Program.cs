// The start: plays Unity's part. It registers the scene builders (which objects, with which
// components, each scene holds), loads the first scene and steps frames, printing what happens.
using System;
using System.IO;
using Solmevio.CoroutineTrees;
using Solmevio.FileSystem;
using Solmevio.Localization;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public const string SCENE_BOOT = "Initializer";
    public const float FRAME_TIME = 1f / 60f;

    public static int Main(string[] vArgs)
    {
        EngineHost.PersistentDataPath = Path.GetFullPath(vArgs.Length > 0 ? vArgs[0] : "game-data");
        // Without a folder given, the first start is on an empty "game-data" folder.
        if (vArgs.Length == 0 && Directory.Exists(EngineHost.PersistentDataPath))
        {
            Directory.Delete(EngineHost.PersistentDataPath, true);
        }
        Directory.CreateDirectory(EngineHost.PersistentDataPath);
        Console.WriteLine("[Example] Data folder: " + EngineHost.PersistentDataPath);

        // The game's server stand-in, at the address the web-service settings name.
        string sSettings = Path.Combine(EngineHost.ResourcesPath, "GameSettings");
        System.Xml.XmlDocument pConfig = new System.Xml.XmlDocument();
        pConfig.Load(Path.Combine(sSettings, GameServer.LocalGameServer.CONFIG_FILE));
        Uri pServerList = new Uri(pConfig.DocumentElement["ServerListUrl"].InnerText);
        GameServer.LocalGameServer pServer = new GameServer.LocalGameServer(sSettings, pServerList.Port);
        Console.WriteLine("[Example] Game server stand-in at " + pServer.BaseUrl);

        EngineHost.RegisterScene(SCENE_BOOT, BuildBootScene);
        EngineHost.RegisterScene(ScenePreload.SCENE_PRELOAD, BuildPreloaderScene);
        EngineHost.RegisterScene(ScenePreload.SCENE_RESTARTER, () => { });

        SceneManager.LoadScene(SCENE_BOOT);
        bool bPreloader = EngineHost.RunUntil(() => Application.loadedLevelName == ScenePreload.SCENE_PRELOAD, 600, FRAME_TIME);

        Console.WriteLine("[Example] Frames: " + Time.frameCount + ", scene: " + Application.loadedLevelName);
        Console.WriteLine("[Example] Language: " + Lokaki.GetUsingLanguage() + ", sleep timeout: " + Screen.sleepTimeout);
        if (!bPreloader)
        {
            Console.WriteLine("[Example] The boot did not reach " + ScenePreload.SCENE_PRELOAD);
            return 1;
        }
        bool bMainMenu = RunPreloader("First start, empty data folder");
        Console.WriteLine("[Example] Web service ready: " + GameWebService.GetInstance().IsReady() + ", server actions: " + string.Join(", ", pServer.Actions));
        EngineHost.Quit();

        // The second start: the same data folder, the engine started again.
        EngineHost.Reset();
        SceneManager.LoadScene(SCENE_BOOT);
        EngineHost.RunUntil(() => Application.loadedLevelName == ScenePreload.SCENE_PRELOAD, 600, FRAME_TIME);
        bMainMenu &= RunPreloader("Second start, the saved data");
        EngineHost.Quit();
        pServer.Dispose();
        return bMainMenu ? 0 : 1;
    }

    /// <summary>
    /// Steps frames at their real pace (so the server's replies come in within the time limits) until
    /// the preloader reaches the main menu, playing the player's taps on the login window and the
    /// country popup; prints the player's data.
    /// </summary>
    public static bool RunPreloader(string sTitle)
    {
        Console.WriteLine("[Example] " + sTitle);
        bool bMainMenu = false;
        Action<Solmevio.Trigger.RenrenorTriggerEvent> dOnMainMenu = (e) => bMainMenu = true;
        Solmevio.Trigger.RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnEndLoadingMainMenu, dOnMainMenu);
        for (int i = 0; i < 1200 && !bMainMenu; i++)
        {
            System.Threading.Thread.Sleep(16);
            EngineHost.Step(FRAME_TIME);
            PlayerTaps();
        }
        Solmevio.Trigger.RenrenorTriggerManager.RemoveEvent(GAME_TRIGGER.OnEndLoadingMainMenu, dOnMainMenu);
        ProfileData pProfile = Profile.Instance.ProfileData;
        Console.WriteLine("[Example] Main menu reached: " + bMainMenu + "; first login pending: " + GameUtility.IsFirstLogin()
            + "; player " + pProfile.PlayerId + ", country " + pProfile.CountryId
            + "; coins " + Wallet.CurrentSoftCurrency + ", gems " + Wallet.CurrentHardCurrency);
        return bMainMenu;
    }

    /// <summary>
    /// The player's part: plays as a guest on the login window and picks the first country offered.
    /// </summary>
    public static void PlayerTaps()
    {
        LoginWindow pLogin = UIWindowManager.GetWindow<LoginWindow>(false);
        if (pLogin != null && pLogin.IsOpen() && !pLogin.IsAnimating())
        {
            Console.WriteLine("[Example] Login window: the player plays as a guest");
            pLogin.OnClickGuest();
        }
        SelectCountryPopup pCountry = UIPopupManager.GetPopup<SelectCountryPopup>(false);
        if (pCountry != null && pCountry.IsOpen() && !pCountry.IsAnimating())
        {
            CountryData pFirst = pCountry.GetCountries()[0];
            Console.WriteLine("[Example] Country popup: the player picks country " + pFirst.Id);
            pCountry.SelectCountry(pFirst.Id);
        }
    }

    /// <summary>
    /// The first scene: the coroutine trees with the "Scene Initialization" tree, and SceneInitializer, which starts it.
    /// </summary>
    public static void BuildBootScene()
    {
        GameObject pRoot = new GameObject("SceneInitializer");
        pRoot.AddComponent<RenrenorCoroutineTrees>();
        new GameObject("Scene Initialization").transform.SetParent(pRoot.transform);
        SceneInitializer pInitializer = pRoot.AddComponent<SceneInitializer>();
        GameObject pWebService = new GameObject("GameWebService");
        pWebService.AddComponent<GameWebService>();
        UnityEngine.Object.DontDestroyOnLoad(pWebService);
        // The player's data, kept across scenes: its files, profile, wallet, resource log and sessions.
        GameObject pPlayerData = new GameObject("PlayerData");
        pPlayerData.AddComponent<RenrenorFileSystem>();
        pPlayerData.AddComponent<Profile>();
        pPlayerData.AddComponent<Wallet>();
        pPlayerData.AddComponent<ResourceLogManager>();
        pPlayerData.AddComponent<SessionTracker>();
        UnityEngine.Object.DontDestroyOnLoad(pPlayerData);
        Console.WriteLine("[Example] Boot scene built; version " + pInitializer.GetCi());
    }

    /// <summary>
    /// The preloader scene: the coroutine trees with the "Scene Preload" tree and its nodes in order, and
    /// ScenePreload, which starts the tree when the scene has loaded.
    /// </summary>
    public static void BuildPreloaderScene()
    {
        GameObject pRoot = new GameObject("Preloader");
        pRoot.AddComponent<RenrenorCoroutineTrees>();
        GameObject pTree = new GameObject("Scene Preload");
        pTree.transform.SetParent(pRoot.transform);
        pTree.AddComponent<AttemptLoginNode>();
        pTree.AddComponent<CreateAccountNode>();
        pTree.AddComponent<DownloadGameSettingsNode>();
        pTree.AddComponent<SelectCountryNode>();
        pTree.AddComponent<SyncAccountNode>();
        pTree.AddComponent<SyncFacebookFriendsNode>();
        new GameObject("ScenePreload").AddComponent<ScenePreload>();
        Console.WriteLine("[Example] Preloader scene built");
    }
}
