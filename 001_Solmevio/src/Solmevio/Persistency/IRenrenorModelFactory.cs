namespace Solmevio.Persistency
{
	/// <summary>
	/// Creates models for a data manager; injected into RenrenorDataManagerBase.
	/// </summary>
	public interface IRenrenorModelFactory
	{
	}
}
