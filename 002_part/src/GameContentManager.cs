using System;

/// <summary>
/// Forwards the on-screen jump button (pressed or released) to the player and the tutorial steps.
/// </summary>
public static class GameContentManager
{
	public static event Action<bool> OnJumpButton;

	public static void JumpButton(bool bPressed)
	{
		if (OnJumpButton != null)
			OnJumpButton(bPressed);
	}
}
