/*
 * Carries before-and-after values from a power-up result: coins, level and experience, along with
 * the new maximum level, an experience table and a success degree string.
 */
using System.Collections.Generic;

public class AccessoryPowerUpResponseVO
{
	/// <summary>
	/// String values named for success_degree, which the constructor sets to empty.
	/// </summary>
	public const string SUCCESS_DEGREE_SUCCESS    = "success";
	public const string SUCCESS_DEGREE_EXCELLENT  = "excellent";

	/// <summary>
	/// Every property except max_level is reset here; max_level keeps the int default of 0.
	/// </summary>
	public AccessoryPowerUpResponseVO()
	{
		success_degree = string.Empty;
		copper_coin_before = 0;
		copper_coin_after = 0;
		accessory_uqid = 0;
		accessory_id = string.Empty;
		level_before = 0;
		level_after = 0;
		exp_before = 0;
		exp_after = 0;
		exp_table = new List<long>();
	}

	// 成功度
	public string success_degree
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

	// アクセサリUQID
	public long accessory_uqid
	{
		get;
		set;
	}

	// アクセサリID
	public string accessory_id
	{
		get;
		set;
	}

	// 強化前のレベル
	public int level_before
	{
		get;
		set;
	}

	// 強化後のレベル
	public int level_after
	{
		get;
		set;
	}

	// 強化前の経験値
	public long exp_before
	{
		get;
		set;
	}

	// 強化後の経験値
	public long exp_after
	{
		get;
		set;
	}
	
	// 強化後の最大レベル
	public int max_level
	{
		get;
		set;
	}

	// 経験値テーブル
	public List<long> exp_table
	{
		get;
		set;
	}
}
