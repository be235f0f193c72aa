// Stand-in for NGUI's TweenAlpha (outside code): tweens the alpha of the widget, or else the
// panel, on its object.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		float fAlpha = Mathf.Lerp(from, to, factor);
		UIWidget pWidget = GetComponent<UIWidget>();
		if (pWidget != null)
		{
			pWidget.alpha = fAlpha;
			return;
		}
		UIPanel pPanel = GetComponent<UIPanel>();
		if (pPanel != null)
		{
			pPanel.alpha = fAlpha;
		}
	}
}
