/*
 * Talks to the game's web server. Awake reads the XML settings resource into the server-list
 * address, the connect timeout and the signing options, and lists the actions that may not run
 * offline. Start then connects using those values, so they must already be loaded by then. Each
 * Call* method names one server action and passes it to Call with its parameters as name/value
 * pairs. Call builds the request data and hands it to CallWebServer.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Solmevio.Web;

/// <summary>
/// The game's web service: its configuration and server-list address come from the settings file
/// GameSettings/WebServiceConfig; one Call method a server action.
/// </summary>
public class GameWebService : RenrenorGameWebServiceBase
{
	public const string CONFIG_RESOURCE = "GameSettings/WebServiceConfig";

	protected string m_sServerListUrl = string.Empty;
	protected int m_iConnectTimeout = 5;

	public static new GameWebService GetInstance()
	{
		// The cast throws InvalidCastException if the base's instance is not a GameWebService.
		return (GameWebService)RenrenorWebServiceBase.GetInstance();
	}

	protected override void Awake()
	{
		base.Awake();
		LoadConfig();

		// Offline, these actions fail at once; any other (saving progress) is dropped unsent, with no callback.
		m_lListOfActionsNotAllowedOffline.AddRange(new string[]
		{
			"RequestSettingsChangedDates", "ProcessVerifyAccountSynchronization", "ProcessVerifyPlayerSyncFacebook",
			"ProcessFacebookFriends", "ProcessAddLeaderboardScore", "RequestPlayerPendingRewards",
			"ProcessCollectReward", "RequestPlayerNotifications", "ProcessReceiptValidation"
		});
	}

	protected void Start()
	{
		Connect(null);
	}

	protected void LoadConfig()
	{
		TextAsset pAsset = Resources.Load<TextAsset>(CONFIG_RESOURCE);
		if (pAsset == null)
		{
			// Without the settings file there is no server list to connect to, so Awake fails here
			// rather than Connect later using an empty address.
			throw new ServerNotWellConfiguredException("missing settings file " + CONFIG_RESOURCE);
		}
		XmlDocument pDoc = new XmlDocument();
		pDoc.LoadXml(pAsset.text);
		XmlElement pRoot = pDoc.DocumentElement;
		// Every element read here is required. A missing one makes the indexer return null, and
		// reading InnerText then throws. A non-numeric ConnectTimeout makes int.Parse throw
		// FormatException.
		m_sServerListUrl = pRoot["ServerListUrl"].InnerText;
		m_iConnectTimeout = int.Parse(pRoot["ConnectTimeout"].InnerText);
		// Only the exact text "1" turns signing on; "true" or " 1" leave it off.
		m_pConfig.bSignedRequestEnabled = pRoot["SignedRequestEnabled"].InnerText == "1";
		m_pConfig.sSignatureKey = pRoot["SignatureKey"].InnerText;

		// The client id ("ci") names this build to the server and picks its settings path.
		SceneInitializer pInitializer = SceneInitializer.GetInstance();
		// Without a SceneInitializer, requests are sent with no "ci" default parameter.
		if (pInitializer != null)
		{
			m_pConfig.lDefaultParams["ci"] = pInitializer.GetCi();
		}
	}

	/// <summary>
	/// True while a connection attempt (server list, then its test) is under way.
	/// </summary>
	public bool IsConnecting()
	{
		return m_bTryingConnect;
	}

	/// <summary>
	/// Selects and tests a server from the configured server list, unless connected or connecting;
	/// dOnDone (may be null) gets whether the service is ready.
	/// </summary>
	public void Connect(Action<bool> dOnDone)
	{
		// While an attempt is under way, dOnDone is called at once with the current readiness, not
		// with that attempt's result.
		if (IsReady() || m_bTryingConnect)
		{
			if (dOnDone != null)
			{
				dOnDone(IsReady());
			}
			return;
		}
		TryConnect(m_sServerListUrl, string.Empty, m_iConnectTimeout,
			() => { if (dOnDone != null) dOnDone(true); },
			(string sError) =>
			{
				Debug.LogWarning("[GameWebService] " + sError);
				if (dOnDone != null) dOnDone(false);
			});
	}

	protected RenrenorWebRequest Call(string sAction, RenrenorWebRequestCallback dCallback, bool bAutoRetry, params string[] vParams)
	{
		RenrenorWebRequestData pData = new RenrenorWebRequestData();
		pData.sAct = sAction;
		pData.bAutoRetry = bAutoRetry;
		pData.iMaxAttempt = bAutoRetry ? 3 : 0;
		// vParams holds name, value, name, value, and so on; ("score", "120") sets
		// lParams["score"] to "120". An odd last element has no value and is skipped, and a
		// repeated name keeps its last value.
		for (int i = 0; i + 1 < vParams.Length; i += 2)
		{
			pData.lParams[vParams[i]] = vParams[i + 1];
		}
		return CallWebServer(pData, dCallback);
	}

	public RenrenorWebRequest CallRequestSettingsChangedDates(RenrenorWebRequestCallback dCallback)
	{
		return Call("RequestSettingsChangedDates", dCallback, true);
	}

	public RenrenorWebRequest CallProcessSavePlayerProgress(int iPlayerId, string sSaveData, RenrenorWebRequestCallback dCallback)
	{
		return Call("ProcessSavePlayerProgress", dCallback, true, "player_id", iPlayerId.ToString(), "save_data", sSaveData);
	}

	public RenrenorWebRequest CallProcessVerifyAccountSynchronization(int iPlayerId, string sSaveData, RenrenorWebRequestCallback dCallback)
	{
		return Call("ProcessVerifyAccountSynchronization", dCallback, true, "player_id", iPlayerId.ToString(), "save_data", sSaveData);
	}

	public RenrenorWebRequest CallProcessVerifyPlayerSyncFacebook(int iPlayerId, string sSaveData, RenrenorWebRequestCallback dCallback)
	{
		return Call("ProcessVerifyPlayerSyncFacebook", dCallback, true, "player_id", iPlayerId.ToString(), "save_data", sSaveData);
	}

	public RenrenorWebRequest CallProcessFacebookFriends(int iPlayerId, string sFriendsJson, RenrenorWebRequestCallback dCallback)
	{
		return Call("ProcessFacebookFriends", dCallback, true, "player_id", iPlayerId.ToString(), "friends", sFriendsJson);
	}

	public RenrenorWebRequest CallProcessAddLeaderboardScore(int iScore, RenrenorWebRequestCallback dCallback)
	{
		// Sent without auto retry, as are the reward collection and the receipt validation calls.
		return Call("ProcessAddLeaderboardScore", dCallback, false, "score", iScore.ToString());
	}

	public RenrenorWebRequest CallRequestPlayerPedingRewards(RenrenorWebRequestCallback dCallback)
	{
		return Call("RequestPlayerPendingRewards", dCallback, true);
	}

	public RenrenorWebRequest CallProcessCollectReward(int iRewardId, RenrenorWebRequestCallback dCallback)
	{
		return Call("ProcessCollectReward", dCallback, false, "reward_id", iRewardId.ToString());
	}

	public RenrenorWebRequest CallRequestPlayerNotifications(RenrenorWebRequestCallback dCallback)
	{
		return Call("RequestPlayerNotifications", dCallback, true);
	}

	public RenrenorWebRequest CallProcessReceiptValidation(string sPlayerId, string sStoreType, string sReceiptJson, string sSandbox, RenrenorWebRequestCallback dCallback)
	{
		return Call("ProcessReceiptValidation", dCallback, false, "player_id", sPlayerId, "store_type", sStoreType, "receipt", sReceiptJson, "sandbox", sSandbox);
	}
}
