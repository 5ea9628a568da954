/*
 * Turns comma-separated cell text from spreadsheet master data into typed lists, and drives the
 * loading of every master table through its proxy class. mfLoadAll starts each proxy's load and
 * counts the starts into m_iMasterCountMax. Callers then poll mfIsLoadAllFinish, which checks the
 * proxies in a fixed order, stops at the first unfinished one and stores how many passed in
 * m_iMasterCountNow for the two count getters to report. A smaller set of internal proxies is
 * started by mfLoadInternalAll and polled by mfIsLoadInternalAllFinish, with no progress count.
 * The counters are static and shared, so the getters only mean something after mfLoadAll and at
 * least one poll.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// エクセルマスター用のユーティリティクラス
/// </summary>
public class ExcelMasterUtil
{
    /// <summary>
    /// リストを取得する
    /// </summary>
    public static List<int> GetListInt(string a_value)
    {
        // Every comma field yields one element, so the list length always equals the number of
        // commas plus one. Fields that do not parse become 0 instead of being dropped.
        List<int> result = new List<int>();
        // Trim removes only whitespace around the whole string, so spaces inside fields stay.
        // int.TryParse with its default style accepts leading and trailing whitespace, so "1, 2"
        // gives [1, 2]. An empty string still splits into one empty field, which fails to parse
        // and yields [0]. A null argument throws here.
        string[] values = a_value.Trim().Split(',');
        foreach (string value in values)
        {
            int tmpValue = 0;
            // On failure TryParse leaves tmpValue at 0, and the field is logged but still added.
            // So "3,x,5" gives [3, 0, 5], and each position in the list still matches its field in
            // the source text.
            if(!int.TryParse(value,out tmpValue))
            {
                UnityEngine.Debug.Log("パースエラー:"+value);
            }
            result.Add(tmpValue);
        }
        return result;
    }

    /// <summary>
    /// リストを取得する
    /// </summary>
    public static List<uint> GetListUInt(string a_value)
    {
        List<uint> result = new List<uint>();
        string[] values = a_value.Trim().Split(',');
        foreach (string value in values)
        {
            // Unlike GetListInt, a bad field is not caught. Convert.ToUInt32 throws
            // FormatException for empty or non-numeric text and OverflowException for negatives or
            // values above uint.MaxValue, so "1,-2" aborts the whole call. An empty input string
            // throws as well.
            result.Add(Convert.ToUInt32(value));
        }
        return result;
    }

    /// <summary>
    /// リストを取得する
    /// </summary>
    public static List<long> GetListLong(string a_value)
    {
        List<long> result = new List<long>();
        string[] values = a_value.Trim().Split(',');
        foreach (string value in values)
        {
            // Same shape as GetListUInt but for 64-bit signed values. Empty, non-numeric or
            // out-of-range fields throw rather than becoming 0.
            result.Add(Convert.ToInt64(value));
        }
        return result;
    }

    /// <summary>
    /// リストを取得する
    /// </summary>
    public static List<ulong> GetListULong(string a_value)
    {
        List<ulong> result = new List<ulong>();
        string[] values = a_value.Trim().Split(',');
        foreach (string value in values)
        {
            // Fields must be non-negative and fit in ulong; "-1" throws OverflowException instead
            // of wrapping around.
            result.Add(Convert.ToUInt64(value));
        }
        return result;
    }
    
    /// <summary>
    /// リストを取得する
    /// </summary>
    public static List<float> GetListFloat(string a_value)
    {
        List<float> result = new List<float>();
        string[] values = a_value.Trim().Split(',');
        foreach (string value in values)
        {
            // Convert.ToSingle parses with the current culture, so the accepted decimal separator
            // depends on the device's culture settings. Because fields are split on commas first,
            // a comma can never act as a decimal separator here. Bad fields throw.
            result.Add(Convert.ToSingle(value));
        }
        return result;
    }

    /// <summary>
    /// リストを取得する
    /// </summary>
    public static List<double> GetListDouble(string a_value)
    {
        List<double> result = new List<double>();
        string[] values = a_value.Trim().Split(',');
        foreach (string value in values)
        {
            // Follows the same culture-dependent parsing and throwing rules as GetListFloat, with
            // double precision.
            result.Add(Convert.ToDouble(value));
        }
        return result;
    }

    /// <summary>
    /// リストを取得する
    /// </summary>
    public static List<DateTime> GetListDateTime(string a_value)
    {
        List<DateTime> result = new List<DateTime>();
        string[] values = a_value.Trim().Split(',');
        foreach (string value in values)
        {
            // Convert.ToDateTime reads each field with the current culture's date formats. The
            // same text can therefore parse differently, or fail with FormatException, on devices
            // set to different cultures.
            result.Add(Convert.ToDateTime(value));
        }
        return result;
    }

    /// <summary>
    /// リストを取得する
    /// </summary>
    public static List<string> GetListString(string a_value)
    {
        // Scanner state, true while between an opening and a closing double quote. Commas are
        // never looked at; only quoted text is collected.
        bool isStr = false;
        // Buffer for the quoted item currently being read; it is reused for every item.
        string str = string.Empty;
        List<string> result = new List<string>();
        for(int i = 0;i < a_value.Length;i++)
        {
            // An opening quote starts a new item, and the buffer is cleared so text from the
            // previous item cannot leak in.
            if(isStr == false && a_value[i] == '\"')
            {
                isStr = true;
                str = string.Empty;
                continue;
            }
            
            // Characters outside quotes, such as commas and spaces, are skipped. So "\"ab\",
            // \"c\"" gives ["ab", "c"], and any unquoted text vanishes.
            if(isStr == false)
            {
                continue;
            }
            
            // There is no escape syntax: the next quote always closes the item, so a quote cannot
            // appear inside a value. Empty quotes add an empty string, and an item whose closing
            // quote is missing is never added.
            if(a_value[i] == '\"')
            {
                isStr = false;
                result.Add(str);
            }
            else
            {
                str += a_value[i];
            }
        }
        return result;
    }

    /// <summary>
    /// 全マスターの読み込みを開始する
    /// </summary>
    public static void mfLoadAll()
    {
        // Reset first, so calling mfLoadAll again recounts instead of adding to the previous
        // total.
        m_iMasterCountMax = 0;
        
        // Every load call is paired with an increment, so m_iMasterCountMax ends as the number of
        // proxies started (72 as listed). A new master needs its own pair here and a matching
        // check in mfIsLoadAllFinish, or the progress values stop lining up with completion.
        chara_sort_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        MemberProxy.mfLoadAsync();
        m_iMasterCountMax++;
        ExchangerProxy.mfLoadAsync();
        m_iMasterCountMax++;

        accessory_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        accessory_resonance_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        accessory_rebirth_cost_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        attack_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        battle_chapter_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        battle_quest_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        battle_quest_dificality_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        battle_quest_rarity_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        battle_quest_mission_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        battle_quest_mission_reward_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        battle_quest_chara_set_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        request_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        request_type_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        battle_buff_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        buff_cap_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        growth_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        chain_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        chara_image_position_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        chara_leader_skill_level_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        chara_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        chara_soul_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        chara_soul_release_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        chara_soul_sheet_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        chara_special_skill_level_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        chara_story_condition_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        chara_anime_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        chara_gift_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        chara_effect_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        chara_touch_rect_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        chara_trust_level_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        chara_voice_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        chara_zoom_rect_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        chara_attack_rate_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        chara_emote_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        chara_bgm_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        daily_mission_mast_proxy.mfLoadAsync();
        m_iMasterCountMax++;
        achievement_mast_proxy.mfLoadAsync();
        m_iMasterCountMax++;
        color_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        rot_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        effect_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        enemy_ai_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        enemy_group_ai_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        enemy_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        enemy_resist_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        enemy_coop_trigger_motion_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        event_control_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        event_special_effect_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        gacha_group_mast_proxy.mfLoadAsync();
        m_iMasterCountMax++;
        gacha_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        gacha_control_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        gacha_step_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        item_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        motion_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        move_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        se_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        user_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        voice_group_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        resident_resource_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        game_const_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        text_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        motion_anim_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        shop_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        tutorial_party_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        tutorial_battle_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        tutorial_outgame_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        compatibility_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        recommended_force_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
        award_mast_proxy.mfLoadAsync();
        m_iMasterCountMax++;
        exchange_ticket_mast_Proxy.mfLoadAsync();
        m_iMasterCountMax++;
    }

    /// <summary>
    /// 全マスターの読み込みが完了しているかを確認する
    /// </summary>
    static int m_iMasterCountMax = 0;
    /// <summary>
    /// Progress reported by mfIsLoadAllFinish. It holds the number of proxies that passed its
    /// ordered check on the last poll, or m_iMasterCountMax once all of them have passed.
    /// </summary>
    private static int m_iMasterCountNow;
    /// <summary>
    /// Scratch counter for a single poll; it is rebuilt from 0 on every call, so it never carries
    /// over between polls.
    /// </summary>
    private static int m_iMasterCountTmp;
    /// <summary>
    /// Meant to be polled repeatedly after mfLoadAll. Each call checks the proxies again and
    /// refreshes m_iMasterCountNow as a side effect.
    /// </summary>
    public static bool mfIsLoadAllFinish()
    {
        m_iMasterCountTmp = 0;
        // The loop never repeats; it is only a block that break can leave. Any unfinished proxy
        // breaks out to the false path, and passing every check reaches the return true inside.
        while(true)
        {
            // Counting stops at the first unfinished proxy in this order, so the progress is the
            // finished prefix, not the total finished. If the first 10 are loaded and the 11th is
            // not, the count is 10 even when all later ones are done. The order mostly follows
            // mfLoadAll, but request_type is checked before request here.
            if(chara_sort_mast_Proxy.mfIsLoadFinish() == false)                      break;m_iMasterCountTmp ++;
            if(MemberProxy.mfIsLoadFinish() == false)                                break;m_iMasterCountTmp ++;
            if(ExchangerProxy.mfIsLoadFinish() == false)                             break;m_iMasterCountTmp ++;
            
            if(accessory_mast_Proxy.mfIsLoadFinish() == false)                       break;m_iMasterCountTmp ++;
            if(accessory_resonance_mast_Proxy.mfIsLoadFinish() == false)             break;m_iMasterCountTmp ++;
            if(accessory_rebirth_cost_mast_Proxy.mfIsLoadFinish() == false)          break;m_iMasterCountTmp ++;
            if(attack_Proxy.mfIsLoadFinish() == false)                               break;m_iMasterCountTmp ++;
            if(battle_chapter_mast_Proxy.mfIsLoadFinish() == false)                  break;m_iMasterCountTmp ++;
            if(battle_quest_mast_Proxy.mfIsLoadFinish() == false)                    break;m_iMasterCountTmp ++;
            if(battle_quest_dificality_mast_Proxy.mfIsLoadFinish() == false)         break;m_iMasterCountTmp ++;
            if(battle_quest_rarity_mast_Proxy.mfIsLoadFinish() == false)             break;m_iMasterCountTmp ++;
            if(battle_quest_mission_mast_Proxy.mfIsLoadFinish() == false)            break;m_iMasterCountTmp ++;
            if(battle_quest_mission_reward_mast_Proxy.mfIsLoadFinish() == false)     break;m_iMasterCountTmp ++;
            if(battle_quest_chara_set_mast_Proxy.mfIsLoadFinish() == false)          break;m_iMasterCountTmp ++;
            if(request_type_mast_Proxy.mfIsLoadFinish() == false)                    break;m_iMasterCountTmp ++;
            if(request_mast_Proxy.mfIsLoadFinish() == false)                         break;m_iMasterCountTmp ++;
            if(battle_buff_mast_Proxy.mfIsLoadFinish() == false)                     break;m_iMasterCountTmp ++;
            if(buff_cap_mast_Proxy.mfIsLoadFinish() == false)                        break;m_iMasterCountTmp ++;
            if(growth_mast_Proxy.mfIsLoadFinish() == false)                          break;m_iMasterCountTmp ++;
            if(chain_Proxy.mfIsLoadFinish() == false)                                break;m_iMasterCountTmp ++;
            if(chara_image_position_mast_Proxy.mfIsLoadFinish() == false)            break;m_iMasterCountTmp ++;
            if(chara_leader_skill_level_mast_Proxy.mfIsLoadFinish() == false)        break;m_iMasterCountTmp ++;
            if(chara_mast_Proxy.mfIsLoadFinish() == false)                           break;m_iMasterCountTmp ++;
            if(chara_soul_mast_Proxy.mfIsLoadFinish() == false)                      break;m_iMasterCountTmp ++;
            if(chara_soul_release_mast_Proxy.mfIsLoadFinish() == false)              break;m_iMasterCountTmp ++;
            if(chara_soul_sheet_mast_Proxy.mfIsLoadFinish() == false)                break;m_iMasterCountTmp ++;
            if(chara_special_skill_level_mast_Proxy.mfIsLoadFinish() == false)       break;m_iMasterCountTmp ++;
            if(chara_story_condition_mast_Proxy.mfIsLoadFinish() == false)           break;m_iMasterCountTmp ++;
            if(chara_anime_mast_Proxy.mfIsLoadFinish() == false)                     break;m_iMasterCountTmp ++;
            if(chara_gift_mast_Proxy.mfIsLoadFinish() == false)                      break;m_iMasterCountTmp ++;
            if(chara_effect_mast_Proxy.mfIsLoadFinish() == false)                    break;m_iMasterCountTmp ++;
            if(chara_touch_rect_mast_Proxy.mfIsLoadFinish() == false)                break;m_iMasterCountTmp ++;
            if(chara_trust_level_mast_Proxy.mfIsLoadFinish() == false)               break;m_iMasterCountTmp ++;
            if(chara_voice_mast_Proxy.mfIsLoadFinish() == false)                     break;m_iMasterCountTmp ++;
            if(chara_zoom_rect_mast_Proxy.mfIsLoadFinish() == false)                 break;m_iMasterCountTmp ++;
            if(chara_attack_rate_mast_Proxy.mfIsLoadFinish() == false)               break;m_iMasterCountTmp ++;
            if(chara_emote_mast_Proxy.mfIsLoadFinish() == false)                     break;m_iMasterCountTmp ++;
            if(chara_bgm_mast_Proxy.mfIsLoadFinish() == false)                       break;m_iMasterCountTmp ++;
            if(daily_mission_mast_proxy.mfIsLoadFinish() == false)                   break;m_iMasterCountTmp ++;
            if(achievement_mast_proxy.mfIsLoadFinish() == false)                     break;m_iMasterCountTmp ++;
            if(color_Proxy.mfIsLoadFinish() == false)                                break;m_iMasterCountTmp ++;
            if(rot_Proxy.mfIsLoadFinish() == false)                                  break;m_iMasterCountTmp ++;
            if(effect_Proxy.mfIsLoadFinish() == false)                               break;m_iMasterCountTmp ++;
            if(enemy_ai_Proxy.mfIsLoadFinish() == false)                             break;m_iMasterCountTmp ++;
            if(enemy_group_ai_Proxy.mfIsLoadFinish() == false)                       break;m_iMasterCountTmp ++;
            if(enemy_mast_Proxy.mfIsLoadFinish() == false)                           break;m_iMasterCountTmp ++;
            if(enemy_resist_mast_Proxy.mfIsLoadFinish() == false)                    break;m_iMasterCountTmp ++;
            if(enemy_coop_trigger_motion_mast_Proxy.mfIsLoadFinish() == false)       break;m_iMasterCountTmp ++;
            if(event_control_mast_Proxy.mfIsLoadFinish() == false)                   break;m_iMasterCountTmp ++;
            if(event_special_effect_mast_Proxy.mfIsLoadFinish() == false)            break;m_iMasterCountTmp ++;
            if(gacha_group_mast_proxy.mfIsLoadFinish() == false)                     break;m_iMasterCountTmp ++;
            if(gacha_mast_Proxy.mfIsLoadFinish() == false)                           break;m_iMasterCountTmp ++;
            if(gacha_control_mast_Proxy.mfIsLoadFinish() == false)                   break;m_iMasterCountTmp ++;
            if(gacha_step_mast_Proxy.mfIsLoadFinish() == false)                      break;m_iMasterCountTmp ++;
            if(item_mast_Proxy.mfIsLoadFinish() == false)                            break;m_iMasterCountTmp ++;
            if(motion_Proxy.mfIsLoadFinish() == false)                               break;m_iMasterCountTmp ++;
            if(move_Proxy.mfIsLoadFinish() == false)                                 break;m_iMasterCountTmp ++;
            if(se_Proxy.mfIsLoadFinish() == false)                                   break;m_iMasterCountTmp ++;
            if(user_mast_Proxy.mfIsLoadFinish() == false)                            break;m_iMasterCountTmp ++;
            if(voice_group_Proxy.mfIsLoadFinish() == false)                          break;m_iMasterCountTmp ++;
            if(resident_resource_mast_Proxy.mfIsLoadFinish() == false)               break;m_iMasterCountTmp ++;
            if(game_const_mast_Proxy.mfIsLoadFinish() == false)                      break;m_iMasterCountTmp ++;
            if(text_mast_Proxy.mfIsLoadFinish() == false)                            break;m_iMasterCountTmp ++;
            if(motion_anim_mast_Proxy.mfIsLoadFinish() == false)                     break;m_iMasterCountTmp ++;
            if(shop_mast_Proxy.mfIsLoadFinish() == false)                            break;m_iMasterCountTmp ++;
            if(tutorial_party_mast_Proxy.mfIsLoadFinish() == false)                  break;m_iMasterCountTmp ++;
            if(tutorial_battle_mast_Proxy.mfIsLoadFinish() == false)                 break;m_iMasterCountTmp ++;
            if(tutorial_outgame_mast_Proxy.mfIsLoadFinish() == false)                break;m_iMasterCountTmp ++;
            if(compatibility_mast_Proxy.mfIsLoadFinish() == false)                   break;m_iMasterCountTmp ++;
            if(recommended_force_mast_Proxy.mfIsLoadFinish() == false)               break;m_iMasterCountTmp ++;
            if(award_mast_proxy.mfIsLoadFinish() == false)                           break;m_iMasterCountTmp ++;
            if(exchange_ticket_mast_Proxy.mfIsLoadFinish() == false)                         break;m_iMasterCountTmp ++;
            // On success the count is set to the started total rather than taken from
            // m_iMasterCountTmp. The two match only while this list and mfLoadAll name the same
            // proxies. Without a prior mfLoadAll the total is 0, so progress also reads 0.
            m_iMasterCountNow = m_iMasterCountMax;
            return true;
        }

        // Partial progress from this poll, which a loading screen can show against
        // mfIsLoadAllGetCountMax.
        m_iMasterCountNow = m_iMasterCountTmp;
        return false;
    }

    /// <summary>
    /// 総数確認
    /// </summary>
    public static int mfIsLoadAllGetCountMax()
    {
        // Set only by mfLoadAll, so it is 0 before that runs.
        return m_iMasterCountMax;
    }
    /// <summary>
    /// 総数確認
    /// </summary>
    public static int mfIsLoadAllGetCountNow()
    {
        // Not recomputed here; it reflects the most recent mfIsLoadAllFinish call, so it lags
        // until the next poll.
        return m_iMasterCountNow;
    }

    /// <summary>
    /// 内部コンテンツのマスターの読み込みを開始する
    /// </summary>
    public static void mfLoadInternalAll()
    {
        // These internal masters are started without touching the counters, so they never appear
        // in the progress values of the main load.
        internal_loading_tips_Proxy.mfLoadAsync();
        internal_chara_info_load_Proxy.mfLoadAsync();
        internal_app_error_text_Proxy.mfLoadAsync();
        internal_sakasho_error_text_Proxy.mfLoadAsync();
        internal_text_mast_Proxy.mfLoadAsync();
        internal_load_main_Proxy.mfLoadAsync();
        internal_load_scenario_Proxy.mfLoadAsync();
    }

    /// <summary>
    /// 全マスターの読み込みが完了しているかを確認する
    /// </summary>
    public static bool mfIsLoadInternalAllFinish()
    {
        // Returns false at the first unfinished proxy without recording any progress, and true
        // only when all seven report finished.
        if(internal_loading_tips_Proxy.mfIsLoadFinish() == false)        return false;
        if(internal_chara_info_load_Proxy.mfIsLoadFinish() == false)           return false;
        if(internal_app_error_text_Proxy.mfIsLoadFinish() == false)      return false;
        if(internal_sakasho_error_text_Proxy.mfIsLoadFinish() == false)  return false;
        if(internal_text_mast_Proxy.mfIsLoadFinish() == false)           return false;
        if(internal_load_main_Proxy.mfIsLoadFinish() == false)           return false;
        if(internal_load_scenario_Proxy.mfIsLoadFinish() == false)       return false;
        return true;
    }

    public static void mfLoadQuickAll_forEditor()
    {
    }
}
