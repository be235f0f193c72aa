using UnityEngine;
using Solmevio.Utils;

/// <summary>
/// Classe para facilitar acesso no designer a componentes do tipo "Main switch", que quando ativam seus objetos 
/// desativam os demais. Exemplo: tabs, onde cada botão de uma aba seleciona a tab e desseleciona as demais;
/// </summary>
public class UIRenrenorContentSwitch : AutoReferenceMonoBehaviour 
{
	[Tooltip("Play tween instead of enable/disable. If no PlayTween set, enabled/disable.")]
	public bool m_bPlayTween;
	
	[SerializeField]
	protected Transform[] m_vContentSwtich;

	protected RenrenorContentSwitch m_pContentSwitcher;

	/// <summary>
	/// Built lazily from the inspector array on first use. Later changes to the array are not
	/// picked up.
	/// </summary>
	protected RenrenorContentSwitch GetContentSwitcher()
	{
		if (m_pContentSwitcher == null)
		{
			m_pContentSwitcher = new RenrenorContentSwitch();
			m_pContentSwitcher.AddRange(m_vContentSwtich);
		}
		return m_pContentSwitcher;
	}
	
	public void SetEnabled(Component pTarget)
	{
		Transform pTransform = null;

        if (pTarget != null)
        {
            // Any other component stands for its own Transform.
            if (pTarget is Transform)
            {
                pTransform = pTarget as Transform;
            }
            else
            {
                pTransform = pTarget.GetComponent<Transform>();
            }
        }

        GetContentSwitcher().SetEnabled(pTransform, m_bPlayTween);
	}

	public void SetEnabled(int iIndex)
	{
		Transform pTransform = null;

		// An out-of-range index passes a null target on to the switcher.
		if (iIndex >= 0 && iIndex < m_vContentSwtich.Length)
		{
            pTransform = m_vContentSwtich[iIndex];
        }

        SetEnabled (pTransform);
	}
}
