using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class TutorialFreeJumps : MonoBehaviour
{

	public MoveController moveController;

	private bool jumpsWired;

	void OnTriggerEnter(Collider other)
	{
		if (!other.CompareTag("Player")) return;

		// Jumps stay wired up until the mode returns to Normal or this object goes; entering the
		// trigger twice adds the handlers twice.
		GameContentManager.OnJumpButton += moveController.OnJumpPress;
		GameCycle.OnGameModeChanged += OnGameModeChanged;
		jumpsWired = true;
	}

	void OnGameModeChanged(GameMode gameMode)
	{
		if (gameMode == GameMode.Normal)
		{
			GameContentManager.OnJumpButton -= moveController.OnJumpPress;
			GameCycle.OnGameModeChanged -= OnGameModeChanged;
			jumpsWired = false;
		}
	}

	void OnDestroy()
	{
		// Only the jump this object wired is taken off; the controller's own stays.
		if (jumpsWired)
			GameContentManager.OnJumpButton -= moveController.OnJumpPress;
		GameCycle.OnGameModeChanged -= OnGameModeChanged;
	}
}
