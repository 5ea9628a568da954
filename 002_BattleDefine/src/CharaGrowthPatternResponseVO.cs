/*
 * Holds one character's growth result: level and experience before and after, the experience
 * gained with its boost and buff parts, and trust level and trust experience before and after,
 * together with the tables used to read them. The constructor fills everything except user_id.
 * SetParam overwrites only chara_id and the trust fields, SetParamForCoop only user_id, and
 * SetParamForTutorial user_id and chara_id. All setters are private, so these methods are the only
 * way values change.
 */
using System.Collections.Generic;

/// <summary>
/// キャラ成長情報(レベル・経験値・絆)の返却内容。値はコンストラクタとSetParam系でだけ入る。
/// </summary>
public class CharaGrowthPatternResponseVO
{
	/// <summary>
	/// The constructor leaves this at 0; only SetParamForCoop and SetParamForTutorial write it.
	/// </summary>
	public long user_id { get; private set; }

	public string chara_id { get; private set; }

	public string chara_group_id { get; private set; }

	public int level_before { get; private set; }

	public int level_after { get; private set; }

	public long exp { get; private set; }

	public long exp_boost_effect { get; private set; }

	public long exp_buff { get; private set; }

	public long exp_buff_boost_effect { get; private set; }

	public long exp_before { get; private set; }

	public long exp_after { get; private set; }

	/// <summary>
	/// The caller's list object is stored as is, so later changes the caller makes to that list
	/// show up here.
	/// </summary>
	public List<long> exp_table { get; private set; }

	public int trust_level_before { get; private set; }

	public int trust_level_after { get; private set; }

	public long trust_exp_before { get; private set; }

	public long trust_exp_after { get; private set; }

	public List<long> trust_exp_table { get; private set; }

	public CharaGrowthPatternResponseVO(string a_chara_id, string a_chara_group_id, int a_level_before, int a_level_after, long a_exp, long a_exp_boost_effect, long a_exp_buff, long a_exp_buff_boost_effect, long a_exp_before, long a_exp_after, List<long> a_exp_table, int a_trust_level_before, int a_trust_level_after, long a_trust_exp_before, long a_trust_exp_after, List<long> a_trust_exp_table)
	{
		this.chara_id = a_chara_id;
		this.chara_group_id = a_chara_group_id;
		this.level_before = a_level_before;
		this.level_after = a_level_after;
		this.exp = a_exp;
		this.exp_boost_effect = a_exp_boost_effect;
		this.exp_buff = a_exp_buff;
		this.exp_buff_boost_effect = a_exp_buff_boost_effect;
		this.exp_before = a_exp_before;
		this.exp_after = a_exp_after;
		this.exp_table = a_exp_table;
		this.trust_level_before = a_trust_level_before;
		this.trust_level_after = a_trust_level_after;
		this.trust_exp_before = a_trust_exp_before;
		this.trust_exp_after = a_trust_exp_after;
		this.trust_exp_table = a_trust_exp_table;
	}

	/// <summary>
	/// 絆の成長だけを入れる(贈り物の結果用)
	/// </summary>
	public void SetParam(string a_chara_id, int a_trust_level_before, int a_trust_level_after, long a_trust_exp_before, long a_trust_exp_after, List<long> a_trust_exp_table)
	{
		// Level, experience and chara_group_id keep whatever they held before; only chara_id and
		// the trust side are replaced.
		this.chara_id = a_chara_id;
		this.trust_level_before = a_trust_level_before;
		this.trust_level_after = a_trust_level_after;
		this.trust_exp_before = a_trust_exp_before;
		this.trust_exp_after = a_trust_exp_after;
		this.trust_exp_table = a_trust_exp_table;
	}

	/// <summary>
	/// 協力プレイの自分の結果にユーザーIDを入れる
	/// </summary>
	public void SetParamForCoop(long a_user_id)
	{
		this.user_id = a_user_id;
	}

	/// <summary>
	/// 他のプレイヤーの枠としてユーザーIDとキャラIDだけを入れる
	/// </summary>
	public void SetParamForTutorial(long a_user_id, string a_chara_id)
	{
		// Only the identity fields are set; every growth value stays as it was.
		this.user_id = a_user_id;
		this.chara_id = a_chara_id;
	}
}
