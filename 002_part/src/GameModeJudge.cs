using System;
using UnityEngine;

/// <summary>
/// Measures one mode's part of the run (distance from its start, obstacles passed) and announces
/// whether a special mode was won or lost.
/// </summary>
public class GameModeJudge
{
	public static event Action OnModeLost;
	public static event Action OnModeWin;

	public class Reward
	{
		public int IncreaseDash;
	}

	private GameMode m_eMode;
	private Vector3 m_vStart;
	private int m_iObstacles;

	public GameModeJudge(GameMode eMode, Vector3 vStart)
	{
		m_eMode = eMode;
		m_vStart = vStart;
	}

	public GameMode Mode
	{
		get { return m_eMode; }
	}

	public float DistanceFrom(Vector3 vPosition)
	{
		return vPosition.x - m_vStart.x;
	}

	public void AddObstacle()
	{
		m_iObstacles++;
	}

	/// <summary>
	/// Each obstacle passed in the mode is worth one dash.
	/// </summary>
	public Reward GetReward()
	{
		return new Reward { IncreaseDash = m_iObstacles };
	}

	public void Finish(bool bWin)
	{
		if (bWin && OnModeWin != null)
			OnModeWin();

		if (!bWin && OnModeLost != null)
			OnModeLost();
	}
}
