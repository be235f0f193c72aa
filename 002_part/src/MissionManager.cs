/*
 * Keeps completed mission names in the persisted Data record; missions query IsCompleted when they
 * wake and report through MissionCompleted, which records the name and raises OnMissionCompleted.
 */
using System;
using System.Collections.Generic;
using Solmevio.Patterns;

/// <summary>
/// Owns the missions' saved progress and reports completed missions.
/// </summary>
public class MissionManager : SingletonClass<MissionManager>, IPlayerDataSave
{
	[Serializable]
	public class Data : PersistentData
	{
		public const string FileName = "RenrenorMissionData";

		public List<string> Completed = new List<string>();

		public Data() : base( FileName )
		{
		}

		public Data Load()
		{
			var stData = Read< Data >();
			// A null read becomes a new empty Data, so Load never returns null.
			return ( null == stData ) ? new Data() : stData;
		}

		public void Save()
		{
			Write();
		}

		public void Clear()
		{
			DeleteXML();
		}
	}

	public static event Action<Mission> OnMissionCompleted;

	public bool load = false;

	private Data m_pData;

	public MissionManager()
	{
	}

	public Data MissionData
	{
		get
		{
			if (m_pData == null)
			{
				m_pData = new Data();
			}
			return m_pData;
		}
	}

	public void Load()
	{
		// Without the load flag, the current data stays as is.
		if (!load)
		{
			return;
		}
		m_pData = MissionData.Load();
	}

	public object Serialize()
	{
		return MissionData;
	}

	public void LoadFromJson(object sObj)
	{
		if (sObj != null)
		{
			m_pData = (Data)sObj;
		}
	}

	public void Save()
	{
		MissionData.Save();
	}

	public void Clear()
	{
		MissionData.Clear();
		// The next MissionData access then starts from an empty Data.
		m_pData = null;
	}

	public bool IsCompleted(Mission pMission)
	{
		// Missions are matched by object name, so missions sharing a name share completion.
		return MissionData.Completed.Contains(pMission.name);
	}

	/// <summary>
	/// Records the mission as completed and reports it.
	/// </summary>
	public void MissionCompleted(Mission pMission)
	{
		// The name is stored once, but every call raises the event.
		if (!IsCompleted(pMission))
		{
			MissionData.Completed.Add(pMission.name);
		}
		if (OnMissionCompleted != null)
		{
			OnMissionCompleted(pMission);
		}
	}
}
