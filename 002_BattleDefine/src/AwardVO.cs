/// <summary>
/// 所持している称号1つ。
/// </summary>
public class AwardVO
{
	/// <summary>categoryの値</summary>
	public enum CATEGORY
	{
		/// <summary>
		/// Compared with the int stored in category. Values follow the declaration order, starting
		/// at 0.
		/// </summary>
		CHARA = 0,
		ENEMY,
		QUEST,
		SPECIAL,
	}

	/// <summary>rarityの値</summary>
	public enum RARITY_TYPE
	{
		PLATINUM = 0,
		GOLD,
		SILVER,
		COPPER,
	}

	/// <summary>
	/// Everything except is_set is fixed at construction. Only is_set can change later, when the
	/// award is put on or taken off the player.
	/// </summary>
	public AwardVO(string a_award_id, int a_rarity, int a_category, long a_get_time, bool a_is_set)
	{
		this.award_id = a_award_id;
		this.rarity = a_rarity;
		this.category = a_category;
		this.get_time = a_get_time;
		this.is_set = a_is_set;
	}

	public string award_id { get; private set; }

	public int rarity { get; private set; }

	public int category { get; private set; }

	public long get_time { get; private set; }

	/// <summary>プレイヤーに付けているか</summary>
	public bool is_set { get; set; }
}
