using UnityEngine;

/// <summary>
/// Tutorial HUD: shows one dialog with a step's text and hides it when the step ends.
/// </summary>
public class UITutorialManager : MonoBehaviour
{
	public GameObject dialog;
	public UILabel label;

	string m_sText;
	public string Text { get { return m_sText; } }

	public bool IsOpen { get { return dialog != null && dialog.activeSelf; } }

	public void OpenDialog(string text)
	{
		m_sText = text;
		if (label != null)
			label.text = text;
		dialog.SetActive(true);
	}

	public void CloseDialog()
	{
		dialog.SetActive(false);
	}
}
