/// <summary>
/// Data a platform hands to one of its interaction objects when it is placed.
/// </summary>
public class PickupData
{
	public string Platform;
	public int Index;
}
