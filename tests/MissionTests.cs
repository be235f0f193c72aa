/*
 * Checks mission progress against game events and mission completion. The first test puts four
 * mission components in an empty engine and drives them through static GameManager calls,
 * GameCycle.InitGame and SendMessage, while it records completions through
 * MissionManager.OnMissionCompleted. The second test builds a running gameplay scene, lets the
 * player run, and reads an edge-jump mission and a battery pickup's sound and particles. Both
 * tests use the shared "Engine" collection, so they never run in parallel with other tests that
 * use the same static engine state.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Shares the "Engine" collection with the other engine-driven test classes, so xUnit runs them one
/// after another over the same static managers.
/// </summary>
[Collection("Engine")]
public class MissionTests
{
	/// <summary>
	/// Completion is recorded by name through the static event, and the asserts on that list show
	/// that each mission fires once, in the order it reaches its target.
	/// </summary>
	[Fact]
	public void MissionsCountTheirEventAndCompleteOnceAtTheTarget()
	{
		// Resets the engine and empties the mission registry so missions left by earlier tests
		// can't react to the events raised here.
		EngineHost.Reset();
		MissionManager.Instance.Clear();
		// Adds a GameCycle before the missions exist, because the later GameCycle.InitGame call
		// starts the new run through it.
		new GameObject("GameCycle").AddComponent<GameCycle>();
		List<string> lCompleted = new List<string>();
		System.Action<Mission> dOnCompleted = m => lCompleted.Add(m.name);
		// The handler is removed again in the finally block, since the event is static and would
		// otherwise keep adding to this list during later tests.
		MissionManager.OnMissionCompleted += dOnCompleted;
		try
		{
			Beethoven pNotes = new GameObject("Beethoven").AddComponent<Beethoven>();
			pNotes.numberOfNotes = 50;
			BreakingBad pBreaker = new GameObject("BreakingBad").AddComponent<BreakingBad>();
			pBreaker.obstaclesBroken = 2;
			MistakeOrNot pMistake = new GameObject("MistakeOrNot").AddComponent<MistakeOrNot>();
			pMistake.startDistance = 100;
			pMistake.endDistance = 150;
			EasyLanding pLanding = new GameObject("EasyLanding").AddComponent<EasyLanding>();
			pLanding.extensions = 3;

			// 20 of the 50 notes gives 20 / 50 = 0.4.
			GameManager.SoftCurrencyCollected(20);
			Assert.Equal(0.4f, pNotes.Percentage, 3);
			pLanding.SendMessage("OnPlatformExtensionUsed");
			Assert.Equal(1f / 3f, pLanding.Percentage, 3);
			// With a target of 2 broken obstacles, one break is not yet enough to complete the
			// mission.
			GameManager.ObstacleBroken();
			Assert.Empty(lCompleted);
			GameManager.ObstacleBroken();
			GameManager.ObstacleBroken();
			// The second break reaches the target, and the third adds no second "BreakingBad"
			// entry.
			Assert.Equal(new[] { "BreakingBad" }, lCompleted);
			Assert.True(pBreaker.Completed);
			// 20 + 30 + 30 = 80 notes passes the target of 50, so the mission completes and its
			// percentage stays at 1 rather than 1.6.
			GameManager.SoftCurrencyCollected(30);
			GameManager.SoftCurrencyCollected(30);
			Assert.Equal(new[] { "BreakingBad", "Beethoven" }, lCompleted);
			Assert.Equal(1f, pNotes.Percentage);
			// A death with no distance run doesn't satisfy the mission with start 100 and end 150.
			GameManager.PlayerDeath();
			Assert.False(pMistake.Completed);

			// A new run starts the count again; a completed mission stays completed.
			GameCycle.InitGame(GameMode.Normal);
			// The count starts again at 0, but MissionManager still reports the mission as
			// completed, as the next asserts show.
			Assert.Equal(0f, pNotes.Percentage);
			GameManager.SoftCurrencyCollected(10);
			Assert.Equal(0.2f, pNotes.Percentage, 3);
			Assert.True(MissionManager.Instance.IsCompleted(pNotes));
			// The earlier extension use was dropped at the new run, so two uses give 2 / 3 and not
			// the target of 3.
			pLanding.SendMessage("OnPlatformExtensionUsed");
			pLanding.SendMessage("OnPlatformExtensionUsed");
			Assert.False(pLanding.Completed);
			Assert.Equal(2f / 3f, pLanding.Percentage, 3);
		}
		finally
		{
			MissionManager.OnMissionCompleted -= dOnCompleted;
		}
	}

	/// <summary>
	/// The segment pref is set before the scene is built and cleared at the end, so later tests
	/// don't run in this player segment.
	/// </summary>
	[Fact]
	public void EdgeJumpAndBatteryAreRaisedInTheRun()
	{
		PlayerPrefs.SetString(Solmevio.Web.RenrenorGameWebServiceBase.PREFS_SEGMENT_KEY, "NewbiePlayer");
		RunnerPlayer pPlayer = GameplayScene.Build(true, 0f, 30f, 40f, 100f);
		MissionManager.Instance.Clear();
		// With a target of 2 edge jumps, the single counted jump reads as 0.5.
		LivingOnTheEdge pEdge = GameplayScene.Make<LivingOnTheEdge>("LivingOnTheEdge", m => m.edgeJumps = 2);
		GameObject pObstacle = new GameObject("Obstacle");
		pObstacle.layer = 12;
		pObstacle.transform.position = new Vector3(15f, 0.5f, 0f);
		pObstacle.AddComponent<BoxCollider>();
		GameObject pSparks = new GameObject("Sparks", typeof(ParticleSystem));
		// The battery effect gets the Sparks object as the particles it shows on collection.
		BatteryFX pBattery = GameplayScene.Make<BatteryFX>("Battery", b => { b.gameObject.AddComponent<Battery>(); b.collectedParticles = pSparks; });
		GameplayScene.Play();

		// The jump over the obstacle is no edge jump; the one at the gap is.
		EngineHost.RunUntil(() => pPlayer.Transform.position.x > 35f, 600, GameplayScene.DT);
		Assert.Equal(0.5f, pEdge.Percentage);
		// The sounds played so far are read and thrown away, so the next call reports only what
		// the battery plays.
		GameplayScene.Played();
		pBattery.SendMessage("OnTriggerEnter", pPlayer.CapsCollider);
		Assert.Equal(new[] { "battery" }, GameplayScene.Played());
		// The count of two includes the Sparks template object itself.
		Assert.Equal(2, Object.FindObjectsOfType<ParticleSystem>().Length);
		PlayerPrefs.SetString(Solmevio.Web.RenrenorGameWebServiceBase.PREFS_SEGMENT_KEY, "");
	}
}
