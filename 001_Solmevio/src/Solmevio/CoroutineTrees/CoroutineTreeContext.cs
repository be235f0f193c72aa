using System.Collections.Generic;

namespace Solmevio.CoroutineTrees
{
	/// <summary>
	/// The values that the nodes of one tree run share: each node injects its outputs under a key and
	/// the later nodes read them.
	/// </summary>
	public class CoroutineTreeContext : Dictionary<string, object>
	{
		/// <summary>
		/// The value under the key, or the type's default when no node injected one of that type.
		/// </summary>
		public T GetValue<T>(string sKey)
		{
			object pValue;
			if (TryGetValue(sKey, out pValue) && pValue is T)
			{
				return (T)pValue;
			}
			return default(T);
		}
	}
}
