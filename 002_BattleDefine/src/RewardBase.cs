/// <summary>
/// 報酬 1 件の共通部分. キャラ・装備・アイテムなどの報酬 VO はこれを継承する.
/// reward_type はサーバーの種類文字列 ("chara", "accessory", "item", "gold_coin", "silver_coin",
/// "copper_coin", "soul" ...), m_RewardType はそれを enum にしたもの.
/// </summary>
public class RewardBase
{
	// 報酬の種類.
	public RewardType m_RewardType;

	// サーバーの種類文字列.
	public string reward_type;

	// キャラ ID / 装備 ID / アイテム ID (通貨と魂では種類文字列).
	public string m_RewardId;

	// 表示名 (マスターの名前).
	public string m_RewardTitle;

	// 個数. 個数を持たない報酬は null.
	public int? m_RewardCount;

	// 宝箱の見た目 (1: 通常, 2, 3: レア). 指定が無ければ 0.
	public int box_rarity;

	// 初めて手に入れたものか.
	public bool m_IsNew;

	// 所持上限を超えてプレゼントボックスへ送られたか.
	public bool present;

	// この報酬で得たソウルの数 (重複したキャラがソウルになった分など).
	public int m_Soul;

	public RewardBase(string a_RewardType, string a_RewardId, int? a_RewardCount)
	{
		reward_type = a_RewardType;
		m_RewardType = ToRewardType(a_RewardType);
		m_RewardId = a_RewardId;
		m_RewardCount = a_RewardCount;
		m_RewardTitle = GetTitle(m_RewardType, a_RewardId) ?? string.Empty;
	}

	/// <summary>
	/// マスターにある表示名. キャラ・装備・称号はそれぞれのマスター、通貨はテキストマスター、他はアイテムマスター.
	/// </summary>
	private static string GetTitle(RewardType a_RewardType, string a_RewardId)
	{
		switch (a_RewardType)
		{
			case RewardType.CHARA:
				chara_mast_VO chara = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(a_RewardId);
				return chara == null ? null : chara.chara_name;
			case RewardType.ACCESSORY:
				accessory_mast_VO accessory = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(a_RewardId);
				return accessory == null ? null : accessory.accessory_name;
			case RewardType.AWARD:
				award_mast_VO award = award_mast_proxy.Get_award_mast_VO_From_Id(a_RewardId);
				return award == null ? null : award.award_name;
			case RewardType.GOLD_COIN:
				return text_mast_Proxy.Get_string("CURRENCY_GOLD_NAME");
			case RewardType.SILVER_COIN:
				return text_mast_Proxy.Get_string("CURRENCY_SILVER_NAME");
			case RewardType.COPPER_COIN:
				return text_mast_Proxy.Get_string("CURRENCY_COPPER_NAME");
			default:
				return item_mast_Proxy.GetItemNameFromID(a_RewardId);
		}
	}

	/// <summary>
	/// 通常の宝箱 (レアでない) で出る報酬か.
	/// </summary>
	public virtual bool IsNormalRarity()
	{
		return box_rarity <= 1;
	}

	/// <summary>
	/// サーバーの種類文字列を RewardType にする. 知らない文字列はアイテム扱い.
	/// </summary>
	public static RewardType ToRewardType(string a_RewardType)
	{
		switch (a_RewardType)
		{
			case "chara":		return RewardType.CHARA;
			case "accessory":	return RewardType.ACCESSORY;
			case "gold_coin":	return RewardType.GOLD_COIN;
			case "silver_coin":	return RewardType.SILVER_COIN;
			case "copper_coin":	return RewardType.COPPER_COIN;
			case "soul":		return RewardType.SOUL;
			case "award":		return RewardType.AWARD;
			default:			return RewardType.ITEM;
		}
	}
}
