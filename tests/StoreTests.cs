/*
 * Tests the coloring page store of the limited-experience theme. Credits are given at start, spent
 * once per locked page, bought, or earned by a Facebook share, and the store or a notice shows
 * when a page can't be opened. StartLimited starts once to store the settings as prefs, then
 * restarts so the game runs with them; Game.Theme is set again before each restart. A lock's
 * colour shows its state: highlighted while no credit is left, plain when one is.
 */
using System;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// The two lock tints, compared exactly.
    /// </summary>
    static readonly Color32 highlighted = new Color32(0xe5, 0x39, 0x35, 255), plain = new Color32(0x61, 0x61, 0x61, 255);

    // The limited-experience theme, first decision on a phone in the language given, with the settings service's
    // languages_limited_experience, credits_available_at_start and offer_facebook_buy_option stored.
    static void StartLimited(int credits, Action phone = null, int facebookOption = 0)
    {
        Game.Theme("offerLimitedExperience", true);
        Game.Start();
        // lastConfigUpdate is stored as the current time, as an OLE date.
        PlayerPrefs.SetFloat("lastConfigUpdate", (float)DateTime.Now.ToOADate());
        PlayerPrefs.SetString("languages_limited_experience", "dutch,english");
        PlayerPrefs.SetInt("credits_available_at_start", credits);
        PlayerPrefs.SetInt("offer_facebook_buy_option", facebookOption);
        // AllOpen is removed so that no earlier unlocking carries over.
        PlayerPrefs.DeleteKey("AllOpen");
        Game.Theme("offerLimitedExperience", true);
        Game.Restart(phone);
    }

    static string Text(string path)
    {
        return Driver.Find(path).GetComponent<Text>().text;
    }

    static Color32 Lock(int page)
    {
        return Driver.Find("ColoringPages/" + page + "/lock").GetComponent<Image>().color;
    }

    static void Open(int page)
    {
        Driver.Press("Coloring", "loadKleurplaatFromImage", "ColoringPages/" + page);
        Driver.Wait(3);
    }

    [Fact]
    public void ALockedPageSpendsItsCreditsOnceAndTheStoreOpensWhenShort()
    {
        StartLimited(1);
        Assert.Equal(PopupType.ColoringPageStoreExplain, PopupScreen.CurrentlyOpenPopup);
        // The double space is part of the shown text.
        Assert.Contains("We give  1 coloring pages for free.", Text("ExplainText"));
        // Back closes the explain popup.
        Driver.Back();
        Assert.Equal("1", Text("CoinsCounter/CreditCount"));
        Assert.True(Driver.Find("ColoringPages/0/lock").activeSelf);

        // Opening a locked page with a credit goes to the canvas and spends the credit.
        Open(0);
        Assert.Equal("canvas", WindowManager.instance.ActivePage);
        Driver.Press("WindowManager", "CanvasToIndex");
        Driver.Wait(3);
        Assert.Equal("0", Text("CoinsCounter/CreditCount"));
        Assert.Equal("lock_unlocked", Driver.Find("ColoringPages/0/lock").GetComponent<Image>().sprite.name);
        // With no credit left, the next locked page's lock is highlighted.
        Assert.Equal(highlighted, Lock(1));

        // Without credits the store opens and the index stays.
        Open(1);
        Assert.Equal("index", WindowManager.instance.ActivePage);
        Assert.Equal(PopupType.ColoringPageStore, PopupScreen.CurrentlyOpenPopup);

        Game.Theme("offerLimitedExperience", true);
        Game.Restart();
        // The explain popup shows only on the first start.
        Assert.Equal(PopupType.none, PopupScreen.CurrentlyOpenPopup);
        Assert.Equal("0", Text("CoinsCounter/CreditCount"));
        // A page once opened stays open without a credit.
        Open(0);
        Assert.Equal("canvas", WindowManager.instance.ActivePage);
        Assert.Equal("", Game.Errors);
    }

    [Fact]
    public void OtherLanguagesAndOfflineShortageGetNoStore()
    {
        // German is not among the limited-experience languages, so all pages are open, with no
        // counter and no locks.
        StartLimited(1, () => Application.systemLanguage = SystemLanguage.German);
        Assert.True(ColoringPageStore.Instance.AllOpen);
        Assert.False(Driver.Find("IndexPage/CoinsCounter").activeSelf);
        Assert.False(Driver.Find("ColoringPages/0/lock").activeSelf);

        // Offline and with no credits, a locked page shows a notice instead of the store.
        StartLimited(0, () => Application.internetReachability = NetworkReachability.NotReachable);
        Assert.Equal(highlighted, Lock(0));
        Open(0);
        Assert.Equal("index", WindowManager.instance.ActivePage);
        Assert.Equal("Please connect to the internet for unlocking extra coloring pages..", Text("NotificationText"));
        Assert.Equal(PopupType.Notification, PopupScreen.CurrentlyOpenPopup);
    }

    [Fact]
    public void PurchasesChangeNothingUnpaidAndAddCreditsOrOpenAllWhenPaid()
    {
        StartLimited(0, () => Host.Prices["10coloringpages"] = "€1,99");
        Open(0);
        Assert.Equal("€1,99", Text("Price10Pages"));
        // Neither purchase is paid on the host, so nothing changes.
        ColoringPageStore.Instance.buyProduct("10coloringpages");
        ColoringPageStore.Instance.buyProduct("unlockall");
        Assert.Equal(0, ColoringPageStore.Instance.NoOfCreditsAvailable);
        Assert.False(ColoringPageStore.Instance.AllOpen);
        Assert.False(IapStore.Instance.NoAdsBought);

        Host.PaidProducts.Add("10coloringpages");
        ColoringPageStore.Instance.buyProduct("10coloringpages");
        Driver.Wait(1);
        // Ten pages add ten credits and also count as no ads.
        Assert.Equal("10", Text("CoinsCounter/CreditCount"));
        Assert.Equal(plain, Lock(0));
        Assert.True(IapStore.Instance.NoAdsBought);

        Host.PaidProducts.Add("unlockall");
        ColoringPageStore.Instance.buyProduct("unlockall");
        Assert.False(Driver.Find("IndexPage/CoinsCounter").activeSelf);
        Assert.False(Driver.Find("ColoringPages/0/lock").activeSelf);

        // bought elsewhere: the store's connect opens all
        StartLimited(0, () => Host.PaidProducts.Add("unlockall"));
        Assert.True(ColoringPageStore.Instance.AllOpen);
        Assert.False(Driver.Find("ColoringPages/0/lock").activeSelf);
    }

    [Fact]
    public void AFacebookShareGivesACreditOnce()
    {
        // Facebook option 1, with Facebook installed.
        StartLimited(0, () => Host.InstalledApps.Add("com.facebook.katana"), 1);
        GameObject facebook = Driver.Find("Popups/ColoringPageStore/FacebookStoreButton"), noads = Driver.Find("Popups/ColoringPageStore/NoAdsStoreButton");
        Assert.True(facebook.activeSelf);
        Assert.False(noads.activeSelf);
        ColoringPageStore.Instance.ShareAppOnFacebook();
        Assert.Contains("pkg=com.facebook.katana", Game.Log);
        // The credit arrives after a delay, which 2.3 seconds cover.
        Driver.Wait(2.3f);
        Assert.Equal("1", Text("CoinsCounter/CreditCount"));
        Assert.Equal(plain, Lock(0));
        // The Facebook button gives way to no ads.
        Assert.False(facebook.activeSelf);
        Assert.True(noads.activeSelf);

        Game.Theme("offerLimitedExperience", true);
        Game.Restart(() => Host.InstalledApps.Add("com.facebook.katana"));
        // It stays hidden after a restart, so the credit is given once.
        Assert.False(Driver.Find("Popups/ColoringPageStore/FacebookStoreButton").activeSelf);
    }

    [Fact]
    public void TheCreditCounterCountsUpToBoughtPagesAndDownForASpentCredit()
    {
        StartLimited(2, () => Host.PaidProducts.Add("10coloringpages"));
        Text count = Driver.Find("CoinsCounter/CreditCount").GetComponent<Text>();
        string seen = "", last = null;
        // Watches the counter for 90 frames and appends its text each time it changes: with last
        // "2" and text "3", it adds " 3".
        Action watch = () =>
        {
            for (int frame = 0; frame < 90; frame++, Driver.Frames(1))
            {
                seen += count.text != last ? " " + (last = count.text) : "";
            }
        };
        ColoringPageStore.Instance.buyProduct("10coloringpages");
        watch();
        Driver.Press("Coloring", "loadKleurplaatFromImage", "ColoringPages/0");
        seen += " |";
        watch();
        // Starting at 2, the purchase counts up one step at a time to 12, then opening page 0
        // spends one, leaving 11.
        Assert.Equal(" 2 3 4 5 6 7 8 9 10 11 12 | 11", seen);
    }
}
