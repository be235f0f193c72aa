using UnityEngine;
using Xunit;

[Collection("Engine")]
public class TutorialTests
{
	const float DT = 0.02f;

	[Fact]
	public void StepsOpenAndCloseTheirDialogAndTheLastEndsTheTutorial()
	{
		EngineHost.Reset();
		new GameObject("GameCycle").AddComponent<GameCycle>();
		GameCycle.ChangeGameMode(GameMode.Tutorial);
		Assert.True(Tutorial.IsRunning());

		UITutorialManager pHud = new GameObject("hud").AddComponent<UITutorialManager>();
		pHud.dialog = new GameObject("dialog");
		pHud.label = new GameObject("label").AddComponent<UILabel>();
		pHud.dialog.SetActive(false);

		GameObject pPlayer = new GameObject("player");
		pPlayer.tag = "Player";
		Collider pPlayerCollider = pPlayer.AddComponent<BoxCollider>();
		GameObject pOther = new GameObject("other");

		TutorialIntervalStep pFirst = new GameObject("step1").AddComponent<TutorialIntervalStep>();
		pFirst.tutorialHud = pHud;
		pFirst.text = "Tap to jump";
		pFirst.interval = 1f;
		TutorialIntervalStep pLast = new GameObject("step2").AddComponent<TutorialIntervalStep>();
		pLast.tutorialHud = pHud;
		pLast.text = "Go!";
		pLast.interval = 0.5f;
		pLast.isTheLast = true;

		pFirst.SendMessage("OnTriggerEnter", pOther.AddComponent<BoxCollider>());
		Assert.False(pHud.IsOpen);
		pFirst.SendMessage("OnTriggerEnter", pPlayerCollider);
		Assert.True(pHud.IsOpen);
		Assert.Equal("Tap to jump", pHud.label.text);
		EngineHost.RunFrames(60, DT);
		Assert.False(pHud.IsOpen);
		Assert.True(Tutorial.IsRunning());

		pLast.SendMessage("OnTriggerEnter", pPlayerCollider);
		Assert.Equal("Go!", pHud.Text);
		EngineHost.RunFrames(30, DT);
		Assert.False(pHud.IsOpen);
		Assert.Equal(GameMode.Normal, GameCycle.Mode);
		Assert.False(Tutorial.IsRunning());
	}
}
