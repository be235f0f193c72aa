// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): an ad service, not rebuilt. A placement
// is ready only when a test made the "UnityAds" network available (AdStandIn); Show reports the
// outcome the test chose through the ShowOptions callback.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>The engine starts the SDK itself when the project enables the service.</summary>
        public static bool isInitialized
        {
            get { return true; }
        }

        public static bool isShowing { get; private set; }

        public static bool IsReady(string placementId)
        {
            return AdStandIn.IsAvailable(AdStandIn.UNITY_ADS);
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult eResult = ShowResult.Failed;
            if (IsReady(placementId))
            {
                AdStandIn.Shown.Add(AdStandIn.UNITY_ADS + ":" + placementId);
                isShowing = true;
                eResult = AdStandIn.NextOutcome == AdStandIn.Outcome.Finished ? ShowResult.Finished
                    : AdStandIn.NextOutcome == AdStandIn.Outcome.Skipped ? ShowResult.Skipped : ShowResult.Failed;
                isShowing = false;
            }
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(eResult);
            }
        }
    }
}
