/*
 * Runs the co-op lobby and room screen as a per-frame state machine over MODE. Run creates fresh
 * shared party data in SVO and enters START. Update then loads the lobby and room views and waits
 * for them, the header and the BGM before showing the lobby. Each *_INIT state issues one request
 * for a single frame and moves to its *_LOOP, which polls PhotonNetworkCtrl flags every frame.
 * Button and Photon callbacks drive the remaining transitions, and m_ClickLock blocks input while
 * a request is pending. The end states MOVE_COOP_BATTLE, MOVE_MYPAGE and CLOSE are what IsFinish
 * reports, and they decide what OnDestroy releases.
 */
using UnityEngine;
using UnityEngine.UI;

public class SQ_CoopCtrl : MonoBehaviour
{
    /// <summary>
    /// Checked by name in LOAD_LOOP, so a track already playing under this name is not restarted.
    /// </summary>
    private static readonly string BGM_NAME = "bgm003001";

    /// <summary>
    /// Most states come in INIT/LOOP pairs: INIT runs for one frame to start work, then LOOP waits
    /// on it. Update does nothing in the last three.
    /// </summary>
    public enum MODE
    {
        NONE,
        START,
        LOAD_INIT,
        LOAD_LOOP,
        LOBBY_INIT,
        LOBBY_LOOP,
        CREATE_ROOM_INIT,
        CREATE_ROOM_LOOP,
        JOIN_ROOM_INIT,
        JOIN_ROOM_LOOP,
        JOIN_ROOM_RANDOM_INIT,
        JOIN_ROOM_RANDOM_LOOP,
        BATTLE_READY_WAIT_INIT,
        BATTLE_READY_WAIT_LOOP,
        BATTLE_START_WAIT_INIT,
        BATTLE_START_WAIT_LOOP,
        LEAVE_ROOM_INIT,
        LEAVE_ROOM_LOOP,
        MOVE_COOP_BATTLE,
        MOVE_MYPAGE,
        CLOSE,
    }

    [SerializeField]
    public MODE m_Mode = MODE.NONE;

    [SerializeField]
    private Transform m_UILayer;

    /// <summary>
    /// Both views are assigned inside the asynchronous load callbacks, so they stay null until
    /// those callbacks run, and LOAD_LOOP waits for both.
    /// </summary>
    private CoopLobbyCtrl m_LobbyCtrl = null;
    private CoopRoomCtrl m_RoomCtrl = null;

    private BaseDebug m_BaseDebug = new BaseDebug();

    /// <summary>
    /// While true, every button handler except OnLeaveRoomButton returns at once. It is set on
    /// START, on each room request and on close. It is cleared when the lobby appears, when a room
    /// request fails and when a room is joined.
    /// </summary>
    private bool m_ClickLock = false;

    /// <summary>
    /// Destroys both views and nulls the references, so calling it again does nothing to them. It
    /// runs on START (a rerun) and on destroy.
    /// </summary>
    void AllDestroyGameObjectAndCtrl()
    {
        if (m_LobbyCtrl != null)
        {
            Destroy(m_LobbyCtrl.gameObject);
            m_LobbyCtrl = null;
        }

        if (m_RoomCtrl != null)
        {
            Destroy(m_RoomCtrl.gameObject);
            m_RoomCtrl = null;
        }

        // SQの遷移に伴い、Instatiate系のインスタンスは破棄する。
        // ロビーapと出撃apでは、以下用途で入れていたインスタンスが分かれているため、条件をつけてる。
        if (IsFinish() && m_Mode != MODE.MOVE_COOP_BATTLE)
        {
            // デバック用途で入れていたインスタンスを破棄する。
            if (SA.m_BattleDebugParam != null)
            {
                Destroy(SA.m_BattleDebugParam.gameObject);
                SA.m_BattleDebugParam = null;
            }

            // メモリ解放に伴い、グローバル化していたインスタンスを破棄する。
            if (SVO.battle_coop_party != null) SVO.battle_coop_party = null;
        }
    }

    void OnDestroy()
    {
        // By this point m_Mode is already final, so the IsFinish check inside decides whether the
        // debug parameters and the co-op party are released or left for the battle scene.
        AllDestroyGameObjectAndCtrl();
    }

    // Use this for initialization
    void Awake()
    {
        m_BaseDebug.on = true;
    }

    // Use this for initialization
    void Start()
    {
        // Starts the sequence once the object is live. Run can be called again later to restart
        // from a fresh party.
        Run();
    }

    /// <summary>
    /// モードを変更する。
    /// </summary>
    public void ModeChange(MODE mode)
    {
        // The log prints the old mode first and the new mode second.
        m_BaseDebug.Log(string.Format("{0}>ModeChange {1} <= {2}", GetType().Name, m_Mode, mode));
        m_Mode = mode;

        // Mirrors the mode name to the scene manager; the null check lets this component run
        // without one.
        if (SA.m_SQManager != null)
            SA.m_SQManager.SetCurrentSQMode(mode.ToString());
    }

    // Update is called once per frame
    void Update()
    {
        switch (m_Mode)
        {
            case MODE.START:
                m_BaseDebug.Log("COOP開始");
                // Clears views left over from an earlier run before new copies are instantiated.
                AllDestroyGameObjectAndCtrl();
                // Stays locked until the Photon callback in LOBBY_INIT shows the lobby.
                m_ClickLock = true;
                ModeChange(MODE.LOAD_INIT);
                break;

            case MODE.LOAD_INIT:
                m_BaseDebug.Log("COOPロード開始");
                // Both loads are asynchronous and may finish in either order, so this state does
                // not wait. Each callback wires its buttons, parents the view and hides it.
                ResourceUtil.LoadUIPrefab("Coop/CoopLobbyPrefab", (prefab) =>
                {
                    m_LobbyCtrl = Instantiate(prefab).GetComponent<CoopLobbyCtrl>();
                    m_LobbyCtrl.m_CreateRoomButton.SetOnPointerClickCallback(OnCreateRoomButton);
                    m_LobbyCtrl.m_JoinRoomButton.SetOnPointerClickCallback(OnJoinRoomButton);
                    m_LobbyCtrl.m_JoinRandomRoomButton.SetOnPointerClickCallback(OnJoinRoomRandomButton);
                    m_LobbyCtrl.m_SelectStage.SetOnPointerClickCallback(OnSelectStageButton);
                    // Passing false keeps the prefab's local layout instead of its world position.
                    m_LobbyCtrl.transform.SetParent(m_UILayer, false);
                    m_LobbyCtrl.gameObject.SetActive(false);
                });

                ResourceUtil.LoadUIPrefab("Coop/CoopRoomPrefab", (prefab) =>
                {
                    m_RoomCtrl = Instantiate(prefab).GetComponent<CoopRoomCtrl>();
                    m_RoomCtrl.m_StartBattleButton.SetOnPointerClickCallback(OnStartBattleButton);
                    m_RoomCtrl.m_ReadyButton.SetOnPointerClickCallback(OnReadyButton);
                    m_RoomCtrl.m_LeaveRoomButton.SetOnPointerClickCallback(OnLeaveRoomButton);
                    m_RoomCtrl.transform.SetParent(m_UILayer, false);
                    m_RoomCtrl.gameObject.SetActive(false);
                });

                // The loading overlay close is requested right away, without waiting for the
                // prefabs.
                SA.m_ChangeViewLoadingCtrl.CloseRq();
                ModeChange(MODE.LOAD_LOOP);
                break;

            case MODE.LOAD_LOOP:
                // 機能ビュー生成完了チェック
                if (m_LobbyCtrl == null) break;
                // Each check breaks and retries next frame; the lobby opens only after both views,
                // the header and the sound manager are ready.
                if (m_RoomCtrl == null) break;

                // ヘッダー生成完了チェック
                if (!SA.m_HeaderCtrl.IsOpen()) break;

                // 読み込み中ならBGM再生しない。再生中であれば切り替えない。
                if (SA.m_SoundManagerCtrl.m_IsLoading) break;
                // Reached only once the sound manager has finished loading, so BGM is never
                // requested mid-load.
                if (!SA.m_SoundManagerCtrl.IsPlayBGMbyName(BGM_NAME))
                    SA.m_SoundManagerCtrl.PlayBGM(BGM_NAME);

                ModeChange(MODE.LOBBY_INIT);
                break;

            case MODE.LOBBY_INIT:
                m_BaseDebug.Log("COOPロビー開始");
                SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("COOP_TITLE_LOBBY"));
                SVO.battle_coop_party.RemoveSubPlayerInfo(); // ルーム昇格を考慮して、サブプレイヤー情報だけは削除しておく。
                // The callback runs once the network controller is ready. It publishes the
                // player's properties, sends any later disconnect back to MOVE_MYPAGE, then shows
                // and unlocks the lobby. The mode moves to LOBBY_LOOP before that, so buttons stay
                // locked until the callback runs.
                SA.m_PhotonNetworkCtrl.Run(() =>
                {
                    SA.m_PhotonNetworkCtrl.SetPlayerCustomProperties(SVO.battle_coop_party.MakeMyPlayerProperties());
                    SA.m_PhotonNetworkCtrl.SetOnDisconnectCallback(() =>
                    {
                        ModeChange(MODE.MOVE_MYPAGE);
                    });

                    m_LobbyCtrl.gameObject.SetActive(true);
                    m_ClickLock = false;
                });

                ModeChange(MODE.LOBBY_LOOP);
                break;

            case MODE.LOBBY_LOOP:
                // 主にボタンイベントで処理をしている。
                break;


            case MODE.CREATE_ROOM_INIT:
                m_BaseDebug.Log("COOPルーム作成");
                // The room name comes from the lobby view's input.
                SA.m_PhotonNetworkCtrl.CreateRoom(m_LobbyCtrl.m_RoomName);
                ModeChange(MODE.CREATE_ROOM_LOOP);
                break;

            case MODE.CREATE_ROOM_LOOP:
                // A failed request unlocks the buttons and returns to the lobby, where the user
                // can try again.
                if (SA.m_PhotonNetworkCtrl.FailedConnectRoom)
                {
                    m_ClickLock = false;
                    ModeChange(MODE.LOBBY_LOOP);
                }

                if (!SA.m_PhotonNetworkCtrl.SuccessConnectRoom) break;
                // Waits until Photon's list has one more entry than the known sub-players, meaning
                // each other player's info has arrived. For example, with 2 sub-players it
                // proceeds only when playerList.Length is 3.
                if (PhotonNetwork.playerList.Length != SVO.battle_coop_party.sub_players.Count + 1) break;
                // The creator enters as master client and goes straight to the start-wait state,
                // where the start button is handled.
                OnJoinedRoomInit(true);
                ModeChange(MODE.BATTLE_START_WAIT_INIT);  // ルーム画面へ
                break;


            case MODE.JOIN_ROOM_INIT:
                m_BaseDebug.Log("COOPルーム参加");
                SA.m_PhotonNetworkCtrl.JoinRoom(m_LobbyCtrl.m_RoomName);
                ModeChange(MODE.JOIN_ROOM_LOOP);
                break;

            case MODE.JOIN_ROOM_LOOP:
                if (SA.m_PhotonNetworkCtrl.FailedConnectRoom)
                {
                    m_ClickLock = false;
                    ModeChange(MODE.LOBBY_LOOP);
                }

                if (!SA.m_PhotonNetworkCtrl.SuccessConnectRoom) break;
                if (PhotonNetwork.playerList.Length != SVO.battle_coop_party.sub_players.Count + 1) break;
                // Joiners enter as non-master and must press Ready before reaching the start-wait
                // state.
                OnJoinedRoomInit(false);    // サブ終了後ルーム画面へ
                ModeChange(MODE.BATTLE_READY_WAIT_LOOP);
                break;

            case MODE.JOIN_ROOM_RANDOM_INIT:
                m_BaseDebug.Log("COOPルームランダム参加");
                SA.m_PhotonNetworkCtrl.JoinRandomRoom();
                ModeChange(MODE.JOIN_ROOM_RANDOM_LOOP);
                break;

            case MODE.JOIN_ROOM_RANDOM_LOOP:
                if (SA.m_PhotonNetworkCtrl.FailedConnectRoom)
                {
                    m_ClickLock = false;
                    ModeChange(MODE.LOBBY_LOOP);
                }

                if (!SA.m_PhotonNetworkCtrl.SuccessConnectRoom) break;
                if (PhotonNetwork.playerList.Length != SVO.battle_coop_party.sub_players.Count + 1) break;
                OnJoinedRoomInit(false);    // サブ終了後ルーム画面へ
                ModeChange(MODE.BATTLE_READY_WAIT_LOOP);
                break;


            case MODE.BATTLE_READY_WAIT_LOOP:
                // Ready待ち。ボタンイベントで処理をしている。
                break;


            // Reached after creating a room, after pressing Ready, or when this client becomes
            // master.
            case MODE.BATTLE_START_WAIT_INIT:
                m_BaseDebug.Log("COOP出撃待機");
                ModeChange(MODE.BATTLE_START_WAIT_LOOP);
                break;

            case MODE.BATTLE_START_WAIT_LOOP:
                // 出撃合図待ち。ボタンイベントで処理をしている。
                break;



            case MODE.LEAVE_ROOM_INIT:
                m_BaseDebug.Log("COOPルーム退出");
                // The leave is requested and the views are swapped in the same frame, without
                // waiting for confirmation.
                SA.m_PhotonNetworkCtrl.LeaveRoom();

                // 画面遷移
                m_RoomCtrl.gameObject.SetActive(false);
                m_LobbyCtrl.gameObject.SetActive(true);

                // ルーム固有のデータを削除する
                SVO.battle_coop_party.RemoveSubPlayerInfo();
                // Resets the phase so that a later join starts again from the default matching
                // phase.
                SVO.battle_coop_party.player.phase = CoopPlayerVO.PHASE_MATCHING_DEFAULT;

                ModeChange(MODE.LEAVE_ROOM_LOOP);
                break;

            case MODE.LEAVE_ROOM_LOOP:
                // m_ClickLock is untouched here; joining cleared it, so lobby buttons respond at
                // once.
                ModeChange(MODE.LOBBY_LOOP);
                break;


            // Idle here because GoToBattle has already requested the battle scene load.
            case MODE.MOVE_COOP_BATTLE:  // 出撃準備
                break;

            case MODE.MOVE_MYPAGE: // マイページへ戻る準備
                break;


            case MODE.CLOSE:  // 終了
                break;
        }
    }

    /// <summary>
    /// ルーム画面へ移動する前に自分のプロパティ情報を設定
    /// </summary>
    void OnJoinedRoomInit(bool isMasterClient)
    {
        // Unlocks input for the room view.
        m_ClickLock = false;
        SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("COOP_TITLE_ROOM"));

        // マスタークライアント切り替えるとthisがnullになることがあるためこのインスタンスのデリゲートは上書きしない
        SA.m_PhotonNetworkCtrl.SetSwitchedMasterClientCallback(OnSwitchedMasterClient);

        //出撃用コールバック追加
        SA.m_PhotonNetworkCtrl.SetStartBattleSequenceCallback(() => { GoToBattle(); SA.m_PhotonNetworkCtrl.SetOnDisconnectCallback(null); });

        // 画面遷移
        m_RoomCtrl.Init(isMasterClient);
        // The room view is shown before the lobby is hidden, in the same frame.
        m_RoomCtrl.gameObject.SetActive(true);
        m_LobbyCtrl.gameObject.SetActive(false);

        // ルーム名を更新する
        m_RoomCtrl.SetRoomName(PhotonNetwork.room.Name);

        // プレイヤー名と使用キャラ名を更新する
        m_RoomCtrl.SetUserName(PhotonNetwork.player.NickName);

        // フェイズをNONEからROOMへ変更する
        SVO.battle_coop_party.player.phase = CoopPlayerVO.PHASE_MATCHING_IN_ROOM;
        // Publishes the in-room phase first, then the index below, each as its own custom-property
        // update.
        PhotonNetwork.player.SetCustomProperties(SVO.battle_coop_party.MakePlayerPhaseHash());

        // サブプレイヤー数+1をプログレスに使用しているため、最後のサブプレイヤーの次になるようにインデックスを更新する
        SVO.battle_coop_party.player.index = SVO.battle_coop_party.sub_players.Count + 1;
        // With 2 sub-players already present, the local player's index becomes 3.
        PhotonNetwork.player.SetCustomProperties(SVO.battle_coop_party.MakePlayerIndexHash());

        // 全員に知らせる
        SA.m_PhotonNetworkCtrl.SetJoinPlayerPropertyEverywhere();

        // 自分の基本情報を保存する。
        SVO.battle_coop_party.player.photon_player_id = PhotonNetwork.player.ID;
        // Recorded locally for later reads; OnSwitchedMasterClient overwrites it if mastership
        // moves.
        SVO.battle_coop_party.player.master_client = isMasterClient;

        // フォトンネットワークで使用するオブジェクトを生成する。
        SA.m_PhotonNetworkCtrl.CreateCoopPlayerCoreObject();

        // 更新された最新のプレイヤーリストを文字列にまとめる
        string playerStr = string.Empty;
        // Walks the party's player list, reading each player's index, name, character name and
        // level.
        var playerList = SVO.battle_coop_party.PlayerList;
        for (int i = 0; i < playerList.Count; ++i)
        {
            playerStr += "\n" + playerList[i].index + ". " + playerList[i].user_name + " : " + playerList[i].chara.m_chara_mast_VO.chara_name
                + " LV." + playerList[i].chara.level.ToString();
        }
    }

    // ボタンイベント
    public void OnCreateRoomButton()
    {
        // Acts only in LOBBY_LOOP. Locking before the mode change makes a second click return
        // early instead of sending a second request.
        if (m_ClickLock) return;

        if (m_Mode == MODE.LOBBY_LOOP)
        {
            m_ClickLock = true;
            ModeChange(MODE.CREATE_ROOM_INIT);
        }
    }

    // ボタンイベント
    public void OnJoinRoomButton()
    {
        if (m_ClickLock) return;

        if (m_Mode == MODE.LOBBY_LOOP)
        {
            m_ClickLock = true;
            ModeChange(MODE.JOIN_ROOM_INIT);
        }
    }

    // ボタンイベント
    public void OnJoinRoomRandomButton()
    {
        if (m_ClickLock) return;

        if (m_Mode == MODE.LOBBY_LOOP)
        {
            m_ClickLock = true;
            ModeChange(MODE.JOIN_ROOM_RANDOM_INIT);
        }
    }

    // ボタンイベント
    public void OnSelectStageButton()
    {
        if (m_ClickLock) return;

    }

    // ボタンイベント
    public void OnStartBattleButton()
    {
        if (m_ClickLock) return;

        // Only the start-wait state responds; the ready-wait state ignores this button.
        if (m_Mode == MODE.BATTLE_START_WAIT_LOOP)
        {
            // 参加はしているが、Readyしていない人がいるかチェック
            for (int i = 0; i < SVO.battle_coop_party.sub_players.Count; ++i)
            {
                // A sub-player below the READY phase has joined but not pressed Ready. The first
                // such player found opens a confirmation and returns, leaving the start to the
                // dialog.
                if (SVO.battle_coop_party.sub_players[i].phase < CoopPlayerVO.PHASE_MATCHING_READY)
                {
                    // The first button just closes the dialog, the middle button is disabled, and
                    // the third sends the start signal to everyone and goes to battle anyway.
                    SA.m_CommonDialogCtrl.OpenRq(
                        11, text_mast_Proxy.Get_string("COOP_START_DIALOG_TITLE"), text_mast_Proxy.Get_string("COOP_START_DIALOG_TEXT"), true,
                        text_mast_Proxy.Get_string("COOP_START_DIALOG_BUTTON1"), () =>
                        {
                            SA.m_CommonDialogCtrl.CloseRq();
                        },
                        false, string.Empty, () =>
                        {
                        },
                        true, text_mast_Proxy.Get_string("COOP_START_DIALOG_BUTTON2"), () =>
                        {
                            // 全員に出撃の合図を送る。
                            SA.m_PhotonNetworkCtrl.StartBattleSequenceEverywhere();
                            GoToBattle();
                            SA.m_CommonDialogCtrl.CloseRq();
                        },
                        false
                    );

                    return;
                }
            }

            // 全員に出撃の合図を送る。
            SA.m_PhotonNetworkCtrl.StartBattleSequenceEverywhere();
            // When every sub-player is ready, this client signals all players and leaves for
            // battle without asking.
            GoToBattle();            
        }
    }

    // ボタンイベント
    public void OnReadyButton()
    {
        if (m_ClickLock) return;

        if (m_Mode == MODE.BATTLE_READY_WAIT_LOOP)
        {
            // Hiding Ready stops the phase update being sent twice.
            m_RoomCtrl.m_ReadyButton.gameObject.SetActive(false);

            // フェイズをReadyにしてコールバックを呼び出す
            SA.m_PhotonNetworkCtrl.UpdatePlayerPhaseEverywhere(CoopPlayerVO.PHASE_MATCHING_READY);
            // The ready player now waits in the start-wait state; the room view's Init decides
            // whether a start button is offered.
            ModeChange(MODE.BATTLE_START_WAIT_INIT);
        }
    }

    // ボタンイベント
    public void OnReturnButton()
    {
        if (m_ClickLock) return;
        m_ClickLock = true;
        // The lock stays set, since Update does nothing more once MOVE_MYPAGE is reached.
        ModeChange(MODE.MOVE_MYPAGE);
    }

    // コールバック
    public void OnSwitchedMasterClient(bool isMasterClient)
    {
        // Rebuilds the room view with the master layout and moves to the start-wait state, where
        // the start button is accepted.
        m_RoomCtrl.Init(true);
        SVO.battle_coop_party.player.master_client = isMasterClient;
        ModeChange(MODE.BATTLE_START_WAIT_INIT);
    }

    // ボタンイベント
    public void OnLeaveRoomButton()
    {
        // This handler ignores m_ClickLock and acts only while waiting inside a room.
        if (m_Mode == MODE.BATTLE_START_WAIT_LOOP || m_Mode == MODE.BATTLE_READY_WAIT_LOOP)
            ModeChange(MODE.LEAVE_ROOM_INIT);
    }


    public void Run()
    {
        // A new party object on each run discards room data. The solo party and helper are cleared
        // as well.
        SVO.battle_coop_party = new CoopPartyVO();
        SVO.battle_party = null;
        SVO.battle_helper = null;

        ModeChange(MODE.START);
    }

    private void GoToBattle()
    {
        // The mode is set before LoadAsync, so IsFinish is true and a later OnDestroy keeps the
        // debug parameters and the co-op party for the battle scene.
        ModeChange(MODE.MOVE_COOP_BATTLE);

        // 出撃切り替え
        SVO.battle_coop_party.is_update_party_info = false;
        // Requests the battle scene asynchronously. The same path runs from this client's start
        // button and from the remote start callback.
        SA.m_SQManager.LoadAsync(SQManager.SQ.BATTLE);
    }

    public bool IsFinish()
    {
        // True only for the three end states; none of them is left again within this file.
        return m_Mode == MODE.CLOSE || m_Mode == MODE.MOVE_COOP_BATTLE || m_Mode == MODE.MOVE_MYPAGE;
    }

    public void CloseRq()
    {
        // Locks all buttons except leave, and moves to the idle CLOSE state, which lets OnDestroy
        // release the shared instances.
        m_ClickLock = true;
        ModeChange(MODE.CLOSE);
    }
}
