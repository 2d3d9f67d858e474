/*
 * Gates coloring pages behind credits in the limited free version and keeps that state in
 * PlayerPrefs. Awake restores the unlocked page names, the all-open flag and the Facebook option.
 * On its first call, InitColoringPageStore decides whether a first run gets the limited experience
 * and then loads or seeds the credit count; later calls only refresh the counter text.
 * OpenColoringPage spends credits to unlock a page or else opens the store. Purchases go through
 * IapStore, whose connect and purchase callbacks arrive in OnConnectFinished and
 * OnPurchaseFinished. A purchase requested before the store is connected is remembered and
 * replayed once the connection succeeds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ColoringPageStore : Singleton<ColoringPageStore>
{



    private int noOfCreditsAvailable=0;
    public int NoOfCreditsAvailable
    {
        get
        {
            return noOfCreditsAvailable;
        }
        set
        {
           
            noOfCreditsAvailable = value;
            // Every assignment through the property is persisted. The load in
            // InitColoringPageStore writes the field directly, so it does not rewrite the stored
            // value.
            PlayerPrefs.SetInt("noOfCreditsAvailable", value);    
        }
    }

    private bool allOpen;

    public bool AllOpen
    {
        get
        {
            return allOpen;
        }
        set
        {
            // In the simple theme the flag is never changed and keeps its default of false.
            if (SettingsTheme.IsSimpleTheme)
            {
                return;
            }

            // Once all pages are open, the flag cannot go back to false. Such a request is logged
            // and ignored, leaving the locks and preferences untouched.
            if (allOpen && !value)
            {
                Debug.LogError("Error: Trying to limit the number of available coloring pages while previously all were available.");
                return;
            }

            allOpen = value;
            // Locks are shown exactly when pages are limited, and the coin counter follows the
            // same rule.
            InitColoringpageIndex.instance.ShowLocks(!value);
            if (value)
            {
                PlayerPrefs.SetInt("AllOpen", 1);
                coinsCounter.SetActive(false);
            }
            else
            {
                PlayerPrefs.SetInt("AllOpen", 0);
                coinsCounter.SetActive(true);
            }
        }
    }


    private bool showFacebookOption = true;
    public bool ShowFacebookOption
    {
        get
        {
            return showFacebookOption;
        }
        set
        {
            showFacebookOption = value;
            if (value)
            {
                PlayerPrefs.SetInt("ShowFacebookOption", 1);
            }
            else
            {
                PlayerPrefs.SetInt("ShowFacebookOption", 0);
            }
        }
    }

    /// <summary>
    /// Holds the names of pages bought with credits, stored in PlayerPrefs as one semicolon-joined
    /// string.
    /// </summary>
    private List<string> unlockedColoringPagesList = new List<string>();

    public List<string> UnlockedColoringPagesList
    {
        get
        {
            return unlockedColoringPagesList;
        }
    }

    [SerializeField] private Text coloringShopExplainText;
    [SerializeField] private Text price10Pages;
    [SerializeField] private Text priceUnlockAll;
    [SerializeField] private Text priceNoAds;
    [SerializeField] private Text creditCounterText;
    [SerializeField] private GameObject coinsCounter;

    [SerializeField] private GameObject facebookStoreButton;
    [SerializeField] private GameObject noAdsStoreButton;

    bool initApStoreExecuted;
    private void Awake()
    {
        if (SettingsTheme.IsSimpleTheme)
        {
            return;
        }

        unlockedColoringPagesList = PlayerPrefs.GetString("unlockedColoringPages").Split(';').ToList();
        // Assigning through the property also hides the locks and the coin counter. The Facebook
        // flag is set on the field instead, so its stored value is not rewritten.
        if (PlayerPrefs.HasKey("AllOpen") && PlayerPrefs.GetInt("AllOpen") == 1)
        {
            AllOpen = true;
        }

        if (PlayerPrefs.HasKey("ShowFacebookOption") && PlayerPrefs.GetInt("ShowFacebookOption") == 0)
        {
            showFacebookOption = false;
        }
       
    }

    public void InitColoringPageStore()
    {
        // Only the first call configures the store. Later calls just refresh the counter text, and
        // only when pages are limited.
        if (initApStoreExecuted)
        {
            if (!allOpen)
            {
                creditCounterText.text = NoOfCreditsAvailable.ToString();
            }
            return;
        }
        initApStoreExecuted = true;

        // A missing AllOpen key marks the first run. The limited version is offered only when the
        // theme allows it, FirstStartSecond exceeds the configured threshold, and the system
        // language name appears in the ini list. For example, "English" matches inside
        // "english,german" because the comparison is a case-insensitive substring check. Otherwise
        // everything is opened permanently.
        if (!PlayerPrefs.HasKey("AllOpen"))
        {
            if (SettingsTheme.OfferLimitedExperience && PopupManager.FirstStartSecond > SettingsTheme.LimitedExperienceOnlyAfterStartSecond && SettingsIni.iniSettings.languages_limited_experience.ToLower().Contains(Application.systemLanguage.ToString().ToLower()))
            {
                AllOpen = false;
                // Setting this through the property also writes the key, so the check below finds
                // the stored count on later runs.
                NoOfCreditsAvailable = SettingsIni.iniSettings.credits_available_at_start;
                coloringShopExplainText.text = "Free version. \r\n \r\nWe give  " + NoOfCreditsAvailable + " coloring pages for free. \r\n \r\n To unlock more press:";
                PopupManager.instance.OpenPopup(PopupType.ColoringPageStoreExplain);
                Tracking.instance.logColoringPageStoreEvent("First start: offer store to " + Application.systemLanguage.ToString());
            }
            else
            {
                AllOpen = true;
            }
        }

        if (!AllOpen)
        {
            // A stored count takes precedence over the starting grant, so credits are not reset on
            // each launch.
            if (PlayerPrefs.HasKey("noOfCreditsAvailable"))
            {
                noOfCreditsAvailable = PlayerPrefs.GetInt("noOfCreditsAvailable");
            }
            else
            {
                NoOfCreditsAvailable = SettingsIni.iniSettings.credits_available_at_start;
            }

            InitColoringpageIndex.instance.HighlightLocks(NoOfCreditsAvailable <= 0);
            creditCounterText.text = NoOfCreditsAvailable.ToString();

            SetFacebookOption();
        }
    }


    /// <summary>
    /// Adds a signed amount, negative to spend, then persists it and animates the counter to the
    /// new total. Lock highlighting changes only when the balance crosses zero: from 2, spending 2
    /// gives 0 and highlights the locks; from 0, adding 1 removes the highlight.
    /// </summary>
    public void ChangeNoOfAvailableCreditsWith(int noOfCredits)
    {
        int noOfCreditsBefore = NoOfCreditsAvailable;

        NoOfCreditsAvailable = NoOfCreditsAvailable + noOfCredits;
        Creditcounter.Instance.SetCreditsAfterDelay(0, NoOfCreditsAvailable);

        if (noOfCreditsBefore > 0 && noOfCreditsAvailable <= 0)
        {
            InitColoringpageIndex.instance.HighlightLocks(true);
        }

        if (noOfCreditsBefore <= 0 && noOfCreditsAvailable > 0)
        {
            InitColoringpageIndex.instance.HighlightLocks(false);
        }

    }

    public bool OpenColoringPage(ColoringPageThumbnail thumb)
    {

        // A page opens for free when the limited experience is off, the page was already bought,
        // or everything is unlocked.
        if (SettingsTheme.OfferLimitedExperience==false||unlockedColoringPagesList.Contains(thumb.ColoringPageName) || AllOpen)
        {
            return true;
        }
        else
        {

            // A page costing 3 with 5 credits available leaves 2 credits, records the page name
            // and saves the joined list. With only 2 credits, the page stays locked.
            if (thumb.CreditCost <= NoOfCreditsAvailable)
            {
                ChangeNoOfAvailableCreditsWith(-1 * thumb.CreditCost);
                unlockedColoringPagesList.Add(thumb.ColoringPageName);
                thumb.IsUnlocked = true;
                PlayerPrefs.SetString("unlockedColoringPages", string.Join(";", unlockedColoringPagesList.ToArray()));

                return true;
            }
            else
            {
                // Offline, only a notice is shown because the store cannot be reached. In both
                // branches the caller gets false.
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    PopupManager.instance.ShowNotification("Please connect to the internet for unlocking extra coloring pages..");
                }
                else
                {
                    PopupManager.instance.OpenPopup(PopupType.ColoringPageStore);
                    Tracking.instance.logColoringPageStoreEvent("Open store, clicked locked coloringpage");
                }

                return false;
            }
         
        }
    }


    /// <summary>
    /// The Facebook credit button appears only when the Facebook app is installed, the offer has
    /// not been used, and the ini setting enables it. Otherwise that slot goes to the no-ads
    /// button, unless no-ads has already been bought.
    /// </summary>
    public void SetFacebookOption()
    {

        if (!Sharing.IsPackageInstalledOnAndroid(sharingMethods.Facebook) || !ShowFacebookOption || SettingsIni.iniSettings.offer_facebook_buy_option != 1)
        {
            facebookStoreButton.SetActive(false);
            if (!Singleton<IapStore>.Instance.NoAdsBought)
            {
                noAdsStoreButton.SetActive(true);
            }
            else
            {
                noAdsStoreButton.SetActive(false);
            }


        }
        else
        {
            facebookStoreButton.SetActive(true);
            noAdsStoreButton.SetActive(false);
        }
    }


    public void ShareAppOnFacebook()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            PopupManager.instance.ShowNotification("Please connect to the internet for unlocking extra coloring pages..");
        }
        else
        {
            Tracking.instance.logColoringPageStoreEvent("Facebook share");
            SocialManager.instance.ShareAppOnFacebook();
            // The offer is single-use and persisted, so SetFacebookOption hides the button from
            // now on.
            ShowFacebookOption = false;
            StartCoroutine(IncreaseCreditForFacebook());
            Tracking.instance.logShareEvent("Shared on FB for credit");
        }
    }

    /// <summary>
    /// Grants one credit a second after sharing and then refreshes the buttons. No result of the
    /// share is checked.
    /// </summary>
    IEnumerator IncreaseCreditForFacebook()
    {
        yield return new WaitForSeconds(1);
        ChangeNoOfAvailableCreditsWith(1);
        SetFacebookOption();
    }

    /// <summary>
    /// productID and busyWithPurchase hold a purchase requested before the store connected, so that
    /// OnConnectFinished can replay it.
    /// </summary>
    string productID;
    private bool busyWithPurchase;

    private bool connectedToAppStore;
 
    public void buyProduct(string id)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            PopupManager.instance.ShowNotification("Please connect to the internet for unlocking extra coloring pages..");
        }
        else if (!connectedToAppStore)
        {
            // The store is not connected yet, so the product is remembered and store
            // initialisation starts. OnConnectFinished calls buyProduct again once connected.
            busyWithPurchase = true;
            productID = id;
            StartCoroutine(Singleton<IapStore>.Instance.initIAP());

        }
        else
        {
            Singleton<IapStore>.Instance.PurchaseProduct(id);
            busyWithPurchase = false;
        }

        // The click is logged in every branch, including when offline.
        Tracking.instance.logColoringPageStoreEvent("Clicked buy botton: " + id);
    }

    /// <summary>
    /// Called for every product result through IapStore's delegate, so it filters by product id;
    /// failed results are ignored. Both of these products also remove ads.
    /// </summary>
    public void OnPurchaseFinished(string productId, bool isSuccess)
    {
        if (productId == "10coloringpages" && isSuccess)
        {
            ChangeNoOfAvailableCreditsWith(10);
            Singleton<IapStore>.Instance.HandleNoAdsSuccesfullyBought();
            Tracking.instance.logColoringPageStoreEvent("Product bought 10 coloringpages");
        }

        if (productId == "unlockall" && isSuccess)
        {
            AllOpen = true;
            Singleton<IapStore>.Instance.HandleNoAdsSuccesfullyBought();
            Tracking.instance.logColoringPageStoreEvent("Product bought unlock all");
        }
    }


    /// <summary>
    /// On a successful connection, an owned unlock-all reopens everything and removes ads.
    /// Otherwise a pending purchase is replayed, or an owned 10-page pack removes ads. Only when
    /// none of these applies are the localized prices filled in. A failed connection changes
    /// nothing here.
    /// </summary>
    public void OnConnectFinished(bool isSuccess)
    {

        if (isSuccess)
        {
            connectedToAppStore = true;   

            if (Singleton<IapStore>.Instance.IsProductPurchased("unlockall"))
            {
                AllOpen = true;
                Singleton<IapStore>.Instance.HandleNoAdsSuccesfullyBought();
            }
            else if (busyWithPurchase)
            {
                buyProduct(productID);

            }
            else if (Singleton<IapStore>.Instance.IsProductPurchased("10coloringpages"))
            {
                Singleton<IapStore>.Instance.HandleNoAdsSuccesfullyBought();
            }
              else{
                price10Pages.text = Singleton<IapStore>.Instance.GetLocalizedPrice("10coloringpages");
                priceUnlockAll.text = Singleton<IapStore>.Instance.GetLocalizedPrice("unlockall");
                priceNoAds.text = Singleton<IapStore>.Instance.GetLocalizedPrice("noads");
            }
        }

    }

    public void testBuy()
    {
    }
}
