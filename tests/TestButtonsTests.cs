/*
 * Checks the test buttons and where drawings are saved. Each of the three reset presses must clear
 * the no-ads pref and the e-book status that the set buttons wrote, as seen after a restart. The
 * saving path is stored in prefs and kept over restarts.
 */
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

// The test buttons (no ads, e-book status, the three player prefs resets) and the saving path (MonkeysPath).
public class TestButtonsTests
{
    [Fact]
    public void TestButtonsSetNoAdsAndTheEbookStatusAndEachResetForgetsThem()
    {
        // Each reset starts from a new Game.Start.
        foreach (string[] reset in new[] { new[] { "InitColoringpageIndex", "testDeletePlayerPrefs" },
            new[] { "PopupManager", "DeleteAllPlayerPrefs" }, new[] { "IapStore", "testDeleteNoadsPlayerPrefs" } })
        {
            Game.Start();
            Driver.Press("IapStore", "testSetNoAds");
            Assert.False(Driver.Find("IndexButtons").transform.Find("NoAdsButton").gameObject.activeSelf);
            Assert.Contains("SuperAwesome: banner 30139 closed", Host.SdkLog);
            Driver.Press("Ebook", "testSetStatus", "PaymentSucces");
            // Regaining focus after a paid status opens the email popup.
            Driver.Focus(true);
            Assert.Equal(PopupType.GetEmail, PopupScreen.CurrentlyOpenPopup);
            Assert.Equal("yes", PlayerPrefs.GetString("noads"));

            Driver.Press(reset[0], reset[1]);
            Assert.False(PlayerPrefs.HasKey("noads"));
            Game.Restart();
            // After the restart the e-book status is back at its base state, and no popup opens.
            Assert.Equal(EbookPurchaseStatus.BaseState, Ebook.Instance.CurrentStatus);
            Assert.Equal(PopupType.none, PopupScreen.CurrentlyOpenPopup);
        }
        Assert.True(Game.Errors == "", Game.Errors);
    }

    static string[] SaveADrawing()
    {
        Driver.Press("Coloring", "loadKleurplaatFromImage", "ColoringPages/0");
        Driver.Wait(1);
        Driver.Press("DrawerMain", "SelectTool", "Line");
        Driver.Drag(100, 800, 600, 800);
        Driver.Back();
        Driver.Wait(3);
        // Lists only the xml files directly in the saving folder.
        return Directory.GetFiles(MonkeysPath.SavingDataPath, "*.xml");
    }

    [Fact]
    public void DrawingsAreSavedInTheExternalFilesFolderOrInTheOneStoredBefore()
    {
        Game.Start();
        Assert.Equal(Game.DataFolder, MonkeysPath.SavingDataPath);
        Assert.Equal(Game.DataFolder, PlayerPrefs.GetString("savingdatapath"));
        Assert.Single(SaveADrawing());

        // The internal folder is a "files" subfolder of the data folder, and a restart keeps it as
        // the saving path.
        MonkeysPath.SavingDataPath = MonkeysPath.InternalPath;
        Game.Restart();
        Assert.Equal(Path.Combine(Game.DataFolder, "files"), MonkeysPath.SavingDataPath);
        // One xml there: the listing leaves out the earlier drawing in the parent folder.
        Assert.Single(SaveADrawing());
    }
}
