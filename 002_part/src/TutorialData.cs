using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Completion flag of each tutorial by its tag, kept as JSON in ProfileData.TutoJson.
/// </summary>
[Serializable]
public class TutorialData
{
	[Serializable]
	public class Entry
	{
		public string Tag;
		public bool Completed;
	}

	[SerializeField]
	private List<Entry> Tutorials = new List<Entry>();

	public TutorialData()
	{
	}

	public void FromJson(string sJson)
	{
		Tutorials = new List<Entry>();
		if (!string.IsNullOrEmpty(sJson))
		{
			TutorialData pData = JsonUtility.FromJson<TutorialData>(sJson);
			if (pData != null && pData.Tutorials != null)
			{
				Tutorials = pData.Tutorials;
			}
		}
	}

	public string ToJson()
	{
		return JsonUtility.ToJson(this);
	}

	public bool IsCompleted(string sTag)
	{
		Entry pEntry = Tutorials.Find(e => e.Tag == sTag);
		return pEntry != null && pEntry.Completed;
	}

	public void SetCompleted(string sTag)
	{
		Entry pEntry = Tutorials.Find(e => e.Tag == sTag);
		if (pEntry == null)
		{
			pEntry = new Entry();
			pEntry.Tag = sTag;
			Tutorials.Add(pEntry);
		}
		pEntry.Completed = true;
	}

	/// <summary>
	/// True once at least one tutorial is recorded and every recorded one is completed.
	/// </summary>
	public bool IsCompletedAll()
	{
		return Tutorials.Count > 0 && Tutorials.TrueForAll(e => e.Completed);
	}
}
