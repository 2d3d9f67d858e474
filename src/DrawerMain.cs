/*
 * Routes single-finger touches on the canvas page to whichever of four drawing tools is active, as
 * begin, move and end calls. It keeps the state those tools share: per-layer sorting counters, the
 * current colour, the save and clear flags and the undo stack. Update turns each touch phase into
 * an IDrawer call and cancels a stroke once a second finger lands. ActivateDrawingTool swaps the
 * active tool, its button sprites and the colour or stamp bar. Start must run before any touch,
 * because it seeds the counters that DrawBegin indexes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DrawerMain : MonoBehaviour
{

    /// <summary>
    /// Filled lazily by the instance getter.
    /// </summary>
    private static DrawerMain _instance;

    [SerializeField] private LineDrawer lineDrawer;
    [SerializeField] private FillDrawer fillDrawer;
    [SerializeField] private EraserDrawer eraserDrawer;
    [SerializeField] private StampDrawer stampDrawer;

    [SerializeField] private SpriteSwap lineButton;
    [SerializeField] private SpriteSwap fillButton;
    [SerializeField] private SpriteSwap eraserButton;
    [SerializeField] private SpriteSwap stampButton;

    [SerializeField] private ShowSelectBar selectBar;
    [SerializeField] private GameObject loadedDrawingGameObject;

    // lines, fills and eraser strokes share one layer, so they cover each other in the order drawn
    private const string drawingLayer = "Background";
    private const string stampLayer = "Stamps";

    /// <summary>
    /// Next sorting order per layer name; each stroke takes the current value and increments it, so
    /// later strokes render above earlier ones on the same layer. Example: line, line, fill get 0,
    /// 1, 2 on Background, while a stamp after them gets 0 on Stamps. A layer without a key here
    /// makes Update throw KeyNotFoundException.
    /// </summary>
    public Dictionary<string, int> sortingOrder = new Dictionary<string, int>();

    private IDrawer activeDrawer;
    private DrawingModes activeDrawingMode = DrawingModes.draw;
    private Color curColor;
    /// <summary>
    /// Entries may outlive their objects; Undo drops those it finds destroyed.
    /// </summary>
    private Stack<UndoStackObject> undoStack = new Stack<UndoStackObject>();
    /// <summary>
    /// True only between a DrawBegin and its DrawEnd or cancel, so a stroke that began below the
    /// canvas gets no further calls.
    /// </summary>
    private bool busyWithDrawing;
    /// <summary>
    /// Ties move and end phases to the finger that began the stroke, in case a different finger is
    /// at index 0 later.
    /// </summary>
    private int drawingFingerId;
    /// <summary>
    /// Line drawer's rainbow state, kept while another tool is active so it can be restored on
    /// return.
    /// </summary>
    private bool rainbowOnLeavingLine;

    public static DrawerMain instance
    {
        get
        {
            if (_instance == null)
            {
                // If the scene has no DrawerMain this stays null and every access searches again.
                _instance = FindObjectOfType<DrawerMain>();
            }
            return _instance;
        }
    }

    public Color CurColor
    {
        get { return curColor; }
    }

    public DrawingModes ActiveDrawingMode
    {
        get { return activeDrawingMode; }
    }

    public bool BoolCanvasClear { get; set; }
    public bool BoolSaveNecessary { get; set; }
    public bool DrawingEnabled { get; set; }
    public GameObject DragTarget { get; set; }

    // Awake of CanvasBackground has sized the canvas by now
    void Start()
    {
        lineDrawer.SortingLayer = drawingLayer;
        fillDrawer.SortingLayer = drawingLayer;
        eraserDrawer.SortingLayer = drawingLayer;
        stampDrawer.SortingLayer = stampLayer;

        lineDrawer.AppStart();
        fillDrawer.AppStart();
        eraserDrawer.AppStart();
        stampDrawer.AppStart();

        resetSortingOrders();
        activeDrawer = lineDrawer;
    }

    void Update()
    {
        if (!DrawingEnabled || WindowManager.instance.ActivePage != "canvas" || Input.touchCount == 0)
        {
            return;
        }

        // a second finger is a zoom gesture (ZoomContainer)
        if (Input.touchCount > 1)
        {
            if (busyWithDrawing)
            {
                activeDrawer.CancelCurrentDrawingAction();
                busyWithDrawing = false;
            }
            return;
        }

        Touch touch = Input.GetTouch(0);
        Vector3 touchPosition = Camera.main.ScreenToWorldPoint(touch.position);
        // Drawn objects are placed on the z = 0 plane, not at the camera's depth.
        touchPosition.z = 0;

        if (touch.phase == TouchPhase.Began)
        {
            // touches starting in the bars below the canvas draw nothing
            if (touchPosition.y >= Singleton<CanvasBackground>.Instance.CanvasMinY)
            {
                busyWithDrawing = true;
                drawingFingerId = touch.fingerId;
                // Post-increment: the drawer receives the current order and the counter moves on
                // for the next stroke.
                activeDrawer.DrawBegin(touchPosition, sortingOrder[activeDrawer.SortingLayer]++);
            }
        }
        else if (busyWithDrawing && touch.fingerId == drawingFingerId)
        {
            // A stationary finger matches no branch and the stroke simply stays open.
            if (touch.phase == TouchPhase.Moved)
            {
                activeDrawer.DrawMove(touchPosition);
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                activeDrawer.DrawEnd();
                busyWithDrawing = false;
                // Only a finished stroke marks the drawing as changed; cancelled strokes leave
                // both flags as they were.
                BoolSaveNecessary = true;
                BoolCanvasClear = false;
            }
            else if (touch.phase == TouchPhase.Canceled)
            {
                activeDrawer.CancelCurrentDrawingAction();
                busyWithDrawing = false;
            }
        }
    }

    // the stamp a touch started on (DragTarget) is that touch's only, also after a two-finger gesture
    void LateUpdate()
    {
        // LateUpdate runs after every Update of the frame, so other scripts still see DragTarget
        // on the frame the touch ends.
        if (Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled))
        {
            DragTarget = null;
        }
    }

    /// <summary>
    /// The tool buttons: "Line", "Fill", "Eraser" or "Stamp", pressed by the user.
    /// </summary>
    public void SelectTool(string tool)
    {
        ActivateDrawingTool(tool, true);
    }

    /// <summary>
    /// Picks a tool. buttonActivated tells whether it is a press of the tool's button, which also opens or closes
    /// the extend bar; picking from code leaves the extend bar alone.
    /// </summary>
    public void ActivateDrawingTool(string tool, bool buttonActivated)
    {
        // Needed to detect the transitions into and out of stamp mode below.
        DrawingModes previousMode = activeDrawingMode;

        if (tool == "Fill")
        {
            activeDrawer = fillDrawer;
            activeDrawingMode = DrawingModes.fill;
        }
        else if (tool == "Eraser")
        {
            activeDrawer = eraserDrawer;
            activeDrawingMode = DrawingModes.erase;
        }
        else if (tool == "Stamp")
        {
            activeDrawer = stampDrawer;
            activeDrawingMode = DrawingModes.stamp;
        }
        else
        {
            // Any unrecognised tool string falls back to the line tool.
            activeDrawer = lineDrawer;
            activeDrawingMode = DrawingModes.draw;
        }
        // Called even when the same tool is picked again.
        activeDrawer.ActivateDrawer();

        setToolButton(lineButton, activeDrawingMode == DrawingModes.draw);
        setToolButton(fillButton, activeDrawingMode == DrawingModes.fill);
        setToolButton(eraserButton, activeDrawingMode == DrawingModes.erase);
        setToolButton(stampButton, activeDrawingMode == DrawingModes.stamp);

        // the stamp bar takes the colour bar's place
        bool colorBarBack = false;
        // Only on entering stamp mode; pressing Stamp while already in it does not show the bar
        // again.
        if (activeDrawingMode == DrawingModes.stamp && previousMode != DrawingModes.stamp)
        {
            MainColorBarController.Instance.RegisterColorScrollPosition();
            selectBar.DoShowBar("stampbar");
        }
        else if (activeDrawingMode != DrawingModes.stamp && previousMode == DrawingModes.stamp)
        {
            selectBar.DoShowBar("colorbar");
            colorBarBack = true;
        }
        // the colour bar hides the rainbow pencil (and the rainbow) outside line mode; back on the line tool the rainbow comes back with it
        if (previousMode == DrawingModes.draw)
        {
            // Read before ActivateRainbowTool runs below; a switch from line to line also
            // refreshes it.
            rainbowOnLeavingLine = lineDrawer.UseRainbow;
        }
        MainColorBarController.Instance.ActivateRainbowTool(activeDrawingMode == DrawingModes.draw);
        if (activeDrawingMode == DrawingModes.draw && rainbowOnLeavingLine)
        {
            lineDrawer.ActivateRainbow();
        }
        if (colorBarBack)
        {
            // Runs after the rainbow state is settled, and only when coming back from stamp mode.
            MainColorBarController.Instance.RebuildColorBar();
        }

        if (buttonActivated)
        {
            if (activeDrawingMode == DrawingModes.draw)
            {
                Singleton<ShowExtendBar>.Instance.ShowExtendBarLine(true);
            }
            else if (activeDrawingMode == DrawingModes.stamp)
            {
                Singleton<ShowExtendBar>.Instance.ShowExtendBarStamp(true);
            }
            else
            {
                // Fill and eraser share the generic handler.
                Singleton<ShowExtendBar>.Instance.handleToolButton(true);
            }
        }
    }

    private void setToolButton(SpriteSwap button, bool active)
    {
        if (active)
        {
            button.SetActive(false);
        }
        else
        {
            button.SetInActive();
        }
    }

    public void SetFloodfillEnabled(bool enabled)
    {
        // Hides or shows the button only; the active tool is left unchanged, even if it is the
        // fill tool.
        fillButton.gameObject.SetActive(enabled);
    }

    public void ChangeCurColor(GameObject pencil)
    {
        // The pencil object needs an Image component; the active drawer then reads the new colour
        // through CurColor.
        curColor = pencil.GetComponent<Image>().color;
        activeDrawer.ChangeColor();
    }

    public void addToUndoStack(UndoStackObject undoStackObject)
    {
        undoStack.Push(undoStackObject);
    }

    /// <summary>
    /// Reverts the newest action whose object still exists.
    /// </summary>
    public void Undo()
    {
        // Exactly one live action is reverted per call. Example: top entry points at a destroyed
        // object, the next at a hidden line; the first is discarded and the line is reverted. An
        // empty stack changes nothing, including BoolSaveNecessary.
        while (undoStack.Count > 0)
        {
            UndoStackObject undo = undoStack.Pop();
            if (undo.undoObject == null)
            {
                continue;
            }

            if (undo.action == UndoAction.changecolor)
            {
                undo.undoObject.GetComponent<SpriteRenderer>().color = undo.prevColor;
            }
            else if (undo.action == UndoAction.removestamp)
            {
                undo.undoObject.SetActive(true);
                undo.undoObject.transform.localPosition = undo.prevPosition;
            }
            else
            {
                // create and createfillobject are undone by hiding the object rather than
                // destroying it.
                undo.undoObject.SetActive(false);
            }
            BoolSaveNecessary = true;
            return;
        }
    }

    public void ClearCanvas()
    {
        lineDrawer.ClearObjects();
        fillDrawer.ClearObjects();
        eraserDrawer.ClearObjects();
        stampDrawer.ClearObjects();

        // Hides the object that shows a loaded saved drawing under the new strokes.
        loadedDrawingGameObject.SetActive(false);
        // a cleared canvas, as every new page, starts unzoomed
        ZoomContainer.Instance.ResetZoom();
        // Cleared so no entry points at objects the tools just removed.
        undoStack.Clear();
        // Counters restart at 0 for both layers.
        resetSortingOrders();
        BoolCanvasClear = true;
    }

    private void resetSortingOrders()
    {
        sortingOrder[drawingLayer] = 0;
        sortingOrder[stampLayer] = 0;
    }
}
