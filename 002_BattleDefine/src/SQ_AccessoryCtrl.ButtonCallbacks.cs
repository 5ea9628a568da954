/*
 * Handles every button and dialog callback of the accessory screen and drives a mode-based state
 * machine through ModeChange. Nearly every handler returns at once while m_ClickLock is set, sets
 * it, and records what the next mode needs: list mode, scene move mode, the selected accessory and
 * the mode to enter after a close animation. The material and sell selection lists are ordered
 * lists whose items carry a 1-based select number, which is cleared and renumbered after every
 * change. Handlers that finish their work without changing mode release m_ClickLock themselves;
 * the others leave it set across the mode change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class SQ_AccessoryCtrl : MonoBehaviour
{
    /// <summary>
    /// Enters the error-dialog loop first so the state machine waits while a dialog is open. The
    /// max-level response code gets its own dialog, whose OK button resets the power-up base and
    /// reloads the list; every other code goes to the shared API error dialog.
    /// </summary>
    private void HandleError(string responceCode)
    {
        ModeChange(MODE.ERROR_DIALOG_LOOP);
        // Only this exact string takes the custom branch; any other value, including an empty one,
        // falls through to the generic error dialog.
        if (responceCode == "errors.powerupaccessory.alreadymaxlevel")
        {
            SA.m_CommonDialogCtrl.OpenRq(
                1,
                text_mast_Proxy.Get_string("ACCESSORY_POWER_UP_LIMIT"),
                text_mast_Proxy.Get_string("ACCESSORY_POWER_UP_LIMIT_REACHED"),
                false,
                string.Empty, null, true,
                text_mast_Proxy.Get_string("TEXT_OK"),
                () =>
                {
                    // Starts closing the list, resets the power-up base, and sets LIST_LOAD_INIT
                    // as the mode after the close, so the list is loaded again after the error.
                    ModeChange(MODE.LIST_CLOSE_INIT);
                    SA.m_SoundManagerCtrl.PlayCommonSE(1);
                    InitPowerUpBase();
                    SetListCloseAfterMode(MODE.LIST_LOAD_INIT);
                    SA.m_CommonDialogCtrl.CloseRq();
                }, false, string.Empty, null, false, true,
                AnimatorUpdateMode.Normal);
        }
        else
        {
            SA.m_APIErrorDialogCtrl.OpenErrorDialog(responceCode, (APIErrorDialogCtrl.ERROR_TYPE errorType) =>
            {
                // The error type is ignored; recovery always returns to whatever mode
                // m_RecoverMode holds.
                ModeChange(m_RecoverMode);
            }, string.Empty, true);
        }
    }

    public void Run()
    {
        // Entry point; the whole screen flow starts from MODE.START.
        ModeChange(MODE.START);
    }

    // 閉じられたかどうか調べる
    public bool IsClose()
    {
        // Both modes count as closed: a normal close ends in CLOSE, while returning to my page
        // through the return button ends in MY_PAGE_LOOP.
        return (m_Mode == MODE.CLOSE || m_Mode == MODE.MY_PAGE_LOOP);
    }

    // 閉じるリクエスト
    public void CloseRq()
    {
        // Unlike the click handlers, this does not check the lock first. A close request always
        // goes through, and setting the lock blocks any clicks that arrive afterwards.
        m_ClickLock = true;

        ModeChange(MODE.CLOSE_INIT);
        // Records the mode the state machine enters once the CLOSE_INIT sequence has finished.
        AfterCloseModeChange(MODE.CLOSE);
    }

    /// <summary>
    /// The return target depends on m_ReturnButtonMode. 0 closes the screen to my page, 5 closes a
    /// top-menu submenu, and 1 and 6 close the list back to the top menu with the header closed
    /// (they differ only in scene move mode 2 versus 1). 3 leaves the power-up or limit-over
    /// material list, and 4 goes from the list back to the detail view.
    /// </summary>
    public void OnReturnButtonClickCallback()
    {
        // The lock makes the first accepted tap win; repeated taps are ignored until the lock is
        // released.
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(1);
        if (this.m_ReturnButtonMode == 0)
        {
            ModeChange(MODE.CLOSE_INIT);
            AfterCloseModeChange(MODE.MY_PAGE_LOOP);
        }
        else if (this.m_ReturnButtonMode == 5)
        {
            ModeChange(MODE.TOP_MENU_SUB_CLOSE_INIT);
        }
        else if (this.m_ReturnButtonMode == 1)
        {
            m_SceneMovemode = 2;
            ModeChange(MODE.LIST_CLOSE_INIT);
            SetListCloseAfterMode(MODE.TOP_MENU_LOAD_INIT);
            m_IsNeedCloseHeader = true;
        }
        else if (this.m_ReturnButtonMode == 3)
        {
            // List mode 4 is power-up material selection and 5 is limit-over material selection;
            // each closes its own material view with a matching scene move mode.
            if (m_ListMode == 4)
            {
                m_SceneMovemode = 4;
                ModeChange(MODE.POWER_UP_MATERIAL_CLOSE_INIT);
            }
            else if(m_ListMode == 5)
            {
                m_SceneMovemode = SCENE_MOVEMODE_LIMIT_OVER_MATERIAL_TO_BASE;
                ModeChange(MODE.LIMIT_OVER_MATERIAL_CLOSE_INIT);
            }
        }
        else if (this.m_ReturnButtonMode == 4)
        {
            ModeChange(MODE.LIST_CLOSE_INIT);
            SetListCloseAfterMode(MODE.DETAIL_LOAD_INIT);
        }
        else if (m_ReturnButtonMode == 6)
        {
            m_SceneMovemode = 1;
            ModeChange(MODE.LIST_CLOSE_INIT);
            SetListCloseAfterMode(MODE.TOP_MENU_LOAD_INIT);
            m_IsNeedCloseHeader = true;
        }
    }

    /// <summary>
    /// The icon passes an accessory, but it is ignored; the icon behaves exactly like the return
    /// button.
    /// </summary>
    public void OnReturnIconClickCallback(AccessoryData a_AccessoryData)
    {
        OnReturnButtonClickCallback();
    }

    /// <summary>
    /// Sets the equip type on both this controller and the auto-select dialog so they stay in step,
    /// then closes the top-menu type selector.
    /// </summary>
    public void OnTopMenuEquipButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        m_AccessoryType = AccessoryType.Equip;
        m_AccessoryAutoSelectDialog.SetAccessoryType(m_AccessoryType);
        SA.m_SoundManagerCtrl.PlayCommonSE(0);
        ModeChange(MODE.TOP_MENU_TYPE_CLOSE_INIT);
    }

    /// <summary>
    /// Same flow as the equip button, using the skill accessory type.
    /// </summary>
    public void OnTopMenuSkillButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        m_AccessoryType = AccessoryType.Skill;
        m_AccessoryAutoSelectDialog.SetAccessoryType(m_AccessoryType);
        SA.m_SoundManagerCtrl.PlayCommonSE(0);
        ModeChange(MODE.TOP_MENU_TYPE_CLOSE_INIT);
    }

    /// <summary>
    /// Resets the transition timer, asks the top menu to close and fades into the drop exchange
    /// list. DROP_EXCHANGE_LIST_OPEN_INIT is stored as the mode to enter after the top menu closes.
    /// </summary>
    public void OnTopMenuDropButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(0);
        m_CurrentTime = 0f;
        m_AccessoryTopMenuCtrl.CloseRq();
        ModeChange(MODE.DROP_EXCHANGE_LIST_OPEN_FADE_IN_INIT);
        m_TopMenuCloseAfterMode = MODE.DROP_EXCHANGE_LIST_OPEN_INIT;
    }

    /// <summary>
    /// Prepares the exchange dialog with two callbacks. Decide plays SE 2 and starts the exchange
    /// API mode; cancel plays SE 6 and closes the dialog. It then fills the dialog with the item
    /// currently selected in the drop exchange list, and tapping a material inside it opens the
    /// material dialog.
    /// </summary>
    public void OnDropExchangeContentCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(0);
        m_ShopExchangeDialogCtrl.InitDialog(() =>
         {
             SA.m_SoundManagerCtrl.PlayCommonSE(2);
             ModeChange(MODE.EXCHANGE_API_INIT);
         }, () =>
                                           {
                                               SA.m_SoundManagerCtrl.PlayCommonSE(6);
                                               ModeChange(MODE.EXCHANGE_DIALOG_CLOSE_INIT);
                                           }, null);

        m_ShopExchangeDialogCtrl.SetInformation(m_AccessoryDropExchangeListCtrl.GetSelectedItemVO(), OnMaterialItemButton);
        ModeChange(MODE.EXCHANGE_DIALOG_OPEN_INIT);
    }

    /// <summary>
    /// Opens the material detail dialog for the tapped item. The dialog gets this screen's close
    /// and drop-location handlers.
    /// </summary>
    private void OnMaterialItemButton( ItemVO itemVo )
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(5);
        // The false flag is passed to Make unchanged; the two callbacks wire the dialog's buttons
        // back into this class.
        m_ExchangeMaterialDialog.Make(itemVo, false, OnCloseMaterialDialogButton, OnClickDropLocationButton);
        ModeChange(MODE.EXCHANGE_MATERIAL_DIALOG_OPEN_INIT);
    }

    private void OnCloseMaterialDialogButton()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(6);
        ModeChange(MODE.EXCHANGE_MATERIAL_DIALOG_CLOSE_INIT);
    }

    /// <summary>
    /// Opens the drop-location dialog for a material. If the dialog already holds this drop id it
    /// reopens without a request; any other id goes through the API first. For example, tapping the
    /// same drop id twice in a row makes a request only the first time.
    /// </summary>
    private void OnClickDropLocationButton(string dropId)
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(5);
        // Stored before the mode change so the API mode can read which drop id to fetch.
        m_SearchDropId = dropId;
        if(m_DropLocationDialog.DropID.Equals(dropId))
        {
            ModeChange(MODE.EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_OPEN_INIT);
        }
        else
        {
            ModeChange(MODE.EXCHANGE_MATERIAL_DROP_LOCATION_API_INIT);
        }
    }

    /// <summary>
    /// Closes the drop-location dialog with the cancel sound (SE 6).
    /// </summary>
    private void OnClickCloseDropLocationDialogButton()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(6);
        ModeChange(MODE.EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_CLOSE_INIT);
    }

    /// <summary>
    /// Closes the whole screen and then moves to the quest page through the RETURN_QUEST mode.
    /// </summary>
    private void OnClickGoToQuestPageButton()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(0);
        m_BaseDebug.Log("任務遷移開始");
        ModeChange(MODE.CLOSE_INIT);
        AfterCloseModeChange(MODE.RETURN_QUEST);
    }

    /// <summary>
    /// Same as the quest button, but the after-close mode is RETURN_REQUEST.
    /// </summary>
    private void OnClickGoToRequestPageButton()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(0);
        m_BaseDebug.Log("依頼遷移開始");
        ModeChange(MODE.CLOSE_INIT);
        AfterCloseModeChange(MODE.RETURN_REQUEST);
    }

    /// <summary>
    /// Switches the exchange list filter between All and Exchangable. The display button gets true
    /// only when the new filter is All, and the list then starts closing.
    /// </summary>
    private void OnClickExchangerDisplyTypeButton()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        m_CurrentExchangerDisplayType = (m_CurrentExchangerDisplayType == ExchangerDisplayType.All) ? ExchangerDisplayType.Exchangable : ExchangerDisplayType.All;
        m_AccessoryDropExchangeListCtrl.ChangeSpriteDisplayButton(m_CurrentExchangerDisplayType == ExchangerDisplayType.All);

        SA.m_SoundManagerCtrl.PlayCommonSE(0);
        ModeChange(MODE.DROP_EXCHANGE_LIST_CLOSE_INIT);
    }

    /// <summary>
    /// Browse mode: list mode 0 with the list environment and open mode 2. Clicking an accessory in
    /// this mode opens its detail. The previously selected accessory is cleared.
    /// </summary>
    public void OnTopMenuListButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(0);
        m_SelectAccessoryVO = null;
        m_ListMode = 0;
        m_AccessoryEnvironmentVO = SVO.m_AccessoryEnvironmentVO_List;
        InitTabMode();
        m_OpenMode = 2;
        ModeChange(MODE.TOP_MENU_CLOSE_INIT);
        m_TopMenuCloseAfterMode = MODE.LIST_LOAD_INIT;
    }

    /// <summary>
    /// Does not set list mode or the environment here; InitPowerUpBase is relied on for that state.
    /// Puts the auto-select dialog in mode 2 and loads its saved flags before the top menu closes
    /// into the list.
    /// </summary>
    public void OnTopMenuPowerUpButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(0);

        m_TopMenuCloseAfterMode = MODE.LIST_LOAD_INIT;
        InitPowerUpBase();
        m_AccessoryAutoSelectDialog.SetMode(2);
        m_AccessoryAutoSelectDialog.LoadFlag();
        ModeChange(MODE.TOP_MENU_CLOSE_INIT);
    }

    /// <summary>
    /// Limit-over base selection: list mode 2 with the limit-over environment and open mode 0. The
    /// previous selection is cleared.
    /// </summary>
    public void OnTopMenuLimitOverButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(0);
        m_SelectAccessoryVO = null;
        m_ListMode = 2;
        m_AccessoryEnvironmentVO = SVO.m_AccessoryEnvironmentVO_LimitOver;
        InitTabMode();
        m_OpenMode = 0;
        m_TopMenuCloseAfterMode = MODE.LIST_LOAD_INIT;
        ModeChange(MODE.TOP_MENU_CLOSE_INIT);
    }

    /// <summary>
    /// Sell selection: list mode 3 with the sell environment and open mode 0. The auto-select
    /// dialog is switched to mode 3 and loads its saved flags.
    /// </summary>
    public void OnTopMenuSellButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(0);
        m_SelectAccessoryVO = null;
        m_ListMode = 3;
        m_AccessoryEnvironmentVO = SVO.m_AccessoryEnvironmentVO_Sell;
        InitTabMode();
        m_OpenMode = 0;
        ModeChange(MODE.TOP_MENU_CLOSE_INIT);
        m_AccessoryAutoSelectDialog.SetMode(3);
        m_AccessoryAutoSelectDialog.LoadFlag();
        m_TopMenuCloseAfterMode = MODE.LIST_LOAD_INIT;
    }

    /// <summary>
    /// Removes one accessory from the selection list of the current list mode (4 power-up, 5
    /// limit-over, 3 sell) and renumbers the rest. For example, [A,B,C] without B leaves A=1 and
    /// C=2, and B ends at 0. In any other list mode nothing happens.
    /// </summary>
    private void DeselectAccessory(AccessoryData accessoryData)
    {
        int i = 0;
        if (m_ListMode == 4)
        {
            // All numbers are cleared first so the removed item keeps 0 after the later
            // renumbering.
            for (i = 0; i < m_PowerUp_Material.Count; ++i)
            {
                m_PowerUp_Material[i].SetSelectNumber(0);
            }
            for (i = 0; i < m_PowerUp_Material.Count; ++i)
            {
                if (m_PowerUp_Material[i] == accessoryData)
                {
                    break;
                }
            }
            // i equal to Count means the accessory was not in the list; the list is then
            // renumbered unchanged.
            if (i != m_PowerUp_Material.Count)
            {
                m_PowerUp_Material.RemoveAt(i);
            }
            for (i = 0; i < m_PowerUp_Material.Count; ++i)
            {
                m_PowerUp_Material[i].SetSelectNumber(i + 1);
            }
            UpdatePowerUpMaterial();
        }
        else if (m_ListMode == 5)
        {
            for (i = 0; i < m_LimitOver_Material.Count; ++i)
            {
                m_LimitOver_Material[i].SetSelectNumber(0);
            }
            for (i = 0; i < m_LimitOver_Material.Count; ++i)
            {
                if (m_LimitOver_Material[i] == accessoryData)
                {
                    break;
                }
            }
            if (i != m_LimitOver_Material.Count)
            {
                m_LimitOver_Material.RemoveAt(i);
            }
            for (i = 0; i < m_LimitOver_Material.Count; ++i)
            {
                m_LimitOver_Material[i].SetSelectNumber(i + 1);
            }
            UpdateLimitOverMaterial();
        }
        else if (m_ListMode == 3)
        {
            for (i = 0; i < m_SellList.Count; ++i)
            {
                m_SellList[i].SetSelectNumber(0);
            }
            for (i = 0; i < m_SellList.Count; ++i)
            {
                if (m_SellList[i] == accessoryData)
                {
                    break;
                }
            }
            if (i != m_SellList.Count)
            {
                m_SellList.RemoveAt(i);
            }
            for (i = 0; i < m_SellList.Count; ++i)
            {
                m_SellList[i].SetSelectNumber(i + 1);
            }
            UpdateSellMaterial();
        }
    }

    /// <summary>
    /// Replaces the current sell or power-up selection with at most 50 accessories chosen by the
    /// auto-select dialog's flags. The lock is released at the end because the screen stays in the
    /// same mode.
    /// </summary>
    private void SetOnAutoSelectCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        if (m_ListMode == 3)
        {
            for (int i = 0; i < m_SellList.Count; ++i)
            {
                m_SellList[i].SetSelectNumber(0);
            }
            // Old items are set to 0 before the list is dropped, so accessories that are not
            // chosen again lose their number.
            m_SellList.Clear();
            // Sell passes null here, while power-up passes the base accessory's VO.
            m_SellList = m_AccessoryListCtrl.GetSelectedListByFlag(m_AccessoryAutoSelectDialog.GetFlag(), 50, null);
            for (int i = 0; i < m_SellList.Count; ++i)
            {
                m_SellList[i].SetSelectNumber(i + 1);
            }
            UpdateSellMaterial();
            m_ClickLock = false;
            // Uses the same scene move mode as a manual sell selection.
            m_SceneMovemode = 7;
            SA.m_SoundManagerCtrl.PlayCommonSE(0);
        }
        else if (m_ListMode == 4)
        {
            for (int i = 0; i < m_PowerUp_Material.Count; ++i)
            {
                m_PowerUp_Material[i].SetSelectNumber(0);
            }
            m_PowerUp_Material.Clear();
            m_PowerUp_Material = m_AccessoryListCtrl.GetSelectedListByFlag(m_AccessoryAutoSelectDialog.GetFlag(), 50, m_SelectAccessoryVO);
            for (int i = 0; i < m_PowerUp_Material.Count; ++i)
            {
                m_PowerUp_Material[i].SetSelectNumber(i + 1);
            }
            SA.m_SoundManagerCtrl.PlayCommonSE(0);
            UpdatePowerUpMaterial();
            m_ClickLock = false;
        }

    }

    private void SetOnAutoSettingCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;
        // Only opens the auto-select settings dialog; selecting by those settings happens in
        // SetOnAutoSelectCallback.
        ModeChange(MODE.AUTO_SELECT_DIALOG_OPEN_INIT);
    }

    // アクセサリーがクリックされた時コールバック
    public void OnAccessoryClickCallback(AccessoryData a_AccessoryData)
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        if (m_ListMode == 0)
        {
            // 詳細へ
            m_DetailAccessoryData = a_AccessoryData;
            ModeChange(MODE.DETAIL_LOAD_INIT);
        }
        else if (m_ListMode == 1)
        {
            // The base accessory is chosen for power-up. A skill or equip log event is recorded,
            // and then the power-up check API runs with scene move mode 3.
            m_SelectAccessoryVO = a_AccessoryData.AccessoryVo;
            if (m_SelectAccessoryVO.IsSkill())
            {
                SA.m_HadoopLogManager.Add("ACCESSORY_SKILL_POWER_UP_LIST_SELECT_ITEM", "item_id", m_SelectAccessoryVO.accessory_id, "item_name", m_SelectAccessoryVO.accessory_name);
            }
            else
            {
                SA.m_HadoopLogManager.Add("ACCESSORY_EQUIP_POWER_UP_LIST_SELECT_ITEM", "item_id", m_SelectAccessoryVO.accessory_id, "item_name", m_SelectAccessoryVO.accessory_name);
            }

            ModeChange(MODE.ACCESSORY_POWER_UP_CHECK_API_INIT);
            m_SceneMovemode = 3;
            SA.m_SoundManagerCtrl.PlayCommonSE(0);
        }
        else if (m_ListMode == 2)
        {
            // Same as list mode 1 for limit-over: separate log events, the limit-over check API
            // and scene move mode 9.
            m_SelectAccessoryVO = a_AccessoryData.AccessoryVo;
            if (m_SelectAccessoryVO.IsSkill())
            {
                SA.m_HadoopLogManager.Add("ACCESSORY_SKILL_LIMIT_OVER_LIST_SELECT_ITEM", "item_id", m_SelectAccessoryVO.accessory_id, "item_name", m_SelectAccessoryVO.accessory_name);
            }
            else
            {
                SA.m_HadoopLogManager.Add("ACCESSORY_EQUIP_LIMIT_OVER_LIST_SELECT_ITEM", "item_id", m_SelectAccessoryVO.accessory_id, "item_name", m_SelectAccessoryVO.accessory_name);
            }
            ModeChange(MODE.ACCESSORY_LIMIT_OVER_CHECK_API_INIT);
            m_SceneMovemode = 9;
            SA.m_SoundManagerCtrl.PlayCommonSE(0);
        }
        else
        {
            int i = 0;
            if (m_ListMode == 4)
            {
                // A toggle: an accessory that is not selected is added if fewer than 50 are
                // chosen, otherwise SE 3 plays; a selected one is removed. For example, removing
                // number 3 shifts numbers 4 and up down by one.
                for (i = 0; i < m_PowerUp_Material.Count; ++i)
                {
                    m_PowerUp_Material[i].SetSelectNumber(0);
                }
                for (i = 0; i < m_PowerUp_Material.Count; ++i)
                {
                    if (m_PowerUp_Material[i] == a_AccessoryData)
                    {
                        break;
                    }
                }
                if (i == m_PowerUp_Material.Count)
                {
                    if (m_PowerUp_Material.Count != 50)
                    {
                        m_PowerUp_Material.Add(a_AccessoryData);
                        SA.m_SoundManagerCtrl.PlayCommonSE(4);
                    }
                    else
                    {
                        SA.m_SoundManagerCtrl.PlayCommonSE(3);
                    }
                }
                else
                {
                    m_PowerUp_Material.RemoveAt(i);
                    SA.m_SoundManagerCtrl.PlayCommonSE(4);
                }
                for (i = 0; i < m_PowerUp_Material.Count; ++i)
                {
                    m_PowerUp_Material[i].SetSelectNumber(i + 1);
                }
                UpdatePowerUpMaterial();
                m_ClickLock = false;
            }
            else if (m_ListMode == 5)
            {
                // 限界突破素材一覧でアクセサリーがクリックされた時
                for (i = 0; i < m_LimitOver_Material.Count; ++i)
                {
                    m_LimitOver_Material[i].SetSelectNumber(0);
                }
                for (i = 0; i < m_LimitOver_Material.Count; ++i)
                {
                    if (m_LimitOver_Material[i] == a_AccessoryData)
                    {
                        break;
                    }
                }
                if (i == m_LimitOver_Material.Count)
                {
                    // The cap is max_limit_over, but never more than 3, and next_limit counts the
                    // current limit-over plus the materials already chosen. With limit_over 1 and
                    // max 5 the cap is 3: 0 chosen gives 1<3 (add), 1 chosen gives 2<3 (add), 2
                    // chosen gives 3 (refused with SE 3).
                    int material_count = m_LimitOver_Material.Count;
                    int next_limit = (int)m_SelectAccessoryVO.limit_over + material_count;
                    int limit_max = m_SelectAccessoryVO.max_limit_over;
                    if (limit_max > 3)
                    {
                        limit_max = 3;
                    }
                    if (next_limit < limit_max)
                    {
                        m_LimitOver_Material.Add(a_AccessoryData);
                        SA.m_SoundManagerCtrl.PlayCommonSE(4);
                    }
                    else
                    {
                        SA.m_SoundManagerCtrl.PlayCommonSE(3);
                    }
                }
                else
                {
                    m_LimitOver_Material.RemoveAt(i);
                    SA.m_SoundManagerCtrl.PlayCommonSE(4);
                }
                for (i = 0; i < m_LimitOver_Material.Count; ++i)
                {
                    m_LimitOver_Material[i].SetSelectNumber(i + 1);
                }
                UpdateLimitOverMaterial();
                m_ClickLock = false;
            }

            else if (m_ListMode == 3)
            {
                // 売却モードの時
                for (i = 0; i < m_SellList.Count; ++i)
                {
                    m_SellList[i].SetSelectNumber(0);
                }
                for (i = 0; i < m_SellList.Count; ++i)
                {
                    if (m_SellList[i] == a_AccessoryData)
                    {
                        break;
                    }
                }
                // A full sell list of 50 refuses new items without any error sound; SE 4 plays in
                // every case.
                if (i == m_SellList.Count)
                {
                    if (m_SellList.Count != 50)
                    {
                        m_SellList.Add(a_AccessoryData);
                    }
                }
                else
                {
                    m_SellList.RemoveAt(i);
                }
                for (i = 0; i < m_SellList.Count; ++i)
                {
                    m_SellList[i].SetSelectNumber(i + 1);
                }
                UpdateSellMaterial();
                m_ClickLock = false;
                m_SceneMovemode = 7;
                SA.m_SoundManagerCtrl.PlayCommonSE(4);
            }
        }
    }

    /// <summary>
    /// A long press always opens the detail view, whatever the list mode.
    /// </summary>
    public void OnAccessoryLongPressCallback(AccessoryData a_AccessoryData)
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        m_DetailAccessoryData = a_AccessoryData;
        ModeChange(MODE.DETAIL_LOAD_INIT);
    }

    /// <summary>
    /// Makes the accessory shown in the detail view the selected base, logs a skill or equip event
    /// and runs the power-up check with scene move mode 5. m_DetailAccessoryData must be set.
    /// </summary>
    public void OnPowerUpButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(0);
        m_SelectAccessoryVO = m_DetailAccessoryData.AccessoryVo;
        m_SelectAccessoryData = m_DetailAccessoryData;
        if (m_SelectAccessoryVO.IsSkill())
        {
            SA.m_HadoopLogManager.Add("ACCESSORY_SKILL_LIST_SELECT_POWER_UP", "item_id", m_SelectAccessoryVO.accessory_id, "item_name", m_SelectAccessoryVO.accessory_name);
        }
        else
        {
            SA.m_HadoopLogManager.Add("ACCESSORY_EQUIP_LIST_SELECT_POWER_UP", "item_id", m_SelectAccessoryVO.accessory_id, "item_name", m_SelectAccessoryVO.accessory_name);
        }
        m_SceneMovemode = 5;
        ModeChange(MODE.ACCESSORY_POWER_UP_CHECK_API_INIT);
    }

    /// <summary>
    /// Like the power-up button, but logs limit-over events and moves with the detail-to-material
    /// limit-over scene mode.
    /// </summary>
    public void OnLimitButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(0);
        m_SelectAccessoryVO = m_DetailAccessoryData.AccessoryVo;
        m_SelectAccessoryData = m_DetailAccessoryData;
        if (m_SelectAccessoryVO.IsSkill())
        {
            SA.m_HadoopLogManager.Add("ACCESSORY_SKILL_LIST_SELECT_LIMIT_OVER", "item_id", m_SelectAccessoryVO.accessory_id, "item_name", m_SelectAccessoryVO.accessory_name);
        }
        else
        {
            SA.m_HadoopLogManager.Add("ACCESSORY_EQUIP_LIST_SELECT_LIMIT_OVER", "item_id", m_SelectAccessoryVO.accessory_id, "item_name", m_SelectAccessoryVO.accessory_name);
        }

        m_SceneMovemode = SQ_AccessoryCtrl.SCENE_MOVEMODE_LIMIT_OVER_DETAIL_TO_MATERIAL;
        ModeChange(MODE.ACCESSORY_LIMIT_OVER_CHECK_API_INIT);
    }

    /// <summary>
    /// Selling from the detail view replaces any sell selection with a new list holding only this
    /// accessory. The detail view closes, and the sell dialog opens afterwards with scene move mode
    /// 8.
    /// </summary>
    public void OnSellButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(0);
        m_SelectAccessoryVO = m_DetailAccessoryData.AccessoryVo;
        m_SelectAccessoryData = m_DetailAccessoryData;
        if (m_SelectAccessoryVO.IsSkill())
        {
            SA.m_HadoopLogManager.Add("ACCESSORY_SKILL_LIST_SELECT_SALE", "item_id", m_SelectAccessoryVO.accessory_id, "item_name", m_SelectAccessoryVO.accessory_name);
        }
        else
        {
            SA.m_HadoopLogManager.Add("ACCESSORY_EQUIP_LIST_SELECT_SALE", "item_id", m_SelectAccessoryVO.accessory_id, "item_name", m_SelectAccessoryVO.accessory_name);
        }
        if (m_SellList != null)
        {
            m_SellList.Clear();
            m_SellList = null;
        }
        m_SellList = new List<AccessoryData>();
        m_SellList.Add(m_SelectAccessoryData);
        m_SceneMovemode = 8;
        m_DetailCloseAfterMode = MODE.SELL_DIALOG_OPEN_INIT;
        ModeChange(MODE.DETAIL_CLOSE_INIT);
    }

    /// <summary>
    /// Restores the environment and open mode for list modes 0 and 3 only; other modes keep theirs.
    /// The detail reference is cleared, and after the close the state machine returns to
    /// CLICK_INIT.
    /// </summary>
    public void OnDetailCloseButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(1);
        if (m_ListMode == 0)
        {
            m_AccessoryEnvironmentVO = SVO.m_AccessoryEnvironmentVO_List;
            m_OpenMode = 2;
        }
        else if (m_ListMode == 3)
        {
            m_AccessoryEnvironmentVO = SVO.m_AccessoryEnvironmentVO_Sell;
            m_OpenMode = 0;
        }

        m_DetailAccessoryData = null;
        ModeChange(MODE.DETAIL_CLOSE_INIT);
        m_DetailCloseAfterMode = MODE.CLICK_INIT;
    }

    public void OnSortButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        // Only opens the sort dialog; the sort is applied when the decision button is pressed.
        ModeChange(MODE.SORT_DIALOG_OPEN_INIT);
    }

    /// <summary>
    /// Applies the chosen sort: the sort button and the accessory set are refreshed, and the list
    /// is sorted again before the dialog closes. The close button closes the dialog without these
    /// steps.
    /// </summary>
    public void SortDialog_OnDecisionButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        m_AccessoryListCtrl.ShowSortButton();
        m_AccessoryListCtrl.AccessorySet();
        UpdateAccessoryListSortAll();
        ModeChange(MODE.SORT_DIALOG_CLOSE_INIT);
    }

    public void SortDialog_OnCloseButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        ModeChange(MODE.SORT_DIALOG_CLOSE_INIT);
    }

    /// <summary>
    /// Stores the flag for the protect API mode. When the flag is true, the detail accessory is
    /// also removed from the current selection list, but only in list modes 3, 4 and 5.
    /// </summary>
    public void OnReleaseProtectButtonCallback(bool a_ReleaseProtect)
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        m_ReleaseProtect = a_ReleaseProtect;
        ModeChange(MODE.ACCESSORY_PROTECT_API_INIT);

        if (m_ReleaseProtect)
        {
            DeselectAccessory(m_DetailAccessoryData);
        }
    }

    public void Movie_OnCloseButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        // Closes the movie view; this handler plays no sound.
        ModeChange(MODE.MOVIE_CLOSE_INIT);
    }

    public void Result_OnCloseButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        SA.m_SoundManagerCtrl.PlayCommonSE(1);
        // Closes the result view with the cancel sound.
        ModeChange(MODE.RESULT_CLOSE_INIT);
    }

    /// <summary>
    /// Two checks run before the confirmation step: the accessory must not be at max level, and the
    /// copper cost must not exceed the coins held. Each failure shows a dialog whose button
    /// releases the lock, so the user can try again.
    /// </summary>
    public void OnPowerUpRunButtonCallback()
    {
        if (m_ClickLock)
        {
            return;
        }
        m_ClickLock = true;

        // Only exact equality with max_level counts as full.
        if (m_SelectAccessoryVO.level == m_SelectAccessoryVO.max_level)
        {
            SA.m_SoundManagerCtrl.PlayCommonSE(0);
            SA.m_CommonDialogCtrl.OpenRq(
                SCENE_MOVEMODE_LIMIT_OVER_DETAIL_TO_MATERIAL,
                text_mast_Proxy.Get_string("ACCESSORY_POWER_UP_LIMIT"),
                text_mast_Proxy.Get_string("ACCESSORY_POWER_UP_LIMIT_REACHED"), false,
                " ", () =>
                {
                }, true,
                text_mast_Proxy.Get_string("TEXT_CONFIRMATION"), () =>
                {
                    SA.m_CommonDialogCtrl.CloseRq();
                    SA.m_SoundManagerCtrl.PlayCommonSE(6);
                    // The lock is released only when the dialog button is pressed, so other clicks
                    // stay blocked while it is open.
                    m_ClickLock = false;
                }, false, " ", () =>
                {
                }, false, true,
                AnimatorUpdateMode.Normal);
            return;
        }

        // Cost grows linearly with the material count: for example, 100 per material with 5
        // materials gives 500, which is compared with the user's copper coins.
        long consumeCopper = m_SelectAccessoryVO.m_AccessoryPowerUpCheckVO.consume_copper_coin_par_material * m_PowerUp_Material.Count;
        if (consumeCopper > SVO.user_data.copper_coin)
        {
            SA.m_SoundManagerCtrl.PlayCommonSE(0);
            SA.m_CommonDialogCtrl.OpenRq(
                SCENE_MOVEMODE_LIMIT_OVER_DETAIL_TO_MATERIAL,
                text_mast_Proxy.Get_string("ACCESSORY_COPPER_NOT_ENOUGH"),
                text_mast_Proxy.Get_string("ACCESSORY_COPPER_NOT_ENOUGH"), false,
                " ", () =>
                {
                }, true,
                text_mast_Proxy.Get_string("TEXT_CLOSE"), () =>
                {
                    SA.m_CommonDialogCtrl.CloseRq();
                    SA.m_SoundManagerCtrl.PlayCommonSE(6);
                    m_ClickLock = false;
                }, false, " ", () =>
                {
                }, false, true,
                AnimatorUpdateMode.Normal);
            return;
        }

        // Both checks passed, so the confirmation that lists the consumed materials and the level
        // opens next.
        ModeChange(MODE.CONFIRM_CONSUME_MATERIAL_LEVEL_OPEN_INIT);
    }
}
