/*
 * An NGUI UILabel with three additions: sprite-style states, Lokaki localized text, and a
 * text-case transform. Awake applies style state 0, which also records the label's starting scale.
 * OnInit registers the label with Lokaki and loads its text when useLokakiText is set. Every
 * assignment to text goes through ApplyTextCase, and fires onChangeAction when that assignment
 * marks the label changed. ApplyStyleIndex can set color, font size, scale, font, effect and text
 * case from the SpriteStyle named by m_sStyleName.
 */
using UnityEngine;
using System;

using Solmevio.Utils;
using Solmevio.UI;
using Solmevio.Localization;

[AddComponentMenu("NGUI/Solmevio/RenrenorLabel")]
public class UIRenrenorLabel : UILabel, IStyledSprite, ILokakiText
{
    /// <summary>
    /// Chosen by m_TextCase, or by a style's text case name, and applied in ApplyTextCase.
    /// </summary>
    public enum CASE
    {
        None,
        Upper,
        Lower,
        Capital,
        AllCapital,
    }

#region member_variables
    #region style
    [HideInInspector]
    [SerializeField]
    protected string            m_sStyleName;
    [SerializeField]
    protected SpriteStyle       m_pSpriteStyle;
    /// <summary>
    /// Last state index applied; null makes the next ApplyStyleIndex run even for the same index.
    /// </summary>
    protected int?              m_iLatestState;
    #endregion

    #region lokaki
    [SerializeField]
    protected int               m_iLokakiID = 0;    

    /// <summary>
    /// When true, UpdateText loads the text for m_iLokakiID from Lokaki.
    /// </summary>
    public bool                 useLokakiText;
    #endregion
    
    /// <summary>
    /// Filled on the first GetInitialScale call and reused afterwards.
    /// </summary>
    protected Vector3?          m_vInitialScale;
#endregion//member_variables

#region properties

    public int LokakiID
    {
        get { return m_iLokakiID; }
        // The setter loads the text immediately, whether or not useLokakiText is set.
        set
        {
            m_iLokakiID = value;
            text = Lokaki.GetText(m_iLokakiID);
        }
    }

#endregion//properties

#region methods
    
#region mono_behavior
    protected override void Awake()
    {
        base.Awake();

        // Applying state 0 here also reaches GetInitialScale, so the prefab scale is recorded
        // early.
        ApplyStyleIndex(0);
    }
    
    /// <summary>
    /// Editor reset: fills a parent UIRenrenorButton's label slot when that slot is empty.
    /// </summary>
    protected void Reset()
    {
        if (transform.parent != null)
        {
            UIRenrenorButton button = transform.parent.GetComponent<UIRenrenorButton>();

            if (button != null && button.m_pTextLabel == null)
            {
                button.m_pTextLabel = this;
            }
        }
    }
    
#endregion

#region helpers
    
    public override string text
    {
        get
        {
            return base.text;
        }
        set
        {
            // Remembers whether the label was already marked changed before this assignment.
            bool bPrevFlagChanged = mChanged;
            value = ApplyTextCase(value);
            
            base.text = value;

            // onChangeAction fires only when this assignment is the one that marks the label
            // changed; further sets before the flag is cleared do not fire it again.
            if (bPrevFlagChanged == false && mChanged == true && onChangeAction != null)
            {
                onChangeAction();
            }
        }
    }

	protected override void OnInit ()
	{
        base.OnInit();

        // Registers the label so Lokaki can refresh it; RemoveInstance undoes this.
        Lokaki.AddText(this);    

        if (Application.isEditor && !Application.isPlaying)
        {
            // In edit mode the style is re-applied so inspector edits show at once.
            SetStyle(GetStyleName());
        }
        UpdateText();
    }

    protected override void OnUpdate()
    {        
        base.OnUpdate();
    }

#endregion//helpers

#region style
    
    public bool HasStyleName()
    {
        return !string.IsNullOrEmpty(GetStyleName());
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

        // Re-applying the current state is skipped; SetStyle clears m_iLatestState to force it.
        if (m_iLatestState.HasValue && m_iLatestState.Value == iIndex)
        {
            return;
        }
        m_iLatestState = iIndex;

        SpriteStyle pStyle = GetSpriteStyle();

        if (pStyle != null)
        {
            if (pStyle.HasColor(iIndex))
            {
                SetColor(pStyle.GetColor(iIndex));
            }
            if (pStyle.HasFontSize(iIndex))
            {
                fontSize = pStyle.GetFontSize(iIndex);
            }
            
            // The first scale is captured before any style scale replaces it.
            Vector3 vNewScale = GetInitialScale();
            // A state without its own scale brings back the initial scale, so a scale set by an
            // earlier state does not stay.
            if (pStyle.HasScale(iIndex))
            {
                vNewScale = pStyle.GetScale(iIndex);
            }
            else
            {
                vNewScale = GetInitialScale();
            }
            cachedTransform.localScale = vNewScale;

            // A bitmap font name takes precedence; the true-type name is used only when there is
            // none.
            if(pStyle.HasFontName(iIndex))
            {
                SetFontName(pStyle.GetFontName(iIndex));
            }
            else if(pStyle.HasTrueTypeFontName(iIndex))
            {
                SetDynamicFontName(pStyle.GetTrueTypeFontName(iIndex));
            }

            if(pStyle.HasEffectType(iIndex))
            {
                // An effect name that cannot be converted becomes None; the distance is set only
                // for an actual effect.
                Effect effect = RenrenorGeneralUtility.ConvertEnum<UILabel.Effect>(pStyle.GetEffectType(iIndex), Effect.None);
                this.effectStyle = effect;
                
                if(effect != Effect.None)
                {
                    if(pStyle.HasEffectDistance(iIndex))
                    {
                        this.effectDistance = pStyle.GetEffectDistance(iIndex);
                    }
                }
            }

            if(pStyle.HasTextCase(iIndex))
            {
                string sCase = pStyle.GetTextCase(iIndex);

                // Enum.IsDefined with a string is case-sensitive, so a name that does not match a
                // CASE member exactly is ignored.
                if(System.Enum.IsDefined(typeof(CASE), sCase) == true)
                {
                    CASE newCase = (CASE)System.Enum.Parse(typeof(CASE), sCase);

                    if(m_TextCase != newCase)
                    {
                        m_TextCase = newCase;

                        // Setting the text to empty first makes the base setter see a change, so
                        // the current text passes through ApplyTextCase again with the new case.
                        string sText = this.text;
                        this.text = string.Empty;
                        this.text = sText;
                    }
                }
            }
        }
    }
    
    private void SetColor(Color pColor)
    { 
       color = pColor;
    }

    public void SetFontName(string sFontName)
    {
        UIFont newFont = ResolutionSwitchController.GetUIFont(sFontName);

        if(newFont != null)
        {
            bitmapFont = newFont;
        }        
        
    }

    public void SetDynamicFontName(string sFontName)
    {
        Font newFont = ResolutionSwitchController.GetDynamicFont(sFontName);

        if (newFont != null)
        {
            trueTypeFont = newFont;
        }
    }
    
    public void SetStyle(string sTyle)
    {
        m_sStyleName =  sTyle;
        // Keeps the style in m_pSpriteStyle, while ApplyStyleIndex looks the style up again by
        // name.
        m_pSpriteStyle = SpriteStyleManager.GetInstance().GetStyle(m_sStyleName);

        // In play mode the last applied state is re-applied under the new style; if no state was
        // applied yet, nothing is applied now.
        if(Application.isPlaying == true)
        {
            if (m_iLatestState != null)
            {
                int iState = m_iLatestState.Value;
                m_iLatestState = null;
                ApplyStyleIndex(iState);
            }
            else
            {
                m_iLatestState = null;
            }
        }
        else
        {            
            // In the editor, state 0 is always re-applied.
            m_iLatestState = null;                
            ApplyStyleIndex(0);
        }
    }

    public string GetStyleName()
    {
        return m_sStyleName;
    }

#endregion//style

#region lokaki
    
    public void UpdateText()
    {
        if (useLokakiText == true)
        {
            text = Lokaki.GetText(m_iLokakiID);
        }
    }

    public void RemoveInstance()
    {
        Lokaki.RemoveText(this);
    }

#endregion//lokaki

#region text_case
    [HideInInspector]
    [SerializeField]
    public CASE m_TextCase = CASE.None;
    
    protected virtual string ApplyTextCase(string sText)
    {
        // Null and empty text both come out as an empty string.
        if(string.IsNullOrEmpty(sText))
            return string.Empty;

        switch (m_TextCase)
        {
            case CASE.Upper:
                sText = sText.ToUpper();
                break;
            case CASE.Lower:
                sText = sText.ToLower();
                break;
            case CASE.Capital:
                sText = sText.ToLower();
                // Capital lowercases everything and then capitalizes only the first letter: "hELLO
                // wORLD" becomes "Hello world".
                sText = sText.Substring(0, 1).ToUpper() + sText.Substring(1, sText.Length - 1);
                break;
            case CASE.AllCapital:
                sText = CapitalizeAllWords(sText);
                break;
        }
        return sText;
    }

    private string CapitalizeAllWords(string sText)
    {
        if(!string.IsNullOrEmpty(sText))
        { 
            sText = sText.ToLower();
            // Splits on single spaces; runs of spaces give empty words, which are kept so Join
            // restores the original spacing, e.g. "a  b" becomes "A  B".
            string[] vWords = sText.Split(' ');

            for(int i = 0; i < vWords.Length; ++i)
            {
                if (vWords[i].Length > 0)
                {
                    vWords[i] = vWords[i].Substring(0, 1).ToUpper() + vWords[i].Substring(1, vWords[i].Length - 1);
                }
            }

            sText = string.Join(" ", vWords);
        }

        return sText;
    }

#endregion//text_case

    public Vector3 GetInitialScale()
    {
        Vector3 vScale;
        if (m_vInitialScale.HasValue)
        {
            vScale = m_vInitialScale.Value;
        }
        else
        {
            // Before a transform is cached, a scale of one is recorded and kept.
            if (cachedTransform != null)
            {
                vScale = cachedTransform.localScale;
            }
            else
            {
                vScale = Vector3.one;
            }
            m_vInitialScale = vScale;
        }
        return vScale;
    }

#endregion//methods

#region interface_IRenrenorStyledSprite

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

#endregion//interface_IRenrenorStyleSprite
}
