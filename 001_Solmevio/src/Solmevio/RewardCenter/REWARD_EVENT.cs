namespace Solmevio.RewardCenter
{
	/// <summary>
	/// Trigger keys of the reward center; parameter 0 is the RewardData.
	/// </summary>
	public enum REWARD_EVENT
	{
		OnItemCollectStart,
		OnItemCollectFinish,
		OnItemCollectCancel
	}
}
