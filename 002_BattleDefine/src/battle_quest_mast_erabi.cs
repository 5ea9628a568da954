/** マスターデータ battle_quest_mast */
[System.Serializable]
public class battle_quest_mast_VO
{
	/// <summary>
	/// Rows carry chapter_id and quest_id, the same column names used in the difficulty and
	/// chara-set tables. Nothing here is guarded.
	/// </summary>
	public string chapter_id;
	public string quest_id;
	public string quest_name;
	public string quest_desc;
	/// <summary>
	/// scenario_id is a list of strings. Like every field in this row, it is neither captured nor
	/// checked.
	/// </summary>
	public System.Collections.Generic.List<string> scenario_id;
	public int is_helper;
	public int tutorial_progress;
	public string battle_type;
	public int limit_chara_type_group;
	public string is_use_guest_chara;
	public string recommend_characteristic;

	public void Init()
	{
	}

	public void CheckAlteration(ref CheatLogString cheatLog)
	{
	}
}
/** マスターデータ VOs battle_quest_mast */
public class battle_quest_mast_VOs : UnityEngine.ScriptableObject
{
	/// <summary>
	/// Both loops call the empty Init and CheckAlteration of each row and so change nothing.
	/// </summary>
	public System.Collections.Generic.List<battle_quest_mast_VO> elements = new System.Collections.Generic.List<battle_quest_mast_VO>();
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
