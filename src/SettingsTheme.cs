/*
 * Holds the app's theme settings as static fields behind read-only properties, so any script can
 * read them without a reference to this component. The component fills the values that depend on
 * the device at runtime. Awake picks the localized app name from the system language. Start builds
 * the market link and can show the two character objects. Until an instance has run Awake and
 * Start, AppName stays empty and AppMarketUrl stays null. All other values are fixed when the
 * class initializes.
 */
using UnityEngine;
using System.Collections.Generic;

public class SettingsTheme : MonoBehaviour {
    
	/// <summary>
	/// When true, Start activates both vanes and boy, so both must be assigned in the inspector or
	/// those calls fail.
	/// </summary>
	public bool useVanesBoy = false;
	public GameObject vanes;
	public GameObject boy;
	private static string packageName = "com.coloring.model";
	private static bool isSimpleTheme = false;

	/// <summary>
	/// Built once from packageName when the class initializes. SocialManager appends further query
	/// parameters to it with an ampersand.
	/// </summary>
	private static string appHttpUrl = "http://appstore.example/?app=" + packageName;
	/// <summary>
	/// Stays null until Start runs on some instance.
	/// </summary>
	private static string appMarketUrl;
	private static string appName = string.Empty;

	private static int ebookID = 1;
	private static bool isEbookAvailable = false;

	private static bool useComplexColorbar = false;

	private static bool offerLimitedExperience = false;
	private static int limitedExperienceOnlyAfterStartSecond = 25416000 + 18543517;
    
    
	/// <summary>
	/// On/off switches and IDs for the ad networks. The shown code never changes them, and each one
	/// is read through its own static property.
	/// </summary>
	private static bool useAdColony = true;
	private static string adColonyAppID = "YOUR_ADCOLONY_APP_ID";
	private static string adColonyZoneID = "YOUR_ADCOLONY_ZONE_ID";
    
    
	private static bool useChartboost = true;
    private static bool useApplovin = true;
    private static bool useSuperAwesome = true;
    private static int superAwesomeSmallBannerID = 30139;
    private static int superAwesomeLargeBannerID = 30140;
    private static int superAwesomeSmallInterstitialID = 30141;
    private static int superAwesomeLargeInterstitialID = 30142;
    private static int superAwesomeVideoID = 32826;
    
    
    private static bool showBanner = true;
    /// <summary>
    /// These two are public fields, unlike the property-backed settings, so any script can
    /// overwrite them at runtime.
    /// </summary>
    public static string AdmobBannerID = "YOUR_ADMOB_BANNER_ID";
    public static string AdmobInterstitialID = "YOUR_ADMOB_INTERSTITIAL_ID";
    
    
	private static bool doShowZoomExplain = false;
	/// <summary>
	/// Tracking checks this flag before sending only some of its events. With false, those calls
	/// send nothing and the others still go out.
	/// </summary>
	private static bool doCollectAnalytics = false;

	/// <summary>
	/// Serialized per instance, unlike the static settings. It has ten slots by default, and the
	/// inspector can resize it.
	/// </summary>
	public Sprite[] ColoringPageSort = new Sprite[10];
	public static int smallScreenHeight = 900;
	public static int maxColoringPagesOnSmallScreenHeight = 59;
	
	
	/// <summary>
	/// Coloring page names in the form category_number, kept in the order listed here.
	/// </summary>
	public static string[] sortedColoringPages = new string[]{
        "fashion-jewelries_6",
        "female-models_3",
        "female-models_5",
        "fashion-bags_1",
        "fashion-bags_2",
        "fashion-jewelries_9",
    };
	
	public static string[] notSuitedForSmallScreensColoringPages = new string[]{};


	/// <summary>
	/// Both lookups start empty, so code that reads a key from them must handle a missing key,
	/// because the Dictionary indexer throws on one.
	/// </summary>
	public static Dictionary<int, int> DaysBeforeReleaseBatchOffColoringPages = new Dictionary<int, int>() { };
	public static Dictionary<string, int> ColoringPagesInBatch = new Dictionary<string, int>() { };
	public static int DaysNewNotifierVisible = 2;

	public static string PackageName {
		get {
			return packageName;
		}
	}

	public static bool IsSimpleTheme{
		get {
			return isSimpleTheme;
		}
	}
	 
	public static string AppMarketUrl{
		get {
			return appMarketUrl;
		}
	}

	public static string AppHttpUrl {
		get {
			return appHttpUrl;
		}
	}

	public static string AppName
	{
		get
		{
			return appName;
		}
	}

	public static int EbookID{
		get {
			return ebookID;
		}
	}

	public static bool IsEbookAvailable{
		get {
			return isEbookAvailable;
		}
	}
	
	public static bool UseComplexColorbar
	{
        get
        {
			return useComplexColorbar;
		}
	}

	public static bool OfferLimitedExperience
	{
        get
        {
			return offerLimitedExperience;
		}
	}

	public static int LimitedExperienceOnlyAfterStartSecond {
		get {
			return limitedExperienceOnlyAfterStartSecond;
		}
	}
	
	public static bool UseAdColony
	{
        get
        {
			return useAdColony;
		}
	}

	public static string AdColonyAppID
	{
        get
        {
			return adColonyAppID;
		}
	}
	
	public static string AdColonyZoneID
	{
        get
        {
			return adColonyZoneID;
		}
	}
	
	public static bool UseChartboost
	{
        get
        {
			return useChartboost;
		}
	}

    public static bool UseApplovin
	{
        get
        {
			return useApplovin;
		}
	}

    public static bool UseSuperAwesome {
        get {
            return useSuperAwesome;
        }
    }

    public static int SuperAwesomeSmallBannerID {
        get {
            return superAwesomeSmallBannerID;
        }
    }

    public static int SuperAwesomeLargeBannerID {
        get {
            return superAwesomeLargeBannerID;
        }
    }

    public static int SuperAwesomeSmallInterstitialID {
        get {
            return superAwesomeSmallInterstitialID;
        }
    }

    public static int SuperAwesomeLargeInterstitialID {
        get {
            return superAwesomeLargeInterstitialID;
        }
    }

    public static int SuperAwesomeVideoID {
        get {
            return superAwesomeVideoID;
        }
    }

    
	public static bool ShowBanner {
		get {
			return showBanner;
		}
	}
	
	public static bool DoShowZoomExplain
	{
		get
		{
			return doShowZoomExplain;
		}
	}

	public static bool DoCollectAnalytics
	{
		get
		{
			return doCollectAnalytics;
		}
	}

	/// <summary>
	/// Unity runs every Awake before any Start, so the localized name is already set by now. Each
	/// instance that starts rebuilds the same market link from packageName.
	/// </summary>
	void Start () {
        appMarketUrl = "market://details?id=" + packageName;
    
       if(useVanesBoy){
	        this.vanes.SetActive(true);
	        this.boy.SetActive(true);
		}
    }

	/// <summary>
	/// Sets the name shared by all instances from the device language. Any language without a case,
	/// such as SystemLanguage.ChineseSimplified, gets the English name.
	/// </summary>
	void Awake(){
		switch( Application.systemLanguage){
			case SystemLanguage.Dutch:   appName = "Aankleed spel: Kleurplaten" ; break;
			case SystemLanguage.German:   appName = "Anzieh Spiel: Malvorlagen" ; break;
			case SystemLanguage.French:   appName = "Jeu d'habillage: Pages à colorier" ; break;
			case SystemLanguage.Portuguese:   appName = "Vestido de jogo: Páginas para colorir" ; break;
			case SystemLanguage.Spanish:   appName = "Juego de vestir: Para colorear" ; break;
			case SystemLanguage.Italian:   appName = "Vestire gioco: Pagine da colorare" ; break;
			case SystemLanguage.Russian:   appName = "одеваются игры: раскраски" ; break;
			case SystemLanguage.Chinese:   appName = "裝扮遊戲：著色頁" ; break;
			default:   appName = "Dress Up game: Coloring pages" ; break;
		}
		
	}

	// Update is called once per frame
	void Update () {
	
	}
}
