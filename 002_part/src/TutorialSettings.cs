using System.Xml;
using Solmevio.XML;

/// <summary>
/// One tutorial entry of the TutorialSettings file, found by its name.
/// </summary>
public class TutorialSettings : BaseXMLData
{
	public string m_sName;

	public override void SetXmlNode(XmlNode pNode)
	{
		base.SetXmlNode(pNode);
		m_sName = GetStringAttribute("name", string.Empty);
	}
}
