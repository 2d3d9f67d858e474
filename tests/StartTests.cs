/*
 * Starts the game and checks that it opens on the index with one thumbnail per theme page in
 * SettingsTheme's order, and a stamps bar that starts in Stamporder's order. It then starts again
 * with a stamp order that lists one stamp twice.
 */
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartsToTheIndexWithAThumbnailPerPageAndTheStampsInOrder()
    {
        Game.Start();
        Assert.Equal("index", WindowManager.instance.ActivePage);
        Transform thumbs = Driver.Find("ColoringPages").transform;
        Assert.Equal(SettingsTheme.sortedColoringPages,
            thumbs.Cast<Transform>().Select(t => t.GetChild(0).GetComponent<Image>().sprite.name).ToArray());
        Transform stamps = Object.FindObjectOfType<InitStamps>().StampsPanel.transform;
        Assert.Equal(Stamporder.sortedStamps, stamps.Cast<Transform>().Take(Stamporder.sortedStamps.Length).Select(t => t.name).ToArray());
        Assert.Equal("", Game.Errors);

        // a stamp named twice in the order: the rest of the bar and the stamp drawer's setup still follow
        Game.Start(phone: () => Stamporder.sortedStamps = new[] { "combs_2", "combs_2", "brushes_1" });
        InitStamps initStamps = Object.FindObjectOfType<InitStamps>();
        // Both copies stay, and the bar goes on with earrings_1 after the listed stamps.
        Assert.Equal(new[] { "combs_2", "combs_2", "brushes_1", "earrings_1" },
            initStamps.StampsPanel.transform.Cast<Transform>().Take(4).Select(t => t.name).ToArray());
        Assert.Same(initStamps.firstSelectedStamp, initStamps.stamp4.sprite);
        Assert.Equal("", Game.Errors);
    }
}
