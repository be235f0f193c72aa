using System;
using UnityEngine;

/// <summary>
/// The login window shown while the account is created: the player logs in with Facebook when
/// signed in there, or plays as a guest; either way the window closes and calls back.
/// </summary>
public class LoginWindow : UIRenrenorPanel
{
	private Action m_dOnLoginFinished;

	public void SetOnLoginFinished(Action dOnLoginFinished)
	{
		m_dOnLoginFinished = dOnLoginFinished;
	}

	/// <summary>
	/// The guest button: logs in with the device's account.
	/// </summary>
	public void OnClickGuest()
	{
		FinishLogin();
	}

	/// <summary>
	/// The Facebook button: takes the Facebook profile and friends into the account when signed
	/// in there; otherwise the window stays open.
	/// </summary>
	public void OnClickFacebook()
	{
		if (RenrenorDirect.Facebook != null && RenrenorDirect.Facebook.IsLogged())
		{
			Solmevio.Patterns.SingletonClass<PlayerDataManager>.GetInstance().FullFacebookSync((bool bSynced) =>
			{
				Debug.Log("[LoginWindow] Facebook sync: " + bSynced);
				FinishLogin();
			});
		}
	}

	private void FinishLogin()
	{
		Close();
		if (m_dOnLoginFinished != null)
		{
			Action dCallback = m_dOnLoginFinished;
			m_dOnLoginFinished = null;
			dCallback();
		}
	}
}
