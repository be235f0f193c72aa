/*
 * MD5 keeps a keyed hash of stored bytes; NONE keeps none.
 */
namespace Solmevio.FileSystem
{
	public enum HashType
	{
		NONE,
		MD5
	}
}
