// Stands in for the AppLovin Unity plugin: preloading an interstitial always succeeds; showing it prints
// and sends DISPLAYEDINTER, then HIDDENINTER, to the listener object by name (onAppLovinEventReceived).
using UnityEngine;

public static class AppLovin
{
    private static bool preloaded;
    private static string listenerName;

    public static void InitializeSdk()
    {
        Host.SdkPrint("AppLovin: initialized");
    }

    public static void SetUnityAdListener(string gameObjectName)
    {
        listenerName = gameObjectName;
    }

    public static void PreloadInterstitial()
    {
        preloaded = true;
        Host.SdkPrint("AppLovin: interstitial loaded");
        send("LOADEDINTER");
    }

    public static bool HasPreloadedInterstitial()
    {
        return preloaded;
    }

    public static void ShowInterstitial()
    {
        if (!preloaded)
        {
            Host.SdkPrint("AppLovin: no interstitial loaded, not shown");
            send("DISPLAYFAILEDINTER");
            return;
        }
        // Cleared before the events, since the close handler preloads the next one.
        preloaded = false;
        Host.SdkPrint("AppLovin: interstitial shown");
        send("DISPLAYEDINTER");
        Host.SdkPrint("AppLovin: interstitial closed");
        send("HIDDENINTER");
    }

    private static void send(string ev)
    {
        GameObject listener = listenerName == null ? null : GameObject.Find(listenerName);
        if (listener != null)
        {
            listener.SendMessage("onAppLovinEventReceived", ev);
        }
    }
}
