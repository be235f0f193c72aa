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
	/// The get-start tutorial's steps are tagged "GetStartTutorial_&lt;step&gt;".
	/// </summary>
	public static bool IsGetStartTutorial(string tag)
	{
		return !string.IsNullOrEmpty(tag) && tag.StartsWith("GetStartTutorial");
	}
}
