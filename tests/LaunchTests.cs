/*
 * Checks the first launch and a full two-player battle through Session. The splash gives way to
 * HomePage with the home music, and the install date is written on the first run and kept
 * unchanged on a second boot over the same folder. In the battle loop, Blue always answers right
 * and Red always wrong, so Blue must win while Red ends with no lives.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LaunchTests
{
	[Fact]
	public void SplashTurnsIntoHomeWithMusicAndTheInstallDateIsStoredOnTheFirstRunOnly()
	{
		Session game = new Session();
		Assert.StartsWith("Splash", game.Do("show"));
		// No install date is stored while the splash is still showing.
		Assert.Equal("", DataHelper.InstallDate);
		string home = game.Do("wait 3", "show");
		Assert.StartsWith("HomePage", home);
		Assert.Contains("sound bgm_home", home);
		Assert.Contains("button StartButton", home);
		string installed = DataHelper.InstallDate;
		Assert.NotEqual("", installed);
		game.Do("quit");

		Session second = new Session(game.DataPath);
		second.Do("wait 3");
		Assert.Equal(installed, DataHelper.InstallDate);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void InATwoPlayerBattleTheSideThatAnswersRightWins()
	{
		Session game = new Session();
		// The 4-second wait brings the play screen up with its 3-second countdown, during which
		// the answer buttons are off.
		string menu = game.Do("wait 3", "click StartButton", "click TwoPlayerButton", "click Level1Button", "click FreePlayButton", "wait 4", "show");
		Assert.StartsWith("PlayScreen", menu);
		Assert.Equal("3", game.Label("BlueCountdown"));
		Assert.Equal("3", game.Label("RedCountdown"));
		Assert.Contains("button BlueO (off)", menu);
		game.Do("wait 3");
		// Red's starting lives are read once the countdown ends. Blue loses nothing in this
		// battle, so Blue's final life must equal this number.
		int lives = int.Parse(game.Label("RedLife"));
		// A panel answers only while its buttons are on: between questions the old statement stays
		// on the label while the next one is already drawn.
		for (int step = 0; step < 200 && game.Label("BlueResultTitle") == null; step++)
		{
			// An exact "button BlueO" line, with no " (off)" suffix, means the buttons take
			// answers.
			if (!game.Do("show").Contains("button BlueO\n"))
			{
				game.Do("wait 0.2");
				continue;
			}
			string question = game.Label("BlueQuestion");
			Assert.Equal(question, game.Label("RedQuestion"));
			bool right = Session.IsTrue(question);
			// Red taps the wrong answer and Blue the right one. The loop gives up after 200 steps
			// if no result title shows.
			game.Do(right ? "click RedX" : "click RedO", right ? "click BlueO" : "click BlueX");
		}
		game.Do("wait 6");
		Assert.Equal("You win!", game.Label("BlueResultTitle"));
		Assert.Null(game.Label("RedResultTitle"));
		Assert.Equal("0", game.Label("RedLife"));
		Assert.Equal(lives.ToString(), game.Label("BlueLife"));
		Assert.Empty(EngineHost.Exceptions);
	}
}
