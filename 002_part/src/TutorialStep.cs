using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public abstract class TutorialStep : MonoBehaviour
{

	public UITutorialManager tutorialHud;

	public bool isTheLast;

	public bool freeze;

	public string text;

	void OnTriggerEnter(Collider other)
	{
		if (!other.CompareTag("Player")) return;

		StepEnter();
	}

	protected virtual void StepEnter()
	{
		tutorialHud.OpenDialog(text);
	}

	protected virtual void StepExit()
	{
		if (isTheLast)
		{
			// Only the last step returns the game to normal mode and completes the tutorial.
			GameCycle.ChangeGameMode(GameMode.Normal);
			Solmevio.Trigger.RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnTutorialCompleted, Tutorial.Name);
		}
		tutorialHud.CloseDialog();
	}
}
