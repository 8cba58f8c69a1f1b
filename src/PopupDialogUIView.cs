/*
 * Sets up the dialog's title and buttons for the type passed to updateDialogType and stores that
 * type for closePopup. Closing hides the dialog, except for an IAP message shown in the
 * PlayConfirm_and_PremiumAd state with premium unlocked; that case goes to the gameplay scene
 * instead.
 */
using UnityEngine;

public class PopupDialogUIView : UIView {

	public UILabel titleLabel;
	public UILabel messageLabel;
	private PopupDialogController.dialogType dialogType;
	public GameObject confirmBtn;
	public GameObject acceptBtn;
	public GameObject cancelBtn;
		
	private Color titleGradientTop = new Color32(255, 186, 133, 255);
	private Color titleGradientBottom = new Color32(255, 229, 44, 255);



	// Use this for initialization
	void Start () {
	}

	void OnDestroy () {
	}

	// Update is called once per frame
	void Update () {
	}


	public void closePopup()
	{
		// All three conditions must hold; any other mix only disables the view.
		if (dialogType == PopupDialogController.dialogType.IAPMessagePopup &&
			PopupDialogController.sharedInstance().currentState == PopupDialogController.dialogType.PlayConfirm_and_PremiumAd  &&
			DataHelper.isPremiumPackageUnlock)
		{
			AppController.SwitchScene(AppController.SceneType.Any, AppController.SceneType.GamePlay);
		} else
		{
			SetEnable(false);
		}
	}
	
	public void updateDialogType(PopupDialogController.dialogType type){
		dialogType = type;
		// A type without a case leaves the labels and buttons as they are, but dialogType is still
		// stored.
		switch(type){
		case PopupDialogController.dialogType.RateAd:
			
			titleLabel.gameObject.SetActive(true);
			titleLabel.gradientTop = titleGradientTop;
			titleLabel.gradientBottom = titleGradientBottom;
			titleLabel.text = Localization.Get("RATE_AD_TITLE");
			messageLabel.text = Localization.Get("RATE_AD_MESSAGE");
			confirmBtn.SetActive(false);
			acceptBtn.SetActive(true);
			cancelBtn.SetActive(true);
			
			break;
			
		case PopupDialogController.dialogType.IAPMessagePopup:
			
			// This layout is the same for none: no title and only the confirm button, and
			// messageLabel is not changed.
			titleLabel.gameObject.SetActive(false);
			confirmBtn.SetActive(true);
			acceptBtn.SetActive(false);
			cancelBtn.SetActive(false);
			
			break;
			
		case PopupDialogController.dialogType.none:
			
			titleLabel.gameObject.SetActive(false);
			confirmBtn.SetActive(true);
			acceptBtn.SetActive(false);
			cancelBtn.SetActive(false);

			break;
		}
		
	}


	public void updateRotation(GameController.playerEnum player) {
		Debug.Log("updateRotation");
		// Red turns the dialog 180 degrees about z; any other player sets the rotation back to
		// zero.
		if(player == GameController.playerEnum.Red) {
			this.transform.localEulerAngles = Vector3.forward*180;
		} else {
			this.transform.localEulerAngles = Vector3.zero;
		}
	}
}
