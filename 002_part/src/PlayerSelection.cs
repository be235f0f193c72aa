/*
 * Gives static access to a PlayerSelection in the scene, found with FindObjectOfType on first use
 * and cached. It holds the selected player index, which cycles from 0 to maxPlayers-1. Without an
 * instance, reading gives -1 and writing does nothing.
 */
using UnityEngine;

public class PlayerSelection : MonoBehaviour {
	private static PlayerSelection _instance;

	private static PlayerSelection Instance
	{
		get
		{
			if(_instance == null)
				_instance = (PlayerSelection) GameObject.FindObjectOfType(typeof(PlayerSelection));

			return _instance;
		}
	}
		
	public int playerSelected;

	public int maxPlayers = 4;

	public static int PlayerSelected {
		get {
			if(!Instance)
				return -1;

			return Instance.playerSelected;
		}
		set 
		{
			if(Instance)
				Instance.playerSelected = value;
		}
	}


	public static void NextPlayer()
	{
		Instance.playerSelected ++;

		// E.g. with maxPlayers 4, index 3 goes to 4, then wraps to 0.
		Instance.playerSelected %= Instance.maxPlayers;
	}

	public static void PreviousPlayer()
	{
		Instance.playerSelected --;

		// Index 0 goes to -1 and wraps to maxPlayers-1, which is 3 for four players.
		if(Instance.playerSelected < 0)
			Instance.playerSelected = Instance.maxPlayers - 1;
	}


}
