namespace Solmevio.Persistency
{
	/// <summary>
	/// Log levels of the persistency classes; a message below Verbose is not written.
	/// </summary>
	public enum RenrenorDataManagerDebugLevel
	{
		Verbose = 1
	}
}
