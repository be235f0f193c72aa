using System.Xml;
using Solmevio.XML;

/// <summary>
/// One "item" element of the ShoppingInfo file.
/// </summary>
public class ShopItemData : BaseXMLData
{
	protected string m_sProductName;

	public override void SetXmlNode(XmlNode pNode)
	{
		base.SetXmlNode(pNode);
		m_sProductName = GetStringAttribute("product_name", null);
	}

	public string GetProductName()
	{
		return m_sProductName;
	}
}
