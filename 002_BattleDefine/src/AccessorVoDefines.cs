/// <summary>
/// アクセサリの値の定義
/// </summary>
public enum AccessorVoDefines
{
	NORMAL_LEVEL = 1,	// 強化していないレベル
}
