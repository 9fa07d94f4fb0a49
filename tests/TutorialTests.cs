/*
 * Plays the first-start tutorial through host commands: the taught move, the clear popup, the move
 * to level 2, skipping through the exit popup, and beginning it again from settings or the play
 * button. Where the tutorial ends depends on where it was begun: the play scene after a first
 * start or the play button, the main scene after settings.
 */
using Xunit;

public class TutorialTests
{
	/// <summary>
	/// Looked up on each use, so after a restart it reads the level from the reloaded data.
	/// </summary>
	static Data.Level NewBornFirst { get { return DataContainer<Data.Root>.Data.FindLevel("NewBorn", 0); } }

	[Fact]
	public void AFirstStartTeachesTheFirstMoveThenPlaysOn()
	{
		World.Start();
		string entered = World.Run("wait 2", "show");
		Assert.Contains("BasicTutorialScene/lblMessage: Move the Dot!", entered);
		Assert.Contains("lines: 0,0-1,1 1,1-2,2", entered);

		// Only the taught target, (0,1), takes a dot.
		Assert.Contains("lines: 0,0-1,1 1,1-2,2", World.Run("drag 2,2 1,0", "drag 0,0 1,0", "show"));

		// The wait lets the clear popup appear before show.
		string cleared = World.Run("drag 0,0 0,1", "wait 3", "show");
		Assert.Contains("popups: ClearPopup", cleared);
		Assert.Contains("ClearPopup/ClearPopup shows objTutorialStyleList", cleared);

		string next = World.Run("press HandleOnClickNextButton", "wait 2", "show");
		Assert.Contains("scene: PlayScene", next);
		Assert.Contains("PlayScene/lblLevelText: Level 2", next);
		Assert.Contains("lines: 1,3-3,3 0,0-1,1", next);
		// Leaving a play scene plays the main music and entering one the play music: the tutorial
		// (a play scene) has left before the play scene entered.
		Assert.Equal("2_play scene", BMSoundHelper.CurrentBGM);
		Assert.True(NewBornFirst.record.isCleared);
		// These static values persist the tutorial's end state for the checks below.
		Assert.Equal(-2, BasicTutorialSceneHandler.LastStep);
		Assert.True(BasicTutorialSceneHandler.IsExecuted);

		World.Restart();
		Assert.True(NewBornFirst.record.isCleared);
		// Clearing the tutorial level opened NewBorn's next level, and the restart reads both
		// back.
		Assert.False(DataContainer<Data.Root>.Data.FindLevel("NewBorn", 1).record.isLocked);
		Assert.Contains("scene: MainScene", World.Run("show"));
	}

	[Fact]
	public void SkippingAsksFirstThenEndsTheTutorialTheSameWay()
	{
		World.Start();
		World.Run("wait 2");

		Assert.Contains("popups: ExitPopup", World.Run("back", "show"));
		World.Run("press HandleOnClickCancelButton");
		Assert.Contains("scene: BasicTutorialScene", World.Run("show"));
		// Cancelling the exit popup leaves the tutorial running and its level uncleared.
		Assert.False(NewBornFirst.record.isCleared);

		Assert.Contains("popups: ExitPopup", World.Run("press HandleOnClickSkipTutorialButton", "show"));
		string skipped = World.Run("press HandleOnClickOkButton", "wait 2", "show");
		Assert.Contains("scene: PlayScene", skipped);
		// Skipping marks the level cleared just as finishing does.
		Assert.True(NewBornFirst.record.isCleared);
		Assert.True(BasicTutorialSceneHandler.IsExecuted);
	}

	[Fact]
	public void TheTutorialBeginsAgainFromSettingsAndReturnsWhereItWasBegun()
	{
		World.Start();
		// The first start's tutorial is skipped through the back key and OK, so the level is
		// cleared and the restart goes to the main scene.
		World.Run("wait 2", "back", "press HandleOnClickOkButton", "wait 2");
		World.Restart();

		Assert.Contains("scene: BasicTutorialScene", World.Run("press HandleOnClickSettingButton", "press HandleOnClickTutorial", "wait 2", "show"));
		// Begun from settings, finishing leads back to the main scene instead of the play scene.
		Assert.Contains("scene: MainScene", World.Run("drag 0,0 0,1", "wait 3", "press HandleOnClickNextButton", "wait 1", "show"));
	}

	[Fact]
	public void ThePlayButtonBeginsTheTutorialWhileItsLevelIsUncleared()
	{
		World.Start();
		// The restart skips the tutorial entirely, so NewBorn's first level is still uncleared
		// here.
		World.Restart();
		Assert.False(NewBornFirst.record.isCleared);

		Assert.Contains("scene: BasicTutorialScene", World.Run("press HandleOnClickPlayButton", "wait 2", "show"));
		Assert.Contains("scene: PlayScene", World.Run("drag 0,0 0,1", "wait 3", "press HandleOnClickNextButton", "wait 2", "show"));

		World.Restart();
		// Once the level is cleared, the play button goes straight to the play scene.
		Assert.Contains("scene: PlayScene", World.Run("press HandleOnClickPlayButton", "wait 2", "show"));
	}
}
