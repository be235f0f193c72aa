/*
 * Tracks which floor the run is on and hands floor changes to FloorTransition. The static
 * CurrentFloor setter is the one place the floor changes. It keeps the previous floor for
 * LastFloor, records the player's x position when the new floor is a platform theme, and raises
 * OnFloorChanged. Static helpers pick the next floor or go back to the last one and start a
 * transition, while the elevator helpers decide where elevators show and hide them on other queued
 * platforms.
 */
using UnityEngine;

using Platform;
using Solmevio.Trigger;
using System;
using Solmevio.Patterns;
using System.Collections.Generic;

public class FloorManager : MonoBehaviour
{
	public	static event Action<Floor> OnFloorChanged;

	protected static FloorManager _instance;
	[SerializeField]
	private Floor floor;
	private Floor m_pLastFloor;

	private Floor nextFloor;

	private float lastShowed;
	private Transform playerTransform;

	#region properties

	/// <summary>
	/// Found lazily with FindObjectOfType and cached; it stays null when no FloorManager is in the
	/// scene, and CurrentFloor then answers Floor.Default or ignores the set.
	/// </summary>
	private static FloorManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = (FloorManager)FindObjectOfType(typeof(FloorManager));

			return _instance;
		}
	}

	public static Floor CurrentFloor
	{
		get
		{
			if (Instance == null)
				return Floor.Default;

			return Instance.floor;
		}
		set
		{
			if (Instance == null)
				return;

			// Setting the same floor again does nothing, so LastFloor is not overwritten and no
			// event fires.
			if (Instance.floor == value)
				return;

			Instance.m_pLastFloor = Instance.floor;
			Instance.floor = value;

			if (SingletonComponent<PlatformThemeManager>.Instance.IsTheme(Instance.floor) && Instance.playerTransform != null)
				Instance.lastShowed = Instance.playerTransform.position.x;

			if (OnFloorChanged != null)
				OnFloorChanged(Instance.floor);
		}
	}

	public static Floor LastFloor
	{
		get { return Instance.m_pLastFloor; }
	}

	#endregion

	#region public methods

	private void Awake()
	{
		GameCycle.OnGameReset += OnGameReset;
		SpecialModeBehaviour.OnEnterTransitionTrigger += OnEnterTransitionTrigger;
	}

	private void Start()
	{
		playerTransform = GameManager.Player.Transform;
		lastShowed = GameManager.Player.Transform.position.x;
	}


	private void OnDestroy()
	{
		GameCycle.OnGameReset -= OnGameReset;
		SpecialModeBehaviour.OnEnterTransitionTrigger -= OnEnterTransitionTrigger;

	}

	/// <summary>
	/// Reruns Start so the player transform and the recorded x position are read again for the new
	/// run.
	/// </summary>
	private void OnGameReset()
	{
		Start();
	}

	private void OnEnterTransitionTrigger(Floor eFloorToEnter)
	{
		FloorTransition.StartTransition(eFloorToEnter);
	}

	#endregion

	#region floors checks

	public static bool AllowedToShowModPortal(Vector3 vPosition)
	{
		return SingletonComponent<PlatformThemeManager>.Instance.IsTheme(CurrentFloor);
	}

	public static void BackToLastMod()
	{
		FloorTransition.StartTransition(LastFloor);
	}

	public static void FinishModWithFail()
	{
		BackToLastMod();
	}

	public static void FinishModWithVictory()
	{
		BackToLastMod();
	}

	public static void ToNext()
	{
		// Alternates between the two mod floors: from Mod_1 it goes to Mod_2, and from any other
		// floor, Default included, to Mod_1.
		Instance.nextFloor = (CurrentFloor == Floor.Mod_1) ? Floor.Mod_2 : Floor.Mod_1;
		FloorTransition.StartTransition(Instance.nextFloor);
	}

	#endregion

	#region elevator

	public static bool AllowedToShowElevator(ExtensionActivator activator)
	{
		// Elevators show only on the Default floor and only for an activator that reports itself
		// empty.
		return activator.IsEmpty && CurrentFloor == Floor.Default;
	}

	public static void ElevatorShowed(Vector3 vPosition)
	{
		Instance.lastShowed = vPosition.x;
	}

	public static void ElevatorShowed(ExtensionActivator activator)
	{
		Instance.lastShowed = activator.cachedTransform.position.x;
	}

	/// <summary>
	/// Walks every platform in the queue and hides the elevator on each activator found in its
	/// children, skipping platforms without one and the activator the player used, so only that one
	/// stays visible.
	/// </summary>
	public static void ElevatorUsed(ExtensionActivator activatorUsed)
	{
		List<PlatformPosition> listPlatormsInQueue = PlatformManager.PlatformQueue;
		foreach (PlatformPosition platform in listPlatormsInQueue)
		{
			ExtensionActivator activator = platform.GetComponentInChildren<ExtensionActivator>();

			if (!activator)
				continue;

			if (activator == activatorUsed)
				continue;

			activator.ElevatorVisible(false);
		}
	}
	#endregion
}
