// Stand-in for NGUI's UIButton (outside code): a button that swaps its sprite per state, turns
// its collider off when disabled, and runs its onClick delegates when clicked.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Swaps sprites per state and runs onClick; this stub takes plain Action delegates, where NGUI's
/// onClick holds EventDelegate entries, and it sets no UIButton.current.
/// </summary>
public class UIButton : UIButtonColor
{
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	public List<Action> onClick = new List<Action>();

	public override bool isEnabled
	{
		get
		{
			if (!enabled)
			{
				return false;
			}
			Collider pCollider = GetComponent<Collider>();
			return pCollider == null || pCollider.enabled;
		}
		set
		{
			Collider pCollider = GetComponent<Collider>();
			if (pCollider != null)
			{
				pCollider.enabled = value;
			}
			else
			{
				enabled = value;
			}
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	protected override void OnInit()
	{
		base.OnInit();
		UISprite pSprite = mWidget as UISprite;
		if (pSprite != null && string.IsNullOrEmpty(normalSprite))
		{
			normalSprite = pSprite.spriteName;
		}
	}

	protected virtual void OnClick()
	{
		if (!isEnabled)
		{
			return;
		}
		foreach (Action dClick in onClick.ToArray())
		{
			dClick();
		}
	}

	public override void SetState(State state, bool immediate)
	{
		base.SetState(state, immediate);
		UISprite pSprite = mWidget as UISprite;
		if (pSprite == null)
		{
			return;
		}
		string sName = normalSprite;
		switch (state)
		{
			case State.Hover:		sName = hoverSprite; break;
			case State.Pressed:		sName = pressedSprite; break;
			case State.Disabled:	sName = disabledSprite; break;
		}
		pSprite.spriteName = string.IsNullOrEmpty(sName) ? normalSprite : sName;
	}
}
