// Stand-in for the rest of Google Mobile Ads (GoogleMobileAds.Api), an ad service: a banner's
// LoadAd raises its loaded event on a later frame; Show and Hide set whether it is on screen,
// which the host's scene listing prints.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) => Engine.Print("[ad] ads initialised");
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize("Banner");
        public static readonly AdSize MediumRectangle = new AdSize("MediumRectangle");
        public readonly string Name;
        AdSize(string name) { Name = name; }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class BannerView
    {
        static readonly List<BannerView> all = new List<BannerView>();
        static bool hooked;
        public static IReadOnlyList<BannerView> All => all;

        public event EventHandler<EventArgs> OnAdLoaded;
        /// <summary>
        /// Only OnAdLoaded is ever raised here, so a load never fails or opens, unlike the real
        /// SDK.
        /// </summary>
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        readonly AdSize size;
        readonly AdPosition position;
        int loadFrame = -1;
        public bool Loaded { get; private set; }
        bool shown = true;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            size = adSize;
            this.position = position;
            if (!hooked)
            {
                hooked = true;
                Engine.tickers.Add(_ => { foreach (BannerView b in all.ToArray()) b.Tick(); });
                Engine.resetters.Add(all.Clear);
            }
            all.Add(this);
        }

        /// <summary>
        /// The request is ignored; OnAdLoaded fires on the following frame's tick whatever the
        /// request holds.
        /// </summary>
        public void LoadAd(AdRequest request) => loadFrame = Engine.frame;

        void Tick()
        {
            if (loadFrame < 0 || Loaded || Engine.frame <= loadFrame) return;
            Loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show() => shown = true;
        public void Hide() => shown = false;

        public bool OnScreen => Loaded && shown;
        public override string ToString() => size.Name + " at " + position + ": " + (OnScreen ? "shown" : Loaded ? "hidden" : "loading");
    }
}
