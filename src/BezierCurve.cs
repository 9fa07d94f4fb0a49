/*
 * Samples a cubic Bezier curve with control points A to D into a point list, by repeated linear
 * interpolation.
 */
using UnityEngine;
using System.Collections.Generic;

public static class BezierCurve
{
	public static void GetBezierCurve(Vector3 A , Vector3 B, Vector3 C, Vector3 D, List<Vector3> allRopeSections)
	{
		float step = 0.1f;
		
		allRopeSections.Clear();
		
		// Float rounding of t decides whether a sample near t = 1 is taken. D is appended
		// afterwards, so the list always ends on the end point.
		for (float t = 0 ; t <= 1 ; t += step)
		{
			
			Vector3 newPos = DeCasteljausAlgorithm(A,B,C,D,t);
			allRopeSections.Add(newPos);
		}
		allRopeSections.Add(D);
	}

	static Vector3 DeCasteljausAlgorithm(Vector3 A , Vector3 B , Vector3 C , Vector3 D, float t)
	{
		float oneMinusT = 1f - t;
		Vector3 Q = oneMinusT * A + t * B;
		Vector3 R = oneMinusT * B + t * C;
		Vector3 S = oneMinusT * C + t * D;
		
		Vector3 P = oneMinusT * Q + t * R;
		Vector3 T = oneMinusT * R + t * S;
		
		return oneMinusT * P + t * T;
	}
}
