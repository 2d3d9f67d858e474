using System.Collections.Generic;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PagesTests
{
    // on the default phone: the middle of Game.PageWithBoxes()'s left box, a point of its left line, a point between the boxes
    const int boxX = 198, boxY = 802, lineX = 118, betweenX = 360;

    static bool Red(Color32 c)
    {
        return c.r > 200 && c.g < 100;
    }

    static bool White(Color32 c)
    {
        return c.r == 255 && c.g == 255 && c.b == 255;
    }

    [Fact]
    public void BlankPageDrawsWithTheLineToolAndOffersNoFill()
    {
        Game.Start(Game.PageWithBoxes());
        Driver.Press("Coloring", "ShowClearCanvas");
        Driver.Frames(2);
        Assert.Equal("canvas", WindowManager.instance.ActivePage);
        Assert.Equal(DrawingModes.draw, DrawerMain.instance.ActiveDrawingMode);
        Assert.False(Driver.Find("FunctionBar/Fill").activeSelf);
        Driver.Drag(200, 600, 500, 700);
        Driver.Frames(2);
        Assert.True(Red(Game.Pixel(350, 650)));
        Assert.Equal("", Game.Errors);
    }

    // after a coloring page the blank page drops its lines; the saved blank drawing opens again with the line tool
    [Fact]
    public void BlankPageAfterAPageAndAgainFromTheGallery()
    {
        Game.Start(Game.PageWithBoxes());
        Driver.Press("Coloring", "loadKleurplaatFromImage", "ColoringPages/0");
        Driver.Frames(5);
        Assert.False(White(Game.Pixel(lineX, boxY)));
        Driver.Press("WindowManager", "CanvasToIndex");
        Driver.Wait(3);
        Driver.Press("Coloring", "ShowClearCanvas");
        Driver.Frames(2);
        Assert.True(White(Game.Pixel(lineX, boxY)));
        Assert.False(Driver.Find("FunctionBar/Fill").activeSelf);
        Driver.Drag(200, 600, 500, 700);
        Driver.Press("WindowManager", "CanvasToIndex");
        Driver.Wait(3);

        Driver.Press("Coloring", "loadKleurplaatFromImage", "SavedDrawings/0");
        Driver.Wait(1);
        Assert.Equal(ColoringPageTypes.LoadedClearPage, Coloring.Instance.CurrentType);
        Assert.Equal(DrawingModes.draw, DrawerMain.instance.ActiveDrawingMode);
        Assert.False(Driver.Find("FunctionBar/Fill").activeSelf);
        Assert.True(Red(Game.Pixel(350, 650)));
        Assert.True(White(Game.Pixel(lineX, boxY)));
        Assert.Equal("", Game.Errors);
    }

    // the pages' lines are white on transparent (the renderer's colour tints them: black on a page, white on a mystery page)
    [Fact]
    public void MysteryPageIsAPageOfTheIndexWhoseLinesStayHiddenWhileFilled()
    {
        Game.Start(Game.PageWithBoxes(shade: 255));
        Driver.Press("PopupManager", "ShowMysteryPopup", "true");
        Assert.Equal(PopupType.MysteryQuestion, PopupScreen.CurrentlyOpenPopup);
        // the popup's yes
        Driver.Press("WindowManager", "SwitchToPage", "canvas");
        Driver.Press("Coloring", "ShowMysteryCanvas");
        Driver.Press("PopupManager", "ShowMysteryPopup", "false");
        Driver.Frames(5);
        Assert.Equal(PopupType.none, PopupScreen.CurrentlyOpenPopup);
        Assert.Contains(Coloring.Instance.Name, SettingsTheme.sortedColoringPages);
        Assert.Equal(DrawingModes.fill, DrawerMain.instance.ActiveDrawingMode);
        Driver.Tap(boxX, boxY);
        Driver.Frames(2);
        Assert.True(Red(Game.Pixel(boxX, boxY)));
        Assert.True(White(Game.Pixel(lineX, boxY)));
        Assert.True(White(Game.Pixel(betweenX, boxY)));
        Assert.Equal("", Game.Errors);
    }

    // a saved mystery drawing opens again with its page's lines still hidden; the same page from the index shows them
    [Fact]
    public void MysteryDrawingFromTheGalleryKeepsItsLinesHidden()
    {
        Game.Start(Game.PageWithBoxes(shade: 255));
        Driver.Press("WindowManager", "SwitchToPage", "canvas");
        Driver.Press("Coloring", "ShowMysteryCanvas");
        Driver.Frames(5);
        Driver.Tap(boxX, boxY);
        Driver.Press("WindowManager", "CanvasToIndex");
        Driver.Wait(3);

        Driver.Press("Coloring", "loadKleurplaatFromImage", "SavedDrawings/0");
        Driver.Wait(1);
        Assert.True(Red(Game.Pixel(boxX, boxY)));
        Assert.True(White(Game.Pixel(lineX, boxY)));
        Driver.Press("WindowManager", "CanvasToIndex");
        Driver.Wait(3);
        Driver.Press("Coloring", "loadKleurplaatFromImage", "ColoringPages/0");
        Driver.Frames(5);
        Assert.False(White(Game.Pixel(lineX, boxY)));
        Assert.Equal("", Game.Errors);
    }

    // each press draws a page of the index at random; in the simple theme the button lights up for a moment
    [Fact]
    public void MysteryPagesAreDrawnAtRandom()
    {
        Game.Theme("isSimpleTheme", true);
        Game.Start(Game.PageWithBoxes());
        Image button = Driver.Find("MysteryButton").GetComponent<Image>();
        Driver.Press("WindowManager", "SwitchToPage", "canvas");
        HashSet<string> names = new HashSet<string>();
        for (int i = 0; i < 12; i++)
        {
            Driver.Press("Coloring", "ShowMysteryCanvas");
            Assert.Equal("button_on", button.sprite.name);
            Driver.Frames(4);
            Assert.Equal("button_off", button.sprite.name);
            names.Add(Coloring.Instance.Name);
        }
        Assert.True(names.Count > 1);
        Assert.Subset(new HashSet<string>(SettingsTheme.sortedColoringPages), names);
        Assert.Equal("", Game.Errors);
    }
}
