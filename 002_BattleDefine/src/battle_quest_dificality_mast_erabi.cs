/** マスターデータ battle_quest_dificality_mast */
[System.Serializable]
public class battle_quest_dificality_mast_VO
{
	/// <summary>
	/// None of these fields has a guard copy, including cost, recommended_force and
	/// recommended_level. The empty Init and CheckAlteration leave them unchecked.
	/// </summary>
	public string chapter_id;
	public string quest_id;
	public int dificality;
	public string first_clear_item_info;
	public uint recommended_force;
	public string condition_id;
	public string condition_desc;
	public string mission_type_1;
	public string mission_type_2;
	public string mission_type_3;
	public string enemy_list;
	public uint cost;
	/// <summary>
	/// recommended_force_automated is a plain bool stored as loaded.
	/// </summary>
	public bool recommended_force_automated;
	public uint recommended_level;
	public uint limit_add_lv_clear_cnt;
	public uint add_round_recommended_force;

	public void Init()
	{
	}

	public void CheckAlteration(ref CheatLogString cheatLog)
	{
	}
}
/** マスターデータ VOs battle_quest_dificality_mast */
public class battle_quest_dificality_mast_VOs : UnityEngine.ScriptableObject
{
	/// <summary>
	/// Both loops call empty per-row methods, so on this table they have no effect on rows or log.
	/// </summary>
	public System.Collections.Generic.List<battle_quest_dificality_mast_VO> elements = new System.Collections.Generic.List<battle_quest_dificality_mast_VO>();
	public void Init()
	{
		for(int i = 0; i < this.elements.Count; i++)
		{
			this.elements[i].Init();
		}
	}

	public void CheckAlteration(ref CheatLogString cheatLog)
	{
		for(int i = 0; i < this.elements.Count; i++)
		{
			this.elements[i].CheckAlteration(ref cheatLog);
		}
	}
}
