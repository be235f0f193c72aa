using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Solmevio.Localization
{
	/// <summary>
	/// The language database: a tab-separated table whose first line names the columns (id, key, then
	/// one column per language, by its SystemLanguage name) and whose other lines hold one text each.
	/// The table shipped in Resources ("Lokakit") is read on first use; a downloaded one replaces it.
	/// </summary>
	public static class Lokaki
	{
		public const string RESOURCE_NAME = "Lokakit";

		private static Dictionary<int, string[]> m_vTexts;
		private static Dictionary<string, int> m_vKeys;
		private static List<string> m_lLanguages;
		private static SystemLanguage m_eLanguage = SystemLanguage.English;

		private static readonly List<ILokakiText> m_lTexts = new List<ILokakiText>();

		private static readonly Regex m_pDynamicTag = new Regex("<([0-9]+)>");

		/// <summary>
		/// Loads a table. With <c>bAppend</c> its texts are added to the loaded ones, else they replace them.
		/// </summary>
		public static void SetLanguageDatabase(string sData, bool bAppend)
		{
			if (!bAppend || m_vTexts == null)
			{
				m_vTexts = new Dictionary<int, string[]>();
				m_vKeys = new Dictionary<string, int>();
				m_lLanguages = new List<string>();
			}
			string[] vLines = sData.Replace("\r", "").Split('\n');
			string[] vHeader = vLines[0].Split('\t');
			int[] vColumns = new int[vHeader.Length];
			for (int i = 2; i < vHeader.Length; i++)
			{
				if (!m_lLanguages.Contains(vHeader[i]))
				{
					m_lLanguages.Add(vHeader[i]);
				}
				vColumns[i] = m_lLanguages.IndexOf(vHeader[i]);
			}
			for (int iLine = 1; iLine < vLines.Length; iLine++)
			{
				string[] vCells = vLines[iLine].Split('\t');
				int iId;
				if (vCells.Length < 2 || !int.TryParse(vCells[0], out iId))
				{
					continue;
				}
				string[] vTexts = new string[m_lLanguages.Count];
				for (int i = 2; i < vCells.Length && i < vHeader.Length; i++)
				{
					vTexts[vColumns[i]] = vCells[i].Replace("\\n", "\n");
				}
				m_vTexts[iId] = vTexts;
				if (vCells[1].Length > 0)
				{
					m_vKeys[vCells[1]] = iId;
				}
			}
		}

		/// <summary>
		/// Sets the language and refreshes every registered text.
		/// </summary>
		public static void SetCurrentLanguage(SystemLanguage eLanguage)
		{
			m_eLanguage = eLanguage;
			foreach (ILokakiText pText in m_lTexts.ToArray())
			{
				pText.UpdateText();
			}
		}

		/// <summary>
		/// Registers a text to refresh on a language change; a text is held once.
		/// </summary>
		public static void AddText(ILokakiText pText)
		{
			if (!m_lTexts.Contains(pText))
			{
				m_lTexts.Add(pText);
			}
		}

		public static void RemoveText(ILokakiText pText)
		{
			m_lTexts.Remove(pText);
		}

		public static SystemLanguage GetUsingLanguage()
		{
			return m_eLanguage;
		}

		public static bool HasText(int iId)
		{
			return Texts.ContainsKey(iId);
		}

		/// <summary>
		/// The text in the current language (English when it has none there), with its dynamic tags
		/// replaced; empty for an unknown id.
		/// </summary>
		public static string GetText(int iId)
		{
			return GetText(iId, true);
		}

		public static string GetText(int iId, bool bReplaceDynamicTags)
		{
			string[] vTexts;
			if (!Texts.TryGetValue(iId, out vTexts))
			{
				return string.Empty;
			}
			int iColumn = m_lLanguages.IndexOf(m_eLanguage.ToString());
			string sText = iColumn >= 0 ? vTexts[iColumn] : null;
			if (string.IsNullOrEmpty(sText))
			{
				sText = vTexts[Math.Max(0, m_lLanguages.IndexOf(SystemLanguage.English.ToString()))] ?? string.Empty;
			}
			return bReplaceDynamicTags ? ReplaceDynamicTags(sText) : sText;
		}

		/// <summary>
		/// The text of the key column's entry.
		/// </summary>
		public static string GetText(string sKey)
		{
			int iId;
			return Texts.Count > 0 && m_vKeys.TryGetValue(sKey, out iId) ? GetText(iId) : string.Empty;
		}

		/// <summary>
		/// The text keyed "EnumType.Value", or the value's name when the table has none.
		/// </summary>
		public static string GetEnumLokakiText(Enum eValue)
		{
			string sText = GetText(eValue.GetType().Name + "." + eValue);
			return string.IsNullOrEmpty(sText) ? eValue.ToString() : sText;
		}

		/// <summary>
		/// Replaces each tag "&lt;id&gt;" (a text id in angle brackets) with that text.
		/// </summary>
		public static string ReplaceDynamicTags(string sText)
		{
			if (string.IsNullOrEmpty(sText))
			{
				return sText;
			}
			return m_pDynamicTag.Replace(sText, m => HasText(int.Parse(m.Groups[1].Value)) ? GetText(int.Parse(m.Groups[1].Value), false) : m.Value);
		}

		private static Dictionary<int, string[]> Texts
		{
			get
			{
				if (m_vTexts == null)
				{
					TextAsset pAsset = Resources.Load<TextAsset>(RESOURCE_NAME);
					if (pAsset == null)
					{
						Debug.LogError("[Lokaki] No language table in Resources/" + RESOURCE_NAME);
						return new Dictionary<int, string[]>();
					}
					SetLanguageDatabase(pAsset.text, false);
				}
				return m_vTexts;
			}
		}
	}
}
