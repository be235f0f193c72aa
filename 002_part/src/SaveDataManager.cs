/*
 * Gathers each manager's save object into one Data record used for JSON serialization, per-part
 * saving, loading and clearing. GetSerializedData asks each manager to Serialize. Save fires
 * OnPreDataSave with that record and then calls Save on six of its parts. Load restores the
 * managers from a JSON string or a Data record through each manager's LoadFromJson.
 * LoadSerializedData sets each listed manager's load flag before calling its Load, because that
 * Load returns early while the flag is off.
 */
using UnityEngine;
using Solmevio.Patterns;
using Solmevio.Trigger;

public class SaveDataManager {

    /// <summary>
    /// JsonUtility writes these public fields under their own names, so renaming one changes the
    /// JSON key and old saves no longer fill it.
    /// </summary>
    public class Data
    {
        public WalletData wallet;
        public CollectableManager.Data collectable;
        public MissionManager.Data mission;
        public ProfileData profile;
        public PowerupData.JsonSerializer powerup;
        public ResourceLogData resourceLog;
        public DeviceData device;
    }

    public static void LoadSerializedData()
    {
        // Load returns without reading anything unless the flag is set first, so the order of
        // these two lines matters.
        Profile.Instance.load = true;
        Profile.Instance.Load();

        CollectableManager.Instance.load = true;
        CollectableManager.Instance.Load();

        Wallet.Instance.load = true;
        Wallet.Instance.Load();

        MissionManager.Instance.load = true;
        MissionManager.Instance.Load();

        ResourceLogManager.Instance.load = true;
        ResourceLogManager.Instance.Load();
    }

    private static Data GetSerializedData()
    {
        return new Data
        {
            wallet = (WalletData)Wallet.Instance.Serialize(),
            collectable = (CollectableManager.Data)CollectableManager.Instance.Serialize(),
            mission = (MissionManager.Data)MissionManager.Instance.Serialize(),
            profile = (ProfileData)Profile.Instance.Serialize(),
            powerup = (PowerupData.JsonSerializer)PowerupDataManager.Instance.Serialize(),
            resourceLog = (ResourceLogData)ResourceLogManager.Instance.Serialize(),
            device = (DeviceData)DeviceDataManager.Instance.Serialize()
        };
    }

    public static string Serialize()
    {
        return JsonUtility.ToJson(SaveDataManager.GetSerializedData());
    }

    public static void Save()
    {
        Data pSaveData = GetSerializedData();
        // Listeners receive the record itself before the per-part saves below run.
        RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnPreDataSave, pSaveData);

        pSaveData.wallet.Save();
        pSaveData.collectable.Save();
        pSaveData.mission.Save();
        pSaveData.profile.Save();
        pSaveData.powerup.Save();
        pSaveData.resourceLog.Save();
    }

    public static void Load(string sJsonData)
    {
        Data pSaveData = JsonUtility.FromJson<Data>(sJsonData);
        // When parsing yields null, nothing is loaded and the current state is kept.
        if (pSaveData == null)
        {
            return;
        }
        Load(pSaveData);
    }

    public static void Load(Data pSaveData)
    {
        // The managers' own LoadFromJson methods decide how they treat a null part. For example,
        // PowerupDataManager and ResourceLogManager skip null parts and keep their current state.
        Wallet.Instance.LoadFromJson(pSaveData.wallet);
        CollectableManager.Instance.LoadFromJson(pSaveData.collectable);
        MissionManager.Instance.LoadFromJson(pSaveData.mission);
        Profile.Instance.LoadFromJson(pSaveData.profile);
        PowerupDataManager.Instance.LoadFromJson(pSaveData.powerup);
        ResourceLogManager.Instance.LoadFromJson(pSaveData.resourceLog);
    }

    public static void Clear()
    {
        Wallet.Instance.Clear();
        CollectableManager.Instance.Clear();
        MissionManager.Instance.Clear();
        Profile.Instance.Clear();
        PowerupDataManager.Instance.Clear();
        ResourceLogManager.Instance.Clear();
    }
}
