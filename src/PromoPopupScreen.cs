/*
 * A popup that can be declined permanently and that records when any promo was last shown. The
 * decline flag is stored in PlayerPrefs under the type's name and reloaded in Awake. The
 * last-shown time is a static shared by all promos, mirrored to PlayerPrefs, and PopupManager
 * checks its minimum spacing against it.
 */
using UnityEngine;
using System;

public class PromoPopupScreen : PopupScreen
{
    private bool dontAsk;
    /// <summary>
    /// Seconds since the same reference date PopupManager uses; zero means not loaded yet.
    /// </summary>
    private static int secondsLastPromo = 0;

    public static int SecondsLastPromo
    {
        get
        {
            return secondsLastPromo;
        }
        set
        {
            secondsLastPromo = value;
            PlayerPrefs.SetInt("SecondsLastPromo", value);
        }
    }

    public bool DontAsk
    {
        get { return dontAsk; }
        set 
        { 
            dontAsk = value;
            if (value)
            {
                // Setting the flag persists it and removes the promo from PopupManager's list;
                // clearing it only persists it and does not add the promo back.
                PlayerPrefs.SetInt(Type.ToString(), 1);
                PopupManager.instance.RemovePromoFromAvailableList(Type);
            }
            else
            {
                PlayerPrefs.SetInt(Type.ToString(), 0);
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        if (PlayerPrefs.GetInt(Type.ToString()) == 1)
        {
            dontAsk = true;
        }

        // Only the first promo to wake loads the stored time; if none was stored, it records the
        // current time, so the spacing gate counts from the first launch.
        if(secondsLastPromo == 0 && PlayerPrefs.GetInt("SecondsLastPromo") > 0)
        {
            secondsLastPromo = PlayerPrefs.GetInt("SecondsLastPromo");
        }
        else if (secondsLastPromo == 0)
        {
            SecondsLastPromo = (int)(DateTime.Now - new DateTime(2015, 1, 1)).TotalSeconds;
        }
    }

    public override void Show()
    {
        // Declined promos never show through Show; ForceShow skips this check but keeps the ads
        // and Facebook checks.
        if (DontAsk)
        {
            return;
        }

        if (Type == PopupType.NoAdsPromo && !AdvertisingManager.Instance.ShowAds)
        {
            return;
        }
        
        if (Type == PopupType.FacebookShareApp && !SocialManager.instance.FacebookInstalled)
        {
            UnityEngine.Debug.Log("Unitytest: Facebook not installed");
            return;
        }

        if (!DontAsk)
        {
            base.Show();
            // The time is set only after a show, so the declined cases above leave the spacing
            // timer unchanged.
            SecondsLastPromo = (int)(DateTime.Now - new DateTime(2015, 1, 1)).TotalSeconds;
        }
    }

    public void ForceShow()
    {
        if (Type == PopupType.NoAdsPromo && !AdvertisingManager.Instance.ShowAds)
        {
            return;
        }

        if (Type == PopupType.FacebookShareApp && !SocialManager.instance.FacebookInstalled)
        {
            return;
        }

        base.Show();
        SecondsLastPromo = (int)(DateTime.Now - new DateTime(2015, 1, 1)).TotalSeconds;
    }

    public void SetNoMore()
    {
        DontAsk = true;
    }

    public void SetAgain()
    {
        DontAsk = false;
    }
}
