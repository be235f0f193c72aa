/*
 * Central access point to the player's components and to the platform it last stood on. Awake
 * caches every component reference up front, and most property getters also fetch their component
 * again if the cached one is null. The last platform is updated in two ways. One is collisions
 * with objects on layer 11. The other is a downward line cast, run whenever the player jumps,
 * jumps again, starts a spring jump, or starts or finishes a dash. Other code reads the result
 * through CurrentPlatform.
 */
using UnityEngine;

public class RunnerPlayer : MonoBehaviour
{

    #region Private Properties

    /// <summary>
    /// These caches are filled in Awake. The getters below refill a cache when Unity's null check
    /// reports it missing, which also covers destroyed components.
    /// </summary>
    private GameObject m_GameObject = null;
    private MoveController m_MoveController = null;
    private Health m_Health = null;
    private MovementMotor m_MovementMotor = null;
    private Rigidbody m_Rigidbody = null;
    private CapsuleCollider m_CapsuleCollider = null;
    private Transform m_Transform = null;
    private PowerUpsController m_PowerUpsController = null;
    private Charge m_Charge = null;
    private PlatformPosition m_LastPlatformPosition = null;
    private PlayerAnimation m_PlayerAnimation = null;
    private Motors m_pMotors = null;
    private PlayerMesh m_pPlayerMesh = null;

    #endregion


    #region Properties

    public GameObject   CachedGameObject
    {
        get
        {
            if(m_GameObject == null)
            {
                m_GameObject = gameObject;
            }

            return m_GameObject;
        }
    }
    public MoveController   MoveController
    {
        get
        {
            if(m_MoveController == null)
            {
                m_MoveController = GetComponent<MoveController>();
            }

            return m_MoveController;
        }
    }

    public Health   Health
    {
        get
        {
            if(m_Health == null)
            {
                m_Health = GetComponent<Health>();
            }

            return m_Health;
        }
    }

    public MovementMotor MovementMotor
    {
        get
        {
            if(m_MovementMotor == null)
            {
                m_MovementMotor = GetComponent<MovementMotor>();
            }

            return m_MovementMotor;
        }
    }

    public Rigidbody    Rigidbody
    {
        get
        {
            if(m_Rigidbody == null)
            {
                m_Rigidbody = GetComponent<Rigidbody>();
            }

            return m_Rigidbody;
        }
    }

    public CapsuleCollider  CapsCollider
    {
        get
        {
            if(m_CapsuleCollider == null)
            {
                m_CapsuleCollider = GetComponent<CapsuleCollider>();
            }

            return m_CapsuleCollider;
        }
    }

    public Transform Transform
    {
        get
        {
            if(m_Transform == null)
            {
                m_Transform = GetComponent<Transform>();
            }

            return m_Transform;
        }
    }

    public PowerUpsController   PowerUpsController
    {
        get
        {
            if(m_PowerUpsController == null)
            {
                // PowerUpsController, PlayerAnimation, Motors and PlayerMesh are searched on this
                // object and its children; the other components are looked up on this object only.
                m_PowerUpsController = GetComponentInChildren<PowerUpsController>();
            }

            return m_PowerUpsController;
        }
    }

    /// <summary>
    /// There is no lazy lookup here. The value stays null until a collision or line cast has found
    /// a platform, and it keeps the previous platform whenever a new check finds none.
    /// </summary>
    public PlatformPosition CurrentPlatform { get { return m_LastPlatformPosition; } }

    public Charge               Charge
    {
        get
        {
            if(m_Charge == null)
            {
                m_Charge = GetComponent<Charge>();
            }

            return m_Charge;
        }
    }

    public PlayerAnimation  PlayerAnimation
    {
        get
        {
            if(m_PlayerAnimation == null)
            {
                m_PlayerAnimation = GetComponentInChildren<PlayerAnimation>();
            }

            return m_PlayerAnimation;
        }
    }

    public Motors Motors
    {
        get
        {
            // Unlike the other getters, this one returns the cached field without a fallback
            // lookup, so it depends on Awake having filled it.
            return m_pMotors;
        }
        set
        {
            if(m_pMotors == null)
            {
                m_pMotors = GetComponentInChildren<Motors>();
            }

            m_pMotors = value;
        }
    }

    public PlayerMesh PlayerMesh
    {
        get
        {
            if(m_pPlayerMesh == null)
            {
                m_pPlayerMesh = GetComponentInChildren<PlayerMesh>();
            }
            return m_pPlayerMesh;
        }
    }

    #endregion


    #region MonoBehaviour

    // Use this for initialization
    void Awake()
    {
        // Caching here means that later getter calls usually return at once without a component
        // lookup.
        m_GameObject                        = gameObject;
        m_MoveController                    = GetComponent<MoveController>();
        m_Health                            = GetComponent<Health>();
        m_MovementMotor                     = GetComponent<MovementMotor>();
        m_Rigidbody                         = GetComponent<Rigidbody>();
        m_CapsuleCollider                   = GetComponent<CapsuleCollider>();
        m_Transform                         = GetComponent<Transform>();
        m_PowerUpsController                = GetComponentInChildren<PowerUpsController>();
        m_Charge                            = GetComponent<Charge>();
        m_PlayerAnimation                   = GetComponentInChildren<PlayerAnimation>();
        m_pMotors                           = GetComponentInChildren<Motors>();
        m_pPlayerMesh                       = GetComponentInChildren<PlayerMesh>();

        // Static events from other classes are subscribed here and removed in OnDestroy, so a
        // destroyed player is not called back.
        MoveController.OnJump               += CheckLastPlatformPosition;
        MoveController.OnJumpAgain          += CheckLastPlatformPosition;
        SpringBehaviour.OnSpringJumpStart   += CheckLastPlatformPosition;
        Dash.OnStart                        += CheckLastPlatformPosition;
        Dash.OnFinish                       += CheckLastPlatformPosition;
    }
    
    public void OnDestroy()
    {
        MoveController.OnJump               -= CheckLastPlatformPosition;
        MoveController.OnJumpAgain          -= CheckLastPlatformPosition;
        SpringBehaviour.OnSpringJumpStart   -= CheckLastPlatformPosition;
        Dash.OnStart                        -= CheckLastPlatformPosition;
        Dash.OnFinish                       -= CheckLastPlatformPosition;
    }

    private void OnCollisionEnter(Collision pCollision)
    {
        // Only collisions with layer 11 objects count. The PlatformPosition is searched from the
        // hit object up through its parents, and an object without one leaves the last platform
        // unchanged.
        if(pCollision.gameObject.layer == 11)
        {
            PlatformPosition pPlatformPosition = pCollision.gameObject.GetComponentInParent<PlatformPosition>();

            if(pPlatformPosition != null)
            {
                m_LastPlatformPosition = pPlatformPosition;
            }
        }
    }
    #endregion

    #region Class Methods

    public void CheckLastPlatformPosition()
    {
        Vector3 vPos = Transform.position;
        // Casts 15 units straight down in world space from the player's position, against layer 11
        // only; for example, a player at y 4 checks down to y -11.
        Vector3 vPosDown = vPos - new Vector3(0.0f, 15.0f, 0.0f);

        RaycastHit hit;

        if( Physics.Linecast(vPos, vPosDown, out hit, 1 << 11))
        {
            // As with collisions, the PlatformPosition may sit on a parent of the hit collider,
            // and a miss keeps the previously stored platform.
            PlatformPosition pPlatformPosition = hit.collider.GetComponentInParent<PlatformPosition>();

            if(pPlatformPosition)
            {
                m_LastPlatformPosition = pPlatformPosition;
            }
        }
    }

    public void ChangeMotor(Motors.MotorType eMotor)
    {
        // Forwards to the Motors component, which raises OnMotorChanged only when the mode
        // actually changes.
        Motors.ChangeMotor(eMotor);
    }

    #endregion

}
