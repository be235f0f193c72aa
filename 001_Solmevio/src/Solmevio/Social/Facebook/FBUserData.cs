using System.Collections;

namespace Solmevio.Social.Facebook
{
	/// <summary>
	/// A Facebook user, the player or a friend.
	/// </summary>
	public class FBUserData
	{
		public string fbId;
		public string name;
		public string url;

		public FBUserData() {}

		public Hashtable ToHashtable()
		{
			Hashtable pTable = new Hashtable();
			pTable["fbId"] = fbId;
			pTable["name"] = name;
			pTable["url"] = url;
			return pTable;
		}
	}
}
