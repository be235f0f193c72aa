// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): an ad service, not rebuilt. A load
// fills only when a test made the "Admob" network available (AdStandIn), else it fails with "No fill";
// a shown ad reports the outcome the test chose through the events the code subscribes to.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    /// <summary>Load and show state shared by the three ad kinds.</summary>
    public abstract class StandInAd
    {
        protected bool m_bLoaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public bool IsLoaded()
        {
            return m_bLoaded;
        }

        protected void Load()
        {
            // Loads answer synchronously, before LoadAd returns; the SDK reports load results
            // later.
            m_bLoaded = AdStandIn.IsAvailable(AdStandIn.ADMOB);
            if (m_bLoaded)
            {
                if (OnAdLoaded != null)
                {
                    OnAdLoaded(this, EventArgs.Empty);
                }
            }
            else if (OnAdFailedToLoad != null)
            {
                OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
            }
        }

        protected void Close()
        {
            if (OnAdClosed != null)
            {
                OnAdClosed(this, EventArgs.Empty);
            }
        }
    }

    public class InterstitialAd : StandInAd
    {
        private readonly string m_sAdUnitId;

        public InterstitialAd(string adUnitId)
        {
            m_sAdUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Load();
        }

        public void Show()
        {
            if (m_bLoaded)
            {
                m_bLoaded = false;
                AdStandIn.Shown.Add(AdStandIn.ADMOB + ":" + m_sAdUnitId);
                // It closes at once without an opening event; in the SDK, OnAdClosed comes when
                // the user dismisses the ad.
                Close();
            }
        }

        public void Destroy()
        {
            m_bLoaded = false;
        }
    }

    public class RewardBasedVideoAd : StandInAd
    {
        public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();

        private string m_sAdUnitId;

        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            m_sAdUnitId = adUnitId;
            Load();
        }

        /// <summary>A finished video rewards before it closes; a skipped or failed one only closes.</summary>
        public void Show()
        {
            if (m_bLoaded)
            {
                m_bLoaded = false;
                AdStandIn.Shown.Add(AdStandIn.ADMOB + ":" + m_sAdUnitId);
                if (AdStandIn.NextOutcome == AdStandIn.Outcome.Finished && OnAdRewarded != null)
                {
                    // The type and amount are fixed here; the SDK gives those set for the ad unit.
                    OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });
                }
                Close();
            }
        }
    }

    public class BannerView : StandInAd
    {
        private readonly string m_sAdUnitId;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            // Size and position are dropped; the SDK places the banner with them.
            m_sAdUnitId = adUnitId;
        }

        public bool IsVisible { get; private set; }

        public void LoadAd(AdRequest request)
        {
            Load();
        }

        public void Show()
        {
            if (m_bLoaded)
            {
                AdStandIn.Shown.Add(AdStandIn.ADMOB + ":" + m_sAdUnitId);
                IsVisible = true;
            }
        }

        public void Hide()
        {
            IsVisible = false;
        }

        public void Destroy()
        {
            IsVisible = false;
            m_bLoaded = false;
        }
    }
}
