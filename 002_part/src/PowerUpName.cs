/// <summary>
/// Key of a power-up; its name is also the power-up's ad event and its catalogue entry.
/// </summary>
public enum PowerUpName
{
	Unknown = 0,
	Dash,
	DoubleJump,
	Invulnerability,
	SecondChance,
	SuperStart
}
