namespace Solmevio.AdSystem
{
	/// <summary>
	/// What a rewarded ad event grants, as configured for the event.
	/// </summary>
	public class RewardInfo
	{
		public string Name { get; private set; }
		public int Amount { get; private set; }

		public RewardInfo(string sName, int iAmount)
		{
			Name = sName;
			Amount = iAmount;
		}

		public override string ToString()
		{
			return Name + " x" + Amount;
		}
	}
}
