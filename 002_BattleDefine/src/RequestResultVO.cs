/*
 * Carries the server's answer to collecting or shortening a request. It holds progress and coin
 * values before and after, the rewards, the grown character and any trust-up scenario.
 */
using System.Collections.Generic;

/// <summary>
/// 依頼の受け取り(または時間短縮)結果。
/// </summary>
public class RequestResultVO
{
	public string success_degree;
	public int progress_before;
	public int progress_after;

	public int gold_coin_before;
	public int gold_coin_after;
	public int silver_coin_before;
	public int silver_coin_after;
	public int copper_coin_before;
	public int copper_coin_after;

	// 絆レベルが上がった時の会話シナリオ
	public bool trust_up_event;
	public string scenario_id;

	public List<string> reward_order;
	public List<RewardBase> pickup_reward;
	public List<RewardBase> trust_level_up_reward = new List<RewardBase>();

	public CharaGrowthPatternResponseVO grown_chara;
	public List<Dictionary<string, object>> chara_story_open;

	// 受け取った依頼
	public string cleared_request_type_id;
	public string cleared_request_id;

	/// <summary>
	/// 絆レベルが上がったキャラのID。上がっていない時は空文字。
	/// </summary>
	public string GetTrustLevelupCharaId()
	{
		// Only a strictly higher trust level counts, so a missing grown_chara or an unchanged
		// level both give an empty string.
		if (grown_chara == null || grown_chara.trust_level_after <= grown_chara.trust_level_before)
		{
			return string.Empty;
		}
		return grown_chara.chara_id;
	}
}
