/*
 * Models a straight segment between two board Dots and the integer geometry the puzzle needs on
 * it. SplitToDot walks the lattice points between the ends: SplitParallelLineToDot handles
 * horizontal and vertical lines, and slanted ones use a gcd-reduced step. Both SplitToLine
 * overloads chain those points into shorter Lines. The static tests compare two segments with 2D
 * cross products: IsEqualInclination detects parallel directions, and IsAcrossOrContains detects a
 * strict crossing or an overlap of collinear segments. Dots are read through the Board indexer as
 * board[x, y].
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PriveLio.Diagnostics;

public class Line
{
	/// <summary>
	/// View that draws this line; LineObject.Abandon sets it back to null.
	/// </summary>
	public LineObject lineObject;
	
    public Dot dot1;
    public Dot dot2;

	/// <summary>
	/// Colour slot. MiniCtrl uses it to index a seven-entry counter and several sprite arrays, so
	/// it must stay within those bounds.
	/// </summary>
	public int ColorIndex;

	/// <summary>
	/// The board argument is not stored. IdxColor defaults to 1, and that is the colour every Line
	/// built by the split methods receives.
	/// </summary>
	public Line(Dot param1, Dot param2, Board board, int IdxColor = 1)
	{
		dot1 = param1;
        dot2 = param2;

		ColorIndex = IdxColor;
	}
    
	/// <summary>
	/// Compares signed spans: (0,0)-(2,2) passes, but (0,2)-(2,0), with dx 2 and dy -2, does not. A
	/// zero-length line also passes.
	/// </summary>
	public bool SlopeIsOne
	{
		get { return (dot2.x-dot1.x == dot2.y-dot1.y);}		
	}
	
	/// <summary>
	/// Euclidean length; (0,0)-(3,4) gives 5.
	/// </summary>
	public float Magnitude
	{
		get{return Mathf.Sqrt(((dot1.x-dot2.x)*(dot1.x-dot2.x) + (dot1.y-dot2.y)*(dot1.y-dot2.y)));}
	}
	
    public bool IsMatch(Line other)
    {
        return IsMatch(other.dot1, other.dot2);
    }
    
    /// <summary>
    /// Accepts either endpoint order, so A-B matches B-A; endpoints are compared with Dot.Equals.
    /// </summary>
    public bool IsMatch(Dot otherDot1, Dot otherDot2)
    {

        if (dot1.Equals(otherDot1) && dot2.Equals(otherDot2))
        {
            return true;
        }
        if (dot1.Equals(otherDot2) && dot2.Equals(otherDot1))
        {
            return true;
        }

        return false;
    }
    
    public List<Dot> SplitToDot(Board board, bool includeBound = false)
    {
        var dotList = new List<Dot>();
        if (dot1.x == dot2.x || dot1.y == dot2.y)
        {
            return SplitParallelLineToDot(board, includeBound);
        }

        int difX = PuzzleUtil.ToAbs(dot1.x - dot2.x);
        int difY = PuzzleUtil.ToAbs(dot1.y - dot2.y);
        // A slanted line whose x or y span is below 2 has no interior lattice point, so only the
        // ends come back, and only when includeBound is set.
        if (difX < 2 || difY < 2)
        {
            if (includeBound)
            {
                dotList.Add(dot1);
                dotList.Add(dot2);
            }
			return dotList;
        }

        // rightDot is the end with the larger x and leftDot the one with the smaller; walking starts
        // at leftDot and moves toward rightDot.
        Dot rightDot = dot1.x > dot2.x ? dot1 : dot2;
        Dot leftDot = dot1.x < dot2.x ? dot1 : dot2;
        // Dividing both spans by their gcd gives the smallest lattice step. For (0,0)-(4,2) the
        // gcd is 2 and the step is (2,1), so the only interior dot is board[2,1]. For (0,0)-(3,2)
        // the gcd is 1, the first step lands on the far end, and the interior is empty. difPy
        // keeps its sign, so a line falling to the right steps with decreasing y.
        int gcd = PuzzleUtil.CalculateGcd(rightDot.x - leftDot.x, PuzzleUtil.ToAbs(rightDot.y - leftDot.y));

        int px = leftDot.x;
        int py = leftDot.y;
        int difPx = (rightDot.x - leftDot.x) / gcd;
        int difPy = (rightDot.y - leftDot.y) / gcd;
        if (includeBound)
        {
			dotList.Add(leftDot);
        }
        while (true)
        {
            px += difPx;
            py += difPy;

            // Stops before reaching rightDot, so the far end is added only through includeBound.
            if (px > leftDot.x + difX - 1)
            {
                break;
            }
			dotList.Add( board[ px, py ] );
        }
        if (includeBound)
        {
			dotList.Add(rightDot);
        }

		return dotList;
	}

	/// <summary>
	/// A zero cross product of the two direction vectors means the lines are parallel or collinear;
	/// (0,0)-(2,1) against (1,1)-(5,3) gives 2*2 - 1*4 = 0. A zero-length segment also gives 0.
	/// </summary>
	public static bool IsEqualInclination( Line line1, Line line2 )
    {
        var x1 = line1.dot1.x;
        var y1 = line1.dot1.y;
        var x2 = line1.dot2.x;
        var y2 = line1.dot2.y;
        var x3 = line2.dot1.x;
        var y3 = line2.dot1.y;
        var x4 = line2.dot2.x;
        var y4 = line2.dot2.y;

		var denominator = ((x2 - x1) * (y4 - y3)) - ((y2 - y1) * (x4 - x3));
		return (denominator == 0);
    }
	
	/// <summary>
	/// Returns true only when the segments cross strictly inside both or when collinear segments
	/// really overlap; touching at an endpoint returns false.
	/// </summary>
	public static bool IsAcrossOrContains(Line line1, Line line2)
    {	
        var x1 = line1.dot1.x;
        var y1 = line1.dot1.y;
        var x2 = line1.dot2.x;
        var y2 = line1.dot2.y;
        var x3 = line2.dot1.x;
        var y3 = line2.dot1.y;
        var x4 = line2.dot2.x;
        var y4 = line2.dot2.y;

		// AB = (x2-x1, y2-y1)
		// CD = (x4-x3, y4-y3)
		var denominator = ((x2 - x1) * (y4 - y3)) - ((y2 - y1) * (x4 - x3));
		
		//평행이거나 같은 선
        if (denominator == 0)
        {
			// The cross of AB with AC is zero when C lies on AB's line, so the segments are
			// collinear and not merely parallel. The vertical case compares y ranges and every
			// other case compares x ranges. Ranges that meet only at a shared end, such as 0-2 and
			// 2-4, pass none of the tests and fall through to false.
			if(( ( ( y2 - y1 ) * ( x3 - x1 ) ) == ( ( y3 - y1 ) * ( x2 - x1 ) ) ))
			{				
				//수직이라면
				if(( x2 == x1 ) && ( x2 == x3 ))
				{
					var Line1y1 = Mathf.Min(y1, y2);
					var Line1y2 = Mathf.Max(y1, y2);

					var Line2y1 = Mathf.Min(y3, y4);
					var Line2y2 = Mathf.Max(y3, y4);

					//수직이면 (Y 만체크 하면됨)
					if(( Line1y1 == Line2y1 ) && ( Line1y2 == Line2y2))
					{
						//선이 같은 경우
						return true;
					}
					else if(( Line1y1 > Line2y1 ) && ( Line1y1 < Line2y2 )) 
					{
						return true;
					}
					else if(( Line1y2 > Line2y1 ) && ( Line1y2 < Line2y2 )) 
					{
						return true;
					}
					
					else if(( Line2y1 > Line1y1 ) && ( Line2y1 < Line1y2 )) 
					{
						return true;
					}
					else if(( Line2y2 > Line1y1 ) && ( Line2y2 < Line1y2 )) 
					{
						return true;
					}
				}
				//수평보고 체크
				else
				{
					var Line1x1 = Mathf.Min(x1, x2);
					var Line1x2 = Mathf.Max(x1, x2);

					var Line2x1 = Mathf.Min(x3, x4);
					var Line2x2 = Mathf.Max(x3, x4);

					//수평이면 (X 만체크 하면됨)
					if(( Line1x1 == Line2x1 ) && ( Line1x2 == Line2x2))
					{
						//선이 같은 경우
						return true;
					}
					else if(( Line1x1 > Line2x1 ) && ( Line1x1 < Line2x2 )) 
					{
						return true;
					}
					else if(( Line1x2 > Line2x1 ) && ( Line1x2 < Line2x2 )) 
					{
						return true;
					}
					
					else if(( Line2x1 > Line1x1 ) && ( Line2x1 < Line1x2 )) 
					{
						return true;
					}
					else if(( Line2x2 > Line1x1 ) && ( Line2x2 < Line1x2 )) 
					{
						return true;
					}
				}
			}

			return false;
        }

		// numerator1/denominator is the parameter t along AB, and numerator2/denominator is the
		// parameter u along CD, at the point where the two lines meet. The crossing lies inside
		// both segments when t and u are both between 0 and 1.
		var numerator1 = ((x3 - x1) * (y4 - y3)) - ((y3 - y1) * (x4 - x3));
		var numerator2 = ((x3 - x1) * (y2 - y1)) - ((y3 - y1) * (x2 - x1));

		// A t or u of exactly 0 or 1 means the lines meet at an endpoint, which is not counted as
		// a crossing.
		if(( numerator1 == 0 ) || ( numerator1 == denominator ))
		{
			return false;
		}
		else if(( numerator2 == 0 ) || ( numerator2 == denominator ))
		{
			return false;
		}

		// The numerators are compared with the denominator instead of being divided, so the range
		// checks depend on the denominator's sign. Example: (0,0)-(2,2) against (0,2)-(2,0) gives
		// a denominator of -8 and both numerators -4, so t = u = 0.5 and the result is true.
		bool negative = (denominator < 0);

		if( ( numerator1 * denominator ) < 0 )
		{
			return false;
		}
		
		if(( negative == true  ) && ( numerator1 < denominator ))
		{
			return false;
		}
		if(( negative == false ) && ( numerator1 > denominator ))
		{
			return false;
		}

		if(( numerator2 * denominator ) < 0 )
		{
			return false;
		}
		
		if(( negative == true  ) && ( numerator2 < denominator ))
		{
			return false;
		}
		if(( negative == false ) && ( numerator2 > denominator ))
		{
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// Cuts the line at each interior dot found in pivotDotList. It returns false when the line has
	/// no interior dot or none of them is a pivot. For (0,0)-(4,0) with pivot (2,0), the result is
	/// (0,0)-(2,0) and (4,0)-(2,0); the last piece runs from the far end back to the last pivot.
	/// Pieces follow SplitToDot's walking order and get the default colour index.
	/// </summary>
	public bool SplitToLine(Board board, List<Dot> pivotDotList, out List<Line> resultList)
    {
        resultList = new List<Line>();
        List<Dot> adjacentDotList = SplitToDot(board, true);
        if (adjacentDotList.Count < 3)
        {
            return false;
        }
        List<Dot> matchedDotList = new List<Dot>();
        for (int index = 1; index < adjacentDotList.Count - 1; index++)
        {
            if (pivotDotList.Contains(adjacentDotList[index]))
            {
                matchedDotList.Add(adjacentDotList[index]);
            }
        }
        if (matchedDotList.Count < 1)
        {
            return false;
        }
        for (int index = 0; index < matchedDotList.Count - 1; index++)
        {
            resultList.Add(new Line(matchedDotList[index], matchedDotList[index + 1], board));
        }
        resultList.Insert(0, new Line(adjacentDotList[0], matchedDotList[0], board));
        resultList.Add(new Line(adjacentDotList[adjacentDotList.Count - 1], matchedDotList[matchedDotList.Count - 1], board));
        return true;
    }
	
	/// <summary>
	/// Joins each pair of consecutive dots into a piece. Without includeBound, the pieces touching
	/// the two ends are left out, and fewer than two dots give an empty list.
	/// </summary>
	public List<Line> SplitToLine(Board board, bool includeBound)
    {
        var lineList = new List<Line>();
        var dotList = SplitToDot(board, includeBound);
        for (int index = 0; index < dotList.Count - 1; index++)
        {
            lineList.Add(new Line(dotList[index], dotList[index + 1], board));
		}
		return lineList;
	}
	
	
	/// <summary>
	/// Dots come back from the smaller to the larger varying coordinate, whichever end is dot1. A
	/// line whose ends share both coordinates takes the vertical branch and, with includeBound,
	/// lists that dot twice.
	/// </summary>
	private List<Dot> SplitParallelLineToDot (Board board, bool includeBound)
	{
		var dotList = new List<Dot>();
        if (dot1.x != dot2.x && dot1.y != dot2.y)
        {
            Debugger.Assert(false, "invalid access : SplitParallelLineToDot");
			return dotList;
        }

		int commonOrg, minOrg, maxOrg;
        if (dot1.x == dot2.x)
        {
            commonOrg = dot1.x;

			Dot max, min;
            if (dot1.y > dot2.y)
            {
                max = dot1;
                maxOrg = dot1.y;
                min = dot2;
                minOrg = dot2.y;
            }
            else
            {
                max = dot2;
                maxOrg = dot2.y;
                min = dot1;
                minOrg = dot1.y;
            }

            if (includeBound)
            {
				dotList.Add(min);
            }
			for (int index = minOrg + 1; index < maxOrg; index++)
			{
				dotList.Add( board[commonOrg, index] );
			}
            if (includeBound)
            {
				dotList.Add(max);
            }
			return dotList;
        }

        commonOrg = dot1.y;

		Dot left, right;
        if (dot1.x < dot2.x)
        {
            left = dot1;
            minOrg = dot1.x;
            right = dot2;
            maxOrg = dot2.x;
        }
        else
        {
            left = dot2;
            minOrg = dot2.x;
            right = dot1;
            maxOrg = dot1.x;
        }

        if (includeBound)
        {
            dotList.Add(left);
        }
		for(int index = minOrg + 1; index < maxOrg; index++)
		{
            dotList.Add(board[index, commonOrg]);
		}
        if (includeBound)
        {
            dotList.Add(right);
        }
		return dotList;
	}
	
	/// <summary>
	/// The board argument is unused; the call goes to the static test with this line as line1.
	/// </summary>
	public bool IsAcrossOrContains (Board board, Line other)
	{
		return IsAcrossOrContains (this, other);
	}
	
	/// <summary>
	/// Formats the line as [x1,y1],[x2,y2], for example [0,0],[4,2].
	/// </summary>
	public override string ToString ()
	{
		return "[" + dot1.x +"," + dot1.y + "]," + "[" + dot2.x + "," + dot2.y + "]";
	} 
}
