using UnityEngine;
using System.Collections.Generic;
using System;

public class UIRenrenorCamera : UICamera {

	readonly string DEFAUL_KEY = "_default";
	protected readonly Dictionary<string,int> m_dLockCount = new Dictionary<string, int>();
	bool m_bInputLocked;
	
	/// <summary>
	/// While locked, the whole UICamera update is skipped, so no input events are processed.
	/// </summary>
	protected override void  Update()
	{
		if (m_bInputLocked){
			return;
		}
		base.Update();
	}
	
	/// <summary>
	/// Lock input action by key
	/// </summary>
	/// <param name="sKeyToLock">
	/// A <see cref="System.String"/>
	/// </param>
	public void LockInput(string sKeyToLock){
		// Locks nest per key: two LockInput calls need two UnlockInput calls.
		int iLockCount = 0;
		if (m_dLockCount.TryGetValue(sKeyToLock, out iLockCount)){
			++iLockCount;
		}else{
			iLockCount = 1;
		}
		
		m_dLockCount[sKeyToLock] = iLockCount;

		m_bInputLocked = true;
	}
	
	public void UnlockInput(string sKeyToLock, bool bForce=false)
	{
		// For an unknown key TryGetValue sets this to 0, so the flag is still cleared when no key
		// holds a count.
		int iLockCount = 1;
		if (m_dLockCount.TryGetValue(sKeyToLock, out iLockCount))
		{
			if (bForce)
			{
				//overwrite the result lock count
				iLockCount = 0;
			}else{
				--iLockCount;

				//avoid going below 0
				iLockCount = Mathf.Max(0,iLockCount);
			}
			m_dLockCount[sKeyToLock] = iLockCount;
		}
		
		//check if there's no more lock count
		if (iLockCount <= 0){
			bool bCanUnlock = true;
			// Keys at 0 stay in the dictionary, so every key is checked.
			foreach (int iCount in m_dLockCount.Values){
				if (iCount > 0){
					bCanUnlock = false;
					break;
				}
			}
			
			if (bCanUnlock){
				//unlock the input!
				m_bInputLocked = false;
			}
		}
	}
	
	/// <summary>
	/// Locks the input with default key, which is the single key that always default
	/// </summary>
	public void LockInput()
	{
		LockInput(DEFAUL_KEY);
	}
	
	/// <summary>
	/// Unlock the input with default key
	/// </summary>
	public void UnlockInput()
	{
		UnlockInput(DEFAUL_KEY);
	}
	
	public void UnlockInput(bool bForce)
	{
		UnlockInput(DEFAUL_KEY,bForce);
	}
	
	public void UnlockAll()
	{
		m_dLockCount.Clear();
		m_bInputLocked = false;
	}
	
	public bool IsInputLocked()
	{
		return m_bInputLocked;
	}
	
	
	public static bool HasInstance()
	{
		return (GetInstance() != null);
	}
	
	/// <summary>
	/// Linear scan on each call; returns the first UIRenrenorCamera in UICamera.list, or null.
	/// </summary>
	public static UIRenrenorCamera GetInstance()
	{
		for (int i = 0 ; i < list.size ; ++i){
			if (list[i] is UIRenrenorCamera){
				return (UIRenrenorCamera)list[i];
			}
		}
		return null;
	}
	
	public string DumpString()
	{
		System.Text.StringBuilder sbRtn = new System.Text.StringBuilder(string.Empty);
		sbRtn.AppendFormat("Key and LockCount:\n");
		foreach (KeyValuePair<string,int> pair in m_dLockCount){
			if (pair.Value > 0){
				sbRtn.AppendFormat("{0} x{1}\n",pair.Key,pair.Value);
			}
		}
		return sbRtn.ToString();
	}
}
