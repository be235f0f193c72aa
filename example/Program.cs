// The start: plays Unity's part. It registers the scene builders (which objects, with which
// components, each scene holds), loads the first scene and steps frames, printing what happens.
using System;
using System.IO;
using Solmevio.CoroutineTrees;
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

        SceneManager.LoadScene(SCENE_BOOT);
        bool bPreloader = EngineHost.RunUntil(() => Application.loadedLevelName == ScenePreload.SCENE_PRELOAD, 600, FRAME_TIME);

        Console.WriteLine("[Example] Frames: " + Time.frameCount + ", scene: " + Application.loadedLevelName);
        Console.WriteLine("[Example] Language: " + Lokaki.GetUsingLanguage() + ", sleep timeout: " + Screen.sleepTimeout);
        if (!bPreloader)
        {
            Console.WriteLine("[Example] The boot did not reach " + ScenePreload.SCENE_PRELOAD);
            return 1;
        }
        // Frames at their real pace from here, so the server's replies come in within the connect timeout.
        GameWebService pService = GameWebService.GetInstance();
        for (int i = 0; i < 600 && !pService.IsReady(); i++)
        {
            System.Threading.Thread.Sleep(16);
            EngineHost.Step(FRAME_TIME);
        }
        Console.WriteLine("[Example] Web service ready: " + pService.IsReady() + ", server actions: " + string.Join(", ", pServer.Actions));
        EngineHost.Quit();
        pServer.Dispose();
        return 0;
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
        Console.WriteLine("[Example] Boot scene built; version " + pInitializer.GetCi());
    }

    /// <summary>
    /// The preloader scene (its content comes with the preloader flow).
    /// </summary>
    public static void BuildPreloaderScene()
    {
        new GameObject("ScenePreload");
        Console.WriteLine("[Example] Preloader scene built");
    }
}
