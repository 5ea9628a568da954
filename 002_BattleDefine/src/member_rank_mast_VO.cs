/*
 * Maps a uint rank to a user_rank_name and keeps a ScriptableObject list of such rows. The list
 * calls Init and CheckAlteration on each row in order, but both row methods are empty, so no value
 * is copied or checked.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class member_rank_mast_VO
{
	public uint rank;
	public string user_rank_name;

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
/// member_rank_mast VOの複数保持クラス、VO操作用
/// </summary>
public class member_rank_mast_VOs: ScriptableObject
{
	public List<member_rank_mast_VO> elements=new List<member_rank_mast_VO>();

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
