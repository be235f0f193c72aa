using UnityEngine;

/// <summary>
/// Scrolls the renderer's material texture along x by speed each frame.
/// </summary>
public class MaterialOffset : MonoBehaviour
{
	public float speed;

	private Material m_pMaterial;

	public Material material
	{
		get
		{
			if (m_pMaterial == null)
				m_pMaterial = GetComponent<Renderer>().material;

			return m_pMaterial;
		}
	}

	private void Update()
	{
		Vector2 vOffset = material.mainTextureOffset;
		vOffset.x = Mathf.Repeat(vOffset.x + speed, 1f);
		material.mainTextureOffset = vOffset;
	}
}
