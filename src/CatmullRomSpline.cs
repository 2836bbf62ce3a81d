/*
 * Evaluates a uniform Catmull-Rom curve over an array of control points. A t from 0 to 1 runs
 * across every segment, and each segment is shaped by four consecutive points while passing
 * through the middle two. The factories check the point count before building.
 * AddFirstAndLastPoint pads both ends so the curve also reaches the first and last given points.
 * Position and tangent use the same segment lookup.
 */
using UnityEngine;
using System;

public class CatmullRomSpline
{
	public Vector3[] points;

	public CatmullRomSpline(params Vector3[] points)
	{
		this.points = points;
	}

	public static CatmullRomSpline CreateAddFirstAndLast(params Vector3[] points)
	{
		Vector3[] p = AddFirstAndLastPoint(points);
		if (p == null)
		{
			return null;
		}
		return new CatmullRomSpline(p);
	}

	/// <summary>
	/// Needs at least two points and returns null otherwise. Each padding point mirrors the
	/// neighbour across the end point; for example, ends (0,0,0),(1,0,0) put (-1,0,0) in front.
	/// </summary>
	public static Vector3[] AddFirstAndLastPoint(params Vector3[] points)
	{
		if (points == null || 2 > points.Length)
		{
			return null;
		}

		int endIndex = points.Length;
		Vector3[] total = new Vector3[endIndex + 2];
		Array.Copy(points, 0, total, 1, endIndex);

		//add one before the start
		total[0] = points[0] * 2-points[1];
		//add one after the end	
		total[endIndex + 1] = points[endIndex - 1] * 2-points[endIndex-2];

		return total;	
	}

	public static CatmullRomSpline Create(params Vector3[] points)
	{
		if (points == null || 4 > points.Length)
		{
			return null;
		}
		return new CatmullRomSpline(points);
	}

	public Vector3 Interp(float t)
	{
		return Interp(points, t);
	}

	public void InterpPosAndDir(float t, out Vector3 pos, out Vector3 dir)
	{
		InterpPosAndDir(points, t, out pos, out dir);
	}

	//插值方式
	public static Vector3 Interp(Vector3[] points, float t)
	{
		// With n points there are n-3 segments. For example, 6 points and t=0.5 give segment 1 at
		// u=0.5. At t=1 the segment is clamped to the last one with u=1, which lands exactly on
		// points[4]. t is expected in 0..1.
		int segments = points.Length - 3;
		int segment = Mathf.Min(Mathf.FloorToInt(t * segments), segments - 1);
		float u = t * segments - segment;

		Vector3 p0 = points[segment];
		Vector3 p1 = points[segment + 1];
		Vector3 p2 = points[segment + 2];
		Vector3 p3 = points[segment + 3];
		float u2 = u * u;
		float u3 = u2 * u;
		return (-0.5f * u3 + u2 - 0.5f * u) * p0 +
			(1.5f * u3 - 2.5f * u2 + 1f) * p1 +
			(-1.5f * u3 + 2f * u2 + 0.5f * u) * p2 +
			(u3 - u2) * 0.5f * p3;
	}

	/// <summary>
	/// Returns the derivative of Interp with respect to the local u. It is neither normalised nor
	/// scaled by the segment count.
	/// </summary>
	public static Vector3 InterpDir(Vector3[] points, float t)
	{
		int segments = points.Length - 3;
		int segment = Mathf.Min(Mathf.FloorToInt(t * segments), segments - 1);
		float u = t * segments - segment;
		
		Vector3 p0 = points[segment];
		Vector3 p1 = points[segment + 1];
		Vector3 p2 = points[segment + 2];
		Vector3 p3 = points[segment + 3];
		float u2 = u * u;
		return (-1.5f * u2 + 2f * u - 0.5f) * p0 +
			(4.5f * u2 - 5f * u) * p1 +
			(-4.5f * u2 + 4f * u + 0.5f) * p2 +
			(1.5f * u2 - u) * p3;
	}

	public static void InterpPosAndDir(Vector3[] points, float t, out Vector3 pos, out Vector3 dir)
	{
		int segments = points.Length - 3;
		int segment = Mathf.Min(Mathf.FloorToInt(t * segments), segments - 1);
		float u = t * segments - segment;

		Vector3 p0 = points[segment];
		Vector3 p1 = points[segment + 1];
		Vector3 p2 = points[segment + 2];
		Vector3 p3 = points[segment + 3];
		float u2 = u * u;
		float u3 = u2 * u;
		pos = (-0.5f * u3 + u2 - 0.5f * u) * p0 +
			(1.5f * u3 - 2.5f * u2 + 1f) * p1 +
			(-1.5f * u3 + 2f * u2 + 0.5f * u) * p2 +
			(u3 - u2) * 0.5f * p3;
		dir = (-1.5f * u2 + 2f * u - 0.5f) * p0 +
			(4.5f * u2 - 5f * u) * p1 +
			(-4.5f * u2 + 4f * u + 0.5f) * p2 +
			(1.5f * u2 - u) * p3;		
	}
}
