/*
 * Decides whether an ad event may be shown. It needs an ad system and a ready web service, loaded
 * ads if asked for, the player's segment tag for the event, and the ad system's own approval.
 */
using Solmevio.AdSystem;
using Solmevio.AdSystem.Config;
using Solmevio.PlayerSegmentSystem;

public class AdSystemHelper
{
    public static bool CanShowEvent(string sAdEventName, bool bCheckAvailability = false)
    {
        var pAdSystem = RenrenorDirect.AdSystem;

        if (pAdSystem != null && GameWebService.GetInstance().IsReady())
        {
            if (bCheckAvailability && !pAdSystem.AreAdsAvailable(sAdEventName))
            {
                return false;
            }

            string sSegment = pAdSystem.GetSegmentsFromEvent(sAdEventName);

            return PlayerSegmentSystem.HasTag(sSegment)
                && pAdSystem.CanShowEvent(sAdEventName, 1.0f);
        }

        return false;
    }
}
