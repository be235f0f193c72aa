using UnityEngine;
using Solmevio.Trigger;

/// <summary>
/// Opens its URL when clicked, and reports the click as a game button click.
/// </summary>
public class UIGenericActionOnClickUrl : MonoBehaviour
{
	[SerializeField]
	protected string m_sUrl = null;

	void OnClick()
	{
		Application.OpenURL(m_sUrl);
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnClickButton, this);
	}
}
