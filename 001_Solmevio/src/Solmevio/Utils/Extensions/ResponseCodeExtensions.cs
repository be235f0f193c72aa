using Solmevio.Web;

namespace Solmevio.Utils.Extensions
{
	public static class ResponseCodeExtensions
	{
		/// <summary>
		/// The code with the flag set.
		/// </summary>
		public static RenrenorWebRequestResponseCode Add(this RenrenorWebRequestResponseCode eCode, RenrenorWebRequestResponseCode eFlag)
		{
			return eCode | eFlag;
		}

		/// <summary>
		/// The code with the flag cleared.
		/// </summary>
		public static RenrenorWebRequestResponseCode Remove(this RenrenorWebRequestResponseCode eCode, RenrenorWebRequestResponseCode eFlag)
		{
			return eCode & ~eFlag;
		}
	}
}
