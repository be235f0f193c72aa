/*
 * Holds the run's global state and drives its lifecycle through static methods and events.
 * PreloadGame loads the data tables and resets the run, leaving time almost stopped; InitGame then
 * restores the time scale and raises OnGameInit. Pause, resume, quit and game over change
 * Time.timeScale and the static paused and playing flags before raising their events.
 * ChangeGameMode keeps the previous mode for LastMode, and the mode properties classify the
 * current and last ones. Sending the app to the background pauses a running game, and coming back
 * resumes it.
 */
using UnityEngine;
using System;
using System.Collections;
using Solmevio.Trigger;
using Solmevio.Patterns;

public class GameCycle : MonoBehaviour
{
	public static bool paused;
	public static bool playing = true;

	public static event Action OnGameLoaded;
	public static event Action<GameMode> OnGameInit;
	public static event Action<GameMode> OnGameModeChanged;
	public static event Action OnGamePaused;
	public static event Action OnGameResumed;
	public static event Action OnGameReset;
	public static event Action OnGameOver;
	public static event Action OnGameQuit;
	public static event Action OnGameUnloaded;

	public float timeIncrease = 2;
	public float timeToGameOver = 3;

	/// <summary>
	/// Time scale restored by Play; reset to 1 whenever the component is enabled.
	/// </summary>
	private float timeScale = 1;

	private static GameMode m_CurrentMode;
	private static GameMode m_LastMode;

	/// <summary>
	/// Set while the run stands paused by the app going to the background.
	/// </summary>
	private bool pausedByApplication;

	private float startGameTime;
	private float lastGameTime;

	private static GameCycle Instance
	{
		get
		{
			if (_instance == null)
				_instance = (GameCycle)FindObjectOfType(typeof(GameCycle));

			return _instance;
		}
	}
    
	private static GameCycle _instance;

	#region properties

	/// <summary>
	/// While playing, this is the time elapsed since PreloadGame set startGameTime; after QuitGame
	/// or GameOver it is frozen at the time they recorded. For example, a game started at 10 s and
	/// ended at 70 s reports 60 from then on.
	/// </summary>
	public static float Duration
	{
		get
		{
			if (Instance == null)
				return 0;

			return (playing) ? Time.time - Instance.startGameTime : Instance.lastGameTime - Instance.startGameTime;
		}
	}

	private void OnEnable()
	{
		timeScale = 1;
	}
	private void Start()
	{
	}

	private void OnDestroy()
	{
		if (OnGameUnloaded != null)
			OnGameUnloaded();
	}

	public static GameMode Mode
	{
		get { return m_CurrentMode; }
	}

	public static GameMode LastMode
	{
		get { return m_LastMode; }
	}

	public static bool IsSpecialMode
	{
		// Any mode other than Normal and Tutorial counts as special.
		get { return (m_CurrentMode != GameMode.Normal) && m_CurrentMode != GameMode.Tutorial; }
	}

	public static bool IsTutorial
	{
		get { return (m_CurrentMode == GameMode.Tutorial); }
	}

	public static bool IsNormalMode
	{
		get { return (m_CurrentMode == GameMode.Normal); }
	}

	public static bool LastModeWasSpecial
	{
		get { return (LastMode != GameMode.Normal) && LastMode != GameMode.Tutorial; }
	}

	#endregion

	#region public methods

	public static void PreloadGame(GameMode gameMode)
	{
		if (Instance == null)
			return;
        
		SingletonClass<BalanceDataManager>.Instance.LoadXmlData();
		SingletonClass<PowerupDataManager>.Instance.LoadXmlData();
		SingletonClass<PlatformPickupManager>.Instance.LoadXmlData();

		// ResetGame pauses and raises OnGameReset before the new mode is set, so reset listeners
		// still see the previous mode.
		ResetGame();

		m_LastMode = GameMode.Normal;
		m_CurrentMode = gameMode;
		// Playing is set again after ResetGame cleared it, while the time scale stays near zero
		// until InitGame calls Play.
		playing = true;

		Instance.startGameTime = Time.time;

		if (OnGameLoaded != null)
			OnGameLoaded();
	}

	/// <summary>
	/// Starts playing the game in the given mode
	/// </summary>
	public static void InitGame(GameMode gameMode)
	{
		if (Instance == null)
			return;

		Instance.Play();

		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnInitGame, gameMode);

		if (OnGameInit != null)
			OnGameInit(gameMode);
	}

	public static void ResetGame()
	{
		if (Instance == null)
			return;

		playing = false;
		Instance.Pause();

		if (OnGameReset != null)
			OnGameReset();
	}
	/// <summary>
	/// Pauses the game
	/// </summary>
	public static void PauseGame()
	{
		// Pausing is refused while the consumable power popup is open, on a tutorial platform, or
		// while a tutorial is running.
		if (UIPopupManager.IsOpen<ConsumablePowerPopup>())
			return;
		if (TutorialHelper.IsTutorialPlatform())
			return;

		if (Tutorial.IsRunning())
			return;

		if (Instance == null)
			return;

		Instance.Pause();

		if (OnGamePaused != null)
			OnGamePaused();
	}
	/// <summary>
	/// Plays after game was paused
	/// </summary>
	public static void ResumeGame()
	{
		if (Instance == null)
			return;

		Instance.Play();

		if (OnGameResumed != null)
			OnGameResumed();
	}

	public static void QuitGame()
	{
		playing = false;
		Instance.lastGameTime = Time.time;
		Instance.Pause();
		playing = false;
		Instance.enabled = false;

		if (OnGameQuit != null)
			OnGameQuit();
	}

	/// <summary>
	/// Force the game over. Use wait if needs to wait before pausing the game
	/// </summary>
	public static void GameOver(bool wait)
	{
		if (Instance == null)
			return;

		playing = false;
		Instance.lastGameTime = Time.time;
		// With wait set, game over is delayed by timeToGameOver seconds; otherwise the wait is
		// zero.
		Instance.StartCoroutine(Instance.WaitAndGameOver((wait) ? Instance.timeToGameOver : 0));
	}


	public static void ChangeGameMode(GameMode gameMode)
	{
		if (Instance == null)
			return;
		m_LastMode = m_CurrentMode;
		m_CurrentMode = gameMode;

		if (OnGameModeChanged != null)
			OnGameModeChanged(gameMode);
	}
	#endregion

	#region private methods

	private void Pause()
	{
		// Time is slowed to a tiny scale rather than to zero.
		Time.timeScale = 0.00001f;
		paused = true;
	}

	private void Play()
	{
		Time.timeScale = timeScale;
		paused = false;
		playing = true;
	}

	#endregion

	#region callbacks
	IEnumerator WaitAndGameOver(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		Pause();
		playing = false;
		enabled = false;
		if (OnGameOver != null)
			OnGameOver();
        
		bool bNormalFlo = true;

		// When the next platform's name contains Tutorial, the game is reloaded instead of showing
		// the results popup.
		if (PlatformManager.NextPlatform != null && PlatformManager.NextPlatform.PlatformName.Contains("Tutorial"))
			bNormalFlo = false;

		if (bNormalFlo)
			UIPopupManager.OpenPopup<ResultsNormalPopup>();
		else
			GameUtility.LoadGame();
	}

	void OnApplicationPause(bool pause)
	{
		// The player's data is saved when the app goes to the background.
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnApplicationPause, pause);

		// Going away pauses only during play that is not already paused, so the pause event fires
		// once; coming back resumes only the run that going away paused.
		if (pause)
		{
			if (playing)
			{
				if (!paused)
				{
					PauseGame();
					// Records whether PauseGame actually paused, since it can refuse, so that only
					// a pause it made is undone on return.
					pausedByApplication = paused;
				}
			}
		}
		else if (pausedByApplication)
		{
			pausedByApplication = false;
			ResumeGame();
		}
	}
	#endregion
}
