using UnityEngine;
using System;

/// <summary>
/// Catmull-Rom spline. The first and last points act only as tangent guides, and the curve runs
/// from points[1] to points[Length-2].
/// </summary>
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
	/// Adds a reflected guide point at each end so the curve reaches the real first and last
	/// points. For example, (0,0),(1,0) gives a front guide of 2*(0,0)-(1,0) = (-1,0). Fewer than 2
	/// points returns null.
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

	/// <summary>
	/// At least 4 points are required for one segment, otherwise null is returned.
	/// </summary>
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
		// Length-3 segments share t in 0..1. With 6 points there are 3 segments, so t=0.5 gives
		// 1.5, which is segment 1 at local 0.5. At t=1 the segment index 3 is clamped to 2 with
		// local 1, so the last point is never read past.
		int num = points.Length - 3;
		int num2 = Mathf.Min(Mathf.FloorToInt(t * (float)num), num - 1);
		float num3 = t * (float)num - (float)num2;

		Vector3 vector = points[num2];
		Vector3 vector2 = points[num2 + 1];
		Vector3 vector3 = points[num2 + 2];
		Vector3 vector4 = points[num2 + 3];
		float num4 = num3 * num3;
		float num5 = num4 * num3;
		return (-0.5f * num5 + num4 - 0.5f * num3) * vector +
			(1.5f * num5 - 2.5f * num4 + 1f) * vector2 +
			(-1.5f * num5 + 2f * num4 + 0.5f * num3) * vector3 +
			(num5 - num4) * 0.5f * vector4;
	}

	/// <summary>
	/// Returns the derivative with respect to the segment-local parameter. It is not divided by the
	/// segment count and not normalized.
	/// </summary>
	public static Vector3 InterpDir(Vector3[] points, float t)
	{
		int num = points.Length - 3;
		int num2 = Mathf.Min(Mathf.FloorToInt(t * (float)num), num - 1);
		float num3 = t * (float)num - (float)num2;
		
		Vector3 vector = points[num2];
		Vector3 vector2 = points[num2 + 1];
		Vector3 vector3 = points[num2 + 2];
		Vector3 vector4 = points[num2 + 3];
		float num4 = num3 * num3;
		return (-1.5f * num4 + 2f * num3 - 0.5f) * vector +
			(4.5f * num4 - 5f * num3) * vector2 +
			(-4.5f * num4 + 4f * num3 + 0.5f) * vector3 +
			(1.5f * num4 - num3) * vector4;
	}

	/// <summary>
	/// Computes the same position and tangent as Interp and InterpDir, sharing the segment lookup
	/// and the powers of the local parameter.
	/// </summary>
	public static void InterpPosAndDir(Vector3[] points, float t, out Vector3 pos, out Vector3 dir)
	{
		int num = points.Length - 3;
		int num2 = Mathf.Min(Mathf.FloorToInt(t * (float)num), num - 1);
		float num3 = t * (float)num - (float)num2;

		Vector3 vector = points[num2];
		Vector3 vector2 = points[num2 + 1];
		Vector3 vector3 = points[num2 + 2];
		Vector3 vector4 = points[num2 + 3];
		float num4 = num3 * num3;
		float num5 = num4 * num3;
		pos = (-0.5f * num5 + num4 - 0.5f * num3) * vector +
			(1.5f * num5 - 2.5f * num4 + 1f) * vector2 +
			(-1.5f * num5 + 2f * num4 + 0.5f * num3) * vector3 +
			(num5 - num4) * 0.5f * vector4;
		dir = (-1.5f * num4 + 2f * num3 - 0.5f) * vector +
			(4.5f * num4 - 5f * num3) * vector2 +
			(-4.5f * num4 + 4f * num3 + 0.5f) * vector3 +
			(1.5f * num4 - num3) * vector4;		
	}
}
