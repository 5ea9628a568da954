/// <summary>
/// Computes an accessory's experience bar from the first two entries of exp_table: expNext is their
/// difference, expNow is exp above entry 0 capped at expNext, and maskRate is expNow/expNext. A
/// single-entry table gives a full bar with zero counts.
/// </summary>
public class AccessoryUtil
{
	//=========================================================================
	//  処理.
	//=========================================================================
	
	//! 経験値Bar取得
	public static void GetExpBarParam( AccessoryVO accessoryVo, ref float maskRate, ref long expNow, ref long expNext )
	{
		maskRate = 0;
		expNow = 0;
		expNext = 0;
		
		if( accessoryVo.exp_table.Count == 1 )
		{
		    maskRate = 1.0f;
		}
		else
		{
    		expNext = (accessoryVo.exp_table[1] - (accessoryVo.exp_table[0] - 0));

    		expNow = accessoryVo.exp - (accessoryVo.exp_table[0] - 0);

    		if( expNow >= expNext )
    		{
    			expNow = expNext;
    		}
    		
			maskRate = (float)expNow / (float)expNext;
		}
	}
}
