/*
 * Base for components that move a Rigidbody, sharing one m_bCanMove flag that subclasses check
 * before moving. Without a BecameVisible reference, movement is allowed as soon as the component
 * is enabled. With one, movement starts only when OnVisible fires and stops on OnInvisible.
 * Disabling the component always clears the flag.
 */
using UnityEngine;

public class BaseMoveBahaviour : MonoBehaviour {


	#region Public Properties

	public Rigidbody 	m_pRigidbody;
    [Header("If set becameVisible, it start move when visible")]
	public BecameVisible m_BecameVisible;

	#endregion


	#region Protected Properties
    
    protected bool m_bCanMove;

	#endregion


    #region Properties

    public Rigidbody cachedBody
    {
        get
        {
            // Unity's null comparison also treats a destroyed component as null, so in that case
            // the body is fetched again from this object.
            if(m_pRigidbody == null)
            {
                m_pRigidbody = GetComponent<Rigidbody>();
            }

            return m_pRigidbody;
        }
    }

    #endregion


    #region MonoBehaviour

    protected virtual void Awake()
	{
        if(m_BecameVisible != null)
        {
            m_BecameVisible.OnVisible += BecameVisible_OnVisible;
            m_BecameVisible.OnInvisible += BecameVisible_OnInvisible;
        }
	}

    protected virtual void OnEnable()
    {    
        if(m_BecameVisible == null)
        {
            m_bCanMove = true;
        }
    }

    protected virtual void OnDisable()
    {
        m_bCanMove = false;
    }

    #endregion

    #region Class Methods

    protected virtual void BecameVisible_OnInvisible()
    {
        m_bCanMove = false;
    }

    protected virtual void BecameVisible_OnVisible()
    {
        m_bCanMove = true;
    }
    #endregion

}
