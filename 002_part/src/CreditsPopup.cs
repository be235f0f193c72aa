/*
 * Self-scrolling credits list. On wake it raises the scroll view's depth, resets its position and
 * hands a table reposition to the Scheduler. Each Update scrolls by m_fSpeed times deltaTime until
 * the view's local y reaches its bounds height, then snaps back to the start so the credits loop.
 * Show and hide finish at once, with no animation.
 */
using UnityEngine;

public class CreditsPopup : GameBasePopup 
{
	#region Variables
	[SerializeField][Header("CreditsPopup")]
	private UIScrollView m_pScrollView = null;

	[SerializeField]
	private UITable m_pUITable = null;

	[SerializeField]
	protected float m_fSpeed = 0.0f;

	#endregion

	#region override Methods
	protected override void OnWake()
	{
		base.OnWake();
		if(m_pScrollView != null)
		{
			AdjustScrollViewDepth(m_pScrollView, 1);
			m_pScrollView.ResetPosition();
		}

		if(m_pUITable != null)
		{
			Solmevio.Utils.Scheduler.Execute(
				()=>{m_pUITable.Reposition();},
				null
			);
		}
	}

	protected override void Update()
	{
		base.Update();

		if(m_pScrollView != null)
		{
			float fTargetHeight = m_pScrollView.transform.localPosition.y;
			float fGridHeight = m_pScrollView.bounds.size.y;
			if( fTargetHeight < fGridHeight )		
			{
				m_pScrollView.Scroll(m_fSpeed * Time.deltaTime);
			}
			else
			{
				m_pScrollView.Scroll(0);
				m_pScrollView.ResetPosition();
			}
		}
	}

	protected override void DoShowAnimation() 
	{
		OnShow();
	}

	protected override void DoHideAnimation()
	{
		OnHide();
	}	
	#endregion
}
