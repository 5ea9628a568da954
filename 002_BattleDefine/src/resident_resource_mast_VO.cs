/*
 * Lists resources by integer type, string key and level, and keeps them in a ScriptableObject
 * list. That list forwards Init and CheckAlteration to every row, where both methods are empty, so
 * no field is copied or checked.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class resident_resource_mast_VO
{
	public int type;
	public string key;
	public int level;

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
/// resident_resource_mast VOの複数保持クラス、VO操作用
/// </summary>
public class resident_resource_mast_VOs: ScriptableObject
{
	public List<resident_resource_mast_VO> elements=new List<resident_resource_mast_VO>();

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
