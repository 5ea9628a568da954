/*
 * Fills and animates the login bonus panel. Init takes a bonus sheet, turns its progress string
 * into a day number, sets the title and fills the icon slots, with slot i showing the first reward
 * of day i+1 and slots before the progress day marked as taken. Refresh refills the same slots
 * with no taken marks. InitCampaign and InitComebackCampaign instead fill the campaign icon
 * controller and wrap the description text, and EnabledUIRoot picks which of the two roots is
 * visible. OpenRq and CloseRq play slide animations and keep isAnimating true for a fixed wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ログインボーナスUIのコントロール
/// </summary>
public class LoginBonusUICtrl : MonoBehaviour
{
    /// <summary>
    /// アイテムアイコンの親
    /// </summary>
    [SerializeField]
    private Transform m_IconParent;

    /// <summary>
    /// キャンペーン内容の親
    /// </summary>
    [SerializeField]
    private Transform m_CampaignParent;

    /// <summary>
    /// キャンペーン説明文
    /// </summary>
    [SerializeField]
    private Text m_CampaignDesc;

    /// <summary>
    /// キャンペーン内容文
    /// </summary>
    [SerializeField]
    private Text m_CampaignTitle;

    /// <summary>
    /// タイトルのテキスト
    /// </summary>
    [SerializeField]
    private Text m_Title;

    /// <summary>
    /// ログインボーナスのルート
    /// </summary>
    [SerializeField]
    private GameObject m_LoginBonusRoot;

    /// <summary>
    /// キャンペーンボーナスのルート
    /// </summary>
    [SerializeField]
    private GameObject m_CampaignBonusRoot;

    /// <summary>
    /// アニメーター
    /// </summary>
    [SerializeField]
    private Animator m_Animator;

    /// <summary>
    /// アイテムボックスのアイコンリスト
    /// </summary>
    [SerializeField]
    private List<LoginBonusIcon> m_ItemBoxIconCtrls;

    /// <summary>
    /// キャンペーンログインボーナスコントローラー
    /// </summary>
    [SerializeField]
    private LoginBonusCampaignCtrl m_LoginBonusCampaignCtrl;

    /// <summary>
    /// 表示するログインボーナスシートVO
    /// </summary>
    private LoginBonusSheetVO m_NowSheetVo;

    /// <summary>
    /// ログイン報酬の受け取り可能日
    /// </summary>
    private int m_ProgressDay;

    /// <summary>
    /// 待機時間
    /// </summary>
    private WaitForSeconds m_WaitTime = new WaitForSeconds(OutGameConst.loginBonusBGAnimationSpan);

    /// <summary>
    /// スライドイン再生中のアニメーション名
    /// </summary>
    private string m_AnimationSlideIn = ANIMATION_NORMAL_SLIDE_IN;

    /// <summary>
    /// スライドアウト再生中のアニメーション名
    /// </summary>
    private string m_AnimationSlideOut = ANIMATION_NORMAL_SLIDE_OUT;

    /// <summary>
    /// デバッグ出力
    /// </summary>
    private BaseDebug m_BaseDebug = new BaseDebug();

    /// <summary>
    /// アニメーション中かどうか
    /// </summary>
    public bool isAnimating { get; private set; }

    /// <summary>
    /// True while any icon in the list reports isAnimating. Null slots are skipped, and an empty
    /// list gives false.
    /// </summary>
    public bool isMarkisAnimating
    {
        get
        {
            for (int i = 0; i < m_ItemBoxIconCtrls.Count; i++)
            {
                if (m_ItemBoxIconCtrls[i] == null) continue;
                if (m_ItemBoxIconCtrls[i].isAnimating) return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 通常スライドイン
    /// </summary>
    private const string ANIMATION_NORMAL_SLIDE_IN = "SlideIn";

    /// <summary>
    /// 通常スライドアウト
    /// </summary>
    private const string ANIMATION_NORMAL_SLIDE_OUT = "SlideOut";

    /// <summary>
    /// iPhoneXスライドイン
    /// </summary>
    private const string ANIMATION_IPHONEX_SLIDE_IN = "IphoneXSlideIn";

    /// <summary>
    /// iPhoneXスライドアウト
    /// </summary>
    private const string ANIMATION_IPHONEX_SLIDE_OUT = "IphoneXSlideOut";

    /// <summary>
    /// 表示ルート切り替え
    /// </summary>
    /// <param name="isLoginBonus">
    /// true: 通常ログインボーナス
    /// false: キャンペーンログインボーナス
    /// </param>
    public void EnabledUIRoot(bool isLoginBonus)
    {
        // After the call exactly one root is active: true shows the daily root and hides the
        // campaign root, and false does the reverse.
        m_LoginBonusRoot.SetActive(isLoginBonus);
        m_CampaignBonusRoot.SetActive(!isLoginBonus);
    }

    /// <summary>
    /// OnDestroy
    /// </summary>
    private void OnDestroy()
    {
        m_Animator = null;
        // Destroying each icon's GameObject removes the icon objects themselves, not just the
        // references. Null entries are skipped before the list is cleared and dropped.
        for (int i = 0; i < m_ItemBoxIconCtrls.Count; i++)
        {
            if (m_ItemBoxIconCtrls[i] == null) continue;
            Destroy(m_ItemBoxIconCtrls[i].gameObject);
            m_ItemBoxIconCtrls[i] = null;
        }
        m_ItemBoxIconCtrls.Clear();
        m_ItemBoxIconCtrls = null;
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Init(LoginBonusSheetVO loginBonusSheet, bool isParallel = false)
    {
        m_NowSheetVo = loginBonusSheet;
        // Progress must be set before the icons are filled, because SetInformation compares each
        // day with m_ProgressDay to decide the taken mark.
        SetProgressDay(m_NowSheetVo.progress);

        m_Title.text = MemberProxy.GetLoginBonusName(m_NowSheetVo.sheet_id);

        // Slot i shows day i+1, so the icon list order is the day order. Slots past the seventh
        // reach no matching day, get a null reward and are hidden.
        for (int i = 0; i < m_ItemBoxIconCtrls.Count; i++)
        {
            SetInformation(index: i, day: i + 1);
        }
    }

    /// <summary>
    /// カムバックキャンペーンの初期化
    /// </summary>
    public void InitComebackCampaign()
    {
        // All campaign icons are hidden first, and each reward is then passed to InitIcons one at
        // a time.
        m_LoginBonusCampaignCtrl.EnabledAllIcons(false);
        // The rewards come from the shared user data rather than a parameter, so that data must be
        // filled before this call.
        List<RewardBase> comebackBonusReward = SVO.user_data.loginBonusVo.comebackBonusReward;

        // キャンペーンのタイトル類の表示
        m_Title.text = text_mast_Proxy.Get_string("LOGIN_BONUS_TITLE_COMEBACK");
        // The description goes through AnalysisText, so long text gets line breaks by character
        // count.
        m_CampaignDesc.text = AnalysisText(text_mast_Proxy.Get_string("LOGIN_BONUS_DESC_COMEBACK"));
        m_CampaignTitle.text = text_mast_Proxy.Get_string("LOGIN_BONUS_CAMPAIGN_TITLE_COMEBACK");

        // アイコン表示処理
        for (int i = 0; i < comebackBonusReward.Count; i++)
        {
            m_LoginBonusCampaignCtrl.InitIcons(comebackBonusReward[i]);
        }
    }

    /// <summary>
    /// キャンペーンの初期化
    /// </summary>
    public void InitCampaign(LoginBonusVO loginBonusVo)
    {
        // とりあえず全部非表示にしてから個別にONにしていく
        m_LoginBonusCampaignCtrl.EnabledAllIcons(false);

        // シートIDを元にキャンペーン名と補足文をサーバーから取得してセット
        string sheetId = loginBonusVo.loginBonusSheet.sheet_id;
        // This uses the VO's additional rewards, not the per-day sheet lists that the daily panel
        // uses.
        List<loginBonusRewardItemVO> itemInfo = loginBonusVo.loginBonusAddReward;

        // The title and description come from MemberProxy by sheet ID, while the campaign heading
        // is a fixed text key.
        m_Title.text = MemberProxy.GetLoginBonusCampaignName(sheetId);
        m_CampaignDesc.text = AnalysisText(MemberProxy.GetLoginBonusCampaignDesc(sheetId));
        m_CampaignTitle.text = text_mast_Proxy.Get_string("LOGIN_BONUS_CAMPAIGN_TITLE_DEFAULT");

        for (int i = 0; i < itemInfo.Count; i++)
        {
            m_LoginBonusCampaignCtrl.InitIcons(itemInfo[i]);
        }
    }

    /// <summary>
    /// 「\n」を考慮した文字列に変換
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    private string AnalysisText(string text)
    {
        // Breaks are inserted by character count only. The counter reads 19 at the 20th character,
        // so the first newline follows character 20. The counter is then reset to 0 and
        // incremented in the same pass, so later newlines follow every 19 characters: a
        // 45-character text becomes lines of 20, 19 and 6. Newlines already in the text count as
        // ordinary characters. Empty text returns empty, and null text throws at ToCharArray.
        char[] textChar = text.ToCharArray();
        string newText = string.Empty;
        int count = 0;

        for (int i = 0; i < textChar.Length; i++)
        {
            newText += textChar[i].ToString();
            if (count == 19)
            {
                newText += "\n";
                count = 0;
            }
            count++;
        }

        return newText;
    }

    /// <summary>
    /// 次の日のデータを表示
    /// </summary>
    /// <param name="loginBonusSheetVo">表示するログインボーナスシートVO</param>
    public void Refresh(LoginBonusSheetVO loginBonusSheetVo)
    {
        m_NowSheetVo = loginBonusSheetVo;

        m_Title.text = MemberProxy.GetLoginBonusName(m_NowSheetVo.sheet_id);
        for (int i = 0; i < m_ItemBoxIconCtrls.Count; i++)
        {
            // Unlike Init, Refresh does not update the progress day. isRefresh makes every slot
            // show as not taken, whatever that day is.
            SetInformation(index: i, day: i + 1, isRefresh: true);
        }
    }

    /// <summary>
    /// アイテム情報初期化
    /// </summary>
    /// <param name="index">アイテムアイコンのインデックス</param>
    /// <param name="day">何日目？</param>
    public void SetInformation(int index, int day, bool isRefresh = false)
    {
        item_mast_VO item_mast = null;
        ItemVO itemVo = null;
        accessory_mast_VO accessory = null;
        AccessoryVO accessoryVo = null;
        chara_mast_VO character = null;
        CharaVO charaVo = null;

        // 日付のぶんだけ報酬取り出す
        loginBonusRewardItemVO rewardItem = null;
        // Days outside 1 to 7 match no case and leave rewardItem null, which hides the slot below.
        switch (day)
        {
            case 1:
                rewardItem = GetLoginBonusReward(index, m_NowSheetVo.item_info_day1);
                break;
            case 2:
                rewardItem = GetLoginBonusReward(index, m_NowSheetVo.item_info_day2);
                break;
            case 3:
                rewardItem = GetLoginBonusReward(index, m_NowSheetVo.item_info_day3);
                break;
            case 4:
                rewardItem = GetLoginBonusReward(index, m_NowSheetVo.item_info_day4);
                break;
            case 5:
                rewardItem = GetLoginBonusReward(index, m_NowSheetVo.item_info_day5);
                break;
            case 6:
                rewardItem = GetLoginBonusReward(index, m_NowSheetVo.item_info_day6);
                break;
            case 7:
                rewardItem = GetLoginBonusReward(index, m_NowSheetVo.item_info_day7);
                break;
        }

        // その日に報酬情報がない場合、アイコン情報を表示しない
        if (rewardItem == null)
        {
            // Hiding the slot and returning early skips the taken-mark step, so a hidden slot
            // keeps whatever mark it had.
            SetItemIconActive(false, index);

            return;
        }

        // 報酬タイプによって処理を変える
        switch (OutGameUtility.GetIconType(rewardItem.id))
        {
            // Each branch looks up master data for the reward ID, builds a VO, and passes an ID, a
            // count and an icon type to the slot.
            case IconType.Item:
                item_mast = item_mast_Proxy.GetItemMasterFromID(rewardItem.id);
                if (item_mast == null)
                {
                    // A missing master record is only logged. The break leaves the slot with its
                    // previous contents, and the taken mark and activation below still run.
                    m_BaseDebug.LogErrorFormat("item_mastがnullです reward_type:{0}, id:{1}, type:{2}, cnt:{3}", rewardItem.reward_type, rewardItem.id, rewardItem.type, rewardItem.cnt);
                    break;
                }

                itemVo = ItemBoxProxy.GetItemVo(item_mast, rewardItem.cnt);
                // The item's master icon_type is mapped with false as the second argument, where
                // the accessory branch passes IsEquip().
                int iconType = cItemIconController.GetIconType(item_mast.icon_type, false);
                m_ItemBoxIconCtrls[index].MakeItem(itemVo.item_id, itemVo.cnt, iconType);
                break;
            case IconType.Accessory:
                accessory = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(rewardItem.id);
                if (accessory == null)
                {
                    m_BaseDebug.LogErrorFormat("accessory_mastがnullです reward_type:{0}, id:{1}, type:{2}, cnt:{3}", rewardItem.reward_type, rewardItem.id, rewardItem.type, rewardItem.cnt);
                    break;
                }

                accessoryVo = AccessoryProxy.GetAccessoryVO(accessory, rewardItem.cnt);
                accessoryVo.GetClientMaster();
                // The accessory icon type is chosen from the accessory reward type and from
                // whether the VO reports itself as equipped.
                int accessoryIconType = cItemIconController.GetIconType(OutGameConst.rewardtype_accessory, accessoryVo.IsEquip());
                m_ItemBoxIconCtrls[index].MakeItem(accessoryVo.accessory_id, accessoryVo.count, accessoryIconType);
                break;
            case IconType.Character:
                character = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(rewardItem.id);
                if (character == null)
                {
                    m_BaseDebug.LogErrorFormat("chara_mastがnullです reward_type:{0}, id:{1}, type:{2}, cnt:{3}", rewardItem.reward_type, rewardItem.id, rewardItem.type, rewardItem.cnt);
                    break;
                }

                charaVo = CharaProxy.GetCharaVO(character, rewardItem.cnt);
                charaVo.GetClientMaster();
                m_ItemBoxIconCtrls[index].MakeItem(charaVo.chara_id, charaVo.count, 0);
                break;
            case IconType.Etc:
                // Character rewards use icon type 0 and other rewards use 8. This branch passes
                // the reward_type in place of an ID.
                m_ItemBoxIconCtrls[index].MakeItem(rewardItem.reward_type, rewardItem.cnt, 8);
                break;
        }

        // その日のデータを更新する場合
        if (isRefresh)
        {
            // In refresh mode every slot is drawn without the taken mark.
            m_ItemBoxIconCtrls[index].EnabledTookItem(false, day);
        }
        else
        {
            // With progress day 3, days 1 and 2 are marked taken and days 3 to 7 are not.
            m_ItemBoxIconCtrls[index].EnabledTookItem(day < m_ProgressDay, day);
        }

        SetItemIconActive(true, index);
    }

    /// <summary>
    /// アイテムアイコンのアニメーションの再生をLoginBonusIconに依頼する
    /// </summary>
    public void PlayIconAnimation()
    {
        // The slot at progress day minus one is the current day's icon; with progress day 3 the
        // third slot plays its mark animation. Init must have set a day from 1 to 7 first, because
        // 0 gives index -1 and the list indexer throws.
        m_ItemBoxIconCtrls[m_ProgressDay - 1].PlayMarkAnimation();
    }

    /// <summary>
    /// Open
    /// </summary>
    public void OpenRq()
    {
        // The animator is enabled here and disabled again by CoWait, so it runs only during a
        // slide.
        m_Animator.enabled = true;
        isAnimating = true;
        m_Animator.Play(m_AnimationSlideIn);
        // isAnimating is cleared after a fixed span, not when the clip ends. Each call starts its
        // own wait, so when an open and a close overlap, the first wait to finish clears the flag.
        StartCoroutine(CoWait());
    }

    /// <summary>
    /// Close
    /// </summary>
    public void CloseRq()
    {
        m_Animator.enabled = true;
        isAnimating = true;
        m_Animator.Play(m_AnimationSlideOut);
        StartCoroutine(CoWait());
    }

    /// <summary>
    /// 待機処理
    /// </summary>
    private IEnumerator CoWait()
    {
        // The same WaitForSeconds instance is reused by every call, and its span comes from
        // OutGameConst.
        yield return m_WaitTime;
        isAnimating = false;
        m_Animator.enabled = false;
    }

    /// <summary>
    /// Maps "day1" to "day7" to 1 to 7. Any other string leaves m_ProgressDay unchanged, which is 0
    /// on a fresh component.
    /// </summary>
    private void SetProgressDay(string dayString)
    {
        switch (dayString)
        {
            case "day1":
                m_ProgressDay = 1;
                break;
            case "day2":
                m_ProgressDay = 2;
                break;
            case "day3":
                m_ProgressDay = 3;
                break;
            case "day4":
                m_ProgressDay = 4;
                break;
            case "day5":
                m_ProgressDay = 5;
                break;
            case "day6":
                m_ProgressDay = 6;
                break;
            case "day7":
                m_ProgressDay = 7;
                break;
        }
    }

    [SerializeField]
    [Header("アイテムアイコンの後ろにある巻物画像")]
    private Image m_RollImage;
    /// <summary>
    /// 巻物画像のActive切り替え
    /// </summary>
    /// <param name="isActive"></param>
    public void SetRollImageActive(bool isActive)
    {
        // Toggles the whole GameObject of the roll image, not only its Image component.
        m_RollImage.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// アイテムアイコンの表示非表示切り替え
    /// </summary>
    /// <param name="isActive"></param>
    private void SetItemIconActive(bool isActive, int index)
    {
        // Slots are toggled by their GameObject, so a hidden slot's scripts stop updating too.
        m_ItemBoxIconCtrls[index].gameObject.SetActive(isActive);
    }

    /// <summary>
    /// 該当日の報酬を取得
    /// 報酬がなければnullを返す
    /// </summary>
    /// <param name="index">インデックス</param>
    /// <param name="item_info_day">該当日にちの情報、配列</param>
    /// <returns>該当日の先頭の報酬データ</returns>
    private loginBonusRewardItemVO GetLoginBonusReward(int index, List<loginBonusRewardItemVO> item_info_day)
    {
        // Only the first reward of the day is used, even when the list holds several. An empty
        // list yields null, and a null list throws at Count.
        if (item_info_day.Count == 0)
        {
            return null;
        }

        // ログインボーナスの場合、1日1個しか取り出さない
        return item_info_day[0];
    }
}
