// Stands in for nothing of Unity's own: the host's knobs and records for the SDK stand-ins in this folder
// (store prices and paid products, ad clicks, scheduled notifications, the lines the SDKs printed).
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Localized price string per product id; a product not listed gets "".</summary>
        public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();

        /// <summary>Product ids whose purchase goes through; only test code adds to it.</summary>
        public static readonly HashSet<string> PaidProducts = new HashSet<string>();

        /// <summary>Notifications scheduled and not yet cancelled or cleared.</summary>
        public static readonly List<Area730.Notifications.Notification> Notifications = new List<Area730.Notifications.Notification>();

        /// <summary>Every line the SDK stand-ins printed since the last Reset.</summary>
        public static readonly List<string> SdkLog = new List<string>();

        /// <summary>When true, an AdMob interstitial being shown is also clicked (it leaves the application).</summary>
        public static bool ClickInterstitials;

        /// <summary>Clicks the AdMob banner on screen, if there is one.</summary>
        public static void ClickBanner()
        {
            GoogleMobileAds.Api.BannerView banner = GoogleMobileAds.Api.BannerView.onScreen;
            if (banner == null)
            {
                SdkPrint("AdMob: no banner on screen to click");
                return;
            }
            SdkPrint("AdMob: banner clicked");
            banner.RaiseLeaving();
        }

        // The real SDKs call back later from their own loop, so an exception in a callback is printed and
        // never reaches the script that made the call.
        internal static void SdkCallback(System.Action callback)
        {
            try
            {
                callback();
            }
            catch (System.Exception e)
            {
                System.Console.Error.WriteLine(e);
            }
        }

        internal static void SdkPrint(string line)
        {
            SdkLog.Add(line);
            Debug.Log(line);
        }

        // Host.Reset also forgets what the SDKs did.
        static partial void ResetSdks()
        {
            Notifications.Clear();
            SdkLog.Clear();
            GoogleMobileAds.Api.BannerView.onScreen = null;
        }
    }
}
