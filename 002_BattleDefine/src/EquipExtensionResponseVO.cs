/*
 * Holds the silver and gold coin amounts before and after an equip extension, along with the
 * accessory equip capacity before, after and its limit. The default constructor zeroes all seven
 * values. The dictionary constructor reads each value through DictionaryUtil.GetInt under a key
 * spelled the same as its property.
 */
using System.Collections.Generic;

public class	EquipExtensionResponseVO
{
	public EquipExtensionResponseVO()
	{
		this.silver_coin_before = 0;
		this.silver_coin_after = 0;
		this.gold_coin_before = 0;
		this.gold_coin_after = 0;
		this.max_equ_accessory_cnt_before = 0;
		this.max_equ_accessory_cnt_after = 0;
		this.max_equ_accessory_cnt_limit = 0;
	}

	/// <summary>
	/// The key strings must match the response exactly. A missing key yields whatever
	/// DictionaryUtil.GetInt returns for it.
	/// </summary>
	public EquipExtensionResponseVO( Dictionary<string, object> dict )
	{
		this.silver_coin_before = DictionaryUtil.GetInt( dict, "silver_coin_before" );
		this.silver_coin_after = DictionaryUtil.GetInt( dict, "silver_coin_after" );
		this.gold_coin_before = DictionaryUtil.GetInt( dict, "gold_coin_before" );
		this.gold_coin_after = DictionaryUtil.GetInt( dict, "gold_coin_after" );
		this.max_equ_accessory_cnt_before = DictionaryUtil.GetInt( dict, "max_equ_accessory_cnt_before" );
		this.max_equ_accessory_cnt_after = DictionaryUtil.GetInt( dict, "max_equ_accessory_cnt_after" );
		this.max_equ_accessory_cnt_limit = DictionaryUtil.GetInt( dict, "max_equ_accessory_cnt_limit" );
	}

	/// <summary>
	/// The setters are private, so these values stay fixed after construction.
	/// </summary>
	public int silver_coin_before				{get;private set;}
	public int silver_coin_after				{get;private set;}
	public int gold_coin_before					{get;private set;}
	public int gold_coin_after					{get;private set;}
	public int max_equ_accessory_cnt_before		{get;private set;}
	public int max_equ_accessory_cnt_after		{get;private set;}
	public int max_equ_accessory_cnt_limit		{get;private set;}
}
