using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace Solmevio.FileSystem
{
	/// <summary>
	/// Saves and loads named text files under Application.persistentDataPath ("name.ext"). Per its
	/// configuration the content is compressed and encrypted, and a keyed hash of the stored bytes
	/// is kept in the meta folder; a file whose hash does not match is refused when loaded.
	/// </summary>
	public class RenrenorFileSystem : MonoBehaviour
	{
		private RenrenorFileSystemConfig m_pConfig;
		private readonly Dictionary<string, Task> m_dPendingWrites = new Dictionary<string, Task>();

		public bool IsInitialized
		{
			get { return m_pConfig != null; }
		}

		/// <summary>
		/// True when the configuration compresses what it stores.
		/// </summary>
		public bool IsCompressionMethodAvailable
		{
			get { return m_pConfig != null && m_pConfig.m_eCompression != CompressionType.NONE; }
		}

		public void Initialize(RenrenorFileSystemConfig pConfig)
		{
			m_pConfig = pConfig;
		}

		private string GetFilePath(string sName, string sExtension)
		{
			return Path.Combine(Application.persistentDataPath, sName + "." + sExtension);
		}

		private string GetHashPath(string sName, string sExtension)
		{
			return Path.Combine(Application.persistentDataPath, m_pConfig.m_sMetaFolder, sName + "." + sExtension + ".hash");
		}

		/// <summary>
		/// Writes the content; an existing file is kept unless replaceIfExists. With async the
		/// write runs in the background and a later load of the same file waits for it.
		/// </summary>
		public void SaveFile(string sName, string sExtension, string sContent, bool replaceIfExists, bool async)
		{
			string sPath = GetFilePath(sName, sExtension);
			WaitPendingWrite(sPath);
			if (!replaceIfExists && File.Exists(sPath))
			{
				return;
			}
			byte[] vData = Pack(sContent);
			string sHash = ComputeHash(vData);
			string sHashPath = GetHashPath(sName, sExtension);
			Action dWrite = () =>
			{
				Directory.CreateDirectory(Path.GetDirectoryName(sPath));
				File.WriteAllBytes(sPath, vData);
				if (sHash != null)
				{
					Directory.CreateDirectory(Path.GetDirectoryName(sHashPath));
					File.WriteAllText(sHashPath, sHash);
				}
			};
			if (async)
			{
				lock (m_dPendingWrites)
				{
					m_dPendingWrites[sPath] = Task.Run(dWrite);
				}
			}
			else
			{
				dWrite();
			}
		}

		/// <summary>
		/// The content of the file; throws FileNotFoundException when there is none and
		/// InvalidDataException when its hash does not match.
		/// </summary>
		public string LoadFileStringContent(string sName, string sExtension)
		{
			string sPath = GetFilePath(sName, sExtension);
			WaitPendingWrite(sPath);
			if (!File.Exists(sPath))
			{
				throw new FileNotFoundException("RenrenorFileSystem: no file " + sName + "." + sExtension, sPath);
			}
			byte[] vData = File.ReadAllBytes(sPath);
			string sExpected = ComputeHash(vData);
			if (sExpected != null)
			{
				string sHashPath = GetHashPath(sName, sExtension);
				if (!File.Exists(sHashPath) || File.ReadAllText(sHashPath) != sExpected)
				{
					throw new InvalidDataException("RenrenorFileSystem: hash mismatch for " + sName + "." + sExtension);
				}
			}
			return Unpack(vData);
		}

		public bool TryLoadFileStringContent(string sName, string sExtension, out string sContent)
		{
			try
			{
				sContent = LoadFileStringContent(sName, sExtension);
				return true;
			}
			catch (Exception e)
			{
				if (!(e is FileNotFoundException))
				{
					Debug.LogWarning(e.Message);
				}
				sContent = null;
				return false;
			}
		}

		private void WaitPendingWrite(string sPath)
		{
			Task pTask;
			lock (m_dPendingWrites)
			{
				if (!m_dPendingWrites.TryGetValue(sPath, out pTask))
				{
					return;
				}
				m_dPendingWrites.Remove(sPath);
			}
			pTask.Wait();
		}

		#region Content

		private byte[] Pack(string sContent)
		{
			byte[] vData = Encoding.UTF8.GetBytes(sContent ?? string.Empty);
			if (m_pConfig.m_eCompression == CompressionType.GZIP)
			{
				using (MemoryStream pOutput = new MemoryStream())
				{
					using (GZipStream pZip = new GZipStream(pOutput, CompressionMode.Compress))
					{
						pZip.Write(vData, 0, vData.Length);
					}
					vData = pOutput.ToArray();
				}
			}
			if (m_pConfig.m_bEncrypt)
			{
				using (Aes pAes = CreateAes())
				{
					pAes.GenerateIV();
					byte[] vCipher = pAes.EncryptCbc(vData, pAes.IV);
					byte[] vResult = new byte[pAes.IV.Length + vCipher.Length];
					Buffer.BlockCopy(pAes.IV, 0, vResult, 0, pAes.IV.Length);
					Buffer.BlockCopy(vCipher, 0, vResult, pAes.IV.Length, vCipher.Length);
					vData = vResult;
				}
			}
			return vData;
		}

		private string Unpack(byte[] vData)
		{
			if (m_pConfig.m_bEncrypt)
			{
				using (Aes pAes = CreateAes())
				{
					byte[] vIV = new byte[16];
					Buffer.BlockCopy(vData, 0, vIV, 0, vIV.Length);
					byte[] vCipher = new byte[vData.Length - vIV.Length];
					Buffer.BlockCopy(vData, vIV.Length, vCipher, 0, vCipher.Length);
					vData = pAes.DecryptCbc(vCipher, vIV);
				}
			}
			if (m_pConfig.m_eCompression == CompressionType.GZIP)
			{
				using (MemoryStream pInput = new MemoryStream(vData))
				using (GZipStream pZip = new GZipStream(pInput, CompressionMode.Decompress))
				using (MemoryStream pOutput = new MemoryStream())
				{
					pZip.CopyTo(pOutput);
					vData = pOutput.ToArray();
				}
			}
			return Encoding.UTF8.GetString(vData);
		}

		private Aes CreateAes()
		{
			Aes pAes = Aes.Create();
			pAes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(m_pConfig.m_sKey ?? string.Empty));
			return pAes;
		}

		/// <summary>
		/// Keyed hash of the stored bytes (hex), or null when the configuration keeps none.
		/// </summary>
		private string ComputeHash(byte[] vData)
		{
			if (m_pConfig.m_eHash != HashType.MD5)
			{
				return null;
			}
			byte[] vHash = HMACMD5.HashData(Encoding.UTF8.GetBytes(m_pConfig.m_sKey ?? string.Empty), vData);
			return Convert.ToHexString(vHash).ToLowerInvariant();
		}

		#endregion
	}
}
