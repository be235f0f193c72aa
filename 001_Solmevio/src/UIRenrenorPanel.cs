using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Solmevio.Trigger;

/// <summary>
/// A screen or popup of the NGUI layer over its UIPanel. Open wakes it (OnWake, AfterWake) and plays
/// its show animation, which ends in OnShow; Close plays the hide animation, which ends in OnHide,
/// and the panel sleeps (OnSleep) and is turned off. Wake, after-wake and close are raised as the
/// RenrenorNGUIDefs events with the panel as parameter 0.
/// </summary>
public class UIRenrenorPanel : MonoBehaviour
{
	/// <summary>Every panel that has woken, in that order.</summary>
	protected static readonly List<UIRenrenorPanel> s_lPanels = new List<UIRenrenorPanel>();
	/// <summary>The open panels, in the order they opened.</summary>
	protected static readonly List<UIRenrenorPanel> s_lOpen = new List<UIRenrenorPanel>();

	protected UIPanel m_pPanel;
	protected bool m_bOpen;
	protected bool m_bAnimating;

	protected virtual void Awake()
	{
		s_lPanels.Add(this);
	}

	protected virtual void OnDestroy()
	{
		s_lPanels.Remove(this);
		s_lOpen.Remove(this);
	}

	public UIPanel GetPanel()
	{
		if (m_pPanel == null)
		{
			m_pPanel = GetComponent<UIPanel>();
			if (m_pPanel == null)
			{
				m_pPanel = gameObject.AddComponent<UIPanel>();
			}
		}
		return m_pPanel;
	}

	public bool IsOpen()
	{
		return m_bOpen;
	}

	/// <summary>
	/// True from Open until OnShow, and from Close until OnHide.
	/// </summary>
	public bool IsAnimating()
	{
		return m_bAnimating;
	}

	public virtual void Open()
	{
		if (m_bOpen)
		{
			return;
		}
		m_bOpen = true;
		m_bAnimating = true;
		s_lOpen.Remove(this);
		s_lOpen.Add(this);
		gameObject.SetActive(true);

		OnWake();
		RenrenorTriggerManager.TriggerEvent(RenrenorNGUIDefs.EVENT_PANEL_ON_WAKE, this);
		AfterWake();
		RenrenorTriggerManager.TriggerEvent(RenrenorNGUIDefs.EVENT_PANEL_AFTER_WAKE, this);
		DoShowAnimation();
	}

	/// <summary>
	/// False when the panel is not open.
	/// </summary>
	public virtual bool Close()
	{
		if (!m_bOpen)
		{
			return false;
		}
		m_bOpen = false;
		m_bAnimating = true;
		s_lOpen.Remove(this);

		OnClose();
		RenrenorTriggerManager.TriggerEvent(RenrenorNGUIDefs.EVENT_PANEL_ON_CLOSE, this);
		DoHideAnimation();
		return true;
	}

	protected virtual void OnWake()
	{
	}

	protected virtual void AfterWake()
	{
	}

	protected virtual void OnClose()
	{
	}

	protected virtual void OnSleep()
	{
	}

	protected virtual void DoShowAnimation()
	{
		OnShow();
	}

	protected virtual void DoHideAnimation()
	{
		OnHide();
	}

	protected virtual void OnShow()
	{
		m_bAnimating = false;
	}

	protected virtual void OnHide()
	{
		m_bAnimating = false;
		OnSleep();
		if (this != null && !m_bOpen)
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The open panel that opened last, or null.
	/// </summary>
	public static UIRenrenorPanel GetTopPanel()
	{
		return s_lOpen.LastOrDefault(p => p != null);
	}

	/// <summary>
	/// The first woken panel of the type; when there is none and bCreate is set, a new one on its own
	/// object, closed.
	/// </summary>
	public static T FindPanel<T>(bool bCreate) where T : UIRenrenorPanel
	{
		return (T)FindPanel(typeof(T), bCreate);
	}

	public static UIRenrenorPanel FindPanel(System.Type pType, bool bCreate)
	{
		UIRenrenorPanel pPanel = s_lPanels.FirstOrDefault(p => p != null && pType.IsInstanceOfType(p));
		if (pPanel == null && bCreate)
		{
			GameObject pObject = new GameObject(pType.Name);
			pObject.AddComponent<UIPanel>();
			pPanel = (UIRenrenorPanel)pObject.AddComponent(pType);
			pObject.SetActive(false);
		}
		return pPanel;
	}
}
