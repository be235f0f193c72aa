namespace Solmevio.AdSystem.Config
{
	/// <summary>
	/// One configured ad event: the zone the networks serve it from, its reward (null when not
	/// rewarded), its banner placement, the player segment it is shown to and its cooldown.
	/// </summary>
	public class AdEvent
	{
		public string Name { get; set; }
		public string ZoneName { get; set; }
		public RewardInfo Reward { get; set; }
		public AdPlacement AdPlacement { get; set; }
		public string Segments { get; set; }

		/// <summary>
		/// Seconds between two shows of this event.
		/// </summary>
		public float Cooldown { get; set; }
	}
}
