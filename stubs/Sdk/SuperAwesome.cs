// Stands in for the SuperAwesome Unity plugin (banner, interstitial and video ads): loading always
// succeeds (adLoaded); play raises adShown, then adClosed for the full-screen ads; each is printed. The
// banner's load answers at once, so its size and place, set after load, are printed as they are set.
using System;
using System.Collections.Generic;

namespace SuperAwesome
{
    public enum SAEvent { adLoaded, adFailedToLoad, adShown, adFailedToShow, adClosed }

    public class SABannerAd
    {
        private Action<int, SAEvent> callback;
        private int placementId;

        public static SABannerAd createInstance()
        {
            return new SABannerAd();
        }

        public void setCallback(Action<int, SAEvent> value) { callback = value; }
        /// <summary>
        /// This and disableParentalGate do nothing in this stub, unlike the plugin, where they set
        /// the test-mode and parental-gate options used for the ads that follow.
        /// </summary>
        public void enableTestMode() { }
        public void disableParentalGate() { }
        public void setSize_728_90() { UnityEngine.Host.SdkPrint("SuperAwesome: banner " + placementId + " size 728x90"); }
        public void setSize_320_50() { UnityEngine.Host.SdkPrint("SuperAwesome: banner " + placementId + " size 320x50"); }
        public void setPositionBottom() { UnityEngine.Host.SdkPrint("SuperAwesome: banner " + placementId + " at bottom"); }

        public void load(int placementId)
        {
            this.placementId = placementId;
            UnityEngine.Host.SdkPrint("SuperAwesome: banner " + placementId + " loaded");
            raise(SAEvent.adLoaded);
        }

        public void play()
        {
            UnityEngine.Host.SdkPrint("SuperAwesome: banner " + placementId + " shown");
            raise(SAEvent.adShown);
        }

        public void close()
        {
            UnityEngine.Host.SdkPrint("SuperAwesome: banner " + placementId + " closed");
            raise(SAEvent.adClosed);
        }

        private void raise(SAEvent evt)
        {
            if (callback != null)
            {
                UnityEngine.Host.SdkCallback(() => callback(placementId, evt));
            }
        }
    }

    // The full-screen ad both SAInterstitialAd and SAVideoAd are made of.
    class SAFullscreenAd
    {
        internal Action<int, SAEvent> callback;
        private readonly string kind;
        private readonly HashSet<int> loaded = new HashSet<int>();

        internal SAFullscreenAd(string kind)
        {
            this.kind = kind;
        }

        internal void load(int placementId)
        {
            loaded.Add(placementId);
            UnityEngine.Host.SdkPrint("SuperAwesome: " + kind + " " + placementId + " loaded");
            raise(placementId, SAEvent.adLoaded);
        }

        internal bool hasAdAvailable(int placementId)
        {
            return loaded.Contains(placementId);
        }

        internal void play(int placementId)
        {
            if (!loaded.Remove(placementId))
            {
                UnityEngine.Host.SdkPrint("SuperAwesome: " + kind + " " + placementId + " not loaded, not shown");
                raise(placementId, SAEvent.adFailedToShow);
                return;
            }
            UnityEngine.Host.SdkPrint("SuperAwesome: " + kind + " " + placementId + " shown");
            raise(placementId, SAEvent.adShown);
            UnityEngine.Host.SdkPrint("SuperAwesome: " + kind + " " + placementId + " closed");
            raise(placementId, SAEvent.adClosed);
        }

        private void raise(int placementId, SAEvent evt)
        {
            if (callback != null)
            {
                UnityEngine.Host.SdkCallback(() => callback(placementId, evt));
            }
        }
    }

    public static class SAInterstitialAd
    {
        private static readonly SAFullscreenAd ad = new SAFullscreenAd("interstitial");

        public static void setCallback(Action<int, SAEvent> value) { ad.callback = value; }
        /// <summary>
        /// These four setters have empty bodies in this stub, unlike the plugin, where they set
        /// options for the ads that follow. The same holds for the matching SAVideoAd setters.
        /// </summary>
        public static void enableTestMode() { }
        public static void disableParentalGate() { }
        public static void enableBackButton() { }
        public static void setOrientationPortrait() { }
        public static void load(int placementId) { ad.load(placementId); }
        public static bool hasAdAvailable(int placementId) { return ad.hasAdAvailable(placementId); }
        public static void play(int placementId) { ad.play(placementId); }
    }

    public static class SAVideoAd
    {
        private static readonly SAFullscreenAd ad = new SAFullscreenAd("video");

        public static void setCallback(Action<int, SAEvent> value) { ad.callback = value; }
        public static void enableTestMode() { }
        public static void disableParentalGate() { }
        public static void enableBackButton() { }
        public static void setOrientationPortrait() { }
        public static void load(int placementId) { ad.load(placementId); }
        public static bool hasAdAvailable(int placementId) { return ad.hasAdAvailable(placementId); }
        public static void play(int placementId) { ad.play(placementId); }
    }
}
