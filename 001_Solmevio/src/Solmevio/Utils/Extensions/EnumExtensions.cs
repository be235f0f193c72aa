using System;

namespace Solmevio.Utils.Extensions
{
	public static class EnumExtensions
	{
		/// <summary>
		/// True when every bit of the flag is set in the value.
		/// </summary>
		public static bool Has(this Enum eValue, Enum eFlag)
		{
			return eValue.HasFlag(eFlag);
		}
	}
}
