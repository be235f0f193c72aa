using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Solmevio.Utils
{
	/// <summary>
	/// Text packed as base64 of GZIP data (UTF-8 inside), as the server may send large replies.
	/// </summary>
	public class StringCompressionUtility
	{
		// Base64 of the GZIP header bytes 1F 8B 08.
		private const string GZIP_BASE64_PREFIX = "H4sI";

		public StringCompressionUtility()
		{
		}

		public bool IsCompressed(string sText)
		{
			return sText != null && sText.StartsWith(GZIP_BASE64_PREFIX, StringComparison.Ordinal);
		}

		public string Compress(string sText)
		{
			using (MemoryStream pOutput = new MemoryStream())
			{
				using (GZipStream pZip = new GZipStream(pOutput, CompressionMode.Compress))
				{
					byte[] vBytes = Encoding.UTF8.GetBytes(sText);
					pZip.Write(vBytes, 0, vBytes.Length);
				}
				return Convert.ToBase64String(pOutput.ToArray());
			}
		}

		public string UnCompress(string sText)
		{
			using (MemoryStream pInput = new MemoryStream(Convert.FromBase64String(sText)))
			using (GZipStream pZip = new GZipStream(pInput, CompressionMode.Decompress))
			using (StreamReader pReader = new StreamReader(pZip, Encoding.UTF8))
			{
				return pReader.ReadToEnd();
			}
		}
	}
}
