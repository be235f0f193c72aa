// Stand-in for NGUI's UICamera (outside code): each frame it reads the touch that the host set
// (SetHostTouch, as a device would report it), finds the collider under it through its camera and
// sends OnPress(true), OnPress(false) and OnClick to that object, as NGUI does.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static BetterList<UICamera> list = new BetterList<UICamera>();

	private static bool s_bTouchDown;
	private static Vector3 s_vTouchPosition;

	protected bool mWasDown;
	protected GameObject mPressed;
	protected Camera mCam;

	public Camera cachedCamera
	{
		get
		{
			if (mCam == null)
			{
				mCam = GetComponent<Camera>();
			}
			return mCam;
		}
	}

	/// <summary>Host entry: whether the screen is touched, and where (pixels).</summary>
	public static void SetHostTouch(bool bDown, Vector3 vScreenPosition)
	{
		s_bTouchDown = bDown;
		s_vTouchPosition = vScreenPosition;
	}

	protected virtual void OnEnable()
	{
		list.Add(this);
	}

	protected virtual void OnDisable()
	{
		list.Remove(this);
	}

	protected virtual void Update()
	{
		if (s_bTouchDown == mWasDown || cachedCamera == null)
		{
			return;
		}
		mWasDown = s_bTouchDown;
		if (s_bTouchDown)
		{
			mPressed = Raycast(s_vTouchPosition);
			if (mPressed != null)
			{
				mPressed.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			}
		}
		else if (mPressed != null)
		{
			GameObject pPressed = mPressed;
			mPressed = null;
			pPressed.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			if (Raycast(s_vTouchPosition) == pPressed)
			{
				pPressed.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	protected GameObject Raycast(Vector3 vScreenPosition)
	{
		RaycastHit pHit;
		if (Physics.Raycast(cachedCamera.ScreenPointToRay(vScreenPosition), out pHit, cachedCamera.farClipPlane))
		{
			return pHit.collider.gameObject;
		}
		return null;
	}
}
