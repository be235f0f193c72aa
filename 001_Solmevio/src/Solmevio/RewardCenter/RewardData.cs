using System.Collections;

namespace Solmevio.RewardCenter
{
	/// <summary>
	/// One pending reward from the server; its lines sit under "reward_json". Collect raises
	/// OnItemCollectStart, and the controller answers with DoCollectSuccess or DoCollectCancel.
	/// </summary>
	public class RewardData : Solmevio.JSON.JsonObjectData
	{
		protected const string REWARD_JSON_KEY = "reward_json";

		protected int m_iId = -1;
		protected RewardDataItem[] m_vRewards;
		protected bool m_bCollected;

		public RewardData() {}

		public virtual void FromJson(string sJson)
		{
			FromJsonObject(new Solmevio.JSON.JsonObjectHelper(sJson));
		}

		public override void FromJsonObject(Solmevio.JSON.JsonObjectHelper pData)
		{
			if (pData == null || !pData.IsInitialized())
			{
				return;
			}

			if (pData.ContainsKey("id"))
			{
				m_iId = pData.GetInt("id", -1);
			}

			if (pData.ContainsKey(REWARD_JSON_KEY))
			{
				// The lines come either as an array or as the text of one.
				ArrayList lItems = pData.ToArray(REWARD_JSON_KEY);
				if (lItems == null)
				{
					string sItems = pData.GetString(REWARD_JSON_KEY, null);
					if (!string.IsNullOrEmpty(sItems))
					{
						lItems = Solmevio.JSON.MiniJSON.JsonDecode(sItems) as ArrayList;
					}
				}
				m_vRewards = (lItems != null) ? ParseRewardItem(lItems) : new RewardDataItem[0];
			}
		}

		protected virtual RewardDataItem[] ParseRewardItem(ArrayList lList)
		{
			return Solmevio.JSON.JsonObjectHelper.ParseJsonArray<RewardDataItem>(lList);
		}

		public int GetId()
		{
			return m_iId;
		}

		public RewardDataItem[] GetRewardsAll()
		{
			return m_vRewards;
		}

		/// <summary>
		/// Asks for the reward to be collected; the listener of OnItemCollectStart confirms it.
		/// </summary>
		public void Collect()
		{
			if (!m_bCollected)
			{
				Solmevio.Trigger.RenrenorTriggerManager.TriggerEvent(REWARD_EVENT.OnItemCollectStart, this);
			}
		}

		public virtual void DoCollectSuccess()
		{
			if (m_bCollected)
			{
				return;
			}
			m_bCollected = true;
			RewardManager.GetInstance().RemoveReward(this);
			Solmevio.Trigger.RenrenorTriggerManager.TriggerEvent(REWARD_EVENT.OnItemCollectFinish, this);
		}

		public void DoCollectCancel()
		{
			Solmevio.Trigger.RenrenorTriggerManager.TriggerEvent(REWARD_EVENT.OnItemCollectCancel, this);
		}
	}
}
