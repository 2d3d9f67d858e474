/*
 * Checks the no-ads purchase: each test sets what the store reports through Host before or between
 * starts, presses IapStore handlers through Driver, and reads AdvertisingManager, the no-ads
 * button and the SDK log. A purchase counts only when the product is in Host.PaidProducts. Once
 * bought, "noads" is stored as "yes" in PlayerPrefs, and NoAdsBought still holds after an offline
 * restart.
 */
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class IapTests
{
    static bool NoAdsButton()
    {
        return Driver.Find("IndexButtons/NoAdsButton").activeSelf;
    }

    [Fact]
    public void NoAdsUnpaidKeepsTheAdsPaidRemovesThemForGood()
    {
        Game.Start(phone: () => Host.Prices["noads"] = "€ 1,99");
        Assert.Equal("Price: € 1,99", Driver.Find("Popups/NoAds/PriceText").GetComponent<Text>().text);
        // An unpaid purchase is logged by the store; ads stay on and the index button stays
        // visible.
        Driver.Press("IapStore", "IndexNoAdsClicked");
        Assert.Contains("Store: purchase of noads not paid", Host.SdkLog);
        Assert.True(AdvertisingManager.Instance.ShowAds);
        Assert.True(NoAdsButton());

        Host.PaidProducts.Add("noads");
        Driver.Press("IapStore", "IndexNoAdsClicked");
        Assert.False(AdvertisingManager.Instance.ShowAds);
        Assert.False(NoAdsButton());
        // Buying also closes the banner already on screen.
        Assert.Contains("SuperAwesome: banner 30139 closed", Host.SdkLog);
        Driver.Press("Coloring", "loadKleurplaatFromImage", "ColoringPages/0");
        Driver.Frames(3);
        Driver.Press("WindowManager", "CanvasToIndex");
        Assert.Equal("index", WindowManager.instance.ActivePage);
        // After the purchase, going from a page back to the index logs no shown line except banner
        // ones.
        Assert.DoesNotContain(Host.SdkLog, l => l.EndsWith(" shown") && !l.Contains("banner"));

        // the store still knows the purchase after a restart
        Game.Restart(() => Host.PaidProducts.Add("noads"));
        // The restart reports the product owned again, so from this start on no banner line is
        // logged at all.
        Assert.False(AdvertisingManager.Instance.ShowAds);
        Assert.False(NoAdsButton());
        Assert.DoesNotContain(Host.SdkLog, l => l.Contains(" banner "));
        Assert.Equal("", Game.Errors);
    }

    [Fact]
    public void APurchaseIsRestoredFromTheStoreAndRememberedOffline()
    {
        Game.Start(phone: () => Host.PaidProducts.Add("noads"));
        Assert.False(AdvertisingManager.Instance.ShowAds);
        // With ads off, the index page's bottom offset is -90.
        Assert.Equal(-90, Driver.Find("IndexPage").GetComponent<RectTransform>().offsetMin.y);
        Assert.Equal("yes", PlayerPrefs.GetString("noads"));

        // With the network off, the flag kept in PlayerPrefs alone makes NoAdsBought true.
        Game.Restart(() => Application.internetReachability = NetworkReachability.NotReachable);
        Assert.True(Singleton<IapStore>.Instance.NoAdsBought);
    }

    [Fact]
    public void SimpleThemeAsksInAPopupFirst()
    {
        // In the simple theme the index button opens the NoAds popup instead of buying;
        // PurchaseNoAds then buys and closes it.
        Game.Theme("isSimpleTheme", true);
        Game.Start();
        Driver.Press("IapStore", "IndexNoAdsClicked");
        Assert.Equal(PopupType.NoAds, PopupScreen.CurrentlyOpenPopup);
        Host.PaidProducts.Add("noads");
        Driver.Press("IapStore", "PurchaseNoAds");
        Assert.Equal(PopupType.none, PopupScreen.CurrentlyOpenPopup);
        Assert.False(NoAdsButton());
    }
}
