using System;

namespace Solmevio.AdSystem
{
	/// <summary>
	/// Marks a RenrenorAdHandler method that receives the results of one ad event. Banner handlers take
	/// (string service, bool shown), reward handlers (string service, AdResult, RewardInfo) and
	/// interstitial handlers (string service, AdResult).
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
	public class AdEventHandlerAttribute : Attribute
	{
		public string EventName { get; private set; }
		public RenrenorAdType AdType { get; private set; }

		public AdEventHandlerAttribute(string sEventName, RenrenorAdType eAdType)
		{
			EventName = sEventName;
			AdType = eAdType;
		}
	}
}
