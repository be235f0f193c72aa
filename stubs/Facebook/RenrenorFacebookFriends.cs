// Stand-in for the Facebook SDK's friends query, reached through RenrenorSocialFacebook.GetFriendsModule:
// answers with the friends the test logged in with.
using System;

namespace Solmevio.Social.Facebook
{
	public class RenrenorFacebookFriends
	{
		internal FBUserData[] m_vFriends = new FBUserData[0];

		public void GetFriends(Action<FBUserData[]> dCallback, bool bOnlyPlaying)
		{
			dCallback(m_vFriends);
		}
	}
}
