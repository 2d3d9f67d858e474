// The app's settings, as the settings web service sends them (XmlSerializer).
public class IniSettings
{
    /// <summary>
    /// XmlSerializer maps these public fields by name, so a renamed field no longer matches the
    /// received XML and silently keeps its default.
    /// </summary>
    public int configUpdate;
    public int start_delay;
    public int start_freq;
    /// <summary>
    /// String fields absent from the XML stay null and int fields stay 0, so readers must handle
    /// both.
    /// </summary>
    public string popup_at_start;
    public string popup_at_back_to_index;
    public string popup_at_app_close;
    public string popup_at_interstitial_close;
    public string popup_at_back_from_opened_ad;
    public int min_seconds_before_first_promoscreen;
    public int min_seconds_between_promoscreens;
    public string buttons_on_index;
    public string specific_app_packagename;
    public int min_memory_for_review;
    public int min_screenheight_for_review;
    public string ad_networks;
    public int use_superawesome_banner;
    public int seconds_before_first_video_ad;
    public int seconds_between_video_ads;
    public int credits_available_at_start;
    public string languages_limited_experience;
    public int offer_facebook_buy_option;
}
