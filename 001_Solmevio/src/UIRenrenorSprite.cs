/*
 * An NGUI UISprite whose look comes from numbered style states: each state can set a position
 * offset, a color and a sprite name. Start records the starting local position that offsets are
 * measured from. SetStyle and ApplyStyleIndex work as a pair: SetStyle clears the last state, so
 * the next ApplyStyleIndex always applies.
 */
using UnityEngine;
using Solmevio.Utils;
using Solmevio.UI;

/// <summary>
/// Sprite que pode ser controlada do prefab
/// Utilizando Style é possivel alterar Name, Position, Color
/// Concidere o estado 0 o valor inicial (padro). Estados acima, utilizam o proximo indice
/// </summary>
public class UIRenrenorSprite : UISprite, IStyledSprite
{
#region member_variables
    [HideInInspector]
    [SerializeField]
    private string                          m_sStyleName;						//!< Nome do estilo
    [SerializeField]
    private UIRenrenorLabel                      m_pTextLabel;						//!< Label de texto que será atualizado
    
    /// <summary>
    /// Recorded in Start; every offset is added to this value, not to the current position.
    /// </summary>
    private Vector3                         m_vPosInit;   						//!< posicao inicial
    
    private Vector3                         m_vPosOffset; 						//!< offset da posicao
    /// <summary>
    /// Last state index applied; lets ApplyStyleIndex skip repeats.
    /// </summary>
    protected int?                          m_iLatestState;
#endregion//member_variables

#region methods
#region mono_behavior
    private void Start()
    {
        // Recorded before base.Start and before any style offset is applied.
        m_vPosInit = transform.localPosition;
        base.Start();
        if (Application.isEditor && !Application.isPlaying)
        {
            SetStyle(GetStyleName());
        }
    }
#endregion

#region style
    public bool HasStyleName()
    {
        return !string.IsNullOrEmpty(GetStyleName());
    }

    public string GetStyleName()
    {
        return m_sStyleName;
    }

    public void SetStyle(string sName)
    {
        m_sStyleName = sName;
        
        if(Application.isPlaying == true)
        {
            // In play mode the last state is re-applied under the new style, or state 0 when none
            // was applied yet.
            if (m_iLatestState != null)
            {
                int iState = m_iLatestState.Value;
                m_iLatestState = null;
                ApplyStyleIndex(iState);
            }
            else
            {
                m_iLatestState = null;
                ApplyStyleIndex(0);
            }
        }
        else
        {  
            m_iLatestState = null;
            ApplyStyleIndex(0);
        }
    }

    protected SpriteStyle GetSpriteStyle()
    {
        if (SpriteStyleManager.HasInstance())
        {
            return SpriteStyleManager.GetInstance().GetStyle(m_sStyleName);
        }
        return null;
    }

    public virtual void ApplyStyleIndex(int iIndex)
    {
        if (string.IsNullOrEmpty(m_sStyleName))
        {
            return;
        }

        // Same state as last time: nothing is re-applied.
        if (m_iLatestState.HasValue && m_iLatestState.Value == iIndex)
        {
            return;
        }
        m_iLatestState = iIndex;

        SpriteStyle pStyle = GetSpriteStyle();

        if (pStyle != null)
        {
            if (pStyle.HasOffset(iIndex))
            {
                SetOffset(pStyle.GetOffset(iIndex));
            }
            if (pStyle.HasColor(iIndex))
            {
                SetColor(pStyle.GetColor(iIndex));
            }

            if (pStyle.HasSpriteName(iIndex))
            {
                spriteName = pStyle.GetSpriteName(iIndex);
                // Marks the sprite changed so NGUI rebuilds it with the new sprite name.
                MarkAsChanged();
            }
        }
    }
    
    /// <summary>
    /// Define a cor do sprite
    /// </summary>
    private void SetColor(Color pColor)
    {
        color = pColor;
    }
    
    /// <summary>
    /// Define um offset para a posicao local que está inicial
    /// </summary>
    public void SetOffset(Vector3 vPos)
    {
        m_vPosOffset = vPos;
        // Offsets do not add up: with an initial position of (10,0,0), applying (0,5,0) twice
        // still gives (10,5,0).
        transform.localPosition = m_vPosInit + m_vPosOffset;
    }
#endregion//style

#endregion//methodss

#region interface_IStyledSprite
    public string SpriteStyleName
    {
        get
        {
            return m_sStyleName;
        }
        set
        {
            SetStyle(value);
        }
    }
#endregion//interface_IStyledSprite
}   
