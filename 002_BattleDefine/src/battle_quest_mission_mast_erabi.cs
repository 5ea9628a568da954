/** マスターデータ battle_quest_mission_mast */
[System.Serializable]
public class battle_quest_mission_mast_VO
{
	/// <summary>
	/// mission_type_id names the mission type. mission_param is a plain int with no guard, so the
	/// empty Init and CheckAlteration never report it.
	/// </summary>
	public string mission_type_id;
	public string mission_desc;
	public string mission_type;
	public int mission_param;

	public void Init()
	{
	}

	public void CheckAlteration(ref CheatLogString cheatLog)
	{
	}
}
/** マスターデータ VOs battle_quest_mission_mast */
public class battle_quest_mission_mast_VOs : UnityEngine.ScriptableObject
{
	/// <summary>
	/// Both loops visit each row once and have no effect here.
	/// </summary>
	public System.Collections.Generic.List<battle_quest_mission_mast_VO> elements = new System.Collections.Generic.List<battle_quest_mission_mast_VO>();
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
