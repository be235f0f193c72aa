/*
 * Positions a list of child items one after another along each axis enabled in m_AlignSettings,
 * and reports the total extent as its own size so that containers can nest. InitList builds the
 * runtime list once from the inspector array. UpdatePosition places the items with CalculateSpace
 * and GetRealSize, then shifts the whole run to match the container's own alignment on that axis.
 * Items that report changes are subscribed to OnContainerItemChanged, which only sets a flag, so
 * the layout reruns once in the next LateUpdate. When the container's measured size differs from
 * the last one reported, UpdatePosition calls the listeners registered through AddOnItemChange.
 */
using UnityEngine;
using System.Collections.Generic;
using Solmevio.Utils;

/// <summary>
/// Lays out its items one after another along each axis enabled in m_AlignSettings. Because it is
/// an IRenrenorContainerItem itself, containers can nest. It runs in edit mode so the layout and the
/// gizmo outline also refresh in the editor.
/// </summary>
[ExecuteInEditMode]
public class UIRenrenorContainer : MonoBehaviour, IRenrenorContainerItem, IRenrenorContainerItemChangeable
{
	/// <summary>
	/// When set, Destroy(this) runs at the end of the first play-mode Start, after the list is
	/// built; this removes only this component, so items keep their last positions but are no
	/// longer laid out.
	/// </summary>
	public bool	removeOnStart = false;

	/// <summary>
	/// Delay in seconds for the OnEnable layout: 0 lays out at once, a positive value defers it
	/// through Invoke, and a negative value skips it.
	/// </summary>
	public float m_updateOnEnableDelay;
	
	/// <summary>
	/// Chooses how GetRealSize measures an item: a child Collider's bounds instead of the item's
	/// own GetSize.
	/// </summary>
	public bool	m_UserCollider = false;
	
	/// <summary>
	/// Indexed by axis 0, 1 and 2; each entry carries enabled, fakeAlign, alignment, inverse,
	/// spacing and offset.
	/// </summary>
	public AlignSetting m_AlignSettings;

	public GameObject[] m_uiObjects; //! Objetos desenhados por padrão no start
	
	/// <summary>
	/// Runtime list used by layout, sizing and add/remove; it stays separate from the inspector
	/// array and survives that array being cleared.
	/// </summary>
	protected List<IRenrenorContainerItem> m_UIObjects;

	public bool clearReferenceOnStart = true;

	/// <summary>
	/// Set by UpdateOnceOnEnable and cleared by the next layout; while set, OnEnable lays out at
	/// once and ignores m_updateOnEnableDelay.
	/// </summary>
	protected bool m_bUpdateOnce = false;

	/// <summary>
	/// Guards Start because UpdatePosition calls it in play mode, possibly before Unity does.
	/// </summary>
	protected bool m_bStarted = false;

	/// <summary>
	/// Several item changes in one frame collapse into a single layout in LateUpdate.
	/// </summary>
	protected bool m_bUpdateNextFrame = false;
	
	/// <summary>
	/// Null until the first notification, so the first layout with a listener always notifies it.
	/// </summary>
	protected System.Nullable<Vector3> m_vLatestSize = new System.Nullable<Vector3>();
	
	protected System.Action m_delOnChange = null;
	
	[Tooltip("When true, uses the UIWidget's onChange delegate to update our content alignments")]
	[SerializeField]
	protected bool m_bUpdateOnChange = true;

	protected void Start()
	{
		if (m_bStarted)
		{
			return;
		}
		m_bStarted = true;
		
        InitList();
			
		// In the editor the layout runs here directly; in play mode it comes from OnEnable or
		// explicit UpdatePosition calls.
		if (!Application.isPlaying)
        {
            UpdatePosition();
        }
		else
		{
			if(clearReferenceOnStart == true)
			{
				// Runs after InitList has copied the items, so the list keeps them.
				m_uiObjects = null;	
			}
			if(removeOnStart == true)
	        {
				Destroy(this);
			}
		}
	}
	
	protected void LateUpdate()
	{
		if (m_bUpdateNextFrame)
		{
			UpdatePosition();
			m_bUpdateNextFrame = false;
		}
	}

	protected virtual void OnEnable()
	{
		// A pending UpdateOnceOnEnable request overrides any delay.
		if (m_updateOnEnableDelay == 0.0f || m_bUpdateOnce)
		{
			UpdatePosition();	
		}
		else if(m_updateOnEnableDelay >= 0)
		{
			Invoke("UpdatePosition", m_updateOnEnableDelay);		
		}
	}

    protected void OnDestroy()
    {
        // Passes false so that items are unsubscribed but not destroyed along with the container.
        Clear(false);
    }

    public ContainerAlignment.Alignment_Type GetAlignment(int axis)
    {		
		// An enabled axis, or one marked fakeAlign, reports its configured alignment; any other
		// axis, and a missing settings object, report Center.
		if(m_AlignSettings != null && m_AlignSettings[axis].enabled)
			return m_AlignSettings[axis].alignment;
		else if(m_AlignSettings != null && m_AlignSettings[axis].fakeAlign)
			return m_AlignSettings[axis].alignment;
		return ContainerAlignment.Alignment_Type.Center;
	}
	
	public Vector3 GetSize()
	{		
		// Builds the list if needed, so the size can be read before Start, for example by a parent
		// container or the gizmo.
		InitList();
		
		if(m_UIObjects == null || m_UIObjects.Count == 0)
		{
			return Vector3.zero;
		}
		
		Vector3 size = new Vector3();		
		
		for(int i=0; i<3; ++i)
		{
            if(m_AlignSettings[i].enabled)
            {
				float sum = 0.0f;
				// Starts at -1 so n sized items give n-1 gaps: sizes 2, 0 and 4 with spacing 1 sum
				// to 6, with gaps -1+2 = 1, giving 7.
				int gaps = -1;
				
                foreach(IRenrenorContainerItem item in m_UIObjects)
				{
					float itemSize = GetRealSize(item, i);
					sum += itemSize;
					// Zero-size items get no gap, as in UpdatePosition.
					if (itemSize != 0) ++gaps;
				}
				size[i] = sum + (Mathf.Max(gaps, 0) * m_AlignSettings[i].spacing);
            }
            // A disabled axis takes the largest item. With negative spacing the items overlap, so
            // the result is also raised to at least the largest item.
            if(!m_AlignSettings[i].enabled || m_AlignSettings[i].spacing < 0)
            {								
				float max = 0.0f;
				
				foreach(IRenrenorContainerItem item in m_UIObjects)
				{
					float maxSize = GetRealSize(item, i);
					if(maxSize > max)
					{
						max = maxSize;
					}
				}

				size[i] = Mathf.Max(size[i], max);				
			}
		}
		return size;
	}
	
	/// <summary>
	/// Standard delegate combination: adding the same handler twice makes it run twice, and each
	/// Remove takes away one copy.
	/// </summary>
	public void AddOnItemChange(System.Action del)
	{
		m_delOnChange += del;
	}
	
	public void RemoveOnItemChange(System.Action del)
	{
		m_delOnChange -= del;
	}
	
	/// <summary>
	/// Builds the runtime list once, skipping null entries and objects without an
	/// IRenrenorContainerItem. Later calls return early even if the inspector array changed.
	/// </summary>
	protected void InitList()
	{
		if (m_UIObjects != null)
        {
			return;
		}
		
		m_UIObjects = new List<IRenrenorContainerItem>();
		
		if (m_uiObjects != null && m_uiObjects.Length > 0)
        {
			foreach (GameObject go in m_uiObjects)
			{
				IRenrenorContainerItem item = null;
				if (go == null)
				{
					continue;
				}
				
				item = go.GetComponent(typeof(IRenrenorContainerItem)) as IRenrenorContainerItem;
				
				if(item != null)
				{					
					m_UIObjects.Add(item);
				}

			}
			
			// Items are subscribed only when the inspector array had entries; items added later
			// subscribe in InsertItem.
			SetUpdateOnChange(m_bUpdateOnChange);
		}
	}
	
	protected void OnDrawGizmosSelected()
	{
		if (Application.isPlaying)
			return;
		
		// Lays out first so the outline matches the current size.
		UpdatePosition();
		Vector3 size = GetSize();
		
		// Share of the size drawn on each side of the pivot; 0.5 on both sides centres the box.
		float xLeft = 0.5f, xRight = 0.5f,
			  yBot = 0.5f, yTop = 0.5f;
		
		switch(GetAlignment(0)) {
		case ContainerAlignment.Alignment_Type.Left:
			// Left alignment draws the whole box on the +x side of the pivot.
			xLeft = 1.0f;
			xRight = 0.0f;
			break;
		case ContainerAlignment.Alignment_Type.Right:
			xLeft = 0.0f;
			xRight = 1.0f;
			break;
		}

		switch (GetAlignment(1))
		{
			case ContainerAlignment.Alignment_Type.Lower:
				// Lower alignment draws the whole box above the pivot.
				yBot = 1.0f;
				yTop = 0.0f;
				break;
			case ContainerAlignment.Alignment_Type.Upper:
				yBot = 0.0f;
				yTop = 1.0f;
				break;
		}
		
		
		// Corners are scaled by lossyScale and rotated with the transform, so the outline follows
		// the object in world space.
		Vector3 v0 = this.transform.position;
		      		  v0 -= this.transform.TransformDirection(Vector3.right * (size.x * xRight * this.transform.lossyScale.x)); 
		      		  v0 += this.transform.TransformDirection(Vector3.up * (size.y * yBot * this.transform.lossyScale.y));
		Vector3 v1 = this.transform.position; 
		      		  v1 -= this.transform.TransformDirection(Vector3.right * (size.x * xRight * this.transform.lossyScale.x));	
		      		  v1 -= this.transform.TransformDirection(Vector3.up * (size.y * yTop * this.transform.lossyScale.y));
		Vector3 v2 = this.transform.position; 
		      		  v2 += this.transform.TransformDirection(Vector3.right * (size.x * xLeft * this.transform.lossyScale.x)); 
		      		  v2 -= this.transform.TransformDirection(Vector3.up * (size.y * yTop * this.transform.lossyScale.y));
		Vector3 v3 = this.transform.position;
		      		  v3 += this.transform.TransformDirection(Vector3.right * (size.x * xLeft * this.transform.lossyScale.x)); 
		      		  v3 += this.transform.TransformDirection(Vector3.up * (size.y * yBot * this.transform.lossyScale.y));

		Gizmos.color = Color.red;
		Gizmos.DrawLine(v0, v1); //left
		Gizmos.DrawLine(v2, v3); //right
		Gizmos.DrawLine(v1, v2); //bot
		Gizmos.DrawLine(v3, v0); //top
	}
	
	public void UpdatePosition(bool bRecursive)
	{
		if(Application.isPlaying == true)
		{
			// In play mode Start builds the list and applies its one-time setup; its guard makes
			// repeat calls cheap.
			Start();
		}
		else
		{
			InitList();
		}
		
		if(m_UIObjects == null) return;
	
		int 	uiSize 	    = m_UIObjects.Count;
		
		if(uiSize <= 0)
		{
			return;
		}
		
		Vector3 initSize = Vector3.zero;
		
		if(m_delOnChange != null)
		{
			initSize = GetSize();	
		}
		
		if(bRecursive == true)
		{
			// Child containers are laid out first, so their sizes are current when GetRealSize
			// measures them below; inactive ones are skipped.
			for(int i=0; i<m_UIObjects.Count; i++)
			{
				IRenrenorContainerItem item = m_UIObjects[i];
				
				if(item as UIRenrenorContainer != null && 
					item.gameObject != null && item.gameObject.activeSelf)
				{
					UIRenrenorContainer container = item as UIRenrenorContainer;
					container.UpdatePosition(true);
				}
			}
		}
		
		m_bUpdateOnce = false;
		
		for(int axis = 0; axis < 3; ++axis) {
			if(!m_AlignSettings[axis].enabled)
				continue;
				
			bool 	inverse 	 = m_AlignSettings[axis].inverse;
			float	space		 = m_AlignSettings[axis].spacing;
			float 	sourceOfSize = m_AlignSettings[axis].offset;

			float 	acumulatedSpace = sourceOfSize;
			
			for (int i = 0; i < uiSize; ++i)
			{
				// With inverse, the last item is placed first and so gets the lowest coordinate.
				IRenrenorContainerItem item = m_UIObjects[inverse ? uiSize - 1 - i : i];
				
				// Equals(null) also catches destroyed Unity objects, which are not C# null.
				if (item == null || item.Equals(null))
				{
					continue;
				}
				
				Vector3 newPosition = item.gameObject.transform.localPosition;
				
				float 	itemSize 	  = GetRealSize(item, axis);
					
				// Places the item from its own anchor and advances acumulatedSpace past it; see
				// CalculateSpace.
				newPosition[axis] = CalculateSpace(item.GetAlignment(axis), ref acumulatedSpace, itemSize);
					
				// Items that measure zero, such as inactive ones, take no spacing.
				if (itemSize != 0)
				{
					acumulatedSpace += space;
				}
					
				item.gameObject.transform.localPosition = newPosition;
			}
			
			// acumulatedSpace now holds offset + content + one trailing spacing, which is removed
			// below to get the run's extent.
			float direction = 0.0f;
			
			switch(GetAlignment(axis))
			{
				case ContainerAlignment.Alignment_Type.Center:				
					// Example: sizes 2 and 4, spacing 1, offset 0, Left-anchored items sit at 0
					// and 3 and leave acumulatedSpace at 8; direction = (8-1-0)*0.5 = 3.5, so they
					// move to -3.5 and -0.5 and the run spans -3.5 to 3.5.
					direction = (acumulatedSpace - space - sourceOfSize)*0.5f;		
					for (int i = 0; i < uiSize; ++i)
					{
						IRenrenorContainerItem item = m_UIObjects[i];
				
						if (item == null || item.Equals(null))
						{
							continue;
						}
											
						Vector3 localPosition = item.gameObject.transform.localPosition;
						localPosition[axis] -= direction;
						item.gameObject.transform.localPosition = localPosition;
					}	
				break;
				case ContainerAlignment.Alignment_Type.Right:
				case ContainerAlignment.Alignment_Type.Upper: 
					// Shifts by the full extent so the run ends at the pivot; in the same example
					// the items move by 7 to -7 and -4.
					direction = (acumulatedSpace - space - sourceOfSize);
					for (int i = 0; i < uiSize; ++i)
					{
						IRenrenorContainerItem item = m_UIObjects[i];
				
						if (item == null || item.Equals(null))
						{
							continue;
						}
											
						Vector3 localPosition = item.gameObject.transform.localPosition;
						localPosition[axis] -= direction;
						item.gameObject.transform.localPosition = localPosition;
					}	
				break;
				// Left, Lower and any other alignment keep the run starting at the offset.
				default:
				break;
			}
		}
		
		// Listeners hear only of actual size changes, which prevents endless updates between
		// nested containers.
		if(m_delOnChange != null)
		{
			bool changed = false;
			
			Vector3 afterSize = GetSize();
			
			if(m_vLatestSize == null)
			{ 
				changed = true;
			}
			else if(m_vLatestSize != afterSize)
			{
				changed = true;
			}
			
			if(changed)
			{
				m_vLatestSize = afterSize;
				m_delOnChange();
			}
		}
	}
	
	public void UpdatePosition(float fDelay)
	{
		// Invoke finds the method by name on this component after the delay.
		Invoke("UpdatePosition", fDelay);	
	}

	public void UpdatePosition()
	{
		UpdatePosition(false);
	}
	
	protected float GetRealSize(IRenrenorContainerItem item, int axis)
	{
		if(item == null || item.Equals(null)) return 0.0f;

		// Inactive items count as zero, so they take no room and get no spacing.
		if(item.gameObject.activeInHierarchy == false) 
			return 0.0f;

		if(m_UserCollider)
		{
			// With m_UserCollider, an item with no Collider on itself or its children counts as
			// zero.
			Collider colider = item.gameObject.GetComponentInChildren<Collider>();
			if(colider != null)
			{
				return colider.bounds.size[axis] * item.gameObject.transform.localScale[axis];
			}
		}				
		else
		{
			Transform componentTransform = item.gameObject.transform;
			// The item's reported size is multiplied by its own local scale on that axis.
			return item.GetSize()[axis] * componentTransform.localScale[axis];
		}
		return 0.0f;
	}

	protected float CalculateSpace(ContainerAlignment.Alignment_Type anchor, ref float fAcumulatedSpace, float fSize)
	{
		// An anchor not handled below returns 0 and does not advance the running total.
		float newPosition = 0.0f;

		switch (anchor)
		{
			case ContainerAlignment.Alignment_Type.Center:
				// Example with the running total at 3 and size 4: the position is 5, the centre,
				// and the total moves on to 7.
				fAcumulatedSpace += fSize * 0.5f;
				newPosition = fAcumulatedSpace;
				fAcumulatedSpace += (fSize * 0.5f);
			break;
			case ContainerAlignment.Alignment_Type.Left:
			case ContainerAlignment.Alignment_Type.Lower:
				// Left and Lower put the item at the current total; Right and Upper put it at the
				// total plus its size.
				newPosition = fAcumulatedSpace;
				fAcumulatedSpace += fSize;				
			break;
			case ContainerAlignment.Alignment_Type.Right:
			case ContainerAlignment.Alignment_Type.Upper:
				fAcumulatedSpace += fSize;
				newPosition = fAcumulatedSpace;			
			break;
		}
		
		return newPosition;
	}

	public void UpdateOnceOnEnable()
	{
		m_bUpdateOnce = true;
	}	
	
	public int AddItem(GameObject go, bool bUpdate = true)
	{
		InitList();
		
		if(InsertItem(go, GetCount(), bUpdate))
		{
			// Returns the new count, one more than the inserted index, or -1 on failure.
			return GetCount();
		}
		return -1;
	}
	
	public int AddItem(IRenrenorContainerItem item, bool bUpdate = true)
	{
		InitList();
		
		if(InsertItem(item, GetCount(), bUpdate))
		{
			return GetCount();
		}
		return -1;
	}
	
	public bool InsertItem(GameObject go, int position, bool bUpdate)
	{			
		if(position < 0) return false;
		
		// Objects without an IRenrenorContainerItem component are rejected, and the list is left
		// unchanged.
		IRenrenorContainerItem item = go.GetComponent(typeof(IRenrenorContainerItem)) as IRenrenorContainerItem;
		if(item == null) return false;
		
		return InsertItem(item, position, bUpdate);
	}
	
	public bool InsertItem(IRenrenorContainerItem item, int position, bool bUpdate)
	{			
		if(position < 0) return false;
		
		InitList();		
		
		// An index past the end appends: position 10 with 3 items inserts at 3.
		position = Mathf.Min(position, m_UIObjects.Count);
		
		m_UIObjects.Insert(position, item);
		// The item is reparented under this container, so its localPosition is in this container's
		// space.
		item.gameObject.transform.parent = transform;
		
		if(bUpdate)
			UpdatePosition();		
		
		// Subscribes after the layout; with bUpdate false, the caller must lay out later.
		SetUpdateOnChangeItem(item, m_bUpdateOnChange );
		return true;
	}
	
	public bool RemoveItem(int position, bool bDestroy, bool bUpdate)
	{			
		InitList();
		
		if(position < 0 || position >= m_UIObjects.Count) 
			return false;
			
		IRenrenorContainerItem item = m_UIObjects[position];
		m_UIObjects.RemoveAt(position);
		// Unsubscribes before any destroy, so a dying item cannot call back into this container.
		SetUpdateOnChangeItem(item,false);
		if(bDestroy == true)
		{
			Destroy(item.gameObject);
		}
		
		if(bUpdate)
			UpdatePosition();
		
		return true;
	}
	
	public bool RemoveItem(GameObject go, bool bDestroy, bool bUpdate)
	{
		InitList();
		
		// Only the first entry whose gameObject matches go is removed.
		for(int i = m_UIObjects.Count, 
				c=0; c<i; c++)
		{
			IRenrenorContainerItem item = m_UIObjects[c];
			
			if(item != null && go == item.gameObject)
			{
				return RemoveItem(c, bDestroy, bUpdate);
			}
		}
		return false;
	}

	public void Clear(bool bDestroy = true)
	{
		// Unsubscribes all items first; with bDestroy false the objects survive but no longer
		// notify this container.
		SetUpdateOnChange(false);
		
		if(bDestroy == true && m_UIObjects != null)
		{
			for (int i = 0; i < m_UIObjects.Count; ++i)
			{			
				Destroy(m_UIObjects[i].gameObject);
			}
		}
		
		if(m_UIObjects != null)
			m_UIObjects.Clear();
	}
	
	public int GetCount()
	{
		if(m_UIObjects != null)
		{
			return m_UIObjects.Count;	
		}
		return 0;
	}
	
	public IRenrenorContainerItem GetItem(int iIndex)
	{
		// Out-of-range indices return null.
		if(iIndex < 0 || iIndex >= m_UIObjects.Count)
		{
			return null;
		}
		
		return m_UIObjects[iIndex];
	}
	
	//! Pega o objeto da pocisão index convertido para o tipo passado.
	public T GetItem<T>(int iIndex) where T:IRenrenorContainerItem
	{
		IRenrenorContainerItem item = GetItem(iIndex);
		
		if(item is T)
		{
			return (T)item;	
		}
		
		// Also returned when the item does not match T, so for reference types the caller gets
		// null.
		return default(T);
	}
	
	public void SetUpdateOnChange(bool bEnabled)
	{
		if(m_UIObjects != null)
		{
			for(int i=0; i<m_UIObjects.Count; ++i)
			{
				SetUpdateOnChangeItem(m_UIObjects[i], bEnabled);	
			}
		}
	}
	
	protected void SetUpdateOnChangeItem(IRenrenorContainerItem pItem, bool bEnabled)
	{
		// Only items that also implement IRenrenorContainerItemChangeable can be subscribed; other
		// items never trigger a relayout.
		if(pItem as IRenrenorContainerItemChangeable != null)
		{
			IRenrenorContainerItemChangeable changeable = (IRenrenorContainerItemChangeable)pItem;
			if(bEnabled)
			{
				changeable.AddOnItemChange(OnContainerItemChanged);
			}
			else
			{
				changeable.RemoveOnItemChange(OnContainerItemChanged);
			}
		}		
	}
	
	protected void OnContainerItemChanged()
	{
		// Only raises the flag; LateUpdate does the layout.
		m_bUpdateNextFrame = true;
    }
	
	/// <summary>
	/// Explicit interface member that gives IRenrenorContainerItem the component's own gameObject.
	/// </summary>
	GameObject IRenrenorContainerItem.gameObject 
	{ 
		get 
	 	{ 
			return gameObject; 
		} 
	}
}
