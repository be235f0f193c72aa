namespace Solmevio.Crypto
{
	/// <summary>
	/// Encrypts and decrypts text values, such as the encrypted fields of a persistency model.
	/// </summary>
	public interface IEncryption
	{
		string Encrypt(string sText);

		bool TryDecrypt(string sText, out string sDecrypted);
	}
}
