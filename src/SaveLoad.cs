/*
 * Captures the canvas and keeps drawings in the saving folder: <name>_total.png (the canvas as seen),
 * <name>_clean.png (the drawing without the page's lines and the stamps), <name>_share.png and
 * <name>.xml (the stamps). Opens a saved drawing again on the canvas.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class SaveLoad : Singleton<SaveLoad>
{
    // the object that shows a loaded drawing (child of the ZoomContainer, under anything drawn after it)
    [SerializeField] private SpriteRenderer loadedDrawing;
    [SerializeField] private StampDrawer stampDrawer;

    string subDirectoryClear = "clear";
    public string SubDirectoryClear {
        get { return subDirectoryClear; }
    }

    Texture2D savingTextureClean;
    public Texture2D SavingTextureClean {
        get { return savingTextureClean; }
    }

    RenderTexture renderTexture;

    void Awake()
    {
        if (MonkeysPath.SavingDataPath == null)
        {
            MonkeysPath.DecideSavingPath();
        }
        Directory.CreateDirectory(MonkeysPath.SavingDataPath + "/" + subDirectoryClear);
    }

    public void handleCanvasSizeChange()
    {
        savingTextureClean = new Texture2D(Screen.width, CanvasBackground.Instance.CanvasHeight, TextureFormat.RGB24, false);
        renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
    }

    // renders the camera and reads the canvas area, from CanvasMinY up
    public void fetchTextureClean()
    {
        Camera camera = Camera.main;
        camera.targetTexture = renderTexture;
        camera.Render();
        RenderTexture.active = renderTexture;
        savingTextureClean.ReadPixels(new Rect(0, CanvasBackground.Instance.CanvasMinY, Screen.width, CanvasBackground.Instance.CanvasHeight), 0, 0);
        savingTextureClean.Apply();
        RenderTexture.active = null;
        camera.targetTexture = null;
    }

    public void SaveDrawing()
    {
        if (DrawerMain.instance.BoolCanvasClear)
        {
            return;
        }

        // a new drawing gets a timestamped name and is saved under that name from now on
        Coloring coloring = Coloring.Instance;
        string naam = coloring.Name;
        string timestamp = "_" + DateTime.Now.ToString("yy_MM_dd_HH_mm_ss");
        switch (coloring.CurrentType)
        {
            case ColoringPageTypes.CleanColoringPage:
                naam += timestamp;
                coloring.CurrentType = ColoringPageTypes.LoadedColoringPage;
                break;
            case ColoringPageTypes.CleanMysteryPage:
                naam = "mystery_" + naam + timestamp;
                coloring.CurrentType = ColoringPageTypes.LoadedColoringPage;
                break;
            case ColoringPageTypes.CleanClearPage:
                naam += timestamp;
                coloring.CurrentType = ColoringPageTypes.LoadedClearPage;
                break;
        }
        coloring.Name = naam;
        string path = MonkeysPath.SavingDataPath + "/" + naam;

        GameObject[] stamps = GameObject.FindGameObjectsWithTag("StampObject");
        List<StampSaveObject> stampSaveObjects = new List<StampSaveObject>();
        atZoom1(() =>
        {
            fetchTextureClean();
            byte[] total = savingTextureClean.EncodeToPNG();
            File.WriteAllBytes(path + "_total.png", total);
            File.WriteAllBytes(path + "_share.png", total);

            showPageAndStamps(stamps, false);
            fetchTextureClean();
            showPageAndStamps(stamps, true);
            File.WriteAllBytes(path + "_clean.png", savingTextureClean.EncodeToPNG());

            foreach (GameObject stamp in stamps)
            {
                SpriteRenderer stampRenderer = stamp.GetComponent<SpriteRenderer>();
                // kept from the canvas's bottom left, as the drawing
                stampSaveObjects.Add(new StampSaveObject(stamp.transform.position.x, stamp.transform.position.y - CanvasBackground.Instance.CanvasMinY, stamp.transform.lossyScale.x, stamp.transform.lossyScale.y, stampRenderer.sprite.name, stampRenderer.sortingOrder));
            }
        });
        using (FileStream stream = new FileStream(path + ".xml", FileMode.Create))
        {
            new XmlSerializer(typeof(List<StampSaveObject>)).Serialize(stream, stampSaveObjects);
        }
        DrawerMain.instance.BoolSaveNecessary = false;

        // one thumbnail for this drawing, first in the gallery; the old one is hidden as the gallery's delete does
        // (not destroyed: Coloring still resets its click when the drawing was opened from it)
        InitColoringpageIndex index = InitColoringpageIndex.instance;
        if (index.SavedDrawingsLoaded)
        {
            GameObject oldThumbnail;
            if (index.SavedDrawingThumbnails.TryGetValue(naam, out oldThumbnail))
            {
                oldThumbnail.SetActive(false);
            }
            index.AdSavedThumb(naam, naam + "_clean.png");
            index.SetAsFirstInSavedScrollrect(naam);
        }
        WindowManager.instance.MakeGalleryButtonActive(true);
    }

    // captures at zoom 1, the zoom given back afterwards
    void atZoom1(Action capture)
    {
        Transform zoomContainer = ZoomContainer.Instance.transform;
        Vector3 zoomScale = zoomContainer.localScale;
        Vector3 zoomPosition = zoomContainer.localPosition;
        ZoomContainer.Instance.ResetZoom();
        capture();
        zoomContainer.localScale = zoomScale;
        zoomContainer.localPosition = zoomPosition;
    }

    void showPageAndStamps(GameObject[] stamps, bool show)
    {
        Coloring.Instance.GetComponent<Renderer>().enabled = show;
        Coloring.Instance.kleurplaatOffset1.enabled = show;
        foreach (GameObject stamp in stamps)
        {
            stamp.GetComponent<Renderer>().enabled = show;
        }
    }

    // each saved drawing's <name>_clean.png with the time it was saved
    public Dictionary<string, DateTime> getSavedDrawingFileNames()
    {
        Dictionary<string, DateTime> cleanFiles = new Dictionary<string, DateTime>();
        foreach (string file in Directory.GetFiles(MonkeysPath.SavingDataPath, "*_clean.png"))
        {
            cleanFiles[Path.GetFileName(file)] = File.GetLastWriteTime(file);
        }
        return cleanFiles;
    }

    public Texture2D GetTextureFromDisk(string fileName)
    {
        Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        texture.LoadImage(File.ReadAllBytes(MonkeysPath.SavingDataPath + "/" + fileName));
        return texture;
    }

    public void DrawDrawingOnCanvas(string naam)
    {
        ZoomContainer.Instance.ResetZoom();

        // saved on a canvas of the texture's size: scaled and moved so that it meets the page where it is now placed
        // (a blank page's drawing fits the canvas, centred); at an unchanged size nothing moves
        Texture2D texture = GetTextureFromDisk(naam + "_clean.png");
        float width = Screen.width, height = CanvasBackground.Instance.CanvasHeight;
        Sprite page = Coloring.Instance.GetComponent<SpriteRenderer>().sprite;
        float fit = Mathf.Min(width / texture.width, height / texture.height);
        Vector3 before = new Vector3(1, 0, 0), now = new Vector3(fit, (width - texture.width * fit) / 2, (height - texture.height * fit) / 2);
        if (page != null)
        {
            before = Coloring.PagePlacement(texture.width, texture.height, page.texture);
            now = Coloring.PagePlacement(width, height, page.texture);
        }
        float scale = now.x / before.x;
        Vector2 offset = new Vector2(now.y - before.y * scale, CanvasBackground.Instance.CanvasMinY + now.z - before.z * scale);
        loadedDrawing.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero, 1f / scale);
        loadedDrawing.transform.position = new Vector3(offset.x, offset.y, loadedDrawing.transform.position.z);

        string xmlPath = MonkeysPath.SavingDataPath + "/" + naam + ".xml";
        if (File.Exists(xmlPath))
        {
            using (FileStream stream = new FileStream(xmlPath, FileMode.Open))
            {
                List<StampSaveObject> stamps = (List<StampSaveObject>)new XmlSerializer(typeof(List<StampSaveObject>)).Deserialize(stream);
                foreach (StampSaveObject stamp in stamps)
                {
                    stampDrawer.DrawFromObject(new StampSaveObject(offset.x + stamp.posX * scale, offset.y + stamp.posY * scale, stamp.width * scale, stamp.height * scale, stamp.spriteName, stamp.sortingOrder));
                }
            }
        }
    }

    public void ShareOniOS()
    {
        SaveDrawing();
        string shareFile = Coloring.Instance.Name + "_share.png";
        if (File.Exists(MonkeysPath.SavingDataPath + "/" + shareFile))
        {
            Sharing.ShareImageFileOnAndroidWithMethod(SettingsLocale.ShareMessage + SettingsTheme.AppHttpUrl, shareFile, sharingMethods.General);
        }
    }

    // the ShareDrawing popup's buttons on Android, by the modes SocialManager.ShareImageFromGallery takes
    static readonly Dictionary<string, sharingMethods> shareModes = new Dictionary<string, sharingMethods> {
        { "all", sharingMethods.General }, { "face", sharingMethods.Facebook }, { "mail", sharingMethods.Email },
        { "twit", sharingMethods.Twitter }, { "whatsapp", sharingMethods.Whatsapp } };

    public void ShareOnAndroid(string mode)
    {
        atZoom1(fetchTextureClean);
        Sharing.ShareImageTextureOnAndroidWithMethod(SettingsLocale.ShareMessage + SettingsTheme.AppHttpUrl, savingTextureClean, shareModes[mode]);
    }
}
