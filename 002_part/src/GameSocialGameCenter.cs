/*
 * Static helpers for the Game Center account report whether the player is signed in, switch the
 * sign-in state and open the achievement and leaderboard views. A toggle either starts a login
 * under a loading indicator or asks for confirmation before logging out. The matching callback
 * closes the indicator, raises the state-change trigger on success and shows a result popup with
 * the name and error filled in.
 */
using Solmevio.Localization;
using Solmevio.Social.GameCenter;
using Solmevio.Trigger;
using UnityEngine;

public abstract class GameSocialGameCenter
{
	protected GameSocialGameCenter(){}
	
	
	/// <summary>
	/// True only when a Game Center object exists and reports itself authenticated; a missing
	/// object counts as logged out.
	/// </summary>
	public static bool IsLoggedIn()
	{
		bool bLogIn = false;
		RenrenorSocialGameCenter pGameCenter = RenrenorDirect.GameCenter;
        if (pGameCenter != null)
		{
			if (pGameCenter.IsAuthenticated())
			{
				bLogIn = true;
			}
		}
		else
		{
			bLogIn = false;
		}
		
		return bLogIn;

	}
	
	
	public static void ToggleGameCenterLoggedState()
	{
		RenrenorSocialGameCenter pGameCenter = RenrenorDirect.GameCenter;
		if (pGameCenter != null)
		{
			if (!pGameCenter.IsAuthenticated())
			{
				// Both callbacks pass this same key string to CloseLoading, so all three must stay
				// identical or the indicator will not close.
				Loading.ShowLoading("GameUtility.ToggleGameCenterLoggedState");
				pGameCenter.LogIn(OnToggleGameCenterLoggedStateLogIn);
			}
			else
			{
				string username =  GetGameCenterName();
				string sMessage = Lokaki.GetText("DIALOG_LOGOUT_GAMECENTER_MSG").Replace("<Name>", username);
				// The logout starts only if the player confirms; cancelling leaves the state
				// untouched.
				GenericPopup.SpawnYesCancel(username, sMessage, null, null, 
					delegate
					{
						pGameCenter.LogOut(OnToggleGameCenterLoggedStateLogOut);
					}	);
			}
		}
	}
	
	protected static void OnToggleGameCenterLoggedStateLogIn(string sErrorLog)
	{
		Loading.CloseLoading("GameUtility.ToggleGameCenterLoggedState");
		
		string sHeadline		= "";
		string sMessage			= "";
		
		// A null or empty error log means success, and only then is the state-change trigger
		// raised, here with true for logged in.
		if (string.IsNullOrEmpty(sErrorLog))
		{
			RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnChangeGameCenterState, true);

			sHeadline	= GetGameCenterName();
			sMessage	= Lokaki.GetText("DIALOG_LOGIN_GAMECENTER_SUCCESS");
		}
		else
		{
			sMessage	= Lokaki.GetText("DIALOG_LOGIN_GAMECENTER_FAIL");
			sHeadline	= Lokaki.GetText("DIALOG_HEADLINE_ERROR");
		}
		
		sMessage = sMessage.Replace("<Name>", GetGameCenterName());
		// On success the log is null or empty, so any <Error> placeholder is removed from the
		// text.
		sMessage = sMessage.Replace("<Error>", sErrorLog);
		GenericPopup.SpawnConfirm(sHeadline, sMessage);
	}
	
	protected static void OnToggleGameCenterLoggedStateLogOut(string sErrorLog)
	{
		Loading.CloseLoading("GameUtility.ToggleGameCenterLoggedState");
		
		string sHeadline		= "";
		string sMessage			= "";
		
		// Same steps as the login callback, but the trigger is raised with false.
		if (string.IsNullOrEmpty(sErrorLog))
		{
			RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnChangeGameCenterState, false);
			
			sHeadline	= GetGameCenterName();
			sMessage	= Lokaki.GetText("DIALOG_LOGOUT_GAMECENTER_SUCCESS");
		}
		else
		{
			sMessage	= Lokaki.GetText("DIALOG_LOGOUT_GAMECENTER_FAIL");
			sHeadline	= Lokaki.GetText("DIALOG_HEADLINE_ERROR");
		}
		
		sMessage = sMessage.Replace("<Name>", GetGameCenterName());
		sMessage = sMessage.Replace("<Error>", sErrorLog);
		GenericPopup.SpawnConfirm(sHeadline, sMessage);
	}

    public static void ShowAchievements()
    {
        if (RenrenorDirect.GameCenter != null)
        {
            RenrenorDirect.GameCenter.ShowAchievements();
        }
    }

    public static void ShowLeaderboards()
    {
        if (RenrenorDirect.GameCenter != null)
        {
            // The leaderboard view opens on the longest-distance board id taken from the server
            // definitions.
            string sLongestDistanceId   = GameServerDefs.GetData().GetLongestDistanceId();
            RenrenorDirect.GameCenter.ShowLeaderboards(sLongestDistanceId);
        }
    }
	
	public static string GetGameCenterName()
	{
		return Lokaki.GetText("NAME_GAMECENTER");
    }

}
