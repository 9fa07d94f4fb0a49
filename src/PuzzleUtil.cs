using System.Collections.Generic;

public static class PuzzleUtil
{
    /// <summary>
    /// The first line between (x1,y1) and (x2,y2), in either direction; null when there is none.
    /// </summary>
    public static Line FindLine(List<Line> list, int x1, int y1, int x2, int y2)
    {
        return list.Find(line =>
            (line.dot1.x == x1 && line.dot1.y == y1 && line.dot2.x == x2 && line.dot2.y == y2) ||
            (line.dot1.x == x2 && line.dot1.y == y2 && line.dot2.x == x1 && line.dot2.y == y1));
    }

    public static int ToAbs(int value)
    {
        return value < 0 ? -value : value;
    }

    /// <summary>
    /// Euclid's algorithm on the absolute values; positive unless both are 0.
    /// </summary>
    public static int CalculateGcd(int a, int b)
    {
        a = ToAbs(a);
        b = ToAbs(b);
        while (b != 0)
        {
            int rest = a % b;
            a = b;
            b = rest;
        }
        return a;
    }
}
