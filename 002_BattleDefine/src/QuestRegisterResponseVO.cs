/*
 * Holds the server's reply to a quest finish notice as read-only values: the constructor takes
 * every field as an optional named argument, stores it in a property with a private setter, and no
 * other member writes them afterwards. Most stats come as before/after pairs so callers can show
 * the change, and GotEventPoint is the one difference computed here. Consume-item data arrives as
 * a dictionary and is split into three flat properties. The remaining members only read the stored
 * lists to answer lookups.
 */
using System.Collections.Generic;

/// <summary>
/// ポストルート 終了通知の戻りを格納
/// </summary>
public class QuestRegisterResponseVO
{
    /// <summary>
    /// Every parameter has a default, so a caller passes only the values the server sent, by name;
    /// anything omitted stays 0, false, null, or an empty string for next_quest_id. Reference
    /// arguments are stored as given rather than cloned, so later changes the caller makes to a
    /// passed list show through the properties.
    /// </summary>
    public QuestRegisterResponseVO
    (
        long a_fastest_clear_time_before = 0L,
        long a_fastest_clear_time_after = 0L,

        int a_highest_max_combo_before = 0,
        int a_highest_max_combo_after = 0,

        long a_highest_max_score_before = 0L,
        long a_highest_max_score_after = 0L,

        bool a_helper_can_follow = false,

        List<string> a_reward_order = null,
        List<RewardBase> a_drop_reward = null,

        long a_drop_copper_coin = 0L,
        long a_drop_copper_coin_buff = 0L,

        bool     a_first_clear = false,
        List<RewardBase> a_first_clear_reward = null,

        List<RewardBase> a_mission_reward = null,      //!< イベント中のみミッション報酬あり

        List<RewardBase> a_event_mission_reward = null,    //!< イベント中のみイベント専用ミッション報酬あり

        int    a_rank_before = 0,
        int    a_rank_after = 0,
        long a_exp = 0L,
        long a_exp_before = 0L,
        long a_exp_after = 0L,
        List<long> a_exp_table = null,
        int a_max_party_cnt_before = 0,
        int a_max_party_cnt_after = 0,
        int a_max_salvage_cnt_before = 0,
        int a_max_salvage_cnt_after = 0,

        int a_event_point_before = 0,
        int a_event_point_after = 0,

        int a_general_event_point = 0,          //!< 汎用イベントポイント増加量

        int a_special_effect_event_point = 0,    //!< 特効のイベントポイント増加量

        int a_add_round_cnt = 0,

        int a_curr_follow_cnt = 0,
        int a_max_follow_cnt = 0,

        MandateVO a_exp_boost = null,

        MandateVO a_quest_key = null,

        MandateVO a_event_key = null,

        MandateVO a_chara_burnish = null,  //!< キャラ磨き上げ

        string a_next_quest_id = "",

        List<CharaGrowthPatternResponseVO> a_party = null,
        List<Dictionary<string, object>> a_chara_story_open = null,

        int a_challenge_ticket_before = 0,
        int a_challenge_ticket_after = 0,

        Dictionary<string, object> a_consume_item = null,

        List<string> a_locked_chara = null,

        List<long> a_locked_accessory = null
    )
    {
        //!< 最速クリアタイム
        fastest_clear_time_before = a_fastest_clear_time_before;
        fastest_clear_time_after = a_fastest_clear_time_after;
        
        //!< 最大コンボ数
        highest_max_combo_before = a_highest_max_combo_before;
        highest_max_combo_after = a_highest_max_combo_after;
        
        //!< スコア
        highest_score_before = a_highest_max_score_before;
        // The score arguments named a_highest_max_score_* are stored in properties named
        // highest_score_*, so lookups by property name must leave out the word max.
        highest_score_after = a_highest_max_score_after;
        
        helper_can_follow = a_helper_can_follow;
        
        reward_order = a_reward_order;
        
        //!< 経験値以外の報酬 報酬種別で識別する 種別によりIDが格納
        drop_reward = a_drop_reward;
        
        //!< ドロップ報酬コイン
        drop_copper_coin = a_drop_copper_coin;
        // The coin amount and its buff amount are kept separate; nothing here adds them together.
        drop_copper_coin_buff = a_drop_copper_coin_buff;
        
        //!< 初回クリア報酬フラグ
        first_clear = a_first_clear;

        //!< 初回クリア報酬
        first_clear_reward = a_first_clear_reward;
        
        //!< ミッション
        mission_reward = a_mission_reward;

        //!< イベントポイント報酬
        event_point_reward = a_event_mission_reward;
        
        rank_before = a_rank_before;
        rank_after = a_rank_after;

        exp = a_exp;
        exp_before = a_exp_before;
        exp_after = a_exp_after;
        exp_table = a_exp_table;

        max_party_cnt_before = a_max_party_cnt_before;
        max_party_cnt_after = a_max_party_cnt_after;

        max_salvage_cnt_before = a_max_salvage_cnt_before;
        max_salvage_cnt_after = a_max_salvage_cnt_after;

        event_point_before = a_event_point_before;
        event_point_after = a_event_point_after;

        general_event_point = a_general_event_point;

        special_effect_event_point = a_special_effect_event_point;

        add_round_cnt = a_add_round_cnt;
        curr_follow_cnt = a_curr_follow_cnt;
        // Current and maximum follow counts are stored side by side, and nothing here checks that
        // the current count stays within the maximum.
        max_follow_cnt = a_max_follow_cnt;

        exp_boost = a_exp_boost;

        quest_key = a_quest_key;

        event_key = a_event_key;

        chara_burnish = a_chara_burnish;

        next_quest_id = a_next_quest_id;

        party = a_party;

        chara_story_open = a_chara_story_open;

        challenge_ticket_before = a_challenge_ticket_before;
        challenge_ticket_after = a_challenge_ticket_after;

        // When no consume-item dictionary is passed, the three consume_item properties keep their
        // defaults: consume_item_id stays null and both counts stay 0. Otherwise the values are
        // read from the keys item_id, cnt_before and cnt_after through DictionaryUtil.
        if (a_consume_item != null)
        {
            consume_item_id = DictionaryUtil.GetString(a_consume_item, "item_id");
            consume_item_before_cnt = DictionaryUtil.GetInt(a_consume_item, "cnt_before");
            consume_item_after_cnt = DictionaryUtil.GetInt(a_consume_item, "cnt_after");
        }

        locked_chara = a_locked_chara;
        locked_accessory = a_locked_accessory;
    }

    //!< 最速クリアタイム
    public long fastest_clear_time_before { get; private set; }
    public long fastest_clear_time_after { get; private set; }

    //!< 最大コンボ数
    public int highest_max_combo_before { get; private set; }
    public int highest_max_combo_after { get; private set; }

    //!< スコア
    public long highest_score_before { get; private set; }
    public long highest_score_after { get; private set; }

    public bool helper_can_follow { get; private set; }

    public List<string> reward_order { get; private set; }

    //!< 経験値以外の報酬 報酬種別で識別する 種別によりIDが格納
    public List<RewardBase> drop_reward { get; private set; }

    //!< ドロップ報酬コイン
    public long drop_copper_coin { get; private set; }
    public long drop_copper_coin_buff { get; private set; }

    //!< 初回クリア報酬フラグ
    public bool first_clear { get; private set; }

    //!< 初回クリア報酬
    public List<RewardBase> first_clear_reward { get; private set; }

    //!< ミッション
    public List<RewardBase> mission_reward { get; private set; }

    /// <summary>
    /// Filled from the constructor's a_event_mission_reward argument, which holds the event-only
    /// mission rewards, even though the property name says event point.
    /// </summary>
    public List<RewardBase> event_point_reward { get; private set; }

    public int rank_before { get; private set; }
    public int rank_after { get; private set; }

    public long exp { get; private set; }
    public long exp_before { get; private set; }
    public long exp_after { get; private set; }
    public List<long> exp_table { get; private set; }

    public int max_party_cnt_before { get; private set; }
    public int max_party_cnt_after { get; private set; }

    public int max_salvage_cnt_before { get; private set; }
    public int max_salvage_cnt_after { get; private set; }

    public int event_point_before { get; private set; }
    public int event_point_after { get; private set; }

    public int general_event_point { get; private set; }    //!< 汎用イベントポイント増加量
    public int special_effect_event_point { get; private set; } //!< 特効のイベントポイント増加量

    public int add_round_cnt { get; private set; }

    public int curr_follow_cnt { get; private set; }
    public int max_follow_cnt { get; private set; }

    public MandateVO exp_boost { get; private set; }

    public MandateVO quest_key { get; private set; }

    public MandateVO event_key { get; private set; }

    public MandateVO chara_burnish { get; private set; }

    public string next_quest_id { get; private set; }

    //!< クリア時キャラクター情報の取得
    public List<CharaGrowthPatternResponseVO> party { get; private set; }

    public List<Dictionary<string, object>> chara_story_open { get; private set; }

    /// <summary>
    /// 指定されたキャラのストーリ解禁情報があるかどうかを返却する
    /// </summary>
    /// <param name="a_CharaId">キャラID</param>
    /// <returns></returns>
    public bool IsOpenTargetCharaStory(string a_CharaId)
    {
        // Scans the entries in order, compares each chara_id string with a_CharaId and returns
        // true at the first match. For example, with entries for A and B and a_CharaId B, it
        // returns true on the second pass. chara_story_open must be non-null: its constructor
        // default is null, and foreach over null throws NullReferenceException.
        foreach (Dictionary<string, object> data in chara_story_open)
        {
            if (DictionaryUtil.GetString(data, "chara_id") == a_CharaId)
            {
                return true;
            }
        }
        // An empty list also ends here with false.
        return false;
    }

    public int challenge_ticket_before { get; private set; }
    public int challenge_ticket_after { get; private set; }

    //! 消費されたアイテム
    public string consume_item_id { get; private set; }
    public int consume_item_before_cnt { get; private set; }
    public int consume_item_after_cnt { get; private set; }

    public List<string> locked_chara { get; private set; }

    public bool IsLockedChara
    {
        get
        {
            // The null check comes first, so an omitted locked_chara list reads as not locked
            // instead of throwing; a list that is present but empty also reads false.
            return this.locked_chara != null && this.locked_chara.Count > 0;
        }
    }

    public List<long> locked_accessory { get; private set; }

    public bool IsLockedAccessory
    {
        get
        {
            // Same rule as IsLockedChara, applied to the accessory IDs.
            return this.locked_accessory != null && this.locked_accessory.Count > 0;
        }
    }

    public int GotEventPoint()
    {
        // Plain difference of the two snapshots: before 120 and after 150 gives 30. The result is
        // negative if the after value is lower, and 0 when neither value was passed.
        return this.event_point_after - this.event_point_before;
    }
}
