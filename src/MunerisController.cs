/*
 * Connects the game to the Muneris SDK. It lives as one instance across scenes, registers itself
 * as the SDK callback, and turns game requests into SDK actions. Other components raise
 * OnMunerisEventSecondCall with an EventType, and processMunerisEvent sends it to an app-event
 * report, a purchase or a restore. Purchase and restore show a loading popup and schedule
 * OnPurchaseTooLong after 10 seconds. The store callbacks cancel that timer, close the popup, and
 * route to success, failure or cancel handlers, which set the premium flag, update the home menu
 * and report events. Banner and takeover callbacks mostly log.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Muneris.Unity;
using Muneris;

public class MunerisController : MonoBehaviour, Muneris.AppVersionCheck.IAppVersionCheckCallback, Muneris.BannerAd.IBannerAdCallback, Muneris.IMunerisCallback, Muneris.Takeover.ITakeoverCallback, Muneris.VirtualStore.IProductMessageCallback, Muneris.VirtualStore.IPurchaseStatusCallback, Muneris.VirtualStore.IVirtualStoreCallback
{
    /// <summary>
    /// processMunerisEvent handles CustomerSupport, iap_Purchase, iap_Restore, MoreApps, RateUs and
    /// PrivacyPolicy; FeaturedAd, BannerAd, Offers and none fall through to the default return.
    /// </summary>
    public enum EventType
    {
    	CustomerSupport,
    	PrivacyPolicy,
    	FeaturedAd,
    	BannerAd,
    	MoreApps,
    	RateUs,
    	Offers,
    	iap_Purchase,
    	iap_Restore,
    	none
    }

    public const string CUSTOMER_SUPPORT_EVENT  = "customersupport";
    public const string PRIVACY_POLICY_EVENT    = "privacypolicy";
    public const string FEATURED_AD_EVENT       = "featured";
    public const string BANNER_AD_EVENT         = "banner";
    public const string MOREAPPS_EVENT          = "moreapps";
    public const string RATEUS_EVENT            = "rateus";
    public const string OFFERS_EVENT            = "offers";
    /// <summary>
    /// Package ids name what is bought through VirtualStore.Purchase, while IAP_PREMIUM_PRODUCT_ID
    /// is matched against the product inside returned bundles; the two kinds of id are not
    /// interchangeable.
    /// </summary>
    public const string IAP_PREMIUM_PACKAGE_ID_APPSTORE = "premiumpack";
	public const string IAP_PREMIUM_PACKAGE_ID_GP 		= "premiumpack1";
	public const string IAP_PREMIUM_PRODUCT_ID_AMAZON = "premiumpack1";
    public const string IAP_PREMIUM_PRODUCT_ID 		  = "premium_unlock";
    // instance
    static private MunerisController        _instance = null;

    // event
    static public System.Action<EventType>  OnMunerisFunctionCall;
    /// <summary>
    /// Subscribed to processMunerisEvent in Awake, so raising it with an EventType triggers the
    /// matching SDK action.
    /// </summary>
    static public System.Action<EventType>  OnMunerisEventSecondCall;

    //
    private bool                            _bannerAdEnabled = false;
    /// <summary>
    /// Set when the Splash scene is left, and used when a later banner finishes loading.
    /// </summary>
    private Muneris.NativeUIView.UIPosition bannerPosition;
    /// <summary>
    /// Holds the most recently loaded banner; it stays null until OnBannerAdLoad has run, and
    /// hideBannerAd depends on it.
    /// </summary>
    private Muneris.BannerAd.BannerAdResponse _bannerAdResponse;

    static public MunerisController         sharedInstance()
    {
        if (_instance == null)
        {
            Debug.LogError("MunerisController not Initialized");
        }
        return _instance;
    }


    /// <summary>
    /// Always true, so every isEnabled guard in this class passes.
    /// </summary>
    public bool isEnabled
    { get{ return true; } }

    
    // report event handler
    private bool reportEventsRunning = false;
    private bool reportEventsOnHold = true;
    private bool reportEventsWaitFrames = true;


    // life cycle
    void Awake()
    {
        // A duplicate destroys its own GameObject and returns before registering anything, so only
        // the first instance, kept by DontDestroyOnLoad, receives SDK callbacks and events.
        if ( _instance != null )
        {
            Debug.LogWarning("Multiple MunerisController Instance");
            Destroy( gameObject );
            return;
        }

        _instance   = this;
        DontDestroyOnLoad(gameObject);

		Debug.Log("Muneris Callback added");
		if (isEnabled)
		{
			Muneris.Muneris.AddCallback(this);
			OnMunerisEventSecondCall += processMunerisEvent;
			AppController.OnSwitchScene += onSwitchScene;
		}
    }

    void OnDestroy()
    {

		if (isEnabled)
		{
			// For a duplicate destroyed in Awake, these removals find no matching handler, because
			// delegates are bound to the instance, and change nothing.
			OnMunerisEventSecondCall -= processMunerisEvent;
			AppController.OnSwitchScene -= onSwitchScene;
		}
    }

    // Use this for initialization
    void Start ()
    {
		if (isEnabled)
		{
		    // Makes the SDK show its own takeover UI.
		    TakeOverEnabled = true;
		}
    }


    void onSwitchScene( AppController.SceneType lastScene, AppController.SceneType nextScene )
    {

        // When the Splash scene is left, the banner is hidden and its position is set to bottom
        // centre for banners that load later.
        if (lastScene == AppController.SceneType.Splash)
        {
            BannerAdEnabled = false;
            bannerPosition = Muneris.NativeUIView.UIPosition.BOTTOM_CENTER;

        }

    }   

    // 
    void processMunerisEvent(EventType eventname)
    {
        Debug.Log("OnMunerisEventSecondCall " + eventname);
        switch (eventname)
        {

            case EventType.CustomerSupport: showCustomerSupport();break;
            case EventType.iap_Purchase: purchasePremiumPackage(); break;
            case EventType.iap_Restore: purchaseRestore(); break;
            case EventType.MoreApps: showMoreApp(); break;
            case EventType.RateUs: showRateUs(); break;
            case EventType.PrivacyPolicy: showPrivacyPolicy(); break;
                
            default: return;
        }

    }

    public void OnNewVersionAvailable(Muneris.AppVersionCheck.NewAppVersion newAppVersion)
    { }


    //----
    // IAP
    //----

    public void purchasePremiumPackage()
    {		
		// The Google Play package id is used here for every purchase.
		Muneris.VirtualStore.VirtualStore.Purchase (IAP_PREMIUM_PACKAGE_ID_GP);
		PopupDialogController.sharedInstance().showLoading();
		// Invoke finds OnPurchaseTooLong by name; the purchase and restore callbacks cancel it. If
		// no callback arrives within 10 seconds, it only closes the loading popup.
		Invoke("OnPurchaseTooLong", 10);
    }

    public void purchaseRestore()
    {
        Muneris.VirtualStore.VirtualStore.Restore(); 
        PopupDialogController.sharedInstance().showLoading();
        Invoke("OnPurchaseTooLong", 10);
    }
    
    //----
    // Banner Ad
    //----

    public bool BannerAdEnabled
    {
        get
        {
            return _bannerAdEnabled;
        }
        set
        {
            // Hide or show runs before the field is updated, so the code they call still sees the
            // old value. showBannerAd does nothing, so a banner appears only through
            // OnBannerAdLoad while enabled.
            if( !value )
            { hideBannerAd(); }
            else
            { showBannerAd(); }

            _bannerAdEnabled = value;
        }
    }


    
    public void showBannerAd()
    {
    }

    public void hideBannerAd()
    {
        // Nothing has been stored to remove until a banner has loaded.
        if(_bannerAdResponse!=null)
			_bannerAdResponse.BannerAdView.Remove();
    }

    //----
    // BannerAd Callback
    //----
    public void OnBannerAdInit ( Muneris.BannerAd.BannerAdEvent bannerAdEvent )
    {
        Debug.Log("OnBannerAdInit");
    }
    
    public void OnBannerAdLoad ( Muneris.BannerAd.BannerAdEvent bannerAdEvent, Muneris.BannerAd.BannerAdResponse bannerAdResponse )
    {
        Debug.Log("OnBannerAdLoad");
        _bannerAdResponse = bannerAdResponse;
        // A banner that loads while disabled is kept but not shown, so enabling later relies on
        // showBannerAd.
        if( BannerAdEnabled )
            bannerAdResponse.BannerAdView.Show(bannerPosition);
    }

    public void OnBannerAdDismiss ( Muneris.BannerAd.BannerAdEvent bannerAdEvent )
    {
        Debug.Log("OnBannerAdDismiss");
    }

    public void OnBannerAdFail ( Muneris.BannerAd.BannerAdEvent bannerAdEvent, Muneris.BannerAd.BannerAdException e )
    {
        Debug.Log("OnBannerAdFail" + e.Message);
    }


    //-----
    // TakeOver (Default UI)
    //-----
    public bool TakeOverEnabled
    {
        // Reads and writes the SDK's static setting directly; this instance holds no copy of it.
        get{ return Muneris.Takeover.Takeovers.ShowBuiltinUI; }
        set{ Muneris.Takeover.Takeovers.ShowBuiltinUI = value; }
    }



    //----
    // Report Event Action
    //----

    public void showMoreApp()
    {
        Muneris.AppEvent.AppEvents.Report(MOREAPPS_EVENT);
    }


    public void showFeaturedAd()
    {
    }



    public void showCustomerSupport()
    {
        Muneris.AppEvent.AppEvents.Report(CUSTOMER_SUPPORT_EVENT);
    }

    public void showRateUs()
    {
        Muneris.AppEvent.AppEvents.Report(RATEUS_EVENT);
    }

    public void showOffers()
    {
    }


    //---
    //TakeOverAdCallback
    //---
    public void OnTakeoverRequestStart (
        Muneris.Takeover.TakeoverEvent takeoverEvent )
    {
        Debug.Log("OnTakeoverRequestStart");
    }

    public void OnTakeoverLoaded (
        Muneris.Takeover.TakeoverEvent takeoverEvent )
    {
        Debug.Log("OnTakeoverLoaded");
    }


    public void OnTakeoverDismiss (
        Muneris.Takeover.TakeoverEvent takeoverEvent )
    {
        Debug.Log("OnTakeoverDismiss");
    }


    public void OnTakeoverFail (
        Muneris.Takeover.TakeoverEvent takeoverEvent,
        Muneris.Takeover.TakeoverException exception )
    {
        Debug.Log("OnTakeoverFail" + exception.Message);
        // A failure is routed through the request-end handler, so the loading popup also closes
        // when a takeover fails.
        OnTakeoveRequestEnd(takeoverEvent);
    }


    public void OnTakeoveRequestEnd (
        Muneris.Takeover.TakeoverEvent takeoverEvent )
    {
        Debug.Log("OnTakeoveRequestEnd " + takeoverEvent.Event.ToString());
        PopupDialogController.sharedInstance().closeLoading();
		// When the offers takeover ends, the app switches from any scene to GamePlay.
		if (takeoverEvent.Event == OFFERS_EVENT)
        {
            Debug.Log("OnTakeoverLoaded: OFFERS");
            AppController.SwitchScene(AppController.SceneType.Any, AppController.SceneType.GamePlay);
        }
    }


    public void showPrivacyPolicy()
    {
		Muneris.AppEvent.AppEvents.Report(PRIVACY_POLICY_EVENT);
    }

    public void ReportEvent(string eventName)
    {
        Debug.Log("[FLURRY] " + eventName);
        // The log line is written even when reporting is disabled.
        if(!isEnabled)
			return ;

        Muneris.AppEvent.AppEvents.Report(eventName);       
    }

    public void ReportEvent(string eventname, string key, string value)
	{
        Debug.Log("[FLURRY] " + eventname +" key:"+key +" value:"+value);
        if(!isEnabled)
			return ;

		// Sends exactly one key/value pair as the event's parameters; a null key makes
		// Hashtable.Add throw.
		System.Collections.Hashtable event_parm = new System.Collections.Hashtable();
		event_parm.Add(key,value);
		Muneris.AppEvent.AppEvents.Report(eventname,event_parm);		
	}

	
    public void OnProductsQuery(List<Muneris.VirtualStore.Product> products, Muneris.VirtualStore.VirtualStoreException exception)
    {
        if (exception == null) { Debug.Log("OnProductQuerySuccess"); }
        else { Debug.Log("OnProductQueryFailed"); }
    }
   
    public void OnProductPackagesQuery(List<Muneris.VirtualStore.ProductPackage> productPackages, Muneris.VirtualStore.VirtualStoreException exception)
    {
        if (exception == null) { Debug.Log("OnProductPackagesQuerySuccess"); }
        else { Debug.Log("OnProductPackagesQueryFailed"); }
    }

    // Fired when the app receives an inbox message.
    public void OnProductMessageReceive(Muneris.VirtualStore.ProductMessage productMessage)
    {
        Debug.Log("OnProductMessageReceive");

        // The first bundle whose product is the premium product unlocks premium, updates the home
        // menu's animator if that menu exists, and reports once; break keeps a second match from
        // reporting again.
        foreach (Muneris.VirtualStore.ProductPackageBundle ppb in productMessage.ProductPackageBundles)
        {
            if (ppb.Product.ProductId == IAP_PREMIUM_PRODUCT_ID)
            {
                if (HomeMenuController.sharedInstance() != null)
                {
                    HomeMenuController.sharedInstance().homeIAPUI.GetComponent<Animator>().SetBool("isPremiumMode", true);
                    HomeMenuController.sharedInstance().homeIAPUI.GetComponent<Animator>().SetBool("isVisible", false);
                }
                DataHelper.isPremiumPackageUnlock = true;
                ReportEvent("PurchaseReceived");
                break;
            }
        }


    }

    public void OnPurchaseTooLong()
    {
        PopupDialogController.sharedInstance().closeLoading();
    }

    public void OnProductPackagePurchase(Muneris.VirtualStore.ProductPackage productPackage, Muneris.VirtualStore.VirtualStoreException exception)
    {
        // Stops the 10-second fallback, because the store has answered.
        CancelInvoke("OnPurchaseTooLong");
        PopupDialogController.sharedInstance().closeLoading();
        if (exception != null)
        {
            Debug.Log("OnProductPackagePurchase Fail / Cancel");
            OnProductPackagePurchaseFail(productPackage, exception);
        }
        else
        {
            Debug.Log("OnProductPackagePurchaseSuccess");
            OnProductPackagePurchaseComplete(productPackage);
        }
    }

    /// <summary>
    /// Reports completion and switches the home menu to premium only for the premium product, and
    /// only when the home menu exists. The success popup is shown for any purchased package.
    /// DataHelper.isPremiumPackageUnlock is not set in this method.
    /// </summary>
    public void OnProductPackagePurchaseComplete(Muneris.VirtualStore.ProductPackage productPackage)
    {
        foreach (Muneris.VirtualStore.ProductPackageBundle ppb in productPackage.ProductPackageBundles)
        {
            Debug.Log("Product ID: " + ppb.Product.ProductId);
            if (ppb.Product.ProductId == IAP_PREMIUM_PRODUCT_ID)
            {
                ReportEvent("PurchaseCompleted");
                if (HomeMenuController.sharedInstance() != null) 
                    HomeMenuController.OnButtonClick(
                        HomeMenuController.ButtonType.Setting, 
                        HomeMenuController.ButtonAction.switchPremium);

                break;
            }
        }

        PopupDialogController.sharedInstance().showIAPMessagePopup(Localization.Get("IAP_PurchaseSuccess"));
    }

    public void OnProductPackagePurchaseFail(Muneris.VirtualStore.ProductPackage productPackage, Muneris.VirtualStore.VirtualStoreException exception)
    {
        Debug.Log("Exception: " + exception.ToString());
        // Cancellation is detected by the text "cancel" anywhere in the exception's string form,
        // ignoring case; any other failure counts as a failure.
        if (exception.ToString().ToLower().Contains("cancel"))
        {
            OnProductPackagePurchaseCancel(productPackage, exception);
        }
            else
        {
        // The failure popup is shown for any package, but PurchaseFailed is reported only when the
        // package contains the premium product.
        PopupDialogController.sharedInstance().showIAPMessagePopup(Localization.Get("IAP_PurchaseFail"));
        foreach (Muneris.VirtualStore.ProductPackageBundle ppb in productPackage.ProductPackageBundles)
        {
            if (ppb.Product.ProductId == IAP_PREMIUM_PRODUCT_ID)
            {
                ReportEvent("PurchaseFailed");
                break;
            }
        }
    }
    }

    public void OnProductPackagePurchaseCancel(Muneris.VirtualStore.ProductPackage productPackage, Muneris.VirtualStore.VirtualStoreException exception)
    {
        foreach (Muneris.VirtualStore.ProductPackageBundle ppb in productPackage.ProductPackageBundles)
        {
            Debug.Log("Product ID: " + ppb.Product.ProductId);
            if (ppb.Product.ProductId == IAP_PREMIUM_PRODUCT_ID)
            {
                ReportEvent("PurchaseCancelled");
                break;
            }
        }
    }


    public void OnProductPackageDefer(Muneris.VirtualStore.ProductPackage productPackage, Muneris.VirtualStore.VirtualStoreException exception)
    {
    }

    public void OnProductPackageRestore(List<Muneris.VirtualStore.ProductPackage> productPackages, Muneris.VirtualStore.VirtualStoreException exception)
    {
        CancelInvoke("OnPurchaseTooLong");
        PopupDialogController.sharedInstance().closeLoading();
        if (exception != null)
        {
            Debug.Log("OnProductPackageRestore Fail / Cancel");
            OnProductPackageRestoreFail(exception);
        }
        else
        {
            Debug.Log("OnProductPackageRestore Success");
            OnProductPackageRestoreComplete(productPackages);
        }
    }
    
    /// <summary>
    /// The first premium product found in any restored package unlocks premium, shows the restore
    /// popup, switches the menu, and returns. If no package holds it, the method ends without a
    /// popup.
    /// </summary>
    public void OnProductPackageRestoreComplete(List<Muneris.VirtualStore.ProductPackage> productPackages)
    {
        foreach (Muneris.VirtualStore.ProductPackage pp in productPackages)
        {
            foreach (Muneris.VirtualStore.ProductPackageBundle ppb in pp.ProductPackageBundles)
            {
                Debug.Log("Product ID: " + ppb.Product.ProductId);
                if (ppb.Product.ProductId == IAP_PREMIUM_PRODUCT_ID)
                {
                    DataHelper.isPremiumPackageUnlock = true;
                    PopupDialogController.sharedInstance().showIAPMessagePopup(Localization.Get("IAP_RestoreComplete"));
                    HomeMenuController.OnButtonClick(HomeMenuController.ButtonType.Setting, HomeMenuController.ButtonAction.switchPremium);
                    return;
                }
            }
        }

       
    }


    public void OnProductPackageRestoreFail(Muneris.VirtualStore.VirtualStoreException exception)
    {
        // Uses the same case-insensitive "cancel" text check as purchases; a cancelled restore
        // shows nothing, and any other failure shows the restore-failed popup.
        if (exception.ToString().ToLower().Contains("cancel"))
        {
            OnProductPackageRestoreCancel();
        }
        else
        {
            // show please connect internet popup
            PopupDialogController.sharedInstance().showIAPMessagePopup(Localization.Get("IAP_RestoreFail"));
        }
    }

    public void OnProductPackageRestoreCancel()
    {
    }
}
