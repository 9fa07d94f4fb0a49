using System.Collections.Generic;

/// <summary>
/// One undoable step of Board.Step: the lines it put on the board and the ones it took off.
/// </summary>
public class CommandData
{
    public List<Line> createdListAtThisTime = new List<Line>();
    public List<Line> removedListAtThisTime = new List<Line>();

    public void Create(Line line)
    {
        createdListAtThisTime.Add(line);
    }

    public void CreateList(List<Line> lineList)
    {
        createdListAtThisTime.AddRange(lineList);
    }

    public void Remove(Line line)
    {
        removedListAtThisTime.Add(line);
    }

    /// <summary>
    /// A line created earlier in the same step and then split is neither created nor removed.
    /// </summary>
    public void CancelCreating(Line line)
    {
        createdListAtThisTime.Remove(line);
    }

    public void AddDraw(Line line)
    {
        Create(line);
    }

    public void AddClear(Line line)
    {
        Remove(line);
    }
}
