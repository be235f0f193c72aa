/*
 * Plays the attached UITweener forward from its start whenever the object is enabled, and backward
 * when FadeOut is called. Played turns false when an enabled object finds a tween, and true on
 * FadeOut or when the object is disabled.
 */
using UnityEngine;

//-------------------------------
// Class ChangeImageAnimation
//-------------------------------
/// <summary>
/// This script will place an animation on the image change.
/// </summary>
public class ChangeImageAnimation : MonoBehaviour
{
	//-------------------------------
    // Fields
    bool played = false;
	
    UITweener tween;
    
    //-------------------------------
    // Properties
    public bool Played
    {
        get { return played; }
        set { played = value;  }
    }
    //-------------------------------
    // Methods
	void OnEnable()
    {
        tween = GetComponent<UITweener>();
        if (!tween)
            return;

        played = false;
        tween.enabled = true;
        tween.ResetToBeginning();
        tween.Play(true);
    }

    void OnDisable()
    {
        played = true;
    }

    public void FadeOut()
    {
        if (!tween)
            return;
        played = true;
        tween.Play(false);
    }
}
