using System.Xml;
using Solmevio.XML;

/// <summary>
/// One "item" element of the ShoppingInfo settings file.
/// </summary>
public class ShopItemData : BaseXMLData
{
	protected string m_sProductName;

	public ShopItemData()
	{
	}

	public override void SetXmlNode(XmlNode pNode)
	{
		base.SetXmlNode(pNode);

		if (pNode != null)
		{
			m_sProductName = GetStringAttribute("product_name", null);
		}
	}

	public string GetProductName()
	{
		return m_sProductName;
	}
}
