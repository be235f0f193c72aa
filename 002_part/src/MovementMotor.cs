/*
 * Drives the runner's rigidbody. LateUpdate sets horizontal velocity from direction and Speed and
 * settles the body on platforms below, while FixedUpdate eases Speed toward the level's target and
 * detects the peak of a jump. The property setters raise change events only on real changes. Other
 * scripts steer the motor through Jump, BlockJump, Move and MovementDirection; game reset and
 * revive rerun Start, and returning from a special mode clears jump and glide state.
 */
using UnityEngine;

public class MovementMotor : BaseMotor 
{
	// Speed

	public event System.Action<float> OnSpeedChanged;
	public float speed  		= 0;
	public Range smooth;

	private float initialSpeed 	= 0;
	/// <summary>
	/// Cached 1/speed used by Smooth, kept in step by the Speed setter; it is zero when speed is
	/// zero.
	/// </summary>
	private float inverseSpeed 	= 0;
	public float targetSpeed = 0;

	public LayerMask m_GroundMask = 1 << 11;

	// Gliding
	public event System.Action<bool>	OnGlidingStateChanged;
	public float 				glideForce 	= 0.5f;

	// Jump
	public event System.Action OnJumping;
	public event System.Action OnFalling;
	public event System.Action OnJumpClimax;
	public event System.Action OnGrounded;

	bool move 		= false;	
	bool jump 		= false;
	bool glide 		= false;
	bool gliding 	= false;
	bool blockJump 	= false;
	
	bool isJumpClimax 	= false;
    bool isGrounded = false;    

	public Rigidbody Body
	{
		get	{ return m_RunnerPlayer.Rigidbody; }
	}

	public GameObject CachedGameObject
	{
		get	{ return m_RunnerPlayer.CachedGameObject; }
	}

	Vector3 movementDirection;	
	
	Vector3 oldVelocity;

	public bool IsGrounded
	{
		get
		{ 
			return isGrounded;
		}

		set
		{
			if(value == isGrounded)
				return;
				
			isGrounded = value;
			
			// Leaving the ground raises OnJumping if Jump is held, or OnFalling for a
			// non-kinematic body without Jump; while BlockJump is set, neither fires.
			if(isGrounded == false && BlockJump == false)
			{			
				if(Jump == true && OnJumping != null)
				{
					OnJumping();
				}
				
				if(Body.isKinematic == false && Jump == false && OnFalling != null)
				{
					OnFalling();
				}
			}
			
			if(isGrounded == true && OnGrounded != null)
			{
				OnGrounded();
			     GameManager.PlayerGrounded();
			}
		}
	}	
	
	bool IsJumpClimax
	{
		get
		{ 
			return isJumpClimax;
		}

		set
		{
			if(value == isJumpClimax)
				return;
			
			isJumpClimax = value;
			
			if(isJumpClimax == true && OnJumpClimax != null)
			{
				OnJumpClimax();
			}
		}
	}

    public bool IsJumpingInsideInFloating
    {
        get { return CachedGameObject.layer == 23; }
    }
	
	public bool BlockJump
	{
		get { return blockJump; }
		// Jump is cleared before blockJump is set, because the Jump setter ignores writes once
		// blocked.
		set { if(value == true) Jump = false; blockJump = value; }
	}

	public Transform cachedTransform
	{
		get	{ return m_RunnerPlayer.Transform; }
	}

	public bool Jump
	{
		get	{ return jump; }
		set { if(BlockJump == false)jump = value; }
	}

	public bool Move
	{
		get	{ return move; }
		set { move = value; }
	}

	public Vector3 MovementDirection
	{
		get	{ return movementDirection; }
		set
		{
			if(value == movementDirection) 
				return;
			
			movementDirection = value;

			if(OnMovementDirectionChanged != null)
				OnMovementDirectionChanged(movementDirection);
		}
	}
	
	public float Speed
	{
		get	{ return speed; }
		set
		{
			if(value == speed) 
				return;
			
			speed = value;
			inverseSpeed = speed == 0 ? 0 : 1 / speed;

			if(OnSpeedChanged != null)
				OnSpeedChanged(speed);
		}
	}

	public bool Glide
	{
		get	{ return glide; }
		set 
		{ 
			if(gliding == true)
				Gliding = false;

			glide = value;
		}
	}

	public bool Gliding
	{
		get	{ return gliding; }

		private set
		{
			if(gliding == value)
				return;
			
			gliding = value;

			if(OnGlidingStateChanged != null)
				OnGlidingStateChanged(gliding);
		}
	}

	public float GlideForce
	{
		get	{ return glideForce; }
		// Clamps to 0..1: 1.4 becomes 1 and -0.2 becomes 0.
		set { glideForce = value > 1 ? 1 : value < 0 ? 0 : value; }
	}

	public float Smooth
	{
		get
		{
			Vector3 velocity = Body.velocity;
			// Lerps from smooth.min to smooth.max by alignment times the squared speed ratio, then
			// scales by the direction's length: at Speed 10, moving at 5 along the direction gives
			// 1 × 0.25, a quarter of the way; Lerp clamps, so moving backwards gives smooth.min.
			float speedRatio = velocity.magnitude * inverseSpeed;
			float alignment = Vector3.Dot(velocity.normalized, movementDirection.normalized);
			return Mathf.Lerp(smooth.min, smooth.max, alignment * speedRatio * speedRatio) * movementDirection.magnitude;
		}
	}
	
	public new CapsuleCollider col
	{
		get
		{
			return m_RunnerPlayer.CapsCollider;
		}
	}

	void Awake()
	{	
		// The inspector value of speed is kept as the value that Start and mode changes return to.
		initialSpeed = speed;
		
		GameCycle.OnGameReset += OnGameReset;
		GameCycle.OnGameModeChanged += OnGameModeChanged;
        m_RunnerPlayer.Health.OnRevived += OnRevived;
		LevelManager.OnLevelUpdated += OnLevelUpdated;	

		Dash.OnStart += Dash_OnStart;
		Dash.OnFinish += Dash_OnFinish;
	}	

	void Start()
	{
		// Zeroing the field first makes the setter see a change, so OnSpeedChanged fires with the
		// start speed unless that speed is zero.
		speed = 0f;
		Speed = initialSpeed;
		IsGrounded = true;

		oldVelocity = Vector3.zero;
	}	

	void FixedUpdate()
	{
		Vector3 pVelocity = Body.velocity;                       

        // Closes 10% of the gap on each physics step: from 5 toward 10, the speed goes to 5.5,
        // then 5.95.
        Speed = Mathf.Lerp(Speed, targetSpeed, 0.1f);
		
		UpdateGiding();

		// True on the step where vertical speed falls through 0.5 in the air, for example 0.8 then
		// 0.3; OnJumpClimax fires only as the flag turns true.
		IsJumpClimax = !isGrounded && oldVelocity.y >= 0.5f && pVelocity.y <= 0.5f;
 
		oldVelocity = pVelocity;
	}

	void UpdateGiding()
	{
	}

	/// <summary>
	/// Runs the body along the movement direction at the motor's speed and keeps it on the platform
	/// under its feet (layer 11), setting IsGrounded.
	/// </summary>
	void LateUpdate()
	{
		if (Body.isKinematic)
			return;

		Vector3 vVelocity = Body.velocity;
		if (Move)
			vVelocity.x = MovementDirection.x * Speed;
		Body.velocity = vVelocity;

		// Feet are half the capsule below its centre. A platform top under either side of the
		// capsule, between where the feet were last frame and where they are now, holds a body
		// that is not going up; a top above the feet is not stepped onto.
		float fHalf = col != null ? col.height * 0.5f : 1f;
		// Worked numbers: falling at 10 per second with a 0.02 s frame gives an fReach of 0.25, so
		// the rays start 0.25 above the feet and run 0.3, reaching 0.05 below the feet.
		float fReach = Mathf.Max(0f, -vVelocity.y) * Time.deltaTime + 0.05f;
		Vector3 vSide = new Vector3(col != null ? col.radius : 0f, 0f, 0f);
		Vector3 vFrom = Body.position + (col != null ? col.center : Vector3.zero) + Vector3.down * (fHalf - fReach);
		RaycastHit pHit = default(RaycastHit);
		bool bGround = vVelocity.y <= 0f && (Physics.Raycast(vFrom + vSide, Vector3.down, out pHit, fReach + 0.05f, m_GroundMask) || Physics.Raycast(vFrom - vSide, Vector3.down, out pHit, fReach + 0.05f, m_GroundMask));

		// The landing is told while the body still has its fall speed, for the clip that fits it.
		IsGrounded = bGround;
		if (bGround)
		{
			Vector3 vPos = Body.position;
			// Lifts the body so the feet sit on the hit top: a hit at 0.1 means the top is 0.15
			// above the feet, so y rises by 0.15; downward speed is then cut to zero.
			vPos.y += fReach - pHit.distance;
			Body.position = vPos;
			vVelocity = Body.velocity;
			vVelocity.y = Mathf.Max(vVelocity.y, 0f);
			Body.velocity = vVelocity;
		}
	}

	void OnDestroy()
	{
		GameCycle.OnGameReset -= OnGameReset;
        m_RunnerPlayer.Health.OnRevived -= OnRevived;
		LevelManager.OnLevelUpdated -= OnLevelUpdated;	
		GameCycle.OnGameModeChanged -= OnGameModeChanged;

		Dash.OnStart -= Dash_OnStart;
		Dash.OnFinish -= Dash_OnFinish;
}

	void OnGameReset()
	{
		Start();
	}

	void OnRevived(WayToDeath wayToDeath)
	{
		Start();
	}

	void OnLevelUpdated(LevelData level)
	{			
		targetSpeed = level.PlayerSpeedFactor;
	}
	void OnGameModeChanged(GameMode eMode)
	{
		// Runs only on return from a special mode; Gliding and IsJumpClimax go through their
		// setters, so their change events can fire here.
		if(GameCycle.LastModeWasSpecial == true)   
		{
			Speed = initialSpeed;
			Jump = false;		
			BlockJump = false;                 
			Glide = false;
			Gliding = false; 
			IsJumpClimax = false;            
		}
	}

	void Dash_OnFinish()
	{
	}

	void Dash_OnStart()
	{
	}

	public event System.Action OnLoseJump;

	public void LoseJump()
	{
		// Writes the field directly, so the jump is dropped even while BlockJump is set.
		jump 		= false;		
		Glide = false;
		Gliding = false;

		if(OnLoseJump != null)
			OnLoseJump();
	}

	public event System.Action OnLoseVelocity;

	public void LoseVelocity()
	{
		if(OnLoseVelocity != null)
			OnLoseVelocity();
	}

	public event System.Action<Vector3> OnMovementDirectionChanged;
}
