/*
 * Decides when to offer a reset dialog for a box gacha, and shows that dialog. The caller stores
 * the box's pre-spin state with SetPreSpinGachaGroupVO and registers a per-control-id flag with
 * SetGachaControlId. CheckShowBoxGacgaResetDialog reads both, marks the id as shown, and records
 * whether the box is empty; ShowDialog uses that to pick its text. ResetIdList clears the flags so
 * each id can trigger the dialog again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//! ガチャボックスのリセットチェッククラス
//! 
public class GachaBoxResetCheckCtrl
{
    private GachaGroupVO m_PreSpinBoxGachaVO = null;                            //!< スピン前のボックスガチャの内容
    private bool m_IsAllGetBoxItem = false;                                     //!< すべてのアイテムを獲得したか
    /// <summary>
    /// Keyed by gacha control id. False means the dialog has not been shown for that id since the
    /// flags were last cleared.
    /// </summary>
    private Dictionary<string, bool> m_BoxGachaTransitionResetFlagList = new Dictionary<string, bool>();   //!< 中断後に表示されたかのフラグリスト

    //! テキスト
    string m_BoxResetAlertText = string.Empty;
    string m_BoxResetText = string.Empty;
    string m_GachaCloseText = string.Empty;

    public GachaBoxResetCheckCtrl()
    {
        // ガチャ系定数の取得
        m_BoxResetAlertText = text_mast_Proxy.Get_string("GACHA_BOX_RESET_POSSIBLE");
        m_BoxResetText = text_mast_Proxy.Get_string("GACHA_BOX_RESET_POSSIBLE_TO_BOX_EMPTY");
        m_GachaCloseText = text_mast_Proxy.Get_string("GACHA_CLOSE");
    }

    //! すべてのアイテムを手に入れたかのフラグ
    //! 
    public bool IsAllGetBoxItem
    {
        get
        {
            return m_IsAllGetBoxItem;
        }
    }

    //! スピン前のボックスガチャがリセット可能かのチェック
    //! 
    public bool CanResetPreSpinBoxGacha()
    {
        if (m_PreSpinBoxGachaVO == null)
        {
            return false;
        }
        return m_PreSpinBoxGachaVO.can_reset_box;
    }

    //! スピン前のボックスガチャのControlIdを取得する
    //! 
    //! @ return string ボックスガチャのID
    //!
    public string GetPreSpinBoxGachaControlId()
    {
        if (m_PreSpinBoxGachaVO == null)
        {
            return string.Empty;
        }
        return m_PreSpinBoxGachaVO.gacha_control_id;
    }

    //! ガチャ中断フラグリスト中身追加
    //!
    //! @ param Id 追加するガチャID
    //! @ param flag 追加する中身
    public void SetGachaControlId(string id, bool flag)
    {
        // An existing key keeps its value, so registering an id again cannot reset its flag; only
        // ResetIdList does.
        if (m_BoxGachaTransitionResetFlagList.ContainsKey(id) == false)
        {
            m_BoxGachaTransitionResetFlagList.Add(id, flag);
        }
    }

    //! スピン前のボックスガチャのVOを設定する
    //!
    //! @ param gachaGroupVO 設定するスピン前のボックスガチャのVO
    //!
    public void SetPreSpinGachaGroupVO(GachaGroupVO gachaGroupVO)
    {
        m_PreSpinBoxGachaVO = gachaGroupVO;
    }

    //! リセットボタンの表示チェック処理
    //!
    //! @ param remainCount 残り取得回数
    //! @ return bool falseなら表示しないように
    //!
    public bool CheckShowBoxGacgaResetDialog(int remainCount)
    {
        // Preconditions: a non-null VO must be stored and its control id registered, since both
        // are read here without checks.
        m_IsAllGetBoxItem = false;

        // 指定回数を超えていたら表示しない
        if (m_PreSpinBoxGachaVO.max_time != -1 && m_PreSpinBoxGachaVO.current_reset_box_count >= m_PreSpinBoxGachaVO.max_time)
        {
            // max_time -1 means no limit. With max_time 3 and 3 resets already done, the dialog is
            // not offered.
            return false;
        }

        // An empty box (remainCount 0 or less) shows the dialog on every call. Otherwise the
        // dialog shows only the first time for that id.
        if (m_BoxGachaTransitionResetFlagList[m_PreSpinBoxGachaVO.gacha_control_id] == false || remainCount <= 0)
        {
            // 中断後に一回でも表示されたらフラグをtrue
            m_BoxGachaTransitionResetFlagList[m_PreSpinBoxGachaVO.gacha_control_id] = true;

            if (remainCount <= 0)
            {
                m_IsAllGetBoxItem = true;
            }

            return true;
        }

        return false;
    }

    //! ガチャID群のクリア処理
    //! 
    public void ResetIdList()
    {
        m_BoxGachaTransitionResetFlagList.Clear();
    }

    //! ガチャリセットボタンの表示処理のチェック
    //!
    //! @ param closeCallback ダイアログがとじられたとき帰ってくるコールバック
    //!
    public void ShowDialog(System.Action closeCallback)
    {
        string centerText = string.Empty;
        // 全部取得出来ていたら別のダイアログを表示させる
        if (m_IsAllGetBoxItem)
        {
            // m_IsAllGetBoxItem reflects the most recent CheckShowBoxGacgaResetDialog call, so
            // that check must run first.
            centerText = m_BoxResetText;
        }
        else
        {
            centerText = m_BoxResetAlertText;
        }

        // ガチャリセットの案内ボタンを表示
        SA.m_CommonDialogCtrl.OpenRq(
            CommonDialogCtrl.TYPE_SMALL,
            string.Empty,
            centerText,
            false,
            string.Empty,
            null,
            true,
            m_GachaCloseText,
            closeCallback);

        // Styles the center button after the dialog request has been made.
        SA.m_CommonDialogCtrl.SetCenterButtonImage(CommonDialogCtrl.BUTTON_TYPE_BLUE);
    }
}
