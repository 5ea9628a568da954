/*
 * Holds before-and-after values for copper coin, level and experience, plus the accessory's
 * identifiers and an experience table.
 */
using System.Collections.Generic;

public class AccessorySaleResponseVO
{
	public string success_degree { get; set; }

	public long copper_coin_before { get; set; }

	public long copper_coin_after { get; set; }

	public int accessory_uqid { get; set; }

	public string accessory_id { get; set; }

	public int level_before { get; set; }

	public int level_after { get; set; }

	public int exp_before { get; set; }

	public int exp_after { get; set; }

	public int max_level { get; set; }

	public List<int> exp_table { get; set; }

	public AccessorySaleResponseVO()
	{
		// Calling Clear here gives a new instance empty strings and an empty exp_table instead of
		// nulls.
		this.Clear();
	}

	public void Clear()
	{
		this.success_degree = string.Empty;
		this.copper_coin_before = 0L;
		this.copper_coin_after = 0L;
		this.accessory_uqid = 0;
		this.accessory_id = string.Empty;
		this.level_before = 0;
		this.level_after = 0;
		this.exp_before = 0;
		this.exp_after = 0;
		// Assigns a new list rather than emptying the old one, so a list taken from this object
		// earlier keeps its contents.
		this.exp_table = new List<int>();
	}
}
