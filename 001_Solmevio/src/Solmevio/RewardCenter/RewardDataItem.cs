namespace Solmevio.RewardCenter
{
	/// <summary>
	/// One line of a reward: the type it names (an enum type name), the value in that type and the
	/// amount.
	/// </summary>
	public class RewardDataItem : Solmevio.JSON.JsonObjectData
	{
		protected string m_sType;
		protected string m_sData;
		protected int m_iAmount;

		public RewardDataItem() {}

		public override void FromJsonObject(Solmevio.JSON.JsonObjectHelper pData)
		{
			if (pData != null && pData.IsInitialized())
			{
				m_sType = pData.GetString("type", string.Empty);
				m_sData = pData.GetString("data", string.Empty);
				m_iAmount = pData.GetInt("amount", 0);
			}
		}

		public string GetTypeValue()
		{
			return m_sType;
		}

		public string GetData()
		{
			return m_sData;
		}

		public int GetAmount()
		{
			return m_iAmount;
		}
	}
}
