namespace Solmevio.Utils
{
	/// <summary>
	/// A container item that tells its listeners when its size changed, so its container lays out again.
	/// </summary>
	public interface IRenrenorContainerItemChangeable
	{
		void AddOnItemChange(System.Action del);

		void RemoveOnItemChange(System.Action del);
	}
}
