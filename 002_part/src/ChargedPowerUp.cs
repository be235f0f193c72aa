using System;

/// <summary>
/// Power-up whose effect is in use only part of the time it is on; OnUsing reports each change.
/// </summary>
public class ChargedPowerUp : PowerUpBehaviour
{
	public event Action<bool> OnUsing;

	bool m_bUsingEffect;
	public bool UsingEffect { get { return m_bUsingEffect; } }

	public void SetUsing(bool bUsing)
	{
		if (m_bUsingEffect == bUsing) return;

		m_bUsingEffect = bUsing;
		if (OnUsing != null) OnUsing(bUsing);
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		SetUsing(true);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		SetUsing(false);
	}
}
