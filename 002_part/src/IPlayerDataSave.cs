/// <summary>
/// One saveable part of the player's save bundle (SaveDataManager): it hands out its data for
/// serialisation, takes it back, saves it locally and clears it.
/// </summary>
public interface IPlayerDataSave
{
    object Serialize();
    void LoadFromJson(object sObj);
    void Save();
    void Clear();
}
