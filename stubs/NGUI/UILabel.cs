// Stand-in for NGUI's UILabel (outside code): holds the text and how it would be printed.
using System;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
		Outline8,
	}

	[SerializeField] protected string mText = string.Empty;

	/// <summary>Called by subclasses when the text change marks the label changed.</summary>
	public Action onChangeAction;

	public int fontSize = 16;
	public UIFont bitmapFont;
	public Font trueTypeFont;
	public Effect effectStyle = Effect.None;
	public Vector2 effectDistance = Vector2.one;

	public virtual string text
	{
		get { return mText; }
		set
		{
			if (value == null)
			{
				value = string.Empty;
			}
			if (mText != value)
			{
				mText = value;
				mChanged = true;
			}
		}
	}
}
