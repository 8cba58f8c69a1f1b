/*
 * Assembles the home scene's object tree at runtime under a "UI Root". It first adds the camera,
 * the PracticePageController and the HomeMenuController, then the background, the seasonal
 * decorations and the home and battle views, then calls one builder per remaining view, each of
 * which returns its view component. Build hands every view to HomeMenuController, links the
 * practice menu to its page controller and gives the scene's AchievementController the achievement
 * view. FindKept looks up objects already loaded, so the sound toggle's name and the achievement
 * rows depend on the SoundController and AchievementController present when Build runs. Buttons
 * reach the menu controller through HomeMenuButton's type, action and level fields.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the HomePage scene as Unity's scene file would hold it: the home menu and its views, the practice menu
/// with its prefabs, the achievement page, the records view and the popup dialogs. Art is blank placeholders.
/// Views are shown and hidden by their Animator bools (no clips here), so their buttons stay tappable.
/// </summary>
public static class HomePageScene
{
	/// <summary>
	/// Each builder is called for its return value, which Build later stores in
	/// HomeMenuController's fields. The records button's click handler is attached only after
	/// BuildRecords, because the lambda needs the records view it opens.
	/// </summary>
	public static void Build()
	{
		Transform root = SceneKit.Obj("UI Root").transform;
		// Kept in a local because BuildRecords stores it as the records view's MainUI.
		UICamera uiCamera = SceneKit.Add<UICamera>("UICamera", root);

		// Read by the achievement view, the practice menu and HomeMenuController from their Awake/Start.
		PracticePageController practicePage = SceneKit.Add<PracticePageController>("PracticePageController");
		HomeMenuController menu = SceneKit.Add<HomeMenuController>("HomeMenuController");

		// Background with the battle mode choice (shown by its isActiveOption bool).
		GameObject homeBG = SceneKit.Obj("HomeBG", root);
		Animator bgAnimator = homeBG.AddComponent<Animator>();
		// Both bools start true, so the background and its audio flag begin in the shown state
		// without any animation clip having to run.
		bgAnimator.SetBool("isVisible", true);
		bgAnimator.SetBool("isPlayAudio", true);
		homeBG.AddComponent<AnimationEvent>();
		UISprite bgSprite = SceneKit.Sprite("HomeBackground", homeBG.transform, "home_bg");
		// Adds a ThemeSprite with a single Xmas entry naming "home_bg_xmas"; the sprite's own name
		// stays "home_bg".
		Themed(bgSprite, "home_bg_xmas");
		Transform options = SceneKit.Obj("BattleModeOptions", homeBG.transform).transform;
		// Both battle mode buttons use switchMenu and keep MenuButton's default level of 1, so
		// only their ButtonType tells them apart.
		MenuButton("TwoPlayerButton", options, HomeMenuController.ButtonType.BattleMode_TwoPlayer, HomeMenuController.ButtonAction.switchMenu);
		MenuButton("PracticeButton", options, HomeMenuController.ButtonType.BattleMode_Practice, HomeMenuController.ButtonAction.switchMenu);

		// Seasonal decorations (isXmaxVisible); the Xmas ornament only shows in the Xmas theme.
		GameObject additionalUI = SceneKit.Obj("AdditionalUI", root);
		additionalUI.AddComponent<Animator>().SetBool("isXmaxVisible", true);
		ThemeObject ornament = SceneKit.Sprite("XmasOrnament", additionalUI.transform, "xmas_ornament").gameObject.AddComponent<ThemeObject>();
		// Of the three listed styles, General turns the ornament off and both Xmas styles,
		// Xmas_IPHONE_1 included, turn it on.
		ornament.themeActiveSet = new ThemeObject.ThemeEnable[]
		{
			new ThemeObject.ThemeEnable(ThemeController.ThemeStyle.General, false),
			new ThemeObject.ThemeEnable(ThemeController.ThemeStyle.Xmas, true),
			new ThemeObject.ThemeEnable(ThemeController.ThemeStyle.Xmas_IPHONE_1, true),
		};

		// Home view: the start button (doubles as back button), settings and records buttons.
		HomeUIView homeUI = SceneKit.Add<HomeUIView>("HomeUI", root);
		// Unlike HomeBG and the IAP view, no bool is set on this Animator at build time.
		homeUI.gameObject.AddComponent<Animator>();
		// The returned HomeMenuButton is stored so HomeUIView can reach the start button, and its
		// sprite gets an Xmas variant as well.
		homeUI.startBattleButton = MenuButton("StartButton", homeUI.transform, HomeMenuController.ButtonType.StartBattle, HomeMenuController.ButtonAction.switchMenu);
		Themed(homeUI.startBattleButton.GetComponent<UISprite>(), "btn_start_xmas");
		MenuButton("SettingButton", homeUI.transform, HomeMenuController.ButtonType.Setting, HomeMenuController.ButtonAction.switchMenu);
		// A plain UIButton rather than a HomeMenuButton, so it carries no type or action for
		// HomeMenuController; its click handler is added once the records view exists.
		UIButton recordsButton = SceneKit.Button("RecordsButton", homeUI.transform);
		SceneKit.Sprite("Logo", homeUI.transform, "logo");

		// Two-player battle menu with the level buttons (Level = 1 to 4).
		HomeBattleUIView battleUI = SceneKit.Add<HomeBattleUIView>("HomeBattleUI", root);
		battleUI.gameObject.AddComponent<Animator>();
		battleUI.menuItem = SceneKit.Obj("BattleMenu", battleUI.transform);
		// Every level button shares StartBattle and switchScene and differs only in level. Level
		// 3, for instance, makes "Level3Button" with level 3 and a label reading "3 star".
		for (int level = 1; level <= 4; level++)
		{
			MenuButton("Level" + level + "Button", battleUI.menuItem.transform, HomeMenuController.ButtonType.StartBattle, HomeMenuController.ButtonAction.switchScene, level);
			SceneKit.Label("Level" + level + "Difficulty", battleUI.menuItem.transform, level + " star");
		}

		HomeCustomizeUIView customizeUI = BuildCustomize(root);
		HomeSettingUIView settingUI = BuildSetting(root);
		HomeIAPUIView iapUI = BuildIAP(root);
		AchievementUIView achievementUI = BuildAchievement(root);
		PracticeMenuUIView practiceMenuUI = BuildPracticeMenu(root);
		HomeRecordUIView recordUI = BuildRecords(root, uiCamera);
		// Opens the records view; the view's own close button calls SetEnable(false) on the same
		// object.
		recordsButton.onClick.Add(new EventDelegate(() => recordUI.SetEnable(true)));

		// Blocks taps while the achievement page slides in.
		GameObject loadingCover = SceneKit.Sprite("HomeLoadingCover", root, "black").gameObject;
		// The collider lets the cover catch taps, and the cover stays inactive until something
		// enables it.
		loadingCover.AddComponent<BoxCollider>();
		loadingCover.SetActive(false);

		// The views are handed to the menu controller only here, after every builder has run, so
		// each of these fields receives an object that already exists.
		menu.currentMenu = HomeMenuController.MenuType.Default;
		menu.homeBG = homeBG;
		menu.homeBattleUI = battleUI;
		menu.homeCustomizeUI = customizeUI;
		menu.homeIAPUI = iapUI;
		menu.homeSettingUI = settingUI;
		menu.homeUI = homeUI;
		menu.homeAchievementUI = achievementUI;
		menu.practiceMenuUI = practiceMenuUI;
		menu.additionalUI = additionalUI;
		menu.loadingCover = loadingCover;
		// Gives the PracticePageController created at the start its practice menu view.
		SetPracticeMenu(practicePage, practiceMenuUI);

		// The scene's own AchievementController: the kept one takes its achievementUI and this copy goes away.
		AchievementController achievements = SceneKit.Add<AchievementController>("HomeAchievementController");
		achievements.achievementUI = achievementUI;
		// FindKept returns the first AchievementController that FindObjectsOfType yields. When one
		// is returned, its two dictionaries are assigned to this scene's copy; otherwise this code
		// leaves them untouched.
		AchievementController kept = FindKept<AchievementController>();
		if (kept != null)
		{
			achievements.localAchievementDict = kept.localAchievementDict;
			achievements.constantAchievementDict = kept.constantAchievementDict;
		}

		// The object SceneKit.Popups returns gets the IAP view as its iapConfirmDialog.
		SceneKit.Popups(root).iapConfirmDialog = iapUI;
		BuildIAPMessageReceive(root);
	}

	// ---------- views ----------

	static HomeCustomizeUIView BuildCustomize(Transform root)
	{
		HomeCustomizeUIView view = SceneKit.Add<HomeCustomizeUIView>("HomeCustomizeUI", root);
		view.gameObject.AddComponent<Animator>();
		// Opens the customize page; its panel slides in beside the battle menu when premium.
		MenuButton("CustomizeButton", view.transform, HomeMenuController.ButtonType.Customize, HomeMenuController.ButtonAction.switchMenu);
		view.menuItem = SceneKit.Obj("CustomizeMenu", view.transform);
		Transform page = view.menuItem.transform;

		CustomPageController pageController = page.gameObject.AddComponent<CustomPageController>();
		// The start button uses Customize with switchScene. Its UIButton goes to the page
		// controller and to every toggle, so they all refer to the same button.
		UIButton start = MenuButton("CustomStartButton", page, HomeMenuController.ButtonType.Customize, HomeMenuController.ButtonAction.switchScene).GetComponent<UIButton>();
		pageController.StartButton = start;

		// The object names are the PlayerPrefs keys the question loader reads.
		foreach (string operation in new[] { "Addition", "Subtraction", "Multiplication", "Division" })
		{
			GameObject toggleObj = SceneKit.Obj(operation, page);
			toggleObj.AddComponent<BoxCollider>();
			CustomToggleButtoon toggle = toggleObj.AddComponent<CustomToggleButtoon>();
			toggle.startButton = start;
			toggle.background = SceneKit.Sprite(operation + "Background", toggleObj.transform, "toggle_bg");
			// Sprite names follow the lower-cased operation: "Division" gets "symbol_division"
			// over a "toggle_bg" background.
			toggle.symbol = SceneKit.Sprite(operation + "Symbol", toggleObj.transform, "symbol_" + operation.ToLower());
		}

		// Five-step slider: 10, 15, 20, 25 or 30 questions.
		UISlider slider = SceneKit.Slider("QuestionSlider", page);
		slider.numberOfSteps = 5;
		// Value 0 is the first of the five steps, which matches the label's starting text "10".
		slider.value = 0f;
		UILabel count = SceneKit.Label("QuestionCount", page, "10");
		SliderController sliderController = count.gameObject.AddComponent<SliderController>();
		sliderController.slider = slider;
		// The slider calls the controller's OnValueChanged by name through EventDelegate. Renaming
		// that method therefore breaks the link without a compile error.
		slider.onChange.Add(new EventDelegate(sliderController, "OnValueChanged"));
		return view;
	}

	static HomeSettingUIView BuildSetting(Transform root)
	{
		HomeSettingUIView view = SceneKit.Add<HomeSettingUIView>("HomeSettingUI", root);
		view.gameObject.AddComponent<Animator>();
		view.menuItem = SceneKit.Obj("SettingMenu", view.transform);
		Transform page = view.menuItem.transform;

		// Each slider calls the view method whose name is given, one method per volume channel.
		view.music_slider = SceneKit.Slider("MusicSlider", page, view, "OnSliderChange");
		view.sfx_slider = SceneKit.Slider("EffectSlider", page, view, "OnSliderChange_SFX");
		view.talk_slider = SceneKit.Slider("VoiceSlider", page, view, "OnSliderChange_TALK");

		// Sound on/off: ToggleButton and SoundController keep the setting under the same key, their object name.
		SoundController sound = FindKept<SoundController>();
		// When no SoundController is found, SplashScene.SoundObjectName supplies the name, so the
		// toggle's key still has a value.
		GameObject toggleObj = SceneKit.Obj(sound != null ? sound.name : SplashScene.SoundObjectName, page);
		toggleObj.AddComponent<BoxCollider>();
		ToggleButton toggle = toggleObj.AddComponent<ToggleButton>();
		toggle.on = SceneKit.Sprite("SoundOn", toggleObj.transform, "sound_on").gameObject;
		SceneKit.Label("SoundOnText", toggle.on.transform, "Sound ON");
		toggle.off = SceneKit.Sprite("SoundOff", toggleObj.transform, "sound_off").gameObject;
		SceneKit.Label("SoundOffText", toggle.off.transform, "Sound OFF");
		// The toggle starts on its "on" face; only the off sprite is deactivated.
		toggle.off.SetActive(false);

		// The restore button sits on the left at x -200 and the static group on the right at x
		// 100, both at y -300.
		view.restoreButton = MunerisBtn("RestoreButton", page, MunerisButton.BtnType.Restore).gameObject;
		view.restoreButton.transform.localPosition = new Vector3(-200f, -300f, 0f);
		view.staticButtonsGroup = SceneKit.Obj("StaticButtons", page).transform;
		view.staticButtonsGroup.localPosition = new Vector3(100f, -300f, 0f);
		MunerisBtn("MoreAppsButton", view.staticButtonsGroup, MunerisButton.BtnType.MoreApp);
		MunerisBtn("PrivacyButton", view.staticButtonsGroup, MunerisButton.BtnType.Privacy);
		MunerisBtn("CustomerSupportButton", view.staticButtonsGroup, MunerisButton.BtnType.CustomerSupport);
		MunerisBtn("RateUsButton", view.staticButtonsGroup, MunerisButton.BtnType.RateUs);
		return view;
	}

	static HomeIAPUIView BuildIAP(Transform root)
	{
		HomeIAPUIView view = SceneKit.Add<HomeIAPUIView>("HomeIAPUI", root);
		// isVisible starts true, so the premium banner and upgrade button begin in the shown
		// state.
		view.gameObject.AddComponent<Animator>().SetBool("isVisible", true);
		SceneKit.Sprite("PremiumBanner", view.transform, "premium_banner");
		MenuButton("UpgradeButton", view.transform, HomeMenuController.ButtonType.IAP, HomeMenuController.ButtonAction.openPopup);

		// The upgrade popup is a root object: HomeIAPUIView keeps it across scene loads.
		GameObject popup = SceneKit.Obj("IAPPopup");
		SceneKit.Sprite("IAPPopupBackground", popup.transform, "popup_bg");
		SceneKit.Label("IAPPopupMessage", popup.transform, "Unlock all premium features!");
		MunerisBtn("BuyPremiumButton", popup.transform, MunerisButton.BtnType.IAP);
		MunerisBtn("IAPRestoreButton", popup.transform, MunerisButton.BtnType.Restore);
		// Closing uses the same ButtonType as the upgrade button, with closePopup in place of
		// openPopup.
		MenuButton("IAPCloseButton", popup.transform, HomeMenuController.ButtonType.IAP, HomeMenuController.ButtonAction.closePopup);
		// The popup is created inactive and stored on the view as IAPPopup.
		popup.SetActive(false);
		view.IAPPopup = popup;
		return view;
	}

	static AchievementUIView BuildAchievement(Transform root)
	{
		AchievementUIView view = SceneKit.Add<AchievementUIView>("AchievementUI", root);
		Animator animator = view.gameObject.AddComponent<Animator>();
		animator.SetBool("isVisible", true);
		view.achievementUI = SceneKit.Obj("AchievementContent", view.transform);
		Transform content = view.achievementUI.transform;
		// AchievementButton sits in the content object rather than inside the sliding panel, so
		// moving the panel does not carry it.
		MenuButton("AchievementButton", content, HomeMenuController.ButtonType.Achievement, HomeMenuController.ButtonAction.switchMenu);

		// The page slides between y = -1 (closed, what isShowing tests) and y = 0 (open).
		view.uicontrol = SceneKit.Obj("AchievementPanel", content).transform;
		view.uicontrol.localPosition = new Vector3(0f, -1f, 0f);
		Transform panel = view.uicontrol;
		SceneKit.Sprite("AchievementBackground", panel, "achievement_bg");
		SceneKit.Button("AchievementCloseButton", panel, view, "CloseAchievementUI");
		SceneKit.Button("GameServiceButton", panel, view, "ShowGameServiceAchievement");

		// Milestone rows, highest first (the fill loop expects the hierarchy in that order).
		List<int> steps = MilestoneSteps();
		const float cell = 100f;
		// The bar has one cell per milestone plus one more. The five fallback milestones give 100
		// * 6 = 600, which puts the bottom marker and both count labels at y -600.
		view.achieveBarHeight = (int)(cell * (steps.Count + 1));
		view.offset = 0f;
		view.offset_lines = 0f;
		view.offset_border_top = 0f;
		view.offset_border_bottom = 0f;
		// Only the count label gets a non-zero offset; every other offset starts at 0.
		view.offset_countLabel = 20f;

		GameObject scroll = SceneKit.Obj("AchievementScroll", panel);
		scroll.AddComponent<UIPanel>();
		scroll.AddComponent<UIScrollView>();
		// The scroll area starts one cell below the top marker, so the first row sits at y -100 in
		// panel space.
		scroll.transform.localPosition = new Vector3(0f, -cell, 0f);
		view.reachPoints = scroll;
		view.localReachPoints = SceneKit.Obj("Milestones", scroll.transform);
		UIGrid grid = view.localReachPoints.AddComponent<UIGrid>();
		grid.arrangement = UIGrid.Arrangement.Vertical;
		grid.cellWidth = 400f;
		grid.cellHeight = cell;
		view.localReachPoints.AddComponent<AutoFixResolution>();
		for (int i = 0; i < steps.Count; i++)
		{
			GameObject rowObj = SceneKit.Obj("Milestone" + steps[i], view.localReachPoints.transform);
			// Rows step down one cell each. With the fallback list, row 0 (500) sits at 0 and row
			// 4 (10) at -400 inside Milestones.
			rowObj.transform.localPosition = new Vector3(0f, -cell * i, 0f);
			AchievementItem row = rowObj.AddComponent<AchievementItem>();
			row.pointLabel = SceneKit.Label("Milestone" + steps[i] + "Points", rowObj.transform, steps[i].ToString());
			// Levels count down as the rows go down: with five milestones, row 0 reads "Lv.5" and
			// row 4 reads "Lv.1".
			row.level = SceneKit.Label("Milestone" + steps[i] + "Level", rowObj.transform, "Lv." + (steps.Count - i));
			row.completeSprite_red = SceneKit.Sprite("Milestone" + steps[i] + "Red", rowObj.transform, "medal_red");
			row.completeSprite_blue = SceneKit.Sprite("Milestone" + steps[i] + "Blue", rowObj.transform, "medal_blue");
			row.lightBox = SceneKit.Sprite("Milestone" + steps[i] + "Light", rowObj.transform, "lightbox");
		}

		// Bars from the top marker (above the highest row) down to the bottom marker.
		view.achievePoint_top = SceneKit.Obj("BarTop", panel).transform;
		view.achievePoint_top.localPosition = new Vector3(0f, 0f, 0f);
		view.achievePoint_bottom = SceneKit.Obj("BarBottom", panel).transform;
		view.achievePoint_bottom.localPosition = new Vector3(0f, -view.achieveBarHeight, 0f);
		view.topTransform_countLabel = SceneKit.Obj("CountLabelTop", panel).transform;
		view.topTransform_countLabel.localPosition = new Vector3(0f, 0f, 0f);
		// Both bars start full, red at x -150 and blue at x 150, the same x as their count labels
		// below.
		view.achieveBar_Red = BarSprite("RedBar", panel, "bar_red", -150f);
		view.achieveBar_Blue = BarSprite("BlueBar", panel, "bar_blue", 150f);
		view.redPoint_top = SceneKit.Obj("RedPointTop", panel).transform;
		view.redPoint_bottom = SceneKit.Obj("RedPointBottom", panel).transform;
		view.bluePoint_top = SceneKit.Obj("BluePointTop", panel).transform;
		view.bluePoint_bottom = SceneKit.Obj("BluePointBottom", panel).transform;
		view.redCountTransform = SceneKit.Obj("RedCount", panel).transform;
		view.redCountTransform.localPosition = new Vector3(-150f, -view.achieveBarHeight, 0f);
		view.currentCount_Red = SceneKit.Label("RedCorrectCount", view.redCountTransform, "0");
		view.blueCountTransform = SceneKit.Obj("BlueCount", panel).transform;
		view.blueCountTransform.localPosition = new Vector3(150f, -view.achieveBarHeight, 0f);
		view.currentCount_Blue = SceneKit.Label("BlueCorrectCount", view.blueCountTransform, "0");
		view.avatars_red = new List<string> { "avatar_red_1", "avatar_red_2", "avatar_red_3" };
		view.avatars_blue = new List<string> { "avatar_blue_1", "avatar_blue_2", "avatar_blue_3" };
		// The keys follow the row order, so the fallback list yields "ACHIEVEMENT_500" first and
		// "ACHIEVEMENT_10" last.
		view.levelkey = steps.Select(s => "ACHIEVEMENT_" + s).ToList();
		view.loadingBlack = SceneKit.Sprite("AchievementLoading", panel, "black").gameObject;
		view.loadingBlack.SetActive(false);
		return view;
	}

	/// <summary>
	/// Places a sprite at x on the panel's top line with fillAmount 1 and returns its GameObject,
	/// which is the type the view's bar fields take.
	/// </summary>
	static GameObject BarSprite(string name, Transform parent, string spriteName, float x)
	{
		UISprite bar = SceneKit.Sprite(name, parent, spriteName);
		bar.transform.localPosition = new Vector3(x, 0f, 0f);
		bar.fillAmount = 1f;
		return bar.gameObject;
	}

	/// <summary>The step counts of the kept AchievementController's pairs, highest first (the rows the service fills).</summary>
	static List<int> MilestoneSteps()
	{
		List<int> steps = new List<int>();
		AchievementController kept = FindKept<AchievementController>();
		if (kept != null && kept.localAchievementDict != null)
		{
			foreach (AchievementController.AchievementPair pair in kept.localAchievementDict)
			{
				int step;
				// Pairs whose totalStep is not an integer are skipped, and a step that was already
				// seen is added only once.
				if (int.TryParse(pair.totalStep, out step) && !steps.Contains(step))
					steps.Add(step);
			}
		}
		// Reached when no AchievementController is loaded, its dictionary is null or no step
		// parsed; the fixed list is used instead.
		if (steps.Count == 0)
			steps.AddRange(new[] { 10, 50, 100, 200, 500 });
		// Sorts from high to low: parsed steps 50, 10 and 200 come out as 200, 50, 10.
		return steps.OrderByDescending(s => s).ToList();
	}

	static PracticeMenuUIView BuildPracticeMenu(Transform root)
	{
		PracticeMenuUIView view = SceneKit.Add<PracticeMenuUIView>("PracticeMenuUI", root);
		// Five stages a page (one row of the page's table), so the stage list has more than one page.
		view.buttonNumOfPage = 5;
		view.springStretch = 8f;
		// The menu sits 100 units above centre, and both sides are placed relative to it.
		view.practiceMenu = SceneKit.Obj("PracticeMenu", view.transform);
		view.practiceMenu.transform.localPosition = new Vector3(0f, 100f, 0f);
		Transform menu = view.practiceMenu.transform;
		SceneKit.Label("PracticeTitle", menu, "Practice");
		MenuButton("PracticeCloseButton", menu, HomeMenuController.ButtonType.BattleMode_Practice, HomeMenuController.ButtonAction.closePopup);

		// Red gets y 480 and blue y -480 inside the menu. PracticeSide fills the level and
		// page-point roots through its out parameters and returns the side's scroll view.
		view.redPanel = PracticeSide(menu, "Red", 480f, out view.levelRoot_red, out view.redPagePointRoot);
		view.bluePanel = PracticeSide(menu, "Blue", -480f, out view.levelRoot_blue, out view.bluePagePointRoot);
		view.pageSwitcher = SceneKit.Obj("PageSwitcher", menu);
		view.dragLine = SceneKit.Sprite("DragLine", menu, "drag_line").transform;

		// Prefabs: a page (page / clip / table of stage buttons), a stage button per side and a page point.
		Transform prefabs = SceneKit.Prefabs();
		GameObject levelPage = SceneKit.Obj("LevelPage", prefabs);
		GameObject clip = SceneKit.Obj("PageClip", levelPage.transform);
		GameObject table = SceneKit.Obj("PageTable", clip.transform);
		UITable uiTable = table.AddComponent<UITable>();
		// Five columns equal buttonNumOfPage, so a page's table forms a single row; the table
		// starts disabled in the prefab.
		uiTable.columns = 5;
		uiTable.padding = new Vector2(10f, 10f);
		uiTable.enabled = false;
		view.levelPage = levelPage;
		// There is one stage button prefab per side, and the side's name picks the sprite: Red
		// gives "stage_red".
		view.levelButton_red = LevelButtonPrefab("RedStage", prefabs, PracticePageController.PracticeSide.Red);
		view.levelButton_blue = LevelButtonPrefab("BlueStage", prefabs, PracticePageController.PracticeSide.Blue);
		view.pagePoint = PagePointPrefab(prefabs);
		return view;
	}

	/// <summary>
	/// The clip range and the page grid's cell are both 600 by 400, so each page fills the visible
	/// area. The page-point bar sits 240 below with 40-unit cells.
	/// </summary>
	static UIScrollView PracticeSide(Transform menu, string side, float y, out GameObject levelRoot, out GameObject pagePointRoot)
	{
		GameObject sideObj = SceneKit.Obj(side + "Side", menu);
		sideObj.transform.localPosition = new Vector3(0f, y, 0f);
		// Only the red side is turned 180 degrees relative to blue, and the match is on the exact
		// string "Red".
		if (side == "Red")
			sideObj.transform.localEulerAngles = new Vector3(0f, 0f, 180f);
		GameObject panelObj = SceneKit.Obj(side + "StagePanel", sideObj.transform);
		UIPanel panel = panelObj.AddComponent<UIPanel>();
		panel.clipRange = new Vector4(0f, 0f, 600f, 400f);
		UIScrollView scroll = panelObj.AddComponent<UIScrollView>();
		levelRoot = SceneKit.Obj(side + "StagePages", panelObj.transform);
		UIGrid grid = levelRoot.AddComponent<UIGrid>();
		grid.arrangement = UIGrid.Arrangement.Horizontal;
		grid.cellWidth = 600f;
		grid.cellHeight = 400f;

		GameObject pointBar = SceneKit.Obj(side + "PagePointBar", sideObj.transform);
		pointBar.transform.localPosition = new Vector3(0f, -240f, 0f);
		pointBar.AddComponent<UIPanel>();
		pointBar.AddComponent<UIScrollView>();
		pagePointRoot = SceneKit.Obj(side + "PagePoints", pointBar.transform);
		UIGrid pointGrid = pagePointRoot.AddComponent<UIGrid>();
		pointGrid.arrangement = UIGrid.Arrangement.Horizontal;
		pointGrid.cellWidth = 40f;
		pointGrid.cellHeight = 40f;
		return scroll;
	}

	static HomeRecordUIView BuildRecords(Transform root, UICamera uiCamera)
	{
		GameObject viewObj = SceneKit.Obj("HomeRecordUI", root);
		HomeRecordUIView view = viewObj.AddComponent<HomeRecordUIView>();
		view.MainUI = uiCamera;
		view.RecordView = SceneKit.Obj("RecordView", viewObj.transform);
		SceneKit.Label("RecordTitle", view.RecordView.transform, "Match Records");
		SceneKit.Button("RecordsCloseButton", view.RecordView.transform).onClick.Add(new EventDelegate(() => view.SetEnable(false)));
		// The view holds exactly five record rows, placed at y -80, -160 and so on down to -400.
		view.records = new GameObject[5];
		string[] fields = { "Col1", "Col2", "Col3", "Col4", "Col5", "Col6" };
		for (int i = 0; i < 5; i++)
		{
			GameObject record = SceneKit.Obj("Record" + (i + 1), view.RecordView.transform);
			record.transform.localPosition = new Vector3(0f, -80f * (i + 1), 0f);
			// Children 0-5 show the fields, 6 and 7 the two sides' result.
			foreach (string field in fields)
				SceneKit.Label("Record" + (i + 1) + field, record.transform);
			SceneKit.Label("Record" + (i + 1) + "FirstResult", record.transform);
			SceneKit.Label("Record" + (i + 1) + "SecondResult", record.transform);
			// Each row starts inactive, as does the whole view below; SetEnable(true) from the
			// records button is what opens the view.
			record.SetActive(false);
			view.records[i] = record;
		}
		viewObj.SetActive(false);
		return view;
	}

	// ---------- popups ----------

	static void BuildIAPMessageReceive(Transform root)
	{
		HomeIAPMessageReceiveUIView view = SceneKit.Add<HomeIAPMessageReceiveUIView>("HomeIAPMessageReceiveUI", root);
		// A root object: the view keeps it across scene loads.
		GameObject popup = SceneKit.Obj("IAPMessagePopup");
		SceneKit.Sprite("IAPMessageBackground", popup.transform, "popup_bg");
		view.messageLabel = SceneKit.Label("IAPMessageText", popup.transform);
		// OK closes the message popup by calling showMessagePopup with false and an empty message.
		SceneKit.Button("IAPMessageOkButton", popup.transform).onClick.Add(new EventDelegate(() => view.showMessagePopup(false, string.Empty)));
		popup.SetActive(false);
		view.messagePopup = popup;
	}

	// ---------- small helpers ----------

	static HomeMenuButton MenuButton(string name, Transform parent, HomeMenuController.ButtonType type, HomeMenuController.ButtonAction action, int level = 1)
	{
		// level defaults to 1, so only callers that pass a level, which here are the battle level
		// buttons, set another value.
		HomeMenuButton button = SceneKit.Button(name, parent).gameObject.AddComponent<HomeMenuButton>();
		button.btnType = type;
		button.btnAction = action;
		button.level = level;
		return button;
	}

	static void SetPracticeMenu(PracticePageController controller, PracticeMenuUIView view)
	{
		controller.practiceMenuUI = view;
	}

	static GameObject LevelButtonPrefab(string name, Transform prefabs, PracticePageController.PracticeSide side)
	{
		// UIDragScrollView lets a drag that starts on a stage button scroll the panel the button
		// sits in.
		GameObject go = SceneKit.Button(name, prefabs).gameObject;
		go.GetComponent<UISprite>().spriteName = "stage_" + side.ToString().ToLower();
		go.AddComponent<UIDragScrollView>();
		LevelButton button = go.AddComponent<LevelButton>();
		button.side = side;
		button.levelLabel = SceneKit.Label("StageNumber", go.transform);
		button.lockObject = SceneKit.Sprite("Lock", go.transform, "lock").gameObject;
		SceneKit.Label("Locked", button.lockObject.transform, "locked");
		button.stars = new UISprite[3];
		for (int i = 0; i < 3; i++)
		{
			button.stars[i] = SceneKit.Sprite("Star" + (i + 1), go.transform, "star");
			// The stars sit at x -30, 0 and 30, 40 units below the button's centre.
			button.stars[i].transform.localPosition = new Vector3(-30f + 30f * i, -40f, 0f);
			SceneKit.Label("StarText", button.stars[i].transform, "*");
		}
		return go;
	}

	static GameObject PagePointPrefab(Transform prefabs)
	{
		GameObject go = SceneKit.Sprite("PagePoint", prefabs, "page_point").gameObject;
		// The collider lets the page point receive touches.
		go.AddComponent<BoxCollider>();
		go.AddComponent<PagePoint>();
		return go;
	}

	static UIButton MunerisBtn(string name, Transform parent, MunerisButton.BtnType type)
	{
		UIButton button = SceneKit.Button(name, parent);
		// Returns the UIButton, not the MunerisButton, so callers that need the GameObject take it
		// from the button.
		button.gameObject.AddComponent<MunerisButton>().type = type;
		return button;
	}

	static void Themed(UISprite sprite, string xmasSprite)
	{
		// Only the Xmas style gets a sprite name; the two nulls are passed as given.
		ThemeSprite theme = sprite.gameObject.AddComponent<ThemeSprite>();
		theme.buttonSprites = new List<ThemeController.ThemedSprite>
		{
			new ThemeController.ThemedSprite(ThemeController.ThemeStyle.Xmas, null, null, xmasSprite),
		};
	}

	static T FindKept<T>() where T : Object
	{
		// Returns the first element, or null when the cast gives null or the array is empty. Which
		// object comes first depends on the order FindObjectsOfType returns.
		T[] found = Object.FindObjectsOfType(typeof(T)) as T[];
		return found != null && found.Length > 0 ? found[0] : null;
	}
}
