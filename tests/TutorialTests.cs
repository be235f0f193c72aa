/*
 * Tests of the tutorial steps and dialog: the first-death steps with the free-life offer, the
 * gameplay tutorial a marked player plays once, and timed steps that open and close the dialog and
 * end the tutorial. All share the "Engine" collection, so xUnit runs them one at a time.
 */
using Solmevio.Localization;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class TutorialTests
{
	const float DT = 0.02f;

	/// <summary>The tutorial HUD with its dialog closed, as the game scene holds it.</summary>
	static UITutorialManager Hud()
	{
		UITutorialManager pHud = new GameObject("hud").AddComponent<UITutorialManager>();
		pHud.dialog = new GameObject("dialog");
		pHud.label = new GameObject("label").AddComponent<UILabel>();
		// The dialog starts inactive, so IsOpen is false until a step opens it.
		pHud.dialog.SetActive(false);
		return pHud;
	}

	/// <summary>A new player's data: profile with no tutorial done, and the manager that records them.</summary>
	static void NewPlayer()
	{
		new GameObject("PlayerData", typeof(Solmevio.FileSystem.RenrenorFileSystem), typeof(Profile), typeof(Wallet), typeof(ResourceLogManager), typeof(DeviceDataManager));
		Profile.Instance.load = true;
		Profile.Instance.Load();
		// Resetting every tutorial after loading gives a player with none completed, whatever the
		// profile held.
		Profile.ResetAllTutorial();
		PlayerDataManager.GetInstance();
	}

	[Fact]
	public void FirstDeath_ShowsTheLifeStepThenTheFreeLifeOffer_EachRecordedWhenClosed()
	{
		PowerUpTests.Segment("NewbiePlayer");
		RunnerPlayer pPlayer = GameplayScene.Build(false, 0f, 400f);
		NewPlayer();
		ConsumablePowerPopup pPicker = PowerUpTests.Picker();
		UITutorialManager pHud = Hud();
		// No second-chance items, so the life offered later must be free.
		PowerUpTests.Item(PowerUpName.SecondChance).pItemSave.Quantity = 0;
		GameplayScene.Play();

		pPlayer.Health.Damage();
		Assert.True(pHud.IsOpen);
		Assert.Equal(Lokaki.GetText("GetStartTutorial_LifePart"), pHud.Text);
		Assert.NotEmpty(pHud.Text);
		// 300 frames of 0.02 s are 6 seconds; with the dialog open, neither the power-up picker
		// nor the results popup appears.
		EngineHost.RunFrames(300, DT);
		Assert.False(pPicker.IsOpen());
		Assert.False(UIPopupManager.IsOpen<ResultsNormalPopup>());

		// Closing records the step and opens the next one straight away.
		pHud.CloseDialog();
		Assert.True(Profile.IsTutorialCompleted("GetStartTutorial_LifePart"));
		Assert.Equal(Lokaki.GetText("GetStartTutorial_FreeLife"), pHud.Text);
		Assert.True(pHud.IsOpen);
		pHud.CloseDialog();
		Assert.True(Profile.IsTutorialCompleted("GetStartTutorial_FreeLife"));
		EngineHost.RunFrames(2, DT);
		// Picking second chance revives the player and leaves the count at 0, so the revival used
		// no item.
		pPicker.GetPowerupItemByType(PowerUpName.SecondChance).SendMessage("OnClick");
		EngineHost.RunFrames(10, DT);
		Assert.False(pPlayer.Health.Dead);
		Assert.Equal(0, PowerUpTests.Item(PowerUpName.SecondChance).Quantity);
		PowerUpTests.Segment("");
	}

	[Fact]
	public void PlayerMarkedForTheTutorial_PlaysItOnce_TheLastStepCompletesIt()
	{
		PowerUpTests.Segment("GameplayTutorial");
		RunnerPlayer pPlayer = GameplayScene.Build(false, 0f, 400f);
		NewPlayer();
		UITutorialManager pHud = Hud();
		TutorialIntervalStep pStep = GameplayScene.Make<TutorialIntervalStep>("Step", s => { s.tutorialHud = pHud; s.text = "Jump!"; s.interval = 0.5f; s.isTheLast = true; });
		TutorialFreeJumps pFreeJumps = GameplayScene.Make<TutorialFreeJumps>("FreeJumps", f => f.moveController = pPlayer.MoveController);
		GameplayScene.Play();
		// A player marked for the tutorial starts in Tutorial mode with the gameplay HUD window
		// closed.
		Assert.Equal(GameMode.Tutorial, GameCycle.Mode);
		Assert.False(UIWindowManager.IsOpen<GameplayHUDWindow>());

		pPlayer.gameObject.tag = "Player";
		pStep.SendMessage("OnTriggerEnter", pPlayer.CapsCollider);
		pFreeJumps.SendMessage("OnTriggerEnter", pPlayer.CapsCollider);
		pFreeJumps.SendMessage("OnTriggerEnter", pPlayer.CapsCollider);
		Assert.Equal("Jump!", pHud.Text);
		Assert.True(pHud.IsOpen);
		// 30 frames are 0.6 s, past the last step's 0.5 s: the dialog closes, the mode returns to
		// Normal, the tutorial is recorded and the HUD window opens.
		EngineHost.RunFrames(30, DT);
		Assert.False(pHud.IsOpen);
		Assert.Equal(GameMode.Normal, GameCycle.Mode);
		Assert.True(Profile.IsTutorialCompleted(GameDataReaderUtility.GetTutorial("Gameplay")[0].m_sName));
		Assert.True(UIWindowManager.IsOpen<GameplayHUDWindow>());
		// The free jumps, entered twice, let go of the jump button when the tutorial ends, so a later
		// return to normal keeps the controller on it.
		GameCycle.ChangeGameMode(GameMode.Mod_1);
		GameCycle.ChangeGameMode(GameMode.Normal);
		GameContentManager.JumpButton(true);
		Assert.True(pPlayer.MovementMotor.Jump);

		GameUtility.LoadGame();
		// Loading again stays in Normal, since the tutorial is recorded as done.
		Assert.Equal(GameMode.Normal, GameCycle.Mode);
		PowerUpTests.Segment("");
	}

	[Fact]
	public void StepsOpenAndCloseTheirDialogAndTheLastEndsTheTutorial()
	{
		EngineHost.Reset();
		new GameObject("GameCycle").AddComponent<GameCycle>();
		GameCycle.ChangeGameMode(GameMode.Tutorial);
		Assert.True(Tutorial.IsRunning());

		UITutorialManager pHud = Hud();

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

		// A collider on an object without the Player tag does not open the step.
		pFirst.SendMessage("OnTriggerEnter", pOther.AddComponent<BoxCollider>());
		Assert.False(pHud.IsOpen);
		pFirst.SendMessage("OnTriggerEnter", pPlayerCollider);
		Assert.True(pHud.IsOpen);
		Assert.Equal("Tap to jump", pHud.label.text);
		// 60 frames are 1.2 s, past the 1 s interval; the first step closes but, not being the
		// last, leaves the tutorial running.
		EngineHost.RunFrames(60, DT);
		Assert.False(pHud.IsOpen);
		Assert.True(Tutorial.IsRunning());

		pLast.SendMessage("OnTriggerEnter", pPlayerCollider);
		Assert.Equal("Go!", pHud.Text);
		// 0.6 s passes the last step's 0.5 s, ending the tutorial and returning to Normal.
		EngineHost.RunFrames(30, DT);
		Assert.False(pHud.IsOpen);
		Assert.Equal(GameMode.Normal, GameCycle.Mode);
		Assert.False(Tutorial.IsRunning());
	}
}
