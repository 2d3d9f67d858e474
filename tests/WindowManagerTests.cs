/*
 * Checks page switching, the back key and the index promo buttons in the coloring app. Tests start
 * the game and open a page with boxes. They fill one box by tapping and then use the home or back
 * actions. Each test asserts which page is active, what was saved to the gallery, which ads or
 * popups appeared, and whether the app asked to quit.
 */
using System.IO;
using Player;
using UnityEngine;
using Xunit;

public class WindowManagerTests
{
    // the middle of the left box of Game.PageWithBoxes() on the default phone
    const int boxX = 198, boxY = 802;

    /// <summary>
    /// Opens the first coloring page, waits five frames for it to load, then taps the left box and
    /// waits two frames so the fill is applied.
    /// </summary>
    static void OpenPageAndFill()
    {
        Driver.Press("Coloring", "loadKleurplaatFromImage", "ColoringPages/0");
        Driver.Frames(5);
        Driver.Tap(boxX, boxY);
        Driver.Frames(2);
    }

    /// <summary>
    /// Returns the drawing name of the first child of SavedDrawings, which is the newest saved
    /// drawing.
    /// </summary>
    static string FirstInGallery()
    {
        return Driver.Find("SavedDrawings/0").GetComponent<ColoringPageThumbnail>().ColoringPageName;
    }

    static bool Shown(string name)
    {
        return Driver.Find("IndexButtons/" + name).activeSelf;
    }

    [Fact]
    public void HomeSavesTheDrawingShowsAnInterstitialAndReturnsToTheIndexWithTheDrawingFirst()
    {
        // With no saved drawings yet, the gallery button stays hidden.
        Game.Start(Game.PageWithBoxes());
        Assert.True(Driver.Find("GUIContainer/IndexPage").activeSelf);
        Assert.False(Driver.Find("GUIContainer/CanvasPage").activeSelf);
        Assert.Contains("screen New: Index", Game.Log);
        Assert.Equal(1, PlayerPrefs.GetInt("AllOpen"));
        Assert.False(Shown("GalleryButton"));

        OpenPageAndFill();
        Assert.Equal("canvas", WindowManager.instance.ActivePage);
        Assert.False(Driver.Find("GUIContainer/IndexPage").activeSelf);
        Driver.Press("WindowManager", "CanvasToIndex");
        Driver.Frames(2);

        // Going home from the canvas shows a video ad in the SDK log.
        Assert.Contains("SuperAwesome: video 32826 shown", Host.SdkLog);
        Assert.Equal("index", WindowManager.instance.ActivePage);
        Assert.True(Driver.Find("GUIContainer/IndexPage").activeSelf);
        Assert.False(Driver.Find("GUIContainer/CanvasPage").activeSelf);
        string name = Coloring.Instance.Name;
        // A saved drawing is named after its page name followed by an underscore.
        Assert.StartsWith(Driver.Find("ColoringPages/0").GetComponent<ColoringPageThumbnail>().ColoringPageName + "_", name);
        Assert.True(File.Exists(Path.Combine(Game.DataFolder, name + "_clean.png")));
        Assert.Equal(name, FirstInGallery());
        Assert.True(Shown("GalleryButton"));
        Assert.Equal(PopupType.none, PopupScreen.CurrentlyOpenPopup);
        Assert.Equal("", Game.Errors);
    }

    [Fact]
    public void WithAdsBoughtOffHomeGoesStraightToTheIndex()
    {
        // Adding the "noads" product before the start turns ads off.
        Game.Start(Game.PageWithBoxes(), null, () => Host.PaidProducts.Add("noads"));
        Assert.False(AdvertisingManager.Instance.ShowAds);
        OpenPageAndFill();
        // No frames are waited here, because without an ad the index is reached immediately.
        Driver.Press("WindowManager", "CanvasToIndex");

        Assert.Equal("index", WindowManager.instance.ActivePage);
        Assert.DoesNotContain(Host.SdkLog, l => l.Contains(" shown"));
        Assert.False(Shown("NoAdsButton"));
        Assert.Equal(Coloring.Instance.Name, FirstInGallery());
        Assert.Equal("", Game.Errors);
    }

    [Fact]
    public void HomeBeforeTheSimpleThemesGalleryHasLoadedListsTheDrawingOnce()
    {
        Game.Theme("isSimpleTheme", true);
        Game.Start(Game.PageWithBoxes());
        OpenPageAndFill();
        // Back is pressed before the simple theme's gallery has loaded, so the drawing must not be
        // added twice once loading finishes.
        Driver.Back();
        Assert.False(InitColoringpageIndex.instance.SavedDrawingsLoaded);
        Driver.Wait(2);
        Assert.Equal(1, Driver.Find("SavedDrawings").transform.childCount);
        Assert.Equal(Coloring.Instance.Name, FirstInGallery());
    }

    [Fact]
    public void BackOnTheIndexWithADueAppClosePromoOpensItAndItsCloseQuits()
    {
        Game.Start();
        // due at once: no waiting since the first start or the last promo
        SettingsIni.iniSettings.popup_at_app_close = "Review";
        SettingsIni.iniSettings.min_seconds_before_first_promoscreen = -1;
        SettingsIni.iniSettings.min_seconds_between_promoscreens = -1;
        // The first Back only opens the promo; the second Back closes it and then requests the
        // quit.
        Driver.Back();
        Assert.Equal(PopupType.Review, PopupScreen.CurrentlyOpenPopup);
        Assert.False(Host.QuitRequested);

        Driver.Back();
        Assert.Equal(PopupType.none, PopupScreen.CurrentlyOpenPopup);
        Assert.True(Host.QuitRequested);
        Assert.Equal("", Game.Errors);
    }

    [Fact]
    public void BackOnTheIndexWithNoPromoDueQuits()
    {
        Game.Start();
        Driver.Back();
        Assert.Equal(PopupType.none, PopupScreen.CurrentlyOpenPopup);
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void APopupOnTheCanvasClosesByTheBackKeyAndTheCanvasGoesOnThenBackLeavesIt()
    {
        Game.Start(Game.PageWithBoxes());
        Driver.Press("Coloring", "loadKleurplaatFromImage", "ColoringPages/0");
        Driver.Frames(5);
        Driver.Press("PopupManager", "ShowClearPopup", "true");
        Assert.Equal(PopupType.ClearDrawing, PopupScreen.CurrentlyOpenPopup);

        Driver.Back();
        Assert.Equal(PopupType.none, PopupScreen.CurrentlyOpenPopup);
        Assert.Equal("canvas", WindowManager.instance.ActivePage);
        // Closing the clear popup with Back leaves the drawing untouched, and tapping afterwards
        // still fills the box.
        Assert.Equal(new Color32(255, 255, 255, 255), Game.Pixel(boxX, boxY));
        Driver.Tap(boxX, boxY);
        Assert.Equal(new Color32(0xe5, 0x39, 0x35, 255), Game.Pixel(boxX, boxY));

        // Back on the canvas saves the drawing and returns to the index without quitting.
        Driver.Back();
        Assert.Equal("index", WindowManager.instance.ActivePage);
        Assert.Equal(Coloring.Instance.Name, FirstInGallery());
        Assert.False(Host.QuitRequested);
        Assert.Equal("", Game.Errors);
    }

    [Fact]
    public void PromoButtonsFollowButtonsOnIndexAndDropADeclinedOffer()
    {
        Game.Theme("isEbookAvailable", true);
        // The app is marked as installed before the start, so its promo button is enabled.
        Game.Start(null, null, () => Host.InstalledApps.Add("com.facebook.katana"));
        // the default list: Facebook's button (switched on as it is installed) and the e-book's (for sale) are not in it
        Assert.True(Ebook.Instance.EbookAvailableForPurchase);
        Assert.True(Shown("ReviewButton") && Shown("NoAdsButton") && Shown("MoreAppsButton"));
        Assert.False(Shown("FacebookButton") || Shown("EbookButton"));

        SettingsIni.iniSettings.buttons_on_index = "review,moreapps,facebook,ebook";
        // The buttons are set up again from the changed list, and NoAds disappears because it is
        // no longer listed.
        WindowManager.instance.SetIndexPromoButtons();
        Assert.True(Shown("ReviewButton") && Shown("MoreAppsButton") && Shown("FacebookButton") && Shown("EbookButton"));
        Assert.False(Shown("NoAdsButton"));

        Driver.Press("PopupManager", "ShowReviewPopup", "true");
        // Declining the review offer removes only the review button.
        Driver.Press("PopupManager", "DontAskReviewPopup");
        Assert.False(Shown("ReviewButton"));
        Assert.True(Shown("MoreAppsButton") && Shown("FacebookButton"));
        // the store finds the e-book bought
        Ebook.Instance.enableEbookBuyingOptions(false);
        Assert.False(Shown("EbookButton"));
        Assert.Equal("", Game.Errors);
    }
}
