// Stand-in for the Google Mobile Ads (AdMob) plugin, GoogleMobileAds.Api: a banner that loads
// (OnAdLoaded on the next frame) and is shown, hidden or destroyed as plain state.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public int Width { get; private set; }
        public int Height { get; private set; }
        public AdSize(int width, int height) { Width = width; Height = height; }
    }

    public class AdRequest
    {
        AdRequest() { }
        public class Builder { public AdRequest Build() { return new AdRequest(); } }
    }

    public class AdFailedToLoadEventArgs : EventArgs { public string Message { get; set; } }

    public class BannerView
    {
        readonly string _adUnitId;
        public event EventHandler<EventArgs> OnAdLoaded = delegate { };
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad = delegate { };
        // Nothing clicks an ad here, so this never fires.
        public event EventHandler<EventArgs> OnAdOpening = delegate { };
        public event EventHandler<EventArgs> OnAdClosed = delegate { };

        bool _shown, _destroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            _adUnitId = adUnitId;
            Debug.Log("[AdMob] banner " + adUnitId + " " + adSize.Width + "x" + adSize.Height + " at " + position);
        }

        public void LoadAd(AdRequest request)
        {
            if (request == null) throw new ArgumentNullException("request");
            // Every load succeeds on the next frame, and OnAdFailedToLoad is never raised; the SDK
            // raises it when no ad can be loaded.
            Host.NextFrame(() =>
            {
                if (_destroyed) return;
                Debug.Log("[AdMob] banner " + _adUnitId + " loaded");
                OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public void Show() { _shown = !_destroyed; Debug.Log("[AdMob] banner " + (_shown ? "shown" : "destroyed, not shown")); }
        public void Hide() { if (_shown) Debug.Log("[AdMob] banner hidden"); _shown = false; }
        public void Destroy() { _shown = false; _destroyed = true; }
    }
}
