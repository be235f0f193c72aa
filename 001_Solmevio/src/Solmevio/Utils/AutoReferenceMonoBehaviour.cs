using UnityEngine;

namespace Solmevio.Utils
{
/// <summary>
///  Automatic find the object references (GameObject or Components) with the same name like the variables inside this MonoBehavior.
///  The percondition for this is that the referenced variable is marked with [SerializeField] or has public access.
///  This eases the reference setup, because it finds the reference automatically (if possible) when adding this component.
///  Only supports Components, Arrays of Components and GameObject or Arrays of GameObjects.
/// </summary>

	public abstract class AutoReferenceMonoBehaviour : MonoBehaviour, IAutoReference
	{
		#region IAutoReference implementation

		//Implement OnScanStart if the MonoBehaviour need something done before the fields will scaned
		//For example, to Instantiate Reference PreFabs from assets so that FindChildReferences
		//can resolve those PreFabs
		
		public virtual void EditorOnScanStart ( bool bInverse ){}

		//Implement OnScan if the MonoBehaviour need something done after the fields have been scanned
		//For example, to auto assign references or adding Listeners on the references
		
		public virtual void EditorOnScan ( bool bInverse ){}

		//These two says IAutoReference:
		
		GameObject IAutoReference.gameObject
		{
			// Forwards to this component's own gameObject, so scans made through the interface
			// search and warn on the host object.
			get { return this.gameObject; }
		}
			
		/// <summary>
		/// Implemented explicitly with base.name, so only callers holding an IAutoReference see
		/// this member; it returns the host object's name.
		/// </summary>
		string IAutoReference.name
		{
			get { return base.name; }
		}

		#endregion
	}


}
