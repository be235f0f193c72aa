// Stand-in for NGUI's UIWidget (outside code, no registry serves it): colour, size and the
// changed flag of a drawn element. Nothing is drawn. The project's NGUI copy makes a widget an
// item of UIRenrenorContainer, so it implements the project's container interfaces.
using System;
using UnityEngine;
using Solmevio.Utils;

public class UIWidget : MonoBehaviour, IRenrenorContainerItem, IRenrenorContainerItemChangeable
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;

	/// <summary>Set when something visible changed; cleared once the frame has drawn it.</summary>
	protected bool mChanged = true;
	protected Transform mTrans;
	protected Action mOnChange;

	public virtual Color color
	{
		get { return mColor; }
		set
		{
			if (mColor != value)
			{
				mColor = value;
				mChanged = true;
			}
		}
	}

	public float alpha
	{
		get { return mColor.a; }
		set
		{
			Color c = mColor;
			c.a = value;
			color = c;
		}
	}

	public int width
	{
		get { return mWidth; }
		set { SetDimensions(value, mHeight); }
	}

	public int height
	{
		get { return mHeight; }
		set { SetDimensions(mWidth, value); }
	}

	public Transform cachedTransform
	{
		get
		{
			if (mTrans == null)
			{
				mTrans = transform;
			}
			return mTrans;
		}
	}

	public GameObject cachedGameObject
	{
		get { return gameObject; }
	}

	public void SetDimensions(int w, int h)
	{
		if (w == mWidth && h == mHeight)
		{
			return;
		}
		mWidth = w;
		mHeight = h;
		mChanged = true;
		if (mOnChange != null)
		{
			mOnChange();
		}
	}

	public virtual void MarkAsChanged()
	{
		mChanged = true;
	}

	protected virtual void Awake()
	{
		mTrans = transform;
	}

	protected virtual void OnEnable()
	{
		OnInit();
	}

	protected virtual void OnInit()
	{
		mChanged = true;
	}

	protected void Start()
	{
		mChanged = true;
	}

	protected void Update()
	{
		OnUpdate();
	}

	protected virtual void OnUpdate()
	{
	}

	protected void LateUpdate()
	{
		mChanged = false;
	}

	public Vector3 GetSize()
	{
		return new Vector3(mWidth, mHeight, 0f);
	}

	public ContainerAlignment.Alignment_Type GetAlignment(int axis)
	{
		return ContainerAlignment.Alignment_Type.Center;
	}

	public void AddOnItemChange(Action del)
	{
		mOnChange += del;
	}

	public void RemoveOnItemChange(Action del)
	{
		mOnChange -= del;
	}
}
