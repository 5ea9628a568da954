/// <summary>
/// アクセサリの限界突破の段階
/// </summary>
public enum AccessoryLimitOver
{
	None = 0,	// 限界突破していない
}
