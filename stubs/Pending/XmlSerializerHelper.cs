// Placeholder, not outside code: the XML round trip that BalanceData needs, until issue B brings
// Solmevio.XML.XmlSerializerHelper into the build. Delete this file then (the two would clash).
namespace Solmevio.XML
{
    public static class XmlSerializerHelper
    {
        public static T Load<T>(string xml)
        {
            System.Xml.Serialization.XmlSerializer pSerializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            using (System.IO.StringReader pReader = new System.IO.StringReader(xml))
            {
                return (T)pSerializer.Deserialize(pReader);
            }
        }
    }
}
