using UnityEngine;
using Solmevio.Localization;
using Solmevio.Trigger;

/// <summary>
/// Tutorial HUD: shows one dialog with a step's text and hides it when the step ends. A get-start
/// step raised as OnTutorialPlatformTrigger shows its text from the language table, and closing it
/// completes the step (OnTutorialCompleted).
/// </summary>
public class UITutorialManager : MonoBehaviour
{
	public GameObject dialog;
	public UILabel label;

	string m_sText;
	public string Text { get { return m_sText; } }

	string m_sGetStartStep;

	public bool IsOpen { get { return dialog != null && dialog.activeSelf; } }

	void Awake()
	{
		RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnTutorialPlatformTrigger, OnTutorialPlatformTrigger);
	}

	void OnDestroy()
	{
		RenrenorTriggerManager.RemoveEvent(this);
	}

	void OnTutorialPlatformTrigger(RenrenorTriggerEvent pEvent)
	{
		string sStep = pEvent.GetParam<string>(0);
		if (TutorialHelper.IsGetStartTutorial(sStep) && !Profile.IsTutorialCompleted(sStep) && sStep != m_sGetStartStep)
		{
			OpenDialog(Lokaki.GetText(sStep));
			m_sGetStartStep = sStep;
		}
	}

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

		string sStep = m_sGetStartStep;
		m_sGetStartStep = null;
		if (sStep != null)
			RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnTutorialCompleted, sStep);
	}
}
