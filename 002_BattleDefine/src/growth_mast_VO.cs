/*
 * Holds growth rates per growth_id and level, guarding rate the same way enemy_mast_VO guards its
 * stats. Init copies rate into a private GuardInt, and CheckAlteration logs any mismatch between
 * the field and that copy. The container runs either call across every row.
 */
using System.Collections.Generic;
using UnityEngine;
using GuardProperty;

#region
[System.Serializable]
public class growth_mast_VO
{
	public string growth_id;
	public int level;
	public int rate; [System.NonSerialized] private GuardInt rate_guard_param;
	public int rate_guard
	{
		get { return (int)rate_guard_param; }
	}

	public void Init()
	{
		rate_guard_param = new GuardInt(rate);
	}

	public void CheckAlteration(ref CheatLogString cheatLog)
	{
		// Example: a rate captured as 120 that now reads 300 logs growth_mast, the growth_id,
		// rate, 120, 300.
		if (rate != (int)rate_guard_param)
		{
			cheatLog.AddMasterDataAlerationString("growth_mast", growth_id, "rate", (int)rate_guard_param, rate);
		}
	}
}
#endregion

#region
/// <summary>
/// growth_mast VOの複数保持クラス、VO操作用
/// </summary>
public class growth_mast_VOs: ScriptableObject
{
	public List<growth_mast_VO> elements=new List<growth_mast_VO>();

	public void Init()
	{
		for (int i = 0; i < elements.Count; i++)
		{
			elements[i].Init();
		}
	}

	public void CheckAlteration(ref CheatLogString cheatLog)
	{
		for (int i = 0; i < elements.Count; i++)
		{
			elements[i].CheckAlteration(ref cheatLog);
		}
	}
}
#endregion
