using Xunit;

public class LineTests
{
	static readonly Board Grid = NewGrid();

	static Board NewGrid()
	{
		var board = new Board();
		board.LoadLevel(World.Level(4, 4, new int[0][]));
		return board;
	}

	static Line L(int x1, int y1, int x2, int y2)
	{
		return new Line(Grid[x1, y1], Grid[x2, y2], Grid);
	}

	[Theory]
	[InlineData(0, 0, 2, 2, 0, 2, 2, 0, true)]   // crossing inside both
	[InlineData(0, 0, 2, 0, 2, 0, 2, 2, false)]  // touching only at an end
	[InlineData(0, 0, 2, 0, 1, 0, 1, 2, false)]  // an end on the other's middle
	[InlineData(0, 0, 2, 0, 1, 0, 3, 0, true)]   // collinear overlap, horizontal
	[InlineData(1, 0, 1, 3, 1, 1, 1, 2, true)]   // collinear, one inside the other, vertical
	[InlineData(0, 0, 2, 2, 1, 1, 3, 3, true)]   // collinear overlap, diagonal
	[InlineData(0, 0, 1, 0, 1, 0, 3, 0, false)]  // collinear, meeting at an end
	[InlineData(0, 0, 2, 0, 0, 1, 2, 1, false)]  // parallel
	[InlineData(0, 0, 1, 0, 2, 0, 3, 0, false)]  // same line, apart
	[InlineData(0, 0, 1, 1, 3, 0, 3, 2, false)]  // apart, not parallel
	public void IsAcrossOrContains(int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4, bool expected)
	{
		Assert.Equal(expected, Line.IsAcrossOrContains(L(x1, y1, x2, y2), L(x3, y3, x4, y4)));
		Assert.Equal(expected, L(x3, y3, x4, y4).IsAcrossOrContains(Grid, L(x1, y1, x2, y2)));
	}
}
