/*
 * Covers practice mode: picking stages from the two-sided menu, winning and losing, stars and the
 * best record, unlocking the next stage, the all-stages-complete state and turning menu pages. The
 * helpers open the menu, play a stage to the end by answering from the shown question, and pull
 * pieces out of `show` text (a stage button's lines, the timer bar fraction and star counts).
 * Results are checked through labels, the stage profile files in the data folder, DataHelper,
 * PlayerPrefs and the controllers' singletons.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PracticeTests
{
	static Session OpenMenu(int blueCompleted = 0)
	{
		Session game = new Session();
		// Zero leaves the save as it is, so only stage 1 is open on each side.
		if (blueCompleted > 0)
			DataHelper.BlueCompletedLevel = blueCompleted;   // the game's own save, read when HomePage builds the pages
		game.Do("wait 3", "click StartButton", "click PracticeButton");
		return game;
	}

	// Answers each question shown on the player's (Blue) panel, after `delay` seconds, until the enemy's lives are gone.
	static string Win(Session game, float delay = 0)
	{
		// Polls every half second until the enemy's life label reads "0", up to 200 times. Steps
		// are skipped while Blue's O button is off.
		for (int i = 0; i < 200 && game.Label("PracticeLife") != "0"; i++)
		{
			game.Do("wait 0.5");
			if (!game.Do("show").Contains("button BlueO\n"))
				continue;
			// Invariant culture keeps 5.5 written as "5.5" rather than "5,5" in cultures that use
			// a decimal comma.
			if (delay > 0)
				game.Do("wait " + delay.ToString(System.Globalization.CultureInfo.InvariantCulture));
			game.Do(Session.IsTrue(game.Label("BlueQuestion")) ? "click BlueO" : "click BlueX");
		}
		// The final 6-second wait lets the result screen come in before it is shown.
		return game.Do("wait 6", "show");
	}

	// The `show` lines of a stage button: from "button NAME" up to the next button.
	static string StageButton(string show, string name)
	{
		string[] lines = show.Split('\n');
		// IndexOf needs the exact line "button NAME", so a button shown with a suffix such as "
		// (off)" counts as not shown. For "button 7. BlueStage(Clone)", "label StageNumber: ",
		// "label Locked: locked", "button …", the result is the two label lines.
		int start = System.Array.IndexOf(lines, "button " + name);
		Assert.True(start >= 0, name + " not shown");
		return string.Join("\n", lines.Skip(start + 1).TakeWhile(l => !l.StartsWith("button ")));
	}

	static float TimerBar(Session game)
	{
		string line = game.Do("show").Split('\n').First(l => l.StartsWith("bar TimerBar: "));
		// The value after the prefix is parsed with invariant culture. The tests read it as the
		// share of stage time left: 1 s into an 8 s stage gives 0.875.
		return float.Parse(line.Substring("bar TimerBar: ".Length), System.Globalization.CultureInfo.InvariantCulture);
	}

	static int Stars(string text, string label)
	{
		// Counts lines exactly equal to "label NAME: *", so an unlit star shown as "-" does not
		// count.
		return text.Split('\n').Count(l => l == "label " + label + ": *");
	}

	[Fact]
	public void StageWonKeepsItsStarsForItsSideAndShowsThemOnTheButton()
	{
		Session game = OpenMenu();
		// The 6-second wait covers the stage intro before the first question.
		game.Do("click 1. BlueStage(Clone)", "wait 6");
		Assert.Equal("Stage 1", game.Label("StageLabel"));
		Assert.Equal("3", game.Label("PracticeLife"));   // stage 1's enemy lives from PracticeLevels

		string end = Win(game);
		Assert.Contains("animator PracticeWin: isOperationSucceeded=true", end);
		Assert.Equal(3, new[] { "Star1On", "Star2On", "Star3On" }.Sum(s => Stars(end, s)));
		Assert.Contains("button NextStageButton", end);
		// The Blue profile maps the stage number to its best star count. No Red file exists
		// because only Blue played.
		Assert.Equal("{\"1\":3}", File.ReadAllText(Path.Combine(game.DataPath, "bluestageprofile.txt")));
		Assert.False(File.Exists(Path.Combine(game.DataPath, "redstageprofile.txt")));

		game.Do("click HomeButton", "wait 3", "click StartButton", "click PracticeButton");
		string menu = game.Do("show");
		// Red's stage 1 shows no stars and its stage 2 stays locked, so progress is kept per side.
		Assert.Equal(3, Stars(StageButton(menu, "1. BlueStage(Clone)"), "StarText"));
		Assert.DoesNotContain("locked", StageButton(menu, "2. BlueStage(Clone)"));
		Assert.Equal(0, Stars(StageButton(menu, "1. RedStage(Clone)"), "StarText"));
		Assert.Contains("locked", StageButton(menu, "2. RedStage(Clone)"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SlowWinEarnsFewerStarsAndTheBestIsKept()
	{
		Session game = OpenMenu();
		game.Do("click 1. BlueStage(Clone)", "wait 6");
		Win(game);
		game.Do("click PlayAgainButton", "wait 6");
		// The second run waits 5.5 s before each answer, which must cost stars.
		string end = Win(game, 5.5f);
		Assert.Contains("animator PracticeWin: isOperationSucceeded=true", end);
		Assert.Contains("label Star3Off: -", end);
		Assert.True(Stars(end, "Star1On") + Stars(end, "Star2On") + Stars(end, "Star3On") < 3);
		// The earlier 3-star result stays as the record after the slower win.
		Assert.Equal(3, PracticePageController.sharedInstance().GetPlayerRecord(PracticePageController.PracticeSide.Blue, "1"));
	}

	[Fact]
	public void StageLostByAWrongAnswerAndTimeOutsScoresForTheEnemy()
	{
		Session game = OpenMenu();
		game.Do("click 1. RedStage(Clone)", "wait 6", "wait 1");
		Assert.InRange(TimerBar(game), 0.8f, 0.95f);   // 1 s of stage 1's 8 s
		// Summing both sides' lives makes any point, for either side, lower the sum by one,
		// whichever profile holds the enemy's lives.
		int lives = BattleController.sharedInstance().redProfile.currentlife + BattleController.sharedInstance().blueProfile.currentlife;
		game.Do(Session.IsTrue(game.Label("BlueQuestion")) ? "click BlueX" : "click BlueO");   // wrong: the enemy scores
		game.Do("wait 1");
		Assert.Equal(lives - 1, BattleController.sharedInstance().redProfile.currentlife + BattleController.sharedInstance().blueProfile.currentlife);
		game.Do("wait 10");   // the next question times out (8 s): the enemy scores again
		Assert.Equal(lives - 2, BattleController.sharedInstance().redProfile.currentlife + BattleController.sharedInstance().blueProfile.currentlife);
		// More timeouts follow until the player is out of lives and the result screen has come in.
		string end = game.Do("wait 10", "wait 6", "show");

		Assert.Contains("animator PracticeLose: isOperationSucceeded=false", end);
		Assert.DoesNotContain("NextStageButton", end);
		// The enemy's label still shows 3: the player never scored.
		Assert.Equal("3", game.Label("PracticeLife"));
		Assert.Equal(0, DataHelper.RedCompletedLevel);
		Assert.False(File.Exists(Path.Combine(game.DataPath, "redstageprofile.txt")));
		// A loss is still reported, with zero stars.
		Assert.Contains(Muneris.AppEvent.AppEvents.Reports, r => r.StartsWith("Each Battle - Stage (1)") && r.Contains("Number of Stars=0"));
	}

	[Fact]
	public void NextStageIsUnlockedAndPlayedThroughPlayNext()
	{
		Session game = OpenMenu();
		game.Do("click 1. RedStage(Clone)", "wait 6");
		Win(game);
		// RedCompletedLevel counts Red's completed stages, so winning stage 1 makes it 1.
		Assert.Equal(1, DataHelper.RedCompletedLevel);
		game.Do("click NextStageButton", "wait 6");
		Assert.Equal("Stage 2", game.Label("StageLabel"));
		// Stage 2's enemy starts with 4 lives.
		Assert.Equal("4", game.Label("PracticeLife"));
		Assert.Contains("animator PracticeWin: isOperationSucceeded=true", Win(game));
		Assert.Equal(2, DataHelper.RedCompletedLevel);
		Assert.Equal(3, PracticePageController.sharedInstance().GetPlayerRecord(PracticePageController.PracticeSide.Red, "2"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void LastStageEndsWithAllStagesComplete()
	{
		// Five completed Blue stages open stage 6 on the second page.
		Session game = OpenMenu(5);
		string menu = game.Do("click BluePagePoints/2. PagePoint(Clone)", "show");
		Assert.Contains("label StageNumber: 6", StageButton(menu, "6. BlueStage(Clone)"));
		Assert.Equal("label StageNumber: \nlabel Locked: locked", StageButton(menu, "7. BlueStage(Clone)"));   // past the 6 stages: a placeholder
		game.Do("click 6. BlueStage(Clone)", "wait 6", "wait 2.5");
		Assert.Equal("Stage 6", game.Label("StageLabel"));
		Assert.Equal("6", game.Label("PracticeLife"));
		Assert.InRange(TimerBar(game), 0.4f, 0.6f);   // 2.5 s of stage 6's 5 s

		string end = Win(game);
		Assert.Contains("label BlueResultTitle: All missions completed!", end);
		Assert.Contains("label AllMissionCompleted: All missions completed!", end);
		Assert.DoesNotContain("NextStageButton", end);
		// The status becomes 2 once one side has completed every stage. Replaying the same side
		// keeps it at 2, and it reaches 3 only when Red completes too.
		Assert.Equal(2, PlayerPrefs.GetInt("PRACTICE_LevelCompletedStatus", 0));
		Assert.Equal(6, DataHelper.BlueCompletedLevel);

		// The last stage again on Blue, then on Red: both sides have completed every stage.
		DataHelper.RedCompletedLevel = 5;
		game.Do("click HomeButton", "wait 3", "click StartButton", "click PracticeButton", "click BluePagePoints/2. PagePoint(Clone)",
			"click 6. BlueStage(Clone)", "wait 6");
		Win(game);
		Assert.Equal(2, PlayerPrefs.GetInt("PRACTICE_LevelCompletedStatus", 0));
		game.Do("click HomeButton", "wait 3", "click StartButton", "click PracticeButton", "click RedPagePoints/2. PagePoint(Clone)",
			"click 6. RedStage(Clone)", "wait 6");
		Assert.Contains("label BlueResultTitle: All missions completed!", Win(game));
		Assert.Equal(3, PlayerPrefs.GetInt("PRACTICE_LevelCompletedStatus", 0));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void MenuTurnsPagesByPagePointsAndClosesByButtonAndBackKey()
	{
		Session game = OpenMenu(5);
		PracticeMenuUIView menu = PracticePageController.sharedInstance().practiceMenuUI;
		Assert.True(PracticePageController.sharedInstance().isPracticeUIShown);
		// The menu sits at y = -1920 while shown and at 100 once closed.
		Assert.Equal(-1920f, menu.practiceMenu.transform.localPosition.y);

		game.Do("click BluePagePoints/2. PagePoint(Clone)", "click RedPagePoints/2. PagePoint(Clone)", "wait 1");
		// Blue's second page is open, so its panel moves one 600-wide page. Red has only stage 1,
		// so its second page point is disabled and the panel stays put.
		Assert.Equal(menu.startScrollPosition_blue - new Vector3(600f, 0f, 0f), menu.bluePanel.transform.localPosition);   // one page width on
		Assert.Equal(menu.startScrollPosition_red, menu.redPanel.transform.localPosition);   // Red has one page open
		Assert.Equal(PracticeMenuUIView.bluePagePointStyle["Current"], menu.bluePagePointRoot.transform.GetChild(1).GetComponent<UISprite>().color);
		Assert.Equal(PracticeMenuUIView.redPagePointStyle["Disable"], menu.redPagePointRoot.transform.GetChild(1).GetComponent<UISprite>().color);

		game.Do("click PracticeCloseButton");
		Assert.False(PracticePageController.sharedInstance().isPracticeUIShown);
		Assert.Equal(100f, menu.practiceMenu.transform.localPosition.y);

		// Escape closes the practice menu as the close button does, without quitting or leaving
		// HomePage.
		game.Do("click PracticeButton", "key escape");
		Assert.False(PracticePageController.sharedInstance().isPracticeUIShown);
		Assert.Equal(100f, menu.practiceMenu.transform.localPosition.y);
		Assert.False(EngineHost.QuitRequested);
		Assert.Equal("HomePage", EngineHost.CurrentScene);
	}
}
