namespace Platform
{
	/// <summary>
	/// Kind of object the power-up giver places on a platform.
	/// </summary>
	public enum InteractionObject
	{
		Boots
	}
}
