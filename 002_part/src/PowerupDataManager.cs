/*
 * Holds one PowerupItem for each PowerUpName except Unknown. Each item pairs level and price
 * definitions read from XML with per-player save state such as level and quantity. The constructor
 * calls Initialize, which builds the dictionary, loads the XML and listens for the powerup file to
 * be downloaded again. Each XML load copies the definitions in, clamps saved levels to their
 * range, reloads the local save, then marks the manager initialized and runs the registered
 * callbacks. Buying, rewards, saving and serializing all work through the dictionary; the
 * serializer is rebuilt from it before each save.
 */
using UnityEngine;
using System.Collections.Generic;
using Solmevio.Patterns;
using Solmevio.Trigger;

public class PowerupDataManager : SingletonClass<PowerupDataManager>, IPlayerDataSave
{
	public PowerupDataManager() : base()
    {
        Initialize();
    }

    /// <summary>
    /// Returned through SaveName.
    /// </summary>
    private const string FileName = "RenrenorPowerupData";

    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplay}")]
    public class PowerupItem
    {
        /// <summary>
        /// Null until an XML load supplies an entry for this name. PowerUpName, MaxLevel and the
        /// level lookups read it directly, while Consumable and Upgradable check for null and
        /// return false.
        /// </summary>
        public PowerupData.PowerupXmlReader.Item pItemData;
        public PowerupData.JsonSerializer.Item pItemSave;

        public PowerupItem(PowerUpName eName)
        {
            // Starts at level 0 with quantity 0 until a loaded save replaces this object.
            pItemSave = new PowerupData.JsonSerializer.Item(eName, 0, 0);
        }

        public PowerUpName PowerUpName { get { return pItemData.PowerupName; } }
        public int MaxLevel { get { return pItemData.MaxLevel; } }
        public int Quantity { get { return pItemSave.Quantity; } }
        public bool Consumable { get { return pItemData != null && pItemData.Category == PowerupData.Category.Consumable; } }
        public bool Upgradable
        {
            get
            {
                bool bUpgradable = false;
                if (pItemData != null)
                {
                    switch (pItemData.Category)
                    {
                        case PowerupData.Category.Upgradable: bUpgradable = true; break;
                        // Permanent items count as upgradable, so buying one raises its level
                        // rather than its quantity.
                        case PowerupData.Category.Permanent: bUpgradable = true; break;
                    }
                }
                return bUpgradable;
            }
        }
        public bool Unlocked { get { return pItemSave.Unlocked; } }

        public string DebuggerDisplay
        {
            get { return string.Format("{0} (x{1})", PowerUpName.ToString(), Quantity.ToString()); }
        }

        public bool CanConsume()
        {
            // Items that are not consumable can always be used; consumables defer to the save
            // item's CanUse.
            if (!Consumable)
            {
                return true;
            }
            return pItemSave.CanUse;
        }

        public bool IsMaxLevel()
        {
            bool bResult = false;
            if (pItemSave != null)
            {
                if (pItemSave.CurrentLevel >= MaxLevel) { bResult = true; }
            }
            else { bResult = false; }
            return bResult;
        }

        public void Consume()
        {
            if (Consumable)
            {
                // The quantity never drops below zero: 3 becomes 2, and 0 stays 0.
                pItemSave.Quantity = (pItemSave.Quantity > 0) ? (pItemSave.Quantity - 1) : 0;
            }
        }

        public void AddItemAmount(int iAmount)
        {
			// The amount is not clamped, so a negative amount lowers the quantity. The event
			// carries the save item, not this wrapper.
			pItemSave.Quantity += iAmount;
            RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnPowerupDataAddAmount, pItemSave);
        }

        public PowerupData.PowerupXmlReader.ItemLevel GetItemLevel() { return GetItemLevel(pItemSave.CurrentLevel); }
        public PowerupData.PowerupXmlReader.ItemLevel GetItemLevelBuy() 
        {
            PowerupData.PowerupXmlReader.ItemLevel pItemLevel = null;
            // An upgradable item is priced by the level it would reach. For example, at level 2 it
            // returns the level 3 entry. Other items use the entry for their current level.
            if (Upgradable) pItemLevel = GetItemLevelNext();
            else pItemLevel = GetItemLevel();
            return pItemLevel;
        }
        public PowerupData.PowerupXmlReader.ItemLevel GetItemLevelNext() { return GetItemLevel(pItemSave.CurrentLevel + 1); }
        public PowerupData.PowerupXmlReader.ItemLevel GetItemLevel(int iLevelIndex)
        {
            // Matches on each entry's Level field, not on the array position, and returns null if
            // no entry has that level.
            for (int i = 0; i < pItemData.ItemLevelList.Length; i++)
            {
                if (pItemData.ItemLevelList[i].Level == iLevelIndex) { return pItemData.ItemLevelList[i]; }
            }
            return null;
        }
        /// <summary>
        /// Several entries can share a level, one per currency. Ad-priced entries are dropped when
        /// no ad can be shown for this powerup's name.
        /// </summary>
        public List<PowerupData.PowerupXmlReader.ItemLevel> GetItemLevels(int iLevelIndex)
        {
            bool bCanShowAds = AdSystemHelper.CanShowEvent(this.PowerUpName.ToString(), true);
            
            List<PowerupData.PowerupXmlReader.ItemLevel> lResult = new List<PowerupData.PowerupXmlReader.ItemLevel>();

            for (int i = 0; i < pItemData.ItemLevelList.Length; i++)
            {
                if (pItemData.ItemLevelList[i].Level == iLevelIndex)
                {
                    if (pItemData.ItemLevelList[i].CurrencyType != SHOP_ITEM_CURRENCY.ADS ||
                        (pItemData.ItemLevelList[i].CurrencyType == SHOP_ITEM_CURRENCY.ADS && bCanShowAds))
                    {
                        lResult.Add(pItemData.ItemLevelList[i]);
                    }
                }
            }

            return lResult;
        }
    }

    private PowerupData.PowerupXmlReader m_pDataXmlReader;
    private PowerupData.PowerupXmlReader DataReader { get { return m_pDataXmlReader; } set { m_pDataXmlReader = value; } }
    private PowerupData.JsonSerializer m_pDataJsonSerializer;
    /// <summary>
    /// Created on first access, so a null assignment is replaced by an empty serializer when the
    /// property is next read.
    /// </summary>
    private PowerupData.JsonSerializer DataSerializer { get { if (m_pDataJsonSerializer == null) m_pDataJsonSerializer = new PowerupData.JsonSerializer(); return m_pDataJsonSerializer; } set { m_pDataJsonSerializer = value; } }

    private Dictionary<PowerUpName, PowerupItem> m_pPowerupItem;
    public Dictionary<PowerUpName, PowerupItem> PowerupItemDictionary { get { return m_pPowerupItem; } set { m_pPowerupItem = value; } }
    public string SaveName { get { return FileName; } }

    private bool m_bInitialized;
    public bool Initialized { get { return m_bInitialized; } set { m_bInitialized = value; } }

    /// <summary>
    /// A multicast delegate; every registered action runs on each OnInitialize.
    /// </summary>
    private System.Action m_pOnInitialize;

    public void Initialize()
    {
        this.PowerupItemDictionary = new Dictionary<PowerUpName, PowerupItem>();
        PowerUpName[] cArrayPowerupName = System.Enum.GetValues(typeof(PowerUpName)) as PowerUpName[];
        foreach (PowerUpName eName in cArrayPowerupName)
        {
            // Unknown gets no entry, so looking it up in the dictionary throws
            // KeyNotFoundException.
            if (eName == PowerUpName.Unknown) { continue; }
            this.PowerupItemDictionary.Add(eName, new PowerupItem(eName));
        }

        // On first construction the reader is still null, so this loads the file currently held by
        // the downloader.
        LoadXmlData();

        // A later download of the powerup file reloads the definitions and runs the initialize
        // callbacks again.
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnDataDownloadFinish, OnFileDownloaded);
    }

    protected void OnFileDownloaded(RenrenorTriggerEvent pEvent)
    {
        GameDataDownloader.FILES eFile = pEvent.GetParam<GameDataDownloader.FILES>(0);
        if (eFile == GameDataDownloader.FILES.PowerupInfo)
        {
            LoadXmlData(GameDataDownloader.GetInstance().GetFile(eFile));
        }
    }

    public void RegisterInitializeCallback(System.Action pAction)
    {
        m_pOnInitialize += pAction;
        // The action is still added, so a caller that registers after initialization runs now and
        // again on every later XML load.
        if (this.Initialized) { pAction.Invoke(); }
    }

    public void OnInitialize()
    {
        this.Initialized = true;

        if (null != m_pOnInitialize) { m_pOnInitialize.Invoke(); }
    }

    public void LoadXmlData()
    {
        if (DataReader == null)
        {
            LoadXmlData(GameDataDownloader.GetInstance().GetFile(GameDataDownloader.FILES.PowerupInfo));
        }
    }

    public void LoadXmlData(string sXml)
    {
        // When Load yields null, items keep their earlier pItemData, but the local save is still
        // reloaded and the callbacks still run.
        DataReader = PowerupData.PowerupXmlReader.Load(sXml);
        if (DataReader != null)
        {
            foreach (PowerupData.PowerupXmlReader.Item pItem in DataReader.ItemList)
            {
                PowerupItemDictionary[pItem.PowerupName].pItemData = pItem;

                // Called once both halves of the item may be set, so a save loaded earlier is
                // clamped to the new bounds.
                ValidateLevels(pItem.PowerupName);
            }
        }

        // The local save is read after the definitions so that ValidateLevels has bounds to clamp
        // against.
        LoadLocal();

        OnInitialize();
    }

    public void LoadJsonSave(string sJson)
    {
        DataSerializer = PowerupData.JsonSerializer.Load(sJson);
        if (DataSerializer != null)
        {
            LoadJsonSave(DataSerializer);
        }
    }

    public void LoadJsonSave(PowerupData.JsonSerializer pPowerupData)
    {
		DataSerializer = pPowerupData;
		if(DataSerializer != null && DataSerializer.ItemList != null)
		{
	        foreach (PowerupData.JsonSerializer.Item pItem in DataSerializer.ItemList)
	        {
	            // Saved entries whose name has no dictionary slot, such as Unknown, are skipped.
	            if (PowerupItemDictionary.ContainsKey(pItem.PowerupNameEnum))
	            {
	                // The loaded item object becomes the live save state, so later level and
	                // quantity changes write into it.
	                PowerupItemDictionary[pItem.PowerupNameEnum].pItemSave = pItem;

	                ValidateLevels(pItem.PowerupNameEnum);
	            }
	        }
		}
    }

    private void ValidateLevels(PowerUpName ePowerupName)
    {
        PowerupData.JsonSerializer.Item pItemSave = PowerupItemDictionary[ePowerupName].pItemSave;
        PowerupData.PowerupXmlReader.Item pItemXml = PowerupItemDictionary[ePowerupName].pItemData;
        // With a start level of 1 and a max of 5, a saved 0 becomes 1, 7 becomes 5, and 3 is left
        // as is.
        if (pItemSave == null || pItemXml == null) { return; }
        int iMinLevel = pItemXml.StartLevel;
        int iMaxLevel = pItemXml.MaxLevel;

        // min level
        pItemSave.CurrentLevel = (pItemSave.CurrentLevel < iMinLevel) ? iMinLevel : pItemSave.CurrentLevel;
        // max level
        pItemSave.CurrentLevel = (pItemSave.CurrentLevel > iMaxLevel) ? iMaxLevel : pItemSave.CurrentLevel;
    }

    public PowerupItem GetPowerupByName(PowerUpName eName)
    {
        return PowerupItemDictionary[eName];
    }

    public PowerupData.PowerupXmlReader.ItemLevel GetCurrentItemLevel(PowerUpName eName)
    {
        return PowerupItemDictionary[eName].GetItemLevel();
    }

    public List<PowerupItem> GetPowerupsByCategory(PowerupData.Category eCategory)
    {
        List<PowerupItem> pPowerupList = new List<PowerupItem>();

        foreach (var pPowerupData in this.PowerupItemDictionary)
        {
            // Items without XML data are left out of every category.
            if (pPowerupData.Value.pItemData != null && pPowerupData.Value.pItemData.Category == eCategory)
            {
                pPowerupList.Add(pPowerupData.Value);
            }
        }
        return pPowerupList;
    }

    private void UpdateDataSave()
    {
        List<PowerupData.JsonSerializer.Item> pListPowerup = new List<PowerupData.JsonSerializer.Item>();

        foreach (var pPowerupData in this.PowerupItemDictionary)
        {
            // Every dictionary entry is written, including those that never received XML data,
            // carrying only level and quantity.
            pListPowerup.Add(new PowerupData.JsonSerializer.Item(pPowerupData.Key, pPowerupData.Value.pItemSave.CurrentLevel, pPowerupData.Value.pItemSave.Quantity));
        }

        DataSerializer = new PowerupData.JsonSerializer();
        DataSerializer.ItemList = pListPowerup.ToArray();
    }

    public void Save()
    {
        UpdateDataSave();
        DataSerializer.Save();
    }

    public void LoadLocal()
    {
        // Reads the persisted data through the serializer's Load and applies it as the current
        // save.
        LoadJsonSave(DataSerializer.Load());
    }

    public object Serialize()
    {
        UpdateDataSave();
        return DataSerializer;
    }

    public void Clear()
    {
        // Only powerups listed in the loaded XML are reset to level 0 and quantity 0; the rest
        // keep their current save objects.
        DataSerializer.Clear();
		if(DataReader != null)
		{
	        foreach (PowerupData.PowerupXmlReader.Item pItem in DataReader.ItemList)
	        {
	            this.PowerupItemDictionary[pItem.PowerupName].pItemSave = new PowerupData.JsonSerializer.Item(pItem.PowerupName, 0, 0);
	        }
		}
    }

    public void LoadFromJson(object sObj)
    {
        if (sObj != null)
        {
            // A non-null object of any other type makes this cast throw InvalidCastException.
            PowerupData.JsonSerializer pPowerupData = (PowerupData.JsonSerializer)sObj;
            LoadJsonSave(pPowerupData);
        }
    }

    public void BuyPowerup(PowerupItem pPowerup, System.Action<bool> OnPowerupBought = null)
    {
        bool bSuccess = false;
        if (pPowerup != null)
        {
            bool bCanUpgrade = false;
            if (pPowerup.Upgradable)
            {
                int iCurrentLevel = pPowerup.pItemSave.CurrentLevel;
                int iMaxLevel = pPowerup.MaxLevel;
                // Example: with a max of 5, an item at level 4 can be bought and one at level 5
                // cannot.
                bCanUpgrade = (iCurrentLevel < iMaxLevel);
            }
            else { bCanUpgrade = true; }

            if (bCanUpgrade)
            {
                // When no Wallet instance exists, the check below is skipped and the purchase goes
                // ahead without a charge.
                PowerupData.PowerupXmlReader.ItemLevel pItemLevel = pPowerup.GetItemLevelBuy();
                // An ad-priced level is paid by the watched ad; any other is granted only when paid.
                if (SingletonComponent<Wallet>.HasInstance() && pItemLevel.CurrencyType != SHOP_ITEM_CURRENCY.ADS && !Wallet.UseCurrency(pItemLevel.CurrencyType, pItemLevel.Price))
                {
                    // A failed charge reports false and returns at once, so the callback at the
                    // end is not invoked a second time.
                    if (null != OnPowerupBought) { OnPowerupBought.Invoke(false); }
                    return;
                }

                bSuccess = true;
                if (pPowerup.Upgradable)
                {
                    // Upgradable and permanent items gain one level; their quantity is unchanged.
                    pPowerup.pItemSave.AddItemLevel(1);
                }
                else if (pPowerup.Consumable)
                {
                    pPowerup.AddItemAmount(1);
                }
                else
                {
                    // An item that is neither upgradable nor consumable reports false and fires no
                    // OnPowerupBought.
                    bSuccess = false;
                }

                if (bSuccess)
                {
                    // ResourceLogManager listens for this event to log the spend.
                    RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnPowerupBought, pPowerup);
                }
            }

            // Every path through this method invokes the callback once.
            if (null != OnPowerupBought) { OnPowerupBought.Invoke(bSuccess); }
        }
        else
        {
            if (null != OnPowerupBought) { OnPowerupBought.Invoke(bSuccess); }
        }
    }

    public List<PowerupItem> GetUpgradablePowerupItem()
    {
        // Upgradable items come first, then permanent ones, each group in dictionary order.
        List<PowerupItem> pUpgrades = GetPowerupsByCategory(PowerupData.Category.Upgradable);
        pUpgrades.AddRange(GetPowerupsByCategory(PowerupData.Category.Permanent));
        return pUpgrades;
    }

    public void AddReward(GameRewardData pRewardData)
    {
        GameRewardDataItem[] pRewards = pRewardData.GetRewardsAll() as GameRewardDataItem[];
        if (pRewards != null)
        {
            for (int i = 0; i < pRewards.Length; i++) { AddReward(pRewards[i]); }
        }
    }

    public void AddReward(GameRewardDataItem pRewardDataItem)
    {
		// Rewards of other types are ignored here.
		if(pRewardDataItem != null && pRewardDataItem.IsRewardType<PowerUpName>())
		{
			PowerUpName ePowerupName = pRewardDataItem.GetRewardEnum<PowerUpName>();
			int iRewardAmount = pRewardDataItem.GetAmount();
            PowerupItem pPowerup = GetPowerupByName(ePowerupName);
            if (pPowerup != null)
            {
                pPowerup.AddItemAmount(iRewardAmount);
            }
        }
    }

    /// <summary>
    /// Returns the enabled consumables that are offered in game. Those that CanConsume allows come
    /// first, in dictionary order, followed by the rest sorted by current-level price, cheapest
    /// first.
    /// </summary>
    public PowerupItem[] GetGameplayPowerups()
    {
        List<PowerupItem> lUseNow = new List<PowerupItem>(4);
        List<PowerupItem> lFilter = new List<PowerupItem>(4);
        
        List<PowerupItem> lConsumable = GetPowerupsByCategory(PowerupData.Category.Consumable);

        for(int i = 0; i < lConsumable.Count; i++)
        {
            // Skips items that are disabled or not offered in game.
            if (!lConsumable[i].pItemData.Enabled || !lConsumable[i].pItemData.CanOfferInGame)
            {
                continue;
            }

            if (lConsumable[i].CanConsume())
            {
                lUseNow.Add(lConsumable[i]);
            }
            else
            {
                lFilter.Add(lConsumable[i]);
            }
        }

        lFilter.Sort((PowerupItem p1, PowerupItem p2) => 
            {
                // Example: items priced 50, 10 and 30 end up ordered 10, 30, 50.
                return p1.GetItemLevel().Price.CompareTo(p2.GetItemLevel().Price);
            }
        );

        lUseNow.AddRange(lFilter);
        return lUseNow.ToArray();
    }
}
