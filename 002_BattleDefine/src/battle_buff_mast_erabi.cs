/** マスターデータ battle_buff_mast */
[System.Serializable]
public class battle_buff_mast_VO
{
	/// <summary>
	/// id identifies the row. No field is guarded, so Init and CheckAlteration below are empty and
	/// never write to the log.
	/// </summary>
	public string id;
	public int condition_type;
	public int type;
	public int group_id;
	/// <summary>
	/// cancel_group_id holds a list of group ids. Nothing in this class reads, captures or checks
	/// it.
	/// </summary>
	public System.Collections.Generic.List<int> cancel_group_id;
	public string icon_id;
	public int effect_priority;
	public string start_effect_id;
	public int start_center_center;
	public float start_x;
	public float start_y;
	public float start_z;
	public string start_se_id;
	public string effect_id;
	public int center_center;
	public float x;
	public float y;
	public float z;
	public string attach_buff_id;
	public string end_se_id;
	public string resist_id;
	public int cancel_on_detach;
	/// <summary>
	/// param and condition_param are plain strings stored as loaded and never compared.
	/// </summary>
	public string param;
	public int count_down_type;
	public int limit_same_num;
	public string condition_param;
	public int cancel_group_condition;
	public string count_se_id;

	public void Init()
	{
	}

	public void CheckAlteration(ref CheatLogString cheatLog)
	{
	}
}
/** マスターデータ VOs battle_buff_mast */
public class battle_buff_mast_VOs : UnityEngine.ScriptableObject
{
	/// <summary>
	/// The loops call the empty per-row methods. On this table Init does nothing, and
	/// CheckAlteration leaves the log unchanged for any number of rows, including zero.
	/// </summary>
	public System.Collections.Generic.List<battle_buff_mast_VO> elements = new System.Collections.Generic.List<battle_buff_mast_VO>();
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
