/*
 * Awakening (rank-up) dialog that offers an SR and a UR soul. Init fills in the texts, binds the
 * three button callbacks and shows the owned count of each soul. A side whose count is not above
 * zero gets a red number, its shield image enabled and its ButtonCtrl component disabled. Its icon
 * is also dimmed when the count is exactly zero. The two pooled icons are requested once and fully
 * initialized only on the first Init. Later calls only update the dimming, and OnDestroy returns
 * the icons to the pool.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// キャラ覚醒(ランクアップ)ダイアログ.
/// </summary>
public class CharacterReviseRankupSRDialogCtrl : BaseDialogCtrl
{
    /// <summary>
    /// キャラ覚醒(ランクアップ:SR)押下
    /// </summary>
    [SerializeField]
    private ButtonCtrl m_SRCharaSoulButtonCtrl = null;

    /// <summary>
    /// キャラ覚醒(ランクアップ:UR)押下
    /// </summary>
    [SerializeField]
    private ButtonCtrl m_URCharaSoulButtonCtrl = null;

    /// <summary>
    /// 閉じる押下
    /// </summary>
    [SerializeField]
    private ButtonCtrl m_CloseButtonCtrl = null;

    /// <summary>
    /// 「SR 覚醒の魂」文言
    /// </summary>
    [SerializeField]
    private Text m_SRSoulName = null;

    /// <summary>
    /// 「UR 覚醒の魂」文言
    /// </summary>
    [SerializeField]
    private Text m_URSoulName = null;

    /// <summary>
    /// SR(ランクアップオーブ)-「持っている数：」に続く数字
    /// </summary>
    [SerializeField]
    private Text m_SRNum = null;

    /// <summary>
    /// UR(ランクアップオーブ)-「持っている数：」に続く数字
    /// </summary>
    [SerializeField]
    private Text m_URNum = null;

    /// <summary>
    /// SRの背景
    /// </summary>
    [SerializeField]
    private Image m_SRShields = null;

    /// <summary>
    /// URの背景
    /// </summary>
    [SerializeField]
    private Image m_URShields = null;

    /// <summary>
    /// 説明文言
    /// </summary>
    [SerializeField]
    private Text m_Description = null;

    /// <summary>
    /// 覚醒の魂の所持数"
    /// </summary>
    [SerializeField]
    private Text[] m_StockTitles = null;

    /// <summary>
    /// 覚醒でできること"
    /// </summary>
    [SerializeField]
    private Text[] m_ContentsDescs = null;

    /// <summary>
    /// SRとURのアイコンの親オブジェクト
    /// </summary>
    [SerializeField]
    private Transform[] m_Parents;

    /// <summary>
    /// Set at the end of the first Init. After that, Init skips icon initialization.
    /// </summary>
    private bool m_IsInitialized;
    private cItemIconController m_SRIcon;
    private cItemIconController m_URIcon;

    private void OnDestroy()
    {
        if (m_SRIcon != null && SA.m_ItemIconPoolCtrl != null)
        {
            SA.m_ItemIconPoolCtrl.Return(m_SRIcon);
            m_SRIcon = null;
        }
        if (m_URIcon != null && SA.m_ItemIconPoolCtrl != null)
        {
            SA.m_ItemIconPoolCtrl.Return(m_URIcon);
            m_URIcon = null;
        }
    }

    /// <summary>
    /// ダイアログの初期化
    /// </summary>
    /// <param name="srCallback">SR魂床ボタンを押した時の処理</param>
    /// <param name="urCallback">UR魂床ボタンを押した時の処理</param>
    /// <param name="closeCallback">閉じるを押した時の処理</param>
    /// <param name="srNum">SR魂の所持数</param>
    /// <param name="urNum">UR魂の所持数</param>
    public void Init(Action srCallback, Action urCallback, Action closeCallback, int srNum, int urNum)
    {
        // テキスト
        m_SRSoulName.text = text_mast_Proxy.Get_string("CHARA_SR_SOUL");
        m_URSoulName.text = text_mast_Proxy.Get_string("CHARA_UR_SOUL");
        m_Description.text = text_mast_Proxy.Get_string("CHARACTER_REVISE_SR_CHARA_UR_SOUL_DIALOG_DESC");
        // m_StockTitles and m_ContentsDescs need at least two elements each, and both elements
        // receive the same text.
        m_StockTitles[0].text = text_mast_Proxy.Get_string("TEXT_STOCK_NUM");
        m_StockTitles[1].text = text_mast_Proxy.Get_string("TEXT_STOCK_NUM");
        m_ContentsDescs[0].text = text_mast_Proxy.Get_string("CHARACTER_REVISE_SR_CHARA_UR_SOUL_DIALOG_CONTENTS_DESC");
        m_ContentsDescs[1].text = text_mast_Proxy.Get_string("CHARACTER_REVISE_SR_CHARA_UR_SOUL_DIALOG_CONTENTS_DESC");

        // ボタンを押したときの処理
        m_SRCharaSoulButtonCtrl.SetOnPointerClickCallback(srCallback);
        m_URCharaSoulButtonCtrl.SetOnPointerClickCallback(urCallback);
        // Only the close button gets a label from the text master.
        m_CloseButtonCtrl.SetOnPointerClickCallback(closeCallback, text_mast_Proxy.Get_string("TEXT_CLOSE"));

        // 数字の初期化
        m_SRNum.text = srNum.ToString();
        m_URNum.text = urNum.ToString();
        // Example: srNum = 0 gives a red number, an enabled shield and a disabled button. srNum =
        // 3 gives a white number, no shield and an enabled button.
        m_SRNum.color = srNum > 0 ? Color.white : Color.red;
        m_URNum.color = urNum > 0 ? Color.white : Color.red;

        // 背景の表示切り替え
        m_SRShields.enabled = srNum > 0 ? false : true;
        m_URShields.enabled = urNum > 0 ? false : true;

        // 所持している場合のみボタンを有効にする
        m_SRCharaSoulButtonCtrl.enabled = srNum > 0 ? true : false;
        m_URCharaSoulButtonCtrl.enabled = urNum > 0 ? true : false;

        // アイコン周り
        if (m_SRIcon == null)
        {
            // Icon 0 goes under m_Parents[0] (SR) and icon 1 under m_Parents[1] (UR). Each is
            // requested only when its field is null.
            m_SRIcon = SA.m_ItemIconPoolCtrl.Request(m_Parents[0]);
        }
        if (m_URIcon == null)
        {
            m_URIcon = SA.m_ItemIconPoolCtrl.Request(m_Parents[1]);
        }

        // On repeat calls, only the dimmed state is refreshed, because the icon contents never
        // change.
        if (m_IsInitialized)
        {
            m_SRIcon.SetDisabledColor(srNum == 0);
            m_URIcon.SetDisabledColor(urNum == 0);
            return;
        }
        // アイコンを初期化（固定さんだから変えれないです）
        m_SRIcon.Initialize(7, OutGameConst.charaSoulID, null, RarityType.N, Element.NON, CharacterType.UNDEFINED, CharacterStatusType.None);
        m_URIcon.Initialize(7, OutGameConst.charaSpecialSoulID, null, RarityType.N, Element.NON, CharacterType.UNDEFINED, CharacterStatusType.None);

        m_SRIcon.SetDisabledColor(srNum == 0);
        m_URIcon.SetDisabledColor(urNum == 0);

        m_IsInitialized = true;
    }
}
