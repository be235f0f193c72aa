namespace Solmevio.IoC
{
	/// <summary>
	/// Implemented by a class that checks its injected properties once they are set.
	/// </summary>
	public interface IInitialize
	{
		void OnInject();
	}
}
