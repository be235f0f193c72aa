/*
 * Chooses whether RenrenorFileSystem stores UTF-8 bytes as is or GZIP-compressed.
 */
namespace Solmevio.FileSystem
{
	public enum CompressionType
	{
		NONE,
		GZIP
	}
}
