using System.Collections.Generic;

/// <summary>
/// The loaded level's answer and its authored moves. A move takes a dot, with every line ending
/// on it, to a free dot (Board.NewStep).
/// </summary>
public class Solution
{
    /// <summary>
    /// The level's moves as hint arrows from the moved dot (both sources) to its target.
    /// </summary>
    public List<Data.HintData> hintDataList = new List<Data.HintData>();

    List<Line> __answerLineList = new List<Line>();
    List<int[]> __startLineList = new List<int[]>();
    int __width;

    /// <summary>
    /// Call after board.LoadLevel(level): the board's lines are taken as the start.
    /// </summary>
    public void LoadLevelByBoard(Board board, Data.Level level)
    {
        Reset();
        __width = board.width;
        __answerLineList = board.DrawAnswerLine(level);
        foreach (Line line in board.allLineList)
            __startLineList.Add(new int[] { Index(line.dot1), Index(line.dot2) });

        if (level.DothintDataArray == null)
            return;
        foreach (Data.DotHintData hint in level.DothintDataArray)
        {
            hintDataList.Add(new Data.HintData {
                srcDotIndex1 = hint.scrDotIndex,
                srcDotIndex2 = hint.scrDotIndex,
                dstDotIndex = hint.dstDotIndex
            });
        }
    }

    public void Reset()
    {
        hintDataList.Clear();
        __answerLineList = new List<Line>();
        __startLineList.Clear();
    }

    /// <summary>
    /// True when the board's lines are exactly the answer's, in either direction. The board is not
    /// changed.
    /// </summary>
    public bool IsMatchAnswer(Board board)
    {
        return __answerLineList.Count > 0 && board.IsMatchCompletely(__answerLineList);
    }

    /// <summary>
    /// Replays the moves from the start and looks for the board among the states before each move.
    /// When found, hintDataIndex is the next move and the result is true; otherwise (a board off
    /// the solution, or one already solved) it is -1 and the result false. The last argument
    /// changes nothing.
    /// </summary>
    public bool Simulation(Board board, out int hintDataIndex, bool option = false)
    {
        List<int[]> state = __startLineList.ConvertAll(line => (int[])line.Clone());
        for (int i = 0; i < hintDataList.Count; i++)
        {
            if (IsSameLines(state, board))
            {
                hintDataIndex = i;
                return true;
            }
            foreach (int[] line in state)
            {
                for (int end = 0; end < 2; end++)
                {
                    if (line[end] == hintDataList[i].srcDotIndex1)
                        line[end] = hintDataList[i].dstDotIndex;
                }
            }
        }
        hintDataIndex = -1;
        return false;
    }

    int Index(Dot dot)
    {
        return dot.y * __width + dot.x;
    }

    bool IsSameLines(List<int[]> lineList, Board board)
    {
        if (lineList.Count != board.allLineList.Count)
            return false;
        foreach (Line line in board.allLineList)
        {
            int a = Index(line.dot1);
            int b = Index(line.dot2);
            if (!lineList.Exists(other => (other[0] == a && other[1] == b) || (other[0] == b && other[1] == a)))
                return false;
        }
        return true;
    }
}
