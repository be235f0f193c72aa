/*
 * Base for data managers that receive a model factory and an encryption provider through
 * injection. OnInject checks that both are set. Connection, query and model operations throw
 * NotImplementedException until a subclass overrides them, so this class supplies only
 * configuration storage, connection-state reading and logging.
 */
using System.Collections.Generic;
using DesignByContract;

using UnityEngine;

namespace Solmevio.Persistency
{
	public abstract class RenrenorDataManagerBase : IRenrenorDataManager, IoC.IInitialize
	{
		/// <summary>
		/// Only read here, through IsConnected; nothing in this class sets it.
		/// </summary>
		protected bool m_bIsConnected;
		protected Dictionary<string, string> m_dConfig;

		protected RenrenorDataManagerBase ()
		{
		}
		

		[IoC.Inject]
		public IRenrenorModelFactory m_pModelFactory
		{
			protected get;
			set;
		}

		[IoC.Inject]
		public Solmevio.Crypto.IEncryption m_pEncryptionProvider
		{
			protected get;
			set;
		}
		
		/// <summary>
		/// Runs after injection; a contract failure follows if either dependency is missing.
		/// </summary>
		public void OnInject ()
		{
			Check.Require (m_pModelFactory != null);
			Check.Require (m_pEncryptionProvider != null);
		}
		
		public virtual bool Connect (Dictionary<string, string> dConfig)
		{
			throw new System.NotImplementedException ();
		}

		public virtual void Disconnect()
		{
			throw new System.NotImplementedException ();
		}
		
		/// <summary>
		/// Stores the reference as given; Connect receives its own dictionary separately.
		/// </summary>
		public void SetConfig (Dictionary<string, string> dConfig)
		{
			m_dConfig = dConfig;
		}

		public bool IsConnected ()
		{
			return m_bIsConnected;
		}




		/// <summary>
		/// Find, GetOne, Insert, Delete, Save, Query and ExecuteQuery all throw unless a subclass
		/// overrides them.
		/// </summary>
		public virtual List<T> Find<T> (string sCondition, params string[] vParameters) where T : IRenrenorModel, new()
		{
			throw new System.NotImplementedException();
		}

		public virtual T GetOne<T> (string sCondition, params string[] vParameters) where T : IRenrenorModel, new()
		{
			throw new System.NotImplementedException();
		}


		public virtual long Insert (IRenrenorModel pModel)
		{
			throw new System.NotImplementedException ();
		}

		public virtual bool Delete (IRenrenorModel pModel)
		{
			throw new System.NotImplementedException ();
		}

		public virtual bool Save (IRenrenorModel pModel)
		{
			throw new System.NotImplementedException ();
		}
		
		
		public virtual Object Query (string sQuery)
		{
			throw new System.NotImplementedException();
		}
		
		public virtual Dictionary<string, string> ExecuteQuery (string sQuery, params string[] vParameters)
		{
			throw new System.NotImplementedException();
		}



		/// <summary>
		/// Levels below Verbose, after casting to RenrenorDataManagerDebugLevel, are dropped
		/// without output; the default of 1 goes through the same comparison.
		/// </summary>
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
			Debug.LogError("DataManager: " + sMsg);
		}

	}
}
