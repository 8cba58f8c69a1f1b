/*
 * Drives the game from the home screen through a Session and checks the achievement page and the
 * game-services unlocks that battles produce. Blue wins one level 1 battle in each PlayBlueWin
 * call, and the page is then reopened to read the labels and sprites by object name. The first
 * test checks each side's total, milestone rows and bar after one and after two wins. The second
 * signs in, wins once, checks the service's achievement states, and starts a new Session on the
 * same DataPath to see the total rebuilt after sign-in. Game state is read straight from statics
 * such as DataHelper and PlayGameServices.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AchievementTests
{
	// Plays a two-player level 1 battle from the home screen, Blue answering every question right, until the end screen.
	static void PlayBlueWin(Session game)
	{
		// The last wait covers the countdown, so the first question is on screen when the loop
		// starts.
		game.Do("click StartButton", "click TwoPlayerButton", "click Level1Button", "click FreePlayButton", "wait 7");
		// The loop stops as soon as the end screen's BlueResultTitle label exists; the cap of 40
		// rounds keeps a battle that never ends from hanging the test.
		for (int asked = 0; asked < 40 && game.Label("BlueResultTitle") == null; asked++)
		{
			string question = game.Label("BlueQuestion");
			// A null question means none is shown between rounds, so it only waits; otherwise Blue
			// clicks O for a true statement and X for a false one, so every answer is right.
			game.Do(question == null ? "wait 0.5" : Session.IsTrue(question) ? "click BlueO" : "click BlueX", "wait 1.5");
		}
		game.Do("wait 6");
		Assert.Equal("You win!", game.Label("BlueResultTitle"));
	}

	static UISprite Sprite(string name)
	{
		return Session.Find(name).GetComponent<UISprite>();
	}

	static bool Marked(string row)
	{
		// A milestone row counts as reached only when its sprite tint is exactly Color.white.
		return Sprite(row).color == Color.white;
	}

	static int State(string id)
	{
		// First throws if the service has no achievement with this id, which fails the test.
		return PlayGameServices.getAllAchievementMetadata().First(m => m.achievementId == id).state;
	}

	[Fact]
	public void ThePageShowsEachSidesTotalMilestonesAndBarsAndBattlesAddToIt()
	{
		Session game = new Session();
		game.Do("wait 3", "click AchievementButton", "wait 1");
		// A fresh page starts with no correct answers, no reached milestone and the bar's mask
		// fully covering the fill.
		Assert.Equal("0", game.Label("BlueCorrectCount"));
		Assert.False(Marked("Milestone10Blue"));
		Assert.Equal(1f, Sprite("BlueBar").fillAmount);
		game.Do("click AchievementCloseButton", "wait 1");

		PlayBlueWin(game);
		int blue = int.Parse(game.Label("BlueLife"));   // one right answer a life taken
		game.Do("click HomeButton", "wait 3", "click AchievementButton", "wait 1");
		Assert.Equal(blue.ToString(), game.Label("BlueCorrectCount"));
		Assert.Equal("0", game.Label("RedCorrectCount"));
		Assert.True(Marked("Milestone10Blue"));
		Assert.False(Marked("Milestone20Blue"));
		Assert.False(Marked("Milestone10Red"));
		// The bar is a mask over the fill: the part below the reached 10 (one row of six) is uncovered.
		Assert.Equal(1f - 1f / 6f, Sprite("BlueBar").fillAmount, 3);
		Assert.Equal(1f, Sprite("RedBar").fillAmount);

		game.Do("click AchievementCloseButton", "wait 1");
		PlayBlueWin(game);
		game.Do("click HomeButton", "wait 3", "click AchievementButton", "wait 1");
		// The second win adds the same count again, so the total of at least 20 marks the next
		// milestone and the mask shrinks further.
		Assert.Equal((2 * blue).ToString(), game.Label("BlueCorrectCount"));
		Assert.True(Marked("Milestone20Blue"));
		Assert.True(Sprite("BlueBar").fillAmount < 1f - 1f / 6f);
		// No exception may have been gathered by the host while the game ran.
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SignedInTheBattleEndUnlocksTheReachedAchievementsAndTheNextSignInMarksThem()
	{
		Session game = new Session();
		StringWriter stdout = new StringWriter();
		TextWriter saved = Console.Out;
		// Console.Out is swapped to catch the game-services log lines, and the finally block
		// restores it even when an assertion throws.
		Console.SetOut(stdout);
		try
		{
			game.Do("wait 3", "click AchievementButton", "wait 1", "click GameServiceButton");
			Assert.True(PlayGameServices.isSignedIn());
			// The first GameServiceButton click only signs in; only the second opens the
			// achievements screen.
			Assert.DoesNotContain("achievements screen opened", stdout.ToString());
			game.Do("click GameServiceButton");
			Assert.Contains("game services: achievements screen opened", stdout.ToString());
		}
		finally
		{
			Console.SetOut(saved);
		}
		game.Do("wait 0.7");
		Assert.Equal(0f, Sprite("LoadingCover").alpha);   // the loading cover went with the loaded data
		game.Do("click AchievementCloseButton", "wait 1");

		PlayBlueWin(game);
		Assert.Equal(0, State(SplashScene.BlueAchievementId("10")));
		Assert.Equal(1, State(SplashScene.BlueAchievementId("20")));
		Assert.Equal(1, State(SplashScene.RedAchievementId("10")));
		int blue = DataHelper.totalCorrect_blue;
		// The local count keeps only what lies above the reached 10, so a total of 12 would leave
		// 2.
		Assert.Equal(blue - 10, DataHelper.LocalCorrectData_blue);
		game.Do("quit");

		// Next run: the sign-in loads the service's unlocks, rebuilds the total from them and marks the page.
		Session next = new Session(game.DataPath);
		next.Do("wait 3", "click AchievementButton", "wait 1", "click GameServiceButton", "wait 1");
		Assert.Equal(blue, DataHelper.totalCorrect_blue);
		Assert.Equal(blue.ToString(), next.Label("BlueCorrectCount"));
		Assert.True(Marked("Milestone10Blue"));
		Assert.Empty(EngineHost.Exceptions);
	}
}
