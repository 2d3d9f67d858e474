/*
 * Switches the app between its index and canvas pages, handles the Escape (Android back) key and
 * decides which promo buttons the index shows. Leaving the canvas takes two calls: CanvasToIndex
 * saves the drawing and shows an interstitial, then CanvasToIndexPhase2 switches to the index.
 * canvasToIndexPending keeps each step to once per trip and in that order. The promo buttons are
 * recomputed whenever the index opens and, through the callback set in Awake, after a popup
 * closes.
 */
using UnityEngine;
using System.Collections;

public class WindowManager : MonoBehaviour
{

    private static WindowManager _instance;
    /// <summary>
    /// Holds the last name given to SwitchToPage; the back key and CanvasToIndex compare it with
    /// "canvas".
    /// </summary>
    private string activePage = "index";
    /// <summary>
    /// True from CanvasToIndex until CanvasToIndexPhase2 runs.
    /// </summary>
    private bool canvasToIndexPending = false;

    [SerializeField] private GameObject indexPage;
    [SerializeField] private GameObject canvasPage;
    [SerializeField] private GameObject galleryButton;

    [SerializeField] private GameObject reviewButton;
    [SerializeField] private GameObject iapButton;
    [SerializeField] private GameObject moreAppsButton;
    [SerializeField] private GameObject facebookButton;
    [SerializeField] private GameObject ebookButton;

    public static WindowManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<WindowManager>();
            }
            return _instance;
        }
    }

    public string ActivePage
    {
        get { return activePage; }
    }

    void Awake()
    {
        PopupManager.instance.afterClosePopup = SetIndexPromoButtons;
    }

    void Start()
    {
        StartCoroutine(startUpRoutine());
    }

    IEnumerator startUpRoutine()
    {
        // One frame, so the index, the store and the popups have run their Start.
        yield return 1;
        InitColoringpageIndex.instance.LoadSavedThumbsAfter();
        SwitchToPage("index");
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            handleBackButton();
        }
    }

    /// <summary>
    /// Order matters: an open popup is closed first, then the canvas is left, and quitting is
    /// considered only on the index.
    /// </summary>
    void handleBackButton()
    {
        if (PopupScreen.CurrentlyOpenPopup != PopupType.none)
        {
            PopupManager.instance.ClosePopup(PopupScreen.CurrentlyOpenPopup);
        }
        else if (activePage == "canvas")
        {
            CanvasToIndex();
        }
        else
        {
            // When a popup opens, its close quits through PopupManager.
            PopupManager.instance.handlePromoPopupMoment(PromoMoment.AppClose);
            if (PopupScreen.CurrentlyOpenPopup == PopupType.none)
            {
                Application.Quit();
            }
        }
    }

    #region public functions
    public void SwitchToPage(string page)
    {
        activePage = page;
        // A page is active only when its name matches, so any other string hides both pages.
        indexPage.SetActive(page == "index");
        canvasPage.SetActive(page == "canvas");

        if (page == "index")
        {
            if (!SettingsTheme.IsSimpleTheme)
            {
                ColoringPageStore.Instance.InitColoringPageStore();
            }
            SetIndexPromoButtons();
            Tracking.instance.logScreen("Index");
        }
    }

    // The canvas's home button
    public void CanvasToIndex()
    {
        // A second tap while the save and ad are under way, or a call from the index, does
        // nothing.
        if (canvasToIndexPending || activePage != "canvas")
        {
            return;
        }
        canvasToIndexPending = true;

        SaveLoad.Instance.SaveDrawing();
        // The page is still the canvas here; CanvasToIndexPhase2 does the switch and clears the
        // flag.
        AdvertisingManager.Instance.ShowInterstitial();
    }

    public void CanvasToIndexPhase2()
    {
        // Without a pending CanvasToIndex this call is ignored, so it cannot switch pages on its
        // own.
        if (!canvasToIndexPending)
        {
            return;
        }
        canvasToIndexPending = false;

        SwitchToPage("index");

        if (PopupScreen.CurrentlyOpenPopup == PopupType.none)
        {
            PopupManager.instance.handlePromoPopupMoment(PromoMoment.BackToCanvas);
        }
    }

    public void SetIndexPromoButtons()
    {
        // Wrapping in commas makes each name match whole: " Review, IAP" becomes ",review,iap,",
        // which contains ",review," and ",iap," but not ",moreapps,". A null setting gives ",,"
        // and hides every promo button.
        string buttons = "," + (SettingsIni.iniSettings.buttons_on_index ?? string.Empty).Replace(" ", string.Empty).ToLower() + ",";

        reviewButton.SetActive(buttons.Contains(",review,") && PopupManager.instance.IsPromoAvailable(PopupType.Review));
        iapButton.SetActive(buttons.Contains(",iap,") && !Singleton<IapStore>.Instance.NoAdsBought && Application.internetReachability != NetworkReachability.NotReachable);
        moreAppsButton.SetActive(buttons.Contains(",moreapps,"));
        facebookButton.SetActive(buttons.Contains(",facebook,") && SocialManager.instance.FacebookInstalled && PopupManager.instance.IsPromoAvailable(PopupType.FacebookShareApp));
        ebookButton.SetActive(buttons.Contains(",ebook,") && Singleton<Ebook>.Instance.EbookAvailableForPurchase);
    }

    public void MakeGalleryButtonActive(bool active)
    {
        galleryButton.SetActive(active);
    }

    public void ActivateDrawingToolButton(string tool, bool buttonActivated)
    {
        DrawerMain.instance.ActivateDrawingTool(tool, buttonActivated);
    }

    public void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }
    #endregion
}
