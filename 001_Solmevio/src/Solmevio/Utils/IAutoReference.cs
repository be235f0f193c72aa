using UnityEngine;

namespace Solmevio.Utils
{
	/// <summary>
	/// An object whose fields RenrenorMonoBehaviourUtility fills from the same-named children of its GameObject.
	/// </summary>
	public interface IAutoReference
	{
		GameObject gameObject { get; }

		string name { get; }

		/// <summary>
		/// Called before the fields are scanned.
		/// </summary>
		void EditorOnScanStart(bool bInverse);

		/// <summary>
		/// Called after the fields were scanned.
		/// </summary>
		void EditorOnScan(bool bInverse);
	}
}
