using System;
using UnityEngine;

/// <summary>
/// One mission of a run: a subclass counts its game event, reports progress through Percentage
/// and OnPartialCompleted, and calls OnCompleted at its target. Init is called at each run start.
/// </summary>
public class Mission : MonoBehaviour
{
	float m_fPercentage;
	public float Percentage
	{
		get { return m_fPercentage; }
		set { m_fPercentage = Mathf.Clamp01(value); }
	}

	bool m_bCompleted;
	public bool Completed { get { return m_bCompleted; } }

	public event Action<Mission> OnProgress;

	void Awake()
	{
		GameCycle.OnGameInit += OnGameInit;
		m_bCompleted = MissionManager.Instance.IsCompleted(this);
	}

	void OnDestroy()
	{
		GameCycle.OnGameInit -= OnGameInit;
	}

	void OnGameInit(GameMode gameMode)
	{
		Init();
	}

	public virtual void Init()
	{
		Percentage = 0f;
	}

	protected void OnPartialCompleted()
	{
		if (OnProgress != null) OnProgress(this);
	}

	/// <summary>
	/// Completes the mission once; later calls change nothing.
	/// </summary>
	protected void OnCompleted()
	{
		if (m_bCompleted) return;

		m_bCompleted = true;
		Percentage = 1f;
		if (OnProgress != null) OnProgress(this);
		MissionManager.Instance.MissionCompleted(this);
	}
}
