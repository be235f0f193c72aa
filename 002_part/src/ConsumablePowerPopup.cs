/*
 * Timed popup offering a row of powerups, of which the player picks one. A caller passes items to
 * SetPowerup, which spawns one pooled view per non-null item into a container and stores each
 * view's alpha and position tweens with delays staggered by index. On wake the timer label shows
 * m_fMaxTime. After wake a countdown coroutine starts and the popup listens for powerup-amount and
 * panel-close triggers, which OnClose removes again. Clicking an item either plays a reward ad,
 * pausing the countdown until the result, or records the selection and closes. On sleep
 * TriggerSelect reports the selected item, or null if the time ran out or the popup was closed
 * otherwise.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Solmevio.Trigger;
using Solmevio.Spawnpool;
using Solmevio.Localization;
using Solmevio.Utils;

public class ConsumablePowerPopup : GameBasePopup 
{
	#region Variables
	[SerializeField][Header("ConsumablePowerPopup")]
	protected UIRenrenorLabel m_labelTimer = null;

	[SerializeField]
	protected SpawnPool m_poolPowerups = null;

	[SerializeField]
	protected UIRenrenorContainer m_pContainerPowerup = null;

	[SerializeField]
	protected UIWidget m_pTimer = null;

	/// <summary>
	/// Item i's tweens get a delay of i times this value; for example, 0.1 gives three items delays
	/// of 0, 0.1 and 0.2 seconds.
	/// </summary>
	[Tooltip("(seconds) interval of each powerup appearence in screen.")]
	[SerializeField]
	protected float m_fAnimInterval = 0.0f;

	/// <summary>
	/// Scaled component by component with the screen extents in SetupAnimation: items slide in from
	/// their position plus this offset and slide out to their position minus it.
	/// </summary>
	[Tooltip("(0-1) position based on screen size, were the items start and finish position")]
	[SerializeField]
	protected Vector3 m_vPositionOffset = new Vector3(0.5f, 0.0f, 0.0f);

	/// <summary>
	/// Set only when an item is clicked (non-ad) or an ad finishes; cleared on wake so a choice
	/// from an earlier opening is never reported again.
	/// </summary>
	protected UIViewPowerupItem m_pSelectedPowerup = null;

	/// <summary>
	/// Set through SetMaxTime before opening; it seeds both the label on wake and the countdown in
	/// AfterWake.
	/// </summary>
	protected float m_fMaxTime = 0;

	protected RenrenorStopwatch m_pCountdownTimer = null;

	protected PowerupDataManager.PowerupItem[] m_vPowerups = null;
	protected UIViewPowerupItem[] m_vViewPowerup = null;

	protected List<TweenAlpha> m_lTweenAlpha = null;
	protected List<TweenPosition> m_lTweenPosition = null;

	/// <summary>
	/// Multicast, filled by AddSelectDelegate and cleared after its single call in TriggerSelect.
	/// </summary>
	protected System.Action<PowerupDataManager.PowerupItem> m_delOnSelect = null;

	private GenericPopup m_pAdsResultPopup = null;

	#endregion

	#region Override Methods
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnWake()
    {
        base.OnWake();
		m_pAdsResultPopup = null;
		m_pSelectedPowerup = null;

		SetTimerLabel(m_fMaxTime);

        UIFrameManager.OpenFrame<WalletCurrencyFrame>();
    }

	protected override void AfterWake()
	{
		base.AfterWake();
		// The countdown only starts here, so m_pCountdownTimer is null until AfterWake, and
		// SetTimerRunning does nothing before then.
		StartCountDown(m_fMaxTime);

		RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnPowerupDataAddAmount, OnChangePowerup);
		RenrenorTriggerManager.AddEvent(RenrenorNGUIDefs.EVENT_PANEL_ON_CLOSE,     OnPanelOnClose);
	}

    protected override void OnClose()
    {
        base.OnClose();

        UIFrameManager.CloseFrame<WalletCurrencyFrame>();

		RenrenorTriggerManager.RemoveEvent(this);
    }

	/// <summary>
	/// Any ad-result popup still open is closed first. TriggerSelect then runs on every sleep,
	/// whether the popup closed by selection, timeout or panel close.
	/// </summary>
	protected override void OnSleep()
	{
		base.OnSleep();
		// clear
		if(m_pAdsResultPopup != null && m_pAdsResultPopup.IsOpen())
		{
			m_pAdsResultPopup.Close();
		}

		m_pAdsResultPopup = null;

		TriggerSelect();
	}

	protected override void DoShowAnimation() 
	{
		StartCoroutine(_DoShowAnimation());
	}

	protected override void DoHideAnimation()
	{
		StartCoroutine(_DoHideAnimation());
	}	

	public override Color GetShadowColor()
	{
		return new Color(0.0f, 0.0f, 0.0f, 0.2f);
	}
	#endregion

	#region Methods
	public void ClearPowerup()
	{
		if(m_pContainerPowerup != null)
		{
			m_pContainerPowerup.Clear(true);
		}

		m_vPowerups = null;
		m_vViewPowerup = null;
	}

	/// <summary>
	/// The array is stored even when the container or pool is missing, and the show animation reads
	/// it. With a null or empty array no views are made, and _DoShowAnimation closes the popup at
	/// once.
	/// </summary>
	public void SetPowerup(PowerupDataManager.PowerupItem[] vPowerups)
	{
		ClearPowerup();

		m_vPowerups = vPowerups;

		if(m_pContainerPowerup == null)
		{
			return;
		}

		if(m_poolPowerups == null)
		{
			return;
		}

		if(vPowerups != null && vPowerups.Length > 0)
		{
			m_lTweenAlpha = new List<TweenAlpha>(vPowerups.Length);
			m_lTweenPosition = new List<TweenPosition>(vPowerups.Length);
			List<UIViewPowerupItem> lViews = new List<UIViewPowerupItem>(vPowerups.Length);

			for(int i = 0; i < vPowerups.Length; i++)
			{
				PowerupDataManager.PowerupItem pItem = vPowerups[i];
				if(pItem != null)
				{
					UIViewPowerupItem pItemView = m_poolPowerups.Spawn<UIViewPowerupItem>();
					if(pItemView != null)
					{
						lViews.Add(pItemView);
						pItemView.SetPowerupItem(pItem);
						m_pContainerPowerup.AddItem(pItemView.gameObject);
						pItemView.transform.localScale = Vector3.one;
						Refresh(pItemView);

						// For example, with m_fAnimInterval 0.2 the item at index 3 starts 0.6
						// seconds after the first.
						float fTweenDelay = i * m_fAnimInterval;

						TweenAlpha pTweenAlpha = pItemView.GetComponentInChildren<TweenAlpha>(true);
						if(pTweenAlpha != null)
						{
							pTweenAlpha.delay = fTweenDelay;
							m_lTweenAlpha.Add(pTweenAlpha);
						}

						TweenPosition pTweenPosition = pItemView.GetComponentInChildren<TweenPosition>(true);
						if(pTweenPosition != null)
						{
							pTweenPosition.delay = fTweenDelay;
							m_lTweenPosition.Add(pTweenPosition);
						}
					}
				}
			}

			m_vViewPowerup = lViews.ToArray();
		}

		m_pContainerPowerup.UpdatePosition();
	}

	/// <summary>
	/// Items that can be consumed show their quantity, and the others show a price view. The final
	/// check enables the action button whenever the item can be consumed or
	/// GameUtility.MayBuyPowerup allows a purchase, so the disable in the else branch can be
	/// overridden.
	/// </summary>
	public void Refresh(UIViewPowerupItem pItemView)
	{
		if(pItemView != null)
		{
			PowerupDataManager.PowerupItem pItemCurrent = pItemView.GetPowerupItem();
			if(pItemCurrent != null)
			{
				if(pItemCurrent.CanConsume())
				{
					pItemView.SetQuantityVisible(true);
					pItemView.SetCurrencyViewVisible(false);
				}
				else
				{
					pItemView.SetActionButtonEnabled(false);
					pItemView.SetCurrencyViewVisible(true);
					pItemView.SetQuantityVisible(false);
				}

				if(pItemCurrent.CanConsume() || GameUtility.MayBuyPowerup(pItemCurrent))
				{
					pItemView.SetActionButtonEnabled(true);
				}
				else
				{
					pItemView.SetActionButtonEnabled(false);
				}
			}
		}
	}

	/// <summary>
	/// Ad-priced items pause the countdown and show a reward ad, and OnAdResult handles the result;
	/// if no ad system exists, the click does nothing. Other items run the buy process when the
	/// quantity is zero or below, then are selected and the popup closes, without waiting on that
	/// purchase.
	/// </summary>
	public void OnClickPowerup(UIViewPowerupItem pItemView)
	{
		if(pItemView != null)
		{
			PowerupDataManager.PowerupItem pItem = pItemView.GetPowerupItem();

			PowerupData.PowerupXmlReader.ItemLevel pLevel = pItem.GetItemLevelBuy();
			if(pLevel != null && pLevel.CurrencyType == SHOP_ITEM_CURRENCY.ADS)
			{
				if(RenrenorDirect.AdSystem != null)
				{
					SetTimerRunning(false);

					// The ad is requested under the powerup's enum name.
					string sAdName = pItem.PowerUpName.ToString();

					RenrenorDirect.AdSystem.ShowRewardAd(
						sAdName, 
						(sAdEventName, eAdResult, pReward) =>
						{
							OnAdResult(eAdResult, pItemView);
						}
						, null
					);
				}
			}	
			else
			{
				if(pItem.Quantity <= 0)
				{
					GameUtility.DoBuyPowerupProcess(pItem);
				}

				m_pSelectedPowerup = pItemView;
				Close();
			}
		}
	}

	/// <summary>
	/// Finished grants one unit, selects the item and closes, then fires OnPowerupWatched with the
	/// item. NotAvailable and any other result open a confirm popup, and closing that popup
	/// restarts the countdown paused in OnClickPowerup.
	/// </summary>
	void OnAdResult(Solmevio.AdSystem.RenrenorAdSystem.AdResult eAdResult, UIViewPowerupItem pItemView)
	{
		if(eAdResult == Solmevio.AdSystem.RenrenorAdSystem.AdResult.Finished)
		{
			pItemView.GetPowerupItem().AddItemAmount(1);
			m_pSelectedPowerup = pItemView;
			Close();	

			PowerupDataManager.PowerupItem pItem = m_pSelectedPowerup.GetPowerupItem();

			if(pItem != null)
			{
				RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnPowerupWatched, pItem);
			}
		}
		else if (eAdResult == Solmevio.AdSystem.RenrenorAdSystem.AdResult.NotAvailable)
		{
			m_pAdsResultPopup = GenericPopup.SpawnConfirm(
				Lokaki.GetText(Localization.ID.GUI_AD_TITLE),
				Lokaki.GetText(Localization.ID.GUI_AD_NO_INTERNET),
				null
			);
			m_pAdsResultPopup.SetOnCloseDelegate(()=>
				{
					// Activate this again
					SetTimerRunning(true);
				}
			);
		}
		else
		{
			m_pAdsResultPopup = GenericPopup.SpawnConfirm(
				Lokaki.GetText(Localization.ID.GUI_AD_TITLE),
				Lokaki.GetText(Localization.ID.GUI_AD_ERROR),
				null
			);
			m_pAdsResultPopup.SetOnCloseDelegate(()=>
				{
					// Activate this again
					SetTimerRunning(true);
				}
			);
		}
	}
	
	protected void StartCountDown(float fTime)
	{
		StartCoroutine(_CountDown(fTime));
	}

	/// <summary>
	/// The stopwatch flag follows GameCycle.paused at start. The trigger and label update only when
	/// the whole-second value changes. Because FloatTimeToInt never returns below zero, the
	/// starting sentinel never matches, so the first pass always fires. For example, with fTime 10
	/// and 2.3 seconds past, 7.7 rounds up to 8.
	/// </summary>
	IEnumerator _CountDown(float fTime)
	{
		if(GameCycle.paused)
		{
			m_pCountdownTimer = new RenrenorStopwatch(false);
		}
		else
		{
			m_pCountdownTimer = new RenrenorStopwatch(true);
		}

		m_pCountdownTimer.Start();

		yield return null;

		int iPreviousRemaining = -42;
		while(IsOpen())
		{
			// Time left until we die
			float fRemaining = fTime - m_pCountdownTimer.GetTimePast();

			// Time left round
			int iRemaining = FloatTimeToInt(fRemaining);
			if(iRemaining != iPreviousRemaining)
			{
				iPreviousRemaining = iRemaining;
				RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnConsumableCountDown, iRemaining);
				SetTimerLabel(fRemaining);
			}
			
			if(fRemaining <= 0)
			{
				Close();
			}

			yield return null;
		}
	}

	public void SetMaxTime(float fTime)
	{
		m_fMaxTime = fTime;
		SetTimerLabel(fTime);
	}
	
	public void SetTimerLabel(float fValue)
	{
		if(m_labelTimer != null)
		{
			int iValue = FloatTimeToInt(fValue);
			m_labelTimer.text = RenrenorGeneralUtility.ThousandFormat(iValue);
		}
	}

	/// <summary>
	/// Rounds up, then clamps at zero: 2.1 gives 3, 3.0 gives 3, and -0.5 gives 0.
	/// </summary>
	protected int FloatTimeToInt(float fValue)
	{
		int iValue = Mathf.CeilToInt(fValue);
		iValue = Mathf.Max(0, iValue);

		return iValue;
	}

	public void SetTimerRunning(bool bRun)
	{
		if (m_pCountdownTimer != null)
		{
			if(!bRun)
			{
				m_pCountdownTimer.Stop();
			}
			else
			{
				m_pCountdownTimer.Start();
			}
		}
	}

	/// <summary>
	/// The panel stays transparent for one frame. With no powerups, OnShow is still called before
	/// Close so the show step completes. Otherwise the panel appears, the timer and items tween in,
	/// and OnShow waits for the position tweens to finish.
	/// </summary>
	protected IEnumerator _DoShowAnimation()
	{
		GetPanel().alpha = 0.0f;

		yield return null;

		if(m_vPowerups == null || m_vPowerups.Length == 0)
		{
			OnShow();
			Close();
			yield break;
		}
		else
		{
			GetPanel().alpha = 1.0f;
		}

		if(m_pTimer != null)
		{
			RenrenorNGUITools.PlayTween(true, m_pTimer);
		}

		if(m_pContainerPowerup != null)
		{
			SetupAnimation(true);
			for(int i = 0; i < m_pContainerPowerup.GetCount(); i++)
			{
				UIWidget pItem = m_pContainerPowerup.GetItem<UIWidget>(i);
				if(pItem != null)
				{
					RenrenorNGUITools.PlayTween(true, pItem);
				}
			}
		}

		yield return new WaitFinishTween<TweenPosition>(m_lTweenPosition);
		OnShow();
	}

	/// <summary>
	/// Items are played forward here as well, because SetupAnimation(false) has rewritten their
	/// from and to values so that the forward play moves them out and fades them.
	/// </summary>
	protected IEnumerator _DoHideAnimation()
	{
		if(m_vPowerups == null || m_vPowerups.Length == 0)
		{
			OnHide();
			yield break;
		}

		yield return null;

		if(m_pTimer != null)
		{
			RenrenorNGUITools.PlayTween(false, m_pTimer);
		}

		if(m_pContainerPowerup != null)
		{
			SetupAnimation(false);
			for(int i = 0; i < m_pContainerPowerup.GetCount(); i++)
			{
				UIWidget pItem = m_pContainerPowerup.GetItem<UIWidget>(i);
				if(pItem != null)
				{
					RenrenorNGUITools.PlayTween(true, pItem);
				}
			}
		}

		yield return new WaitFinishTween<TweenPosition>(m_lTweenPosition);
		OnHide();
	}

	/// <summary>
	/// Both from and to start at the current position, then one end is shifted. For example, with
	/// an x extent of 400 and an offset of (0.5,0,0), vOffset is (200,0,0): showing slides in from
	/// x+200, and hiding slides out to x-200. Sampling the alphas at 0 puts each item at its
	/// starting alpha at once.
	/// </summary>
	protected void SetupAnimation(bool bShow)
	{
		if(m_lTweenPosition != null)
		{
			Vector3 vExtents = GetScreenExtents();
			Vector3 vOffset = Vector3.Scale(vExtents, m_vPositionOffset);

			for(int i = 0; i < m_lTweenPosition.Count; i++)
			{
				TweenPosition pTweenPos = m_lTweenPosition[i];
				if(pTweenPos != null)
				{
					if(bShow)
					{
						pTweenPos.SetEndToCurrentValue();
						pTweenPos.SetStartToCurrentValue();
						pTweenPos.from = pTweenPos.from + vOffset;
					}
					else
					{
						pTweenPos.SetEndToCurrentValue();
						pTweenPos.SetStartToCurrentValue();
						pTweenPos.to = pTweenPos.to - vOffset;
					}
				}
			}
		}

		if(m_lTweenAlpha != null)
		{
			float fFrom;
			float fTo;
			if(bShow)
			{
				fFrom = 0.0f;
				fTo = 1.0f;
			}
			else
			{
				fFrom = 1.0f;
				fTo = 0.0f;
			}

			for(int i = 0; i < m_lTweenAlpha.Count; i++)
			{
				TweenAlpha pTween = m_lTweenAlpha[i];
				if(pTween != null)
				{
					pTween.from = fFrom;
					pTween.to = fTo;
					pTween.Sample(0.0f, false);
				}
			}
		}
	}

	/// <summary>
	/// Calls stack with +=, and every added delegate runs once on the next TriggerSelect.
	/// </summary>
	public void AddSelectDelegate(System.Action<PowerupDataManager.PowerupItem> delOnSelect)
	{
		m_delOnSelect += delOnSelect;
	}

	public PowerupDataManager.PowerupItem GetSelectedPowerupItem()
	{
		PowerupDataManager.PowerupItem pItem = null;
		if(m_pSelectedPowerup != null)
		{
			pItem = m_pSelectedPowerup.GetPowerupItem();
		}

		return pItem;
	}

	protected void TriggerSelect()
	{
		PowerupDataManager.PowerupItem pItem = GetSelectedPowerupItem();
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnPowerupSelect, pItem);

		if(m_delOnSelect != null)
		{
			m_delOnSelect(pItem);
			m_delOnSelect = null;
		}
	}

	/// <summary>
	/// Returns the first view whose item has this name, or null if none matches or the container is
	/// missing.
	/// </summary>
	public UIViewPowerupItem GetPowerupItemByType(PowerUpName ePowerupType)
	{
		UIViewPowerupItem pItem = null;
		if(m_pContainerPowerup != null)
		{
			for(int i = 0; i < m_pContainerPowerup.GetCount(); i++)
			{
				IRenrenorContainerItem pContainerItem = m_pContainerPowerup.GetItem(i);
				if(pContainerItem != null)
				{
					UIViewPowerupItem pViewItem = pContainerItem.gameObject.GetComponent<UIViewPowerupItem>();
					if(pViewItem != null && pViewItem.GetPowerupItem().PowerUpName == ePowerupType)
					{
						pItem = pViewItem;
						break;
					}
				}
			}
		}

		return pItem;
	}

	/// <summary>
	/// Re-evaluates every view when an amount changes, so buy or consume states stay current while
	/// the popup is open.
	/// </summary>
	protected void OnChangePowerup(RenrenorTriggerEvent pEvent)
	{
		if(m_vViewPowerup != null )
		{
			for (int i = 0; i < m_vViewPowerup.Length; i++) 
			{
				Refresh(m_vViewPowerup[i]);
			}
		}
	}

	/// <summary>
	/// Closes this popup only when the closing panel passed as the event's first parameter is a
	/// GameplayHUDWindow.
	/// </summary>
	protected void OnPanelOnClose(RenrenorTriggerEvent pEvent)
	{
		if(pEvent.HasParam<GameplayHUDWindow>(0))
		{
			Close();
		}
	}
	#endregion
}
