using UnityEngine;

/// <summary>
/// Motor of a special mode: enabled while Motors announces its m_MotorType, it reads the touch and
/// drives the HUD's power bar.
/// </summary>
public class SpecialMotor : MonoBehaviour
{
	public Motors.MotorType m_MotorType;

	protected MovementMotor m_pMotor;

	protected virtual void Awake()
	{
		m_pMotor = GetComponentInParent<MovementMotor>();
		Motors.OnMotorChanged += Motors_OnMotorChanged;
		enabled = false;
	}

	protected virtual void OnDestroy()
	{
		Motors.OnMotorChanged -= Motors_OnMotorChanged;
	}

	/// <summary>
	/// A special motor takes the touch for itself: the plain jumps are blocked while it runs.
	/// </summary>
	protected virtual void OnEnable()
	{
		m_pMotor.BlockJump = true;
	}

	protected virtual void OnDisable()
	{
	}

	protected virtual void Update()
	{
	}

	public bool IsTouching()
	{
		return InputController.GetInstance().IsTouching();
	}

	public void UpdatePowerBarHUD(float fValue)
	{
		GameplayHUDWindow pHud = UIWindowManager.GetWindow<GameplayHUDWindow>();
		if (pHud != null && pHud.energy != null)
			pHud.energy.Value = fValue;
	}

	protected virtual void Motors_OnMotorChanged(Motors.MotorType eMotor)
	{
		enabled = (eMotor == m_MotorType);
	}
}
