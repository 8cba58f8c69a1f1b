/*
 * Runs the home screen's menu state machine: currentMenu holds the active menu, and each button
 * event flips Animator bools on the background and panel views to move between the default screen,
 * battle-mode choice, battle menu, customize and settings. Button views raise the static
 * OnButtonClick event. The controller subscribes to it in Awake and unsubscribes in OnDestroy. In
 * Update, the Escape key goes through the same handler after any open popup, notice, achievement
 * or practice panel has been closed. Opening settings while the battle-mode options are showing
 * first closes them, then repeats the click after a short delay.
 */
using UnityEngine;

public class HomeMenuController : MonoBehaviour {

	/// <summary>
	/// Set in Awake to the latest instance, so sharedInstance logs and returns null if it is called
	/// before any Awake has run.
	/// </summary>
	private static HomeMenuController _instance;

	public enum MenuType{
		Default,
		MainMenu,
		Customize,
		Setting,
		IAP,
		SelectBattleMode,
		Achievement,
		PracticeMenu
	}

	public enum ButtonType{
		Back,
		StartBattle,
		Customize,
		Setting,
		IAP,
		BattleMode_TwoPlayer,
		BattleMode_Practice,
		Achievement
	}

	public enum ButtonAction{
		defaultAction,
		openPopup,
		closePopup,
		switchScene,
		switchMenu,
		switchPremium
	}

	/// <summary>
	/// The first Escape on the default menu sets this and shows a toast, and a second Escape while
	/// it is set quits; any onButtonClick call clears it, so the two presses must come with no
	/// button action between them.
	/// </summary>
	public bool quitFirstTapped;

	/// <summary>
	/// Every switchMenu branch reads this to decide which Animator bools to set, and most branches
	/// write the new menu back.
	/// </summary>
	public MenuType currentMenu;

	public GameObject homeBG;
	public HomeBattleUIView homeBattleUI;
	public HomeCustomizeUIView homeCustomizeUI;
	public HomeIAPUIView homeIAPUI;
	public HomeSettingUIView homeSettingUI;
	public HomeUIView homeUI;
	public AchievementUIView homeAchievementUI;
	public PracticeMenuUIView practiceMenuUI;
	public GameObject additionalUI;
	public GameObject loadingCover;

	/// <summary>
	/// Static, so it outlives this object; each subscriber has to remove itself, as OnDestroy does,
	/// or a destroyed controller would still be invoked.
	/// </summary>
	public static System.Action<ButtonType, ButtonAction> OnButtonClick;
	public static System.Action OnLoadAchievement;

	public static HomeMenuController sharedInstance()
	{
		if (_instance == null)
		{
			Debug.Log ("HomeMenuController not Initialized");
		}
		return _instance;
	}

	void Awake()
	{
		// A second controller only logs an error and then replaces the first as the shared
		// instance.
		if (_instance != null)
			Debug.LogError("Multiple HomeMenuController Instance");
		_instance = this;
		// Subscribing in Awake means button events reach this controller before Start runs.
		OnButtonClick += onButtonClick;
	}

	void OnDestroy()
	{
		OnButtonClick -= onButtonClick;
	}

	void Start () {

		// For premium players the IAP panel is hidden and switched to premium mode before any menu
		// change.
		if (DataHelper.isPremiumPackageUnlock) 
		{
			homeIAPUI.GetComponent<Animator> ().SetBool ("isVisible", false);
			homeIAPUI.GetComponent<Animator> ().SetBool ("isPremiumMode", true);
		}

		// In practice mode the background's audio flag starts off; choosing StartBattle from
		// Default turns it on again.
		if (DataHelper.CurrentPlayMode == "Practice") 
		{
			homeBG.GetComponent<Animator> ().SetBool ("isPlayAudio", false);
		}

	}
	
	void Update () {

		// Escape closes the topmost layer first, in this order: dialog popup, notice dialog,
		// achievement panel, practice menu; only when none is open does it change the menu.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (PopupDialogController.sharedInstance().currentState != PopupDialogController.dialogType.none )
			{
				PopupDialogController.sharedInstance().closePopup(PopupDialogController.sharedInstance().currentState);
			}
			else if (PopupDialogController.sharedInstance().noticeDialog.gameObject.activeSelf)
			{
				PopupDialogController.sharedInstance().noticeDialog.SetEnable(false);
			}
			else if (homeAchievementUI.isShowing) 
			{
				// While the achievement panel is showing but not yet fully shown, Escape is
				// swallowed and nothing else happens.
				if(homeAchievementUI.isShown)
				{
					homeAchievementUI.CloseAchievementUI();
				}
			} 
			else if (PracticePageController.sharedInstance ().isPracticeUIShown) 
			{
				PracticePageController.sharedInstance ().ClosePracticeMenu ();
			}
			else
			{
				if (currentMenu == MenuType.Default)
				{
					if (quitFirstTapped)
					{
						Application.Quit();
					}
					else
					{
						quitFirstTapped = true;
						EtceteraAndroid.showToast("Press back again to quit",false);
					}
				}
				else if(currentMenu == MenuType.Customize || currentMenu == MenuType.Setting)
				{
					// From Customize or Setting, Escape acts exactly like the Back button.
					onButtonClick(ButtonType.Back,ButtonAction.switchMenu);
				}
				else
				{
					// Every other menu, such as SelectBattleMode or MainMenu, goes to StartBattle,
					// whose handler returns each of them to Default.
					onButtonClick(ButtonType.StartBattle,ButtonAction.switchMenu);
				}
			}
		}
	}

	public void onButtonClick(ButtonType type, ButtonAction action)
	{
		// Any button resets the double-press quit, so the next Escape on Default warns again
		// instead of quitting.
		quitFirstTapped = false;
		if (action == ButtonAction.switchMenu)
		{
			Debug.Log(type);
			Debug.Log(currentMenu);
			// StartBattle toggles: Default goes to SelectBattleMode and SelectBattleMode back to
			// Default; MainMenu returns to Default and closes the battle menu panels; any other
			// menu returns to Default and restores the hidden panels.
			if (type == ButtonType.StartBattle)
			{
				if (currentMenu == MenuType.Default)
				{
					homeBG.GetComponent<Animator>().SetBool("isPlayAudio",true);
					currentMenu = MenuType.SelectBattleMode;
					homeBG.GetComponent<Animator>().SetBool("isActiveOption",true);
					homeUI.GetComponent<Animator>().SetBool("isBecomingStartButton",true);
				}
				else if (currentMenu == MenuType.SelectBattleMode)
				{
					currentMenu = MenuType.Default;
					homeBG.GetComponent<Animator>().SetBool("isActiveOption",false);
					homeUI.GetComponent<Animator>().SetBool("isBecomingStartButton",false);
				}
				else if (currentMenu == MenuType.MainMenu)
				{
					currentMenu = MenuType.Default;
					homeUI.GetComponent<Animator>().SetBool("isBattleMenuOpen",false);
					homeIAPUI.GetComponent<Animator>().SetBool("isBattleMenuOpen",false);
					homeSettingUI.GetComponent<Animator>().SetBool("isBattleMenuOpen",false);
					homeBattleUI.GetComponent<Animator>().SetBool("isBattleMenuOpen",false);
					homeCustomizeUI.GetComponent<Animator>().SetBool("isBattleMenuOpen",false);
					homeBG.GetComponent<Animator>().SetBool("isVisible", true);
					additionalUI.GetComponent<Animator>().SetBool("isXmaxVisible",true);
					homeAchievementUI.GetComponent<Animator> ().SetBool ("isBattleMenuOpen", false);
					SoundController.sharedInstance().PlaySFX("genericButtonSound_2");
				}
				else 
				{
					currentMenu = MenuType.Default;
					homeUI.GetComponent<Animator>().SetBool("isBecomingBackButton",false);
					homeIAPUI.GetComponent<Animator>().SetBool("isVisible", true);
					homeAchievementUI.GetComponent<Animator>().SetBool("isVisible", true);
					SoundController.sharedInstance().PlaySFX("genericButtonSound_2");
				}
			}
			else if (type == ButtonType.BattleMode_TwoPlayer)
			{
				Debug.Log(DataHelper.isPremiumPackageUnlock.ToString());
				// Two-player only opens the battle menu from the battle-mode choice; from other
				// menus the tap does nothing.
				if (currentMenu == MenuType.SelectBattleMode)
				{
					MunerisController.sharedInstance().ReportEvent("@Battle menu");
					currentMenu = MenuType.MainMenu;
					homeUI.GetComponent<Animator>().SetBool("isBattleMenuOpen",true);
					homeUI.GetComponent<Animator>().SetBool("isBecomingStartButton",false);
					homeIAPUI.GetComponent<Animator>().SetBool("isBattleMenuOpen",true);
					homeSettingUI.GetComponent<Animator>().SetBool("isBattleMenuOpen",true);
					homeBattleUI.GetComponent<Animator>().SetBool("isBattleMenuOpen",true);
					// The customize panel slides in only for premium players.
					if (DataHelper.isPremiumPackageUnlock)
						homeCustomizeUI.GetComponent<Animator>().SetBool("isBattleMenuOpen",true);
					homeBG.GetComponent<Animator>().SetBool("isVisible", false);
					additionalUI.GetComponent<Animator>().SetBool("isXmaxVisible",false);
					homeBG.GetComponent<Animator>().SetBool("isActiveOption",false);
					homeAchievementUI.GetComponent<Animator> ().SetBool ("isBattleMenuOpen", true);
				}
			}
			else if (type == ButtonType.BattleMode_Practice)
			{
				// The practice menu opens only from the battle-mode choice.
				if (currentMenu == MenuType.SelectBattleMode)
				{
					PracticePageController.sharedInstance().ShowPracticeMenu();
				}

			}
			else if (type == ButtonType.Achievement)
			{
				AchievementController.sharedInstance ().achievementUI.ShowAchievementUI ();
			}
			else if (type == ButtonType.Back)
			{
				// Back from Setting ends in Default and Back from Customize ends in MainMenu; from
				// any other menu the shared reset below still runs but currentMenu is left
				// unchanged.
				if (currentMenu == MenuType.Setting)
				{
					homeSettingUI.GetComponent<Animator>().SetBool("isSettingMenuOpen",false);
					homeBG.GetComponent<Animator>().SetBool("isVisible", true);

					additionalUI.GetComponent<Animator>().SetBool("isXmaxVisible",true);
				}
					
				else if (currentMenu == MenuType.Customize)
				{
					homeCustomizeUI.GetComponent<Animator>().SetBool("isCustomizeMenuOpen",false);
					homeBattleUI.GetComponent<Animator>().SetBool("isCustomizeMenuOpen",false);
				}

				homeUI.GetComponent<Animator>().SetBool("isBecomingBackButton",false);
				homeIAPUI.GetComponent<Animator>().SetBool("isVisible", true);
				homeAchievementUI.GetComponent<Animator>().SetBool("isVisible", true);
				if (currentMenu == MenuType.Setting)
				{
					currentMenu = MenuType.Default;
				}
				else if (currentMenu == MenuType.Customize)
				{
					currentMenu = MenuType.MainMenu;
				}

				SoundController.sharedInstance().PlaySFX("genericButtonSound_2");

				// Gives the main button its StartBattle role again, undoing the swap to Back made
				// on entering Customize or Setting.
				homeUI.startBattleButton.btnType = ButtonType.StartBattle;

			}

			else if(type == ButtonType.Customize)
			{
				// Already on customize: the tap changes nothing.
				if (currentMenu == MenuType.Customize)
				{
					Debug.Log("Already in customize page");
				}
				else
				{
					currentMenu = MenuType.Customize;
					homeBattleUI.GetComponent<Animator>().SetBool("isCustomizeMenuOpen",true);
					homeCustomizeUI.GetComponent<Animator>().SetBool("isCustomizeMenuOpen",true);
					homeUI.GetComponent<Animator>().SetBool("isBecomingBackButton",true);
					homeIAPUI.GetComponent<Animator>().SetBool("isVisible",false);
					homeAchievementUI.GetComponent<Animator> ().SetBool ("isVisible", false);
					// The main button now sends Back, so its next tap leaves Customize.
					homeUI.startBattleButton.btnType = ButtonType.Back;
				}
			}
			else if (type == ButtonType.Setting)
			{
				if (currentMenu == MenuType.Setting)
				{
					// Already the same content.
					Debug.Log("Already in setting page");
				}
				else
				{
					// If the battle-mode options are still open, this call only closes them and
					// returns; WaitForAnimation repeats the Setting click 0.4 s later, when
					// isActiveOption is false, so the repeat takes the normal path below.
					// CancelInvoke keeps repeated taps from queuing more than one.
					if (homeBG.GetComponent<Animator>().GetBool("isActiveOption")) {
						homeBG.GetComponent<Animator> ().SetBool ("isActiveOption", false);
						homeIAPUI.GetComponent<Animator> ().SetBool ("isVisible", false);
						homeAchievementUI.GetComponent<Animator>().SetBool("isVisible", false);
						CancelInvoke ("WaitForAnimation");
						Invoke ("WaitForAnimation", 0.4f);
						return;
					}
					MunerisController.sharedInstance().ReportEvent("@Setting page");
					currentMenu = MenuType.Setting;
					homeUI.GetComponent<Animator>().SetBool("isBecomingBackButton",true);
					homeSettingUI.GetComponent<Animator>().SetBool("isSettingMenuOpen",true);
					homeBG.GetComponent<Animator>().SetBool("isVisible", false);

					additionalUI.GetComponent<Animator>().SetBool("isXmaxVisible",false);
					homeIAPUI.GetComponent<Animator>().SetBool("isVisible", false);
					homeAchievementUI.GetComponent<Animator>().SetBool("isVisible", false);
					homeUI.startBattleButton.btnType = ButtonType.Back;
				}
			}
		}

		// These action checks come after the switchMenu block; a call carries one action, so only
		// one block does any work.
		if (action == ButtonAction.openPopup)
		{
			if (type == ButtonType.IAP)
			{
				PopupDialogController.sharedInstance().showMessagePopup(PopupDialogController.dialogType.IAPMessagePopup);
				MunerisController.sharedInstance().ReportEvent("@Upgrade page");
			}
		}
		else if (action == ButtonAction.closePopup)
		{
			if (type == ButtonType.IAP)
			{
				PopupDialogController.sharedInstance().closePopup(PopupDialogController.dialogType.IAPMessagePopup);
			}
			else if (type == ButtonType.BattleMode_Practice)
			{
				PracticePageController.sharedInstance().ClosePracticeMenu();
			}
		}
		else if (action == ButtonAction.switchScene)
		{
			// A battle starts as PlaySceneButton's PlayAgain does: without premium, while the mode
			// can be chosen, the premium ad popup comes first.
			if (!DataHelper.isPremiumPackageUnlock && DataHelper.canChoosePlayMode)
				PopupDialogController.sharedInstance().showMessagePopup(PopupDialogController.dialogType.PlayConfirm_and_PremiumAd);
			else
			{
				// When the play mode is fixed, the trial flag is cleared before the gameplay scene
				// loads.
				if (!DataHelper.canChoosePlayMode)
					DataHelper.isTrialPlay = false;
				AppController.SwitchScene(AppController.SceneType.Home, AppController.SceneType.GamePlay);
			}
		}

		if (action == ButtonAction.switchPremium)
		{
			// The premium switch itself is left to the settings view.
			if (type == ButtonType.Setting)
			{
				// Switch premium
				homeSettingUI.switchPremium();
			}
		}
	}

	void WaitForAnimation()
	{
		// Raised through the static event rather than by calling onButtonClick directly, so every
		// subscriber receives the repeated Setting click.
		OnButtonClick(ButtonType.Setting,ButtonAction.switchMenu);
	}
}
