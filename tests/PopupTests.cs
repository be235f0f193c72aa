/*
 * Checks the popup framework: opening popups by type, closing them with the back key, shadow
 * clicks and close buttons, the generic confirm popup's animation and close callback, the credits
 * scroll, counting labels, image fades and the on-screen log. Build makes a popup on an inactive
 * object, lets the caller set its serialized fields, then activates it, so the popup's wake code
 * sees those fields as a scene would give them. The tests step the engine at 0.02 or 0.1 seconds
 * and use trigger events, UIPopupManager and the played-sound list to see the results.
 */
using System.Collections;
using System.Collections.Generic;
using Solmevio.Trigger;
using Solmevio.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PopupTests
{
    /// <summary>A popup built as a scene holds it: serialized fields set before it wakes.</summary>
    private static T Build<T>(System.Action<T> dSetup = null) where T : UIPopup
    {
        GameObject pObject = new GameObject(typeof(T).Name);
        pObject.SetActive(false);
        pObject.AddComponent<UIPanel>();
        T pPopup = pObject.AddComponent<T>();
        // Fields are set while the object is inactive, so the popup's wake code runs only after
        // dSetup.
        dSetup?.Invoke(pPopup);
        pObject.SetActive(true);
        return pPopup;
    }

    [Fact]
    public void Popups_open_close_by_type_shadow_click_and_back_key()
    {
        EngineHost.Reset();
        List<object> lWoken = new List<object>();
        System.Action<RenrenorTriggerEvent> dOnWake = e => lWoken.Add(e.GetParam<UIRenrenorPanel>(0));
        RenrenorTriggerManager.AddEvent(RenrenorNGUIDefs.EVENT_PANEL_ON_WAKE, dOnWake);
        CreditsPopup pCredits = UIPopupManager.OpenPopup<CreditsPopup>();
        RenrenorTriggerManager.RemoveEvent(RenrenorNGUIDefs.EVENT_PANEL_ON_WAKE, dOnWake);
        Assert.Equal(new object[] { pCredits }, lWoken);
        Assert.True(UIPopupManager.IsOpen<CreditsPopup>());
        Assert.Same(pCredits, UIPopupManager.GetPopup("CreditsPopup"));
        Assert.Same(pCredits, RenrenorNGUITools.GetCurrentPanel());
        // The back key closes the popup and deactivates its object.
        Input.PressKey(KeyCode.Escape);
        EngineHost.Step(0.02f);
        Assert.False(UIPopupManager.IsOpen<CreditsPopup>());
        Assert.False(pCredits.gameObject.activeSelf);

        GameObject pClose = new GameObject("Close");
        pClose.SetActive(false);
        GameBasePopup pPopup = Build<GameBasePopup>(p =>
        {
            UiTests.Set(p, "m_bCloseOnClickShadow", true);
            UiTests.Set(p, "m_buttonClose", pClose.AddComponent<UIButton>());
        });
        pPopup.Open();
        // While its close button is inactive, the popup ignores the back key. It closes once the
        // button is active.
        Input.PressKey(KeyCode.Escape);
        EngineHost.Step(0.02f);
        Assert.True(pPopup.IsOpen());
        pClose.SetActive(true);
        Input.PressKey(KeyCode.Escape);
        EngineHost.Step(0.02f);
        Assert.False(pPopup.IsOpen());

        pPopup.Open();
        // The sound effects manager is set up first, so the shadow click can play the "closeui"
        // sound.
        GameplayScene.FxManager();
        List<object> lClicks = new List<object>();
        System.Action<RenrenorTriggerEvent> dOnClick = e => lClicks.Add(e.GetParam<GameObject>(0));
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnClickButton, dOnClick);
        GameObject pShadow = pPopup.GetComponentInChildren<UIPopupShadow>().gameObject;
        // A shadow click closes the popup and raises the button-click event with the shadow
        // object.
        pShadow.SendMessage("OnClick");
        RenrenorTriggerManager.RemoveEvent(GAME_TRIGGER.OnClickButton, dOnClick);
        Assert.False(pPopup.IsOpen());
        Assert.Equal(new object[] { pShadow }, lClicks);
        Assert.Equal(new[] { "closeui" }, GameplayScene.Played());

        // A popup whose shadow takes input stays open when the back key is pressed.
        GameBasePopup pShadowOnly = Build<GameBasePopup>(p => UiTests.Set(p, "m_bShadowReceiveInput", true));
        pShadowOnly.Open();
        Input.PressKey(KeyCode.Escape);
        EngineHost.Step(0.02f);
        Assert.True(pShadowOnly.IsOpen());
    }

    [Fact]
    public void GenericPopup_confirm_and_close_delegate()
    {
        EngineHost.Reset();
        // The confirm button reads "Ok", and the popup's open animation ends at a scale of one.
        GenericPopup pPopup = GenericPopup.SpawnConfirm("Title", "Text", null);
        Assert.True(pPopup.IsOpen());
        int iClosed = 0;
        pPopup.SetOnCloseDelegate(() => iClosed++);
        UIRenrenorButton pConfirm = pPopup.transform.Find("Confirm").GetComponent<UIRenrenorButton>();
        Assert.Equal("Ok", pConfirm.text);
        Assert.True(EngineHost.RunUntil(() => !pPopup.IsAnimating(), 100, 0.02f));
        Assert.Equal(Vector3.one, pPopup.transform.localScale);

        bool bWaited = false;
        Scheduler.Execute(Wait(new WaitForRenrenorPanelCloseAnimation(pPopup), () => bWaited = true));
        pConfirm.gameObject.SendMessage("OnClick");
        // One step after the click, the close animation is still running, so neither the waiter
        // nor the close delegate has run.
        EngineHost.Step(0.02f);
        Assert.False(bWaited);
        Assert.Equal(0, iClosed);
        Assert.True(EngineHost.RunUntil(() => bWaited, 100, 0.02f));
        Assert.Equal(1, iClosed);
        EngineHost.Step(0.02f);
        // Unity's overloaded equality reports the destroyed popup as null one step after it
        // closed.
        Assert.True(pPopup == null);
    }

    /// <summary>
    /// Yields one wait object to the scheduler, then runs the callback after it finishes.
    /// </summary>
    private static IEnumerator Wait(object pYield, System.Action dThen)
    {
        yield return pYield;
        dThen();
    }

    [Fact]
    public void Credits_scroll_to_the_end_and_restart()
    {
        EngineHost.Reset();
        GameObject pView = new GameObject("View");
        pView.AddComponent<UIPanel>();
        UIScrollView pScroll = pView.AddComponent<UIScrollView>();
        UITable pTable = new GameObject("Table").AddComponent<UITable>();
        pTable.transform.SetParent(pView.transform, false);
        for (int i = 0; i < 3; ++i)
        {
            GameObject pRow = new GameObject("Row" + i);
            pRow.transform.SetParent(pTable.transform, false);
            pRow.AddComponent<UILabel>().height = 40;
        }
        CreditsPopup pCredits = Build<CreditsPopup>(p =>
        {
            UiTests.Set(p, "m_pScrollView", pScroll);
            UiTests.Set(p, "m_pUITable", pTable);
            UiTests.Set(p, "m_fSpeed", 50f);
        });
        pView.transform.SetParent(pCredits.transform, false);
        // The scroll view's panel is put one depth above the popup's panel, at 4.
        pCredits.GetPanel().depth = 3;
        pCredits.Open();
        Assert.Equal(4, pScroll.panel.depth);
        EngineHost.Step(0.1f);
        Assert.Equal(-100f, pTable.transform.GetChild(2).localPosition.y);
        Assert.Equal(120f, pScroll.bounds.size.y, 3);
        float fTop = 0f;
        // At 50 units per second and 0.1-second steps, the view rises 5 units per step. The loop
        // stops when the position drops, which is the restart, or after 30 steps.
        for (int i = 0; i < 30 && pView.transform.localPosition.y >= fTop; ++i)
        {
            fTop = pView.transform.localPosition.y;
            EngineHost.Step(0.1f);
        }
        // The view reached at least 115 of the 120, and then restarted at 0.
        Assert.True(fTop >= 115f);
        Assert.Equal(0f, pView.transform.localPosition.y, 3);
    }

    [Fact]
    public void Label_count_change_image_and_display_console()
    {
        EngineHost.Reset();
        UILabel pLabel = new GameObject("Score").AddComponent<UILabel>();
        LabelAnimation pCount = new LabelAnimation { label = pLabel, updateSeconds = 2 };
        // The label counts from 0 to 500 over 2 seconds. After 10 frames, or 0.2 s, it must read
        // between 10 and 100.
        Scheduler.Execute(pCount.Update(0, 500).Animate());
        EngineHost.RunFrames(10, 0.02f);
        int iMid = int.Parse(pLabel.text);
        Assert.InRange(iMid, 10, 100);
        Assert.True(EngineHost.RunUntil(() => pCount.Done, 200, 0.02f));
        Assert.Equal("500", pLabel.text);

        GameObject pImage = new GameObject("Image");
        pImage.AddComponent<UITexture>();
        TweenAlpha pTween = pImage.AddComponent<TweenAlpha>();
        pTween.from = 0f;
        pTween.to = 1f;
        pTween.duration = 0.2f;
        // The fade starts at alpha 0, and after 12 frames, or 0.24 s, it has passed the 0.2 s
        // duration and ends at 1 with the tween disabled.
        ChangeImageAnimation pChange = pImage.AddComponent<ChangeImageAnimation>();
        UIWidget pWidget = pImage.GetComponent<UIWidget>();
        Assert.Equal(0f, pWidget.alpha);
        EngineHost.RunFrames(12, 0.02f);
        Assert.Equal(1f, pWidget.alpha);
        Assert.False(pTween.enabled);
        // Deactivating the image leaves Played true. Activating it again clears Played and starts
        // the fade from 0 once more.
        pImage.SetActive(false);
        Assert.True(pChange.Played);
        pImage.SetActive(true);
        Assert.False(pChange.Played);
        Assert.Equal(0f, pWidget.alpha);
        EngineHost.RunFrames(12, 0.02f);
        Assert.Equal(1f, pWidget.alpha);
        // FadeOut takes alpha back to 0 over the same 12 frames.
        pChange.FadeOut();
        EngineHost.RunFrames(12, 0.02f);
        Assert.Equal(0f, pWidget.alpha);

        GameObject pConsole = new GameObject("Console");
        pConsole.SetActive(false);
        Text pText = pConsole.AddComponent<Text>();
        // The line limit is set while the console is inactive, so it is in place when the console
        // wakes.
        UiTests.Set(pConsole.AddComponent<DisplayConsole>(), "m_iMaxLinesToDisplay", 2);
        pConsole.SetActive(true);
        Debug.Log("first");
        Debug.LogWarning("second");
        Debug.LogError("third");
        EngineHost.Step(0.02f);
        string sNl = System.Environment.NewLine;
        // The text holds the warning in yellow and the error in red, each followed by a new line,
        // and "first" is not shown.
        Assert.Equal("<color=yellow>[Warning]: second</color>" + sNl + "<color=red>[Error]: third</color>" + sNl, pText.text);
    }
}
