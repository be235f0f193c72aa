/*
 * Turns touch input into jumps for the runner. It keeps the motor heading right, sets the motor's
 * Jump flag from touches or the jump button, and steps through a list of jump motors so that each
 * press in the air enables the next one, up to the power-up jump count. Game-cycle, pickup and
 * health events reset, pause or stop it, and Start is rerun on reset and revive to restore the
 * jump state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Solmevio.Trigger;
using Solmevio.Patterns;

public class MoveController : MonoBehaviour 
{
	public event System.Action OnJumpAgain;
	public event System.Action OnJump;

    public bool CheatedPlayer = false;

    public List<JumpMovementMotor> jumps;
    public MovementMotor motor;
    public BasicJumpMovementMotor basicJump;

    public float HorizontalSpeed
    {
        get { return motor.Speed; }
    }

    public float VerticalSpeed
    {
        get { return basicJump.jumpVelocity.y; }
    }

    public float JumpHeight
    {
        get { return basicJump.height; }
    }

    // DoubleJump
    private int jumpCount;
    /// <summary>
    /// Values of zero or less are ignored; Start writes the backing field directly from the
    /// double-jump power-up level, truncated to int.
    /// </summary>
    public int JumpCount
    {
        get { return jumpCount; }
        set
        {
            if (value > 0)
            {
                jumpCount = value;
            }
        }
    }

    public bool UmlimitedJump
    {
        get { return unlimitedJump; }
        set { unlimitedJump = value; }
    }

    private bool unlimitedJump = false;

    // Health
	public Health PlayerHealth
	{		
		// The component is looked up on first use, so Awake can subscribe before anything assigns
		// it.
		get
		{
			if (m_pHealth == null)
			{
				m_pHealth = GetComponent<Health>();
			}
			return m_pHealth;
		}

		set { m_pHealth = value; }
	}	

    private Health m_pHealth;
	
    // Jump Index
	public int JumpIndex
	{
		get { return index; }
		set { index = value; }
	}

    private int index;
    
    private static bool m_bGameRunning = false;

	// Methods

	private void Awake () 
	{
        GameCycle.OnGameInit += OnGameInit;
        GameCycle.OnGameModeChanged += OnGameModeChanged;
        GameCycle.OnGameReset += OnGameReset;
        
		GameCycle.OnGameOver += OnGameOver;

		GameCycle.OnGameQuit += GameCycle_OnGameQuit;

		GameManager.OnHeadphoneCollected += OnHeadphoneCollected;
        GameManager.OnBootsCollected += OnBootsCollected;

        PlayerHealth.OnRevived += OnRevived;
        PlayerHealth.OnDeath += OnDeath;
    } 	

	private void Start()
	{
		enabled = true;
		
		JumpIndex = 0;

        //initial jump count
        jumpCount = (int)PowerupDataManager.Instance.GetCurrentItemLevel(PowerUpName.DoubleJump).Value;

        motor.Jump = false;
		motor.Body.velocity = Vector3.zero;
		RestorePlayer();      
	}

	private void OnEnable () 
	{
		motor.MovementDirection = (Vector3.right);
		motor.Move			 	= true;	

        // A cheated player runs with no gravity, a frozen height and no capsule collider, and
        // Update never starts a jump for it.
        if (CheatedPlayer)
        {
            motor.Body.useGravity = false;
            motor.Body.constraints |= RigidbodyConstraints.FreezePositionY;
            motor.GetComponent<CapsuleCollider>().enabled = false;
        }
	}

	private void Update () 
	{

        // Forces x to 1 and keeps y; the setter raises its change event only when the vector
        // actually differs.
        motor.MovementDirection = new Vector3(1, motor.MovementDirection.y, 0);

        if (!CheatedPlayer && InputController.GetInstance().TouchBegan())
        {
            motor.Jump = true;
        }
        else if (InputController.GetInstance().TouchReleased())
        {
            motor.Jump = false;
        }

        if (motor.IsGrounded)
		{
			JumpIndex = 0;
		}

        // Out of air jumps: with jumpCount at 2, indices 0 and 1 may fire, and index 2 stops here
        // until landing resets the index.
        if(!UmlimitedJump&&jumpCount<=JumpIndex)
            return;

        var jump = jumps[JumpIndex];

        // A finished jump advances the index only after the button is released, so one long hold
        // cannot chain jumps; for the rest of this frame, jump still refers to the finished motor.
        if(jump.Done && motor.Jump == false)
		{
				++JumpIndex;
		}

		// Keeps the index inside the list when jumps are unlimited.
		if(JumpIndex >= jumps.Count)
			JumpIndex = jumps.Count - 1;

		// Fires only for a motor that is neither done nor already enabled while the button is
		// held; a press made in the air counts as a jump again.
		if(!jump.Done && motor.Jump && !jump.enabled)
		{
			if(!motor.IsGrounded)
			{
				if(OnJumpAgain !=null)
				{
					OnJumpAgain();
				}
				
				RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnJumpAgain);
			}
			else
			{
				if(OnJump !=null)
				{
					OnJump();
				}
				
				RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnPlayerJump);
			}

			GameManager.PlayerJump(motor.IsGrounded, motor.cachedTransform.position, JumpIndex);

			jump.enabled = true; 
		}  
	}

	private void OnDisable ()
	{
		motor.Body.velocity = Vector3.zero;
        motor.Move = false;
	}

	private void OnDestroy () 
	{
		GameCycle.OnGameInit -= OnGameInit;
		GameCycle.OnGameModeChanged -= OnGameModeChanged;
		GameCycle.OnGameReset -= OnGameReset;
		GameCycle.OnGameOver -= OnGameOver;
		GameCycle.OnGameQuit -= GameCycle_OnGameQuit;

		GameManager.OnHeadphoneCollected -= OnHeadphoneCollected;
        GameManager.OnBootsCollected -= OnBootsCollected;

        PlayerHealth.OnRevived -= OnRevived;
        PlayerHealth.OnDeath -= OnDeath;

        GameContentManager.OnJumpButton -= OnJumpPress;
	}

	public void ResetJumpIdx()
	{    
		// Both guards keep an empty list from throwing; the first clears the current jump motor,
		// the second clears the first motor in the list.
		if(JumpIndex < jumps.Count)
		{			
			jumps[JumpIndex].Done   = false;			
			jumps[JumpIndex].enabled = false;
		}
		
		JumpIndex = 0;

        motor.Jump = false;
		
		if(JumpIndex < jumps.Count)
		{			
			jumps[JumpIndex].Done = false;			
			jumps[JumpIndex].enabled = false;
		}	
	} 

	private void OnGameInit (GameMode gameMode)
	{
		enabled = true;
        motor.Jump = false;
 
         // The jump button is wired only in Normal mode; reset, game over and destroy unhook it.
         if (gameMode == GameMode.Normal)
		{
            GameContentManager.OnJumpButton += OnJumpPress;			
		}

        m_bGameRunning = true;
	}
	
	private void OnGameModeChanged (GameMode gameMode)
	{		
         if (gameMode == GameMode.Normal)
		{
            // Back from a special mode the subscription made at game init is still there, so it is
            // replaced, not added again; OnGameReset, OnGameOver and OnDestroy remove it.
            if (GameCycle.LastModeWasSpecial)
                GameContentManager.OnJumpButton -= OnJumpPress;
            GameContentManager.OnJumpButton += OnJumpPress;
		}
	}

	private void OnGameReset ()
	{
        GameContentManager.OnJumpButton -= OnJumpPress;
		Start();
	}

	private void GameCycle_OnGameOver ()
	{
		enabled = false;
	}

	private void GameCycle_OnGameQuit ()
	{
		enabled = false;
	}

	private void OnHeadphoneCollected ()
	{
        motor.Jump = false;
	}

	private void OnBootsCollected ()
	{
        motor.Jump = false;
	}
 
	private void OnRevived (WayToDeath wayToDeath)
	{
		Start();
	}

	private void OnGameOver ()
	{
		enabled = false;
        m_bGameRunning = false;

        GameContentManager.OnJumpButton -= OnJumpPress;
    } 


    public void OnJumpPress(bool press)
    {
        motor.Jump = press;
    }

	private void OnDeath (WayToDeath wayToDeath)
	{
		enabled = false;
	}

    /// <summary>
    /// Does nothing for a dead player; otherwise it resumes Update and hands the body back to
    /// physics.
    /// </summary>
    public void RestorePlayer()
    {
        if (PlayerHealth.Dead == false)
        {
            enabled = true;
            motor.Body.isKinematic = false;
        }
    }


    /// <summary>
    /// MovementMotor.LateUpdate also skips kinematic bodies, so the runner stops moving as well as
    /// taking input.
    /// </summary>
    public void PausePlayer()
    {
        motor.Body.isKinematic = true;
        enabled = false;
    }
}
