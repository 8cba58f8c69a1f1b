/*
 * Covers the records view filled from Record.txt, theme sprites chosen when a scene starts, the
 * language taken from the LANG environment variable with English texts filling gaps, and the S key
 * screenshot. Tests that change process-wide state (LANG, the current directory) restore it in a
 * finally block.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RecordsThemeTests
{
	[Fact]
	public void TheRecordsViewListsUpToFiveLinesOfRecordTxtWithWinAndLoseMarked()
	{
		Session game = new Session();
		// Nothing in the game writes Record.txt: the test puts one in the save folder.
		File.WriteAllText(Path.Combine(game.DataPath, "Record.txt"), string.Join("\n", Enumerable.Range(1, 6).Select(i =>
			"2024-01-0" + i + ",Level " + i + ",Red," + i + ",Blue,10," + (i == 2 ? "True" : "False"))));
		game.Do("wait 3", "click RecordsButton");
		Assert.Equal("2024-01-01", game.Label("Record1Col1"));
		Assert.Equal("10", game.Label("Record1Col6"));
		// A False last field marks the first side LOSE and the second WIN, and True swaps them.
		Assert.Equal("LOSE", game.Label("Record1FirstResult"));
		Assert.Equal("WIN", game.Label("Record1SecondResult"));
		Assert.Equal("WIN", game.Label("Record2FirstResult"));
		Assert.Equal("LOSE", game.Label("Record2SecondResult"));
		Assert.Equal("Level 5", game.Label("Record5Col2"));
		// The sixth line is not shown: the view lists at most five.
		Assert.DoesNotContain("2024-01-06", game.Do("show"));
		game.Do("click RecordsCloseButton");
		Assert.Null(game.Label("Record1Col1"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ThemePiecesTakeTheCurrentThemesSpriteAtStart()
	{
		Session game = new Session();
		game.Do("wait 3");
		Assert.False(Session.Find("XmasOrnament").activeSelf);
		Assert.Equal("home_bg", Session.Find("HomeBackground").GetComponent<UISprite>().spriteName);

		ThemeController.sharedInstance().currentTheme = ThemeController.ThemeStyle.Xmas;
		// Reloading HomePage after the theme changes makes its pieces take the theme's sprites as
		// they start.
		Application.LoadLevel("HomePage");
		game.Do("wait 1");
		Assert.True(Session.Find("XmasOrnament").activeSelf);
		Assert.Equal("home_bg_xmas", Session.Find("HomeBackground").GetComponent<UISprite>().spriteName);
		Assert.Equal("btn_start_xmas", Session.Find("StartButton").GetComponent<UISprite>().spriteName);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Theory]
	[InlineData("fr_FR.UTF-8", LocalizationController.Language.French)]
	[InlineData("zh_CN.UTF-8", LocalizationController.Language.Chinese_S)]
	[InlineData("zh_TW.UTF-8", LocalizationController.Language.Chinese_T)]
	public void TheSystemLanguageIsAskedForAndTheEnglishTextsStandInForMissingOnes(string lang, LocalizationController.Language asked)
	{
		// LANG is saved and restored so later tests run with the original value.
		string saved = Environment.GetEnvironmentVariable("LANG");
		Environment.SetEnvironmentVariable("LANG", lang);
		try
		{
			Session game = new Session();
			game.Do("wait 3", "click PrivacyButton");
			Assert.Equal(asked, LocalizationController.language);
			// These languages have no text of their own for the gate title, so the English one is
			// shown.
			Assert.Equal("Ask your parent", game.Label("GateTitle"));
		}
		finally
		{
			Environment.SetEnvironmentVariable("LANG", saved);
		}
	}

	[Fact]
	public void TheSKeySavesAScreenshotUnderScreenshotInTheDataFolder()
	{
		Session game = new Session();
		// ScreenshotTaker also makes an empty Screenshot folder in the working directory: keep it out of the repo.
		string cwd = Environment.CurrentDirectory;
		// A unique temporary folder serves as the working directory and is deleted afterwards with
		// everything in it.
		string scratch = Path.Combine(Path.GetTempPath(), "mathbattle-cwd-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(scratch);
		Environment.CurrentDirectory = scratch;
		try
		{
			game.Do("wait 3", "key s");
		}
		finally
		{
			Environment.CurrentDirectory = cwd;
			Directory.Delete(scratch, true);
		}
		// Exactly one non-empty PNG must be in the data folder's Screenshot folder.
		string[] shots = Directory.GetFiles(Path.Combine(game.DataPath, "Screenshot"), "Screenshot_*.png");
		Assert.Single(shots);
		Assert.NotEmpty(File.ReadAllBytes(shots[0]));
	}
}
