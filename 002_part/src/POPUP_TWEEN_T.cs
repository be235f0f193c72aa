/// <summary>
/// Tween groups of the popups, as UITweener.tweenGroup numbers; 0 is the group every tween starts in.
/// </summary>
public enum POPUP_TWEEN_T
{
	POPUP_TWEEN_T_GRID_NEW_ITEM_VALUE = 1,
}
