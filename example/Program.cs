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
        EngineHost.Quit();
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
