/*
 * Opens a level straight in the play scene and drives it with drags, presses, raw pointer events
 * and waits. It checks the printed lines, popups, coin count, saved records and where the hint
 * pointer sits. Play gives the main scene of a second start, then moves to the play scene the way
 * a level button does. DotAt turns a board coordinate into a dot's world position, so a test can
 * compare it with the hint pointer or feed it to PuzzleEventTrigger. Tests that spend coins first
 * add them with PriveLio.Wallet.Gain.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class PlayTests
{
	/// <summary>The main scene of a player past the first start, then the play scene with the level, as a level button opens it.</summary>
	static PlaySceneHandler Play(string package, int level)
	{
		World.Start();
		World.Restart();
		// Level indices count from zero: Play("NewBorn", 1) shows "Level 2".
		PlaySceneHandler.MoveToPlayScene(GameMode.MODE_NORMAL, package, level);
		// The play scene is fetched only after this wait, once the scene change has run.
		World.Run("wait 2");
		return SingletonMonoBehaviour<UGUIRoot>.Instance.GetPlayScene();
	}

	static Data.Level Level(string package, int level)
	{
		return DataContainer<Data.Root>.Data.FindLevel(package, level);
	}

	static Vector3 DotAt(PlaySceneHandler play, int x, int y)
	{
		// The board is indexed by column then row, matching the "x,y" form of drag commands.
		return play.puzzleCtrl.board[x, y].dotObject.transform.position;
	}

	[Fact]
	public void APlayedLevelShowsItsLinesAndADragOntoAFreeDotMovesTheLineEnd()
	{
		Play("NewBorn", 1);

		string shown = World.Run("show");
		Assert.Contains("scene: PlayScene", shown);
		Assert.Contains("PlayScene/lblLevelText: Level 2", shown);
		Assert.Contains("lines: 1,3-3,3 0,0-1,1", shown);

		Assert.Contains("lines: 1,2-3,3 0,0-1,1", World.Run("drag 1,3 1,2", "show"));
	}

	[Fact]
	public void ADropOnALineEndOrAwayFromTheDotsAndADragOfAFreeDotChangeNothing()
	{
		PlaySceneHandler play = Play("NewBorn", 1);

		// Neither drag changes anything: the first drops onto the end of the other line, and the
		// second starts on a dot no line uses.
		Assert.Contains("lines: 1,3-3,3 0,0-1,1", World.Run("drag 1,3 1,1", "drag 2,2 2,1", "show"));

		// A finger from dot (1,3) let go between four dots, half a cell from each.
		Vector3 start = DotAt(play, 1, 3), between = (DotAt(play, 1, 1) + DotAt(play, 2, 2)) / 2;
		PuzzleEventTrigger trigger = play.puzzleCtrl.eventTrigger;
		// Pointer down one unit to the right of dot (1,3), then dragged to the midpoint and
		// released there.
		var data = new PointerEventData(null) { position = start + new Vector3(1, 0, 0) };
		trigger.OnPointerDown(data);
		data.position = between;
		trigger.OnDrag(data);
		trigger.OnPointerUp(data);

		// The lines are unchanged because the release lands on no dot.
		Assert.Contains("lines: 1,3-3,3 0,0-1,1", World.Run("wait 0.1", "show"));
	}

	[Fact]
	public void TheDragsThatMatchTheAnswerClearTheLevelAndOpenTheNext()
	{
		PlaySceneHandler play = Play("Toddler", 0);

		// The clear effect first grows the board, then the popup opens.
		Assert.Contains("popups: \n", World.Run("drag 1,0 1,2", "drag 0,0 0,1", "drag 2,0 2,1", "wait 1", "show"));
		// While the board is growing, its scale is above 1 and the popup is not open yet.
		Assert.True(play.puzzleCtrl.transform.localScale.x > 1);
		string cleared = World.Run("wait 2", "show");
		Assert.Contains("popups: ClearPopup", cleared);
		Assert.Contains("ClearPopup/lblContent: level 1 clear!", cleared);

		string next = World.Run("press HandleOnClickNextButton", "wait 2", "show");
		Assert.Contains("PlayScene/lblLevelText: Level 2", next);
		Assert.Contains("lines: 0,0-0,1 2,0-2,1", next);

		// After a restart, the saved records show level 0 cleared, level 1 unlocked, and Toddler
		// level 1 as the next one to play.
		World.Restart();
		Assert.True(Level("Toddler", 0).record.isCleared);
		Assert.False(Level("Toddler", 1).record.isLocked);
		LocalDataCenter.NextPlayLevel nextPlay = LocalDataCenter.nextPlayLevel.Load();
		Assert.Equal("Toddler", nextPlay.packageName);
		Assert.Equal(1, nextPlay.levelIndex);
	}

	[Fact]
	public void ATapOnTheCurtainDuringTheClearEffectOpensTheClearPopupAtOnce()
	{
		Play("NewBorn", 1);

		Assert.Contains("popups: ClearPopup", World.Run("drag 1,3 1,2", "drag 0,0 0,1", "wait 0.5", "press HandleOnClickGlobalCurtain", "show"));
		// After the tap, the skip-clear-screen preference reads 0.
		Assert.Equal(0, PlayerPrefsHelper.intValue["key.tutorial.skipclearscreen"]);
	}

	[Fact]
	public void TheClearPopupReplaysTheLevel()
	{
		Play("Toddler", 0);

		string replayed = World.Run("drag 1,0 1,2", "drag 0,0 0,1", "drag 2,0 2,1", "wait 3", "press HandleOnClickReplayButton", "wait 2", "show");
		Assert.Contains("popups: \n", replayed);
		Assert.Contains("PlayScene/lblLevelText: Level 1", replayed);
		Assert.Contains("lines: 0,0-1,0 1,0-2,0", replayed);
	}

	[Fact]
	public void ThePackagesLastLevelLeadsOnToTheNextPackage()
	{
		Play("NewBorn", 1);

		// Level index 1 is NewBorn's last level, so Next goes to the package scene instead of
		// another level.
		Assert.Contains("popups: ClearPopup", World.Run("drag 1,3 1,2", "drag 0,0 0,1", "wait 3", "show"));
		Assert.Contains("scene: PackageScene", World.Run("press HandleOnClickNextButton", "wait 2", "show"));
		Assert.Equal("Toddler", LocalDataCenter.nextPlayLevel.Load().packageName);
		// Reads levelIndex from nextPlayLevel itself, after Load on the line above.
		Assert.Equal(0, LocalDataCenter.nextPlayLevel.levelIndex);

		// The package scene opens the next package's lock, then its first level.
		string next = World.Run("wait 5", "show");
		Assert.Contains("scene: PlayScene", next);
		Assert.Contains("PlayScene/lblLevelText: Level 1", next);
		Assert.Contains("lines: 0,0-1,0 1,0-2,0", next);
	}

	[Fact]
	public void AGiftLevelPaysItsCoinsOnceAndARepeatedClearKeepsTheNextPlayLevel()
	{
		Play("Toddler", 3);
		// Sets the next play level further on (Infant level 2), to check that clearing Toddler
		// level 3 does not move it back.
		LocalDataCenter.nextPlayLevel.SetNextLevel(true, DataContainer<Data.Root>.Data.FindPackage("Infant"), Level("Infant", 2));

		// The first clear of the gift level opens HintPopup and pays 10 coins; the clear popup
		// follows after OK.
		string gift = World.Run("drag 1,2 0,2", "drag 2,1 1,1", "wait 3", "show");
		Assert.Contains("popups: HintPopup", gift);
		Assert.Contains("PlayScene/lblCoinCount: 10", gift);
		Assert.Contains("popups: ClearPopup", World.Run("press HandleOnClickOkButton", "wait 1", "show"));

		World.Run("press HandleOnClickHomeButton", "wait 2");
		PlaySceneHandler.MoveToPlayScene(GameMode.MODE_NORMAL, "Toddler", 3);
		// The second clear goes straight to ClearPopup, the coins stay at 10, and the next play
		// level still points at Infant.
		string again = World.Run("wait 2", "drag 1,2 0,2", "drag 2,1 1,1", "wait 3", "show");
		Assert.Contains("popups: ClearPopup", again);
		Assert.Equal(10, PriveLio.Wallet.GetItemCount("coin"));
		Assert.Equal("Infant", LocalDataCenter.nextPlayLevel.Load().packageName);
	}

	[Fact]
	public void ReplayRestoresTheStartLinesBackLeavesAndTheBackKeyOpensTheSettings()
	{
		Play("NewBorn", 1);

		// Replay brings the moved line back to its start, and the back key then opens the
		// settings.
		Assert.Contains("lines: 1,3-3,3 0,0-1,1", World.Run("drag 1,3 1,2", "press HandleOnClickReplayButton", "wait 2", "show"));
		Assert.Contains("popups: SettingPopup", World.Run("back", "show"));
		// The first back closes the settings, and the back button then leaves for the level scene.
		Assert.Contains("scene: LevelScene", World.Run("back", "wait 1", "press HandleOnClickBackButton", "wait 2", "show"));
	}

	[Fact]
	public void AHintCosts90CoinsAndPointsAtTheNextMoveUntilItIsFollowed()
	{
		PlaySceneHandler play = Play("NewBorn", 1);
		// With no coins, the hint button opens the store instead of a hint.
		Assert.Contains("popups: StorePopup", World.Run("press HandleOnClickHintButton", "show"));
		World.Run("back", "wait 1");

		PriveLio.Wallet.Gain("coin", 100);
		// 100 coins less one hint of 90 leaves 10.
		Assert.Contains("PlayScene/lblCoinCount: 10", World.Run("press HandleOnClickHintButton", "wait 0.3", "show"));
		// Partway through its move, the pointer lies between the first hint's source and target.
		AssertOnTheWay(play.HintPointer.transform.position, DotAt(play, 1, 3), DotAt(play, 1, 2));
		World.Run("wait 1");
		// A second later the pointer has reached the target dot (1,2).
		Assert.Equal(DotAt(play, 1, 2), play.HintPointer.transform.position);

		World.Run("drag 1,3 1,2", "wait 0.1");
		// Following the hinted move sends the pointer on to the next one, from (0,0) to (0,1).
		AssertOnTheWay(play.HintPointer.transform.position, DotAt(play, 0, 0), DotAt(play, 0, 1));
	}

	/// <summary>The hint pointer travels from the source dot and has not reached the target.</summary>
	static void AssertOnTheWay(Vector3 pointer, Vector3 source, Vector3 target)
	{
		// Distances add up to the whole segment, to 3 decimal places, only when the pointer lies
		// on it between the two dots.
		Assert.Equal(Vector3.Distance(source, target), Vector3.Distance(source, pointer) + Vector3.Distance(pointer, target), 3);
		// More than one unit from the target means the pointer has not arrived yet.
		Assert.True(Vector3.Distance(pointer, target) > 1);
	}

	[Fact]
	public void TheMinimapShowsTheAnswer()
	{
		Play("Toddler", 3);

		// The minimap prints the answer's lines, which differ from the level's start.
		Assert.Contains("PlayScene/minimapCtrl lines: 0,3-0,2 0,2-1,1 1,1-3,0", World.Run("show"));
	}

	[Fact]
	public void AHintIsPaidOnlyOnceItsStepsAreOverAndAnotherMoveDropsItsPointer()
	{
		PlaySceneHandler play = Play("Toddler", 0);
		PriveLio.Wallet.Gain("coin", 300);

		// Two presses, the second one after the first pointer's 1.3 seconds, leave 210 of the 300
		// coins: only one charge of 90.
		World.Run("press HandleOnClickHintButton", "wait 1.3", "press HandleOnClickHintButton", "wait 0.1");
		Assert.Equal(210, PriveLio.Wallet.GetItemCount("coin"));

		// The pointed move (dot 1,0 to 1,2), then another (dot 2,0 to 2,2) than the next pointed one (0,0 to 0,1).
		Assert.DoesNotContain("objHintParent", World.Run("drag 1,0 1,2", "drag 2,0 2,2", "wait 0.1", "show"));

		// The next hint starts again from the level's start with the followed move made.
		string again = World.Run("press HandleOnClickHintButton", "wait 1.3", "show");
		// A new hint costs another 90, so 210 becomes 120.
		Assert.Contains("PlayScene/lblCoinCount: 120", again);
		// The board still holds the one followed move, 1,0 to 1,2, and the pointer has moved on to
		// the target of the next hinted move.
		Assert.Contains("lines: 0,0-1,2 1,2-2,0", again);
		Assert.Equal(DotAt(play, 0, 1), play.HintPointer.transform.position);
	}
}
