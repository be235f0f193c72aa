using System;
using System.Collections;
using UnityEngine;

namespace Solmevio.Utils
{
	/// <summary>
	/// Runs coroutines and delayed actions for code that is not a MonoBehaviour, on a hidden object
	/// that lives across scene loads.
	/// </summary>
	public static class Scheduler
	{
		/// <summary>
		/// Handle of a scheduled action.
		/// </summary>
		public class ScheduleInfo
		{
		}

		/// <summary>
		/// Host for the coroutines.
		/// </summary>
		private class SchedulerHost : MonoBehaviour
		{
		}

		private static SchedulerHost m_pHost;

		private static SchedulerHost Host
		{
			get
			{
				if (m_pHost == null)
				{
					GameObject pGo = new GameObject("Scheduler");
					UnityEngine.Object.DontDestroyOnLoad(pGo);
					m_pHost = pGo.AddComponent<SchedulerHost>();
				}
				return m_pHost;
			}
		}

		/// <summary>
		/// Starts the coroutine.
		/// </summary>
		public static Coroutine Execute(IEnumerator pRoutine)
		{
			return Host.StartCoroutine(pRoutine);
		}

		/// <summary>
		/// Runs the action after the delay in seconds (scaled time), or on the next frame when the delay is null.
		/// </summary>
		public static ScheduleInfo Execute(Action dAction, float? fDelay)
		{
			Host.StartCoroutine(Run(dAction, fDelay));
			return new ScheduleInfo();
		}

		private static IEnumerator Run(Action dAction, float? fDelay)
		{
			if (fDelay.HasValue)
			{
				yield return new WaitForSeconds(fDelay.Value);
			}
			else
			{
				yield return null;
			}
			dAction();
		}
	}
}
