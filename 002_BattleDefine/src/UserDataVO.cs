/*
 * Holds the player's own account state: identity, rank and experience, currencies, stamina and
 * boost, capacities, counters, tutorial progress, and the favourite and substitute characters. The
 * constructor sets strings to empty and collections to new instances, so readers need no null
 * checks on those. The helper methods derive tutorial completion from the progress dictionary and
 * experience progress from a two-entry table. They also apply reward results to the currencies and
 * to the soul item in the shared item list.
 */
using System.Collections.Generic;

/// <summary>
/// 自分のユーザー情報(GetUserData APIと各APIの返却で更新する)。
/// </summary>
public class UserDataVO
{
	private const string SOUL_ITEM_ID = OutGameConst.charaSoulID;

	/// <summary>
	/// Members not set here, such as accountBanVo, substitute_chara_group_id and the today_
	/// character IDs, stay null until they are filled.
	/// </summary>
	public UserDataVO()
	{
		user_uqid = string.Empty;
		user_name = string.Empty;
		user_profile = string.Empty;
		user_base = string.Empty;
		award_id = string.Empty;
		exp_table = new List<long>();
		tutorial_progress = new Dictionary<int, int>();
		quest_key = new MandateVO();
		exp_boost = new MandateVO();
		favorite = new FavoriteVO(null);
		loginBonusVo = new LoginBonusVO();
		parallelLoginBonusVoList = new List<LoginBonusVO>();
		appearanceCharaVoList = new List<AppearanceCharaVO>();
		substitute_chara_id = string.Empty;
	}

	public long user_id { get; set; }
	public string user_uqid { get; set; }
	public string user_name { get; set; }
	public string user_profile { get; set; }
	public string user_base { get; set; }
	public string award_id { get; set; }
	public long last_login_time { get; set; }

	public int rank { get; set; }
	public int max_rank { get; set; }
	public long exp { get; set; }
	public List<long> exp_table { get; set; }

	public int gold_coin { get; set; }
	public int silver_coin { get; set; }
	public long copper_coin { get; set; }
	public int challenge_ticket { get; set; }

	// スタミナ(クエストキー)と経験値ブースト
	public MandateVO quest_key { get; set; }
	public MandateVO exp_boost { get; set; }

	public int curr_chara_cnt { get; set; }
	public int curr_skl_accessory_cnt { get; set; }
	public int max_skl_accessory_cnt { get; set; }
	public int max_skl_accessory_cnt_limit { get; set; }
	public int curr_equ_accessory_cnt { get; set; }
	public int max_equ_accessory_cnt { get; set; }
	public int max_equ_accessory_cnt_limit { get; set; }
	public int curr_follow_cnt { get; set; }
	public int max_follow_cnt { get; set; }
	public int curr_follower_cnt { get; set; }

	public int present_cnt { get; set; }
	public int news_cnt { get; set; }
	public int ClearedMissionCnt { get; set; }
	public string next_quest_id { get; set; }

	/// <summary>チュートリアルのカテゴリ → 進行度(99で完了)</summary>
	public Dictionary<int, int> tutorial_progress { get; set; }

	public FavoriteVO favorite { get; set; }

	// お気に入りが依頼に出ている間の代理キャラ
	public string substitute_chara_id { get; set; }
	public string substitute_chara_group_id { get; set; }
	public int substitute_chara_level { get; set; }
	public int substitute_chara_max_level { get; set; }
	public int substitute_chara_trust_level { get; set; }
	public int substitute_chara_trust_state { get; set; }
	public string substitute_chara_costume_id { get; set; }

	// 今日のログイン演出のキャラ(無い時はnull)
	public string today_fatigue_chara_id { get; set; }
	public string today_left_chara_id { get; set; }

	public AccountBanVO accountBanVo { get; set; }
	public LoginBonusVO loginBonusVo { get; set; }
	public List<LoginBonusVO> parallelLoginBonusVoList { get; set; }
	public List<AppearanceCharaVO> appearanceCharaVoList { get; set; }

	/// <summary>
	/// チュートリアルが完了しているか
	/// </summary>
	public bool IsFinishedTutorial(TutorialManager.CATEGORY a_category)
	{
		int progress;
		// A category absent from the dictionary counts as not finished, and only the exact
		// finished value counts.
		return tutorial_progress.TryGetValue((int)a_category, out progress) && progress == (int)TutorialManager.PROGRESS.FINISHED;
	}

	public bool IsFinishedMyPageTutorial()
	{
		return IsFinishedTutorial(TutorialManager.CATEGORY.MY_PAGE);
	}

	/// <summary>
	/// チュートリアルのクエストを全て終えたか(戦闘の進行度が最後のチュートリアルクエストに達したか)
	/// </summary>
	public bool IsFinishedAllBattleTutorialQuest()
	{
		// A finished battle tutorial returns true at once; otherwise the current battle progress
		// must be at or past every tutorial quest's progress value.
		if (IsFinishedTutorial(TutorialManager.CATEGORY.BATTLE)) { return true; }
		int progress;
		if (!tutorial_progress.TryGetValue((int)TutorialManager.CATEGORY.BATTLE, out progress)) { return false; }
		List<battle_quest_mast_VO> quests = battle_quest_mast_Proxy.Get_battle_quest_VOs_From_tutorial_progress();
		// Progress 3 with tutorial quests at 1, 2 and 3 gives true, and one quest at 4 makes it
		// false; an empty quest list gives true.
		return !quests.Exists(x => x.tutorial_progress > progress);
	}

	public bool IsSkillExtensionMax()
	{
		return max_skl_accessory_cnt >= max_skl_accessory_cnt_limit;
	}

	public bool IsEquipExtensionMax()
	{
		return max_equ_accessory_cnt >= max_equ_accessory_cnt_limit;
	}

	/// <summary>
	/// 今のレベルで得た経験値、次のレベルまでの経験値、その割合。表が2段未満なら満タン。
	/// </summary>
	public void GetUserNowExpAndNextExp(out long a_now, out long a_next, out float a_rate)
	{
		// With fewer than two thresholds there is no next level, so the bar reports full.
		if (exp_table.Count < 2)
		{
			a_now = 0;
			a_next = 0;
			a_rate = 1f;
			return;
		}
		// Index 0 is taken as the start of the current level and index 1 as the start of the next;
		// table [100, 250] with exp 160 gives now 60, next 150 and rate 0.4.
		a_now = exp - exp_table[0];
		a_next = exp_table[1] - exp_table[0];
		a_rate = (float)a_now / (float)a_next;
	}

	/// <summary>
	/// 報酬を受けた後の通貨を入れ、得た魂をアイテムボックスの魂に足す
	/// </summary>
	public void AppliyReward(RewardApplicationResponseVO a_reward, int a_add_soul)
	{
		// Only the currencies present in the response overwrite the stored totals; absent ones
		// keep their values.
		if (a_reward.gold_coin.HasValue) { gold_coin = a_reward.gold_coin.Value; }
		if (a_reward.silver_coin.HasValue) { silver_coin = a_reward.silver_coin.Value; }
		if (a_reward.copper_coin.HasValue) { copper_coin = a_reward.copper_coin.Value; }

		// The soul amount is added to the current count, not replacing it; if the item list has no
		// soul entry, the amount is not recorded here.
		ItemVO soul = SVO.item_list.GetItemVoFromId(SOUL_ITEM_ID);
		if (soul != null)
		{
			soul.cnt += a_add_soul;
		}
	}
}
