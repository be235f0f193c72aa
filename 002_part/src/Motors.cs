/*
 * Tracks which movement mode the player is in and broadcasts every change through the static
 * OnMotorChanged event. Game events drive the mode. A new game resets it to Default, and entering
 * a transition's init trigger drops Jetpack back to Default. Entering a finish trigger selects
 * Jetpack on floor Mod_1 and Default on any other floor.
 */
using System;
using UnityEngine;

public class Motors : MonoBehaviour
{
    #region Public Types

    public enum MotorType
    {
		Default = 0,
		TapToMove,
        LongJump,
        Hurdles,
        Jetpack,
    }

    #endregion


    #region Delegate & Events

    public static event Action<MotorType>           OnMotorChanged;

    #endregion


    #region Private Properties

    private MotorType                               m_eCurrentMotor;
    public MovementMotor                            m_pPlayerMovementMotor;
    public JetpackMotor                             m_pPlayerJetpackMotor;

    #endregion

    #region Properties

    public MotorType CurrentMotor
    {
        get
        {
            return m_eCurrentMotor;
        }

        internal set
        {
            // Assigning the current value again does nothing, so listeners are told only about
            // real changes.
            if(m_eCurrentMotor != value)
            {
                m_eCurrentMotor = value;

                if(OnMotorChanged != null)
                {
                    OnMotorChanged.Invoke( value );
                }
            }
        }
    }

    public MovementMotor PlayerMovementMotor
    {
        get
        {
            return m_pPlayerMovementMotor;
        }
    }

    public JetpackMotor PlayerJetpackMotor
    {
        get
        {
            return m_pPlayerJetpackMotor;
        }
    }

    #endregion


    #region MonoBehaviour

    public void Awake()
    {
        // These subscriptions are to static events, so OnDestroy must remove them; otherwise the
        // events would keep calling handlers on a destroyed instance.
        GameCycle.OnGameInit                 += GameCycle_OnGameInit;
        TransitionPlatformPosition.OnFinishTriggerEnter += OnFinishTriggerEnter;
        TransitionPlatformPosition.OnInitTriggerEnter += OnInitTriggerEnter;

        // These lookups search this object and its children, and they overwrite whatever was
        // assigned in the inspector.
        m_pPlayerMovementMotor  = GetComponentInChildren<MovementMotor>();
        m_pPlayerJetpackMotor   = GetComponentInChildren<JetpackMotor>();
    }

    public void OnDestroy()
    {
        GameCycle.OnGameInit                 -= GameCycle_OnGameInit;
        TransitionPlatformPosition.OnFinishTriggerEnter -= OnFinishTriggerEnter;
        TransitionPlatformPosition.OnInitTriggerEnter -= OnInitTriggerEnter;
    }

    #endregion


    #region Public Methods

    public void ChangeMotor(MotorType eMotor)
    {
        CurrentMotor = eMotor;
    }

    #endregion


    #region Class Methods

    private void GameCycle_OnGameInit(GameMode eMode)
    {
        ChangeMotor(MotorType.Default);
    }

    /// <summary>
    /// Only the Jetpack mode is reset here; any other mode is left as it is.
    /// </summary>
    private void OnInitTriggerEnter()
    {
        if(CurrentMotor == MotorType.Jetpack)
        {
            ChangeMotor( MotorType.Default );
        }
    }

    private void OnFinishTriggerEnter()
    {
        if(FloorManager.CurrentFloor == Platform.Floor.Mod_1)
        {
            ChangeMotor( MotorType.Jetpack );
        }
        else
        {
            ChangeMotor(MotorType.Default);
        }
    }

    #endregion
}
