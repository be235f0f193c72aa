/// <summary>
/// Names of the panel events of the framework's NGUI layer; parameter 0 is the UIRenrenorPanel.
/// </summary>
public class RenrenorNGUIDefs
{
	public const string EVENT_PANEL_ON_WAKE = "NGUI_PANEL_ON_WAKE";
	public const string EVENT_PANEL_AFTER_WAKE = "NGUI_PANEL_AFTER_WAKE";
	public const string EVENT_PANEL_ON_CLOSE = "NGUI_PANEL_ON_CLOSE";
}
