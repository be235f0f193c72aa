/// <summary>
/// The store popup; its reward ads ("RewardPowerup", "RewardRuby") are preloaded when it wakes.
/// </summary>
public class StorePopup : GameBasePopup
{
}
