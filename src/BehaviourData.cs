/// <summary>
/// What the player did in one step: which line was dragged onto which dot.
/// </summary>
public class BehaviourData
{
    public Line selectedLine;
    public Dot releasedDot;

    public void SetData(Line selectedLine, Dot releasedDot)
    {
        this.selectedLine = selectedLine;
        this.releasedDot = releasedDot;
    }
}
