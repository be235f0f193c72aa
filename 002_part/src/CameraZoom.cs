using UnityEngine;

/// <summary>
/// Zooms the camera on a focus (a player bone) while enabled, and back out when disabled.
/// </summary>
public class CameraZoom : MonoBehaviour
{
	public Transform focus;
	public float zoomSize = 3f;
	public float lerpSpeed = 5f;

	private Camera m_pCamera;
	private float m_fSize;

	private void OnEnable()
	{
		m_pCamera = GetComponent<Camera>();
		if (m_pCamera != null)
			m_fSize = m_pCamera.orthographicSize;
	}

	private void OnDisable()
	{
		if (m_pCamera != null)
			m_pCamera.orthographicSize = m_fSize;
	}

	private void LateUpdate()
	{
		if (focus == null || m_pCamera == null)
			return;

		float fStep = Mathf.Clamp01(lerpSpeed * Time.unscaledDeltaTime);
		Vector3 vPos = transform.position;
		vPos.x = Mathf.Lerp(vPos.x, focus.position.x, fStep);
		vPos.y = Mathf.Lerp(vPos.y, focus.position.y, fStep);
		transform.position = vPos;
		m_pCamera.orthographicSize = Mathf.Lerp(m_pCamera.orthographicSize, zoomSize, fStep);
	}
}
