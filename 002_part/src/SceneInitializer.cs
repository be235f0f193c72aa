/**
 * @file SceneInitializer.cs
 * @brief Initialization of the game.
 */
using UnityEngine;
using Solmevio.Patterns;
using Solmevio.Trigger;
using Solmevio.Utils;
using Solmevio.Utils.Extensions;
using System;
using Solmevio.CoroutineTrees;
using UnityEngine.SceneManagement;
using Solmevio.Localization;

/**
 * @class SceneInitializer
 * @brief Initializes the game.
 */
public class SceneInitializer : SingletonComponent<SceneInitializer> 
{
    /// <summary>
    /// Flags enum: each item except None takes its own bit, so Complete can OR them together and
    /// test each one.
    /// </summary>
    public enum LOAD_LIST
    {
        None            = 0,
        NGUI            = 1 << 0,
        Lokakit         = 1 << 1,
        SplashScreen    = 1 << 2
    }

    protected LOAD_LIST  m_eLoaded;
    protected bool      m_bLoaded;

    public bool m_bTest;

    [SerializeField]
    protected GameObject m_pDontDestroyOnLoad = null;

    /**
     * Called right after the SceneInitializer code start running.
     * Starts a coroutine tree.
     */
    protected override void Awake() 
    {
        base.Awake();

        // Asks for 60 frames per second; the platform may still hold to a lower rate.
        Application.targetFrameRate = 60;

        RenrenorCoroutineTrees pRenrenorCoroutineTrees = FindObjectOfType<RenrenorCoroutineTrees>();

        if (pRenrenorCoroutineTrees != null)
        {
            // The callback runs when the tree finishes and loads the rest; Complete then hands
            // control to the preload scene.
            pRenrenorCoroutineTrees.ExecuteTree("Scene Initialization", "SceneInitializer", 
                ()=>
                {
                    InitSettings();
                    InitUI();
                    LoadLokaki();
                    LoadSplashScreen();
                }, 
            null);
        }

        // should go to the LAST object.
        if (m_pDontDestroyOnLoad != null)
        {
            // Keeps only this object alive across scene loads; the loads in the callback would
            // otherwise destroy it.
            DontDestroyOnLoad(m_pDontDestroyOnLoad);
        }
    }

    private void InitSettings()
    {
        Screen.sleepTimeout = 300;
    }

    /**
     * Generates the version of the game for this build.
     */
    public string GetCi()
    {
        int iPlatform = (int)Application.platform;
        // Example: SKU "abc", game version 12, platform value 11 and version name "rc" give
        // "abc.12.11-rc".
        return Defs.SKU + "."
            + Defs.GAME_VERSION_NUMBER + "."
            + iPlatform + "-"
            + Defs.VERSION_NAME;
    }

    void Start() 
    {
    }


    /**
     * Allow compatibility with editor.
     */
    protected void OnCompleteAll()
    {
        // With m_bTest set, the scene stays put once loading completes, so it can be checked in
        // the editor.
        if (!m_bTest)
        {
            Application.LoadLevel(ScenePreload.SCENE_PRELOAD);
        }
    }

    /**
     * Once loads.
     */
    public void Complete(LOAD_LIST eItem)
    {
        // Completing the same item twice is harmless, since the OR leaves its bit unchanged.
        m_eLoaded = m_eLoaded | eItem;
        
        LOAD_LIST[] vLoadValues = (LOAD_LIST[])Enum.GetValues(typeof(LOAD_LIST));

        for (int i = 0; i < vLoadValues.Length; i++)
        {
            LOAD_LIST e = vLoadValues[i];

            // ignore none
            if (e == LOAD_LIST.None)
                continue;

            // Returns as soon as any item other than None is still missing; only once all bits are
            // set does the code go on.
            if (!m_eLoaded.Has(e))
            {
                return;
            }
        }

        // m_bLoaded makes sure OnCompleteAll is scheduled just once, even if Complete runs again
        // after everything is loaded.
        if (!m_bLoaded)
        {
            m_bLoaded = true;

            Scheduler.Execute(
                OnCompleteAll,
                null
            );
        }
    }

    public bool IsCompleted(LOAD_LIST eItem)
    {
        return m_eLoaded.Has(eItem);
    }

    /**
     * Initialize Input and NGUI.
     */
    protected void InitUI()
    {
        Complete(LOAD_LIST.NGUI);
    }

    protected void LoadLokaki()
    {
        if (GameDataDownloader.IsDownloadFromServer())
        {
            string sFileName = GameDataDownloader.FILES.Lokakit.ToString() + ".dat";

            string sData = FileUtility.LoadFile(sFileName);

            // Downloaded data that fails the check is skipped, and the language database keeps
            // whatever it already held.
            if (GameDataDownloader.IsValidDownlodedData(sData))
            {
                Lokaki.SetLanguageDatabase(sData, false);
            }
        }
        else
        {
            // May not download!
            // Let it be loaded as a TextAsset
        }

        // The current language is set whether or not a downloaded database was loaded.
        Lokaki.SetCurrentLanguage(GameSaverUtility.GetLanguage());

        Complete(LOAD_LIST.Lokakit);
    }

    protected void LoadSplashScreen()
    {
        Complete(LOAD_LIST.SplashScreen);
    }
}
