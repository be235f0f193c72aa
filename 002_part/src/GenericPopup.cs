using System;
using UnityEngine;
using Solmevio.Localization;

/// <summary>
/// The game's message box: a title, a text and either one confirm button or yes and cancel
/// buttons. Spawn* makes a new one and opens it; it is destroyed once closed, after its close
/// delegate has run.
/// </summary>
public class GenericPopup : GameBasePopup
{
	[SerializeField][Header("GenericPopup")]
	protected UIRenrenorLabel m_pTitle;
	[SerializeField]
	protected UIRenrenorLabel m_pText;
	[SerializeField]
	protected UIRenrenorButton m_pConfirmButton;
	[SerializeField]
	protected UIRenrenorButton m_pYesButton;
	[SerializeField]
	protected UIRenrenorButton m_pCancelButton;

	protected Action m_delOnClose;
	protected Action m_delOnYes;

	public static GenericPopup SpawnConfirm(string sTitle, string sText)
	{
		return SpawnConfirm(sTitle, sText, null);
	}

	/// <summary>
	/// A null confirm label shows the generic "Ok" text.
	/// </summary>
	public static GenericPopup SpawnConfirm(string sTitle, string sText, string sConfirmLabel)
	{
		GenericPopup pPopup = Spawn(sTitle, sText);
		pPopup.m_pConfirmButton.text = sConfirmLabel ?? Lokaki.GetText(270);
		pPopup.m_pYesButton.gameObject.SetActive(false);
		pPopup.m_pCancelButton.gameObject.SetActive(false);
		pPopup.Open();
		return pPopup;
	}

	/// <summary>
	/// Yes runs delOnYes and closes; cancel only closes. A null label shows the generic "Yes" or "Cancel" text.
	/// </summary>
	public static GenericPopup SpawnYesCancel(string sTitle, string sText, string sYesLabel, string sCancelLabel, Action delOnYes)
	{
		GenericPopup pPopup = Spawn(sTitle, sText);
		pPopup.m_pYesButton.text = sYesLabel ?? Lokaki.GetText(271);
		pPopup.m_pCancelButton.text = sCancelLabel ?? Lokaki.GetText(273);
		pPopup.m_delOnYes = delOnYes;
		pPopup.m_pConfirmButton.gameObject.SetActive(false);
		pPopup.Open();
		return pPopup;
	}

	protected static GenericPopup Spawn(string sTitle, string sText)
	{
		GameObject pObject = new GameObject("GenericPopup");
		pObject.AddComponent<UIPanel>();
		GenericPopup pPopup = pObject.AddComponent<GenericPopup>();
		pPopup.m_pTitle.text = sTitle;
		pPopup.m_pText.text = sText;
		return pPopup;
	}

	/// <summary>
	/// Runs once the popup has closed, however it was closed.
	/// </summary>
	public void SetOnCloseDelegate(Action delOnClose)
	{
		m_delOnClose = delOnClose;
	}

	protected override void Awake()
	{
		m_bModal = true;
		base.Awake();

		if (m_pTitle == null)
		{
			m_pTitle = CreateLabel("Title", transform);
		}
		if (m_pText == null)
		{
			m_pText = CreateLabel("Text", transform);
		}
		if (m_pConfirmButton == null)
		{
			m_pConfirmButton = CreateButton("Confirm", OnClickClose);
		}
		if (m_pYesButton == null)
		{
			m_pYesButton = CreateButton("Yes", OnClickYes);
		}
		if (m_pCancelButton == null)
		{
			m_pCancelButton = CreateButton("Cancel", OnClickClose);
		}
	}

	protected void OnClickYes()
	{
		if (m_delOnYes != null)
		{
			m_delOnYes();
		}
		Close();
	}

	protected override void DoShowAnimation()
	{
		DoShowAnimationPattern1();
	}

	protected override void DoHideAnimation()
	{
		DoHideAnimationPattern1();
	}

	protected override void OnSleep()
	{
		base.OnSleep();
		if (m_delOnClose != null)
		{
			Action delOnClose = m_delOnClose;
			m_delOnClose = null;
			delOnClose();
		}
		Destroy(gameObject);
	}
}
