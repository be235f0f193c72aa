using UnityEngine;
using Solmevio.Trigger;

/// <summary>
/// A panel shown over the others. A modal popup puts a shadow behind itself, which can take clicks
/// (OnClickShadow). The close button and the back input close it; the back input reaches only the
/// popup on top, and only while IsBackInputEnabled.
/// </summary>
public class UIPopup : UIRenrenorPanel
{
	[SerializeField][Header("UIPopup")]
	protected bool m_bModal = true;

	[SerializeField]
	protected bool m_bShadowReceiveInput = false;

	[SerializeField]
	protected UIButton m_buttonClose = null;

	[SerializeField]
	protected float m_fShowAnimDur = 0.3f;

	[SerializeField]
	protected float m_fHideAnimDur = 0.2f;

	[SerializeField]
	protected Color m_pShadowColor = new Color(0f, 0f, 0f, 0.6f);

	protected AnimateScale m_pMainAnimator;

	protected GameObject m_pShadow;

	protected override void Awake()
	{
		base.Awake();

		if (m_buttonClose != null)
		{
			m_buttonClose.onClick.Add(OnClickCloseButton);
		}

		if (m_bModal)
		{
			CreateShadow();
		}
	}

	/// <summary>
	/// A screen-sized sprite behind the popup, with a collider when it takes input.
	/// </summary>
	protected void CreateShadow()
	{
		m_pShadow = new GameObject("Popup Shadow");
		m_pShadow.transform.SetParent(transform, false);
		m_pShadow.transform.localPosition = new Vector3(0f, 0f, 1f);

		UISprite pSprite = m_pShadow.AddComponent<UISprite>();
		pSprite.SetDimensions(Screen.width, Screen.height);
		pSprite.color = GetShadowColor();

		if (m_bShadowReceiveInput)
		{
			BoxCollider pCollider = m_pShadow.AddComponent<BoxCollider>();
			pCollider.size = new Vector3(Screen.width, Screen.height, 1f);
			m_pShadow.AddComponent<UIPopupShadow>().m_pPopup = this;
		}
	}

	protected virtual void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && GetTopPanel() == this && IsBackInputEnabled())
		{
			RenrenorTriggerManager.TriggerEvent(RenrenorNGUI_TRIGGER.EVENT_ON_INPUT_BACK, this);
			OnClickCloseButton();
		}
	}

	public virtual Color GetShadowColor()
	{
		return m_pShadowColor;
	}

	protected virtual bool IsBackInputEnabled()
	{
		return IsOpen() && !IsAnimating();
	}

	protected virtual void OnClickShadow(GameObject go)
	{
	}

	internal void ClickShadow(GameObject go)
	{
		OnClickShadow(go);
	}

	protected virtual void OnClickCloseButton()
	{
		Close();
	}

	public float GetShowAnimDur()
	{
		return m_fShowAnimDur;
	}

	public float GetHideAnimDur()
	{
		return m_fHideAnimDur;
	}

	/// <summary>
	/// Stops the running show or hide animation, if any, where it is.
	/// </summary>
	protected void ClearAnimator()
	{
		if (m_pMainAnimator != null)
		{
			m_pMainAnimator.enabled = false;
			Destroy(m_pMainAnimator);
			m_pMainAnimator = null;
		}
	}

	/// <summary>
	/// Half the screen's width and height.
	/// </summary>
	public Vector3 GetScreenExtents()
	{
		return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
	}

	/// <summary>
	/// Puts the scroll view's panel iOffset above (or below, when negative) this popup's panel.
	/// </summary>
	protected void AdjustScrollViewDepth(UIScrollView pScrollView, int iOffset = 1)
	{
		if (pScrollView != null && pScrollView.panel != null)
		{
			pScrollView.panel.depth = GetPanel().depth + iOffset;
		}
	}
}
