/*
 * Holds the result of a skill extension request: silver and gold coin balances before and after
 * it, and the skill accessory count before, after and at its limit. Each value is read as an int
 * from the response dictionary under a key matching its property name. The parameterless
 * constructor sets every value to zero. Setters are private, so values cannot change after
 * construction.
 */
using System.Collections.Generic;

public class SkillExtensionResponseVO
{
	public int silver_coin_before { get; private set; }

	public int silver_coin_after { get; private set; }

	public int gold_coin_before { get; private set; }

	public int gold_coin_after { get; private set; }

	public int max_skl_accessory_cnt_before { get; private set; }

	public int max_skl_accessory_cnt_after { get; private set; }

	public int max_skl_accessory_cnt_limit { get; private set; }

	public SkillExtensionResponseVO()
	{
		this.silver_coin_before = 0;
		this.silver_coin_after = 0;
		this.gold_coin_before = 0;
		this.gold_coin_after = 0;
		this.max_skl_accessory_cnt_before = 0;
		this.max_skl_accessory_cnt_after = 0;
		this.max_skl_accessory_cnt_limit = 0;
	}

	public SkillExtensionResponseVO(Dictionary<string, object> dict)
	{
		this.silver_coin_before = DictionaryUtil.GetInt(dict, "silver_coin_before");
		this.silver_coin_after = DictionaryUtil.GetInt(dict, "silver_coin_after");
		this.gold_coin_before = DictionaryUtil.GetInt(dict, "gold_coin_before");
		this.gold_coin_after = DictionaryUtil.GetInt(dict, "gold_coin_after");
		this.max_skl_accessory_cnt_before = DictionaryUtil.GetInt(dict, "max_skl_accessory_cnt_before");
		this.max_skl_accessory_cnt_after = DictionaryUtil.GetInt(dict, "max_skl_accessory_cnt_after");
		this.max_skl_accessory_cnt_limit = DictionaryUtil.GetInt(dict, "max_skl_accessory_cnt_limit");
	}
}
