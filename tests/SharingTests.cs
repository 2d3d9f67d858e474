/*
 * Checks how drawings and the app are shared on Android. Each test starts a game, sometimes on a
 * phone set up with installed apps or a refused permission, presses the share buttons, and reads
 * the intents the host logs in Host.SdkLog. Shared files are checked on disk, either in the saving
 * folder or as a temporary jpg under the external path. The last tests check which social buttons
 * show for the installed apps, and the app's own Facebook share, which opens a web page instead
 * when the app is missing.
 */
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

public class SharingTests
{
    const string Facebook = "com.facebook.katana", Twitter = "com.twitter.android", Whatsapp = "com.whatsapp";

    // a filled page saved on leaving the canvas; its name
    static string SaveDrawing(string page = "ColoringPages/0")
    {
        Driver.Press("Coloring", "loadKleurplaatFromImage", page);
        Driver.Frames(5);
        Driver.Tap(198, 802);
        Driver.Press("WindowManager", "CanvasToIndex");
        Driver.Wait(3);
        return Coloring.Instance.Name;
    }

    static string LastIntent()
    {
        // The newest startActivity line, or null when nothing has been started; the tests where
        // sharing is refused rely on the null.
        return Host.SdkLog.LastOrDefault(l => l.StartsWith("Android: startActivity"));
    }

    [Fact]
    public void SharesADrawingFromTheGalleryAfterThePermission()
    {
        Game.Start(Game.PageWithBoxes());
        string name = SaveDrawing();
        // The share button on the first gallery thumbnail opens the gallery's share popup.
        Driver.Press("SavedDrawings/0:ColoringPageThumbnail", "ShareDrawing");
        Assert.Equal(PopupType.ShareFromGallery, PopupScreen.CurrentlyOpenPopup);
        // "all" goes to the chooser, after the file permission is asked and granted by the host.
        Driver.Press("SocialManager", "ShareImageFromGallery", "all");
        Assert.Contains("Android: permission 0 asked, PERMISSION_GRANTED", Host.SdkLog);
        string intent = LastIntent();
        Assert.Contains("act=android.intent.action.CHOOSER", intent);
        Assert.Contains("typ=image/jpeg", intent);
        // The intent points at the drawing's saved _share.png.
        Assert.Contains("uri=file://" + MonkeysPath.SavingDataPath + "/" + name + "_share.png", intent);
        Assert.Contains("TEXT=" + SettingsLocale.ShareMessage + SettingsTheme.AppHttpUrl, intent);
        Assert.True(File.Exists(Path.Combine(MonkeysPath.SavingDataPath, name + "_share.png")));
        Assert.Equal("", Game.Errors);
    }

    // the canvas's share popup shares the canvas as seen at zoom 1 (page lines and fills), written as the temp jpg
    [Fact]
    public void SharesTheCanvasAsDrawnFromItsPopup()
    {
        // Only Whatsapp is installed on this phone.
        Game.Start(Game.PageWithBoxes(), phone: () => Host.InstalledApps.Add(Whatsapp));
        Driver.Press("Coloring", "loadKleurplaatFromImage", "ColoringPages/0");
        Driver.Frames(5);
        Bounds page = Coloring.Instance.GetComponent<SpriteRenderer>().bounds;
        // A quarter of the page's width lies inside the left box and an eighth lies on its left
        // line, both at the page's vertical middle.
        Vector2 fill = new Vector2(page.min.x + page.size.x / 4, page.center.y), line = new Vector2(page.min.x + page.size.x / 8, page.center.y);
        // The fill comes before the pinch, so the shared picture must show it at its zoom-1 place.
        Driver.Tap(fill.x, fill.y);
        Driver.Pinch(360, 700, 100, 300);
        Driver.Press("PopupManager", "ShowSaveSharePopup", "true");
        Assert.Equal(PopupType.ShareDrawing, PopupScreen.CurrentlyOpenPopup);
        // All and Mail show without any app; Facebook and Twitter are hidden because they are not
        // installed; Whatsapp shows.
        Assert.Equal(new[] { true, false, true, false, true }, new[] { "All", "Facebook", "Mail", "Twitter", "Whatsapp" }
            .Select(b => Driver.Find("ShareDrawing/" + b).activeSelf));
        Vector3 zoom = ZoomContainer.Instance.transform.localScale;

        Driver.Press("SaveLoad", "ShareOnAndroid", "whatsapp");
        string jpg = MonkeysPath.ExternalPath + "/tempshare/Coloringpage.jpg";
        Assert.Contains("Android: permission 0 asked, PERMISSION_GRANTED", Host.SdkLog);
        Assert.StartsWith("Android: startActivity android.content.Intent { act=android.intent.action.SEND, typ=image/jpeg,", LastIntent());
        Assert.Contains("uri=file://" + jpg + " }", LastIntent());
        // Whatsapp mode sends straight to its package.
        Assert.EndsWith("TEXT=" + SettingsLocale.ShareMessage + SettingsTheme.AppHttpUrl + ", pkg=" + Whatsapp + " }", LastIntent());
        Assert.Equal(zoom, ZoomContainer.Instance.transform.localScale);
        Texture2D shared = new Texture2D(2, 2);
        shared.LoadImage(File.ReadAllBytes(jpg));
        // The picture covers only the canvas: screen width by canvas height.
        Assert.Equal((Screen.width, CanvasBackground.Instance.CanvasHeight), (shared.width, shared.height));
        int minY = (int)CanvasBackground.Instance.CanvasMinY;
        Color red = Driver.Find("ColorPanelContent/red").GetComponent<UnityEngine.UI.Image>().color;
        // Compares a colour with the shared pixel at a screen point shifted down by the canvas's
        // bottom. A summed channel difference under 0.15 lets JPEG's loss pass; red seen as (0.95,
        // 0.05, 0.02) differs by 0.12.
        System.Func<Color, Vector2, bool> near = (c, p) =>
        {
            Color seen = shared.GetPixel((int)p.x, (int)p.y - minY);
            return System.Math.Abs(c.r - seen.r) + System.Math.Abs(c.g - seen.g) + System.Math.Abs(c.b - seen.b) < 0.15f;
        };
        Assert.True(near(red, fill) && near(Color.black, line));

        // Mail goes through the chooser with a mail type.
        Driver.Press("SaveLoad", "ShareOnAndroid", "mail");
        Assert.Contains("act=android.intent.action.CHOOSER", LastIntent());
        Assert.Contains("typ=message/rfc822", LastIntent());
        Assert.Equal("", Game.Errors);
    }

    // each mode has its target: an app's package, or the chooser with a mail type; any other mode shares nothing
    [Fact]
    public void EachShareModeGoesToItsTarget()
    {
        Game.Start(Game.PageWithBoxes());
        SaveDrawing();
        Driver.Press("SavedDrawings/0:ColoringPageThumbnail", "ShareDrawing");
        // Each app mode paired with its package.
        foreach (string[] mode in new[] { new[] { "face", Facebook }, new[] { "twit", Twitter }, new[] { "whatsapp", Whatsapp } })
        {
            Driver.Press("SocialManager", "ShareImageFromGallery", mode[0]);
            Assert.StartsWith("Android: startActivity android.content.Intent { act=android.intent.action.SEND,", LastIntent());
            Assert.EndsWith(", pkg=" + mode[1] + " }", LastIntent());
        }
        Driver.Press("SocialManager", "ShareImageFromGallery", "mail");
        Assert.StartsWith("Android: startActivity android.content.Intent { act=android.intent.action.CHOOSER,", LastIntent());
        Assert.Contains("typ=message/rfc822", LastIntent());
        // The line count before "print" shows that an unknown mode logs nothing at all, neither an
        // intent nor a permission request.
        int lines = Host.SdkLog.Count;
        Driver.Press("SocialManager", "ShareImageFromGallery", "print");
        Assert.Equal(lines, Host.SdkLog.Count);
    }

    [Fact]
    public void RefusedPermissionSaysWhy()
    {
        // The phone refuses the permission.
        Game.Start(Game.PageWithBoxes(), phone: () => Host.PermissionDenied = true);
        SaveDrawing();
        Driver.Press("SavedDrawings/0:ColoringPageThumbnail", "ShareDrawing");
        Driver.Press("SocialManager", "ShareImageFromGallery", "all");
        // The gallery share shows a notification saying why.
        Assert.Equal(PopupType.Notification, PopupScreen.CurrentlyOpenPopup);
        Assert.Contains("need permission to access your files", Driver.Find("NotificationText").GetComponent<UnityEngine.UI.Text>().text);
        Driver.Press("PopupManager", "ClosePopup", "Notification");
        // The canvas's share path is refused in the same way.
        Driver.Press("SaveLoad", "ShareOnAndroid", "all");
        Assert.Equal(PopupType.Notification, PopupScreen.CurrentlyOpenPopup);
        Assert.Null(LastIntent());
    }

    // saved in the internal folder, the drawing is copied to external storage first and that copy is shared
    [Fact]
    public void DrawingSavedInternallyIsSharedFromACopy()
    {
        Game.Start(Game.PageWithBoxes());
        // The stored saving path points at the internal folder, and the restart reads it.
        PlayerPrefs.SetString("savingdatapath", MonkeysPath.InternalPath);
        Game.Restart();
        string name = SaveDrawing();
        Assert.True(File.Exists(Path.Combine(MonkeysPath.InternalPath, name + "_share.png")));
        Driver.Press("SavedDrawings/0:ColoringPageThumbnail", "ShareDrawing");
        // twice: the earlier copy is replaced
        Driver.Press("SocialManager", "ShareImageFromGallery", "all");
        Driver.Press("SocialManager", "ShareImageFromGallery", "all");
        string copy = MonkeysPath.ExternalPath + "/tempshare/Coloringpage.jpg";
        // The shared uri is the external copy, not the internal file.
        Assert.Contains("uri=file://" + copy, LastIntent());
        // The copy is byte for byte the saved picture, and the second share left that same
        // content.
        Assert.Equal(File.ReadAllBytes(Path.Combine(MonkeysPath.InternalPath, name + "_share.png")), File.ReadAllBytes(copy));
        Assert.Equal("", Game.Errors);
    }

    [Fact]
    public void SocialButtonsOnlyForInstalledApps()
    {
        // With no apps installed, all six buttons are hidden.
        Game.Start();
        SocialManager social = SocialManager.instance;
        GameObject[] buttons = { social.facebookButton, social.twitterButton, social.whatsappButton,
            social.galleryFacebookButton, social.galleryTwitterButton, social.galleryWhatsappButton };
        Assert.All(buttons, b => Assert.False(b.activeSelf));
        // Each Game.Start builds a new game, so SocialManager.instance is fetched again.
        Game.Start(phone: () => Host.InstalledApps.UnionWith(new[] { Facebook, Whatsapp }));
        social = SocialManager.instance;
        Assert.True(social.galleryFacebookButton.activeSelf);
        Assert.True(social.galleryWhatsappButton.activeSelf);
        Assert.True(social.whatsappButton.activeSelf);
        Assert.False(social.galleryTwitterButton.activeSelf);
        Assert.False(social.twitterButton.activeSelf);
    }

    // the index's Facebook button (when the settings list it) opens the popup, whose share is not asked again
    [Fact]
    public void SharesTheAppOnFacebook()
    {
        Game.Start(phone: () => Host.InstalledApps.Add(Facebook));
        // The settings list the Facebook button for the index, and SetIndexPromoButtons applies
        // them.
        SettingsIni.iniSettings.buttons_on_index = "facebook";
        WindowManager.instance.SetIndexPromoButtons();
        Assert.True(Driver.Find("IndexButtons/FacebookButton").activeSelf);
        Driver.Press("PopupManager", "ShowFacebookPopup", "true");
        Assert.Equal(PopupType.FacebookShareApp, PopupScreen.CurrentlyOpenPopup);
        Driver.Press("SocialManager", "ShareAppOnFacebook");
        // The app's link, with language and method, goes to Facebook's package as plain text.
        Assert.Equal("Android: startActivity android.content.Intent { act=android.intent.action.SEND, typ=text/plain, android.intent.extra.TEXT="
            + SettingsTheme.AppHttpUrl + "&lang=en&method=facebook, pkg=" + Facebook + " }", LastIntent());
        // Sharing closes the popup and hides the index button.
        Assert.Equal(PopupType.none, PopupScreen.CurrentlyOpenPopup);
        Assert.False(Driver.Find("IndexButtons/FacebookButton").activeSelf);
        // After a restart with Facebook still installed, the popup no longer opens: the share is
        // remembered.
        Game.Restart(() => Host.InstalledApps.Add(Facebook));
        Driver.Press("PopupManager", "ShowFacebookPopup", "true");
        Assert.Equal(PopupType.none, PopupScreen.CurrentlyOpenPopup);
        Assert.Equal("", Game.Errors);
    }

    [Fact]
    public void WithoutFacebookTheStudiosPageOpens()
    {
        Game.Start();
        // Without the Facebook app the popup does not open.
        Driver.Press("PopupManager", "ShowFacebookPopup", "true");
        Assert.Equal(PopupType.none, PopupScreen.CurrentlyOpenPopup);
        Driver.Press("SocialManager", "ShareAppOnFacebook");
        // The studio's Facebook page opens as a URL instead of an intent.
        Assert.Contains("OpenURL: http://www.facebook.com/sampleartstudio", Game.Log);
        Assert.Null(LastIntent());
    }
}
