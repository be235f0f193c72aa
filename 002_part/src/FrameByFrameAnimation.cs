/*
 * Cycles a sprite renderer through SpriteList, one frame every FrameTime seconds. The frame index
 * keeps advancing while off screen, but the sprite is only swapped while visible, so the animation
 * picks up at the current frame when it reappears.
 */
using UnityEngine;

public class FrameByFrameAnimation : MonoBehaviour {

	#region Public Properties

	public SpriteRenderer m_SpriteRenderer;
	public float FrameTime = 0.06f;
	public Sprite[] SpriteList;
	public bool m_ResetOnVisible = true;
	public TextMesh m_TextMesh;

	#endregion

	#region Private Properties

	private float m_fLastTime;
	private int m_iFrameIdx;
	private bool m_bVisible;

	#endregion

	#region MonoBehaviour

	// Update is called once per frame
	void Update () 
	{
		if(Time.time - m_fLastTime > FrameTime)
		{
			m_fLastTime = Time.time;
			m_iFrameIdx++;

			if(!m_bVisible){
				return;
			}

			SetFrame(m_iFrameIdx);
		}
	}


	#endregion


	#region Public Methods
	
	public void SetFrameIndex(int iIdx)
	{
		m_iFrameIdx = iIdx % SpriteList.Length;
	}
	
	private void SetFrame(int iIdx)
	{	
		// The index wraps with modulo: with 8 sprites, 10 becomes 2. An empty list throws
		// DivideByZeroException.
		m_iFrameIdx = iIdx % SpriteList.Length;
		m_SpriteRenderer.sprite = SpriteList[m_iFrameIdx];
	}


	#endregion

	#region MonoBehaviour

	public void OnBecameVisible(){

		m_bVisible = true;
	}

	public void OnBecameInvisible(){

		m_bVisible = false;
	}

	#endregion
}
