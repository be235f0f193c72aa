/// <summary>
/// Popup announcing a newly found collectable.
/// </summary>
public class NewCollectablePopup : GameBasePopup
{
}
