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

	/// <summary>
	/// True until a boot has gone through the preloader without error.
	/// </summary>
	public static bool IsFirstLogin()
	{
		return Solmevio.Utils.UnityPrefs.PlayerPrefsX.GetBool(ScenePreload.FirstLoginPrefsKey, true);
	}

	/// <summary>
	/// Whether this build is the one for the Bemobi store (built with the BEMOBI symbol).
	/// </summary>
	public static bool IsBemobiBuild()
	{
#if BEMOBI
		return true;
#else
		return false;
#endif
	}

	/// <summary>
	/// The colour a value is shown in (the currencies have one); null when it has none.
	/// </summary>
	public static Solmevio.Utils.RenrenorColor? GetEnumColor(System.Enum eValue)
	{
		if (eValue is SHOP_ITEM_CURRENCY)
		{
			return new Solmevio.Utils.RenrenorColor((SHOP_ITEM_CURRENCY)eValue == SHOP_ITEM_CURRENCY.HARD_CURRENCY ? "#FF3C5A" : "#FFD200");
		}
		return null;
	}
}
