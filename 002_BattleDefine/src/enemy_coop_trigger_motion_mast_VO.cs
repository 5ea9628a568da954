/*
 * Holds, per enemy_id, a list of motion_id values and a list of trigger_type values, with a
 * ScriptableObject container whose Init and CheckAlteration loops call row methods that do
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class enemy_coop_trigger_motion_mast_VO
{
	public string enemy_id;
	public List<int> motion_id;
	public List<int> trigger_type;

	public void Init()
	{
	}

	public void CheckAlteration(ref CheatLogString cheatLog)
	{
	}
}
#endregion

#region
/// <summary>
/// enemy_coop_trigger_motion_mast VOの複数保持クラス、VO操作用
/// </summary>
public class enemy_coop_trigger_motion_mast_VOs: ScriptableObject
{
	/// <summary>
	/// Empty by default, so a fresh container's loops make no calls.
	/// </summary>
	public List<enemy_coop_trigger_motion_mast_VO> elements=new List<enemy_coop_trigger_motion_mast_VO>();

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
