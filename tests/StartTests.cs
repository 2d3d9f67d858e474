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
    }
}
