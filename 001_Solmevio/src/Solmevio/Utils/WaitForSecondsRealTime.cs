using UnityEngine;

namespace Solmevio.Utils
{
	/// <summary>
	/// Waits the given seconds of unscaled time, so it runs on while the game is paused.
	/// </summary>
	public class WaitForSecondsRealTime : CustomYieldInstruction
	{
		private readonly float m_fUntil;

		public WaitForSecondsRealTime(float fSeconds)
		{
			m_fUntil = Time.realtimeSinceStartup + fSeconds;
		}

		public override bool keepWaiting
		{
			get { return Time.realtimeSinceStartup < m_fUntil; }
		}
	}
}
