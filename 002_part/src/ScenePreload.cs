/**
 * @file ScenePreload.cs
 * @brief All the logic for the preload scene.
 */
using UnityEngine;
using System.Collections;
using Solmevio.Patterns;
using Solmevio.CoroutineTrees;
using System;
using Solmevio.Web;
using Solmevio.Utils;
using Solmevio.Utils.UnityPrefs;
using Solmevio.Social.Facebook;
using Solmevio.Trigger;
using UnityEngine.SceneManagement;
using Solmevio.Localization;
using UnityEngine.UI;

/// <summary>
/// Persistent singleton that drives the preload scene: each time that scene loads it runs the Scene
/// Preload coroutine tree, and on failure it restarts by going through the restarter scene back to
/// the preload scene.
/// </summary>
public class ScenePreload : SingletonComponent<ScenePreload> 
{
    public const string FirstLoginPrefsKey = "FirstLogin";

    public enum LOADING_STATES
    {
        NONE,
        READY,
        RESTART,
        DESTROYING
    }


    public static string SCENE_PRELOAD = "Preloader";
    public static string SCENE_MAIN_SCENE = "MainScene";
    public static string SCENE_RESTARTER = "Restarter";

    private LOADING_STATES m_eState = LOADING_STATES.NONE;
    /// <summary>
    /// One entry per LOADING_STATES value, so the array has four elements and stays in step if
    /// states are added.
    /// </summary>
    private int[] m_vStateProgress = new int[Enum.GetValues(typeof(LOADING_STATES)).Length];

    protected bool m_bIsOnline = false;
    protected bool m_bLoadFound = false;
    protected bool m_bNeedSync = false;

    protected float m_fTimeSpent = 0.0f;

    private ArrayList m_lServerIndexTested = new ArrayList();
    private int m_iMaxRetries = 2;
    private int m_iSelectServerAttempts = 0;

    private Scheduler.ScheduleInfo m_pTimeoutSc;
    private float m_fLastProgress;

    protected override void Awake()
    {
        base.Awake();

        // Kept across scene loads so OnLevelWasLoaded can react to both the preload and restarter
        // scenes.
        DontDestroyOnLoad(gameObject);
    }

    protected void OnLevelWasLoaded()
    {
        // The DESTROYING check stops an instance that is already being torn down by the restarter
        // path from starting a new tree.
        if (Application.loadedLevelName == SCENE_PRELOAD && m_eState != LOADING_STATES.DESTROYING)
        {
            // The tree starts once the web service's connection attempt has ended, connected or not.
            if (GameWebService.GetInstance().IsConnecting())
            {
                // _WaitForConnection calls this method again once connecting has ended, so the
                // tree is started from that later call.
                StartCoroutine(_WaitForConnection());
                return;
            }

            RenrenorCoroutineTrees pRenrenorInitialization = FindObjectOfType<RenrenorCoroutineTrees>();         

            if (pRenrenorInitialization != null)
            {
                // allows transition between coroutines when preload scene is reloaded
                // i.e. retry, handle boot errors
                if (pRenrenorInitialization.IsTreeExecuting("Scene Preload"))
                {
                    pRenrenorInitialization.InterruptTreeExecution("Scene Preload");
                }

                RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnStartLoadingMainMenu);

                pRenrenorInitialization.ExecuteTree("Scene Preload", "ScenePreload",
                    () =>   
                    {      
                        // no errors occurred

                        bool bFirstTime = PlayerPrefsX.GetBool(FirstLoginPrefsKey, true);
                        // Clearing FirstLogin here, only after a fully successful tree, keeps the
                        // settings download mandatory until one boot completes.
                        if (bFirstTime)
                        {              
                            PlayerPrefsX.SetBool(FirstLoginPrefsKey, false);
                        }

                        // The store starts with the downloaded shop and IAP data, then the queued receipts are validated.
                        if (RenrenorDirect.Store != null)
                        {
                            RenrenorDirect.Store.Initialize(RenrenorStoreConfigHelper.GenerateRenrenorStoreConfig(), (bError, sMessage) => RenrenorDirect.Store.ValidateAllPurchases());
                        }
                        
                        // The notification and reward centres start with the main menu and ask the server for an update.
                        GameNotificationController.SetEnabled(true);
                        GameNotificationController.GetInstance().RequestUpdate();
                        GameRewardCenterController.SetEnabled(true);
                        GameRewardCenterController.GetInstance().RequestUpdate();

                        RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnEndLoadingMainMenu);
                    },
                    () =>   
                    {
                        // crash handle
                        bool bAskRestart = true;

                        // NoAskRestart is the key the settings download node injects after a save
                        // error; when it is present the game restarts without the confirmation
                        // popup.
                        if (pRenrenorInitialization.GetTreeContainer().ContainsKey("NoAskRestart"))
                        {
                            bAskRestart = false;
                        }

                        if (bAskRestart)
                        {
                            AskRestart();
                        }
                        else
                        {
                            Restart();
                        }
                    },
                null);
            }
        }
        else if (Application.loadedLevelName == SCENE_RESTARTER)
        {
            // Destroying this instance and reloading the preload scene starts the boot again from
            // the preload scene; the state is set to DESTROYING so this object ignores any further
            // level loads before it is gone.
            Destroy(this.gameObject);

            Application.LoadLevel(SCENE_PRELOAD);
            m_eState = LOADING_STATES.DESTROYING;
        }
    }

    /// <summary>
    /// Polls the web service once per frame and re-enters OnLevelWasLoaded when it stops
    /// connecting, whether or not it connected.
    /// </summary>
    protected IEnumerator _WaitForConnection()
    {
        while (GameWebService.GetInstance().IsConnecting())
        {
            yield return null;
        }
        OnLevelWasLoaded();
    }

    protected void AskRestart()
    {
        string sTitle = Lokaki.GetText(520);
        string sDescription = Lokaki.GetText(521);
        string sConfirm = Lokaki.GetText(522);

        GenericPopup pPopup = GenericPopup.SpawnConfirm(sTitle, sDescription, sConfirm);

        // Restart runs only when the popup closes, so the player must dismiss it before the game
        // reloads.
        pPopup.SetOnCloseDelegate(
            delegate()
            {
                Restart();
            }
        );

        pPopup.Open();
    }

    public void SetOnlineStatus(bool bOnline)
    {
        m_bIsOnline = bOnline;
    }

    public LOADING_STATES GetState()
    {
        return m_eState;
    }

    // ======================================================================================
    // restart
    // ======================================================================================

    protected void Restart()
    {
        // A reconnect is started if the web service is not ready, so the next preload run may find
        // it connecting and wait for it.
        if (!GameWebService.GetInstance().IsReady())
        {
            GameWebService.GetInstance().Connect(null);
        }
        
        RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnGameRestart);

        // Loading the restarter scene triggers the restarter branch of OnLevelWasLoaded, which
        // then returns to the preload scene.
        SceneManager.LoadScene(SCENE_RESTARTER);
    }
}
