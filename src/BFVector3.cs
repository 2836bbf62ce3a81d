/*
 * Three-component vector of BFFloat values, working like the two-component type. It offers
 * deterministic arithmetic through the BFFloat operators, exact component-wise equality, and
 * implicit conversion to and from Unity's Vector3. Values going to Unity are rounded to
 * thousandths by BFFloat.ToFloat, while incoming floats are rounded to the nearest 1/65536.
 */
using UnityEngine;

public struct BFVector3
{
	public BFFloat x;
	public BFFloat y;
	public BFFloat z;

	public BFVector3(BFFloat x, BFFloat y, BFFloat z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public static BFVector3 Copy(BFVector3 vec)
	{
		return new BFVector3(vec.x, vec.y, vec.z);
	}
	public static BFFloat Dot (BFVector3 a, BFVector3 b)
	{
		// Each product is shifted back to 16 fraction bits before summing, so rounding error adds
		// up per term.
		return (a.x * b.x) + (a.y * b.y) + (a.z * b.z);
	}

	public static implicit operator Vector3(BFVector3 vec)
	{
		return new Vector3((float)vec.x, (float)vec.y, (float)vec.z);
	}

	public static implicit operator BFVector3(Vector3 vec)
	{
		return new BFVector3(vec.x, vec.y, vec.z);
	}

	public BFFloat sqrMagnitude
	{
		get {
			return (x * x) + (y * y) + (z * z);
		}
	}

	public BFFloat magnitude
	{
		get {
			// BFFloat.Sqrt picks 8, 12 or 16 Newton steps from the raw size of the sum of squares.
			return BFFloat.Sqrt(this.sqrMagnitude);
		}
	}

	public BFVector3 normalized
	{
		get {
			// The float cast rounds the magnitude to thousandths before it becomes a BFFloat
			// divisor again. A zero vector's zero magnitude makes the raw division throw
			// DivideByZeroException.
			return this / ((float)this.magnitude);
		}
	}

	public override bool Equals (object obj)
	{
		if (obj is BFVector3)
		{
			return ((BFVector3)obj) == this;
		}
		return false;
	}

	public override int GetHashCode ()
	{
		// Built from raw values, so vectors equal under == always hash the same.
		return this.x.GetHashCode () + this.y.GetHashCode () + this.z.GetHashCode ();
	}

	#region Operators
	public static BFVector3 operator +(BFVector3 a, BFVector3 b)
	{
		return new BFVector3(a.x + b.x, a.y + b.y, a.z + b.z);
	}

	public static BFVector3 operator -(BFVector3 a, BFVector3 b)
	{
		return new BFVector3(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public static BFVector3 operator *(BFVector3 a, int multi)
	{
		return new BFVector3(a.x * multi, a.y * multi, a.z * multi);
	}

	public static BFVector3 operator *(int multi, BFVector3 b)
	{
		return new BFVector3(multi * b.x, multi * b.y, multi * b.z);
	}

	public static BFVector3 operator *(BFVector3 a, float multi)
	{
		return new BFVector3(a.x * multi, a.y * multi, a.z * multi);
	}

	public static BFVector3 operator *(float multi, BFVector3 b)
	{
		return new BFVector3(multi * b.x, multi * b.y, multi * b.z);
	}

	public static BFVector3 operator /(BFVector3 a, int divisor)
	{
		// Raw components are divided with truncation toward zero, so raw 3 / 2 gives raw 1.
		return new BFVector3(a.x / divisor, a.y / divisor, a.z / divisor);
	}

	public static BFVector3 operator /(BFVector3 a, float divisor)
	{
		return new BFVector3(a.x / divisor, a.y / divisor, a.z / divisor);
	}

	public static bool operator ==(BFVector3 a, BFVector3 b)
	{
		return a.x == b.x && a.y == b.y && a.z == b.z;
	}

	public static bool operator != (BFVector3 a, BFVector3 b)
	{
		return a.x != b.x || a.y != b.y || a.z != b.z;
	}
	#endregion

	public static BFVector3 zero = new BFVector3(0, 0, 0);
}
