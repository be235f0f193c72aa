using UnityEngine;

/// <summary>
/// One collectable tile in the collectables list; shows it as collected or locked.
/// </summary>
public class UIViewCollectable : MonoBehaviour
{
	[SerializeField]
	private GameObject m_pLocked = null;

	private Collectable m_pCollectable;

	public void Load(Collectable pCollectable)
	{
		m_pCollectable = pCollectable;
		if (m_pLocked != null)
		{
			m_pLocked.SetActive(!pCollectable.Collected);
		}
	}

	public Collectable GetCollectable()
	{
		return m_pCollectable;
	}
}
