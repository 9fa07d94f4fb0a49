/*
 * Tests for the puzzle Board: loading a level, moving lines, splitting them at grid dots, and
 * matching them against an answer. Each test builds its board through Load, which pairs every dot
 * and line with a pooled view before FindDotLinkLine runs. Each test then compares line sets
 * through Lines.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardTests
{
	/// <summary>A board loaded from the level, with its dot and line views made from the pooled prefabs as the puzzle makes them.</summary>
	static Board Load(Data.Level level)
	{
		// Resets shared World state so pooled views and earlier boards don't carry over between
		// tests.
		World.Fresh();
		var board = new Board();
		board.LoadLevel(level);
		Transform parent = new GameObject("board").transform;
		foreach (Dot dot in board.dotArray)
		{
			dot.dotObject = DotObject.GetOrCreateItem("dot", parent);
			dot.dotObject.dot = dot;
			dot.fixedDotObject = DotObject.GetOrCreateItem("fixed", parent);
			dot.fixedDotObject.dot = dot;
		}
		foreach (Line line in board.allLineList)
		{
			line.lineObject = LineObject.GetOrCreateItem("line", parent);
			line.lineObject.line = line;
		}
		board.FindDotLinkLine();
		return board;
	}

	/// <summary>
	/// Writes each line as its two dot names in sorted order, then sorts the lines, so direction
	/// and list order don't matter; a line from 1,1 to 0,0 reads "0,0-1,1".
	/// </summary>
	static string Lines(IEnumerable<Line> lines)
	{
		return string.Join(" ", lines.Select(l => string.Join("-", new[] { l.dot1.ToString(), l.dot2.ToString() }.OrderBy(s => s))).OrderBy(s => s));
	}

	[Fact]
	public void LoadLevelBuildsTheGridAndTheStartLinesFromFlatIndices()
	{
		// Width 3 and height 2 give a 2-row, 3-column array, and flat index i becomes dot (i % 3,
		// i / 3): 0, 4 and 5 become 0,0, 1,1 and 2,1, so the shared middle dot holds both lines.
		Board board = Load(World.Level(3, 2, new[] { new[] { 0, 4, 5 } }));

		Assert.Equal(2, board.dotArray.GetLength(0));
		Assert.Equal(3, board.dotArray.GetLength(1));
		Assert.Equal("2,1", board[2, 1].ToString());
		Assert.Equal("0,0-1,1 1,1-2,1", Lines(board.allLineList));
		Assert.Equal(2, board[1, 1].connectedLineList.Count);
		Assert.Same(board[1, 1], board.allLineList[0].dot2);
	}

	[Fact]
	public void NewStepMovesTheLineEndsOnTheReleasedDotToTheTargetAndRelinks()
	{
		Board board = Load(World.Level(3, 3, new[] { new[] { 0, 1, 2 } }));

		// Every line end that sat on 1,0 now sits on 1,1, leaving 1,0 with no lines.
		board.NewStep(board[1, 1], board[1, 0]);

		Assert.Equal("0,0-1,1 1,1-2,0", Lines(board.allLineList));
		Assert.Empty(board[1, 0].connectedLineList);
		Assert.Equal(2, board[1, 1].connectedLineList.Count);
	}

	[Fact]
	public void StepReplacesTheLineAndSplitsNewLinesAtDotsTheyPassOver()
	{
		Board board = Load(World.Level(3, 3, new[] { new[] { 0, 1 }, new[] { 4, 6 } }));
		Line dragged = board.FindLine(0, 0, 1, 0);

		bool done = board.Step(dragged, board[2, 2], out List<Line> removed, out List<Line> created, out _, out _);

		Assert.True(done);
		Assert.Equal("0,0-1,1 0,2-1,1 1,0-2,2 1,1-2,2", Lines(board.allLineList));
		Assert.Equal(new[] { dragged }, removed);
		Assert.Equal(3, created.Count);
	}

	[Fact]
	public void StepRefusesAMoveWhoseNewLinesCrossAnotherLine()
	{
		Board board = Load(World.Level(3, 3, new[] { new[] { 0, 2 }, new[] { 3, 5 } }));
		Line dragged = board.FindLine(0, 0, 2, 0);

		// Both new lines to 1,2 would cross the line at row 1, so the step is refused and the
		// board is left as it was.
		Assert.False(board.Step(dragged, board[1, 2], out _, out _, out _, out _));
		Assert.Equal("0,0-2,0 0,1-2,1", Lines(board.allLineList));
		Assert.Equal(new List<int> { 1, 2 }, board.VirtualStep(dragged, board[1, 2]));
		Assert.True(board.IsImpossibleToStep(dragged, new Line(board[0, 0], board[1, 2], board), new Line(board[2, 0], board[1, 2], board), out List<Line> failed));
		Assert.NotEmpty(failed);
		Assert.DoesNotContain(2, board.VirtualStep(dragged, board[2, 2]));
	}

	[Fact]
	public void LinesSplitAtTheGridDotsTheyPassOver()
	{
		Board board = Load(World.Level(3, 3, new[] { new[] { 0, 8 }, new[] { 6, 7 } }));
		Line diagonal = board.FindLine(0, 0, 2, 2);

		// Without the flag only interior dots are returned; with it the two ends are included.
		Assert.Equal(new[] { "1,1" }, diagonal.SplitToDot(board).Select(d => d.ToString()));
		Assert.Equal(new[] { "0,0", "1,1", "2,2" }, diagonal.SplitToDot(board, true).Select(d => d.ToString()));
		Assert.Equal("0,0-1,1 1,1-2,2", Lines(diagonal.SplitToLine(board, true)));
		Assert.True(diagonal.SplitToLine(board, new List<Dot> { board[1, 1] }, out List<Line> parts));
		Assert.Equal(2, parts.Count);
		// A cut at 0,1 fails because that dot doesn't lie on the diagonal.
		Assert.False(diagonal.SplitToLine(board, new List<Dot> { board[0, 1] }, out _));

		List<Line> split = board.LoadAllSplitLineList();
		Assert.Equal("0,0-1,1 0,2-1,2 1,1-2,2", Lines(split));
		Assert.All(split, l => Assert.Equal(1, l.ColorIndex));
	}

	[Fact]
	public void MatchingComparesLinesInEitherDirectionAndByCount()
	{
		// The answer path 4,1,0 is the start path reversed, so the lines match in either
		// direction.
		Board board = Load(World.Level(3, 3, new[] { new[] { 0, 1, 4 } }, new[] { new[] { 4, 1, 0 } }));
		List<Line> answer = board.DrawAnswerLine(board.loadedLevel);

		Assert.True(board.IsMatchCompletely(answer));
		// A matching subset isn't enough; the line count must match too.
		Assert.False(board.IsMatchCompletely(answer.Take(1).ToList()));
		answer[1] = new Line(board[1, 0], board[2, 0], board);
		Assert.False(board.IsMatchCompletely(answer));

		Board same = Load(World.Level(3, 3, new[] { new[] { 2 } }, new[] { new[] { 0, 1, 4 } }));
		Board other = Load(World.Level(3, 3, new[] { new[] { 2 } }, new[] { new[] { 0, 2 } }));
		Assert.True(board.IsMatchAnswer(same));
		Assert.False(board.IsMatchAnswer(other));
	}

	[Fact]
	public void ReverseStepInEditorMergesTwoLinesThatShareAnEnd()
	{
		Board board = Load(World.Level(3, 3, new[] { new[] { 0, 4, 2 } }));

		// 0,0-1,1 and 1,1-2,0 merge into 0,0-2,0, and the hint records the shared dot 4 as the
		// destination and the outer ends 0 and 2 as sources.
		Assert.True(board.ReverseStepInEditor(board.allLineList[0], board.allLineList[1], out Data.HintData hint));
		Assert.Equal("0,0-2,0", Lines(board.allLineList));
		Assert.Equal(4, hint.dstDotIndex);
		Assert.Equal(new[] { 0, 2 }, new[] { hint.srcDotIndex1, hint.srcDotIndex2 }.OrderBy(i => i));

		Board straight = Load(World.Level(3, 3, new[] { new[] { 0, 1, 2 } }));
		// Lines along one straight row aren't merged, and both lines are kept.
		Assert.False(straight.ReverseStepInEditor(straight.allLineList[0], straight.allLineList[1], out _));
		Assert.Equal(2, straight.allLineList.Count);
	}
}
