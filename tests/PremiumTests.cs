/*
 * Exercises the parental gate's lockout, purchase and restore through VirtualStore with Paid
 * toggled, trial play with its two fixed skills, premium skill selection by drag and drop with
 * each skill's effect in battle, and the custom battle setup. Local helpers find active objects by
 * name, answer a side's question right from its label, and look for an exact `show` line after
 * trimming carriage returns. The premium battle tests first buy premium through BuyPremium.
 */
using System;
using System.Linq;
using Muneris.VirtualStore;
using UnityEngine;
using Xunit;

/// <summary>
/// Premium (parental gate, purchase and restore, trial play, skills) and the customize page.
/// Premium is reached only through the billing stand-in switched to paid by the test itself.
/// </summary>
public class PremiumTests
{
	// Buys premium through the upgrade page with the store switched to paid.
	static void BuyPremium(Session game)
	{
		// Paid must be set before the gate is passed; without it the purchase ends with the
		// failure notice.
		VirtualStore.Paid = true;
		game.Do("wait 3", "click UpgradeButton", "click BuyPremiumButton");
		game.PassGate();
		// Closes the purchase notice before the caller goes on.
		game.Do("click NoticeOkButton");
	}

	static GameObject Find(string name)
	{
		// Unlike Session.Find, only active objects match, and null is returned when none does,
		// which lets Assert.Null check that something is hidden.
		return EngineHost.AllGameObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	}

	// Taps the side's right answer to the shown question.
	static void Answer(Session game, string side)
	{
		// Taps O for a true statement and X for a false one.
		game.Do("click " + side + (Session.IsTrue(game.Label(side + "Question")) ? "O" : "X"));
	}

	static bool Shown(Session game, string line)
	{
		return game.Do("show").Split('\n').Select(l => l.TrimEnd('\r')).Contains(line);
	}

	[Fact]
	public void ParentalGateShakesOnAWrongAnswerAndLocksFor24HoursAtTheLastAllowedFailure()
	{
		Session game = new Session();
		game.Do("wait 3");
		DataHelper.FailedAttempt = 2;   // as left by earlier failures: two attempts remain
		// An answer of -1 is taken as wrong, and the gate question shakes sideways for under a
		// second.
		game.Do("click SettingButton", "click MoreAppsButton", "type GateAnswer -1", "click GateSubmitButton", "wait 0.1");
		Assert.NotEqual(0f, Find("GateQuestion").transform.localPosition.x);   // shaking
		game.Do("wait 1");
		Assert.Equal(0f, Find("GateQuestion").transform.localPosition.x);
		// The wrong answer drops the attempts left from 2 to 1, and the gate asks a new question.
		Assert.Equal(1, DataHelper.FailedAttempt);
		Assert.EndsWith(" = ?", game.Label("GateQuestionText"));   // asked again
		Assert.True(Shown(game, "input GateAnswer: "));

		// A wrong answer with one attempt left locks the gate: the question goes away and the
		// timer counts down from 24 hours, so it starts at 23:59.
		game.Do("type GateAnswer -1", "click GateSubmitButton", "wait 1");
		Assert.Null(game.Label("GateQuestionText"));
		Assert.StartsWith("23:59:", game.Label("GateTimer"));
		game.Do("click GateCloseButton", "click PrivacyButton");
		Assert.Null(game.Label("GateQuestionText"));   // still locked when opened again
		Assert.StartsWith("23:59:", game.Label("GateTimer"));
		Assert.DoesNotContain("event moreapps", game.Do("events"));

		// Once the 24 hours have passed the gate asks again with every attempt back.
		DataHelper.ParentalUnlockTime = DateTime.Now.AddSeconds(-1).ToString();
		// On reopening, the gate finds the unlock time past, clears it and restores the default
		// number of attempts.
		game.Do("wait 0.1", "click GateCloseButton", "click PrivacyButton");
		Assert.Equal(string.Empty, DataHelper.ParentalUnlockTime);
		Assert.Equal(DataHelper.DefaultFailAttemptTimes, DataHelper.FailedAttempt);
		game.PassGate();
		Assert.Contains("event privacypolicy", game.Do("events"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void UnpaidPurchaseShowsTheFailureMessageAndUnlocksNothing()
	{
		Session game = new Session();
		// Without Paid set, the purchase through the gate fails.
		game.Do("wait 3", "click UpgradeButton", "click BuyPremiumButton");
		game.PassGate();
		Assert.Equal("Purchase failed. No payment was made.", game.Label("NoticeMessage"));
		Assert.Contains("event PurchaseFailed", game.Do("events"));

		// An unpaid restore answers no packages either.
		game.Do("click NoticeOkButton", "click SettingButton", "click RestoreButton");
		game.PassGate();
		Assert.False(DataHelper.isPremiumPackageUnlock);
		Assert.DoesNotContain("isPremiumMode=true", game.Do("show"));
		Assert.True(Shown(game, "button RestoreButton"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PaidPurchaseUnlocksPremium()
	{
		Session game = new Session();
		VirtualStore.Paid = true;
		game.Do("wait 3", "click UpgradeButton", "click BuyPremiumButton");
		game.PassGate();
		Assert.Equal("Purchase successful. Premium is unlocked!", game.Label("NoticeMessage"));
		Assert.True(DataHelper.isPremiumPackageUnlock);
		// Premium switches the IAP animator to premium mode, and the restore button is no longer
		// shown.
		Assert.True(Shown(game, "animator HomeIAPUI: isPremiumMode=true isVisible=false"));
		Assert.False(Shown(game, "button RestoreButton"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PaidRestoreUnlocksPremium()
	{
		Session game = new Session();
		VirtualStore.Paid = true;
		game.Do("wait 3", "click SettingButton", "click RestoreButton");
		Assert.False(DataHelper.isPremiumPackageUnlock);   // nothing before the gate is answered
		game.PassGate();
		Assert.Equal("Restore complete. Premium is unlocked!", game.Label("NoticeMessage"));
		Assert.True(DataHelper.isPremiumPackageUnlock);
		Assert.False(Shown(game, "button RestoreButton"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TrialPlayShowsTheTrialSkillsOnACoverThenBattlesWithThemUsableOnceEach()
	{
		Session game = new Session();
		// After 2.5 s the cover shows the descriptions of the two trial skills, and no question is
		// shown yet.
		game.Do("wait 3", "click StartButton", "click TwoPlayerButton", "click Level1Button", "click TrialPlayButton", "wait 2.5");
		Assert.Equal("Swap O/X", game.Label("BlueCloud1Title"));   // the first trial pair: swap O/X and mirror
		Assert.Equal("Mirror", game.Label("RedCloud2Title"));
		Assert.True(Shown(game, "button CoverObject"));
		Assert.Null(game.Label("BlueQuestion"));

		// Tapping the cover hides the descriptions, and the question comes in after about 5 s.
		game.Do("click CoverObject", "wait 0.1");
		Assert.Null(game.Label("BlueCloud1Title"));
		game.Do("wait 5");
		Assert.NotNull(game.Label("BlueQuestion"));
		Assert.Null(game.Label("BlueCloud1Title"));   // the descriptions and the cover stay away
		Assert.False(Shown(game, "button CoverObject"));
		Assert.True(Shown(game, "button BlueSwapOX"));
		Assert.False(Shown(game, "button BlueShield"));   // only the two trial skills

		// Blue's swap moves Red's O from -150 to 150, and Red's mirror gives Blue's question a
		// negative x scale. A used skill's button shows " (off)".
		game.Do("click BlueSwapOX", "click RedReflectQuestion", "wait 0.5");
		Assert.Equal(150f, Find("RedO").transform.localPosition.x);   // Red's O and X swapped
		Assert.True(Find("BlueQuestion").transform.localScale.x < 0);   // Blue's question mirrored
		Assert.True(Shown(game, "button BlueSwapOX (off)"));
		Assert.True(Shown(game, "button BlueReflectQuestion"));
		Answer(game, "Red");
		// Tapping Blue's used swap again does nothing, so Red's O is back at -150 once the effect
		// has worn off.
		game.Do("wait 2", "click BlueSwapOX", "wait 11");
		Assert.Equal(-150f, Find("RedO").transform.localPosition.x);   // used once: not swapped again
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PremiumSkillSelectionByDragAndDropThenEachSkillInBattle()
	{
		Session game = new Session();
		BuyPremium(game);
		game.Do("click StartButton", "click TwoPlayerButton", "click Level1Button", "wait 1");
		// The first `show` line is the scene name, and skill selection opens after a second.
		Assert.Equal("PlayScreen", game.Do("show").Split('\n')[0].Trim());
		// Confirm stays off until all three slots are filled.
		Assert.True(Shown(game, "button RedConfirm (off)"));
		game.Do("drag RedShield RedSlot1", "drag RedSwapOX RedSlot2", "drag RedCrackScreen RedSlot3");
		Assert.Equal("RedSlot1", Find("RedShield").transform.parent.name);
		Assert.True(Shown(game, "button RedConfirm"));
		// Tapping a slotted skill takes it back out, and confirm turns off again.
		game.Do("click RedShield");   // tapped back out of its slot
		Assert.NotEqual("RedSlot1", Find("RedShield").transform.parent.name);
		Assert.True(Shown(game, "button RedConfirm (off)"));
		game.Do("drag RedShield RedSlot1", "drag BlueReflectQuestion BlueSlot1", "drag BlueAddLife BlueSlot2", "drag BlueShield BlueSlot3");
		game.Do("click RedConfirm", "wait 3");
		// Red has confirmed, but no question comes until Blue confirms too.
		Assert.Null(game.Label("RedQuestion"));   // the battle waits for both sides
		game.Do("click BlueConfirm", "wait 7");
		Assert.NotNull(game.Label("BlueQuestion"));
		Assert.False(Shown(game, "button RedAddLife"));   // only the chosen skills are in battle

		Answer(game, "Red");
		game.Do("wait 2.5", "click BlueAddLife");
		// Add life must raise Blue's count above 9, and the button then shows as used.
		Assert.True(int.Parse(game.Label("BlueLife")) > 9);
		Assert.True(Shown(game, "button BlueAddLife (off)"));

		game.Do("click RedSwapOX", "click RedCrackScreen", "click BlueReflectQuestion", "wait 0.5");
		// Red's swap acts on Blue's buttons only, the crack covers only Blue's screen, and Blue's
		// mirror flips only Red's question.
		Assert.Equal(150f, Find("BlueO").transform.localPosition.x);
		Assert.Equal(-150f, Find("RedO").transform.localPosition.x);
		Assert.NotNull(Find("BlueCrackedScreen"));
		Assert.Null(Find("RedCrackedScreen"));
		Assert.True(Find("RedQuestion").transform.localScale.x < 0);
		Assert.True(Find("BlueQuestion").transform.localScale.x > 0);

		game.Do("click RedShield");
		Answer(game, "Blue");
		// Fifteen 0.1-second polls gather the `show` output while the shield is hit, so its sound
		// line is caught.
		string shown = string.Concat(Enumerable.Range(0, 15).Select(k => game.Do("wait 0.1", "show")));
		Assert.Equal("10", game.Label("RedLife"));   // the shield took the hit
		Assert.Contains("sound skillUse_Shield_2", shown);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CustomBattleUsesOnlyTheChosenOperationsAndThatManyLives()
	{
		Session game = new Session();
		BuyPremium(game);
		game.Do("click StartButton", "click TwoPlayerButton", "click CustomizeButton");
		Assert.True(Shown(game, "button CustomStartButton (off)"));
		// Each operation button toggles, and start stays off while none is chosen.
		game.Do("click Addition");
		Assert.True(Shown(game, "button CustomStartButton"));
		game.Do("click Addition");
		Assert.True(Shown(game, "button CustomStartButton (off)"));
		game.Do("click Multiplication", "click Division", "slide QuestionSlider 0.25");
		// Slider position 0.25 must show a count of 15 questions.
		Assert.Equal("15", game.Label("QuestionCount"));
		game.Do("click CustomStartButton", "wait 1",
			"drag RedShield RedSlot1", "drag RedSwapOX RedSlot2", "drag RedCrackScreen RedSlot3",
			"drag BlueShield BlueSlot1", "drag BlueSwapOX BlueSlot2", "drag BlueCrackScreen BlueSlot3",
			"click RedConfirm", "click BlueConfirm", "wait 7");
		// Red starts with as many lives as there are questions.
		Assert.Equal("15", game.Label("RedLife"));
		// Fifteen right answers 2.5 s apart take Red from 15 lives to 0, and each question may
		// only use × or ÷.
		for (int i = 0; i < 15; i++)
		{
			string question = game.Label("BlueQuestion");
			Assert.True(question.Contains('×') || question.Contains('÷'), question);
			Answer(game, "Blue");
			game.Do("wait 2.5");
		}
		game.Do("wait 6");
		Assert.Equal("0", game.Label("RedLife"));
		Assert.Equal("You win!", game.Label("BlueResultTitle"));
		Assert.Empty(EngineHost.Exceptions);
	}
}
