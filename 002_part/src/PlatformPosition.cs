using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root of one platform. It joins the platform queue while enabled, holds the height sample points
/// the camera follows, and hands its interaction objects their pickup data.
/// </summary>
public class PlatformPosition : MonoBehaviour
{
	public List<Transform> queryBoardTransformsList = new List<Transform>();

	/// <summary>
	/// Length of the platform along x; when the player is this far past its start the platform
	/// is recycled to the end of the queue.
	/// </summary>
	public float m_Length = 10f;

	public string PlatformName
	{
		get { return name; }
	}

	protected virtual void OnEnable()
	{
		PlatformManager.Enqueue(this);

		PlatformInteractionObject[] vObjects = GetComponentsInChildren<PlatformInteractionObject>();
		List<PlatformInteractionObject> lObjects = new List<PlatformInteractionObject>(vObjects);
		for (int i = 0; i < vObjects.Length; i++)
		{
			PickupData pData = PlatformPickupManager.HasInstance() ? PlatformPickupManager.Instance.GetPickupData(PlatformName, i) : null;
			vObjects[i].OnCreate(this, pData, lObjects, i);
		}
	}

	protected virtual void OnDisable()
	{
		PlatformManager.Remove(this);
	}

	protected virtual void LateUpdate()
	{
		RunnerPlayer pPlayer = GameManager.Player;
		if (pPlayer == null)
			return;

		PlatformManager.UpdateQueue(pPlayer.Transform.position.x);
	}
}
