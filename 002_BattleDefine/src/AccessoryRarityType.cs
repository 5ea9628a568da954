/// <summary>
/// 装備のレアリティ (★1 ～ ★4). 値はマスターの rarity.
/// </summary>
public enum AccessoryRarityType
{
	ONE = 10,
	TWO = 20,
	THREE = 30,
	FOUR = 40,
}
