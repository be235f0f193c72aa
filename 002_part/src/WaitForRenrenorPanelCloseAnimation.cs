using UnityEngine;

/// <summary>
/// Waits until the panel is closed and its close animation has ended.
/// </summary>
public class WaitForRenrenorPanelCloseAnimation : CustomYieldInstruction
{
	protected UIRenrenorPanel m_pPanel;

	public WaitForRenrenorPanelCloseAnimation(UIRenrenorPanel pPanel)
	{
		m_pPanel = pPanel;
	}

	public override bool keepWaiting
	{
		get { return m_pPanel != null && (m_pPanel.IsOpen() || m_pPanel.IsAnimating()); }
	}
}
