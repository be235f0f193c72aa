/**
 * @file DownloadGameSettingsNode.cs
 * @brief Creates the click sequence to download the game settings through the coroutine trees.
 */
using UnityEngine;
using System.Collections;
using System;
using Solmevio.Trigger;
using Solmevio.CoroutineTrees;
using Solmevio.JSON;
using Solmevio.Patterns;
using Solmevio.Web;
using System.Collections.Generic;
using Solmevio.Localization;
using Solmevio.Utils;
using Solmevio.Utils.UnityPrefs;

/**
 * @class DownloadGameSettingsNode
 * @brief Creates the click sequence to download the game settings through the coroutine trees.
 */
public class DownloadGameSettingsNode : BaseCoroutineNode
{
    /// <summary>
    /// Set in the inspector: when true, a save error injects NoAskRestart into the context and
    /// shows an error popup before the step fails.
    /// </summary>
    public bool m_bShowCustomError;
    /// <summary>
    /// Null while the download runs; set by the downloader's completion callback to whether it
    /// completed.
    /// </summary>
    protected bool? m_bDownloadedData = null;
    
    public override string[] InputContextVariables
    {
        get { return new string[1] { AttemptLoginNode.CONTEXT_KEY_CONNECTION_DETECTED }; }
    }

    public override string NodeDescription
    {
        get { return "Downloads the GameSettings from the server."; }
    }

    public override string[] OutputContextVariables
    {
        get { return new string[0]; }
    }

    public override void ClearNode()
    {
        base.ClearNode();
        m_bDownloadedData = null;

    }


    protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
    {
        RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnDataDownloadStart);          

        // The FirstLogin pref defaults to true and is cleared by the preload scene once its tree
        // succeeds, so only devices that have never finished loading reach the mandatory branch.
        bool bFirstLogin = PlayerPrefsX.GetBool(ScenePreload.FirstLoginPrefsKey, true);

        // Without a ready web service, a first login fails the step; any later login succeeds
        // without downloading.
        if (bFirstLogin && !GameWebService.GetInstance().IsReady())
        {
            dNotifyFailure.Invoke("Failed to download the GameSettings data! It is mandatory since it is the first login");
            yield break;
        }
        else if (!GameWebService.GetInstance().IsReady())
        {
            dNotifySuccess.Invoke("Success, However It won't download new content right now, since WS Is not Ready!");
            yield break;
        }

        // The changed-dates request comes first; its response handler starts the actual download,
        // whose result ends the wait loop below.
        GameWebService.GetInstance().CallRequestSettingsChangedDates(OnRequestSettingsChangedDatesResponse);

        while (!m_bDownloadedData.HasValue)
            yield return null;

        if (m_bDownloadedData.Value == true)
        {
            if (GameDataDownloader.GetInstance().HasSaveError())
            {
                if (m_bShowCustomError)
                {
                    // The preload scene's failure handler looks for a NoAskRestart key in its tree
                    // container and, when present, restarts without asking the player.
                    base.InjectInContext(pContext, "NoAskRestart", true);
                    GenericPopup pPopup = GenericPopup.SpawnConfirm(Lokaki.GetText(160), Lokaki.GetText(284), Lokaki.GetText(270));     //LOC_GENERIC_ERROR :::::  LOC_GAMEDATA_SAVE_EXCEPTION Go to Options, delete the game data and retry later. ::::: Ok

                    // The failure is reported only after the popup has closed.
                    yield return new WaitForRenrenorPanelCloseAnimation(pPopup);
                }

                dNotifyFailure.Invoke("Error: save exception ocurred");
            }
            else
            {
                dNotifySuccess.Invoke("Successfully downloaded the GameSettings data!");
            }
        }
        else
        {
            dNotifyFailure.Invoke("Failed to download the GameSettings data!");
        }
    }

    /// <summary>
    /// Whatever the response, the downloader receives a change-date object (null when the request
    /// failed or its JSON could not be read) and the download then starts, so the wait in
    /// ExecuteStep ends once the download coroutine reports back.
    /// </summary>
    protected void OnRequestSettingsChangedDatesResponse(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse)
    {
        if (pResponse.Passed())
        {
            JsonObjectHelper jsonResult = RenrenorGameWebServiceBase.GetJsonObjectResult(pResponse);
            if (jsonResult == null)
            {
                Debug.LogError("Could not convert settings changed dates. Response: " + pResponse.sResponse);
                GameDataDownloader.GetInstance().SetFileChangeDate(null);
            }
            else
            {
                GameDataDownloader.GetInstance().SetFileChangeDate(jsonResult);
            }
        }
        else
        {
            GameDataDownloader.GetInstance().SetFileChangeDate(null);
        }

        // The callback's bCompleted becomes the step's result: true leads on to the save-error
        // check, false fails the step.
        StartCoroutine(GameDataDownloader.GetInstance().InitDownloadCoroutine((bool bCompleted) =>
        {
            m_bDownloadedData = bCompleted;
        }));
    }
}
