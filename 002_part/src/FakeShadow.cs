/*
 * Places a shadow sprite under the player each frame while this object is visible. Two downward
 * rays, from the right and left edges of the player's collider, look for ground on the masked
 * layers. The first hit sets the shadow's height, size and opacity through CastShadowAt. With no
 * hit, the shadow is made fully transparent.
 */
using UnityEngine;

public class FakeShadow : MonoBehaviour {

	#region Public Properties

	public bool m_ShowLineCast = false;
	public LayerMask m_LinecastMask = 1 << 11;
	public float m_MaxDistance =  30;
	public SpriteRenderer m_Shadow;
	public Transform m_pPlayerTransform;

	#endregion

	#region Private Properties

	private Collider m_pPlayerCollider;
	private Transform m_pShadowTransform;
	private Vector3 m_vShadowOrifinalScale;
	private Vector3 m_vShadowLastScale;
	private Color m_cShadowOrifinalColor;
	private Vector3 m_vShadowScaleFactor;
	private bool m_bVisible;

	#endregion

	#region MonoBehaviour

	// Use this for initialization
	void Start () 
	{
		m_pPlayerCollider = m_pPlayerTransform.GetComponent<Collider>();
		m_pShadowTransform = m_Shadow.transform;
		m_vShadowOrifinalScale = m_pShadowTransform.localScale;
		m_vShadowLastScale = new Vector3(0,0,0);
		m_cShadowOrifinalColor = m_Shadow.color;	
	}

	// Update is called once per frame
	void Update () 
	{
		if(!m_bVisible)
		{
			return;
		}

		// Rays start half a unit above the player's position along its up axis and are offset
		// sideways by half the collider's width, so either foot over a platform is enough to cast
		// a shadow.
		Vector3 vecTransformOrigin = m_pPlayerTransform.position + (m_pPlayerTransform.up * 0.5f);
		float fFeetPosition = m_pPlayerCollider.bounds.size.x/2;

		if(m_ShowLineCast)
		{
			Debug.DrawRay(vecTransformOrigin+(m_pPlayerTransform.right*fFeetPosition), -m_pPlayerTransform.up, Color.green);
		}
		RaycastHit hitPlatform;
		if (Physics.Raycast(vecTransformOrigin+(m_pPlayerTransform.right*fFeetPosition), -m_pPlayerTransform.up, out hitPlatform, m_MaxDistance, m_LinecastMask))
		{
			CastShadowAt( hitPlatform );
			return;
		}

		if(m_ShowLineCast)
		{
			Debug.DrawRay(vecTransformOrigin+(-m_pPlayerTransform.right*fFeetPosition), -m_pPlayerTransform.up, Color.green);
		}

		if (Physics.Raycast(vecTransformOrigin+(-m_pPlayerTransform.right*fFeetPosition), -m_pPlayerTransform.up, out hitPlatform, m_MaxDistance, m_LinecastMask))
		{
			CastShadowAt( hitPlatform );
			return;
		}

		Color cShadowColor = m_cShadowOrifinalColor;
		cShadowColor.a = 0;
		m_Shadow.color = cShadowColor;

	
	}

	#endregion

	public  void CastShadowAt(RaycastHit hitPlatform)
	{
		// Opacity and scale shrink linearly with distance: with m_MaxDistance 30, a hit 15 units
		// below gives a factor of 0.5, so the shadow gets half the original alpha and half the
		// original x and y scale.
		float fFactor = 1-(hitPlatform.distance / m_MaxDistance);
		Color cShadowColor = m_cShadowOrifinalColor;
		cShadowColor.a *= fFactor;
		m_Shadow.color = cShadowColor;
		
		m_vShadowLastScale.x = m_vShadowOrifinalScale.x * fFactor;
		m_vShadowLastScale.y = m_vShadowOrifinalScale.y * fFactor;
		m_pShadowTransform.localScale = m_vShadowLastScale;

		Vector3 vPosition = m_pPlayerTransform.position;
		// The shadow keeps the player's x and z but sits at the height of the hit point.
		vPosition.y = hitPlatform.point.y;
		m_pShadowTransform.position = vPosition;
	}

	#region MonoBehaviour

	protected  void OnBecameVisible(){

		m_bVisible = true;
	}
	
	protected  void OnBecameInvisible(){
		
		m_bVisible = false;
	}
	#endregion
}
