/// <summary>
/// 入手経路タイプ
/// </summary>
public enum CharaGetType
{
	// デフォルト入手
	DEFAULT = 0,

	// 覚醒によってアンロック
	AWAKE = 1,
}
