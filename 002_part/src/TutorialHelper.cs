/// <summary>
/// Tutorial helpers.
/// </summary>
public static class TutorialHelper
{
	/// <summary>
	/// True when the platform coming up is one of the tutorial's.
	/// </summary>
	public static bool IsTutorialPlatform()
	{
		PlatformPosition pNext = PlatformManager.NextPlatform;
		return pNext != null && pNext.PlatformName.Contains("Tutorial");
	}

	/// <summary>
	/// True for the steps of the get-start tutorial ("GetStartTutorial_..."), which are not saved on
	/// their own.
	/// </summary>
	public static bool IsGetStartTutorial(string sTag)
	{
		return sTag != null && sTag.StartsWith("GetStartTutorial");
	}

	/// <summary>
	/// Adds the amount to the power-up's stock and saves it.
	/// </summary>
	public static void GivePowerup(PowerUpName ePowerupName, int iAmount)
	{
		PowerupDataManager.Instance.GetPowerupByName(ePowerupName).AddItemAmount(iAmount);
		PowerupDataManager.Instance.Save();
	}
}
