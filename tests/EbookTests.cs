/*
 * Drives the ebook sale end to end: StartEbook switches the ebook theme on and gives the store a
 * price before the scene loads, then each test presses handlers through Driver and reads
 * Ebook.Instance, the open popup and UI texts. A press of BuyEbook succeeds only when the product
 * is in Host.PaidProducts at that moment. A status set before Game.Restart is acted on by the next
 * start, and the address validator is checked both by typing into the field and by calling it
 * directly.
 */
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EbookTests
{
    /// <summary>
    /// Theme goes before Game.Start so the switch survives: Theme already resets the statics, and
    /// Start skips its own reset after it. The optional phone action runs after the price is set,
    /// so it can still change reachability.
    /// </summary>
    static void StartEbook(System.Action phone = null)
    {
        Game.Theme("isEbookAvailable", true);
        Game.Start(phone: () =>
        {
            Host.Prices["ebook1"] = "€2,49";
            phone?.Invoke();
        });
    }

    [Fact]
    public void AnUnpaidPurchaseIsHandedBackAndAPaidOneAsksTheAddress()
    {
        StartEbook();
        Assert.True(Ebook.Instance.EbookAvailableForPurchase);
        Driver.Press("PopupManager", "ShowEbookPromoPopup", "true");
        // The promo popup shows the price string exactly as the store gives it.
        Assert.Equal("€2,49", Driver.Find("EbookPrice").GetComponent<Text>().text);

        Driver.Press("Ebook", "BuyEbook");
        // The unpaid outcome is read after one frame; the paid path below is read straight after
        // the press.
        Driver.Frames(1);
        Assert.Equal(EbookPurchaseStatus.BaseState, Ebook.Instance.CurrentStatus);
        Assert.Equal(PopupType.Notification, PopupScreen.CurrentlyOpenPopup);
        Assert.Equal("Something went wrong. Please try again.", Driver.Find("NotificationText").GetComponent<Text>().text);

        // Adding the product to the paid set is what makes the second press succeed: the status
        // moves to PaymentSucces, the address popup opens and the ebook promo is no longer
        // offered.
        Host.PaidProducts.Add("ebook1");
        Driver.Press("Ebook", "BuyEbook");
        Assert.Equal(EbookPurchaseStatus.PaymentSucces, Ebook.Instance.CurrentStatus);
        Assert.Equal(PopupType.GetEmail, PopupScreen.CurrentlyOpenPopup);
        Assert.False(PopupManager.instance.IsPromoAvailable(PopupType.EbookPromo));

        // typing runs the field's check: the feedback and the OK button follow the address
        Text feedback = Driver.Find("FeedbackText").GetComponent<Text>();
        Driver.Type("EmailText", "Mary.Jones@Example.com");
        Assert.Equal(("Valid Email Address", Color.green), (feedback.text, feedback.color));
        Assert.True(Driver.Find("GetEmail/OkButton").activeSelf);
        // An address with no dot after the @ gives red feedback and hides the OK button again.
        Driver.Type("EmailText", "mary@example");
        Assert.Equal(("Email Address not valid", Color.red), (feedback.text, feedback.color));
        Assert.False(Driver.Find("GetEmail/OkButton").activeSelf);
        Assert.Equal("", Game.Errors);
    }

    [Fact]
    public void APurchaseLeftAtPushedBuyIsTakenAsPaidWhenTheStoreReportsItOwned()
    {
        StartEbook();
        // The status is left as if the app stopped just after Buy was pressed. Theme is set again
        // because each start resets the switches, and the restart reports the product owned, so
        // the purchase completes with no press.
        Ebook.Instance.testSetStatus("PushedBuy");
        Game.Theme("isEbookAvailable", true);
        Game.Restart(() => Host.PaidProducts.Add("ebook1"));
        Assert.Equal(EbookPurchaseStatus.PaymentSucces, Ebook.Instance.CurrentStatus);
        Assert.Equal(PopupType.GetEmail, PopupScreen.CurrentlyOpenPopup);
        Assert.False(Ebook.Instance.EbookAvailableForPurchase);
    }

    [Fact]
    public void NoBuyingWithoutTheStoreOrTheTheme()
    {
        // The price is set but the network is off, so a press only shows the store-unavailable
        // notice and the status stays at BaseState.
        StartEbook(() => Application.internetReachability = NetworkReachability.NotReachable);
        Assert.False(Ebook.Instance.EbookAvailableForPurchase);
        Driver.Press("Ebook", "BuyEbook");
        Assert.Equal("The Store is not available. Please try at another moment.", Driver.Find("NotificationText").GetComponent<Text>().text);
        Assert.Equal(EbookPurchaseStatus.BaseState, Ebook.Instance.CurrentStatus);

        // Without Theme before this start the switch is not set, so even with a price the ebook is
        // neither for sale nor promoted.
        Game.Start(phone: () => Host.Prices["ebook1"] = "€2,49");
        Assert.False(Ebook.Instance.EbookAvailableForPurchase);
        Assert.False(PopupManager.instance.IsPromoAvailable(PopupType.EbookPromo));
    }

    [Fact]
    public void TheAddressCheckWantsAShapeAndLengths()
    {
        // The validator runs on a bare component without loading the scene.
        CheckEmailAdres check = new GameObject("check").AddComponent<CheckEmailAdres>();
        foreach (string valid in new[] { "a.b-c_d@mail-box.example.info", "x@abc.de" })
        {
            Assert.True(check.IsValidEmail(valid), valid);
        }
        // The long cases are a 65-character local part; a 61-character label before .com; and a 40
        // + 1 + 56 + 4 = 101-character address whose local part and label are shorter than the two
        // above.
        string longLocal = new string('a', 65) + "@example.com", longDomain = "a@" + new string('b', 61) + ".com",
            longTotal = new string('a', 40) + "@" + new string('b', 56) + ".com";
        // Rejected in order: an upper-case letter, a double dot, a six-letter ending, no dot after
        // the @, an empty local part, a one-letter ending and a domain starting with a dot.
        foreach (string invalid in new[] { "Mary@example.com", "a..b@example.com", "a@example.museum", "a@example", "@example.com",
            "a@b.c", "ab@.com", longLocal, longDomain, longTotal })
        {
            Assert.False(check.IsValidEmail(invalid), invalid);
        }
    }
}
