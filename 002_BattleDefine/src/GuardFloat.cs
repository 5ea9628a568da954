/*
 * Holds a float in a class with a Value property. The implicit conversion lets a GuardFloat be
 * used as a plain float.
 */
namespace GuardProperty
{
	/// <summary>
	/// 保護付きの float 値. 設定した値をそのまま読み返す.
	/// </summary>
	public class GuardFloat
	{
		private float m_Value;

		public GuardFloat()
		{
			m_Value = 0f;
		}

		public GuardFloat(float value)
		{
			m_Value = value;
		}

		public float Value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}

		public static implicit operator float(GuardFloat guard)
		{
			return guard.m_Value;
		}
	}
}
