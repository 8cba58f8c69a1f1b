/*
 * Drives the home screen through Session's console commands and checks the back-key menu flow, the
 * volume sliders, the focus fades, the sound toggle and the parental gate behind the settings
 * buttons. Each test boots a fresh Session on a new data folder and sends commands such as click,
 * key, slide and wait. It then reads state back from the text of `show` or straight from the
 * game's singletons. The restart tests boot a second Session on the first one's DataPath, so only
 * what the game saved carries over.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class HomeMenuTests
{
	// The `show` line of an Animator, e.g. "animator HomeBG: isActiveOption=true isVisible=true".
	static string Animator(Session game, string name)
	{
		// Trims a trailing carriage return from each line so Windows line endings still match.
		// First throws when the animator is not listed, and that fails the test.
		return game.Do("show").Split('\n').Select(l => l.TrimEnd('\r')).First(l => l.StartsWith("animator " + name + ":"));
	}

	static float[] Volumes()
	{
		// Reads the first three AudioSource components in component order. The tests treat them as
		// music, effects and voice, in the same order the three sliders are set.
		return SoundController.sharedInstance().GetComponents<AudioSource>().Take(3).Select(s => s.volume).ToArray();
	}

	[Fact]
	public void MenusStepBackWithTheBackKeyAndTwoBackPressesOnHomeQuit()
	{
		Session game = new Session();
		// The 3-second wait lets the splash give way to HomePage before any click. The first
		// StartButton click opens the options and the second closes them again.
		game.Do("wait 3", "click StartButton");
		Assert.Contains("isActiveOption=true", Animator(game, "HomeBG"));
		game.Do("click StartButton");
		Assert.Contains("isActiveOption=false", Animator(game, "HomeBG"));

		// Two-player opens the battle menu, and escape must close it without hiding the home
		// background.
		game.Do("click StartButton", "click TwoPlayerButton");
		Assert.Contains("isBattleMenuOpen=true", Animator(game, "HomeBattleUI"));
		game.Do("key escape");
		Assert.Contains("isBattleMenuOpen=false", Animator(game, "HomeBattleUI"));
		Assert.Contains("isVisible=true", Animator(game, "HomeBG"));

		game.Do("click SettingButton");
		Assert.Contains("isSettingMenuOpen=true", Animator(game, "HomeSettingUI"));
		game.Do("key escape");
		Assert.Contains("isSettingMenuOpen=false", Animator(game, "HomeSettingUI"));
		// After the settings menu closes, the controller must be back on the default menu, so the
		// next escape is handled as a back press on home.
		Assert.Equal(HomeMenuController.MenuType.Default, HomeMenuController.sharedInstance().currentMenu);

		// The back-press toast appears only as a "toast:" line on standard output, not in `show`,
		// so the console writer is swapped out while escape is pressed; the finally block restores
		// it even if the command throws.
		TextWriter console = Console.Out;
		StringWriter stdout = new StringWriter();
		Console.SetOut(stdout);
		try
		{
			game.Do("key escape");
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("toast: Press back again to quit", stdout.ToString());
		// The first back press on home only warns, and the second one asks the host to quit.
		Assert.False(EngineHost.QuitRequested);
		game.Do("key escape");
		Assert.True(EngineHost.QuitRequested);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void VolumeSlidersApplyAtOnceAndAreKeptAcrossARestart()
	{
		Session game = new Session();
		// Each slide must take effect at once on its AudioSource, which is checked before the quit
		// saves anything.
		game.Do("wait 3", "click SettingButton", "slide MusicSlider 0.5", "slide EffectSlider 0.3", "slide VoiceSlider 0.2");
		Assert.Equal(new[] { 0.5f, 0.3f, 0.2f }, Volumes());
		game.Do("quit");

		Session second = new Session(game.DataPath);
		second.Do("wait 3");
		// The third space-separated field of the slider's `show` line is its value, read after the
		// restart.
		Assert.Equal("0.5", second.Do("show").Split('\n').First(l => l.StartsWith("slider MusicSlider")).Split(' ')[2].Trim());
		Assert.Equal(new[] { 0.5f, 0.3f, 0.2f }, Volumes());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void LosingFocusFadesTheSoundsOutAndRegainingItBringsBackTheSetVolumes()
	{
		Session game = new Session();
		game.Do("wait 3");
		// Setting the clip level before the slider moves makes the faded-in music volume clip
		// level times slider: 0.5 × 0.8 = 0.4. Effects and voice come back to 1.
		SoundController.sharedInstance().clipVolume_Bgm = 0.5f;   // the music clip's own level
		game.Do("click SettingButton", "slide MusicSlider 0.8", "focus off", "wait 2");
		// Two seconds without focus must fade all three sources to 0, compared to two decimal
		// places.
		Assert.All(Volumes(), volume => Assert.Equal(0f, volume, 2));
		game.Do("focus on", "wait 2");
		float[] volumes = Volumes();
		Assert.Equal(0.4f, volumes[0], 2);
		Assert.Equal(1f, volumes[1], 2);
		Assert.Equal(1f, volumes[2], 2);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheSoundToggleTurnsMusicAndEffectsOffAndOnAndIsKeptAcrossARestart()
	{
		Session game = new Session();
		// Clicking the SoundController object turns sound off, so the back key must then play no
		// button sound.
		game.Do("wait 3", "click SettingButton", "click SoundController");
		Assert.Equal("Sound OFF", game.Label("SoundOffText"));
		Assert.DoesNotContain("sound genericButtonSound_2", game.Do("key escape", "show"));
		game.Do("quit");

		Session second = new Session(game.DataPath);
		// The restarted session must come up without the home music, which shows the toggle was
		// saved.
		Assert.DoesNotContain("sound bgm_home", second.Do("wait 3", "click SettingButton", "show"));
		Assert.Equal("Sound OFF", second.Label("SoundOffText"));
		second.Do("click SoundController");
		Assert.Equal("Sound ON", second.Label("SoundOnText"));
		Assert.Contains("sound genericButtonSound_2", second.Do("key escape", "show"));
		// With sound back on, starting a two-player free-play level must play the battle music.
		Assert.Contains("sound bgm_play", second.Do("click StartButton", "click TwoPlayerButton", "click Level1Button", "click FreePlayButton", "wait 1", "show"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AMunerisButtonReportsItsEventThroughTheParentalGateAndShowsTheOfflineMessageWithoutInternet()
	{
		Session game = new Session();
		// The privacy button goes through the parental gate. Passing it removes the question and
		// records the privacy event.
		game.Do("wait 3", "click SettingButton", "click PrivacyButton");
		game.PassGate();
		Assert.Null(game.Label("GateQuestionText"));
		Assert.Contains("event privacypolicy", game.Do("events"));

		// With the network off, More Apps shows the offline notice without asking the gate, and no
		// event is logged.
		game.Do("net off", "click MoreAppsButton");
		Assert.Null(game.Label("GateQuestionText"));
		Assert.Equal("No internet connection. Please try again later.", game.Label("NoticeMessage"));
		game.Do("click NoticeOkButton");
		Assert.Null(game.Label("NoticeMessage"));
		Assert.DoesNotContain("event moreapps", game.Do("events"));
		Assert.Empty(EngineHost.Exceptions);
	}
}
