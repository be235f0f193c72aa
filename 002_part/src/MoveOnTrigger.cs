/*
 * Flies this object toward a UI sprite when a collider tagged targetTag enters, then removes it.
 * Move runs MoveToTop, which rises to 67–73% of the screen height while shrinking to 0.7, then
 * MoveToTarget, which chases the on-screen spot of the UI target, and finally calls
 * Spawner.Destroy and restores the scale. PosZ keeps the distance from the game camera at trigger
 * time, and both phases place the object along camera rays at that depth. m_bIsAnimating blocks a
 * second Move while one is running.
 */
using UnityEngine;
using System.Collections;

public class MoveOnTrigger : MonoBehaviour 
{
	public string targetTag;

	public bool m_bGo = false;

	Transform cachedTransform
	{
		get
		{
			return transform;
		}
	}

	public Transform UITargetComponent
	{
		get
		{
			if(m_pUITargetComponent == null)
			{
				// Found by name once and cached, so later calls skip the scene search.
				m_pUITargetComponent = GameObject.Find("SaporraRef").GetComponent<UIRenrenorSprite>();
			}

			return m_pUITargetComponent.cachedTransform;
		}
	}

	float PosZ = 0;
	Vector2 m_vOnTriggerPositionScreen = Vector2.zero;

	UIRenrenorSprite m_pUITargetComponent;

	Camera GameCamera
	{
		get { return GameplayCamera.Instance.Camera; }
	}


	public Vector3 GetTargetVector()
	{
		// Projects the UI target to pixels with the UI camera, then casts a game-camera ray
		// through that pixel. The point PosZ along that ray sits in the game world right over the
		// UI target.
		Vector3 vTargetScreenPos = UIGameCamera.WorldToScreenPoint(UITargetComponent.position);


		Ray pRay = GameCamera.ScreenPointToRay(vTargetScreenPos);
		return pRay.origin + pRay.direction * PosZ;
	}

	Camera UIGameCamera
	{
		get { return UIRenrenorCamera.GetInstance().cachedCamera; }
	}



	public Vector2 GetScreenPosition()
	{
		return (Vector2)GameCamera.WorldToScreenPoint(cachedTransform.position);
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag != targetTag || m_bIsAnimating)
			return;

		m_bGo = true;
		// Distance at the moment of triggering, used as the depth along the camera rays in both
		// phases.
		PosZ = Vector3.Distance(GameCamera.transform.position, cachedTransform.position);
		m_vOnTriggerPositionScreen = GetScreenPosition();
		// One Move at a time; entries while it runs are ignored.
		StartCoroutine(Move());
	}


	float AnimTime = 1;


	IEnumerator Move()
	{
		m_bIsAnimating = true;

		yield return StartCoroutine(MoveToTop());

		yield return StartCoroutine(MoveToTarget());

		Spawner.Destroy(gameObject);

		m_bIsAnimating = false;
		cachedTransform.localScale = Vector3.one;
	}





	bool m_bIsAnimating = false;

	IEnumerator MoveToTarget()
	{
		float fStartTime = Time.time;

		float fAnimTime = AnimTime * 0.8f;

		float fStartF = PosZ;
			
		while(true)
		{
			float fInterpolation = (Time.time-fStartTime)/fAnimTime;
			fInterpolation = fInterpolation>1 ? 1 : fInterpolation;

			// Lerping from the current position toward a target that is recomputed each frame
			// eases in, and reaching t = 1 snaps exactly onto the target.
			cachedTransform.position = Vector3.Lerp(cachedTransform.position, GetTargetVector(), fInterpolation);

			// Depth grows by 10 over this phase, so a start of 20 ends at 30, pushing the point
			// deeper along the ray.
			PosZ = Mathf.Lerp(fStartF,fStartF + 10,fInterpolation);

			if(fInterpolation>=1)
				break;

			yield return null;
		}
	}


	IEnumerator MoveToTop()
	{
		Vector2 pScreenPos = GetScreenPosition();

		// E.g. on a 1080-pixel-high screen, y lands between about 724 and 788.
		pScreenPos.y = Screen.height * Random.Range(0.67f,0.73f);

		pScreenPos.x +=Random.Range(-0.03f,0.03f);


		// With AnimTime 1, this rise lasts 0.18 to 0.22 s.
		float fAnimTime = AnimTime * Random.Range(0.18f,0.22f);

		Vector3 vScaleInit = Vector3.one;
		Vector3 vScaleFinish = new Vector3(0.7f,0.7f,0.7f);

		float fStartTime = Time.time;
		while(true)
		{
			Ray pRay = GameCamera.ScreenPointToRay(pScreenPos);

			Vector3 vWorldPos = pRay.origin + pRay.direction * PosZ;

			float fInterpolation = (Time.time-fStartTime)/fAnimTime;
			fInterpolation = fInterpolation>1 ? 1 : fInterpolation;

			float fZ = cachedTransform.position.z;

			Vector3 vPosFinish = Vector3.Lerp(cachedTransform.position, vWorldPos, fInterpolation);
			cachedTransform.localScale = Vector3.Lerp(vScaleInit, vScaleFinish, fInterpolation);

			// World z is kept unchanged, so this phase moves only in x and y.
			vPosFinish.z = fZ;

			cachedTransform.position = vPosFinish;

			if(fInterpolation>=1)
				break;
			
			yield return null;
		}
	}
}
