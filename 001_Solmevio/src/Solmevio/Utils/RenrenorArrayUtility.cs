namespace Solmevio.Utils
{
	public static class RenrenorArrayUtility
	{
		/// <summary>
		/// A new array holding the items of the first array followed by those of the second.
		/// </summary>
		public static T[] Merge<T>(T[] vFirst, T[] vSecond)
		{
			T[] vResult = new T[vFirst.Length + vSecond.Length];
			vFirst.CopyTo(vResult, 0);
			vSecond.CopyTo(vResult, vFirst.Length);
			return vResult;
		}
	}
}
