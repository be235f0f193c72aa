/*
 * Speeds the runner up over time in this motor, capped at MotorVelocity.max, and lets jumps
 * through. It shows where the speed sits in the range on the power bar, and losing velocity drops
 * the speed back to the minimum.
 */
using UnityEngine;

public class HurdlesMotor : SpecialMotor
{
    public Range MotorVelocity = new Range(3f, 10f);

    private float m_fLastSpeed = 0f;

    public float Acceleration = 0.2f;

    protected override void OnEnable()
    {
        base.OnEnable();

        m_pMotor.BlockJump = false;
        m_pMotor.OnLoseVelocity += OnLoseVelocity;

        m_fLastSpeed = m_pMotor.Speed;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        m_pMotor.OnLoseVelocity -= OnLoseVelocity;
    }
    
    protected override void Update()
    {
        base.Update();

        if (IsTouching())
        {
            m_pMotor.Jump = true;
        }

        float fSpeed = m_pMotor.Speed;

        fSpeed += Acceleration * Time.deltaTime;        

        if (fSpeed > MotorVelocity.max)
        {
            fSpeed = MotorVelocity.max;
        }

        m_pMotor.Speed = fSpeed;

        // Maps speed onto 0..1 across the range: with the default 3..10, a speed of 6.5 gives 0.5.
        float fPowerPercentage = (fSpeed - MotorVelocity.min) / (MotorVelocity.max - MotorVelocity.min);

        UpdatePowerBarHUD(fPowerPercentage);
    }

    void OnLoseVelocity()
    {
        m_pMotor.speed = MotorVelocity.min;
    }
} 
