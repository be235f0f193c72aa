using System; 
using System.Collections.Generic; 
using System.Reflection; 
using UnityEngine; 
 
namespace Solmevio.Utils 
{
	/// <summary>
	/// 自动检查typeof(T)类所作的工作，
	/// ScanFieldReferences( IAutoReference pMonoBehavior, bool bInverse, bool bReset, GameObject pSourceTarget)
	/// 主要是name是名称的检查工作。它需要检查一个引用应该的名称。
	/// </summary>
	public abstract class RenrenorMonoBehaviourUtility
	{
		
		/// <summary>
		/// Very slow function. Do what needed after gathered.
		/// </summary>
		public static void ScanFieldReferences ( IAutoReference pMonoBehavior, bool bInverse, bool bReset, GameObject pSourceTarget)
		{
			// A null behaviour returns before either hook runs.
			if(pMonoBehavior == null) return; //No Source No Op.


			// Runs before reflection so objects created here can already be found by name.
			pMonoBehavior.EditorOnScanStart(bInverse);

			//We need to know the types. Types is needed to find fields
			Type pTypeSource = pMonoBehavior.GetType();

			//Normal flags, we find both public and private members 
			BindingFlags pFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            
			// Private fields declared in base classes are not returned by GetFields, so they are
			// never scanned.
			foreach(FieldInfo pField in pTypeSource.GetFields(pFlags) )
			{
				if(pField == null) continue;

				//The ignore custom attribute are used to don't touch some fields.
				//Can be used for components that can either be queried through GetComponent or provided via the editor
				//If you want a custom attribute without the need of including Unity headers.
				if(pField.IsDefined(typeof(IgnoreAutoReference), true)) continue;
				
				if( bReset == false && bInverse == false) 
				{
					object oValue = pField.GetValue(pMonoBehavior);
					// A field already set is kept; Equals(null) holds for a destroyed object, which is replaced.
					if((oValue != null) && !oValue.Equals(null))
						continue;
				}

				//Now decide if we supports to Process it.
				if(IsSupportedField(pField))
				{
					//Inverse Names/Direction 
					//Instead of looking for existing Instances and assigning to the pointer, 
					//it will rename the objects the field is holding.
					//This effect after the scan the serialized version of the monobehavior now have
					//the proper reference names.
					if(bInverse == true)
					{
						object oValue = pField.GetValue( pMonoBehavior );
						// Array fields are not UnityEngine.Object and fall through to the next
						// branch.
						if(oValue is UnityEngine.Object )
						{
							UnityEngine.Object pTarget = (UnityEngine.Object) oValue;
							if(MayRename(pTarget))
							{
								// Renaming after the field lets a later normal scan find the same
								// object again.
								pTarget.name = pField.Name;
							}
						}
						else if(pField.FieldType.IsArray)
						{
							object[] vArray = (object[]) oValue;
							for(int i = 0; i < vArray.Length; i++)
							{

								UnityEngine.Object pTarget = (UnityEngine.Object) vArray[i];
								if(MayRename(pTarget))
								{
									// Uses the Name[i] form that FindChildArray and OrganizeArray
									// read, so a later normal scan rebuilds the same order.
									pTarget.name = pField.Name + "[" + i + "]";
								}
							}
						}
					}
					//Normal Names Normal Direction: We search for objects with the same name as the field
					//And assing the first found to the field.
					else if(pField.FieldType.IsArray)
					{
						//=======================================
						//         Array Type Fields
						//=======================================


						//Getting the element type
						Type pElementType = pField.FieldType.GetElementType();

						//Find Components (Recursively on child lists)
						Component[] vComponents = FindChildArray(pSourceTarget.transform, pField.Name, pElementType);
						
						//Ensures is not empty
						if(vComponents.Length > 0 )
						{
							vComponents = OrganizeArray(vComponents, pField.Name);

							// FindChildArray returns the Transform for GameObject elements, so
							// each one is turned back into its GameObject here.
							if(pElementType == typeof(GameObject))
							{
								//Special case, copy a Component into a GameObject
								//Because GetComponents do not return the GameObject
								GameObject[] vGameObjects = new GameObject[vComponents.Length];
								for(int i = 0; i < vComponents.Length; i++)
								{
									// OrganizeArray can leave gaps; they stay null in the result.
									if(vComponents[i] != null)
										vGameObjects[i] = vComponents[i].gameObject; //From existent Components, we'll bridge them into GameObject
								}
								pField.SetValue( pMonoBehavior, vGameObjects );
							}
							else
							{
								//All other types. Copy a found array into the exactly type of the array element.
								Array pArray = Array.CreateInstance( pElementType, vComponents.Length );
								// Every found element was fetched with GetComponent(pElementType),
								// so the copy into the typed array fits; null gaps copy as null.
								Array.Copy( vComponents, pArray, vComponents.Length );
								pField.SetValue( pMonoBehavior, pArray );
							}
						}
						else
						{
							//Not found any array component
							if(Application.isPlaying == false)
							{
								// When nothing matches, the field keeps its previous array.
								Debug.LogWarning("Couldn't find any array element of \"" + pField.Name + "\" in " + pMonoBehavior.name, pMonoBehavior.gameObject );
							}
						}


					}
					else
					{
						//=======================================
						//     Normal Single Component Types
						//=======================================

						Transform tFound = FindChild(pSourceTarget.transform, pField.Name);

						if(tFound != null)
						{

							// A name match without the component still assigns null, clearing any
							// earlier value.
							object oTargetObject = null;
							
							//The target type is a component. Now get the component and set it into the field
							if(pField.FieldType.IsSubclassOf(typeof(Component)))
							{

								oTargetObject = tFound.gameObject.GetComponent(pField.FieldType);
								if(oTargetObject == null)
								{
									Debug.LogWarning("Found a \""+ pField.Name +"\" but does not have \"" + pField.FieldType + "\" Component in it! Please Add the component", tFound.gameObject );
								}
							}
							else if( pField.FieldType == typeof(GameObject))
							{
								oTargetObject = tFound.gameObject;	//Yes, this field request a GameObject, hurray, just return it
							}
							
							//Assign the (probably null) value to the field
							pField.SetValue(pMonoBehavior, oTargetObject );
						}
						else
						{
							//Not found field itself
							if(Application.isPlaying == false)
							{
								// When no object matches, the field keeps its previous value.
								Debug.LogWarning("Couldn't find \"" + pField.Name + "\" in " + pMonoBehavior.name, pMonoBehavior.gameObject);
							}
						}
					}
				}
			}
		
			pMonoBehavior.EditorOnScan(bInverse);
		}

		//With GameObject
		public static void ScanFieldReferences ( IAutoReference pMonoBehavior, bool bInverse, bool bReset)
		{
			// This overload searches from the behaviour's own GameObject.
			if(pMonoBehavior != null) {
				ScanFieldReferences ( pMonoBehavior, bInverse, bReset, pMonoBehavior.gameObject );
			}
		}

		protected static bool IsSupportedField ( FieldInfo pField )
		{
			// A public field counts only when its attribute flags are exactly Public, so a public
			// readonly field is not scanned.
			if( pField.IsDefined(typeof(SerializeField), true) ||
				pField.Attributes == (FieldAttributes.Public) && pField.IsDefined(typeof(HideInInspector), true) == false )

			{
				return IsSupportedType( pField.FieldType );
			}
			return false;
		}

		protected static bool IsSupportedType ( Type pType )
		{

			// IsSubclassOf excludes Component itself, so a field typed exactly Component is not
			// supported.
			if( pType.IsSubclassOf ( typeof(Component) ) )
			{
				return true;
			}
			
			if( pType == typeof(GameObject))
			{
				return true;
			}
			
			if(pType.IsArray)
			{
				return IsSupportedType(pType.GetElementType());
			}
			
			return false;
		}


		//Compatibility wrappers

		public static void ScanFieldReferences ( IAutoReference pMonoBehavior, bool bReset = false)
		{
			ScanFieldReferences(pMonoBehavior, false, bReset);
		}
		
		public static void ScanFieldReferencesInverse ( IAutoReference pMonoBehavior)
		{
			// Inverse scans never reset.
			ScanFieldReferences(pMonoBehavior, true, false);
		}

		//Search Methods
		
		
		/// <summary>
		/// Returns the first component of type pType on an object with the given name.
		/// </summary>
		public static Component FindChild(Transform t, string name, Type pType)
		{
			Component result = null;
	
			// A name match without the component does not stop the search; children are still
			// checked.
			if(t.name == name)
			{
				if(( result = t.GetComponent(pType) ) != null)
				{
					return result;
				}
			}
			
			int iTotalChildren = t.childCount;
			if(iTotalChildren > 0)
			{
				for(int i = 0; i < iTotalChildren; i++)
				{
					
					result = FindChild(t.GetChild(i), name, pType);
					if(result != null) return result;
				}
			}
	
			return null;
		}
		
		/// <summary>
		/// Returns the first transform with the given name.
		/// </summary>
		public static Transform FindChild(Transform tParent, string name)
		{
			Transform tResult = null;
			
			//Check Self;
			if(tParent.name == name)
			{
				// Depth-first, self before children: the first match in that order wins.
				return tParent;
			}
			
			//Check Childs
			int iTotalChildren = tParent.childCount;
			if(iTotalChildren > 0)
			{
				for(int i = 0; i < iTotalChildren; i++)
				{
					tResult = FindChild(tParent.GetChild(i), name);
					if(tResult != null) return tResult;
				}
			}
	
			return null;
		}

		public static Component[] FindChildArray(Transform tParent, string sName, Type pElementType)
		{
			List<Component> lResults = new List<Component>();

			int iTotalChildren = tParent.childCount;

			//////////////////////////////////////////
			//
			//
			//    Checking if element name is same,
			//     or if it is an indexed version
			//
			//     The naming convention for indexed
			//    versions of same name is:
			//       <Name>[<IndexNumber>]
			//
			//////////////////////////////////////////
			bool bSameName = false;

			string sObjectName = tParent.name.Trim();
			if(sObjectName == sName)
			{
				bSameName = true;
			}
			else if(sObjectName.StartsWith(sName) && sObjectName.EndsWith("]"))
			{
				// The character right after the prefix must be '['. For example, with the prefix
				// "Item", "Items[0]" does not match.
				int iStartIndex = sName.Length;
				if(sObjectName.Length > iStartIndex)
				{
					char cSeparator = sObjectName[iStartIndex];
					if(cSeparator == '[')
					{
						bSameName = true;
					}
				}
			}

			// A matching object is collected and its children are not searched further.
			if(bSameName == true)
			{

				if(pElementType == typeof(GameObject))
				{
					//From the Gameobject itself
					lResults.Add(tParent);
				}
				else
				{
					//From the Components
					Component pFound = tParent.GetComponent(pElementType);
					if(pFound != null)
					{
						lResults.Add(pFound);
					}
					else
					{
						// Unlike the other warnings, this one is logged in play mode too.
						Debug.LogWarning("Found a \""+ sName +"\" but does not have \"" + pElementType + "\" Component in it! Please Add the component", tParent.gameObject );	
					}
				}
			}
			else
			{

				//Recursion on
				for(int i = 0; i < iTotalChildren; i++)
				{
					Component[] vFound = FindChildArray(tParent.GetChild(i), sName, pElementType);
					if(vFound.Length > 0)
						lResults.AddRange(vFound);
				}
			}

			return lResults.ToArray();
		}

		/// <summary>
		/// Reorganizes the component array by using the index number 
		/// added to the element names, thus making Component[] array 
		/// indexes match to the element names, or appends the unnumbered 
		/// elements to the end of the array in the order of appearance.
		/// </summary>
		/// <returns>
		/// The organized array.
		/// </returns>
		/// <param name='vComponents'>
		/// Component[] including zero or more indexed/unindexed array members to be organized.
		/// </param>
		/// <param name='sPrefix'>
		/// The array member element name prefix without the index.
		/// </param>
		public static Component[] OrganizeArray(Component[] vComponents, string sPrefix)
		{
			Dictionary<int, Component> dNumbered = new Dictionary<int, Component>(vComponents.Length);
			Queue<Component> qUnnumbered = new Queue<Component>(vComponents.Length);

			int lastNumber = -1;

			//sort each component into either numbered or unnumbered collection
			for(int n = 0; n < vComponents.Length; n++)
			{
				Component comp = vComponents[n];
				if(comp != null)
				{
					//get element name of the component
					string elemName = comp.name.Trim();

					if(elemName == sPrefix)
					{
						//fully identical name: unnumbered (add to queue)
						qUnnumbered.Enqueue(comp);
					}
					else
					{
						int elemIndex;
						// Strips the prefix, the '[' and the trailing ']'. For example, "Item[12]"
						// gives start 5 and length 8-4-2=2, which is "12".
						string sIndex = elemName.Substring( (sPrefix.Length+1), elemName.Length - sPrefix.Length - 2 );

						if(int.TryParse(sIndex, out elemIndex))
						{
							//valid indexed name: numbered (add to dictionary)
							//any cases where index is not unique? Not really needed to handle
							//since this will only be used to fill in memberwise assigned arrays.
							dNumbered[elemIndex] = comp;
							// Dictionary assignment means a duplicate index keeps the last one,
							// and the earlier one is dropped.
							lastNumber = Mathf.Max(lastNumber, elemIndex);
						}
						//else: skip (potentially similarly prefixed array named element with non-numeric index)
					}
				}
			}

			//allocate to final array the numbered and unnumbered components so that numbered indexes match array indexes
			//and unnumbered components are tucked for now to the end of the array in order of appearance

			int totalSize = Mathf.Max(dNumbered.Count + qUnnumbered.Count, lastNumber+1);
			Component[] vAllocated = new Component[totalSize];

			for(int n = 0; n < vAllocated.Length; n++)
			{
				Component cResult;
				// Numbered entries take their own slot first; unnumbered ones fill the remaining
				// gaps in order of appearance.
				if( dNumbered.TryGetValue(n, out cResult) )
				{
					//take a->numbered
					vAllocated[n] = cResult;
				}
				else if(qUnnumbered.Count > 0)
				{
					//take a->unnumbered
					vAllocated[n] = qUnnumbered.Dequeue();
				}
			}


			return vAllocated;
		}

		protected static bool MayRename(UnityEngine.Object pObject)
		{
			bool bResult = false;
			// Unity's overloaded != treats destroyed objects as null, so they are never renamed.
			if(pObject != null)
			{
				bResult = true;
			}
			else{
				bResult = false;
			}
			return bResult;
		}
	}


}
