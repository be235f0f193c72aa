using UnityEngine;

namespace Solmevio.Utils
{
	/// <summary>
	/// An item that UIRenrenorContainer lays out: its object, its size and its anchor per axis.
	/// </summary>
	public interface IRenrenorContainerItem
	{
		GameObject gameObject { get; }

		Vector3 GetSize();

		ContainerAlignment.Alignment_Type GetAlignment(int axis);
	}
}
