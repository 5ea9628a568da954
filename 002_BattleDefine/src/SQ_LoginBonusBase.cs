/*
 * Shared state machine and helpers for the login bonus screens. The current mode and the time
 * spent in it live in m_Mode and m_StateTime. ModeChange logs the outgoing mode with its time,
 * resets the timer, and reports the new mode name to the global SQ manager when one exists. Run
 * starts at START, CloseRq locks clicks and moves to CLOSE_INIT, and IsClose reports CLOSE or
 * RETURN_MY_PAGE. The helpers build the navigation character and emote, check that all UI parts
 * and backgrounds are ready, send API errors through a dialog back to m_RecoverMode, and destroy
 * every UI part along with the shared login bonus data.
 */
using UnityEngine;

/// <summary>
/// ログインボーナスのタイプごとに、全体コントロールをまとめるスクリプト
/// </summary>
public class SQ_LoginBonusBase : MonoBehaviour
{
    /// <summary>
    /// モード
    /// </summary>
    public MODE mode { get { return m_Mode; } }

    /// <summary>
    /// モード
    /// </summary>
    [SerializeField]
    protected MODE m_Mode;

    /// <summary>
    /// 自分の状態で経過した時間
    /// </summary>
    protected float m_StateTime;

    /// <summary>
    /// モード
    /// </summary>
    public enum MODE
    {
        NONE,

        START,

        DAILY_LOGIN_API_INIT,
        DAILY_LOGIN_API_LOOP,

        LAYER_CREATE_INIT,
        LAYER_CREATE_LOOP,

        BANNER_LOAD_ERROR_DIALOG_LISTCHECK,
        BANNER_LOAD_ERROR_DIALOG_OPEN,
        BANNER_LOAD_ERROR_DIALOG_LOOP,

        UI_CREATE_INIT,
        UI_CREATE_LOOP,

        EMOTE_CREATE_INIT,
        EMOTE_CREATE_LOOP,

        COMEBACK_CAMPAIGN_OPEN_INIT,
        COMEBACK_CAMPAIGN_OPEN_LOOP,

        UI_OPEN_INIT,
        UI_OPEN_LOOP,

        CAMPAIGN_OPEN_INIT,
        CAMPAIGN_OPEN_LOOP,

        PARALLEL_LOGIN_BONUS_UI_LOAD_INIT,
        PARALELLE_LOGIN_BONUS_UI_LOAD_LOOP,

        PARALLEL_LOGIN_BONUS_UI_OPEN_INIT,
        PARALLEL_LOGIN_BONUS_UI_OPEN_LOOP,

        LOGIN_BONUS_UI_LOAD_INIT,
        LOGIN_BONUS_UI_LOAD_LOOP,

        MARK_ANIME_INIT,
        MARK_ANIME_LOOP,

        MESSAGE_INIT,
        MESSAGE_LOOP,

        CLICK_INIT,
        CLICK_LOOP,

        UI_CLOSE_INIT,
        UI_CLOSE_LOOP,

        CLOSE_INIT,
        CLOSE_LOOP,
        /// <summary>
        /// CLOSE and RETURN_MY_PAGE are the two modes that IsClose treats as finished.
        /// </summary>
        CLOSE,

        RETURN_MY_PAGE,

        FADE_IN_INIT,
        FADE_IN_LOOP,

        WHITE_FADE_IN_INIT,
        WHITE_FADE_IN_LOOP,

        FADE_OUT_INIT,
        FADE_OUT_LOOP,

        WHITE_FADE_OUT_INIT,
        WHITE_FADE_OUT_LOOP,

        /// <summary>
        /// ERROR_FINISH is the mode held while HandleError's dialog is open.
        /// </summary>
        ERROR_FINISH,
    }

    /// <summary>
    /// 戻る時のモードを記録しておく用変数
    /// </summary>
    protected MODE m_RecoverMode;

    /// <summary>
    /// エモート
    /// </summary>
    protected EmoteCtrl m_EmoteCtrl;

    /// <summary>
    /// Holds the emote controller that CreateEmote copies into m_EmoteCtrl.
    /// </summary>
    [SerializeField]
    protected EmoteRenderImageCtrl m_EmoteRenderImageCtrl;

    /// <summary>
    /// ログインボーナスUI
    /// </summary>
    [SerializeField]
    protected LoginBonusUICtrl m_LoginBonusUICtrl;

    /// <summary>
    /// 背景UI
    /// </summary>
    [SerializeField]
    protected UIBackgroundBase m_BackgroundCtrl;

    /// <summary>
    /// フロント背景
    /// </summary>
    [SerializeField]
    protected UIBackgroundBase m_FrontBackgroundCtrl;

    /// <summary>
    /// メッセージコントロール
    /// </summary>
    [SerializeField]
    protected LoginBonusMessageCtrl m_LoginBonusMessageCtrl;

    /// <summary>
    /// スクリーンコントロール
    /// </summary>
    [SerializeField]
    protected LoginBonusScreenButtonCtrl m_ScreenButtonCtrl;

    /// <summary>
    /// フロント背景ロード中にクリックできないようにする。
    /// 最初のUIが表示されるまではクリック貫通を防止するため、デフォルトをtrueにしておく。
    /// </summary>
    protected bool m_ClickLock = true;

    /// <summary>
    /// フロント背景画像の配置場所
    /// </summary>
    [SerializeField]
    protected RectTransform m_FrontBGParentTransform;

    /// <summary>
    /// Logging for this instance is switched on in Awake.
    /// </summary>
    protected BaseDebug m_BaseDebug = new BaseDebug();

    // ======================================================================
    // 共通関数
    // ======================================================================

    /// <summary>
    /// 開始フラグ
    /// </summary>
    public void Run()
    {
        // Calling Run again restarts from START and resets the state timer.
        ModeChange(MODE.START);
    }

    /// <summary>
    /// このクラスの終了判定
    /// </summary>
    /// <returns>終了: true, 完了としない: false</returns>
    public bool IsClose()
    {
        // Both the normal close and the return to my page count as finished for the caller.
        return (m_Mode == MODE.CLOSE) ||
            (m_Mode == MODE.RETURN_MY_PAGE);
    }

    /// <summary>
    /// モードを変更する
    /// </summary>
    /// <param name="mode">新しいモード</param>
    public void ModeChange(MODE mode)
    {
        // The log shows the mode being left and how long it ran, because m_StateTime is reset only
        // after logging.
        m_BaseDebug.Log("MODE:" + m_Mode + " TIME:" + m_StateTime);

        m_Mode = mode;
        // Every transition restarts the state timer, including a change to the same mode.
        m_StateTime = 0.0f;

        // Modes are reported by name, so renaming an enum member changes the string the SQ manager
        // receives.
        if (SA.m_SQManager != null)
        {
            SA.m_SQManager.SetCurrentSQMode(mode.ToString());
        }
    }

    /// <summary>
    /// クローズ処理を依頼
    /// </summary>
    public void CloseRq()
    {
        // クリックをロックする
        m_ClickLock = true;

        // Going to CLOSE_INIT starts the close sequence from its INIT step, whatever mode was
        // running.
        ModeChange(MODE.CLOSE_INIT);
    }


    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        // Debug output is switched on for every instance as soon as the component wakes.
        m_BaseDebug.on = true;
    }

    // ======================================================================
    // 派生クラス用関数
    // ======================================================================

    /// <summary>
    /// オブジェクトとスクリプトの参照削除処理を行います。
    /// </summary>
    protected void AllDestroyGameObjectAndCtrl()
    {
        // すべてのUI削除処理
        if (m_LoginBonusUICtrl != null)
        {
            // Each part's GameObject is destroyed and its reference nulled, so a second call finds
            // nulls and skips them. Unity's null test also treats already destroyed objects as
            // null. The shared login bonus data is replaced afterwards with a fresh VO.
            Destroy(m_LoginBonusUICtrl.gameObject);
            m_LoginBonusUICtrl = null;
        }

        if (m_LoginBonusMessageCtrl != null)
        {
            Destroy(m_LoginBonusMessageCtrl.gameObject);
            m_LoginBonusMessageCtrl = null;
        }

        if (m_ScreenButtonCtrl != null)
        {
            Destroy(m_ScreenButtonCtrl.gameObject);
            m_ScreenButtonCtrl = null;
        }

        if (m_BackgroundCtrl != null)
        {
            Destroy(m_BackgroundCtrl.gameObject);
            m_BackgroundCtrl = null;
        }

        if (m_FrontBackgroundCtrl != null)
        {
            Destroy(m_FrontBackgroundCtrl.gameObject);
            m_FrontBackgroundCtrl = null;
        }

        // ログインボーナスのVOも参照削除しておく
        SVO.user_data.loginBonusVo = new LoginBonusVO();
    }

    /// <summary>
    /// OnDestroy
    /// </summary>
    protected void OnDestroy()
    {
        // Destroying this component also destroys the UI parts and resets the shared login bonus
        // data.
        AllDestroyGameObjectAndCtrl();
    }

    /// <summary>
    /// ナビゲーションキャラクターの設定
    /// </summary>
    protected void SetNavigationCharacter()
    {
        // ナビゲーション用キャラクターを設定
        SVO.on_view_chara = new CharaVO();
        // The ID is set first because every master lookup below is keyed by it. The costume ID
        // reuses the character ID.
        SVO.on_view_chara.chara_id = game_const_mast_Proxy.Get_string("NAVI_CHARA_ID");
        SVO.on_view_chara.costume_id = SVO.on_view_chara.chara_id;
        SVO.on_view_chara.m_chara_mast_VO = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(SVO.on_view_chara.chara_id);
        SVO.on_view_chara.m_chara_image_position_mast_VO = chara_image_position_mast_Proxy.Get_chara_image_position_mast_VO_From_chara_id(SVO.on_view_chara.chara_id);
        SVO.on_view_chara.m_chara_touch_rect_mast_VOs = chara_touch_rect_mast_Proxy.Get_chara_touch_rect_mast_VOs_From_chara_id(SVO.on_view_chara.chara_id);
        SVO.on_view_chara.m_chara_zoom_rect_mast_VOs = chara_zoom_rect_mast_Proxy.Get_chara_zoom_rect_mast_VOs_From_chara_id(SVO.on_view_chara.chara_id);
        SVO.on_view_chara.m_chara_voice_mast_VOs = chara_voice_mast_Proxy.Get_chara_voice_mast_VOs_From_chara_id(SVO.on_view_chara.chara_id);
    }

    /// <summary>
    /// エモートの作成を始める
    /// </summary>
    protected void CreateEmote()
    {
        // コントローラー類を作成
        m_EmoteCtrl = m_EmoteRenderImageCtrl.m_EmoteCtrl;

        // エモートでの初期化
        m_EmoteRenderImageCtrl.Init();
        // 設定した場所に移動
        m_EmoteRenderImageCtrl.SetPosition(EmoteRenderImageCtrl.AT_ACCESSORY_LIST_POSITION);

        // The render image side is initialised and moved before the emote controller is
        // initialised and asked to load.
        m_EmoteCtrl.Init(false);

        // エモートを作成
        m_EmoteCtrl.LoadPSB(null);
    }

    /// <summary>
    /// UIの作成が終わったかどうかの判定
    /// </summary>
    /// <returns>終わった: true, 作成中: false</returns>
    protected bool IsCompleteCreateUI()
    {
        // UIの作成が終わったか確認
        if (m_LoginBonusUICtrl == null) return false;
        // All five references must be set and both backgrounds must have finished loading. The
        // emote is not part of this check.
        if (m_LoginBonusMessageCtrl == null) return false;
        if (m_ScreenButtonCtrl == null) return false;
        if (m_BackgroundCtrl == null) return false;
        if (m_FrontBackgroundCtrl == null) return false;

        // ロード確認
        if (!m_BackgroundCtrl.isLoaded) return false;
        if (!m_FrontBackgroundCtrl.isLoaded) return false;

        return true;
    }

    /// <summary>
    /// レスポンス内のエラーコード処理
    /// </summary>
    /// <param name="responceCode"></param>
    protected void HandleError(string responceCode)
    {
        // The mode switches to ERROR_FINISH while the dialog is open. Callers must store the mode
        // to return to in m_RecoverMode before calling, because the dialog callback restores that
        // mode.
        ModeChange(MODE.ERROR_FINISH);
        SA.m_APIErrorDialogCtrl.OpenErrorDialog(
                responceCode,
                errorType =>
                {
                    if (errorType == APIErrorDialogCtrl.ERROR_TYPE.COMMON)
                    {
                        // COMMON goes through ModeChange, which resets the state timer and reports
                        // the mode. Any other result restores the mode directly and keeps the old
                        // timer.
                        ModeChange(m_RecoverMode);
                    }
                    else
                    {
                        m_Mode = m_RecoverMode;
                    }
                },
                string.Empty,
                true);
    }

    /// <summary>
    /// 背景画像のActive切り替え
    /// </summary>
    /// <param name="isBackGroundActive"></param>
    /// <param name="isParalleBackGroundAcitve"></param>
    /// <param name="isFrontBackGroundActive"></param>
    protected void SetBackGroundActive(bool isBackGroundActive, bool isParalleBackGroundAcitve, bool isFrontBackGroundActive)
    {
        // The back image and the parallel image are toggled on their Image components, while the
        // front background is toggled as a whole GameObject.
        m_BackgroundCtrl.SetBgImageActive(isBackGroundActive, isParalleBackGroundAcitve);
        // フロント画像のActive切り替え
        m_FrontBackgroundCtrl.gameObject.SetActive(isFrontBackGroundActive);
    }
}
