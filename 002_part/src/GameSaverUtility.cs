using UnityEngine;

/// <summary>
/// The game's saved settings that the boot needs before the profile is loaded.
/// </summary>
public static class GameSaverUtility
{
	/// <summary>
	/// The language to show: the device's, as nothing is saved before the profile loads.
	/// </summary>
	public static SystemLanguage GetLanguage()
	{
		return Application.systemLanguage;
	}
}
