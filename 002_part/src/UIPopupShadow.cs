using UnityEngine;

/// <summary>
/// On a popup's shadow: passes the clicks that NGUI sends it to the popup.
/// </summary>
public class UIPopupShadow : MonoBehaviour
{
	public UIPopup m_pPopup;

	protected void OnClick()
	{
		if (m_pPopup != null)
		{
			m_pPopup.ClickShadow(gameObject);
		}
	}
}
