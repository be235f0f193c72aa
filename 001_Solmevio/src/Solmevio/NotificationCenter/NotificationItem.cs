/*
 * Turns one notification record into an item with text lookup, see-more splitting and read and
 * ignored state. FromJsonObject copies the ids and action from the JSON and keeps the whole record
 * for per-language fields. Title, description and action text come from Lokaki when it has text
 * for the stored id, otherwise from raw fields suffixed with the current language name. The
 * description is cached, cut at NotificationManager.SEE_MORE_TAG into a short or full form
 * depending on the expanded flag, then has dynamic tags and <ParamN> markers replaced. Changes to
 * the read and ignored flags raise trigger events that NotificationManager handles by saving
 * state.
 */
namespace Solmevio.NotificationCenter
{
	[System.Diagnostics.DebuggerDisplay("{DebuggerDisplay}")]
	public class NotificationItem : Solmevio.JSON.JsonObjectData
	{
		#region Data

		/// <summary>
		/// Server id; -1 when the record has no "id".
		/// </summary>
		protected int m_iId;
		protected System.DateTime m_stDate;
		/// <summary>
		/// Lokaki text ids default to -1 when absent; when Lokaki has no text for an id, the
		/// matching per-language raw field is used instead.
		/// </summary>
		protected int m_iLokakiIdName;
		protected int m_iLokakiIdDescription;
		protected int m_iLokakiIdAction;
		protected string m_sAction;
		protected string m_sActionParam;
        /// <summary>
        /// Whole parsed record, kept so GetLocalizedString can read fields such as "name_English"
        /// that are never copied into typed fields.
        /// </summary>
        protected System.Collections.Hashtable m_pRawData;

		/// <summary>
		/// Cached raw description; null means not built yet, and FromJsonObject resets it so a
		/// re-parse rebuilds it.
		/// </summary>
		protected string m_sDescription;

		protected bool m_bRead;
		/// <summary>
		/// Internal so NotificationManager can restore or clear it directly without raising the
		/// ignored event.
		/// </summary>
		internal bool m_bIgnored;
		/// <summary>
		/// Chooses between the short and the full description in GetDescription.
		/// </summary>
		protected bool m_bExpanded;
		#endregion

		#region JSON data parser

		public NotificationItem() {}

		public override System.Collections.Hashtable ToJsonHashtable(){
			return base.ToJsonHashtable();
		}


		public override void FromJsonObject(Solmevio.JSON.JsonObjectHelper pData){
			// Null or uninitialized data leaves every field at its previous value.
			if(pData != null && pData.IsInitialized())
			{
				// Expected object from json data
				// {
				// "id": 0,
				// "date": "2015-10-13 15:10:52",
				// "name_tid": 0,
				// "description_tid": 0,
				// "icon_tid": 0,
				// "description": "You are one of the first to play Angry Squirrel Zoo! Some of you will be rewarded, keep an eye out. :)",
				// "action": "OpenUrl",
				// "action_text": "",
				// "params": [] }

                // Raw data
                m_pRawData = pData.ToHashtable();

				m_iId = pData.GetInt("id", -1);
				m_stDate = pData.GetDateUnix("date");
				m_iLokakiIdName = pData.GetInt("name_tid", -1);
				m_iLokakiIdDescription = pData.GetInt("description_tid", -1);
				m_iLokakiIdAction = pData.GetInt("action_tid", -1);
				// Trimmed so DoAction and HasAction compare exact names; a missing action becomes
				// empty, which HasAction treats as no action.
				m_sAction = pData.GetString("action", string.Empty).Trim();
				m_sActionParam = pData.GetString("action_param", null);


				m_sDescription = null;
			}
		}


		#endregion

		#region Getters

		public int GetId()
		{
			return m_iId;
		}

		public System.DateTime GetDate()
		{
			return m_stDate;
		}

		/// <summary>
		/// Lokaki text wins when it exists for the name id; otherwise the per-language "name" field
		/// is used with its dynamic tags replaced.
		/// </summary>
		public string GetTitle()
		{
			string sText = null;
			
			// Lokaki 
			if(Solmevio.Localization.Lokaki.HasText(m_iLokakiIdName))
			{
				sText = Solmevio.Localization.Lokaki.GetText(m_iLokakiIdName, false);
			}

			// Local
			else
			{
				// Localized
				sText = GetLocalizedString("name");

				// Process dynamic tags
				sText = Solmevio.Localization.Lokaki.ReplaceDynamicTags(sText);
			}

			return sText;
		}


		protected string GetDescriptionRaw()
		{
			// Built once per parse; an empty result is cached as well, because only null causes a
			// reload.
			if(m_sDescription == null)
			{
				// Lokaki
				string sText = null;
				if(Solmevio.Localization.Lokaki.HasText(m_iLokakiIdDescription))
				{
					sText = Solmevio.Localization.Lokaki.GetText(m_iLokakiIdDescription);
				}
				// Local
				else
				{
					sText = GetLocalizedString("description");
				}

				m_sDescription = sText;
			}

			return m_sDescription;
		}


		public bool HasShortDescription()
		{
			// Raw description
			string sRaw = GetDescriptionRaw();


			//
			bool bHasSeeMore = false;
			// True when the raw description holds the marker, which means the short and full forms
			// differ.
			if(sRaw.Contains(NotificationManager.SEE_MORE_TAG))
			{
				bHasSeeMore = true;
			}

			return bHasSeeMore;
		}


		public string GetDescriptionShort()
		{
			// Raw description
			string sRaw = GetDescriptionRaw();


			string sShort = null;

			// Get index of See More sign
			int iIndex = sRaw.IndexOf(NotificationManager.SEE_MORE_TAG);
			
			if(iIndex != -1)
			{
				// Example: "Sale today #seemore Ends Friday" gives "Sale today".
				sShort = sRaw.Substring(0, iIndex).Trim();
			}
			else
			{
				sShort = sRaw;
			}

			return sShort;
		}

		public string GetDescriptionFull()
		{
			// Raw description
			string sRaw = GetDescriptionRaw();

			string sModified = null;

			// Get index of See More sign
			int iIndex = sRaw.IndexOf(NotificationManager.SEE_MORE_TAG);
			
			if(iIndex != -1)
			{
				string sHead = sRaw.Substring(0, iIndex).Trim(new char[]{' '});
				// TrimEnd with an empty array strips trailing whitespace. Head and tail are joined
				// with no separator, so "Sale today #seemore Ends Friday" gives "Sale todayEnds
				// Friday".
				string sTail = sRaw.Substring(iIndex+NotificationManager.SEE_MORE_TAG.Length).TrimStart(new char[]{' '}).TrimEnd(new char[]{});

				sModified = sHead + sTail;
			}
			else
			{
				sModified = sRaw;
			}


			return sModified;
		}

		public string GetDescription()
		{
			string sText;
			if(IsExpanded()){
				sText = GetDescriptionFull();
			}
			else
			{
				sText = GetDescriptionShort();
			}
			// Tag and param replacement run after the short or full cut, so a <ParamN> placed
			// after the marker appears only when expanded; null or empty text is returned
			// untouched.
			if(!string.IsNullOrEmpty(sText)){
				// Process dynamic tags
				sText = Solmevio.Localization.Lokaki.ReplaceDynamicTags(sText);
				
				// Process params
				sText = ReplaceParams(sText);
			}


			return sText;
		}

		public string GetActionText()
		{
			string sText = null;

			// Lokaki
			if(Solmevio.Localization.Lokaki.HasText(m_iLokakiIdAction))
			{
				sText = Solmevio.Localization.Lokaki.GetText(m_iLokakiIdAction, false);
			}

			// Local 
			else
			{
				// Localized
				sText = GetLocalizedString("action");

				// Process dynamic tags
				sText = Solmevio.Localization.Lokaki.ReplaceDynamicTags(sText);
			}

			return sText;
		}


		/// <summary>
		/// Reads sPrefix_&lt;current language&gt;, falling back to sPrefix_English when that key is
		/// missing. With iIndex -1 the whole value is stringified; otherwise the value must be an
		/// ArrayList, and an out-of-range index gives null. A missing key, a null value, no raw
		/// data, or an index on a value that is not an array all give an empty string.
		/// </summary>
		public string GetLocalizedString(string sPrefix, int iIndex = -1)
		{
			string sResult = string.Empty;

			if(m_pRawData != null) 
			{
				string sLocalizedField = sPrefix + "_" + Solmevio.Localization.Lokaki.GetUsingLanguage();
				if(!m_pRawData.ContainsKey(sLocalizedField)){
					sLocalizedField = sPrefix + "_English";
				}

				
				if(m_pRawData.ContainsKey(sLocalizedField))
				{
					object oContent = m_pRawData[sLocalizedField];

					if(oContent != null)
					{
						// Is string
						if(iIndex == -1)
						{
							sResult = oContent.ToString();
						}
						// Is an array contained
						else if(oContent is System.Collections.ArrayList)
						{
							System.Collections.ArrayList vArray = (System.Collections.ArrayList)oContent;
							if(iIndex < 0 || iIndex >= vArray.Count)
							{
								sResult = null;
							}
							else 
							{
								sResult = vArray[iIndex].ToString();
							}
						}
					}
				}
			}
			


			return sResult;
		}

		#endregion

		#region Action

		/// <summary>
		/// Returns true only for "DoNothing"; "OpenUrl" opens m_sActionParam but still returns
		/// false, as does any unknown action.
		/// </summary>
		public virtual bool DoAction()
		{
			bool bProcessed = false;


			switch(m_sAction)
			{
				#region Do nothing

				case "DoNothing":
					bProcessed = true;
					break;
				#endregion

				#region Open URL

				case "OpenUrl":
					UnityEngine.Application.OpenURL(m_sActionParam);
					break;

				#endregion

				default:
					break;
			}



			// Return
			return bProcessed;
		}


		/// <summary>
		/// False for an empty action and for "DoNothing", so only actions that do something count.
		/// </summary>
		public virtual bool HasAction()
		{
			bool bHasAction;
			if(string.IsNullOrEmpty(m_sAction))
			{
				bHasAction = false;
			}
			// Do Nothing option
			else if(m_sAction == "DoNothing")
			{
				bHasAction = false;
			}
			else 
			{
				bHasAction = true;
			}


			return bHasAction;
		}

		#endregion

		#region Misc

		// Replace params in message
		protected string ReplaceParams(string sDescription)
		{
			string sParam, sNotation;
			int iIndex = 0;
			// Walks params_<language> from index 0, replacing <Param1>, <Param2> and so on. It
			// stops at the first null or empty entry, so with ["5", "", "7"] only <Param1> is
			// replaced, and a params value that is not an array replaces nothing.
			while(true)
			{
				// Param
				sParam = GetLocalizedString("params", iIndex);

				// Valid param?
				if(!string.IsNullOrEmpty(sParam))
				{
					// Notation
					sNotation = "<Param"+ (iIndex+1) +">"; 

					// Replace dynamics
					sParam = Solmevio.Localization.Lokaki.ReplaceDynamicTags(sParam);

					// Replace content
					sDescription = sDescription.Replace(sNotation, sParam);


					// Next param
					++iIndex;
				}
				// No more params
				else
				{
					break;
				}
			}



			// Return
			return sDescription;
		}

		public void SetExpanded(bool bExpanded)
		{
			m_bExpanded = bExpanded;
		}

		public bool IsExpanded()
		{
			return m_bExpanded;
		}


		/// <summary>
		/// Raises OnItemChangedRead only when the value actually changes and bDoTrigger is set;
		/// NotificationManager passes false when restoring or resetting, so those paths do not
		/// start a save.
		/// </summary>
		internal void SetRead(bool bRead, bool bDoTrigger)
		{
			bool bChanged = false;
			if(m_bRead != bRead)
			{
				bChanged = true;
			}


			// Set value
			m_bRead = bRead;

			// Trigger action
			if(bChanged && bDoTrigger)
			{
				// Trigger event
				Solmevio.Trigger.RenrenorTriggerManager.TriggerEvent(NOTIFICATION_EVENT.OnItemChangedRead, this);
			}
		}

		public void SetRead(bool bRead)
		{
			// Delegate action
			SetRead(bRead, true);
		}

		public bool IsRead()
		{
			return m_bRead;
		}

		/// <summary>
		/// One-way: once ignored, later calls do nothing and the event fires only the first time;
		/// only NotificationManager's internal access clears the flag.
		/// </summary>
		public void MarkAsIgnore() 
		{
			// Operate only once
			if(!m_bIgnored)
			{
				// Marked as Ignored
				m_bIgnored = true;

				// Trigger event
				Solmevio.Trigger.RenrenorTriggerManager.TriggerEvent(NOTIFICATION_EVENT.OnItemIgnored, this);
			}
		}

		public bool IsIgnored()
		{
			return m_bIgnored;
		}


		/// <summary>
		/// Calls GetTitle, so the debugger view goes through the Lokaki lookup.
		/// </summary>
		public string DebuggerDisplay
		{
			get
			{
				return string.Format("id = {0}, title = {1}", m_iId, GetTitle());
			}
		}
		#endregion
	}
}
