// Stand-in for the AdColony SDK (global AdColony component): an ad service, not rebuilt. Zones have
// videos only when a test made the "AdColony" network available (AdStandIn); a shown video reports
// the outcome the test chose through OnVideoFinished or OnV4VCResult.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdColony : MonoBehaviour
{
    public static Action<bool> OnVideoFinished;
    public static Action<bool, string, int> OnV4VCResult;

    private static readonly List<string> s_lZones = new List<string>();

    public static void Configure(string appVersion, string appId, params string[] zoneIds)
    {
        s_lZones.Clear();
        s_lZones.AddRange(zoneIds);
    }

    public static bool IsVideoAvailable(string zoneId)
    {
        return s_lZones.Contains(zoneId) && AdStandIn.IsAvailable(AdStandIn.ADCOLONY);
    }

    public static bool IsV4VCAvailable(string zoneId)
    {
        return IsVideoAvailable(zoneId);
    }

    public static bool ShowVideoAd(string zoneId)
    {
        if (!IsVideoAvailable(zoneId))
        {
            return false;
        }
        AdStandIn.Shown.Add(AdStandIn.ADCOLONY + ":" + zoneId);
        if (OnVideoFinished != null)
        {
            OnVideoFinished(AdStandIn.NextOutcome == AdStandIn.Outcome.Finished);
        }
        return true;
    }

    public static bool ShowV4VC(bool popup, string zoneId)
    {
        if (!IsV4VCAvailable(zoneId))
        {
            return false;
        }
        AdStandIn.Shown.Add(AdStandIn.ADCOLONY + ":" + zoneId);
        if (OnV4VCResult != null)
        {
            bool bFinished = AdStandIn.NextOutcome == AdStandIn.Outcome.Finished;
            OnV4VCResult(bFinished, bFinished ? "reward" : string.Empty, bFinished ? 1 : 0);
        }
        return true;
    }
}
