/*
 * Assembles the play screen at runtime. Settings, level and replay objects come first, then a "UI
 * Root" holding both skill selection panels, the battle controllers, the backgrounds and mode
 * containers, the battlefield with its map anchor, and prefabs for effects, bullets, troops,
 * shields and the map. The player panels, life bar, practice panel, description groups, pause
 * views, end view and report follow. Build then copies the needed references into GameController
 * and adds PracticePageController and the popups last. Builders return their component so Build
 * can wire it, and red objects mirror blue ones: positive y where blue is negative, turned 180
 * degrees.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the PlayScreen scene in code, as Unity's scene file would hold it: the battle controllers,
/// the map and troop prefabs, both player panels, skill selection, life bars, pause and end views,
/// the report and the popups the play screen uses. Art is blank placeholders.
/// Creation order is wake order: objects whose Awake/Start others rely on come first.
/// </summary>
public static class PlayScreenScene
{
	/// <summary>
	/// Used twice, for the selection slots in BuildSkillSelection and for the skill containers in
	/// BuildPanel, so the two counts stay equal.
	/// </summary>
	const int SkillSlots = 3;     // skill containers per panel = selection slots per side
	/// <summary>
	/// Number of signal sprites on each recovery button.
	/// </summary>
	const int RecoverySignals = 3;

	public static void Build()
	{
		// ---------- settings (GameController's Awake reads them in practice) ----------
		InGameSettings settings = SceneKit.Add<InGameSettings>("InGameSettings");
		// Three seconds of countdown before play.
		settings.startCountdownSec = 3;
		settings.PlayerSkillList = new List<InGameSettings.SkillInfo>();
		// One SkillInfo per skill in SceneKit.AllSkills. Its sprite names join a side prefix to
		// the skill's enum name, the same pattern BuildSkillSelection uses for the skill buttons.
		foreach (GameController.PlayerSkill skill in SceneKit.AllSkills)
		{
			InGameSettings.SkillInfo info = new InGameSettings.SkillInfo();
			info.skillname = skill;
			info.redSpriteName = "skill_red_" + skill;
			info.blueSpriteName = "skill_blue_" + skill;
			settings.PlayerSkillList.Add(info);
		}
		// Added with no fields set here.
		SceneKit.Add<LevelSetting>("LevelSetting");
		SceneKit.Add<ReplayController>("ReplayController");

		Transform uiRoot = SceneKit.Obj("UI Root").transform;

		// ---------- skill selection panels (their Start runs before GameController's, which may take the skills away) ----------
		PlaySceneSkillSelection redSelection = BuildSkillSelection(uiRoot, GameController.playerEnum.Red);
		PlaySceneSkillSelection blueSelection = BuildSkillSelection(uiRoot, GameController.playerEnum.Blue);

		// ---------- controllers ----------
		GameController game = SceneKit.Add<GameController>("GameController");
		SceneKit.Add<QuestionController>("QuestionController");
		BattleController battle = SceneKit.Add<BattleController>("BattleController");
		// The battlefield is the only controller placed under UI Root; the other controllers are
		// root objects.
		PlaySceneBattlefield battlefield = SceneKit.Add<PlaySceneBattlefield>("Battlefield", uiRoot);
		AnimationController animation = SceneKit.Add<AnimationController>("AnimationController");

		// ---------- backgrounds and mode containers ----------
		GameObject backgroundNormal = SceneKit.Sprite("NormalBackground", uiRoot, "bg_normal").gameObject;
		GameObject redBackground = SceneKit.Sprite("RedBackground", uiRoot, "bg_practice_red").gameObject;
		GameObject blueBackground = SceneKit.Sprite("BlueBackground", uiRoot, "bg_practice_blue").gameObject;
		// Normal mode is the default: the practice backgrounds and the practice container start
		// inactive.
		redBackground.SetActive(false);
		blueBackground.SetActive(false);
		GameObject containerNormal = SceneKit.Obj("NormalContainer", uiRoot);
		GameObject containerPractice = SceneKit.Obj("PracticeContainer", uiRoot);
		containerPractice.SetActive(false);
		// Created without a sprite name; each becomes one of the battlefield's two map containers.
		GameObject mapContainerNormal = SceneKit.Sprite("MapContainerNormal", containerNormal.transform).gameObject;
		GameObject mapContainerPractice = SceneKit.Sprite("MapContainerPractice", containerPractice.transform).gameObject;

		// ---------- battlefield: panel / root / anchor that the map is put under ----------
		battlefield.mapContainer_normal = mapContainerNormal;
		battlefield.mapContainer_practice = mapContainerPractice;
		// The map anchor sits two levels down, under a UIPanel on the battlefield and then
		// BattlefieldRoot.
		Transform fieldPanel = SceneKit.Add<UIPanel>("BattlefieldPanel", battlefield.transform).transform;
		Transform fieldRoot = SceneKit.Obj("BattlefieldRoot", fieldPanel).transform;
		UIAnchor mapAnchor = SceneKit.Add<UIAnchor>("MapAnchor", fieldRoot);
		// The anchor starts on the normal container; nothing here points it at the practice one.
		mapAnchor.container = mapContainerNormal;

		// ---------- prefabs: effects, bullets, troops, shields, map ----------
		Transform prefabs = SceneKit.Prefabs();
		ExplodeObject explosion = SceneKit.Add<ExplodeObject>("Explosion", prefabs);
		explosion.gameObject.AddComponent<UISprite>().spriteName = "explosion";
		explosion.particleAnim = explosion.gameObject.AddComponent<ParticleSystem>();
		// The explosion prefab runs a 0.6-second particle system.
		explosion.particleAnim.duration = 0.6f;
		BulletObject redBullet = BuildBullet(prefabs, "BulletRed");
		BulletObject blueBullet = BuildBullet(prefabs, "BulletBlue");

		// Each troop list holds one plane, and the planes and shields all share the single
		// explosion prefab.
		battle.battlefield = battlefield;
		battle.redTroopList = new List<TroopObject> { BuildPlane(prefabs, "plane_red", GameController.playerEnum.Red, redBullet, explosion) };
		battle.blueTroopList = new List<TroopObject> { BuildPlane(prefabs, "plane_blue", GameController.playerEnum.Blue, blueBullet, explosion) };
		battle.redShield = BuildShield(prefabs, "shield_red", GameController.playerEnum.Red, explosion);
		battle.blueShield = BuildShield(prefabs, "shield_blue", GameController.playerEnum.Blue, explosion);
		// The map list holds a single map with id "0".
		battle.mapList = new List<MapObject> { BuildMap(prefabs) };

		// ---------- start effect ----------
		GameObject startEffect = SceneKit.Sprite("StartEffect", uiRoot, "start_effect").gameObject;
		startEffect.AddComponent<AnimationEvent>();
		// The animator fires OnStartAnimationFinished at 2 seconds. The effect stays inactive
		// until shown and is stored on AnimationController.
		startEffect.AddComponent<Animator>().AddEvent(2f, "OnStartAnimationFinished");
		startEffect.SetActive(false);
		animation.startEffect = startEffect;

		// ---------- player panels ----------
		PlaySceneUI redPanel = BuildPanel(uiRoot, GameController.playerEnum.Red, redSelection, prefabs);
		PlaySceneUI bluePanel = BuildPanel(uiRoot, GameController.playerEnum.Blue, blueSelection, prefabs);

		// ---------- life bar (two-player) ----------
		PlaySceneLifeBar lifeBar = SceneKit.Add<PlaySceneLifeBar>("LifeBar", containerNormal.transform);
		// Red's bar sits 60 above centre turned 180 degrees, blue's sits 60 below unturned, and
		// both start full.
		lifeBar.redLifeBar = BuildBar("RedLifeBar", lifeBar.transform, new Vector3(0, 60, 0), 180);
		lifeBar.blueLifeBar = BuildBar("BlueLifeBar", lifeBar.transform, new Vector3(0, -60, 0), 0);
		lifeBar.redLifeLabel = SceneKit.Label("RedLife", lifeBar.transform, "10");
		// The life labels sit at x -240 on their bar's row, and red's label is turned to match its
		// bar.
		lifeBar.redLifeLabel.transform.localPosition = new Vector3(-240, 60, 0);
		lifeBar.redLifeLabel.transform.localEulerAngles = new Vector3(0, 0, 180);
		lifeBar.blueLifeLabel = SceneKit.Label("BlueLife", lifeBar.transform, "10");
		lifeBar.blueLifeLabel.transform.localPosition = new Vector3(-240, -60, 0);
		lifeBar.energyEffect = SceneKit.Obj("EnergyEffect", lifeBar.transform);
		// Each floating number rises 60 units away from its own bar: red from y 60 to 120, blue
		// from -60 to -120. Minus and plus numbers share the same paths.
		lifeBar.MinusEffectR = BuildFloatingNumber(prefabs, "MinusEffectR", new Vector3(0, 60, 0), new Vector3(0, 120, 0));
		lifeBar.MinusEffectB = BuildFloatingNumber(prefabs, "MinusEffectB", new Vector3(0, -60, 0), new Vector3(0, -120, 0));
		lifeBar.PlusEffectR = BuildFloatingNumber(prefabs, "PlusEffectR", new Vector3(0, 60, 0), new Vector3(0, 120, 0));
		lifeBar.PlusEffectB = BuildFloatingNumber(prefabs, "PlusEffectB", new Vector3(0, -60, 0), new Vector3(0, -120, 0));
		GameObject hpMinus = SceneKit.Obj("HpMinusParticle", prefabs);
		ParticleSystem hpParticle = SceneKit.Obj("Sparks", hpMinus.transform).AddComponent<ParticleSystem>();
		hpParticle.duration = 0.8f;
		// The sparks run for 0.8 seconds, and the life bar takes their parent object.
		lifeBar.hpMinusParticle = hpMinus;
		lifeBar.isPracticeCounter = false;

		// ---------- practice panel: stage, timer, life counter ----------
		GameObject practicePanel = SceneKit.Obj("PracticePlayPanel", uiRoot);
		// The stage label (y 420) and the full timer bar (y 380) sit at the top of the practice
		// panel, which starts hidden.
		UILabel stageLabel = SceneKit.Label("StageLabel", practicePanel.transform, "");
		stageLabel.transform.localPosition = new Vector3(0, 420, 0);
		UISprite timerBar = SceneKit.Sprite("TimerBar", practicePanel.transform, "timer_bar");
		timerBar.fillAmount = 1f;
		timerBar.transform.localPosition = new Vector3(0, 380, 0);
		PracticePlayLifeCount practiceLife = SceneKit.Add<PracticePlayLifeCount>("PracticeLifeCount", practicePanel.transform);
		practiceLife.lifeLabel = SceneKit.Label("PracticeLife", practiceLife.transform, "0");
		// Neither counter is marked as the practice counter at build time.
		practiceLife.isPracticeCounter = false;
		practicePanel.SetActive(false);

		UILabel countdownStage = SceneKit.Label("CountdownStage", uiRoot, "");
		// Created empty and inactive; GameController gets it as countDownStageLabel.
		countdownStage.gameObject.SetActive(false);

		// ---------- skill outline shown after a premium selection ----------
		GameObject skillOutline = SceneKit.Sprite("SkillOutline", uiRoot, "skill_outline").gameObject;

		// ---------- trial skill descriptions (shown over the cover in trial play) ----------
		Transform redDescriptionPoint = SceneKit.Obj("RedDescriptionPoint", uiRoot).transform;
		// Red's description point is 200 above centre and turned 180 degrees; blue's is 200 below.
		redDescriptionPoint.localPosition = new Vector3(0, 200, 0);
		redDescriptionPoint.localEulerAngles = new Vector3(0, 0, 180);
		Transform blueDescriptionPoint = SceneKit.Obj("BlueDescriptionPoint", uiRoot).transform;
		blueDescriptionPoint.localPosition = new Vector3(0, -200, 0);
		PlayScreenPopupGroup redDescriptions = BuildDescriptionGroup(uiRoot, "Red");
		PlayScreenPopupGroup blueDescriptions = BuildDescriptionGroup(uiRoot, "Blue");
		// Each panel and GameController hold the same side's description group.
		redPanel.descriptionRoot = redDescriptions.gameObject;
		bluePanel.descriptionRoot = blueDescriptions.gameObject;

		// ---------- pause button and pause views ----------
		UIButton pauseButton = SceneKit.Button("PauseButton", uiRoot);
		// The pause button sits at x 300 and its PlaySceneButton type is Pause.
		pauseButton.transform.localPosition = new Vector3(300, 0, 0);
		pauseButton.gameObject.AddComponent<PlaySceneButton>().type = PlaySceneButton.ButtonType.Pause;

		GameObject pauseView = SceneKit.Obj("PauseView", uiRoot);
		SceneKit.Sprite("PauseShade", pauseView.transform, "pause_shade");
		GameObject normalPause = SceneKit.Obj("NormalPause", pauseView.transform);
		// Both pause sets lay out the same three buttons: Continue at the centre, Play Again at x
		// -150 and Home at x 150.
		SceneButton("ContinueButton", normalPause.transform, PlaySceneButton.ButtonType.Continue, new Vector3(0, 0, 0));
		SceneButton("PausePlayAgainButton", normalPause.transform, PlaySceneButton.ButtonType.PlayAgain, new Vector3(-150, 0, 0));
		SceneButton("PauseHomeButton", normalPause.transform, PlaySceneButton.ButtonType.BackHome, new Vector3(150, 0, 0));
		GameObject practicePause = SceneKit.Obj("PracticePause", pauseView.transform);
		SceneButton("PracticeContinueButton", practicePause.transform, PlaySceneButton.ButtonType.Continue, new Vector3(0, 0, 0));
		SceneButton("PracticePlayAgainButton", practicePause.transform, PlaySceneButton.ButtonType.PlayAgain, new Vector3(-150, 0, 0));
		SceneButton("PracticeHomeButton", practicePause.transform, PlaySceneButton.ButtonType.BackHome, new Vector3(150, 0, 0));
		// Practice pause starts hidden inside the hidden pause view, which leaves normal pause as
		// the default set.
		practicePause.SetActive(false);
		pauseView.SetActive(false);

		// ---------- end view, report ----------
		PlaySceneGameEnd gameEnd = BuildGameEnd(uiRoot, prefabs);
		PlaySceneGameReport report = BuildReport(uiRoot);
		// The report button sits under the end view and calls the report's showReport by name.
		UIButton reportButton = SceneKit.Button("ReportButton", gameEnd.transform, report, "showReport");
		reportButton.transform.localPosition = new Vector3(0, -300, 0);

		// ---------- game controller fields ----------
		game.redPanel = redPanel;
		game.bluePanel = bluePanel;
		game.redSkillSelection = redSelection;
		game.blueSkillSelection = blueSelection;
		game.pauseView = pauseView;
		game.endgameView = gameEnd.gameObject;
		// Two trial skills are to be chosen, and the trial skill list starts empty.
		game.trialSkillChoice = 2;
		game.trialSkillList = new List<PlayerSkillButton>();
		game.setSkillOutline = skillOutline;
		game.normalPause = normalPause;
		game.practicePause = practicePause;
		game.PracticePlayPanel = practicePanel;
		game.timerBar = timerBar.gameObject;
		game.container_normal = containerNormal;
		game.container_practice = containerPractice;
		game.background_normal = backgroundNormal;
		game.redBackground = redBackground;
		game.blueBackground = blueBackground;
		game.countDownStageLabel = countdownStage.gameObject;
		game.stageLabel = stageLabel;
		game.redDescriptionGroup = redDescriptions;
		game.blueDescriptionGroup = blueDescriptions;
		game.redDescriptionTransform = redDescriptionPoint;
		game.blueDescriptionTransform = blueDescriptionPoint;

		// ---------- practice records and popups ----------
		// PopupDialogController wakes after BattleController (it hooks the rate-us process only when a BattleController
		// exists at its Awake), and as a child of "UI Root" it is destroyed before BattleController, so its OnDestroy can
		// still unhook.
		SceneKit.Add<PracticePageController>("PracticePageController");
		SceneKit.Popups(uiRoot);
	}

	// ======================================================================================
	// prefabs
	// ======================================================================================

	static BulletObject BuildBullet(Transform prefabs, string name)
	{
		BulletObject bullet = SceneKit.Add<BulletObject>(name, prefabs);
		// The sprite name is the object name lower-cased: "BulletRed" gives "bulletred".
		bullet.gameObject.AddComponent<UISprite>().spriteName = name.ToLower();
		bullet.hitTime = 0.5f;
		return bullet;
	}

	static PlaneObject BuildPlane(Transform prefabs, string id, GameController.playerEnum player, BulletObject bullet, ExplodeObject explosion)
	{
		// troopId, objectName and the sprite all equal the id. A plane starts in Prepare with 1
		// HP, holds its side's bullet and gets a RandomFly component.
		PlaneObject plane = SceneKit.Add<PlaneObject>(id, prefabs);
		plane.gameObject.AddComponent<UISprite>().spriteName = id;
		plane.troopId = id;
		plane.objectName = id;
		plane.player = player;
		plane.initHP = 1;
		plane.currentState = TroopObject.State.Prepare;
		plane.bullets = new List<BulletObject> { bullet };
		plane.explosions = new List<ExplodeObject> { explosion };
		plane.gameObject.AddComponent<RandomFly>();
		return plane;
	}

	static ShieldObject BuildShield(Transform prefabs, string id, GameController.playerEnum player, ExplodeObject explosion)
	{
		ShieldObject shield = SceneKit.Add<ShieldObject>(id, prefabs);
		shield.gameObject.AddComponent<UISprite>().spriteName = id;
		shield.troopId = id;
		shield.objectName = id;
		shield.player = player;
		// Shields start with 3 HP against a plane's 1 and carry an empty bullet list.
		shield.initHP = 3;
		shield.currentState = TroopObject.State.Prepare;
		shield.bullets = new List<BulletObject>();
		shield.explosions = new List<ExplodeObject> { explosion };
		return shield;
	}

	static MapObject BuildMap(Transform prefabs)
	{
		MapObject map = SceneKit.Add<MapObject>("Map", prefabs);
		map.mapId = "0";
		// Battle rows sit 150 from centre and prepare rows 450, red positive and blue negative;
		// the shield points sit at plus and minus 100.
		map.transform_troop_red_battle = Points(map.transform, "RedBattle", 150f);
		map.transform_troop_blue_battle = Points(map.transform, "BlueBattle", -150f);
		map.transform_troop_red_prepare = Points(map.transform, "RedPrepare", 450f);
		map.transform_troop_blue_prepare = Points(map.transform, "BluePrepare", -450f);
		map.transform_shield_red = SceneKit.Obj("RedShieldPoint", map.transform).transform;
		map.transform_shield_red.localPosition = new Vector3(0, 100, 0);
		map.transform_shield_blue = SceneKit.Obj("BlueShieldPoint", map.transform).transform;
		map.transform_shield_blue.localPosition = new Vector3(0, -100, 0);
		map.transform_effect = SceneKit.Obj("EffectPoint", map.transform).transform;
		return map;
	}

	static List<Transform> Points(Transform parent, string name, float y)
	{
		List<Transform> points = new List<Transform>();
		// Ten points per row, with x from -270 to 270 in steps of 60 and odd points raised 40.
		// Point 3 of a row at y 150 lands at (-90, 190).
		for (int i = 0; i < 10; i++)
		{
			Transform point = SceneKit.Obj(name + i, parent).transform;
			point.localPosition = new Vector3(-270 + 60 * i, y + (i % 2) * 40, 0);
			points.Add(point);
		}
		return points;
	}

	static GameObject BuildFloatingNumber(Transform prefabs, string name, Vector3 from, Vector3 to)
	{
		// A "-1" label that tweens once from the start to the end over one second.
		UILabel label = SceneKit.Label(name, prefabs, "-1");
		TweenPosition tween = label.gameObject.AddComponent<TweenPosition>();
		tween.from = from;
		tween.to = to;
		tween.duration = 1f;
		tween.style = UITweener.Style.Once;
		return label.gameObject;
	}

	/// <summary>
	/// A 400 by 30 background with a child fill sprite as foreground; value 1 shows the bar full.
	/// </summary>
	static UIProgressBar BuildBar(string name, Transform parent, Vector3 position, float angle)
	{
		GameObject go = SceneKit.Obj(name, parent);
		go.transform.localPosition = position;
		go.transform.localEulerAngles = new Vector3(0, 0, angle);
		UISprite back = go.AddComponent<UISprite>();
		back.spriteName = "lifebar_back";
		back.width = 400;
		back.height = 30;
		UIProgressBar bar = go.AddComponent<UIProgressBar>();
		bar.foregroundWidget = SceneKit.Sprite(name + "Fill", go.transform, "lifebar_fill");
		bar.value = 1f;
		return bar;
	}

	// ======================================================================================
	// skill selection (premium): five skills to drag into the slots, confirm and reset
	// ======================================================================================

	static PlaySceneSkillSelection BuildSkillSelection(Transform uiRoot, GameController.playerEnum player)
	{
		string side = player.ToString();
		bool red = player == GameController.playerEnum.Red;
		PlaySceneSkillSelection selection = SceneKit.Add<PlaySceneSkillSelection>(side + "SkillSelection", uiRoot);
		// Red's selection panel sits at y 250 turned 180 degrees, blue's at -250.
		selection.transform.localPosition = new Vector3(0, red ? 250 : -250, 0);
		if (red)
			selection.transform.localEulerAngles = new Vector3(0, 0, 180);
		selection.panelist = player;
		// The skill label tween runs from y 0 to 170.
		selection.skillLabelTweenPos_InitY = 0f;
		selection.skillLabelTweenPos_TargetY = 170f;
		selection.skillSelectionInitPosY = 0f;
		SceneKit.Sprite(side + "SelectionBackground", selection.transform, "selection_bg");

		selection.skillContainerList = new List<SkilDragDropContainer>();
		for (int i = 0; i < SkillSlots; i++)
		{
			GameObject slot = SceneKit.Obj(side + "Slot" + (i + 1), selection.transform);
			// The slots sit at x -120, 0 and 120, 80 above centre. Each is a 100-unit sprite with
			// a collider and a drop container tagged with the player.
			slot.transform.localPosition = new Vector3(-120 + 120 * i, 80, 0);
			UISprite sprite = slot.AddComponent<UISprite>();
			sprite.spriteName = "skill_slot";
			sprite.width = 100;
			sprite.height = 100;
			slot.AddComponent<BoxCollider>();
			SkilDragDropContainer container = slot.AddComponent<SkilDragDropContainer>();
			container.panelist = player;
			selection.skillContainerList.Add(container);
		}

		selection.skillButtonList = new List<PlayerSkillButton>();
		// Each skill gets its own home transform at x -240 + 120 * i, y -40, with the button as
		// its child; the first home is at -240 and the fifth at 240.
		for (int i = 0; i < SceneKit.AllSkills.Length; i++)
		{
			GameController.PlayerSkill skill = SceneKit.AllSkills[i];
			Transform home = SceneKit.Obj(side + "SkillHome" + (i + 1), selection.transform).transform;
			home.localPosition = new Vector3(-240 + 120 * i, -40, 0);
			GameObject item = SceneKit.Obj(side + skill, home);
			UISprite sprite = item.AddComponent<UISprite>();
			sprite.spriteName = "skill_" + side.ToLower() + "_" + skill;
			sprite.width = 90;
			sprite.height = 90;
			item.AddComponent<BoxCollider>();
			item.AddComponent<UIButton>();
			PlayerSkillButton skillButton = item.AddComponent<PlayerSkillButton>();
			// The skill button carries its player and skill and sits beside a UIButton, a collider
			// and a SkillDragDropItem on the same object.
			skillButton.player = player;
			skillButton.skill = skill;
			item.AddComponent<SkillDragDropItem>();
			selection.skillButtonList.Add(skillButton);
		}

		// Confirm and Reset call the selection's confirmSelection and resetSelection by name, and
		// are placed at x 200 and -200.
		selection.confirmButton = SceneKit.Button(side + "Confirm", selection.transform, selection, "confirmSelection");
		selection.confirmButton.transform.localPosition = new Vector3(200, -140, 0);
		selection.backButton = SceneKit.Button(side + "Reset", selection.transform, selection, "resetSelection");
		selection.backButton.transform.localPosition = new Vector3(-200, -140, 0);

		GameObject progress = SceneKit.Obj(side + "SelectionProgress", selection.transform);
		progress.transform.localPosition = new Vector3(0, 160, 0);
		progress.AddComponent<UISprite>().spriteName = "selection_progress";
		selection.progress = progress.AddComponent<UIProgressBar>();
		selection.progress.foregroundWidget = SceneKit.Sprite(side + "SelectionProgressFill", progress.transform, "selection_progress_fill");
		// The selection progress starts empty.
		selection.progress.value = 0f;

		GameObject blocker = SceneKit.Obj(side + "SelectionBlocker", selection.transform);
		// The blocker's collider spans 720 by 400, and the blocker starts inactive.
		blocker.AddComponent<BoxCollider>().size = new Vector3(720, 400, 1);
		blocker.SetActive(false);
		selection.uiBlocker = blocker;

		// The description box sits beside the panel (it slides out on its own).
		GameObject description = SceneKit.Obj(side + "SkillDescription", uiRoot);
		// Parented to UI Root rather than to the selection, so it is placed on its own at plus or
		// minus 60 with red turned.
		description.transform.localPosition = new Vector3(0, red ? 60 : -60, 0);
		if (red)
			description.transform.localEulerAngles = new Vector3(0, 0, 180);
		SceneKit.Sprite(side + "SkillDescriptionBox", description.transform, "description_box");
		Transform text = SceneKit.Obj(side + "SkillText", description.transform).transform;
		selection.skillDescriptionObject = description;
		selection.skillNameLabel = SceneKit.Label(side + "SkillName", text, "");
		selection.skillDescLabel = SceneKit.Label(side + "SkillDesc", text, "");
		selection.skillDescLabel.transform.localPosition = new Vector3(0, -40, 0);
		return selection;
	}

	// ======================================================================================
	// a player's panel: question, O/X, skill containers, countdown, effects, recovery meter
	// ======================================================================================

	static PlaySceneUI BuildPanel(Transform uiRoot, GameController.playerEnum player, PlaySceneSkillSelection selection, Transform prefabs)
	{
		// side is the enum name, "Red" or "Blue", and prefixes every object name in the panel.
		string side = player.ToString();
		bool red = player == GameController.playerEnum.Red;
		PlaySceneUI panel = SceneKit.Add<PlaySceneUI>(side + "Panel", uiRoot);
		// Red's panel sits at y 330 turned 180 degrees, blue's at -330.
		panel.transform.localPosition = new Vector3(0, red ? 330 : -330, 0);
		if (red)
			panel.transform.localEulerAngles = new Vector3(0, 0, 180);
		panel.panelist = player;
		panel.skillSelectionPanel = selection;

		// UI container: appears when the start animation ends.
		GameObject container = SceneKit.Obj(side + "UI", panel.transform);
		panel.UIcontainer = container;
		Transform t = container.transform;
		SceneKit.Sprite(side + "PanelBackground", t, "panel_bg");

		panel.questionStartTransform = SceneKit.Obj(side + "QuestionStart", t).transform;
		// The question uses three points on y 60: start at x 400, showing at x 0 and end at x
		// -400.
		panel.questionStartTransform.localPosition = new Vector3(400, 60, 0);
		panel.questionEndTransform = SceneKit.Obj(side + "QuestionEnd", t).transform;
		panel.questionEndTransform.localPosition = new Vector3(-400, 60, 0);
		panel.questionShowingTransform = SceneKit.Obj(side + "QuestionShowing", t).transform;
		panel.questionShowingTransform.localPosition = new Vector3(0, 60, 0);
		panel.questionLabel = SceneKit.Label(side + "Question", t, "");
		panel.questionLabel.transform.localPosition = new Vector3(0, 60, 0);
		TweenScale reflect = panel.questionLabel.gameObject.AddComponent<TweenScale>();
		reflect.from = Vector3.one;
		// Scaling x to -1 mirrors the label over half a second; the tween stays disabled until
		// something plays it.
		reflect.to = new Vector3(-1, 1, 1);
		reflect.duration = 0.5f;
		reflect.style = UITweener.Style.Once;
		reflect.enabled = false;

		// O at x -150 answers true, and X at x 150 answers false.
		panel.trueBtn = AnswerButton(side + "O", t, true, player, new Vector3(-150, -60, 0));
		panel.falseBtn = AnswerButton(side + "X", t, false, player, new Vector3(150, -60, 0));
		panel.rebuildBtn = SceneKit.Button(side + "Rebuild", t);
		panel.rebuildBtn.transform.localPosition = new Vector3(0, -60, 0);

		panel.skillButtonContainerList = new List<GameObject>();
		for (int i = 0; i < SkillSlots; i++)
		{
			GameObject skillContainer = SceneKit.Sprite(side + "SkillContainer" + (i + 1), t, "skill_container").gameObject;
			// The skill containers sit at x 260, at y 60, 0 and -60.
			skillContainer.transform.localPosition = new Vector3(260, 60 - 60 * i, 0);
			panel.skillButtonContainerList.Add(skillContainer);
		}

		panel.countdownLabel = SceneKit.Label(side + "Countdown", t, "");
		panel.countdownLabel.transform.localPosition = new Vector3(0, 140, 0);

		// Each effect is an inactive sprite on the container.
		panel.warningEffect = Effect(side + "WrongLock", t, "panel_lock");
		panel.endGameEffect = Effect(side + "EndGameEffect", t, "end_effect");
		panel.glassWindowEffect = Effect(side + "CrackedScreen", t, "cracked_glass");
		panel.correctReceivedEffect = Effect(side + "CorrectReceived", t, "correct_received");
		panel.correctNotReceivedEffect = Effect(side + "OpponentScored", t, "opponent_scored");
		panel.practiceCorrectNotReceivedEffect = Effect(side + "PracticeMissed", t, "practice_missed");
		panel.correctEffect_parent = SceneKit.Obj(side + "CorrectEffects", t);
		// The two correct effects are built under the prefab root rather than the panel, while
		// correctEffect_parent is an empty object on the container.
		panel.correctEffect = FadingEffect(prefabs, side + "CorrectEffect");
		panel.oppositeCorrectEffect = FadingEffect(prefabs, side + "OppositeCorrectEffect");
		GameObject wave = SceneKit.Sprite(side + "RecoveryWave", prefabs, "recovery_wave").gameObject;
		wave.AddComponent<ParticleSystem>().duration = 1f;
		panel.recoveryEffect = wave;
		// The container starts hidden, so everything built inside it appears together when it is
		// enabled.
		container.SetActive(false);

		// Recovery meter: outside the UI container so it listens from the start.
		BuildRecovery(panel.transform, player, prefabs);
		return panel;
	}

	static UIButton AnswerButton(string name, Transform parent, bool choice, GameController.playerEnum player, Vector3 position)
	{
		UIButton button = SceneKit.Button(name, parent);
		button.transform.localPosition = position;
		PlayerAnswerButton answer = button.gameObject.AddComponent<PlayerAnswerButton>();
		answer.choice = choice;
		answer.player = player;
		return button;
	}

	static GameObject Effect(string name, Transform parent, string sprite)
	{
		GameObject go = SceneKit.Sprite(name, parent, sprite).gameObject;
		go.SetActive(false);
		return go;
	}

	static GameObject FadingEffect(Transform prefabs, string name)
	{
		GameObject go = SceneKit.Sprite(name, prefabs, "correct_effect").gameObject;
		TweenAlpha fade = go.AddComponent<TweenAlpha>();
		fade.from = 1f;
		fade.to = 0f;
		fade.duration = 0.8f;
		fade.style = UITweener.Style.Once;
		return go;
	}

	static void BuildRecovery(Transform panel, GameController.playerEnum player, Transform prefabs)
	{
		string side = player.ToString();
		UIButton button = SceneKit.Button(side + "Recovery", panel);
		// The recovery button sits at x -280 on the panel itself.
		button.transform.localPosition = new Vector3(-280, 0, 0);
		PlayerRecoveryButton recovery = button.gameObject.AddComponent<PlayerRecoveryButton>();
		recovery.player = player;
		recovery.signals = new List<UISprite>();
		for (int i = 0; i < RecoverySignals; i++)
		{
			UISprite signal = SceneKit.Sprite(side + "RecoverySignal" + (i + 1), button.transform, "recovery_signal");
			// The signals stack at y -30, 0 and 30, all starting grey.
			signal.transform.localPosition = new Vector3(0, -30 + 30 * i, 0);
			signal.color = Color.grey;
			recovery.signals.Add(signal);
		}
		recovery.buttonEffect_parent = SceneKit.Obj(side + "RecoveryEffects", button.transform);
		GameObject wave = SceneKit.Sprite(side + "RecoveryButtonWave", prefabs, "recovery_wave").gameObject;
		wave.AddComponent<ParticleSystem>().duration = 1f;
		recovery.buttonEffect = wave;
		GameObject glow = SceneKit.Sprite(side + "RecoveryGlow", button.transform, "recovery_glow").gameObject;
		TweenColor tint = glow.AddComponent<TweenColor>();
		tint.from = Color.white;
		tint.to = Color.green;
		tint.duration = 0.7f;
		tint.style = UITweener.Style.Once;
		tint.enabled = false;
		// When the glow's white-to-green tint finishes, the tween calls endTween on the recovery
		// button by name.
		tint.onFinished.Add(new EventDelegate(recovery, "endTween"));
		// Both the tween and the glow start off.
		glow.SetActive(false);
		recovery.recoveryBtnEffect = glow;
	}

	static PlayScreenPopupGroup BuildDescriptionGroup(Transform uiRoot, string side)
	{
		PlayScreenPopupGroup group = SceneKit.Add<PlayScreenPopupGroup>(side + "SkillDescriptions", uiRoot);
		group.popupClouds = new List<PlayScreenMessageCloud>();
		for (int i = 0; i < 2; i++)
		{
			PlayScreenMessageCloud cloud = SceneKit.Add<PlayScreenMessageCloud>(side + "Cloud" + (i + 1), group.transform);
			// Two clouds sit at x -150 and 150, each starting with skill None; the whole group
			// starts hidden.
			cloud.transform.localPosition = new Vector3(-150 + 300 * i, 0, 0);
			SceneKit.Sprite(side + "Cloud" + (i + 1) + "Bubble", cloud.transform, "message_cloud");
			cloud.title = SceneKit.Label(side + "Cloud" + (i + 1) + "Title", cloud.transform, "");
			cloud.description = SceneKit.Label(side + "Cloud" + (i + 1) + "Text", cloud.transform, "");
			cloud.description.transform.localPosition = new Vector3(0, -40, 0);
			cloud.skill = GameController.PlayerSkill.None;
			group.popupClouds.Add(cloud);
		}
		group.gameObject.SetActive(false);
		return group;
	}

	static UIButton SceneButton(string name, Transform parent, PlaySceneButton.ButtonType type, Vector3 position)
	{
		UIButton button = SceneKit.Button(name, parent);
		button.transform.localPosition = position;
		button.gameObject.AddComponent<PlaySceneButton>().type = type;
		return button;
	}

	// ======================================================================================
	// end view (with its animation events) and report
	// ======================================================================================

	static PlaySceneGameEnd BuildGameEnd(Transform uiRoot, Transform prefabs)
	{
		GameObject view = SceneKit.Obj("GameEnd", uiRoot);
		PlaySceneGameEnd end = view.AddComponent<PlaySceneGameEnd>();
		view.AddComponent<AnimationEvent>();
		Animator animator = view.AddComponent<Animator>();
		// The end view's animator fires PlayGameEndVoiceOver at 2.5 seconds and
		// OnEndGameAnimationFinished at 4.
		animator.AddEvent(2.5f, "PlayGameEndVoiceOver");
		animator.AddEvent(4f, "OnEndGameAnimationFinished");
		Transform t = view.transform;
		SceneKit.Sprite("GameEndShade", t, "end_shade");

		// The two end-screen planes are UI2DSprite objects with no sprite set here.
		end.blueplane = SceneKit.Add<UI2DSprite>("EndBluePlane", t);
		end.redplane = SceneKit.Add<UI2DSprite>("EndRedPlane", t);

		end.winAnimation_blue = SceneKit.Obj("BlueWinAnimation", t);
		// Blue's win animation sits 200 below centre; red's sits 200 above and is turned 180
		// degrees. Both start hidden.
		end.winAnimation_blue.transform.localPosition = new Vector3(0, -200, 0);
		end.resultTitle_blue = SceneKit.Label("BlueResultTitle", end.winAnimation_blue.transform, "");
		end.resultSubtitle_blue = SceneKit.Label("BlueResultSubtitle", end.winAnimation_blue.transform, "");
		end.winAnimation_blue.SetActive(false);
		end.winAnimation_red = SceneKit.Obj("RedWinAnimation", t);
		end.winAnimation_red.transform.localPosition = new Vector3(0, 200, 0);
		end.winAnimation_red.transform.localEulerAngles = new Vector3(0, 0, 180);
		end.resultTitle_red = SceneKit.Label("RedResultTitle", end.winAnimation_red.transform, "");
		end.resultSubtitle_red = SceneKit.Label("RedResultSubtitle", end.winAnimation_red.transform, "");
		end.winAnimation_red.SetActive(false);
		end.completeAnim_PracticeBlue = Effect("BlueCompleteAnimation", t, "complete_blue");
		end.completeAnim_PracticeRed = Effect("RedCompleteAnimation", t, "complete_red");

		// Practice results: win (stars, next stage) and lose.
		end.Practice_winAnim = SceneKit.Obj("PracticeWin", t);
		end.Practice_winAnim.AddComponent<Animator>();
		end.winAnim_PracticeRed = SceneKit.Sprite("PracticeWinRed", end.Practice_winAnim.transform, "practice_win_red").gameObject;
		end.winAnim_PracticeBlue = SceneKit.Sprite("PracticeWinBlue", end.Practice_winAnim.transform, "practice_win_blue").gameObject;
		end.Practice_Grade = new List<GameObject>();
		for (int i = 0; i < 3; i++)
		{
			GameObject star = SceneKit.Obj("Star" + (i + 1), end.Practice_winAnim.transform);
			// Three star slots sit at x -80, 0 and 80. Each holds an On child showing "*" and an
			// inactive Off child showing "-".
			star.transform.localPosition = new Vector3(-80 + 80 * i, 80, 0);
			SceneKit.Add<UI2DSprite>("Star" + (i + 1) + "On", star.transform).gameObject.AddComponent<UILabel>().text = "*";   // labels so `show` tells the stars
			UI2DSprite off = SceneKit.Add<UI2DSprite>("Star" + (i + 1) + "Off", star.transform);
			off.gameObject.AddComponent<UILabel>().text = "-";
			off.gameObject.SetActive(false);
			end.Practice_Grade.Add(star);
		}
		// The next stage button exists only in the practice win animation.
		SceneButton("NextStageButton", end.Practice_winAnim.transform, PlaySceneButton.ButtonType.PlayNextLevel, new Vector3(0, -80, 0));
		end.Practice_winAnim.SetActive(false);
		end.Practice_loseAnim = SceneKit.Obj("PracticeLose", t);
		end.Practice_loseAnim.AddComponent<Animator>();
		end.loseAnim_PracticeRed = SceneKit.Sprite("PracticeLoseRed", end.Practice_loseAnim.transform, "practice_lose_red").gameObject;
		end.loseAnim_PracticeBlue = SceneKit.Sprite("PracticeLoseBlue", end.Practice_loseAnim.transform, "practice_lose_blue").gameObject;
		end.Practice_loseAnim.SetActive(false);

		// The text comes from Localization under the key AllMissionCompleted, and the label starts
		// hidden.
		end.allMissionCompletedLabel = SceneKit.Label("AllMissionCompleted", t, Localization.Get("AllMissionCompleted"));
		end.allMissionCompletedLabel.gameObject.SetActive(false);

		// Statistics: one row per question under the grid; the control slides in and out.
		end.statisticView = SceneKit.Obj("StatisticsView", t).transform;
		end.statisticUIControl = SceneKit.Obj("StatisticsControl", end.statisticView).transform;
		// The statistics control starts at (1, 0, 0).
		end.statisticUIControl.localPosition = Vector3.right;
		Transform scroll = SceneKit.Add<UIPanel>("StatisticsPanel", end.statisticUIControl).transform;
		scroll.gameObject.AddComponent<UIScrollView>();
		UIGrid grid = SceneKit.Add<UIGrid>("StatisticsGrid", scroll);
		end.itemParent = grid.gameObject;
		end.itemPref = BuildStatisticsRow(prefabs);
		// The close and open buttons call the end view's closeStatistic and showStatistic by name.
		UIButton closeStatistics = SceneKit.Button("CloseStatisticsButton", end.statisticUIControl, end, "closeStatistic");
		closeStatistics.transform.localPosition = new Vector3(0, 260, 0);
		UIButton statistics = SceneKit.Button("StatisticsButton", t, end, "showStatistic");
		statistics.transform.localPosition = new Vector3(0, -380, 0);

		// Play Again at x -150 and Home at x 150, both 300 below centre.
		SceneButton("PlayAgainButton", t, PlaySceneButton.ButtonType.PlayAgain, new Vector3(-150, -300, 0));
		SceneButton("HomeButton", t, PlaySceneButton.ButtonType.BackHome, new Vector3(150, -300, 0));
		// Active at load: its Awake subscribes to the game events, then hides it.
		return end;
	}

	static GameObject BuildStatisticsRow(Transform prefabs)
	{
		StatisticsScrollItems row = SceneKit.Add<StatisticsScrollItems>("StatisticsRow", prefabs);
		row.QuestionLabel = SceneKit.Label("RowQuestion", row.transform, "");
		// Blue's marks sit at x 120 and red's at x -120. Each side has an O and an X label, all
		// hidden.
		row.BlueAnswer_T = Mark("RowBlueCorrect", row.transform, "O", 120);
		row.BlueAnswer_F = Mark("RowBlueWrong", row.transform, "X", 120);
		row.RedAnswer_T = Mark("RowRedCorrect", row.transform, "O", -120);
		row.RedAnswer_F = Mark("RowRedWrong", row.transform, "X", -120);
		return row.gameObject;
	}

	static GameObject Mark(string name, Transform parent, string text, float x)
	{
		UILabel mark = SceneKit.Label(name, parent, text);
		mark.transform.localPosition = new Vector3(x, 0, 0);
		mark.gameObject.SetActive(false);
		return mark.gameObject;
	}

	static PlaySceneGameReport BuildReport(Transform uiRoot)
	{
		PlaySceneGameReport report = SceneKit.Add<PlaySceneGameReport>("GameReport", uiRoot);
		Transform t = report.transform;
		SceneKit.Sprite("GameReportBackground", t, "report_bg");
		// The counts start at "0", and both win sprites are left visible at build time.
		report.label_red_correct = SceneKit.Label("ReportRedCorrect", t, "0");
		report.label_red_wrong = SceneKit.Label("ReportRedWrong", t, "0");
		report.label_blue_correct = SceneKit.Label("ReportBlueCorrect", t, "0");
		report.label_blue_wrong = SceneKit.Label("ReportBlueWrong", t, "0");
		report.sprite_red_win = SceneKit.Sprite("ReportRedWins", t, "report_red_win");
		report.sprite_blue_win = SceneKit.Sprite("ReportBlueWins", t, "report_blue_win");
		GameObject view = report.gameObject;
		UIButton close = SceneKit.Button("CloseReportButton", t);
		// The close button hides the report object captured in view.
		close.onClick.Add(new EventDelegate(delegate { view.SetActive(false); }));
		// Active at load: its Awake subscribes to the game end, then hides it.
		return report;
	}
}
