/*
 * Handles taps on a menu button whose configured kind picks one action. On click it first clears a
 * quit flag when the current scene is Home, then stops with a no-internet popup if the device is
 * offline, and otherwise shows a parental gate popup and raises the matching event, except for
 * Offers, which opens offers directly.
 */
using UnityEngine;


public class MunerisButton : MonoBehaviour {

	public enum BtnType
	{
		IAP,
		MoreApp,
		Privacy,
		CustomerSupport,
		RateUs,
		Offers,
		Restore
	};
	/// <summary>
	/// Set on each button instance; it alone chooses which switch case runs.
	/// </summary>
	public BtnType type;
	
private void OnClick()
	{
		// Runs before the network check, so the flag is cleared even when the click stops at the
		// offline popup.
		if(AppController.sharedInstance().currentScene == AppController.SceneType.Home)
		{
			HomeMenuController.sharedInstance().quitFirstTapped = false;

		}
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			PopupDialogController.sharedInstance ().showMessagePopup (PopupDialogController.dialogType.InternetNonReachable);
			return;
		}
		switch(type)
		{
		case BtnType.IAP:
			PopupDialogController.sharedInstance ().showMessagePopup (PopupDialogController.dialogType.ParentalGate);
			MunerisController.OnMunerisFunctionCall(MunerisController.EventType.iap_Purchase);
			break;
		case BtnType.MoreApp:
			PopupDialogController.sharedInstance ().showMessagePopup (PopupDialogController.dialogType.ParentalGate);
			MunerisController.OnMunerisFunctionCall(MunerisController.EventType.MoreApps);
			break;
		case BtnType.Privacy:
			PopupDialogController.sharedInstance ().showMessagePopup (PopupDialogController.dialogType.ParentalGate);
			MunerisController.OnMunerisFunctionCall(MunerisController.EventType.PrivacyPolicy);
			break;
		case BtnType.CustomerSupport:
			PopupDialogController.sharedInstance ().showMessagePopup (PopupDialogController.dialogType.ParentalGate);
			MunerisController.OnMunerisFunctionCall(MunerisController.EventType.CustomerSupport);
			break;
		case BtnType.RateUs:
			PopupDialogController.sharedInstance ().showMessagePopup (PopupDialogController.dialogType.ParentalGate);
			MunerisController.OnMunerisFunctionCall(MunerisController.EventType.RateUs);
			break;
		case BtnType.Offers:
			// Only this case skips the parental gate popup.
			MunerisController.sharedInstance().showOffers();
			break;
		case BtnType.Restore:
			PopupDialogController.sharedInstance ().showMessagePopup (PopupDialogController.dialogType.ParentalGate);
			MunerisController.OnMunerisFunctionCall(MunerisController.EventType.iap_Restore);
			break;

		}
	}


}
