/*
 * Describes game balance settings read from an XML string: level entries with distance thresholds
 * and speed factors, platform theme rules, and two spawn selectors, one for power-ups and one for
 * platforms. Load passes the text to XmlSerializerHelper, which builds the whole object graph from
 * it.
 */
using System.Xml.Serialization;
using Solmevio.XML;
using UnityEngine;

[System.Serializable]
public class BalanceData
{
    public static BalanceData Load(string sXml)
    {
        return XmlSerializerHelper.Load<BalanceData>(sXml);
    }

    public LevelData[] LevelList;
    public PlatformThemeRules PlatformThemeRules;
    public SpawnSelector PowerupSpawnSelector;
    public SpawnSelector PlatformSpawnSelector;
}

[System.Serializable]
public class LevelData
{
    /// <summary>
    /// The empty constructor is kept because XmlSerializer needs a parameterless constructor to
    /// create instances while reading.
    /// </summary>
    public LevelData()
    {
    }

    public LevelData(string sName, int iMinDistance, float fPlayerSpeedFactor)
    {
        Name = sName;
        MinDistance = iMinDistance;
        PlayerSpeedFactor = fPlayerSpeedFactor;
    }
    
    /// <summary>
    /// These three fields are marked as XML attributes, so each level element carries Name,
    /// MinDistance and PlayerSpeedFactor as attributes rather than as child elements.
    /// </summary>
    [XmlAttribute]
    public string Name;
    [XmlAttribute]
    public int MinDistance;
    [XmlAttribute]
    public float PlayerSpeedFactor;
}

[System.Serializable]
public class PlatformThemeRules
{
    public PlatformThemeRules()
    {
    }

    public PlatformThemeRules(StringArray pNormal, StringArray pSpecial, StringArray pContinuous, StringArray pSequence, StringArray pChangeThemeDistance)
    {
        NormalTheme = pNormal;
        SpecialTheme = pSpecial;
        ContinuousThemes = pContinuous;
        ThemeSequence = pSequence;
        ChangeThemeDistance = pChangeThemeDistance;
    }

    public StringArray NormalTheme;
    public StringArray SpecialTheme;
    public StringArray ContinuousThemes;
    public StringArray ThemeSequence;
    public StringArray ChangeThemeDistance;
}
