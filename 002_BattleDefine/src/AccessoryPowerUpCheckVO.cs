/*
 * Holds the per-material coin cost, an experience element bonus rate and an experience table for a
 * power-up.
 */
using System.Collections.Generic;

public class AccessoryPowerUpCheckVO
{
	public AccessoryPowerUpCheckVO()
	{
		consume_copper_coin_par_material = 0;
		exp_table = new List<long>();
	}

	public long consume_copper_coin_par_material
	{
		get;
		set;
	}

	public float exp_element_bonus_rate
	{
		get;
		set;
	}
	
	public List<long> exp_table
	{
		get;
		set;
	}
}
