namespace Solmevio.UI
{
	/// <summary>
	/// A widget whose look per state comes from a named SpriteStyle of the SpriteStyleManager.
	/// </summary>
	public interface IStyledSprite
	{
		string SpriteStyleName { get; set; }

		void SetStyle(string sName);

		string GetStyleName();

		bool HasStyleName();

		void ApplyStyleIndex(int iIndex);
	}
}
