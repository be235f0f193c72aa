// Placeholder, not outside code: the power-up levels as the gameplay files read them (every
// power-up at its first level, value 1), until issue F brings 002_part/src/PowerupDataManager.cs
// into the build. Delete this file then (the two would clash).
using Solmevio.Patterns;

public class PowerupDataManager : SingletonClass<PowerupDataManager>
{
    public class ItemLevel
    {
        public float Value = 1f;
        public float Time;
    }

    public void LoadXmlData()
    {
    }

    public ItemLevel GetCurrentItemLevel(PowerUpName eName)
    {
        return new ItemLevel();
    }
}
