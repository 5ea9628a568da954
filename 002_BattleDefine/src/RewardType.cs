/// <summary>
/// 報酬の種類.
/// </summary>
public enum RewardType
{
	CHARA = 0,
	ACCESSORY,
	ITEM,
	GOLD_COIN,
	SILVER_COIN,
	COPPER_COIN,
	SOUL,
	AWARD,
}
