/*
 * Holds the persisted profile of a player: identity, language, social id, run statistics and
 * collected items. It is saved and loaded through the PersistentData base under a single file
 * name, and Load returns a fresh default profile when nothing is stored. GetDisplayName builds and
 * caches the name shown for the player, and SetFacebookData clears that cache whenever it replaces
 * the name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using Solmevio.JSON;
using Solmevio.XML;
using Solmevio.Patterns;
using Solmevio.Localization;
using Solmevio.Utils;


[Serializable]
[System.Diagnostics.DebuggerDisplay("{DebuggerDisplay}")]
public class ProfileData : PersistentData
{
	public const string FileName = "RenrenorProfileData";
	
	public int PlayerId;
	public string Name;
	public string Language;

	public string AccountStatus;
	
	public string FbId;
	public string ImageUrl;

	public string TutoJson;

	public int CountryId;
	
	public int TotalRun;
	public int BestRun;
	public int Season;
	
	public bool FirstGame;
	public int GamesPlayed;
	public List<int> LatestDistances;

	public int ApplicationPirated;
	
	public int Rank;
	
	public long FirstLogin;

	/// <summary>
	/// Holds 0 or 1 through SetBemobi, and is serialized despite being protected.
	/// </summary>
	[UnityEngine.SerializeField]
	protected int Bemobi;
	
	public bool BootsCollected;
	public bool HeadphoneCollected;

	public int MostObstaclesBroken;

	/// Displayed name for the player.
	protected string m_sDisplayName;

	/// <summary>
	/// Sets FirstGame to true and the counters to zero; LatestDistances stays null.
	/// </summary>
	public ProfileData() : base( FileName )
	{
		TotalRun = 0;
		BestRun = 0;
		FirstGame = true;
		MostObstaclesBroken = 0;

		BootsCollected = false;
		HeadphoneCollected = false;
		
		ApplicationPirated = 0;

		m_sDisplayName = null;
	}
	
	public ProfileData( int totalRun, int bestRun, bool firstGame, int mostObstaclesBroken, int gamesPlayed, List<int> latestDistances, bool bootsCollected, bool headphoneCollected, int applicationPirated ) : base( FileName )
	{
		TotalRun = totalRun;
		BestRun = bestRun;
		FirstGame = firstGame;
		MostObstaclesBroken = mostObstaclesBroken;
		GamesPlayed = gamesPlayed;
		LatestDistances = latestDistances;
		BootsCollected = bootsCollected;
		HeadphoneCollected = headphoneCollected;
		
		ApplicationPirated = applicationPirated;

		m_sDisplayName = null;
	}

	public ProfileData Load()
	{
		var stData = Read< ProfileData >();
		
		if( null == stData )
		{
			return new ProfileData();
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

	/// <summary>
	/// Matches on PlayerId only; a null argument gives false.
	/// </summary>
	public bool IsSamePlayer( ProfileData pOther )
	{
		bool bSamePlayer = false;

		if( null != pOther && pOther.PlayerId == this.PlayerId )
		{
			bSamePlayer = true;
		}

		return bSamePlayer;
	}
	
	public void SetFacebookData( Solmevio.Social.Facebook.FBUserData pData )
	{
		FbId = pData.fbId;
		ImageUrl = pData.url;
		Name = pData.name;

		// Reset the name so it create the right display name.
		m_sDisplayName = null;
	}

	/// Display name for this player.
	public string GetDisplayName()
	{
		// Cache it otherwise, we'd browse all the time for it.
		if( null == m_sDisplayName )
		{
			// Order of choice: a non-empty Name is used as is. Otherwise, text 275 is used when
			// there is no usable social id (empty or shorter than two characters) and this profile
			// is the current Profile's own player. In every other case, text 272 is used with
			// "<id>" replaced by the first 8 characters of ToMD5 of PlayerId.
			string sDisplayName = null;

			if( string.IsNullOrEmpty( Name) )
			{
				bool bUseObfuscatedId = false;
				if( string.IsNullOrEmpty( this.FbId ) || this.FbId.Length < 2 )
				{
					if( Profile.HasInstance() && this.IsSamePlayer( Profile.GetInstance().ProfileData ) )
					{
						// Set the name for himself.
						sDisplayName = Solmevio.Localization.Lokaki.GetText( 275 );
					}
					else
					{
						bUseObfuscatedId = true;
					}
				}
				else
				{
					bUseObfuscatedId = true;
				}

				if( bUseObfuscatedId )
				{
					// Otherwise, put its ID instead.
					string sObfuscatedId = Solmevio.Utils.RenrenorGeneralUtility.ToMD5( this.PlayerId.ToString() ).Substring( 0, 8 );
					sDisplayName = Solmevio.Localization.Lokaki.GetText( 272 ).Replace( "<id>", sObfuscatedId );
				}
				else if( null == sDisplayName )
				{
					// Failsafe

					sDisplayName = "Unknown " + this.PlayerId;
				}
			}
			else
			{
				sDisplayName = Name;
			}

			// Stays cached until SetFacebookData runs, so assigning Name or PlayerId directly
			// keeps the old display name.
			m_sDisplayName = sDisplayName;
		}

		return m_sDisplayName;
	}

	public void SetBemobi( bool bBemobi )
	{
		if( bBemobi )
		{
			Bemobi = 1;
		}
		else
		{
			Bemobi = 0;
		}
	}

	public string DebuggerDisplay
	{
		get
		{
			return string.Format( "Name = \"{0}\", ID = {1}", ( null == this.Name ? "(null)" : this.Name ), this.PlayerId );
		}
	}
};
