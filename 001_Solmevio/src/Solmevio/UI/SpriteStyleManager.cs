using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using UnityEngine;
using Solmevio.Patterns;

namespace Solmevio.UI
{
	/// <summary>
	/// The named styles of the game, read from the resource "SpriteStyles" (XML): each Style has a
	/// name, an optional group and duration, and one State element per state index (normal, hover,
	/// pressed, disabled). Each attribute of a State adds one entry of that kind, so an attribute
	/// used by a state must be given on every state before it.
	/// </summary>
	public class SpriteStyleManager : SingletonClass<SpriteStyleManager>
	{
		public const string RESOURCE_NAME = "SpriteStyles";

		protected Dictionary<string, SpriteStyle> m_dStyles = new Dictionary<string, SpriteStyle>();

		public SpriteStyleManager()
		{
			TextAsset pData = Resources.Load<TextAsset>(RESOURCE_NAME);
			if (pData == null)
			{
				Debug.LogWarning("[SpriteStyleManager] No style data " + RESOURCE_NAME);
				return;
			}
			foreach (XElement pNode in XDocument.Parse(pData.text).Root.Elements("Style"))
			{
				m_dStyles[(string)pNode.Attribute("name")] = ReadStyle(pNode);
			}
		}

		/// <summary>
		/// Null for a name that no style has.
		/// </summary>
		public SpriteStyle GetStyle(string sName)
		{
			SpriteStyle pStyle = null;
			if (sName != null)
			{
				m_dStyles.TryGetValue(sName, out pStyle);
			}
			return pStyle;
		}

		protected SpriteStyle ReadStyle(XElement pNode)
		{
			SpriteStyle pStyle = new SpriteStyle();
			pStyle.m_sGroup = (string)pNode.Attribute("group");
			if (pNode.Attribute("duration") != null)
			{
				pStyle.AddDuration(float.Parse((string)pNode.Attribute("duration"), CultureInfo.InvariantCulture));
			}
			foreach (XElement pState in pNode.Elements("State"))
			{
				foreach (XAttribute pAttribute in pState.Attributes())
				{
					string sValue = pAttribute.Value;
					switch (pAttribute.Name.LocalName)
					{
						case "color":			pStyle.AddColor(sValue); break;
						case "offset":			pStyle.AddOffset(sValue); break;
						case "scale":			pStyle.AddScale(sValue); break;
						case "sprite":			pStyle.AddSpriteName(sValue); break;
						case "fontSize":		pStyle.AddFontSize(int.Parse(sValue, CultureInfo.InvariantCulture)); break;
						case "font":			pStyle.AddFontName(sValue); break;
						case "trueTypeFont":	pStyle.AddTrueTypeFontName(sValue); break;
						case "textCase":		pStyle.AddTextCase(sValue); break;
						case "subStyle":		pStyle.AddSubStyle(sValue); break;
						case "effect":			pStyle.AddEffectType(sValue); break;
						case "effectDistance":	pStyle.AddEffectDistance(sValue); break;
					}
				}
			}
			return pStyle;
		}
	}
}
