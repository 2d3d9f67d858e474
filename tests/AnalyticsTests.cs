/*
 * Checks the analytics log lines. Both tests run the same walk through a page, the share button
 * and two tracking buttons, then keep the Host.SdkLog lines that start with "Analytics: ". Without
 * doCollectAnalytics only screens and the share event appear; with it the other events appear too.
 */
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

// Analytics (Tracking): screens and events through the analytics stand-in; the flagged ones only in their theme.
public class AnalyticsTests
{
    /// <summary>
    /// The 3 s wait after Back lets the return to the index finish before the buttons are pressed.
    /// </summary>
    static string[] OpenAPageGoBackAndPressButtons()
    {
        Driver.Press("Coloring", "loadKleurplaatFromImage", "ColoringPages/0");
        Driver.Wait(1);
        Driver.Back();
        Driver.Wait(3);
        Driver.Press("SocialManager", "ShareAppOnFacebook");
        Driver.Press("Tracking", "logIndexButtonEvent", "Gallery");
        Driver.Press("Tracking", "logCanvasButtonEvent", "Undo");
        return Host.SdkLog.Where(l => l.StartsWith("Analytics: ")).ToArray();
    }

    [Fact]
    public void ScreensAndUnflaggedEventsArePrintedWhileFlaggedOnesAreHeldBack()
    {
        Game.Start();
        string[] log = OpenAPageGoBackAndPressButtons();
        Assert.Contains("Analytics: screen New: Index", log);
        Assert.Contains("Analytics: screen New: Canvas: Clear Coloring Page: fashion-jewelries_6", log);
        // Comparing with a one-element array checks that the share event is the only event line.
        Assert.Equal(new[] { "Analytics: event Share / Facebook: directed to Facebook page / Facebook: directed to Facebook page / 0" },
            log.Where(l => l.StartsWith("Analytics: event")));
    }

    [Fact]
    public void FlaggedEventsArePrintedWhenAnalyticsAreCollected()
    {
        Game.Theme("doCollectAnalytics", true);
        Game.Start();
        string[] log = OpenAPageGoBackAndPressButtons();
        Assert.Contains("Analytics: event Coloringpage Selected / fashion-jewelries_6 / fashion-jewelries_6 / 0", log);
        Assert.Contains("Analytics: event Advertising / Interstitial start: ShowInterstitial called / Interstitial start: ShowInterstitial called / 0", log);
        // An index button event's third field is empty.
        Assert.Contains("Analytics: event IndexButton / Gallery /  / 0", log);
        Assert.Contains("Analytics: event CanvasButton / Undo / Undo / 0", log);
    }
}
