namespace Platform
{
	/// <summary>
	/// The floor the run is on. The mode floors carry the names of their GameMode values, so
	/// FloorTransition can parse one into the other.
	/// </summary>
	public enum Floor
	{
		Default = 0,
		Mod_1,
		Mod_2
	}
}
