/*
 * Runs the player's motors, ground contact, landing animations, pause handling, springs and moving
 * obstacles in scenes built by GameplayScene and stepped with EngineHost at the fixed step DT.
 * Each test builds a scene, plays it, feeds mouse button 0 as the tap input, and reads the
 * rigidbody, transform, animator triggers or motor state after a set number of frames or once a
 * condition is met. The Spring helper builds a spring with its reach point and Bezier control
 * points, and steps one frame so the spring has started before it is used.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MotorTests
{
	/// <summary>
	/// Every step in this class uses this fixed delta, so frame counts turn into time in the same
	/// way as in GameplayScene.
	/// </summary>
	const float DT = GameplayScene.DT;

	/// <summary>
	/// Checks that the jetpack turns on when the floor changes, that its thrust is capped, and that
	/// motors can be switched by type.
	/// </summary>
	[Fact]
	public void Motors_JetpackOnModFloorTransition_ThrustCeilingCap_BackToDefault()
	{
		RunnerPlayer pPlayer = GameplayScene.Build(false, 0f, 400f);
		GameObject pGo = GameplayScene.Platform("Transition_01", 400f, 20f);
		TransitionPlatformPosition pTransition = pGo.AddComponent<TransitionPlatformPosition>();
		// The init, center and finish triggers all share one transform at x = 20, so the
		// transition begins and ends at the same point.
		pTransition.m_InitTrigger = new GameObject("Init").transform;
		pTransition.m_InitTrigger.position = new Vector3(20f, 0f, 0f);
		pTransition.m_CenterTrigger = pTransition.m_FinishTrigger = pTransition.m_InitTrigger;
		GameplayScene.Play();
		JetpackMotor pJetpack = pPlayer.Motors.PlayerJetpackMotor;
		// Thrust of 40 up per second would soon pass the 5 units per second cap, so the cap is
		// what keeps fMaxUp low.
		pJetpack.Acceleration = new Vector3(0f, 40f, 0f);
		pJetpack.MaxVelocity = new Vector3(0f, 5f, 0f);

		// Setting a mod floor is what makes the player switch to the jetpack once the transition
		// is reached.
		FloorManager.CurrentFloor = Platform.Floor.Mod_1;
		EngineHost.RunUntil(() => pJetpack.enabled, 300, DT);
		Assert.Equal(Motors.MotorType.Jetpack, pPlayer.Motors.CurrentMotor);

		Input.SetMouseButton(0, true);
		float fMaxUp = 0f;
		// Holding thrust for 180 frames is long enough to reach the height limit, and the highest
		// vertical velocity seen along the way is recorded.
		for (int i = 0; i < 180; i++)
		{
			EngineHost.Step(DT);
			fMaxUp = Mathf.Max(fMaxUp, pPlayer.Rigidbody.velocity.y);
		}
		Input.SetMouseButton(0, false);
		Assert.Equal(pJetpack.m_MaxJumpHeight, pPlayer.Transform.position.y, 1);
		// The extra 0.01 allows for float rounding at the 5 units per second cap.
		Assert.True(fMaxUp <= 5.01f);

		pPlayer.ChangeMotor(Motors.MotorType.Hurdles);
		Assert.False(pJetpack.enabled);
		// The hurdles motor is added only after the first switch, and its type is set by hand, so
		// the next switch has a component to find.
		HurdlesMotor pHurdles = pPlayer.Motors.gameObject.AddComponent<HurdlesMotor>();
		pHurdles.m_MotorType = Motors.MotorType.Hurdles;
		// Switching to Default and back makes ChangeMotor pick up the new hurdles component.
		pPlayer.ChangeMotor(Motors.MotorType.Default);
		pPlayer.ChangeMotor(Motors.MotorType.Hurdles);
		GameplayHUDWindow pHud = UIWindowManager.OpenWindow<GameplayHUDWindow>();
		pHud.energy = pHud.gameObject.AddComponent<GameplayHUDWindow.PowerBar>();
		Input.SetMouseButton(0, true);
		EngineHost.Step(DT);
		Assert.True(pPlayer.MovementMotor.Jump);
		// The energy bar maps speed from 3 to 10 onto 0 to 1. For example, a speed of 6.5 gives
		// (6.5 − 3) / 7 = 0.5.
		Assert.Equal((pPlayer.MovementMotor.Speed - 3f) / 7f, pHud.energy.Value, 3);
		Input.SetMouseButton(0, false);
	}

	/// <summary>
	/// Checks that the player stands on the step while over it and drops once past the ground that
	/// Build left.
	/// </summary>
	[Fact]
	public void Ground_HoldsOnlyWhatIsUnderTheFeet_UnjumpedGapFallsIn()
	{
		RunnerPlayer pPlayer = GameplayScene.Build(false, 0f, 40f, 44f, 100f);
		GameplayScene.Platform("Step", 20f, 10f, 0.9f);
		GameplayScene.Play();
		EngineHost.RunUntil(() => pPlayer.Transform.position.x > 25f, 600, DT);
		// At x = 25 the player is on the "Step" platform and stands at height 1.
		Assert.Equal(1f, pPlayer.Transform.position.y, 2);
		EngineHost.RunUntil(() => pPlayer.Transform.position.x > 46f, 600, DT);
		Assert.True(pPlayer.Transform.position.y < 0f);
	}

	[Fact]
	public void Landing_PlaysLandAfterJump_RollAfterLongFall()
	{
		RunnerPlayer pPlayer = GameplayScene.Build(false, 0f, 400f);
		GameplayScene.Play();
		Animator pAnimator = pPlayer.GetComponentInChildren<Animator>();
		EngineHost.RunFrames(30, DT);
		Input.SetMouseButton(0, true);
		EngineHost.RunFrames(5, DT);
		Input.SetMouseButton(0, false);
		EngineHost.RunUntil(() => pPlayer.MovementMotor.IsGrounded, 120, DT);
		Assert.Equal(new[] { Animator.StringToHash("Land") }, pAnimator.m_lTriggers);

		pPlayer.Transform.position += new Vector3(0f, 40f, 0f);
		// One step first lets the lifted player leave the ground, otherwise IsGrounded would still
		// be true and the wait would return at once.
		EngineHost.Step(DT);
		EngineHost.RunUntil(() => pPlayer.MovementMotor.IsGrounded, 300, DT);
		Assert.Equal(new[] { Animator.StringToHash("Roll") }, pAnimator.m_lTriggers);
	}

	[Fact]
	public void Background_PausesRun_ComingBackResumesIt_OtherPauseStays()
	{
		// A player data manager left by an earlier test would save a wallet this scene lacks.
		PlayerDataManager.ClearInstance();
		RunnerPlayer pPlayer = GameplayScene.Build(false, 0f, 400f);
		GameplayScene.Play();
		GameCycle.PauseGame();
		EngineHost.SetApplicationPaused(true);
		EngineHost.SetApplicationPaused(false);
		// Coming back from the background doesn't lift the pause that PauseGame set.
		Assert.True(GameCycle.paused);
		GameCycle.ResumeGame();

		EngineHost.SetApplicationPaused(true);
		float fX = pPlayer.Transform.position.x;
		EngineHost.RunFrames(30, DT);
		Assert.True(GameCycle.paused);
		// While the app is in the background, 30 frames move the player by less than 0.01.
		Assert.Equal(fX, pPlayer.Transform.position.x, 2);
		EngineHost.SetApplicationPaused(false);
		EngineHost.RunFrames(30, DT);
		Assert.False(GameCycle.paused);
		// After coming back, 30 frames move the player by more than 2 units.
		Assert.True(pPlayer.Transform.position.x > fX + 2f);
	}

	[Fact]
	public void Spring_CarriesPlayerToReachPoint_TapCancels_TrampolineBouncesWithPickupForce()
	{
		RunnerPlayer pPlayer = GameplayScene.Build(false, 0f, 400f);
		GameplayScene.Play();
		SpringBehaviour pSpring = Spring(pPlayer);
		List<string> lErrors = new List<string>();
		Application.LogCallback dLog = (s, t, e) => { if (e == LogType.Exception) lErrors.Add(s); };
		Application.logMessageReceived += dLog;
		Collider pBox = new GameObject("Box").AddComponent<BoxCollider>();
		int iStarts = 0;
		System.Action dStart = () => iStarts++;
		SpringBehaviour.OnSpringJumpStart += dStart;
		// Only the player's collider starts a spring jump, so the box that enters next adds no
		// second start.
		pSpring.SendMessage("OnTriggerEnter", pPlayer.CapsCollider);
		pSpring.SendMessage("OnTriggerEnter", pBox);
		SpringBehaviour.OnSpringJumpStart -= dStart;
		Assert.Equal(1, iStarts);
		Assert.True(pSpring.IsJumpingOnSpring());
		EngineHost.RunUntil(() => !pSpring.IsJumpingOnSpring(), 200, DT);
		// The reach point is 10 units ahead of the spring, so ending more than 5 units ahead shows
		// the player was carried along the arc.
		Assert.True(pPlayer.Transform.position.x > pSpring.transform.position.x + 5f);

		pSpring.SendMessage("OnTriggerEnter", pPlayer.CapsCollider);
		EngineHost.RunFrames(10, DT);
		// A tap 10 frames into the spring jump ends it and gives control back to the move
		// controller.
		Input.SetMouseButton(0, true);
		EngineHost.Step(DT);
		Input.SetMouseButton(0, false);
		Assert.False(pSpring.IsJumpingOnSpring());
		Assert.True(pPlayer.MoveController.enabled);

		// Loads the pickup data, which the trampoline bounce reads.
		Solmevio.Patterns.SingletonClass<PlatformPickupManager>.Instance.LoadXmlData();
		GameObject pPlatform = GameplayScene.Platform("Trampoline_01", 500f, 10f);
		// The platform stays inactive while the trampoline is parented and its animation is
		// assigned, so the trampoline wakes with the field already set.
		pPlatform.SetActive(false);
		Trampoline pTrampoline = new GameObject("Trampoline", typeof(Spine.Unity.SkeletonAnimation)).AddComponent<Trampoline>();
		pTrampoline.transform.parent = pPlatform.transform;
		pTrampoline.m_SkeletonAnimation = pTrampoline.GetComponent<Spine.Unity.SkeletonAnimation>();
		pPlatform.SetActive(true);
		pTrampoline.SendMessage("OnTriggerEnter", pBox);
		pTrampoline.SendMessage("OnTriggerEnter", pPlayer.CapsCollider);
		Application.logMessageReceived -= dLog;
		// The bounce sets the vertical velocity to 12, and the box that entered first had no
		// effect.
		Assert.Equal(12f, pPlayer.Rigidbody.velocity.y, 2);
		Assert.Empty(lErrors);
	}

	/// <summary>
	/// The three points are children of the spring, so their local positions are offsets from where
	/// the player stands.
	/// </summary>
	static SpringBehaviour Spring(RunnerPlayer pPlayer)
	{
		GameObject pGo = new GameObject("Spring", typeof(Spine.Unity.SkeletonAnimation));
		pGo.transform.position = pPlayer.Transform.position;
		SpringBehaviour pSpring = pGo.AddComponent<SpringBehaviour>();
		pSpring.m_SkeletonAnimation = pGo.GetComponent<Spine.Unity.SkeletonAnimation>();
		pSpring.m_Time = 1f;
		Transform[] vPoints = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			vPoints[i] = new GameObject("P" + i).transform;
			vPoints[i].parent = pGo.transform;
		}
		vPoints[0].localPosition = new Vector3(10f, 0f, 0f);
		vPoints[1].localPosition = new Vector3(2f, 6f, 0f);
		vPoints[2].localPosition = new Vector3(8f, 6f, 0f);
		pSpring.m_ReachPosition = vPoints[0]; pSpring.m_BezierStartPosition = vPoints[1]; pSpring.m_BezierFinishPosition = vPoints[2];
		pSpring.m_GOReachPosition = vPoints[0].gameObject; pSpring.m_GOBezierStartPosition = vPoints[1].gameObject; pSpring.m_GOBezierFinishPosition = vPoints[2].gameObject;
		// One step lets the new spring's components start before the caller sends triggers to it.
		EngineHost.Step(DT);
		return pSpring;
	}

	/// <summary>
	/// Disabling and enabling a mover restarts its motion from where it stands, as a pool would do
	/// when it reuses one.
	/// </summary>
	[Fact]
	public void MovingObstacles_ConstantAndSine()
	{
		EngineHost.Reset();
		NormalMoveBehaviour pNormal = new GameObject("Ground", typeof(Rigidbody)).AddComponent<NormalMoveBehaviour>();
		pNormal.cachedBody.useGravity = false;
		// With the same minimum and maximum, the velocity is fixed at −2 on x. The assert of −1
		// after 30 frames means those frames span half a second.
		pNormal.VelocityMin = pNormal.VelocityMax = new Vector3(-2f, 0f, 0f);
		pNormal.enabled = false; pNormal.enabled = true;
		SinMoveBehaviour pSin = new GameObject("Air", typeof(Rigidbody)).AddComponent<SinMoveBehaviour>();
		pSin.cachedBody.useGravity = false;
		pSin.MinMoveOffset = pSin.MaxMoveOffset = new Vector3(0f, 1f, 0f);
		// An offset of 1 and a speed of π give a full sway every 2 seconds, so the asserts expect
		// y = −1 after 0.5 s and 0 after 1 s.
		pSin.m_Velocity = Mathf.PI;
		pSin.enabled = false; pSin.enabled = true;
		EngineHost.RunFrames(30, DT);
		Assert.Equal(-1f, pNormal.transform.position.x, 1);
		Assert.Equal(-1f, pSin.transform.position.y, 1);
		EngineHost.RunFrames(30, DT);
		Assert.Equal(-2f, pNormal.transform.position.x, 1);
		Assert.Equal(0f, pSin.transform.position.y, 1);

		// Reused from a pool mid-sway: the sway starts again around where it stands.
		EngineHost.RunFrames(30, DT);
		pSin.enabled = false; pSin.enabled = true;
		EngineHost.RunFrames(30, DT);
		// At 1.5 s the sway stands at +1. Restarted around that point, half a second later it is
		// back at 1 − 1 = 0.
		Assert.Equal(0f, pSin.transform.position.y, 1);
	}
}
