using System.Collections;

namespace Solmevio.JSON
{
	/// <summary>
	/// Base of the data classes filled from a JSON object and written back as a Hashtable.
	/// </summary>
	public class JsonObjectData
	{
		public JsonObjectData()
		{
		}

		/// <summary>
		/// Reads the fields from a parsed JSON object; subclasses read their own keys.
		/// </summary>
		public virtual void FromJsonObject(JsonObjectHelper pData)
		{
		}

		/// <summary>
		/// The fields as a Hashtable, ready for MiniJSON.JsonEncode; subclasses add their own keys.
		/// </summary>
		public virtual Hashtable ToJsonHashtable()
		{
			return new Hashtable();
		}
	}
}
