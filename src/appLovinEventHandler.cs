/*
 * Forwards AppLovin event strings, telling AdvertisingManager the interstitial closed whenever an
 * event contains HIDDENINTER.
 */
using UnityEngine;


public class appLovinEventHandler : MonoBehaviour {

public void onAppLovinEventReceived(string ev)
    {
        if(ev.Contains("HIDDENINTER"))
        {
            Singleton<AdvertisingManager>.Instance.OnAppLovinInterstitialClosed();
        }
    }
}
