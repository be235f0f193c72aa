/*
 * Keeps the pending rewards the server sent. SetRewards replaces the whole list, GetReward looks
 * one up by id, and RemoveReward drops one. RewardData.DoCollectSuccess calls RemoveReward once a
 * reward is collected.
 */
using System.Collections;
using System.Collections.Generic;

namespace Solmevio.RewardCenter
{
	/// <summary>
	/// Holds the player's pending rewards from the server.
	/// </summary>
	public class RewardManager : Solmevio.Patterns.SingletonClass<RewardManager>
	{
		protected List<RewardData> m_lRewards = new List<RewardData>();

		public RewardManager() {}

		public void Clear()
		{
			m_lRewards.Clear();
		}

		public void SetRewards<T>(ArrayList lObjects) where T : RewardData, new()
		{
			// A null array clears the list, the same as an empty one.
			SetRewards((lObjects != null) ? Solmevio.JSON.JsonObjectHelper.ParseJsonArray<T>(lObjects) : null);
		}

		public void SetRewards(RewardData[] vRewards)
		{
			m_lRewards.Clear();
			if (vRewards != null)
			{
				m_lRewards.AddRange(vRewards);
			}
		}

		public RewardData GetReward(int iId)
		{
			// Null when no reward has the id. If two share an id, the one added first is returned.
			return m_lRewards.Find(r => r.GetId() == iId);
		}

		public void RemoveReward(RewardData pReward)
		{
			m_lRewards.Remove(pReward);
		}
	}
}
