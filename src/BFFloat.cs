/*
 * Fixed-point number with 16 fractional bits: rawValue holds the value times 65536, so arithmetic,
 * comparison and hashing all work on one long and give the same result on every machine. An int is
 * shifted into place, a long is taken as raw bits, and a double is rounded to the nearest 1/65536.
 * Float output is rounded to thousandths. The vector types build on these operators and on Sqrt.
 */
using UnityEngine;

public struct BFFloat
{
	public const int PRECISION_MULTIPLY = 1000;
	public const double PRECISION_DIVISOR = 0.001;
	public const int SHIFT_AMOUNT = 16;
	/// <summary>
	/// Raw value of 1.0, equal to 1 &lt;&lt; SHIFT_AMOUNT.
	/// </summary>
	public const long ONE = 65536L;

	/// <summary>
	/// Value scaled by 65536; the default struct has raw 0, which is 0.0.
	/// </summary>
	public readonly long rawValue;

	public BFFloat(int value)
	{
		rawValue = ((long)value << SHIFT_AMOUNT);
	}

	/// <summary>
	/// Takes the argument as raw bits, not as a whole number: new BFFloat(5L) is 5/65536, while new
	/// BFFloat(5) is 5.0.
	/// </summary>
	public BFFloat(long value)
	{
		rawValue = value;
	}
	
	public static BFFloat Create(int v)
	{
		return new BFFloat(v);
	}

	//v = a,需要计算 a * 65536
	public static BFFloat Create(int v, bool multi)
	{
		long value = (long)v;
		if(multi)
		{
			value = value << SHIFT_AMOUNT;
		}
		return new BFFloat(value);
	}

	public static BFFloat Create(long v)
	{
		return new BFFloat(v);
	}

	/// <summary>
	/// Rounds to the nearest raw step: 0.243 * 65536 = 15925.248 becomes raw 15925.
	/// </summary>
	public static BFFloat Create(double v)
	{
		return new BFFloat((long)System.Math.Round(v * 65536));
	}
	//v = 0.243, 计算 15904.2048　（0.243 * 65536）返回后有损失

	public static implicit operator BFFloat(int v) {
		return Create(v);
	}

	/// <summary>
	/// A long converts as raw bits, so (BFFloat)65536L is 1.0, unlike an int, which is shifted.
	/// </summary>
	public static implicit operator BFFloat(long v) {
		return Create(v);
	}

	public static implicit operator BFFloat(double v) {
		return Create(v);
	}

	public static implicit operator float(BFFloat v)
	{
		return v.ToFloat();
	}

	public override bool Equals (object obj)
	{
		if (obj is BFFloat)
		{
			return ((BFFloat)obj).rawValue == this.rawValue;
		}
		return false;
	}

	public override int GetHashCode ()
	{
		return rawValue.GetHashCode();
	}

	public override string ToString ()
	{
		return ToFloat().ToString();
	}
	
	public int ToInt() {
		// The arithmetic shift floors toward negative infinity: raw -98304 (-1.5) gives -2, not
		// -1.
		return (int)(rawValue >> SHIFT_AMOUNT);
	}

	/// <summary>
	/// Goes through ToMulInt, so the result carries at most three decimals: raw 15925 gives 243 and
	/// then 0.243f.
	/// </summary>
	public float ToFloat()
	{
		return (float)(ToMulInt() * PRECISION_DIVISOR);
	}

	public int ToMulInt()
	{
		return (int)System.Math.Round(rawValue * 1000 / 65536.0);
	}

	public BFFloat Inverse
	{
		get {
			return Create(-rawValue);
		}
	}

	#region Operators
	/// <summary>
	/// The raw product has 32 fractional bits and the shift drops 16 of them: 1.5 * 2 is 98304 *
	/// 131072 = 12884901888, shifted to 196608, which is 3.0.
	/// </summary>
	public static BFFloat operator *(BFFloat a, BFFloat b) {
		return (BFFloat)((a.rawValue * b.rawValue) >> SHIFT_AMOUNT);
	}
	/// <summary>
	/// An int factor has no fraction bits, so the raw value is multiplied directly with no shift.
	/// </summary>
	public static BFFloat operator *(BFFloat a, int multi) {
		return (BFFloat)(a.rawValue * multi);
	}

	public static BFFloat operator *(int multi, BFFloat a) {
		return (BFFloat)(a.rawValue * multi);
	}

	/// <summary>
	/// The float passes through the double conversion, so it is rounded to 1/65536 before the
	/// multiply.
	/// </summary>
	public static BFFloat operator *(BFFloat a, float multi) {
		return a * (BFFloat)multi;
	}
	
	public static BFFloat operator *(float multi, BFFloat a) {
		return a * (BFFloat)multi;
	}

	public static BFFloat operator /(BFFloat a, BFFloat b) {
		// The dividend is shifted first so the quotient keeps 16 fraction bits; long division
		// truncates toward zero, and a zero divisor throws DivideByZeroException.
		return (BFFloat)((a.rawValue << SHIFT_AMOUNT) / b.rawValue);
	}
	public static BFFloat operator /(BFFloat a, int divisor) {
		// Integer division of the raw value, truncating toward zero: raw 3 / 2 gives raw 1.
		return (BFFloat)(a.rawValue / divisor);
	}

	public static BFFloat operator /(int divisor, BFFloat a) {
		return (BFFloat)divisor / a;
	}

	public static BFFloat operator /(BFFloat a, float divisor) {
		return a / (BFFloat)divisor;
	}
	
	public static BFFloat operator /(float divisor, BFFloat a) {
		return (BFFloat)divisor / a;
	}

	public static BFFloat operator %(BFFloat a, BFFloat b) {
		// Raw remainder; it takes the sign of a, as C# % does on longs.
		return (BFFloat)(a.rawValue % b.rawValue);
	}
	public static BFFloat operator %(BFFloat a, int divisor) {
		return a % (BFFloat)divisor;
	}
	
	public static BFFloat operator %(int divisor, BFFloat a) {
		return (BFFloat)divisor % a;
	}

	public static BFFloat operator +(BFFloat a, BFFloat b) {
		return (BFFloat)(a.rawValue + b.rawValue);
	}

	public static BFFloat operator +(BFFloat a, int b) {
		return a + (BFFloat)(b);
	}

	public static BFFloat operator +(int a, BFFloat b) {
		return (BFFloat)a + b;
	}

	public static BFFloat operator +(BFFloat a, float b) {
		return a + (BFFloat)(b);
	}
	
	public static BFFloat operator +(float a, BFFloat b) {
		return (BFFloat)a + b;
	}

	public static BFFloat operator -(BFFloat a, BFFloat b) {
		return (BFFloat)(a.rawValue - b.rawValue);
	}
	public static BFFloat operator -(BFFloat a, int b) {
		return a - (BFFloat)b;
	}
	
	public static BFFloat operator -(int a, BFFloat b) {
		return (BFFloat)a - b;
	}
	
	public static BFFloat operator -(BFFloat a, float b) {
		return a - (BFFloat)b;
	}
	
	public static BFFloat operator -(float a, BFFloat b) {
		return (BFFloat)a - b;
	}

	public static bool operator ==(BFFloat a, BFFloat b) {
		return a.rawValue == b.rawValue;
	}
	/// <summary>
	/// b is rounded to the nearest 1/65536 first, so the test is exact on raw values.
	/// </summary>
	public static bool operator ==(BFFloat a, float b) {
		return a == (BFFloat)b;
	}
	public static bool operator ==(BFFloat a, int b) {
		return a == (BFFloat)b;
	}

	public static bool operator !=(BFFloat a, BFFloat b) {
		return a.rawValue != b.rawValue;
	}
	public static bool operator !=(BFFloat a, float b) {
		// Casting a.rawValue through the long conversion rebuilds the same raw value, so this
		// compares a with b rounded to the raw grid.
		return (BFFloat)a.rawValue != (BFFloat)b;
	}
	public static bool operator !=(BFFloat a, int b) {
		return (BFFloat)a.rawValue != (BFFloat)b;
	}


	public static bool operator >=(BFFloat a, BFFloat b) {
		return a.rawValue >= b.rawValue;
	}
	
	public static bool operator <=(BFFloat a, BFFloat b) {
		return a.rawValue <= b.rawValue;
	}
	
	public static bool operator >(BFFloat a, BFFloat b) {
		return a.rawValue > b.rawValue;
	}
	
	public static bool operator <(BFFloat a, BFFloat b) {
		return a.rawValue < b.rawValue;
	}
	
	public static BFFloat operator <<(BFFloat v, int amount) {
		// Shifts scale the raw value by powers of two; Sqrt uses >> 1 to halve.
		return Create(v.rawValue << amount);
	}
	
	public static BFFloat operator >>(BFFloat v, int amount) {
		return Create(v.rawValue >> amount);
	}
	#endregion
	
	#region Advanced Math
	/// <summary>
	/// Newton's method on raw values. It throws on negative input and returns zero for zero.
	/// Example: for v = 4 (raw 262144), the first guess is 2.5 (raw 163840), v / xn gives raw
	/// 104857 (about 1.6), and their average is raw 134348 (about 2.05), closing in on 2.
	/// </summary>
	public static BFFloat Sqrt(BFFloat v, int numberOfIterations) {
		if (v.rawValue < 0)
			throw new System.ArithmeticException("Input Error");
		
		if (v.rawValue == 0)
			return (BFFloat)0;
		
		// + binds tighter than >>, so this is (v + 1) / 2.
		BFFloat xn = v + BFFloat.OneF >> 1;
		
		for (int i = 0; i < numberOfIterations; ++i) {
			xn = (xn + (v / xn)) >> 1;
		}
		// A negative guess after the loop is reported as overflow.
		if (xn.rawValue < 0)
			throw new System.ArithmeticException("Overflow");
		
		return xn;
	}


	/// <summary>
	/// Faster and uses less iterations then the previous function.
	/// Has a maximum value of about 400000 and a minimum usable value of about 0.00001
	/// </summary>
	/// <returns>
	/// Square root of the input value.
	/// </returns>
	/// <param name='v'>
	/// The number to take the square root of.
	/// </param>
	public static BFFloat Sqrt(BFFloat v) {
		// Picks the Newton step count by size: raw 409600 is 6.25 and raw 4096000 is 62.5, so
		// inputs up to 6.25 get 8 steps, up to 62.5 get 12, and larger ones get 16.
		byte bits = 8;
		
		if (v.rawValue > 409600) {
			bits = 12;
		}
		
		if (v.rawValue > 4096000) {
			bits = 16;
		}
		
		return Sqrt(v, bits);
	}
	#endregion
	private BFFloat Abs(BFFloat v)
	{
		if (v.rawValue < 0)
			return Create(-v.rawValue);
		else
			return Create(v.rawValue);
	}

	/// <summary>
	/// Static initializers run in textual order, so PI is set before TwoPIF and PI_OVER_2 read it.
	/// </summary>
	public static BFFloat OneF = (BFFloat)65536L;
	/// <summary>
	/// Raw form of pi: round(3.14159... * 65536) = 205887.
	/// </summary>
	private static long PI = Create(3.141592653589793).rawValue;
	public static BFFloat TwoPIF = (BFFloat)(PI * 2L);
	private static long PI_OVER_2 = PI >> 1;
	private static long PI_TIMES_2 = PI << 2;
	private static int LUT_SIZE = (int)(PI_OVER_2 >> 15);
}
