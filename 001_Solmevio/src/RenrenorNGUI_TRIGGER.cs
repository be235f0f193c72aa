/// <summary>
/// Trigger events raised by the framework's NGUI layer.
/// </summary>
public enum RenrenorNGUI_TRIGGER
{
	/// <summary>A UIRenrenorButton was clicked; parameter 0 is the button.</summary>
	EVENT_ON_CLICK_BUTTON,
	/// <summary>The back input closed the top popup; parameter 0 is the popup.</summary>
	EVENT_ON_INPUT_BACK,
	/// <summary>A tween started; parameter 0 is the tween.</summary>
	EVENT_ON_TWEEN_STARTED,
}
