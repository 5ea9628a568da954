/*
 * Describes one movement step for a chara_id and id. It holds an end_time, a shape given by
 * shape_type with a position and a size on x, y and z, and a further x, y, z triple. Integer
 * options such as through, return_type and shape_filter complete the row. Its ScriptableObject
 * list forwards Init and CheckAlteration, which do nothing for these rows.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class move_VO
{
	public string chara_id;
	public int id;
	public float end_time;
	public int shape_type;
	public float shape_x;
	public float shape_y;
	public float shape_z;
	public float size_x;
	public float size_y;
	public float size_z;
	public float x;
	public float y;
	public float z;
	public int type;
	public string param;
	public int through;
	public int return_type;
	public int shape_filter;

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
/// move VOの複数保持クラス、VO操作用
/// </summary>
public class move_VOs: ScriptableObject
{
	public List<move_VO> elements=new List<move_VO>();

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
