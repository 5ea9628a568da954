/// <summary>
/// 引き継ぎで別のIDに移ったか（PlayerPrefs OutGameConst.key_TakeoverDeviatedId の値）
/// </summary>
public enum Merge_TakeOver
{
	OFF = 0,	// 移っていない
}
