/// <summary>
/// Game helpers.
/// </summary>
public static class GameUtility
{
	/// <summary>
	/// The menu's play: prepares a new run of the game in the loaded scene and starts it. A run
	/// that ends on a tutorial platform comes back here to play again. A player marked for the
	/// tutorial plays it until it is completed.
	/// </summary>
	public static void LoadGame()
	{
		GameMode eMode = Tutorial.GetRunMode();
		GameCycle.PreloadGame(eMode);
		GameCycle.InitGame(eMode);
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

	/// <summary>
	/// Opens the power-up picker with the items; the choice, or null when none, goes to delOnSelect
	/// once. The countdown lasts fTimeout seconds, or SELECT_POWERUP_TIME when it is not given.
	/// </summary>
	public static void OpenSelectPowerup(PowerupDataManager.PowerupItem[] vPowerups, System.Action<PowerupDataManager.PowerupItem> delOnSelect, float? fTimeout = null)
	{
		ConsumablePowerPopup pPopup = UIPopupManager.GetPopup<ConsumablePowerPopup>(true);
		pPopup.SetPowerup(vPowerups);
		pPopup.SetMaxTime(fTimeout ?? SELECT_POWERUP_TIME);
		pPopup.AddSelectDelegate(delOnSelect);
		pPopup.Open();
	}

	/// <summary>
	/// Seconds the power-up picker stays open when its caller gives no time.
	/// </summary>
	public const float SELECT_POWERUP_TIME = 5.0f;

	/// <summary>
	/// True when the item has a level to buy and the wallet can pay for it.
	/// </summary>
	public static bool MayBuyPowerup(PowerupDataManager.PowerupItem pItem)
	{
		if (pItem.Upgradable && pItem.IsMaxLevel())
		{
			return false;
		}
		PowerupData.PowerupXmlReader.ItemLevel pLevel = pItem.GetItemLevelBuy();
		return pLevel != null && Wallet.HasCurrency(pLevel.CurrencyType, pLevel.Price);
	}

	/// <summary>
	/// Buys one unit (or the next level) of the item with the wallet and saves the stock when it is
	/// bought.
	/// </summary>
	public static void DoBuyPowerupProcess(PowerupDataManager.PowerupItem pItem)
	{
		PowerupDataManager.Instance.BuyPowerup(pItem, (bBought) =>
		{
			if (bBought)
			{
				PowerupDataManager.Instance.Save();
			}
		});
	}
}
