using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MissionTests
{
	[Fact]
	public void MissionsCountTheirEventAndCompleteOnceAtTheTarget()
	{
		EngineHost.Reset();
		MissionManager.Instance.Clear();
		new GameObject("GameCycle").AddComponent<GameCycle>();
		List<string> lCompleted = new List<string>();
		System.Action<Mission> dOnCompleted = m => lCompleted.Add(m.name);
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

			GameManager.SoftCurrencyCollected(20);
			Assert.Equal(0.4f, pNotes.Percentage, 3);
			GameManager.ObstacleBroken();
			Assert.Empty(lCompleted);
			GameManager.ObstacleBroken();
			GameManager.ObstacleBroken();
			Assert.Equal(new[] { "BreakingBad" }, lCompleted);
			Assert.True(pBreaker.Completed);
			GameManager.SoftCurrencyCollected(30);
			GameManager.SoftCurrencyCollected(30);
			Assert.Equal(new[] { "BreakingBad", "Beethoven" }, lCompleted);
			Assert.Equal(1f, pNotes.Percentage);
			GameManager.PlayerDeath();
			Assert.False(pMistake.Completed);

			// A new run starts the count again; a completed mission stays completed.
			GameCycle.InitGame(GameMode.Normal);
			Assert.Equal(0f, pNotes.Percentage);
			GameManager.SoftCurrencyCollected(10);
			Assert.Equal(0.2f, pNotes.Percentage, 3);
			Assert.True(MissionManager.Instance.IsCompleted(pNotes));
		}
		finally
		{
			MissionManager.OnMissionCompleted -= dOnCompleted;
		}
	}
}
