/// <summary>
/// 報酬のアイコンの種類.
/// </summary>
public class cGetRewardUtil
{
	/// <summary>
	/// アイコンの種類. 値は cItemIconController の TYPE_* と同じ.
	/// </summary>
	public enum RewardType
	{
		CHARA = 0,		// cItemIconController.TYPE_CHARA
		SKILL = 1,		// cItemIconController.TYPE_ACCESSORY_SKILL
		ACCESSORY = 2,		// cItemIconController.TYPE_ACCESSORY_EQUIP
		ITEM = 3,		// cItemIconController.TYPE_ITEM_OTHER
		GIFT = 4,		// cItemIconController.TYPE_ITEM_GIFT
		COSTUME = 5,		// cItemIconController.TYPE_ITEM_COSTUME
		BG = 6,		// cItemIconController.TYPE_ITEM_BG
		RECOVERY = 7,		// cItemIconController.TYPE_ITEM_CONSUME
		COIN = 8,		// cItemIconController.TYPE_CURRENCY
	}
}
