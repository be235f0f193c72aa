/*
 * Reads a country entry from an XML node's id, flag and lokaki attributes and turns it into a
 * CountryData.
 */
using System.Xml;
using Solmevio.XML;

public class CountryMetaData : BaseXMLData
{
	//-------------------------------------------------------------------------
	protected int m_iId;
	protected string m_sFlag;
	protected int m_iLokaki;

	//-------------------------------------------------------------------------
	public CountryMetaData()
	{

	}

	//-------------------------------------------------------------------------
	public override void SetXmlNode(XmlNode pNode)
	{
		base.SetXmlNode(pNode);

		// With a null node the fields keep their current values, which on a new object are 0, null
		// and 0.
		if (pNode != null)
		{
			m_iId = GetIntAttribute("id", 0);
			
			m_sFlag = GetStringAttribute("flag", null);
			
			m_iLokaki = GetIntAttribute("lokaki", 0);
			
		}
	}

	//-------------------------------------------------------------------------
	public int GetId()
	{
		return m_iId;
	}

	//-------------------------------------------------------------------------
	public string GetFlag()
	{
		return m_sFlag;
	}

	//-------------------------------------------------------------------------
	public int GetLokaki()
	{
		return m_iLokaki;
	}

	/// <summary>
	/// Only id, flag and name text id are copied; rank and medals keep the CountryData constructor
	/// defaults (-1 and zero counts).
	/// </summary>
	public CountryData ToCountryData()
	{
		return new CountryData
				{
					Id = GetId(),
					Flag = GetFlag(),
					NameLokakiId = GetLokaki()	
				};
	}
}
