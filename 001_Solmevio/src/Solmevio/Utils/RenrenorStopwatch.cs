using UnityEngine;

namespace Solmevio.Utils
{
	/// <summary>
	/// Measures elapsed seconds in game time (scaled, stops while the game is paused) or in real
	/// time; can be stopped, resumed and reset.
	/// </summary>
	public class RenrenorStopwatch
	{
		private readonly bool m_bScaled;
		private bool m_bRunning;
		private float m_fStart;
		private float m_fAccumulated;

		public RenrenorStopwatch() : this(true)
		{
		}

		public RenrenorStopwatch(bool bScaled)
		{
			m_bScaled = bScaled;
		}

		private float Now()
		{
			return m_bScaled ? Time.time : Time.realtimeSinceStartup;
		}

		public void Start()
		{
			if (!m_bRunning)
			{
				m_bRunning = true;
				m_fStart = Now();
			}
		}

		public void Stop()
		{
			if (m_bRunning)
			{
				m_fAccumulated += Now() - m_fStart;
				m_bRunning = false;
			}
		}

		public void Reset()
		{
			m_bRunning = false;
			m_fAccumulated = 0f;
		}

		public float GetTimePast()
		{
			return m_fAccumulated + (m_bRunning ? Now() - m_fStart : 0f);
		}
	}
}
