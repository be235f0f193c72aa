using UnityEngine;

/// <summary>
/// Touch state for the current frame, read from the engine's first touch (the mouse button).
/// </summary>
public class InputController
{
	private static InputController m_pInstance;

	public static InputController GetInstance()
	{
		if (m_pInstance == null)
			m_pInstance = new InputController();

		return m_pInstance;
	}

	public bool TouchBegan()
	{
		return Input.GetMouseButtonDown(0);
	}

	public bool TouchReleased()
	{
		return Input.GetMouseButtonUp(0);
	}

	public bool IsTouching()
	{
		return Input.GetMouseButton(0);
	}
}
