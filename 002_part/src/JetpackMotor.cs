/*
 * Flies the player like a jetpack. While the screen is held and the player is alive, Update turns
 * lift on and FixedUpdate pushes the body up with Acceleration, then clamps vertical speed to plus
 * or minus MaxVelocity.y. The two loops share m_bAddJumpForce, and a landing reaches FixedUpdate
 * through m_bGroundedAgain, which is cleared on every physics step. At the height ceiling a held
 * touch pins the body with gravity off. Both loops stand still during a dash.
 */
using UnityEngine;
 
public class JetpackMotor : SpecialMotor
{
    public Vector3 Acceleration;
    
    public Vector3 MaxVelocity;
    
    public float StartVelocityYOnGrounded;

    private Vector3 m_GroundPosition;

	public float m_MaxJumpHeight = 6f;

    private bool m_bAddJumpForce = false;

    private bool m_bGroundedAgain = false;
        
    private bool m_bRunning = false;

    private bool m_bSkipUpdate = false;

    private bool m_bHasGravity = true;

	/// <summary>
	/// Static events, shared by every instance; Update raises them when the touch state flips, and
	/// FixedUpdate raises the up event again after a landing while lift is on.
	/// </summary>
	public static event System.Action OnStartGoingUp;

	public static event System.Action OnStartGoingDown;

    protected override void Awake()
    {
        base.Awake();        

        m_pMotor.OnGrounded += OnGrounded;
		
		Dash.OnStart += Dash_OnStart;
		Dash.OnFinish += Dash_OnFinish;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_pMotor.OnGrounded -= OnGrounded;

		Dash.OnStart -= Dash_OnStart;
		Dash.OnFinish -= Dash_OnFinish;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        GameManager.Player.Health.OnRevived += Health_OnRevived;
        GameManager.Player.Health.OnDeath += Health_OnDeath;

        m_bRunning = true;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        m_pMotor.Jump = false;
        m_pMotor.BlockJump = false;

        m_pMotor.Body.useGravity = true;
        m_bHasGravity = false;

        GameManager.Player.Health.OnRevived -= Health_OnRevived;
        GameManager.Player.Health.OnDeath -= Health_OnDeath;
    }

    protected override void Update()
    {
        base.Update();

        if (m_bSkipUpdate)
        {
            return;
        }                

        // Death clears m_bRunning, so a dead player reads as not touching and falls.
        bool bTouch = InputController.GetInstance().IsTouching() && m_bRunning;

        // The ceiling is m_MaxJumpHeight above m_GroundPosition.y.
        float fMaxHeight = m_GroundPosition.y + m_MaxJumpHeight;

        if(!bTouch)
        {
            m_pMotor.Body.useGravity = true;
            m_bHasGravity = false;
        }
        
        // At or above the ceiling, the vertical and z speeds are cut and lift is dropped without
        // raising the down event; once the body is below again, a held touch differs from the
        // cleared flag, so the up event fires anew.
        if(m_pMotor.Body.position.y >= fMaxHeight)
        {            
            m_pMotor.Body.velocity = new Vector3(m_pMotor.Body.velocity.x, 0f, 0f);

            m_bAddJumpForce = false;

            if(bTouch)
            {            
                // set the player to max height and disable its gravity
                m_pMotor.Body.position = new Vector3(m_pMotor.Body.position.x, fMaxHeight, m_pMotor.Body.position.z);
                m_pMotor.Body.useGravity = false;
                m_bHasGravity = false;
            }
        }
        else if(bTouch != m_bAddJumpForce)
        {
            m_bAddJumpForce = bTouch;

            if(m_bAddJumpForce && OnStartGoingUp != null)
            {
                OnStartGoingUp();
            }

            if(m_bAddJumpForce == false && OnStartGoingDown != null)
            {
                OnStartGoingDown();
            }
        }       
    }

    void FixedUpdate()
    {
        if(m_bSkipUpdate)
        {
            return;
        }

        if (m_bAddJumpForce)
        {
            if(m_pMotor.IsGrounded || m_bGroundedAgain)
            {
                // A take-off or fresh landing gets a fixed upward start speed, so the climb need
                // not first cancel the fall.
                m_pMotor.Body.velocity = new Vector3(m_pMotor.Body.velocity.x, StartVelocityYOnGrounded, 0f);
            }
            
            // ForceMode.Acceleration ignores mass, so Acceleration is added to velocity per second
            // as given.
            m_pMotor.Body.AddForce(Acceleration, ForceMode.Acceleration);

			if(m_bGroundedAgain)
			{
				if(OnStartGoingUp != null)
				{
					OnStartGoingUp();
				}
			}
        }

        // Clamp example: with MaxVelocity.y at 5, a vertical speed of 7 becomes 5 and -9 becomes
        // -5.
        if(m_pMotor.Body.velocity.y > MaxVelocity.y)
        {           
            m_pMotor.Body.velocity = new Vector3(m_pMotor.Body.velocity.x, MaxVelocity.y, m_pMotor.Body.velocity.z);
        }

        if (m_pMotor.Body.velocity.y < -MaxVelocity.y)
        {
            m_pMotor.Body.velocity = new Vector3(m_pMotor.Body.velocity.x, -MaxVelocity.y, m_pMotor.Body.velocity.z);
        }

        m_bGroundedAgain = false;
    }

    void Health_OnRevived(WayToDeath wayToDeath)
    {
        m_bRunning = true;
    }

    void Health_OnDeath(WayToDeath wayToDeath)
    {
        m_bRunning = false;
    }

    void OnGrounded()
    {
        m_bGroundedAgain = true;
    }

    protected override void Motors_OnMotorChanged(Motors.MotorType eMotor)
    {
        base.Motors_OnMotorChanged(eMotor);

        if (eMotor != m_MotorType)
        {           
            if (OnStartGoingDown != null)
            {
                OnStartGoingDown();
            }
        }
    }
	
	void Dash_OnFinish()
	{
		m_bSkipUpdate = false;
	}
	
	void Dash_OnStart()
	{
		m_bSkipUpdate = true;
	}
} 
