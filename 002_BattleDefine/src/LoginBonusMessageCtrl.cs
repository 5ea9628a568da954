/*
 * Drives a three-line character message window on the login bonus screen. The setter methods fill
 * a fixed array of three raw lines from text master keys, caller strings, or reward names built
 * from a login bonus sheet. MessageOpen then joins the lines with "<br>", parses them through a
 * script message action, and pushes each parsed line with its ruby and colors into the adventure
 * message window. UpdateTextSending advances the text reveal; once the window reports the end, it
 * clears isPlay and opens the touch-to-continue control. Setters overwrite only the lines they
 * assign, so Init or mfClearMessageAll resets the stored lines between uses.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ログインボーナス画面のメッセージ
/// </summary>
public class LoginBonusMessageCtrl : MonoBehaviour
{
    /// <summary>
    /// True from MessageOpen until UpdateTextSending sees the window report that all text has been
    /// sent; Init also sets it false.
    /// </summary>
    public bool isPlay { get; private set; }

    /// <summary>
    /// Number of message lines; it sizes both line arrays and bounds the reset loops.
    /// </summary>
    private const int MESSAGE_LINE_CNT = 3;

    /// <summary>
    /// 冒険メッセージ
    /// </summary>
    [SerializeField]
    private AdventureMessageWindowCtrl m_AdventureMessageWindowCtrl = null;

    /// <summary>
    /// タッチで次へ
    /// </summary>
    [SerializeField]
    public GoNextCtrl m_GoNextCtrl = null;

    /// <summary>
    /// メッセージのBG
    /// </summary>
    [SerializeField]
    private Image m_Background;

    /// <summary>
    /// メッセージウィンドウの親Object
    /// </summary>
    [SerializeField]
    private GameObject m_MessageWindowParent;

    /// <summary>
    /// IphoneXの時にカメラのゲタが伸びるぶん、メッセージの外枠をMessageWindowParentから出しているので
    /// SetActiveを切り替えるためのObj
    /// </summary>
    [SerializeField][Header("IphoneX用メッセージの外枠素材")]
    private GameObject m_IphoneXBottomFrame;

    /// <summary>
    /// Holds the raw lines before MessageOpen and the parsed plain text after it, because
    /// MessageOpen writes the parsed result back into the same slots.
    /// </summary>
    private string[] m_Messages = new string[MESSAGE_LINE_CNT];
    /// <summary>
    /// Written only for lines that carry ruby, so a line without ruby keeps the earlier value until
    /// Init or mfClearMessageAll empties it.
    /// </summary>
    private string[] m_Rubys = new string[MESSAGE_LINE_CNT];
    /// <summary>
    /// Shared buffer, used both to join the lines in MessageOpen and to assemble each parsed line;
    /// every use resets its length first.
    /// </summary>
    private StringBuilder m_StringBuilder = new StringBuilder();
    private ScriptCommandMessageAction m_AdvScriptMessage = new ScriptCommandMessageAction();
    /// <summary>
    /// Colors collected by the most recent GetTextLineByAdventureMessageFormat call; that call
    /// clears the list when it starts.
    /// </summary>
    private List<TextAlphaSendCtrl.TextColorParameter> m_TextColors = new List<TextAlphaSendCtrl.TextColorParameter>();
    /// <summary>
    /// Set only by SetMessage and not reset by Init or mfClearMessageAll, so a name persists until
    /// another SetMessage call replaces it.
    /// </summary>
    private string m_TalkerName = string.Empty;
    private BaseDebug m_BaseDebug = new BaseDebug();

    /// <summary>
    /// Returns the window to its hidden state: parent and bottom frame inactive, background off,
    /// continue control closed, and all lines and ruby emptied in both the arrays and the window.
    /// </summary>
    public void Init()
    {
        m_MessageWindowParent.SetActive(false);
        m_GoNextCtrl.mfCloseRq();
        m_Background.enabled = false;
        m_IphoneXBottomFrame.SetActive(false);
        isPlay = false;
        for (int i = 0; i < MESSAGE_LINE_CNT; i++)
        {
            m_Messages[i] = string.Empty;
            m_Rubys[i] = string.Empty;
            m_AdventureMessageWindowCtrl.mfSetMessage(i, string.Empty, string.Empty, null);
        }
        m_TextColors.Clear();
    }


    private void OnDestroy()
    {
        m_Background.sprite = null;
        m_Background = null;
    }

    /// <summary>
    /// カムバックキャンペーンメッセージをセット
    /// </summary>
    public void SetComebackMessage()
    {
        // The talker name comes from the master data of SVO.on_view_chara.
        m_AdventureMessageWindowCtrl.mfSetTalkName(ScriptCommandConst.Talker.chara, SVO.on_view_chara.m_chara_mast_VO.chara_name);

        m_Messages[0] = text_mast_Proxy.Get_string("COMEBACK_CAMPAING_MESSAGE_ONE");
        m_Messages[1] = text_mast_Proxy.Get_string("COMEBACK_CAMPAING_MESSAGE_TWO");
        m_Messages[2] = text_mast_Proxy.Get_string("COMEBACK_CAMPAING_MESSAGE_THREE");
    }

    /// <summary>
    /// ログインボーナスのメッセージをセット
    /// </summary>
    public void LoginBonusSetMessage(string message, LoginBonusSheetVO loginBonusSheet, bool isDrawTalkName = true)
    {
        m_AdventureMessageWindowCtrl.mfSetTalkName(ScriptCommandConst.Talker.chara, SVO.on_view_chara.m_chara_mast_VO.chara_name);
        m_Messages[0] = message;
        m_Messages[1] = SetItemName(loginBonusSheet);
        m_Messages[2] = _setNextItemName(loginBonusSheet);
    }

    /// <summary>
    /// 報酬が並行して受け取るときのログインボーナスのメッセージをセット
    /// </summary>
    public void ParallelLoginBonusSetMessage(LoginBonusSheetVO loginBonusSheet, bool isDrawTalkName = false)
    {
        // A sheet with no text leaves all lines and the talk name unchanged.
        if (loginBonusSheet.text.IsNullOrNullStringOrEmpty())
        {
            new BaseDebug().LogError("テキストが入力されていません。");
            return;
        }

        if (isDrawTalkName)
        {
            m_AdventureMessageWindowCtrl.mfSetTalkName(ScriptCommandConst.Talker.chara, SVO.on_view_chara.m_chara_mast_VO.chara_name);
        }
        else
        {
            m_AdventureMessageWindowCtrl.mfSetTalkName(ScriptCommandConst.Talker.chara, null);
        }


        string[] texts = loginBonusSheet.text.Split(';');

        for (int i = 0; i < MESSAGE_LINE_CNT; i++)
        {
            if (texts.Length <= i) {
                // When there are fewer segments than lines, the method ends here, and the
                // remaining lines keep their previous values.
                return;
            }
            if (!texts[i].IsNullOrNullStringOrEmpty())
            {
                m_Messages[i] = texts[i];
            }
        }
    }

    /// <summary>
    /// 次のログインボーナスのメッセージをセット
    /// </summary>
    public void NextSetMessage()
    {
        m_Messages[0] = text_mast_Proxy.Get_string("NEXT_LOGIN_BONUS_MESSAGE_ONE");
        // The reward names come from the next login bonus sheet stored on the user data, not from
        // a sheet passed in.
        m_Messages[1] = SetItemName(SVO.user_data.loginBonusVo.nextLoginBonusSheet);
        m_Messages[2] = text_mast_Proxy.Get_string("NEXT_LOGIN_BONUS_MESSAGE_THREE");
    }

    public void NextLoginBonusSetMessage(string message1, string message3, LoginBonusSheetVO nextLoginBonusSheet)
    {
        m_Messages[0] = message1;
        m_Messages[1] = SetItemName(nextLoginBonusSheet);
        m_Messages[2] = message3;
    }

    /// <summary>
    /// 現行のログインボーナスをずっと流すメッセージをセット
    /// </summary>
    public void CampaignSetMessage()
    {
        m_Messages[0] = text_mast_Proxy.Get_string("CAMPAING_MESSAGE_ONE");

        m_Messages[1] = text_mast_Proxy.Get_string("CAMPAING_MESSAGE_TWO");

        m_Messages[2] = text_mast_Proxy.Get_string("CAMPAING_MESSAGE_THREE");
    }

    /// <summary>
    /// Unlike the other setters, this does not set the window's talk name directly; MessageOpen
    /// applies the name, and only when it is non-empty.
    /// </summary>
    public void SetMessage(string message1, string message2, string message3, string name = null)
    {
        m_Messages[0] = message1;
        m_Messages[1] = message2;
        m_Messages[2] = message3;
        m_TalkerName = name;
    }

    public void mfClearMessageAll()
    {
        // Clears the window's lines as well as the stored arrays and colors, but leaves
        // m_TalkerName, isPlay and visibility as they are.
        m_AdventureMessageWindowCtrl.mfClearMessageAll();

        for (int i = 0; i < MESSAGE_LINE_CNT; i++)
        {
            m_Messages[i] = string.Empty;
            m_Rubys[i] = string.Empty;
        }

        m_TextColors.Clear();
    }

    /// <summary>
    /// Must follow one of the setters; it shows the window and starts a new playback by setting
    /// isPlay to true.
    /// </summary>
    public void MessageOpen()
    {
        m_MessageWindowParent.SetActive(true);
        m_Background.enabled = true;

        isPlay = true;

        //============================
        m_StringBuilder.Length = 0;
        // The three raw lines are joined with "<br>" into one script string, so the parser can
        // split them back into lines.
        m_StringBuilder.Append(m_Messages[0]);
        m_StringBuilder.Append("<br>");
        m_StringBuilder.Append(m_Messages[1]);
        m_StringBuilder.Append("<br>");
        m_StringBuilder.Append(m_Messages[2]);

        m_AdvScriptMessage.SetMessage(m_StringBuilder.ToString());

        // The loop runs over the parsed line count. Each line is rebuilt from its sub texts and
        // written over the raw string at the same index.
        for (int i = 0; i < m_AdvScriptMessage._TextLineList.Count; i++)
        {
            m_Messages[i] = GetTextLineByAdventureMessageFormat(m_AdvScriptMessage._TextLineList[i]._BaseList);
            if (m_AdvScriptMessage._TextLineList[i]._tIsRuby)
            {
                // This second call clears m_TextColors and refills it from the ruby sub texts, so
                // for a ruby line the colors passed to the window are those of the ruby list.
                m_Rubys[i] = GetTextLineByAdventureMessageFormat(m_AdvScriptMessage._TextLineList[i]._RubyList);
            }

            // An empty line is switched off in the window instead of being shown as a blank row.
            bool isMessageActive = !string.IsNullOrEmpty(m_Messages[i]);
            m_AdventureMessageWindowCtrl.mfSetMessageActive(i, isMessageActive, isMessageActive);
            m_AdventureMessageWindowCtrl.mfSetMessage(i, m_Messages[i], m_Rubys[i], m_TextColors);
        }

        // Applied last, so a name given to SetMessage overrides a talk name set earlier by another
        // setter.
        if (!m_TalkerName.IsNullOrNullStringOrEmpty())
        {
            m_AdventureMessageWindowCtrl.mfSetTalkName(ScriptCommandConst.Talker.chara, m_TalkerName);
        }
        //============================
    }

    /// <summary>
    /// Concatenates the text of each non-null sub text and adds its color, if any, to m_TextColors.
    /// Both the builder and the list are reset first, so the result reflects only this call.
    /// Reusing the builder does not disturb MessageOpen, which has already turned its joined text
    /// into a string.
    /// </summary>
    private string GetTextLineByAdventureMessageFormat(List<ScriptCommandMessageAction.SubText> subTexts)
    {
        m_TextColors.Clear();
        m_StringBuilder.Length = 0;

        for (int index = 0; index < subTexts.Count; index++)
        {
            if (subTexts[index] == null) continue;

            m_StringBuilder.Append(subTexts[index].Text);

            if (subTexts[index].TextColor != null)
            {
                m_TextColors.Add(subTexts[index].TextColor);
            }
        }
        return m_StringBuilder.ToString();
    }

    /// <summary>
    /// テキスト送りの更新
    /// </summary>
    public void UpdateTextSending(bool isSkip = false)
    {
        bool is_message_all_end = false;

        // Once the window reports that all text has been sent, playback ends and the continue
        // control opens; until then isPlay stays true.
        is_message_all_end = m_AdventureMessageWindowCtrl.TextSending(isSkip);

        if (is_message_all_end)
        {
            isPlay = false;
            m_GoNextCtrl.mfOpenRq();
        }
    }

    /// <summary>
    /// ログインボーナスで配るアイテムの名前を取得
    /// </summary>
    /// <param name="loginBonusSheet"></param>
    /// <returns></returns>
    private string SetItemName(LoginBonusSheetVO loginBonusSheet)
    {
        var rewardList = new List<loginBonusRewardItemVO>();
        // A progress value of "day1" to "day7" selects that day's reward list. Any other value
        // leaves the list empty, so the format receives an empty name string.
        switch (loginBonusSheet.progress)
        {
            case "day1":
                rewardList = loginBonusSheet.item_info_day1;
                break;
            case "day2":
                rewardList = loginBonusSheet.item_info_day2;
                break;
            case "day3":
                rewardList = loginBonusSheet.item_info_day3;
                break;
            case "day4":
                rewardList = loginBonusSheet.item_info_day4;
                break;
            case "day5":
                rewardList = loginBonusSheet.item_info_day5;
                break;
            case "day6":
                rewardList = loginBonusSheet.item_info_day6;
                break;
            case "day7":
                rewardList = loginBonusSheet.item_info_day7;
                break;
        }

        // The joined reward names are inserted into the LOGIN_BONUS_ITEM_NAME_FORMAT master text.
        string itemNames = string.Format(text_mast_Proxy.Get_string("LOGIN_BONUS_ITEM_NAME_FORMAT"), _getItemNames(rewardList));

        return itemNames;
    }

    /// <summary>
    /// 次ログインボーナスの内容を設定
    /// </summary>
    /// <param name="_loginBonusSheet"></param>
    /// <returns></returns>
    private string _setNextItemName(LoginBonusSheetVO _loginBonusSheet)
    {
        var rewardList = new List<loginBonusRewardItemVO>();
        // Picks the following day's list: "day1" names the day 2 rewards, and so on up to "day6",
        // which names day 7.
        switch (_loginBonusSheet.progress)
        {
            case "day1":
                rewardList = _loginBonusSheet.item_info_day2;
                break;
            case "day2":
                rewardList = _loginBonusSheet.item_info_day3;
                break;
            case "day3":
                rewardList = _loginBonusSheet.item_info_day4;
                break;
            case "day4":
                rewardList = _loginBonusSheet.item_info_day5;
                break;
            case "day5":
                rewardList = _loginBonusSheet.item_info_day6;
                break;
            case "day6":
                rewardList = _loginBonusSheet.item_info_day7;
                break;
            case "day7":
                // Day 7 has no following day, so a fixed master text is returned instead of reward
                // names.
                return text_mast_Proxy.Get_string("LOGIN_BONUS_MESSAGE_THREE_B");
        }

        string itemNames = string.Format(text_mast_Proxy.Get_string("LOGIN_BONUS_MESSAGE_THREE_A"), _getItemNames(rewardList));

        return itemNames;
    }

    /// <summary>
    /// 報酬を取得した際のネーム
    /// </summary>
    /// <returns></returns>
    private string _getItemNames(List<loginBonusRewardItemVO> _rewardList)
    {
        // Builds a "、"-separated list of reward names with counts and stops once the text would
        // exceed 30 characters.
        string itemNames = string.Empty;

        for (int i = 0; i < _rewardList.Count; i++)
        {
            string message = string.Empty;
            if (i != 0)
            {
                // The separator is added before the length check, so when the limit is hit the
                // result ends with "、" followed by the overflow text.
                itemNames += "、";
            }

            // A failed master lookup, or a coin type other than gold, silver or copper, leaves
            // message empty; the separator has already been added for it.
            switch (OutGameUtility.GetIconType(_rewardList[i].id))
            {
                case IconType.Item:
                    item_mast_VO itemMst = item_mast_Proxy.GetItemMasterFromID(_rewardList[i].id);
                    if (itemMst == null)
                    {
                        m_BaseDebug.LogErrorFormat("item_mastがnullです reward_type:{0}, id:{1}, type:{2}, cnt:{3}", _rewardList[i].reward_type, _rewardList[i].id, _rewardList[i].type, _rewardList[i].cnt);
                        break;
                    }
                    message += string.Format(text_mast_Proxy.Get_string("MESSAGE_ITEMS_COUNT"), itemMst.name, _rewardList[i].cnt);
                    break;
                case IconType.Accessory:
                    accessory_mast_VO acessoryMst = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(_rewardList[i].id);
                    if (acessoryMst == null)
                    {
                        m_BaseDebug.LogErrorFormat("accessory_mastがnullです reward_type:{0}, id:{1}, type:{2}, cnt:{3}", _rewardList[i].reward_type, _rewardList[i].id, _rewardList[i].type, _rewardList[i].cnt);
                        break;
                    }
                    message += string.Format(text_mast_Proxy.Get_string("MESSAGE_ITEMS_COUNT"), acessoryMst.accessory_name, _rewardList[i].cnt);
                    break;
                case IconType.Character:
                    chara_mast_VO chara_master = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(_rewardList[i].id);
                    if (chara_master == null)
                    {
                        m_BaseDebug.LogErrorFormat("chara_mastがnullです reward_type:{0}, id:{1}, type:{2}, cnt:{3}", _rewardList[i].reward_type, _rewardList[i].id, _rewardList[i].type, _rewardList[i].cnt);
                        break;
                    }
                    message += string.Format(text_mast_Proxy.Get_string("MESSAGE_ITEMS_COUNT"), chara_master.chara_name, _rewardList[i].cnt);
                    break;
                case IconType.Etc:
                    if (_rewardList[i].reward_type == OutGameConst.gold_coin)
                    {
                        message += string.Format(text_mast_Proxy.Get_string("GOLD_COIN_PLUS"), _rewardList[i].cnt);
                    }
                    else if (_rewardList[i].reward_type == OutGameConst.silver_coin)
                    {
                        message += string.Format(text_mast_Proxy.Get_string("SILVER_COIN_PLUS"), _rewardList[i].cnt);
                    }
                    else if (_rewardList[i].reward_type == OutGameConst.copper_coin)
                    {
                        message += string.Format(text_mast_Proxy.Get_string("COPPER_COIN_PLUS"), _rewardList[i].cnt);
                    }
                    break;
            }

            // Example: if itemNames is 26 characters after the separator and the message is 6, the
            // sum is 32 and exceeds 30. The LOGIN_BONUS_GET_ITEM_PLUS text is then appended and
            // the remaining rewards are skipped. A sum of exactly 30 still fits.
            int maxLength = itemNames.Length + message.Length;
            if (maxLength > 30)
            {
                itemNames += text_mast_Proxy.Get_string("LOGIN_BONUS_GET_ITEM_PLUS");
                break;
            }

            itemNames += message;
        }

        return itemNames;
    }
}
