using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using Solmevio.Crypto;
using System.Collections;
using Solmevio.JSON;
using Solmevio.FileSystem;

/// <summary>
/// A data class containing methods to load / save itself to the persistent data folder
/// </summary>
[System.Serializable]
public abstract class PersistentData 
{
	#region CONSTANTS

	private const string FileExtension = "dat";
	/// <summary>
	/// Unity's JsonUtility cannot parse a bare array, so arrays are wrapped as a "values" field of
	/// GenericArray.
	/// </summary>
	private const string JSON_ARRAY_PREFIX = "{\"values\":";

	#endregion

	#region DATA

	/// <summary>
	/// True if the data is encrypted
	/// </summary>
	[System.NonSerialized]
	private bool encrypted = false;
	
	/// <summary>
	/// The path to the data in the persistent data folder
	/// </summary>
	[System.NonSerialized]
	protected string path;

	private static RenrenorFileSystem m_pFileSystem;

	#endregion

	// Constructor
	public PersistentData(string fileName)
	{
		this.path = fileName;
	}

	#region METHODS

	/// <summary>
	/// Loads the data
	/// </summary>
	/// <returns></returns>
	protected T Read<T>() 
	{

		// The second argument lands in the bEncrypted parameter, which Load does not read.
		return Load<T>(path, FileSystem.IsCompressionMethodAvailable);

	}

	/// <summary>
	/// Writes the data to the persistent data folder
	/// </summary>
	protected void Write()
	{

		// The compression flag is passed as bEncrypted, which the file system does not take.
		Write(path, this, FileSystem.IsCompressionMethodAvailable);

	}

	protected void DeleteXML()
	{
		try
		{
			// This builds the path by hand from persistentDataPath plus ".dat", separately from
			// the file system object used by Load and Write.
			string _sPath = Application.persistentDataPath + "/" + path + ".dat";
			Debug.Log("[Persistent] Deleting data of: " + _sPath);

			File.Delete(_sPath);
		}
		catch(System.Exception e)
		{
			Debug.LogError("[Profile:Save] Error on saving data. Message: " + e.Message);
		}
	}

	protected static RenrenorFileSystem FileSystem
	{
		get
		{
			// The file system is looked up once and cached statically; FindObjectOfType returns
			// null when no instance is in the scene, and the property then throws on
			// IsInitialized.
			if (m_pFileSystem == null)
			{

				m_pFileSystem = Object.FindObjectOfType<RenrenorFileSystem>();

				if (!m_pFileSystem.IsInitialized)
				{

					m_pFileSystem.Initialize(new RenrenorFileSystemConfig(false, "RenrenorTest", CompressionType.NONE, HashType.MD5, "meta/"));

					Debug.Log("TEMPORARY INITIALIZATION OF RenrenorFileSystemConfig. PLEASE REMOVE IT IF loading from main scene");
				}
			
			}

			return m_pFileSystem;

		}
	}

	/// <summary>
	/// Loads the data from the persistent data folder
	/// </summary>
	/// <returns></returns>
	public static T Load<T>(string sPath, bool bEncrypted) 
	{
		
		string _sLoaded;

		try
		{
			// Any exception from the file system, such as a missing file, is treated as new data
			// and returns default(T).
			_sLoaded = FileSystem.LoadFileStringContent(sPath, FileExtension);
		}
		catch(System.Exception)
		{
			Debug.Log("[Persistent] New Data. Returning null: " + sPath);
			return default(T); 
		}

        // An empty file is also treated as new data, so callers must handle a null or default
        // result.
        if (_sLoaded.Length == 0)
        {
            Debug.Log("[Persistent] New Data. Returning null: " + sPath);
            return default(T);
        }

        return LoadFromJson<T>(_sLoaded);

    }

	// Load from Json normal
	public static T LoadFromJson<T>(string sContent)
	{
		return JsonUtility.FromJson<T>(sContent);
	}

	// Serializes to json
	public static string SerializeToJson(object pObject)
	{
		return JsonUtility.ToJson(pObject, true);	
	}

	/// <summary>
	/// Writes the data to the persistent data folder
	/// </summary>
	public static void Write(string sPath, object pObject, bool bEncrypted)
	{
		
		string _sResult = SerializeToJson(pObject);
		
		Write(sPath, _sResult, bEncrypted);

	}

	public static void Write(string sPath, string sSaveStr, bool bEncrypted)
	{
		FileSystem.SaveFile(sPath,  FileExtension, sSaveStr, replaceIfExists: true, async: true);
	}

	public static T[] LoadFromJsonArray<T>(string sContent)
	{
		T[] _mResult;

		if(!string.IsNullOrEmpty(sContent))
		{
			// A bare array such as [1,2] becomes {"values":[1,2]} so JsonUtility can read it into
			// the wrapper.
			sContent = JSON_ARRAY_PREFIX + sContent + "}";
			GenericArray<T> _mContent = JsonUtility.FromJson<GenericArray<T>>(sContent);
			_mResult = _mContent.values;
		}
		else
		{
			// Null or empty input yields an empty array rather than null.
			_mResult = new T[0];
		}

		return _mResult;
	}

	public static T[] LoadFromJsonArray<T>(System.Collections.ArrayList lObjects)
	{
		T[] _mResult;

		if(lObjects != null)
		{
			// The list is encoded with MiniJSON and then decoded by JsonUtility, so element fields
			// must match what JsonUtility maps.
			string _sJson = MiniJSON.JsonEncode(lObjects);
			_mResult = LoadFromJsonArray<T>(_sJson);
		}
		else
		{
			_mResult = new T[0];
		}

		return _mResult;
	}

	public static string SerializeToJson<T>(T[] pObject)
	{
		var _pWrapper = new GenericArray<T>();
		_pWrapper.values = pObject;
		string _sJson = JsonUtility.ToJson(_pWrapper, false);

		// Trim value because Unity's JsonUtility always enclose Array inside an object.
		return _sJson.Substring(JSON_ARRAY_PREFIX.Length, _sJson.Length - JSON_ARRAY_PREFIX.Length - 1);
	}

	#endregion

	#region CLASS

	[System.Serializable]
	private class GenericArray<T>
	{
		public T[] values;
	}

	#endregion
}
