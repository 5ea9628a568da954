/// <summary>
/// キャラソウルタイプ
/// </summary>
public enum CharaSoulType
{
	/// <summary>
	/// SR
	/// </summary>
	SR = 0,
	/// <summary>
	/// UR
	/// </summary>
	UR = 1
}
