/*
 * Runs as a coroutine tree step that asks the player for a country only when needed. ExecuteStep
 * waits on SelectCountry, which reads CountryId from the Profile singleton; a value of zero or
 * less opens the country popup with its close button hidden, and the step waits each frame until
 * the popup is closed and no longer animating. A missing Profile logs an error and skips the
 * popup.
 */
using System.Collections.Generic;
using Solmevio.CoroutineTrees;
using System.Collections;
using System;
using Solmevio.Patterns;
using UnityEngine;

public class SelectCountryNode : BaseCoroutineNode {

    public override string[] InputContextVariables
    {
        get { return new string[0]; }
    }

    public override string NodeDescription
    {
        get { return "SelectCountryNode"; }
    }

    public override string[] OutputContextVariables
    {
        get { return new string[0]; }
    }

    protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
    {
        // Yielding on the nested coroutine keeps this step running until the popup is dismissed.
        yield return StartCoroutine(SelectCountry());
    }

    protected IEnumerator SelectCountry()
    {
        bool bForceSelectCountry = false;

        if (SingletonComponent<Profile>.GetInstance() != null)
        {
            int iCountry = SingletonComponent<Profile>.GetInstance().ProfileData.CountryId;
            if (iCountry <= 0)
            {
                bForceSelectCountry = true;
            }
        }
        else
        {
            Debug.LogError("Profile NOT FOUND! skipping select country... should have profile.");
        }

        if (bForceSelectCountry)
        {
            SelectCountryPopup pPopup = UIPopupManager.OpenPopup<SelectCountryPopup>();

            if (pPopup != null)
            {
                pPopup.SetCloseButtonVisible(false);
                while (pPopup.IsOpen() || pPopup.IsAnimating())
                {
                    yield return null;
                }
            }
        }
    }

}
