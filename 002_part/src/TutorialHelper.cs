/// <summary>
/// Tutorial checks and gifts used by the run and the player data.
/// </summary>
public static class TutorialHelper
{
	const string GET_START_PREFIX = "GetStartTutorial";
	const string TUTORIAL_PLATFORM = "Tutorial";

	/// <summary>
	/// The get-start tutorial's steps are tagged "GetStartTutorial_&lt;step&gt;".
	/// </summary>
	public static bool IsGetStartTutorial(string tag)
	{
		return !string.IsNullOrEmpty(tag) && tag.StartsWith(GET_START_PREFIX);
	}

	public static void GivePowerup(PowerUpName ePowerupName, int iAmount)
	{
		PowerupDataManager.Instance.GetPowerupByName(ePowerupName).AddItemAmount(iAmount);
		PowerupDataManager.Instance.Save();
	}

	/// <summary>
	/// True while the platform ahead is a tutorial platform.
	/// </summary>
	public static bool IsTutorialPlatform()
	{
		return PlatformManager.NextPlatform != null && PlatformManager.NextPlatform.PlatformName.Contains(TUTORIAL_PLATFORM);
	}
}
