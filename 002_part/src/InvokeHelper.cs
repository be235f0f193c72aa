using UnityEngine;

/// <summary>
/// Calls a named method of a component after a delay.
/// </summary>
public static class InvokeHelper
{
	public static void Invoke(MonoBehaviour pTarget, string sMethodName, float fDelay)
	{
		pTarget.Invoke(sMethodName, fDelay);
	}
}
