/*
 * Checks the local notifications listed in Host.Notifications. Each start logs that all
 * notifications are cleared, and opening a page schedules two finish reminders in the phone's
 * language. When the theme defines batches of new pages, the first start schedules one news
 * notification per batch and no reminders. Scheduled renders each entry as id, delay in days,
 * title and body, so whole schedules compare as one string.
 */
using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

public class PushTests
{
    static string Scheduled()
    {
        return string.Join("; ", Host.Notifications.Select(n => n.Id + " in " + n.Delay.TotalDays + ": " + n.Title + " - " + n.Body));
    }

    [Fact]
    public void OpeningAPageSchedulesTheFinishRemindersAndStartingClearsThem()
    {
        Game.Start();
        // The first notifications line in the log must be the clear, before any scheduling.
        Assert.Equal("Notifications: all cleared", Host.SdkLog.First(l => l.StartsWith("Notifications")));
        Assert.Empty(Host.Notifications);
        Driver.Press("Coloring", "loadKleurplaatFromImage", "ColoringPages/0");
        Driver.Wait(1);
        // Reminders take ids 0 and 2, due in 1 and 7 days; the title is the app name.
        const string reminders = "0 in 1: Dress Up game: Coloring pages - Do you want to finish your drawing?; " +
            "2 in 7: Dress Up game: Coloring pages - Do you want to finish your drawing?";
        Assert.Equal(reminders, Scheduled());

        // After a German restart the blank canvas schedules the same reminders with German texts.
        Game.Restart(() => Application.systemLanguage = SystemLanguage.German);
        Assert.Contains("Notifications: all cleared", Host.SdkLog);
        Driver.Press("Coloring", "ShowClearCanvas");
        Assert.Equal("0 in 1: Anzieh Spiel: Malvorlagen - Möchten Sie Ihre Zeichnung fortsetzen?; " +
            "2 in 7: Anzieh Spiel: Malvorlagen - Möchten Sie Ihre Zeichnung fortsetzen?", Scheduled());
    }

    [Fact]
    public void BatchesOfNewPagesScheduleTheirsOnTheFirstStartInsteadOfTheReminders()
    {
        System.Action batches = () =>
        {
            // Batch number to days before release: batches 1, 2 and 3 at 0, 5 and 12 days give ids
            // and delays 0, 5 and 12; one page is put in batch 2.
            SettingsTheme.DaysBeforeReleaseBatchOffColoringPages = new Dictionary<int, int> { { 1, 0 }, { 2, 5 }, { 3, 12 } };
            SettingsTheme.ColoringPagesInBatch = new Dictionary<string, int> { { "fashion-bags_2", 2 } };
        };
        Game.Start(phone: batches);
        string news = "0 in 0: Dress Up game: Coloring pages - We added new coloring pages. Enjoy Coloring!; " +
            "5 in 5: Dress Up game: Coloring pages - We added new coloring pages. Enjoy Coloring!; " +
            "12 in 12: Dress Up game: Coloring pages - We added new coloring pages. Enjoy Coloring!";
        Assert.Equal(news, Scheduled());
        // Opening a page while the news is scheduled adds no reminders.
        Driver.Press("Coloring", "loadKleurplaatFromImage", "ColoringPages/0");
        Driver.Wait(1);
        Assert.Equal(news, Scheduled());

        // A later start with the same batches schedules nothing, so the news belongs to the first
        // start only.
        Game.Restart(batches);
        Assert.Empty(Host.Notifications);
    }
}
