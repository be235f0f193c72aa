/// <summary>
/// Whether a tutorial is running: the game is in Tutorial mode until the last tutorial step
/// switches it to Normal.
/// </summary>
public static class Tutorial
{
	/// <summary>
	/// The gameplay tutorial the running tutorial plays.
	/// </summary>
	public static string Name { get; private set; }

	public static bool IsRunning()
	{
		return GameCycle.IsTutorial;
	}

	/// <summary>
	/// The mode of the next run: Tutorial for a player marked for it ("GameplayTutorial") until the
	/// first gameplay tutorial of the settings is completed, else Normal.
	/// </summary>
	public static GameMode GetRunMode()
	{
		Name = null;
		if (Solmevio.PlayerSegmentSystem.PlayerSegmentSystem.HasTag("GameplayTutorial"))
		{
			TutorialSettings[] vTutorials = GameDataReaderUtility.GetTutorial("Gameplay");
			if (vTutorials.Length > 0 && !Profile.IsTutorialCompleted(vTutorials[0].m_sName))
			{
				Name = vTutorials[0].m_sName;
			}
		}
		return Name != null ? GameMode.Tutorial : GameMode.Normal;
	}
}
