/**
 * @file CreateAccountNode.cs
 * @brief Creates the create account click sequence through the coroutine trees.
 */
using UnityEngine;
using System.Collections;
using System;
using Solmevio.CoroutineTrees;
using Solmevio.Patterns;
using Solmevio.Web;
using System.Collections.Generic;

/**
 * @class CreateAccountNode
 * @brief Creates the create account click sequence through the coroutine trees.
 */ 
public class CreateAccountNode : BaseCoroutineNode
{
    /// <summary>
    /// Null until the login window reports completion; the wait loop in ExecuteStep ends when this
    /// gains a value or the error flag is set.
    /// </summary>
    protected bool? m_bAccountCreated = null;
    protected bool m_bCreatedAccountError = false;
    protected bool m_bIsOnline = false;

    public override string[] InputContextVariables
    {
        get { return new string[1] { AttemptLoginNode.CONTEXT_KEY_HAS_ACCOUNT }; }
    }

    public override string[] OutputContextVariables
    {
        get { return new string[0]; }
    }

    public override string NodeDescription
    {
        get { return "Creates an account using the deivce's credentials."; }
    }

    /// <summary>
    /// Resets the completion and error flags so the node waits afresh if the tree runs it again.
    /// </summary>
    public override void ClearNode()
    {
        base.ClearNode();
        m_bAccountCreated = null;
        m_bCreatedAccountError = false;
        m_bIsOnline = false;
    }

    protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
    {
        m_bIsOnline = pContext.GetValue<bool>(AttemptLoginNode.CONTEXT_KEY_CONNECTION_DETECTED);

        // An existing account ends the step at once; a missing account without a ready web service
        // fails, since creation needs the server.
        if (pContext.GetValue<bool>(AttemptLoginNode.CONTEXT_KEY_HAS_ACCOUNT))
        {
            dNotifySuccess.Invoke("Account found, none to create");
        }
        else if (!GameWebService.GetInstance().IsReady())
        {
            dNotifyFailure.Invoke("No Connection with the server!");
        }
        else
        {
            LoginWindow pWindow = UIWindowManager.OpenWindow<LoginWindow>();
            // CreateAccount is handed to the window as its finish callback; calling it sets
            // m_bAccountCreated and releases the second wait loop.
            pWindow.SetOnLoginFinished(CreateAccount);

            // This first loop only lets the window finish its opening animation before waiting for
            // the result.
            while (UIWindowManager.GetWindow<LoginWindow>(false).IsAnimating())
            {
                yield return null;
            }

            while (m_bAccountCreated == null && !m_bCreatedAccountError)
            {
                yield return null;
            }
            
            if (m_bCreatedAccountError)
            {
                dNotifyFailure.Invoke("Error creating account!");
            }
            else if (m_bAccountCreated.HasValue && m_bAccountCreated.Value)
            {
                dNotifySuccess.Invoke("Account successfully created!");
            }
        }
    }

    protected void OnCreateAccount()
    {
        m_bAccountCreated = true;
    }

    /// <summary>
    /// Public entry point the login window calls when it finishes; it forwards to OnCreateAccount.
    /// </summary>
    public void CreateAccount()
    {
        OnCreateAccount();
    }
}
