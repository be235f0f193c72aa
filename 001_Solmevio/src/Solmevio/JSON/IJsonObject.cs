namespace Solmevio.JSON
{
	/// <summary>
	/// An object that reads itself from and writes itself to JSON.
	/// </summary>
	public interface IJsonObject
	{
		void FromJsonObject(JsonObjectHelper pJson);

		void FromJson(string sJson);

		string ToJson();
	}
}
