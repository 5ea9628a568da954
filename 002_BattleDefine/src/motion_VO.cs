/*
 * Describes one motion for a chara_id by integer id. It holds an end_time, two anime ids with a
 * speed and z offset, and integer ids such as move_id, attack_id, effect_id and se_id. The
 * ScriptableObject list forwards Init and CheckAlteration to each row, whose bodies are empty.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class motion_VO
{
	public string chara_id;
	public int id;
	public float end_time;
	public string anime_id;
	public string anime_id2;
	public float anime_speed;
	public float anime2_z_offset;
	public int anime_loop;
	public int chain_id;
	public int move_id;
	public int attack_id;
	public int effect_id;
	public int charge_loop_effect_id;
	public int charge_effect_id;
	public int se_id;
	public int invalid;
	public string invalid_param;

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
/// motion VOの複数保持クラス、VO操作用
/// </summary>
public class motion_VOs: ScriptableObject
{
	public List<motion_VO> elements=new List<motion_VO>();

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
