/*
 * Checks when promo popups appear. Settings writes promo values into PlayerPrefs, and the next
 * Game.Restart picks them up; other tests change SettingsIni.iniSettings in place, which takes
 * effect within the running scene. PlayerPrefs written between starts, such as the first-start and
 * last-promo seconds, are seen by the next restart. Each promo moment is driven in turn, from app
 * start, back to the index, an interstitial's close, an opened ad and back to the canvas, and the
 * open popup is read afterwards.
 */
using System;
using System.Collections.Generic;
using Player;
using UnityEngine;
using Xunit;

public class PromoTests
{
    // Promo settings as a settings update leaves them in PlayerPrefs, where SettingsIni reads them at the next starts.
    static void Settings(int startDelay, int startFreq, int minBeforeFirst, int minBetween)
    {
        PlayerPrefs.SetFloat("lastConfigUpdate", (float)DateTime.Now.ToOADate());
        PlayerPrefs.SetInt("configUpdate", 24000);
        PlayerPrefs.SetInt("start_delay", startDelay);
        PlayerPrefs.SetInt("start_freq", startFreq);
        PlayerPrefs.SetInt("min_seconds_before_first_promoscreen", minBeforeFirst);
        PlayerPrefs.SetInt("min_seconds_between_promoscreens", minBetween);
    }

    static int Now()
    {
        // Seconds since a fixed epoch, on the scale the tests write to firstStartSecond and
        // SecondsLastPromo; subtracting 301 puts a time just over 300 seconds in the past.
        return (int)(DateTime.Now - new DateTime(2015, 1, 1)).TotalSeconds;
    }

    /// <summary>
    /// Opening the first page and returning to the index triggers the back-to-index moment; the
    /// frames let the page load and the return finish.
    /// </summary>
    static void HomeFromAPage()
    {
        Driver.Press("Coloring", "loadKleurplaatFromImage", "ColoringPages/0");
        Driver.Frames(3);
        Driver.Press("WindowManager", "CanvasToIndex");
        Driver.Frames(2);
    }

    [Fact]
    public void ReviewAtAppStartRatesAndIsNotAskedAgain()
    {
        Game.Start();
        // Start delay 0, frequency 1 and -1 for both waits: the review promo shows at the very
        // next start.
        Settings(0, 1, -1, -1);
        Game.Restart();
        Assert.Equal(PopupType.Review, PopupScreen.CurrentlyOpenPopup);
        Assert.Equal("Do you like this app?", Driver.Find("Popups/Review/AskRateText").GetComponent<UnityEngine.UI.Text>().text);

        Driver.Press("PopupManager", "DoRate");
        // Rating opens this app's store page and closes the popup; after that neither the start
        // promo nor the index review button comes back.
        Assert.Contains("OpenURL: market://details?id=com.coloring.model", Game.Log);
        Assert.Equal(PopupType.none, PopupScreen.CurrentlyOpenPopup);
        Game.Restart();
        Assert.Equal(PopupType.none, PopupScreen.CurrentlyOpenPopup);
        Assert.False(Driver.Find("IndexButtons/ReviewButton").activeSelf);
        Assert.Equal("", Game.Errors);
    }

    [Fact]
    public void AppStartPromoAfterStartDelayEveryStartFreqStarts()
    {
        Game.Start();
        // Start delay 3, frequency 2: counting the first Game.Start as start 1, the loop's
        // restarts are starts 2 to 7 and the review shows only at 4 and 6.
        Settings(3, 2, -1, -1);
        List<int> shown = new List<int>();
        for (int start = 2; start <= 7; start++)
        {
            Game.Restart();
            if (PopupScreen.CurrentlyOpenPopup == PopupType.Review)
            {
                shown.Add(start);
            }
        }
        Assert.Equal(new[] { 4, 6 }, shown);
    }

    [Fact]
    public void PromosWaitForTheSecondsSinceTheFirstStartAndSinceTheLastPromo()
    {
        Game.Start();
        // Waits of 300 seconds since the first start and 180 since the last promo, so the restart
        // just after the first start shows nothing.
        Settings(0, 1, 300, 180);
        Game.Restart();
        Assert.Equal(PopupType.none, PopupScreen.CurrentlyOpenPopup);

        // Moving both times 301 seconds back lifts both waits. The review that then shows sets a
        // new last-promo time, so the next restart shows nothing until that time is moved 181
        // seconds back.
        PlayerPrefs.SetInt("firstStartSecond", Now() - 301);
        PlayerPrefs.SetInt("SecondsLastPromo", Now() - 301);
        Game.Restart();
        Assert.Equal(PopupType.Review, PopupScreen.CurrentlyOpenPopup);

        Game.Restart();
        Assert.Equal(PopupType.none, PopupScreen.CurrentlyOpenPopup);
        PlayerPrefs.SetInt("SecondsLastPromo", Now() - 181);
        Game.Restart();
        Assert.Equal(PopupType.Review, PopupScreen.CurrentlyOpenPopup);
    }

    [Fact]
    public void PromosBackToTheIndexAtInterstitialCloseAndBackFromAnOpenedAd()
    {
        Game.Start();
        // Changing the live settings object applies within this session, with no restart.
        IniSettings settings = SettingsIni.iniSettings;
        settings.min_seconds_before_first_promoscreen = -1;
        settings.min_seconds_between_promoscreens = -1;
        settings.popup_at_back_to_index = "SpecificApp";
        HomeFromAPage();
        // Back at the index an interstitial video is shown first, then the popup named in
        // popup_at_back_to_index.
        Assert.Contains("SuperAwesome: video 32826 shown", Host.SdkLog);
        Assert.Equal(PopupType.SpecificApp, PopupScreen.CurrentlyOpenPopup);
        Assert.Equal("com.example.mandala", Driver.Find("Popups/SpecificApp/SpecificAppIcon").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Driver.Press("PopupManager", "OpenSpecificAppUrl");
        // The opened store link carries a referrer that names the popup and this app's package.
        Assert.Contains("OpenURL: market://details?id=com.example.mandala&referrer=utm_source%3DSpecificAppPopup_com.coloring.model", Game.Log);
        Driver.Press("PopupManager", "ShowSpecificAppPopup", "false");

        // With a popup set for the interstitial's close, OtherApps is the one that opens on the
        // way back to the index.
        settings.popup_at_interstitial_close = "OtherApps";
        HomeFromAPage();
        Assert.Equal(PopupType.OtherApps, PopupScreen.CurrentlyOpenPopup);
        Driver.Press("PopupManager", "ShowMorePopup", "false");

        // With this ad network and the interstitial clicked, NoAdsPromo opens; closing it leaves
        // the index showing.
        settings.ad_networks = "admob";
        Host.ClickInterstitials = true;
        HomeFromAPage();
        Assert.Equal(PopupType.NoAdsPromo, PopupScreen.CurrentlyOpenPopup);
        Driver.Press("PopupManager", "ShowNoAdsPromoPopup", "false");
        Assert.Equal("index", WindowManager.instance.ActivePage);

        // a promo closed is not offered again in this session
        settings.popup_at_back_from_opened_ad = "NoAdsPromo,Review";
        Driver.Wait(41);
        Host.ClickBanner();
        Assert.Equal(PopupType.Review, PopupScreen.CurrentlyOpenPopup);
    }

    [Fact]
    public void LowMemoryNoFacebookAdsOffAndDontAskHoldPromosBack()
    {
        // With 512 of system memory, the review and FacebookShareApp promos are unavailable and
        // the review button is hidden.
        Game.Start(phone: () => SystemInfo.systemMemorySize = 512);
        PopupManager popups = PopupManager.instance;
        Assert.False(popups.IsPromoAvailable(PopupType.Review));
        Assert.False(popups.IsPromoAvailable(PopupType.FacebookShareApp));
        Assert.False(Driver.Find("IndexButtons/ReviewButton").activeSelf);

        Game.Start();
        popups = PopupManager.instance;
        // On the default phone, without the share app's package installed, ShowFacebookPopup opens
        // nothing.
        popups.ShowFacebookPopup(true);
        Assert.Equal(PopupType.none, PopupScreen.CurrentlyOpenPopup);
        // A package the app has no entry for makes the SpecificApp promo unavailable.
        SettingsIni.iniSettings.specific_app_packagename = "com.example.unknown";
        popups.SetSpecificAppPopup();
        Assert.False(popups.IsPromoAvailable(PopupType.SpecificApp));
        popups.ShowReviewPopup(true);
        // Don't-ask is remembered across the restart, and installing that package lets the share
        // popup open.
        Driver.Press("PopupManager", "DontAskReviewPopup");
        Game.Restart(() => Host.InstalledApps.Add("com.facebook.katana"));
        popups = PopupManager.instance;
        Assert.False(popups.IsPromoAvailable(PopupType.Review));
        popups.ShowFacebookPopup(true);
        Assert.Equal(PopupType.FacebookShareApp, PopupScreen.CurrentlyOpenPopup);
        popups.CloseAllPopups();

        // With no-ads set, the BackToCanvas moment leaves no popup open, even with a back-to-index
        // popup set and both waits off.
        Driver.Press("IapStore", "testSetNoAds");
        popups.ShowNoAdsPromoPopup(true);
        SettingsIni.iniSettings.popup_at_back_to_index = "SpecificApp";
        SettingsIni.iniSettings.min_seconds_before_first_promoscreen = -1;
        SettingsIni.iniSettings.min_seconds_between_promoscreens = -1;
        popups.handlePromoPopupMoment(PromoMoment.BackToCanvas);
        Assert.Equal(PopupType.none, PopupScreen.CurrentlyOpenPopup);
    }
}
