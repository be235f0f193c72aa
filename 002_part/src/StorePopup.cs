/// <summary>
/// The store popup; reward banners are shown or preloaded when it wakes.
/// </summary>
public class StorePopup : GameBasePopup
{
}
