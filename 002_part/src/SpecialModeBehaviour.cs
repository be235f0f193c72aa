using System;
using UnityEngine;
using Platform;

/// <summary>
/// Portal toward a floor: the player entering its trigger announces the floor to enter.
/// </summary>
public class SpecialModeBehaviour : MonoBehaviour
{
	public static event Action<Floor> OnEnterTransitionTrigger;

	public Floor m_FloorToEnter = Floor.Mod_1;

	private void OnTriggerEnter(Collider pCol)
	{
		if (pCol.GetComponent<RunnerPlayer>() == null)
			return;

		if (OnEnterTransitionTrigger != null)
			OnEnterTransitionTrigger(m_FloorToEnter);
	}
}
