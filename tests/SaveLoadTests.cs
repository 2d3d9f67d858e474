/*
 * Drives the game with Driver presses, taps and waits, then checks the saving folder, the
 * gallery's thumbnails and rendered pixels. Together these show that leaving a touched canvas
 * saves four files named after the page plus a timestamp, and that reopening the drawing restores
 * its picture and stamps. Saved pictures start at the canvas's bottom edge, so a screen y is
 * shifted down by canvasMinY before it is read from them. The helpers that open, fill and leave a
 * page wait a fixed number of frames or seconds after each step before the next step reads its
 * results.
 */
using System;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaveLoadTests
{
    // on the default phone (the canvas from y 325 up): the middles of Game.PageWithBoxes()'s boxes, a point of the left box's left line
    const int leftX = 198, rightX = 522, boxY = 802, lineX = 118, canvasMinY = 325;
    /// <summary>
    /// A saved name must end in six two-digit groups, each after an underscore; the tests put "^"
    /// and a page name in front of it.
    /// </summary>
    const string timestamp = @"_\d\d_\d\d_\d\d_\d\d_\d\d_\d\d$";

    /// <summary>
    /// Loose colour classes, so that blended pixels still count: red needs r above 200 with g and b
    /// under 100, Blue checks only b and r and leaves g free, and White needs all three channels at
    /// exactly 255.
    /// </summary>
    static bool Red(Color32 c)
    {
        return c.r > 200 && c.g < 100 && c.b < 100;
    }

    static bool Blue(Color32 c)
    {
        return c.b > 200 && c.r < 100;
    }

    static bool White(Color32 c)
    {
        return c.r == 255 && c.g == 255 && c.b == 255;
    }

    static void Pick(string pencil)
    {
        // Picks a colour by pressing the named pencil under ColorPanelContent.
        Driver.Press("DrawerMain", "ChangeCurColor", "ColorPanelContent/" + pencil);
    }

    static void Home()
    {
        // Leaving the canvas is what saves a drawing, and the three seconds give the save and the
        // gallery time before files or thumbnails are read.
        Driver.Press("WindowManager", "CanvasToIndex");
        Driver.Wait(3);
    }

    static void OpenPageAndFill(int page)
    {
        // Opens the given index thumbnail's page; the five frames let it load before the fill tap
        // on the left box's middle. The tests expect the result to be red without picking a
        // colour, so they rely on the starting colour.
        Driver.Press("Coloring", "loadKleurplaatFromImage", "ColoringPages/" + page);
        Driver.Frames(5);
        Driver.Tap(leftX, boxY);
        Driver.Frames(2);
    }

    // the drawings' files in the saving folder
    static string[] Saved()
    {
        // Lists only file names, leaves out PlayerPrefs.json, and sorts ordinally like FilesOf, so
        // the two arrays are equal only when the folder holds exactly the expected files;
        // subfolders are not listed.
        return Directory.GetFiles(Game.DataFolder).Select(Path.GetFileName).Where(f => f != "PlayerPrefs.json").OrderBy(f => f, StringComparer.Ordinal).ToArray();
    }

    static string[] FilesOf(params string[] names)
    {
        // Each drawing is four files, for example "a" gives a.xml, a_clean.png, a_share.png and
        // a_total.png.
        return names.SelectMany(n => new[] { n + ".xml", n + "_clean.png", n + "_share.png", n + "_total.png" }).OrderBy(f => f, StringComparer.Ordinal).ToArray();
    }

    static Texture2D Png(string file)
    {
        // The 2×2 size is only a start: LoadImage replaces it with the file's own size, which the
        // size checks then read.
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(File.ReadAllBytes(Path.Combine(Game.DataFolder, file)));
        return texture;
    }

    static Transform[] Thumbnails()
    {
        // Only active children count, so index 0 is the first visible thumbnail and its sibling
        // index can be larger; tests use GetSiblingIndex when they need the child's path.
        return Driver.Find("SavedDrawings").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
    }

    static string Thumbnail(int i)
    {
        return Thumbnails()[i].GetComponent<ColoringPageThumbnail>().ColoringPageName;
    }

    // the one stamp's place and size on the page, in the page's size
    static Vector3 StampOnPage()
    {
        // x and y are fractions of the page's width and height from its bottom-left corner, and
        // the size is the stamp's x scale over the page height. A stamp at x 540 on a page from 0
        // with width 720 gives 0.75 at any canvas size. Assert.Single fails unless exactly one
        // stamp exists.
        Bounds page = Coloring.Instance.GetComponent<SpriteRenderer>().bounds;
        Transform stamp = Assert.Single(GameObject.FindGameObjectsWithTag("StampObject")).transform;
        return new Vector3((stamp.position.x - page.min.x) / page.size.x, (stamp.position.y - page.min.y) / page.size.y, stamp.lossyScale.x / page.size.y);
    }

    static int[] Rgb(Color32[] pixels)
    {
        // Packs each pixel as 0xRRGGBB and drops alpha, so pictures compare by colour only; (255,
        // 0, 0) becomes 16711680.
        return pixels.Select(c => c.r << 16 | c.g << 8 | c.b).ToArray();
    }

    [Fact]
    public void ADrawingSavedOnLeavingOpensAgainFromTheGalleryAsItWasAndGoesOnUnderItsName()
    {
        Game.Start(Game.PageWithBoxes());
        // The page's name comes from its index thumbnail, so the saved name can be checked to
        // start with it.
        string page = Driver.Find("ColoringPages/0").GetComponent<ColoringPageThumbnail>().ColoringPageName;
        OpenPageAndFill(0);
        Driver.Press("DrawerMain", "SelectTool", "Stamp");
        // The stamp goes in the right box.
        Driver.Tap(rightX, boxY);
        Driver.Frames(2);
        // the tool and colour changed after the last stroke: saved all the same
        Driver.Press("DrawerMain", "SelectTool", "Fill");
        Pick("blue");
        Home();

        string name = Coloring.Instance.Name;
        Assert.Matches("^" + page + timestamp, name);
        // Exactly this drawing's four files and nothing else.
        Assert.Equal(FilesOf(name), Saved());
        Assert.Equal(name, Thumbnail(0));
        Texture2D total = Png(name + "_total.png"), clean = Png(name + "_clean.png");
        // The total picture covers only the canvas: the full screen width by the screen height
        // less the 325 rows below it.
        Assert.Equal(new[] { Screen.width, Screen.height - canvasMinY }, new[] { total.width, total.height });
        // Both boxes read red in the total picture.
        Assert.True(Red(total.GetPixel(leftX, boxY - canvasMinY)) && Red(total.GetPixel(rightX, boxY - canvasMinY)));
        // the clean picture: the fill without the page's lines and the stamp
        Assert.True(Red(clean.GetPixel(leftX, boxY - canvasMinY)));
        Assert.True(White(clean.GetPixel(lineX, boxY - canvasMinY)));
        Assert.True(White(clean.GetPixel(rightX, boxY - canvasMinY)));

        // The first gallery thumbnail is the drawing just saved.
        Driver.Press("Coloring", "loadKleurplaatFromImage", "SavedDrawings/0");
        Driver.Wait(1);
        Assert.Equal("canvas", WindowManager.instance.ActivePage);
        // GetPixels32 runs from the bottom row up, so skipping Screen.width × canvasMinY pixels
        // drops the rows below the canvas; the rest must match the saved picture pixel for pixel.
        Assert.Equal(Rgb(total.GetPixels32()), Rgb(Host.Screenshot().GetPixels32().Skip(Screen.width * canvasMinY).ToArray()));
        // The stamp comes back as a stamp object, not only as pixels.
        Assert.Single(GameObject.FindGameObjectsWithTag("StampObject"));
        // the stamp is erasable as before
        Driver.Press("DrawerMain", "SelectTool", "Eraser");
        Driver.Tap(rightX, boxY);
        Driver.Frames(2);
        Assert.Empty(GameObject.FindGameObjectsWithTag("StampObject"));
        // Game.Pixel takes screen coordinates, unlike the saved pictures.
        Assert.True(White(Game.Pixel(rightX, boxY)));

        // goes on: a fill in the right box, saved again under its name
        Driver.Press("DrawerMain", "SelectTool", "Fill");
        Pick("blue");
        Driver.Tap(rightX, boxY);
        Driver.Frames(2);
        Home();
        // The name is kept, so the second save writes over the same four files.
        Assert.Equal(name, Coloring.Instance.Name);
        Assert.Equal(FilesOf(name), Saved());
        // One thumbnail per drawing, not one per save.
        Assert.Single(Thumbnails());
        Texture2D thumb = Thumbnails()[0].GetChild(0).GetComponent<Image>().sprite.texture;
        // The thumbnail texture is read at the same canvas coordinates as the total picture: the
        // right box is blue from the new fill, and the left box is still red.
        Assert.True(Blue(thumb.GetPixel(rightX, boxY - canvasMinY)) && Red(thumb.GetPixel(leftX, boxY - canvasMinY)));
        // The erased stamp is gone from the saved xml as well.
        Assert.DoesNotContain("<StampSaveObject>", File.ReadAllText(Path.Combine(Game.DataFolder, name + ".xml")));
        // Game.Errors collects the game's errors; these tests end by requiring it to be empty.
        Assert.Equal("", Game.Errors);
    }

    // reopened on a smaller canvas: the fill meets the page's lines where the page now sits, the stamp keeps its place on
    // the page, and a blank page's line is scaled to the canvas
    [Fact]
    public void ADrawingReopenedAfterTheCanvasChangedSizeMeetsThePage()
    {
        Game.Start(Game.PageWithBoxes());
        // A line across y 800 is drawn on a blank page first, so a "clear" drawing is also saved
        // for the last part.
        Driver.Press("Coloring", "ShowClearCanvas");
        Driver.Drag(100, 800, 620, 800);
        Home();
        OpenPageAndFill(0);
        Driver.Press("DrawerMain", "SelectTool", "Stamp");
        Driver.Tap(rightX, boxY);
        Driver.Frames(2);
        Vector3 stampBefore = StampOnPage();
        Home();

        // A shorter screen gives a smaller canvas, so on reopening the page sits at a different
        // place and scale.
        Screen.height = 1100;
        Driver.Press("Coloring", "loadKleurplaatFromImage", "SavedDrawings/0");
        Driver.Wait(1);
        Bounds now = Coloring.Instance.GetComponent<SpriteRenderer>().bounds;
        // The left box's left line is taken at an eighth of the page's width from its left edge.
        // Fifteen pixels to its left must be white and fifteen to its right red, so the saved fill
        // lines up with the redrawn page.
        float line = now.min.x + now.size.x / 8, y = now.center.y;
        Assert.True(White(Game.Pixel((int)line - 15, (int)y)));
        Assert.True(Red(Game.Pixel((int)line + 15, (int)y)));
        Vector3 stampNow = StampOnPage();
        // The tolerance is half a percent of the page size.
        Assert.True((stampBefore - stampNow).magnitude < 0.005f, stampBefore + " " + stampNow);

        Home();
        // The path is built from the sibling index of the drawing whose name starts with "clear".
        Driver.Press("Coloring", "loadKleurplaatFromImage", "SavedDrawings/" + Thumbnails().First(t => t.GetComponent<ColoringPageThumbnail>().ColoringPageName.StartsWith("clear")).GetSiblingIndex());
        Driver.Wait(1);
        CanvasBackground canvas = CanvasBackground.Instance;
        // The line drawn at y 800 on the old canvas, which spanned y 325 to 1280, is expected at
        // the same fraction of the new canvas: (800 − 325) / (1280 − 325) = 475 / 955, about half
        // way up.
        Assert.False(White(Game.Pixel(360, canvas.CanvasMinY + canvas.CanvasHeight * (800 - canvasMinY) / (1280 - canvasMinY))));
        // At the old screen y 800 the line must no longer show.
        Assert.True(White(Game.Pixel(360, 800)));
        Assert.Equal("", Game.Errors);
    }

    [Fact]
    public void BlankAndMysteryPagesSaveUnderTheirNamesAndTheGalleryListsTheNewestFirstAfterARestart()
    {
        Game.Start(Game.PageWithBoxes());
        Driver.Press("Coloring", "ShowClearCanvas");
        Driver.Frames(2);
        // The drag draws on the blank page, so it counts as touched.
        Driver.Drag(200, 600, 500, 700);
        Home();
        string clear = Coloring.Instance.Name;
        Assert.Matches("^clear" + timestamp, clear);

        // Back on the canvas page, the mystery page is loaded there.
        Driver.Press("WindowManager", "SwitchToPage", "canvas");
        Driver.Press("Coloring", "ShowMysteryCanvas");
        Driver.Frames(5);
        // Read before saving, this is the page's plain name, which the saved name must carry after
        // "mystery_".
        string page = Coloring.Instance.Name;
        Driver.Tap(leftX, boxY);
        Home();
        string mystery = Coloring.Instance.Name;
        Assert.Matches("^mystery_" + page + timestamp, mystery);
        Assert.Equal(FilesOf(clear, mystery), Saved());

        // After a restart the gallery is rebuilt from the folder with the newest first, so the
        // mystery drawing, saved second, comes before the blank one.
        Game.Restart();
        Assert.Equal(new[] { mystery, clear }, new[] { Thumbnail(0), Thumbnail(1) });
        // The gallery button shows while any drawing is saved.
        Assert.True(Driver.Find("IndexButtons/GalleryButton").activeSelf);
        Assert.Equal("", Game.Errors);
    }

    // nothing drawn since the canvas opened: a changed colour or tool saves nothing, on a page or a blank page
    [Fact]
    public void AnUntouchedCanvasSavesNothing()
    {
        Game.Start(Game.PageWithBoxes());
        Driver.Press("Coloring", "loadKleurplaatFromImage", "ColoringPages/0");
        Driver.Frames(5);
        // Only a colour and a tool change, with no stroke.
        Pick("green");
        Driver.Press("DrawerMain", "SelectTool", "Line");
        Home();
        Driver.Press("Coloring", "ShowClearCanvas");
        Driver.Frames(2);
        Pick("green");
        Home();
        Assert.Empty(Saved());
        Assert.Empty(Thumbnails());
        Assert.False(Driver.Find("IndexButtons/GalleryButton").activeSelf);
        Assert.Equal("", Game.Errors);
    }

    // the delete button of a saved drawing, then the popup's yes
    [Fact]
    public void DeletingFromTheGalleryRemovesTheFilesAndTheLastOneHidesTheGalleryButton()
    {
        Game.Start(Game.PageWithBoxes());
        OpenPageAndFill(0);
        Home();
        string first = Coloring.Instance.Name;
        OpenPageAndFill(1);
        Home();
        string second = Coloring.Instance.Name;

        // Newest first: second is thumbnail 0 until it is deleted, then first is.
        foreach (string name in new[] { second, first })
        {
            Assert.Equal(name, Thumbnail(0));
            // The delete button is pressed on the first visible thumbnail, reached through its
            // sibling index.
            Driver.Press("SavedDrawings/" + Thumbnails()[0].GetSiblingIndex() + ":ColoringPageThumbnail", "DeleteDrawing");
            Assert.Equal(PopupType.DeleteDrawingFromGallery, PopupScreen.CurrentlyOpenPopup);
            // The popup's yes, then its close.
            Driver.Press("InitColoringpageIndex", "DeleteSavedDrawingFromGallery");
            Driver.Press("PopupManager", "ClosePopup", "DeleteDrawingFromGallery");
            Driver.Frames(2);
            Assert.DoesNotContain(name, Thumbnails().Select(t => t.GetComponent<ColoringPageThumbnail>().ColoringPageName));
            // After the first delete the other drawing's four files remain; after the second none
            // remain.
            Assert.Equal(name == second ? 4 : 0, Saved().Length);
            // The gallery button hides only when no drawing is left.
            Assert.Equal(name == second, Driver.Find("IndexButtons/GalleryButton").activeSelf);
        }
        Assert.Empty(Saved());
        // The restart shows the deletes reached the disk, not only the gallery.
        Game.Restart();
        Assert.Empty(Thumbnails());
        Assert.False(Driver.Find("IndexButtons/GalleryButton").activeSelf);
        Assert.Equal("", Game.Errors);
    }

    // iOS's share (PopupManager's on that platform) of a zoomed drawing: saved at zoom 1, the zoom kept, the picture shared;
    // its stamp reopens as the picture shows it, also on a smaller canvas
    [Fact]
    public void ShareOnIOSSavesAZoomedDrawingAtZoomOneAndSharesItsPicture()
    {
        Game.Start(Game.PageWithBoxes());
        Driver.Press("Coloring", "loadKleurplaatFromImage", "ColoringPages/0");
        Driver.Frames(5);
        // The pinch zooms the canvas around (360, 800); the fill tap at x 100 then lands in the
        // left box, as the saved picture shows.
        Driver.Pinch(360, 800, 100, 200);
        Driver.Tap(100, boxY);
        Driver.Frames(2);
        Driver.Press("DrawerMain", "SelectTool", "Stamp");
        Driver.Tap(500, 1000);
        Driver.Frames(2);
        Vector3 zoom = ZoomContainer.Instance.transform.localScale;
        Assert.True(zoom.x > 1.5f);
        Driver.Press("SaveLoad", "ShareOniOS");
        Driver.Frames(2);

        string name = Coloring.Instance.Name;
        Assert.Equal(FilesOf(name), Saved());
        Texture2D total = Png(name + "_total.png");
        // Saved at zoom 1: the left box is red at its unzoomed place, and its line is not covered.
        Assert.True(Red(total.GetPixel(leftX, boxY - canvasMinY)) && !Red(total.GetPixel(lineX, boxY - canvasMinY)));
        // The zoom is restored exactly after the save.
        Assert.Equal(zoom, ZoomContainer.Instance.transform.localScale);
        // The share names the _share.png picture in the saving folder, and the share message with
        // the app's link.
        Assert.Contains("STREAM=android.net.Uri { uri=file://" + Path.Combine(Game.DataFolder, name + "_share.png"), Game.Log);
        Assert.Contains("TEXT=" + SettingsLocale.ShareMessage + SettingsTheme.AppHttpUrl + " }, android.intent.extra.TITLE=Share", Game.Log);

        Home();
        Driver.Press("Coloring", "loadKleurplaatFromImage", "SavedDrawings/0");
        Driver.Wait(1);
        // Reopened, the drawing matches the saved picture at zoom 1, stamp included.
        Assert.Equal(Rgb(total.GetPixels32()), Rgb(Host.Screenshot().GetPixels32().Skip(Screen.width * canvasMinY).ToArray()));
        Vector3 stamp = StampOnPage();
        Home();
        // On a shorter screen the stamp keeps its place relative to the page.
        Screen.height = 1100;
        Driver.Press("Coloring", "loadKleurplaatFromImage", "SavedDrawings/0");
        Driver.Wait(1);
        Assert.True((stamp - StampOnPage()).magnitude < 0.005f, stamp + " " + StampOnPage());
        Assert.Equal("", Game.Errors);
    }
}
