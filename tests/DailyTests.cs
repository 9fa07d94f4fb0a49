/*
 * Drives the daily puzzle through World's scripted commands and checks the printed scene text,
 * LocalDataCenter.dailyPuzzle and the hint count in PriveLio.Wallet. Each test begins with
 * World.Start then World.Restart, directly or through OpenDailyPopup. StartLines prints the
 * current daily level's start lines, and Solve turns its hint moves into drags that clear it. Both
 * read Current afresh, so after a first clear they follow the second puzzle.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class DailyTests
{
	/// <summary>The main scene of a second start, with the daily popup opened from its button.</summary>
	static string OpenDailyPopup()
	{
		World.Start();
		World.Restart();
		return World.Run("press HandleOnClickDailyPuzzleButton", "show");
	}

	/// <summary>
	/// Read on every use and never cached, so it follows the daily data when the current level
	/// changes between puzzles.
	/// </summary>
	static Data.Level Current { get { return LocalDataCenter.dailyPuzzle.currentLevel; } }

	/// <summary>The current daily level's start lines as the host prints them.</summary>
	static string StartLines()
	{
		Data.Level level = Current;
		// Pairs each point of a start line with the next one. On width 3, drawPointArray [0, 3, 6]
		// yields 0,0-0,1 0,1-0,2, and the pieces of all start lines are joined with spaces.
		return "lines: " + string.Join(" ", level.startPointArray.SelectMany(p =>
			p.drawPointArray.Zip(p.drawPointArray.Skip(1), (a, b) => Dot(level, a) + "-" + Dot(level, b))));
	}

	static string Dot(Data.Level level, int index)
	{
		// Splits a flat index into column and row with integer division: index 5 on width 3 gives
		// 2,1.
		return (index % level.width) + "," + (index / level.width);
	}

	/// <summary>Plays the current daily level's hint moves and waits for the clear.</summary>
	static string Solve(params string[] then)
	{
		Data.Level level = Current;
		// Each hint becomes one drag from its source dot to its target dot, kept in the hint
		// array's order.
		var commands = new List<string>(level.DothintDataArray.Select(h => "drag " + Dot(level, h.scrDotIndex) + " " + Dot(level, h.dstDotIndex)));
		commands.Add("wait 0.5");
		commands.AddRange(then);
		// The returned text comes from this single run, so callers put "show" among the extra
		// commands to see the result.
		return World.Run(commands.ToArray());
	}

	[Fact]
	public void TheDailyPopupPlaysTodaysLevelOfAnUnlockedDifficultyOnEveryStart()
	{
		string popup = OpenDailyPopup();
		Assert.Contains("popups: DailyPuzzlePopup", popup);
		Assert.Contains("DailyPuzzlePopup/lblDifficultyArray: Easy unlocked", popup);
		Assert.Contains("DailyPuzzlePopup/lblDifficultyArray: Normal locked", popup);
		Assert.Contains("DailyPuzzlePopup/lblDifficultyArray: Hard locked", popup);

		// Difficulty 1 is Normal, still locked here, so the press leaves the main scene and the
		// popup in place.
		string locked = World.Run("press HandleOnClickDifficulty 1", "wait 1", "show");
		Assert.Contains("scene: MainScene", locked);
		Assert.Contains("popups: DailyPuzzlePopup", locked);

		string play = World.Run("press HandleOnClickDifficulty 0", "wait 1.2", "show");
		Assert.Contains("scene: PlayScene", play);
		Assert.Contains("PlayScene/lblLevelText: Easy", play);
		// The Easy daily level comes from the Toddler package, as its key prefix shows.
		Assert.StartsWith("packages.Toddler.", Current.key);
		Assert.Contains(StartLines(), play);

		string today = Current.key;
		// Another start and a fresh choice of Easy give the same key, so today's level holds for
		// the day.
		OpenDailyPopup();
		World.Run("press HandleOnClickDifficulty 0", "wait 1.2");
		Assert.Equal(today, Current.key);
	}

	[Fact]
	public void TheDailyButtonsMarkShowsUntilTheButtonIsPressedThatDay()
	{
		World.Start();
		World.Restart();
		Assert.Contains("MainScene shows dailyButtonMark", World.Run("show"));
		Assert.DoesNotContain("dailyButtonMark", World.Run("press HandleOnClickDailyPuzzleButton", "show"));
		World.Restart();
		Assert.DoesNotContain("dailyButtonMark", World.Run("show"));

		// The mark's seen flag is a PlayerPrefs key ending in today's date as yyyy/MM/dd. Deleting
		// it makes the next start show the mark again.
		UnityEngine.PlayerPrefs.DeleteKey("key.newcontent.daily.clicked" + System.DateTime.Now.ToString("yyyy/MM/dd"));
		World.Restart();
		Assert.Contains("MainScene shows dailyButtonMark", World.Run("show"));
	}

	[Fact]
	public void ClearingTodaysPuzzleGrantsAHintAndOffersTheSecondAfterWhichTheRunEnds()
	{
		OpenDailyPopup();
		World.Run("press HandleOnClickDifficulty 0", "wait 1.2");
		int hints = PriveLio.Wallet.GetItemCount("hint");

		string cleared = Solve("show");
		Assert.Contains("popups: DailyPuzzleClearPopup", cleared);
		Assert.Contains("DailyPuzzleClearPopup/lblTitle: Easy clear!", cleared);
		Assert.Equal(hints + 1, PriveLio.Wallet.GetItemCount("hint"));
		Assert.Equal(1, LocalDataCenter.dailyPuzzle.GetClearStatus(0));

		Assert.Contains("popups: DailyPuzzlePlayMorePopup", World.Run("press HandleOnClickOkButton", "show"));
		string second = World.Run("press HandleOnClickPlayMoreButton", "wait 1.2", "show");
		Assert.Contains("scene: PlayScene", second);
		Assert.Contains(StartLines(), second);

		// The second puzzle's OK ends the run: back on the main scene, with Easy marked cleared
		// and no run in progress.
		string end = Solve("press HandleOnClickOkButton", "wait 1.2", "show");
		Assert.Contains("scene: MainScene", end);
		Assert.Contains("popups: DailyPuzzlePopup", end);
		Assert.Contains("DailyPuzzlePopup/lblDifficultyArray: Easy cleared", end);
		Assert.False(LocalDataCenter.dailyPuzzle.IsProgress());
		Assert.Equal(hints + 2, PriveLio.Wallet.GetItemCount("hint"));

		// A cleared difficulty no longer starts a puzzle, so the popup stays.
		Assert.Contains("popups: DailyPuzzlePopup", World.Run("press HandleOnClickDifficulty 0", "wait 1", "show"));
	}

	[Fact]
	public void TheBackButtonOfADailyPuzzleReturnsToTheMainSceneWithTheDailyPopup()
	{
		OpenDailyPopup();
		string back = World.Run("press HandleOnClickDifficulty 0", "wait 2", "press HandleOnClickBackButton", "wait 1", "show");
		Assert.Contains("scene: MainScene", back);
		Assert.Contains("popups: DailyPuzzlePopup", back);
	}

	[Fact]
	public void GoingHomeAfterTheFirstClearKeepsTheSecondPuzzleForTheNextChoice()
	{
		OpenDailyPopup();
		World.Run("press HandleOnClickDifficulty 0", "wait 1.2");
		Solve("press HandleOnClickOkButton");
		// After the first clear and OK, Current already holds the second puzzle.
		string second = Current.key;

		string home = World.Run("press HandleOnClickHomeButton", "wait 1", "show");
		Assert.Contains("scene: MainScene", home);
		// With one of the two puzzles done, Easy still reads unlocked, not cleared.
		Assert.Contains("DailyPuzzlePopup/lblDifficultyArray: Easy unlocked", home);

		World.Run("press HandleOnClickDifficulty 0", "wait 1.2");
		Assert.Equal(second, Current.key);
		Assert.Contains("Easy cleared", Solve("press HandleOnClickOkButton", "wait 1", "show"));
	}

	[Fact]
	public void ADifficultyUnlocksAtItsStarCount()
	{
		World.Start();
		World.Restart();
		Data.Level[] levels = DataContainer<Data.Root>.Data.packageArray.SelectMany(p => p.levelArray).ToArray();
		// Clears only the first three levels across all packages, which leaves Normal locked.
		for (int i = 0; i < levels.Length; i++)
			levels[i].record.isCleared = i < 3;
		Assert.Contains("Normal locked", World.Run("press HandleOnClickDailyPuzzleButton", "show"));

		// A fourth cleared level unlocks Normal, but not Hard.
		levels[3].record.isCleared = true;
		// Closing and reopening the popup makes it show the new lock states.
		string unlocked = World.Run("press HandleOnClickCloseButton", "press HandleOnClickDailyPuzzleButton", "show");
		Assert.Contains("Normal unlocked", unlocked);
		Assert.Contains("Hard locked", unlocked);
		Assert.Contains("PlayScene/lblLevelText: Normal", World.Run("press HandleOnClickDifficulty 1", "wait 1.2", "show"));
	}
}
