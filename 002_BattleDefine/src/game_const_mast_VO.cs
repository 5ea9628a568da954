/*
 * Keeps constants as id and param string pairs, so callers must parse param themselves, and holds
 * them in a ScriptableObject list. The list forwards Init and CheckAlteration to every row, but
 * the row bodies are empty, so neither call changes anything.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class game_const_mast_VO
{
	public string id;
	public string param;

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
/// game_const_mast VOの複数保持クラス、VO操作用
/// </summary>
public class game_const_mast_VOs: ScriptableObject
{
	public List<game_const_mast_VO> elements=new List<game_const_mast_VO>();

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
