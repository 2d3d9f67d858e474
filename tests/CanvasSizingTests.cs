using System.Linq;
using Player;
using UnityEngine;
using Xunit;

// Canvas sizing (CanvasBackground, CameraControl, StampWastebasket): the canvas above the banner strip, at every height.
public class CanvasSizingTests
{
    static void OpenPage(int index)
    {
        Driver.Press("Coloring", "loadKleurplaatFromImage", "ColoringPages/" + index);
        Driver.Wait(1);
    }

    // The page's boxes sit centred in the canvas, above the strip (18% of the screen over the banner) that holds the
    // waste basket: 80% of the strip's part above the banner tall, the banner kept free below it.
    static void AssertLayout()
    {
        CanvasBackground canvas = CanvasBackground.Instance;
        int banner = canvas.BannerHeightPixels, minY = canvas.CanvasMinY;
        Assert.Equal(banner + Mathf.RoundToInt((Screen.height - banner) * 0.18f), minY);
        Assert.Equal(Screen.height - minY, canvas.CanvasHeight);
        Color32[] shot = Host.Screenshot().GetPixels32();
        Color32 at(int x, int y) => shot[y * Screen.width + x];
        Assert.Equal(new Color32(0xe0, 0xe0, 0xe0, 255), at(10, minY - 2));
        Assert.Equal(new Color32(255, 255, 255, 255), at(10, minY));
        int[] lines = Enumerable.Range(0, Screen.height).Where(y => Enumerable.Range(0, Screen.width).Any(x => at(x, y).r == 0)).ToArray();
        Assert.InRange((lines.First() + lines.Last()) / 2f, minY + canvas.CanvasHeight / 2f - 3, minY + canvas.CanvasHeight / 2f + 3);
        int[] basket = Enumerable.Range(0, Screen.height).Where(y => at(Screen.width / 2, y).r == 0x75).ToArray();
        Assert.InRange(basket.Length, 0.8f * (minY - banner) - 1, 0.8f * (minY - banner) + 1);
        Assert.True(basket.First() > banner && basket.Last() < minY);
    }

    [Fact]
    public void TheCanvasSitsAboveTheBannerStripAndANewScreenHeightResizesItAtTheNextPage()
    {
        Game.Start(Game.PageWithBoxes());
        OpenPage(0);
        AssertLayout();
        Screen.height = 1151;
        Driver.Back();
        Driver.Wait(3);
        Assert.Equal(325, CanvasBackground.Instance.CanvasMinY);
        OpenPage(1);
        Assert.Equal(301, CanvasBackground.Instance.CanvasMinY);
        AssertLayout();
        // the fill scans the new canvas: a tap in the left box fills it
        int y = CanvasBackground.Instance.CanvasMinY + CanvasBackground.Instance.CanvasHeight / 2;
        Driver.Tap(180, y);
        Assert.Equal((Color32)DrawerMain.instance.CurColor, Game.Pixel(180, y));
        Assert.Equal("", Game.Errors);
    }

    [Fact]
    public void TheCameraShowsScreenPixelsAsWorldUnitsAtOddAndEvenHeights()
    {
        foreach (int height in new[] { 1280, 1151 })
        {
            Game.Start(phone: () => Screen.height = height);
            Vector3 bottomLeft = Camera.main.ScreenToWorldPoint(Vector3.zero), topRight = Camera.main.ScreenToWorldPoint(new Vector3(720, height, 0));
            Assert.Equal(new Vector2(0, 0), new Vector2(bottomLeft.x, bottomLeft.y));
            Assert.Equal(new Vector2(720, height), new Vector2(topRight.x, topRight.y));
        }
    }
}
