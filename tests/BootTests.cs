/*
 * Boots the first scene on the EngineHost stub and checks what SceneInitializer produces: the
 * version string, the switch to the Preloader scene, the sleep timeout and the language, or in
 * test mode the completed load steps. Boot gives every run a new persistent data folder and may
 * put a downloaded Lokakit.dat in it, so language tests see either a valid table or a no-data
 * answer. Lokaki tests change global language state and restore it in finally blocks. Parallel
 * runs are switched off for the whole assembly because these tests share static engine state.
 */
using System;
using System.IO;
using Solmevio.CoroutineTrees;
using Solmevio.Localization;
using UnityEngine;
using UnityEngine.CrashLog;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BootTests
{
    private SceneInitializer m_pInitializer;

    /// <summary>
    /// Starts the first scene as the example does, on a fresh data folder holding the given downloaded language table.
    /// </summary>
    private void Boot(string sDownloadedLokakit, bool bTest = false)
    {
        // A new folder per boot, so files from earlier runs, such as Lokakit.dat, cannot affect
        // the next one.
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "boot-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(EngineHost.PersistentDataPath);
        EngineHost.Reset();
        if (sDownloadedLokakit != null)
        {
            File.WriteAllText(Path.Combine(EngineHost.PersistentDataPath, "Lokakit.dat"), sDownloadedLokakit);
        }
        // The builder runs when the scene loads; the child "Scene Initialization" goes under the
        // root before SceneInitializer is added.
        EngineHost.RegisterScene("Initializer", () =>
        {
            GameObject pRoot = new GameObject("SceneInitializer");
            pRoot.AddComponent<RenrenorCoroutineTrees>();
            new GameObject("Scene Initialization").transform.SetParent(pRoot.transform);
            m_pInitializer = pRoot.AddComponent<SceneInitializer>();
            m_pInitializer.m_bTest = bTest;
        });
        EngineHost.RegisterScene("Preloader", () => { });
        SceneManager.LoadScene("Initializer");
    }

    [Fact]
    public void Boot_runs_the_init_tree_and_the_loading_steps_and_reaches_the_preloader()
    {
        // Set to -1 first, so that reading 300 afterwards proves the boot set it.
        Screen.sleepTimeout = -1;
        Boot(null);
        EngineHost.Step(1f / 60f);
        // The expected string embeds Application.platform as its integer value between fixed
        // parts.
        Assert.Equal("1.2." + (int)Application.platform + "-1.0.0", m_pInitializer.GetCi());

        Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "Preloader", 10, 1f / 60f));
        Assert.Equal(300, Screen.sleepTimeout);
        Assert.Equal(Application.systemLanguage, Lokaki.GetUsingLanguage());
    }

    [Fact]
    public void In_test_mode_the_boot_completes_every_step_and_stays()
    {
        Boot(null, true);
        EngineHost.RunFrames(10, 1f / 60f);

        Assert.Equal("Initializer", Application.loadedLevelName);
        Assert.True(m_pInitializer.IsCompleted(SceneInitializer.LOAD_LIST.NGUI | SceneInitializer.LOAD_LIST.Lokakit | SceneInitializer.LOAD_LIST.SplashScreen));
    }

    [Fact]
    public void Boot_takes_a_valid_downloaded_language_table_and_skips_the_no_data_answer()
    {
        try
        {
            // A tab-separated table with the header row id, key, English; its row 160 replaces the
            // bundled text.
            Boot("id\tkey\tEnglish\n160\tLOC_GENERIC_ERROR\tDownloaded error");
            EngineHost.RunFrames(3, 1f / 60f);
            Assert.Equal("Downloaded error", Lokaki.GetText(160));

            // The bundled table is reloaded first, so text 160 after the second boot comes from
            // it: the no-data answer written as Lokakit.dat is not taken.
            Lokaki.SetLanguageDatabase(Resources.Load<TextAsset>("Lokakit").text, false);
            Boot(Defs.SERVER_RESPONSE_ERROR_NO_DATA);
            EngineHost.RunFrames(3, 1f / 60f);
            Assert.Equal("Error", Lokaki.GetText(160));
        }
        finally
        {
            Lokaki.SetLanguageDatabase(Resources.Load<TextAsset>("Lokakit").text, false);
        }
    }

    [Fact]
    public void Lokaki_gives_the_current_language_with_english_fallback_keys_and_tags()
    {
        try
        {
            Lokaki.SetCurrentLanguage(SystemLanguage.Portuguese);
            Assert.Equal("Você", Lokaki.GetText(275));
            Assert.Equal("Erro", Lokaki.GetText("DIALOG_HEADLINE_ERROR"));
            Lokaki.SetCurrentLanguage(SystemLanguage.French);
            // French has no entry for 275 here, so the English text is given; an unknown id gives
            // an empty string.
            Assert.Equal("You", Lokaki.GetText(275));
            Assert.Equal("", Lokaki.GetText(99999));
            Assert.False(Lokaki.HasText(99999));
            // Numeric tags are replaced by their text, while <Name> is left as it is.
            Assert.Equal("Ok: Error <Name>", Lokaki.ReplaceDynamicTags("<270>: <160> <Name>"));
        }
        finally
        {
            Lokaki.SetCurrentLanguage(SystemLanguage.English);
        }
    }

    [Fact]
    public void The_crash_log_managers_build_as_coroutine_managers()
    {
        Assert.True(typeof(ICoroutineManager).IsAssignableFrom(typeof(UnityCoroutineManager)));
        Assert.True(typeof(CoroutineManager).IsAbstract);
    }
}
