using UnityEngine;

/// <summary>
/// Pickup data overriding one vector, e.g. a trampoline's force.
/// </summary>
public class PickupDataWithVector3Reference : PickupData
{
	public Vector3 Vector3ValueV3;
}
