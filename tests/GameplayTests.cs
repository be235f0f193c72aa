using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class GameplayTests
{
	const float DT = GameplayScene.DT;

	[Fact]
	public void GameCycle_PreloadInitPauseResumeOverQuit()
	{
		GameplayScene.Build(false, 0f, 200f);
		List<string> lEvents = new List<string>();
		System.Action dReset = () => lEvents.Add("reset"), dOver = () => lEvents.Add("over"), dQuit = () => lEvents.Add("quit");
		System.Action<GameMode> dInit = m => lEvents.Add("init " + m);
		GameCycle.OnGameReset += dReset; GameCycle.OnGameInit += dInit; GameCycle.OnGameOver += dOver; GameCycle.OnGameQuit += dQuit;
		try
		{
			GameCycle.PreloadGame(GameMode.Normal);
			Assert.True(GameCycle.paused);
			Assert.NotNull(Solmevio.Patterns.SingletonClass<BalanceDataManager>.Instance.BalanceData.LevelList);
			GameCycle.InitGame(GameMode.Normal);
			Assert.False(GameCycle.paused);
			GameCycle.PauseGame();
			Assert.True(GameCycle.paused);
			GameCycle.ResumeGame();
			GameCycle.ChangeGameMode(GameMode.Mod_1);
			Assert.True(GameCycle.IsSpecialMode);
			GameCycle.ChangeGameMode(GameMode.Normal);
			Assert.Equal(GameMode.Mod_1, GameCycle.LastMode);
			GameCycle.GameOver(false);
			EngineHost.RunFrames(3, DT);
			Assert.True(GameCycle.paused);
			GameCycle.QuitGame();
			Assert.Equal(new[] { "reset", "init Normal", "over", "quit" }, lEvents);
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
		EngineHost.RunFrames(120, DT);
		Assert.InRange(pMotor.Speed, 7.5f, 8f);
		Assert.True(pMotor.IsGrounded);
		float fX = pPlayer.Transform.position.x;
		Assert.InRange(fX, 9f, 20f);

		Input.SetMouseButton(0, true);
		EngineHost.RunFrames(5, DT);
		Input.SetMouseButton(0, false);
		Assert.False(pMotor.IsGrounded);
		Assert.True(pPlayer.Transform.position.y > 1.2f);
		EngineHost.RunFrames(90, DT);
		Assert.True(pMotor.IsGrounded);
		Assert.Equal(new[] { "climax", "grounded" }, lEvents);
		Assert.Equal(1f, pPlayer.Transform.position.y, 2);
		Assert.True(GameManager.Distance > 10);
	}

	[Fact]
	public void Bot_JumpsOverGap_FallWithoutItEndsRun()
	{
		RunnerPlayer pPlayer = GameplayScene.Build(true, 0f, 30f, 40f, 100f);
		GameplayScene.Play();
		EngineHost.RunUntil(() => pPlayer.Transform.position.x > 45f, 600, DT);
		Assert.False(pPlayer.Health.Dead);
		Assert.True(pPlayer.Transform.position.y > 0.5f);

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
}
