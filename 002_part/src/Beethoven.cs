/*
 * Mission that adds up soft-currency amounts toward numberOfNotes, reporting the fraction as
 * partial progress and completing once the total is reached.
 */
using UnityEngine;

public class Beethoven : Mission {

	public int numberOfNotes;

	private int collected;

	void OnEnable(){
		GameManager.OnSoftCurrencyCollected += OnMusicNotesCollected;
	}
	
	void OnDisable(){
		GameManager.OnSoftCurrencyCollected -= OnMusicNotesCollected;
	}

	public override void Init ()
	{
		base.Init ();
		collected = 0;
	}

	private void OnMusicNotesCollected(int amount){
		collected += amount;
		
		// E.g. 30 of 100 gives 0.3; once the total reaches or passes the goal, each later event
		// calls OnCompleted.
		if(collected < numberOfNotes){
			Percentage = (float)collected/(float)numberOfNotes;
			OnPartialCompleted();
		} else {
			OnCompleted();
		}
	}
}
