using UnityEngine;

/// <summary>
/// Contain the alignment setting for the UIContainer
/// </summary>
[System.Serializable]
public class ContainerAlignment 
{
	/// <summary>
	///	fakeAlign -> whether or not to check for action on UIContainer
	/// </summary>
	public bool enabled;
	public bool fakeAlign;	//use old aligning value and not trigger any action if true
	public bool inverse;	// target = container - target
	public Alignment_Type alignment;
	public float spacing;	
	/// <summary>
	/// The offset in x/y/z, depend on the type of gameObject where its alignment calculated.
	/// </summary>
	public float offset;
	
	public ContainerAlignment(Alignment_Type alignment)
	{
		// Starts disabled, and fakeAlign and inverse start false.
		this.enabled = false;
		this.alignment = alignment;
		spacing = 0;
		offset = 0;
	}
	
	/// <summary>
	/// Alignment types for individual axis of this container
	/// </summary>
	public enum Alignment_Type
	{
		/// <summary>
		/// Left and Lower share a meaning, as do Right and Upper; the names differ by axis.
		/// </summary>
		Left, 	//lower
		Center, //average
		Right, 	//higher
		
		Lower,	//lower
		Upper	//higher
	}
}

/// <summary>
/// Contain the alignment information in x,y,z axis. Use as interface to get ContainerAlignment
/// </summary>
[System.Serializable]
public class AlignSetting
{
	/// <summary>
	/// Defaults per axis: X Left, Y Lower, Z Center, all disabled.
	/// </summary>
	public ContainerAlignment alignX = new ContainerAlignment(ContainerAlignment.Alignment_Type.Left);
	public ContainerAlignment alignY = new ContainerAlignment(ContainerAlignment.Alignment_Type.Lower);
	public ContainerAlignment alignZ = new ContainerAlignment(ContainerAlignment.Alignment_Type.Center);
	
	/// <summary>
	/// Use array index notation to get the appropriate alignment for given axis
	/// </summary>
	/// <value>
	/// A <see cref="ContainerAlignment"/>
	/// </value>
	public ContainerAlignment this[int axis]
	{
		get
		{
			switch (axis)
			{
			case 0: return alignX;
			case 1: return alignY;
			case 2: return alignZ;
			}
			// Any axis outside 0 to 2 returns alignX rather than throwing.
			return alignX;
		}
	}
}
