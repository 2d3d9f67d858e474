/*
 * Checks the game's ad handling by driving it with Driver presses and waits, then reading the
 * lines Host.SdkLog records for each ad call. HomeFromAPage makes one trip from a coloring page
 * back to the index, and the first test counts interstitials after each such trip. Shown counts
 * log lines over the whole run, so every expected count is cumulative. The tests cover the network
 * order, AppLovin's timing under the ad_networks and seconds settings, banner size, the banner
 * swap and hiding under popups, and the layout when no banner or no ads apply.
 */
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

public class AdsTests
{
    static void HomeFromAPage()
    {
        Driver.Press("Coloring", "loadKleurplaatFromImage", "ColoringPages/0");
        Driver.Frames(3);
        Driver.Press("WindowManager", "CanvasToIndex");
        Driver.Frames(2);
        Assert.Equal("index", WindowManager.instance.ActivePage);
    }

    /// <summary>
    /// Matches whole lines only, so a shorter text does not count a longer line such as the AdMob
    /// banner's "shown, smart at Bottom".
    /// </summary>
    static int Shown(string line)
    {
        return Host.SdkLog.Count(l => l == line);
    }

    /// <summary>
    /// offsetMin.y is the rect's bottom edge relative to its anchors: 90 means lifted over a
    /// 90-high banner, and -90 means pushed down past it.
    /// </summary>
    static float Bottom(string path)
    {
        return Driver.Find(path).GetComponent<RectTransform>().offsetMin.y;
    }

    [Fact]
    public void BannerAndInterstitialsInAdNetworksOrderEachBackToTheIndex()
    {
        Game.Start();
        Assert.Contains("SuperAwesome: banner 30139 shown", Host.SdkLog);
        Assert.Equal(90, AdvertisingManager.Instance.GetBannerHeight());
        // The GUI container is raised by exactly the banner height.
        Assert.Equal(90, Bottom("GUIContainer"));

        // The first return plays the video format, and the second plays the interstitial format.
        HomeFromAPage();
        Assert.Equal(1, Shown("SuperAwesome: video 32826 shown"));
        HomeFromAPage();
        Assert.Equal(1, Shown("SuperAwesome: interstitial 30141 shown"));
        // each SuperAwesome format once; AppLovin not before seconds_before_first_video_ad (60 s)
        HomeFromAPage();
        // On the third return both formats have been used and AppLovin's 60 s have not passed, so
        // AdMob takes it.
        Assert.Equal(1, Shown("AdMob: interstitial YOUR_ADMOB_INTERSTITIAL_ID shown"));
        Assert.Equal(0, Shown("AppLovin: interstitial shown"));
        Driver.Wait(60);
        HomeFromAPage();
        Assert.Equal(1, Shown("AppLovin: interstitial shown"));
        // After 60 s AppLovin plays and the video count is still 1, so the video format is not
        // repeated.
        Assert.Equal(1, Shown("SuperAwesome: video 32826 shown"));
        Assert.False(AdvertisingManager.Instance.BusyWithInterstitial);
        Assert.Equal("", Game.Errors);
    }

    [Fact]
    public void AppLovinWaitsItsSecondsAndAdMobTakesTheRest()
    {
        Game.Start();
        AdvertisingManager ads = AdvertisingManager.Instance;
        SettingsIni.iniSettings.ad_networks = "applovin, admob";
        SettingsIni.iniSettings.seconds_before_first_video_ad = 2;
        SettingsIni.iniSettings.seconds_between_video_ads = 4;
        // Trace with 2 s before the first ad and 4 s between ads: at t=0 AdMob plays (too early
        // for AppLovin), at t=2 AppLovin, at t=5 AdMob (3 s since AppLovin), and at t=6.5 AppLovin
        // (4.5 s since).
        ads.ShowInterstitial();
        Driver.Wait(2);
        ads.ShowInterstitial();
        Driver.Wait(3);
        ads.ShowInterstitial();
        Assert.Equal(1, Shown("AppLovin: interstitial shown"));
        Assert.Equal(2, Shown("AdMob: interstitial YOUR_ADMOB_INTERSTITIAL_ID shown"));
        Driver.Wait(1.5f);
        ads.ShowInterstitial();
        Assert.Equal(2, Shown("AppLovin: interstitial shown"));

        // a name that is no network ends the list; an empty list or none goes to AdMob at once
        foreach (string networks in new[] { "bogus,applovin", "", null })
        {
            // The 5 s wait puts AppLovin's interval behind each pass, so only the network list
            // decides: AppLovin stays at 2 and AdMob rises from 2 to 5.
            Driver.Wait(5);
            SettingsIni.iniSettings.ad_networks = networks;
            ads.ShowInterstitial();
        }
        Assert.Equal(2, Shown("AppLovin: interstitial shown"));
        Assert.Equal(5, Shown("AdMob: interstitial YOUR_ADMOB_INTERSTITIAL_ID shown"));
    }

    [Fact]
    public void BannerBySizeSwappedForAdMobAfter40SecondsAndHiddenUnderPopups()
    {
        Game.Start(phone: () => { Screen.width = 1080; Screen.height = 1920; Screen.dpi = 480; });
        Assert.Contains("SuperAwesome: banner 30140 size 728x90", Host.SdkLog);
        Assert.Equal(90, Bottom("GUIContainer"));
        Driver.Wait(40);
        Assert.Contains("SuperAwesome: banner 30140 closed", Host.SdkLog);
        Assert.Contains("AdMob: banner YOUR_ADMOB_BANNER_ID shown, smart at Bottom", Host.SdkLog);

        Driver.Press("PopupManager", "ShowClearPopup", "true");
        Assert.Equal("AdMob: banner YOUR_ADMOB_BANNER_ID hidden", Host.SdkLog.Last());
        Driver.Press("PopupManager", "ShowClearPopup", "false");
        Assert.Equal("AdMob: banner YOUR_ADMOB_BANNER_ID shown", Host.SdkLog.Last());

        // a tablet's banner keeps 90 dp, in thousandths of the screen height; no dpi known, 100
        Screen.width = 1600;
        Screen.height = 2560;
        Screen.dpi = 160;
        Assert.Equal(40, AdvertisingManager.Instance.GetBannerHeight());
        Screen.dpi = 0;
        Assert.Equal(100, AdvertisingManager.Instance.GetBannerHeight());
    }

    [Fact]
    public void OfflineNoAdsAndTheLayoutDropsBack()
    {
        Game.Start(phone: () => Application.internetReachability = NetworkReachability.NotReachable);
        Assert.Empty(Host.SdkLog.Where(l => l.Contains("banner") || l.Contains("interstitial") || l.Contains("video")));
        Assert.Equal(-90, Bottom("IndexPage"));
        Assert.Equal(-90, Bottom("PopupContainer"));
        Assert.False(Driver.Find("UI/Background").activeSelf);
        HomeFromAPage();
        Assert.Empty(Host.SdkLog.Where(l => l.Contains("interstitial")));

        // banners off in the theme: no banner plays, the layout drops back once, and a later no-ads purchase keeps it there
        Game.Theme("showBanner", false);
        Game.Start();
        Assert.Empty(Host.SdkLog.Where(l => l.Contains("banner")));
        Assert.Equal(-90, Bottom("IndexPage"));
        Driver.Press("Coloring", "loadKleurplaatFromImage", "ColoringPages/0");
        Driver.Frames(3);
        RectTransform functionBar = Driver.Find("FunctionBar").GetComponent<RectTransform>();
        float bottom = functionBar.offsetMin.y;
        Driver.Press("WindowManager", "CanvasToIndex");
        Host.PaidProducts.Add("noads");
        Driver.Press("IapStore", "IndexNoAdsClicked");
        Assert.True(Singleton<IapStore>.Instance.NoAdsBought);
        Assert.Equal(bottom, functionBar.offsetMin.y);
        Assert.Equal(-90, Bottom("IndexPage"));
    }
}
