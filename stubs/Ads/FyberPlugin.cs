// Stand-in for the Fyber SDK (FyberPlugin): an ad service, not rebuilt. A request answers on the next
// frame through FyberCallback: AdAvailable only when a test made the "Fyber" network available
// (AdStandIn), else AdNotAvailable; a started ad reports the outcome the test chose through AdFinished.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FyberPlugin
{
    public enum AdFormat
    {
        REWARDED_VIDEO,
        INTERSTITIAL_VIDEO,
    }

    public class AdResult
    {
        public string Message { get; internal set; }
    }

    public class RequestError
    {
        public string Description { get; internal set; }

        public override string ToString()
        {
            return Description;
        }
    }

    public class Settings
    {
    }

    public static class FyberLogger
    {
        public static bool Enabled { get; private set; }

        public static void EnableLogging(bool shouldLog)
        {
            Enabled = shouldLog;
        }
    }

    public static class FyberCallback
    {
        public static event Action<string> NativeError;
        public static event Action<Ad> AdAvailable;
        public static event Action<AdFormat> AdNotAvailable;
        public static event Action<RequestError> RequestFail;
        public static event Action<AdResult> AdFinished;

        internal static void RaiseRequestAnswer(AdFormat eFormat)
        {
            if (!Fyber.Started)
            {
                if (RequestFail != null)
                {
                    RequestFail(new RequestError { Description = "SDK not started" });
                }
            }
            else if (AdStandIn.IsAvailable(AdStandIn.FYBER))
            {
                if (AdAvailable != null)
                {
                    AdAvailable(new Ad(eFormat));
                }
            }
            else if (AdNotAvailable != null)
            {
                AdNotAvailable(eFormat);
            }
        }

        internal static void RaiseAdFinished(AdResult pResult)
        {
            if (AdFinished != null)
            {
                AdFinished(pResult);
            }
        }
    }

    public class Ad
    {
        internal Ad(AdFormat eFormat)
        {
            AdFormat = eFormat;
        }

        public AdFormat AdFormat { get; private set; }

        public void Start()
        {
            AdStandIn.Shown.Add(AdStandIn.FYBER + ":" + AdFormat);
            // The ad ends at once, raising AdFinished before Start returns, with a message fixed
            // by NextOutcome; the SDK plays the video and reports only after it closes.
            string sMessage = AdStandIn.NextOutcome == AdStandIn.Outcome.Finished ? "CLOSE_FINISHED"
                : AdStandIn.NextOutcome == AdStandIn.Outcome.Skipped ? "CLOSE_ABORTED" : "ERROR";
            FyberCallback.RaiseAdFinished(new AdResult { Message = sMessage });
        }
    }

    public class Fyber
    {
        internal static bool Started;

        private Fyber()
        {
        }

        public static Fyber With(string appId)
        {
            return new Fyber();
        }

        public Fyber WithUserId(string userId)
        {
            return this;
        }

        public Fyber WithSecurityToken(string securityToken)
        {
            return this;
        }

        public Settings Start()
        {
            // Only a flag is set; the app id, user id and token are dropped, whereas the SDK
            // starts its native side with them.
            Started = true;
            return new Settings();
        }
    }

    /// <summary>Delivers request answers one frame later, as the native SDK answers asynchronously.</summary>
    internal class FyberRequestQueue : MonoBehaviour
    {
        private static FyberRequestQueue s_pInstance;
        private readonly List<AdFormat> m_lPending = new List<AdFormat>();

        internal static void Enqueue(AdFormat eFormat)
        {
            if (s_pInstance == null)
            {
                GameObject pObject = new GameObject("FyberRequestQueue");
                DontDestroyOnLoad(pObject);
                s_pInstance = pObject.AddComponent<FyberRequestQueue>();
            }
            s_pInstance.m_lPending.Add(eFormat);
        }

        private void Update()
        {
            AdFormat[] vPending = m_lPending.ToArray();
            m_lPending.Clear();
            foreach (AdFormat eFormat in vPending)
            {
                FyberCallback.RaiseRequestAnswer(eFormat);
            }
        }
    }

    public class RewardedVideoRequester
    {
        public static RewardedVideoRequester Create()
        {
            return new RewardedVideoRequester();
        }

        public RewardedVideoRequester NotifyUserOnCompletion(bool shouldNotifyUserOnCompletion)
        {
            // The flag is ignored here; in the SDK it decides whether the user is notified when
            // the video completes.
            return this;
        }

        public void Request()
        {
            FyberRequestQueue.Enqueue(AdFormat.REWARDED_VIDEO);
        }
    }

    public class InterstitialRequester
    {
        public static InterstitialRequester Create()
        {
            return new InterstitialRequester();
        }

        public void Request()
        {
            FyberRequestQueue.Enqueue(AdFormat.INTERSTITIAL_VIDEO);
        }
    }
}
