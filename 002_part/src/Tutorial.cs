/// <summary>
/// Whether a tutorial is running: the game is in Tutorial mode until the last tutorial step
/// switches it to Normal.
/// </summary>
public static class Tutorial
{
	public static bool IsRunning()
	{
		return GameCycle.IsTutorial;
	}
}
