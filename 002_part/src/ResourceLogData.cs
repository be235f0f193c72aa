/*
 * Keeps an ordered log of resource actions, each a LogData record of action, item, reason,
 * amounts, screen and times. The log is persisted through PersistentData, entries are appended
 * through AddAction, and Load falls back to an empty log when nothing is stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using Solmevio.XML;

[Serializable]
public class ResourceLogData : PersistentData
{
	public const string FileName = "RenrenorResourceLogData";
	
	//Section
	[UnityEngine.SerializeField] private List< LogData > Actions;

	/// <summary>
	/// Creates the list on first read, so a log loaded with no Actions still accepts AddAction.
	/// </summary>
	public List< LogData > ActionList
	{
		get
		{
			if( null == Actions )
			{
				Actions = new List<LogData>();
			}
			
			return Actions;
		}
		
		set
		{
			Actions = value;
		}
	}

	public ResourceLogData() : base( FileName )
	{
	}

	public void AddAction( LogData pLogData )
	{
		ActionList.Add( pLogData );
	}

	public ResourceLogData Load()
	{
		var stData = Read< ResourceLogData >();
		
		if( null == stData )
		{
			return new ResourceLogData();
		}
		
		return stData;
	}
	
	public void Save()
	{
		Write();
	}
	
	public void Clear()
	{
		DeleteXML();
	}
	
	[Serializable]
	public class LogData
	{
		public string Action;
	    public string Item;
	    public string Reason;
	    public int Value;
	    public int CurrentValue;
	    public string Screen;
	    public string TimeSession;
	    public string TimeUTF;
	
		/// <summary>
		/// Stores every value as given; no field is checked or converted.
		/// </summary>
		public LogData( string sAction, string sItem, string sReason, int iValue, int iCurrentValue, string sScreen, string sTimeSession, string sTimeUTF )
	    {
			Action = sAction;
	        Item = sItem;
	        Reason = sReason;
	        Value = iValue;
	        CurrentValue = iCurrentValue;
	        Screen = sScreen;
	        TimeSession = sTimeSession;
	        TimeUTF = sTimeUTF;
	    }
	}
}
