/*
 * Picks a string value for each level from named rules. SpawnSelector finds its current rule by
 * name, falling back to the first rule in the list. Each rule then uses its probability config or,
 * failing that, its sequence list as its selection mode, initialised with the rule name. The
 * sequence mode cycles through one randomly chosen list, and the probability mode makes a weighted
 * draw using a generator that KeyBasedRandom keeps per rule name in a static dictionary, so rules
 * with the same name share random state across selectors. A null pick becomes "Default".
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using Solmevio.Utils;

/// <summary>
/// Initialize stores the name; the probability subclass uses it as its random key.
/// </summary>
public abstract class SelectionModBase
{
	public string m_sName;

	public virtual void Initialize(string sName,List<string> pAvailableValues)
	{
		m_sName = sName;
	}

	public abstract string GetNext(int iCurrentLevel);
	public abstract void Reset();
	public abstract SelectionModBase Clone();
}	


[System.Serializable]
public class SelectionModeBySequenceList : SelectionModBase
{
	/// <summary>
	/// Each entry supplies one candidate list of values through its List member; Initialize picks
	/// one list at random.
	/// </summary>
	public StringArray[] SpawnSequenceList;

	private int 	m_iCurrentIndex;
	private int 	m_iCurrentSequenceCoosenId;
	private string[] m_sSequenceValueList;

	public override string GetNext(int iCurrentLevel)
	{
		// Wraps around. With 3 values, the fifth call (index 4) returns the value at index 1. An
		// empty list gives null, which SpawnSelector turns into "Default".
		if(m_sSequenceValueList.Length == 0)
		{
			return null;
		}
		int iIndex = m_iCurrentIndex % m_sSequenceValueList.Length;
		string sValue = m_sSequenceValueList[iIndex];
		m_iCurrentIndex++;
		return sValue;
	}
	
	public override void Initialize(string sName,List<string> pAvailableValues)
	{
		base.Initialize(sName,pAvailableValues);

		m_iCurrentIndex = 0;
		
		if (SpawnSequenceList != null && SpawnSequenceList.Length > 0)
		{
			// The int overload of UnityEngine.Random.Range excludes the upper bound, so the index
			// runs from 0 to Length-1.
			m_iCurrentSequenceCoosenId = Random.Range(0, SpawnSequenceList.Length);
			
			// GetNext and SetAvailableValues read m_sSequenceValueList, so at least one sequence
			// must be configured before they are called.
			m_sSequenceValueList = SpawnSequenceList[m_iCurrentSequenceCoosenId].List;
		}

		if(pAvailableValues != null)
		{
			// Filtering keeps the order of the chosen list and any repeated values that are
			// allowed.
			SetAvailableValues(pAvailableValues);
		}
	}
	
	public override void Reset()
	{
		// Restarts at the first value but keeps the list that was already drawn.
		m_iCurrentIndex = 0;
	}
	
	public override SelectionModBase Clone()
	{
		// The clone shares the same value array and continues from the same position; it gets no
		// SpawnSequenceList of its own.
		return new SelectionModeBySequenceList()
		{
			m_sName = m_sName,
			m_iCurrentIndex = m_iCurrentIndex,
			m_iCurrentSequenceCoosenId = m_iCurrentSequenceCoosenId,
			m_sSequenceValueList = m_sSequenceValueList
		};
	}

	public void SetAvailableValues(List<string> pValues)
	{
		List<string> vValidValues = new List<string>();
		foreach(string sValue in m_sSequenceValueList)
		{
			if(pValues.Contains(sValue))
			{
				vValidValues.Add(sValue);
			}
		}
		
		m_sSequenceValueList = vValidValues.ToArray();
	}
}

[System.Serializable]
public class SelectionModeByProbability : SelectionModBase
{
	[System.Serializable]
	public class ProbabilityData
	{
		/// <summary>
		/// Weight used for any level index beyond the parsed Probability entries.
		/// </summary>
		const float DefaultProbabilityValue = 1;

		[XmlAttribute]
		public string Value;
		[XmlAttribute]
		public string Probability;
		
		/// <summary>
		/// Filled on first access and kept; later changes to Probability are not seen.
		/// </summary>
		float[] m_vProbabilityArray;
		
		public float[] ProbabilityArray
		{
			get
			{
				if(m_vProbabilityArray == null)
				{
					m_vProbabilityArray = ToFloatArray(DefaultProbabilityValue);
				}
				return m_vProbabilityArray;
			}
		}

		public float[] ToFloatArray(float fDefault)
		{
			return StringArray.ParseToFloatArray(Probability,fDefault);
		}
	
		
		/// <summary>
		/// Weights are per level: with a parsed array {2,4}, level 0 weighs 2, level 1 weighs 4 and
		/// level 5 falls back to 1.
		/// </summary>
		public float GetProbability(int iIndex)
		{
			if(ProbabilityArray == null || iIndex >= ProbabilityArray.Length)
			{
				return DefaultProbabilityValue;
			}
			
			return ProbabilityArray[iIndex];
		}
	}
	
	public ProbabilityData[]	Probabilities;
	
	private float m_fLastRandomIdx = -1;

	public string GetProbabilityByIndex(int iIdx, string sRandomKey)
	{
		if(Probabilities == null || Probabilities.Length <= 0)
		{
			return null;
		}
		
		// Weighted draw: with weights A=1 and B=3 the sum is 4; a draw of 2.5 misses A's range
		// (0,1), then fPos becomes 1 and it lands in B's range (1,4), so B is returned.
		float fProbabilitySum = 0;
		for (int i = 0; i < Probabilities.Length; i++)
		{
			fProbabilitySum += Probabilities[i].GetProbability(iIdx);
		}
		
		// This calls the static Random method of this class, which is keyed by rule name, not
		// UnityEngine.Random.
		float fRand = Random(0,fProbabilitySum,sRandomKey);
		float fPos = 0;
		for (int i = 0; i < Probabilities.Length; i++)
		{
			var pProbabilityData = Probabilities[i];
			
			float fProbability = pProbabilityData.GetProbability(iIdx);
			
			// The bounds are strict, so an entry with weight 0 never matches, and a draw exactly
			// on a boundary matches nothing and falls through to the first entry.
			if (fRand > fPos && fRand < fPos + fProbability)
			{
				return pProbabilityData.Value;
			}
			fPos += fProbability;
		}
		
		//This shouldn't happen, but just in case
		return Probabilities[0].Value;
	}

	/// <summary>
	/// Same weighted draw over a plain weight array, returning the chosen index.
	/// </summary>
	public static int GetProbabilityIndex(float[] fProbabilityArray,string sRandomKey)
	{
		float fProbabilitySum = 0;
		for (int i = 0; i < fProbabilityArray.Length; i++)
		{
			fProbabilitySum += fProbabilityArray[i];
		}
		
		float fRand = Random(0,fProbabilitySum,sRandomKey);
		float fPos = 0;
		
		for (int i = 0; i < fProbabilityArray.Length; i++)
		{
			float fProbability = fProbabilityArray[i];
			
			if (fRand > fPos && fRand < fPos + fProbability)
			{
				return i;
			}
			fPos += fProbability;
		}
		
		//This shouldn't happen, but just in case
		return 0;
	}
	
	/// <summary>
	/// Draws up to 10 times to avoid iLastValue; if all 10 draws hit it, it is returned anyway.
	/// </summary>
	public static int GetProbabilityIndexNotRepeating(float[] fProbabilityArray, int iLastValue, string sRandomKey)
	{
		int iNewIdx = 0;
		int iCounter = 0;
		
		//If there is only one option, nothing to do here
		if(fProbabilityArray.Length <= 1)
		{
			return 0;
		}
		
		//Pick one until it != from the last one
		do
		{
			iNewIdx = GetProbabilityIndex(fProbabilityArray, sRandomKey);
			iCounter++;
		}while(iNewIdx == iLastValue && iCounter < 10);
		
		return iNewIdx;
	}

	public override string GetNext(int iCurrentLevel)
	{
		return GetProbabilityByIndex(iCurrentLevel, m_sName);
	}
	
	public override void Initialize(string sName,List<string> pAvailableValues)
	{
		base.Initialize(sName,pAvailableValues);
		
		if(pAvailableValues != null)
		{
			SetAvailableValues(pAvailableValues);
		}
	}
	
	public static float Random(float fMin,float fMax,string sRandomKey)
	{
		// When all weights are 0 the sum is 0, so this returns 0 without drawing, and the callers
		// then fall back to their first entry.
		if (fMin == fMax)
		{
			return fMin;
		}
		else
		{
			return KeyBasedRandom.Rand(sRandomKey,fMin,fMax);
		}
	}
	
	public override void Reset()
	{
		m_fLastRandomIdx = -1;
	}
	
	public override SelectionModBase Clone()
	{
		return new SelectionModeByProbability()
		{
			m_sName = m_sName,
			Probabilities = (new List<ProbabilityData> (this.Probabilities)).ToArray(),
			m_fLastRandomIdx = -1
		};
	}
	
	/// <summary>
	/// Keeps only entries whose Value is in pValues, in their original order; Probabilities must
	/// not be null.
	/// </summary>
	public void SetAvailableValues(List<string> pValues)
	{
		List<ProbabilityData> vValidProbabilities = new List<ProbabilityData>();
		foreach(ProbabilityData pProbabilityData in Probabilities)
		{
			if(pValues.Contains(pProbabilityData.Value))
			{
				vValidProbabilities.Add(pProbabilityData);
			}
		}
		
		Probabilities = vValidProbabilities.ToArray();
	}
}
public class KeyBasedRandom
{
	/// <summary>
	/// Static, so one generator per key is shared process-wide by every selector that uses that
	/// key.
	/// </summary>
	public static Dictionary<string,System.Random> m_Randons = new Dictionary<string, System.Random>();
	
	public static float Rand(string sKey,float fMin, float fMax)
	{
		if(!m_Randons.ContainsKey(sKey))
		{
			m_Randons.Add(sKey,new System.Random());
		}

		System.Random vCurrentRandom;
		m_Randons.TryGetValue(sKey,out vCurrentRandom);
		
		if(vCurrentRandom != null)
		{
			// Scales NextDouble's [0,1) into [fMin,fMax).
			return (float)(fMin + vCurrentRandom.NextDouble() * (fMax-fMin));
		}
		
		Debug.LogError("Didn't find Random fro key["+sKey+"]");
		return Random.Range(fMin,fMax);

	}
}

[System.Serializable]
public class SpawnSelector
{
	[System.Serializable]
	public class SelectorRule
	{
		[XmlAttribute]
		public string Name;
		[XmlAttribute]
		public int MinDistanceCooldown;
		[XmlAttribute]
		public int MaxDistanceCooldown;
		[XmlAttribute]
		public string RandomMode;

		/// <summary>
		/// When both modes are configured, the probability config wins in CurrentSelectionMode.
		/// </summary>
		public SelectionModeByProbability PlatformProbabilityConfig;
		public SelectionModeBySequenceList PlatformSequenceList;
		
		SelectionModBase m_pCurrentSelectionMode;

		[XmlIgnore]
		public SelectionModBase CurrentSelectionMode
		{
			get
			{
				// Chosen on first access; if neither mode is configured it stays null, and
				// SpawnSelector.GetNext would then throw.
				if(m_pCurrentSelectionMode == null)
				{
					if(PlatformProbabilityConfig != null)
					{
						CurrentSelectionMode = PlatformProbabilityConfig;
					}
					else if (PlatformSequenceList != null)
					{
						CurrentSelectionMode = PlatformSequenceList;
					}
				}
				return m_pCurrentSelectionMode;
			}
			internal set
			{
				m_pCurrentSelectionMode = value;
				// Initialize gets no available values, so nothing is filtered; for a sequence mode
				// each assignment draws a new list and restarts at index 0.
				m_pCurrentSelectionMode.Initialize(Name,null);
			}
		}
		
		public void Reset()
		{
			if(PlatformProbabilityConfig != null)
			{
				PlatformProbabilityConfig.Reset();
			}
			
			if(PlatformSequenceList != null)
			{
				PlatformSequenceList.Reset();
			}
			
			// The current mode is normally one of the two already reset above, so this only resets
			// the same counter again.
			if(m_pCurrentSelectionMode != null)
			{
				m_pCurrentSelectionMode.Reset();
			}
		}
	}
	
	[XmlAttribute]
	public string CurrentSelectorRuleName;
	
	/// <summary>
	/// Remembers the rule name in effect before the first switch so ResetRuleName can return to it;
	/// as a private field it is not read from the XML attributes.
	/// </summary>
	string OriginalSelectorRuleName;

	public SelectorRule[] SelectorRuleList;
	
	SelectorRule m_pCurrentSelectorRule;

	public SelectorRule CurrentSelectorRule
	{
		get
		{
			// FindRule falls back to the first rule for an unknown name, so SelectorRuleList needs
			// at least one entry.
			if(m_pCurrentSelectorRule == null)
			{
				CurrentSelectorRule = FindRule(CurrentSelectorRuleName);
			}
			return m_pCurrentSelectorRule;
		}
		set
		{
			m_pCurrentSelectorRule = value;
		}
	}

	/// <summary>
	/// Exact, case-sensitive name match.
	/// </summary>
	public bool HasRuleWithName(string sRuleName)
	{
		foreach(SelectorRule pRule in SelectorRuleList)
		{
			if(pRule.Name == sRuleName)
			{
				return true;
			}
		}
		return false;
	}

	public void ChangeRuleName(string sNewName)
	{
		if(OriginalSelectorRuleName == null)
		{
			OriginalSelectorRuleName = CurrentSelectorRuleName;
		}
		
		SelectorRule pNewRule = FindRule(sNewName);
		
		// The name check rejects FindRule's fallback: with rules "A" and "B", ChangeRuleName("C")
		// gets "A" back, so the names differ, an error is logged and nothing changes.
		if(pNewRule == null || pNewRule.Name != sNewName)
		{
			Debug.LogError("Didn't find rule name ["+sNewName+"] not changing...");
			return;
		}
		
		CurrentSelectorRuleName = sNewName;
		// The new rule is not reset, so its mode continues from wherever it last stopped.
		CurrentSelectorRule = pNewRule;
	}

	public void ResetRuleName()
	{
		// If no switch has happened yet, the original name is the current one, so this just
		// selects the current rule again.
		if(OriginalSelectorRuleName == null)
		{
			OriginalSelectorRuleName = CurrentSelectorRuleName;
		}
		ChangeRuleName(OriginalSelectorRuleName);
	}
	
	SelectorRule FindRule(string sRuleName)
	{
		foreach(SelectorRule pRule in SelectorRuleList)
		{
			if(pRule.Name == sRuleName)
			{
				return pRule;
			}
		}
		return SelectorRuleList[0];
	}

	public string GetNext(int iCurrentLevel)
	{
		string sValue = CurrentSelectorRule.CurrentSelectionMode.GetNext(iCurrentLevel);
		if(sValue == null)
		{
			return "Default";
		}
		return sValue;
	}
	
	
	public void Reset()
	{
		// Only the current rule is reset; other rules keep their positions.
		if(m_pCurrentSelectorRule != null)
		{
			m_pCurrentSelectorRule.Reset();
		}
	}
}
