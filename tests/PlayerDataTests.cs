using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Solmevio.FileSystem;
using Solmevio.NotificationCenter;
using Solmevio.Trigger;
using UnityEngine;
using Xunit;

public class PlayerDataTests : ServerFixture
{
    private readonly GameObject m_pRoot;

    public PlayerDataTests()
    {
        m_pRoot = new GameObject("PlayerData");
        m_pRoot.AddComponent<RenrenorFileSystem>();
    }

    [Fact]
    public void WalletAddsUsesAndBuysRefusesWhenShortCountsAndSaves()
    {
        Wallet pWallet = m_pRoot.AddComponent<Wallet>();
        List<int> lSoft = new List<int>();
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnSoftCurrencyUpdated, e => lSoft.Add(e.GetParam<int>(0)));

        Wallet.AddSoft(50);
        Wallet.BuySoftCurrency(20);
        Assert.True(Wallet.UseSoftCurrency(30));
        Assert.False(Wallet.UseCurrency(SHOP_ITEM_CURRENCY.SOFT_CURRENCY, 100));
        Wallet.BuyHardCurrency(10);
        Assert.True(Wallet.UseCurrency(SHOP_ITEM_CURRENCY.HARD_CURRENCY, 4));
        Assert.False(Wallet.HasHardCurrency(7));

        Assert.Equal(new[] { 50, 70, 40 }, lSoft);
        Assert.Equal(40, Wallet.GetCurrentCurrency(SHOP_ITEM_CURRENCY.SOFT_CURRENCY));
        Assert.Equal(70, pWallet.WalletData.SoftCurrency.TotalEarned);
        Assert.Equal(30, pWallet.WalletData.SoftCurrency.Spent);
        Assert.Equal(20, pWallet.WalletData.SoftCurrency.Bought);
        Assert.Equal(6, Wallet.CurrentHardCurrency);
        WalletData pSaved = new WalletData().Load();
        Assert.Equal(40, pSaved.SoftCurrency.Available);
        Assert.Equal(6, pSaved.HardCurrency.Available);
        RenrenorTriggerManager.RemoveEvent(GAME_TRIGGER.OnSoftCurrencyUpdated);
    }

    [Fact]
    public void MessageCenterFillsFromTheServerAndRunsEvalAndOpenPopupActions()
    {
        m_pServer.Notifications.Add(JObject.Parse("{\"id\":1,\"action\":\"Eval\",\"action_param\":\"UnityEngine.PlayerPrefs.SetInt(\\\"evaluated\\\", 7)\"}"));
        m_pServer.Notifications.Add(JObject.Parse("{\"id\":2,\"action\":\"OpenPopup\",\"action_param\":\"WebViewPopup\",\"sender\":{\"id\":5}}"));
        ConnectedService(m_pServer.ServerListUrl, m_pRoot);
        GameNotificationController.SetEnabled(true);
        NotificationManager.GetInstance().Clear();

        GameNotificationController.GetInstance().RequestUpdate();
        Assert.True(RunUntil(() => NotificationManager.GetInstance().HasNotification()));

        GameNotificationItem[] vItems = NotificationManager.GetInstance().GetNotificationAll<GameNotificationItem>();
        Assert.Equal(2, vItems.Length);
        Assert.True(vItems[0].DoAction());
        Assert.True(vItems[1].DoAction());
        EngineHost.RunFrames(2, 0.02f);
        Assert.Equal(7, PlayerPrefs.GetInt("evaluated", 0));
        Assert.True(UIPopupManager.IsOpen<WebViewPopup>());
        Assert.Equal(5, vItems[1].GetSenderPlayer().GetId());
    }
}
