/*
 * Checks the player data stack: login on a new or known device, the wallet, profile statistics,
 * saving and loading, syncing the account and friends with a test server, rewards, messages,
 * resource logs, session counting and the collectables list. Each test gets a root object holding
 * the player data components from the constructor, and the test server, ConnectedService and
 * RunUntil from ServerFixture. RunNode runs one coroutine-tree node under that root and returns
 * whether the tree ended in success or failure. The server tests add canned replies to m_pServer
 * or mute it, then step until the client shows the result.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Solmevio.CoroutineTrees;
using Solmevio.FileSystem;
using Solmevio.NotificationCenter;
using Solmevio.RewardCenter;
using Solmevio.Social.Facebook;
using Solmevio.Trigger;
using Solmevio.Utils.UnityPrefs;
using UnityEngine;
using Xunit;

public class PlayerDataTests : ServerFixture
{
    /// <summary>
    /// Parent of every node that RunNode creates, and owner of the components that the constructor
    /// or AddPlayerData adds.
    /// </summary>
    private GameObject m_pRoot;

    public PlayerDataTests()
    {
        AddPlayerData();
    }

    /// <summary>The player's data object as the example's boot scene holds it.</summary>
    private void AddPlayerData()
    {
        m_pRoot = new GameObject("PlayerData", typeof(SceneInitializer), typeof(RenrenorFileSystem), typeof(Profile), typeof(Wallet),
            typeof(ResourceLogManager), typeof(DeviceDataManager));
    }

    /// <summary>Runs one node as a tree with a context and answers its result (null while running).</summary>
    private bool? RunNode<T>(CoroutineTreeContext pContext, Func<bool> dUntil = null) where T : BaseCoroutineNode
    {
        // The node goes on a child named "Tree", which is the name ExecuteTree is given.
        new GameObject("Tree", typeof(T)).transform.SetParent(m_pRoot.transform);
        bool? bResult = null;
        // The success callback sets true and the failure callback sets false, so the result stays
        // null only while the tree is still running.
        m_pRoot.AddComponent<RenrenorCoroutineTrees>().ExecuteTree("Tree", "test", () => bResult = true, () => bResult = false, pContext);
        // A caller's dUntil can keep the stepping going after the tree ends, until side effects
        // such as server calls have also happened.
        RunUntil(() => bResult.HasValue && (dUntil == null || dUntil()));
        return bResult;
    }

    /// <summary>
    /// A first login on a new device gives no player id (−1) and the start balances. Spending stays
    /// after another login, and once an id is set, login returns false.
    /// </summary>
    [Fact]
    public void NewDeviceGetsAnUnsyncedAccountWithTheStartBalancesAKnownOneOnlyNeedsSync()
    {
        Assert.True(PlayerDataManager.GetInstance().ProcessLogin());
        Assert.Equal(-1, Profile.Instance.ProfileData.PlayerId);
        Assert.Equal(GameServerDefs.GetData().GetStartCoins(), Wallet.CurrentSoftCurrency);
        Assert.Equal(GameServerDefs.GetData().GetStartGems(), Wallet.CurrentHardCurrency);

        Wallet.UseHardCurrency(2);
        Assert.True(PlayerDataManager.GetInstance().ProcessLogin());
        Assert.Equal(GameServerDefs.GetData().GetStartGems() - 2, Wallet.CurrentHardCurrency);
        Profile.Instance.ProfileData.PlayerId = 1234;
        Assert.False(PlayerDataManager.GetInstance().ProcessLogin());
    }

    [Fact]
    public void SaveSerializeClearAndLoadCoverEveryPart()
    {
        // The expected Dash stock is taken before the 3 are added, so the round trip through the
        // JSON can be compared with it.
        PowerupDataManager.PowerupItem pDash = PowerupDataManager.Instance.GetPowerupByName(PowerUpName.Dash);
        int iDash = pDash.Quantity + 3;
        pDash.AddItemAmount(3);
        Wallet.AddSoft(40);
        Profile.BestRun = 321;
        CollectableManager.Instance.SetCollected(2);
        ResourceLogManager.TrackEarnAction("Coins", "Run", 40, 40);
        DeviceDataManager.Instance.DeviceData.CarrierName = "carrier";

        // The JSON is taken before Save and Clear, so Load can later restore every part from it.
        string sJson = SaveDataManager.Serialize();
        SaveDataManager.Save();
        // A fresh WalletData or ProfileData loads what Save wrote for its own part.
        Assert.Equal(40, new WalletData().Load().SoftCurrency.Available);
        Assert.Equal(321, new ProfileData().Load().BestRun);
        SaveDataManager.LoadSerializedData();
        // Loading the serialized data again leaves the one tracked action, rather than a copy.
        Assert.Single(ResourceLogManager.Instance.ResourceLogData.ActionList);

        SaveDataManager.Clear();
        // Clear resets both the stored wallet and the powerup stock.
        Assert.Equal(0, new WalletData().Load().SoftCurrency.Available);
        Assert.Equal(0, PowerupDataManager.Instance.GetPowerupByName(PowerUpName.Dash).Quantity);
        SaveDataManager.Load(sJson);
        Assert.Equal(40, Wallet.CurrentSoftCurrency);
        Assert.Equal(321, Profile.BestRun);
        Assert.Equal(iDash, PowerupDataManager.Instance.GetPowerupByName(PowerUpName.Dash).Quantity);
        Assert.True(CollectableManager.AllCollectables.Find(c => c.Id == 2).Collected);
        Assert.Contains("\"carrier\"", sJson);
    }

    [Fact]
    public void AccountSyncTakesTheServersMandatoryAnswerOrTimesOutByLoginKind()
    {
        // The context marks the account as needing a sync. The server gives a new player id of
        // 1000 or more, and that id is also saved.
        ConnectedService(m_pServer.ServerListUrl, m_pRoot);
        PlayerDataManager.GetInstance().ProcessLogin();
        CoroutineTreeContext pNeedSync = new CoroutineTreeContext { { AttemptLoginNode.CONTEXT_KEY_NEED_SYNCHRONIZATION, true } };
        Assert.True(RunNode<SyncAccountNode>(pNeedSync));
        int iPlayerId = Profile.Instance.ProfileData.PlayerId;
        Assert.True(iPlayerId >= 1000);
        Assert.Equal(iPlayerId, new ProfileData().Load().PlayerId);

        // With the server muted, the outcome depends on the first-login pref. A first login waits
        // for the server's answer and fails after up to 30 steps of 1 second, while a later login
        // goes on without it.
        m_pServer.Mute = true;
        PlayerPrefsX.SetBool(ScenePreload.FirstLoginPrefsKey, true);
        m_pRoot.AddComponent<RenrenorCoroutineTrees>();
        bool? bFirst = null, bLater = null;
        RenrenorCoroutineTrees pTrees = m_pRoot.GetComponent<RenrenorCoroutineTrees>();
        new GameObject("Sync", typeof(SyncAccountNode)).transform.SetParent(m_pRoot.transform);
        pTrees.ExecuteTree("Sync", "test", () => bFirst = true, () => bFirst = false, pNeedSync);
        EngineHost.RunUntil(() => bFirst.HasValue, 30, 1f);
        PlayerPrefsX.SetBool(ScenePreload.FirstLoginPrefsKey, false);
        pTrees.ExecuteTree("Sync", "test", () => bLater = true, () => bLater = false, pNeedSync);
        EngineHost.RunUntil(() => bLater.HasValue, 30, 1f);
        Assert.False(bFirst);
        Assert.True(bLater);

        // The node that synced at first waits for its new answer again and times out.
        bool? bAgain = null;
        PlayerPrefsX.SetBool(ScenePreload.FirstLoginPrefsKey, true);
        // "Tree" is the sync node that RunNode added earlier, and it is run again under
        // first-login rules.
        pTrees.ExecuteTree("Tree", "test", () => bAgain = true, () => bAgain = false, pNeedSync);
        EngineHost.RunUntil(() => bAgain.HasValue, 30, 1f);
        Assert.False(bAgain);
    }

    [Fact]
    public void ANewPlayerWithoutAPhotoGetsAFakeOne()
    {
        PlayerData pPlayer = new PlayerData();
        // Index 0 picks the first of the fake pictures.
        pPlayer.SetFakePhoto(0);
        Assert.Equal("http://avatars.example/profile_01.jpg", pPlayer.GetImageUrl());
    }

    [Fact]
    public void FriendsSyncRunsWhenLoggedInAndCooledDownOnly()
    {
        ConnectedService(m_pServer.ServerListUrl, m_pRoot);
        // Deleting the stored time of the last friends fetch means there is no cool-down at the
        // start.
        PlayerPrefs.DeleteKey("FacebookLastGetFriendsKey");
        Profile.Instance.ProfileData.FbId = "fb-1";
        Func<int> dCalls = () => m_pServer.Actions.FindAll(a => a == "ProcessFacebookFriends").Count;
        // No server call is made without a login, even though the profile has an id.
        RunNode<SyncFacebookFriendsNode>(null);
        Assert.Equal(0, dCalls());

        RenrenorDirect.Facebook.LogIn(new FBUserData { fbId = "fb-1" }, new[] { new FBUserData { fbId = "fb-2", name = "Friend" } });
        try
        {
            // The wait also requires the stored fetch time, so the cool-down is set before the
            // asserts that follow.
            Assert.True(RunNode<SyncFacebookFriendsNode>(null, () => dCalls() == 1 && PlayerPrefsX.GetLong("FacebookLastGetFriendsKey") > 0));
            // A second run straight after finds the cool-down still active and makes no new call.
            RunNode<SyncFacebookFriendsNode>(null);
            Assert.Equal(1, dCalls());
            // Moving the last fetch back a day ends the cool-down.
            PlayerPrefsX.SetLong("FacebookLastGetFriendsKey", DateTime.UtcNow.AddDays(-1).Ticks);
            Assert.True(PlayerDataManager.GetInstance().MayGetFriends());

            // A refused reply (its error has the service test its server) leaves the cool-down as it was.
            m_pServer.TamperReplies = true;
            // The wait needs two "#test" actions and the second friends call before it reads the
            // cool-down.
            Assert.True(RunNode<SyncFacebookFriendsNode>(null, () => dCalls() == 2 && m_pServer.Actions.FindAll(a => a == "#test").Count == 2));
            Assert.True(PlayerDataManager.GetInstance().MayGetFriends());
        }
        finally
        {
            RenrenorDirect.Facebook.LogOut();
        }
    }

    [Fact]
    public void WalletAddsUsesAndBuysRefusesWhenShortCountsAndSaves()
    {
        Wallet pWallet = Wallet.Instance;
        List<int> lSoft = new List<int>();
        Action<RenrenorTriggerEvent> dSoft = e => lSoft.Add(e.GetParam<int>(0));
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnSoftCurrencyUpdated, dSoft);

        // Each change raises the soft currency event with the new balance: 50 after adding, 70
        // after buying 20, and 40 after using 30. The failed use of 100 raises no event.
        Wallet.AddSoft(50);
        Wallet.BuySoftCurrency(20);
        Assert.True(Wallet.UseSoftCurrency(30));
        Assert.False(Wallet.UseCurrency(SHOP_ITEM_CURRENCY.SOFT_CURRENCY, 100));
        // Buying 10 hard currency and using 4 leaves 6, so asking for 7 fails.
        Wallet.BuyHardCurrency(10);
        Assert.True(Wallet.UseCurrency(SHOP_ITEM_CURRENCY.HARD_CURRENCY, 4));
        Assert.False(Wallet.HasHardCurrency(7));
        RenrenorTriggerManager.RemoveEvent(GAME_TRIGGER.OnSoftCurrencyUpdated, dSoft);

        Assert.Equal(new[] { 50, 70, 40 }, lSoft);
        // The earned total of 70 includes the 20 that was bought, and spent and bought are counted
        // on their own.
        Assert.Equal(70, pWallet.WalletData.SoftCurrency.TotalEarned);
        Assert.Equal(30, pWallet.WalletData.SoftCurrency.Spent);
        Assert.Equal(20, pWallet.WalletData.SoftCurrency.Bought);
        // The balances are saved as they change, so a fresh WalletData load reads them back.
        WalletData pSaved = new WalletData().Load();
        Assert.Equal(40, pSaved.SoftCurrency.Available);
        Assert.Equal(6, pSaved.HardCurrency.Available);
    }

    [Fact]
    public void ProfileTakesTheRunStatisticsAtGameOverAndKeepsTutorialsSavedOnPause()
    {
        GameplayScene.Build(false, 0f, 400f);
        // A fresh player data root is added after the scene is built.
        AddPlayerData();
        Profile.Instance.load = true;
        Profile.Instance.Load();
        // The list is filled with 100 zeros, so the asserts below check that it stays at 100
        // entries after a run is added.
        Profile.LatestDistances.AddRange(new int[100]);
        int iBest = -1;
        Action<int> dBest = i => iBest = i;
        Profile.OnNewBestRun += dBest;
        PlayerDataManager.GetInstance();
        GameplayScene.Play();
        EngineHost.RunFrames(90, GameplayScene.DT);
        Profile.SetTutorialCompleted("Gameplay_01");
        // Sending the app to the background saves the completed tutorial.
        EngineHost.SetApplicationPaused(true);
        Assert.Contains("Gameplay_01", new ProfileData().Load().TutoJson);
        GameCycle.ResumeGame();
        GameCycle.GameOver(false);
        EngineHost.RunFrames(3, GameplayScene.DT);
        Profile.OnNewBestRun -= dBest;

        // The latest distance is at index 0, and it becomes the best run, the total run and the
        // saved best.
        int iDistance = Profile.LatestDistances[0];
        Assert.True(iDistance > 0);
        Assert.Equal(100, Profile.LatestDistances.Count);
        Assert.Equal(iDistance, iBest);
        Assert.Equal(iDistance, Profile.TotalRun);
        Assert.Equal(GameManager.Obstacles, Profile.MostObstaclesBroken);
        Assert.Equal(iDistance, new ProfileData().Load().BestRun);
        Profile.Instance.Load();
        Assert.True(Profile.IsTutorialCompleted("Gameplay_01"));
        Assert.False(Profile.IsTutorialCompleted("Gameplay_02"));
    }

    [Fact]
    public void PendingRewardsAreCollectedIntoTheWalletAndPowerupStock()
    {
        // One pending reward with id 7 gives 3 hard currency and 2 SuperStart powerups.
        m_pServer.Rewards.Add(JObject.Parse("{'id':7,'reward_json':[{'type':'SHOP_ITEM_CURRENCY','data':'HARD_CURRENCY','amount':3},{'type':'PowerUpName','data':'SuperStart','amount':2}]}"));
        ConnectedService(m_pServer.ServerListUrl, m_pRoot);
        PlayerDataManager.GetInstance();
        GameRewardCenterController.SetEnabled(true);
        int iStock = PowerupDataManager.Instance.GetPowerupByName(PowerUpName.SuperStart).Quantity;

        GameRewardCenterController.GetInstance().RequestUpdate();
        // The reward is found locally only after the update request gets the server's reply.
        Assert.True(RunUntil(() => RewardManager.GetInstance().GetReward(7) != null));
        RewardManager.GetInstance().GetReward(7).Collect();
        Assert.True(RunUntil(() => Wallet.CurrentHardCurrency == 3));
        Assert.Equal(iStock + 2, PowerupDataManager.Instance.GetPowerupByName(PowerUpName.SuperStart).Quantity);
        // Collecting removes the reward both from the client and from the server's list.
        Assert.Null(RewardManager.GetInstance().GetReward(7));
        Assert.Empty(m_pServer.Rewards);
    }

    [Fact]
    public void MessageCenterFillsFromTheServerAndRunsEvalAndOpenPopupActions()
    {
        // The first message runs code that sets the "evaluated" pref to 7. The second opens a
        // popup and names sender 5.
        m_pServer.Notifications.Add(JObject.Parse("{\"id\":1,\"action\":\"Eval\",\"action_param\":\"UnityEngine.PlayerPrefs.SetInt(\\\"evaluated\\\", 7)\"}"));
        m_pServer.Notifications.Add(JObject.Parse("{\"id\":2,\"action\":\"OpenPopup\",\"action_param\":\"WebViewPopup\",\"sender\":{\"id\":5}}"));
        ConnectedService(m_pServer.ServerListUrl, m_pRoot);
        GameNotificationController.SetEnabled(true);
        // Old notifications are cleared so the two from the server are at indexes 0 and 1.
        NotificationManager.GetInstance().Clear();

        GameNotificationController.GetInstance().RequestUpdate();
        Assert.True(RunUntil(() => NotificationManager.GetInstance().HasNotification()));
        GameNotificationItem[] vItems = NotificationManager.GetInstance().GetNotificationAll<GameNotificationItem>();
        Assert.True(vItems[0].DoAction());
        Assert.True(vItems[1].DoAction());
        // Two frames let the actions take effect before the pref and the popup are checked.
        EngineHost.RunFrames(2, 0.02f);
        Assert.Equal(7, PlayerPrefs.GetInt("evaluated", 0));
        Assert.True(UIPopupManager.IsOpen<WebViewPopup>());
        Assert.Equal(5, vItems[1].GetSenderPlayer().GetId());
    }

    [Fact]
    public void SpendingIsLoggedSessionsCountAcrossPausesCollectablesFillTwoTables()
    {
        PowerupDataManager.PowerupItem pDash = PowerupDataManager.Instance.GetPowerupByName(PowerUpName.Dash);
        Wallet.AddSoft(1000);
        PowerupDataManager.Instance.BuyPowerup(pDash);
        // Buying a Dash logs "Spent" on the Dash item for "Purchase Powerup" with −1 and the new
        // quantity. The wallet goes down by the price of the level bought.
        ResourceLogData.LogData pLog = ResourceLogManager.Instance.ResourceLogData.ActionList[0];
        Assert.Equal("Spent Dash Purchase Powerup -1 " + pDash.Quantity, pLog.Action + " " + pLog.Item + " " + pLog.Reason + " " + pLog.Value + " " + pLog.CurrentValue);
        Assert.Equal(1000 - pDash.GetItemLevelBuy().Price, Wallet.CurrentSoftCurrency);

        m_pRoot.AddComponent<SessionTracker>();
        // Over this sequence of pauses and resumes, with gaps of 30 and 61 seconds, the session id
        // goes up by 2.
        int iSessions = SessionTracker.SessionId;
        EngineHost.SetApplicationPaused(false);
        EngineHost.SetApplicationPaused(true);
        EngineHost.Step(30f);
        EngineHost.SetApplicationPaused(false);
        EngineHost.SetApplicationPaused(true);
        EngineHost.Step(61f);
        EngineHost.SetApplicationPaused(false);
        Assert.Equal(iSessions + 2, SessionTracker.SessionId);

        GameObject pPopup = new GameObject("CollectablesListPopup");
        // The popup stays inactive while its pool and private fields are set, so it starts up with
        // them in place.
        pPopup.SetActive(false);
        GameObject pTile = new GameObject("Tile", typeof(UIViewCollectable));
        Solmevio.Spawnpool.SpawnPool pPool = pPopup.AddComponent<Solmevio.Spawnpool.SpawnPool>();
        pPool.m_pPrefab = pTile;
        UITable pPictures = new GameObject("Pictures", typeof(UITable)).GetComponent<UITable>();
        UITable pWallpapers = new GameObject("Wallpapers", typeof(UITable)).GetComponent<UITable>();
        CollectablesListPopup pList = pPopup.AddComponent<CollectablesListPopup>();
        object[] vFields = { pPool, new GameObject("Scroll", typeof(UIScrollView)).GetComponent<UIScrollView>(), pPictures, pWallpapers };
        string[] vNames = { "m_pCollectablePool", "m_pCollectablesScrollView", "m_pPicturesRoot", "m_pWallpapersRoot" };
        for (int i = 0; i < vNames.Length; i++)
        {
            // The fields are private, so reflection sets them by name in the order of vFields.
            typeof(CollectablesListPopup).GetField(vNames[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pList, vFields[i]);
        }
        pList.Open();
        EngineHost.RunFrames(3, 0.02f);
        // The collectables go two to the pictures table and one to the wallpapers table, and the
        // wallpapers table starts hidden.
        Assert.Equal(2, pPictures.GetComponentsInChildren<UIViewCollectable>(true).Length);
        Assert.Single(pWallpapers.GetComponentsInChildren<UIViewCollectable>(true));
        Assert.False(pWallpapers.gameObject.activeSelf);
    }
}
