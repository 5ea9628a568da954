/*
 * Confirmation dialog for changing a main or sub favorite character. Awake caches the localized
 * titles and descriptions, plus the per-slot names in m_SubTextDict. Setup looks up the before and
 * after characters in SVO.chara_list and requests up to three pooled icons (before, after, set)
 * the first time it runs. It then shows or hides each icon according to which characters were
 * found and chooses the title and description through SetDialogText. The icons are reused on later
 * Setup calls and are handed back to the pool in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// お気に入りキャラクター設定ダイアログ.
/// </summary>
public class CharacterFavoriteDialogCtrl : BaseDialogCtrl
{

    /// <summary>
    /// Toggled by Setup: it is visible for the main slot, and for a sub slot when the case is
    /// neither a pure set nor a pure removal.
    /// </summary>
    [SerializeField]
    private GameObject m_Arrow;

    /// <summary>
    /// ダイアログタイトル
    /// </summary>
    [SerializeField]
    private Text m_DialogTitle = null;

    /// <summary>
    /// The Yes and No buttons receive their actions and labels in SetButtonCallback.
    /// </summary>
    [SerializeField]
    private ButtonCtrl m_YesButtonCtrl = null;
    [SerializeField]
    private ButtonCtrl m_NoButtonCtrl = null;

    /// <summary>
    /// 説明文言
    /// </summary>
    [SerializeField]
    private Text m_Description = null;

    /// <summary>
    /// Alternative description that SetDescription shows instead of m_Description when a removal is
    /// being confirmed.
    /// </summary>
    [SerializeField]
    private Text m_RemoveDescription;

    [SerializeField]
    private Transform m_BeforeParent;
    [SerializeField]
    private Transform m_AfterParent;
    /// <summary>
    /// Optional: Setup requests the set icon only when this parent is assigned.
    /// </summary>
    [SerializeField]
    private Transform m_SetParent;

    /// <summary>
    /// Null until Setup requests them from the pool. Returned in OnDestroy.
    /// </summary>
    private cItemIconController m_BeforePoolIconCtrl;
    private cItemIconController m_AfterPoolIconCtrl;
    private cItemIconController m_SetPoolIconCtrl;

    private string m_MainDialogTitleText;
    private string m_MainDescriptionText;
    private string m_SubDialogTitleText;
    private string m_SubSetDescriptionText;
    private string m_SubChangeDescriptionText;
    private string m_SubRemoveDescriptionText;
    /// <summary>
    /// Maps a favorite slot to its display name, which is used as the {0} argument of the sub
    /// description texts.
    /// </summary>
    private Dictionary<FavoriteCharaIndex, string> m_SubTextDict;

    void OnDestroy() {
        IconDestroy(ref m_BeforePoolIconCtrl);
        IconDestroy(ref m_AfterPoolIconCtrl);
        IconDestroy(ref m_SetPoolIconCtrl);
    }

    /// <summary>
    /// The field is passed by ref so that clearing it also clears the caller's field. If the pool
    /// is unavailable, the icon is not returned and the field keeps its value.
    /// </summary>
    private void IconDestroy(ref cItemIconController a_PoolIconCtrl) {
        if (a_PoolIconCtrl != null && SA.m_ItemIconPoolCtrl != null) {
            SA.m_ItemIconPoolCtrl.Return(a_PoolIconCtrl);
            a_PoolIconCtrl = null;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // テキストを取得しておく
        m_MainDialogTitleText = text_mast_Proxy.Get_string("CHARACTER_INFO_DIALOG_FAVORITE_DIALOG_TITLE");
        m_MainDescriptionText = text_mast_Proxy.Get_string("CHARACTER_INFO_FAVORITE_DIALOG_SETABLE");
        m_SubDialogTitleText = text_mast_Proxy.Get_string("CHARACTER_INFO_DIALOG_SUB_FAVORITE_DIALOG_TITLE");
        m_SubSetDescriptionText = text_mast_Proxy.Get_string("CHARACTER_INFO_SUB_FAVORITE_DIALOG_SETABLE");
        m_SubChangeDescriptionText = text_mast_Proxy.Get_string("CHARACTER_INFO_SUB_FAVORITE_DIALOG_CHANGE");
        m_SubRemoveDescriptionText = text_mast_Proxy.Get_string("CHARACTER_INFO_SUB_FAVORITE_DIALOG_REMOVE");

        // お気に入り情報
        m_SubTextDict = new Dictionary<FavoriteCharaIndex, string>(6);
        m_SubTextDict.Add(FavoriteCharaIndex.SUB_DEFAULT, text_mast_Proxy.Get_string("USER_SUB_FAVORITE_DEFAULT_CHARA"));
        // Maps i = 0..4 to the numeric enum values 2..6. For example, the text for
        // CHARACTER_SORT_ELEMENT_0 is stored under (FavoriteCharaIndex)2. The capacity of 6 covers
        // SUB_DEFAULT plus these five entries.
        for (int i = 0; i < 5; ++i) {
            var text = text_mast_Proxy.Get_string(string.Format("CHARACTER_SORT_ELEMENT_{0}", i));
            var index = (FavoriteCharaIndex)(i + 2);
            m_SubTextDict.Add(index, text);
        }
    }

    /// <summary>
    /// ダイアログにセットするテキスト.
    /// </summary>
    /// <param name="favoriteCharaIndex">キャラクター設定位置</param>
    /// <param name="isSet">新たに設定するかどうか</param>
    /// <param name="isRemove">解除するかどうか</param>
    private void SetDialogText(FavoriteCharaIndex favoriteCharaIndex, bool isSet = false, bool isRemove = false)
    {
        // 指定無し
        if (favoriteCharaIndex == FavoriteCharaIndex.MAX) {
            // MAX names no slot, so the texts on screen are left unchanged.
            return;
        }

        // メインお気に入りの場合
        if (favoriteCharaIndex == FavoriteCharaIndex.MAIN) {
            m_DialogTitle.text = m_MainDialogTitleText;
            SetDescription(m_MainDescriptionText, false);
        } else if (favoriteCharaIndex == FavoriteCharaIndex.SUB_DEFAULT) {
            m_DialogTitle.text = m_SubDialogTitleText;
            // SUB_DEFAULT always uses the change text, whatever isSet and isRemove are.
            SetDescription(string.Format(m_SubChangeDescriptionText, m_SubTextDict[favoriteCharaIndex]), false);
        } else {
            m_DialogTitle.text = m_SubDialogTitleText;
            string setDescriptionText = string.Empty;
            // Neither flag selects the change text, isSet alone selects the set text, and isRemove
            // alone selects the remove text. If both are true, the format string stays empty.
            if (!(isSet || isRemove)) {
                setDescriptionText = m_SubChangeDescriptionText;
            } else if (isSet && !isRemove) {
                setDescriptionText = m_SubSetDescriptionText;
            } else if (!isSet && isRemove) {
                setDescriptionText = m_SubRemoveDescriptionText;
            }
            SetDescription(string.Format(setDescriptionText, m_SubTextDict[favoriteCharaIndex]), isRemove);
        }
    }

    /// <summary>
    /// Shows exactly one of the two description Texts, depending on isRemove, and writes the same
    /// text into each assigned Text.
    /// </summary>
    private void SetDescription(string text, Boolean isRemove = false)
    {
        m_Description.gameObject.SetActive(!isRemove);
        if(m_Description != null)
        {
            m_Description.text = text;
        }
        if(m_RemoveDescription != null)
        {
            m_RemoveDescription.gameObject.SetActive(isRemove);
            m_RemoveDescription.text = text;
        }
    }

    /// <summary>
    /// ダイアログのセットアップ
    /// </summary>
    public void Setup(
        string beforeId,
        string afterId,
        FavoriteCharaIndex favoriteCharaIndex)
    {
        CharaVO beforeCharaVO = null;
        CharaVO afterCharaVO = null;
        // Linear scan that stops once both ids are found. An id that matches no character leaves
        // its CharaVO null, and the rest of Setup treats that as "no character".
        for (int i = 0; i < SVO.chara_list.chara.Count; ++i) {
            if (beforeId == SVO.chara_list.chara[i].chara_id) {
                beforeCharaVO = SVO.chara_list.chara[i];
            }
            if (afterId == SVO.chara_list.chara[i].chara_id) {
                afterCharaVO = SVO.chara_list.chara[i];
            }
            if ((beforeCharaVO != null) && (afterCharaVO != null)) {
                break;
            }
        }

        // アイテムアイコン
        {
            // Each icon is requested only once and then reused on later Setup calls.
            if (m_BeforePoolIconCtrl == null) {
                m_BeforePoolIconCtrl = SA.m_ItemIconPoolCtrl.Request(m_BeforeParent);
            }
        }

        {
            if (m_AfterPoolIconCtrl == null) {
                m_AfterPoolIconCtrl = SA.m_ItemIconPoolCtrl.Request(m_AfterParent);
            }
        }

        { // set
            if (m_SetParent != null && m_SetPoolIconCtrl == null) {
                m_SetPoolIconCtrl = SA.m_ItemIconPoolCtrl.Request(m_SetParent);
            }
        }

        // お気に入り設定キャラクター以外通常表示
        if (favoriteCharaIndex == FavoriteCharaIndex.MAIN) {
            // For the main slot, the before and after icons are shown whenever their characters
            // were found, and the set icon is always hidden.
            SetCharaIcon(m_BeforePoolIconCtrl, beforeCharaVO);
            SetCharaIcon(m_AfterPoolIconCtrl, afterCharaVO);
            SetCharaIcon(m_SetPoolIconCtrl, null);
            SetDialogText(favoriteCharaIndex, false, false);
            m_Arrow.SetActive(true);
        }
        else {
            // Traced cases: with both found (a change), the before and after icons are shown. With
            // only the after character found (a set), only the set icon is shown. With only the
            // before character found (a removal), all three icons are hidden and the remove
            // description is shown.
            SetCharaIcon(m_BeforePoolIconCtrl, afterCharaVO != null ? beforeCharaVO : null);
            SetCharaIcon(m_AfterPoolIconCtrl, beforeCharaVO != null ? afterCharaVO : null);
            SetCharaIcon(m_SetPoolIconCtrl, beforeCharaVO == null ? afterCharaVO : null);

            var isSet = beforeCharaVO == null && afterCharaVO != null;
            var isRemove = beforeCharaVO != null && afterCharaVO == null;
            SetDialogText(favoriteCharaIndex, isSet, isRemove);

            // isSet and isRemove cannot both be true, so the arrow is visible exactly when both
            // are false: both characters found, or neither found.
            m_Arrow.SetActive(isSet == isRemove);
        }
    }

    private void SetCharaIcon(cItemIconController iconCtrl, CharaVO charaVO)
    {
        if (iconCtrl == null) {
            return;
        }
        // A null character hides the icon, and no initialization is done.
        var isActive = charaVO != null;
        iconCtrl.gameObject.SetActive(isActive);
        if (!isActive) {
            return;
        }
        var busy = charaVO.is_busy;
        var salvage = charaVO.is_salvage;
        CharacterStatusType siteStatusType = CharacterStatusType.None;
        if (busy) {
            siteStatusType = CharacterStatusType.Party;
        }
        // Salvage is checked after busy, so a character that is both gets Request.
        if (salvage) {
            siteStatusType = CharacterStatusType.Request;
        }
        iconCtrl.Initialize(
            0,
            charaVO.chara_id,
            null,
            (RarityType)charaVO.m_chara_mast_VO.rarity,
            charaVO.element,
            charaVO.m_CharacterType,
            siteStatusType);
    }

    /// <summary>
    /// ボタンのコールバックを設定します.
    /// </summary>
    public void SetButtonCallback(
        Action yes,
        Action no)
    {
        // The button labels come from the text master each time the callbacks are set.
        m_YesButtonCtrl.SetOnPointerClickCallback(yes, text_mast_Proxy.Get_string("TEXT_YES"));
        m_NoButtonCtrl.SetOnPointerClickCallback(no, text_mast_Proxy.Get_string("TEXT_NO"));
    }
}
