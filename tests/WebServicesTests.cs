/*
 * Runs the app against a local copy of its web services and checks four things: that server-side
 * settings are taken up at start and kept, that nothing is fetched without a connection, that an
 * unknown package falls back to first-start values, and that the e-book mailing and download flow
 * works. The constructor starts the server on a free port. Phone, passed to Game.Start, redirects
 * the hosts to that server. SetSetting edits the settings copy before the start, and Outbox and
 * Orders read back what the server wrote.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Player;
using UnityEngine;
using Xunit;

// Each test runs the replacement web services in-process on a free loopback port, with a copy of the shipped
// settings and its own orders folder, and points the app's three hosts at it.
public class WebServicesTests : IDisposable
{
    /// <summary>
    /// Path of the e-mail popup; the tests append child names such as EmailText and OkButton to it.
    /// </summary>
    const string GetEmail = "UI/PopupContainer/Popups/GetEmail";
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets fresh temporary settings and
    /// orders folders.
    /// </summary>
    readonly string settings = Directory.CreateTempSubdirectory("web-settings-").FullName;
    readonly string orders = Directory.CreateTempSubdirectory("web-orders-").FullName;
    readonly string address;
    readonly HttpListener server;

    /// <summary>
    /// The shipped settings file is copied so that SetSetting can edit it without touching the
    /// original.
    /// </summary>
    public WebServicesTests()
    {
        File.Copy(Path.Combine(Game.Root, "stubs", "WebServices", "settings", "com.coloring.model.xml"), SettingsFile);
        // Binding to port 0 makes the OS choose a free port; stopping the probe releases it so the
        // server can listen there.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        address = "127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = WebServices.Program.Start(int.Parse(address.Split(':')[1]), settings, orders);
    }

    /// <summary>
    /// Closes the listener after each test so the next test's server starts on its own port.
    /// </summary>
    public void Dispose()
    {
        server.Close();
    }

    string SettingsFile => Path.Combine(settings, "com.coloring.model.xml");
    /// <summary>
    /// Gives an empty array until the server has written its first mail, so Assert.Empty works
    /// before any mail is sent.
    /// </summary>
    string[] Outbox => File.Exists(Path.Combine(orders, "outbox.txt")) ? File.ReadAllLines(Path.Combine(orders, "outbox.txt")) : new string[0];
    /// <summary>
    /// Reads the orders file directly, so it is only used once a mail has created an order.
    /// </summary>
    string[] Orders => File.ReadAllLines(Path.Combine(orders, "orders.txt"));

    /// <summary>
    /// Passed to Game.Start so the three web hosts resolve to the local server before the app makes
    /// its first request.
    /// </summary>
    void Phone()
    {
        foreach (string host in new[] { "ws.example", "ws.ebookservice.example", "download.ebookservice.example" })
        {
            Host.WebHosts[host] = address;
        }
    }

    /// <summary>
    /// Replaces the text between the first opening and closing tag of the element. For
    /// "ad_networks" (11 characters), start is the tag's index plus 13, the length of
    /// "&lt;ad_networks&gt;".
    /// </summary>
    void SetSetting(string name, string value)
    {
        string xml = File.ReadAllText(SettingsFile);
        int start = xml.IndexOf("<" + name + ">") + name.Length + 2;
        File.WriteAllText(SettingsFile, xml.Substring(0, start) + value + xml.Substring(xml.IndexOf("</" + name + ">")));
    }

    static void TypeEmail(string email)
    {
        Driver.Type(GetEmail + "/EmailText", email);
    }

    /// <summary>
    /// The two frames let the app handle the server's reply before the test checks the status.
    /// </summary>
    static void SendEmail(string email)
    {
        TypeEmail(email);
        Driver.Press("Ebook", "HandleValidEmailAdress");
        Driver.Frames(2);
    }

    [Fact]
    public void ChangedSettingsAreTakenUpOnStartAndKeptForTheNextStart()
    {
        SetSetting("ad_networks", "admob");
        SetSetting("popup_at_start", "NoAdsPromo");
        SetSetting("buttons_on_index", "iap");
        Game.Start(phone: Phone);
        Assert.Equal("admob", PlayerPrefs.GetString("ad_networks"));
        Assert.Equal("NoAdsPromo", SettingsIni.iniSettings.popup_at_start);
        Assert.False(Driver.Find("IndexButtons/ReviewButton").activeSelf);
        Assert.False(Driver.Find("IndexButtons/MoreAppsButton").activeSelf);
        Assert.True(Driver.Find("IndexButtons/NoAdsButton").activeSelf);
        Assert.DoesNotContain(Host.SdkLog, l => l.StartsWith("SuperAwesome: interstitial") || l.StartsWith("AppLovin: interstitial"));
        Assert.Equal("", Game.Errors);

        // After the restart, the values must come from what the first start stored.
        Game.Restart();
        Assert.Equal("admob", SettingsIni.iniSettings.ad_networks);
        Assert.Equal("NoAdsPromo", SettingsIni.iniSettings.popup_at_start);
        Assert.Equal("iap", SettingsIni.iniSettings.buttons_on_index);
        Assert.False(Driver.Find("IndexButtons/ReviewButton").activeSelf);
    }

    [Fact]
    public void WithNoConnectionNothingIsFetchedAndTheMailWaits()
    {
        SetSetting("ad_networks", "admob");
        Game.Start(phone: () =>
        {
            Phone();
            // Reachability is set after the hosts are redirected, so any request would still reach
            // the local server and show up in the log.
            Application.internetReachability = NetworkReachability.NotReachable;
        });
        // The server's "admob" is not taken up; the first-start list stays.
        Assert.Equal("superawesomevideo,superawesomeinterstitial,applovin,admob", SettingsIni.iniSettings.ad_networks);
        SendEmail("me@example.com");
        Assert.Equal(EbookPurchaseStatus.MailAdresCollected, Ebook.Instance.CurrentStatus);
        Assert.Empty(Outbox);
        Assert.DoesNotContain("GET /", Game.Log);
    }

    [Fact]
    public void AnUnknownPackageLeavesTheFirstStartValues()
    {
        SetSetting("ad_networks", "admob");
        // The package name becomes the request id, which the server does not know.
        Game.Theme("packageName", "com.example.unknown");
        Game.Start(phone: Phone);
        // the server prints its line once the answer is out
        Assert.True(SpinWait.SpinUntil(() => Game.Log.Contains("GET /appsettings7/?id=com.example.unknown -> 404"), 5000));
        Assert.Contains("Unitytest: malformed XML", Game.Log);
        Assert.Equal("superawesomevideo,superawesomeinterstitial,applovin,admob", SettingsIni.iniSettings.ad_networks);
        Assert.Equal("review,iap,moreapps", PlayerPrefs.GetString("buttons_on_index"));
        // A lastConfigUpdate of zero shows that the failed fetch did not count as an update.
        Assert.Equal(0f, PlayerPrefs.GetFloat("lastConfigUpdate"));
    }

    [Fact]
    public void ABoughtEbookIsMailedToAValidAddress()
    {
        Game.Theme("isEbookAvailable", true);
        Game.Start(phone: Phone);
        // Marking the product as paid makes the purchase succeed.
        Host.PaidProducts.Add("ebook1");
        Driver.Press("Ebook", "BuyEbook");
        Driver.Frames(2);
        Assert.Equal(PopupType.GetEmail, PopupScreen.CurrentlyOpenPopup);
        Assert.Equal(EbookPurchaseStatus.PaymentSucces, Ebook.Instance.CurrentStatus);

        // An address with no dot after the @ keeps the OK button hidden and sends nothing.
        TypeEmail("me@example");
        Assert.False(Driver.Find(GetEmail + "/OkButton").activeSelf);
        Assert.Empty(Outbox);

        TypeEmail("me@example.com");
        Assert.True(Driver.Find(GetEmail + "/OkButton").activeSelf);
        Driver.Press("Ebook", "HandleValidEmailAdress");
        Driver.Frames(2);
        Assert.Equal(EbookPurchaseStatus.EmailSent, Ebook.Instance.CurrentStatus);
        // Each outbox line holds tab-separated fields: address, a number, a language, and the
        // download link.
        string[] mail = Assert.Single(Outbox).Split('\t');
        Assert.Equal(new[] { "me@example.com", "1", "en" }, mail.Take(3));

        // the download link the app opens carries the download id the reply gave
        Driver.Press("Ebook", "DownloadEbook");
        // The trailing newline makes this match only the exact link, not a longer one.
        Assert.Contains("OpenURL: " + mail[3] + "\n", Game.Log);
        Assert.Equal("", Game.Errors);
    }

    [Fact]
    public void TheSameAddressIsAnsweredAgainAChangedOneTakesTheOrderAndADownloadEndsIt()
    {
        Game.Start(phone: Phone);
        SendEmail("me@example.com");
        string link = Assert.Single(Outbox).Split('\t')[3];

        // known address: answer 2, no second mail, no second order
        SendEmail("me@example.com");
        Assert.Equal(EbookPurchaseStatus.EmailSent, Ebook.Instance.CurrentStatus);
        Assert.Single(Outbox);
        Assert.Single(Orders);

        // a corrected address (sent with the earlier one) moves the order and mails the same link to it
        SendEmail("you@example.com");
        // The second mail carries the new address and the same link as the first.
        Assert.Equal(new[] { "you@example.com", "1", "en", link }, Outbox[1].Split('\t'));
        Assert.StartsWith("you@example.com\t1\t", Assert.Single(Orders));

        Driver.Press("Ebook", "DownloadEbook");
        // The last OpenURL line, after its 9-character "OpenURL: " prefix, must give the
        // placeholder PDF's byte count.
        Assert.Equal(File.ReadAllBytes(Path.Combine(Game.Root, "stubs", "WebServices", "books", "placeholder.pdf")).Length + " bytes",
            Game.Log.Split('\n').Last(l => l.StartsWith("OpenURL: ")).Substring(9));
        Assert.Equal(EbookPurchaseStatus.EmailSent, Ebook.Instance.CurrentStatus);
        // The status only changes to BookDownloaded on the next reply after the download, and no
        // further mail is written.
        SendEmail("you@example.com");
        Assert.Equal(EbookPurchaseStatus.BookDownloaded, Ebook.Instance.CurrentStatus);
        Assert.Equal(2, Outbox.Length);
    }
}
