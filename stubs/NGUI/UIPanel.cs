// Stand-in for NGUI's UIPanel (outside code): the draw order (depth) and alpha of the widgets below it.
using System;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] protected int mDepth;
	public float alpha = 1f;

	/// <summary>Called with the panel after its depth changed.</summary>
	public Action<UIPanel> onChangeDepth;

	public int depth
	{
		get { return mDepth; }
		set
		{
			if (mDepth != value)
			{
				mDepth = value;
				if (onChangeDepth != null)
				{
					onChangeDepth(this);
				}
			}
		}
	}
}
