/// <summary>
/// 称号ランキング用プレイヤーデータ
/// </summary>
public class MemberRecordVO
{
    /// <summary>
    /// Each of the 21 counters starts at zero, the same value an int gets by default, so a record
    /// that is never filled reports zero for every statistic.
    /// </summary>
    public MemberRecordVO ()
    {
        this.play_days = 0;
        this.max_continuous_login_days = 0;
        this.battle_clear_cnt_normal = 0;
        this.battle_clear_cnt_event = 0;
        this.coop_owner_cnt = 0;
        this.coop_play_cnt = 0;
        this.battle_help_cnt = 0;
        this.request_clear_cnt = 0;
        this.chara_total_level = 0;
        this.chara_total_trust_level = 0;
        this.gift_cnt = 0;
        this.gift_return_cnt = 0;
        this.burnish_cnt = 0;
        this.skill_powerup_cnt = 0;
        this.skill_limitover_cnt = 0;
        this.equip_powerup_cnt = 0;
        this.equip_limitover_cnt = 0;
        this.chara_cnt = 0;
        this.skill_total_num = 0;
        this.equip_total_num = 0;
        this.chara_story_open_cnt = 0;
		
    }

    /// <summary>
    /// Every counter has a public setter and no range check, so values are kept exactly as whoever
    /// fills the record gives them.
    /// </summary>
    public int play_days { get; set; }

    public int max_continuous_login_days { get; set; }

    public int battle_clear_cnt_normal { get; set; }

    public int battle_clear_cnt_event { get; set; }

    public int coop_owner_cnt { get; set; }

    public int coop_play_cnt { get; set; }

    public int battle_help_cnt { get; set; }

    public int request_clear_cnt { get; set; }

    public int chara_total_level { get; set; }

    public int chara_total_trust_level { get; set; }

    public int gift_cnt { get; set; }

    public int gift_return_cnt { get; set; }

    public int burnish_cnt { get; set; }

    public int skill_powerup_cnt { get; set; }

    public int skill_limitover_cnt { get; set; }

    public int equip_powerup_cnt { get; set; }

    public int equip_limitover_cnt { get; set; }

    public int chara_cnt { get; set; }

    public int skill_total_num { get; set; }

    public int equip_total_num { get; set; }

    public int chara_story_open_cnt { get; set; }
}
