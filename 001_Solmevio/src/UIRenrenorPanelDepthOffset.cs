using UnityEngine;
using System.Collections;
/// <summary>
/// Classe responsável por ajustar o depth do panel através do depth do pai. Exemplo: 
/// Para um ScrollView que por padrão inicia com depth 0, passar para o script o pai que 
/// define o depth, que com incremento 1 o filho ficará acima ou abaixo do pai, dependendo do incremento passado.
/// </summary>
public class UIRenrenorPanelDepthOffset : MonoBehaviour 
{
	public UIRenrenorPanel		m_pParent;
	public UIScrollView		m_pScroll;
	public int 				m_iDepthOffset = 1;
	
	protected void OnEnable()
	{
		if(m_pParent != null)
		{
		  	// Adjusts once on enable, a frame later, then follows every depth change of the parent
		  	// panel.
		  	AdjustScrollViewDepth(m_pScroll, m_iDepthOffset);
		  	m_pParent.GetPanel().onChangeDepth += OnChangeDepth;
		}
	}
	
	protected void OnDisable()
	{
		if(m_pParent != null)
		{
			m_pParent.GetPanel().onChangeDepth -= OnChangeDepth;
		}
	}
	
	/// <summary>
	/// Editor reset: finds the parent panel above and the scroll view below.
	/// </summary>
	protected void Reset()
	{
		m_pParent = GetComponentInParent<UIRenrenorPanel>();
		m_pScroll = GetComponentInChildren<UIScrollView>();
	}
	
	protected void AdjustScrollViewDepth(UIScrollView pScrollView, int iOffset = 1)
	{
		if(pScrollView != null)
		{
			StartCoroutine(_AdjustScrollViewDepth(pScrollView, iOffset));
		}
	}
	
	private IEnumerator _AdjustScrollViewDepth(UIScrollView pScrollView, int iOffset = 1)
	{
		//!< necessario pq o RebuildListChildDepth não chama o OnChangeDepth do pai
        yield return null;
		_AdjustScrollViewDepthInternal(pScrollView, iOffset);
	}
	
	private void _AdjustScrollViewDepthInternal(UIScrollView pScrollView, int iOffset)
	{
		if(pScrollView != null && pScrollView.panel != null && 
           m_pParent != null && m_pParent.GetPanel() != null)
        {
		    // A parent depth of 5 with offset 1 gives the scroll panel 6, and offset -1 gives 4.
		    pScrollView.panel.depth = m_pParent.GetPanel().depth + iOffset;		        
        }
	}
	
	protected void OnChangeDepth(UIPanel pPanel)
	{
		_AdjustScrollViewDepthInternal(m_pScroll, m_iDepthOffset);
	}
}
