/*
 * Forwards NGUI click or press messages to GameManager.GUIButtonOK while enabled; the trigger
 * field decides whether a click, a press down or a release counts.
 */
using UnityEngine;

public class ForwardGuiButtonToGameManager : MonoBehaviour {

    public enum Trigger
    {
        OnClick,
        OnPress,
        OnRelease,
    }
    public Trigger trigger = Trigger.OnClick;

	void OnClick()
	{
		if( enabled && trigger==Trigger.OnClick)
			GameManager.GUIButtonOK();
    }
    void OnPress(bool isPressed)
    {
        if (enabled)
        {
            if (isPressed && trigger == Trigger.OnPress || !isPressed && trigger == Trigger.OnRelease)
                GameManager.GUIButtonOK();
        }
    }
}
