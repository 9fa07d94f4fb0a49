using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The editor scenes, opened from the main scene of a start in the Unity editor.</summary>
public class EditorTests
{
	/// <summary>A second start (the basic tutorial done on the first), in the editor or on a device.</summary>
	static void MainScene(bool editor)
	{
		World.Start(editor);
		World.Run("wait 2", "drag 0,0 0,1", "wait 3", "press HandleOnClickNextButton");
		World.Restart(editor);
	}

	/// <summary>The level editor with Toddler's level typed into the inspector.</summary>
	static EditSceneHandler LevelEditor(int levelIndex)
	{
		MainScene(editor: true);
		World.Run("press HandleOnClickChangeSceneButton", "wait 1", "set packageName Toddler", "set levelIndex " + levelIndex);
		return (EditSceneHandler)UGUIViewController.currentHandler;
	}

	static Data.Level Toddler(int index)
	{
		return DataContainer<Data.Root>.Data.FindPackage("Toddler").levelArray[index];
	}

	static string Lines(PuzzleCtrl puzzle)
	{
		return string.Join(" ", puzzle.board.allLineList.Select(l => l.dot1 + "-" + l.dot2));
	}

	static string Moves(Data.Level level)
	{
		return string.Join(" ", level.DothintDataArray.Select(h => h.scrDotIndex + ">" + h.dstDotIndex));
	}

	[Fact]
	public void TheMainSceneOpensTheEditorScenesOnlyInTheEditor()
	{
		MainScene(editor: false);
		Assert.Contains("scene: MainScene", World.Run("press HandleOnClickChangeSceneButton", "press HandleOnClickPackageEditScene", "wait 1", "show"));

		World.Restart(editor: true);
		Assert.Contains("scene: EditScene", World.Run("press HandleOnClickChangeSceneButton", "wait 1", "show"));
		World.Restart(editor: true);
		Assert.Contains("scene: PackageEditScene", World.Run("press HandleOnClickPackageEditScene", "wait 1", "show"));
	}

	#region Level editor

	[Fact]
	public void LoadLevelShowsTheStartOnTheBoardAndTheAnswerOnTheMinimap()
	{
		// Toddler 2: start 0-3 and 2-5, answer 4-3 and 1-5 (flat indices on 3x3).
		EditSceneHandler edit = LevelEditor(1);

		Assert.Contains("lines: 0,0-0,1 2,0-2,1", World.Run("show"));
		Assert.Equal("1,1-0,1 1,0-2,1", Lines(edit.minimapCtrl));
	}

	[Fact]
	public void InTheTensATapOnADotAndAnotherDrawsALineInTheSelectedColourAndASecondTapOnTheSameDotCancels()
	{
		EditSceneHandler edit = LevelEditor(1);
		World.Run("set sequence 10");
		edit.editCtrl.SelectColorSetIndex = 3;
		Dot first = edit.editCtrl.board[0, 2];

		World.Run("drag 0,2 0,2", "wait 0.4");
		Assert.Equal(new Vector3(2, 2, 1), first.dotObject.transform.localScale);
		World.Run("drag 0,2 0,2", "wait 0.4");
		Assert.Equal(Vector3.one, first.dotObject.transform.localScale);

		string shown = World.Run("drag 1,1 1,1", "drag 2,2 2,2", "show");

		Assert.Contains("lines: 0,0-0,1 2,0-2,1 1,1-2,2", shown);
		Line drawn = edit.editCtrl.board.allLineList.Last();
		Assert.Equal(3, drawn.ColorIndex);
		Assert.True(drawn.lineObject.gameObject.activeInHierarchy);
	}

	[Fact]
	public void InTheTwentiesMovesPlayAsInTheGameAndWithZeroInputIsIgnored()
	{
		LevelEditor(1);

		Assert.Contains("lines: 0,0-0,1 2,0-2,1", World.Run("drag 0,0 1,1", "drag 1,1 1,1", "drag 2,2 2,2", "show"));

		// The first move after loading moves the line (the loaded lines are linked to their dots).
		Assert.Contains("lines: 1,1-0,1 2,0-2,1", World.Run("set sequence 20", "drag 0,0 1,1", "show"));
		// A drop onto another line's end is refused, with no play scene to tell, and the next move plays.
		Assert.Contains("lines: 1,1-0,1 2,0-2,1", World.Run("drag 2,0 1,1", "show"));
		Assert.Contains("lines: 1,1-0,1 1,0-2,1", World.Run("drag 2,0 1,0", "show"));
	}

	[Fact]
	public void CalculateInitialPointGivesALevelWithoutHintsTheMovesFromItsStartToItsAnswerInACopy()
	{
		EditSceneHandler edit = LevelEditor(1);
		Data.Level level = Toddler(1).Copy();
		level.DothintDataArray = null;

		Data.Level hinted = edit.editCtrl.CalculateInitialPoint(level, 10, out _);

		Assert.Equal("0>4 2>1", Moves(hinted));
		Assert.Equal(Moves(Toddler(1)), Moves(hinted));
		Assert.Null(level.DothintDataArray);
	}

	[Fact]
	public void CalculateInitialPointKeepsGivenHintsAndSendsASwapOfTwoEndsThroughAFreeDot()
	{
		EditSceneHandler edit = LevelEditor(1);
		Assert.Equal(Moves(Toddler(0)), Moves(edit.editCtrl.CalculateInitialPoint(Toddler(0), 10, out _)));

		// On 3x3: 0-2 and 6-8 swap their ends 0 and 6; 3-5 stays, so dot 1 is the first free dot.
		Data.Level swap = World.Level(3, 3, new[] { new[] { 0, 2 }, new[] { 6, 8 }, new[] { 3, 5 } },
			new[] { new[] { 6, 2 }, new[] { 0, 8 }, new[] { 3, 5 } });

		Assert.Equal("6>1 0>6 1>0", Moves(edit.editCtrl.CalculateInitialPoint(swap, 10, out _)));

		// On 2 wide and 3 high: 0-1 and 4-5 swap their ends 0 and 4; the first row is taken, so dot 2 is free.
		Data.Level tall = World.Level(2, 3, new[] { new[] { 0, 1 }, new[] { 4, 5 } }, new[] { new[] { 4, 1 }, new[] { 0, 5 } });
		Assert.Equal("4>2 0>4 2>0", Moves(edit.editCtrl.CalculateInitialPoint(tall, 10, out _)));

		// A chain 0>1, 1>2, 2>5 (onto the end of 3-5) is played from its far end, each move once its target is left.
		Data.Level chain = World.Level(3, 3, new[] { new[] { 0, 6 }, new[] { 1, 7 }, new[] { 2, 8 }, new[] { 3, 5 } },
			new[] { new[] { 1, 6 }, new[] { 2, 7 }, new[] { 5, 8 }, new[] { 3, 5 } });
		Assert.Equal("2>5 1>2 0>1", Moves(edit.editCtrl.CalculateInitialPoint(chain, 10, out _)));
	}

	#endregion

	#region Package editor

	/// <summary>The package editor with the two packages typed into the inspector.</summary>
	static PackageEditSceneHandler PackageEditor(string source, string destination)
	{
		MainScene(editor: true);
		World.Run("press HandleOnClickPackageEditScene", "wait 1", "set sourcePackageName " + source, "set destinationPackageName " + destination, "wait 0.1");
		return (PackageEditSceneHandler)UGUIViewController.currentHandler;
	}

	static string Cells(SnapScrollRect list)
	{
		return string.Join(" ", list.GetComponentsInChildren<PackageEditContainer>().Select(c => c.level.key.Split('.')[1][0] + "" + c.level.levelIndex));
	}

	static string Highlighted(SnapScrollRect list)
	{
		return string.Join(" ", list.GetComponentsInChildren<PackageEditContainer>().Where(c => c.sprBackground.color.a == 1).Select(c => c.level.levelIndex));
	}

	[Fact]
	public void ThePackagesNamedInTheInspectorLoadIntoTheTopAndBottomLists()
	{
		PackageEditSceneHandler editor = PackageEditor("NewBorn", "Toddler");

		string[] numbers = World.Run("show").Split('\n').Where(l => l.StartsWith("PackageEditScene/lblLevelNumber")).ToArray();

		// The top list's two levels, then the bottom list's first three (the fourth is below the screen).
		Assert.Equal(new[] { "0", "1", "0", "1", "2" }, numbers.Select(l => l.Split(": ")[1].Trim()));
		Assert.Equal("N0 N1", Cells(editor.scrollRootSrc));
		Assert.Equal("T0 T1 T2 T3", Cells(editor.scrollRootDst));
	}

	[Fact]
	public void AClickSelectsATopLevelWithShiftARangeWithCommandAToggleAndOnTheBottomPicksTheTarget()
	{
		PackageEditSceneHandler editor = PackageEditor("Toddler", "Infant");

		// Cells 1-4 are the top list (Toddler), 5-8 the bottom one (Infant).
		World.Run("press HandleOnClickLevel@2");
		Assert.Equal("1", Highlighted(editor.scrollRootSrc));
		World.Run("key LeftShift press HandleOnClickLevel@4");
		Assert.Equal("1 2 3", Highlighted(editor.scrollRootSrc));
		World.Run("key LeftCommand press HandleOnClickLevel@3");
		Assert.Equal("1 3", Highlighted(editor.scrollRootSrc));
		World.Run("press HandleOnClickLevel@6", "press HandleOnClickLevel@7");

		Assert.Equal(new[] { Toddler(1), Toddler(3) }, editor.toBeInsertedList);
		Assert.Equal("2", Highlighted(editor.scrollRootDst));
		Assert.Same(DataContainer<Data.Root>.Data.FindPackage("Infant").levelArray[2], editor.insertTarget);
	}

	[Fact]
	public void ShiftMakesARangeOnlyFromOneSelectedLevelAndAPlainClickReplacesTheSelection()
	{
		PackageEditSceneHandler editor = PackageEditor("Toddler", "Infant");

		World.Run("key LeftShift press HandleOnClickLevel@3");
		Assert.Empty(editor.toBeInsertedList);
		World.Run("press HandleOnClickLevel@1", "key LeftCommand press HandleOnClickLevel@2", "key LeftShift press HandleOnClickLevel@4");
		Assert.Equal("0 1", Highlighted(editor.scrollRootSrc));
		World.Run("press HandleOnClickLevel@4");
		Assert.Equal("3", Highlighted(editor.scrollRootSrc));
		Assert.Equal(new[] { Toddler(3) }, editor.toBeInsertedList);
	}

	[Fact]
	public void DownArrowInsertsTheSelectedLevelsBeforeTheTargetRenumbered()
	{
		PackageEditSceneHandler editor = PackageEditor("Toddler", "Infant");

		World.Run("press HandleOnClickLevel@4", "key LeftShift press HandleOnClickLevel@3", "press HandleOnClickLevel@6", "key DownArrow", "wait 0.1");

		Assert.Equal("I0 T1 T2 I3 I4 I5", Cells(editor.scrollRootDst));
		Assert.Equal(new[] { "0", "2", "3", "1", "2", "3" }, editor.dstPackage.levelArray.Select(l => l.key.Split('.')[3]));
		Assert.Empty(editor.toBeInsertedList);
		// The top package keeps its levels numbered in place.
		Assert.Equal("T0 T1 T2 T3", Cells(editor.scrollRootSrc));
	}

	#endregion
}
