using System;
using UnityEngine;

/// <summary>
/// Holds the run's state (player, distance, obstacles, judges) and turns what happens in the run
/// into events for the effects, missions and power-ups.
/// </summary>
public static class GameManager
{
	public static event Action OnBatteryCollected;
	public static event Action OnBootsCollected;
	public static event Action OnDoubleJump;
	public static event Action OnEdgeJump;
	public static event Action OnGUIButton;
	public static event Action OnHeadphoneCollected;
	public static event Action OnObstacleBroken;
	public static event Action OnObstacleBrokenByBoots;
	public static event Action OnObstacleEvaded;
	public static event Action OnPlatformExtensionUsed;
	public static event Action OnPlayerDashDisabled;
	public static event Action OnPlayerDashEnabled;
	public static event Action OnPlayerGrounded;
	public static event Action OnPlayerHit;
	public static event Action OnPlayerInvincibility;
	public static event Action OnPlayerJump;
	public static event Action OnPlayerLoseFalling;
	public static event Action OnSpecialBoxCollected;
	public static event Action<int> OnPlayerDeath;
	public static event Action<int> OnSoftCurrencyCollected;

	private static RunnerPlayer m_pPlayer;
	private static Transform m_pStorage;
	private static int m_iObstacles;
	private static int m_iSoftCurrency;

	static GameManager()
	{
		GameCycle.OnGameReset += GameCycle_OnGameReset;
		GameCycle.OnGameInit += GameCycle_OnGameInit;
		GameCycle.OnGameModeChanged += GameCycle_OnGameModeChanged;
	}

	#region properties

	public static RunnerPlayer Player
	{
		get
		{
			if (m_pPlayer == null)
				m_pPlayer = UnityEngine.Object.FindObjectOfType<RunnerPlayer>();

			return m_pPlayer;
		}
	}

	/// <summary>
	/// Metres run in this game, measured by the normal mode's judge from where the run started.
	/// </summary>
	public static int Distance
	{
		get
		{
			if (GameJudge == null || Player == null)
				return 0;

			return Mathf.Max(0, (int)GameJudge.DistanceFrom(Player.Transform.position));
		}
	}

	/// <summary>
	/// Obstacles passed in this game, evaded or broken.
	/// </summary>
	public static int Obstacles
	{
		get { return m_iObstacles; }
	}

	public static int SoftCurrency
	{
		get { return m_iSoftCurrency; }
	}

	/// <summary>
	/// Parent of what the run spawns; made on first use.
	/// </summary>
	public static Transform Storage
	{
		get
		{
			if (m_pStorage == null)
				m_pStorage = new GameObject("Storage").transform;

			return m_pStorage;
		}
	}

	public static GameModeJudge GameJudge { get; private set; }

	public static GameModeJudge LastSpecialGameJudge { get; private set; }

	#endregion

	#region run events

	public static void PlayerGrounded()
	{
		if (OnPlayerGrounded != null)
			OnPlayerGrounded();
	}

	/// <summary>
	/// How near the end of its platform a jump from the ground must start to be an edge jump.
	/// </summary>
	public const float EDGE_JUMP_DISTANCE = 1f;

	public static void PlayerJump(bool bGrounded, Vector3 vPosition, int iJumpIndex)
	{
		if (OnPlayerJump != null)
			OnPlayerJump();

		if (!bGrounded && OnDoubleJump != null)
			OnDoubleJump();

		if (bGrounded && OnEdgeJump != null && IsAtPlatformEnd(vPosition))
			OnEdgeJump();
	}

	/// <summary>
	/// True when the position is within EDGE_JUMP_DISTANCE of the end of the platform the player is
	/// on (or was last on).
	/// </summary>
	private static bool IsAtPlatformEnd(Vector3 vPosition)
	{
		PlatformPosition pPlatform = Player.CurrentPlatform;
		return pPlatform != null && Mathf.Abs(pPlatform.transform.position.x + pPlatform.m_Length - vPosition.x) <= EDGE_JUMP_DISTANCE;
	}

	/// <summary>
	/// The boots pickup was collected: the profile keeps it and the run is told.
	/// </summary>
	public static void BootsCollected()
	{
		Profile.BootsCollected = true;
		if (OnBootsCollected != null)
			OnBootsCollected();
	}

	/// <summary>
	/// The headphone pickup was collected: the profile keeps it and the run is told.
	/// </summary>
	public static void HeadphoneCollected()
	{
		Profile.HeadphoneCollected = true;
		if (OnHeadphoneCollected != null)
			OnHeadphoneCollected();
	}

	public static void PlayerHit()
	{
		if (OnPlayerHit != null)
			OnPlayerHit();
	}

	public static void PlayerLoseFalling()
	{
		if (OnPlayerLoseFalling != null)
			OnPlayerLoseFalling();
	}

	public static void PlayerDeath()
	{
		if (OnPlayerDeath != null)
			OnPlayerDeath(Distance);
	}

	public static void ObstacleEvaded()
	{
		AddObstacle();

		if (OnObstacleEvaded != null)
			OnObstacleEvaded();
	}

	/// <summary>
	/// An obstacle broken by a protected player; with the boots on it counts as broken by them.
	/// </summary>
	public static void ObstacleBroken(bool bByBoots = false)
	{
		AddObstacle();

		if (bByBoots)
		{
			if (OnObstacleBrokenByBoots != null)
				OnObstacleBrokenByBoots();
		}
		else if (OnObstacleBroken != null)
			OnObstacleBroken();
	}

	private static void AddObstacle()
	{
		m_iObstacles++;

		GameModeJudge pJudge = GameCycle.IsSpecialMode ? LastSpecialGameJudge : GameJudge;
		if (pJudge != null)
			pJudge.AddObstacle();
	}

	public static void BatteryCollected()
	{
		if (OnBatteryCollected != null)
			OnBatteryCollected();
	}

	public static void SoftCurrencyCollected(int iAmount)
	{
		m_iSoftCurrency += iAmount;

		if (OnSoftCurrencyCollected != null)
			OnSoftCurrencyCollected(iAmount);
	}

	public static void GUIButtonOK()
	{
		if (OnGUIButton != null)
			OnGUIButton();
	}

	public static void PowerUpEnabled(PowerUpName eName)
	{
		if (eName == PowerUpName.Dash && OnPlayerDashEnabled != null)
			OnPlayerDashEnabled();

		if (eName == PowerUpName.Invulnerability && OnPlayerInvincibility != null)
			OnPlayerInvincibility();
	}

	public static void PowerUpDisabled(PowerUpName eName)
	{
		if (eName == PowerUpName.Dash && OnPlayerDashDisabled != null)
			OnPlayerDashDisabled();
	}

	#endregion

	#region game cycle

	private static void GameCycle_OnGameReset()
	{
		m_pPlayer = null;
		m_iObstacles = 0;
		m_iSoftCurrency = 0;
		GameJudge = null;
		LastSpecialGameJudge = null;
	}

	private static void GameCycle_OnGameInit(GameMode eMode)
	{
		GameJudge = new GameModeJudge(eMode, Player != null ? Player.Transform.position : Vector3.zero);
	}

	/// <summary>
	/// A special mode gets its own judge; when the run goes back to a normal mode that judge is
	/// kept as the last special one.
	/// </summary>
	private static void GameCycle_OnGameModeChanged(GameMode eMode)
	{
		if (GameCycle.IsSpecialMode)
		{
			LastSpecialGameJudge = new GameModeJudge(eMode, Player.Transform.position);
		}
	}

	#endregion
}
