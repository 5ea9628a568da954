/*
 * Keeps an int inside a class, read and written through Value. The implicit conversion lets it be
 * used as a plain int.
 */
namespace GuardProperty
{
	/// <summary>
	/// 保護付きの int 値. 設定した値をそのまま読み返す.
	/// </summary>
	public class GuardInt
	{
		private int m_Value;

		public GuardInt()
		{
			m_Value = 0;
		}

		public GuardInt(int value)
		{
			m_Value = value;
		}

		public int Value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}

		public static implicit operator int(GuardInt guard)
		{
			return guard.m_Value;
		}
	}
}
