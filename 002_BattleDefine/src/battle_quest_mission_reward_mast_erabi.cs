/** マスターデータ battle_quest_mission_reward_mast */
[System.Serializable]
public class battle_quest_mission_reward_mast_VO
{
	/// <summary>
	/// The columns chapter_id, quest_id, dificality and mission_type_id have the same names as
	/// columns in the difficulty and mission tables. None of them is guarded.
	/// </summary>
	public string chapter_id;
	public string quest_id;
	public int dificality;
	public uint mission_id;
	public string mission_type_id;
	public string item_info;

	public void Init()
	{
	}

	public void CheckAlteration(ref CheatLogString cheatLog)
	{
	}
}
/** マスターデータ VOs battle_quest_mission_reward_mast */
public class battle_quest_mission_reward_mast_VOs : UnityEngine.ScriptableObject
{
	/// <summary>
	/// Both loops call the empty per-row methods, so this table never adds to the cheat log.
	/// </summary>
	public System.Collections.Generic.List<battle_quest_mission_reward_mast_VO> elements = new System.Collections.Generic.List<battle_quest_mission_reward_mast_VO>();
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
