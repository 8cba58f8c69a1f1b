/*
 * Assembles the first scene in code. Build creates the app controller and each singleton
 * controller as its own root object. It fills the sound object's AudioContainer with one generated
 * clip per music, effect and voice id, and registers one achievement pair per tier plus a single
 * general achievement. The id helpers produce the same names Build stores: each tier gives
 * achievement_red_ or achievement_blue_ followed by the tier. The splash object under UI Root gets
 * an event at SplashSeconds naming OnSplashAnimationFinished.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the Splash scene, as Unity's scene file would hold it: the app controller, the singletons kept
/// across scenes, and the splash animation that hands over to HomePage after two seconds.
/// </summary>
public static class SplashScene
{
	public const string SoundObjectName = "SoundController";   // also the PlayerPrefs key of the sound on/off toggle
	public const float SplashSeconds = 2f;

	// Achievement tiers (correct answers) and their game-service ids, one per side.
	public static readonly string[] AchievementSteps = { "10", "20", "50", "100", "200" };
	public const string FantasticId = "achievement_fantastic";

	public static string RedAchievementId(string step)
	{
		return "achievement_red_" + step;
	}

	public static string BlueAchievementId(string step)
	{
		return "achievement_blue_" + step;
	}

	/// <summary>
	/// Ids go red then blue for each tier, then the single fantastic one, so five tiers give eleven
	/// ids. They run from achievement_red_10 and achievement_blue_10 through achievement_blue_200,
	/// ending with achievement_fantastic.
	/// </summary>
	public static List<string> AchievementIds()
	{
		List<string> ids = new List<string>();
		foreach (string step in AchievementSteps)
		{
			ids.Add(RedAchievementId(step));
			ids.Add(BlueAchievementId(step));
		}
		ids.Add(FantasticId);
		return ids;
	}

	public static readonly string[] Music = { "bgm_home", "bgm_play" };
	public static readonly string[] Effects =
	{
		"genericButtonSound_2", "genericSoundEffect_0", "countdown_1", "countdown_2", "countdown_3", "countdown_4", "countdown_5",
		"plane_fire_1", "plane_explode_1", "skillUse_AddLife", "skillUse_Shield_1", "skillUse_Shield_2", "skillUse_SwapOX",
		"skillUse_ReflectQuestion_1", "skillUse_ReflectQuestion_2", "skillUse_CrackScreen", "skillRecovery_1", "skillRecovery_2",
		"skillDrag_click", "skillDrag_snap", "skillDrag_cancel",
	};

	/// <summary>
	/// Each side gets five trash talk ids (0 to 4) then four gloat talk ids (0 to 3), red before
	/// blue, for eighteen ids; for example, red_trashtalk_4 is followed by red_gloattalk_0.
	/// </summary>
	public static List<string> Voices()
	{
		List<string> ids = new List<string>();
		foreach (string side in new[] { "red", "blue" })
		{
			for (int i = 0; i < 5; i++)
				ids.Add(side + "_trashtalk_" + i);
			for (int i = 0; i < 4; i++)
				ids.Add(side + "_gloattalk_" + i);
		}
		return ids;
	}

	public static void Build()
	{
		AppController app = SceneKit.Add<AppController>("AppController");
		app.currentScene = AppController.SceneType.Splash;

		GameObject sound = SceneKit.Obj(SoundObjectName);
		sound.AddComponent<AudioSource>();
		AudioContainer container = sound.AddComponent<AudioContainer>();
		// Clip lengths differ by list: 600 seconds for music, half a second for effects and two
		// seconds for voices.
		container.bgmList = Infos(Music, 600f);
		container.sfxList = Infos(Effects, 0.5f);
		container.sfxList_voice = Infos(Voices(), 2f);
		// The SoundController is added after the container is filled and is pointed at it
		// directly, with background music at full volume.
		SoundController soundController = sound.AddComponent<SoundController>();
		soundController.audioContainer = container;
		soundController.clipVolume_Bgm = 1f;

		SceneKit.Add<MunerisController>("MunerisController");

		AchievementController achievements = SceneKit.Add<AchievementController>("AchievementController");
		achievements.localAchievementDict = new List<AchievementController.AchievementPair>();
		foreach (string step in AchievementSteps)
		{
			AchievementController.AchievementPair pair = new AchievementController.AchievementPair();
			pair.totalStep = step;
			// Each tier uses one id for all three platforms, the same string that RedAchievementId
			// or BlueAchievementId gives.
			pair.consoleId_red_IPHONE = pair.consoleId_red_ANDROID = pair.consoleId_red_AMAZON = RedAchievementId(step);
			pair.consoleId_blue_IPHONE = pair.consoleId_blue_ANDROID = pair.consoleId_blue_AMAZON = BlueAchievementId(step);
			achievements.localAchievementDict.Add(pair);
		}
		// The general achievement has the id FANTASTIC, a single step, and FantasticId on all
		// three platforms.
		AchievementController.GameServiceAchievement fantastic = new AchievementController.GameServiceAchievement();
		fantastic.player = AchievementController.GameServiceAchievement.Player.GENERAL;
		fantastic.id = "FANTASTIC";
		fantastic.totalStep = "1";
		fantastic.consoleId_IPHONE = fantastic.consoleId_ANDROID = fantastic.consoleId_AMAZON = FantasticId;
		achievements.constantAchievementDict = new List<AchievementController.GameServiceAchievement> { fantastic };

		ThemeController theme = SceneKit.Add<ThemeController>("ThemeController");
		theme.root = theme.transform;
		SceneKit.Add<LocalizationController>("LocalizationController");
		SceneKit.Add<PlayerController>("PlayerController");
		TutorialController tutorial = SceneKit.Add<TutorialController>("TutorialController");
		// The tutorial's input blocker is a child object that starts inactive.
		tutorial.inputDisable = SceneKit.Obj("InputDisable", tutorial.transform);
		tutorial.inputDisable.SetActive(false);
		SceneKit.Add<DebugController>("DebugController");
		SceneKit.Add<ScreenshotTaker>("ScreenshotTaker");

		GameObject root = SceneKit.Obj("UI Root");
		GameObject splash = SceneKit.Obj("SplashAnimation", root.transform);
		SceneKit.Sprite("Logo", splash.transform, "splash_logo");
		splash.AddComponent<AnimationEvent>();
		// A single event at SplashSeconds, two seconds, names OnSplashAnimationFinished; the
		// AnimationEvent component on the same object is added before it.
		splash.AddComponent<Animator>().AddEvent(SplashSeconds, "OnSplashAnimationFinished");
	}

	/// <summary>
	/// Wraps each id in an AudioInfo whose clip takes that id as its name and the given length,
	/// keeping the input order.
	/// </summary>
	static List<AudioContainer.AudioInfo> Infos(IEnumerable<string> ids, float length)
	{
		List<AudioContainer.AudioInfo> list = new List<AudioContainer.AudioInfo>();
		foreach (string id in ids)
		{
			AudioContainer.AudioInfo info = new AudioContainer.AudioInfo();
			info.audioId = id;
			info.audioClip = SceneKit.Clip(id, length);
			list.Add(info);
		}
		return list;
	}
}
