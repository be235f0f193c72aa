/// <summary>
/// Popup with the details of one collectable.
/// </summary>
public class CollectableInfoPopup : GameBasePopup
{
}
