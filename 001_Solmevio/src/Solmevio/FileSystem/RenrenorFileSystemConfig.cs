namespace Solmevio.FileSystem
{
	/// <summary>
	/// How RenrenorFileSystem stores its files: encrypted with a key or not, the compression, the
	/// integrity hash and the folder (under the data folder) that keeps the hashes.
	/// </summary>
	public class RenrenorFileSystemConfig
	{
		public bool m_bEncrypt;
		public string m_sKey;
		public CompressionType m_eCompression;
		public HashType m_eHash;
		public string m_sMetaFolder;

		public RenrenorFileSystemConfig(bool bEncrypt, string sKey, CompressionType eCompression, HashType eHash, string sMetaFolder)
		{
			m_bEncrypt = bEncrypt;
			m_sKey = sKey;
			m_eCompression = eCompression;
			m_eHash = eHash;
			m_sMetaFolder = sMetaFolder;
		}
	}
}
