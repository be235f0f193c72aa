using UnityEngine;

/// <summary>
/// The in-game HUD, with the power bar that power-ups and special motors fill.
/// </summary>
public class GameplayHUDWindow : UIRenrenorPanel
{
	/// <summary>
	/// A bar showing a value from 0 to 1.
	/// </summary>
	public class PowerBar : MonoBehaviour
	{
		private float m_fValue;

		public float Value
		{
			get { return m_fValue; }
			set { m_fValue = Mathf.Clamp01(value); }
		}
	}

	public PowerBar energy;
}
