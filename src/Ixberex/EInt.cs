namespace Ixberex
{
	/// <summary>
	/// An int field of tables and saves; it converts to and from int both ways.
	/// </summary>
	public struct EInt
	{
		private int m_Value;

		public static implicit operator EInt(int v)
		{
			return new EInt { m_Value = v };
		}

		public static implicit operator int(EInt v)
		{
			return v.m_Value;
		}
	}

	/// <summary>
	/// A float field of tables and saves; it converts to and from float both ways.
	/// </summary>
	public struct EFloat
	{
		private float m_Value;

		public static implicit operator EFloat(float v)
		{
			return new EFloat { m_Value = v };
		}

		public static implicit operator float(EFloat v)
		{
			return v.m_Value;
		}
	}
}
