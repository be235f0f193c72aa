/*
 * Serializable pair of strings exposed through read-write Key and Value properties; the empty
 * constructor serves serialization.
 */
using UnityEngine;

[System.Serializable]
public class KeyValueData{
	
	[SerializeField] private string key;
	[SerializeField] private string val;

	
	public KeyValueData() { }
	
	public KeyValueData(string key, string val){
		this.key = key;
		this.val = val;
	}
	
	public string Key{
		get{return key;}
		set{key = value;}
	}
	
	public string Value{
		get{return val;}
		set{val = value;}		
	}

	
	
}
