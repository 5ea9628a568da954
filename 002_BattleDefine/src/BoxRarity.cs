/// <summary>
/// ボックスレアリティ種別
/// </summary>
public enum BoxRarity
{
	NONE = 0,
	NORMAL,
	SILVER,
	GOLD,
	/// <summary>
	/// MAX is 4, one past GOLD, and is not a rarity itself.
	/// </summary>
	MAX
}
