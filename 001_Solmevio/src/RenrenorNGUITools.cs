using UnityEngine;
using Solmevio.Utils;

public static class RenrenorNGUITools
{
	/// <summary>
	/// Plays every active UIPlayTween under the object, forward or back, and returns them.
	/// </summary>
	public static UIPlayTween[] PlayTweenAll(bool bForward, GameObject pRoot)
	{
		UIPlayTween[] vTweens = pRoot.GetComponentsInChildren<UIPlayTween>();
		foreach (UIPlayTween pTween in vTweens)
		{
			pTween.Play(bForward);
		}
		return vTweens;
	}

	/// <summary>
	/// Plays the widget's play tweens, or, when it has none, its own tweens.
	/// </summary>
	public static void PlayTween(bool bForward, UIWidget pWidget)
	{
		if (pWidget == null)
		{
			return;
		}
		UIPlayTween[] vPlayTweens = pWidget.GetComponents<UIPlayTween>();
		if (vPlayTweens.Length > 0)
		{
			foreach (UIPlayTween pTween in vPlayTweens)
			{
				pTween.Play(bForward);
			}
			return;
		}
		foreach (UITweener pTween in pWidget.GetComponents<UITweener>())
		{
			pTween.Play(bForward);
			pTween.ResetToBeginning();
		}
	}

	/// <summary>
	/// Moves the child under the parent, keeping its local position, rotation and scale.
	/// </summary>
	public static void Reparent(this Transform pParent, Transform pChild)
	{
		pChild.SetParent(pParent, false);
	}

	/// <summary>
	/// The panel opened last that is still open, or null.
	/// </summary>
	public static UIRenrenorPanel GetCurrentPanel()
	{
		return UIRenrenorPanel.GetTopPanel();
	}

	/// <summary>
	/// The text in NGUI colour tags: "[RRGGBB]text[-]".
	/// </summary>
	public static string BuildColouredText(string sText, RenrenorColor pColor)
	{
		return "[" + pColor.ToHexRGB() + "]" + sText + "[-]";
	}
}
