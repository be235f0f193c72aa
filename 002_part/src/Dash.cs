using System;

/// <summary>
/// The dash power-up: announces the start and the end of the dash to the player's components.
/// </summary>
public class Dash : PowerUpBehaviour
{
	public static event Action OnStart;
	public static event Action OnFinish;

	public override void Activate(float fValue, float fTime, Action<PowerUpBehaviour> pOnFinishEvt = null)
	{
		base.Activate(fValue, fTime, pOnFinishEvt);

		if (OnStart != null)
			OnStart();
	}

	public override void Deactivate()
	{
		base.Deactivate();

		if (OnFinish != null)
			OnFinish();
	}
}
