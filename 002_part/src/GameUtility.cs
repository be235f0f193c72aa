/// <summary>
/// Game helpers.
/// </summary>
public static class GameUtility
{
	/// <summary>
	/// The menu's play: prepares a new run of the game in the loaded scene and starts it. A run
	/// that ends on a tutorial platform comes back here to play again.
	/// </summary>
	public static void LoadGame()
	{
		GameCycle.PreloadGame(GameMode.Normal);
		GameCycle.InitGame(GameMode.Normal);
	}
}
