// Placeholder, not outside code: the power-up base that Dash derives, until issue F brings
// 002_part/src/PowerUpBehaviour.cs into the build. Delete this file then (the two would clash).
using System;
using UnityEngine;

public abstract class PowerUpBehaviour : MonoBehaviour
{
    public PowerUpName powerUpName;

    public bool IsEnabled { get; private set; }

    public virtual void Activate(float fValue, float fTime, Action<PowerUpBehaviour> pOnFinishEvt = null)
    {
        IsEnabled = true;
        GameManager.PowerUpEnabled(powerUpName);
    }

    public virtual void Deactivate()
    {
        IsEnabled = false;
        GameManager.PowerUpDisabled(powerUpName);
    }
}
