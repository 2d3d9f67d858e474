/*
 * Coordinates the app's modal and promotional popups from one scene object. On Start it records a
 * stored launch counter and first-launch time and indexes every PopupScreen in the scene by type.
 * It also builds a separate set of promo screens that may still be offered, then prunes that set
 * by device memory, ebook availability and whether a matching app icon exists. Focus changes and
 * ad events lead into handlePromoPopupMoment, which picks a promo listed in settings for that
 * moment and opens it only if the time and launch-count gates pass. OpenPopup keeps one popup open
 * at a time by closing the one in PopupScreen's static CurrentlyOpenPopup first, and each close
 * runs the afterClosePopup delegate.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class PopupManager : MonoBehaviour
{

    /// <summary>
    /// Filled by the instance getter through a scene search the first time it is read.
    /// </summary>
    private static PopupManager _instance;
    /// <summary>
    /// Stored launch count, raised by one in each Start; static so other code can read it through
    /// StartNumber.
    /// </summary>
    private static int startNumber;
    /// <summary>
    /// Seconds from a fixed reference date to the first launch, stored once; the first promo is
    /// delayed against it.
    /// </summary>
    private static int firstStartSecond;
    /// <summary>
    /// Set while an ad is open, so the next focus gain is handled as a return from that ad.
    /// </summary>
    private bool adClicked = false;
    /// <summary>
    /// Set by the AppClose moment; from then on any ClosePopup or CloseAllPopups call quits the
    /// app.
    /// </summary>
    private bool appExitByBackButtonTried = false;
    /// <summary>
    /// Makes OnApplicationFocus ignore focus events until Start has built the lookups.
    /// </summary>
    private bool appStartHandled = false;
    /// <summary>
    /// Chosen by SetSpecificAppPopup and read by OpenSpecificAppUrl, so it holds a value only after
    /// a matching icon was found.
    /// </summary>
    private string specificAppPackageName;

    /// <summary>
    /// ClosePopup invokes this without checking it, so it must be assigned before any ClosePopup
    /// call; CloseAllPopups skips it when it is null.
    /// </summary>
    public AfterClosePopup afterClosePopup;

    public GameObject waitPanel;

    /// <summary>
    /// Also holds the promo screens, because PromoPopupScreen derives from PopupScreen.
    /// </summary>
    private Dictionary<PopupType, PopupScreen> AllPopupScreens = new Dictionary<PopupType, PopupScreen>();
    /// <summary>
    /// Promos that may still be offered automatically; an entry leaves when its popup is closed,
    /// declined or filtered out at start.
    /// </summary>
    private Dictionary<PopupType, PromoPopupScreen> AllPromoScreens = new Dictionary<PopupType, PromoPopupScreen>();

    public Animator WaitForIAPRestoreAnimator;
    public Animator WaitForIAPAnimator;

    public UnityEngine.UI.Image SpecificAppIcon;

    public UnityEngine.UI.Text SpecificAppText;
    public UnityEngine.UI.Text NotificationText;
    public UnityEngine.UI.Text EbookSendText;

    /// <summary>
    /// Returns null when no PopupManager exists in the scene.
    /// </summary>
    public static PopupManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PopupManager>();
            }
            return _instance;
        }
    }

    public static int StartNumber
    {
        get { return startNumber; }
    }

    public static int FirstStartSecond
    {
        get { return firstStartSecond; }
    }

    /// <summary>
    /// The flag is mirrored to PlayerPrefs so that a click survives the app being closed while the
    /// ad is open; Start restores it.
    /// </summary>
    public bool AdClicked
    {
        get { return adClicked; }
        set 
        { 
            adClicked = value;
            if (value)
            {
                PlayerPrefs.SetInt("AdClicked", 1);
            }
            else
            {
                PlayerPrefs.SetInt("AdClicked", 0);
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // A missing key reads as 0, so the first launch stores 1.
        startNumber = PlayerPrefs.GetInt("startnumber");
        startNumber++;
        PlayerPrefs.SetInt("startnumber", startNumber);

        firstStartSecond = PlayerPrefs.GetInt("firstStartSecond");
        // A value below 1 means nothing was stored yet, so this launch is recorded as the first.
        if (firstStartSecond < 1)
        {
            firstStartSecond = (int)(DateTime.Now - new DateTime(2015, 1, 1)).TotalSeconds;
            PlayerPrefs.SetInt("firstStartSecond", firstStartSecond);
        }

        if (PlayerPrefs.GetInt("AdClicked") == 1)
        {
            AdClicked = true;
        }

        // Unity's FindObjectsOfType returns only active objects, so screens that are inactive at
        // Start are never registered.
        PopupScreen[] AllScreens = (PopupScreen[])FindObjectsOfType(typeof(PopupScreen));

        foreach (PopupScreen popupScreen in AllScreens)
        {
            // Dictionary.Add throws on a second screen with the same Type, which would stop the
            // rest of Start.
            AllPopupScreens.Add(popupScreen.Type, popupScreen);
        }

        PromoPopupScreen[] AllScreensPromo = (PromoPopupScreen[])FindObjectsOfType(typeof(PromoPopupScreen));

        foreach (PromoPopupScreen promoScreen in AllScreensPromo)
        {
            // DontAsk was already loaded from PlayerPrefs in each promo's Awake, so promos that
            // were declined earlier are left out.
            if (!promoScreen.DontAsk)
            {
                AllPromoScreens.Add(promoScreen.Type, promoScreen);
            }
        }

        if (SystemInfo.systemMemorySize < SettingsIni.iniSettings.min_memory_for_review)
        {
            RemovePromoFromAvailableList(PopupType.Review);
            RemovePromoFromAvailableList(PopupType.FacebookShareApp);
        }

        if (!SettingsTheme.IsEbookAvailable)
        {
            RemovePromoFromAvailableList(PopupType.EbookPromo);
        }

        SetSpecificAppPopup();

        appStartHandled = true;

        // Treats the launch as a focus gain, so start-up promos and the ebook checks run once
        // here.
        handleApplicationFocus(true);
    }
    
    void OnApplicationFocus(bool focusStatus)
    {
        if (appStartHandled)
        {
            handleApplicationFocus(focusStatus);
        }
    }

    /// <summary>
    /// Hides the wait panel on every focus change. On a gain it runs at most one action, in
    /// priority order: nothing while GetEmail or EbookPromo is open, then a pending ad return, then
    /// the ebook purchase states, and finally the AppStart promo.
    /// </summary>
    public void handleApplicationFocus(bool focusStatus)
    {
        ShowWait(false);

        if (!focusStatus)
        {
            return;
        }

        if (PopupScreen.CurrentlyOpenPopup == PopupType.GetEmail || PopupScreen.CurrentlyOpenPopup == PopupType.EbookPromo)
        {
            return;
        }

        if (AdClicked && focusStatus)
        {
            // AdClicked is still true inside handlePromoPopupMoment, so there the
            // back-from-opened-ad list replaces the interstitial-close list.
            handlePromoPopupMoment(PromoMoment.InterstitialClose);
            AdClicked = false;
            return;
        }

        // The book is paid for but no address has been collected, so the email popup is opened.
        if (Ebook.Instance.CurrentStatus == EbookPurchaseStatus.PaymentSucces)
        {
            PopupManager.instance.OpenPopup(PopupType.GetEmail);
            return;
        }

        if (Ebook.Instance.CurrentStatus == EbookPurchaseStatus.MailAdresCollected || Ebook.Instance.CurrentStatus == EbookPurchaseStatus.EmailSent)
        {
            // The send coroutine starts again on every focus gain while the status stays collected
            // or sent.
            StartCoroutine(Ebook.Instance.CallWebserviceSendEmail());
            return;
        }

        // Any other ebook status causes no action.
        if (Ebook.Instance.CurrentStatus == EbookPurchaseStatus.NoPurchase || Ebook.Instance.CurrentStatus == EbookPurchaseStatus.BookDownloaded)
        {
            handlePromoPopupMoment(PromoMoment.AppStart);
            return;
        }        
    }
    #region public functions
    public bool IsPromoAvailable(PopupType type)
    {
        return AllPromoScreens.ContainsKey(type);
    }

    public void DeleteAllPlayerPrefs()
    {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Dictionary.Remove returns false for a missing key rather than throwing, so the catch only
    /// silences failures from the promo-button refresh.
    /// </summary>
    public void RemovePromoFromAvailableList(PopupType type)
    {
        try
        {
            AllPromoScreens.Remove(type);
            WindowManager.instance.SetIndexPromoButtons();
        }
        catch { }

    }

    /// <summary>
    /// The indexer throws for a type that is no longer in the list, and the catch swallows it, so
    /// in that case nothing is persisted.
    /// </summary>
    public void SetDontAsk(PopupType type)
    {
        try
        {
            AllPromoScreens[type].SetNoMore();
        }
        catch { }
    }

    /// <summary>
    /// Returns early if this type is already open; otherwise the current popup is closed first,
    /// which runs afterClosePopup and can quit the app. It throws for a type with no registered
    /// screen.
    /// </summary>
    public void OpenPopup(PopupType type)
    {
        if (PopupScreen.CurrentlyOpenPopup == type)
        {
            return;
        }

        if (PopupScreen.CurrentlyOpenPopup != PopupType.none)
        {
            ClosePopup(PopupScreen.CurrentlyOpenPopup);
        }


        AllPopupScreens[type].Show();
    }

    /// <summary>
    /// Hides the screen only when this type is the current one, but the canvas reset, the delegate
    /// and the possible quit run either way.
    /// </summary>
    public void ClosePopup(PopupType type)
    {
        if (PopupScreen.CurrentlyOpenPopup == type)
        {
            AllPopupScreens[type].Hide();
            // Closing drops the type from the promo list, so a promo closed once is not offered
            // automatically again in this session.
            RemovePromoFromAvailableList(type);
        }

        WindowManager.instance.CanvasToIndexPhase2();

        afterClosePopup();

        if (appExitByBackButtonTried)
        {
            Application.Quit();
        }
    }

    public void ShowWait(bool Status)
    {
        waitPanel.SetActive(Status);
    }

    /// <summary>
    /// When nothing is open, the lookup of PopupType.none throws unless a screen uses that type,
    /// and the exception is swallowed. Unlike ClosePopup, this does not call CanvasToIndexPhase2.
    /// </summary>
    public void CloseAllPopups()
    {
        try {
            RemovePromoFromAvailableList(PopupScreen.CurrentlyOpenPopup);
        } catch { }

        try {
            AllPopupScreens[PopupScreen.CurrentlyOpenPopup].Hide();
        }
        catch { }
        
        if (afterClosePopup != null)
        {
            afterClosePopup();
        }

        if (appExitByBackButtonTried)
        {
            Application.Quit();
        }
    }

    public void ShowNotification(string NotificationString)
    {
        // Closing first means the new text is shown in a popup that opens alone.
        CloseAllPopups();
        NotificationText.text = NotificationString;
        OpenPopup(PopupType.Notification);
    }

    public void ShowSendMailNotification(string NotificationString)
    {
        CloseAllPopups();
        EbookSendText.text = NotificationString;
        OpenPopup(PopupType.EbookSend);
    }

    /// <summary>
    /// Returns without action when ads are off; otherwise it maps the moment to a comma-separated
    /// list of PopupType names from settings.
    /// </summary>
    public void handlePromoPopupMoment(PromoMoment moment)
    {

        if (!AdvertisingManager.Instance.ShowAds)
        {
            return;
        }

        string momentPopups = string.Empty;

        switch (moment)
        {
            case (PromoMoment.AppStart):
                momentPopups = SettingsIni.iniSettings.popup_at_start;
                break;
            case (PromoMoment.AppClose):
                momentPopups = SettingsIni.iniSettings.popup_at_app_close;
                appExitByBackButtonTried = true;
                break;
            case (PromoMoment.BackToCanvas):
                momentPopups = SettingsIni.iniSettings.popup_at_back_to_index;
                break;
            case (PromoMoment.InterstitialClose):
                momentPopups = SettingsIni.iniSettings.popup_at_interstitial_close;
                break;
            case (PromoMoment.BackFromOpenedAd):
                momentPopups = SettingsIni.iniSettings.popup_at_back_from_opened_ad;
                AdClicked = false;
                break;
            default:
                return;
        }

        // A pending ad click replaces whatever list the moment chose, and clears the flag.
        if (AdClicked)
        {
            momentPopups = SettingsIni.iniSettings.popup_at_back_from_opened_ad;
            AdClicked = false;
        }

        if (momentPopups == null)
        {
            return;
        }

        PopupType popup = PopupType.none;

        // Any exception in parsing, such as an unknown or empty name, ends the call without a
        // popup.
        try
        {
            string[] array = momentPopups.Split(new Char[] { ',' });

            // Each position is swapped with a random index, so the order in which the names are
            // tried changes between calls.
            if (array.Length > 1)
            {

                int rnd = 0;

                for (int t = 0; t < array.Length; t++)
                {
                    rnd = UnityEngine.Random.Range(0, array.Length);
                    string tempName = array[t];
                    array[t] = array[rnd];
                    array[rnd] = tempName;
                }
            }


            // The first name in the shuffled order that is still available wins. Example: with
            // "Review, EbookPromo" and Review removed, EbookPromo is picked whatever the order. If
            // no name is available, popup keeps the last parsed name and the check below returns.
            foreach (string type in array)
            {

                string temp = type.Trim();

                // Enum.Parse is case-sensitive and throws on names it does not know; Trim lets the
                // list have spaces after its commas.
                popup = (PopupType)Enum.Parse(typeof(PopupType), temp);

                if (AllPromoScreens.ContainsKey(popup))
                {
                    break;
                }
            }

            if (!AllPromoScreens.ContainsKey(popup) || AllPromoScreens[popup].DontAsk)
            {
                return;
            }
        }
        catch
        {
            return;
        }

        // This uses the same reference date as firstStartSecond and SecondsLastPromo, so each
        // subtraction gives elapsed seconds.
        int SecondsSinceFirstStart = (int)(DateTime.Now - new DateTime(2015, 1, 1)).TotalSeconds;

        if (SecondsSinceFirstStart - firstStartSecond > SettingsIni.iniSettings.min_seconds_before_first_promoscreen)
        {
            if (SecondsSinceFirstStart - PromoPopupScreen.SecondsLastPromo > SettingsIni.iniSettings.min_seconds_between_promoscreens)
            { 
                // Applies only to AppStart. Example: with start_delay 2 and start_freq 3, launch 3
                // gives 0 and launch 6 gives 3, so launches 3, 6, 9 qualify; all other moments
                // skip this gate.
                if ((startNumber > SettingsIni.iniSettings.start_delay && (startNumber - SettingsIni.iniSettings.start_delay - 1) % SettingsIni.iniSettings.start_freq == 0) || moment != PromoMoment.AppStart)
                {
                    // Show is virtual, so a PromoPopupScreen still runs its own DontAsk, ads and
                    // Facebook checks here.
                    OpenPopup(popup);

                    if (popup == PopupType.EbookPromo)
                    {
                        Tracking.instance.logEbookEvent("Opened Ebook Promo on: " + moment.ToString());
                    }

                    Tracking.instance.logPromoPopupEvent("Open popup: " + popup + " - at moment: " + moment);
                }
            }
        }
    }

    /// <summary>
    /// When settings list several package names, one is picked at random whose name matches a
    /// sprite in the icon sheet. The icon, promo text and font are then set from it. A list with no
    /// comma splits into one element, so nothing is shuffled.
    /// </summary>
    public void SetSpecificAppPopup()
    {
        string[] array = SettingsIni.iniSettings.specific_app_packagename.Split(new Char[] { ',' });

        Sprite[] IconSpritesObjects = Resources.LoadAll<Sprite>("OtherAppIcons/iconsheet");

        bool found = false;

        if(array.Length > 1)
        {

            int rnd = 0;

            for (int t = 0; t < array.Length; t++)
            {
                rnd = UnityEngine.Random.Range(0, array.Length);
                string tempName = array[t];
                array[t] = array[rnd];
                array[rnd] = tempName;
            }
        }

        // The found flag ends the outer loop as well, so the first shuffled name with a matching
        // sprite is kept.
        foreach (string name in array)
        {
            foreach (Sprite sp in IconSpritesObjects)
            {
                if (sp.name == name)
                {
                    SpecificAppIcon.sprite = sp;
                    specificAppPackageName = name;
                    found = true;
                    break;
                }
            }

            if (found)
            {
                break;
            }
        }

        // With no match, the SpecificApp promo is removed, so OpenSpecificAppUrl would build its
        // link with no package name.
        if (!found)
        {
            RemovePromoFromAvailableList(PopupType.SpecificApp);
            return;
        }

        var spText = SettingsLocale.GetOtherAppPromoText(specificAppPackageName);

        // The label text is replaced only when the lookup returns something other than that
        // two-space value.
        if (spText != "  ")
        {
            SpecificAppText.text = SettingsLocale.GetOtherAppPromoText(specificAppPackageName);
        }

        // Chinese and Russian system languages switch the label to Unity's built-in Arial font.
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.Russian)
        {
            SpecificAppText.font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
        }
    }

    public void OpenSpecificAppUrl()
    {
        // Opens the store page for the chosen package, with a referrer naming this popup and this
        // app's own package.
        WindowManager.instance.OpenUrl("market://details?id=" + specificAppPackageName + "&referrer=utm_source%3DSpecificAppPopup_" + SettingsTheme.PackageName);
        Tracking.instance.logPromoPopupEvent("Goto store from specific app popup for: " + specificAppPackageName);
    }

    public void InterstitialOpened()
    {
        AdClicked = true;
    }

    /// <summary>
    /// This overload matches the EventHandler signature, so it can be subscribed to ad events; the
    /// parameterless one is for direct calls.
    /// </summary>
    public void InterstitialOpened(object sender, System.EventArgs args)
    {
        AdClicked = true;
    }

    public void BannerOpened(object sender, System.EventArgs args)
    {
        // A banner click runs the promo check at once with the BackFromOpenedAd moment.
        handlePromoPopupMoment(PromoMoment.BackFromOpenedAd);
    }

    #endregion

    #region specific popuptypes

    public void ShowSaveSharePopup(bool Status)
    {
        // On iOS the native share is used and Status is ignored.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            SaveLoad.Instance.ShareOniOS();
        }
        else
        {
            if (Status)
            {
                OpenPopup(PopupType.ShareDrawing);
            }
            else
            {
                ClosePopup(PopupType.ShareDrawing);
            }
        }
    }

    public void ShowClearPopup(bool Status)
    {
        if (Status)
        {
            OpenPopup(PopupType.ClearDrawing);
        }
        else
        {
            ClosePopup(PopupType.ClearDrawing);
        }
    }

    public void ShowFacebookPopup(bool Status)
    {
        if (Status)
        {
            OpenPopup(PopupType.FacebookShareApp);
        }
        else
        {
            ClosePopup(PopupType.FacebookShareApp);
        }
    }

    public void ShowMorePopup(bool Status)
    {
        if (Status)
        {
            OpenPopup(PopupType.OtherApps);
        }
        else
        {
            ClosePopup(PopupType.OtherApps);
        }
    }

    public void ShowIAPPopup(bool Status)
    {
        if (Status)
        {
            OpenPopup(PopupType.NoAds);
            // Both wait animations are reset each time the purchase popup opens.
            WaitForIAPRestore(false);
            WaitForIAP(false);
        }
        else
        {
            ClosePopup(PopupType.NoAds);
        }
    }

    public void ShowNoAdsPromoPopup(bool Status)
    {
        if (Status)
        {
            OpenPopup(PopupType.NoAdsPromo);
        }
        else
        {
            ClosePopup(PopupType.NoAdsPromo);
        }
    }

    public void ShowSpecificAppPopup(bool Status)
    {
        if (Status)
        {
            OpenPopup(PopupType.SpecificApp);
        }
        else
        {
            ClosePopup(PopupType.SpecificApp);
        }
    }

    public void ShowReviewPopup(bool Status)
    {
        if (Status)
        {
            OpenPopup(PopupType.Review);
        }
        else
        {
            ClosePopup(PopupType.Review);
        }
    }

    public void ShowMysteryPopup(bool Status)
    {
        if (Status)
        {
            OpenPopup(PopupType.MysteryQuestion);
        }
        else
        {
            ClosePopup(PopupType.MysteryQuestion);
        }
    }

    public void ShowReviewClean()
    {
        // This calls Show directly instead of OpenPopup, so an open popup is not closed first.
        AllPopupScreens[PopupType.ReviewClean].Show() ;
    }

    public void ShowEbookPromoPopup(bool Status)
    {
        if (Status)
        {
            OpenPopup(PopupType.EbookPromo);
        }
        else
        {
            ClosePopup(PopupType.EbookPromo);
        }
    }

    public void ShowGetEmailPopup(bool Status)
    {
        if (Status)
        {
            OpenPopup(PopupType.GetEmail);
        }
        else 
        {
            ClosePopup(PopupType.GetEmail);
        }
    }

    public void ShowNotificationPopup(bool Status)
    {
        if (Status)
        {
            OpenPopup(PopupType.Notification);
        }
        else
        {
            ClosePopup(PopupType.Notification);
        }        
    }

    public void ShowColoringPageStore(bool Status)
    {
        if (Status)
        {
            OpenPopup(PopupType.ColoringPageStore);
        }
        else
        {
            ClosePopup(PopupType.ColoringPageStore);
        }
    }

    public void ShowZoomExplain(bool Status)
    {
        // Opens only the first time, tracked by a flag in PlayerPrefs; every other call, including
        // Status true later on, closes all popups.
        if(Status && PlayerPrefs.GetInt("ZoomExplainShown") != 1)
        {
            OpenPopup(PopupType.ZoomExplain);
            PlayerPrefs.SetInt("ZoomExplainShown", 1);
        }
        else
        {
            CloseAllPopups();
        }
    }

    

    public void WaitForIAP(bool doWait)
    {
        // The simple theme does not use the wait animator.
        if (!SettingsTheme.IsSimpleTheme)
        {
            WaitForIAPAnimator.SetBool("Waiting", doWait);
        }
    }

    public void WaitForIAPRestore(bool doWait)
    {
        if (!SettingsTheme.IsSimpleTheme)
        { 
            WaitForIAPRestoreAnimator.SetBool("Waiting", doWait);
        }
    }

    public void DontAskReviewPopup()
    {
        // Must come before ClosePopup, because closing removes the entry and SetDontAsk would then
        // find nothing to persist.
        SetDontAsk(PopupType.Review);
        ClosePopup(PopupType.Review);
    }

    public void DontAskNoAdsPromoPopup()
    {
        // Same order as above, because CloseAllPopups also removes the open promo from the list.
        SetDontAsk(PopupType.NoAdsPromo);
        CloseAllPopups();
    }

    public void DontAskFacebook()
    {
        SetDontAsk(PopupType.FacebookShareApp);
        CloseAllPopups();
        WindowManager.instance.SetIndexPromoButtons();
    }

    public void DoRate()
    {
        if(AllPromoScreens.ContainsKey(PopupType.Review))
        {
            // The DontAsk setter also persists the choice and removes Review from the list.
            AllPromoScreens[PopupType.Review].DontAsk = true;
        }
        
        PlayerPrefs.SetInt("NumberRatingsDone", PlayerPrefs.GetInt("NumberRatingsDone") + 1);
        Application.OpenURL(SettingsTheme.AppMarketUrl);
        CloseAllPopups();
    }



    #endregion

    #region Delegate

    public delegate void AfterClosePopup();

    #endregion
}
