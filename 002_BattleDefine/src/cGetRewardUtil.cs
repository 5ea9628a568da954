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
		/// <summary>
		/// Each member takes its number from that constant at compile time, so renumbering a TYPE_*
		/// constant renumbers the matching member too.
		/// </summary>
		CHARA = cItemIconController.TYPE_CHARA,
		SKILL = cItemIconController.TYPE_ACCESSORY_SKILL,
		ACCESSORY = cItemIconController.TYPE_ACCESSORY_EQUIP,
		ITEM = cItemIconController.TYPE_ITEM_OTHER,
		GIFT = cItemIconController.TYPE_ITEM_GIFT,
		COSTUME = cItemIconController.TYPE_ITEM_COSTUME,
		BG = cItemIconController.TYPE_ITEM_BG,
		/// <summary>
		/// RECOVERY uses the consumable item icon type.
		/// </summary>
		RECOVERY = cItemIconController.TYPE_ITEM_CONSUME,
		COIN = cItemIconController.TYPE_CURRENCY,
	}
}
