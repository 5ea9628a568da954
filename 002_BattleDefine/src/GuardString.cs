namespace GuardProperty
{
	/// <summary>
	/// 保護付きの string 値 (経路表 rot_VO の条件値).
	/// </summary>
	public class GuardString
	{
	}
}
