/*
 * Wraps System.Numerics.BigInteger so that sums and products grow without limit. Values come in
 * from an int or a decimal string. They go out as an int, as the full decimal string, or as the
 * short K/M/B/T label that BigIntToShortHelper builds.
 */
namespace Ixberex
{
	/// <summary>
	/// An integer of any size for points and tokens; saves keep it as its string.
	/// </summary>
	public class BigInteger
	{
		internal readonly System.Numerics.BigInteger m_Value;

		public BigInteger(string value)
		{
			// Parse takes an optional sign and decimal digits, and text that is not a number
			// throws, so a malformed saved string fails here.
			m_Value = System.Numerics.BigInteger.Parse(value);
		}

		private BigInteger(System.Numerics.BigInteger value)
		{
			m_Value = value;
		}

		public static implicit operator BigInteger(int v)
		{
			return new BigInteger(v);
		}

		public static implicit operator int(BigInteger v)
		{
			// The explicit narrowing throws OverflowException when the value lies outside int's
			// range; for example, a value built from "3000000000" cannot become an int.
			return (int)v.m_Value;
		}

		public static int ToInt32(BigInteger v)
		{
			return v;
		}

		public static BigInteger operator +(BigInteger a, BigInteger b)
		{
			return new BigInteger(a.m_Value + b.m_Value);
		}

		public static BigInteger operator *(BigInteger a, BigInteger b)
		{
			return new BigInteger(a.m_Value * b.m_Value);
		}

		public static bool operator <(BigInteger a, BigInteger b)
		{
			return a.m_Value < b.m_Value;
		}

		public static bool operator >(BigInteger a, BigInteger b)
		{
			return a.m_Value > b.m_Value;
		}

		public static bool operator <=(BigInteger a, BigInteger b)
		{
			return a.m_Value <= b.m_Value;
		}

		public static bool operator >=(BigInteger a, BigInteger b)
		{
			return a.m_Value >= b.m_Value;
		}

		public override string ToString()
		{
			return m_Value.ToString();
		}
	}
}

namespace Ixberex.Extension
{
	public static class BigIntToShortHelper
	{
		private static readonly string[] s_Units = { "", "K", "M", "B", "T" };

		/// <summary>
		/// Thousands steps with up to two decimals, e.g. 12345 gives "12.35K".
		/// </summary>
		public static string BigToShortString(BigInteger value)
		{
			double v = (double)value.m_Value;
			int unit = 0;
			// Divides by 1000 until the value is below 1000 or the last unit is reached. For
			// example, 1500000 ends as 1.5 with "M". Past T the number just grows, and a negative
			// value scales by its magnitude.
			while (System.Math.Abs(v) >= 1000 && unit < s_Units.Length - 1)
			{
				v /= 1000;
				unit++;
			}
			return v.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + s_Units[unit];
		}
	}
}
