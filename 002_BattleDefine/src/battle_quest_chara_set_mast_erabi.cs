/** マスターデータ battle_quest_chara_set_mast */
[System.Serializable]
public class battle_quest_chara_set_mast_VO
{
	/// <summary>
	/// Each row pairs a base_chara_id with a replace_chara_id under a chapter_id and quest_id.
	/// Nothing is guarded, so the empty Init and CheckAlteration never log.
	/// </summary>
	public string chapter_id;
	public string quest_id;
	public string base_chara_id;
	public string replace_chara_id;

	public void Init()
	{
	}

	public void CheckAlteration(ref CheatLogString cheatLog)
	{
	}
}
/** マスターデータ VOs battle_quest_chara_set_mast */
public class battle_quest_chara_set_mast_VOs : UnityEngine.ScriptableObject
{
	/// <summary>
	/// Both loops visit each row once and change nothing.
	/// </summary>
	public System.Collections.Generic.List<battle_quest_chara_set_mast_VO> elements = new System.Collections.Generic.List<battle_quest_chara_set_mast_VO>();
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
