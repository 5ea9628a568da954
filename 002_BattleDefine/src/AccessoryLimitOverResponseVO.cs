/*
 * Carries before-and-after values from a limit-over result: coin counts, maximum level and
 * limit-over count, plus the accessory's ids and an experience table.
 */
using System.Collections.Generic;

public class AccessoryLimitOverResponseVO
{
	public AccessoryLimitOverResponseVO()
	{
		copper_coin_before = 0;
		copper_coin_after = 0;
		accessory_uqid = 0;
		accessory_id = string.Empty;
		max_level_before = 0;
		max_level_after = 0;
		limit_over_before = 0;
		limit_over_after = 0;
		// This experience table holds int values, while the power-up types use long tables.
		exp_table = new List<int>();
	}

	// アクセサリUQID
	public long accessory_uqid
	{
		get;
		set;
	}

	public string accessory_id
	{
		get;
		set;
	}

	// 強化前の最大レベル
	public int max_level_before
	{
		get;
		set;
	}

	// 強化後の最大レベル
	public int max_level_after
	{
		get;
		set;
	}

	// 進化前のLIMIT OVER回数
	public uint limit_over_before
	{
		get;
		set;
	}

	// 進化後のLIMIT OVER回数
	public uint limit_over_after
	{
		get;
		set;
	}

	// 経験値テーブル
	public List<int> exp_table
	{
		get;
		set;
	}

	// 強化前のコイン枚数
	public int copper_coin_before
	{
		get;
		set;
	}

	// 強化後のコイン枚数
	public int copper_coin_after
	{
		get;
		set;
	}
}
