/*
 * Declares the shapes used to load and store power-up data. A static catalog is read from and
 * written to XML through PowerupXmlReader, and per-player progress is kept as JSON by
 * JsonSerializer through the PersistentData base. Catalog entries hold an ordered list of levels,
 * each with a value, a time and a price in a currency. Progress entries hold the current level and
 * quantity of one power-up, and they store its enum as a string across Unity serialization.
 */
using System;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using Solmevio.JSON;
using Solmevio.XML;
using Solmevio.Trigger;

public class PowerupData
{
	#region XML CALSS

	public class PowerupXmlReader
	{
		[Serializable]
		public class Item
		{
			[XmlAttribute]
			public bool Enabled = true;
			[XmlAttribute]
			public PowerUpName PowerupName;
			[XmlAttribute]
			public PowerupData.Category Category;
			[XmlAttribute]
			public bool CanOfferInGame;
			[XmlAttribute]
			public int StartLevel;
			public int DescriptionId;
			public int DescriptionMaxId;
			public int TitleId;

			public PowerupXmlReader.ItemLevel[] ItemLevelList;
			public int UIPriority;

			/// <summary>
			/// Reads the Level of the last entry, so the result assumes entries are in ascending
			/// level order. A null list gives 0, while an empty array throws
			/// IndexOutOfRangeException.
			/// </summary>
			public int MaxLevel
			{
				get
				{
					if( null == ItemLevelList )
					{
						return 0;
					}
					
					return ItemLevelList[ItemLevelList.Length-1].Level;
				}
			}

			public Item()
			{
			}

			public Item( PowerUpName eName, PowerupData.Category eCategory, int iDescriptionId, int iTitleId, PowerupData.PowerupXmlReader.ItemLevel[] vItems, bool bEnabled )
			{
				PowerupName = eName;
				this.Category = eCategory;
				DescriptionId = iDescriptionId;
				TitleId = iTitleId;
				ItemLevelList = vItems;
				Enabled = bEnabled;
			}
		}

		[Serializable]
		[System.Diagnostics.DebuggerDisplay("{DebuggerDisplay}")]
		public class ItemLevel
		{
			[XmlAttribute]
			public int Level;
			[XmlAttribute]
			public float Time;
			[XmlAttribute]
			public float Value;
			[XmlAttribute]
			public SHOP_ITEM_CURRENCY CurrencyType;
	        [XmlAttribute]
	        public int Price;

			public ItemLevel()
			{
			}
			
			public ItemLevel( int iLevel, float fValue, SHOP_ITEM_CURRENCY eCurrency, int iPrice )
			{
				Level = iLevel;
				Value = fValue;
				CurrencyType = eCurrency;
				Price = iPrice;
			}

			/// <summary>
			/// Used only by the debugger display; N1 prints the integer price with one decimal
			/// place.
			/// </summary>
			public string DebuggerDisplay
			{
				get
				{
					return string.Format("Level={0}, Price: {1} {2}", Level.ToString(), Price.ToString("N1"), CurrencyType.ToString());
				}
			}
		}

		public PowerupXmlReader.Item[] ItemList;

		public string Serialize()
		{
			return XmlSerializerHelper.Serialize<PowerupData.PowerupXmlReader>( this );
		}

		public static PowerupXmlReader Load( string sXml )
		{
			return XmlSerializerHelper.Load<PowerupData.PowerupXmlReader>( sXml );
		}
	}

	#endregion

	#region JSONSLURPER

	[Serializable]
	public enum Category
	{
		Upgradable,
		Consumable,
		Permanent
	}
	
	[Serializable]
	public class JsonSerializer : PersistentData
	{
		/// <summary>
		/// File key handed to PersistentData for the progress store.
		/// </summary>
		private const string FileName = "RenrenorPowerupData";

		[Serializable]
		public class Item : ISerializationCallbackReceiver
		{
			/// <summary>
			/// Only this string form is serialized, because the enum field is private and unmarked;
			/// the two callbacks below convert between them.
			/// </summary>
			[UnityEngine.SerializeField]
			private string PowerupName;
			public int CurrentLevel;
			public int Quantity;
			private PowerUpName m_ePowerupName;

			public PowerUpName PowerupNameEnum
			{
				get
				{
					return m_ePowerupName;
				}
				set
				{
					m_ePowerupName = value;
				}
			}

			/// <summary>
			/// A level of 0 or below means the power-up is locked.
			/// </summary>
			public bool Unlocked
			{
				get
				{
					return CurrentLevel > 0;
				}
			}

			public bool CanUse
			{
				get
				{
					return Quantity >= 1;
				}
			}

			public Item()
			{
			}
			
			public Item( PowerUpName eName, int iCurrentLevel, int iQuantity )
			{
				PowerupNameEnum = eName;
				CurrentLevel = iCurrentLevel;
				Quantity = iQuantity;
			}

			/// <summary>
			/// Adds iLevel with no upper limit checked here, then raises OnPowerupDataAddLevel with
			/// this item.
			/// </summary>
			public void AddItemLevel( int iLevel )
			{
				CurrentLevel += iLevel;

				RenrenorTriggerManager.TriggerEvent( GAME_TRIGGER.OnPowerupDataAddLevel, this );
			}

			public void OnBeforeSerialize()
			{
				PowerupName = PowerupNameEnum.ToString();
			}
			
			/// <summary>
			/// Parsing ignores case. An unknown or missing name is logged and leaves the enum at
			/// its previous value, which is the enum's zero value on a fresh item.
			/// </summary>
			public void OnAfterDeserialize()
			{
				try
				{
					PowerupNameEnum = (PowerUpName)System.Enum.Parse( typeof( PowerUpName ), PowerupName, true);
				}
				catch (System.Exception ex)
				{
					Debug.LogError( "Error on deserializing the Powerup. Value[" + PowerupName + "]. error: " + ex );
				}
			}
		}

		public JsonSerializer() : base( FileName )
		{
		}
		
		public Item[] ItemList;

		public string Serialize()
		{
			return JsonUtility.ToJson( this, true );
		}
		
		public static JsonSerializer Load( string sJson )
		{
			return JsonUtility.FromJson<JsonSerializer>( sJson );
		}

		/// <summary>
		/// Returns Read's result, or a fresh instance with a null ItemList when Read gives null.
		/// </summary>
		public JsonSerializer Load()
		{
			var stData = Read< JsonSerializer >();
			
			if( null == stData )
			{
				return new JsonSerializer();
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
	};

	#endregion
}
