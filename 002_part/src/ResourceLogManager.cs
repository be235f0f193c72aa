/*
 * Records earn and spend entries in a ResourceLogData, each stamped with the session time, the
 * Unix time and the type name of the current panel. The static Track methods write through the
 * singleton instance. Awake loads persisted data when the load flag allows it, saves on every game
 * over, and logs a spend for each powerup purchase trigger. OnDestroy undoes both subscriptions.
 */
using UnityEngine;
using Solmevio.Patterns;
using System;
using Stopwatch = System.Diagnostics.Stopwatch;
using Solmevio.Trigger;
using Solmevio.Utils;

public class ResourceLogManager : SingletonComponent<ResourceLogManager>, IPlayerDataSave
{
    private ResourceLogData m_pResourceLogData;

    /// <summary>
    /// Load does nothing while this flag is false; SaveDataManager.LoadSerializedData sets it
    /// before calling Load.
    /// </summary>
    public bool load = false;

    public ResourceLogData ResourceLogData
    {
        get
        {
            if (m_pResourceLogData == null)
            {
                // Created on first access, so the log is never null even when nothing has been
                // loaded.
                m_pResourceLogData = new ResourceLogData();
            }

            return m_pResourceLogData;
        }
        set { m_pResourceLogData = value; }
    }

    protected override void Awake()
    {
        base.Awake();

        // With the flag at its default of false, this call returns without loading anything.
        Load();

        GameCycle.OnGameOver += GameCycle_OnGameOver;
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnPowerupBought, OnPowerupBought);
    }

    protected void OnDestroy()
    {
        GameCycle.OnGameOver -= GameCycle_OnGameOver;
        RenrenorTriggerManager.RemoveEvent(this);
    }

    private void GameCycle_OnGameOver()
    {
        Save();
    }

    private void OnApplicationPause(bool bPaused)
    {
    }

    public void LoadFromJson(object sObj)
    {
        if (sObj != null)
        {
            // A non-null object of any other type makes this cast throw InvalidCastException.
            this.ResourceLogData = (ResourceLogData)sObj;
        }
    }

    public void Save()
    {
        this.ResourceLogData.Save();
    }

    public object Serialize()
    {
        return this.ResourceLogData;
    }

    public void Clear()
    {
        this.ResourceLogData.Clear();
    }

    /// <summary>
    /// Tracks an earn action.
    /// </summary>
    /// <param name="sItem">Item earned.</param>
    /// <param name="sReason">Reason.</param>
    /// <param name="iValue">Value.</param>
    /// <param name="iCurrentValue">Balance after earn</param>
    public static void TrackEarnAction(string sItem, string sReason, int iValue, int iCurrentValue)
    {
        TrackAction("Earn", sItem, sReason, iValue, iCurrentValue);
    }

    /// <summary>
    /// Tracks an spent action.
    /// </summary>
    /// <param name="sItem">Item spent.</param>
    /// <param name="sReason">Reason.</param>
    /// <param name="iValue">Value.</param>
    /// <param name="iCurrentValue">Balance after spent</param>
    public static void TrackSpentAction(string sItem, string sReason, int iValue, int iCurrentValue)
    {
        // Spent values are always logged as negative numbers: 5 becomes -5, and -5 stays -5.
        TrackAction("Spent", sItem, sReason, (iValue < 0) ? iValue : -iValue, iCurrentValue);
    }

    /// <summary>
    /// Tracks an action.
    /// </summary>
    /// <param name="sAction">Action type (Earn/Spent).</param>
    /// <param name="sItem">Item.</param>
    /// <param name="sReason">Reason.</param>
    /// <param name="iValue">Value.</param>
    /// <param name="iCurrentValue">Balance after the action</param>
    public static void TrackAction(string sAction, string sItem, string sReason, int iValue, int iCurrentValue)
    {
        // The "#.##" format rounds to two decimals, so 12.345 becomes "12.35", and a time of
        // exactly 0 gives an empty string.
        string sSessionTime = SessionTracker.SessionTime.ToString("#.##");
        string sUnixDate = RenrenorGeneralUtility.ToUnixDate(DateTime.Now).ToString();
        string sCurrentScreen = "None";
        UIRenrenorPanel pCurrentScreen = RenrenorNGUITools.GetCurrentPanel();
        // When no panel is current, the entry records "None".
        if (pCurrentScreen != null) { sCurrentScreen = pCurrentScreen.GetType().Name; }
        // Goes through the singleton Instance, so an instance must exist when any Track method is
        // called.
        ResourceLogManager.Instance.ResourceLogData.AddAction(new ResourceLogData.LogData(sAction, sItem, sReason, iValue, iCurrentValue, sCurrentScreen, sSessionTime, sUnixDate));
    }

    public void Load()
    {
        if(!load)
        {
            return;
        }
        // The current data object, created empty if needed, loads the persisted log and is
        // replaced by the result.
        this.ResourceLogData = this.ResourceLogData.Load();
    }

    protected void OnPowerupBought(RenrenorTriggerEvent pEvent)
    {
        PowerupDataManager.PowerupItem pPowerup = pEvent.GetParam<PowerupDataManager.PowerupItem>(0);
        if (pPowerup != null)
        {
            string sSpentReason;
            int iCurrentValue;
            // The purchase event fires after the level has been raised, so an upgrade logs the new
            // level and a consumable logs the new quantity.
            if (pPowerup.Upgradable) { sSpentReason = "Upgrade Powerup"; iCurrentValue= pPowerup.GetItemLevel().Level; }
            else if (pPowerup.Consumable) { sSpentReason = "Purchase Powerup"; iCurrentValue = pPowerup.Quantity; }
            else { sSpentReason = "Unknown"; iCurrentValue = 0; }
            // Each purchase logs an amount of 1, which is stored as -1.
            TrackSpentAction(pPowerup.PowerUpName.ToString(), sSpentReason, 1, iCurrentValue);
        }
    }
}
