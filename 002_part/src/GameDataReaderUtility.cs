/*
 * Loads game configuration XML fetched through GameDataDownloader and turns it into typed data,
 * with results memoized in two static dictionaries shared by every caller and subclass. GetXMLDoc
 * parses file text and can cache the document. The lookup methods build their own cache keys,
 * parse once, and store even null results, so missing files or keys are not fetched again until
 * ClearCache empties both dictionaries. LoadXmlDatas and LoadXmlData fill BaseXMLData subclasses
 * from matching elements, and the public getters for countries, shop items and tutorials sit on
 * top of them.
 */
using Solmevio.XML;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System;

public abstract class GameDataReaderUtility
{
    private const string UNDEFINED_TYPE = "Undefined";

    /// <summary>
    /// Maps composite keys to parsed results; a stored null marks a lookup that already failed, and
    /// TryGetValue still reports it as a hit.
    /// </summary>
    protected static readonly Dictionary<string, object> m_dCache = new Dictionary<string, object>();
    /// <summary>
    /// Holds parsed documents by file name, only for calls that pass bFromCache.
    /// </summary>
    protected static readonly Dictionary<string, XmlDocument> m_dCacheXmlDoc = new Dictionary<string, XmlDocument>();

    protected GameDataReaderUtility()
    { }

    protected static XmlDocument GetXMLDoc(string sFileName, bool bFromCache = false)
    {
        XmlDocument xDoc;
        if (bFromCache && m_dCacheXmlDoc.TryGetValue(sFileName, out xDoc))
        {
            return xDoc;
        }

        var sFileContent = GameDataDownloader.GetInstance().GetFile(sFileName);

        // A missing file logs a warning and yields null; with bFromCache that null is stored, so
        // later cached calls skip the download.
        if (sFileContent == null)
        {
            Debug.LogWarning("XML: Resource not found: " + sFileName);
            xDoc = null;
        }
        else
        {
            xDoc = new XmlDocument();
            // LoadXml throws XmlException on malformed text, before anything is cached.
            xDoc.LoadXml(sFileContent);
        }

        if (bFromCache)
        {
            m_dCacheXmlDoc[sFileName] = xDoc;
        }

        return xDoc;
    }

    protected static XmlNodeList GetXMLNodeList(string sName, bool bFromCache = false)
    {
        // The file name is the tag plus "Configs": tag "Item" reads file "ItemConfigs" and returns
        // every Item element in document order.
        var xDoc = GetXMLDoc(sName + "Configs", bFromCache);
        if (xDoc != null)
        {
            return xDoc.GetElementsByTagName(sName);
        }
        return null;
    }

    public static void ClearCache()
    {
        // Cached objects and nulls persist until this runs, so changed or newly available files
        // are only seen afterwards.
        m_dCache.Clear();
        m_dCacheXmlDoc.Clear();
    }

    public static string GetDefsValue(GameDataDownloader.FILES eFile, string sKey)
    {
        string sResult = null;
        string sCacheKey = eFile.ToString() + sKey;

        object pCacheValue = null;
        if (m_dCache.TryGetValue(sCacheKey, out pCacheValue))
        {
            if (pCacheValue != null)
            {
                sResult = pCacheValue.ToString();
            }
            return sResult;
        }

        var xDoc = GetXMLDoc(eFile.ToString(), true);

        // Takes the first element with that tag anywhere in the document. A missing file or tag
        // caches null.
        var pNode = xDoc != null ? xDoc.GetElementsByTagName(sKey).Item(0) : null;
        if (pNode != null)
        {
            sResult = pNode.InnerText;
        }

        m_dCache[sCacheKey] = sResult;

        return sResult;
    }

    public static XmlDocument GetIAPInfoXML()
    {
        string sCacheKey = "IAPInfoXML";

        object pCacheValue = null;
        if (m_dCache.TryGetValue(sCacheKey, out pCacheValue))
        {
            return (XmlDocument)pCacheValue;
        }

        var xDoc = GetXMLDoc("IAPInfo", true);

        // Add cannot collide here, because the TryGetValue miss just above means the key is
        // absent; the document is also kept in the document cache.
        m_dCache.Add(sCacheKey, xDoc);

        return xDoc;
    }

    public static CountryData[] GetCountryDataAll()
    {
        CountryData[] aCountries = null;

        string sCacheKey = "GetCountryDataAll";

        object pCacheValue = null;
        if (m_dCache.TryGetValue(sCacheKey, out pCacheValue))
        {
            if(pCacheValue!=null)
            {
                aCountries = (CountryData[])pCacheValue;
            }
            return aCountries;
        }

        XmlDocument xDocItemList = GetXMLDoc(GameDataDownloader.FILES.CountriesConfig.ToString(), true);
        if (xDocItemList == null)
        {
            m_dCache[sCacheKey] = null;
            return null;
        }

        XmlNodeList xLevelList = xDocItemList.GetElementsByTagName("Country");

        // One CountryData per Country element, in document order, each built through a
        // CountryMetaData reader.
        aCountries = new CountryData[xLevelList.Count];

        for (int i = 0; i < xLevelList.Count; ++i)
        {
            CountryMetaData pMeta = new CountryMetaData();

            pMeta.SetXmlNode(xLevelList[i]);

            aCountries[i] = pMeta.ToCountryData();
        }

        // Every later call returns this same array instance.
        m_dCache[sCacheKey] = aCountries;

        return aCountries;
    }

    public static CountryData GetCountryData(int iCountryId)
    {
        var aCountries = GetCountryDataAll();
        CountryData pData = null;
        // Linear search that returns the first country with a matching Id, or null when none
        // matches.
        foreach (CountryData pTemp in aCountries)
        {
            if (pTemp.Id == iCountryId)
            {
                pData = pTemp;
                break;
            }
        }
        return pData;
    }

    [Obsolete("Use GetCountryData(iCountryId).Flag instead")]
    public static string GetCountryFlagResourceName(int iCountryId)
    {
        CountryData pData = GetCountryData(iCountryId);
        if(pData != null)
        {
            return pData.Flag;
        }
        else
        {
            // Sentinel returned when no country has this Id.
            return "notfound";
        }
    }

    [Obsolete("Use GetCountryData(iCountryId).NameLokakiId instead")]
    public static int GetCountryLokakiId(int iCountryId)
    {
        CountryData pData = GetCountryData(iCountryId);
        if (pData != null)
        {
            return pData.NameLokakiId;
        }
        else
        {
            return -1;
        }
    }

    protected static T[] LoadXmlDatas<T>(string sFileName, string sElementName = null) where T : BaseXMLData
    {
        T[] aDatas = null;
        // The key combines the data type and the file name; the element name is not part of it.
        string sCacheKey = typeof(T) + sFileName;

        object pCacheValue = null;
        if (m_dCache.TryGetValue(sCacheKey, out pCacheValue))
        {
            if (pCacheValue != null)
            {
                aDatas = (T[])pCacheValue;
            }
            return aDatas;
        }

        if (sElementName == null)
        {
            sElementName = sFileName;
        }

        // When the element shares the file's name, the first match in document order is skipped,
        // which is the outermost element with that tag. A root TutorialSettings holding three
        // TutorialSettings entries therefore gives three items.
        int iFirstIndex = (sElementName == sFileName ? 1 : 0);

        // The document is fetched without the document cache; only the built array is memoized.
        XmlDocument doc = GetXMLDoc(sFileName);
        if (doc == null)
        {
            m_dCache[sCacheKey] = null;
            return null;
        }
        XmlNodeList DatasXml = doc.GetElementsByTagName(sElementName);

        List<T> datas = new List<T>(DatasXml.Count);
        for (int i = iFirstIndex; i < DatasXml.Count; ++i)
        {
            // Activator.CreateInstance<T> needs a public parameterless constructor on T and throws
            // at runtime otherwise.
            var data = Activator.CreateInstance<T>();
            data.SetXmlNode(DatasXml[i]);
            datas.Add(data);
        }
        aDatas = datas.ToArray();

        m_dCache[sCacheKey] = aDatas;

        return aDatas;
    }

    protected static T LoadXmlData<T>(string sFileName, string sNodeName) where T : BaseXMLData
    {
        T pData = null;
        // The key adds the node name, so each named entry is cached on its own, misses included.
        string sCacheKey = typeof(T) + sFileName + "." + sNodeName;

        object pCacheValue = null;
        if (m_dCache.TryGetValue(sCacheKey, out pCacheValue))
        {
            if (pCacheValue != null)
            {
                pData = (T)pCacheValue;
            }
            return pData;
        }

        XmlDocument doc = GetXMLDoc(sFileName);
        if (doc == null)
        {
            m_dCache[sCacheKey] = null;
            return null;
        }
        // Candidates are elements whose tag equals the file name; the first with a matching name
        // attribute wins, and elements without one are ignored.
        XmlNodeList DatasXml = doc.GetElementsByTagName(sFileName);

        for (int i = 0; i < DatasXml.Count; ++i)
        {
            XmlNode DataNode = DatasXml[i];
            XmlAttribute AttrName = DataNode.Attributes["name"];
            if (AttrName != null)
            {
                if (AttrName.Value == sNodeName)
                {
                    var data = Activator.CreateInstance<T>();
                    data.SetXmlNode(DatasXml[i]);
                    pData = data;
                    break;
                }
            }
        }

        m_dCache[sCacheKey] = pData;
        return pData;
    }

    public static ShopItemData[] GetShopItemDataAll()
    {
        return LoadXmlDatas<ShopItemData>(GameDataDownloader.FILES.ShoppingInfo.ToString(), "item");
    }

    public static ShopItemData GetShopItemDataCheaper()
    {
        var aItems = GetShopItemDataAll();
        // Returns the first item in file order.
        return aItems[0];
    }

    public static ShopItemData GetShopItemData(string sProductName)
    {
        var aItems = GetShopItemDataAll();

        ShopItemData pItem = null;

        for(int i = 0; i < aItems.Length; i++)
        {
            // Takes the first item whose product name matches exactly; null if none does.
            if(aItems[i].GetProductName() == sProductName)
            {
                pItem = aItems[i];
                break;
            }
        }

        return pItem;
    }

    public static TutorialSettings[] GetTutorialAll()
    {
        // A null element name makes the tag equal the file name, so the outermost match is
        // skipped.
        return LoadXmlDatas<TutorialSettings>(GameDataDownloader.FILES.TutorialSettings.ToString(), null);
    }

    public static TutorialSettings[] GetTutorial(string sPrefix)
    {
        var aItems = GetTutorialAll();

        List<TutorialSettings> pResult = new List<TutorialSettings>(10);

        for(int i = 0; i < aItems.Length; i++)
        {
            var pItem = aItems[i];

            // StartsWith(string) compares with the current culture. An empty prefix matches every
            // entry, and each call returns a new array holding the cached objects.
            if (pItem.m_sName.StartsWith(sPrefix))
            {
                pResult.Add(pItem);
            }
        }

        return pResult.ToArray();
    }

    public static TutorialTriggerData[] GetTutorialTriggerData()
    {
        return LoadXmlDatas<TutorialTriggerData>(GameDataDownloader.FILES.TutorialTriggers.ToString(), null);
    }
}
