// Placeholder, not outside code: the sound call the gameplay files make, until issue F brings
// 002_part/src/FXManager.cs into the build. Delete this file then (the two would clash).
using UnityEngine;

public class FXManager : MonoBehaviour
{
    public static AudioSource PlaySound(string sName, bool bLoop = false, bool bRandomPitch = true)
    {
        return null;
    }
}
