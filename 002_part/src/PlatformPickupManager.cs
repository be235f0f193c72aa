/*
 * Parses the Pickup elements of an XML resource into pickup data keyed by platform name and object
 * index. LoadXmlData must run before GetPickupData finds anything; unknown keys give null.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;
using Solmevio.Patterns;

/// <summary>
/// Loads the pickup data that overrides the values of a platform's interaction objects, by
/// platform name and object index.
/// </summary>
public class PlatformPickupManager : SingletonClass<PlatformPickupManager>
{
	public const string XML_PATH = "GameSettings/PlatformPickupData";

	private readonly Dictionary<string, PickupData> m_dData = new Dictionary<string, PickupData>();

	public void LoadXmlData()
	{
		// Clearing first makes a reload replace earlier entries; a missing asset leaves the table
		// empty.
		m_dData.Clear();

		TextAsset pAsset = Resources.Load<TextAsset>(XML_PATH);
		if (pAsset == null)
		{
			Debug.LogError("[PlatformPickupManager] Missing " + XML_PATH);
			return;
		}

		XmlDocument pDoc = new XmlDocument();
		pDoc.LoadXml(pAsset.text);
		foreach (XmlElement pNode in pDoc.DocumentElement.GetElementsByTagName("Pickup"))
		{
			// Value holds vectors separated by ';', each written as 'x,y,z'.
			string[] vValues = pNode.GetAttribute("Value").Split(';');
			PickupData pData;
			// Type ArrayV3 keeps every vector in order; any other type keeps only the first.
			if (pNode.GetAttribute("Type") == "ArrayV3")
			{
				PickupDataWithArrayV3Reference pArray = new PickupDataWithArrayV3Reference();
				foreach (string sValue in vValues)
					pArray.Vector3List.Add(new PickupDataWithArrayV3Reference.V3Reference { m_Vector3 = ParseVector3(sValue) });
				pData = pArray;
			}
			else
			{
				pData = new PickupDataWithVector3Reference { Vector3ValueV3 = ParseVector3(vValues[0]) };
			}
			pData.Platform = pNode.GetAttribute("Platform");
			pData.Index = int.Parse(pNode.GetAttribute("Index"));
			// Example: platform "A" with index 2 gets the key "A#2"; a repeated key overwrites the
			// earlier entry.
			m_dData[pData.Platform + "#" + pData.Index] = pData;
		}
	}

	public PickupData GetPickupData(string sPlatform, int iIndex)
	{
		PickupData pData;
		m_dData.TryGetValue(sPlatform + "#" + iIndex, out pData);
		return pData;
	}

	private static Vector3 ParseVector3(string sValue)
	{
		string[] vParts = sValue.Split(',');
		// Invariant culture parses "1.5,0,2" as 1.5, 0, 2 on any locale; fewer than three parts
		// throws.
		return new Vector3(float.Parse(vParts[0], CultureInfo.InvariantCulture), float.Parse(vParts[1], CultureInfo.InvariantCulture), float.Parse(vParts[2], CultureInfo.InvariantCulture));
	}
}
