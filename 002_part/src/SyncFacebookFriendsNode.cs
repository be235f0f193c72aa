/**
 * @file SyncFacebookFriendsNode.cs
 * @brief Creates the sync facebook friends sequence through the coroutine trees.
 */
using UnityEngine;
using System.Collections;
using System;
using Solmevio.CoroutineTrees;
using Solmevio.Patterns;
using Solmevio.Web;
using System.Collections.Generic;
using Solmevio.Social.Facebook;

/**
 * @class SyncFacebookFriendsNode
 * @brief Creates the sync facebook friends sequence through the coroutine trees.
 */
public class SyncFacebookFriendsNode : BaseCoroutineNode {

    public override string[] InputContextVariables
    {
        get { return new string[0]; }
    }

    public override string NodeDescription
    {
        get { return "SyncFacebookFriendsNode"; }
    }

    public override string[] OutputContextVariables
    {
        get { return new string[0]; }
    }

    protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
    {
        // The nested coroutine ends in the same frame, so the step does not wait for the friends
        // request or its upload.
        yield return StartCoroutine(SyncFacebookFriends());
        
    }

    /// <summary>
    /// Receives the friend list fetched from Facebook and sends it to the server through
    /// PlayerDataManager; the last-get-friends counter is updated only when that upload passes.
    /// </summary>
    protected void OnRequestFbFriends(FBUserData[] vUserData)
    {
        PlayerDataManager.Instance.SyncFacebookFriends(
            vUserData,
            delegate (RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse)
            {
                if (pResponse.Passed())
                {
                    PlayerDataManager.Instance.UpdateLastGetFriendsCounter();
                }
            }
        );
    }

    protected IEnumerator SyncFacebookFriends()
    {
        // Friends are fetched only when the player data allows it, the web service is ready, a
        // Facebook module exists and is logged in, and the profile's Facebook id is not the empty
        // string; otherwise nothing happens.
        if (PlayerDataManager.Instance.MayGetFriends() &&
            RenrenorWebServiceBase.Instance.IsReady() && 
            RenrenorDirect.Facebook != null &&
            RenrenorDirect.Facebook.IsLogged() &&
            PlayerDataManager.Data.ProfileData.FbId != string.Empty)
        {
            RenrenorDirect.Facebook.GetFriendsModule().GetFriends(OnRequestFbFriends, true);
        }

        yield break;
    }
}
