// Stands in for the Google Mobile Ads (AdMob) Unity plugin: loading always succeeds, an interstitial
// shown opens and closes at once (clicked too while Host.ClickInterstitials), a banner loaded is on
// screen until hidden or destroyed (Host.ClickBanner clicks it). Every load and show is printed.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize("smart");

        private readonly string name;

        private AdSize(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public class AdRequest
    {
        public bool? TagForChildDirectedTreatment { get; private set; }

        public class Builder
        {
            private readonly AdRequest request = new AdRequest();

            public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment)
            {
                request.TagForChildDirectedTreatment = tagForChildDirectedTreatment;
                return this;
            }

            public AdRequest Build()
            {
                return request;
            }
        }
    }

    public abstract class AdView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        protected readonly string adUnitId;
        protected bool loaded;

        protected AdView(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        protected abstract string Kind { get; }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Print(request.TagForChildDirectedTreatment == true ? "loaded, child-directed" : "loaded");
            Loaded();
            // OnAdLoaded runs here before LoadAd returns, so a handler added after LoadAd misses
            // it. The plugin loads over the network and raises the event later.
            Raise(OnAdLoaded);
        }

        protected virtual void Loaded()
        {
        }

        protected void Print(string what)
        {
            UnityEngine.Host.SdkPrint("AdMob: " + Kind + " " + adUnitId + " " + what);
        }

        private void Raise(EventHandler<EventArgs> handler)
        {
            if (handler != null)
            {
                UnityEngine.Host.SdkCallback(() => handler(this, EventArgs.Empty));
            }
        }

        internal void RaiseClosed() { Raise(OnAdClosed); }
        internal void RaiseLeaving() { Raise(OnAdLeavingApplication); }
    }

    public class BannerView : AdView
    {
        internal static BannerView onScreen;

        private readonly AdSize size;
        private readonly AdPosition position;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) : base(adUnitId)
        {
            size = adSize;
            this.position = position;
        }

        protected override string Kind { get { return "banner"; } }

        protected override void Loaded()
        {
            Print("shown, " + size + " at " + position);
            onScreen = this;
        }

        public void Show()
        {
            if (loaded)
            {
                Print("shown");
                onScreen = this;
            }
        }

        public void Hide()
        {
            Print("hidden");
            if (onScreen == this)
            {
                onScreen = null;
            }
        }

        public void Destroy()
        {
            Print("destroyed");
            loaded = false;
            if (onScreen == this)
            {
                onScreen = null;
            }
        }
    }

    public class InterstitialAd : AdView
    {
        public InterstitialAd(string adUnitId) : base(adUnitId)
        {
        }

        protected override string Kind { get { return "interstitial"; } }

        public void Show()
        {
            if (!loaded)
            {
                Print("not loaded, not shown");
                return;
            }
            loaded = false;
            Print("shown");
            if (UnityEngine.Host.ClickInterstitials)
            {
                Print("clicked");
                RaiseLeaving();
            }
            Print("closed");
            // Show itself raises OnAdClosed before returning; with the plugin it comes only once
            // the user dismisses the ad.
            RaiseClosed();
        }
    }
}
