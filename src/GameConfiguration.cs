/*
 * Holds global input switches for pressing dots and dragging lines, plus an optional restriction
 * to one line. AllowDragOnlyOneLine stores a line's endpoint coordinates, and IsMatchAllowedLine
 * then accepts only that line, in either endpoint order, until a null line clears the restriction.
 */
using UnityEngine;

public static class GameConfiguration
{
	public static bool IsDebugMode
    {
        get
        {
            return false;
        }
    }

    public static bool allowPressDot = true;
    public static bool allowDragLine = true;

    static QuadruplePoint<int, int, int, int> allowedSpecificLine = null;

    public static void AllowDragOnlyOneLine(Line line)
    {
        if(line == null)
        {
            allowedSpecificLine = null;
            return;
        }

        allowedSpecificLine = new QuadruplePoint<int, int, int, int> (line.dot1.x, line.dot1.y, line.dot2.x, line.dot2.y);
    }

    public static bool IsMatchAllowedLine(Line line)
    {
        if (allowedSpecificLine == null)
            return true;

        if (line.dot1.x == allowedSpecificLine.item1 && line.dot1.y == allowedSpecificLine.item2 &&
            line.dot2.x == allowedSpecificLine.item3 && line.dot2.y == allowedSpecificLine.item4)
            return true;

        // Reversed endpoints also match: stored (1,2,3,4) accepts a line whose dot1 is (3,4) and
        // dot2 is (1,2).
        if (line.dot2.x == allowedSpecificLine.item1 && line.dot2.y == allowedSpecificLine.item2 &&
            line.dot1.x == allowedSpecificLine.item3 && line.dot1.y == allowedSpecificLine.item4)
            return true;

        return false;
    }
}
