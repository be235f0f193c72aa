/*
 * Field store for one database row, with every value kept as a string under its field name. A
 * snapshot taken after each Save or Insert lets GetFields(true) list only the fields changed since
 * then. Fields named in m_lEncryptedFields are encrypted on SetData and decrypted on GetString.
 * Save, Insert and Delete hand the model to the injected data manager, which reads table name,
 * primary key and fields back from it.
 */
using System;
using System.Collections.Generic;

using DesignByContract;

using UnityEngine;


namespace Solmevio.Persistency
{
	public class RenrenorModelBase : IRenrenorModel
	{
		protected string m_sPrimaryKey;
		protected string m_sTableName;
		protected string[] m_vFields;
		protected List<string> m_lChangedFields;
		
		/// <summary>
		/// Current values; DATA recreates the dictionary if it is null, but SetData, UnsetData,
		/// GetFields and FlushData use it directly.
		/// </summary>
		private Dictionary<string, string> m_dData;
		/// <summary>
		/// Snapshot from the last Save, Insert or FlushData, compared with m_dData to find changed
		/// fields.
		/// </summary>
		protected Dictionary<string, string> m_dFlushedData;

		protected bool m_bLoaded;

	
		protected List<string> m_lEncryptedFields;

		public RenrenorModelBase ()
		{
			m_dData = new Dictionary<string, string>();
			m_dFlushedData = new Dictionary<string, string>();
			m_lChangedFields = new List<string>();
			m_lChangedFields.Clear();
			
			// This virtual call runs before any derived constructor body, so overrides see only
			// the base dictionaries.
			LoadDefaultData();
		}
		
		protected IRenrenorDataManager m_pDataManager
		{
			get;
			set;
		}
		
		protected Solmevio.Crypto.IEncryption m_pEncryptionProvider
		{
			get;
			set;
		}

		/// <summary>
		/// Stores each value through ToString, so keys must be strings and a null value throws.
		/// </summary>
		public void FromHashtable(System.Collections.Hashtable pData){
			foreach(object key in pData.Keys)
			{
				DATA[(string)key] = pData[key].ToString();
			}
		}

		protected Dictionary<string, string> DATA
		{
			get{
				if(m_dData == null)
				{
					m_dData = new Dictionary<string, string>();
				}

				return m_dData;
			}
			set{
				m_dData = value;
			}
		}
		
		protected bool IsEncrypted(string sFieldName)
		{
			if(m_lEncryptedFields == null)
			{
				return false;
			}

			
			if(m_lEncryptedFields.Contains(sFieldName))
			{
				return true;
			}
			
			return false;
		}
		
		public virtual void LoadDefaultData()
		{
			
		}
		
		public virtual void PrepareforInsert()
		{
			
		}
		
		public virtual void PrepareforSave()
		{
			
		}
		
		
		
		
		
		
		
		public string GetPrimaryKey ()
		{
			return m_sPrimaryKey;
		}
		
		public string GetTableName ()
		{
			return m_sTableName;
		}

		/// <summary>
		/// Returns the shared m_lChangedFields list, rebuilt on each call. With bOnlyChanged false
		/// it lists every non-null field except a primary key whose value parses to 0 or less, such
		/// as "0" for a row not yet inserted; that key value must parse as an int.
		/// </summary>
		public List<string> GetFields (bool bOnlyChanged)
		{
			if (bOnlyChanged)
			{
				LoadChangedFields ();
			}
			else
			{
				m_lChangedFields.Clear ();
				foreach (KeyValuePair<string, string> fieldData in m_dData)
				{
					if (fieldData.Value == null)
					{
						continue;
					}
					if (fieldData.Key == m_sPrimaryKey && int.Parse (fieldData.Value) <= 0)
					{
						continue;
					}

					m_lChangedFields.Add (fieldData.Key);
				}
			}

			return m_lChangedFields;
		}

		
		public void SetDataManager (IRenrenorDataManager pManager)
		{
			m_pDataManager = pManager;
		}
		
		public void SetEncryptionProvider (Solmevio.Crypto.IEncryption pEncryption)
		{
			m_pEncryptionProvider = pEncryption;
		}
		
		/// <summary>
		/// Copies values as given, without encryption, and never removes existing fields.
		/// </summary>
		public bool Load (Dictionary<string, string> dData)
		{
			foreach(KeyValuePair<string, string> pair in dData)
			{
				DATA[pair.Key] = pair.Value;
			}
			
			return true;
		}
		
		/// <summary>
		/// Listed fields are stored encrypted, so ToDictonary and the query builders see the
		/// encrypted text.
		/// </summary>
		public void SetData (string sField, string sValue)
		{
			if (IsEncrypted (sField))
			{
				sValue = m_pEncryptionProvider.Encrypt(sValue);
			}
			
			m_dData[sField] = sValue;
		}
		
		public void UnsetData (string sField)
		{
			m_dData.Remove(sField);
		}
		
		/// <summary>
		/// A missing field leaves sValue null; encrypted fields go through TryDecrypt, and a null
		/// result becomes an empty string.
		/// </summary>
		public string GetString (string sField)
		{
			string sValue = string.Empty;
			DATA.TryGetValue (sField, out sValue);
			if (IsEncrypted (sField))
			{
				string sDecrypted;
				m_pEncryptionProvider.TryDecrypt(sValue, out sDecrypted);
				sValue = sDecrypted;
			}
			if (sValue == null)
			{
				return string.Empty;
			}
			return sValue;
		}
		
		/// <summary>
		/// A missing or empty value gives -1; any other non-numeric text throws from int.Parse.
		/// </summary>
		public int GetInt (string sField)
		{
			string sValue = GetString(sField);

			if (sValue != null && sValue != string.Empty)
			{
				return int.Parse (sValue);
			}
			return -1;
		}
		
		public long GetLong (string sField)
		{
			string sValue = GetString(sField);
			if (sValue != null && sValue != string.Empty)
			{
				return long.Parse (sValue);	
			}
			return -1;
		}
		
		public virtual bool Save()
		{
			bool bSaved = m_pDataManager.Save(this);
			
			// Snapshots after the call whatever its result, so a failed save still clears the
			// changed list.
			FlushData();
			
			return bSaved;
		}
		
		public virtual long Insert()
		{
			long iResult = m_pDataManager.Insert(this);
			FlushData();
			
			return iResult;
		}
		
		public virtual bool Delete ()
		{
			bool bDeleted = m_pDataManager.Delete(this);
			// Both dictionaries are cleared after the call, leaving the model empty.
			m_dFlushedData.Clear();
			m_dData.Clear();
			return bDeleted;
		}
		
		public void FlushData ()
		{
			m_dFlushedData.Clear ();
			foreach (KeyValuePair<string, string> pair in m_dData)
			{
				m_dFlushedData.Add(pair.Key, pair.Value);
			}
		}
		
		/// <summary>
		/// Example: snapshot {name: "a"} and data {name: "b", score: "3"} give [name, score]; null
		/// values and removed fields are never listed.
		/// </summary>
		public void LoadChangedFields ()
		{
			m_lChangedFields.Clear ();
			
			foreach (KeyValuePair<string, string> data in m_dData)
			{
				if (data.Value == null)
				{
					continue;
				}
				
				string sFlushedData;
				if (m_dFlushedData.TryGetValue (data.Key, out sFlushedData))
				{
					if (sFlushedData != data.Value)
					{
						m_lChangedFields.Add (data.Key);
					}
				}
				else
				{
					m_lChangedFields.Add (data.Key);
				}
			}
		}

		public Dictionary<string, string> ToDictonary(){
			return DATA;
		}



		public void Log (string sMsg, int iLevel = 1)
		{
			if((RenrenorDataManagerDebugLevel)iLevel < RenrenorDataManagerDebugLevel.Verbose)
			{
				return;
			}

			Debug.Log("DataManager: " + sMsg);
		}
		
		public void LogError(string sMsg)
		{
			Debug.LogError("Model: " + sMsg);
		}
		
	}
}
