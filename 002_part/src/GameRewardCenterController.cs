/*
 * Keeps the shared RewardManager in step with the player's pending rewards on the server and runs
 * the collect round trip. RequestUpdate fetches the pending rewards; its callback loads them as
 * GameRewardData, or passes null when the request fails. A collect begins when the
 * OnItemCollectStart trigger fires with a GameRewardData. RequestCollect then sends that reward's
 * id, and OnRequestCollect reads the id back from the request to tell the reward whether the
 * collect succeeded or was cancelled. Start registers the trigger and OnDestroy clears the manager
 * and removes the registrations.
 */
using UnityEngine;
using Solmevio.Web;
using Solmevio.RewardCenter;
using Solmevio.Patterns;
using Solmevio.Trigger;

public class GameRewardCenterController : SingletonComponent<GameRewardCenterController>
{
    public static void SetEnabled(bool bEnable)
    {
        if (bEnable)
        {
            if (GameRewardCenterController.GetInstance() == null)
            {
                GameObject pGameObject = new GameObject("GameRewardCenterController");
                pGameObject.AddComponent<GameRewardCenterController>();
            }
        }
        else if (GameRewardCenterController.GetInstance() != null)
        {
            GameObject.Destroy(GameRewardCenterController.GetInstance().gameObject);
        }
    }

    protected void Start()
    {
        // The trigger is registered in Start, so an OnItemCollectStart fired before this component
        // starts is not heard.
        RenrenorTriggerManager.AddEvent(REWARD_EVENT.OnItemCollectStart, OnItemCollectStart);
    }
    
    protected void OnDestroy()
    {
        RewardManager.GetInstance().Clear();
        RenrenorTriggerManager.RemoveEvent(this);
    }

    public void RequestUpdate()
    {
        GameWebService.GetInstance().CallRequestPlayerPedingRewards(OnRequestUpdate);
    }

    protected void OnRequestUpdate(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse)
    {
        if (pResponse.Passed())
        {
            Solmevio.JSON.JsonObjectHelper pObjectResult = RenrenorGameWebServiceBase.GetJsonObjectResponse(pResponse);
            System.Collections.ArrayList lResult = pObjectResult.ToArray("result");
            RewardManager.GetInstance().SetRewards<GameRewardData>(lResult);
        }
        else
        {
            // The cast picks the array overload for a null argument.
            RewardManager.GetInstance().SetRewards((RewardData[])null);
        }
    }

    public void RequestCollect(int iId)
    {
        GameWebService.GetInstance().CallProcessCollectReward(iId, OnRequestCollect);
    }

    public void OnRequestCollect(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse)
    {
        bool bSuccessRequest = pResponse.Passed();
        // The id comes from the request's "reward_id" parameter rather than the response. It stays
        // -1 when that key is missing or its value does not parse as an int.
        int iId = -1;
        if (pRequest.lParams.ContainsKey("reward_id")) int.TryParse(pRequest.lParams["reward_id"].ToString(), out iId);

        // If no reward matches the id (for example -1), the error below is logged and nothing is
        // collected or cancelled.
        RewardData pReward = RewardManager.GetInstance().GetReward(iId);
        if (pReward != null)
        {
            if (bSuccessRequest)
            {
                pReward.DoCollectSuccess();
            }
            else
            {
                pReward.DoCollectCancel();
            }
        }
        else
        {
            Debug.LogError("tried to Collect RewardItem with id " + iId + " not found!");
        }
    }

    protected void OnItemCollectStart(RenrenorTriggerEvent pEvent)
    {
        // Only a GameRewardData passed as the event's first parameter starts a collect; any other
        // parameter is ignored.
        GameRewardData pReward = pEvent.GetParam<GameRewardData>(0);
        if (pReward != null)
        {
            RequestCollect(pReward.GetId());
        }
    }
}
