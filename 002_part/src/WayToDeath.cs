/// <summary>
/// Cause passed with Health.OnDeath and Health.OnRevived.
/// </summary>
public enum WayToDeath
{
	NoLives
}
