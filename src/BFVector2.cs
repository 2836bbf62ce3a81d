/*
 * Two-component vector of BFFloat values. It gives deterministic vector math through the BFFloat
 * operators and converts implicitly to and from Unity's Vector2. Conversion out goes through
 * BFFloat.ToFloat, so components keep only thousandths; conversion in rounds each float to
 * 1/65536.
 */
using UnityEngine;

public struct BFVector2
{
	public BFFloat x;
	public BFFloat y;

	public BFVector2(BFFloat x, BFFloat y)
	{
		this.x = x;
		this.y = y;
	}

	public static BFVector2 Copy (BFVector2 vec)
	{
		return new BFVector2(vec.x, vec.y);
	}

	public static BFFloat Dot (BFVector2 a, BFVector2 b)
	{
		// Each product is shifted back to 16 fraction bits before the sum, so rounding happens
		// once per term.
		return (a.x * b.x) + (a.y * b.y);
	}

	public static implicit operator Vector2(BFVector2 vec)
	{
		return new Vector2((float)vec.x, (float)vec.y);
	}

	public static implicit operator BFVector2(Vector2 vec)
	{
		return new BFVector2(vec.x, vec.y);
	}

	public BFFloat sqrMagnitude
	{
		get {
			return (x * x) + (y * y);
		}
	}

	public BFFloat magnitude
	{
		get {
			// BFFloat.Sqrt picks 8, 12 or 16 Newton steps from the size of sqrMagnitude.
			return BFFloat.Sqrt(this.sqrMagnitude);
		}
	}

	public BFVector2 normalized
	{
		get {
			// The float cast rounds the magnitude to thousandths, and the float division turns it
			// back into a BFFloat. A zero vector gives a zero divisor, and the raw division throws
			// DivideByZeroException.
			return this / ((float)this.magnitude);
		}
	}

	public override bool Equals (object obj)
	{
		if (obj is BFVector2)
		{
			// Compares the raw component values exactly.
			return ((BFVector2)obj) == this;
		}
		return false;
	}

	public override int GetHashCode ()
	{
		// Each component hash comes from its rawValue, so vectors equal under == always hash the
		// same.
		return this.x.GetHashCode () + this.y.GetHashCode ();
	}

	#region Operators
	public static BFVector2 operator +(BFVector2 a, BFVector2 b)
	{
		return new BFVector2(a.x + b.x, a.y + b.y);
	}

	public static BFVector2 operator -(BFVector2 a, BFVector2 b)
	{
		return new BFVector2(a.x - b.x, a.y - b.y);
	}

	public static BFVector2 operator *(BFVector2 a, int multi)
	{
		// Int factors scale the raw values directly; float factors are first rounded to BFFloat.
		return new BFVector2(a.x * multi, a.y * multi);
	}

	public static BFVector2 operator *(int multi, BFVector2 b)
	{
		return new BFVector2(multi * b.x, multi * b.y);
	}

	public static BFVector2 operator *(BFVector2 a, float multi)
	{
		return new BFVector2(a.x * multi, a.y * multi);
	}

	public static BFVector2 operator *(float multi, BFVector2 b)
	{
		return new BFVector2(multi * b.x, multi * b.y);
	}
	
	public static BFVector2 operator /(BFVector2 a, int divisor)
	{
		return new BFVector2(a.x / divisor, a.y / divisor);
	}

	public static BFVector2 operator /(BFVector2 a, float divisor)
	{
		return new BFVector2(a.x / divisor, a.y / divisor);
	}

	public static bool operator ==(BFVector2 a, BFVector2 b)
	{
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator != (BFVector2 a, BFVector2 b)
	{
		return a.x != b.x || a.y != b.y;
	}
	#endregion

	public static BFVector2 zero = new BFVector2(0, 0);
}
