using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System.Xml;
using System.Xml.Serialization;
using System.IO;

/// <summary>
/// Loads app-wide promo, review and ad settings from PlayerPrefs on Awake, seeding defaults on
/// first run or in test mode. It may then start a coroutine that replaces them with values fetched
/// from a web service.
/// </summary>
public class SettingsIni : MonoBehaviour {



	/// <summary>
	/// Shared by every other script through the static field. Awake fills it from PlayerPrefs, and
	/// a successful web update swaps in a whole new object, so readers should not cache the old
	/// reference.
	/// </summary>
	public static IniSettings iniSettings = new IniSettings();

	public SettingsTheme themeSettings;

	public WindowManager windowManager;

	/// <summary>
	/// When set, defaults are rewritten on every Awake and the web refresh is never started.
	/// </summary>
	[SerializeField]
	private bool testMode;

	private void Awake ()
	{
		// GetFloat returns 0 for a missing key, and lastConfigUpdate is only written after a
		// successful fetch. So this branch runs until the first good download, resetting the
		// values each launch; lastConfigUpdate itself is left unset here.
		if (PlayerPrefs.GetFloat ("lastConfigUpdate") == 0 || testMode) {
			//first time use or testing
			PlayerPrefs.SetInt ("configUpdate", 0);
			PlayerPrefs.SetInt ("start_delay", 3);
			PlayerPrefs.SetInt ("start_freq", 2);
			PlayerPrefs.SetString ("popup_at_start", "Review");
			PlayerPrefs.SetString ("popup_at_back_to_index", "none");
			PlayerPrefs.SetString ("popup_at_app_close", "none");
			PlayerPrefs.SetString ("popup_at_interstitial_close", "none");
			PlayerPrefs.SetString ("popup_at_back_from_opened_ad", "NoAdsPromo");
			PlayerPrefs.SetInt ("min_seconds_before_first_promoscreen", 300);
			PlayerPrefs.SetInt ("min_seconds_between_promoscreens", 180);
			PlayerPrefs.SetString ("buttons_on_index", "review,iap,moreapps");
			PlayerPrefs.SetString ("specific_app_packagename", "com.example.mandala");
			PlayerPrefs.SetInt ("min_memory_for_review", 900);
			PlayerPrefs.SetInt ("min_screenheight_for_review", 700);
			PlayerPrefs.SetString ("ad_networks", "superawesomevideo,superawesomeinterstitial,applovin,admob");
			PlayerPrefs.SetInt ("use_superawesome_banner", 1);
			PlayerPrefs.SetInt ("seconds_before_first_video_ad", 60);
			PlayerPrefs.SetInt ("seconds_between_video_ads", 60);
			PlayerPrefs.SetInt ("credits_available_at_start", 5);
			PlayerPrefs.SetString ("languages_limited_experience", string.Empty);
			PlayerPrefs.SetInt ("offer_facebook_buy_option", 0);


		}

		// Copies PlayerPrefs into the shared object field by field, so it holds either the seeded
		// defaults or the values saved by the last successful fetch.
		iniSettings.configUpdate = PlayerPrefs.GetInt ("configUpdate");
		iniSettings.start_delay = PlayerPrefs.GetInt ("start_delay");
		iniSettings.start_freq = PlayerPrefs.GetInt ("start_freq");
		iniSettings.popup_at_start = PlayerPrefs.GetString ("popup_at_start");
		iniSettings.popup_at_back_to_index = PlayerPrefs.GetString ("popup_at_back_to_index");
		iniSettings.popup_at_app_close = PlayerPrefs.GetString ("popup_at_app_close");
		iniSettings.popup_at_interstitial_close = PlayerPrefs.GetString ("popup_at_interstitial_close");
		iniSettings.popup_at_back_from_opened_ad = PlayerPrefs.GetString ("popup_at_back_from_opened_ad");
		iniSettings.min_seconds_before_first_promoscreen = PlayerPrefs.GetInt ("min_seconds_before_first_promoscreen");
		iniSettings.min_seconds_between_promoscreens = PlayerPrefs.GetInt ("min_seconds_between_promoscreens");
		iniSettings.buttons_on_index = PlayerPrefs.GetString ("buttons_on_index");
		iniSettings.specific_app_packagename = PlayerPrefs.GetString ("specific_app_packagename");
		iniSettings.min_memory_for_review = PlayerPrefs.GetInt ("min_memory_for_review");
		iniSettings.min_screenheight_for_review = PlayerPrefs.GetInt ("min_screenheight_for_review");
		iniSettings.ad_networks = PlayerPrefs.GetString ("ad_networks");
		iniSettings.use_superawesome_banner = PlayerPrefs.GetInt ("use_superawesome_banner");
		iniSettings.seconds_before_first_video_ad = PlayerPrefs.GetInt ("seconds_before_first_video_ad");
		iniSettings.seconds_between_video_ads = PlayerPrefs.GetInt ("seconds_between_video_ads");
		iniSettings.credits_available_at_start = PlayerPrefs.GetInt ("credits_available_at_start");
		iniSettings.languages_limited_experience = PlayerPrefs.GetString ("languages_limited_experience");
		// The refresh check below works in days, because ToOADate gives days as a float.
		// configUpdate is divided by 24, so it counts hours: with configUpdate 24, a fetch starts
		// once more than a day has passed. The default of 0 combined with the unset
		// lastConfigUpdate makes the first non-test launch fetch.
		iniSettings.offer_facebook_buy_option = PlayerPrefs.GetInt ("offer_facebook_buy_option");

		//Check for update settings from webservice
		if ((float)System.DateTime.Now.ToOADate () - PlayerPrefs.GetFloat ("lastConfigUpdate") > iniSettings.configUpdate / 24f && !testMode)
			StartCoroutine (UpdateSettingsFromWebService ());
	}

	/// <summary>
	/// Downloads the settings XML and, only if it parses, replaces the shared settings, persists
	/// them and tells dependent managers to refresh.
	/// </summary>
	private IEnumerator UpdateSettingsFromWebService ()
	{
		bool validXML = true;
		string url = "https://ws.example/appsettings7/?id=" + SettingsTheme.PackageName;

		WWW www = new WWW (url);

		// Suspends the coroutine until the request finishes; Awake has already returned with the
		// stored values.
		yield return www;

		string xml = www.text;

		// Trial parse: an empty or non-XML body makes Deserialize throw, and the catch leaves both
		// the shared object and PlayerPrefs untouched.
		try {
			IniSettings testini = Deserialize<IniSettings> (xml);
		} catch (Exception ex) {
			Debug.Log ("Unitytest: malformed XML " + ex.Message);
			validXML = false;
		}

		if (validXML) {

			Debug.Log ("Unitytest: good xml");

			// Parses the same text a second time; this object becomes the live settings.
			iniSettings = Deserialize<IniSettings> (xml);


			// Persisting every field lets the next Awake load these values without a network call.
			PlayerPrefs.SetInt ("configUpdate", iniSettings.configUpdate);
			PlayerPrefs.SetInt ("start_delay", iniSettings.start_delay);
			PlayerPrefs.SetInt ("start_freq", iniSettings.start_freq);
			PlayerPrefs.SetString ("popup_at_start", iniSettings.popup_at_start);
			PlayerPrefs.SetString ("popup_at_back_to_index", iniSettings.popup_at_back_to_index);
			PlayerPrefs.SetString ("popup_at_app_close", iniSettings.popup_at_app_close);
			PlayerPrefs.SetString ("popup_at_interstitial_close", iniSettings.popup_at_interstitial_close);
			PlayerPrefs.SetString ("popup_at_back_from_opened_ad", iniSettings.popup_at_back_from_opened_ad);
			PlayerPrefs.SetInt ("min_seconds_before_first_promoscreen", iniSettings.min_seconds_before_first_promoscreen);
			PlayerPrefs.SetInt ("min_seconds_between_promoscreens", iniSettings.min_seconds_between_promoscreens);
			PlayerPrefs.SetString ("buttons_on_index", iniSettings.buttons_on_index);
			PlayerPrefs.SetString ("specific_app_packagename", iniSettings.specific_app_packagename);
			PlayerPrefs.SetInt ("min_memory_for_review", iniSettings.min_memory_for_review);
			PlayerPrefs.SetInt ("min_screenheight_for_review", iniSettings.min_screenheight_for_review);
			PlayerPrefs.SetString ("ad_networks", iniSettings.ad_networks);
			PlayerPrefs.SetInt ("use_superawesome_banner", iniSettings.use_superawesome_banner);
			PlayerPrefs.SetInt ("seconds_before_first_video_ad", iniSettings.seconds_before_first_video_ad);
			PlayerPrefs.SetInt ("seconds_between_video_ads", iniSettings.seconds_between_video_ads);
			PlayerPrefs.SetInt ("credits_available_at_start", iniSettings.credits_available_at_start);
			PlayerPrefs.SetString ("languages_limited_experience", iniSettings.languages_limited_experience);
			PlayerPrefs.SetInt ("offer_facebook_buy_option", iniSettings.offer_facebook_buy_option);

			// Update last known update

			PlayerPrefs.SetFloat ("lastConfigUpdate", (float)System.DateTime.Now.ToOADate ());
			// Runs after the timestamp is saved, so the next launch's refresh check counts from
			// now. These singletons must already exist, because the new values are pushed to them
			// in this order.
			PopupManager.instance.SetSpecificAppPopup ();
			WindowManager.instance.SetIndexPromoButtons ();
			AdvertisingManager.Instance.initInterstitials ();



		}
	}

	//Help functions

	//Deserialize a xml response to c# objects.

	public static T Deserialize<T> (string xml)
	{
		// Any parse error is not caught here and propagates to the caller, as the trial parse
		// above relies on.
		T result = default(T);
		XmlSerializer serializer = new XmlSerializer (typeof(T));
		XmlReaderSettings readerSettings = new XmlReaderSettings ();
		// With no resolver, external entities and DTD references in the downloaded XML are not
		// fetched or resolved.
		readerSettings.XmlResolver = null;
		using (TextReader reader = new StringReader (xml))
		using (XmlReader xmlReader = XmlReader.Create (reader, readerSettings)) {
			// Disposing both readers at the end of the using blocks closes them whether or not
			// deserialization throws.
			result = (T)serializer.Deserialize (xmlReader);
		}
		return result;
	}

}
