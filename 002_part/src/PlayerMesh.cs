using System;
using UnityEngine;

/// <summary>
/// The character meshes under the player: the one of the selected player is shown; bones are
/// found by path below it.
/// </summary>
public class PlayerMesh : MonoBehaviour
{
	public event Action<GameObject> OnSelectMesh;

	public GameObject[] meshes = new GameObject[0];

	private GameObject m_pSelected;
	private bool m_bVisible = true;

	public bool Visible
	{
		get { return m_bVisible; }
		set
		{
			m_bVisible = value;
			if (m_pSelected != null)
				m_pSelected.SetActive(value);
		}
	}

	public GameObject Selected
	{
		get { return m_pSelected; }
	}

	private void Start()
	{
		Select(PlayerSelection.PlayerSelected);
	}

	public void Select(int iIndex)
	{
		if (meshes.Length == 0)
			return;

		iIndex = Mathf.Clamp(iIndex, 0, meshes.Length - 1);
		for (int i = 0; i < meshes.Length; i++)
			meshes[i].SetActive(i == iIndex && m_bVisible);

		m_pSelected = meshes[iIndex];

		if (OnSelectMesh != null)
			OnSelectMesh(m_pSelected);
	}

	public Transform GetBone(string sPath)
	{
		Transform pRoot = m_pSelected != null ? m_pSelected.transform : transform;
		return pRoot.Find(sPath);
	}
}
