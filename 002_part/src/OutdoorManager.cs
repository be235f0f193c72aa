using UnityEngine;

/// <summary>
/// Supplies the outdoor texture shown through the level's windows; blank until one is set.
/// </summary>
public static class OutdoorManager
{
	private static Texture m_pTexture;

	public static void Set(Texture pTexture)
	{
		m_pTexture = pTexture;
	}

	public static Texture Get()
	{
		if (m_pTexture == null)
			m_pTexture = new Texture2D(1, 1);

		return m_pTexture;
	}
}
