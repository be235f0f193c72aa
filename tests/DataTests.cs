/*
 * Checks game data against the fixture's server. Settings files are downloaded once their change
 * dates are known, saved to the persistent data path and read back through the game's readers.
 * Device data round-trips through the file system, and notifications parse from JSON, localise,
 * act and keep their flags. Download repeats the two-step request of the settings node and reports
 * which files finished.
 */
using System.Collections.Generic;
using System.IO;
using Solmevio.FileSystem;
using Solmevio.NotificationCenter;
using Solmevio.Trigger;
using Solmevio.Web;
using UnityEngine;
using Xunit;

public class DataTests : ServerFixture
{
    private List<GameDataDownloader.FILES> Download(GameWebService pService)
    {
        List<GameDataDownloader.FILES> lFinished = new List<GameDataDownloader.FILES>();
        // Each OnDataDownloadFinish trigger carries the finished file as parameter 0; the listener
        // is removed at the end, so later calls start clean.
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnDataDownloadFinish, e => lFinished.Add(e.GetParam<GameDataDownloader.FILES>(0)));
        bool? bCompleted = null;
        // As DownloadGameSettingsNode does: the changed dates, then the download.
        pService.CallRequestSettingsChangedDates((pRequest, pResponse) =>
        {
            // The dates from the response are handed over first, and only then is the download
            // coroutine started on the service.
            GameDataDownloader.GetInstance().SetFileChangeDate(RenrenorGameWebServiceBase.GetJsonObjectResult(pResponse));
            pService.StartCoroutine(GameDataDownloader.GetInstance().InitDownloadCoroutine(b => bCompleted = b));
        });
        // Waits until the completion callback has given a value; true means the download
        // succeeded.
        Assert.True(RunUntil(() => bCompleted.HasValue));
        Assert.True(bCompleted.Value);
        RenrenorTriggerManager.RemoveEvent(GAME_TRIGGER.OnDataDownloadFinish);
        return lFinished;
    }

    [Fact]
    public void ChangedSettingsAreDownloadedSavedAndRead()
    {
        GameDataReaderUtility.ClearCache();
        GameObject pRoot = new GameObject("Services");
        pRoot.AddComponent<SceneInitializer>();
        pRoot.AddComponent<RenrenorFileSystem>();
        GameWebService pService = ConnectedService(m_pServer.ServerListUrl, pRoot);
        Assert.True(pService.IsReady());

        List<GameDataDownloader.FILES> lFinished = Download(pService);
        Assert.Contains(GameDataDownloader.FILES.ServerDefs, lFinished);
        // Every FILES value finishes on the first download; the second call finds nothing changed
        // and downloads none.
        Assert.Equal(System.Enum.GetNames(typeof(GameDataDownloader.FILES)).Length, lFinished.Count);
        Assert.False(GameDataDownloader.GetInstance().HasSaveError());
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "CountriesConfig.dat")));
        Assert.Empty(Download(pService));

        // The values come from the files just saved, for example 100 start coins and "flag_us" for
        // country 2.
        Assert.Equal(100, GameServerDefs.GetData().GetStartCoins());
        Assert.Equal(SHOP_ITEM_CURRENCY.IAP, GameServerDefs.GetData().GetBuySubscriptionMode());
        Assert.Equal("flag_us", GameDataReaderUtility.GetCountryData(2).Flag);
        Assert.NotNull(GameDataReaderUtility.GetShopItemData("coins_pack_2"));
        Assert.Equal(2, GameDataReaderUtility.GetTutorial("Gameplay_").Length);
    }

    [Fact]
    public void PersistentDataWritesReadsBackAndDeletes()
    {
        new GameObject("FileSystem").AddComponent<RenrenorFileSystem>();
        DeviceData pData = new DeviceData();
        pData.CarrierName = "first";
        pData.Save();
        Assert.Equal("first", pData.Load().CarrierName);

        pData.CarrierName = "second";
        pData.Save();
        Assert.Equal("second", pData.Load().CarrierName);

        // After Clear, Load gives an object whose CarrierName is null.
        pData.Clear();
        Assert.Null(pData.Load().CarrierName);
    }

    [Fact]
    public void NotificationsParseLocaliseActAndKeepFlags()
    {
        // Clears stored read and ignore flags, so earlier runs cannot change the results.
        PlayerPrefs.DeleteAll();
        string sJson = "{\"result\":[" +
            "{\"id\":1,\"date\":1700000000,\"name_tid\":160,\"description_English\":\"Short #seemore more <Param1> and <Param2>\",\"params_English\":[\"X\",\"Y\"],\"action\":\"OpenUrl\",\"action_param\":\"http://127.0.0.1/news\"}," +
            "{\"id\":2,\"date\":1700000000,\"name_English\":\"Hi\",\"name_Portuguese\":\"Oi\",\"description_English\":\"Plain\",\"action\":\"DoNothing\"}]}";
        NotificationManager pManager = NotificationManager.GetInstance();
        pManager.SetNotifications<NotificationItem>(sJson);

        NotificationItem pFirst = pManager.GetNotification(1);
        NotificationItem pSecond = pManager.GetNotification(2);
        Assert.Equal("Error", pFirst.GetTitle());
        // The description is cut at "#seemore", so collapsed it shows "Short". Expanded, it drops
        // the marker and fills <Param1> and <Param2> from params_English, giving "Shortmore X and
        // Y". Item 1's title comes from name_tid 160, localised to "Error".
        Assert.Equal("Short", pFirst.GetDescription());
        pFirst.SetExpanded(true);
        Assert.Equal("Shortmore X and Y", pFirst.GetDescription());
        Assert.Equal("Hi", pSecond.GetTitle());
        // The OpenUrl action opens action_param and returns false; DoNothing returns true.
        Assert.False(pFirst.DoAction());
        Assert.Equal("http://127.0.0.1/news", Application.lastOpenedURL);
        Assert.True(pSecond.DoAction());

        pFirst.SetRead(true);
        pSecond.MarkAsIgnore();
        // Parsing the same JSON again keeps item 1's read flag, and the ignored item 2 is left out
        // of GetNotificationAll.
        pManager.SetNotifications<NotificationItem>(sJson);
        Assert.True(pManager.GetNotification(1).IsRead());
        Assert.True(pManager.HasUnread());
        Assert.Single(pManager.GetNotificationAll());
    }
}
