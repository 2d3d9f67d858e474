/*
 * Checks the complex colour bar that the useComplexColorbar theme setting turns on, and the zoom
 * explanation popup of doShowZoomExplain. PickTint presses a primary colour, shows the tint
 * selector and presses a tint, then returns the tint's image colour. The tests compare that colour
 * with the history pencils, the current drawing colour and drawn pixels. HistoryPencils collects
 * the pencils added for picked tints, which a new page removes.
 */
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The complex colour bar's theme: primary colours, their tints, history pencils; the zoom explanation's theme.
public class ColorbarTests
{
    static void OpenPage(int index)
    {
        Driver.Press("Coloring", "loadKleurplaatFromImage", "ColoringPages/" + index);
        Driver.Wait(1);
    }

    // a primary colour's press fills the tint selector and shows it; then a tint's press
    static Color PickTint(string primary, int tint)
    {
        Driver.Press("ShowExtendBar", "SetColorsOfColorTintPicker", "PrimaryColors/" + primary);
        Driver.Press("ShowExtendBar", "ShowExtendBarColor", "true");
        Driver.Press("ComplexColorbar", "SelectNewColorFromTintSelector", "ColorTintSelector/" + tint);
        Driver.Wait(0.3f);
        return Driver.Find("ColorTintSelector/" + tint).GetComponent<Image>().color;
    }

    static Transform[] HistoryPencils()
    {
        // Enumerating a transform yields its direct children only, and the name test leaves out
        // StartColor and the other fixed pencils.
        return Driver.Find("Pencils").transform.Cast<Transform>().Where(t => t.name == "CustomColor").ToArray();
    }

    [Fact]
    public void APickedTintBecomesTheFirstPencilAndDrawsInItsColour()
    {
        Game.Theme("useComplexColorbar", true);
        Game.Start();
        Assert.Null(Object.FindObjectOfType<SimpleColorbar>());
        OpenPage(0);
        Driver.Press("ComplexColorbar", "ToggleHistoryPrimaryColorbar");
        Assert.True(Driver.Find("ComplexColorBar").GetComponent<Animator>().GetBool("showPrimary"));
        Color tint = PickTint("blue", 3);
        Transform first = Driver.Find("Pencils/0").transform;
        Assert.Equal("CustomColor", first.name);
        Assert.Equal(tint, first.GetComponent<Image>().color);
        Assert.Equal(tint, DrawerMain.instance.CurColor);
        Assert.True(first.GetComponent<Animator>().GetBool("up"));
        // The new pencil is raised and the start pencil is lowered.
        Assert.False(Driver.Find("Pencils/StartColor").GetComponent<Animator>().GetBool("up"));
        // back from the stamps, the bar is rebuilt with the primary colours closed
        Driver.Press("DrawerMain", "SelectTool", "Stamp");
        Driver.Press("DrawerMain", "SelectTool", "Line");
        Assert.False(Driver.Find("ComplexColorBar").GetComponent<Animator>().GetBool("showPrimary"));
        Driver.Drag(100, 800, 600, 800);
        // 350 is the middle of the drag from x=100 to x=600.
        Assert.Equal((Color32)tint, Game.Pixel(350, 800));
        Assert.True(Game.Errors == "", Game.Errors);
    }

    [Fact]
    public void TintsRunFromNearWhiteThroughThePrimaryColourToNearBlack()
    {
        Game.Theme("useComplexColorbar", true);
        Game.Start();
        OpenPage(0);
        Color blue = Driver.Find("PrimaryColors/blue").GetComponent<Image>().color;
        PickTint("blue", 0);
        Image[] tints = Driver.Find("ColorTintSelector").GetComponentsInChildren<Image>();
        // Tint 0 is white moved 10% towards blue, tint 6 is the primary itself, and tint 11 is
        // blue moved 80% towards black. The last is compared as Color32 so that float rounding
        // does not matter.
        Assert.Equal(Color.Lerp(Color.white, blue, 0.1f), tints[0].color);
        Assert.Equal(blue, tints[6].color);
        Assert.Equal((Color32)Color.Lerp(blue, Color.black, 0.8f), (Color32)tints[11].color);
    }

    [Fact]
    public void PickingATintAgainReusesItsPencilAndANewPageDropsThemAll()
    {
        Game.Theme("useComplexColorbar", true);
        Game.Start();
        OpenPage(0);
        RectTransform container = Driver.Find("Pencils").GetComponent<RectTransform>();
        float width = container.sizeDelta.x;
        Color first = PickTint("red", 2);
        PickTint("green", 8);
        // Picking red tint 2 again adds no third pencil, and its existing pencil moves back to
        // position 0.
        PickTint("red", 2);
        Assert.Equal(2, HistoryPencils().Length);
        Assert.Equal(first, Driver.Find("Pencils/0").GetComponent<Image>().color);
        Assert.Equal(first, DrawerMain.instance.CurColor);
        // The container widens by 106 while it holds the two history pencils.
        Assert.Equal(width + 106, container.sizeDelta.x);

        Driver.Back();
        Driver.Wait(3);
        OpenPage(1);
        // A new page removes all history pencils, restores the container width and resets the
        // colour to the start pencil's.
        Assert.Empty(HistoryPencils());
        Assert.Equal(width, container.sizeDelta.x);
        Assert.Equal(Driver.Find("Pencils/StartColor").GetComponent<Image>().color, DrawerMain.instance.CurColor);
    }

    [Fact]
    public void TheZoomExplanationShowsOnceInItsTheme()
    {
        Game.Theme("doShowZoomExplain", true);
        Game.Start();
        OpenPage(0);
        Assert.Equal(PopupType.ZoomExplain, PopupScreen.CurrentlyOpenPopup);
        Driver.Back();
        Assert.Equal(PopupType.none, PopupScreen.CurrentlyOpenPopup);
        // The theme is set again before the restart, yet the popup stays closed, so having shown
        // once survives a restart.
        Game.Theme("doShowZoomExplain", true);
        Game.Restart();
        OpenPage(1);
        Assert.Equal("canvas", WindowManager.instance.ActivePage);
        Assert.Equal(PopupType.none, PopupScreen.CurrentlyOpenPopup);
    }
}
