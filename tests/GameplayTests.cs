/*
 * Runs whole-scene scenarios on a GameplayScene build. They cover the game cycle's preload, pause,
 * mode change and game-over flow; running, jumping and landing; a bot crossing a gap and a fall
 * ending the run; and camera follow, shake and transition hold. They also cover floor transitions
 * with background, shadow and ragdoll; animator triggers; player selection and music; tutorial
 * hints; and pickups returning to their pool. Handlers added to static events are removed before
 * each test ends.
 */
using System.Collections.Generic;
using UnityEngine;
using Solmevio.Trigger;
using Xunit;

[Collection("Engine")]
public class GameplayTests
{
	/// <summary>
	/// At 1/60 s per frame, the frame counts below read as time: 120 frames is two seconds.
	/// </summary>
	const float DT = GameplayScene.DT;

	[Fact]
	public void GameCycle_PreloadInitPauseResumeOverQuit()
	{
		GameplayScene.Build(false, 0f, 200f);
		List<string> lEvents = new List<string>();
		System.Action dReset = () => lEvents.Add("reset"), dOver = () => lEvents.Add("over"), dQuit = () => lEvents.Add("quit");
		System.Action<GameMode> dInit = m => lEvents.Add("init " + m);
		GameCycle.OnGameReset += dReset; GameCycle.OnGameInit += dInit; GameCycle.OnGameOver += dOver; GameCycle.OnGameQuit += dQuit;
		// The finally block removes the cycle handlers even when an assertion throws.
		try
		{
			// Preloading leaves the game paused and loads the balance data's level list.
			GameCycle.PreloadGame(GameMode.Normal);
			Assert.True(GameCycle.paused);
			Assert.NotNull(Solmevio.Patterns.SingletonClass<BalanceDataManager>.Instance.BalanceData.LevelList);
			GameCycle.InitGame(GameMode.Normal);
			Assert.False(GameCycle.paused);
			// Pausing is ignored while ConsumablePowerPopup is open, and takes effect once it is
			// closed.
			UIPopupManager.OpenPopup<ConsumablePowerPopup>();
			GameCycle.PauseGame();
			Assert.False(GameCycle.paused);
			UIPopupManager.GetPopup<ConsumablePowerPopup>(false).Close();
			GameCycle.PauseGame();
			Assert.True(GameCycle.paused);
			GameCycle.ResumeGame();
			GameCycle.ChangeGameMode(GameMode.Mod_1);
			Assert.True(GameCycle.IsSpecialMode);
			GameCycle.ChangeGameMode(GameMode.Normal);
			// LastMode holds the mode in place before the latest change: Mod_1, after switching
			// Mod_1 then Normal.
			Assert.Equal(GameMode.Mod_1, GameCycle.LastMode);
			// Game over with false pauses the game and, after three frames, opens the results
			// popup. Closing that popup raises quit, which makes the fourth event.
			GameCycle.GameOver(false);
			EngineHost.RunFrames(3, DT);
			Assert.True(GameCycle.paused);
			Assert.True(UIPopupManager.IsOpen<ResultsNormalPopup>());
			UIPopupManager.GetPopup<ResultsNormalPopup>(false).Close();
			Assert.Equal(new[] { "reset", "init Normal", "over", "quit" }, lEvents);

			// With a platform named Tutorial_01 present, game over is instead followed by reset
			// and a new init, leaving the game unpaused. Entries 4 to 6 hold that sequence.
			GameplayScene.Platform("Tutorial_01", 200f, 20f);
			GameCycle.GameOver(false);
			EngineHost.RunFrames(3, DT);
			Assert.Equal(new[] { "over", "reset", "init Normal" }, lEvents.GetRange(4, 3));
			Assert.False(GameCycle.paused);
		}
		finally
		{
			GameCycle.OnGameReset -= dReset; GameCycle.OnGameInit -= dInit; GameCycle.OnGameOver -= dOver; GameCycle.OnGameQuit -= dQuit;
		}
	}

	[Fact]
	public void Run_SpeedEasesToLevel_TapJumps_Lands()
	{
		RunnerPlayer pPlayer = GameplayScene.Build(false, 0f, 400f);
		GameplayScene.Play();
		MovementMotor pMotor = pPlayer.MovementMotor;
		List<string> lEvents = new List<string>();
		pMotor.OnJumpClimax += () => lEvents.Add("climax");
		pMotor.OnGrounded += () => lEvents.Add("grounded");
		// After two seconds on one long platform, speed has eased into 7.5–8 and the player, who
		// started at x 1, is between x 9 and 20.
		EngineHost.RunFrames(120, DT);
		Assert.InRange(pMotor.Speed, 7.5f, 8f);
		Assert.True(pMotor.IsGrounded);
		float fX = pPlayer.Transform.position.x;
		Assert.InRange(fX, 9f, 20f);

		// Holding the button for five frames is a tap that starts a jump, already off the ground
		// and above y 1.2.
		Input.SetMouseButton(0, true);
		EngineHost.RunFrames(5, DT);
		Input.SetMouseButton(0, false);
		Assert.False(pMotor.IsGrounded);
		Assert.True(pPlayer.Transform.position.y > 1.2f);
		// Within 1.5 s the jump passes its climax and lands back on the platform top, in that
		// order, with y back at 1 to two decimals.
		EngineHost.RunFrames(90, DT);
		Assert.True(pMotor.IsGrounded);
		Assert.Equal(new[] { "climax", "grounded" }, lEvents);
		Assert.Equal(1f, pPlayer.Transform.position.y, 2);
		Assert.True(GameManager.Distance > 10);

		// A scene that goes without a reset, after a special mode, leaves its controller off the
		// jump button.
		GameCycle.ChangeGameMode(GameMode.Mod_1);
		GameCycle.ChangeGameMode(GameMode.Normal);
		GameContentManager.JumpButton(true);
		Assert.True(pMotor.Jump);
		GameContentManager.JumpButton(false);
		// pMotor still refers to the first build's motor, and the press after the rebuild is
		// expected to leave its Jump unset.
		GameplayScene.Build(false, 0f, 400f);
		GameContentManager.JumpButton(true);
		Assert.False(pMotor.Jump);
	}

	[Fact]
	public void Bot_JumpsOverGap_FallWithoutItEndsRun()
	{
		// With the bot, the player clears the 30–40 gap and is still alive and above y 0.5 past x
		// 45, within 600 frames (10 s).
		RunnerPlayer pPlayer = GameplayScene.Build(true, 0f, 30f, 40f, 100f);
		GameplayScene.Play();
		EngineHost.RunUntil(() => pPlayer.Transform.position.x > 45f, 600, DT);
		Assert.False(pPlayer.Health.Dead);
		Assert.True(pPlayer.Transform.position.y > 0.5f);

		// Without the bot, the same layout ends with the player falling into the gap. Game over
		// fires within 900 frames, and the distance lands between 25 and 45.
		pPlayer = GameplayScene.Build(false, 0f, 30f, 40f, 100f);
		GameplayScene.Play();
		bool bOver = false;
		System.Action dOver = () => bOver = true;
		GameCycle.OnGameOver += dOver;
		EngineHost.RunUntil(() => bOver, 900, DT);
		GameCycle.OnGameOver -= dOver;
		Assert.True(pPlayer.Health.Dead);
		Assert.InRange(GameManager.Distance, 25, 45);
	}

	[Fact]
	public void Camera_FollowsPlayer_ShakesOncePerHit_HoldsInTransition_ControllerEnablesNamed()
	{
		RunnerPlayer pPlayer = GameplayScene.Build(false, 0f, 400f);
		GameplayScene.Play();
		EngineHost.RunFrames(60, DT);
		GameplayCamera pCamera = GameplayCamera.Instance;
		// The camera keeps the offset: x is the player x plus 3 and y is 2.
		Assert.Equal(pPlayer.Transform.position.x + 3f, pCamera.transform.position.x, 2);
		Assert.Equal(2f, pCamera.transform.position.y, 2);
		// Two hits in the same frame leave a single Shake, which is gone after 30 frames (0.5 s).
		GameManager.PlayerHit();
		GameManager.PlayerHit();
		Assert.Single(pCamera.GetComponents<Shake>());
		EngineHost.RunFrames(30, DT);
		Assert.Empty(pCamera.GetComponents<Shake>());

		// After the transition starts and one frame passes, the camera x stays fixed for the next
		// 30 frames.
		FloorTransition.StartTransition(Platform.Floor.Mod_1);
		EngineHost.Step(DT);
		float fX = pCamera.transform.position.x;
		EngineHost.RunFrames(30, DT);
		Assert.Equal(fX, pCamera.transform.position.x);
		// A new game cancels the transition: its mode stays, and the camera follows again.
		GameUtility.LoadGame();
		EngineHost.RunFrames(300, DT);
		Assert.Equal(GameMode.Normal, GameCycle.Mode);
		Assert.Equal(pPlayer.Transform.position.x + 3f, pCamera.transform.position.x, 2);

		CameraController pController = pCamera.gameObject.AddComponent<CameraController>();
		CameraZoom pZoom = pCamera.gameObject.AddComponent<CameraZoom>();
		// SetController with Zoom enables the zoom behaviour and disables the gameplay camera.
		pController.controllers = new[] { new CameraController.Controller { name = CameraController.ControllerName.Gameplay, behaviour = pCamera }, new CameraController.Controller { name = CameraController.ControllerName.Zoom, behaviour = pZoom } };
		CameraController.SetController(CameraController.ControllerName.Zoom);
		Assert.True(pZoom.enabled && !pCamera.enabled);
	}

	[Fact]
	public void Floors_TransitionStatesInOrder_ModeAndFloorsChange_BackgroundShadowRagdoll()
	{
		RunnerPlayer pPlayer = GameplayScene.Build(false, 0f, 400f);
		Texture2D pModTexture = new Texture2D(1, 1);
		GameObject pBg = new GameObject("Background", typeof(MeshRenderer), typeof(MaterialOffset));
		pBg.GetComponent<Renderer>().material = new Material((Shader)null);
		Background pBackground = pBg.AddComponent<Background>();
		pBackground.playerCamera = GameplayCamera.Instance.transform;
		pBackground.offsetSpeed = 0.01f;
		// The only entry maps the Mod_1 floor to pModTexture, which the background is expected to
		// show after the transition.
		pBackground.m_BackgroundByMod = new[] { new Background.BackgroundByMod { m_FloorMod = Platform.Floor.Mod_1, m_Texture = pModTexture } };
		GameplayScene.Play();
		ExtensionActivator pActivator = new GameObject("Elevator").AddComponent<ExtensionActivator>();
		// The elevator is allowed before the transition and refused once the Mod_1 floor is in
		// place.
		Assert.True(FloorManager.AllowedToShowElevator(pActivator));
		List<FloorTransition.TransitionState> lStates = new List<FloorTransition.TransitionState>();
		System.Action<FloorTransition.TransitionState> dState = e => lStates.Add(e);
		FloorTransition.OnStateChanged += dState;
		// In 300 frames (5 s) the transition goes through all six states in order and ends back at
		// None.
		FloorTransition.StartTransition(Platform.Floor.Mod_1);
		EngineHost.RunFrames(300, DT);
		FloorTransition.OnStateChanged -= dState;
		Assert.Equal(new[] { FloorTransition.TransitionState.Initialized, FloorTransition.TransitionState.ShowingUI, FloorTransition.TransitionState.WaitingTransition, FloorTransition.TransitionState.ClosingUI, FloorTransition.TransitionState.Finished, FloorTransition.TransitionState.None }, lStates);
		Assert.Equal(GameMode.Mod_1, GameCycle.Mode);
		// LastFloor is the floor before the change, Default.
		Assert.Equal(Platform.Floor.Default, FloorManager.LastFloor);
		Assert.False(FloorManager.AllowedToShowModPortal(Vector3.zero));
		Assert.False(FloorManager.AllowedToShowElevator(pActivator));
		// The window is built inactive with two materials, so SetOutdoorTexture runs on
		// activation. The second material is expected to get OutdoorManager's texture.
		GameObject pWindow = new GameObject("Window", typeof(MeshRenderer));
		pWindow.SetActive(false);
		pWindow.GetComponent<Renderer>().materials = new[] { new Material((Shader)null), new Material((Shader)null) };
		pWindow.AddComponent<SetOutdoorTexture>();
		pWindow.SetActive(true);
		Assert.Same(OutdoorManager.Get(), pWindow.GetComponent<Renderer>().materials[1].mainTexture);
		Assert.Same(pModTexture, pBg.GetComponent<MaterialOffset>().material.mainTexture);
		// A positive x offset shows that the background scrolls with the camera.
		Assert.True(pBg.GetComponent<MaterialOffset>().material.mainTextureOffset.x > 0f);

		SpriteRenderer pShadow = new GameObject("Shadow").AddComponent<SpriteRenderer>();
		FakeShadow pFake = new GameObject("FakeShadow").AddComponent<FakeShadow>();
		pFake.m_Shadow = pShadow;
		pFake.m_pPlayerTransform = pPlayer.Transform;
		// After OnBecameVisible and one step, the shadow sits at the platform top y 0, under the
		// player's x.
		pFake.SendMessage("OnBecameVisible");
		EngineHost.Step(DT);
		Assert.Equal(0f, pShadow.transform.position.y, 2);
		Assert.Equal(pPlayer.Transform.position.x, pShadow.transform.position.x, 2);

		Ragdoll pRagdoll = new GameObject("Ragdoll").AddComponent<Ragdoll>();
		GameObject pPlayable = new GameObject("Playable", typeof(MeshRenderer)), pDoll = new GameObject("Doll");
		// The playable mesh is marked visible, and StartRagdoll swaps it for the inactive doll.
		pPlayable.GetComponent<Renderer>().isVisible = true;
		pDoll.SetActive(false);
		pRagdoll.avatarMeshes = new[] { new Ragdoll.AvatarMeshes { playable = pPlayable, ragdoll = pDoll } };
		pRagdoll.StartRagdoll();
		Assert.True(pDoll.activeSelf && !pPlayable.activeSelf);
	}

	[Fact]
	public void PlayerAnimation_EventsBecomeTriggersAndSpeeds_StateEventsForwarded()
	{
		RunnerPlayer pPlayer = GameplayScene.Build(false, 0f, 400f);
		GameplayScene.Play();
		Animator pAnimator = pPlayer.GetComponentInChildren<Animator>();
		// Play has already set the StartMod trigger.
		Assert.Contains(Animator.StringToHash("StartMod"), pAnimator.m_lTriggers);
		EngineHost.RunFrames(30, DT);
		Input.SetMouseButton(0, true);
		EngineHost.RunFrames(3, DT);
		Input.SetMouseButton(0, false);
		// After the three-frame press, the trigger list holds exactly the Jump hash, and both
		// animator speeds are positive.
		Assert.Equal(new[] { Animator.StringToHash("Jump") }, pAnimator.m_lTriggers);
		Assert.True(pAnimator.GetFloat("SpeedY") > 0f && pAnimator.GetFloat("SpeedX") > 0f);

		List<int> lStates = new List<int>();
		System.Action<int> dEnter = h => lStates.Add(h);
		RunnerPlayerAnimatorBehaviour.OnStateMachineEnterEvt += dEnter;
		pAnimator.Play("Revive");
		// Passing the animator's current state after Play("Revive") reports the Revive hash.
		new RunnerPlayerAnimatorBehaviour().OnStateEnter(pAnimator, pAnimator.GetCurrentAnimatorStateInfo(0), 0);
		// Entered through a transition: the animator's current state is still the one it leaves.
		new RunnerPlayerAnimatorBehaviour().OnStateEnter(pAnimator, new AnimatorStateInfo { shortNameHash = Animator.StringToHash("Run") }, 0);
		RunnerPlayerAnimatorBehaviour.OnStateMachineEnterEvt -= dEnter;
		Assert.Equal(new[] { Animator.StringToHash("Revive"), Animator.StringToHash("Run") }, lStates);
	}

	[Fact]
	public void PlayerSelectionWraps_MusicFollowsScreensAndKeepsVolume()
	{
		EngineHost.Reset();
		new GameObject("Selection").AddComponent<PlayerSelection>();
		// Selection wraps in both directions: previous from 0 gives 3, and next from 3 gives 0.
		PlayerSelection.PreviousPlayer();
		Assert.Equal(3, PlayerSelection.PlayerSelected);
		PlayerSelection.NextPlayer();
		Assert.Equal(0, PlayerSelection.PlayerSelected);

		GameObject pGo = new GameObject("Music");
		// The music object stays inactive until its clips are listed; activation starts the menu
		// clip.
		pGo.SetActive(false);
		MusicManager pMusic = pGo.AddComponent<MusicManager>();
		pMusic.audioSource = pGo.AddComponent<AudioSource>();
		pMusic.musics = new List<MusicManager.AudioInformation>();
		foreach (string sName in new[] { "menu", "play", "results" })
			pMusic.musics.Add(new MusicManager.AudioInformation { name = sName, audioClip = new AudioClip { name = sName } });
		pGo.SetActive(true);
		Assert.Equal("menu", pMusic.audioSource.clip.name);
		// The volume of 0.4 is saved under MusicVolumeKey and stays through the switch to the play
		// clip on init and back to menu on quit.
		MusicManager.SetVolume(0.4f);
		new GameObject("GameCycle").AddComponent<GameCycle>();
		GameCycle.InitGame(GameMode.Normal);
		Assert.Equal("play", pMusic.audioSource.clip.name);
		GameCycle.QuitGame();
		Assert.Equal("menu", pMusic.audioSource.clip.name);
		Assert.Equal(0.4f, PlayerPrefs.GetFloat("MusicVolumeKey"));
		Assert.Equal(0.4f, MusicManager.GetVolume());

		// The toggle mutes from any level, and comes back at the start level.
		MusicManager.ToggleOnOff();
		Assert.False(MusicManager.IsOn());
		Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolumeKey"));
		// Toggling on again restores full volume, 1, not the earlier 0.4.
		MusicManager.ToggleOnOff();
		Assert.Equal(1f, MusicManager.GetVolume());
	}
	[Fact]
	public void BotTutorial_RaisesHintsInsteadOfJumping()
	{
		RunnerPlayer pPlayer = GameplayScene.Build(false, 0f, 30f, 40f, 100f);
		// The obstacle's collider is 1.2 tall with its centre at y 0.6, so it stands on the
		// platform top at x 15.
		GameObject pObstacle = new GameObject("GroundMoving_01", typeof(BoxCollider));
		pObstacle.layer = 12;
		pObstacle.transform.position = new Vector3(15f, 0.6f, 0f);
		pObstacle.GetComponent<BoxCollider>().size = new Vector3(0.5f, 1.2f, 1f);
		// The tutorial bot goes on a player built without the regular bot.
		pPlayer.gameObject.AddComponent<PlayerBotMotorTutorial>().motor = pPlayer.MovementMotor;
		List<string> lHints = new List<string>();
		// Each hint is the trigger event's first parameter, read as a string.
		System.Action<RenrenorTriggerEvent> dHint = e => lHints.Add(e.GetParam<string>(0));
		RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnTutorialPlatformTrigger, dHint);
		RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnTutorialObstacle, dHint);
		GameplayScene.Play();
		// The run stops once the player passes x 33, beyond the gap's start at 30. The player is
		// then expected below y 0.5, having dropped into the gap.
		EngineHost.RunUntil(() => pPlayer.Transform.position.x > 33f, 600, DT);
		RenrenorTriggerManager.RemoveEvent(dHint);
		Assert.Contains("GroundMoving_01", lHints);
		Assert.Contains("OnFindWhole2", lHints);
		Assert.Contains("OnFindWhole", lHints);
		Assert.True(pPlayer.Transform.position.y < 0.5f);
	}

	[Fact]
	public void Pickup_FliesToHudSprite_ReturnsToItsPool()
	{
		RunnerPlayer pPlayer = GameplayScene.Build(false, 0f, 400f);
		new GameObject("UICamera", typeof(Camera)).AddComponent<UIRenrenorCamera>();
		// The HUD sprite sits at (2, 4); the collected coin is expected to rise toward it.
		new GameObject("SaporraRef").AddComponent<UIRenrenorSprite>().transform.position = new Vector3(2f, 4f, 0f);
		GameObject pPrefab = new GameObject("Coin");
		pPrefab.SetActive(false);
		pPrefab.AddComponent<MoveOnTrigger>().targetTag = "Player";
		pPlayer.gameObject.tag = "Player";
		GameplayScene.Play();
		// The coin is spawned from the inactive prefab under GameManager.Storage.
		GameObject pCoin = Spawner.Spawn(pPrefab, new Vector3(5f, 1f, 0f), Quaternion.identity, GameManager.Storage);
		// Sends the trigger message with the player's capsule collider as the entering collider.
		pCoin.SendMessage("OnTriggerEnter", pPlayer.CapsCollider);
		EngineHost.RunFrames(20, DT);
		// Twenty frames in, the coin has risen above y 1.5. Sixty frames later it is inactive, and
		// the next Spawn of the same prefab hands back that same object.
		Assert.True(pCoin.transform.position.y > 1.5f);
		EngineHost.RunFrames(60, DT);
		Assert.False(pCoin.activeSelf);
		Assert.Same(pCoin, Spawner.Spawn(pPrefab, Vector3.zero, Quaternion.identity, null));
	}
}
