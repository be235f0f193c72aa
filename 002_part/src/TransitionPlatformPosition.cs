using System;
using UnityEngine;

/// <summary>
/// Platform between two floors. The player passing its init, centre and finish points raises the
/// matching events, once each while the platform is enabled.
/// </summary>
public class TransitionPlatformPosition : PlatformPosition
{
	public static event Action OnInitTriggerEnter;
	public static event Action OnCenterTriggerEnter;
	public static event Action OnFinishTriggerEnter;

	public Transform m_InitTrigger;
	public Transform m_CenterTrigger;
	public Transform m_FinishTrigger;

	private int m_iPassed;

	protected override void OnEnable()
	{
		base.OnEnable();
		m_iPassed = 0;
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();

		RunnerPlayer pPlayer = GameManager.Player;
		if (pPlayer == null)
			return;

		float fX = pPlayer.Transform.position.x;
		if (m_iPassed == 0 && m_InitTrigger != null && fX >= m_InitTrigger.position.x)
		{
			m_iPassed = 1;
			if (OnInitTriggerEnter != null)
				OnInitTriggerEnter();
		}
		if (m_iPassed == 1 && m_CenterTrigger != null && fX >= m_CenterTrigger.position.x)
		{
			m_iPassed = 2;
			if (OnCenterTriggerEnter != null)
				OnCenterTriggerEnter();
		}
		if (m_iPassed == 2 && m_FinishTrigger != null && fX >= m_FinishTrigger.position.x)
		{
			m_iPassed = 3;
			if (OnFinishTriggerEnter != null)
				OnFinishTriggerEnter();
		}
	}
}
