/*
 * Holds one player's account, progress, coins, timing and subscription state in memory. The record
 * is filled from a JSON object, from an FBUserData record, or with random sample values. Both
 * constructors set the same defaults, and the FBUserData constructor then copies name, image and
 * id through FromFBUserData. Each method that replaces the name also clears m_sGuestName: the Name
 * setter, SetFacebookData, FromJsonObject, SetFake and FromFBUserData. Dates are kept as tick
 * counts and turned into DateTime values on read. IsSamePlayer compares social ids when both sides
 * have one and otherwise falls back to the numeric id.
 */
using Solmevio.JSON;
using System;
using UnityEngine;

using Solmevio.Social.Facebook;
using CodeStage.AntiCheat.ObscuredTypes;
using Solmevio;
using Solmevio.Localization;
using Solmevio.XML;


/// <summary>
/// Marked obsolete, so callers get a warning naming ProfileData as the type to use instead.
/// </summary>
[Obsolete("Use ProfileData instead!")]
public class PlayerData : IJsonObject
{
	/// <summary>
	/// Numeric player id; it is -1 until SetId, SetBackdoor, FromJsonObject or SetFake writes it,
	/// and IsSamePlayer falls back to it when social ids are missing.
	/// </summary>
	private long m_iId;
	private bool m_bIsPlayer;
	private  bool m_bLoaded;
	
	/// <summary>
	/// Sync flag where only the value 1 counts as synched, so 0 from SetBackdoor and -1 from a
	/// missing "synched" key both read as not synched.
	/// </summary>
	private int m_iSynched;

	private string m_sName;
	private string m_sTitle;
	/// <summary>
	/// Device identifier returned by GetDeviceUid; SetBackdoor overwrites it with the marker "bd".
	/// </summary>
	private string m_sDeviceId;
	private string m_sUid;
	private string m_sDeviceModel;
	private string m_sDeviceOS;
	private string m_sInstallVersion;

	private string m_sFacebookId;
	private string m_sImageUrl;
	private FBUserData m_pFacebookData;

	private long m_iCurrentWorld;
	private long m_iCurrentMission;
	private string m_sJson;

	private string m_skiwiId;
	
	/// <summary>
	/// Login and logout times are held as ObscuredLong and convert implicitly to and from plain
	/// long in the LastLogin and LastLogout properties.
	/// </summary>
	private ObscuredLong m_iLastLogin 		= 0;
	private ObscuredLong m_iLastLogout 		= 0;
	private ObscuredLong m_iFirstLogin;

	/// <summary>
	/// Set back to null wherever the real name is replaced, so a guest name never outlives a name
	/// change.
	/// </summary>
	protected string m_sGuestName;

	protected ObscuredLong m_iTrialTimespan;
	
	protected ObscuredBool m_bIsVip;
	
	/// <summary>
	/// Tick counts that GetLatestRefillDate and GetLatestRewardDate turn into DateTime values.
	/// </summary>
	protected ObscuredLong m_iLatestRefill;
	protected ObscuredLong m_iLatestReward;
	
	private ObscuredInt m_iCoin;
	private int m_iLevel;
	private int m_iScore;
	private int m_iRank;
		
	/// <summary>
	/// Public copy of the last image URL picked by SetFakePhoto.
	/// </summary>
	public string 						_temporary_sUrl;
	
	protected int 						m_iExperience;
	
	private ObscuredLong m_iLastDailyQuestion;
	
	private int m_iRepCountryId;
	
	private int m_iLastSeasonPlacement;
	
	private string m_sSeasonReward;

	protected float m_fDefsVipTrialDuration;

	/// <summary>
	/// Subscription end as a tick count; 0 means no date is set.
	/// </summary>
	private ObscuredLong m_iSubscriptionExpiration;
	
	/// <summary>
	/// Starts an unloaded record with id -1 and level 1; fields not assigned here keep the C#
	/// defaults of null strings and zero numbers.
	/// </summary>
	public PlayerData()
	{
		m_sName						= string.Empty;
		m_sGuestName 				= null;
		
		m_sDeviceId 				= string.Empty;
		
		m_iId                       = -1;		
		m_bIsPlayer 				= false;
		m_bLoaded					= false;
		
		m_iLevel					= 1;
		m_iExperience				= 0;
		
		m_iSubscriptionExpiration 	= 0;
		
		m_iLastDailyQuestion 		= 0;
		
		m_iRepCountryId				= 0;
		m_iLastSeasonPlacement 		= 0;
	}
	
	/// <summary>
	/// Applies the same defaults as the parameterless constructor, then copies from pData when it
	/// is not null; that copy also marks the record loaded.
	/// </summary>
	public PlayerData( FBUserData pData )
	{
		m_sName						= string.Empty;
		m_sGuestName 				= null;
		
		m_sDeviceId 				= string.Empty;
		
		m_iId                       = -1;		
		m_bIsPlayer 				= false;
		m_bLoaded					= false;
		
		m_iLevel					= 1;
		m_iExperience				= 0;
		
		m_iSubscriptionExpiration 	= 0;
		
		m_iLastDailyQuestion 		= 0;
		
		m_iRepCountryId				= 0;
		m_iLastSeasonPlacement 		= 0;
		
		if( null != pData )
		{
			FromFBUserData( pData );
		}
	}
	
	#region BASE
	public long GetId()
	{
		return m_iId;
	}
	
	/// <summary>
	/// Takes an int and widens it into the long id field.
	/// </summary>
	public void SetId(int iValue)
	{
		m_iId = iValue;
	}
	
	/// <summary>
	/// Switches to the given id only when it differs from the id saved under the "player_id"
	/// preference, which counts as 0 when the key is absent. Example: a saved "42" with iId 42
	/// changes nothing, while iId 43 replaces the id and the device uid. long.Parse throws if the
	/// saved string is not a number.
	/// </summary>
	public void SetBackdoor( long iId )
	{
		long iSavedId = 0;
		if( PlayerPrefs.HasKey( "player_id" ) )
		{
			iSavedId = long.Parse( PlayerPrefs.GetString( "player_id" ) );
		}
		
		if( iSavedId != iId )
		{
			// The device uid is written both to preferences and to the in-memory field, so both
			// agree after the switch.
			PlayerPrefs.SetString( "device_uid", "bd" );

			m_sDeviceId = "bd";
			m_iId = iId;

			// Clearing the flag makes IsSynched return false until something sets it back to 1.
			SetSynched( 0 );
		}
	}
	
	public string GetDeviceUid()
	{
		return m_sDeviceId;
	}
	
	public void SetSynched( int iSync )
	{
		m_iSynched = iSync;
	}
	
	public bool IsSynched()
	{
		return m_iSynched == 1;
	}
	
	public  bool IsLoaded()
	{
		return m_bLoaded;
	}

	/// <summary>
	/// Only clears the loaded flag; every field keeps its current value.
	/// </summary>
	public void Unload()
	{
		m_bLoaded = false;
	}
	
	public void SetTitle( string sTitle )
	{
		m_sTitle = sTitle;
	}
	
	public string GetTitle()
	{
		return m_sTitle;
	}
	
	public string Json
	{
		get
		{
			return m_sJson;
		}
		set
		{
			m_sJson = value;
		}
	}

	public string Name
	{
		get
		{
			return m_sName;
		}

		set
		{
			m_sName = value;

			// Reset the guest name
			this.m_sGuestName = null;
		}
	}
	
	/// <summary>
	/// Each read and write converts between the plain long and the ObscuredLong field.
	/// </summary>
	public long LastLogin
	{
		get
		{
			return m_iLastLogin;
		}
		set
		{
			m_iLastLogin = value;
		}
	}

	public long LastLogout
	{
		get
		{
			return m_iLastLogout;
		}
		set
		{
			m_iLastLogout = value;
		}
	}

	public long LastReward
	{
		get
		{
			return 0;
		}
		set
		{
		}
	}


	public long NextReward
	{
		get
		{
			return 0;
		}
		set
		{
		}
	}

	/// <summary>
	/// Raw tick count; GetLastDailyQuestionDate wraps it as a DateTime.
	/// </summary>
	public long LastDailyQuestion
	{
		get
		{
			return m_iLastDailyQuestion;
		}
		set
		{
			m_iLastDailyQuestion = value;
		}
	}

	public int RepresentingCountryId
	{
		get
		{
			return m_iRepCountryId;
		}
		set
		{
			m_iRepCountryId = value;
		}
	}
	
	public int LastSeasonPlacement
	{
		get
		{
			return m_iLastSeasonPlacement;
		}
		set
		{
			m_iLastSeasonPlacement = value;
		}
	}
	
	public string SeasonReward
	{
		get
		{
			return m_sSeasonReward;
		}
		set
		{
			m_sSeasonReward = value;
		}
	}
	
	public void SetCoin( int iCoin )
	{
		m_iCoin = iCoin;
	}
	
	/// <summary>
	/// True when the balance covers the amount; for example, a balance of 50 gives true for 50 and
	/// false for 51.
	/// </summary>
	public bool HasCoin( int iCoin )
	{
		return m_iCoin >= iCoin;
	}
	#endregion
	
	public string GetName()
	{
		string _sName = null;
		
		if( null == _sName )
		{
			_sName = m_sName;
		}
	
		return _sName;
	}

	public int GetCoin()
	{
		return m_iCoin;
	}
	
	public int GetLevel()
	{
		return m_iLevel;
	}
	
	public void SetLevel( int iLevel )
	{
		m_iLevel = iLevel;
	}

	public void SetExperience( int iExperience )
	{
		m_iExperience = iExperience;
	}
	
	public int GetExperience()
	{
		return m_iExperience;
	}

	/// <summary>
	/// Negative input is clamped to 0, so -5 stores 0 and 120 stores 120.
	/// </summary>
	public void SetScore( int iScore )
	{
		m_iScore = Mathf.Max( 0, iScore );
	}	
	
	public int GetScore()
	{
		return m_iScore;
	}

	#region WORLD

	public void SetCurrentMission( long iValue )
	{
		m_iCurrentMission = iValue;
	}

	public long GetCurrentMission()
	{
		return m_iCurrentMission;
	}

	public void SetCurrentWorld( long iValue )
	{
		m_iCurrentWorld = iValue;
	}

	public long GetCurrentWorld()
	{
		return m_iCurrentWorld;
	}
	#endregion

	#region FACEBOOK
	
	public string GetImageUrl()
	{
		return m_sImageUrl;
	}

	public int GetRank()
	{
		return m_iRank;
	}
	
	public void SetRank( int iRank )
	{
		m_iRank = iRank;
	}
	
	public Texture2D GetImage()
	{
		return null;
	}

	#endregion
	
	#region DATES
	
	/// <summary>
	/// Starts the refill clock lazily. When no refill is stored (0, or the -1 a missing
	/// "last_refill" key gives), it records the current UTC time and returns it. Later calls read
	/// the stored ticks back, and the DateTime built from them has Kind Unspecified.
	/// </summary>
	public DateTime GetLatestRefillDate()
	{
		long iLatestRefill = GetLatestRefill();
		
		if( iLatestRefill <= 0 )
		{
			DateTime stNow = DateTime.UtcNow;
			SetLatestRefill( stNow );
			
			return stNow;
		}
		
		return new DateTime( iLatestRefill );
	}

	public long GetLatestRefill()
	{
		return m_iLatestRefill;
	}
	
	public void SetLatestRefill( long iDate )
	{
		m_iLatestRefill = iDate;
	}
	
	/// <summary>
	/// Converts to UTC before taking ticks, so a local and a UTC value for the same instant store
	/// the same number.
	/// </summary>
	public void SetLatestRefill( DateTime stDate )
	{
		m_iLatestRefill = stDate.ToUniversalTime().Ticks;
	}
	
	/// <summary>
	/// Unlike the refill date there is no fallback here, so a reward left at 0 reads as tick 0, the
	/// first moment of year 1.
	/// </summary>
	public DateTime GetLatestRewardDate()
	{
		long iLatestReward = GetLatestReward();
		return new DateTime( iLatestReward );
	}
	
	public long GetLatestReward()
	{
		return m_iLatestReward;
	}
	
	public void SetLatestReward( long iDate )
	{
		m_iLatestReward = iDate;
	}

	public void SetLatestReward( DateTime stDate )
	{
		SetLatestReward( stDate.ToUniversalTime().Ticks );
	}
	
	public DateTime GetLastDailyQuestionDate()
	{
		return new DateTime( m_iLastDailyQuestion );
	}
	#endregion
	
	/// <summary>
	/// Copies URL, name and id from pData and keeps the reference itself. pData must not be null
	/// because its members are read at once. Unlike FromFBUserData, this does not set the loaded
	/// flag.
	/// </summary>
	public void SetFacebookData( FBUserData pData )
	{
		m_pFacebookData = pData;

		m_sImageUrl 	= pData.url;
		m_sName 		= pData.name;
		m_sFacebookId 	= pData.fbId;
		
		// Reset the guest name
		this.m_sGuestName = null;
		
		Debug.LogWarning("TODO: TriggerManager.GetInstance().TriggerOnPlayerDataReloaded(false);");
	}
	
	public FBUserData GetFacebookData()
	{
		return m_pFacebookData;
	}
	
	/// <summary>
	/// Stores the ticks as given, without the UTC conversion that SetLatestRefill applies.
	/// </summary>
	public void SetSubscriptionExpireDate( DateTime pDate )
	{
		m_iSubscriptionExpiration = pDate.Ticks;
	}
	
	/// <summary>
	/// DateTime.Parse uses the current culture and throws FormatException on text it cannot read.
	/// </summary>
	public void SetSubscriptionExpireDate( string sDate )
	{
		DateTime pDate = DateTime.Parse( sDate );
		m_iSubscriptionExpiration = pDate.Ticks;
	}
	
	public void SetSubscriptionExpireDate( long iDate )
	{
		m_iSubscriptionExpiration = iDate;
	}
	
	public long GetSubscriptionExpireTime()
	{
		return m_iSubscriptionExpiration;
	}
	
	/// <summary>
	/// With no expiry set, this returns the default DateTime at tick 0.
	/// </summary>
	public DateTime GetSubscriptionExpireDate()
	{
		if( m_iSubscriptionExpiration > 0 )
		{
			return new DateTime( m_iSubscriptionExpiration );
		}
		
		return new DateTime();
	}
	
	public void SetVIP( bool bIsVip )
	{
		m_bIsVip = bIsVip;
	}
	
	public bool IsVIP()
	{
		return m_bIsVip;
	}
	
	/// <summary>
	/// Compares the current UTC time with the stored expiry, so a record with no expiry date always
	/// counts as expired.
	/// </summary>
	public bool IsVIPExpired()
	{
		DateTime stSubscriptionExpireDate = GetSubscriptionExpireDate();
		DateTime stNow = DateTime.UtcNow;
		
		return ( stNow > stSubscriptionExpireDate );
	}
	
	/// <summary>
	/// Does nothing when pJson is not initialized. Otherwise it overwrites every mapped field, and
	/// a missing key gives -1 for numbers and null for strings rather than keeping the old value.
	/// m_pFacebookData is replaced by a fresh FBUserData holding only the "fb_id" value, so any
	/// earlier URL or name in it is dropped. The loaded flag is left unchanged.
	/// </summary>
	public void FromJsonObject( JsonObjectHelper pJson )
	{	
		if( pJson.IsInitialized() )
		{
			m_iId = pJson.GetInt( "id", -1 );
			m_iScore = pJson.GetInt( "score", -1 );
			m_iCoin = pJson.GetInt( "coin", -1 );
			m_iLevel = pJson.GetInt( "level", -1 );
			
			m_iLastLogin 		= pJson.GetLong( "last_login", -1 );
			m_iLastLogout		= pJson.GetLong( "last_logout", -1 );
			
			m_iLatestRefill 	= pJson.GetLong( "last_refill", -1 );

			m_iRank = pJson.GetInt( "rank", -1 );
		
			m_iSynched = pJson.GetInt( "synched", -1 );
			
			m_iTrialTimespan = pJson.GetLong( "trialtimespan", -1 );
			
			m_sImageUrl = pJson.GetString( "image_url", null );
			m_sName = pJson.GetString( "name", null );

			// Reset the guest name
			this.m_sGuestName = null;
			
			m_sDeviceId = pJson.GetString( "device_uid", null );
	
			m_sUid = pJson.GetString( "uid", null );

			m_sTitle = pJson.GetString( "title", null );

			m_pFacebookData = new FBUserData();
			m_pFacebookData.fbId = pJson.GetString( "fb_id", null );
			
			m_iLastDailyQuestion = pJson.GetLong( "last_daily_question", -1 );
			
			m_iRepCountryId = pJson.GetInt( "rep_country_id", -1 );
			m_iLastSeasonPlacement = pJson.GetInt( "last_season_placement", -1 );
			m_sSeasonReward = pJson.GetString( "season_reward", null );
		}		
	}

	/// <summary>
	/// Wraps the string in a JsonObjectHelper and fills the fields through FromJsonObject.
	/// </summary>
	public void FromJson( string sJson )
	{	
		JsonObjectHelper pJson = new JsonObjectHelper( sJson );
		
		FromJsonObject( pJson );
	}

	public string ToJson()
	{
		return "Todo";
	}

	/// <summary>
	/// Fills the record with a random sample profile. iRandom picks one of the 17 names and the
	/// image at the same index, and an index outside 0..16 is replaced by a random one. Level (1 to
	/// 49), score (20 to 599) and rank (50 to 1499) are random, because UnityEngine.Random.Range
	/// with int bounds excludes the maximum.
	/// </summary>
	public void SetFake( int iRandom = -1 )
	{
		string[] _vNames = new string[]{ "Tomas Ribeiro", 
										"Paulo Santos", 
										"Renato Alves", 
										"Kenji Tanaka", 
										"Marcos Pereira", 
										"Rafael Nakamura", 
										"Gustavo Rocha", 
		                                 "Felipe Costa",
		                                 "Sergio Yamada",
		                                 "Victor Prado",
		                                 "Igor Yamada",
		                                 "Joao Okada",
		                                 "Valentina",
		                                 "Leo Stone",
		                                 "Martin Price",
		                                 "Otto Sandra",
		                                "Mateus Barbosa"
									   };
		
		string[] _vImages = new string[] {
                                        "http://avatars.example/profile_01.jpg", 
        "http://avatars.example/profile_02.jpg", 
        "http://avatars.example/profile_03.jpg", 
        "http://avatars.example/profile_04.jpg", 
        "http://avatars.example/profile_05.jpg", 
        "http://avatars.example/profile_06.jpg",
        "http://avatars.example/profile_07.jpg",
        "http://avatars.example/profile_08.jpg",
        "http://avatars.example/profile_09.jpg",
        "http://avatars.example/profile_10.jpg",
        "http://avatars.example/profile_11.jpg",
        "http://avatars.example/profile_12.jpg",
        "http://webui.social.playphone.com/images/user_undef.png",
        "http://webui.social.playphone.com/images/user_undef.png",
        "http://webui.social.playphone.com/images/user_undef.png",
        "http://webui.social.playphone.com/images/user_undef.png",
        "http://webui.social.playphone.com/images/user_undef.png",
        "http://webui.social.playphone.com/images/user_undef.png"
		}
		;
		
		// The bound comes from the names array, which is one entry shorter than the images array,
		// so every accepted index is valid for both.
		if( iRandom < 0 || iRandom >= _vNames.Length )
		{
			iRandom = UnityEngine.Random.Range( 0 , _vNames.Length );
		}
		
		// Range(0, Int32.MaxValue) yields 0 to Int32.MaxValue - 1.
		m_iId = ( UnityEngine.Random.Range( 0 , Int32.MaxValue ) );
		m_sName = _vNames[ iRandom ];

		// Reset the guest name
		this.m_sGuestName = null;
		
		m_iLevel = ( UnityEngine.Random.Range( 1 , 50 ) );
		m_iScore = ( UnityEngine.Random.Range( 20 , 600 ) );
		m_iRank = ( UnityEngine.Random.Range( 50 , 1500 ) );
		
		m_sImageUrl = _vImages[ iRandom ];
	}

	/// <summary>
	/// Keeps an existing image URL unless bForce is true. Otherwise it takes the URL at iRandom
	/// from the 18-entry list, or a random entry when iRandom is outside 0..17, and stores it in
	/// both _temporary_sUrl and m_sImageUrl.
	/// </summary>
	public void SetFakePhoto( int iRandom = -1, bool bForce = false )
	{		
		if( !string.IsNullOrEmpty( m_sImageUrl ) && bForce == false )
		{
			return;
		}

		string[] _vImagesUrl = new string[] {
                                        "http://avatars.example/profile_01.jpg", 
        "http://avatars.example/profile_02.jpg", 
        "http://avatars.example/profile_03.jpg", 
        "http://avatars.example/profile_04.jpg", 
        "http://avatars.example/profile_05.jpg", 
        "http://avatars.example/profile_06.jpg",
        "http://avatars.example/profile_07.jpg",
        "http://avatars.example/profile_08.jpg",
        "http://avatars.example/profile_09.jpg",
        "http://avatars.example/profile_10.jpg",
        "http://avatars.example/profile_11.jpg",
        "http://avatars.example/profile_12.jpg",
        "http://webui.social.playphone.com/images/user_undef.png",
        "http://webui.social.playphone.com/images/user_undef.png",
        "http://webui.social.playphone.com/images/user_undef.png",
        "http://webui.social.playphone.com/images/user_undef.png",
        "http://webui.social.playphone.com/images/user_undef.png",
        "http://webui.social.playphone.com/images/user_undef.png"
		}
		;
			
		if( iRandom < 0 || iRandom >= _vImagesUrl.Length )
		{
			iRandom = UnityEngine.Random.Range( 0 , _vImagesUrl.Length );
		}

		_temporary_sUrl = _vImagesUrl[ iRandom ];
		
		m_sImageUrl = _temporary_sUrl;
	}

	public void SetIsPlayer(bool bIsPlayer) {
		m_bIsPlayer = bIsPlayer;
	}

	/// <summary>
	/// Copies name, URL and id from pData and marks the record loaded. An existing m_pFacebookData
	/// is reused with only its fbId overwritten, and one is created when absent. pData must not be
	/// null; the FBUserData constructor checks this before calling.
	/// </summary>
	public void FromFBUserData( FBUserData pData )
	{	
		m_sName = pData.name;

		// Reset the guest name
		this.m_sGuestName = null;

		m_sImageUrl = pData.url;
		
		m_bLoaded = true;

		if( m_pFacebookData == null )
		{
			m_pFacebookData = new FBUserData();
		}
		
		m_sFacebookId = pData.fbId;
		m_pFacebookData.fbId = pData.fbId;
	}
	
	/// <summary>
	/// A null argument is never the same player. Social ids decide when both records have a
	/// non-empty one, and numeric ids decide otherwise. Example: ids 5 and 5 with social ids "a"
	/// and "b" give false, while ids 5 and 5 with a social id missing on one side give true.
	/// </summary>
	public bool IsSamePlayer( PlayerData pAnotherPlayer )
	{
		bool bIsSamePlayer = false;
		if( pAnotherPlayer == null )
		{
			bIsSamePlayer = false;
		}
		else if( GetFacebookData() != null && pAnotherPlayer.GetFacebookData() != null && !string.IsNullOrEmpty( GetFacebookData().fbId ) && ! string.IsNullOrEmpty( pAnotherPlayer.GetFacebookData().fbId ) )
		{
			bIsSamePlayer = GetFacebookData().fbId == pAnotherPlayer.GetFacebookData().fbId;
		}
		else
		{
			bIsSamePlayer = pAnotherPlayer.GetId() == GetId();
		}
		return bIsSamePlayer;
	}
	
	/// <summary>
	/// Subtracts the first login, read as a tick count, from the current UTC time.
	/// </summary>
	public TimeSpan GetAccountAge()
	{
		DateTime pFirstLogin = new DateTime( m_iFirstLogin );
		DateTime pNow				 = DateTime.UtcNow;
		
		return pNow - pFirstLogin;
	}
}
