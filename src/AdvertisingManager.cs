/*
 * Decides at startup whether ads run at all, then loads banners and full-screen ads from
 * SuperAwesome, AppLovin and AdMob and shows them on request. The startup coroutine waits a frame,
 * then either strips ads and reshapes the layout or starts banner and interstitial loading. SDK
 * callbacks keep the cached flags and BusyWithInterstitial up to date. Every full-screen attempt
 * ends in WindowManager.CanvasToIndexPhase2, either at once when nothing can be shown or later
 * from a close handler. ShowInterstitial walks the configured network list in order and falls back
 * to AdMob. GetBannerHeight sizes the bottom gap the layout keeps free for the banner.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SuperAwesome;

/// <summary>
/// Keeps all code and the state of all advertising and shows the right ads at the right moment.
/// </summary>
public class AdvertisingManager : Singleton<AdvertisingManager> {

	[SerializeField]  public GameObject GUIContainer;                                               // Holds functionbar & indexscreen. The childs are being to the top if the banner gets 		                                                   // shown. Variable is public because called by windowmanager
	[SerializeField]  public GameObject functionBar;												// Variable is public because called by windowmanager
	[SerializeField]  public GameObject selectBar;													// Variable is public because called by windowmanager
	[SerializeField]  public GameObject indexScreen;												// Variable is public because called by windowmanager
	[SerializeField]  public GameObject popupContainer;												// Variable is public because called by windowmanager
	[SerializeField]  public GameObject backGround;													// Variable is public because called by windowmanager
	
	/// <summary>
	/// Filled by ShowInterstitial from the comma-separated ad_networks setting and read only there.
	/// </summary>
	private string[]    wantedAdNetworks;

	/// <summary>
	/// Starts true and is cleared when a no-ads purchase or missing internet is seen at startup, or
	/// whenever RemoveAllAds runs; most entry points return early while it is false.
	/// </summary>
	private bool        showAds = true;   
	private bool        isChartboostInterstitialCached;
	private bool        isApplovinCached;
	/// <summary>
	/// Makes RemoveAllAds apply the layout change of setGuiForNoAds at most once through that path.
	/// </summary>
	private bool        boolGuiSetForNoAds;

	/// <summary>
	/// Set by the AdMob loaded event and cleared when that ad is shown or closed;
	/// showSpecificInterstitial shows AdMob only while it is true.
	/// </summary>
	private bool        isAdmobInterstitialCached;
	/// <summary>
	/// True from the start of a ShowInterstitial attempt until a close handler or the nothing-shown
	/// path clears it.
	/// </summary>
	public bool BusyWithInterstitial {get; set;}

	public bool ShowAds {
		get { return showAds; }
		set { showAds = value; }
	}

	public bool IsAdmobInterstitialCached {
		get { return isAdmobInterstitialCached; }
		set { isAdmobInterstitialCached = value; }
	}

	/// <summary>
	/// Realtime-since-startup of the last AppLovin show; 0 means none yet, so
	/// showSpecificInterstitial then applies only the first-ad delay.
	/// </summary>
	public float lastVideoAdAfterStartup;
	private GoogleMobileAds.Api.BannerView admobBanner;
	private GoogleMobileAds.Api.InterstitialAd admobInterstitial;
	private SABannerAd superAwesomeBanner;

	private int SAInterstitialID;
	/// <summary>
	/// These are set after a SuperAwesome play and are never cleared in this class, so each
	/// SuperAwesome full-screen format is offered at most once per instance.
	/// </summary>
	private bool isSAInterstitialShown;
	private bool isSAVideoShown;
	/// <summary>
	/// True only while the SuperAwesome banner is playing; RemoveAllAds closes that banner only
	/// then.
	/// </summary>
	private bool isSABannerVisible;
	public bool testSuperAwesome;

	void Awake(){
		// Lifts the bottom edge of the GUI by the banner height before it is known whether ads
		// will run; setGuiForNoAds later moves the children back down if they won't.
		GUIContainer.GetComponent<RectTransform>().offsetMin = new Vector2( 0,GetBannerHeight());
		BusyWithInterstitial = false;
	}

	void Start() {
		StartCoroutine(startUpRoutine());

	}
	IEnumerator startUpRoutine() {
		// Waits one frame so the Awake and Start methods of other components have run before the
		// purchase state is read.
		yield return 1;
		Debug.Log("CPSTORE: startup advertisingmanager noads = " + Singleton<IapStore>.Instance.NoAdsBought);
		if (Singleton<IapStore>.Instance.NoAdsBought || Application.internetReachability == NetworkReachability.NotReachable) {
			showAds = false;
			RemoveAllAds();
		}
		else if (showAds) {
			this.initAds();
		}
	}	

//------------------------------	
//	Init all ads.
//------------------------------
	void initAds(){
		initBanners();
		initInterstitials();
	}

	void initBanners() {
		bool isInitSuccess = false;
		if (SettingsTheme.UseSuperAwesome && SettingsTheme.ShowBanner) {
			initSuperAwesomeBanner();
			isInitSuccess = true;
		}
		// isInitSuccess is always true when the SuperAwesome banner is chosen, so AdMob starts here
		// only when it isn't; otherwise AdMob arrives later through the banner's failure callback or
		// the timed swap.
		if (!isInitSuccess) {
			InitAdmobBanner();
		}
	}

	public void initInterstitials() {
		if (!showAds) {return;}
		// ad_networks is one comma-separated string, so Contains is a substring test on it.
		if (SettingsTheme.UseSuperAwesome &&
		    SettingsIni.iniSettings.ad_networks.Contains (AdvertisingNetworks.superawesomevideo.ToString ())) {
			initSuperAwesomeVideo ();
		}
		if (SettingsTheme.UseSuperAwesome &&
		    SettingsIni.iniSettings.ad_networks.Contains (AdvertisingNetworks.superawesomeinterstitial.ToString ())) {
			initSuperAwesomeInterstitial ();
		}
		if (SettingsTheme.UseApplovin && 
			SettingsIni.iniSettings.ad_networks.Contains(AdvertisingNetworks.applovin.ToString())) {
			initAppLovin(); 
		}
		// A loaded AdMob ad is kept rather than replaced when this public method runs again.
		if(!isAdmobInterstitialCached){
			initAdmobInterstitial ();
		}			
	}

	public void RemoveAllAds(){
		showAds = false;
		if (boolGuiSetForNoAds) {  return;
		}
		boolGuiSetForNoAds = true;
		setGuiForNoAds();
		if(admobBanner != null){
			admobBanner.Destroy();
		}
		if (isSABannerVisible) {
			Debug.Log("Unitytest: close SA banner");
			superAwesomeBanner.close();
		}
	}
	
	void setGuiForNoAds(){
		// functionBar's bottom moves down by the container's lift, a relative change that a second
		// call would repeat; indexScreen and popupContainer get an absolute offset of minus the
		// lift, so their bottom returns to where the container's was before the lift.
		functionBar.GetComponent<RectTransform>().offsetMin			= new Vector2( functionBar.GetComponent<RectTransform>().offsetMin.x, functionBar.GetComponent<RectTransform>().offsetMin.y - GUIContainer.GetComponent<RectTransform>().offsetMin.y);  
		indexScreen.GetComponent<RectTransform>().offsetMin			= new Vector2( 0f, -1*GUIContainer.GetComponent<RectTransform>().offsetMin.y);
		popupContainer.GetComponent<RectTransform>().offsetMin			= new Vector2( 0f, -1*GUIContainer.GetComponent<RectTransform>().offsetMin.y);
		backGround.SetActive(false);
	}
	
//-----------------------------------
//   Ad Delegates
//-----------------------------------


//--Admob ---------------------------
	void initAdmobInterstitial(){
		// Every AdMob request in this class is tagged child-directed; the loaded event sets the
		// cached flag and the close event reloads.
		admobInterstitial = new GoogleMobileAds.Api.InterstitialAd(SettingsTheme.AdmobInterstitialID);
		admobInterstitial.OnAdLoaded 			+= new System.EventHandler<System.EventArgs>(OnAdmobInterstisialsLoaded);
		admobInterstitial.OnAdClosed 			+= new System.EventHandler<System.EventArgs>(OnAdmobInterstisialsClosed);
		admobInterstitial.OnAdLeavingApplication += new System.EventHandler<System.EventArgs>(PopupManager.instance.InterstitialOpened);
		GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder()
			.TagForChildDirectedTreatment(true)
			.Build();
		admobInterstitial.LoadAd(request);
	}
	public void InitAdmobBanner(){
		// With banners turned off in the theme, only the layout is reset; with ads off but banners
		// on, nothing happens.
		if (ShowAds && SettingsTheme.ShowBanner) {
			admobBanner = new GoogleMobileAds.Api.BannerView(SettingsTheme.AdmobBannerID, GoogleMobileAds.Api.AdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Bottom);
			admobBanner.OnAdLeavingApplication += new System.EventHandler<System.EventArgs>(PopupManager.instance.BannerOpened);
			GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder()
				.TagForChildDirectedTreatment(true)
				.Build();
			admobBanner.LoadAd(request);
		} else if(!SettingsTheme.ShowBanner && !boolGuiSetForNoAds){
			boolGuiSetForNoAds = true;
			setGuiForNoAds();
		}
	}
	
//-- SuperAwesome Banner  -----------

	void initSuperAwesomeBanner(){
		superAwesomeBanner = SABannerAd.createInstance();

		if(testSuperAwesome){
			superAwesomeBanner.enableTestMode();
		}
		superAwesomeBanner.disableParentalGate();
		// Plays the banner only if ads are still on when it loads, then swaps it for AdMob after
		// 40 seconds; a failed load switches to AdMob at once.
		superAwesomeBanner.setCallback( (placementId, evt) => {
			if(evt == SAEvent.adLoaded && ShowAds){
				superAwesomeBanner.play();
				isSABannerVisible = true;
				StartCoroutine(replaceSABannerWithAdmobAfter(40));
			}
			if (evt == SAEvent.adFailedToLoad) {
				InitAdmobBanner();
			}
		});
		// Screens wider than 720 pixels get the 728x90 placement, all others the 320x50 one.
		if(Screen.width > 720){
			superAwesomeBanner.load(SettingsTheme.SuperAwesomeLargeBannerID);
			superAwesomeBanner.setSize_728_90();
		}else{
			superAwesomeBanner.load(SettingsTheme.SuperAwesomeSmallBannerID);
			superAwesomeBanner.setSize_320_50();
		}
		superAwesomeBanner.setPositionBottom();
	}
	IEnumerator replaceSABannerWithAdmobAfter(int seconds){
		yield return new WaitForSeconds(seconds);
		// The flag is cleared before closing, so a later RemoveAllAds won't close the banner a
		// second time.
		isSABannerVisible = false;
		superAwesomeBanner.close();
		InitAdmobBanner();
	}

//- Super Awesome Interstitial ------------
	void initSuperAwesomeInterstitial() {
		SuperAwesome.SAInterstitialAd.disableParentalGate();
		if (testSuperAwesome) {
			SuperAwesome.SAInterstitialAd.enableTestMode();
		}
		SuperAwesome.SAInterstitialAd.enableBackButton();

		// Opening hides the AdMob banner and closing restores it; the video callback below uses
		// the same two handlers.
		SuperAwesome.SAInterstitialAd.setCallback((int placementId, SAEvent evt) => {  
			if (evt == SAEvent.adClosed) {
				OnSuperAwesomeInterstitialClosed();
			}
			if (evt == SAEvent.adShown) {
				OnSuperAwesomeInterstitialOpened();
			}
		});
		// SAInterstitialID keeps the chosen placement, so the show step checks and plays the same
		// placement that was loaded.
		if (Screen.width > 720) {
			SAInterstitialID = SettingsTheme.SuperAwesomeLargeInterstitialID;
			SuperAwesome.SAInterstitialAd.load(SettingsTheme.SuperAwesomeLargeInterstitialID);
		} else {
			SAInterstitialID = SettingsTheme.SuperAwesomeSmallInterstitialID;
			SuperAwesome.SAInterstitialAd.load(SettingsTheme.SuperAwesomeSmallInterstitialID);
		}
	}

//- Superawesome Video -------------------
	void initSuperAwesomeVideo() {
		SuperAwesome.SAVideoAd.disableParentalGate();
		if (testSuperAwesome) {
			SuperAwesome.SAVideoAd.enableTestMode();
		}
		SuperAwesome.SAVideoAd.enableBackButton();
		SuperAwesome.SAVideoAd.setCallback((int placementId, SAEvent evt) => {  
			if (evt == SAEvent.adClosed) {
				OnSuperAwesomeInterstitialClosed();
			}
			if (evt == SAEvent.adShown) {
				OnSuperAwesomeInterstitialOpened();
			}
		});
		SuperAwesome.SAVideoAd.load(SettingsTheme.SuperAwesomeVideoID);
	}

//-------------------------------

	public void showBanner(bool show){
		// Only the AdMob banner is toggled here; a playing SuperAwesome banner is not affected.
		if (ShowAds && SettingsTheme.ShowBanner) {
			if (show) {
				if (admobBanner != null){
					admobBanner.Show();
				}
			} else {
				if (admobBanner != null) {
					admobBanner.Hide();
				}
			}
		}
	}

//---------------------------------
//   Chartboost (not used atm as we use it as an backupchoice)
//---------------------------------

	void initChartboost(){
	}

	void initAppLovin(){
		if (!AppLovin.HasPreloadedInterstitial ()) {                    // Appov already cacheczThis prevents applovin from loading asap when trying siwtch between scenes, sices it's not destroyed
			AppLovin.InitializeSdk ();
			AppLovin.PreloadInterstitial ();
			AppLovin.SetUnityAdListener ("AppLovinEventHandler");
		} 
	}

//---------------------------------
//	Android backButtonPressed
//---------------------------------
	public void HandleBackButton() {
	}

	/// <summary>
	/// Runs the same close sequence as the other networks, then preloads the next AppLovin ad.
	/// </summary>
	public void OnAppLovinInterstitialClosed() {   
		PopupManager.instance.handlePromoPopupMoment(PromoMoment.InterstitialClose);
		WindowManager.instance.CanvasToIndexPhase2 ();  
		BusyWithInterstitial = false;
		AppLovin.PreloadInterstitial ();
	}

	public void OnSuperAwesomeInterstitialClosed() {  
		Debug.Log("Unitytest: SA interstial closed");
		PopupManager.instance.handlePromoPopupMoment(PromoMoment.InterstitialClose);
		WindowManager.instance.CanvasToIndexPhase2 ();  
		BusyWithInterstitial = false; 
		if(admobBanner != null){ 
			admobBanner.Show();
		}
	}

	public void OnSuperAwesomeInterstitialOpened() {  
		Debug.Log("Unitytest: SA interstial opened");
		if(admobBanner != null){ 
			admobBanner.Hide();
		}
	}

	void OnAdmobInterstisialsLoaded(object sender, System.EventArgs args){
		isAdmobInterstitialCached = true;
	}
	void OnAdmobInterstisialsClosed(object sender, System.EventArgs args){
		// Clears the flag and requests a new ad right away; the loaded event sets the flag again
		// once that ad arrives.
		isAdmobInterstitialCached = false;
		GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder()
			.TagForChildDirectedTreatment(true)
			.Build();
		admobInterstitial.LoadAd(request);
		PopupManager.instance.handlePromoPopupMoment(PromoMoment.InterstitialClose);
		BusyWithInterstitial = false;
		WindowManager.instance.CanvasToIndexPhase2 ();  
	}

//--------------------------------
//
//	Show Interstitial
//

	public void ShowInterstitial(){
		if (!showAds) {                                 // Noads active
			WindowManager.instance.CanvasToIndexPhase2();  
			return;}

		bool adIsShown = false;
		Tracking.instance.logAdvertisingevent("Interstitial start: ShowInterstitial called");


		// A null setting falls back to AdMob alone; an empty string skips the list loop and goes
		// straight to the AdMob fallback.
		if (SettingsIni.iniSettings.ad_networks == null) {
			SettingsIni.iniSettings.ad_networks = "admob";
		}
		wantedAdNetworks = SettingsIni.iniSettings.ad_networks.Split(',');
		BusyWithInterstitial = true;   
		if(SettingsIni.iniSettings.ad_networks != string.Empty){                     // go through al wantedAdnetworkss, as long ass allNetworksAreInit not true
			try{
				foreach(string network in wantedAdNetworks){
					string tempNetwork = network.Trim();
					// Enum.Parse throws on a name that isn't an AdvertisingNetworks member, and
					// the catch then ends the whole loop. For "superawesomevideo, admob", the
					// SuperAwesome video is tried first and AdMob second.
					AdvertisingNetworks wantedNetworkToShow = (AdvertisingNetworks) System.Enum.Parse (typeof(AdvertisingNetworks), tempNetwork);  // convert from string to enum
					adIsShown = showSpecificInterstitial(wantedNetworkToShow);
					if(adIsShown){
						break;
					}
				}
			}catch(System.Exception e){
				Debug.LogError(e.ToString());
			}
		}
		if(!adIsShown){                                               // load admob if all adnetworks are loaded.(works like an net catch)
			adIsShown = showSpecificInterstitial(AdvertisingNetworks.admob);     					
		}

		// Nothing was shown, so no close event will follow: request a fresh AdMob ad, return to
		// the index and clear the busy flag here.
		if(!adIsShown){
			Tracking.instance.logAdvertisingevent("Interstitial not shown, reload admob");
			GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder()
				.TagForChildDirectedTreatment(true)
				.Build();
			admobInterstitial.LoadAd(request);
			WindowManager.instance.CanvasToIndexPhase2();  
			BusyWithInterstitial = false;  
		}		
	}



	/// <summary>
	/// Checks if Interstitial can be shown and if it should be shown (time between ads)
	/// </summary>
	bool showSpecificInterstitial(AdvertisingNetworks network){
		Debug.Log("Unitytest: try to show  " + network);
		if (network.In(AdvertisingNetworks.chartboost, AdvertisingNetworks.applovin)) {    // All network expect admob obey the settings: show only if youre longer playing than 'seconds_before_first_video_ad' seconds, and last video ad is longer ago then 'seconds_between_video_ad' (if
			if (lastVideoAdAfterStartup > 0) {                                              // at least one ad is already shown. (if it has the value 0 there was no banner so the difference between time since startup would otherwise be higher then the seconds betweend avideo ad)
				// With seconds_between_video_ads 120 and seconds_before_first_video_ad 60, an ad
				// last shown at 50 s blocks further ads until 170 s; with none shown yet, the
				// first ad is allowed from 60 s.
				if (Time.realtimeSinceStartup - lastVideoAdAfterStartup < SettingsIni.iniSettings.seconds_between_video_ads || Time.realtimeSinceStartup < SettingsIni.iniSettings.seconds_before_first_video_ad) {
					return false;
				}
			} else if (Time.realtimeSinceStartup < SettingsIni.iniSettings.seconds_before_first_video_ad) {
				return false;
			}
			          
		}
		Tracking.instance.logAdvertisingevent("Try Interstitial " + network);
		// SuperAwesome and AdMob never enter the timing gate above, and only the AppLovin branch
		// records lastVideoAdAfterStartup.
		if (network == AdvertisingNetworks.superawesomevideo && SAVideoAd.hasAdAvailable(SettingsTheme.SuperAwesomeVideoID) && !isSAVideoShown) {
			Debug.Log("Unitytest: show SAVideo");
			SAVideoAd.setOrientationPortrait ();
			SAVideoAd.play (SettingsTheme.SuperAwesomeVideoID);  
			isSAVideoShown = true;
			Tracking.instance.logAdvertisingevent("Interstitial succes " + network);
			return true;
		} else if (network == AdvertisingNetworks.superawesomeinterstitial && SAInterstitialAd.hasAdAvailable(SAInterstitialID) && !isSAInterstitialShown) {
			Debug.Log("Unitytest: show SAInterstiial ");
			SAInterstitialAd.setOrientationPortrait ();
			SAInterstitialAd.play (SAInterstitialID);  
			isSAInterstitialShown = true;
			Tracking.instance.logAdvertisingevent("Interstitial succes " + network);
			return true;
		 } else if (network == AdvertisingNetworks.applovin && SettingsTheme.UseApplovin && AppLovin.HasPreloadedInterstitial()) {
			Debug.Log("Unitytest: show Applovin");
			Tracking.instance.logAdvertisingevent("Interstitial succes " + network);
			AppLovin.ShowInterstitial();           
			lastVideoAdAfterStartup = Time.realtimeSinceStartup;
			return true;
		} else if(network == AdvertisingNetworks.admob && isAdmobInterstitialCached){
			Debug.Log("Unitytest: show Admob");
			Tracking.instance.logAdvertisingevent("Interstitial succes " + network);
			// Cleared before Show, so a second call can't pick up the used ad before the reload
			// finishes.
			isAdmobInterstitialCached = false;
			admobInterstitial.Show();
			return true;
		}

		Tracking.instance.logAdvertisingevent("Interstitial failed " + network);
		return false;
	}

//--------------------------------
//
//	Calulate banner height so functionbar and indexscreen can be set accordingly
//
	public int GetBannerHeight(){

		// take ch´medium banner height in 320x50 and calulate the height of the same banner if it would be 
		// 320/480. Source: wikipedia
		// added offset which is used for tablets 

		if (Screen.dpi == 0) {     // Webplayer
			// A dpi of 0 returns a fixed 100 and skips the calculation.
			return 100;
		}

		// At 1080x1920 and 480 dpi the diagonal is about 4.59 inches. The base is 50, times 1.15
		// gives 57.5, times 480/160 gives 172.5 pixels, and divided by 1920 times 1000 that is
		// about 89.8, returned as 90.
		float screenSizeInInches = Mathf.Sqrt (Mathf.Pow ((Screen.width / Screen.dpi), 2) +  Mathf.Pow ((Screen.height / Screen.dpi), 2));                  // get screensize in inches
		// determine the size of a 320x50 banner in inches at that screensize
		float bannerHeightInInches = 90;                                           // assume banner is 90 on most smartphones
		// A diagonal of exactly 6 keeps the base of 90 and also skips the iPhone increase below,
		// which needs more than 6.
		if(screenSizeInInches < 6){                                    // phablets and tablets the rootpaper says uses 50, but i think it goes up to 7inch and will be em
			bannerHeightInInches = 50;
		}
	
		bannerHeightInInches *= 1.15f;                                 // make banners just a little bigger
		if (screenSizeInInches > 6 && Application.platform == RuntimePlatform.IPhonePlayer) {                       // add some more for iphones, has to be bigger
			bannerHeightInInches *= 1.15f;
		}
		float bannerHeightInPixels = bannerHeightInInches * Screen.dpi / 160;          // converting the inches in pixels on the current resolution (dpi = dots per inch, 160 is the ratio of comparison at the resulution)

		// The returned value is per-mille of the screen height, not pixels.
		bannerHeightInPixels = bannerHeightInPixels / Screen.height * 1000;  //  get 1000 per point     bannerHeightInPixels / Screen.height;   // get percentage of screen
		return Mathf.RoundToInt(bannerHeightInPixels) ;                                                // convert to int and look at the screen on a base of 1000				
	}

}
