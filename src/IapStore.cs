/*
 * Wraps Unity IAP: it registers the store products, forwards store initialisation and purchase
 * results to listeners through two delegates, and handles the no-ads product itself. Start loads
 * the stored no-ads flag and, when online, runs initIAP. initIAP subscribes this class,
 * ColoringPageStore and Ebook to the delegates before calling UnityPurchasing.Initialize. Unity
 * IAP then calls OnInitialized or OnInitializeFailed, and for purchases ProcessPurchase or
 * OnPurchaseFailed. Until initialisation succeeds, controller is null, so queries return false or
 * an empty price and purchase requests do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class IapStore : Singleton<IapStore>, IStoreListener
{

	private IStoreController controller;
	private IExtensionProvider extensions;

    public delegate void onStoreInitDoneDelegate(bool isSuccess);
    public delegate void onPurchaseFinishedDelegate(string productID, bool isSuccess);
    /// <summary>
    /// initIAP fills these before it starts initialisation, so the store callbacks below find
    /// subscribers when they invoke them.
    /// </summary>
    public onStoreInitDoneDelegate OnStoreInitDone;
    public onPurchaseFinishedDelegate OnPurchaseFinished;

    [SerializeField] private GameObject noAdsButton;

    private bool noAdsBought;
    public bool NoAdsBought
    {
        get
        {
            return noAdsBought;
        }
        set
        {
            // The flag is stored as the strings "yes" or "no", and Start reads it back by
            // comparing against "yes".
            if (value)
            {
                PlayerPrefs.SetString("noads", "yes");
            }
            else
            {
                PlayerPrefs.SetString("noads", "no");
            }
            noAdsBought = value;
        }
    }

    [SerializeField] private bool testPurchaseFlow;

    void Start()
    {
        noAdsBought = PlayerPrefs.GetString("noads") == "yes";
        // Offline, the button is hidden and the store is never started, so controller stays null.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            noAdsButton.SetActive(false);
        }
        else
        {
            StartCoroutine(initIAP());

            if (NoAdsBought)
            {
                noAdsButton.SetActive(false);
            }
            else
            {
                noAdsButton.SetActive(true);
            }
        }
    }


    public IEnumerator initIAP()
    {
        yield return 1;
        OnPurchaseFinished += handleNoAdsPurchaseDone;
        OnPurchaseFinished += Singleton<ColoringPageStore>.Instance.OnPurchaseFinished;
        OnPurchaseFinished += Singleton<Ebook>.Instance.OnPurchaseFinished;
        OnStoreInitDone += Singleton<ColoringPageStore>.Instance.OnConnectFinished;
        OnStoreInitDone += handleNoAdsStoreInitDone;
        OnStoreInitDone += Singleton<Ebook>.Instance.OnConnectFinished;

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // In test mode, otherwise permanent products are registered as consumable so they can be
        // bought repeatedly.
        if (testPurchaseFlow)
        {
            builder.AddProduct("noads", ProductType.Consumable);
        }
        else
        {
            builder.AddProduct("noads", ProductType.NonConsumable);
        }

        // Credit and unlock products are registered only on Android with the limited experience.
        // Elsewhere IsProductPurchased returns false for them because WithID finds nothing.
        if (Application.platform == RuntimePlatform.Android && SettingsTheme.OfferLimitedExperience)
        {
            builder.AddProduct("10coloringpages", ProductType.Consumable);

            if (testPurchaseFlow)
            {
                builder.AddProduct("unlockall", ProductType.Consumable);
            }
            else
            {
                builder.AddProduct("unlockall", ProductType.NonConsumable);
            }
        }

        if (Application.platform == RuntimePlatform.Android && SettingsTheme.IsEbookAvailable)
        {
            if (testPurchaseFlow)
            {
                builder.AddProduct("ebook1", ProductType.Consumable);
            }
            else
            {
                builder.AddProduct("ebook1", ProductType.NonConsumable);
            }
        }

        UnityPurchasing.Initialize(this, builder);
    }



    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		this.controller = controller;
		this.extensions = extensions;
        OnStoreInitDone(true);
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
        OnStoreInitDone(false);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
       
        // Every processed purchase is reported as successful and completed at once. Each listener
        // decides by product id what to grant.
        OnPurchaseFinished(e.purchasedProduct.definition.id, true);
        return PurchaseProcessingResult.Complete;
    }

	public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
	{
        Debug.Log("unitytest: Onpurchasefailed function done: ");
        OnPurchaseFinished(i.definition.id, false);
    }

	public bool IsProductPurchased(string productID)
	{
		// A receipt on an owned product is what lets the connect handlers restore earlier
		// purchases.
		return controller != null && controller.products.WithID(productID) != null && controller.products.WithID(productID).hasReceipt;
	}

	public bool IsStoreAvailable()
	{
		return  controller != null && Application.internetReachability != NetworkReachability.NotReachable;
	}

    public string GetLocalizedPrice(string productID)
    {
        if (controller != null && controller.products.WithID(productID) != null)
        {
            return controller.products.WithID(productID).metadata.localizedPriceString;
        }
        return string.Empty;
    }

	public void PurchaseProduct(string id)
	{
		if (controller != null)
        {
            controller.InitiatePurchase(id);
        }
	}


    //NO ADS
    public void IndexNoAdsClicked()
    {
        // On iPhone and in the simple theme, a popup is shown first; elsewhere the purchase starts
        // directly.
        if (Application.platform == RuntimePlatform.IPhonePlayer || SettingsTheme.IsSimpleTheme)
        {
            PopupManager.instance.ShowIAPPopup(true);
        }
        else
        {
            PurchaseProduct("noads");
        }
    }

    public void PurchaseNoAds()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            PopupManager.instance.WaitForIAP(true);
        }
        PurchaseProduct("noads");
    }


    void handleNoAdsPurchaseDone(string productID, bool isSuccess)
    {
        if (productID == "noads" && isSuccess)
        {
            HandleNoAdsSuccesfullyBought();
        }

        // This runs for every product result, successful or not, so the store's Facebook and
        // no-ads buttons are refreshed after any purchase attempt.
        if (SettingsTheme.OfferLimitedExperience)
        {
            Singleton<ColoringPageStore>.Instance.SetFacebookOption();
        }
    }

    void handleNoAdsStoreInitDone(bool isSuccess)
    {
        if (isSuccess)
        {
            if (IsProductPurchased("noads"))
            {
                HandleNoAdsSuccesfullyBought();
            }
            else
            {
                SettingsLocale.instance.setLocalizedPrice(GetLocalizedPrice("noads"));
                // The field is set directly, so the stored preference is left as it is.
                noAdsBought = false;
            }
        }
        else
        {
            noAdsButton.SetActive(false);
        }
    }

    /// <summary>
    /// Turns off ads in AdvertisingManager, persists the flag, hides the button and closes the
    /// popup. ColoringPageStore also calls this after credit and unlock purchases.
    /// </summary>
    public void HandleNoAdsSuccesfullyBought()
    {
        Singleton<AdvertisingManager>.Instance.IsAdmobInterstitialCached = false;
        Singleton<AdvertisingManager>.Instance.ShowAds = false;
        Singleton<AdvertisingManager>.Instance.RemoveAllAds();
        NoAdsBought = true;
        noAdsButton.SetActive(false);
        PopupManager.instance.ShowIAPPopup(false);
    }

    public void testSetNoAds()
    {
        HandleNoAdsSuccesfullyBought();
    }

    public void testDeleteNoadsPlayerPrefs()
    {
        // This clears every preference, not only no-ads: credits, unlocked pages and all flags go
        // too.
        PlayerPrefs.DeleteAll();
    }
}
