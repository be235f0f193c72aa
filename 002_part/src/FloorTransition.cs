/*
 * Runs the sequence that moves the player from one floor to another. A static StartTransition call
 * goes through the singleton to StartTransitionTo, which switches FloorManager's floor at once,
 * locks charge use, the gameplay camera and usually movement, then starts the AnimatedTransition
 * coroutine. That coroutine plays the portal animation, switches GameCycle's game mode, holds for
 * two seconds and calls FinishTransition, which unlocks everything and grants invulnerability.
 * Each step is published through OnStateChanged, and a new game cancels any transition still
 * running.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Platform;
using Solmevio.Patterns;
using Solmevio.Trigger;
using DG.Tweening;

public class FloorTransition : SingletonComponent<FloorTransition>
{
	/// <summary>
	/// Steps in the order AnimatedTransition passes through them; None means no transition is
	/// running.
	/// </summary>
	public enum TransitionState
	{
		None = 0,
		Initialized,
		ShowingUI,
		WaitingTransition,
		ClosingUI,
		Finished
	}


	public	static event Action<TransitionState> OnStateChanged;
	public List<Floor> m_KeepMovingInFloor;		// it keeps moving even in mod_portal

	public float invincibilityTime;

	private Floor m_eFloorToChange;
	private Floor m_eFloorFromChange;
	private bool m_bIsFromNormalMod;
	private TransitionState m_eState;

	private MoveController moveController;
	private Charge charge;
	private PowerUpsController powerUpsController;

	protected Transform _cachedTransform;
	private GameMode eNewModeToChange;
	private Coroutine m_pTransition;

	#region properties
	public Transform cachedTransform
	{
		get
		{
			if (_cachedTransform == null)
				_cachedTransform = base.transform;

			return _cachedTransform;
		}
	}

	public bool BIsFromNormalMod
	{
		get { return m_bIsFromNormalMod; }
		set { m_bIsFromNormalMod = value; }
	}

	/// <summary>
	/// Every assignment raises OnStateChanged, even when the value does not change.
	/// </summary>
	public TransitionState TransitionSt
	{
		get { return m_eState;}
		set	{
			m_eState = value;
			if (OnStateChanged != null)
				OnStateChanged(value);
		}
	}
	#endregion

	protected override void Awake()
	{
		base.Awake();

		GameCycle.OnGameInit += OnGameInit;

		TransitionSt = TransitionState.None;

	}

	void Start()
	{
		moveController = GameManager.Player.MoveController;
		charge = GameManager.Player.Charge;
		powerUpsController = GameManager.Player.PowerUpsController;

	}

	void OnDestroy()
	{
		GameCycle.OnGameInit -= OnGameInit;
	}

	void OnEnable()
	{

	}

	void OnDisable()
	{
	}

	void FixedUpdate()
	{

	}

	#region public methods

	public void StartTransitionTo(Floor eFloorTo)
	{
		m_eFloorToChange = eFloorTo;
		m_eFloorFromChange = FloorManager.CurrentFloor;
		// The floor changes before any animation, so OnFloorChanged listeners already see the
		// target floor while the transition plays.
		FloorManager.CurrentFloor = eFloorTo;
		enabled = true;

		// True when the target floor is not a platform theme.
		BIsFromNormalMod = !SingletonComponent<PlatformThemeManager>.Instance.IsTheme(eFloorTo);

		// lock gameplay stuff
		charge.ConsumptionPaused = true;
		GameplayCamera.Instance.enabled = false;

		// The player keeps moving only when the floor being left is listed in m_KeepMovingInFloor;
		// with the list unassigned, movement is left as it is.
		if (m_KeepMovingInFloor != null && !m_KeepMovingInFloor.Contains(m_eFloorFromChange))
			moveController.enabled = false;

		// change game mode
		eNewModeToChange = ParseModeFromFloor(eFloorTo);

		// start transition animation and ui
		m_pTransition = StartCoroutine(AnimatedTransition());
	}

	/// <summary>
	/// Maps a floor to the GameMode member with the same name, ignoring case; a floor name with no
	/// matching member makes Enum.Parse throw, and that case falls back to GameMode.Normal.
	/// </summary>
	private GameMode ParseModeFromFloor(Floor eFloorTo)
	{
		try
		{
			return (GameMode)System.Enum.Parse(typeof(GameMode), eFloorTo.ToString(), true);
		}
		catch (Exception)
		{ }

		return GameMode.Normal;
	}

	IEnumerator AnimatedTransition()
	{
		TransitionSt = TransitionState.Initialized;
		// Waits one frame after Initialized is published before the animation starts.
		yield return null;

		// hide player/animate
		yield return StartCoroutine(AnimatePlayerEnterPortal());

		// show loading/revenge/tutorial ui
		TransitionSt = TransitionState.ShowingUI;

		// here we actually change the game mode
		GameCycle.ChangeGameMode(eNewModeToChange);

		// here artificially extend the transition time
		TransitionSt = TransitionState.WaitingTransition;
		// WaitForSeconds counts scaled time, so this hold stretches if the time scale is lowered.
		yield return new UnityEngine.WaitForSeconds(2.0f);

		TransitionSt = TransitionState.ClosingUI;
		FinishTransition();
	}

	IEnumerator AnimatePlayerEnterPortal()
	{
		// Leaving a floor that is not a platform theme gets a plain two-second wait instead of the
		// spin.
		if (!SingletonComponent<PlatformThemeManager>.Instance.IsTheme(m_eFloorFromChange))
		{
			yield return new UnityEngine.WaitForSeconds(2.0f);
		}
		else
		{
			UnityEngine.Transform t = moveController.transform;
			UnityEngine.Vector3 vLocalScaleOrig = t.localScale;
			UnityEngine.Vector3 vLocalScaleFinish = UnityEngine.Vector3.zero;
			UnityEngine.Vector3 vRotateVelocity = new UnityEngine.Vector3(0.0f, 0.0f, 720.0f);        // 2 rounds per 1 second
			float fStartTime = UnityEngine.Time.time;
			while (true)
			{
				// Elapsed time times two, so the shrink takes half a second: after 0.25 s the
				// interpolation is 0.5 and the scale is half the original; from 0.5 s it is
				// clamped to 1 and the loop ends.
				float fInterpolation = (UnityEngine.Time.time - fStartTime) * 2;
				if (fInterpolation >= 1.0f)
					fInterpolation = 1.0f;

				UnityEngine.Vector3 vNewVec = UnityEngine.Vector3.Lerp(vLocalScaleOrig, vLocalScaleFinish, fInterpolation);
				t.localScale = vNewVec;

				// At 720 degrees a second around z, the player turns once during the half-second
				// shrink.
				t.Rotate(vRotateVelocity * UnityEngine.Time.deltaTime);
				if (fInterpolation >= 1.0f)
					break;
           
				yield return null;
			}
        
			// cleanup
			t.localScale = vLocalScaleOrig;
			// Restores the original scale and an upright rotation, so the player appears normally
			// again once the transition ends.
			t.rotation = UnityEngine.Quaternion.identity;
		}
		yield break;
	}

	/// <summary>
	/// Undoes what StartTransitionTo locked, skipping any component reference that is absent or
	/// destroyed, and grants invulnerability for invincibilityTime.
	/// </summary>
	public void FinishTransition()
	{
		enabled = false;

		if (charge)
			charge.ConsumptionPaused = false;

		if (powerUpsController)
			powerUpsController.UseCheatedPowerup(PowerUpName.Invulnerability, invincibilityTime, invincibilityTime);

		if (GameplayCamera.Instance)
			GameplayCamera.Instance.enabled = true;

		if (moveController)
		{
			moveController.GetComponent<UnityEngine.Rigidbody>().isKinematic = false;
			moveController.enabled = true;
		}

		CancelInvoke();

		// Finished is published and None right after, so listeners see the end and the state is
		// left idle for the next transition.
		TransitionSt = TransitionState.Finished;
		TransitionSt = TransitionState.None;
	}
	#endregion

	#region callbacks

	void OnGameInit(GameMode gameMode)
	{
		// A new game cancels a transition still running and releases what it locked; a spin under
		// way still ends by restoring the player's scale.
		if (TransitionSt != TransitionState.None)
		{
			StopCoroutine(m_pTransition);
			FinishTransition();
		}
		enabled = false;
	}
	#endregion

	#region static methods

	/// <summary>
	/// Entry point used by FloorManager; it goes through the singleton instance.
	/// </summary>
	public static void StartTransition(Floor nextFloor)
	{
		FloorTransition.Instance.StartTransitionTo(nextFloor);
	}

	public static Floor GetTransitionFrom()
	{
		return FloorTransition.Instance.m_eFloorFromChange;
	}

	public static TransitionState GetTransitionState()
	{
		return FloorTransition.Instance.TransitionSt;
	}
	#endregion
}
