/*
 * Keeps the player's soft and hard currency balances and their running totals in a WalletData
 * object. Static helpers act on the single instance. Adding raises the balance and total earned,
 * while spending first checks the balance, then lowers it and adds to spent. Every change raises a
 * C# event and a game trigger with the new balance, then saves the data. Buying a currency records
 * the amount as bought and then takes the same add path, and when no instance exists, queries
 * return 0 or false and changes are ignored.
 */
using System;
using Solmevio.Patterns;
using Solmevio.Trigger;
using UnityEngine;

public class Wallet : SingletonComponent<Wallet>, IPlayerDataSave
{
	/// <summary>
	/// Load reads saved data only when this flag is true; otherwise the wallet starts from an empty
	/// WalletData.
	/// </summary>
	public bool 	load = false;
	private WalletData m_WalletData;
	
    public WalletData WalletData
	{
		get
		{
			// Created lazily, so the property never returns null and callers may touch balances
			// before any load.
			if (m_WalletData == null)
			{
				m_WalletData = new WalletData();
			}
			return m_WalletData;
		}
		
		set
		{
			m_WalletData = value;
		}
	}
	public static event Action<int> OnSoftCurrencyUpdated = delegate {};
	public static event Action<int> OnHardCurrencyUpdated = delegate {};
	/// <summary>
	/// When true, Awake fills the balances through Create instead of calling Load.
	/// </summary>
	private static bool createFromFile = false;
	
    public static int CurrentSoftCurrency
    {
        get { return Instance != null ? Instance.WalletData.SoftCurrency.Available : 0; }
        set { if (Instance != null) { Instance.WalletData.SoftCurrency.Available = value; } }
    }
    public static int CurrentHardCurrency
    {
        get { return Instance != null ? Instance.WalletData.HardCurrency.Available : 0; }
        set { if (Instance != null) { Instance.WalletData.HardCurrency.Available = value; } }
    }
	
	protected override void Awake()
    {
        base.Awake();

        if (createFromFile)
        {
            Create();
        }
        else
        {
            Load();
        }

        // The account-creation trigger later overwrites both balances with the server's start
        // values.
        RenrenorTriggerManager.AddEvent("OnAccountCreated", OnAccountCreated);
    }

    protected void OnDestroy()
    {
        RenrenorTriggerManager.RemoveEvent(this);
    }
	
	public static void AddSoft(int iAmount){
        if (Instance == null) { return; }

        // Example: with 50 available, AddSoft(20) leaves 70 available and raises TotalEarned by 20
        // before the update event and save.
        CurrentSoftCurrency += iAmount;
        Instance.WalletData.SoftCurrency.TotalEarned += iAmount;

        TriggerSoftChange();
        Instance.Save();
    }

    public static bool HasSoftCurrency(int iAmount) {
        if (Instance == null) { return false; }
        // An amount equal to the balance counts as enough.
        return CurrentSoftCurrency >= iAmount ? true : false;
    }
	
	public static bool UseSoftCurrency(int iAmount) {
        if (Instance == null) { return false; }

        // When the balance is short, nothing changes, no event is raised and false is returned;
        // for example, 50 available and 80 requested leaves 50.
        if (!HasSoftCurrency(iAmount)) { return false; }

        CurrentSoftCurrency -= iAmount;
        Instance.WalletData.SoftCurrency.Spent += iAmount;

        TriggerSoftChange();
        Instance.Save();

        return true;
    }
	
	public static bool UseCurrency(SHOP_ITEM_CURRENCY eCurrency, int iAmount) {
        if (Instance == null) { return false; }

        switch (eCurrency)
        {
            case SHOP_ITEM_CURRENCY.HARD_CURRENCY:
                return UseHardCurrency(iAmount);
            case SHOP_ITEM_CURRENCY.SOFT_CURRENCY:
                return UseSoftCurrency(iAmount);
            default:
                return false;
        }
	}
	
	public static bool HasCurrency(SHOP_ITEM_CURRENCY eCurrency, int iAmount) {
        if (Instance == null) { return false; }

        switch (eCurrency)
        {
            case SHOP_ITEM_CURRENCY.HARD_CURRENCY:
                return HasHardCurrency(iAmount);
            case SHOP_ITEM_CURRENCY.SOFT_CURRENCY:
                return HasSoftCurrency(iAmount);
            // Ad-paid items count as affordable here, while UseCurrency falls to its default case
            // and returns false for them.
            case SHOP_ITEM_CURRENCY.ADS:
                return true;
            default:
                return false;
        }
	}

    public static int GetCurrentCurrency(SHOP_ITEM_CURRENCY eCurrency)
    {
        if (Instance == null) { return 0; }

        switch (eCurrency)
        {
            case SHOP_ITEM_CURRENCY.HARD_CURRENCY:
                return CurrentHardCurrency;
            case SHOP_ITEM_CURRENCY.SOFT_CURRENCY:
                return CurrentSoftCurrency;
            default:
                return 0;
        }
	}
	
	public static void BuySoftCurrency(int iAmount){
        if (Instance == null) { return; }

        // Bought is raised before AddSoft, so bought coins are also counted in TotalEarned. For
        // example, buying 100 raises Bought, TotalEarned and Available by 100 each.
        Instance.WalletData.SoftCurrency.Bought += iAmount;
        AddSoft(iAmount);
    }
	
	/// <summary>
	/// Any other currency type, such as ADS, is ignored.
	/// </summary>
	public static void AddCurrency (SHOP_ITEM_CURRENCY eCurrency, int iAmount) {
		if(eCurrency == SHOP_ITEM_CURRENCY.HARD_CURRENCY){
			AddHard(iAmount);
		}else if(eCurrency == SHOP_ITEM_CURRENCY.SOFT_CURRENCY){
			AddSoft(iAmount);
		}
	}
	
	public static void AddHard(int iAmount) {
        if (Instance == null) { return; }

        CurrentHardCurrency += iAmount;
        Instance.WalletData.HardCurrency.TotalEarned += iAmount;

        TriggerHardChange();
        Instance.Save();
    }
	
	public static bool HasHardCurrency(int iAmount) {
        if (Instance == null) { return false; }
        return CurrentHardCurrency >= iAmount ? true : false;
    }
	
	public static bool UseHardCurrency(int iAmount) {
        if (Instance == null) { return false; }

        if (!HasHardCurrency(iAmount)) { return false; }

        CurrentHardCurrency -= iAmount;
        Instance.WalletData.HardCurrency.Spent += iAmount;

        TriggerHardChange();
        Instance.Save();

        return true;
    }
	
	public static void BuyHardCurrency(int iAmount){
        if (Instance == null) { return; }

        Instance.WalletData.HardCurrency.Bought += iAmount;
        AddHard(iAmount);
    }

    //-------------------------------------------------
    private void Create()
    {
        // Only the soft balance and its totals get fixed figures here; the hard balance keeps
        // whatever WalletData holds. No event is raised and nothing is saved.
        CurrentSoftCurrency                          = 10000;
        WalletData.SoftCurrency.TotalEarned            = 3000;
        WalletData.SoftCurrency.Spent                  = 1000;
        WalletData.SoftCurrency.Collected              = 3000;
        WalletData.SoftCurrency.Bought                 = 0;
        WalletData.SoftCurrency.Advertisement          = 0;
    }
    //-------------------------------------------------
    public void Load()
    {
        if (!load) { return; }
        // The loaded object replaces the current one as a whole rather than being merged.
        WalletData = WalletData.Load();
    }
	
    public void Clear(){
        WalletData.Clear();
	}

    //-------------------------------------------------
    public void OnAccountCreated(RenrenorTriggerEvent eEvt)
    {
        // Both balances are overwritten with the start values (coins and gems) and saved, but no
        // update events are raised.
        WalletData.SoftCurrency.Available     = GameServerDefs.GetData().GetStartCoins();
        WalletData.HardCurrency.Available = GameServerDefs.GetData().GetStartGems();

        WalletData.Save();
    }
	//-------------------------------------------------
	protected static void TriggerSoftChange(){
        // The balance is read after the change, so subscribers receive the new value, not the
        // delta.
        int iAmount = CurrentSoftCurrency;
        OnSoftCurrencyUpdated(iAmount);
        RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnSoftCurrencyUpdated, iAmount);
	}
	//-------------------------------------------------
	protected static void TriggerHardChange(){
        int iAmount = CurrentHardCurrency;
        OnHardCurrencyUpdated(iAmount);
        RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnHardCurrencyUpdated, iAmount);
	}
	
	
	//-------------------------------------------------
	public object Serialize(){
		// Returns the live WalletData object itself for the save system.
		return WalletData;
	}
	
	//-------------------------------------------------
	public void LoadFromJson(object sObj){
		// A null object is logged and ignored, leaving the current data in place.
		if(sObj != null){
			WalletData	= (WalletData)sObj;
		}else{
			UnityEngine.Debug.LogError(@"LoadFromJson has an invalid Object: "+sObj);
		}
	}
	
	//-------------------------------------------------
	public void Save(){
		WalletData.Save();
	}
}
