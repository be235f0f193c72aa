using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An object placed on a platform (spring, trampoline). The platform hands it its pickup data;
/// a trigger entered by a collider is forwarded to OnColliderTriggerEnter.
/// </summary>
public abstract class PlatformInteractionObject : MonoBehaviour
{
	protected PlatformPosition m_pPlatform;
	private Transform m_pCachedTransform;

	public Transform cachedTransform
	{
		get
		{
			if (m_pCachedTransform == null)
				m_pCachedTransform = transform;

			return m_pCachedTransform;
		}
	}

	public virtual Type GetPickupDataType()
	{
		return typeof(PickupData);
	}

	public virtual void OnCreate(PlatformPosition pPlatform, PickupData pData, List<PlatformInteractionObject> pPlatformInteractionObject, int iIdx)
	{
		m_pPlatform = pPlatform;
	}

	protected virtual void OnColliderTriggerEnter(Collider pCol)
	{
	}

	private void OnTriggerEnter(Collider pCol)
	{
		OnColliderTriggerEnter(pCol);
	}
}
