/*
 * Handles the cooperative-quest side of the quest page: Photon connect, join, leave and failure
 * callbacks, the party-ready countdown before a forced sortie, and a few dialog and
 * continual-battle-room button handlers. Most Photon callbacks close the loading indicator and
 * switch to a mode stored beforehand in m_PhotonAfterMode, or in m_PhotonReConnectAfterMode during
 * a reconnect. Failed room joins try the next name from m_SearchRoomNames and then fall back to
 * creating a room. UpdateJoinCoopPartyMemberTime and UpdateCoopPartyMemberPhase read the shared
 * SVO.battle_coop_party and drive m_CoopForceSortieCountDownInfo, a 60-second window measured in
 * server time. ClearCoopParam wipes that shared party and all matching fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public partial class SQ_QuestPageCtrl : MonoBehaviour
{
    public static readonly string QUEST_BGM_NAME = "bgm003001";

    /// <summary>
    /// Empties the sub slot picked earlier in OnCharaSelectClickCallback, which set
    /// m_ChangePartyCharaIndex: it clears the chara object and both ids. For LEADER no case
    /// matches, so the party is left as it is, but the sound and the close mode still run.
    /// </summary>
    private void OnContinualBattleRoomCharaListRemoveButtonClickCallback(cCharaIconCtrl charaIconCtrl)
    {
        // The click lock is set before the mode change, so further taps are dropped until the mode
        // flow clears it again.
        if (m_ClickLock) { return; }
        m_ClickLock = true;
        switch (m_ChangePartyCharaIndex)
        {
            case ContinualBattleRoomVO.PARTY_INDEX.SUB1:
                m_ContinualBattleRoomPartyVO.sub1_chara = null;
                m_ContinualBattleRoomPartyVO.sub1_chara_group_id = string.Empty;
                m_ContinualBattleRoomPartyVO.sub1_chara_id = string.Empty;
                break;
            case ContinualBattleRoomVO.PARTY_INDEX.SUB2:
                m_ContinualBattleRoomPartyVO.sub2_chara = null;
                m_ContinualBattleRoomPartyVO.sub2_chara_group_id = string.Empty;
                m_ContinualBattleRoomPartyVO.sub2_chara_id = string.Empty;
                break;
        }
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
        this.ModeChange(MODE.CONTINUAL_BATTLE_ROOM_CHARA_LIST_CLOSE_INIT);
    }
    /// <summary>ソートダイアログリターンボタンコールバック</summary>
    public void OnSortDialogReturnButtonCallback()
    {
        // This reads the ClickLock member rather than the field, then sets the field m_ClickLock
        // directly.
        if (ClickLock) { return; }
        m_ClickLock = true;
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);
        ModeChange(MODE.CHARA_SORT_DIALOG_CLOSE_INIT);
    }
    /// <summary>ソートダイアログ決定ボタンコールバック</summary>
    public void OnSortDialogDecesionButtonCallback()
    {
        if (ClickLock) { return; }
        m_ClickLock = true;
        // The sort is applied only on the decision button; the return button closes the dialog
        // without sorting.
        m_SortableCharaListCtrl.Sort();
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
        ModeChange(MODE.CHARA_SORT_DIALOG_CLOSE_INIT);
    }
    /// <summary>並び順切替ボタン押下コールバック</summary>
    /// <param name="sortOrderMode">並び順のフラグ番号</param>
    private void OnSwicthSortOrderButtonCallback(int sortOrderMode)
    {
        // No click lock is set here, so each press applies at once. The new order is saved under
        // the COOP list type before the list is sorted again.
        if (ClickLock) { return; }
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
        m_SortableCharaListCtrl.GetCharaSortVO().m_SortOrderMode = sortOrderMode;
        CharaProxy.SaveCharaSortVO(SortableCharaListType.COOP);
        m_SortableCharaListCtrl.Sort();
    }
    /// <summary>
    /// Shared finish for Photon operations. The stored mode is used first and then reset to NONE,
    /// so a later callback cannot enter the same mode again.
    /// </summary>
    private void OnPhotonSuccessCallback()
    {
        SA.m_APILoadingCtrl.CloseRq();
        ModeChange(m_PhotonAfterMode);
        m_PhotonAfterMode = MODE.NONE;
    }
    /// <summary>高難易度クエストのチェック</summary>
    private bool CheckShowLimitQuestErrorDialog()
    {
        // クエストキャラタイプが指定外
        if (IsLimitCharacterTypeNotMatch())
        {
            // Each false return leaves one of the limit dialogs open in place of starting the
            // quest; the button passed in decides where the player goes next.
            ShowLimitQuestDialog(
                 text_mast_Proxy.Get_string("LIMIT_QUEST_PARTY_ERROR_MESSAGE"),
                 text_mast_Proxy.Get_string("QUEST_INCLUDE_REQUEST_CHARA_IN_PARTY_BUTTON"),
                 OnClickGotoPartyDeck, LimitQuestDialogCtrl.ButtonType.ONLY_GOTO_PARTY_DECK);
            return false;
        }
        // リーダーのキャラクタータイプが指定外
        else if ((int)m_PartyVO.leader_chara.m_CharacterType != m_SelectQuestVO.m_battle_quest_mast_VO.limit_chara_type_group)
        {
            // Compares the leader's character type, cast to int, with limit_chara_type_group from
            // the quest master data.
            ShowLimitQuestDialog(
                 text_mast_Proxy.Get_string("LIMIT_QUEST_LEADER_ERROR_MESSAGE"),
                 text_mast_Proxy.Get_string("QUEST_INCLUDE_REQUEST_CHARA_IN_PARTY_BUTTON"),
                 OnClickGotoPartyDeck, LimitQuestDialogCtrl.ButtonType.ONLY_GOTO_PARTY_DECK);
            return false;
        }
        else
        {
            // 指定のキャラクタータイプにパーティを変更する
            SetLimitQuestParty();
            // 指定外のキャラクタータイプから再選択
            if (!IsLimitCharacterTypeMatch())
            {
                // Reached only when the party still does not match after SetLimitQuestParty. The
                // start button of this dialog calls OnClickLimitQuestStart.
                ShowLimitQuestDialog(
                     text_mast_Proxy.Get_string("LIMIT_QUEST_CONFIRM_MESSAGE"),
                     text_mast_Proxy.Get_string("LIMIT_QUEST_CONFIRM_DIALOG_START_BUTTON"),
                     OnClickLimitQuestStart, LimitQuestDialogCtrl.ButtonType.TWO_BUTTON);
                return false;
            }
        }
        // True only when both checks pass and the adjusted party matches the required type.
        return true;
    }
    /// <summary>クエストチャプターリストオープン</summary>
    private void MoveQuestChapterListOpenLoop()
    {
        // m_IsRightSlide picks the opening animation for a single call and is cleared below. The
        // category buttons open only when no quest list is selected.
        SA.m_APILoadingCtrl.CloseRq();
        this.m_CurrentTime = 0.0f;
        if (m_IsRightSlide)
        {
            this.m_QuestChapterListCtrl.RightOpenRq();
        }
        else
        {
            this.m_QuestChapterListCtrl.OpenRq();
            if (m_SelectQuestListVO == null)
            {
                this.m_QuestCategoryButtonListCtrl.OpenRq();
            }
        }
        m_IsRightSlide = false;
        // The event panels and background open only for event lists. The footer menu opens only
        // for event_type "E1", and the chapter list takes its bottom offset from that footer.
        if (m_SelectQuestListVO != null && m_SelectQuestListVO.IsEvent())
        {
            m_QuestEventCommonInfoCtrl.OpenRq();
            m_QuestEventBGCtrl.SetActiveBG(false);
            m_QuestEventBGCtrl.OpenRq();
            m_AlphaMask_Bottom.SetActive(false);
            m_QuestEventCommonMenuCtrl.OpenRq();
            if (m_SelectQuestListVO.event_type == "E1")
            {
                m_QuestEventFooterMenuCtrl.SetViewMode(QuestEventFooterMenuCtrl.MODE_EVENT_TOP);
                m_QuestEventFooterMenuCtrl.OpenRq();
                m_QuestChapterListCtrl.SetScrollViewBottomOffset(m_QuestEventFooterMenuCtrl.ChapterListBottomOffset);
            }
        }
        this.ModeChange(MODE.QUEST_CHAPTER_LIST_OPEN_LOOP);
    }

    /// <summary>強制出撃開始からバトルシーンへの遷移を待つ</summary>
    private void RequestCoopQuestReadyApiCallback(long quest_no)
    {
        // The quest number is stored before the mode change so that COOP_QUEST_READY_API_INIT can
        // read it.
        m_BaseDebug.LogFormat("RequestCoopQuestReadyApiCallback({0})", quest_no);
        this.m_CoopQuestNo = quest_no;
        this.ModeChange(MODE.COOP_QUEST_READY_API_INIT);
    }
    /// <summary>Coopクエストのバトルシーンには遷移する</summary>
    private void StartCoopQuestBattleSequenceCallback()
    {
        this.m_BaseDebug.Log("バトルシーンに遷移");
        // The disconnect, master-switch and leave-room callbacks are cleared before the page
        // closes, so none of them runs into this page while it moves to battle.
        SA.m_PhotonNetworkCtrl.SetOnDisconnectCallback(null);
        SA.m_PhotonNetworkCtrl.SetSwitchedMasterClientCallback(null);
        // 退室要請を除去
        SA.m_PhotonNetworkCtrl.SetLeaveRoomPhotonCallback(null);
        // Clearing both flags keeps UpdateJoinCoopPartyMemberTime from redrawing the party or
        // restarting the countdown during the close.
        SVO.battle_coop_party.is_update_party_info = false;
        SVO.battle_coop_party.is_entry_sub_player = false;
        // The page closes first; MY_BATTLE_LOOP is queued to follow once the close is done.
        ModeChange(MODE.CLOSE_INIT);
        AfterCloseModeChange(MODE.MY_BATTLE_LOOP);
    }

    /// <summary>PhotonServer側のマスタークライアントが変更された時はこちらに検知</summary>
    private void OnSwitchedMasterClient(bool isMasterClient)
    {
        m_BaseDebug.LogFormat("OnSwitchedMasterClient({0})", isMasterClient);
        m_BaseDebug.LogFormat("m_CoopRoomNo[{0}] <= SVO.battle_coop_party.room_no[{1}]", this.m_CoopRoomNo, SVO.battle_coop_party.room_no);
        // マスタークライアント再開時にどうやっても更新が間に合わないので、ここで更新し続けると、コールバックが来た瞬間に必ず正しい情報が入る
        this.m_CoopRoomNo = SVO.battle_coop_party.room_no;
        SVO.battle_coop_party.player.master_client = isMasterClient;
        // マスタークライアントならオーナーチェンジ要求をかける
        if (isMasterClient)
        {
            // The flag is only ever set here; becoming a non-master does not clear it.
            // SwitcheMasterClientForMasterReset clears it.
            this.m_RunOwnerChange = true;
        }
    }

    /// <summary>「オーナトークンをこちらに返してほしい」というリクエストに正常に応じることで切り替わるようにする</summary>
    private void SwitcheMasterClientForMasterReset()
    {
        m_BaseDebug.Log("SwitcheMasterClientForMasterReset()");
        m_RunOwnerChange = false;
    }

    /// <summary> Photonサーバーへの接続に成功したらこちらに検知 </summary>
    private void OnSuccessPhotonConnect()
    {
        // A reconnect uses its own stored mode and leaves m_PhotonAfterMode untouched. Either path
        // then sets up the party and registers the battle callbacks again.
        if (!m_IsPhotonReConnenct)
        {
            OnPhotonSuccessCallback();
        }
        else
        {
            SA.m_APILoadingCtrl.CloseRq();
            this.ModeChange(m_PhotonReConnectAfterMode);
            m_PhotonReConnectAfterMode = MODE.NONE;
            m_IsPhotonReConnenct = false;
        }

        // The start-battle and ready-API callbacks are registered again on each successful
        // connect, so they are never left missing after a reconnect.
        SetInitCoopParty();

        // バトル開始コールバック指定
        SA.m_PhotonNetworkCtrl.SetStartBattleSequenceCallback(StartCoopQuestBattleSequenceCallback);

        // クエスト開始要求APIコール指定
        SA.m_PhotonNetworkCtrl.SetRequestReadyApiCallback(RequestCoopQuestReadyApiCallback);
    }

    /// <summary>PhotonServerとの接続を切ったタイミングはこちらに検知</summary>
    private void OnSuccessPhotonDisconnect()
    {
        // The log is sent only while matching; with no party the player count defaults to 1.
        // ClearCoopParam then drops the party and all matching state.
        OnPhotonSuccessCallback();
        if (m_IsMatchingMode)
        {
            // このタイミングではまだRoomから鯖側でも退室してないので注意する
            int playerNum = (SVO.battle_coop_party == null) ? 1 : SVO.battle_coop_party.PlayerNum;
            // Hadoopへ「部屋に入らずマッチングを抜けた」ログを送信
            this.HadoopLogForCoop(playerNum, 4);
        }
        ClearCoopParam();
    }

    /// <summary>Photonサーバーへの接続でエラー（コード側の不備など）が発生した場合はこちらに検知 </summary>
    private void OnFailedPhotonConnect()
    {
        // Clears the matching state, closes the quest info dialog and falls back to a part or
        // chapter view.
        SA.m_APILoadingCtrl.CloseRq();
        // PhotonServer関連のCoop関数をクリヤーする
        ClearCoopParam();
        // クエスト情報画面が開かれていたら閉じる
        if (m_QuestInfoDialogCtrl.IsOpen())
        {
            m_QuestInfoDialogCtrl.Close();
        }
        m_SelectChapterCategoryId = 0;
        m_SelectPartNo = 0;
        // 「通常クエスト1部以降」に戻れる権限があれば
        if (CanMoveToNormalQuestPartOneOrLater && m_SelectChapterCategoryId == 0 && m_SelectPartNo == 0)
        {
            this.ModeChange(MODE.QUEST_PART_LIST_OPEN_INIT);
        }
        // 最高章の「すべて」が選択された際に戻る先のエラーも回避
        else
        {
            if (!CanMoveToNormalQuestPartOneOrLater)
            {
                // Without that permission, part 1 is forced before the chapter change so that the
                // chapter change has a valid part to load.
                m_SelectPartNo = 1;
            }
            this.ModeChange(MODE.QUEST_CHAPTER_CHANGE_INIT);
        }
    }

    /// <summary>マッチングメンバーの作成時にエラー（コード側の不備など）が発生した場合はこちらに検知</summary>
    private void OnFailedPhotonCreateOrCreateRoom()
    {
        // A failed room creation returns to the quest list. The after-mode is cleared after the
        // mode change.
        SA.m_APILoadingCtrl.CloseRq();
        this.ModeChange(MODE.QUEST_LIST_OPEN_INIT);
        m_PhotonAfterMode = MODE.NONE;
    }

    /// <summary>サーバーからの部屋情報を参考に取得した部屋に参加していた人数を上書き</summary>
    private void OnSuccessPhotonJoinRoom(int roomJoinedMomentPlayerCount)
    {
        // CheckRoomCreatedOrJoined compares this count against the party size before a non-master
        // continues.
        m_RoomJoinedMomentPlayerCount = roomJoinedMomentPlayerCount;
    }

    /// <summary>マッチングに参加した際にエラー（コード側の不備など）が発生した場合はこちらに検知</summary>
    private void OnFailedPhotonCreateOrJoinRoom()
    {
        // The counter goes up before indexing, because index 0 was already tried after
        // SetCoopRoomName. For example, with names [A,B,C] the first failure joins B and the
        // second joins C. The third failure gives a count of 3, which is not below 3, so a room is
        // created; a count above COOP_JOINROOM_RETRY_MAX also ends in room creation. Both paths
        // set recovery to a new room search.
        m_BaseDebug.LogFormat("OnFailedPhotonCreateOrJoinRoom {0}", m_JoinRoomRetryCount);
        m_JoinRoomRetryCount++;
        if (OutGameConst.COOP_JOINROOM_RETRY_MAX >= m_JoinRoomRetryCount  &&
            m_SearchRoomNames != null &&
            (m_JoinRoomRetryCount < m_SearchRoomNames.Count))
        {
            m_SelectRoomName = m_SearchRoomNames[m_JoinRoomRetryCount];
            m_PhotonAfterMode = MODE.COOP_QUEST_MATCHING_OPEN_INIT;
            m_RecoverMode = MODE.COOP_QUEST_ROOM_SEARCH_API_INIT;
            this.ModeChange(MODE.PHOTON_JOIN_ROOM_INIT);
        }
        else
        {
            m_PhotonAfterMode = MODE.COOP_QUEST_CREATE_ROOM_API_INIT;
            m_RecoverMode = MODE.COOP_QUEST_ROOM_SEARCH_API_INIT;
            this.ModeChange(MODE.PHOTON_CREATE_ROOM_INIT);
        }
    }

    /// <summary>マッチング関連のパラメータをクリア</summary>
    private void ClearCoopParam()
    {
        if (SVO.battle_coop_party != null)
        {
            SVO.battle_coop_party = null;
        }
        m_SearchRoomNames = null;
        m_SelectRoomName = string.Empty;
        m_CoopRoomNo = 0;
        // The mutual-follow flag returns to true, and ResetCoopPartyGroupParam then shows it on
        // the button, which is why that reset comes last.
        m_IsJoinRoomToOtherMutualFollow = true;
        m_ChangeToUseCoopChara = false;
        m_StartCoopQuest = false;
        m_IsMatchingMode = false;
        m_JoinRoomRetryCount = 0;
        m_RoomJoinedMomentPlayerCount = 0;
        m_SelectQuestChapterNo = 0;
        m_SelectQuestListVO = null;
        m_SelectQuestVO = null;
        ResetCoopPartyGroupParam();
    }

    /// <summary>マッチングメンバー作成時に他人の立てた部屋と被らないように部屋名を設定</summary>
    private void SetCoopRoomName(List<string> roomNames)
    {
        // A null or empty list leaves the room name empty. The retry count restarts at 0 so that
        // it matches the index just chosen.
        m_SelectRoomName = string.Empty;
        m_SearchRoomNames = roomNames;
        m_JoinRoomRetryCount = 0;
        if (m_SearchRoomNames != null && 0 < m_SearchRoomNames.Count)
        {
            m_SelectRoomName = m_SearchRoomNames[0];
        }
    }

    /// <summary>マッチングメンバー作成時に部屋番号を設定</summary>
    private void SetCoopRoomNo(long roomNo)
    {
        m_CoopRoomNo = roomNo;
        // The log reads SVO.battle_coop_party.room_no, so the party must already exist when this
        // is called.
        m_BaseDebug.LogFormat("SetCoopRoomNo({0}) : SVO.battle_coop_party.room_no[{1}]", m_CoopRoomNo, SVO.battle_coop_party.room_no);
        SA.m_PhotonNetworkCtrl.SetRoomNoAndNameEverywhere(roomNo);
    }

    /// <summary>作られた部屋にマッチングメンバー全員が入っているかどうか確認</summary>
    private void CheckRoomCreatedOrJoined(bool isMasterClient)
    {
        // Nothing happens until the room connection is reported, so the check can be repeated
        // until it succeeds.
        if (!SA.m_PhotonNetworkCtrl.SuccessConnectRoom)
        {
            return;
        }
        // 作業を引き継ぐプレイヤーは、部屋への参加者の人数が最初に取得したメンバー数と同じ数になっているなら、初回と同じ処理を開始
        if (!isMasterClient)
        {
            // A non-master waits until the joined count equals its sub players plus itself. For
            // example, a count of 3 with 2 sub players proceeds, while a count of 3 with 1 sub
            // player returns.
            if (m_RoomJoinedMomentPlayerCount != (SVO.battle_coop_party.sub_players.Count + 1))
            {
                return;
            }
        }
        // Matching mode is set before OnPhotonSuccessCallback uses up m_PhotonAfterMode.
        m_IsMatchingMode = true;
        this.OnPhotonSuccessCallback();
        // マッチングメンバー参加時の初期化関数
        this.OnJoinedRoomInit(isMasterClient);
    }

    /// <summary>自分がマッチングルームを抜けた</summary>
    private void OnSuccessPhotonLeaveRoom()
    {
        // Unlike ClearCoopParam, this keeps the party object: it removes the sub player info and
        // sets the own phase back to 0.
        OnPhotonSuccessCallback();
        if (SVO.battle_coop_party != null)
        {
            int playerNum = SVO.battle_coop_party.PlayerNum;
            // 自分が部屋を作っていて、サブメンバーが居る場合
            if (playerNum > 1)
            {
                // Hadoopへ「開催者が抜けた」ログを送信
                this.HadoopLogForCoop(playerNum, 2);
            }
            // 自分がサブメンバーの場合
            else
            {
                // Hadoopへ「サブパーティメンバーが抜けた」ログを送信
                this.HadoopLogForCoop(playerNum, 3);
            }
            SVO.battle_coop_party.RemoveSubPlayerInfo();
            SVO.battle_coop_party.player.phase = 0;
        }
        m_IsMatchingMode = false;
    }

    /// <summary>メッセージが送られてきた場合</summary>
    private void OnRecieveRadioChatMessage(int photonId, string message)
    {
        // サーバからメッセージ受信時のコールバック実行中にシーン移動された場合、nullチェックなど引っかかっているgameObjectにアクセスできない場合がある
        if (this == null)
        {
            return;
        }

        // Slot 0 is the host and sub player i uses slot i+1. An id that matches nobody keeps the
        // defaults, idx 0 with isMaster true.
        int idx = 0;
        bool isMaster = true;
        if (SVO.battle_coop_party.player.photon_player_id == photonId)
        {
            idx = 0;
            isMaster = true;
        }
        else
        {
            for (int i = 0; i < SVO.battle_coop_party.sub_players.Count; i++)
            {
                if (SVO.battle_coop_party.sub_players[i].photon_player_id == photonId)
                {
                    idx = i + 1;
                    isMaster = false;
                    break;
                }
            }
        }
        m_QuestPartyGroupCtrl.PlayBalloonPopup(message, idx, isMaster);
    }

    /// <summary>特定条件下で再接続</summary>
    private void PhotonReConnect(MODE afterMode)
    {
        // OnSuccessPhotonConnect reads this flag to choose the reconnect after-mode, and clears it
        // there.
        m_IsPhotonReConnenct = true;
        m_PhotonReConnectAfterMode = afterMode;
        ModeChange(MODE.PHOTON_CONNECT_INIT);
    }

    /// <summary>Coopの参加パーティメンバーの情報を更新するメソッド</summary>
    private void UpdateJoinCoopPartyMemberTime()
    {
        // The sortie limit panel is closed whenever the countdown is stopped, the party or player
        // is missing, or the own phase is not 2.
        if (!m_CoopForceSortieCountDownInfo.is_running || SVO.battle_coop_party == null || SVO.battle_coop_party.player == null || SVO.battle_coop_party.player.phase != 2)
        {
            if (!m_CoopSortieLimitCtrl.IsClose())
            {
                m_CoopSortieLimitCtrl.Close();
            }
        }
        if (SVO.battle_coop_party == null || !SA.m_PhotonNetworkCtrl.SuccessConnectRoom)
        {
            return;
        }
        if (m_CoopForceSortieCountDownInfo.is_running)
        {
            // 非表示なら表示する
            if (SVO.battle_coop_party.player.phase == 2 && !m_CoopSortieLimitCtrl.IsOpen())
            {
                // The panel opens only in phase 2, but the remaining time is updated in any phase
                // while the countdown runs.
                m_CoopSortieLimitCtrl.Open();
            }
            UpdateForceSortieTime();
        }

        if (SVO.battle_coop_party.is_update_party_info)
        {
            // かなり複雑だが、不具合を生まないようにするには、m_CoopForceSortieCountDownInfo.is_runningがtrueの場合と、falseの場合の、それぞれの状況において、結果としてどういうふうに遷移するかを把握し、調整する必要あり、たとえば、is_updateパラメータをm_QuestPartyGroupCtrlへ送るのも手
            if (m_QuestPartyGroupCtrl.UpdateCoopPartyUI(m_CoopForceSortieCountDownInfo.is_running))
            {
                SVO.battle_coop_party.is_update_party_info = false;
                if (SVO.battle_coop_party.is_entry_sub_player)
                {
                    // With isReset true the exit time moves to 60 seconds from now without
                    // changing is_running, so a new sub player restarts the window.
                    StartCoopForceSortieCountDown(true);
                    SVO.battle_coop_party.is_entry_sub_player = false;
                }
                else
                {
                    // flg stays true only when neither the host nor any sub player is in phase 3.
                    // In that case the countdown is reset, the panel is closed and the UI is drawn
                    // again with is_running false.
                    bool flg = true;
                    if (SVO.battle_coop_party.player.phase == 3)
                    {
                        flg = false;
                    }
                    for (int i = 0; i < SVO.battle_coop_party.sub_players.Count; i++)
                    {
                        if (SVO.battle_coop_party.sub_players[i].phase == 3)
                        {
                            flg = false;
                        }
                    }
                    if (flg)
                    {
                        ResetCoopForceSortieCountDownInfo();
                        if (!m_CoopSortieLimitCtrl.IsClose())
                        {
                            m_CoopSortieLimitCtrl.Close();
                        }

                        m_QuestPartyGroupCtrl.UpdateCoopPartyUI(m_CoopForceSortieCountDownInfo.is_running);
                    }
                }
            }
        }
    }

    /// <summary>強制出撃のカウントダウン管理<summary>
    private void UpdateForceSortieTime()
    {
        // The remaining time is measured against server time. For example, 45.7 seconds left
        // becomes 45 after the int cast below.
        double remaining = (this.m_CoopForceSortieCountDownInfo.exit_time - TimeUtil.GetNowDateTimeForSv()).TotalSeconds;
        if (remaining <= 0)
        {
            // When time runs out the value is clamped to 0 and is_running is cleared before the
            // forced sortie. Because updates happen only while is_running is set, the forced
            // sortie fires once.
            remaining = 0;
            m_CoopForceSortieCountDownInfo.is_running = false;
            ForceSortieFinishCoopQuestBattleCallback();
        }
        m_CoopForceSortieCountDownInfo.remaining_time = (int)remaining;
        // The UI is pushed only when the whole second changes. After a reset remaining_old is -1,
        // so the first value of 60 is always pushed.
        if (m_CoopForceSortieCountDownInfo.remaining_old != m_CoopForceSortieCountDownInfo.remaining_time)
        {
            m_QuestPartyGroupCtrl.SetForcedSortieTime(this.m_CoopForceSortieCountDownInfo.remaining_time);
            if (m_CoopForceSortieCountDownInfo.is_running)
            {
                m_CoopSortieLimitCtrl.UpdateTimeText(this.m_CoopForceSortieCountDownInfo.remaining_time);
            }
        }
        this.m_CoopForceSortieCountDownInfo.remaining_old = m_CoopForceSortieCountDownInfo.remaining_time;
    }

    /// <summary>強制出撃時の演出コールバック</summary>
    private void ForceSortieFinishCoopQuestBattleCallback()
    {
        m_BaseDebug.Log("強制出撃実行");
        // A player already in phase 3 is left alone.
        if (SVO.battle_coop_party.player.phase == 3)
        {
            return;
        }
        if (m_QuestInfoDialogCtrl.IsOpen())
        {
            m_QuestInfoDialogCtrl.Close();
        }
        if (SA.m_CommonMenuCtrl.IsOpen())
        {
            // The close callback is cleared before the menu closes, so its handler does not run
            // during the forced sortie.
            SA.m_CommonMenuCtrl.SetCallbackClose(null);
            SA.m_CommonMenuCtrl.CloseRq();
        }
        // The click lock is released so that the forced sortie can go ahead even while another tap
        // is being handled.
        m_ClickLock = false;
        CoopSortieChange(COOP_SORTIE.GO_FORCE);
    }

    /// <summary>ロビーパーティごとのフェイズ情報を更新</summary>
    private void UpdateCoopPartyMemberPhase()
    {
        // 前提条件
        if (SVO.battle_coop_party == null || !SA.m_PhotonNetworkCtrl.SuccessConnectRoom)
        {
            return;
        }
        // This becomes true when any slot newly reaches phase 3 in this call, not only when every
        // slot does.
        bool isAllReady = false;
        // ホスト側情報の格納
        if (m_CoopPartyPhaseList[0] != 3 && SVO.battle_coop_party.player.phase == 3)
        {
            m_CoopPartyPhaseList[0] = SVO.battle_coop_party.player.phase;
            isAllReady = true; // isReadyフラグ用
        }

        int subPlayersCount = SVO.battle_coop_party.sub_players.Count;
        // サブプレイヤー側情報の格納
        for (int i = 0; i < 2; i++)
        {
            // There are always two sub slots. A slot beyond the current sub player count is set to
            // 0, so a member who left cannot count as ready. For example, with 1 sub player slot 2
            // is zeroed.
            int memberListIndex = i + 1;
            // ルーム内にメンバーが居なければスルー
            if (memberListIndex > subPlayersCount)
            {
                // これ大切！！
                m_CoopPartyPhaseList[memberListIndex] = 0;
                continue;
            }
            if (m_CoopPartyPhaseList[memberListIndex] != 3 && SVO.battle_coop_party.sub_players[i].phase == 3)
            {
                m_CoopPartyPhaseList[memberListIndex] = SVO.battle_coop_party.sub_players[i].phase;
                isAllReady = true; // isReadyフラグ用
            }
        }
        // 記録が変わらなければ更に処理を進める必要はない
        if (!isAllReady)
        {
            return;
        }
        // 規定メンバー人数分、全員準備完了フラグ
        bool isMatchingReadyAll = true;
        // チャレンジ参加可能メンバー人数分チェック
        for (int i = 0; i < SVO.battle_coop_party.PlayerNum; i++)
        {
            // Only the first PlayerNum slots are checked. For example, PlayerNum 2 with [3,3,0]
            // counts as all ready.
            if (m_CoopPartyPhaseList[i] != 3)
            {
                isMatchingReadyAll = false;
                break;
            }
        }
        // This runs every time another member becomes ready, so each new ready restarts the
        // 60-second window.
        ForceSortieStartCoopQuestBattleCallback(isMatchingReadyAll);
    }

    /// <summary>Coopクエスト時の強制出撃開始演出コールバック</summary>
    /// <param name="isMatchingReadyAll">マッチング参加メンバー全員が出撃可能か否かフラグ</param>
    private void ForceSortieStartCoopQuestBattleCallback(bool isMatchingReadyAll)
    {
        m_BaseDebug.Log("強制出撃要請あり");
        // 強制出撃カウントダウン開始初期化
        StartCoopForceSortieCountDown(false);
        // 強制出撃表示パネル開始
        m_QuestPartyGroupCtrl.SetForcedSortieTimeTextActive();
        // When everyone is ready the countdown is stopped right after starting: the exit time is
        // set, but nothing ticks it.
        if (isMatchingReadyAll)
        {
            m_CoopForceSortieCountDownInfo.is_running = false;
        }
    }

    /// <summary>Coopクエスト時の強制出撃のカウントダウンがOFFのときに初期化</summary>
    private void ResetCoopForceSortieCountDownInfo()
    {
        m_CoopForceSortieCountDownInfo.is_running = false;
        // The exit time goes back to the default DateTime value.
        m_CoopForceSortieCountDownInfo.exit_time = new DateTime();
        m_CoopForceSortieCountDownInfo.remaining_time = 0;
        m_CoopForceSortieCountDownInfo.remaining_old = -1; // -1を監視しないためここで-1
    }

    /// <summary>Coopクエスト時の強制出撃のカウントダウン開始</summary>
    private void StartCoopForceSortieCountDown(bool isReset = false)
    {
        // With isReset true only the time values are refreshed, and is_running keeps its current
        // value.
        if (!isReset)
        {
            m_CoopForceSortieCountDownInfo.is_running = true;
        }
        // The window is 60 seconds from current server time, and remaining_time starts at 60 to
        // match.
        m_CoopForceSortieCountDownInfo.exit_time = TimeUtil.GetNowDateTimeForSv().AddSeconds(60);
        m_CoopForceSortieCountDownInfo.remaining_time = 60;
        m_CoopForceSortieCountDownInfo.remaining_old = -1; // -1を監視しないためここで-1
    }

    private void ResetCoopPartyGroupParam()
    {
        ResetCoopForceSortieCountDownInfo();
        m_CoopPartyPhaseList = null;
        // The list is rebuilt as three zeros, one for the host and one for each of the two sub
        // slots.
        m_CoopPartyPhaseList = new List<int>() { 0, 0, 0 };
        m_QuestPartyGroupCtrl.ResetCoopParam();
        // フラグを保持していれば引き継ぐ、初期値はtrue
        m_QuestEventCommonInfoCtrl.ChangeJoinRoomToOtherMutualFollowButtonImage(m_IsJoinRoomToOtherMutualFollow);
    }

    private void QuestStartAPICallSuccess()
    {
        // A scenario-only battle that has a Before main scenario opens the adventure part and
        // returns without CLOSE_INIT. Every other case ends in CLOSE_INIT.
        if (SVO.battle_quest.m_battle_quest_mast_VO.battle_type == OutGameConst.BATTLE_TYPE_ONLY_SCENARIO)
        {
            if (AdventureConst.mfIsExistMainScenario(SVO.battle_quest.m_battle_quest_mast_VO, AdventureConst.enBattleScenario.Before))
            {
                SA.m_ChangeViewLoadingCtrl.OpenRq(null);
                ModeChange(MODE.ADVENTURE_PART_INIT);
                return;
            }
        }
        else
        {
            // The voice plays only after the battle tutorial category is finished.
            if (SVO.user_data.IsFinishedTutorial(TutorialManager.CATEGORY.BATTLE))
            {
                // チュートリアル中で無ければ再生します
                SA.m_SoundManagerCtrl.PlayVoice("v0601", 1.0f, 1.0f);
            }
        }
        this.ModeChange(MODE.CLOSE_INIT);
    }

    private void SetPhotonErrorSetting()
    {
        m_SelectChapterCategoryId = 0;
        // The category is cleared; a part number of 0 becomes 1, and any other value is kept.
        if (m_SelectPartNo == 0)
        {
            m_SelectPartNo = 1;
        }
    }

    /// <summary>
    /// 装備画面への遷移ボタンが選択された時に呼び出されます
    /// </summary>
    /// <param name="index">選択された編成キャラのインデックス</param>
    private void OnChangeEquipButtonClickCallback(int index)
    {
        // The click lock is checked but not set, and indexes other than 0 to 2 are ignored.
        if (m_ClickLock)
        {
            return;
        }
        switch (index)
        {
            case 0:
                OnClickGotoLeaderCharaInfoEquip();
                break;
            case 1:
                OnClickGotoSub1CharaInfoEquip();
                break;
            case 2:
                OnClickGotoSub2CharaInfoEquip();
                break;
        }
    }
    private void OnCharaSelectClickCallback(int index)
    {
        if (m_ClickLock) { return; }
        m_ClickLock = true;
        // The int index is cast to PARTY_INDEX and kept, so that
        // OnContinualBattleRoomCharaListRemoveButtonClickCallback clears the same slot later.
        m_ChangePartyCharaIndex = (ContinualBattleRoomVO.PARTY_INDEX)index;
        switch (m_ChangePartyCharaIndex)
        {
            case ContinualBattleRoomVO.PARTY_INDEX.LEADER:
                // The leader passes an empty id, while the sub slots pass their current chara id
                // to the list.
                m_SortableCharaListCtrl.SetSelectedCharaId(string.Empty);
                break;
            case ContinualBattleRoomVO.PARTY_INDEX.SUB1:
                m_SortableCharaListCtrl.SetSelectedCharaId(m_ContinualBattleRoomPartyVO.sub1_chara_id);
                break;
            case ContinualBattleRoomVO.PARTY_INDEX.SUB2:
                m_SortableCharaListCtrl.SetSelectedCharaId(m_ContinualBattleRoomPartyVO.sub2_chara_id);
                break;
        }
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
        // Tells the party close flow which mode to enter once its close has finished.
        m_ChangeModeFromContinualBattleRoomPartyClose = MODE.CONTINUAL_BATTLE_ROOM_CHARA_LIST_OPEN_INIT;
        this.ModeChange(MODE.QUEST_CONTINUAL_BATTLE_ROOM_PARTY_CLOSE_INIT);
    }

    /// <summary>出撃履歴パーツの地域ボタンが選択された時に呼ばれます</summary>
    /// <param name="index">選択地域のインデックス</param>
    private void OnSortieHistoryAreaButtonClickCallback(int index)
    {
        // The same index drives both the button sprite and the area shown.
        m_SortieHistoryDialogCtrl.ChangeAreaButtonSprite(index);
        m_SortieHistoryDialogCtrl.ChangeViewArea(index);
    }

    /// <summary>選択した探索がオールクリア済みかを調べて返す</summary>
    /// <param name="eventID">選択された探索ID</param>
    private bool IsAllClearSelectQuestFromEvent(string eventID)
    {
        // Returns false for a null or empty id and for an id with no matching entry in
        // event_chapters.
        if (eventID.IsNullOrNullStringOrEmpty())
        {
            return false;
        }
        EventChapterListVO eventChapter = SVO.event_chapters.Find(x => x.event_id == eventID);
        if (eventChapter == null)
        {
            return false;
        }
        return eventChapter.IsAllQuestClear();
    }

    /// <summary>
    /// 選択した探索をプレイヤーが見たかを調べて返します
    /// </summary>
    /// <returns>見たフラグ</returns>
    /// <param name="eventID">選択された探索ID</param>
    private bool IsViewedContinualBattleRoomAllClearDialog(string eventID)
    {
        if (eventID.IsNullOrNullStringOrEmpty())
        {
            return false;
        }
        // The viewed IDs are stored in PlayerPrefs as one comma-separated string, and Contains
        // needs an exact match.
        string[] viewEventIDs = PlayerPrefs.GetString(OutGameConst.key_ViewContinualBattleRoomAllClearDialog, string.Empty).Split(new char[] { ',' });
        return viewEventIDs.Contains(eventID);
    }

    private void ShowContinualBattleRoomAllClearDialog()
    {
        SA.m_CommonDialogCtrl.OpenRq(
        CommonDialogCtrl.TYPE_SMALL,
        text_mast_Proxy.Get_string("CONTINUAL_BATTLE_ROOM_ALL_CLEAR_DIALOG_TITLE"),
        text_mast_Proxy.Get_string("CONTINUAL_BATTLE_ROOM_ALL_CLEAR_DIALOG_MESSAGE"),
        false,
        string.Empty,
        null,
        true,
        text_mast_Proxy.Get_string("TEXT_OK"),
        () => {
            // Splitting an empty string gives one empty element, which is why the first element is
            // tested for an empty value.
            string[] viewEventIDs = PlayerPrefs.GetString(OutGameConst.key_ViewContinualBattleRoomAllClearDialog, string.Empty).Split(new char[] { ',' });
            string saveEventIDs = string.Empty;
            // On the first save the current ID is stored only if its event still exists in
            // event_chapters.
            if (viewEventIDs[0].IsNullOrNullStringOrEmpty() && SVO.event_chapters.Exists(x => x.event_id == m_SelectQuestListVO.event_id))
            {
                saveEventIDs = m_SelectQuestListVO.event_id;
            }
            else
            {
                // Every stored ID still found in event_chapters is kept, and the current ID is
                // added when it is not stored yet.
                for (int i = 0; i < viewEventIDs.Length;  i++)
                {
                    if (SVO.event_chapters.Exists(x => x.event_id == viewEventIDs[i]))
                    {
                        // Stored IDs whose events are gone are dropped here. For example, stored
                        // "a,b" with b gone and current c gives "a,c".
                        saveEventIDs = saveEventIDs.IsNullOrNullStringOrEmpty() ? viewEventIDs[i] : saveEventIDs + "," + viewEventIDs[i];
                    }
                }
                if (!viewEventIDs.Contains(m_SelectQuestListVO.event_id) && SVO.event_chapters.Exists(x => x.event_id == m_SelectQuestListVO.event_id))
                {
                    saveEventIDs = saveEventIDs.IsNullOrNullStringOrEmpty() ? m_SelectQuestListVO.event_id : saveEventIDs + "," + m_SelectQuestListVO.event_id;
                }
            }
            PlayerPrefs.SetString(OutGameConst.key_ViewContinualBattleRoomAllClearDialog, saveEventIDs);
            SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);
            SA.m_CommonDialogCtrl.CloseRq();
        });
        // Rich text is enabled after OpenRq, for the dialog that was just opened.
        SA.m_CommonDialogCtrl.EnableMessageRichText(true);
    }

    private void OnContinualBattleRoomUnlockFinishCallback()
    {
        // Set when the unlock effect reports that it has finished; nothing else changes here.
        m_IsFinishedContinualBattleRoomUnlock = true;
    }

    /// <summary>Coopクエストで一回のレディに対してのユーザー情報<summary>
    public class CoopReadyCheck
    {
        /// <summary>ユーザーID</summary>
        public long user_id { get; set; }
        /// <summary>準備完了要請の有無</summary>
        public bool is_ready { get; set; }
    }

    /// <summary>Coopクエストで強制出撃のクラス「コールバックは大事な情報が得られないため遷移時の同期用」<summary>
    public class CoopForceSortieCountDownInfo
    {
        /// <summary>強制出撃時刻の管理フラグ</summary>
        public bool is_running;
        /// <summary>強制出撃時刻</summary>
        public DateTime exit_time;
        /// <summary>強制出撃の残り時間</summary>
        public int remaining_time;
        /// <summary>強制出撃の残り時間・前回</summary>
        public int remaining_old;
    }

    /// <summary>
    /// Coopクエストの出撃モード
    /// </summary>
    public enum COOP_SORTIE
    {
        /// <summary>
        /// NONE is 0, the default value of this enum.
        /// </summary>
        NONE,
        /// <summary>通常出撃</summary>
        GO_NORMAL,
        /// <summary>強制出撃</summary>
        GO_FORCE,
    }
}
