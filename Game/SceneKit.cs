/*
 * Builds scene objects in code. Obj makes one named GameObject, optionally under a parent, and
 * every other helper builds on it, adding one or more components to that fresh object. Prefabs
 * hands out a single inactive holder, cached in a static field. Popups uses the helpers to
 * assemble a PopupDialogController and its notice, ad, gate, loading and cover parts, and stores
 * each part in the controller's fields. Each part is left inactive. Buttons are wired either by
 * method name on a target or by lambdas that call the controller with a dialog type and action.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers the scene builders use to create objects as Unity's scene files would hold them, and the popup
/// dialogs both scenes hold.
/// </summary>
public static class SceneKit
{
	/// <summary>
	/// Cached holder for Prefabs; null until the first Prefabs call.
	/// </summary>
	private static Transform prefabs;

	// The five skills a player can choose.
	public static readonly GameController.PlayerSkill[] AllSkills =
	{
		GameController.PlayerSkill.SwapOX,
		GameController.PlayerSkill.ReflectQuestion,
		GameController.PlayerSkill.Shield,
		GameController.PlayerSkill.CrackScreen,
		GameController.PlayerSkill.AddLife
	};

	/// <summary>
	/// Setting transform.parent keeps the world position and scale, so the local position and scale
	/// are reset afterwards; this puts the child at its parent's origin with unit scale. An object
	/// with no parent keeps the defaults that new GameObject gives.
	/// </summary>
	public static GameObject Obj(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
		}
		return go;
	}

	/// <summary>
	/// Each call makes a new object for the component, so two calls with the same name give two
	/// objects, not one object with two components.
	/// </summary>
	public static T Add<T>(string name, Transform parent = null) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	public static UILabel Label(string name, Transform parent, string text = "")
	{
		UILabel label = Add<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	public static UISprite Sprite(string name, Transform parent, string spriteName = "")
	{
		UISprite sprite = Add<UISprite>(name, parent);
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>
	/// A button object carries a collider, a sprite and the UIButton. The click delegate is added
	/// only when both target and method are given; otherwise the caller adds its own, as Popups
	/// does with lambdas.
	/// </summary>
	public static UIButton Button(string name, Transform parent, MonoBehaviour target = null, string method = null)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<BoxCollider>();
		go.AddComponent<UISprite>();
		UIButton button = go.AddComponent<UIButton>();
		if (target != null && method != null)
			button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	/// <summary>
	/// The slider's foreground is a new child sprite named Foreground with an empty sprite name.
	/// The change delegate follows the same both-or-nothing rule as Button.
	/// </summary>
	public static UISlider Slider(string name, Transform parent, MonoBehaviour target = null, string method = null)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<BoxCollider>();
		UISlider slider = go.AddComponent<UISlider>();
		slider.foregroundWidget = Sprite("Foreground", go.transform);
		if (target != null && method != null)
			slider.onChange.Add(new EventDelegate(target, method));
		return slider;
	}

	public static Transform Prefabs()
	{
		// The holder is made once and then deactivated, so anything parented under it is inactive
		// in the hierarchy. A destroyed holder compares equal to null in Unity, so after a scene
		// change destroys it, the next call makes a new one.
		if (prefabs == null)
		{
			prefabs = Obj("Prefabs").transform;
			prefabs.gameObject.SetActive(false);
		}
		return prefabs;
	}

	/// <summary>
	/// Clips default to one second; SplashScene passes its own lengths.
	/// </summary>
	public static AudioClip Clip(string name, float length = 1f)
	{
		return new AudioClip(name, length);
	}

	// The popup dialogs both scenes hold (one prefab in a Unity project): notice, premium ad popup, parental gate,
	// loading and cover.
	public static PopupDialogController Popups(Transform root)
	{
		PopupDialogController popups = Add<PopupDialogController>("PopupDialogController", root);
		Transform parent = popups.transform;

		// Notice dialog: messages (offline, purchase results) with OK; the rating prompt with accept and cancel.
		PopupDialogUIView notice = Add<PopupDialogUIView>("NoticeDialog", parent);
		Sprite("NoticeBackground", notice.transform, "popup_bg");
		notice.titleLabel = Label("NoticeTitle", notice.transform);
		notice.messageLabel = Label("NoticeMessage", notice.transform);
		notice.confirmBtn = Button("NoticeOkButton", notice.transform, notice, "closePopup").gameObject;
		UIButton accept = Button("NoticeRateButton", notice.transform, notice, "closePopup");
		// The rate button closes the notice like the others and also carries a MunerisButton of
		// type RateUs.
		accept.gameObject.AddComponent<MunerisButton>().type = MunerisButton.BtnType.RateUs;
		notice.acceptBtn = accept.gameObject;
		notice.cancelBtn = Button("NoticeCancelButton", notice.transform, notice, "closePopup").gameObject;
		// Only the OK button stays active, because the accept and cancel pair for the rating
		// prompt starts hidden. The notice itself then starts inactive, like every part built
		// here.
		notice.acceptBtn.SetActive(false);
		notice.cancelBtn.SetActive(false);
		notice.gameObject.SetActive(false);
		popups.noticeDialog = notice;

		// Premium ad popup shown before a battle: trial play (premium skills to try) or free play.
		AdPopupUIView ad = Add<AdPopupUIView>("PremiumAdPopup", parent);
		Sprite("AdBackground", ad.transform, "popup_bg");
		ad.ads = new List<GameObject>();
		// Three ad sprites, Ad1 to Ad3, use sprite names ad_1 to ad_3.
		for (int i = 1; i <= 3; i++)
			ad.ads.Add(Sprite("Ad" + i, ad.transform, "ad_" + i).gameObject);
		ad.adItems_parent = Obj("AdItems", ad.transform);
		ad.adIcons_parent = Obj("AdIcons", ad.transform);
		// Each skill gets one hidden text item and one icon, in AllSkills order. Icon x is -200 +
		// 100 * i, so the five icons sit at -200, -100, 0, 100 and 200, evenly spaced around the
		// centre.
		for (int i = 0; i < AllSkills.Length; i++)
		{
			GameController.PlayerSkill skill = AllSkills[i];
			GameObject item = Obj("AdItem" + skill, ad.adItems_parent.transform);
			Label("AdItem" + skill + "Text", item.transform, skill.ToString());
			item.SetActive(false);
			GameObject icon = Obj("AdIcon" + skill, ad.adIcons_parent.transform);
			icon.transform.localPosition = new Vector3(-200f + 100f * i, 0f, 0f);
			icon.AddComponent<UI2DSprite>();
		}
		UIButton trial = Button("TrialPlayButton", ad.transform);
		// Each play button holds two delegates. The first reports to the controller which action
		// ended the premium ad dialog; the second calls beginGamePlay on the popup. The lambda
		// captures popups, so it reaches the controller built in this call.
		trial.onClick.Add(new EventDelegate(() => popups.onButtonClick(PopupDialogController.dialogType.PlayConfirm_and_PremiumAd, PopupDialogController.ButtonAction.TrialPlay)));
		trial.onClick.Add(new EventDelegate(ad, "beginGamePlay"));
		UIButton free = Button("FreePlayButton", ad.transform);
		free.onClick.Add(new EventDelegate(() => popups.onButtonClick(PopupDialogController.dialogType.PlayConfirm_and_PremiumAd, PopupDialogController.ButtonAction.FreePlay)));
		free.onClick.Add(new EventDelegate(ad, "beginGamePlay"));
		// The upgrade button has no click delegate of its own, only a MunerisButton of type IAP.
		Button("AdUpgradeButton", ad.transform).gameObject.AddComponent<MunerisButton>().type = MunerisButton.BtnType.IAP;
		Button("AdCloseButton", ad.transform).onClick.Add(new EventDelegate(() => popups.closePopup(PopupDialogController.dialogType.PlayConfirm_and_PremiumAd)));
		ad.gameObject.SetActive(false);
		popups.adPopup = ad;

		// Parental gate: an arithmetic question in front of every store or web action; locked for 24 hours after too many misses.
		InputDialogUIView gate = Add<InputDialogUIView>("ParentalGate", parent);
		gate.dialogType = PopupDialogController.dialogType.ParentalGate;
		Sprite("GateBackground", gate.transform, "popup_bg");
		gate.titleLabel = Label("GateTitle", gate.transform);
		// The question text, answer field and submit button live under authenticSet, and the lock
		// text and timer under unauthorizedSet, so each set can be shown or hidden as a whole. The
		// locked set starts hidden.
		gate.authenticSet = Obj("GateQuestion", gate.transform);
		gate.messageLabel = Label("GateQuestionText", gate.authenticSet.transform);
		GameObject input = Obj("GateAnswer", gate.authenticSet.transform);
		input.AddComponent<BoxCollider>();
		gate.textField = input.AddComponent<UIInput>();
		Button("GateSubmitButton", gate.authenticSet.transform, gate, "SubmitInput");
		gate.unauthorizedSet = Obj("GateLocked", gate.transform);
		Label("GateLockedText", gate.unauthorizedSet.transform, "Too many wrong answers. Try again in");
		gate.timerLabel = Label("GateTimer", gate.unauthorizedSet.transform);
		gate.unauthorizedSet.SetActive(false);
		// Unlike the notice, whose buttons call closePopup on the notice itself, the gate closes
		// through the controller with its dialog type.
		Button("GateCloseButton", gate.transform).onClick.Add(new EventDelegate(() => popups.closePopup(PopupDialogController.dialogType.ParentalGate)));
		gate.gameObject.SetActive(false);
		popups.parentalGatePopup = gate;

		// Loading (purchase, restore, achievements) and cover.
		popups.loadingCoverObject = Obj("LoadingCoverObject", parent).transform;
		popups.loadingCoverObject.gameObject.AddComponent<BoxCollider>();
		UISprite loadingSprite = Sprite("LoadingCover", popups.loadingCoverObject, "black");
		// The loading and cover sprites start fully transparent and their holders inactive; each
		// holder also carries a collider of its own besides the sprite.
		loadingSprite.alpha = 0f;
		popups.loadingCover = loadingSprite.transform;
		popups.loadingLabel = Label("LoadingLabel", popups.loadingCoverObject, "Loading...");
		popups.loadingLabel.gameObject.SetActive(false);
		popups.loadingCoverObject.gameObject.SetActive(false);

		popups.CoverObject = Obj("CoverObject", parent).transform;
		popups.CoverObject.gameObject.AddComponent<BoxCollider>();
		UISprite cover = Sprite("Cover", popups.CoverObject, "black");
		cover.alpha = 0f;
		popups.Cover_UI = cover.transform;
		popups.CoverObject.gameObject.SetActive(false);
		return popups;
	}
}
