using UnityEngine;
using Solmevio.Patterns;

/// <summary>
/// Loads the balance XML (levels, theme rules, spawn selectors) and keeps it.
/// </summary>
public class BalanceDataManager : SingletonClass<BalanceDataManager>
{
	public const string XML_PATH = "GameSettings/BalanceData";

	public BalanceData BalanceData { get; private set; }

	public void LoadXmlData()
	{
		TextAsset pAsset = Resources.Load<TextAsset>(XML_PATH);
		if (pAsset == null)
		{
			Debug.LogError("[BalanceDataManager] Missing " + XML_PATH);
			return;
		}

		BalanceData = BalanceData.Load(pAsset.text);
	}
}
