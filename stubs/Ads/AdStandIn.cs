// Test-side control shared by the ad SDK stand-ins (GoogleMobileAds, FyberPlugin, AdColony,
// UnityEngine.Advertisements); not part of any SDK. Every network answers "no ad available" until a
// test makes one available, and a shown ad ends with the outcome the test chose.
using System.Collections.Generic;

public static class AdStandIn
{
    public enum Outcome
    {
        Finished,
        Skipped,
        Failed,
    }

    public const string ADMOB = "Admob";
    public const string FYBER = "Fyber";
    public const string ADCOLONY = "AdColony";
    public const string UNITY_ADS = "UnityAds";

    private static readonly HashSet<string> s_lAvailable = new HashSet<string>();

    /// <summary>How the next shown ad of any network ends.</summary>
    public static Outcome NextOutcome = Outcome.Finished;

    /// <summary>Ads shown so far, as "network:zone".</summary>
    public static readonly List<string> Shown = new List<string>();

    public static void SetAvailable(string sNetwork, bool bAvailable)
    {
        if (bAvailable)
        {
            s_lAvailable.Add(sNetwork);
        }
        else
        {
            s_lAvailable.Remove(sNetwork);
        }
    }

    public static bool IsAvailable(string sNetwork)
    {
        return s_lAvailable.Contains(sNetwork);
    }

    public static void Reset()
    {
        s_lAvailable.Clear();
        Shown.Clear();
        NextOutcome = Outcome.Finished;
    }
}
