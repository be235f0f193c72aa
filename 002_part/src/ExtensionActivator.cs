using UnityEngine;

/// <summary>
/// The elevator spot on a platform: empty until an elevator is shown on it.
/// </summary>
public class ExtensionActivator : MonoBehaviour
{
	public GameObject m_Elevator;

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

	public bool IsEmpty
	{
		get { return m_Elevator == null || !m_Elevator.activeSelf; }
	}

	public void ElevatorVisible(bool bVisible)
	{
		if (m_Elevator != null)
			m_Elevator.SetActive(bVisible);
	}
}
