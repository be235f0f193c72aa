/*
 * Holds one XML node and reads its attributes as text or int, returning the caller's default when
 * the node, its attribute list or the named attribute is absent.
 */
using System.Xml;

namespace Solmevio.XML
{
	/// <summary>
	/// A data object filled from the attributes of one XML element.
	/// </summary>
	public class BaseXMLData
	{
		protected XmlNode m_pNode;

		public BaseXMLData()
		{
		}

		public virtual void SetXmlNode(XmlNode pNode)
		{
			m_pNode = pNode;
		}

		protected string GetStringAttribute(string sName, string sDefault)
		{
			XmlAttribute pAttribute = (m_pNode != null && m_pNode.Attributes != null) ? m_pNode.Attributes[sName] : null;
			return pAttribute != null ? pAttribute.Value : sDefault;
		}

		protected int GetIntAttribute(string sName, int iDefault)
		{
			int iValue;
			string sValue = GetStringAttribute(sName, null);
			// Text that does not parse as an int, such as "12.5", also gives the default.
			return (sValue != null && int.TryParse(sValue, out iValue)) ? iValue : iDefault;
		}
	}
}
