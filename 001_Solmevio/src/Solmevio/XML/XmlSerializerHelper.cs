/*
 * Turns XML text into an object and back, with a serializer built for T on each call; Load throws
 * when the text does not fit T's shape.
 */
using System.IO;
using System.Xml.Serialization;

namespace Solmevio.XML
{
	/// <summary>
	/// Reads and writes objects as XML text through XmlSerializer.
	/// </summary>
	public static class XmlSerializerHelper
	{
		public static T Load<T>(string sXml)
		{
			XmlSerializer pSerializer = new XmlSerializer(typeof(T));
			using (StringReader pReader = new StringReader(sXml))
			{
				// The cast holds because the serializer was built for typeof(T).
				return (T)pSerializer.Deserialize(pReader);
			}
		}

		public static string Serialize<T>(T pObject)
		{
			XmlSerializer pSerializer = new XmlSerializer(typeof(T));
			using (StringWriter pWriter = new StringWriter())
			{
				pSerializer.Serialize(pWriter, pObject);
				return pWriter.ToString();
			}
		}
	}
}
