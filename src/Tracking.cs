/*
 * Sends analytics events and screen views through one GoogleAnalyticsV4 component assigned in the
 * inspector, reached through a lazily found instance. Index, canvas, page selection, saved drawing
 * and advertising events go out only when SettingsTheme.DoCollectAnalytics is true. Share, ebook,
 * promo popup and store events, and screen views, are sent regardless of that flag.
 */
using UnityEngine;

public class Tracking : MonoBehaviour {

    private static Tracking _instance;
    public static Tracking instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Tracking>();
            }
            return _instance;
        }
    }

    public GoogleAnalyticsV4 googleAnalytics;

    void Start () {
    
    }
    
	/// <summary>
	/// Uses the hit builder with a category and action only. The other methods pass the action
	/// again as the label, with value 0.
	/// </summary>
	public void logIndexButtonEvent(string action)
	{
		if (SettingsTheme.DoCollectAnalytics)
		{
			googleAnalytics.LogEvent(new EventHitBuilder()
			                         .SetEventCategory("IndexButton")
			                         .SetEventAction(action)
			                         );
		}
	}
	
	public void logCanvasButtonEvent(string action)
	{
		if (SettingsTheme.DoCollectAnalytics)
		{
			googleAnalytics.LogEvent("CanvasButton", action, action, 0);
		}
	}
		
	public void logShareEvent(string action)
	{
		googleAnalytics.LogEvent("Share", action, action, 0);
	}
    
    public void logEbookEvent(string action)
	{
		googleAnalytics.LogEvent("Ebook", action, action, 0);
	}

	public void logPromoPopupEvent(string action)
	{
		googleAnalytics.LogEvent("PromoPopup", action, action, 0);
	}

	public void logSelectColoringPageEvent(string action)
	{
		if (SettingsTheme.DoCollectAnalytics)
		{
			googleAnalytics.LogEvent("Coloringpage Selected", action, action, 0);
		}
	}
	
	public void logColoringPageStoreEvent(string action)
	{
		googleAnalytics.LogEvent("ColoringpageStore", action, action, 0);
	}

	public void logHandleSavedDrawingEvent(string action)
	{
		if (SettingsTheme.DoCollectAnalytics)
		{
			googleAnalytics.LogEvent("Saved Drawing Gallery", action, action, 0);
		}
	}
	
	public void logAdvertisingevent(string action)
	{
		if (SettingsTheme.DoCollectAnalytics)
		{
			googleAnalytics.LogEvent("Advertising", action, action, 0);
		}
	}
	
    /// <summary>
    /// Every screen name is sent with the prefix New: in front of it.
    /// </summary>
    public void logScreen(string screenName)
	{
        googleAnalytics.LogScreen(new AppViewHitBuilder()
			.SetScreenName("New: " + screenName) 
		);
	}
}
