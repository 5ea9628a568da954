namespace GuardProperty
{
	/// <summary>
	/// 保護付きの string 値 (経路表 rot_VO の条件値). 値を読み書きするコードはまだ無いので、型だけを持つ.
	/// </summary>
	public class GuardString
	{
	}
}
