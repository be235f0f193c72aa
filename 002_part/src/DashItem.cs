using UnityEngine;

//-------------------------------
// Class DashItem
//-------------------------------
public class DashItem : ConsumableItem
{
    //-------------------------------
    // Fields

	// AMOUNT OF BLOCKS THE DASH WILL MOVE THE PLAYER
	public int distance;
}
