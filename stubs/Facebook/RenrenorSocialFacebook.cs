// Stand-in for the Facebook sign-in service that RenrenorDirect.Facebook hands out (the Facebook SDK
// is not rebuilt). Not logged in unless a test calls LogIn; then it answers with the user and
// friends the test gave.
using System;

namespace Solmevio.Social.Facebook
{
	public class RenrenorSocialFacebook
	{
		private FBUserData m_pPlayer;
		private readonly RenrenorFacebookFriends m_pFriends = new RenrenorFacebookFriends();

		public bool IsLogged()
		{
			return m_pPlayer != null;
		}

		public void LogIn(FBUserData pPlayer, FBUserData[] vFriends)
		{
			m_pPlayer = pPlayer;
			m_pFriends.m_vFriends = vFriends ?? new FBUserData[0];
		}

		public void LogOut()
		{
			m_pPlayer = null;
			m_pFriends.m_vFriends = new FBUserData[0];
		}

		/// <summary>Answers 0 and the user when logged in, -1 and null otherwise.</summary>
		public void GetPlayerFbInfo(Action<int, FBUserData> dCallback, string sUser)
		{
			dCallback(IsLogged() ? 0 : -1, m_pPlayer);
		}

		public RenrenorFacebookFriends GetFriendsModule()
		{
			return m_pFriends;
		}
	}
}
