using System.Reflection;

/// <summary>
/// モーションアニメ置き換えマスター(motion_anim_mast)の保持クラス。
/// キャラごとに1行で、列名がアニメ名、値が置き換え先のアニメ名。
/// 演出アニメの列(effect_xxx)はZオフセットを列(effect_xxx_offset)に持つ。
/// </summary>
public class motion_anim_mast_Proxy
{
	static bool	m_tIsLoadFinish;

	static motion_anim_mast_VOs	m_motion_anim_mast_VOs = null;

	public static void mfLoadAsync()
	{
		m_tIsLoadFinish	= false;
		ResourceUtil.LoadExcelMasterAny<motion_anim_mast_VOs>("motion_anim_mast_VOs", (motion_anim_mast_VOs aValue) =>
		{
			m_motion_anim_mast_VOs = aValue;
			m_tIsLoadFinish = true;
		});
	}

	public static bool	mfIsLoadFinish()
	{
		return m_tIsLoadFinish;
	}

	/// <summary>
	/// キャラのアニメ名を置き換える。行・列が無いか値が空・"null"の時は元の名前のまま。
	/// </summary>
	public static string Get_anim(string a_chara_id, string a_anim)
	{
		string anim = GetColumn(a_chara_id, a_anim);
		return anim == null ? a_anim : anim;
	}

	/// <summary>
	/// 演出アニメのZオフセットを返す。キャラの行に置き換えが無い時は既定値のまま。
	/// </summary>
	public static float Get_anim_offset(string a_chara_id, string a_anim, float a_default_offset)
	{
		if (GetColumn(a_chara_id, a_anim) == null) { return a_default_offset; }
		FieldInfo offset = typeof(motion_anim_mast_VO).GetField(a_anim + "_offset");
		if (offset == null || offset.FieldType != typeof(float)) { return a_default_offset; }
		return (float)offset.GetValue(Get_motion_anim_mast_VO(a_chara_id));
	}

	/// <summary>
	/// キャラの行の、アニメ名の列の値。無い時はnull。
	/// </summary>
	private static string GetColumn(string a_chara_id, string a_anim)
	{
		if (string.IsNullOrEmpty(a_anim)) { return null; }
		motion_anim_mast_VO vo = Get_motion_anim_mast_VO(a_chara_id);
		if (vo == null) { return null; }
		FieldInfo column = typeof(motion_anim_mast_VO).GetField(a_anim);
		if (column == null || column.FieldType != typeof(string)) { return null; }
		string value = (string)column.GetValue(vo);
		if (string.IsNullOrEmpty(value) || value == "null") { return null; }
		return value;
	}

	private static motion_anim_mast_VO Get_motion_anim_mast_VO(string a_chara_id)
	{
		for (int i = 0; i < m_motion_anim_mast_VOs.elements.Count; i++)
		{
			if (m_motion_anim_mast_VOs.elements[i].chara_id == a_chara_id)
			{
				return m_motion_anim_mast_VOs.elements[i];
			}
		}
		return null;
	}
}
