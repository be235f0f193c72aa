using System.IO;
using UnityEngine;

namespace Solmevio.Utils
{
	/// <summary>
	/// Plain text files under Application.persistentDataPath.
	/// </summary>
	public static class FileUtility
	{
		/// <summary>
		/// The file's text, or null when there is no such file.
		/// </summary>
		public static string LoadFile(string sName)
		{
			string sPath = Path.Combine(Application.persistentDataPath, sName);
			return File.Exists(sPath) ? File.ReadAllText(sPath) : null;
		}

		/// <summary>
		/// Writes the text to the file, replacing what it held.
		/// </summary>
		public static void SaveFile(string sName, string sContent)
		{
			string sPath = Path.Combine(Application.persistentDataPath, sName);
			Directory.CreateDirectory(Path.GetDirectoryName(sPath));
			File.WriteAllText(sPath, sContent);
		}
	}
}
