using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The two-player battle, played through the host from the home screen.
public class BattleTests
{
	// Home -> battle menu -> level 1 -> free (or trial) play; by default waits through the countdown.
	static Session StartBattle(string play = "FreePlayButton", string wait = "wait 7")
	{
		Session game = new Session();
		game.Do("wait 3", "click StartButton", "click TwoPlayerButton", "click Level1Button", "click " + play, wait);
		return game;
	}

	// Home -> battle menu -> level 1 -> trial play with the trial skill pair after setNo, past the descriptions.
	static Session StartTrialBattle(int setNo)
	{
		Session game = new Session();
		game.Do("wait 3");
		PlayerPrefs.SetInt("TRIALPLAY_TrialSkillSetNo", setNo);
		game.Do("click StartButton", "click TwoPlayerButton", "click Level1Button", "click TrialPlayButton", "wait 4",
			"click CoverObject", "wait 2", "click CoverObject", "wait 5");   // the second tap: the known start-effect replay
		return game;
	}

	// One side answers the shown question, right or wrong, then the next question comes in.
	static void Answer(Session game, string side, bool right)
	{
		bool isTrue = Session.IsTrue(game.Label(side + "Question"));
		game.Do("click " + side + (isTrue == right ? "O" : "X"), "wait 1.5");
	}

	// Red scores redScores times, then Blue scores until Red has no lives left; waits for the end screen.
	static void PlayToTheEnd(Session game, int redScores)
	{
		for (int i = 0; i < redScores; i++)
			Answer(game, "Red", true);
		for (int i = 0; i < 10; i++)
			Answer(game, "Blue", true);
		game.Do("wait 6");
	}

	static int Count(string show, string line)
	{
		return show.Split('\n').Count(l => l.TrimEnd('\r') == line || l.StartsWith(line + ":"));
	}

	[Fact]
	public void PauseButtonAndLosingFocusPauseTheBattleAndContinueResumesIt()
	{
		Session game = StartBattle();
		Assert.Equal(GameController.GameState.Playing, GameController.sharedInstance().currentGameState);

		foreach (string pause in new[] { "click PauseButton", "focus off" })
		{
			game.Do(pause);
			float time = GameController.sharedInstance().gameTime;
			Assert.Contains("button ContinueButton", game.Do("wait 2", "show"));
			Assert.Equal(GameController.GameState.Pause, GameController.sharedInstance().currentGameState);
			Assert.Equal(time, GameController.sharedInstance().gameTime);

			game.Do("focus on", "click ContinueButton", "wait 1");
			Assert.DoesNotContain("ContinueButton", game.Do("show"));
			Assert.Equal(GameController.GameState.Playing, GameController.sharedInstance().currentGameState);
			Assert.True(GameController.sharedInstance().gameTime > time);
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PausingDuringTheCountdownAndContinuingStartsTheBattleOnce()
	{
		Session game = StartBattle(wait: "wait 3");
		Assert.NotNull(game.Label("RedCountdown"));
		game.Do("click PauseButton", "click ContinueButton", "wait 5");
		Assert.NotNull(game.Label("RedQuestion"));
		Assert.Null(game.Label("RedCountdown"));   // no second countdown over the started battle
	}

	[Fact]
	public void AWrongAnswerLocksOnlyThatPanelForPanelLockDuration()
	{
		Session game = StartBattle();
		Answer(game, "Blue", false);
		string locked = game.Do("show");
		Assert.Contains("button BlueO (off)", locked);
		Assert.Contains("button BlueX (off)", locked);
		Assert.Contains("button RedO\n", locked.Replace("\r", ""));
		Assert.Equal("10", game.Label("RedLife"));

		float lockTime = InGameSettings.sharedInstance().panelLockDuration;
		Assert.Contains("button BlueO (off)", game.Do("wait " + (lockTime - 1.5f - 0.2f), "show"));
		string unlocked = game.Do("wait 0.4", "show").Replace("\r", "");
		Assert.Contains("button BlueO\n", unlocked);
		Assert.Contains("button BlueX\n", unlocked);
		Assert.Empty(EngineHost.Exceptions);
	}

	// A full recovery meter (three correct answers) gives back the used skills; the trial pair
	// SwapOX + AddLife (set 2) lets the returned AddLife give lives back a second time.
	[Fact]
	public void AFullRecoveryMeterGivesBackTheUsedAddLifeSoLivesComeBackAgain()
	{
		Session game = StartTrialBattle(1);
		InGamePlayerProfile blue = BattleController.sharedInstance().blueProfile;

		for (int i = 0; i < 3; i++)
			Answer(game, "Red", true);
		Assert.Equal(7, blue.currentlife);
		game.Do("click BlueAddLife");
		int afterFirst = blue.currentlife;
		Assert.True(afterFirst > 7);
		Assert.Contains("button BlueAddLife (off)", game.Do("show"));

		for (int i = 0; i < 3; i++)
			Answer(game, "Blue", true);
		Assert.Contains("button BlueAddLife\n", game.Do("show").Replace("\r", ""));

		Answer(game, "Red", true);
		int before = blue.currentlife;
		game.Do("click BlueAddLife");
		Assert.True(blue.currentlife > before);
		Assert.Equal(2, blue.totalRecoveryUsed);
		Assert.Empty(EngineHost.Exceptions);
	}

	// A life given back while the bar still falls from the last hit ends at the starting life, on the label and the bar.
	[Fact]
	public void ALifeRecoveredWhileTheBarStillFallsStopsAtTheStartingLife()
	{
		Session game = StartBattle();
		game.Do(Session.IsTrue(game.Label("RedQuestion")) ? "click RedO" : "click RedX", "wait 0.5");
		Assert.Equal("9", game.Label("BlueLife"));
		BattleController.OnPlayerRecovered(GameController.playerEnum.Blue, 3);   // AddLife's largest amount
		game.Do("wait 2");
		Assert.Equal("10", game.Label("BlueLife"));
		Assert.Equal(1f, Session.Find("BlueLifeBar").GetComponent<UIProgressBar>().value);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Trial pair 0 is SwapOX and ReflectQuestion; a full recovery meter gives SwapOX back for another cast.
	[Fact]
	public void SwapOXCastAgainWhileItRunsSwapsBackAtItsEndAndLaterCastsSwapAgain()
	{
		Session game = StartTrialBattle(-1);
		Transform blueO = Session.Find("BlueO").transform;
		Vector3 home = blueO.localPosition;
		for (int cast = 0; cast < 3; cast++)
		{
			game.Do("click RedSwapOX");
			Assert.NotEqual(home, blueO.localPosition);
			for (int i = 0; i < 3; i++)
				Answer(game, "Red", true);   // SwapOX comes back before the cast's 10 s are over
			if (cast == 1)
			{
				game.Do("wait 11");
				Assert.Equal(home, blueO.localPosition);
			}
		}
		game.Do("wait 11");
		Assert.Equal(home, blueO.localPosition);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Three right answers in a row play a taunt, which ducks the effects for a while; losing focus later still silences every sound.
	[Fact]
	public void AfterATauntLosingFocusStillFadesEverySoundOut()
	{
		Session game = StartBattle();
		for (int i = 0; i < 3; i++)
			Answer(game, "Red", true);
		game.Do("wait 3", "focus off", "wait 2");
		Assert.All(SoundController.sharedInstance().GetComponents<AudioSource>(), source => Assert.Equal(0f, source.volume, 2));
	}

	// A question file that ends with a newline gives no empty question.
	[Fact]
	public void AQuestionFileEndingWithANewlineStillAsksOnlyItsQuestions()
	{
		string file = Path.Combine(System.AppContext.BaseDirectory, "Resources", "MathWarLevel1.txt");
		string saved = File.ReadAllText(file);
		File.WriteAllText(file, saved.Split('\n')[0] + "\n");
		try
		{
			Session game = StartBattle();
			Answer(game, "Red", true);
			Answer(game, "Red", true);
			Assert.Equal("8", game.Label("BlueLife"));
			Assert.Empty(EngineHost.Exceptions);
		}
		finally
		{
			File.WriteAllText(file, saved);
		}
	}

	[Fact]
	public void EndScreenReportAndStatisticsShowOneRowPerQuestionWithEachSidesAnswer()
	{
		Session game = StartBattle();
		Answer(game, "Red", false);
		PlayToTheEnd(game, 0);

		string end = game.Do("show");
		Assert.Contains("label BlueResultTitle: You win!", end);
		Assert.Equal(10, Count(end, "label RowQuestion"));
		Assert.Equal(10, Count(end, "label RowBlueCorrect"));
		Assert.Equal(1, Count(end, "label RowRedWrong"));
		Assert.Equal(0, Count(end, "label RowRedCorrect") + Count(end, "label RowBlueWrong"));

		game.Do("click ReportButton");
		Assert.Equal("10", game.Label("ReportBlueCorrect"));
		Assert.Equal("0", game.Label("ReportBlueWrong"));
		Assert.Equal("0", game.Label("ReportRedCorrect"));
		Assert.Equal("1", game.Label("ReportRedWrong"));
		game.Do("click CloseReportButton");
		Assert.Null(game.Label("ReportBlueCorrect"));

		Transform statistics = ((PlaySceneGameEnd)Object.FindObjectsOfType(typeof(PlaySceneGameEnd))[0]).statisticUIControl;
		game.Do("click StatisticsButton", "wait 1");
		Assert.Equal(Vector3.zero, statistics.localPosition);
		game.Do("click CloseStatisticsButton", "wait 1");
		Assert.Equal(Vector3.right, statistics.localPosition);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void PlayAgainStartsANewBattle(bool fromEndScreen)
	{
		Session game = StartBattle();
		GameController first = GameController.sharedInstance();
		if (fromEndScreen)
			PlayToTheEnd(game, 0);
		else
			Answer(game, "Red", true);
		Assert.NotEqual(("10", "10"), (game.Label("RedLife"), game.Label("BlueLife")));

		game.Do(fromEndScreen ? "click PlayAgainButton" : "click PauseButton", fromEndScreen ? "wait 0" : "click PausePlayAgainButton",
			"click FreePlayButton", "wait 8");
		Assert.NotSame(first, GameController.sharedInstance());
		Assert.Equal(GameController.GameState.Playing, GameController.sharedInstance().currentGameState);
		Assert.Equal("10", game.Label("RedLife"));
		Assert.Equal("10", game.Label("BlueLife"));
		Assert.NotNull(game.Label("BlueQuestion"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Theory]
	[InlineData("click HomeButton")]
	[InlineData("click PauseHomeButton")]
	public void BackHomeFromTheEndScreenAndThePauseView(string home)
	{
		Session game = StartBattle();
		if (home == "click HomeButton")
			PlayToTheEnd(game, 0);
		else
			game.Do("click PauseButton");

		string shown = game.Do(home, "wait 2", "show");
		Assert.StartsWith("HomePage", shown);
		Assert.Contains("sound bgm_home", shown);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Rate us follows a close game (loser's score / winner's > rateusPromoteRatio 0.6) in which both
	// sides scored, at most twice (RatingDialogDisplayTime).
	[Theory]
	[InlineData(9, 0, true)]
	[InlineData(5, 0, false)]
	[InlineData(0, 0, false)]
	[InlineData(9, 2, false)]
	public void RateUsPopupFollowsOnlyACloseGameInWhichBothSidesScored(int redScores, int shownBefore, bool expected)
	{
		Session game = StartBattle();
		DataHelper.RatingDialogDisplayTime = shownBefore;
		PlayToTheEnd(game, redScores);

		string end = game.Do("show");
		Assert.Contains("label BlueResultTitle: You win!", end);
		Assert.Equal(expected, end.Contains("button NoticeRateButton"));
		Assert.Equal(shownBefore + (expected ? 1 : 0), DataHelper.RatingDialogDisplayTime);
		if (expected)
			Assert.DoesNotContain("NoticeRateButton", game.Do("click NoticeCancelButton", "wait 1", "show"));
		Assert.Empty(EngineHost.Exceptions);
	}
}
