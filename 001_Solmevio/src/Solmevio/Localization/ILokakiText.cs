namespace Solmevio.Localization
{
	/// <summary>
	/// A text that Lokaki keeps and refreshes when the language changes.
	/// </summary>
	public interface ILokakiText
	{
		void UpdateText();
	}
}
