/*
 * Flood-fills a closed region of a coloring page when a touch is released and shows it as a sprite
 * tinted with the current color. boolProcessColor, copied from the page's boolReadingColor by
 * resetProcessColor, marks pixels the fill cannot enter and, during a fill, pixels already
 * visited. fillCanvasColors collects the region being built, and fillObjectForPixel maps each
 * canvas pixel to the 1-based index of the fill object that owns it, 0 for none. DrawEnd turns the
 * last touch into a pixel index and recolors the owning object if one exists. Otherwise it runs a
 * scanline fill, builds a texture over the region's padded bounding box and readies a spare object
 * for the next fill.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A horizontal run of pixel indices still to scan, with the side it was queued from: "up", "down",
/// or "init" for the seed.
/// </summary>
public struct FloodLine 
{
    public int startPixel, endPixel;
    public string comeFrom;
    public FloodLine (int startPixel, int endPixel, string comeFrom)
    {
        this.startPixel = startPixel;
        this.endPixel = endPixel;
        this.comeFrom = comeFrom;
    }
}

public class FillDrawer : Singleton<FillDrawer>, IDrawer
{
    public string SortingLayer { get; set; }

    private Color curColor;
    [SerializeField]
    private GameObject canvasObject;
    [SerializeField]
    private GameObject selectBar;
    [SerializeField]
    private Coloring coloringPage;

    private int canvasWidth;
    private int canvasHeight;
    /// <summary>
    /// Canvas size in pixels and its lowest world y; a pixel index is x + y * canvasWidth with y
    /// counted from canvasMinY.
    /// </summary>
    private int canvasMinY;

    public GameObject fillObjectPrefab;
    /// <summary>
    /// After the first fill, the last entry is a spare object not yet used by any fill;
    /// fillObjectForPixel values index this list from 1.
    /// </summary>
    private List<GameObject> fillObjects;
    private List<Texture2D> fillTextures;

    private bool[] fillCanvasColors;
    private bool[] boolProcessColor;
    private Color32[] fillObjectColors;
    private int fillObjectCounter;

    private int objectHeight;
    private int objectWidth;

    /// <summary>
    /// Runs come out in the order they were queued, so the fill spreads row by row outward from the
    /// seed.
    /// </summary>
    private Queue<FloodLine> floodStack = new Queue<FloodLine>();
    private FloodLine currentLine;
    private int currentPixel;

    public Texture2D fillTexture;

    public int[] fillObjectForPixel;
    public int fillObjectForBackground;

    private Vector3 touchPosition;
    private int sortingOrder;

    // Use this for initialization
    public void AppStart() {
        InitDrawer();

    }

    public void handleCanvasSizeChange()
    {
        canvasWidth = Screen.width;
        canvasHeight = CanvasBackground.Instance.CanvasHeight;
        canvasMinY = CanvasBackground.Instance.CanvasMinY;

        // All three arrays hold one entry per canvas pixel, with the screen width as canvas width;
        // reallocating discards earlier fill and ownership data.
        boolProcessColor = new bool[canvasWidth * canvasHeight];
        fillCanvasColors = new bool[canvasWidth * canvasHeight];
        fillObjectForPixel = new int[canvasWidth * canvasHeight];
    }

    public void ActivateDrawer() {
        DrawerMain.instance.BoolSaveNecessary = false;
        curColor = DrawerMain.instance.CurColor;

        // Restores the page's mask so that pixels visited by earlier fills can be filled again.
        resetProcessColor();
    }

    public void InitObject()
    {

    }

    private void InitDrawer()
    {
        // The arrays are allocated here only if handleCanvasSizeChange has not run yet.
        if (boolProcessColor == null)
        {
            handleCanvasSizeChange();
        }

        fillObjects = new List<GameObject>();
        fillTextures = new List<Texture2D>();
        fillObjectCounter = 0;
    }

    public void ClearObjects()
    {
        // Removes every tagged fill object and empties the lists, so the next DrawEnd creates a
        // fresh spare; the mask and the ownership map then go back to the page's state.
        foreach (GameObject c in GameObject.FindGameObjectsWithTag("FillObject"))
        {
            GameObject.DestroyImmediate(c);
        }
        fillObjects.Clear();
        fillTextures.Clear();
        fillObjectCounter = 0;

        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        resetProcessColor();
        System.Array.Clear(fillObjectForPixel, 0, canvasWidth * canvasHeight);
    }

    public void ChangeColor()
    {
        DrawerMain.instance.BoolSaveNecessary = false;

        curColor = DrawerMain.instance.CurColor;
        resetProcessColor();
    }

    public void drawerUpdate()
    {

    }

    public void DrawBegin(Vector3 touchPositionIn, int sortingOrderIn)
    {
        // Only the latest position is kept; the fill itself runs in DrawEnd.
        touchPosition = touchPositionIn;
        sortingOrder = sortingOrderIn;    
    }

    public void DrawMove(Vector3 touchPositionIn)
    {        
        touchPosition = touchPositionIn;
    }

    public void DrawEnd()
    {
        // Creates the spare fill object on the first fill after start or after ClearObjects.
        if (fillObjects.Count < 1)
        {
            fillObjects.Add(Instantiate(fillObjectPrefab));
            fillObjects[fillObjects.Count - 1].name = "fillObject_" + fillObjectCounter;
            fillObjects[fillObjects.Count - 1].tag = "FillObject";
        }

        // calc startPixel on current zoom container pos, offset and scale:
        Vector3 touchPosRelative = touchPosition - ZoomContainer.Instance.transform.position;
        touchPosRelative /= ZoomContainer.Instance.transform.localScale.x;
        touchPosRelative += ZoomContainer.Instance.StartPosition;
        touchPosRelative -= new Vector3(0, canvasMinY, 0);

        // e.g. with canvasWidth 800, a touch at canvas x 10 and y 20 gives index 16010.
        int startPixel = (int)touchPosRelative.x + (int)touchPosRelative.y * canvasWidth;

        startPixel = SeekStartPixel(startPixel);

        // if startPixel is outside of canvas, return
        if (startPixel > canvasWidth * canvasHeight - 1)
        {
            return;
        }

        if (startPixel < 1)
        {
            return;
        }

        // startPixel is allready colored by fillObject, make that object active and change the color
        if (fillObjectForPixel[startPixel] > 0)
        {
            // Ownership values are 1-based, so a value n refers to fillObjects[n - 1].
            GameObject fillObjectToFill = fillObjects[fillObjectForPixel[startPixel] - 1];

            // if fillobject isnt active make it active and return
            if (!fillObjectToFill.activeSelf)
            {
                fillObjectToFill.SetActive(true);
                DrawerMain.instance.addToUndoStack(new UndoStackObject(fillObjectToFill, UndoAction.createfillobject));
            }
            // if not undo fillobject changes, make current colr and return
            else
            {
                if (fillObjectToFill.GetComponent<SpriteRenderer>().color == curColor)
                {
                    // Filling again with the same color only updates the draw order and adds no
                    // undo entry.
                    fillObjectToFill.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;
                    return;
                }
                DrawerMain.instance.addToUndoStack (new UndoStackObject(fillObjectToFill, UndoAction.changecolor, fillObjectToFill.GetComponent<SpriteRenderer>().color));
            }       
            
            fillObjectToFill.GetComponent<SpriteRenderer>().color = curColor;
            fillObjectToFill.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;

            // if fillobject colors the transparant background (if no outline exists) adjust the colors of selectbar
            if (fillObjectForPixel[startPixel] == fillObjectForBackground)
            {
                selectBar.GetComponent<UnityEngine.UI.Image>().color = curColor;
            }

            return;
        }

        // pixel already processed
        if (boolProcessColor[startPixel])
        {
            // A tap on a blocked pixel that SeekStartPixel could not move off ends here.
            return;
        }

        int left = (int)touchPosRelative.x;
        int right = (int)touchPosRelative.x;
        int top = (int)touchPosRelative.y;
        int bottom = (int)touchPosRelative.y;

        floodStack.Clear();

        bool trackUp;
        bool trackDown;
        int upMarker = 0;
        int downMarker = 0;

        // The fill is seeded by a zero-length run at the start pixel.
        floodStack.Enqueue(new FloodLine(startPixel, startPixel, "init"));
        int boolProcessMarker;

        float timeScan = Time.realtimeSinceStartup;
        while (floodStack.Count > 0)
        {
            currentLine = floodStack.Dequeue();

            // find starting point
            currentPixel = currentLine.startPixel;
            // Walks left from the run's start to the nearest blocked or visited pixel, then steps
            // back one to the first free pixel of the run.
            while (!boolProcessColor[currentPixel])
            {
                currentPixel--;
            }
            currentPixel++;

            left = Mathf.Min(currentPixel % canvasWidth, left);

            trackDown = true;
            trackUp = true;

            if (currentPixel > 2)
            {
                // The blocked pixel just left of the run joins the region mask, so outline pixels
                // next to the fill are covered by the sprite.
                fillCanvasColors[currentPixel - 1] = true;
            }

            // set al pixels and scan for new floodstacks
            while (currentPixel < currentLine.endPixel || !boolProcessColor[currentPixel])
            {
                boolProcessColor[currentPixel] = true;
                fillCanvasColors[currentPixel] = true;
                // A "down" run lies below the run that found it, so the row above it is only
                // rechecked where this run goes past the queued range; "up" runs work the same way
                // in mirror.
                if (currentLine.comeFrom == "down" 
                    || currentPixel <= currentLine.startPixel
                    || currentPixel > currentLine.endPixel)
                {
                    boolProcessMarker = currentPixel + canvasWidth;
                    // While trackDown is true no free run below is open; the first free pixel
                    // below opens one at downMarker, and the next blocked or visited pixel below
                    // closes it and queues it.
                    if (trackDown && !boolProcessColor[boolProcessMarker])
                    {
                        downMarker = boolProcessMarker;
                        trackDown = false;
                        // bottom and top track the rows where free runs were found below or above,
                        // growing the bounding box.
                        bottom = Mathf.Max(Mathf.FloorToInt(currentPixel / canvasWidth), bottom);
                    }

                    if (!trackDown && boolProcessColor[boolProcessMarker])
                    {
                        trackDown = true;
                        floodStack.Enqueue(new FloodLine(downMarker, boolProcessMarker, "down"));
                    }
                    // Blocked pixels that border the region from below or above are added to the
                    // mask too.
                    if (boolProcessColor[boolProcessMarker])
                    {
                        fillCanvasColors[boolProcessMarker] = true;
                    }
                }

                if (currentLine.comeFrom == "up"
                    || currentPixel <= currentLine.startPixel
                    || currentPixel > currentLine.endPixel)
                {
                    boolProcessMarker = currentPixel - canvasWidth;
                    if (trackUp && !boolProcessColor[boolProcessMarker])
                    {
                        upMarker = boolProcessMarker;
                        trackUp = false;
                        top = Mathf.Min(Mathf.FloorToInt(currentPixel / canvasWidth), top);
                    }

                    if (!trackUp && boolProcessColor[boolProcessMarker])
                    {
                        trackUp = true;
                        floodStack.Enqueue(new FloodLine(upMarker, boolProcessMarker, "up"));
                    }
                    
                    if (boolProcessColor[boolProcessMarker])
                    {
                        fillCanvasColors[boolProcessMarker] = true;
                    }
                }
                currentPixel++;
            }

            // The scan stops on a blocked or visited pixel; its column extends right, and it is
            // added to the mask when it lies inside the array.
            right = Mathf.Max(currentPixel % canvasWidth, right);
            if (currentPixel < fillCanvasColors.Length - 2)
            {
                fillCanvasColors[currentPixel] = true;
            }

            // A run still open at the end of the row is queued with its end next to the point
            // where the scan stopped.
            if(!trackDown)
            {
                floodStack.Enqueue(new FloodLine(downMarker, currentPixel + (canvasWidth - 1), "down"));
            }
            if (!trackUp)
            {
                floodStack.Enqueue(new FloodLine(upMarker, currentPixel - canvasWidth, "up"));
            }
        }
        Debug.Log("Totale tijd scan = " + (Time.realtimeSinceStartup - timeScan));

        // make the area a little bit bigger to adjust for antialiasing:
        if (left > 2)
        {
            // e.g. left 50 becomes 47, while left 2 becomes 1.
            left -= 3;
        }
        else
        {
            left--;
        }
        if (top > 2)
        {
            top -= 3;
        }
        else
        {
            top--;
        }
        if (right + 3 <= canvasWidth)
        {
            right += 3;
        }
        else
        {
            right++;
        }
        if (bottom + 3 <= canvasHeight)
        {
            bottom += 3;
        }
        else
        {
            bottom++;
        }

        // Bounding box size in pixels, e.g. left 47 and right 153 give a width of 106.
        objectHeight = bottom - top;
        objectWidth = right - left;

		// Center of the box in canvas pixels, with y moved back up by canvasMinY; objectWidth / 2
		// is integer division.
		Vector3 center = new Vector3 (
							Mathf.Round(left + objectWidth / 2) + 0.4f, 
							Mathf.Round(canvasMinY + top + objectHeight / 2) + 0.3f,
							0);

		// Maps the canvas-space center into world space under the container's current scale and
		// offset.
		center -= ZoomContainer.Instance.StartPosition;
        center *= ZoomContainer.Instance.transform.localScale.x;
        center += ZoomContainer.Instance.StartPosition;
		center += ZoomContainer.Instance.OffsetToStartPosition;

        // The world position is set before parenting, which keeps it; at local scale 1 and 1 pixel
        // per unit, each texture pixel spans one unit of the container.
        fillObjects[fillObjects.Count - 1].transform.position = center;

        fillObjects[fillObjects.Count - 1].transform.parent = ZoomContainer.Instance.transform;
        fillObjects[fillObjects.Count - 1].transform.localScale = new Vector3(1, 1, 1);

        // Point filtering and clamping keep the mask's hard edges.
        fillTexture = new Texture2D(objectWidth, objectHeight, TextureFormat.ARGB32, false, false);
        fillTexture.wrapMode = TextureWrapMode.Clamp;
        fillTexture.filterMode = FilterMode.Point;

        fillObjects[fillObjects.Count - 1].GetComponent<SpriteRenderer>().sprite = Sprite.Create(fillTexture, new Rect(0, 0, objectWidth, objectHeight), new Vector2(0.5f, 0.5f), 1.0f);
        // The texture is white where filled and transparent elsewhere, so the renderer color alone
        // sets the fill color, and recoloring needs no change to the texture.
        fillObjects[fillObjects.Count - 1].GetComponent<SpriteRenderer>().color = curColor;

        fillObjects[fillObjects.Count - 1].GetComponent<SpriteRenderer>().sortingLayerName = SortingLayer;
        fillObjects[fillObjects.Count - 1].GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;

        // Resize allocates the buffer on first use, and clearing leaves every pixel outside the
        // region transparent.
        System.Array.Resize(ref fillObjectColors, objectWidth * objectHeight);
        System.Array.Clear(fillObjectColors, 0, objectWidth * objectHeight);

       
        for (int j = 0; j < objectHeight; j++)
        {
            for (int i = 0; i < objectWidth; i++)
            {
                // Texture row j is canvas row top + j; each pixel in the region is painted white
                // and assigned to the current object, whose 1-based index equals the list count.
                currentPixel = (top + j) * canvasWidth + left + i;
                if (fillCanvasColors[currentPixel])
                {
                    fillObjectColors[i + j * objectWidth] = Color.white;
                    fillObjectForPixel[currentPixel] = fillObjects.Count;
                }
            }
        }
        
        fillTexture.SetPixels32(fillObjectColors);
        fillTexture.Apply();

        // The spare object becomes a used fill: its creation goes on the undo stack and a new
        // spare is instantiated.
        DrawerMain.instance.addToUndoStack(new UndoStackObject(fillObjects[fillObjects.Count - 1], UndoAction.createfillobject));      
        fillObjectCounter++;

        fillObjects.Add(Instantiate(fillObjectPrefab));
        fillObjects[fillObjects.Count - 1].name = "fillObject_" + fillObjectCounter;
        fillObjects[fillObjects.Count - 1].tag = "FillObject";

        // Only the region mask is cleared; visited pixels in boolProcessColor stay set until
        // resetProcessColor runs.
        System.Array.Clear(fillCanvasColors, 0, fillCanvasColors.Length);
    }

    public void CancelCurrentDrawingAction()
    {
        return;
    }

    /// <summary>
    /// Moves a start pixel that lies on a blocked pixel to the nearest usable one, free or owned by
    /// a fill. At distances 1 to 4 it checks right, left, one row on and one row back, in that
    /// order, e.g. a tap two pixels left of a free area returns startPixel + 2. Pixels within five
    /// rows of either end of the canvas, pixels already usable, and pixels with no usable neighbor
    /// come back unchanged.
    /// </summary>
    private int SeekStartPixel(int startPixel)
    {
        if (startPixel < canvasWidth * 5)
        {
            return startPixel;
        }

        if (startPixel > boolProcessColor.Length - canvasWidth * 5)
        {
            return startPixel;
        }

        if (!boolProcessColor[startPixel] || fillObjectForPixel[startPixel] > 0)
        {
            return startPixel;
        }

        for (int i = 1; i <= 4; i++)
        {
            if (!boolProcessColor[startPixel + (i)] || fillObjectForPixel[startPixel + (i)] > 0)
            {
                return (startPixel + (i));
            }
            if (!boolProcessColor[startPixel - (i)] || fillObjectForPixel[startPixel - (i)] > 0)
            {
                return (startPixel - (i));
            }
            if (!boolProcessColor[startPixel + (canvasWidth * i)] || fillObjectForPixel[startPixel + (canvasWidth * i)] > 0)
            {
                return (startPixel + (canvasWidth * i));
            }
            if (!boolProcessColor[startPixel - (canvasWidth * i)] || fillObjectForPixel[startPixel - (canvasWidth * i)] > 0)
            {
                return (startPixel - (canvasWidth * i));
            }
        }

        return startPixel;
    }

    public void resetProcessColor()
    {
        // Copies each entry of the page's mask, indexed like the canvas, into the working mask.
        for (int i = 0; i < coloringPage.boolReadingColor.Length; i++)
        {
            boolProcessColor[i] = coloringPage.boolReadingColor[i];
        }
    }

    public void ShowPopup(bool doShow)
    {
    }
}
