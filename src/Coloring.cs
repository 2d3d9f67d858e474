/*
 * Loads a chosen coloring page, a saved drawing or a blank canvas onto the drawing canvas and
 * prepares the tools for it. A thumbnail tap enters through loadKleurplaatFromImage, whose
 * coroutine picks a branch from the thumbnail's flags and usually starts loadKleurplaat.
 * loadKleurplaat reads the page image from Resources, sizes and centres it with PagePlacement,
 * then calls ScanForFloodfill. ScanForFloodfill turns the canvas pixels into the boolReadingColor
 * mask and enables the fill tool. ShowClearCanvas and ShowMysteryCanvas are direct entry points
 * for a blank page and a randomly chosen page.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;
using System.Text.RegularExpressions;

public class Coloring : Singleton<Coloring>
{
    [SerializeField] private GameObject loadedDrawingGameObject;
    public FillDrawer fillDrawer;
    public SaveLoad saveLoad;
    SpriteRenderer kleurplaatRenderer;
    public string currentKleurplaat;
    public Texture2D readingTexture;
    /// <summary>
    /// Pixels read from readingTexture in ScanForFloodfill, one entry per canvas pixel, row by row.
    /// </summary>
    Color32[] readingColors;
    /// <summary>
    /// Per-pixel flag built by ScanForFloodfill; its length is set in handleCanvasSizeChange and
    /// must be at least the canvas pixel count.
    /// </summary>
    public bool[] boolReadingColor;
    System.Random random = new System.Random();

    bool doReadCanvas = false;

    /// <summary>
    /// Callback held until ProcessClearDelegate runs it; it is dropped afterwards, so each stored
    /// callback runs at most once.
    /// </summary>
    AfterClearDelegate afterClearDelegate;
    private delegate void AfterClearDelegate();

    GameObject srcObject;
    /// <summary>
    /// The new modifier hides UnityEngine.Object.name, so writing this.name here changes only this
    /// field and never renames the GameObject.
    /// </summary>
    new string name;

    public string Name {
        get { return name; }
        set { name = value; }
    }

    public GameObject currentThumbnailObject;
    public GameObject CurrentThumbnailObject {
        get { return currentThumbnailObject; }
        set { currentThumbnailObject = value; }
    }

    ColoringPageTypes currentType;
    public ColoringPageTypes CurrentType {
        get { return currentType; }
        set { currentType = value; }
    }

    // Use this for initialization
    void Start()
    {
        // Caches the renderer that shows the page outline and draws it in the ColoringPage sorting
        // layer.
        kleurplaatRenderer = gameObject.GetComponent<SpriteRenderer>();
        gameObject.GetComponent<Renderer>().sortingLayerName = "ColoringPage";
    }

    /// <summary>
    /// Reallocates both reading buffers to Screen.width by CanvasHeight, so a 1080 by 1500 canvas
    /// gets 1,620,000 flags; ScanForFloodfill indexes them by that size.
    /// </summary>
    public void handleCanvasSizeChange()
    {
        readingTexture = new Texture2D(Screen.width, CanvasBackground.Instance.CanvasHeight, TextureFormat.RGB24, false);
        boolReadingColor = new bool[Screen.width * CanvasBackground.Instance.CanvasHeight];
    }

    /// <summary>
    /// Invokes the pending callback if one is set, then clears it so a second call does nothing.
    /// </summary>
    public void ProcessClearDelegate()
    {
        if (afterClearDelegate != null)
        {
            afterClearDelegate();
        }
        //reset clear Delegate
        afterClearDelegate = null;
    }

    public void ResetClearDelegate()
    {
        afterClearDelegate = null;
    }

    public void loadKleurplaatFromImage(GameObject KleurplaatObject)
    {
        StartCoroutine(loadKleurplaatFromImageSubRoutine(KleurplaatObject));
    }

    public InitColoringpageIndex initColoringPageIndex;
    public SpriteRenderer kleurplaatOffset1;

    [SerializeField] private SpriteSwap mysteryButtonSpriteSwap;

    /// <summary>
    /// Marks the thumbnail as pressed and waits one frame so the screen height is settled before
    /// the canvas is set up. The thumbnail flags choose one of three paths: a saved coloring page,
    /// a saved blank drawing, or a fresh page that opens only when the store allows it. In every
    /// case the highlight is reset two seconds later.
    /// </summary>
    IEnumerator loadKleurplaatFromImageSubRoutine(GameObject KleurplaatObject)
    {
        // set the image
        KleurplaatObject.GetComponent<ColoringPageThumbnail>().ShowClick();
        Singleton<CanvasBackground>.Instance.checkChangedScreenHieght();
        // wait for one frame, this gets the resolution correctly
        yield return 1;

        kleurplaatOffset1.gameObject.SetActive(false);

        PushNotifier.ScheduleNotificationFinishColoringPage();

        this.currentThumbnailObject = KleurplaatObject;
        this.name = this.currentThumbnailObject.GetComponent<ColoringPageThumbnail>().ColoringPageName;

        // A saved coloring page reloads its outline with the saved strokes drawn on top, and the
        // mystery flag is passed through so the file name is trimmed correctly.
        if (this.currentThumbnailObject.GetComponent<ColoringPageThumbnail>().IsColoringPage &&
            this.currentThumbnailObject.GetComponent<ColoringPageThumbnail>().IsSavedDrawing)
        {
            // coloring page that has been loaded
            WindowManager.instance.SwitchToPage("canvas");

            this.currentType = ColoringPageTypes.LoadedColoringPage;
            // load the kleurplaat
            StartCoroutine(loadKleurplaat(this.name, true, this.currentThumbnailObject.GetComponent<ColoringPageThumbnail>().IsMysteryColoringPage, true));

            DrawerMain.instance.BoolCanvasClear = false;
            DrawerMain.instance.BoolSaveNecessary = false;
            Tracking.instance.logScreen("Canvas: Colored Coloring Page");
        }
        else if (!this.currentThumbnailObject.GetComponent<ColoringPageThumbnail>().IsColoringPage &&
                 this.currentThumbnailObject.GetComponent<ColoringPageThumbnail>().IsSavedDrawing)
        {
            // blank page that has been loaded
            WindowManager.instance.SwitchToPage("canvas");

            // A saved blank drawing has no outline: the sprite is removed, fill is off, and the
            // saved strokes are drawn with the line tool active.
            this.currentType = ColoringPageTypes.LoadedClearPage;
            DrawerMain.instance.ClearCanvas();
            kleurplaatRenderer.sprite = null;
            DrawerMain.instance.SetFloodfillEnabled(false);
            DrawerMain.instance.DrawingEnabled = true;
            SaveLoad.Instance.DrawDrawingOnCanvas(this.name);
            DrawerMain.instance.DrawingEnabled = true;

            DrawerMain.instance.SetFloodfillEnabled(false);

            WindowManager.instance.ActivateDrawingToolButton("Line", false);
            MainColorBarController.Instance.ResetColorBar();
            DrawerMain.instance.BoolCanvasClear = false;
            DrawerMain.instance.BoolSaveNecessary = false;
            MainColorBarController.Instance.ShowColorScrollExample();
            Tracking.instance.logScreen("Canvas: Colored Blank Page");

            loadedDrawingGameObject.SetActive(true);
        }
        else
        {
            // When the store refuses the page, no branch runs, the canvas is not opened, and only
            // the click highlight is reset later.
            if (ColoringPageStore.Instance.OpenColoringPage(this.currentThumbnailObject.GetComponent<ColoringPageThumbnail>()))
            {
                // switch to the canvasPage
                WindowManager.instance.SwitchToPage("canvas");

                loadedDrawingGameObject.SetActive(false);

                this.currentType = ColoringPageTypes.CleanColoringPage;
                // load the kleurplaat
                StartCoroutine(loadKleurplaat(this.name, true, false, false));
                DrawerMain.instance.BoolCanvasClear = true;
                DrawerMain.instance.BoolSaveNecessary = false;
                Tracking.instance.logScreen("Canvas: Clear Coloring Page: " + this.name);
                Tracking.instance.logSelectColoringPageEvent(this.name);
            }
        }

        yield return new WaitForSeconds(2.0f);
        KleurplaatObject.GetComponent<ColoringPageThumbnail>().ResetClick();
    }

    /// <summary>
    /// Patterns are tested longest first, and a match cuts a fixed count of characters from the
    /// end. For example, "cat_01_02_03_04_05_06" has 21 characters and matches the first pattern,
    /// so 18 are cut and "cat" remains. Five pairs without a leading underscore cut 14. A name that
    /// matches no pattern is returned unchanged.
    /// </summary>
    private string removeTimestampFromFilename(string filename)
    {
        // remove timestamp from filename
        if (Regex.IsMatch(filename, "_[0-9][0-9]_[0-9][0-9]_[0-9][0-9]_[0-9][0-9]_[0-9][0-9]_[0-9][0-9]"))
        {
            filename = filename.Substring(0, filename.Length - 18);
        }
        else if (Regex.IsMatch(filename, "[0-9][0-9]_[0-9][0-9]_[0-9][0-9]_[0-9][0-9]_[0-9][0-9]_[0-9][0-9]"))
        {
            filename = filename.Substring(0, filename.Length - 17);
        }
        else if (Regex.IsMatch(filename, "[0-9][0-9]_[0-9][0-9]_[0-9][0-9]_[0-9][0-9]_[0-9][0-9]"))
        {
            filename = filename.Substring(0, filename.Length - 14);
        }

        return filename;
    }

    /// <summary>
    /// Optionally clears the canvas, resets zoom and waits a frame before placing the page. It
    /// disables drawing until ScanForFloodfill turns it back on, then draws any saved strokes last
    /// so they lie over the freshly cleared canvas.
    /// </summary>
    IEnumerator loadKleurplaat(string naam, bool doClear, bool doMystery, bool doLoadSavedDrawing)
    {
        string directoryColoringPages = "ColoringPages";
        string directoryDeprecatedPages = "DeprecatedColoringPages";

        if (doClear)
        {
            DrawerMain.instance.ClearCanvas();
        }

        ZoomContainer.Instance.ResetZoom();
        yield return 1;
        DrawerMain.instance.DrawingEnabled = false;

        // Non-mystery pages stay tinted black. Mystery pages switch to white once placed, which
        // shows the sprite's own colours.
        kleurplaatRenderer.color = Color.black;
        string filenameColoringPage = naam;
        //load the mystery kleurplaat
        if (doMystery && doLoadSavedDrawing)
        {
            // Saved mystery drawings carry an extra eight leading characters that are dropped
            // before the resource lookup. Fresh mystery pages skip this because doLoadSavedDrawing
            // is false.
            filenameColoringPage = filenameColoringPage.Substring(8, naam.Length - 8);
        }
        filenameColoringPage = removeTimestampFromFilename(filenameColoringPage);
        string directoryColoringSize;
        // Screens shorter than SettingsTheme.smallScreenHeight use the 480 asset set; all others
        // use the 1024 set.
        if (Screen.height < SettingsTheme.smallScreenHeight) {directoryColoringSize = "/480/";} else { directoryColoringSize = "/1024/"; }

        TextAsset bindata = Resources.Load(directoryColoringPages + directoryColoringSize + filenameColoringPage) as TextAsset;
        // Falls back to the deprecated folder with the same size subfolder. The name must resolve
        // in one of the two folders for bindata.bytes to be read.
        if (bindata == null)
        {
            bindata = Resources.Load(directoryDeprecatedPages + directoryColoringSize + filenameColoringPage) as TextAsset;
        }

        // LoadImage replaces the 1 by 1 size with the decoded image's dimensions.
        Texture2D kleurplaatTexture = new Texture2D(1, 1, TextureFormat.Alpha8, false);
        kleurplaatTexture.filterMode = FilterMode.Point;
        kleurplaatTexture.LoadImage(bindata.bytes);

        // rescale the the kleurplaatRenderer and center image in screen
        Vector3 placement = PagePlacement(Screen.width, CanvasBackground.Instance.CanvasHeight, kleurplaatTexture);
        float scaleFactor = placement.x;
        int offsetLeft = (int)placement.y;
        int offsetBottom = (int)placement.z;

        // Destroys the previous page texture and sprite before replacing them, so repeated loads
        // do not keep old textures alive.
        if (kleurplaatRenderer.sprite != null)
        {
            Destroy(kleurplaatRenderer.sprite.texture);
        }
        Destroy(kleurplaatRenderer.sprite);
        // With the pivot at the bottom-left and 1/scaleFactor pixels per unit, each texel spans
        // scaleFactor units, so a 500 pixel page at scale 1.43 spans about 715 units.
        kleurplaatRenderer.sprite = Sprite.Create(kleurplaatTexture, new Rect(0.0f, 0.0f, kleurplaatTexture.width, kleurplaatTexture.height), Vector2.zero, 1f / scaleFactor);
        // Subtracting the zoom container's position puts the page's bottom-left corner at the
        // computed offsets even when that container is moved.
        kleurplaatRenderer.transform.localPosition = new Vector3(offsetLeft - ZoomContainer.Instance.transform.localPosition.x, offsetBottom - ZoomContainer.Instance.transform.localPosition.y, 0);
        ScanForFloodfill();

        // Only normal pages copy the sprite into the offset renderer; mystery pages leave it
        // hidden.
        if (!doMystery)
        {
            kleurplaatOffset1.sprite = kleurplaatRenderer.sprite;
            kleurplaatOffset1.gameObject.SetActive(true);
        }

        if (doMystery)
        {
            doMystery = false;
            kleurplaatRenderer.color = Color.white;
        }

        kleurplaatTexture.filterMode = FilterMode.Bilinear;
        kleurplaatTexture.wrapMode = TextureWrapMode.Clamp;

        //Should we load a saved drawing on this coloring page
        if (doLoadSavedDrawing)
        {
            // The saved drawing is looked up by the untrimmed name, including any prefix and
            // timestamp.
            SaveLoad.Instance.DrawDrawingOnCanvas(naam);
            loadedDrawingGameObject.SetActive(true);
        }
    }

    // the page's scale and its offset (left, bottom) on a canvas of the size given
    public static Vector3 PagePlacement(float canvasWidth, float canvasHeight, Texture2D kleurplaatTexture)
    {
        // Fits the page to 90 percent of the tighter axis. Example: a 500 by 500 page on a 1001 by
        // 795 canvas gives min(1.59, 2.002) × 0.9 = 1.431, a height of 715.5 pixels.
        float scaleFactor = Mathf.Min(canvasHeight / kleurplaatTexture.height, canvasWidth / kleurplaatTexture.width) * 0.9f;
        float prospectedPixelsHeight = kleurplaatTexture.height * scaleFactor;
        // Shrinks the scale so the height is a whole number of pixels: 715.5 is floored to 715,
        // giving scale 1.43. The offsets are then (1001 − 715) / 2 = 143 and (795 − 715) / 2 = 40.
        scaleFactor /= (prospectedPixelsHeight / Mathf.FloorToInt(prospectedPixelsHeight));

        //center image in screen
        int offsetLeft = Mathf.RoundToInt((canvasWidth - kleurplaatTexture.width * scaleFactor) / 2);
        int offsetBottom = Mathf.RoundToInt((canvasHeight - kleurplaatTexture.height * scaleFactor) / 2);
        return new Vector3(scaleFactor, offsetLeft, offsetBottom);
    }

    /// <summary>
    /// Fetches the clean canvas texture from SaveLoad, builds the fill mask from it and switches
    /// the UI to the fill tool. This also replaces readingTexture with SaveLoad's texture.
    /// </summary>
    public void ScanForFloodfill() {
        SaveLoad.Instance.fetchTextureClean();
        readingTexture = SaveLoad.Instance.SavingTextureClean;
        readingColors = readingTexture.GetPixels32();
        int left = readingColors.Length - Screen.width;
        int rightOffset = Screen.width - 1;
        int len = readingColors.Length;
        for (int i = 0; i < len; i++) {
            // A pixel is flagged when its blue byte is below 229.5, so pure white (255) stays
            // false and black (0) is flagged.
            boolReadingColor[i] = readingColors[i].b < 0.9f * 255;
        }
        // Flags the first and last rows. left is the index of the first pixel of the last row, so
        // this needs the pixel count to be a whole multiple of Screen.width.
        for (int i = 0; i < Screen.width; i++) {
            boolReadingColor[i] = true;
            boolReadingColor[i + left] = true;
        }
        // Steps one row at a time to flag the first and last column, so the flagged border fully
        // surrounds the image.
        for (int i = 0; i < len; i += Screen.width) {
            boolReadingColor[i] = true;
            boolReadingColor[i + rightOffset] = true;
        }

        // Drawing is enabled here, after the mask is ready, and loadKleurplaat disabled it before
        // this point.
        fillDrawer.ActivateDrawer();
        DrawerMain.instance.DrawingEnabled = true;
        DrawerMain.instance.SetFloodfillEnabled(true);
        WindowManager.instance.ActivateDrawingToolButton("Fill", false);
        MainColorBarController.Instance.ResetColorBar();
        MainColorBarController.Instance.ShowColorScrollExample();
        // The zoom hint popup appears on every scan while the theme setting stays on.
        if (SettingsTheme.DoShowZoomExplain) {
            PopupManager.instance.ShowZoomExplain(true);
        }
    }

    /// <summary>
    /// Opens an empty canvas with the line tool, no outline sprite and fill disabled. The page is
    /// recorded as "clear" with no thumbnail, which sets the state apart from a loaded blank
    /// drawing.
    /// </summary>
    public void ShowClearCanvas() {
        WindowManager.instance.SwitchToPage("canvas");

        PushNotifier.ScheduleNotificationFinishColoringPage();

        kleurplaatOffset1.gameObject.SetActive(false);

        DrawerMain.instance.ClearCanvas();
        kleurplaatRenderer.sprite = null;
        DrawerMain.instance.SetFloodfillEnabled(false);


        // activate the paint tool
        WindowManager.instance.ActivateDrawingToolButton("Line", false);
        MainColorBarController.Instance.ResetColorBar();

        MainColorBarController.Instance.ShowColorScrollExample();
        DrawerMain.instance.DrawingEnabled = true;

        this.name = "clear";
        currentThumbnailObject = null;
        this.currentType = ColoringPageTypes.CleanClearPage;
        DrawerMain.instance.DrawingEnabled = true;
        DrawerMain.instance.BoolSaveNecessary = false;
        Tracking.instance.logScreen("Canvas: Clear Blank Page");
    }

    /// <summary>
    /// Chooses a random entry from the resource list, where Next(Count) returns an index from 0 to
    /// Count − 1. The page loads with the mystery flag and without saved strokes. Drawing stays
    /// disabled until the load coroutine reaches ScanForFloodfill.
    /// </summary>
    public void ShowMysteryCanvas() {
        if (SettingsTheme.IsSimpleTheme) {
            StartCoroutine(mysteryButtonSpriteSwap.SetActiveSomeFrames(4));
        }
        DrawerMain.instance.DrawingEnabled = false;
        DrawerMain.instance.BoolSaveNecessary = false;

        Sprite randomSprite = initColoringPageIndex.listColoringPageResources[random.Next(initColoringPageIndex.listColoringPageResources.Count)];
        name = randomSprite.name;
        StartCoroutine(loadKleurplaat(randomSprite.name, true, true, false));
        WindowManager.instance.ActivateDrawingToolButton("Fill", false);
        MainColorBarController.Instance.ResetColorBar();
        currentThumbnailObject = null;
        this.currentType = ColoringPageTypes.CleanMysteryPage;

        Tracking.instance.logScreen("Canvas: Mystery Page");
        kleurplaatOffset1.gameObject.SetActive(false);
    }
}
