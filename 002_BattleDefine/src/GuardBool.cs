/*
 * Wraps a bool in a reference type with a Value property. The implicit conversion lets it stand
 * where a bool is expected.
 */
namespace GuardProperty
{
	/// <summary>
	/// 保護付きの bool 値. 設定した値をそのまま読み返す.
	/// </summary>
	public class GuardBool
	{
		private bool m_Value;

		public GuardBool()
		{
			m_Value = false;
		}

		public GuardBool(bool value)
		{
			m_Value = value;
		}

		public bool Value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}

		public static implicit operator bool(GuardBool guard)
		{
			return guard.m_Value;
		}
	}
}
