/*
 * Builds the objects the gameplay tests run against. Build lays out platforms from (x, length)
 * pairs, assembles the player with motors, power-ups, animation and sounds, adds the gameplay
 * camera, and records the player in Player. Make and Platform keep each object inactive while its
 * components are configured and then activate it, so wake-up code sees the final field values.
 * FxManager stores the manager's sources in Sounds, which lets Played list the clips played on
 * them and then clear them. Play moves from the menu into a running game.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Test helper: builds a small game scene (cycle, managers, camera, platforms, the player with its
/// motors) through the engine stand-in, as a scene builder would.
/// </summary>
public static class GameplayScene
{
	/// <summary>
	/// One frame is about 0.0167 s, so 60 frames make one second of game time.
	/// </summary>
	public const float DT = 1f / 60f;

	/// <summary>
	/// Replaced on each Build once the player object is active.
	/// </summary>
	public static RunnerPlayer Player;

	/// <summary>A component on a new object, its fields set before it wakes, as a scene holds it.</summary>
	public static T Make<T>(string sName, System.Action<T> dSetup = null) where T : Component
	{
		GameObject pGo = new GameObject(sName);
		// Kept inactive until dSetup has run, then activated.
		pGo.SetActive(false);
		T pComp = pGo.AddComponent<T>();
		if (dSetup != null) dSetup(pComp);
		pGo.SetActive(true);
		return pComp;
	}

	/// <summary>
	/// fX is the left edge. The collider is centred at half the length and 0.5 below the origin, so
	/// its top sits at fY. For example, x 40 and length 100 give a platform spanning 40 to 140 with
	/// its top at y 0.
	/// </summary>
	public static GameObject Platform(string sName, float fX, float fLength, float fY = 0f)
	{
		GameObject pGo = new GameObject(sName);
		pGo.SetActive(false);
		pGo.layer = 11;
		pGo.transform.position = new Vector3(fX, fY, 0f);
		BoxCollider pBox = pGo.AddComponent<BoxCollider>();
		pBox.center = new Vector3(fLength / 2f, -0.5f, 0f);
		pBox.size = new Vector3(fLength, 1f, 1f);
		PlatformPosition pPos = pGo.AddComponent<PlatformPosition>();
		pPos.m_Length = fLength;
		// The platform's own transform is its only query board entry.
		pPos.queryBoardTransformsList.Add(pGo.transform);
		pGo.SetActive(true);
		return pGo;
	}

	/// <summary>
	/// vPlatforms is read in pairs. The values 0, 30, 40, 100 give platforms over 0–30 and 40–140,
	/// with a gap from 30 to 40.
	/// </summary>
	public static RunnerPlayer Build(bool bBot, params float[] vPlatforms)
	{
		EngineHost.Reset();
		new GameObject("FileSystem", typeof(Solmevio.FileSystem.RenrenorFileSystem));
		new GameObject("GameCycle", typeof(GameCycle), typeof(PlatformThemeManager), typeof(LevelManager), typeof(FloorManager), typeof(FloorTransition));
		for (int i = 0; i < vPlatforms.Length; i += 2)
			Platform("Platform_" + i, vPlatforms[i], vPlatforms[i + 1]);

		GameObject pGo = new GameObject("Player");
		pGo.SetActive(false);
		pGo.tag = "Player";
		// The player starts at (1, 1), one unit above the platform tops at y 0.
		pGo.transform.position = new Vector3(1f, 1f, 0f);
		pGo.AddComponent<Rigidbody>();
		pGo.AddComponent<CapsuleCollider>();
		RunnerPlayer pPlayer = pGo.AddComponent<RunnerPlayer>();
		pGo.AddComponent<Health>();
		pGo.AddComponent<Charge>();
		MovementMotor pMotor = pGo.AddComponent<MovementMotor>();
		MoveController pMove = pGo.AddComponent<MoveController>();
		BasicJumpMovementMotor pJump = pGo.AddComponent<BasicJumpMovementMotor>();
		LongJumpMotor pLong = pGo.AddComponent<LongJumpMotor>();
		pMove.motor = pMotor;
		pMove.basicJump = pJump;
		// The jump list holds both the basic jump and the long jump, and the basic jump is also
		// set on its own field.
		pMove.jumps = new List<JumpMovementMotor> { pJump, pLong };
		// The bot motor is added only for bot runs and drives the same movement motor.
		if (bBot)
			pGo.AddComponent<PlayerBotMotor>().motor = pMotor;

		GameObject pChild = new GameObject("Motors");
		pChild.transform.parent = pGo.transform;
		pChild.AddComponent<Motors>();
		pChild.AddComponent<JetpackMotor>().m_MotorType = Motors.MotorType.Jetpack;
		PowerUps(pChild.AddComponent<PowerUpsController>());
		pChild.AddComponent<Animator>();
		PlayerAnimation pAnim = pChild.AddComponent<PlayerAnimation>();
		pAnim.motor = pMotor;
		pAnim.moveController = pMove;
		pAnim.m_Health = pGo.GetComponent<Health>();
		pAnim.m_LongJumpMotor = pLong;
		pAnim.runName = "Run"; pAnim.takeoffName = "Takeoff"; pAnim.jumpName = "Jump"; pAnim.flipName = "Flip";
		pAnim.fallName = "Fall"; pAnim.landingName = "Land"; pAnim.rollingName = "Roll"; pAnim.glideJump = "GlideJump";
		pAnim.glideStart = "GlideStart"; pAnim.glideFinish = "GlideFinish";
		// Activated only after every motor, animation field and state name is set.
		pGo.SetActive(true);
		Player = pPlayer;

		GameObject pCam = new GameObject("Camera", typeof(Camera));
		GameplayCamera pCamera = pCam.AddComponent<GameplayCamera>();
		// With this offset, the camera test expects the camera x to be the player x plus 3 and its
		// y to be 2.
		pCamera.offset = new Vector3(3f, 2f, 10f);
		pCamera.ReadyGoAnim = new GameObject("ReadyGo").AddComponent<Animator>();
		return pPlayer;
	}

	/// <summary>The scene's power-ups under the controller, with their sounds, and the sound manager.</summary>
	public static void PowerUps(PowerUpsController pController)
	{
		// There are five power-ups, each on a child named after its enum value. SecondChance,
		// SuperStart and Dash get their own classes; the others get ChargedPowerUp.
		foreach (PowerUpName eName in new[] { PowerUpName.Dash, PowerUpName.DoubleJump, PowerUpName.Invulnerability, PowerUpName.SecondChance, PowerUpName.SuperStart })
		{
			GameObject pGo = new GameObject(eName.ToString());
			pGo.transform.SetParent(pController.transform);
			System.Type pType = eName == PowerUpName.SecondChance ? typeof(SecondChance) : eName == PowerUpName.SuperStart ? typeof(SuperStart) : eName == PowerUpName.Dash ? typeof(Dash) : typeof(ChargedPowerUp);
			PowerUpBehaviour pPowerUp = (PowerUpBehaviour)pGo.AddComponent(pType);
			pPowerUp.powerUpName = eName;
		}
		// Called after the children exist, so the controller can find them.
		pController.CollectGOReferences();
		FxManager();
	}

	/// <summary>The sound manager with one clip per name (Sounds[i] is the clip last played on source i).</summary>
	public static void FxManager()
	{
		GameObject pFx = new GameObject("FXManager");
		pFx.SetActive(false);
		FXManager pManager = pFx.AddComponent<FXManager>();
		pManager.audioSources = new List<AudioSource>();
		// Eight sources for one-shot sounds, plus a single loop source.
		for (int i = 0; i < 8; i++)
			pManager.audioSources.Add(pFx.AddComponent<AudioSource>());
		pManager.audioSourcesForLoop = new List<AudioSource> { pFx.AddComponent<AudioSource>() };
		pManager.audios = new List<FXManager.AudioInformation>();
		// Each SOUNDS entry gets a clip with the same name, so Played reports these names.
		foreach (string sName in SOUNDS)
			pManager.audios.Add(new FXManager.AudioInformation { name = sName, audioClip = new AudioClip { name = sName } });
		pFx.SetActive(true);
		// Holds the same list object that the manager uses.
		Sounds = pManager.audioSources;
	}

	public static readonly string[] SOUNDS = { "jumping", "landing", "falling", "hurt", "dash", "invincibility", "box", "smash", "obstacle", "mission", "battery", "FootStep", "transition", "coins", "button", "error", "click", "back", "closeui", "openui", "countdown", "trampoline" };
	public static List<AudioSource> Sounds;

	/// <summary>Names of the sounds played since the last call.</summary>
	public static List<string> Played()
	{
		List<string> lNames = new List<string>();
		foreach (AudioSource pSource in Sounds)
		{
			// Keeps only the last clip per source. Two sounds on one source between calls show up
			// as one name, and clearing leaves the next call empty unless something plays.
			if (pSource.m_pLastOneShot != null)
				lNames.Add(pSource.m_pLastOneShot.name);
			pSource.m_pLastOneShot = null;
		}
		return lNames;
	}

	/// <summary>The menu's play, then frames until the run is going.</summary>
	public static void Play()
	{
		// One step lets the freshly built scene wake before LoadGame. The two frames that follow
		// let the run start.
		EngineHost.Step(DT);
		GameUtility.LoadGame();
		EngineHost.RunFrames(2, DT);
	}
}
