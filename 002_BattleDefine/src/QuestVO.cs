/*
 * Holds one quest's server state, such as its ids, clear count, costs and rewards. After
 * GetClientMaster runs, it also holds the three master rows keyed by those ids, and most derived
 * properties and checks read those rows. GetClientMaster must therefore be called after the ids
 * are filled in and before any of those members are used. The constructor gives the strings and
 * lists non-null defaults, so a fresh object can be read before server data is applied.
 */
using System.Collections.Generic;

/// <summary>
/// クエスト1つ(チャプター・クエスト・難易度・レア度)のサーバー状態と、そのマスター行。
/// マスター行はGetClientMasterで引く。
/// </summary>
public class QuestVO
{
	// quest_typeの値
	public const string QUEST_TYPE_NORMAL = "normal";
	public const string QUEST_TYPE_FREE = "free";

	public QuestVO()
	{
		this.chapter_id = string.Empty;
		this.quest_id = string.Empty;
		this.chapter_type = "N";
		this.quest_type = QUEST_TYPE_NORMAL;
		this.flag = string.Empty;
		this.mission_clear = new List<bool>();
		this.m_RewardList = new List<RewardBase>();
		this.m_FirstClearList = new List<RewardBase>();
	}

	public string chapter_id { get; set; }
	public string quest_id { get; set; }
	public int part_no { get; set; }
	public string chapter_type { get; set; }
	public string quest_type { get; set; }
	public int difficulty { get; set; }
	public int rarity { get; set; }

	/// <summary>"new"、"cleared"など</summary>
	public string flag { get; set; }
	public int clear_cnt { get; set; }
	public int cost { get; set; }
	public int campaign_cost { get; set; }
	public List<bool> mission_clear { get; set; }

	// 消費アイテム(無い時はnull)
	public string consume_item_id { get; set; }
	public int consume_item_cnt { get; set; }

	/// <summary>コンティニューできる回数</summary>
	public int ContinueLimitNum { get; set; }
	/// <summary>コンティニューが無制限か</summary>
	public bool UnlimitedContinue { get; set; }
	/// <summary>フレンドが参加するマップ番号</summary>
	public int FriendAppearMap { get; set; }

	public List<RewardBase> m_RewardList { get; set; }
	public List<RewardBase> m_FirstClearList { get; set; }

	public battle_quest_mast_VO m_battle_quest_mast_VO { get; private set; }
	public battle_quest_dificality_mast_VO m_battle_quest_dificality_VO { get; private set; }
	public battle_quest_rarity_mast_VO m_battle_quest_rarity_VO { get; private set; }

	public QuestClearType m_QuestClearType
	{
		// Any flag other than "cleared", including "new" and the empty default, counts as NEW.
		get { return this.flag == "cleared" ? QuestClearType.CLEARED : QuestClearType.NEW; }
	}

	public string Desc
	{
		get { return this.m_battle_quest_mast_VO.quest_desc; }
	}

	/// <summary>
	/// クリア回数で敵が強くなる上限があるか
	/// </summary>
	public bool IsLevelLimit
	{
		// A limit of zero means no cap, so AddLvClearCnt then passes the whole clear count
		// through.
		get { return this.m_battle_quest_dificality_VO.limit_add_lv_clear_cnt > 0u; }
	}

	/// <summary>
	/// 強さに数えるクリア回数(上限があればそこまで)
	/// </summary>
	public int AddLvClearCnt
	{
		get
		{
			// Caps the clear count at the limit when one is set. For example, a limit of 10 with
			// 14 clears gives 10, while 6 clears give 6.
			if (IsLevelLimit && this.clear_cnt > (int)this.m_battle_quest_dificality_VO.limit_add_lv_clear_cnt)
			{
				return (int)this.m_battle_quest_dificality_VO.limit_add_lv_clear_cnt;
			}
			return this.clear_cnt;
		}
	}

	/// <summary>
	/// マップの敵に足すレベル
	/// </summary>
	public int MapAddLv
	{
		get { return this.m_battle_quest_rarity_VO.map_add_lv; }
	}

	/// <summary>
	/// マスター行を引く
	/// </summary>
	public void GetClientMaster()
	{
		this.m_battle_quest_mast_VO = battle_quest_mast_Proxy.Get_battle_quest_VO_From_id(this.chapter_id, this.quest_id);
		this.m_battle_quest_dificality_VO = battle_quest_dificality_mast_Proxy.Get_battle_quest_dificality_VO_From_id(this.chapter_id, this.quest_id, this.difficulty);
		// The difficulty row is looked up with the ids plus difficulty, and the rarity row with
		// rarity as well, so those fields must be set before this call.
		this.m_battle_quest_rarity_VO = battle_quest_rarity_mast_Proxy.Get_battle_quest_rarity_VO_From_id(this.chapter_id, this.quest_id, this.difficulty, this.rarity);
	}

	/// <summary>
	/// 敵配置のマップ名。レア度を渡すとそのレア度のマップ。
	/// </summary>
	public string GetBattleMapEnemyName(int a_rarity = -1)
	{
		// Any negative argument, including the default -1, uses the rarity row cached by
		// GetClientMaster. Otherwise a fresh master lookup is made for the given rarity.
		if (a_rarity < 0)
		{
			return this.m_battle_quest_rarity_VO.map_file;
		}
		return battle_quest_rarity_mast_Proxy.Get_battle_quest_rarity_VO_From_id(this.chapter_id, this.quest_id, this.difficulty, a_rarity).map_file;
	}

	public string GetConsumeItemId()
	{
		return this.consume_item_id;
	}

	public int GetConsumeItemCnt()
	{
		return this.consume_item_cnt;
	}

	/// <summary>
	/// ゲストキャラのID(無い時は空か"null")
	/// </summary>
	public string GetGuestCharaId()
	{
		return this.m_battle_quest_mast_VO.is_use_guest_chara;
	}

	public bool IsFreeBossQuest()
	{
		return this.quest_type == QUEST_TYPE_FREE;
	}

	/// <summary>
	/// 出撃できるキャラタイプに制限があるか
	/// </summary>
	public bool IsLimitQuest()
	{
		return this.m_battle_quest_mast_VO.limit_chara_type_group > 0;
	}

	/// <summary>
	/// ミッションが1つも設定されていないか
	/// </summary>
	public bool IsNullAllMission()
	{
		// True only when IsNullOrNullStringOrEmpty holds for all three mission type slots of the
		// difficulty row.
		return this.m_battle_quest_dificality_VO.mission_type_1.IsNullOrNullStringOrEmpty()
			&& this.m_battle_quest_dificality_VO.mission_type_2.IsNullOrNullStringOrEmpty()
			&& this.m_battle_quest_dificality_VO.mission_type_3.IsNullOrNullStringOrEmpty();
	}

	public bool IsPrologueChapter()
	{
		return tutorial_party_mast_Proxy.IsPrologueChapter(this.chapter_id);
	}
}
