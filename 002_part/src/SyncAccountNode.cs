/**
 * @file SyncAccountNode.cs
 * @brief Creates the sync account sequence through the coroutine trees.
 */
using UnityEngine;
using System.Collections;
using System;
using Solmevio.CoroutineTrees;
using Solmevio.Patterns;
using Solmevio.Web;
using System.Collections.Generic;
using Solmevio.Utils;

/**
 * @class SyncAccountNode
 * @brief Creates the sync account sequence through the coroutine trees.
 */
public class SyncAccountNode : BaseCoroutineNode
{
    /// <summary>
    /// Null until the sync callback runs; the nullable lets ExecuteStep wait for a reply and then
    /// read its result.
    /// </summary>
    protected bool? m_bOnSyncSuccessfull = null;
    [Tooltip("When true, timeout will yield a fail, instead of success.")]
    public bool m_bFailOnTimeout;

    public override string[] InputContextVariables
    {
        get { return new string[1] { AttemptLoginNode.CONTEXT_KEY_NEED_SYNCHRONIZATION }; }
    }

    public override string[] OutputContextVariables
    {
        get { return new string[0]; }
    }

    public override string NodeDescription
    {
        get { return "Synchronizes account information locally."; }
    }

    protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
    {
        // With no sync needed, as reported by the login node, the step succeeds without contacting
        // the server.
        if (!pContext.GetValue<bool>(AttemptLoginNode.CONTEXT_KEY_NEED_SYNCHRONIZATION))
        {
            dNotifySuccess.Invoke("Account already synchronized");
            yield break;
        }

        // Reset before each request so a result from an earlier run cannot end the wait.
        m_bOnSyncSuccessfull = null;
        PlayerDataManager.GetInstance().SyncAccount(
            delegate (RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse)
            {
                // Any reply counts as success except a failed response after which ProcessLogin
                // returns true; that case marks the sync as failed.
                m_bOnSyncSuccessfull = true;

                if (!pResponse.Passed())
                {
                    if (PlayerDataManager.GetInstance().ProcessLogin())
                    {
                        m_bOnSyncSuccessfull = false;
                    }
                }
            }
        );

        // m_bOnSyncSuccessfull will hold the state until timeout

        RenrenorStopwatch pStopWatch = new RenrenorStopwatch();
        pStopWatch.Start();

        while (m_bOnSyncSuccessfull == null)
        {
            // After 10 seconds with no reply, a first login fails; otherwise m_bFailOnTimeout
            // picks failure or success. A reply arriving later only sets the field.
            if (pStopWatch.GetTimePast() > 10f)
            {
                 if(GameUtility.IsFirstLogin())
                 {
                    dNotifyFailure.Invoke("Timeout");
                 }else if(m_bFailOnTimeout)
                 {
                    dNotifyFailure.Invoke("timeout: failed sync account");
                 }
                 else
                 {
                    dNotifySuccess.Invoke("timeout: skip sync account");
                 }
                yield break;
            }

            yield return null;
        }

        // False here comes only from the failed-response branch of the callback.
        if (m_bOnSyncSuccessfull.Value)
        {
            dNotifySuccess.Invoke("Synched with Success");
        }
        else
        {
            dNotifyFailure.Invoke("Synched not completed");
        }
    }
}
