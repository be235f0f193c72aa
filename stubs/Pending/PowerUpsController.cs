// Placeholder, not outside code: the player's power-up hub as the gameplay files call it, until
// issue F brings 002_part/src/PowerUpsController.cs into the build. Delete this file then.
using System;
using UnityEngine;

public class PowerUpsController : MonoBehaviour
{
    [Serializable]
    public class PowerupReference
    {
        public PowerUpName m_PowerUpName;
        public PowerUpBehaviour m_PowerupGameObject;
    }

    public event Action<PowerupReference> OnStartPowerup;
    public event Action<PowerupReference> OnFinishUsePowerup;

    public void UseCheatedPowerup(PowerUpName eName, float fValue, float fTime)
    {
    }
}
