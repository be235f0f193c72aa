using System;
using UnityEngine;

namespace Solmevio.PlayerSegmentSystem
{
	/// <summary>
	/// The player's segmentation tags, as the game server last set them on the web service
	/// (saved comma-separated under RenrenorGameWebServiceBase.PREFS_SEGMENT_KEY).
	/// </summary>
	public class PlayerSegmentSystem : Solmevio.Patterns.SingletonClass<PlayerSegmentSystem>
	{
		public PlayerSegmentSystem() {}

		public string[] GetTags()
		{
			string sSegment = PlayerPrefs.GetString(Solmevio.Web.RenrenorGameWebServiceBase.PREFS_SEGMENT_KEY, string.Empty);
			return sSegment.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		}

		public static bool HasTag(string sTag)
		{
			return !string.IsNullOrEmpty(sTag) && Array.IndexOf(Instance.GetTags(), sTag) >= 0;
		}
	}
}
