/**
 * @file AttemptLoginNode.cs
 * @brief Creates the login sequence through the coroutine trees.
 */
using Solmevio.CoroutineTrees;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;
using Solmevio.Patterns;

/** 
 * @class AttemptLoginNode
 * @brief Creates the login sequence through the coroutine trees.
 */
public class AttemptLoginNode : BaseCoroutineNode
{
    /// <summary>
    /// Context keys are public so later nodes, such as the account creation and sync nodes, read
    /// the values this node injects under them.
    /// </summary>
    public const string CONTEXT_KEY_HAS_ACCOUNT = "HasAccount";
    public const string CONTEXT_KEY_NEED_SYNCHRONIZATION = "NeedSynchronization";
    public const string CONTEXT_KEY_CONNECTION_DETECTED = "ConnectionDetected";
    protected bool m_bIsOnline = false;
    /// <summary>
    /// Nullable so ExecuteStep can tell an unfinished login (null) from a finished one; the wait
    /// loop ends once it holds true or false.
    /// </summary>
    protected bool? m_bNeedSync = null;
    private bool m_bAccountFound = false;

    protected bool m_bLoginError = false;

    public override string[] OutputContextVariables
    {
        get { return new string[3] { CONTEXT_KEY_HAS_ACCOUNT, CONTEXT_KEY_NEED_SYNCHRONIZATION, CONTEXT_KEY_CONNECTION_DETECTED }; }
    }

    public override string[] InputContextVariables
    {
        get { return new string[0]; }
    }

    public override string NodeDescription
    {
        get { return "Attempts to login to the game with the credentials of the device."; }
    }

    protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
    {
        // AttemptLogin runs synchronously and assigns m_bNeedSync before returning, so the loop
        // below sees a value at once and no frame is yielded.
        AttemptLogin();

        while (!m_bNeedSync.HasValue)
        {
            yield return null;
        }

        // A login that needs synchronization is reported as having no account found; both branches
        // report success, so the tree carries on and later nodes decide from the injected values.
        if (m_bNeedSync.Value == true)
        {
            m_bAccountFound = false;
            dNotifySuccess.Invoke("Attempted to Login Result: Account need of synchronization!");
        }
        else
        {
            m_bAccountFound = true;
            dNotifySuccess.Invoke("Attempted to Login Result: Account found doesn't need synchronization!");
        }

        base.InjectInContext(pContext, CONTEXT_KEY_HAS_ACCOUNT, m_bAccountFound);
        base.InjectInContext(pContext, CONTEXT_KEY_NEED_SYNCHRONIZATION, m_bNeedSync);
        // The connection flag is read from the web service's readiness at the moment the step
        // ends.
        base.InjectInContext(pContext, CONTEXT_KEY_CONNECTION_DETECTED, GameWebService.GetInstance().IsReady());
    }

    protected void AttemptLogin()
    {
        m_bNeedSync = false;

        // The saved parts are loaded first, so a device that has played before is not taken for a
        // new one.
        SaveDataManager.LoadSerializedData();

        // ProcessLogin's result becomes the sync flag: true means the account needs
        // synchronization.
        m_bNeedSync = PlayerDataManager.GetInstance().ProcessLogin();

        m_bAccountFound = true;
    }

    /// <summary>
    /// Opens the country popup, with its close button hidden, only when player data exists and its
    /// CountryId is zero or negative, then yields each frame until the popup is closed and done
    /// animating.
    /// </summary>
    protected IEnumerator SelectCountry()
    {
        bool bForceSelectCountry = false;

        // PLAYERDATA IS ALWAYS VALID if we are in this flow.
        if (PlayerDataManager.GetData() != null)
        {
            int iCountry = PlayerDataManager.Data.ProfileData.CountryId;
            if (iCountry <= 0)
            {
                bForceSelectCountry = true;
            }
        }

        if (bForceSelectCountry)
        {
            SelectCountryPopup pPopup = UIPopupManager.OpenPopup<SelectCountryPopup>();

            if(pPopup != null)
            {
                pPopup.SetCloseButtonVisible(false);
                while (pPopup.IsOpen() || pPopup.IsAnimating())
                {
                    yield return null;
                }

                Debug.Log("blzz");
            }
        }
    }
}
