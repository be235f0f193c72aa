using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Solmevio.JSON;
using Solmevio.Patterns;
using Solmevio.Trigger;
using Solmevio.Utils;
using Solmevio.Utils.UnityPrefs;

/// <summary>
/// The game's data files kept on the server (saved as "&lt;FILES name&gt;.dat"). The files the
/// server dates later than the copy saved here are downloaded from the settings path of the web
/// service; a file never downloaded is read from the copy the game ships (Resources/GameSettings).
/// </summary>
public class GameDataDownloader : SingletonClass<GameDataDownloader>
{
	/// <summary>
	/// The server's data files; each name is also its file name.
	/// </summary>
	public enum FILES
	{
		ServerDefs,
		CountriesConfig,
		ShoppingInfo,
		TutorialSettings,
		TutorialTriggers,
		PowerupInfo,
		Lokakit,
		IAPInfo
	}

	public const string DOWNLOADED_EXTENSION = ".dat";
	public const string SERVER_EXTENSION = ".xml";
	public const string SHIPPED_FOLDER = "GameSettings/";
	protected const string PREFS_DATE_PREFIX = "GameDataDownloader.Date.";

	protected JsonObjectHelper m_pChangeDates;
	protected bool m_bSaveError;

	public GameDataDownloader()
	{
	}

	/// <summary>
	/// Whether the game takes its data from the server's files rather than the ones it ships with.
	/// </summary>
	public static bool IsDownloadFromServer()
	{
		return true;
	}

	/// <summary>
	/// A downloaded file is usable when it holds data and not the server's "no data" answer.
	/// </summary>
	public static bool IsValidDownlodedData(string sData)
	{
		return !string.IsNullOrEmpty(sData) && sData != Defs.SERVER_RESPONSE_ERROR_NO_DATA;
	}

	/// <summary>
	/// The server's change date (Unix seconds) of each file, by file name; null when unknown.
	/// </summary>
	public void SetFileChangeDate(JsonObjectHelper pDates)
	{
		m_pChangeDates = pDates;
	}

	public bool HasSaveError()
	{
		return m_bSaveError;
	}

	public string GetFile(FILES eFile)
	{
		return GetFile(eFile.ToString());
	}

	/// <summary>
	/// The downloaded file's text, else the shipped copy's; null when there is neither.
	/// </summary>
	public string GetFile(string sName)
	{
		if (IsDownloadFromServer())
		{
			string sData = FileUtility.LoadFile(sName + DOWNLOADED_EXTENSION);
			if (IsValidDownlodedData(sData))
			{
				return sData;
			}
		}
		TextAsset pAsset = Resources.Load<TextAsset>(SHIPPED_FOLDER + sName);
		return pAsset != null ? pAsset.text : null;
	}

	/// <summary>
	/// Downloads the files the server changed since they were saved here (every file when the
	/// dates are unknown) and saves them; onCompleted gets whether every download passed.
	/// </summary>
	public IEnumerator InitDownloadCoroutine(Action<bool> onCompleted)
	{
		m_bSaveError = false;
		bool bCompleted = true;
		string sBaseUrl = GameWebService.GetInstance().GetDownloadSettingsUrl();
		foreach (FILES eFile in (FILES[])Enum.GetValues(typeof(FILES)))
		{
			string sName = eFile.ToString();
			long lServerDate = 0;
			if (m_pChangeDates != null)
			{
				lServerDate = m_pChangeDates.GetLong(sName, -1);
				if (lServerDate < 0 || lServerDate <= PlayerPrefsX.GetLong(PREFS_DATE_PREFIX + sName))
				{
					continue;
				}
			}
			WWW pWww = new WWW(sBaseUrl + sName + SERVER_EXTENSION);
			yield return pWww;
			if (pWww.error != null || !IsValidDownlodedData(pWww.text))
			{
				Debug.LogWarning("[GameDataDownloader] " + sName + " not downloaded: " + pWww.error);
				bCompleted = false;
				continue;
			}
			try
			{
				FileUtility.SaveFile(sName + DOWNLOADED_EXTENSION, pWww.text);
				PlayerPrefsX.SetLong(PREFS_DATE_PREFIX + sName, lServerDate);
			}
			catch (Exception e)
			{
				Debug.LogError("[GameDataDownloader] " + sName + " not saved: " + e.Message);
				m_bSaveError = true;
				continue;
			}
			GameDataReaderUtility.ClearCache();
			RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnDataDownloadFinish, eFile);
		}
		onCompleted(bCompleted);
	}
}
