/// <summary>
/// Holds one gacha box entry: its reward type, its included and remaining counts, the chara,
/// accessory or item info strings, and an optional accessory rarity. GetInfo returns the raw id or
/// info string that matches the reward type. m_RewardId is recomputed on every read through
/// GetRewardId, which splits item_info on colons for items and coins. An item needs at least three
/// fields and yields the second: "a:42:3" gives "42", while "a:42" gives an empty string and logs
/// an error.
/// </summary>
public class GachaBoxItemVO
{
	public GachaBoxItemVO( string a_reward_type, int a_include_cnt, int a_remain_cnt, string a_chara_id, string a_accessory_id, string a_item_info, int? a_accessory_rarity)
	{
		reward_type		= a_reward_type;
		include_cnt		= a_include_cnt;
		remain_cnt		= a_remain_cnt;
		chara_id		= a_chara_id;
		accessory_id	= a_accessory_id;
		item_info		= a_item_info;
		accessory_rarity = a_accessory_rarity;
	}

	public string m_RewardId
	{
		get{ return GetRewardId(); }
	}
	public string reward_type
	{
		get;
		private set;
	}
	public int include_cnt
	{
		get;
		private set;
	}
	public int remain_cnt
	{
		get;
		private set;
	}
	public string chara_id
	{
		get;
		private set;
	}
	public string accessory_id
	{
		get;
		private set;
	}
	public string item_info
	{
		get;
		private set;
	}
	public int? accessory_rarity
	{
		get;
		private set;
	}

	public string GetInfo()
	{
		// reward_type must not be null, because Equals is called on it.
		if(reward_type.Equals("chara"))
		{
			return chara_id;
		}
		else if(reward_type.Equals("accessory"))
		{
			return accessory_id;
		}
		else
		{
			return item_info;
		}
	}
	// 付与するIDを取得する
	private string GetRewardId()
	{
		// 返却用変数
		string[] splitRewardId = null;

		// プレゼントの種類で分岐
		switch( reward_type )
		{
			case "chara":
				return chara_id;
			case "accessory":
				return accessory_id;
			// アイテム
			case "item":
				// アイテムIDを取得する コロンで分割
				splitRewardId = item_info.Split( ':');
				// 取得できている事をちぇっく
				if( splitRewardId.Length <= 2 )
				{
					// デバッグログ
					new BaseDebug().LogErrorFormat( "itemIDを取得できませんでした。item_info {0}",item_info);
					// 空で返す
					return string.Empty;
				}
				else
				{
					// アイテムを返す
					return splitRewardId[1];
				}
			// A coin's currency is the first colon field, so "silver_coin:100" gives
			// "silver_coin". Info with no colon gives an empty string and logs an error.
			case "copper_coin":
			case "silver_coin":
			case "gold_coin":
				// 通貨の種類を取得する コロンで分割
				splitRewardId = item_info.Split( ':');
				// 取得できている事をちぇっく
				if( splitRewardId.Length <= 1 )
				{
					// デバッグログ
					new BaseDebug().LogErrorFormat( "通貨の種類を取得できませんでした。item_info {0}",item_info);
					// 空で返す
					return string.Empty;
				}
				else
				{
					// 通貨の種類を返す
					return splitRewardId[0];
				}
			// Any other reward type, such as a misspelled one, yields an empty id.
			default:
				// 空で返す
				return string.Empty;
		}
	}
}
