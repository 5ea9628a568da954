/// <summary>
/// モーションアニメ置き換えマスター(motion_anim_mast)の保持クラス。
/// キャラごとに1行で、列名がアニメ名、値が置き換え先のアニメ名。
/// 演出アニメの列(effect_xxx)はZオフセットを列(effect_xxx_offset)に持つ。
/// </summary>
public class motion_anim_mast_Proxy
{
	/// <summary>
	/// Cleared when a load starts and set in the load callback only after the table is stored, so
	/// true means lookups can run.
	/// </summary>
	static bool	m_tIsLoadFinish;

	/// <summary>
	/// Assigned only in the load callback; every lookup below reads it, so call lookups only after
	/// mfIsLoadFinish returns true.
	/// </summary>
	static motion_anim_mast_VOs	m_motion_anim_mast_VOs = null;

	public static void mfLoadAsync()
	{
		m_tIsLoadFinish	= false;
		// The callback stores the table before raising the flag, so a poller that sees true always
		// sees the new table.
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
		// A null from GetColumn means there is no usable replacement, so the caller's name is
		// returned unchanged. For example, "attack1_1" with a row value of "null" stays
		// "attack1_1".
		return anim == null ? a_anim : anim;
	}

	/// <summary>
	/// 演出アニメのZオフセットを返す。キャラの行に置き換えが無い時は既定値のまま。
	/// </summary>
	public static float Get_anim_offset(string a_chara_id, string a_anim, float a_default_offset)
	{
		// The offset is used only when the same effect column really replaces the animation;
		// otherwise the caller's default applies, even if an offset value exists in the row.
		if (GetColumn(a_chara_id, a_anim) == null) { return a_default_offset; }
		// Cannot be null here: GetColumn returned non-null only because it found this same row.
		motion_anim_mast_VO vo = Get_motion_anim_mast_VO(a_chara_id);
		// Only effect_* names have offset columns; any other name, even one GetColumn replaced,
		// falls to the default.
		switch (a_anim)
		{
			case "effect_attack1":	return vo.effect_attack1_offset;
			case "effect_attack2":	return vo.effect_attack2_offset;
			case "effect_attack3":	return vo.effect_attack3_offset;
			case "effect_attack4":	return vo.effect_attack4_offset;
			case "effect_attack5":	return vo.effect_attack5_offset;
			case "effect_ex_attack1":	return vo.effect_ex_attack1_offset;
			case "effect_ex_attack2":	return vo.effect_ex_attack2_offset;
			case "effect_attack1_charge":	return vo.effect_attack1_charge_offset;
			case "effect_attack3_charge":	return vo.effect_attack3_charge_offset;
			case "effect_slash_down":	return vo.effect_slash_down_offset;
			case "effect_thrust":	return vo.effect_thrust_offset;
			case "effect_skill_attack":	return vo.effect_skill_attack_offset;
			case "effect_dash_attack":	return vo.effect_dash_attack_offset;
			case "effect_upper1":	return vo.effect_upper1_offset;
			case "effect_skill_magic":	return vo.effect_skill_magic_offset;
			case "effect_param1":	return vo.effect_param1_offset;
			case "effect_param2":	return vo.effect_param2_offset;
			default:	return a_default_offset;
		}
	}

	/// <summary>
	/// キャラの行の、アニメ名の列の値。無い時はnull。
	/// </summary>
	private static string GetColumn(string a_chara_id, string a_anim)
	{
		// An empty or null name returns null before the table is touched.
		if (string.IsNullOrEmpty(a_anim)) { return null; }
		motion_anim_mast_VO vo = Get_motion_anim_mast_VO(a_chara_id);
		// An unknown chara_id gives no row, so every animation keeps its own name.
		if (vo == null) { return null; }
		string value;
		switch (a_anim)
		{
			case "move":	value = vo.move;	break;
			case "attack1_1":	value = vo.attack1_1;	break;
			case "attack1_2":	value = vo.attack1_2;	break;
			case "effect_attack1":	value = vo.effect_attack1;	break;
			case "attack2_1":	value = vo.attack2_1;	break;
			case "attack2_2":	value = vo.attack2_2;	break;
			case "effect_attack2":	value = vo.effect_attack2;	break;
			case "attack3_1":	value = vo.attack3_1;	break;
			case "attack3_2":	value = vo.attack3_2;	break;
			case "effect_attack3":	value = vo.effect_attack3;	break;
			case "attack4_1":	value = vo.attack4_1;	break;
			case "attack4_2":	value = vo.attack4_2;	break;
			case "effect_attack4":	value = vo.effect_attack4;	break;
			case "attack5_1":	value = vo.attack5_1;	break;
			case "attack5_2":	value = vo.attack5_2;	break;
			case "effect_attack5":	value = vo.effect_attack5;	break;
			case "ex_attack1_1":	value = vo.ex_attack1_1;	break;
			case "ex_attack1_2":	value = vo.ex_attack1_2;	break;
			case "effect_ex_attack1":	value = vo.effect_ex_attack1;	break;
			case "ex_attack2_1":	value = vo.ex_attack2_1;	break;
			case "ex_attack2_2":	value = vo.ex_attack2_2;	break;
			case "effect_ex_attack2":	value = vo.effect_ex_attack2;	break;
			case "attack1_charge":	value = vo.attack1_charge;	break;
			case "attack1_charge_2":	value = vo.attack1_charge_2;	break;
			case "effect_attack1_charge":	value = vo.effect_attack1_charge;	break;
			case "attack3_charge":	value = vo.attack3_charge;	break;
			case "attack3_charge_2":	value = vo.attack3_charge_2;	break;
			case "effect_attack3_charge":	value = vo.effect_attack3_charge;	break;
			case "slash_down_1":	value = vo.slash_down_1;	break;
			case "slash_down_2":	value = vo.slash_down_2;	break;
			case "effect_slash_down":	value = vo.effect_slash_down;	break;
			case "thrust_1":	value = vo.thrust_1;	break;
			case "thrust_2":	value = vo.thrust_2;	break;
			case "effect_thrust":	value = vo.effect_thrust;	break;
			case "skill_attack_1":	value = vo.skill_attack_1;	break;
			case "skill_attack_2":	value = vo.skill_attack_2;	break;
			case "effect_skill_attack":	value = vo.effect_skill_attack;	break;
			case "dash_1":	value = vo.dash_1;	break;
			case "dash_2":	value = vo.dash_2;	break;
			case "dash_attack":	value = vo.dash_attack;	break;
			case "effect_dash_attack":	value = vo.effect_dash_attack;	break;
			case "upper1_1":	value = vo.upper1_1;	break;
			case "upper1_2":	value = vo.upper1_2;	break;
			case "effect_upper1":	value = vo.effect_upper1;	break;
			case "skill_magic_1":	value = vo.skill_magic_1;	break;
			case "skill_magic_2":	value = vo.skill_magic_2;	break;
			case "effect_skill_magic":	value = vo.effect_skill_magic;	break;
			case "special_attack":	value = vo.special_attack;	break;
			case "thrust_3":	value = vo.thrust_3;	break;
			case "guard":	value = vo.guard;	break;
			case "param1_1":	value = vo.param1_1;	break;
			case "param1_2":	value = vo.param1_2;	break;
			case "effect_param1":	value = vo.effect_param1;	break;
			case "param2_1":	value = vo.param2_1;	break;
			case "param2_2":	value = vo.param2_2;	break;
			case "effect_param2":	value = vo.effect_param2;	break;
			default:	return null;
		}
		// Empty cells and the literal text "null" are both treated as "no replacement", so the
		// table can mark unreplaced columns either way.
		if (string.IsNullOrEmpty(value) || value == "null") { return null; }
		return value;
	}

	private static motion_anim_mast_VO Get_motion_anim_mast_VO(string a_chara_id)
	{
		// Linear scan; if chara_id appears twice, the first row wins and the later one is never
		// read.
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
