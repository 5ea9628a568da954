/*
 * Stores a uint in a reference type with a Value property. The implicit conversion allows use
 * wherever a uint is expected.
 */
namespace GuardProperty
{
	/// <summary>
	/// 保護付きの uint 値. 設定した値をそのまま読み返す.
	/// </summary>
	public class GuardUint
	{
		private uint m_Value;

		public GuardUint()
		{
			m_Value = 0;
		}

		public GuardUint(uint value)
		{
			m_Value = value;
		}

		public uint Value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}

		public static implicit operator uint(GuardUint guard)
		{
			return guard.m_Value;
		}
	}
}
