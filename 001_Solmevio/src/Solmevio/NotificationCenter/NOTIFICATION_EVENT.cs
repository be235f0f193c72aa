namespace Solmevio.NotificationCenter
{
	/// <summary>
	/// Trigger keys of the notification center.
	/// </summary>
	public enum NOTIFICATION_EVENT
	{
		OnSetItems,
		OnItemChangedRead,
		OnItemIgnored
	}
}
