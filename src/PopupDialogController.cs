/*
 * Drives the app's dialogs and two overlays: a loading cover with a label, and a plain
 * input-blocking cover. Each show first closes whatever currentState names, then checks the static
 * CanShowPopup gate. A newer instance replaces the older one and hooks the scene-switch and
 * end-game events; leaving Splash reopens the gate. Overlay fades use TweenAlpha, and the objects
 * are deactivated later by Invoke.
 */
using UnityEngine;

public class PopupDialogController : MonoBehaviour {
    public PopupDialogUIView noticeDialog;
    public HomeIAPUIView iapConfirmDialog;
    public AdPopupUIView adPopup;
    public InputDialogUIView parentalGatePopup;
    public Transform loadingCoverObject;
    public Transform loadingCover;
    public UILabel loadingLabel;
    public Transform CoverObject;
    public Transform Cover_UI;
    static PopupDialogController _instance;
    /// <summary>
    /// Names the one dialog the next show will close. The notice-dialog popups
    /// (InternetNonReachable, RateAd and IAP messages) never set it.
    /// </summary>
    public dialogType currentState = dialogType.none;

    public enum ButtonAction {
        TrialPlay, //not premium
        FreePlay, //is premium
    }

    public enum dialogType {
        InternetNonReachable,
        AskIfTrialPlay,
        IAPMessagePopup,
        PlayConfirm_and_PremiumAd,
        none,
        ParentalGate,
        RateAd
    };

    /// <summary>
    /// Static, so the gate outlives instance replacement. This class only ever sets it to true,
    /// when leaving Splash.
    /// </summary>
    static bool canShowPopup = true;
    public bool isNoticePopupShowing { get; set; }

    public static PopupDialogController sharedInstance() {
        if (_instance == null) {
            Debug.LogError("PopupDialogController not Initialized");
        }
        return _instance;
    }

    public static bool CanShowPopup {
        get { return canShowPopup; }
        set { canShowPopup = value; }
    }

    /// <summary>
    /// The newest instance wins and destroys the previous one's GameObject. The end-game handler is
    /// attached only if a BattleController exists when this awakes.
    /// </summary>
    void Awake() {
        if (null != _instance) {
            Destroy(_instance.gameObject);
        }
        _instance = this;
        AppController.OnSwitchScene += onSwitchScene;

        if (null != BattleController.sharedInstance()) {
            BattleController.OnEndGameProcess += endGameProcess;
        }
    }

    private void OnDestroy() {
        AppController.OnSwitchScene -= onSwitchScene;
        // Removed whether or not the battle controller is still there: it may go first at a scene
        // switch.
        BattleController.OnEndGameProcess -= endGameProcess;
    }

    private void onSwitchScene(AppController.SceneType lastScene, AppController.SceneType nextScene) {
        if (lastScene == AppController.SceneType.Splash) {
            CanShowPopup = true;
        }
    }

    /// <summary>
    /// Shows the rating popup on every end-game event without consulting
    /// DataHelper.CanShowRatingPromote, then raises the count that property reads.
    /// </summary>
    private void endGameProcess() {
        showMessagePopup(dialogType.RateAd);
        DataHelper.RatingDialogDisplayTime++;
    }

    /// <summary>
    /// Only PlayConfirm_and_PremiumAd is handled: TrialPlay stores trial play true, and FreePlay
    /// stores false.
    /// </summary>
    public void onButtonClick(dialogType dialog, ButtonAction action) {
        //in this function, to handel the dialog.

        if (dialog == dialogType.PlayConfirm_and_PremiumAd) {
            if (action == ButtonAction.TrialPlay) {
                DataHelper.isTrialPlay = true;
            } else {
                DataHelper.isTrialPlay = false;
            }
        }
    }
	
	/// <summary>
	/// Closing runs before the gate check, so with CanShowPopup false the current dialog is still
	/// closed and nothing opens. A missing view returns early, leaving currentState as none.
	/// </summary>
	public void showMessagePopup(dialogType dialog) {
        closePopup(currentState);
        if (!canShowPopup) {
            return;
        }
				
		switch (dialog) {
			case dialogType.InternetNonReachable:
                if (null == noticeDialog) {
                    return;
                }
				
				noticeDialog.SetEnable(true);
				noticeDialog.messageLabel.text = Localization.Get("InternetNonReachable");
				
				break;
			case dialogType.RateAd:
                if (null == noticeDialog) {
                    return;
                }
				
				noticeDialog.SetEnable(true);
                noticeDialog.updateDialogType(dialog);
				
				break;
            case dialogType.PlayConfirm_and_PremiumAd:
                if (null == adPopup) {
                    return;
                }

                adPopup.SetEnable(true);
                adPopup.showAd();
                currentState = dialogType.PlayConfirm_and_PremiumAd;
                break;
            case dialogType.IAPMessagePopup:
                if (null == iapConfirmDialog) {
                    return;
                }
                // The confirm dialog is enabled only when a parental gate view is assigned, but
                // currentState becomes IAPMessagePopup either way.
                if (parentalGatePopup != null) {
                    iapConfirmDialog.SetEnable(true);
                }
                currentState = dialogType.IAPMessagePopup;
                break;
            case dialogType.ParentalGate:
                if (null == parentalGatePopup) {
                    return;
                }
                parentalGatePopup.showPopup();
                currentState = dialogType.ParentalGate;
                break;
        }
	}

    public void showMessagePopup(dialogType dialog, bool rotation) {
        showMessagePopup(dialog);
    }

    /// <summary>
    /// Uses the notice dialog rather than iapConfirmDialog and leaves currentState as none, so a
    /// later show does not close it.
    /// </summary>
    public void showIAPMessagePopup(string message) {
        closePopup(currentState);

        if (!canShowPopup) {
            return;
        }

        if (null == noticeDialog) {
            return;
        }

        noticeDialog.SetEnable(true);
        noticeDialog.updateDialogType(dialogType.IAPMessagePopup);
        noticeDialog.messageLabel.text = message;
        isNoticePopupShowing = true;
    }

    /// <summary>
    /// A null view returns before the reset, so currentState keeps its value. For none, RateAd and
    /// AskIfTrialPlay no case matches and only the reset runs.
    /// </summary>
    public void closePopup(dialogType dialog) {
        switch (dialog) {
            case dialogType.InternetNonReachable:
                if (null == noticeDialog)
                    return;

                noticeDialog.SetEnable(false);

                break;
            case dialogType.PlayConfirm_and_PremiumAd:
                if (null == adPopup) {
                    return;
                }

                adPopup.SetEnable(false);
                break;
            case dialogType.IAPMessagePopup:
                if (null == iapConfirmDialog) {
                    return;
                }

                iapConfirmDialog.SetEnable(false);
                break;
            case dialogType.ParentalGate:
                if (null == parentalGatePopup) {
                    return;
                }
                parentalGatePopup.closePopup();
                break;
        }
        currentState = dialogType.none;
    }

    public float defaultLoadingTweenDuration = 0.5f;

    /// <summary>
    /// The cover appears at once and fades to half alpha over defaultLoadingTweenDuration; only
    /// when that tween finishes is the label shown.
    /// </summary>
    public void showLoading() {
        Debug.Log("ShowLoading");
        loadingCoverObject.gameObject.SetActive(true);
        TweenAlpha.Begin(loadingCover.gameObject, defaultLoadingTweenDuration, 0.5f).SetOnFinished(DisplayLoadingLabel);
    }

    private void DisplayLoadingLabel() {
        loadingLabel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Invoke calls by method name, so renaming closeLoading breaks the timed close without an
    /// error. cancelLoading cancels by the same name.
    /// </summary>
    public void showLoading(float time) {
        showLoading();
        Invoke("closeLoading", time);
    }

    public void ImmediateShowLoading() {
        Debug.Log("ImmediateShowLoading");
        loadingCoverObject.gameObject.SetActive(true);
        loadingLabel.gameObject.SetActive(true);
        loadingCover.gameObject.GetComponent<UISprite>().alpha = 0.5f;
    }

    /// <summary>
    /// InactiveLoading runs after a fixed 1 s, which outlasts the default 0.5 s fade. A duration
    /// above 1 s would deactivate the cover mid-fade.
    /// </summary>
    public void closeLoading() {
        Debug.Log("CloseLoading");
        loadingLabel.gameObject.SetActive(false);
        TweenAlpha.Begin(loadingCover.gameObject, defaultLoadingTweenDuration, 0f);
        Invoke("InactiveLoading", 1f);
    }

    public void InactiveLoading() {
        Debug.Log("CloseLoadingEnd");
        loadingCoverObject.gameObject.SetActive(false);
    }

    public void cancelLoading() {
        CancelInvoke("closeLoading");
        closeLoading();
    }

    /// <summary>
    /// Leaves the label untouched. e runs when the fade to 0 finishes, which with the default
    /// duration comes before the 1 s deactivation.
    /// </summary>
    public void closeLoadingWithEventDelegate(EventDelegate e) {
        Debug.Log("CloseLoading");
        TweenAlpha ta = TweenAlpha.Begin(loadingCover.gameObject, defaultLoadingTweenDuration, 0f);
        ta.SetOnFinished(e);
        Invoke("InactiveLoading", 1f);
    }

    public void showCover() {
        Debug.Log("ShowCover");
        CoverObject.gameObject.SetActive(true);
        TweenAlpha.Begin(Cover_UI.gameObject, defaultLoadingTweenDuration, 0.5f);
    }

    public void showCover(float time) {
        showCover();
        Invoke("closeCover", time);
    }

    public void ImmediateShowCover() {
        Debug.Log("ImmediateShowCover");
        CoverObject.gameObject.SetActive(true);
        Cover_UI.gameObject.GetComponent<UISprite>().alpha = 0.5f;
    }

    public void closeCover() {
        Debug.Log("CloseCover");
        TweenAlpha.Begin(Cover_UI.gameObject, defaultLoadingTweenDuration, 0f);
        Invoke("InactiveCover", 1f);
    }

    public void InactiveCover() {
        Debug.Log("CloseCoverEnd");
        CoverObject.gameObject.SetActive(false);
    }

    /// <summary>
    /// Toggles only the cover object and leaves Cover_UI's alpha wherever the last fade put it.
    /// </summary>
    public void BlockUI() {
        CoverObject.gameObject.SetActive(true);
    }

    public void UnblockUI() {
        CoverObject.gameObject.SetActive(false);
    }
}
