// Stand-in for NGUI's UITable (outside code): lays its active children out in one column,
// top down, by their widget heights.
using UnityEngine;

public class UITable : MonoBehaviour
{
	public Vector2 padding = Vector2.zero;
	public bool repositionNow;

	public void Reposition()
	{
		repositionNow = false;
		float fY = 0f;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform pChild = transform.GetChild(i);
			if (!pChild.gameObject.activeSelf)
			{
				continue;
			}
			UIWidget pWidget = pChild.GetComponent<UIWidget>();
			float fHeight = pWidget != null ? pWidget.height * pChild.localScale.y : 0f;
			fY -= padding.y;
			pChild.localPosition = new Vector3(pChild.localPosition.x, fY - fHeight * 0.5f, pChild.localPosition.z);
			fY -= fHeight + padding.y;
		}
	}

	protected void LateUpdate()
	{
		if (repositionNow)
		{
			Reposition();
		}
	}
}
