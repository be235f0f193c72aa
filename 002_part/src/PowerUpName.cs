/// <summary>
/// Power-up key: names the catalogue entries (parsed from the XML) and the rewarded ad events.
/// </summary>
public enum PowerUpName
{
	Unknown,
	Dash,
	DoubleJump,
	Invulnerability,
	SecondChance,
	SuperStart,
}
