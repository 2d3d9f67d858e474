/*
 * Connects the share buttons to Sharing and decides which social buttons appear. In Awake it
 * restores a saved Facebook flag, initializes Sharing with its own temp file name, and checks the
 * device for Facebook, Twitter and WhatsApp, switching on the matching index and gallery buttons.
 * Gallery sharing passes the active thumbnail's share image to Sharing, with the target chosen by
 * a mode string. App promotion either shares a link through Facebook or opens the studio's
 * Facebook page.
 */
using UnityEngine;

#pragma warning disable 649
public class SocialManager : MonoBehaviour
{
    [SerializeField]
    public GameObject facebookButton;

    [SerializeField]
    public GameObject twitterButton;

    [SerializeField]
    public GameObject whatsappButton;

    [SerializeField]
    public GameObject galleryFacebookButton;

    [SerializeField]
    public GameObject galleryTwitterButton;

    [SerializeField]
    public GameObject galleryWhatsappButton;

	/// <summary>
	/// True when Facebook was found now or on an earlier run. Nothing in this class sets it back to
	/// false.
	/// </summary>
	private bool facebookInstalled = false;
    
    [SerializeField]
	private SpriteSwap galleryFacebookButtonSwap;
    [SerializeField]
	private SpriteSwap galleryTwitterButtonSwap;
    [SerializeField]
	private SpriteSwap galleryWhatsappButtonSwap;
    [SerializeField]
	private SpriteSwap galleryEmailButtonSwap;
    [SerializeField]
	private SpriteSwap galleryOtherButtonSwap;

    private static SocialManager _instance;
    /// <summary>
    /// Found with FindObjectOfType on first use and then cached. Returns null while no
    /// SocialManager exists in the scene, and searches again on each call until one does.
    /// </summary>
    public static SocialManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SocialManager>();
            }
            return _instance;
        }
    }

    public bool FacebookInstalled
    {
        get
        {
            return facebookInstalled;
        }
    }

    private void Awake()
    {
		// PlayerPrefs.GetInt returns 0 for a missing key, so on a first run the flag stays false
		// until the check below.
		if (PlayerPrefs.GetInt("FBInstalled") == 1) {
			facebookInstalled = true;
		}

        // Must run before initSharePopup, because the install check looks up the package table
        // that Initialize fills.
        Sharing.Initialize("Coloringpage.jpg");

        initSharePopup();
        
    }

    private void Start()
    {

    }

    /// <summary>
    /// Marks the promotion popup as not to be asked again, then acts on the Facebook flag. If
    /// Facebook is known to be installed, it shares the app link as text to Facebook, with language
    /// and method added as query parameters. Otherwise it opens the Facebook page. The popup is
    /// closed either way.
    /// </summary>
    public void ShareAppOnFacebook()
    {
        PopupManager.instance.SetDontAsk(PopupType.FacebookShareApp);
        if (facebookInstalled)
        {
            Sharing.ShareTextOnAndroidWithMethod(SettingsTheme.AppHttpUrl + "&lang=" + SettingsLocale.LanguageCode + "&method=facebook", sharingMethods.Facebook);
            Tracking.instance.logShareEvent("Facebook: app promotion sharing opened");
			WindowManager.instance.SetIndexPromoButtons();
        }else
        {
            OpenFacebookPage();
            Tracking.instance.logShareEvent("Facebook: directed to Facebook page");
        }
        PopupManager.instance.ClosePopup(PopupType.FacebookShareApp);
    }

    /// <summary>
    /// Only ever switches buttons on and never hides one. When Facebook is missing, the promotion
    /// popup is removed from the available list instead.
    /// </summary>
    private void initSharePopup()
    {
		if (Sharing.IsPackageInstalledOnAndroid (sharingMethods.Facebook)) {

            facebookButton.SetActive(true);
            galleryFacebookButton.SetActive(true);

			facebookInstalled = true;

			WindowManager.instance.SetIndexPromoButtons();

            // Saved so that the next launch sets facebookInstalled in Awake, before this check
            // runs.
            PlayerPrefs.SetInt("FBInstalled", 1);
   
		}else
        {
            PopupManager.instance.RemovePromoFromAvailableList(PopupType.FacebookShareApp);
        }

		if (Sharing.IsPackageInstalledOnAndroid (sharingMethods.Twitter)) {
        
            twitterButton.SetActive(true);
            galleryTwitterButton.SetActive(true);

		}
		
		if (Sharing.IsPackageInstalledOnAndroid (sharingMethods.Whatsapp)) {
       
            whatsappButton.SetActive(true);
            galleryWhatsappButton.SetActive(true);
            
		}

    }

    /// <summary>
    /// Both branches open the same page. Only the host form of the address differs by platform.
    /// </summary>
    public void OpenFacebookPage()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("http://facebook.com/sampleartstudio");
        }else
        {
            Application.OpenURL("http://www.facebook.com/sampleartstudio");
        }
    }

	/// <summary>
	/// The mode is all, face, mail, twit or whatsapp, and any other string does nothing. Each case
	/// shares the file named after the active thumbnail's page with the _share.png suffix, read
	/// from the saving path. The share message and app link are joined with no separator. In the
	/// simple theme, the matching button's SpriteSwap is also switched on.
	/// </summary>
	public void ShareImageFromGallery(string mode){

		if (mode == "all"){
            if (SettingsTheme.IsSimpleTheme){
                galleryOtherButtonSwap.SetActive(true);
            }
			Sharing.ShareImageFileOnAndroidWithMethod (SettingsLocale.ShareMessage + SettingsTheme.AppHttpUrl, ColoringPageThumbnail.activeThumbnail.ColoringPageName + "_share.png", sharingMethods.General);
		}else if (mode == "face"){
            if (SettingsTheme.IsSimpleTheme){
                galleryFacebookButtonSwap.SetActive(true);
            }
            Sharing.ShareImageFileOnAndroidWithMethod (SettingsLocale.ShareMessage + SettingsTheme.AppHttpUrl ,ColoringPageThumbnail.activeThumbnail.ColoringPageName + "_share.png", sharingMethods.Facebook);
		}else if (mode == "mail"){
            if (SettingsTheme.IsSimpleTheme){
                galleryEmailButtonSwap.SetActive(true);
            }
            Sharing.ShareImageFileOnAndroidWithMethod (SettingsLocale.ShareMessage + SettingsTheme.AppHttpUrl ,ColoringPageThumbnail.activeThumbnail.ColoringPageName + "_share.png", sharingMethods.Email);
		}else if (mode == "twit"){
            if (SettingsTheme.IsSimpleTheme){
                galleryTwitterButtonSwap.SetActive(true);
            }
            Sharing.ShareImageFileOnAndroidWithMethod (SettingsLocale.ShareMessage + SettingsTheme.AppHttpUrl , ColoringPageThumbnail.activeThumbnail.ColoringPageName + "_share.png", sharingMethods.Twitter);
		}else if (mode == "whatsapp"){ 
            if (SettingsTheme.IsSimpleTheme){
                galleryWhatsappButtonSwap.SetActive(true);
            }
            Sharing.ShareImageFileOnAndroidWithMethod (SettingsLocale.ShareMessage + SettingsTheme.AppHttpUrl ,ColoringPageThumbnail.activeThumbnail.ColoringPageName + "_share.png", sharingMethods.Whatsapp);
		}
	
	}
}
#pragma warning restore 649
