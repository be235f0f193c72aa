/*
 * Singleton holding the current notification list and persisting each item's read and ignored
 * flags across sessions. SetNotifications, fed directly or from JSON, either under a "result" key
 * or as a bare array, replaces the list, restores flags saved in PlayerPrefs, raises OnSetItems
 * and rewires handlers for the item read and ignored events. Those handlers write a JSON list of
 * {id, read, ignored} back to PlayerPrefs. Readers such as GetNotificationAll and HasNotification
 * leave ignored items out, while lookup by id and saving include them.
 */
namespace Solmevio.NotificationCenter
{
	public class NotificationManager : Solmevio.Patterns.SingletonClass<NotificationManager>
	{
		#region Static

		/// <summary>
		/// Marker that splits a description into short and full parts; NotificationItem reads it.
		/// </summary>
		public static string SEE_MORE_TAG = "#seemore";
		/// <summary>
		/// PlayerPrefs key holding the saved JSON list of {id, read, ignored}.
		/// </summary>
		protected static string PREFS_LOCAL_SAVE = "NotificationCenter.m_sSave";
		/// <summary>
		/// Key under which SetNotifications&lt;T&gt;(string) expects the item array; without it the
		/// whole JSON is parsed as the array.
		/// </summary>
		protected static string JSON_VALUE_KEY = "result";

		#endregion

		#region Data

		/// <summary>
		/// Current items in server order, ignored ones included; null until SetNotifications runs
		/// or after Clear.
		/// </summary>
		protected NotificationItem[] m_vNotificationItems;

		#endregion

		#region Constructor

		public NotificationManager (){}

		#endregion

		#region Getters / Setters

		/// <summary>
		/// Drops the items but leaves the saved PlayerPrefs state and the registered event handlers
		/// in place.
		/// </summary>
		public void Clear()
		{
			m_vNotificationItems = null;
		}

		/// <summary>
		/// Counts only items that are not ignored.
		/// </summary>
		public bool HasNotification()
		{
			bool bHasNotif = false;
			NotificationItem[] vItems = GetNotificationAll();
			if(vItems != null && vItems.Length > 0){
				bHasNotif = true;
			}

			return bHasNotif;
		}


		public NotificationItem[] GetNotificationAll()
		{
			return GetNotificationAll<NotificationItem>();
		}

		/// <summary>
		/// Returns null when no items are set, otherwise a new array of the non-ignored items cast
		/// to T; the stored array is not changed.
		/// </summary>
		public T[] GetNotificationAll<T>() where T : NotificationItem
		{
			T[] vDataActives = null;

			if(m_vNotificationItems != null)
			{
				System.Collections.Generic.List<T> vData = new System.Collections.Generic.List<T>(m_vNotificationItems.Length);

				for(int i = 0; i < m_vNotificationItems.Length; ++i)
				{
					T pItem = m_vNotificationItems[i] as T;

					if(!pItem.m_bIgnored)
					{
						vData.Add(pItem);
					}
				}


				vDataActives = vData.ToArray();
			}


			return vDataActives;
		}

		/// <summary>
		/// Linear search returning the first item with that id, ignored ones included; null when no
		/// item matches or none are set.
		/// </summary>
		public NotificationItem GetNotification(int iId)
		{
			NotificationItem pRet = null;

			if(m_vNotificationItems != null)
			{
				// Check for id
				for(int i = 0; i < m_vNotificationItems.Length; ++i){
					if(m_vNotificationItems[i].GetId() == iId)
					{
						pRet = m_vNotificationItems[i];
						break;
					}
				}
			}

			return pRet;
		}

		/// <summary>
		/// Saved state is applied after assigning the array, because LoadLocalChanges finds items
		/// by id in it, so OnSetItems is raised with restored flags. Handlers are removed first and
		/// added again only when a non-ignored item exists.
		/// </summary>
		public void SetNotifications(NotificationItem[] vNotifications)
		{
			m_vNotificationItems = vNotifications;


			// Load local 
			LoadLocalChanges();

			// Trigger event
			object[] vEventArgs = new object[]{vNotifications};
			Solmevio.Trigger.RenrenorTriggerManager.TriggerEvent(NOTIFICATION_EVENT.OnSetItems, vEventArgs);


			// Remove existing callbacks
			Solmevio.Trigger.RenrenorTriggerManager.RemoveEvent(OnItemChangedRead);
			Solmevio.Trigger.RenrenorTriggerManager.RemoveEvent(OnItemIgnored);

			// Add callback
			if(HasNotification())
			{
				Solmevio.Trigger.RenrenorTriggerManager.AddEvent(NOTIFICATION_EVENT.OnItemChangedRead, OnItemChangedRead);
				Solmevio.Trigger.RenrenorTriggerManager.AddEvent(NOTIFICATION_EVENT.OnItemIgnored, OnItemIgnored);
			}
		}

		public void SetNotifications<T>(string sJson) where T : NotificationItem
		{
			// Convert to json data
			Solmevio.JSON.JsonObjectHelper pJsonObject = new Solmevio.JSON.JsonObjectHelper(sJson);
			if(pJsonObject.ContainsKey(JSON_VALUE_KEY)){
				System.Collections.ArrayList vJsonData = pJsonObject.ToArray(JSON_VALUE_KEY);
				SetNotifications<T>(vJsonData);
			}
			else {
				// Process the list
				T[] vItems = Solmevio.JSON.JsonObjectHelper.ParseJsonArray<T>(pJsonObject);
				SetNotifications(vItems);
			}
		}

		public void SetNotifications<T>(System.Collections.ArrayList lObjects) where T : NotificationItem
		{
			// Process the list
			T[] vItems = Solmevio.JSON.JsonObjectHelper.ParseJsonArray<T>(lObjects);
			SetNotifications(vItems);
		}

		/// <summary>
		/// Scans every stored item, ignored ones included, but only once at least one non-ignored
		/// item exists.
		/// </summary>
		public bool HasUnread()
		{
			bool bHasNotif = false;
			if(HasNotification())
			{
				for(int i = 0; i < m_vNotificationItems.Length; ++i)
				{
					if(!m_vNotificationItems[i].IsRead())
					{
						bHasNotif = true;
						break;
					}
				}
			}

			return bHasNotif;
		}


		/**
		 * Local storage 
		 */
		internal void SaveLocalChanges()
		{
			// Writes every current item, ignored ones included, and overwrites the whole key, so
			// ids no longer in the list drop out of the save.
			if(m_vNotificationItems != null)
			{
				System.Collections.Generic.List<System.Collections.Hashtable> vSave = new System.Collections.Generic.List<System.Collections.Hashtable>();
				for(int i = 0; i < m_vNotificationItems.Length; ++i)
				{
					NotificationItem pItem = m_vNotificationItems[i];
					System.Collections.Hashtable pSave = new System.Collections.Hashtable();
					pSave["id"] = pItem.GetId();
					pSave["read"] = pItem.IsRead();
					pSave["ignored"] = pItem.m_bIgnored;

					vSave.Add(pSave);
				}


				// Stringify col data
				string sSave = Solmevio.JSON.MiniJSON.JsonEncode(vSave);

				// Save to prefs
				UnityEngine.PlayerPrefs.SetString(PREFS_LOCAL_SAVE, sSave);
			}
		}



		/// <summary>
		/// Saved entries whose id is not in the current list are skipped. SetRead gets false, so
		/// restoring raises no event and does not trigger another save.
		/// </summary>
		internal void LoadLocalChanges()
		{
			// Prefs data
			string sSave = UnityEngine.PlayerPrefs.GetString(PREFS_LOCAL_SAVE);
			if(!string.IsNullOrEmpty(sSave)){
				// Stringfy from json
				Solmevio.JSON.JsonObjectHelper pJson = new Solmevio.JSON.JsonObjectHelper(sSave);

				if(pJson.IsInitialized()){
					// Array
					System.Collections.ArrayList vArray = pJson.ToArray(null);
					if(vArray != null)
					{
						for(int i = 0; i < vArray.Count; ++i)
						{
							Solmevio.JSON.JsonObjectHelper pData = new Solmevio.JSON.JsonObjectHelper(vArray[i]);

							int iId = pData.GetInt("id", -1);
							NotificationItem pItem = GetNotification(iId);
							if(pItem != null)
							{
								// Get data
								pItem.m_bIgnored = pData.GetBool("ignored");
								pItem.SetRead(pData.GetBool("read"), false);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Deletes the saved key and clears both flags without events, so nothing is written back
		/// until the next change.
		/// </summary>
		public void ResetLocalSave()
		{

			// Prefs data
			UnityEngine.PlayerPrefs.DeleteKey(PREFS_LOCAL_SAVE);


			if(m_vNotificationItems != null)
			{
				for(int i = 0; i < m_vNotificationItems.Length; ++i)
				{
					// Reset values
					m_vNotificationItems[i].m_bIgnored = false;
					m_vNotificationItems[i].SetRead(false, false);
				}
			}
		}

		#endregion



		#region IoC

		/// <summary>
		/// A read change on any item rewrites the full saved list.
		/// </summary>
		protected void OnItemChangedRead(Solmevio.Trigger.RenrenorTriggerEvent pEvent)
		{
			// Save
			SaveLocalChanges();
		}

		protected void OnItemIgnored(Solmevio.Trigger.RenrenorTriggerEvent pEvent)
		{
			// Save
			SaveLocalChanges();
		}

		#endregion
	}
}
