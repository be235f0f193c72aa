using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Solmevio.Patterns;
using Solmevio.Utils;
using Solmevio.Trigger;
using Solmevio.Web;
using Solmevio.Social.Facebook;
using Solmevio.Social.GameCenter;
using Solmevio.JSON;
using Solmevio.Utils.UnityPrefs;

public class PlayerDataManager :  SingletonClass<PlayerDataManager>
{
    #region STATIC_ATRIBUTES

    private static Hashtable m_pPlayerCustomData;

    #endregion

    public PlayerDataManager(){
        ResolveSingleton();
    }

    protected bool m_bChanged;
    protected bool m_bFreshSession;
    protected bool m_bDailyQuestion;

    #region PREFS_CONSTANTS
    private static readonly string PREFS_CUSTOM_DATA_JSON = "PlayerCustomDataJson";
    
    
    #endregion

    #region INIT

    /// <summary>
    /// inits this instance
    /// </summary>
    private void Init()
    {        
        ObscuredInt.onCheatingDetected += OnCheatDetected;
        ObscuredLong.onCheatingDetected += OnCheatDetected;
        ObscuredString.onCheatingDetected += OnCheatDetected;

        RenrenorTriggerManager.AddEvent(Solmevio.RewardCenter.REWARD_EVENT.OnItemCollectFinish, OnItemCollectFinish);
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnResultsAnimationEnded, OnResultsAnimationEnded);
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnSyncAccountFinish, OnSyncAccountFinish);
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnTutorialCompleted, OnTutorialCompleted);
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnApplicationPause, OnApplicationPause);
    }

    /// <summary>
    /// Clears the instance.
    /// </summary>
    public static void ClearInstance()
    {
        if(PlayerDataManager.m_pInstance != null)
        {
            PlayerDataManager.m_pInstance.Clear(); 
        }

        PlayerDataManager.m_pInstance = null;
    }

    /// <summary>
    /// Clear this instance
    /// </summary>
    public void Clear()
    {
        ObscuredInt.onCheatingDetected -= OnCheatDetected;
        ObscuredLong.onCheatingDetected -= OnCheatDetected;
        ObscuredString.onCheatingDetected -= OnCheatDetected;

        RenrenorTriggerManager.RemoveEvent(this);
    }

    public  void ResolveSingleton() {

        if(PlayerDataManager.m_pInstance == null)
        {
            Init();
            PlayerDataManager.m_pInstance = this;
        }  
    }

    #endregion

    #region DATA
    /// <summary>
    /// Gets the data.
    /// </summary>
    /// <value>The data.</value>
    public static Profile Data {
        get { return Profile.Instance; }
    }

    /// <summary>
    /// Gets the data.
    /// </summary>
    /// <returns>The data.</returns>
    public static Profile GetData() {
        return Profile.Instance;
    }
    #endregion

    #region PLAYER MANAGEMENT
    /// <summary>
    /// Called when [save player progress].
    /// </summary>
    /// <param name="pRequest">The p request.</param>
    /// <param name="pResponse">The p response.</param>
    private void OnSavePlayerProgress(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse)
    {
        if (pResponse.Passed())
        {
        }
        else
        {
            #if DEBUG
            Debug.LogWarning("Could not save the player progress");
            #endif
        }
    }

    /// <summary>
    /// Saves the player progress.
    /// </summary>
    /// <param name="bSyncWithServer">If true, need to give it a time before the real save will happen. Its a time are used to avoid duplicate sends</param>
    public void SavePlayerProgress(bool bSyncWithServer = false)
    {
        m_bChanged = false;
        SaveDataManager.Save();

        if (bSyncWithServer)
        {
            //before do it be sure that the player is synched with server
            if (Data.ProfileData.PlayerId > 0)
            {
                //get save data
                string sSaveData = SaveDataManager.Serialize();
                if (SingletonComponent<RenrenorWebServiceBase>.HasInstance())
                {
                    GameWebService.GetInstance().CallProcessSavePlayerProgress(Data.ProfileData.PlayerId, sSaveData, new RenrenorWebRequestCallback(OnSavePlayerProgress));
                }
                else
                {
                    Debug.LogError("GameWebService has no instance");
                }

                //guarda o player_id para poder fazer o load no splash depois
                PlayerPrefs.SetInt("LoggedPlayerId", Data.ProfileData.PlayerId);
            }
            else
            {
                Debug.LogWarning("Could not save the player progress, because player is not synched with server yet. Call ");
            }
        }
    }

    public string GetAccountUid(){
        string sUid = string.Empty;   
        
        return sUid;
    }

    /// <summary>
    /// Gets the player identity.
    /// </summary>
    /// <returns>The player identity.</returns>
    public object GetPlayerIdentity(){
        Debug.LogWarning("TODO: GetPlayerIdentity()");
        return null;
    }

    /// <summary>
    /// Creates the account inside game
    /// </summary>
    public void CreateAccount(){
        Data.ProfileData.PlayerId = -1;

        RenrenorSocialGameCenter pRenrenorSocialGameCenter = RenrenorDirect.GameCenter;
        if (pRenrenorSocialGameCenter != null && pRenrenorSocialGameCenter.IsAuthenticated())
        {
            Data.ProfileData.Name = pRenrenorSocialGameCenter.GetPlayerName();
        }

        RenrenorTriggerManager.TriggerEvent("OnAccountCreated", null);
    }

    /// <summary>
    /// Processes the login.
    /// </summary>
    /// <returns><c>true</c>, if login was processed, <c>false</c> otherwise.</returns>
    public bool ProcessLogin(){
        
        bool bRequiredUpload = false;

        //IS FIRST EVER!
        if(Data.ProfileData.PlayerId == 0){
            #if DEBUG
            Debug.Log("Account not found. Create it");
            #endif
            CreateAccount();
            bRequiredUpload = true;
        }
        else if(Data.ProfileData.PlayerId == -1){
            bRequiredUpload = true;
            #if DEBUG
            Debug.Log("Account found. But not syched yet");
            #endif
        }
        else{
            #if DEBUG
            Debug.Log("Account found and already syched yet");
            #endif
        }

        return bRequiredUpload;
    }

    /// <summary>
    /// Logouts this player.
    /// </summary>
    public void Logout(){
        SaveDataManager.Clear();
    }
    #endregion

    #region SYNCH_ACCOUNT

    /// <summary>
    /// Called when [sync account].
    /// </summary>
    /// <param name="pRequest">The p request.</param>
    /// <param name="pResponse">The p response.</param>
    protected void OnSyncAccount(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse)
    {
        if (pResponse.Passed())
        {
            JsonObjectHelper nativeResponse = RenrenorGameWebServiceBase.GetJsonObjectResult(pResponse);
            if (nativeResponse.IsInitialized())
            {
                //SINCH IF MANDATORY TO APPLY SERVER STUFF LOCALLY
                if (nativeResponse.GetBool("mandatory") == true)
                {
                    #if DEBUG
                    Debug.Log("synch local data");
                    #endif
                    SaveDataManager.Load(MiniJSON.JsonEncode(nativeResponse.GetHastable("player_data")));
                }
                SetPlayerCustomData(nativeResponse.GetString("custom_data"));
                // The player's segment tags, in the server's list form.
                if (nativeResponse.ContainsKey("segment"))
                {
                    GameWebService.GetInstance().SetSegment(nativeResponse.GetString("segment"));
                }
                SavePlayerProgress();
            }
            
        }
    }

    /// <summary>
    /// Syncs the account.
    /// </summary>
    public void SyncAccount(RenrenorWebRequestCallback pCallback = null)
    {
        GameWebService.GetInstance().CallProcessVerifyAccountSynchronization(Data.ProfileData.PlayerId, SaveDataManager.Serialize(), (RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse) =>
        {
            OnSyncAccount(pRequest, pResponse);
            if(pCallback != null)
            {
                pCallback(pRequest, pResponse); 
            }
        });
    }

    public void SyncAccountWithFacebook(RenrenorWebRequestCallback pCallback = null)
    {
        if (RenrenorDirect.Facebook != null && RenrenorDirect.Facebook.IsLogged() && Data.ProfileData.FbId != string.Empty)
        {
            GameWebService.GetInstance().CallProcessVerifyPlayerSyncFacebook(Data.ProfileData.PlayerId, SaveDataManager.Serialize(), (RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse) =>
            {
                OnSyncAccount(pRequest, pResponse);
                if (pCallback != null)
                {
                    pCallback(pRequest, pResponse);
                }
            });
        }
        else
        {
            #if DEBUG
            Debug.LogWarning("Action not completed because palyer is not logged or with fbId correctly loaded");
            #endif
            if (pCallback != null)
            {
                pCallback(new RenrenorWebRequestData(), new RenrenorWebRequestResponse(string.Empty, string.Empty, RenrenorWebRequestResponseCode.NotPassed));
            }
        }
    }

    /// <summary>
    /// Syncs the player friends.
    /// </summary>
    /// <param name="friends">The friends.</param>
    public void SyncFacebookFriends(FBUserData[] friends, RenrenorWebRequestCallback pCallback = null)
    {
        System.Collections.ArrayList available_friends = new System.Collections.ArrayList();

        for (int i = 0; i < friends.Length; i++)
        {
            available_friends.Add(friends[i].ToHashtable());
        }

        GameWebService.GetInstance().CallProcessFacebookFriends(Data.ProfileData.PlayerId, MiniJSON.JsonEncode(available_friends),
            (RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse) => {
                if (pResponse.Passed())
                {
                    SingletonClass<PlayerDataManager>.Instance.UpdateLastGetFriendsCounter();
                }
                if (pCallback != null)
                {
                    pCallback(pRequest, pResponse);
                }
            });
    }

    public void FullFacebookSync(Action<bool> OnSyncCompleted)
    {
        //obtem os dados basicos do player como nome etc, antes de fazer o sync com o server
        RenrenorDirect.Facebook.GetPlayerFbInfo((int result, FBUserData pData) =>
        {
            if (result < 0)
            {
                OnSyncCompleted(false);                
            }
            else
            {
                Data.ProfileData.SetFacebookData(pData);
            
                SyncAccountWithFacebook((RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse) =>
                    {
                        if (pResponse.Passed())
                        {
                            RenrenorDirect.Facebook.GetFriendsModule().GetFriends((FBUserData[] vUserData) =>
                            {
                                SingletonClass<PlayerDataManager>.Instance.SyncFacebookFriends(vUserData, (RenrenorWebRequestData pRequestSyncFriends, RenrenorWebRequestResponse pResponseSyncFriends) =>
                                {
                                    if (pResponseSyncFriends.Passed())
                                    {
                                        OnSyncCompleted(true);
                                    }
                                    else
                                    {
                                        OnSyncCompleted(false);
                                    }
                                });
                            },true);
                        }
                        else
                        {
                            OnSyncCompleted(false);
                        }
                    });
            }
        }, "me");
    }

    public bool MayGetFriends()
    {
        DateTime dtCurrent = DateTime.UtcNow;
        long ticks = PlayerPrefsX.GetLong("FacebookLastGetFriendsKey");
        if (ticks > 0)
        {
            DateTime dtGetFriendsTime = new DateTime(ticks);

            int diffDays = (dtCurrent.Date - dtGetFriendsTime.Date).Days;

            int mayGetFrindsCoolDown = 1;
            if (mayGetFrindsCoolDown <= diffDays)
            {
                //allow to do the operation
                return true;
            }
            return false;
        }
        // never synced: nothing to wait for
        return true;
    }

    public void UpdateLastGetFriendsCounter()
    {
        PlayerPrefsX.SetLong("FacebookLastGetFriendsKey", DateTime.UtcNow.Ticks);
    }

    public void FullFacebookSync()
    {
    }

    #endregion

    #region PLAYER_CUSTOM_DATA
    /// <summary>
    /// Called when [player custom data updated].
    /// </summary>
    /// <param name="sJsonData">The json_data.</param>
    public static void SetPlayerCustomData(string sJsonData)
    {
        try
        {
            JsonObjectHelper pJsonObject = new JsonObjectHelper(sJsonData);
            if (pJsonObject.IsInitialized())
            {
                m_pPlayerCustomData = pJsonObject.ToHashtable();
                PlayerPrefs.SetString(PREFS_CUSTOM_DATA_JSON, sJsonData);
            }
        }
        catch (Exception)
        {
            Debug.LogError("Error parsing PlayerCustomData:" + sJsonData);
        }
    }

    /// <summary>
    /// Gets the player custom data.
    /// </summary>
    /// <param name="sKey">The s key.</param>
    /// <returns>The player custom data.</returns>
    public static string GetPlayerCustomData(string sKey)
    {
        if (m_pPlayerCustomData != null)
        {
            if (m_pPlayerCustomData.ContainsKey(sKey))
            {
                return m_pPlayerCustomData[sKey].ToString();
            }
        }
        else
        {
            if (PlayerPrefs.HasKey(PREFS_CUSTOM_DATA_JSON))
            {
                SetPlayerCustomData(PlayerPrefs.GetString(PREFS_CUSTOM_DATA_JSON));

                if (m_pPlayerCustomData != null)
                {
                    return GetPlayerCustomData(sKey);
                }

                PlayerPrefs.DeleteKey(PREFS_CUSTOM_DATA_JSON);
            }
        }

        return string.Empty;
    }
    #endregion

    #region CHEAT STUFF
    /// <summary>
    /// Called when [cheat detected].
    /// </summary>
    private void OnCheatDetected()
    {
        Debug.Log("Gotcha Nasty Cheater!");
        Application.Quit();
    }
    #endregion


    #region SERVER REQUESTS
    public void VerifyServerRequests()
    {
    }
    #endregion
    
    #region DAILY

    public bool DailyQuestion { get; set; }
    #endregion

    protected void InitDefs(){
        if(IsLoaded()) {
        }
    }

    public bool IsLoaded(){ return true; }

    public bool IsFreshSession() { return m_bFreshSession; }

    public void CheckUniqueSession()
    {
    }

    public void CheckIn( )
    {
        CheckUniqueSession();

        if( m_bChanged )
        {
            SavePlayerProgress();
        }
    }

    public void CheckOut( )
    {
            m_bFreshSession = false;

            if( m_bChanged )
            {    
                    SavePlayerProgress();
            }
    }

    #region REWARD EVENTS 
    protected void OnItemCollectFinish(RenrenorTriggerEvent pEvent)
    {
        GameRewardData pRewardData = pEvent.GetParam<GameRewardData>(0); 

        if(pRewardData != null){
            AddReward(pRewardData);
        }
    }
    
    protected void OnResultsAnimationEnded(RenrenorTriggerEvent pEvent)
    {
        ResultsNormalPopup pPopup = UIPopupManager.GetPopup<ResultsNormalPopup>(true);
	    if (pPopup != null){            
            SavePlayerProgress(true);
            ResultsNormalPopup.SummaryData pSummaryData = pPopup.GetSummaryData();
            if (pSummaryData != null && pSummaryData.IsNewRecord())
            {
                UpdateLeaderboardScore(pSummaryData.GetDistance());
            }
        }
    }

    protected void OnSyncAccountFinish(RenrenorTriggerEvent pEvent){
        bool bReprocessedData = pEvent.GetParam<bool>(0);
        
        if (bReprocessedData == true)
        {
            UpdateLeaderboardScore(Profile.BestRun);
        }
    }

    protected void OnTutorialCompleted(RenrenorTriggerEvent pEvent)
    {
        string sTutorialTag = pEvent.GetParam<string>(0);

        if (string.IsNullOrEmpty(sTutorialTag) == false)
        {
            bool bProcessToCompleted = true;

            //no need for getstart
            bool bSave = true;
            if (TutorialHelper.IsGetStartTutorial(sTutorialTag))
            {
                bSave = false; 
            }

            if (bProcessToCompleted)
            {
                Profile.SetTutorialCompleted(sTutorialTag);

                if (bSave)
                {
                    SavePlayerProgress();
                }
            }
        }
    }

    protected void OnApplicationPause(RenrenorTriggerEvent pEvent)
    {
        bool bPause = pEvent.GetParam<bool>(0);

        if (bPause)
        {
            SavePlayerProgress(true);
        }
    }
    #endregion

    public void UpdateLeaderboardScore(int iNewScore)
    {
        if(SingletonComponent<RenrenorWebServiceBase>.HasInstance())
        {
            Scheduler.Execute(_UpdateLeaderboardScore(iNewScore));
        }
    }

    protected IEnumerator _UpdateLeaderboardScore(int iNewScore)
    {
        int iRetryCount = 5;
        float fWaitInterval = 10;

        for (int i = 0; i < iRetryCount; i++)
        {
            RenrenorWebRequestResponse? pReceivedResponse = null;
            GameWebService.GetInstance().CallProcessAddLeaderboardScore(iNewScore, (RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse) =>
                {
                    pReceivedResponse = pResponse;
                });

            while (pReceivedResponse.HasValue == false)
            {
                yield return null;
            }

            if (pReceivedResponse.Value.Passed())
            {
                break;
            }

            yield return new WaitForSecondsRealTime(fWaitInterval);
        }
    }

    public void AddReward(GameRewardData pGameRewardData)
    {
        if (pGameRewardData == null)
        {
            return;
        }

        GameRewardDataItem[] arrRewards = pGameRewardData.GetRewardsAll() as GameRewardDataItem[];
        foreach (GameRewardDataItem pReward in arrRewards)
        {
            if (pReward.IsRewardType<PowerUpName>())
            {
                //add power-up rewards
                PowerupDataManager pPowerupDataManager = SingletonClass<PowerupDataManager>.GetInstance();
                pPowerupDataManager.AddReward(pReward);
            }
            else if (pReward.IsRewardType<SHOP_ITEM_CURRENCY>())
            {
                //add currency reward
                SHOP_ITEM_CURRENCY eCurrency = pReward.GetRewardEnum<SHOP_ITEM_CURRENCY>();
                int iAmount = pReward.GetAmount();

                Wallet.AddCurrency(eCurrency, iAmount);                   
            }
        }
    }
}
