/*
 * Creates or destroys one notification controller object on request and refreshes the shared
 * NotificationManager from the web service. RequestUpdate asks for the player's notifications. Its
 * callback fills the manager with GameNotificationItem entries parsed from the response's "result"
 * array, or passes a null list when the request did not pass. When the controller is destroyed, it
 * clears the manager and removes its own trigger registrations.
 */
using UnityEngine;
using Solmevio.Web;
using Solmevio.NotificationCenter;
using Solmevio.Patterns;
using Solmevio.Trigger;

public class GameNotificationController : SingletonComponent<GameNotificationController>
{
    public static void SetEnabled(bool bEnable)
    {
        if (bEnable)
        {
            // A new object is created only when no instance exists, so enabling it several times
            // still leaves a single controller.
            if (GameNotificationController.GetInstance() == null)
            {
                GameObject pGameObject = new GameObject("GameNotificationController");
                pGameObject.AddComponent<GameNotificationController>();
            }
        }
        else if (GameNotificationController.GetInstance() != null)
        {
            GameObject.Destroy(GameNotificationController.GetInstance().gameObject);
        }
    }

    protected void OnDestroy()
    {
        NotificationManager.GetInstance().Clear();
        RenrenorTriggerManager.RemoveEvent(this);
    }

    public void RequestUpdate()
    {
        GameWebService.GetInstance().CallRequestPlayerNotifications(OnRequestUpdate);
    }

    protected void OnRequestUpdate(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse)
    {
        if (pResponse.Passed())
        {
            Solmevio.JSON.JsonObjectHelper pObjectResult = RenrenorGameWebServiceBase.GetJsonObjectResponse(pResponse);
            System.Collections.ArrayList lResult = pObjectResult.ToArray("result");
            NotificationManager.GetInstance().SetNotifications<GameNotificationItem>(lResult);
        }
        else
        {
            // A typed null variable is passed so the call binds to the array-taking overload.
            GameNotificationItem[] lEmpty = null;
            NotificationManager.GetInstance().SetNotifications(lEmpty);
        }
    }
}
