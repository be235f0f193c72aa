using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pickup data holding a list of vectors, e.g. a spring's reach point, Bezier points and time.
/// </summary>
public class PickupDataWithArrayV3Reference : PickupData
{
	public class V3Reference
	{
		public Vector3 m_Vector3;
	}

	public List<V3Reference> Vector3List = new List<V3Reference>();
}
