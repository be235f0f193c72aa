namespace Solmevio.Localization
{
	/// <summary>
	/// Text ids of the language table (Lokakit) that the code names, for Lokaki.GetText.
	/// </summary>
	public static class Localization
	{
		public static class ID
		{
			public const int GUI_AD_TITLE = 610;
			public const int GUI_AD_NO_INTERNET = 611;
			public const int GUI_AD_ERROR = 612;
		}
	}
}
