/*
 * Holds a list of AccessoryVO items and a sort order value, with a lookup by unique id.
 */
using System;
using System.Collections.Generic;

public class AccessoryListVO
{
	public AccessoryListVO()
	{
		sort_order = 0;
		accessory = new List<AccessoryVO>();
	}

	/////////////////////// GUI側で扱う
	/// <summary> 並び替えの順番(昇順や降順) </summary>
	public int sort_order
	{
		get;
		set;
	}

	/// <summary>
	/// アクセサリのリスト
	/// </summary>
	public List<AccessoryVO> accessory
	{
		get;
		set;
	}


	public AccessoryVO GetAccessoryVOByUqid(Nullable<long> uqid)
	{
		if (uqid == null)
		{
			return null;
		}

		// A linear scan returns the first item whose accessory_uqid equals uqid; no match gives
		// null.
		for (int ii=0; ii<accessory.Count; ii++)
		{
			if (accessory[ii].accessory_uqid == uqid && uqid != null)
			{
				return accessory[ii];
			}
		}

		return null;
	}
}
