/*
 * Links an integer resources_id to a filename with main and sub category types, and keeps a
 * ScriptableObject list of rows. That list's Init and CheckAlteration calls reach empty row
 * methods, so nothing is guarded.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class picture_book_mast_VO
{
	public int resources_id;
	public string filename;
	public int main_category_type;
	public int sub_category_type;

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
/// picture_book_mast VOの複数保持クラス、VO操作用
/// </summary>
public class picture_book_mast_VOs: ScriptableObject
{
	public List<picture_book_mast_VO> elements=new List<picture_book_mast_VO>();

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
