using System.Globalization;

namespace Solmevio.Utils
{
	/// <summary>
	/// A colour written as hexadecimal text, "RRGGBB" or "RRGGBBAA", with or without a leading '#'.
	/// </summary>
	public struct RenrenorColor
	{
		private readonly byte m_iR;
		private readonly byte m_iG;
		private readonly byte m_iB;
		private readonly byte m_iA;

		public RenrenorColor(string sColor)
		{
			string sHex = sColor.Trim().TrimStart('#');
			m_iR = byte.Parse(sHex.Substring(0, 2), NumberStyles.HexNumber);
			m_iG = byte.Parse(sHex.Substring(2, 2), NumberStyles.HexNumber);
			m_iB = byte.Parse(sHex.Substring(4, 2), NumberStyles.HexNumber);
			m_iA = sHex.Length >= 8 ? byte.Parse(sHex.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;
		}

		/// <summary>
		/// "RRGGBB", the form NGUI's colour tags take.
		/// </summary>
		public string ToHexRGB()
		{
			return m_iR.ToString("X2") + m_iG.ToString("X2") + m_iB.ToString("X2");
		}

		public static explicit operator UnityEngine.Color(RenrenorColor pColor)
		{
			return new UnityEngine.Color(pColor.m_iR / 255f, pColor.m_iG / 255f, pColor.m_iB / 255f, pColor.m_iA / 255f);
		}
	}
}
