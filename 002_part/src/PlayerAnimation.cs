/*
 * Turns movement, health, power-up and game-cycle events into player animations. Every animation
 * request goes through PlayAnimation, which does nothing after death until game init or a revive.
 * Otherwise it clears all pending triggers and fires one Animator trigger by its precomputed hash,
 * or uses the legacy Animation component when there is no Animator. Update feeds the body's
 * velocity to the SpeedX and SpeedY floats every frame, and dash start and finish set a UsingDash
 * bool. With SendFootstepEvents on, Spine Footstep events are relayed through the static
 * OnFootStepEvent.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Spine.Unity;
using Spine;

public class PlayerAnimation : MonoBehaviour {
    public bool SendFootstepEvents;

    [Header("Mecanim Animation Mode")]

    public string runName;
    public string takeoffName;
    public string jumpName;
	public string flipName;
	public string fallName;
	public string landingName;
	public string rollingName;
    public string glideJump;
    public string glideStart;
    public string glideFinish;
    public string lose = "Lose";
    public string win = "Win";
    public string startMod = "StartMod";
    public string dash = "Dash";
    public string powerupFinish = "PowerupFinish";
    public string revive = "Revive";
    public string springJump = "SpringJump";
    /// <summary>
    /// UsingDash names a bool parameter set by name, not a trigger, so it is kept out of
    /// AnimationHash.
    /// </summary>
    public string UsingDash = "UsingDash";
    /// <summary>
    /// Gates PlayAnimation: cleared on death, and set again by game init or PlayReviveAnim, so the
    /// death pose is not overwritten.
    /// </summary>
    private bool m_IsPlayerAlive = true;


    public MovementMotor motor;
    public MoveController moveController;
	public Health m_Health;
    public LongJumpMotor m_LongJumpMotor;
    private bool m_bUpdateSpeedY = false;

    /// <summary>
    /// These parameter hashes are computed once, so Update avoids string lookups every frame.
    /// </summary>
    private int AnimatorSpeedXHash = Animator.StringToHash("SpeedX");
    private int AnimatorSpeedYHash = Animator.StringToHash("SpeedY");

    private Dictionary<string, int> m_AnimationHash;

    /// <summary>
    /// Maps each animation name to its Animator hash; HashToName searches it in the other
    /// direction.
    /// </summary>
    public Dictionary<string, int> AnimationHash 
    {
        get{
            if( m_AnimationHash == null)
            {
                m_AnimationHash = new Dictionary<string, int>();
            }
            return m_AnimationHash;
        }
    }

    public static event Action OnFootStepEvent;

    private SkeletonAnimator m_SpineAnimation;
    Animation animationComponent;
    [SerializeField]
    private Animator m_pAnimator = null;
	string lastAnimation;
	// Use this for initialization
	void Awake () 
    {
        // A serialized Animator takes precedence; otherwise the first Animator in the children is
        // used.
        if ( m_pAnimator == null )
        {
            m_pAnimator = GetComponentInChildren<Animator>();
        }
        animationComponent = GetComponentInChildren<Animation>();

        motor.OnGrounded += OnGrounded;
        motor.OnFalling += OnFalling;
		motor.OnJumpClimax += OnJumpClimax;
        motor.OnSpeedChanged += OnSpeedChanged;
        motor.OnGlidingStateChanged += OnGlidingStateChanged;
        moveController.OnJumpAgain += OnJumpAgain;
        moveController.OnJump += OnJumping;
        m_LongJumpMotor.OnGlideJump += OnGlideJump;
        m_Health.OnDeath += OnDeath;
        m_Health.OnRevived += Health_OnRevived;
        Trampoline.OnTrampolineJump += Trampoline_OnTrampolineJump;
        SpringBehaviour.OnSpringJumpStart += SpringBehaviour_OnSpringJumpStart;
        GameCycle.OnGameInit += GameCycle_OnGameInit;
        GameModeJudge.OnModeLost += GameModeJudge_OnModeLost;
        GameModeJudge.OnModeWin += GameModeJudge_OnModeWin;

        // GameManager.Player must already exist when this Awake runs.
        GameManager.Player.PowerUpsController.OnStartPowerup += PowerUpsController_OnStartPowerup;
        GameManager.Player.PowerUpsController.OnFinishUsePowerup += PowerUpsController_OnFinishUsePowerup;

        JetpackMotor.OnStartGoingUp += JetpackMotor_OnStartGoingUp;
        JetpackMotor.OnStartGoingDown += JetpackMotor_OnStartGoingDown;
        Dash.OnStart += Dash_OnStart;
        Dash.OnFinish += Dash_OnFinish;
        

        // Dictionary.Add throws on a repeated key, so two of these fields holding the same value
        // make Awake fail at this point.
        AddToHash( 
                    runName, 
                    takeoffName,
                    jumpName,
                    flipName,
                    fallName,
                    landingName,
                    rollingName,
                    glideJump,
                    glideStart,
                    glideFinish,
                    lose,
                    win,
                    startMod,
                    dash,
                    powerupFinish,
                    revive,
                    springJump
                    );

        m_SpineAnimation = GetComponent<SkeletonAnimator>();
        // Footstep relaying needs a SkeletonAnimator on this same object; without one, an error is
        // logged and no events are sent.
        if ( SendFootstepEvents ) {
            if(m_SpineAnimation)
                m_SpineAnimation.AnimationEvent += M_SpineAnimation_AnimationEvent;
            else
                Debug.LogError("didnt find SkeletonAnimation!! ");
        }
    }

    void AddToHash (params string [] sNames)
    {
        foreach(string sName in sNames)
        {
            AnimationHash.Add( sName, Animator.StringToHash(sName) );
        }
    }

	void OnEnable()
	{
		// Each enable restarts the run animation, unless the player is marked dead.
		PlayAnimation( runName, PlayMode.StopAll );
	}

	void OnDestroy()
	{
        motor.OnGrounded -= OnGrounded;
        motor.OnFalling -= OnFalling;
		motor.OnJumpClimax -= OnJumpClimax;
        motor.OnSpeedChanged -= OnSpeedChanged;
        motor.OnGlidingStateChanged -= OnGlidingStateChanged;
        moveController.OnJumpAgain -= OnJumpAgain;
        moveController.OnJump -= OnJumping;
        m_LongJumpMotor.OnGlideJump -= OnGlideJump;
        m_Health.OnDeath -= OnDeath;
        m_Health.OnRevived -= Health_OnRevived;
        Trampoline.OnTrampolineJump -= Trampoline_OnTrampolineJump;
        SpringBehaviour.OnSpringJumpStart -= SpringBehaviour_OnSpringJumpStart;
        GameCycle.OnGameInit -= GameCycle_OnGameInit;
        GameModeJudge.OnModeLost -= GameModeJudge_OnModeLost;
        GameModeJudge.OnModeWin -= GameModeJudge_OnModeWin;
        JetpackMotor.OnStartGoingUp -= JetpackMotor_OnStartGoingUp;
        JetpackMotor.OnStartGoingDown -= JetpackMotor_OnStartGoingDown;
        Dash.OnStart -= Dash_OnStart;
        Dash.OnFinish -= Dash_OnFinish;
	}

	void OnGrounded()
   	{
        Vector3 vCurrVelocity = motor.Body.velocity;
        // Grounding with zero or upward vertical velocity goes straight to running.
        if( vCurrVelocity.y >= 0.0f ){
            PlayAnimation( runName, PlayMode.StopAll );
            return;
        }

		// Faster falls roll instead of landing: a y velocity of -15 picks landingName, and -30
		// picks rollingName.
		string sLandingAnim = vCurrVelocity.y > -22.0f ? landingName : rollingName;
		PlayAnimation( sLandingAnim, PlayMode.StopAll );
	}

	void OnJumping()
	{
		PlayAnimation( jumpName, PlayMode.StopAll );
	}

    void Trampoline_OnTrampolineJump()
    {
        PlayAnimation(springJump, PlayMode.StopAll);
    }

    void SpringBehaviour_OnSpringJumpStart()
    {
        PlayAnimation(springJump, PlayMode.StopAll);
    }

    void OnGlideJump()
    {
        PlayAnimation(glideJump, PlayMode.StopAll);
    }

	void OnDeath(WayToDeath wayToDeath)
	{
        // Only a NoLives death plays the lose animation, but every death blocks further
        // animations.
        if (wayToDeath == WayToDeath.NoLives)
        {
            PlayAnimation(lose, PlayMode.StopAll);
        }
        m_IsPlayerAlive = false;
	}

	void OnJumpClimax()
	{
		PlayAnimation( fallName, PlayMode.StopAll );
	}

    void OnSpeedChanged(float fSpeed)
	{
		if( m_pAnimator != null )
		{
		}
	}

    void OnGlidingStateChanged(bool bGlidding)
    {
    }

	void OnFalling()
	{
		PlayAnimation( fallName, PlayMode.StopAll );
	}

	void OnJumpAgain()
	{
		PlayAnimation(flipName, PlayMode.StopAll);
    }

    void GameCycle_OnGameInit(GameMode eMode)
    {
        m_IsPlayerAlive = true;
        PlayAnimation(startMod, PlayMode.StopAll);
    }

    void GameModeJudge_OnModeWin()
    {
        PlayAnimation(win, PlayMode.StopAll);
    }

    void GameModeJudge_OnModeLost()
    {
        PlayAnimation(lose, PlayMode.StopAll);
    }

    void M_SpineAnimation_AnimationEvent(Spine.Event firedEvent, float weight)
    {
        if (!SendFootstepEvents) return;
        // The event name must match Footstep exactly, and the static event fires only when it has
        // subscribers.
        if (firedEvent.Data.Name == "Footstep" && OnFootStepEvent != null)
        {
            OnFootStepEvent();
        }
    }

    private void PowerUpsController_OnFinishUsePowerup(PowerUpsController.PowerupReference pPowerup)
    {
        // Only the SuperStart and Dash power-ups drive the dash and powerup-finish animations;
        // other power-ups leave the current animation playing.
        if( pPowerup.m_PowerUpName == PowerUpName.SuperStart || pPowerup.m_PowerUpName == PowerUpName.Dash){
            PlayAnimation(powerupFinish, PlayMode.StopAll);
        }
    }

    private void PowerUpsController_OnStartPowerup(PowerUpsController.PowerupReference pPowerup)
    {
       if( pPowerup.m_PowerUpName == PowerUpName.SuperStart || pPowerup.m_PowerUpName == PowerUpName.Dash){
            PlayAnimation( dash, PlayMode.StopAll);
        }
    }

    private void JetpackMotor_OnStartGoingUp()
    {
        PlayAnimation(glideStart, PlayMode.StopAll);
    }

    private void JetpackMotor_OnStartGoingDown()
    {
        PlayAnimation(glideFinish, PlayMode.StopAll);
    }

    public void PlayReviveAnim()
    {
        m_IsPlayerAlive = true;
        PlayAnimation(revive, PlayMode.StopAll);
    }

    private void Health_OnRevived(WayToDeath wayToDeath)
    {
    }

    private void Dash_OnFinish()
    {
        // Unlike PlayAnimation, both dash handlers use m_pAnimator without a null check, so they
        // need an Animator in the hierarchy.
        m_pAnimator.SetBool(UsingDash, false);
    }

    private void Dash_OnStart()
    {
        m_pAnimator.SetBool(UsingDash, true);
    }

    /// <summary>
    /// Searches AnimationHash by value in a linear pass, returning the first matching name, or an
    /// empty string when the hash is unknown.
    /// </summary>
    public string HashToName(int iHashValue)
    {
        foreach (var pair in AnimationHash)
        {
            if (pair.Value == iHashValue)
            {
                return pair.Key;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Clears every pending trigger, so a trigger set earlier and not yet consumed cannot fire
    /// after the new one. Entries whose hash is 0 are skipped.
    /// </summary>
    void ResetHashes()
    {
        if ( m_pAnimator == null )
        {
            return;
        }
        foreach (var pair in AnimationHash)
        {
            if (pair.Value == 0)
            {
                continue;
            }
            m_pAnimator.ResetTrigger(pair.Value);
        }
    }

	// Update is called once per frame
	void Update () 
	{
		// Velocity is pushed every frame so Animator transitions can depend on SpeedX and SpeedY.
		if( m_pAnimator != null )
		{
            m_pAnimator.SetFloat(AnimatorSpeedYHash, motor.Body.velocity.y);
            m_pAnimator.SetFloat(AnimatorSpeedXHash, motor.Body.velocity.x);
		}
	}

    /// <summary>
    /// eMode matters only on the legacy Animation path; the Animator path ignores it.
    /// </summary>
    public void PlayAnimation( string sName,  PlayMode eMode = PlayMode.StopAll )
    {
        if( m_IsPlayerAlive == false)
        {
            return;
        }
		if( m_pAnimator != null )
		{
			if( !string.IsNullOrEmpty( sName ) )
			{
                ResetHashes();

                // Indexing throws KeyNotFoundException for a name not added in Awake, so only the
                // configured name fields can be played through the Animator.
                m_pAnimator.SetTrigger( AnimationHash[sName] );
			}
		}
		else
		{
            // The legacy path is used when there is no Animator, and it needs an Animation
            // component in the children.
            animationComponent.Play( sName, eMode );
		}
    }
}
