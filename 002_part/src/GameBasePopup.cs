/*
 * Base for the game's popups, built on UIPopup. It adds optional closing on a shadow click, a
 * one-shot callback run on sleep, extra back-input rules, and helpers to create labels and buttons
 * in code. It also offers two show/hide patterns, one driven by UIPlayTween and one a bounce
 * scale, each ending in OnShow or OnHide. Subclasses choose a pattern by calling the matching
 * Do...Pattern method from their own show or hide overrides.
 */
using UnityEngine;
using System.Collections;
using System;
using Solmevio.Utils;

public class GameBasePopup : UIPopup {
    [SerializeField][Header("GameBasePopup")]
    protected UIWidget m_tContainer = null;

    [SerializeField]
    [Tooltip("When true, will close the popup when shadow (background out of popup) is clicked")]
    protected bool m_bCloseOnClickShadow = false;

    protected Action m_delOnSleep = null;

    #region Override Methods
    /// <summary>
    /// Close-on-shadow popups become modal with an input-receiving shadow before base.Awake runs.
    /// SetClosePopupOnClickShadow changes only m_bCloseOnClickShadow and not these two flags.
    /// </summary>
    protected override void Awake()
    {
        if(m_bCloseOnClickShadow)
        {
            m_bModal = true;
            m_bShadowReceiveInput = true;
        }

        base.Awake();
    }

	/// <summary>
	/// The callback set by CloseAndDoSomething runs once and is then cleared, so later sleeps do
	/// not repeat it.
	/// </summary>
	protected override void OnSleep()
	{
        base.OnSleep();
		if(m_delOnSleep != null)
		{
			m_delOnSleep();
			m_delOnSleep = null;
		}
	}

    /// <summary>
    /// Back input is refused when a close button exists but is inactive, or when the shadow takes
    /// input without closing on click, so popups that cannot be dismissed by tapping stay open on
    /// back too.
    /// </summary>
    protected override bool IsBackInputEnabled()
    {
        bool bRet = base.IsBackInputEnabled();
        if(bRet)
        {
            if(m_buttonClose != null && !m_buttonClose.gameObject.activeSelf)
            {
                bRet = false;
            }
            else if(m_bShadowReceiveInput && !m_bCloseOnClickShadow)
            {
                bRet = false;
            }
        }

        return bRet;
    }

    protected virtual UIPlayTween[] FindAndPlayTweens(bool bShow)
	{
		return RenrenorNGUITools.PlayTweenAll(bShow, gameObject);
    }

    protected void DoShowAnimationPatternTween() 
    {
        StartCoroutine(_DoShowAnimationPatternTween());
    }

    /// <summary>
    /// The panel stays transparent for one frame before the tweens start and becomes visible when
    /// they play; OnShow waits for every tween to finish.
    /// </summary>
    IEnumerator _DoShowAnimationPatternTween()
    {
        GetPanel().alpha = 0.0f;
        yield return null;
        GetPanel().alpha = 1.0f;
		UIPlayTween[] vTweens = FindAndPlayTweens(true);
	    yield return new WaitFinishPlayTween(vTweens);
        OnShow();
    }

    protected void DoHideAnimationPatternTween()
    {
        StartCoroutine(_DoHideAnimationPatternTween());
    }

    IEnumerator _DoHideAnimationPatternTween()
    {
        UIPlayTween[] vTweens = FindAndPlayTweens(false);
	    yield return new WaitFinishPlayTween(vTweens);
        OnHide();
    }

    protected void DoShowAnimationPattern1()
    {
        StartCoroutine(_DoShowAnimationPattern1());
    }

    IEnumerator _DoShowAnimationPattern1()
	{
		GetPanel().alpha = 0.0f;
		yield return null;
		ShowAnimationPattern1();
	}

	/// <summary>
	/// ClearAnimator runs first so any scale animation still running is dropped before
	/// m_pMainAnimator is replaced; the bounce uses a 1.3 scale with backOut easing and hands
	/// OnShow to the animation.
	/// </summary>
	protected void ShowAnimationPattern1()
	{
		ClearAnimator();

		GetPanel().alpha = 1.0f;

		// PopUp Pattern Anim -> Bounce
		m_pMainAnimator = AnimateScale.Do(
			gameObject, EZAnimation.ANIM_MODE.To, (1.3f * Vector3.one), Vector3.one, EZAnimation.backOut, 
			GetShowAnimDur(), 0f, null, OnShow);
	}

    protected void DoHideAnimationPattern1()
    {
		ClearAnimator();

		// PopUp Pattern Anim -> Bounce
		m_pMainAnimator = AnimateScale.Do(
			gameObject, EZAnimation.ANIM_MODE.To, Vector3.one, (1.3f * Vector3.one), EZAnimation.backIn, 
			GetHideAnimDur(), 0f, null, OnHide);
    }
    #endregion

    #region Methods
    /// <summary>
    /// The callback is stored only if Close succeeds, and it replaces any callback stored earlier;
    /// OnSleep runs it.
    /// </summary>
    public void CloseAndDoSomething(Action delOnSleep)
	{
		if(Close())
		{
			m_delOnSleep = delOnSleep;
		}
	}

	public virtual void OnClickClose()
	{
		Close();
	}

    /// <summary>
    /// When close-on-shadow is on, an OnClickButton trigger fires with the clicked object and then
    /// the normal close-button handler runs.
    /// </summary>
    protected override void OnClickShadow(GameObject go)
    {
        base.OnClickShadow(go);

        if(m_bCloseOnClickShadow)
        {
            Solmevio.Trigger.RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnClickButton, go);
            OnClickCloseButton();
        }
    }   

    public void SetClosePopupOnClickShadow(bool bEnabled)
    {
        m_bCloseOnClickShadow = bEnabled;
    }

    /// <summary>
    /// SetParent with false keeps the new object's local transform, so it sits at the parent's
    /// origin.
    /// </summary>
    protected UIRenrenorLabel CreateLabel(string sName, Transform pParent)
    {
        GameObject pObject = new GameObject(sName);
        pObject.transform.SetParent(pParent, false);
        return pObject.AddComponent<UIRenrenorLabel>();
    }

    /// <summary>
    /// A button with a sprite, a collider and a label under the popup, which runs delOnClick when clicked.
    /// </summary>
    protected UIRenrenorButton CreateButton(string sName, Action delOnClick)
    {
        GameObject pObject = new GameObject(sName);
        pObject.transform.SetParent(transform, false);
        pObject.AddComponent<UISprite>();
        pObject.AddComponent<BoxCollider>();
        UIRenrenorButton pButton = pObject.AddComponent<UIRenrenorButton>();
        pButton.m_pTextLabel = CreateLabel("Label", pObject.transform);
        pButton.onClick.Add(delOnClick);
        return pButton;
    }
    #endregion
}
