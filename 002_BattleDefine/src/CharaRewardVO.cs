/*
 * Reads one character reward from its response dictionary on top of RewardBase, recording how it
 * was obtained and the rank before and after.
 */
using System.Collections.Generic;

/// <summary>
/// キャラの報酬。got_methodが"new"なら新規入手、"soul"なら魂に変換。ランクが上がったら限界突破。
/// </summary>
public class CharaRewardVO : RewardBase
{
	public CharaRewardVO(Dictionary<string, object> a_reward, int? a_count)
		: base("chara", DictionaryUtil.GetString(a_reward, "chara_id"), a_count)
	{
		chara_id = m_RewardId;
		// got_method is read before m_Soul is set because isSoul depends on it; a soul reward then
		// gives its count, or 1 when the count is null.
		got_method = DictionaryUtil.GetString(a_reward, "got_method");
		chara_rank_before = DictionaryUtil.GetInt(a_reward, "chara_rank_before");
		// Without chara_rank_after the rank is treated as unchanged, so isLimitOver is false.
		chara_rank_after = a_reward.ContainsKey("chara_rank_after") ? DictionaryUtil.GetInt(a_reward, "chara_rank_after") : chara_rank_before;
		// 魂になったキャラはその数だけ魂を得る
		m_Soul = isSoul ? (a_count ?? 1) : 0;
	}

	public string chara_id;
	public string got_method;
	public int chara_rank_before;
	public int chara_rank_after;

	public bool isNew { get { return got_method == "new"; } }
	public bool isSoul { get { return got_method == "soul"; } }
	public bool isLimitOver { get { return chara_rank_after > chara_rank_before; } }

	/// <summary>
	/// SRより下のキャラか
	/// </summary>
	public override bool IsNormalRarity()
	{
		chara_mast_VO mast = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(chara_id);
		// A character missing from the master counts as normal rarity.
		return mast == null || mast.rarity < (uint)RarityType.SR;
	}
}
