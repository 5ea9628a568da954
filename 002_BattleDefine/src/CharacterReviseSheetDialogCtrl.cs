/*
 * Shows a confirmation dialog for releasing one revise sheet of the character being viewed, and
 * picks one of four layouts from the sheet list, the player's soul stock and the character's
 * rarity. Make stores the sheet list and finds the requested sheet. It then picks a display type
 * through GetDispType and SetDisplayType, fills the condition text and item icon, and raises
 * m_IsMakingContents until Update sees the icon finish loading. OpenRq and CloseRq only set flags;
 * Update fires the Animator trigger once the Animator rests in the opposite loop state. Button
 * actions are supplied from outside through SetButtonCallback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class CharacterReviseSheetDialogCtrl : BaseDialogCtrl
{
    // 解放するためのソールを選択していない状態の項目
    public const int DISP_TYPE_RELEASE_SOUL = 0;
    /// <summary>
    /// Display types returned by GetDispType and applied by SetDisplayType: 1 when the soul stock
    /// is below the release cost, 2 when an earlier sheet in the list is not open, 3 when UR souls
    /// would be spent on an SR-rarity character.
    /// </summary>
    public const int DISP_TYPE_RELEASE_NONE = 1;
    public const int DISP_TYPE_PRE_SHEET_ERROR = 2;
    public const int DISP_TYPE_SR_CHARA_UR_SOUL = 3;

    // SRキャラのレアリティ値
    private const uint CHARA_RARITY_SR = 30u;

    #region SerializeField
    // ダイアログの枠(キャラ大、キャラ小)
    [SerializeField]
    private GameObject m_DialogTitleBase;
    // ダイアログタイトル
    [SerializeField]
    private Text m_DialogTitle;
    // 同じキャラを使用してはいけないメッセージ
    [SerializeField]
    private Text m_SameCharaMessage;
    // アイコン
    [SerializeField]
    private CharacterReviseItemIconCtrl m_ItemIconCtrl;
    // 解放条件
    [SerializeField]
    private Text m_Condition;
    // ソウル使用確認
    [SerializeField]
    private Text m_UseSoulAffirmation;
    // ソウル不足
    [SerializeField]
    private Text m_NoSoul;
    // 前のシートが開放されていない不足
    [SerializeField]
    private Text m_PreSheetError;
    // SRのキャラを見てる時にUR向けのソウルが展開された時に出す文章
    [SerializeField]
    private Text m_SRCharaURSoulSelect;
    // ボタンの grop
    [SerializeField]
    private RectTransform m_ButtonGroup;
    // 決定ボタン
    [SerializeField]
    private ButtonCtrl m_YesButton;
    // キャンセルボタン
    [SerializeField]
    private ButtonCtrl m_NoButton;
    // とじるボタン
    [SerializeField]
    private ButtonCtrl m_CloseButton;
    // 全体のParentの位置を調整する用
    [SerializeField]
    private RectTransform m_Parent;
    #endregion // SerializeField

    // ここたから下は初期化される値

    // Animator
    private Animator m_Animator;
    // オープン要求
    private bool m_OpenRq;
    // クローズ要求
    private bool m_CloseRq;
    // 画像を作成中
    private bool m_IsMakingContents;
    // ダイアログで表示しているシートの詳細
    private SoulSheetVO m_SoulSheetVO;
    // キャラのソウルの情報
    private List<SoulSheetVO> m_SoulSheetVOList;
    // ダイアログで表示するソウルの数
    private int m_StockSoul;

    // ダイアログサイズSでButtonを動かす位置
    private const float DIALOG_SIZE_S_BUTTON_POS_Y = -160f;
    // ダイアログサイズSでないときのButtonのデフォルト位置
    private float buttonDefaultPosY;

    // ダイアログサイズSか判定
    private bool m_IsDialogSizeS = false;
    // ダイアログサイズSか判定
    public bool IsDialogSizeS { get { return m_IsDialogSizeS; } }
    // SameCharaMessage見えたり消えたりさせてダイアログサイズが切り替わるとき、DialogがOpenしてからこのタグの中心を画面中心に持っていきたい
    private RectTransform m_SameCharaMessageRect;


    //-------------------------------
    // Unity function
    //-------------------------------
    protected override void Awake()
    {
        base.Awake();

        // The Animator must sit on the same GameObject, because IsOpen, IsClose, Open and Close
        // all read or drive it.
        m_Animator = GetComponent<Animator>();
        m_StockSoul = 0;

        // ダイアログサイズSでButtonを動かしたきに元に戻すために使用
        buttonDefaultPosY = m_ButtonGroup.transform.localPosition.y;

        // テキストはここで表示しておく
        // タイトル「CHARACTER_REVISE_REVISE_SHEET_DIALOG_TITLE」
        m_DialogTitle.text = text_mast_Proxy.Get_string("CHARACTER_REVISE_REVISE_SHEET_DIALOG_TITLE");
        // 「CHARACTER_REVISE_USE_SOUL」
        m_UseSoulAffirmation.text = text_mast_Proxy.Get_string("CHARACTER_REVISE_USE_SOUL");
        // 「CHARACTER_REVISE_NO_SOUL」
        m_NoSoul.text = text_mast_Proxy.Get_string("CHARACTER_REVISE_NO_SOUL");
        // 「CHARACTER_REVISE_SR_CHARA_UR_SOUL」
        m_SRCharaURSoulSelect.text = text_mast_Proxy.Get_string("CHARACTER_REVISE_SR_CHARA_UR_SOUL");
        // 「CHARACTER_REVISE_SAME_CHARA_MESSAGE」
        m_SameCharaMessage.text = text_mast_Proxy.Get_string("CHARACTER_REVISE_SAME_CHARA_MESSAGE");

        // Cached so SetDisplayType can move the same-character message without calling
        // GetComponent each time.
        m_SameCharaMessageRect = m_SameCharaMessage.GetComponent<RectTransform>();
    }

    // コールバックを入れる
    public void SetButtonCallback(System.Action[] callbacks, string[] texts)
    {
        // Callbacks and texts are matched by index: 0 for the yes button, 1 for the no button and
        // 2 for the close button, so both arrays need at least three entries.
        m_YesButton.SetOnPointerClickCallback(callbacks[0], texts[0]);
        m_NoButton.SetOnPointerClickCallback(callbacks[1], texts[1]);
        m_CloseButton.SetOnPointerClickCallback(callbacks[2], texts[2]);
    }

    // 作る
    public void Make(List<SoulSheetVO> soulSheetVOList, int a_ReviseSheetID, CharaSoulType charaSoulType = CharaSoulType.UR)
    {
        // コンテンツの作成時にダイアログが小さい状態で始まっているかもと思って強制的にダイアログサイズを戻す
        m_IsDialogSizeS = false;
        // Restores the button row to the Y captured in Awake, which undoes the move the
        // previous-sheet error layout makes for the small dialog size.
        Vector3 yeet = m_ButtonGroup.transform.localPosition;
        yeet.y = buttonDefaultPosY;
        m_ButtonGroup.transform.localPosition = yeet;

        // SR向けのソウルが展開されていたとき「SameCharaMessageの表示」が必要
        UITextExtension.SetActive(m_SameCharaMessage, true);

        // Must be assigned before GetSoulSheet and GetDispType run, since both search this list.
        m_SoulSheetVOList = soulSheetVOList;

        // An SR soul type uses the regular soul item ID; any other type uses the special soul item
        // ID.
        var soulType = charaSoulType == CharaSoulType.SR ? OutGameConst.charaSoulID : OutGameConst.charaSpecialSoulID;
        m_SoulSheetVO = GetSoulSheet(a_ReviseSheetID);
        // When the requested sheet is not in the list, the dialog is left as it was and
        // m_IsMakingContents is not raised.
        if (m_SoulSheetVO == null)
        {
            return;
        }

        // Example: the sheet costs 10 souls, the player holds 12 special souls, the type is UR and
        // the viewed character has rarity 30, so this yields DISP_TYPE_SR_CHARA_UR_SOUL; with only
        // 8 souls it would yield DISP_TYPE_RELEASE_NONE.
        var dispType = GetDispType(soulType, charaSoulType);

        m_StockSoul = GetSoul(soulType);

        // 前のシート条件のシート名
        string preSheetName = string.Empty;
        // The prerequisite sheet is looked up as this ID minus one in the viewed character's
        // master data; for sheet 1, or when no master row is found, the name stays empty.
        if (a_ReviseSheetID > 1)
        {
            var preSheetInfo = chara_soul_sheet_mast_Proxy.Get_chara_soul_sheet_mast_VO(SVO.on_view_chara.chara_id, a_ReviseSheetID - 1);
            if (preSheetInfo != null)
            {
                preSheetName = preSheetInfo.sheet_name;
            }
        }

        // Starts from the regular soul name and switches to the special soul name only for the UR
        // type.
        var name = item_mast_Proxy.GetItemNameFromID(OutGameConst.charaSoulID);
        if (charaSoulType == CharaSoulType.UR)
        {
            name = item_mast_Proxy.GetItemNameFromID(OutGameConst.charaSpecialSoulID);
        }

        // The condition is formatted with the soul name and release cost even for the
        // previous-sheet error layout, where SetDisplayType then hides it.
        m_Condition.text = string.Format(text_mast_Proxy.Get_string("CHARACTER_REVISE_SHEET_CONDITION_2"), name, m_SoulSheetVO.release_sheet_rank_soul_point);
        // The icon shows the required cost against the current stock; Update waits for this icon
        // to finish loading before clearing m_IsMakingContents.
        m_ItemIconCtrl.Make(soulType, m_SoulSheetVO.release_sheet_rank_soul_point, m_StockSoul, null);

        // The title frame is shown first because the previous-sheet error layout hides it again in
        // SetDisplayType.
        m_DialogTitleBase.SetActive(true);
        SetDisplayType(dispType, preSheetName);

        // Callers poll IsMakingContent; Update clears this once the icon reports load completion.
        m_IsMakingContents = true;
    }

    // 表示タイプを設定する
    private void SetDisplayType(int dispType, string preSheetName)
    {
        // Only the release layout uses the release position for the whole dialog; the other three
        // types share the no-release position.
        m_Parent.anchoredPosition = (dispType == DISP_TYPE_RELEASE_SOUL) ? OutGameConst.reviseReleasePosition : OutGameConst.reviseNoReleasePosition;

        switch (dispType)
        {
            // Enough souls: the cost, the confirmation text and the yes/no pair are shown, and the
            // close button is hidden.
            case DISP_TYPE_RELEASE_SOUL:
                m_Condition.enabled = true;
                m_UseSoulAffirmation.enabled = true;
                m_NoSoul.enabled = false;
                m_PreSheetError.enabled = false;
                m_SRCharaURSoulSelect.enabled = false;

                UITextExtension.SetActive(m_SameCharaMessage, true);
                // 位置を変更する
                m_SameCharaMessageRect.anchoredPosition = new Vector2(5f, -105f);

                m_ItemIconCtrl.gameObject.SetActive(true);
                m_YesButton.gameObject.SetActive(true);
                m_NoButton.gameObject.SetActive(true);
                m_CloseButton.gameObject.SetActive(false);
                break;
            // Not enough souls: the shortage message replaces the confirmation and only the close
            // button remains.
            case DISP_TYPE_RELEASE_NONE:
                m_Condition.enabled = true;
                m_UseSoulAffirmation.enabled = false;
                m_NoSoul.enabled = true;
                m_PreSheetError.enabled = false;
                m_SRCharaURSoulSelect.enabled = false;
                UITextExtension.SetActive(m_SameCharaMessage, true);
                m_ItemIconCtrl.gameObject.SetActive(true);
                m_YesButton.gameObject.SetActive(false);
                m_NoButton.gameObject.SetActive(false);
                m_CloseButton.gameObject.SetActive(true);

                // 位置を変更する
                m_SameCharaMessageRect.anchoredPosition = new Vector2(5f, -105f);
                break;
            // Previous sheet not open: the dialog switches to its small size, hides the title
            // frame, icon, condition and same-character message, and moves the button row to the
            // fixed small-size Y that the next Make resets.
            case DISP_TYPE_PRE_SHEET_ERROR:
                // ダイアログ表示設定をする
                m_IsDialogSizeS = true;
                m_DialogTitleBase.SetActive(false);
                Vector3 yeet = m_ButtonGroup.transform.localPosition;
                yeet.y = DIALOG_SIZE_S_BUTTON_POS_Y;
                m_ButtonGroup.transform.localPosition = yeet;
                UITextExtension.SetActive(m_SameCharaMessage, false);

                m_Condition.enabled = false;
                m_UseSoulAffirmation.enabled = false;
                m_NoSoul.enabled = false;
                m_SRCharaURSoulSelect.enabled = false;
                string strPreError = text_mast_Proxy.Get_string("CHARACTER_REVISE_SHEET_ERROR_01");
                m_PreSheetError.text = string.Format(strPreError, preSheetName);
                m_PreSheetError.enabled = true;

                m_ItemIconCtrl.gameObject.SetActive(false);
                m_YesButton.gameObject.SetActive(false);
                m_NoButton.gameObject.SetActive(false);
                m_CloseButton.gameObject.SetActive(true);
                break;

            // UR souls for an SR character: the buttons match the release layout, and a warning
            // takes the place of the confirmation text.
            case DISP_TYPE_SR_CHARA_UR_SOUL:
                m_Condition.enabled = true;
                m_UseSoulAffirmation.enabled = false;
                m_NoSoul.enabled = false;
                m_PreSheetError.enabled = false;
                m_SRCharaURSoulSelect.enabled = true;

                m_ItemIconCtrl.gameObject.SetActive(true);
                UITextExtension.SetActive(m_SameCharaMessage, true);

                // 位置を変更する
                m_SameCharaMessageRect.anchoredPosition = new Vector2(5f, -105f);

                m_YesButton.gameObject.SetActive(true);
                m_NoButton.gameObject.SetActive(true);
                m_CloseButton.gameObject.SetActive(false);
                break;
        }
    }

    private void OnDestroy()
    {
        // Destroying the dialog also destroys the item icon's GameObject.
        AllDestroyGameObjectAndCtrl();
    }

    // 破棄全般
    public void AllDestroyGameObjectAndCtrl()
    {
        // 作成したオブジェクトを削除
        if (m_ItemIconCtrl != null)
        {
            // Nulling the field stops a later call from destroying the icon a second time.
            Destroy(m_ItemIconCtrl.gameObject);
            m_ItemIconCtrl = null;
        }
    }

    /// <summary>
    /// Requests are acted on only while the Animator rests in the opposite loop state without a
    /// transition, so a request made mid-animation waits for a later frame.
    /// </summary>
    private void Update()
    {
        // オープンリクエスト
        if (m_OpenRq)
        {
            // オープンできるとき
            if (IsClose())
            {
                Open();
                m_OpenRq = false;
            }
        }
        // クローズリクエスト
        if (m_CloseRq)
        {
            // クローズできるとき
            if (IsOpen())
            {
                Close();
                m_CloseRq = false;
            }
        }

        //-------------------------------
        //ダイアログ作成判定
        //-------------------------------
        if (m_IsMakingContents)
        {
            // Returns early every frame until the icon finishes loading, so the flag may stay set
            // for many frames.
            if (m_ItemIconCtrl.IsLoadCompleted() == false)
            {
                return;
            }
            m_IsMakingContents = false;
        }
    }

    // オープン
    public void OpenRq()
    {
        // A new open request cancels any pending close request, and CloseRq does the reverse, so
        // only the latest request is acted on.
        m_OpenRq = true;
        m_CloseRq = false;
    }
    /// <summary>
    /// True only while layer 0 is in the OpenLoop state with no transition in progress; IsClose
    /// checks CloseLoop the same way.
    /// </summary>
    public bool IsOpen()
    {
        // アニメが遷移している
        if (m_Animator.IsInTransition(0))
            return false;
        // カレントが遷移している
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
            return true;
        return false;
    }
    public void Open()
    {
        // Update calls this only after IsClose is true; a direct call fires the trigger without
        // that check.
        m_Animator.SetTrigger("Open");
    }
    // クローズ
    public void CloseRq()
    {
        m_OpenRq = false;
        m_CloseRq = true;
    }
    public bool IsClose()
    {
        // アニメが遷移している
        if (m_Animator.IsInTransition(0))
            return false;
        // カレントが遷移している
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
            return true;
        return false;
    }
    public void Close()
    {
        m_Animator.SetTrigger("Close");
    }

    private int GetSoul(string id)
    {
        // Returns the held count of the given item, or 0 when the player's item list has no entry
        // for it.
        var itemVO = SVO.item_list.GetItemVoFromId(id);
        if (itemVO != null)
        {
            return itemVO.cnt;
        }
        return 0;
    }

    // 表示タイプを取得する
    private int GetDispType(string soulID, CharaSoulType type)
    {
        // Walks the sheets in list order up to the target sheet; any earlier sheet that is not
        // open yields DISP_TYPE_PRE_SHEET_ERROR whatever the soul stock. Example: with sheets 1, 2
        // and 3 in that order and sheet 2 closed, a request for sheet 3 gives the error type.
        for (int i = 0; i < m_SoulSheetVOList.Count; i++)
        {
            if (m_SoulSheetVOList[i].sheet_id == m_SoulSheetVO.sheet_id)
            {
                break;
            }
            // 今回対象のシート以外がオープンしてなければ解放できてもクローズ
            if (!m_SoulSheetVOList[i].open)
            {
                return DISP_TYPE_PRE_SHEET_ERROR;
            }
        }

        var soul = GetSoul(soulID);
        // A stock equal to the cost counts as enough. The SR-character check runs only once the
        // stock suffices, so a short stock gives DISP_TYPE_RELEASE_NONE even for an SR character.
        if (soul >= m_SoulSheetVO.release_sheet_rank_soul_point)
        {
            if (type == CharaSoulType.UR && SVO.on_view_chara.m_chara_mast_VO.rarity == CHARA_RARITY_SR)
            {
                return DISP_TYPE_SR_CHARA_UR_SOUL;
            }
            return DISP_TYPE_RELEASE_SOUL;
        }
        return DISP_TYPE_RELEASE_NONE;
    }

    /// <summary>
    /// 画像を作成中か
    /// </summary>
    /// <returns>true:作成中 false:完了</returns>
    public bool IsMakingContent()
    {
        return m_IsMakingContents;
    }

    private SoulSheetVO GetSoulSheet(int sheetID)
    {
        // Returns the first sheet whose ID matches, or null when none does.
        for (int i = 0; i < m_SoulSheetVOList.Count; i++)
        {
            if (m_SoulSheetVOList[i].sheet_id == sheetID)
            {
                return m_SoulSheetVOList[i];
            }
        }
        return null;
    }
}
