/*
 * Checks painting on a coloring page: fill taps, line strokes, the eraser, stamps, clearing, zoom
 * and the pencil bar. Each test starts through Open with a generated two-box page and acts through
 * Driver and Host touch input. It then calls Shot, which stores a screenshot in the shared shot
 * array that Px reads, so Shot must follow the action being checked; Tap and Drag add a frame so
 * the result is drawn first. At maps fractions of the page sprite's bounds to screen positions,
 * which relies on the camera showing screen pixels as world units.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;
using Xunit;

public class DrawingTests
{
    /// <summary>
    /// Built once by Game.PageWithBoxes on the first Open and reused by every later one through
    /// ??=.
    /// </summary>
    static string pages;
    /// <summary>
    /// Pixels of the last screenshot, stored row after row from the bottom row, as Px indexes them.
    /// </summary>
    static Color32[] shot;

    // a fresh start with the two-box page opened from the index
    static void Open()
    {
        Game.Start(pages ??= Game.PageWithBoxes());
        Driver.Press("Coloring", "loadKleurplaatFromImage", "ColoringPages/0");
        Driver.Frames(5);
    }

    // a point of the page, in fractions of its width and height, on the screen
    static Vector2 At(float u, float v)
    {
        Bounds b = Coloring.Instance.GetComponent<SpriteRenderer>().bounds;
        // Example: bounds starting at (0,300) and sized 720x900 give At(.25f, .5f) = (180, 750).
        return new Vector2(b.min.x + u * b.size.x, b.min.y + v * b.size.y);
    }

    static void Shot()
    {
        shot = Host.Screenshot().GetPixels32();
    }

    static Color32 Px(Vector2 p)
    {
        // Coordinates are truncated, so (180.7, 750.2) reads pixel 180 of row 750.
        return shot[(int)p.y * Screen.width + (int)p.x];
    }

    static Color32 PencilColor(string name)
    {
        return Driver.Find("ColorPanelContent/" + name).GetComponent<Image>().color;
    }

    // the press of a pencil of the colour bar
    static void Pencil(string name)
    {
        // Together the two presses set the drawing colour and raise that pencil in the bar, as the
        // rainbow test checks with its up flags.
        Driver.Press("DrawerMain", "ChangeCurColor", "ColorPanelContent/" + name);
        Driver.Press("ColorPanelContent/" + name + ":PushDown", "doPush");
    }

    static void Tap(Vector2 p)
    {
        Driver.Tap(p.x, p.y);
        // One frame after the input lets the result be drawn before a Shot.
        Driver.Frames(1);
    }

    static void Drag(Vector2 a, Vector2 b, int steps = 10)
    {
        Driver.Drag(a.x, a.y, b.x, b.y, steps);
        Driver.Frames(1);
    }

    static readonly Color32 white = new Color32(255, 255, 255, 255), black = new Color32(0, 0, 0, 255);

    [Fact]
    public void OpeningAPageMarksExactlyItsLinePixelsForFillingAndChoosesTheFillTool()
    {
        Open();
        Coloring coloring = Coloring.Instance;
        Sprite page = coloring.GetComponent<SpriteRenderer>().sprite;
        Color32[] texels = page.texture.GetPixels32();
        Vector3 corner = coloring.transform.position;
        int w = Screen.width, h = CanvasBackground.Instance.CanvasHeight, minY = CanvasBackground.Instance.CanvasMinY, wrong = 0, lines = 0;
        float perTexel = 1 / page.pixelsPerUnit;
        for (int y = 0; y < h; y++)
        {
            for (int x = 0; x < w; x++)
            {
                // The centre of canvas pixel (x, y) sits at screen height y + minY. Subtracting
                // the page's corner and dividing by a texel's world size gives the texel. Example:
                // with corner (0, 300), one texel per unit and minY 300, canvas pixel (10, 5)
                // reads texel (10, 5).
                int tx = (int)Math.Floor((x + 0.5f - corner.x) / perTexel), ty = (int)Math.Floor((y + minY + 0.5f - corner.y) / perTexel);
                bool line = tx >= 0 && ty >= 0 && tx < page.texture.width && ty < page.texture.height && texels[ty * page.texture.width + tx].a > 0;
                lines += line ? 1 : 0;
                // The expected mask is the page's opaque texels plus the canvas's one-pixel
                // border. boolReadingColor holds one flag per canvas pixel, in rows of w.
                wrong += (line || x == 0 || y == 0 || x == w - 1 || y == h - 1) != coloring.boolReadingColor[y * w + x] ? 1 : 0;
            }
        }
        // Guards against a page with no lines passing the comparison trivially.
        Assert.True(lines > 1000);
        Assert.Equal(0, wrong);
        Assert.Equal(DrawingModes.fill, DrawerMain.instance.ActiveDrawingMode);
        Assert.Equal("button_on", Driver.Find("FunctionBar/Fill").GetComponent<Image>().sprite.name);
        Assert.Equal("button_off", Driver.Find("FunctionBar/Line").GetComponent<Image>().sprite.name);
        Assert.True(DrawerMain.instance.BoolCanvasClear);

        // the next page's texture replaces this one's, which is freed
        Driver.Press("WindowManager", "CanvasToIndex");
        Driver.Wait(3);
        Driver.Press("Coloring", "loadKleurplaatFromImage", "ColoringPages/1");
        Driver.Frames(5);
        // UnityEngine.Object's == reports a destroyed texture as null, so this checks that the old
        // texture was destroyed.
        Assert.True(page.texture == null);
        Assert.False(coloring.GetComponent<SpriteRenderer>().sprite.texture == null);
    }

    [Fact]
    public void ATapFillsTheEnclosedAreaAnotherColourRecoloursItAndUndoRevertsBoth()
    {
        Open();
        Color32 red = PencilColor("red"), green = PencilColor("green");
        Tap(At(.25f, .5f));
        Shot();
        // Points across the left box all take the fill. The outline at .125 stays black, and
        // points outside the box and in the right box stay white.
        Assert.Equal(red, Px(At(.25f, .5f)));
        Assert.Equal(red, Px(At(.16f, .28f)));
        Assert.Equal(red, Px(At(.34f, .72f)));
        Assert.Equal(black, Px(At(.125f, .5f)));
        Assert.Equal(white, Px(At(.1f, .5f)));
        Assert.Equal(white, Px(At(.4f, .5f)));
        Assert.Equal(white, Px(At(.75f, .5f)));
        Assert.False(DrawerMain.instance.BoolCanvasClear);
        Assert.True(DrawerMain.instance.BoolSaveNecessary);

        Pencil("green");
        // A second tap in the same box with green recolours the whole area, and each Undo reverts
        // one fill.
        Tap(At(.3f, .4f));
        Shot();
        Assert.Equal(green, Px(At(.25f, .5f)));
        Assert.Equal(white, Px(At(.4f, .5f)));

        Driver.Press("DrawerMain", "Undo");
        Shot();
        Assert.Equal(red, Px(At(.25f, .5f)));
        Driver.Press("DrawerMain", "Undo");
        Shot();
        Assert.Equal(white, Px(At(.25f, .5f)));
    }

    [Fact]
    public void TheLineToolStrokesInTheChosenColourMaterialAndThicknessOrInRainbowColours()
    {
        Open();
        Driver.Press("DrawerMain", "SelectTool", "Line");
        int canvasHeight = CanvasBackground.Instance.CanvasHeight;
        // a stroke's width: the pixels of its colour in the column through its middle
        Func<Color32, int> width = c => Enumerable.Range(0, Screen.height).Count(y => shot[y * Screen.width + Screen.width / 2].Equals(c));

        Drag(new Vector2(100, 400), new Vector2(600, 400));
        Shot();
        // The default stroke is 1% of the canvas height, rounded; a 1000-pixel canvas gives a
        // 10-pixel stroke.
        Assert.Equal((int)Mathf.Round(canvasHeight / 100f), width(PencilColor("red")));

        Pencil("blue");
        Driver.Press("LineDrawer", "SetMaterial", "hearts");
        // Calls the property's setter by name, and 300 triples the width to 3% of the canvas
        // height.
        Driver.Press("LineDrawer", "set_LineThicknessRelativePercentage", "300");
        Drag(new Vector2(100, 1100), new Vector2(600, 1100));
        Shot();
        Assert.Equal((int)Mathf.Round(canvasHeight * 3 / 100f), width(PencilColor("blue")));
        // The pixel one whole stroke width below the line's centre is white, so the thick stroke
        // stays within its width.
        Assert.Equal(white, Px(new Vector2(360, 1100 - canvasHeight * 3 / 100f)));
        // Reads the private vectroLines list by reflection; its entry second from the end is
        // expected to carry the hearts texture.
        List<VectorLine> lines = (List<VectorLine>)typeof(LineDrawer).GetField("vectroLines", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(UnityEngine.Object.FindObjectOfType<LineDrawer>());
        Assert.Equal("hearts", lines[lines.Count - 2].texture.name);

        Driver.Press("LineDrawer", "ActivateRainbow");
        Drag(new Vector2(50, 1000), new Vector2(670, 1000), 30);
        Shot();
        // Collects the colours along the row the stroke crossed; a rainbow stroke gives at least
        // five, with pure red, green and blue among them.
        HashSet<Color32> colors = new HashSet<Color32>(Enumerable.Range(50, 620).Select(x => Px(new Vector2(x, 1000))));
        Assert.True(colors.Count >= 5);
        Assert.Contains(new Color32(255, 0, 0, 255), colors);
        Assert.Contains(new Color32(0, 255, 0, 255), colors);
        Assert.Contains(new Color32(0, 0, 255, 255), colors);
    }

    [Fact]
    public void OnlyAOneFingerTouchStartingOnTheCanvasDraws()
    {
        Open();
        Driver.Press("DrawerMain", "SelectTool", "Line");
        // This drag starts below the canvas, in the strip under it, and runs through (360, 800).
        // The later check that (360, 800) is white shows that this drag drew nothing.
        Drag(new Vector2(360, CanvasBackground.Instance.CanvasMinY / 2), new Vector2(360, 1000));
        Host.SetTouches(new Touch { position = new Vector2(100, 600), phase = TouchPhase.Began });
        Host.Frame();
        // A one-finger touch moving from x=100 to x=600 at y=600 draws through x=360.
        Host.SetTouches(new Touch { position = new Vector2(600, 600), deltaPosition = new Vector2(500, 0), phase = TouchPhase.Moved });
        Host.Frame();
        Shot();
        Assert.Equal(PencilColor("red"), Px(new Vector2(360, 600)));

        // a second finger: the stroke is taken back
        Driver.Pinch(360, 600, 100, 100);
        Driver.Frames(1);
        Shot();
        Assert.Equal(white, Px(new Vector2(360, 600)));
        Assert.Equal(white, Px(new Vector2(360, 800)));
    }

    [Fact]
    public void TheEraserWhitensAcrossAFillUnderThePageLines()
    {
        Open();
        Tap(At(.25f, .5f));
        Driver.Press("DrawerMain", "SelectTool", "Eraser");
        Drag(At(.05f, .5f), At(.45f, .5f));
        Shot();
        Assert.Equal(white, Px(At(.25f, .5f)));
        Assert.Equal(black, Px(At(.125f, .5f)));
        // The eraser path ran at half height, so the fill lower down in the box stays red.
        Assert.Equal(PencilColor("red"), Px(At(.25f, .4f)));

        // a second finger cancels a stroke; the next stroke erases as before
        Driver.Press("DrawerMain", "SelectTool", "Fill");
        Tap(At(.75f, .5f));
        Driver.Press("DrawerMain", "SelectTool", "Eraser");
        Vector2 a = At(.55f, .5f), b = At(.6f, .5f);
        Host.SetTouches(new Touch { position = a, phase = TouchPhase.Began });
        Host.Frame();
        Host.SetTouches(new Touch { position = b, deltaPosition = b - a, phase = TouchPhase.Moved });
        Host.Frame();
        // The pinch cancels the eraser stroke begun at .55. The drag after it starts fresh and
        // whitens the right box's fill.
        Driver.Pinch(360, 300, 100, 100);
        Drag(At(.55f, .5f), At(.95f, .5f));
        Shot();
        Assert.Equal(white, Px(At(.75f, .5f)));
        Assert.True(Game.Errors == "", Game.Errors);
    }

    [Fact]
    public void StampsArePlacedWhereTouchedDiscardedOnTheBasketAndRemovedByAShortEraserTap()
    {
        Open();
        Driver.Press("DrawerMain", "SelectTool", "Stamp");
        Assert.True(Driver.Find("SelectBar").GetComponent<Animator>().GetBool("StampBarUp"));
        Vector2 place = At(.5f, .1f);
        Tap(place);
        GameObject stamp = GameObject.FindGameObjectsWithTag("StampObject").Single();
        // The stamp lands at the tap and is parented to the zoom container.
        Assert.Equal(place, (Vector2)stamp.transform.position);
        Assert.Equal(ZoomContainer.Instance.transform, stamp.transform.parent);
        Shot();
        Assert.NotEqual(white, Px(place));

        // The drag starts at .9, away from the stamp, so the stamp stays where it is.
        Drag(At(.5f, .9f), new Vector2(360, CanvasBackground.Instance.CanvasMinY / 2));
        Assert.Single(GameObject.FindGameObjectsWithTag("StampObject"));

        Driver.Press("DrawerMain", "SelectTool", "Eraser");
        Tap(place);
        // A short eraser tap on the stamp deactivates it and leaves no drag target; Undo then
        // reactivates it at the same place.
        Assert.False(stamp.activeSelf);
        Assert.Null(DrawerMain.instance.DragTarget);
        Shot();
        Assert.Equal(white, Px(place));

        Driver.Press("DrawerMain", "Undo");
        Assert.True(stamp.activeSelf);
        Assert.Equal(place, (Vector2)stamp.transform.position);

        // a pinch that started on the stamp leaves it to the next tap's own target
        Driver.Pinch(place.x + 30, place.y, 60, 60);
        Tap(At(.5f, .9f));
        Assert.True(stamp.activeSelf);
    }

    [Fact]
    public void ClearAfterThePopupEmptiesTheCanvasAndItsUndo()
    {
        Open();
        Tap(At(.25f, .5f));
        Driver.Press("DrawerMain", "SelectTool", "Line");
        Drag(new Vector2(100, 400), new Vector2(600, 400));
        Driver.Press("DrawerMain", "SelectTool", "Stamp");
        Tap(At(.5f, .1f));
        // The pinch zooms in, so the test can check that Clear also restores scale 1.
        Driver.Pinch(360, 700, 100, 200);

        Driver.Press("PopupManager", "ShowClearPopup", "true");
        Assert.Equal(PopupType.ClearDrawing, PopupScreen.CurrentlyOpenPopup);
        Driver.Press("DrawerMain", "ClearCanvas");
        Driver.Press("PopupManager", "ShowClearPopup", "false");
        Driver.Press("DrawerMain", "Undo");
        Driver.Frames(1);
        Shot();
        Assert.Equal(white, Px(At(.25f, .5f)));
        Assert.Equal(white, Px(new Vector2(360, 400)));
        Assert.Empty(GameObject.FindGameObjectsWithTag("StampObject"));
        Assert.Equal(1, ZoomContainer.Instance.transform.localScale.x);
        Assert.True(DrawerMain.instance.BoolCanvasClear);
    }

    [Fact]
    public void AFillWhileZoomedInLandsWhereTouchedAndANewPageResetsTheZoom()
    {
        Open();
        Transform zoom = ZoomContainer.Instance.transform;
        // A pinch from 200 to 20 apart would zoom out, but the scale stays 1 and the offset zero,
        // so zooming does not go below the start.
        Driver.Pinch(360, 700, 200, 20);
        Assert.Equal(1, zoom.localScale.x);
        Assert.Equal(Vector3.zero, ZoomContainer.Instance.OffsetToStartPosition);

        Vector2 center = At(.25f, .5f);
        // Spreading the fingers from 100 to 200 apart around the box's centre doubles the scale.
        Driver.Pinch(center.x, center.y, 100, 200);
        Assert.Equal(2, zoom.localScale.x, 3);
        Vector3 offset = ZoomContainer.Instance.OffsetToStartPosition;
        // Both fingers move 40 pixels right over 10 steps, and the offset follows by the same 40.
        Driver.Gesture(10, center - new Vector2(50, 0), center - new Vector2(10, 0), center + new Vector2(50, 0), center + new Vector2(90, 0));
        Assert.Equal(offset.x + 40, ZoomContainer.Instance.OffsetToStartPosition.x, 3);

        // right of the box at zoom 1, inside it as zoomed and moved
        Vector2 touch = center + new Vector2(150, 0);
        Tap(touch);
        Shot();
        Assert.Equal(PencilColor("red"), Px(touch));
        Assert.Equal(white, Px(At(.45f, .5f)));

        // ShowClearCanvas resets the zoom and offset, hides the Fill button and switches to the
        // draw mode.
        Driver.Press("Coloring", "ShowClearCanvas");
        Assert.Equal(1, zoom.localScale.x);
        Assert.Equal(Vector3.zero, ZoomContainer.Instance.OffsetToStartPosition);
        Assert.False(Driver.Find("FunctionBar/Fill").activeSelf);
        Assert.Equal(DrawingModes.draw, DrawerMain.instance.ActiveDrawingMode);
    }

    [Fact]
    public void TheRainbowPencilShowsWithTheLineToolOnlyAndTheColourBarRaisesTheChosenPencil()
    {
        Open();
        GameObject rainbow = Driver.Find("ColorPanelContent/RainbowBackground");
        Func<string, bool> up = p => Driver.Find("ColorPanelContent/" + p).GetComponent<Animator>().GetBool("up");
        Assert.False(rainbow.activeSelf);
        Assert.True(up("red"));
        foreach (string tool in new[] { "Line", "Eraser", "Line", "Stamp", "Fill" })
        {
            Driver.Press("DrawerMain", "SelectTool", tool);
            // Through this sequence, the rainbow pencil is shown only while the line tool is
            // selected, including when the line tool is chosen again after the eraser.
            Assert.Equal(tool == "Line", rainbow.activeSelf);
        }

        Pencil("green");
        Assert.Equal(PencilColor("green"), (Color32)DrawerMain.instance.CurColor);
        Assert.True(up("green"));
        Assert.False(up("red"));
        Tap(At(.25f, .5f));
        Shot();
        Assert.Equal(PencilColor("green"), Px(At(.25f, .5f)));

        Driver.Press("DrawerMain", "SelectTool", "Stamp");
        Driver.Press("DrawerMain", "SelectTool", "Line");
        Animator selectBar = Driver.Find("SelectBar").GetComponent<Animator>();
        // After the stamps and back to lines, the colour bar is up again and the chosen pencil
        // stays raised.
        Assert.True(selectBar.GetBool("ColorBarUp"));
        Assert.False(selectBar.GetBool("StampBarUp"));
        Assert.True(up("green"));

        // the rainbow pencil, a fill, back to the line tool: the rainbow pencil is up and draws in rainbow colours
        Driver.Press("LineDrawer", "ActivateRainbow");
        Driver.Press("ColorPanelContent/RainbowBackground:PushDown", "doPush");
        Driver.Press("DrawerMain", "SelectTool", "Fill");
        Driver.Press("DrawerMain", "SelectTool", "Line");
        Assert.True(up("RainbowBackground"));
        Drag(new Vector2(50, 1000), new Vector2(670, 1000), 30);
        Shot();
        // At least five distinct colours along the row show that the rainbow stayed on through the
        // fill tool.
        Assert.True(Enumerable.Range(50, 620).Select(x => Px(new Vector2(x, 1000))).Distinct().Count() >= 5);
    }
}
