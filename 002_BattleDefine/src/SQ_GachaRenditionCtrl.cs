/*
 * Drives the gacha reveal scene as a frame-by-frame state machine. Update switches on m_Mode: INIT
 * states mostly start work and switch away, and LOOP states poll until an animation, load or
 * dialog reports done. Init supplies the parent SQ_GachaCtrl, the gacha result and the button
 * type. Run then starts the flow, which preloads voices of new characters, prepares
 * GachaRenditionCtrl and walks m_RewardIndex through the rewards one at a time. Button callbacks
 * and CoWaitTime coroutines also change the mode, guarded by m_ClickLock, m_CanSkip and m_IsSkip.
 * New or ranked-up characters branch into dialogs, and after the last reward control passes to
 * GachaRenditionResultCtrl and the finish button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// [ガチャ演出画面]シーンクラス
/// </summary>
public class SQ_GachaRenditionCtrl : BaseSQ
{
    /// <summary>
    /// シーンのモード
    /// </summary>
    public enum MODE
    {
        /// <summary>
        /// States mostly come in INIT/LOOP pairs: the INIT case starts an animation, load or
        /// request and switches to its LOOP, which Update polls each frame until the work reports
        /// done. NONE does nothing until Run sets START.
        /// </summary>
        NONE = 0,

        /// <summary>
        /// Entered from Run; waits for the screen fade before any loading starts.
        /// </summary>
        START,

        /// <summary>
        /// Prepares GachaRenditionCtrl with the distinct rarities in the result; reached only after
        /// all voice preloads finish.
        /// </summary>
        DATA_LOAD_INIT,
        DATA_LOAD_LOOP,

        /// <summary>
        /// Loads voice data for new characters one at a time, tracked by m_SoundDataLoadIndex.
        /// </summary>
        SOUND_DATA_LOAD_INIT,
        SOUND_DATA_LOAD_LOOP,

        /// <summary>
        /// Wires the start and skip buttons, then waits for the 2D fade-out before accepting
        /// clicks.
        /// </summary>
        UI_OPEN_INIT,
        UI_OPEN_LOOP,

        OPEN_RENDITION_INIT,
        OPEN_RENDITION_LOOP,

        /// <summary>
        /// One zoom-in/zoom-out cycle reveals the reward at m_RewardIndex; the cycle repeats
        /// through NEXT_RENDITION for each later reward.
        /// </summary>
        ITEM_SUMMON_ZOOM_IN_INIT,
        ITEM_SUMMON_ZOOM_IN_LOOP,
        ITEM_SUMMON_ZOOM_OUT_INIT,
        ITEM_SUMMON_ZOOM_OUT_LOOP,

        NEXT_RENDITION_INIT,
        NEXT_RENDITION_LOOP,

        NEW_CHARA_ENTRY_INIT,
        NEW_CHARA_ENTRY_LOOP,

        /// <summary>
        /// Shows one banner load error dialog per URL reported by the new character dialog, cycling
        /// through LISTCHECK until none are left.
        /// </summary>
        NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LISTCHECK,
        NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_OPEN,
        NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LOOP,

        NEW_CHARA_ENTRY_WAIT_INIT,
        NEW_CHARA_ENTRY_WAIT_LOOP,

        CHARA_RANK_UP_INIT,
        CHARA_RANK_UP_LOOP,

        CHARA_RANK_UP_WAIT_INIT,
        CHARA_RANK_UP_WAIT_LOOP,

        /// <summary>
        /// Bonus result path, started from the finish button only when the result has bonus
        /// rewards.
        /// </summary>
        CLOSE_RESULT_INIT,
        CLOSE_RESULT_LOOP,

        SET_BONUS_ICON_INIT,
        SET_BONUS_ICON_LOOP,

        OPEN_RESULT_INIT,
        OPEN_RESULT_LOOP,

        CLOSE_INIT,
        CLOSE_LOOP,

        /// <summary>
        /// CLICK_WAIT_INIT releases m_ClickLock; CLICK_WAIT_LOOP does nothing, so it also parks
        /// Update while a coroutine or callback decides the next mode.
        /// </summary>
        CLICK_WAIT_INIT,
        CLICK_WAIT_LOOP,

        // 各種共通
        CLOSE,
        /// <summary>
        /// Counts as closed in IsClose; no code in this class switches to it.
        /// </summary>
        MY_PAGE_LOOP,
        ERROR_DIALOG_LOOP,
        /// <summary>
        /// Set after an application API error; Update has no case for it, so the scene stays here
        /// and IsClose reports closed.
        /// </summary>
        ERROR_FINISH,
    }

    //=========================================================================
    // アニメーション名
    //=========================================================================
    /// <summary>
    /// 魔法陣戻りアニメーション名NR
    /// </summary>
    private static readonly string MAHOJIN_BACK_NR = "mahojin_back_NR";

    /// <summary>
    /// 魔法陣戻りアニメーション名SR
    /// </summary>
    private static readonly string MAHOJIN_BACK_SR = "mahojin_back_SR";

    /// <summary>
    /// 魔法陣戻りアニメーション名UR
    /// </summary>
    private static readonly string MAHOJIN_BACK_UR = "mahojin_back_UR";

    /// <summary>
    /// 魔法陣色変更アニメーション名NR
    /// </summary>
    private static readonly string MAHOJIN_CHANGE_NR = "mahojin_change_NR";

    /// <summary>
    /// 魔法陣色変更アニメーション名SR
    /// </summary>
    private static readonly string MAHOJIN_CHANGE_SR = "mahojin_change_SR";

    /// <summary>
    /// 魔法陣色変更アニメーション名UR
    /// </summary>
    private static readonly string MAHOJIN_CHANGE_UR = "mahojin_change_UR";

    /// <summary>
    /// 魔法陣キープアニメーション名NR
    /// </summary>
    private static readonly string MAHOJIN_KEEP_NR = "mahojin_keep_NR";

    /// <summary>
    /// 魔法陣キープアニメーション名SR
    /// </summary>
    private static readonly string MAHOJIN_KEEP_SR = "mahojin_keep_SR";

    /// <summary>
    /// 魔法陣キープアニメーション名UR
    /// </summary>
    private static readonly string MAHOJIN_KEEP_UR = "mahojin_keep_UR";

    //=========================================================================
    // 定数
    //=========================================================================
    /// <summary>
    /// フェードにかかる時間
    /// </summary>
    private const float FADE_WAIT_TIME = 0.15f;

    /// <summary>
    /// 背景フェードでのカラー変更完了時間
    /// </summary>
    private const float CHANGE_COLOR_TIME_FADE_IN = 0.1f;

    /// <summary>
    /// 背景フェードでのカラー変更完了時間
    /// </summary>
    private const float CHANGE_COLOR_TIME_FADE_OUT = 0.5f;

    /// <summary>
    /// 次のレンジション表示までにかかる時間
    /// </summary>
    private const float NEXT_RENDITION_WAIT_TIME = 0.5f;

    /// <summary>
    /// 次のレンジション表示までにかかる時間
    /// </summary>
    private const float NEXT_RENDITION_DOUBLE_WAIT_TIME = 0.2f;

    /// <summary>
    /// ガチャBGAM再生遅延タイミング
    /// </summary>
    private const int PLAY_GACHA_BGM_SPIN_COUNT = 1;

    /// <summary>
    /// ガチャ演出倍速タイミング
    /// </summary>
    private const int CAMERA_ZOOM_SPEED_UP_COUNT = 1;

    /// <summary>
    /// ガチャお披露目待ち時間
    /// </summary>
    private const float ZOOM_IN_WAIT_TIME = 0.9f;
    /// <summary>
    /// Used instead of ZOOM_IN_WAIT_TIME when the zoom-in plays as a double rendition (see
    /// ITEM_SUMMON_ZOOM_IN_INIT).
    /// </summary>
    private const float ZOOM_IN_DOUBLE_WAIT_TIME = 0.4f;

    //=========================================================================
    // クラス変数
    //=========================================================================
    /// <summary>
    /// 現在のモード
    /// </summary>
    public MODE m_Mode = MODE.NONE;

    /// <summary>
    /// SQ_GachaCtrl
    /// </summary>
    private SQ_GachaCtrl m_SQ_GachaCtrl = null;

    /// <summary>
    /// ガチャ演出のコントローラ
    /// </summary>
    [SerializeField]
    private GachaRenditionCtrl m_GachaRenditionCtrl = null;

    /// <summary>
    /// ガチャ結果
    /// </summary>
    private GachaResultResponseVO m_GachaResultResponseVO = null;

    /// <summary>
    /// ガチャボタンタイプ
    /// </summary>
    private GachaButtonType m_GachaButtonType = GachaButtonType.UNDEFIND;

    /// <summary>
    /// 景品の番号
    /// </summary>
    private int m_RewardIndex = 0;

    /// <summary>
    /// ダイアログの親GameObject
    /// </summary>
    [SerializeField]
    private Transform m_NewCharaEntryDialogParent = null;

    /// <summary>
    /// NewCharaEntryDialogCtrl
    /// </summary>
    private NewCharaEntryDialogCtrl m_NewCharaEntryDialogCtrl = null;

    /// <summary>
    /// CharaRankUpDialogCtrl
    /// </summary>
    private CharaRankUpDialogCtrl m_CharaRankUpDialogCtrl = null;

    /// <summary>
    /// NewCharaEntryDialogCtrlをロードしたか
    /// </summary>
    private bool m_LoadNewCharaEntryDialogCtrl = false;

    /// <summary>
    /// CharaRankUpDialogCtrlをロードしたか
    /// </summary>
    private bool m_LoadCharaRankUpDialogCtrl = false;

    /// <summary>
    /// 演出飛ばしたか
    /// </summary>
    private bool m_IsSkip = false;

    /// <summary>
    /// クリック制御
    /// </summary>
    public bool m_ClickLock = false;

    /// <summary>
    /// キャラダイアログ開いてるか
    /// </summary>
    private bool m_IsCharaDialogOpen = false;

    /// <summary>
    /// スキップ可能か
    /// </summary>
    private bool m_CanSkip = true;

    /// <summary>
    /// 音声データ読み込み中の景品番号
    /// </summary>
    private int m_SoundDataLoadIndex = 0;

    /// <summary>
    /// 戻るModeへ変更するタイミングを保持する
    /// </summary>
    private MODE m_RecoverMode = MODE.CLOSE_INIT;

    /// <summary>
    /// デバッグログ出力
    /// </summary>
    private BaseDebug m_BaseDebug = new BaseDebug();

    /// <summary>
    /// 音声の関係上、最低限の音声ロード中の名前参照キー
    /// </summary>
    private static readonly string NEW_CHARA_VOICE_KEY = "new_chara_voice_key";

    /// <summary>
    /// 終了時Callback
    /// </summary>
    private Action m_ExitCallback = null;

    /// <summary>
    /// 新規加入キャラIDリスト
    /// </summary>
    private List<string> m_NewCharaIds = new List<string>();

    /// <summary>
    /// インスタンス (KeepAliveではないので、1つのシーン内のインスタンスにする)
    /// </summary>
    public static SQ_GachaRenditionCtrl Instance { get; private set; }

    /// <summary>
    /// ガチャ景品情報が存在しているか
    /// </summary>
    /// <returns>true：存在しない、false：存在する</returns>
    private bool IsNullOrEmptyToResultResponse()
    {
        // A missing response and a missing reward list both count as no data.
        if (m_GachaResultResponseVO == null || m_GachaResultResponseVO.gacha == null)
        {
            m_BaseDebug.LogError("景品情報がnullです");
            return true;
        }

        // An empty reward list also counts as no data and is logged with its own message.
        if (m_GachaResultResponseVO.gacha.Count <= 0)
        {
            m_BaseDebug.LogError("景品情報が空です");
            return true;
        }

        return false;
    }

    /// <summary>
    /// 全ての演出が終了したか
    /// </summary>
    /// <returns>true：終了 １つでも演出が再生できたらfalse</returns>
    public bool IsAllSpine()
    {
        // With no reward data the rendition counts as finished, so callers move straight to the
        // result path.
        if (this.IsNullOrEmptyToResultResponse())
        {
            return true;
        }

        // m_RewardIndex is pushed past the last reward to mark the end: with 10 rewards, indices 0
        // to 9 are shown and 10 means finished.
        return m_RewardIndex >= m_GachaResultResponseVO.gacha.Count;
    }

    /// <summary>
    /// 最後の演出か
    /// </summary>
    /// <returns>true : 最後の景品の演出、false：上記を満たしていない</returns>
    public bool IsLastRendition()
    {
        if (this.IsNullOrEmptyToResultResponse())
        {
            // No data also counts as the last rendition.
            return true;
        }

        // ガチャ景品数-1が終了時
        int endRenditionIndex = m_GachaResultResponseVO.gacha.Count - 1;

        // With 5 rewards the last one is index 4; index 5 (finished) returns false here, so
        // IsAllSpine is the check for completion.
        return m_RewardIndex == endRenditionIndex;
    }

    //=========================================================================
    void Awake()
    {
        // Only one scene instance is kept: a previous one still registered has its rendition
        // controller and new character dialog destroyed before this one takes over Instance.
        if (Instance != null)
        {
            Instance.AllDestroyGameObjectAndCtrl();
        }
        Instance = this;

        // 実行前に新規キャラIDリストを格納しておく
        m_NewCharaIds = CharaProxy.LoadNewCharaIds();
    }

    //=========================================================================
    void Update()
    {
        // Runs once per frame; each case does a bounded amount of work and returns, and the flow
        // advances only through ModeChange, called here or from button callbacks and CoWaitTime
        // coroutines.
        switch (m_Mode)
        {
            // The only place m_ClickLock is set back to false; steps that hand control back to the
            // user end by entering this state.
            case MODE.CLICK_WAIT_INIT: { m_BaseDebug.Log("MODE.CLICK_WAIT_INIT");
                    m_ClickLock = false;

                    ModeChange(MODE.CLICK_WAIT_LOOP);
                    break;
                }

            // Idle state; a button callback or coroutine moves the mode on.
            case MODE.CLICK_WAIT_LOOP: { break; }

            case MODE.START: { m_BaseDebug.Log("MODE.START");
                    // Clicks stay locked through loading and are released only when UI_OPEN_LOOP
                    // reaches CLICK_WAIT_INIT.
                    m_ClickLock = true;

                    // ガチャ演出上、開始前に止めておく
                    if (SA.m_SoundManagerCtrl.IsPlayingAnyBGM() == true)
                    {
                        // Any BGM is stopped before the rendition so PlayGachaBGM can start its
                        // own track later.
                        SA.m_SoundManagerCtrl.StopAllBGM();
                    }

                    // Stays in START, re-checking each frame, until the common canvas reports the
                    // 2D fade-in as done; the BGM check above repeats on each of those frames.
                    if (SA.m_CommonCanvasCtrl.IsFade2DIn() == false)
                    {
                        break;
                    }

                    // Voice preloading scans from the first reward.
                    m_SoundDataLoadIndex = 0;
                    ModeChange(MODE.SOUND_DATA_LOAD_INIT);
                    break;
                }

            case MODE.SOUND_DATA_LOAD_INIT: {
                    // Resumes the scan at m_SoundDataLoadIndex, so rewards handled in an earlier
                    // pass are not scanned again.
                    for (int i = m_SoundDataLoadIndex; i < m_GachaResultResponseVO.gacha.Count; i++)
                    {
                        // The index is kept in step with i so SOUND_DATA_LOAD_LOOP knows where
                        // this pass stopped.
                        m_SoundDataLoadIndex = i;
                        RewardBase tmpRewardBase = m_GachaResultResponseVO.gacha[i];

                        // キャラが新規なら、
                        if (tmpRewardBase.m_RewardType == RewardType.CHARA && tmpRewardBase.m_IsNew)
                        {
                            // キャラIDを変数代入
                            string tmpCharaID = tmpRewardBase.m_RewardId;

                            // 毎回、VoiceData読み込みたいからUnload
                            SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);

                            // 新規キャラ時の仕様上の垂れ流しのみなので、CRIKeyだけローディング中用で対応
                            SA.m_SoundManagerCtrl.LoadAsync(
                                Adx2Const.CATEGORY.VOICE,
                                NEW_CHARA_VOICE_KEY,
                                string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT, tmpCharaID),
                                string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT, tmpCharaID),
                                false, null);

                            // This break leaves the for loop, not the switch, so one voice load
                            // starts per pass; the ModeChange below then repeats the same mode.
                            ModeChange(MODE.SOUND_DATA_LOAD_LOOP);
                            break;
                        }
                    }

                    // Also reached when no new character remains; m_SoundDataLoadIndex then holds
                    // the last index scanned, so the LOOP step ends the preload. With an empty
                    // reward list the loop does not run and the index stays 0.
                    ModeChange(MODE.SOUND_DATA_LOAD_LOOP);
                    break;
                }

            case MODE.SOUND_DATA_LOAD_LOOP: {
                    // Waits while the sound manager's m_IsLoading flag is set.
                    if (SA.m_SoundManagerCtrl.m_IsLoading) { break; }

                    // Example with 3 rewards and new characters at 0 and 2: the first pass loads 0
                    // and the index becomes 1; the next pass skips 1, loads 2, and the index
                    // becomes 3; 3 <= 2 fails, so preloading ends.
                    m_SoundDataLoadIndex++;
                    if (m_SoundDataLoadIndex <= m_GachaResultResponseVO.gacha.Count - 1)
                    {
                        // まだVoiveがのこってるなら
                        ModeChange(MODE.SOUND_DATA_LOAD_INIT);
                    }
                    else
                    {
                        // The result list is built from the whole response before the rendition
                        // starts.
                        GachaRenditionResultCtrl.Instance.Make(m_GachaResultResponseVO);
                        ModeChange(MODE.DATA_LOAD_INIT);
                    }
                    break;
                }

            case MODE.DATA_LOAD_INIT: {
                    m_BaseDebug.Log("MODE.DATA_LOAD_INIT");
                    // Without the serialized controller the mode stays here and retries every
                    // frame.
                    if (m_GachaRenditionCtrl == null)
                    {
                        break;
                    }
                    m_GachaRenditionCtrl.gameObject.SetActive(true);

                    // レアリティを格納するリスト生成
                    List<RarityType> rewardRarity = new List<RarityType>();
                    // Collects each distinct rarity once, in first-seen order: for rewards N, SR,
                    // N, NON the list is N, SR, NON.
                    for (int i = 0; i < m_GachaResultResponseVO.gacha.Count; ++i)
                    {
                        RarityType type = this.GetRewardRarity(m_GachaResultResponseVO, i);
                        if (rewardRarity.Contains(type) == false)
                        {
                            rewardRarity.Add(type);
                        }
                    }

                    // Init gets the button type and the distinct rarities; DATA_LOAD_LOOP then
                    // waits for the controller's field load.
                    m_GachaRenditionCtrl.Init(m_GachaButtonType, rewardRarity);

                    ModeChange(MODE.DATA_LOAD_LOOP);
                    break;
                }

            case MODE.DATA_LOAD_LOOP: {
                    if (m_GachaRenditionCtrl.IsFieldLoadAlready() == false)
                    {
                        break;
                    }
                    ModeChange(MODE.UI_OPEN_INIT);
                    break;
                }

            case MODE.UI_OPEN_INIT: {
                    m_BaseDebug.Log("MODE.UI_OPEN_INIT");
                    // Before the rendition starts the next button runs
                    // GachaRenditionStartCallBack; OPEN_RENDITION_INIT rebinds it to
                    // GachaRenditionNextCallBack.
                    m_GachaRenditionCtrl.GetGachaRenditionNextButton().SetOnPointerClickCallback(GachaRenditionStartCallBack);
                    m_GachaRenditionCtrl.GetGachaRenditionSkipButton().SetOnPointerClickCallback(SkipButtonCallBack);

                    m_GachaRenditionCtrl.GetGachaRenditionNextButton().gameObject.SetActive(true);
                    // Skip stays hidden until the rendition starts.
                    m_GachaRenditionCtrl.GetGachaRenditionSkipButton().gameObject.SetActive(false);

                    m_GachaRenditionCtrl.GetTapToNextIcon().SetActive(true);
                    ModeChange(MODE.UI_OPEN_LOOP);
                    break;
                }

            case MODE.UI_OPEN_LOOP: {
                    // Clicks unlock only after the 2D fade-out completes.
                    if (SA.m_CommonCanvasCtrl.IsFade2DOut() == false)
                    {
                        break;
                    }
                    ModeChange(MODE.CLICK_WAIT_INIT);
                    break;
                }

            case MODE.OPEN_RENDITION_INIT: {
                    m_GachaRenditionCtrl.GetGachaRenditionNextButton().SetOnPointerClickCallback(GachaRenditionNextCallBack);
                    // The next button stays hidden until a reward has been revealed; skip becomes
                    // available from here.
                    m_GachaRenditionCtrl.GetGachaRenditionNextButton().gameObject.SetActive(false);
                    m_GachaRenditionCtrl.GetGachaRenditionSkipButton().gameObject.SetActive(true);

                    // 扉開くタイミングをスローリーにしていたからDelay
                    StartCoroutine(OutGameUtility.CoWaitTime(0.6f, () =>
                    {
                        // The 0.6 s delay can overlap a skip, so the door and camera steps check
                        // m_IsSkip when they fire; when skipped the mode is not set here and stays
                        // wherever the skip left it.
                        if (m_IsSkip == false)
                        {
                            m_GachaRenditionCtrl.RenditionOpenRq();
                            m_GachaRenditionCtrl.DoorOpenAnim();

                            // Timing from entering this state: door opens at 0.6 s, camera SE at
                            // 2.1 s, and PlayGachaBGM adds its own 0.5 s delay, so BGM starts at
                            // 2.6 s.
                            StartCoroutine(OutGameUtility.CoWaitTime(1.5f,
                                () =>
                                {
                                    if (m_IsSkip == false)
                                    {
                                        SA.m_SoundManagerCtrl.PlaySE(OutGameConst.se_GachaCameraRun, 1.0f, 1.0f);
                                        PlayGachaBGM();
                                    }
                                }));

                            m_BaseDebug.Log("MODE.OPEN_RENDITION_INIT");
                            // The mode advances only from inside the delayed callback.
                            ModeChange(MODE.OPEN_RENDITION_LOOP);
                        }
                    }));
                    // Parks Update until the coroutine fires; CLICK_WAIT_LOOP rather than
                    // CLICK_WAIT_INIT keeps m_ClickLock set during the door animation.
                    ModeChange(MODE.CLICK_WAIT_LOOP);
                    break;
                }

            case MODE.OPEN_RENDITION_LOOP: {
                    // スキップ中かカメラが寄ってなければ
                    if (m_IsSkip == false && m_GachaRenditionCtrl.RenditionIsOpen() == false)
                    {
                        break;
                    }

                    // While skipping, the wait for the camera is bypassed.
                    ModeChange(MODE.ITEM_SUMMON_ZOOM_IN_INIT);
                    break;
                }

            case MODE.ITEM_SUMMON_ZOOM_IN_INIT: {
                    m_BaseDebug.Log("MODE.ITEM_SUMMON_ZOOM_IN_INIT");

                    // スキップ禁止
                    m_CanSkip = false;

                    //ラストのときラスボス演出開始時に
                    //スキップボタンを消す
                    if (IsLastRendition())
                    {
                        // On the last reward the skip button is hidden for the rest of the reveal.
                        m_GachaRenditionCtrl.GetGachaRenditionSkipButton().gameObject.SetActive(false);
                    }

                    // Tornado and magic circle effects follow the rarity of the reward being
                    // revealed; see SetPlayTornadoColor and ChangeMahojinColorAnim.
                    SetPlayTornadoColor(m_GachaResultResponseVO, m_RewardIndex);

                    ChangeMahojinColorAnim(m_GachaResultResponseVO, m_RewardIndex);

                    // A double rendition plays for any reward after the first that is not UR:
                    // index 0 with N is single (0.9 s wait), index 3 with SR is double (0.4 s),
                    // index 3 with UR is single (0.9 s). The zoom-out step and SetRanditionButton
                    // repeat the same test.
                    float ZoomWaitTime = 0.0f;
                    // ラストじゃない・レアリティがURじゃないときダブル演出
                    if (1 <= m_RewardIndex && GetRewardRarity(m_GachaResultResponseVO, m_RewardIndex) != RarityType.UR)
                    {
                        m_GachaRenditionCtrl.RenditionSummonZoomInDoubleRq();
                        ZoomWaitTime = ZOOM_IN_DOUBLE_WAIT_TIME;
                    }
                    else
                    {
                        m_GachaRenditionCtrl.RenditionSummonZoomInRq();
                        ZoomWaitTime = ZOOM_IN_WAIT_TIME;
                    }

                    // お披露目が来たとき
                    StartCoroutine(OutGameUtility.CoWaitTime(ZoomWaitTime, () =>
                    {
                        // m_IsSkip is checked again when each delayed callback fires, so nothing
                        // here runs once a skip is in effect.
                        if (m_IsSkip) { return; }

                        // 輝き、フェードの周期が同じだから重ねて挙動変わらないことを確認
                        m_GachaRenditionCtrl.FadeRq(false, CHANGE_COLOR_TIME_FADE_IN, () =>
                        {
                            // コールバック1
                            if (m_IsSkip) { return; }

                            // The tornado stops when the fade completes.
                            m_GachaRenditionCtrl.StopTornadoEffect();

                            // CheckNewChara also records and saves the character ID when it
                            // returns true.
                            if (CheckNewChara())
                            {
                                // New characters take the dialog path; their items are created
                                // later in NEW_CHARA_ENTRY_LOOP.
                                ModeChange(MODE.NEW_CHARA_ENTRY_INIT);
                            }
                            else
                            {
                                // Other rewards get their items now, and ITEM_SUMMON_ZOOM_IN_LOOP
                                // waits for them to be shown.
                                m_GachaRenditionCtrl.CreateRenditionItems(m_GachaResultResponseVO, m_RewardIndex);
                                ModeChange(MODE.ITEM_SUMMON_ZOOM_IN_LOOP);
                            }
                        }, false);
                    }));

                    // Parks Update while the timer and fade run.
                    ModeChange(MODE.CLICK_WAIT_LOOP);
                    break;
                }

            case MODE.ITEM_SUMMON_ZOOM_IN_LOOP: {
                    // Moves on only when the summon zoom-in has finished and the controller
                    // reports the reward shown.
                    if (m_GachaRenditionCtrl.RenditionIsSummonZoomIn() == false)
                    {
                        break;
                    }

                    // 景品のお披露目検知
                    if (m_GachaRenditionCtrl.IsShowItemComplete == false)
                    {
                        break;
                    }

                    ModeChange(MODE.ITEM_SUMMON_ZOOM_OUT_INIT);
                    break;
                }

            case MODE.ITEM_SUMMON_ZOOM_OUT_INIT: {
                    m_BaseDebug.Log("MODE.ITEM_SUMMON_ZOOM_OUT_INIT");

                    m_GachaRenditionCtrl.PlaySakuraEffect();

                    // ラストじゃない・レアリティがURじゃないときダブル演出
                    if (1 <= m_RewardIndex && GetRewardRarity(m_GachaResultResponseVO, m_RewardIndex) != RarityType.UR)
                    {
                        // Same single/double choice as the zoom-in, so the camera returns by the
                        // matching path.
                        m_GachaRenditionCtrl.RenditionSummonZoomOutDoubleRq();
                    }
                    else
                    {
                        m_GachaRenditionCtrl.RenditionSummonZoomOutRq();
                    }

                    // After 0.15 s the background fades back over 0.5 s; only when that fade
                    // finishes does SelectCharaDialog pick the next state and skipping become
                    // possible again.
                    StartCoroutine(OutGameUtility.CoWaitTime(FADE_WAIT_TIME, () =>
                    {
                        // 輝き、フェードの周期が同じだから重ねて挙動変わらないことを確認
                        m_GachaRenditionCtrl.FadeRq(true, CHANGE_COLOR_TIME_FADE_OUT, () =>
                        {
                            this.SelectCharaDialog();
                            // Skip stays blocked from ITEM_SUMMON_ZOOM_IN_INIT until here,
                            // covering the whole reveal.
                            m_CanSkip = true;
                        }, false);
                    }));

                    // Parks Update until the fade callback selects the next mode.
                    ModeChange(MODE.CLICK_WAIT_LOOP);
                    break;
                }

            case MODE.NEW_CHARA_ENTRY_INIT: {

                    // The API loading overlay covers the dialog load and is closed in
                    // NEW_CHARA_ENTRY_LOOP once the dialog is open.
                    SA.m_APILoadingCtrl.OpenRq();

                    m_BaseDebug.Log("MODE.NEW_CHARA_ENTRY_INIT");
                    // キャラクター加入ダイアログの準備をする
                    m_LoadNewCharaEntryDialogCtrl = false;

                    // The skip button is hidden while the new character dialog is in use.
                    m_GachaRenditionCtrl.GetGachaRenditionSkipButton().gameObject.SetActive(false);

                    // The dialog prefab is loaded and instantiated on first use and reused
                    // afterwards.
                    if (m_NewCharaEntryDialogCtrl == null)
                    {
                        ResourceUtil.LoadUIPrefab("CommonUI/NewCharaEntryDialogPrefab", delegate(GameObject obj)
                            {
                                m_NewCharaEntryDialogCtrl = PrefabHolder.InstantiatePrefabTo<NewCharaEntryDialogCtrl>(obj, this.transform);
                                // Instantiated under this object, then moved under
                                // m_NewCharaEntryDialogParent keeping its local transform values.
                                m_NewCharaEntryDialogCtrl.transform.SetParent(m_NewCharaEntryDialogParent, false);
                                LoadNewCharaEntryDialog();
                                m_GachaRenditionCtrl.PrizeNameFadeOutRq();
                                ModeChange(MODE.NEW_CHARA_ENTRY_LOOP);
                            });
                    }
                    else
                    {
                        this.LoadNewCharaEntryDialog();
                        m_GachaRenditionCtrl.PrizeNameFadeOutRq();
                        this.ModeChange(MODE.NEW_CHARA_ENTRY_LOOP);
                        // This break skips the CLICK_WAIT_LOOP below, which would otherwise
                        // overwrite NEW_CHARA_ENTRY_LOOP.
                        break;
                    }

                    // Reached on the first-use path; Update idles until the load callback sets
                    // NEW_CHARA_ENTRY_LOOP.
                    ModeChange(MODE.CLICK_WAIT_LOOP);
                    break;
                }
            case MODE.NEW_CHARA_ENTRY_LOOP: {
                    // Waits until the dialog exists, its special character art has loaded, the
                    // fade from LoadNewCharaEntryDialog has set m_LoadNewCharaEntryDialogCtrl, the
                    // dialog is open, and the prize name has faded out.
                    if (m_NewCharaEntryDialogCtrl == null)
                    {
                        break;
                    }

                    // 必須病囲で衣装立ち絵が正常に出るか
                    if (!m_NewCharaEntryDialogCtrl.IsSpecialCharacterLoadComplete()) { break; }

                    if (m_LoadNewCharaEntryDialogCtrl == false)
                    {
                        break;
                    }

                    // The open check matches the open request made in LoadNewCharaEntryDialog:
                    // OpenRq(true) while skipping, GachaOpenRq otherwise.
                    if (this.m_IsSkip == true)
                    {
                        if (m_NewCharaEntryDialogCtrl.IsOpen() == false)
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (m_NewCharaEntryDialogCtrl.IsGachaOpen() == false)
                        {
                            break;
                        }
                    }

                    // 序文待ち
                    if (m_GachaRenditionCtrl.IsPrizeNameFadeOut() == false) { break; }

                    // Dialog is ready, so the loading overlay opened in NEW_CHARA_ENTRY_INIT is
                    // closed.
                    SA.m_APILoadingCtrl.CloseRq();

                    // NewチャレコールバックでScrollListIconを生成するため
                    if (this.m_IsSkip == false)
                    {
                        // Items for a new character are created here because
                        // ITEM_SUMMON_ZOOM_IN_INIT left them out; while skipping, no item is
                        // created.
                        m_GachaRenditionCtrl.CreateRenditionItems(m_GachaResultResponseVO, m_RewardIndex);
                    }

                    ModeChange(MODE.NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LISTCHECK);
                    break;
                }

            case MODE.NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LISTCHECK: {
                    // A non-empty error URL list means banner loads failed and each failure gets a
                    // dialog before moving on.
                    if (m_NewCharaEntryDialogCtrl.GetErrorUrlList().Count > 0)
                    {
                        ModeChange(MODE.NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_OPEN);
                    }
                    else
                    {
                        ModeChange(MODE.NEW_CHARA_ENTRY_WAIT_INIT);
                    }

                    break;
                }

            case MODE.NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_OPEN: {

                    List<string> tmpErrorUrlList = m_NewCharaEntryDialogCtrl.GetErrorUrlList();
                    // Takes the first pending URL and removes it from the list, so each URL is
                    // shown once.
                    string pickUpErrorUrl = tmpErrorUrlList[0];
                    // 一回、選んだやつ削除します
                    tmpErrorUrlList.RemoveAt(0);

                    // Closing the dialog returns to LISTCHECK for the next URL; with two URLs, two
                    // dialogs appear one after the other before NEW_CHARA_ENTRY_WAIT_INIT.
                    SA.m_APIErrorDialogCtrl.OpenBannerLoadErrorDialog(() =>
                        {
                            // 誤動作防止
                            ModeChange(MODE.NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LISTCHECK);
                        }
                        , pickUpErrorUrl);

                    // Parks Update while the error dialog is open.
                    ModeChange(MODE.NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LOOP);
                    break;
                }

            // Waits for the error dialog's close callback.
            case MODE.NEW_CHARA_ENTRY_HELP_ERROR_DIALOG_LOOP: { break; }

            case MODE.NEW_CHARA_ENTRY_WAIT_INIT: { m_BaseDebug.Log("MODE.NEW_CHARA_ENTRY_WAIT_INIT");

                    // Polls until the new character dialog reports closed; its button callback
                    // from LoadNewCharaEntryDialog issues the close.
                    if (m_NewCharaEntryDialogCtrl.IsClose() == false) { break; }

                    // スキップ処理中は待たなくていい
                    if (m_IsSkip == false)
                    {
                        // Outside skipping, also waits for the reward display to finish before the
                        // prize name fades back in.
                        if (m_GachaRenditionCtrl.IsShowItemComplete == false){break;}
                    }

                    if (m_IsSkip == false)
                    {
                        m_GachaRenditionCtrl.PrizeNameFadeInRq();
                    }

                    ModeChange(MODE.NEW_CHARA_ENTRY_WAIT_LOOP);
                    break;
                }
            case MODE.NEW_CHARA_ENTRY_WAIT_LOOP: { m_BaseDebug.Log("MODE.NEW_CHARA_ENTRY_WAIT_LOOP");
                    // スキップ処理中は待たなくていい
                    if (m_IsSkip == false)
                    {
                        // Outside skipping, waits for the prize name fade-in; while skipping it
                        // moves on at once.
                        if (m_GachaRenditionCtrl.IsPrizeNameFadeIn() == false) { break; }
                    }

                    // Re-arms the dialog button guard and skipping for the next reward.
                    m_IsCharaDialogOpen = false;
                    m_CanSkip = true;

                    if (this.m_IsSkip == true)
                    {
                        // While skipping, the index moves past the character just shown.
                        m_RewardIndex++;

                        if (this.IsLastRendition())
                        {
                            // If the new index is the last reward, the next button is shown and
                            // bound to SelectCharaSituationOrder.
                            m_GachaRenditionCtrl.GetGachaRenditionNextButton().gameObject.SetActive(true);
                            m_GachaRenditionCtrl.GetGachaRenditionNextButton().SetOnPointerClickCallback(SelectCharaSituationOrder);
                        }
                        ModeChange(MODE.CLICK_WAIT_LOOP);
                        // CLICK_WAIT_LOOP is set first so any mode chosen by
                        // SelectCharaSituationOrder takes effect; it scans forward from the new
                        // index.
                        SelectCharaSituationOrder();
                    }
                    else
                    {
                        // Outside skipping, the next button advances to the next reward;
                        // SetRanditionButton(true) shows it with zero delay.
                        m_GachaRenditionCtrl.GetGachaRenditionNextButton().SetOnPointerClickCallback(GachaRenditionNextCallBack);

                        if (this.IsLastRendition() == false)
                        {
                            m_GachaRenditionCtrl.GetGachaRenditionSkipButton().gameObject.SetActive(true);
                        }
                        SetRanditionButton(true);
                        ModeChange(MODE.CLICK_WAIT_INIT);
                    }

                    break;
                }

            case MODE.CHARA_RANK_UP_INIT: {
                    m_BaseDebug.Log("MODE.CHARA_RANK_UP_INIT");
                    // Rank-up dialogs cannot be skipped, so the skip button is hidden.
                    m_GachaRenditionCtrl.GetGachaRenditionSkipButton().gameObject.SetActive(false);

                    // Showはスキップできない。
                    if (m_CharaRankUpDialogCtrl == null)
                    {
                        // The rank-up prefab is loaded and instantiated on first use and reused
                        // afterwards, under the same parent as the new character dialog.
                        ResourceUtil.LoadUIPrefab("CommonUI/CharaRankUpDialogPrefab", delegate(GameObject obj)
                            {
                                m_CharaRankUpDialogCtrl = PrefabHolder.InstantiatePrefabTo<CharaRankUpDialogCtrl>(obj, this.transform);
                                m_CharaRankUpDialogCtrl.transform.SetParent(m_NewCharaEntryDialogParent, false);
                                LoadCharaRankUpDialog();
                                m_GachaRenditionCtrl.PrizeNameFadeOutRq();
                                ModeChange(MODE.CHARA_RANK_UP_LOOP);
                            });
                    }
                    else
                    {
                        this.LoadCharaRankUpDialog();
                        m_GachaRenditionCtrl.PrizeNameFadeOutRq();
                        this.ModeChange(MODE.CHARA_RANK_UP_LOOP);
                        // This break keeps CHARA_RANK_UP_LOOP from being overwritten by the
                        // CLICK_WAIT_LOOP below.
                        break;
                    }

                    // Reached on the first-use path; Update idles until the load callback sets
                    // CHARA_RANK_UP_LOOP.
                    this.ModeChange(MODE.CLICK_WAIT_LOOP);
                    break;
                }
            case MODE.CHARA_RANK_UP_LOOP: {
                    // Waits for the dialog to exist, for LoadCharaRankUpDialog's setup callback to
                    // set m_LoadCharaRankUpDialogCtrl, for the dialog to open and for the prize
                    // name to fade out.
                    if (m_CharaRankUpDialogCtrl == null)
                    {
                        break;
                    }

                    if (m_LoadCharaRankUpDialogCtrl == false)
                    {
                        break;
                    }

                    if (m_CharaRankUpDialogCtrl.IsOpen() == false)
                    {
                        break;
                    }

                    // 序文待ち
                    if (m_GachaRenditionCtrl.IsPrizeNameFadeOut() == false) { break; }

                    // The dialog button closes it with CloseRq(m_IsSkip), reading m_IsSkip at
                    // click time.
                    m_CharaRankUpDialogCtrl.SetButtonCallBack(() =>
                        {
                            // スキップ処理なら
                            if (m_IsSkip)
                            {
                                m_CharaRankUpDialogCtrl.CloseRq(true);
                            }
                            else
                            {
                                m_CharaRankUpDialogCtrl.CloseRq(false);
                            }
                        });

                    // From here the flow waits for the dialog to close.
                    ModeChange(MODE.CHARA_RANK_UP_WAIT_INIT);
                    break;
                }
            case MODE.CHARA_RANK_UP_WAIT_INIT: { m_BaseDebug.Log("MODE.CHARA_RANK_UP_WAIT_INIT");

                    // Polls until the rank-up dialog reports closed.
                    if (m_CharaRankUpDialogCtrl.IsClose() == false) { break; }

                    // The prize name fades back in only outside skipping.
                    if (m_IsSkip == false)
                    {
                        m_GachaRenditionCtrl.PrizeNameFadeInRq();
                    }

                    ModeChange(MODE.CHARA_RANK_UP_WAIT_LOOP);
                    break;
                }
            case MODE.CHARA_RANK_UP_WAIT_LOOP: { m_BaseDebug.Log("MODE.CHARA_RANK_UP_WAIT_LOOP");
                    // 序文待ち
                    // スキップ中はすくめる
                    if (m_IsSkip == false)
                    {
                        // Outside skipping, waits for the prize name fade-in.
                        if (m_GachaRenditionCtrl.IsPrizeNameFadeIn() == false) { break; }
                    }

                    // Re-arms the dialog button guard for the next reward.
                    m_IsCharaDialogOpen = false;

                    if (m_IsSkip == true)
                    {
                        // While skipping, the index moves past the character just shown.
                        m_RewardIndex++;

                        // ラストのときだけ
                        if (this.IsLastRendition())
                        {
                            // On the last reward the dialog closes with false and the next button
                            // continues through SelectCharaSituationOrder; otherwise it closes
                            // with true.
                            m_CharaRankUpDialogCtrl.CloseRq(false);
                            m_GachaRenditionCtrl.GetGachaRenditionNextButton().gameObject.SetActive(true);
                            m_GachaRenditionCtrl.GetGachaRenditionNextButton().SetOnPointerClickCallback(SelectCharaSituationOrder);
                        }
                        else
                        {
                            m_CharaRankUpDialogCtrl.CloseRq(true);
                        }
                        this.ModeChange(MODE.CLICK_WAIT_LOOP);
                        // Same order as the new character path: CLICK_WAIT_LOOP first, then the
                        // scan may choose the next mode.
                        SelectCharaSituationOrder();
                    }
                    else
                    {
                        // Outside skipping, the dialog closes and the next button advances to the
                        // next reward after SetRanditionButton(true) shows it with zero delay.
                        m_CharaRankUpDialogCtrl.CloseRq(false);
                        m_GachaRenditionCtrl.GetGachaRenditionNextButton().SetOnPointerClickCallback(GachaRenditionNextCallBack);

                        if (this.IsLastRendition() == false)
                        {
                            m_GachaRenditionCtrl.GetGachaRenditionSkipButton().gameObject.SetActive(true);
                        }
                        SetRanditionButton(true);
                        ModeChange(MODE.CLICK_WAIT_INIT);
                    }

                    break;
                }

            case MODE.NEXT_RENDITION_INIT: { m_BaseDebug.Log("MODE.NEXT_RENDITION_INIT");
                    // Fades out the current prize; NEXT_RENDITION_LOOP then restarts the zoom-in
                    // with the already advanced m_RewardIndex.
                    m_GachaRenditionCtrl.PrizeFadeOutRq();

                    ModeChange(MODE.NEXT_RENDITION_LOOP);
                    break;
                }

            case MODE.NEXT_RENDITION_LOOP: {
                    if (m_GachaRenditionCtrl.IsPrizeFadeOut() == false)
                    {
                        break;
                    }

                    ModeChange(MODE.ITEM_SUMMON_ZOOM_IN_INIT);

                    break;
                }

            case MODE.CLOSE_RESULT_INIT: { m_BaseDebug.Log("MODE.CLOSE_RESULT_INIT");

                    // First step of the bonus display: fade out the reward icon list.
                    GachaRenditionResultCtrl.Instance.FadeOutToIconList();

                    ModeChange(MODE.CLOSE_RESULT_LOOP);
                    break;
                }

            case MODE.CLOSE_RESULT_LOOP: { if (GachaRenditionResultCtrl.Instance.IsFadeOutToIconList() == false) { break; }
                    // The icon list's objects are destroyed before MakeBonus builds the bonus
                    // icons.
                    GachaRenditionResultCtrl.Instance.AllDestroyGameObjectAndCtrl();

                    ModeChange(MODE.SET_BONUS_ICON_INIT);
                    break;
                }

            case MODE.SET_BONUS_ICON_INIT: { m_BaseDebug.Log("MODE.SET_BONUS_ICON_INIT");

                    // Builds the bonus icons; SET_BONUS_ICON_LOOP waits for their load.
                    GachaRenditionResultCtrl.Instance.MakeBonus();

                    ModeChange(MODE.SET_BONUS_ICON_LOOP);
                    break;
                }

            case MODE.SET_BONUS_ICON_LOOP: { if (GachaRenditionResultCtrl.Instance.IsLoadFinished() == false) { break; }

                    ModeChange(MODE.OPEN_RESULT_INIT);
                    break;

                }

            case MODE.OPEN_RESULT_INIT: { m_BaseDebug.Log("MODE.OPEN_RESULT_INIT");

                    // インスペクタ繋がりで非表示になってたら表示
                    m_GachaRenditionCtrl.gameObject.SetActive(true);

                    // The finish button's callback is cleared while the bonus icons fade in, until
                    // OPEN_RESULT_LOOP binds the stored exit callback.
                    m_GachaRenditionCtrl.GetGachaRenditionFinishButton().SetOnPointerClickCallback(null);

                    // Bonus reveal sound.
                    SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_RARE_GET);

                    // Fades the bonus icons in; OPEN_RESULT_LOOP waits for it.
                    GachaRenditionResultCtrl.Instance.FadeInToIconList();

                    ModeChange(MODE.OPEN_RESULT_LOOP);
                    break;
                }

            case MODE.OPEN_RESULT_LOOP: { if (GachaRenditionResultCtrl.Instance.IsFadeInToIconList() == false) { break; }

                    // The exit callback saved by SetGachaRenditionFinishCallback is bound only
                    // now.
                    m_GachaRenditionCtrl.GetGachaRenditionFinishButton().SetOnPointerClickCallback(m_ExitCallback);

                    ModeChange(MODE.CLICK_WAIT_INIT);
                    break;
                }

            case MODE.CLOSE_INIT: { m_BaseDebug.Log("MODE.CLOSE_INIT");

                    // FadeInRendition returns the screen to its pre-rendition look, and its
                    // callback then requests the unload.
                    this.FadeInRendition(() =>
                        {
                            ModeChange(MODE.CLOSE_LOOP);
                        });

                    // Parks Update until the fade callback sets CLOSE_LOOP.
                    ModeChange(MODE.CLICK_WAIT_LOOP);
                    break;
                }

            case MODE.CLOSE_LOOP: {
                    // Unloads this scene through the manager; CLOSE then makes IsClose true.
                    SA.m_SQManager.Unload(SQManager.SQ.GACHA_RENDITION);

                    ModeChange(MODE.CLOSE);
                    break;
                }

            // Terminal state.
            case MODE.CLOSE: { break; }

            // ダイアログループ
            case MODE.MY_PAGE_LOOP: { break; }

            // ダイアログループ
            case MODE.ERROR_DIALOG_LOOP: { break; }
        }
    }

    /// <summary>
    /// OnDestroy イベント
    /// </summary>
    void OnDestroy()
    {
        // Tears down created objects when this component is destroyed.
        this.AllDestroyGameObjectAndCtrl();
    }

    /// <summary>
    /// 全生成物を削除
    /// </summary>
    public override void AllDestroyGameObjectAndCtrl()
    {
        // Tears down the rendition controller and the new character dialog, then clears Instance.
        // Runs from OnDestroy and, on an older instance, from Awake.
        if (m_GachaRenditionCtrl != null)
        {
            m_GachaRenditionCtrl.AllDestroyGameObjectAndCtrl();
            Destroy(m_GachaRenditionCtrl.gameObject);
            m_GachaRenditionCtrl = null;
        }

        if (m_NewCharaEntryDialogCtrl != null)
        {
            m_NewCharaEntryDialogCtrl.AllDestroyGameObjectAndCtrl();
            Destroy(m_NewCharaEntryDialogCtrl.gameObject);
            m_NewCharaEntryDialogCtrl = null;
        }

        Instance = null;
    }

    /// <summary>
    /// モード変更
    /// </summary>
    public void ModeChange(MODE mode)
    {
        // State changes go through here so the scene manager can record the current mode name,
        // when a manager exists.
        m_Mode = mode;

        if (SA.m_SQManager != null)
        {
            SA.m_SQManager.SetCurrentSQMode(mode.ToString());
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(SQ_GachaCtrl sq_GachaCtrl, GachaResultResponseVO a_GachaResultResponseVO, GachaButtonType a_GachaButtonType)
    {
        // Must be called before Run, since the sound preload in SOUND_DATA_LOAD_INIT reads the
        // response.
        m_SQ_GachaCtrl = sq_GachaCtrl;
        m_GachaResultResponseVO = a_GachaResultResponseVO;
        m_GachaButtonType = a_GachaButtonType;
    }

    /// <summary>
    /// シーンの開始
    /// </summary>
    override public void Run()
    {
        // Starts the state machine and records a start event with the log manager.
        this.ModeChange(MODE.START);

        SA.m_HadoopLogManager.Add("GACHA_RENDITION_START");
    }

    /// <summary>
    /// 表示用に必要なものの読み込みができたか
    /// </summary>
    public bool IsLoadCompleted()
    {
        // Ready only when the rendition controller reports its loads complete.
        if (m_GachaRenditionCtrl.IsLoadCompleted() == false) { return false; }

        return true;
    }

    /// <summary>
    /// 終了時のコールバック登録
    /// </summary>
    /// <param name="callback">シーンを終了する時に呼ばれるメソッド</param>
    public void SetGachaRenditionFinishCallback(Action callback)
    {
        // ボーナスのアイコンが一個でもあったら
        if (m_GachaResultResponseVO.HasRewardBonus())
        {
            // With bonus rewards the finish button first shows the bonus screen; the real callback
            // waits in m_ExitCallback until OPEN_RESULT_LOOP binds it.
            m_ExitCallback = callback;

            // GachaResultを表示する
            m_GachaRenditionCtrl.GetGachaRenditionFinishButton().SetOnPointerClickCallback(CloseGachaRenditionResultCallback);
        }
        else
        {
            // Without bonuses the finish button calls the exit callback directly.
            m_GachaRenditionCtrl.GetGachaRenditionFinishButton().SetOnPointerClickCallback(callback);
        }
    }

    /// <summary>
    /// ガチャボーナス文言表示　閉じるボタンコールバック
    /// </summary>
    public void CloseGachaRenditionResultCallback()
    {
        m_BaseDebug.Log("CloseGachaRenditionResultCallback");
        // m_ClickLock ignores repeated taps; CLICK_WAIT_INIT at the end of OPEN_RESULT_LOOP
        // releases it.
        if (m_ClickLock == true) { return; }
        m_ClickLock = true;
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
        this.ModeChange(MODE.CLOSE_RESULT_INIT);
    }

    /// <summary>
    /// 竜巻色のセット
    /// </summary>
    /// <param name="response">ガチャ情報</param>
    /// <param name="index">実際に表示するガチャ景品のindex</param>
    private void SetPlayTornadoColor(GachaResultResponseVO response, int index)
    {
        // N, R and NON all use the R tornado; SR and UR get their own. A rarity not listed here
        // starts no tornado.
        switch(GetRewardRarity(response,index))
        {
            case RarityType.N:
            case RarityType.R:
                {
                    m_GachaRenditionCtrl.PlayTornado(RarityType.R);
                    break;
                }
            case RarityType.SR:
                {
                    m_GachaRenditionCtrl.PlayTornado(RarityType.SR);
                    break;
                }
            case RarityType.UR:
                {
                    m_GachaRenditionCtrl.PlayTornado(RarityType.UR);
                    break;
                }
            case RarityType.NON:
                {
                    m_GachaRenditionCtrl.PlayTornado(RarityType.R);
                    break;
                }
        }
    }

    /// <summary>
    /// 魔法陣色変更アニメの再生
    /// </summary>
    /// <param name="response">ガチャ情報</param>
    /// <param name="index">実際に表示するガチャ景品のindex</param>
    public void ChangeMahojinColorAnim(GachaResultResponseVO response, int index)
    {
        // N and R share the NR animation pair; NON rewards (items and coins) get no color change.
        switch (GetRewardRarity(response, index))
        {
            case RarityType.N:
            case RarityType.R:
                {
                    m_GachaRenditionCtrl.MahojinChangeColorAnim(MAHOJIN_CHANGE_NR,MAHOJIN_KEEP_NR);
                    break;
                }
            case RarityType.SR:
                {
                    m_GachaRenditionCtrl.MahojinChangeColorAnim(MAHOJIN_CHANGE_SR, MAHOJIN_KEEP_SR);
                    break;
                }
            case RarityType.UR:
                {
                    m_GachaRenditionCtrl.MahojinChangeColorAnim(MAHOJIN_CHANGE_UR, MAHOJIN_KEEP_UR);
                    break;
                }
            case RarityType.NON:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// 魔法陣アニメ逆回転アニメの再生
    /// </summary>
    /// <param name="response"></param>
    /// <param name="index"></param>
    public void BackMahojinColorAnim(GachaResultResponseVO response, int index)
    {
        // Mirrors ChangeMahojinColorAnim for the reverse animation; NON plays nothing.
        switch (GetRewardRarity(response, index))
        {
            case RarityType.N:
            case RarityType.R:
                {
                    m_GachaRenditionCtrl.MahojinBackAnim(MAHOJIN_BACK_NR);
                    break;
                }
            case RarityType.SR:
                {
                    m_GachaRenditionCtrl.MahojinBackAnim(MAHOJIN_BACK_SR);
                    break;
                }
            case RarityType.UR:
                {
                    m_GachaRenditionCtrl.MahojinBackAnim(MAHOJIN_BACK_UR);
                    break;
                }
            case RarityType.NON:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// 各ガチャ景品のレアリティを取得
    /// </summary>
    /// <param name="response">ガチャ情報</param>
    /// <param name="index">実際に表示するガチャ景品のindex</param>
    /// <returns>レアリティ</returns>
    private RarityType GetRewardRarity(GachaResultResponseVO response, int index)
    {
        // Rarity comes from the character or accessory master data, and the master rarity's
        // integer value is taken as a RarityType by its number.
        RewardBase rewardBase = response.gacha[index];
        RarityType type = RarityType.NON;
        switch (rewardBase.m_RewardType)
        {
            case RewardType.CHARA:
                {
                    chara_mast_VO charaVO = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(rewardBase.m_RewardId);
                    type = (RarityType)(int)charaVO.rarity;
                    break;
                }
            case RewardType.ACCESSORY:
                {
                    accessory_mast_VO accessoryVO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(rewardBase.m_RewardId);
                    type = (RarityType)(int)accessoryVO.rarity;
                    break;
                }
            // Items, coins and soul have no rarity here and yield NON.
            case RewardType.ITEM:
            case RewardType.GOLD_COIN:
            case RewardType.COPPER_COIN:
            case RewardType.SILVER_COIN:
            case RewardType.SOUL:
                break;
            // Unknown reward types are logged and also yield NON.
            default:
                m_BaseDebug.LogError("存在しないRewardTypeです：" + rewardBase.m_RewardType);
                break;
        }

        return type;
    }

    /// <summary>
    /// 新規キャラか確認
    /// </summary>
    /// <returns>
    /// true:新規キャラ
    /// false:すでにもっているキャラ
    /// </returns>
    private bool CheckNewChara()
    {
        // Non-character rewards fail the cast and return false.
        CharaRewardVO charaRewardVO = (m_GachaResultResponseVO.gacha[m_RewardIndex] as CharaRewardVO);
        if (charaRewardVO != null)
        {
            if (charaRewardVO.isNew)
            {
                // Adds and saves the ID; nothing here checks whether it is already in the list.
                m_NewCharaIds.Add(charaRewardVO.chara_id);
                CharaProxy.SaveNewCharaIds(m_NewCharaIds);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// ボタンの表示を管理する
    /// </summary>
    /// <param name="isSkipTime">スキップ用の時間で動いているか、通常待機か</param>
    private void SetRanditionButton(bool isSkipTime = false)
    {
        // isSkipTime true multiplies every delay by 0, so the button appears at once; the default
        // false keeps the delays.
        m_BaseDebug.Log("SetRanditionButton");

        //　スキップ時間を適用するときは0倍
        float skipCoefficient = isSkipTime ? 0 : 1;

        if (this.IsLastRendition() == false)
        {
            m_GachaRenditionCtrl.GetGachaRenditionNextButton().gameObject.SetActive(false);
            m_GachaRenditionCtrl.GetGachaRenditionFinishButton().gameObject.SetActive(false);

            // Example: index 2 with SR is a double rendition, so the button returns after 0.2 s;
            // index 0 waits 0.5 s.
            float time = 0.0f;
            // ダブル演出だったら延長して試合状況見れるように
            if (1 <= m_RewardIndex && GetRewardRarity(m_GachaResultResponseVO, m_RewardIndex) != RarityType.UR)
            {
                time = NEXT_RENDITION_DOUBLE_WAIT_TIME;
            }
            else
            {
                time = NEXT_RENDITION_WAIT_TIME;
            }

            // 次表示ボタンを遅く実行
            StartCoroutine(OutGameUtility.CoWaitTime(time * skipCoefficient, () =>
            {
                // The delayed callback does nothing if the button is gone or a skip started
                // meanwhile.
                if (m_GachaRenditionCtrl.GetGachaRenditionNextButton() == null) { return; }
                if (m_IsSkip == true) { return; }

                m_GachaRenditionCtrl.GetGachaRenditionNextButton().gameObject.SetActive(true);
            }));
        }
        else
        {
            // On the last reward every button is hidden and the next button returns bound to
            // ShowResultDialogCallBack.
            m_GachaRenditionCtrl.GetGachaRenditionFinishButton().gameObject.SetActive(false);
            m_GachaRenditionCtrl.GetGachaRenditionSkipButton().gameObject.SetActive(false);
            m_GachaRenditionCtrl.GetGachaRenditionNextButton().gameObject.SetActive(false);

            // ラストだったら非表示にしたあと表示
            StartCoroutine(OutGameUtility.CoWaitTime(NEXT_RENDITION_WAIT_TIME * skipCoefficient, () =>
            {
                if (m_GachaRenditionCtrl.GetGachaRenditionNextButton() == null) { return; }
                if (m_IsSkip == true) { return; }

                m_GachaRenditionCtrl.GetGachaRenditionNextButton().gameObject.SetActive(true);
                m_GachaRenditionCtrl.GetGachaRenditionNextButton().SetOnPointerClickCallback(ShowResultDialogCallBack);
            }));
        }
    }

    /// <summary>
    /// ガチャ演出開始ボタンコールバック
    /// </summary>
    private void GachaRenditionStartCallBack()
    {
        m_BaseDebug.Log("GachaRenditionStartCallBack");
        // m_ClickLock blocks repeated taps; it stays set until the flow reaches CLICK_WAIT_INIT
        // again.
        if (m_ClickLock == true) { return; }
        m_ClickLock = true;
        m_GachaRenditionCtrl.GetTapToNextIcon().SetActive(false);

        // Door SE plays 0.7 s after the tap unless a skip started meanwhile.
        StartCoroutine(OutGameUtility.CoWaitTime(0.7f, () =>
            {
                // 扉音
                if (m_IsSkip == false)
                {
                    SA.m_SoundManagerCtrl.PlaySE(OutGameConst.se_GachaDoorOpen, 1.0f, 1.0f);
                }
            }));

        ModeChange(MODE.OPEN_RENDITION_INIT);
    }

    /// <summary>
    /// ガチャ演出BGMの再生
    /// </summary>
    /// <param name="isDelay">演出が始まるタイミングに同期するか</param>
    private void PlayGachaBGM(bool isDelay = true)
    {
        string bgmName = OutGameConst.se_GachaRenditionBGM;

        // Before the battle tutorial is finished, the tutorial version of the rendition BGM is
        // used.
        if (SVO.user_data.IsFinishedTutorial(TutorialManager.CATEGORY.BATTLE) == false)
        {
            //バトルチュートリアル完了前はガチャ演出BGMをチュートリアルガチャ演出BGMに変更
            bgmName = OutGameConst.se_TutorialGachaRenditionBGM;
        }

        // すでに同じ曲が流れていたら再生しない
        if (SA.m_SoundManagerCtrl.IsPlayBGMbyName(bgmName)) { return; }

        // Delayed playback lines the BGM up with the rendition start; the skip path passes false
        // to start it immediately.
        if (isDelay == true)
        {
            StartCoroutine(OutGameUtility.CoWaitTime(0.5f, () =>
            {
                // BGMが選べないから止めて、流す
                SA.m_SoundManagerCtrl.PlayBGM(bgmName, 1.0f, false);
            }));
        }
        else
        {
            SA.m_SoundManagerCtrl.PlayBGM(bgmName, 1.0f, false);
        }
    }

    /// <summary>
    /// ガチャ演出を次の段階へ進むコールバック
    /// </summary>
    private void GachaRenditionNextCallBack()
    {
        m_BaseDebug.Log("GachaRenditionNextCallBack");
        // Ignored while clicks are locked.
        if (m_ClickLock == true) { return; }

        // 一回目の演出からお披露目カメラにズームが終わってなかったらreturn
        if (m_GachaRenditionCtrl.RenditionIsSummonZoomOut() == false)
        {
            // Taps before the zoom-out finishes return without taking the lock, so a later tap
            // still works.
            return;
        }

        m_ClickLock = true;

        m_GachaRenditionCtrl.GetGachaRenditionNextButton().gameObject.SetActive(false);
        m_GachaRenditionCtrl.GetGachaRenditionFinishButton().gameObject.SetActive(false);

        // The magic circle reverses for the reward being left, before the index moves.
        BackMahojinColorAnim(m_GachaResultResponseVO, m_RewardIndex);

        // ボタンが消えきれてなくて、また再生しちゃうから、ボタンの表示が消えるとおもわれるタイミングに合わせる
        StartCoroutine(OutGameUtility.CoWaitTime(0.3f, () =>
        {
            // The index advances after 0.3 s, once the hidden buttons are gone.
            m_RewardIndex++;

            // 演出が最後まで行った場合
            if (this.IsAllSpine())
            {
                // After the last reward the parent gacha scene is switched to
                // GACHA_RENDITION_LOOP.
                m_SQ_GachaCtrl.ModeChange(SQ_GachaCtrl.MODE.GACHA_RENDITION_LOOP);

                m_GachaRenditionCtrl.GetGachaRenditionNextButton().gameObject.SetActive(false);
                m_GachaRenditionCtrl.GetGachaRenditionFinishButton().gameObject.SetActive(false);

                StartCoroutine(OutGameUtility.CoWaitTime(1.3f, () =>
                    {
                        // After 1.3 s the rendition object is hidden when the result uses a scroll
                        // list, otherwise the finish button appears; either way clicks are
                        // unlocked.
                        if (GachaRenditionResultCtrl.Instance.IsUseScrollList) // Trueならドン＆ダンアウト＆Falseを待ちたい
                        {
                            m_GachaRenditionCtrl.gameObject.SetActive(false);
                        }
                        else
                        {
                            m_GachaRenditionCtrl.GetGachaRenditionFinishButton().gameObject.SetActive(true);
                        }

                        ModeChange(MODE.CLICK_WAIT_INIT);
                    }));

                // The prize name fades out while the 1.3 s timer runs.
                m_GachaRenditionCtrl.PrizeNameFadeOutRq();
            }
            else
            {
                // More rewards remain, so the next reveal starts through NEXT_RENDITION_INIT.
                ModeChange(MODE.NEXT_RENDITION_INIT);
            }
        }));
    }

    /// <summary>
    /// ガチャ結果表示コールバック
    /// </summary>
    private void ShowResultDialogCallBack()
    {
        m_BaseDebug.Log("ガチャ結果コールバック");
        // Bound only on the last reward by SetRanditionButton; unlike GachaRenditionNextCallBack
        // it does not advance m_RewardIndex.
        if (m_ClickLock == true) { return; }
        m_ClickLock = true;

        // 演出が最後まで行った場合
        if (this.IsLastRendition())
        {
            m_SQ_GachaCtrl.ModeChange(SQ_GachaCtrl.MODE.GACHA_RENDITION_LOOP);

            m_GachaRenditionCtrl.GetGachaRenditionNextButton().gameObject.SetActive(false);
            m_GachaRenditionCtrl.GetGachaRenditionFinishButton().gameObject.SetActive(false);

            StartCoroutine(OutGameUtility.CoWaitTime(1.3f, () =>
                {
                    if (GachaRenditionResultCtrl.Instance.IsUseScrollList) // TrueならドンアンＯＵＴ＆Falseを待ちたい
                    {
                        m_GachaRenditionCtrl.gameObject.SetActive(false);
                    }
                    else
                    {
                        m_GachaRenditionCtrl.GetGachaRenditionFinishButton().gameObject.SetActive(true);
                    }

                    this.ModeChange(MODE.CLICK_WAIT_INIT);
                }));
            m_GachaRenditionCtrl.PrizeNameFadeOutRq();
        }
    }

    /// <summary>
    /// 新規キャラ入店ボタンコールバック
    /// </summary>
    private void NewCharaEntryDialogCallBack()
    {
        m_BaseDebug.Log("NewCharaEntryDialogCallBack");
        // m_IsCharaDialogOpen, not m_ClickLock, guards against a double tap; the dialog wait loops
        // reset it.
        if (m_IsCharaDialogOpen == true) { return; }
        m_IsCharaDialogOpen = true;

        ModeChange(MODE.NEW_CHARA_ENTRY_INIT);
    }

    /// <summary>
    /// キャラランクアップボタンコールバック
    /// </summary>
    private void CharaRankUpDialogCallBack()
    {
        m_BaseDebug.Log("CharaRankUpDialogCallBack");
        // Same double-tap guard as the new character callback.
        if (m_IsCharaDialogOpen == true) { return; }
        m_IsCharaDialogOpen = true;

        ModeChange(MODE.CHARA_RANK_UP_INIT);
    }

    /// <summary>
    /// スキップボタンコールバック
    /// </summary>
    private void SkipButtonCallBack()
    {
        m_BaseDebug.Log("SkipButtonCallBack");

        // スキップ可能なときのみ
        if (m_CanSkip == false) { return; }
        // Only one skip is accepted: m_CanSkip is cleared here, and m_IsSkip, set below, is not
        // set back to false anywhere in this class.
        m_CanSkip = false;

        // Set before SelectCharaSituationOrder so the mode it picks is not overwritten;
        // CLICK_WAIT_INIT also releases the click lock.
        ModeChange(MODE.CLICK_WAIT_INIT);

        m_IsSkip = true;

        // Nextボタンが表示されていたらrewardIndexを更新する
        if (m_GachaRenditionCtrl.GetGachaRenditionNextButton().gameObject.activeSelf)
        {
            // A visible next button means the current reward has been fully revealed, so the scan
            // starts at the following one.
            m_RewardIndex++;
        }

        // Jumps to the next new or ranked-up character, or to the result if none remains.
        this.SelectCharaSituationOrder();

        m_GachaRenditionCtrl.GetGachaRenditionSkipButton().gameObject.SetActive(false);
        m_GachaRenditionCtrl.GetGachaRenditionNextButton().gameObject.SetActive(false);

        // 流れてるガチャ演出の効果音を全停止
        SA.m_Adx2Manager.Stop(Adx2Const.CATEGORY.SE);

        // スキップ時のSE
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);


        // Tells the rendition controller to jump past its animations.
        m_GachaRenditionCtrl.SetSkip();

        // BGM starts immediately, or keeps playing if the same track already is.
        this.PlayGachaBGM(false);
    }

    /// <summary>
    /// 次になるものを選択する
    /// </summary>
    private void SelectCharaSituationOrder()
    {
        m_BaseDebug.Log("SelectNewCharaOrder");
        m_BaseDebug.Log(m_RewardIndex);

        // ガチャ演出が終了したなら、
        if (this.IsAllSpine())
        {
            // Past the last reward: the result opens and clicks are unlocked.
            m_BaseDebug.Log("演出終了");
            this.OpenResultDialog();
            this.ModeChange(MODE.CLICK_WAIT_INIT);
            return;
        }


        // 次の演出のキャラが新規なら演出をする-----------------------
        CharaRewardVO tmpCharaRewardVO = (m_GachaResultResponseVO.gacha[m_RewardIndex] as CharaRewardVO);
        // Only character rewards can open a dialog; for others the scan continues while skipping.
        if (tmpCharaRewardVO != null)
        {
            if (tmpCharaRewardVO.isNew)
            {
                // Any rank-up dialog still open from an earlier reward is closed first.
                if (m_CharaRankUpDialogCtrl != null)
                {
                    m_CharaRankUpDialogCtrl.CloseRq(false);
                }
                m_GachaRenditionCtrl.GetGachaRenditionNextButton().gameObject.SetActive(false);
                m_GachaRenditionCtrl.GetGachaRenditionFinishButton().gameObject.SetActive(false);
                m_GachaRenditionCtrl.GetGachaRenditionSkipButton().gameObject.SetActive(false);
                // The skip path does not pass through CheckNewChara, so the ID is recorded and
                // saved here.
                m_NewCharaIds.Add(tmpCharaRewardVO.chara_id);
                CharaProxy.SaveNewCharaIds(m_NewCharaIds);
                ModeChange(MODE.NEW_CHARA_ENTRY_INIT);
                return;
            }
            else if (tmpCharaRewardVO.chara_rank_before < tmpCharaRewardVO.chara_rank_after)
            {
                // Closes any open character dialog before the rank-up dialog opens.
                CloseCharaEventDialog();
                m_GachaRenditionCtrl.GetGachaRenditionNextButton().gameObject.SetActive(false);
                m_GachaRenditionCtrl.GetGachaRenditionFinishButton().gameObject.SetActive(false);
                m_GachaRenditionCtrl.GetGachaRenditionSkipButton().gameObject.SetActive(false);
                ModeChange(MODE.CHARA_RANK_UP_INIT);
                return;
            }
        }

        // While skipping, plain rewards are passed over by recursion. Example with 10 rewards,
        // skipping at index 1 and a new character at 4: calls run for 1, 2, 3, then 4 enters
        // NEW_CHARA_ENTRY_INIT. Without skipping nothing changes here.
        if (m_IsSkip == true)
        {
            m_RewardIndex++;
            this.SelectCharaSituationOrder();
        }
    }

    /// <summary>
    /// ガチャ演出終了時にガチャ結果表示を開く処理
    /// </summary>
    private void OpenResultDialog()
    {
        // The parent gacha scene moves to GACHA_RENDITION_LOOP and both buttons are hidden before
        // the result.
        m_SQ_GachaCtrl.ModeChange(SQ_GachaCtrl.MODE.GACHA_RENDITION_LOOP);
        m_GachaRenditionCtrl.GetGachaRenditionNextButton().gameObject.SetActive(false);
        m_GachaRenditionCtrl.GetGachaRenditionFinishButton().gameObject.SetActive(false);

        // The finish button appears after 1.7 s, unless it no longer exists.
        StartCoroutine(OutGameUtility.CoWaitTime(1.7f, () =>
            {
                if (m_GachaRenditionCtrl.GetGachaRenditionFinishButton() == null) { return; }

                m_GachaRenditionCtrl.GetGachaRenditionFinishButton().gameObject.SetActive(true);
            }));

        // Closes any character dialog still open from the skip path.
        this.CloseCharaEventDialog();

        // With a scroll-list result the rendition object is hidden at once.
        if (GachaRenditionResultCtrl.Instance.IsUseScrollList)
        {
            m_GachaRenditionCtrl.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// キャラ関連ダイアログのクローズリクエスト
    /// </summary>
    private void CloseCharaEventDialog()
    {
        // Requests close on whichever character dialogs have been created.
        if (m_NewCharaEntryDialogCtrl != null)
        {
            m_NewCharaEntryDialogCtrl.CloseRq(false);
        }

        if (m_CharaRankUpDialogCtrl != null)
        {
            m_CharaRankUpDialogCtrl.CloseRq(false);
        }
    }

    /// <summary>
    /// 新規キャラクター加入ダイアログをロードする
    /// </summary>
    private void LoadNewCharaEntryDialog()
    {
        m_BaseDebug.Log("LoadNewCharaEntryDialog");
        m_NewCharaEntryDialogCtrl.SetButtonCallBack(() =>
        {
            // スキップ処理なら
            if (m_IsSkip)
            {
                m_NewCharaEntryDialogCtrl.CloseRq(true);        // trueでsendしない
            }
            else
            {
                m_NewCharaEntryDialogCtrl.GachaCloseRq();       // もう繋がらないからSEを鳴らしていい
            }
        });

        // The dialog shows the character at m_RewardIndex; the reward ID is looked up as a
        // character ID.
        string charaID = m_GachaResultResponseVO.gacha[m_RewardIndex].m_RewardId;
        m_BaseDebug.Log("charaID:" + charaID);
        chara_mast_VO charaMastVO = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(charaID);

        // The camera zooms out as the dialog is prepared.
        m_GachaRenditionCtrl.RenditionSummonZoomOutRq();

        // When setup completes, the background fades back over 0.3 s and the fade's end sets
        // m_LoadNewCharaEntryDialogCtrl, which NEW_CHARA_ENTRY_LOOP waits for; the dialog opens
        // alongside the fade.
        m_NewCharaEntryDialogCtrl.Setup(charaMastVO, NewCharaEntryDialogCtrl.EntryType.NEW, () =>
        {
            m_GachaRenditionCtrl.FadeRq(true, 0.3f, () =>
                {
                    m_LoadNewCharaEntryDialogCtrl = true;
                }, false);

            // スキップ処理なら
            if (m_IsSkip)
            {
                // OpenRq(true) while skipping, GachaOpenRq otherwise; NEW_CHARA_ENTRY_LOOP checks
                // IsOpen or IsGachaOpen to match.
                m_NewCharaEntryDialogCtrl.OpenRq(true);
            }
            else
            {
                m_NewCharaEntryDialogCtrl.GachaOpenRq();
            }
        });
    }

    /// <summary>
    /// キャラランクアップダイアログをロードする
    /// </summary>
    private void LoadCharaRankUpDialog() 
    {
        m_BaseDebug.Log("LoadCharaRankUpDialog");
        // The setup callback marks the dialog loaded and opens it, which CHARA_RANK_UP_LOOP waits
        // for.
        m_CharaRankUpDialogCtrl.Setup(m_GachaResultResponseVO.gacha[m_RewardIndex], () =>
        {
            m_LoadCharaRankUpDialogCtrl = true;
            m_CharaRankUpDialogCtrl.OpenRq(true);
        });
    }

    /// <summary>
    /// 状況に応じてダイアログを自動で選択する
    /// 新規加入、ランクアップ、ボタン
    /// </summary>
    private void SelectCharaDialog()
    {
        // Called after the zoom-out fade; chooses between the new character dialog, the rank-up
        // dialog and the plain next button.
        CharaRewardVO tmpCharaRewardVO = null;
        
        // 全部の演出終わってたらnull
        if (this.IsAllSpine() == false)
        {
            tmpCharaRewardVO = (m_GachaResultResponseVO.gacha[m_RewardIndex] as CharaRewardVO);
        }

        // No current reward or a non-character reward: plain next button with the default delay.
        if (tmpCharaRewardVO == null)
        {
            this.SetRanditionButton();
            ModeChange(MODE.CLICK_WAIT_INIT);
        }
        else if (this.CheckNewCharaEntry(tmpCharaRewardVO))
        {
            // For a new character the next tap opens the entry dialog; the mode parks in
            // CLICK_WAIT_LOOP, so m_ClickLock stays set and the dialog callback uses its own
            // guard.
            m_GachaRenditionCtrl.GetGachaRenditionNextButton().SetOnPointerClickCallback(NewCharaEntryDialogCallBack);
            m_NewCharaIds.Add(tmpCharaRewardVO.chara_id);
            CharaProxy.SaveNewCharaIds(m_NewCharaIds);
            this.ModeChange(MODE.CLICK_WAIT_LOOP);
        }
        else if (this.CheckCharaRankUp(tmpCharaRewardVO))
        {
            // For a rank-up the next button shows at once and opens the rank-up dialog; finish and
            // skip are hidden.
            m_GachaRenditionCtrl.GetGachaRenditionNextButton().gameObject.SetActive(true);
            m_GachaRenditionCtrl.GetGachaRenditionFinishButton().gameObject.SetActive(false);
            m_GachaRenditionCtrl.GetGachaRenditionSkipButton().gameObject.SetActive(false);
            m_GachaRenditionCtrl.GetGachaRenditionNextButton().SetOnPointerClickCallback(CharaRankUpDialogCallBack);
            ModeChange(MODE.CLICK_WAIT_LOOP);
        }
        else
        {
            // Otherwise the next tap advances to the following reward after SetRanditionButton's
            // default delay.
            m_GachaRenditionCtrl.GetGachaRenditionNextButton().SetOnPointerClickCallback(GachaRenditionNextCallBack);
            SetRanditionButton();
            ModeChange(MODE.CLICK_WAIT_INIT);
        }

    }

    /// <summary>
    /// 新規キャラクター加入ダイアログをロードする、ロードしないを状況に応じて判断
    /// </summary>
    /// <returns>true : 新規キャラダイアログを出す　false : 新規キャラダイアログをださない</returns>
    private bool CheckNewCharaEntry(CharaRewardVO charaRewardVO)
    {
        m_BaseDebug.Log("CheckNewCharaEntry");
        if (charaRewardVO != null)
        {
            // The argument only decides the null check; isNew is read from the reward at
            // m_RewardIndex.
            CharaRewardVO tmpCharaRewardVO = (m_GachaResultResponseVO.gacha[m_RewardIndex] as CharaRewardVO);

            if (tmpCharaRewardVO.isNew)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// キャラクターランクアップダイアログをロードする、ロードしないを状況に応じて判断
    /// </summary>
    /// <returns>true : キャラランクアップダイアログを出す　false : キャラランクアップダイアログを出さない</returns>
    private bool CheckCharaRankUp(CharaRewardVO charaRewardVO)
    {
        m_BaseDebug.Log("CheckCharaRankUp");
        if (charaRewardVO != null)
        {
            // A rank-up means the rank after the gacha is higher than before; equal ranks do not
            // count.
            if (charaRewardVO.chara_rank_before < charaRewardVO.chara_rank_after)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// レンジション再生前の状態にして帰す
    /// </summary>
    public void FadeInRendition(Action onFinished = null)
    {
        // Fades the background back over 0.2 s and fades out the prize name; onFinished runs from
        // the fade.
        m_GachaRenditionCtrl.FadeRq(false, NEXT_RENDITION_DOUBLE_WAIT_TIME, onFinished, true);

        m_GachaRenditionCtrl.PrizeNameFadeOutRq();
    }

    /// <summary>
    /// シーンを閉じるリクエスト
    /// </summary>
    public override void CloseRq()
    {
        // Closing goes through CLOSE_INIT so the fade finishes before the scene unloads.
        ModeChange(MODE.CLOSE_INIT);
    }

    /// <summary>
    /// シーンが閉じたか
    /// </summary>
    /// <returns>true : 閉じた false : 閉じてない</returns>
    public override bool IsClose()
    {
        // These three modes count as closed. CLOSE_LOOP reaches CLOSE once the unload has been
        // requested.
        return m_Mode == MODE.CLOSE || m_Mode == MODE.ERROR_FINISH || m_Mode == MODE.MY_PAGE_LOOP;
    }

    //=========================================================================
    // 共通 エラー処理
    //=========================================================================
    /// <summary>
    /// APIエラー
    /// </summary>
    public override void HandleError(string responceCode)
    {
        m_BaseDebug.Log("エラー");

        // ERROR_DIALOG_LOOP idles Update while the error dialog is open.
        ModeChange(MODE.ERROR_DIALOG_LOOP);
        SA.m_APIErrorDialogCtrl.OpenErrorDialog(responceCode, (APIErrorDialogCtrl.ERROR_TYPE errorType) =>
        {
            // After a common (retry) error, the scene returns to m_RecoverMode, which is CLOSE_INIT,
            // and closes. After an application API error, it stops at ERROR_FINISH. Any other
            // error type leaves the scene in ERROR_DIALOG_LOOP.
            if (errorType == APIErrorDialogCtrl.ERROR_TYPE.COMMON)
            {
                ModeChange(m_RecoverMode);
            }
            else if (errorType == APIErrorDialogCtrl.ERROR_TYPE.APPLICATION_API)
            {
                ModeChange(MODE.ERROR_FINISH);
            }
        }, string.Empty, true);
    }

    /// <summary>
    /// ガチャレスポンスデバッグ用
    /// </summary>
    private void ResponseGachaDebug()
    {
    }
}
