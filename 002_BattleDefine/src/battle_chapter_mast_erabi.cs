/** マスターデータ battle_chapter_mast */
[System.Serializable]
public class battle_chapter_mast_VO
{
	/// <summary>
	/// All fields are strings with no guard copies. Init and CheckAlteration are empty, so this
	/// table never contributes to the cheat log.
	/// </summary>
	public string chapter_id;
	public string chapter_no;
	public string chapter_name;
	public string chapter_desc;
	public string webview_url;

	public void Init()
	{
	}

	public void CheckAlteration(ref CheatLogString cheatLog)
	{
	}
}
/** マスターデータ VOs battle_chapter_mast */
public class battle_chapter_mast_VOs : UnityEngine.ScriptableObject
{
	/// <summary>
	/// Both loops call empty methods, so they affect neither the rows nor the log.
	/// </summary>
	public System.Collections.Generic.List<battle_chapter_mast_VO> elements = new System.Collections.Generic.List<battle_chapter_mast_VO>();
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
