/*
 * Runs a shared menu dialog whose buttons switch scenes, open web views or start a GPGS
 * achievement sync, with all timed work done in Update. Open and close are requested by setting
 * flags, and Update applies a request only once the Animator has settled in CloseLoop or OpenLoop.
 * A list button stores its target in m_ChangeSQ, then either hands it to a one-shot callback or
 * closes the menu and steps the mode through a loading view to SQManager.LoadAsync.
 * OnGpgsAchievementShow starts a second mode chain: sign in, fetch the list, unlock the finished
 * entries one per busy wait, then show the achievements UI.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// 共通メニュー画面
/// </summary>
public class CommonMenuCtrl : BaseDialogCtrl
{
    /// <summary>
    /// Steps of the mode machine run by Update. Each case runs at most once per frame and moves to
    /// the next step through ModeChange.
    /// </summary>
    private enum MODE
    {
        NONE,
        /// <summary>
        /// Set by HandleError. Update has no case for this mode, so the machine idles here until
        /// another call changes the mode.
        /// </summary>
        ERROR_DIALOG_LOOP,

        CHANGE_SQ_INIT,
        CHANGE_SQ_LOOP,

        GPGS_TASK_START,
        GPGS_LOGIN_START,
        GPGS_LOGIN_LOOP,
        GPGS_GET_ACHIEVEMENT_LIST_START,
        GPGS_GET_ACHIEVEMENT_LIST_LOOP,
        GPGS_GET_ACHIEVEMENT_LIST_FINISH,
        GPGS_GET_ACHIEVEMENT_SEND_START,
        GPGS_GET_ACHIEVEMENT_SEND_LOOP,
        GPGS_GET_ACHIEVEMENT_SEND_WAIT,
        GPGS_SHOW_ACHIEVEMENTS,
        GPGS_TASK_CLOSE,
        GPGS_TASK_FINISH,
    }

    [SerializeField] private ButtonCtrl m_CharacterButton;
    [SerializeField] private CharacterReviseGuideEffectCtrl m_ReviseGuideEffect;
    [SerializeField] private ButtonCtrl m_AccessoryButton;
    [SerializeField] private ButtonCtrl m_PartyButton;
    [SerializeField] private ButtonCtrl m_QuestButton;
    [SerializeField] private ButtonCtrl m_RequestButton;
    [SerializeField] private ButtonCtrl m_GachaButton;
    [SerializeField] private ButtonCtrl m_MypageButton;
    [SerializeField] private NewCtrl m_CompletedRequestBadgeCtrl;

    [SerializeField] private ButtonCtrl m_ItemButton;
    [SerializeField] private ButtonCtrl m_ShopButton;
    [SerializeField] private ButtonCtrl m_PresentboxButton;
    [SerializeField] private ButtonCtrl m_ExchangeButton;
    [SerializeField] private ButtonCtrl m_InGameNotificationButton;
    [SerializeField] private ButtonCtrl m_MissionButton;
    [SerializeField] private ButtonCtrl m_UserInfoPageButton;
    [SerializeField] private ButtonCtrl m_FollowButton;
    [SerializeField] private ButtonCtrl m_ArchiveButton;
    [SerializeField] private ButtonCtrl m_NotificationButton;
    [SerializeField] private ButtonCtrl m_SettingButton;
    [SerializeField] private ButtonCtrl m_HelpButton;
    [SerializeField] private ButtonBalloonCtrl m_ShopBalloonIcon;
    [SerializeField] private ButtonCtrl m_GameInfoButton;
    [SerializeField] private ButtonCtrl m_TakeOverButton;
    [SerializeField] private ButtonCtrl m_InquiryButton;
    [SerializeField] private ButtonCtrl m_AchievementButton;
    [SerializeField] private GameObject m_AchievementBase;
    [SerializeField] public Toggle m_DebugToggle;
    [SerializeField] public Text m_DebugToggleText;

    [SerializeField] private ButtonCtrl m_CloseButton;

    [SerializeField] private GameObject m_TapIcon;

    private Animator m_Animator;
    /// <summary>
    /// Pending open and close requests. OpenRq and CloseRq each clear the other, so only the latest
    /// request is applied.
    /// </summary>
    private bool m_OpenRq;
    private bool m_CloseRq;
    private MODE m_Mode;
    /// <summary>
    /// Scene chosen by the last menu button. CHANGE_SQ_LOOP reads it on a later frame when it
    /// starts the load.
    /// </summary>
    private SQManager.SQ m_ChangeSQ;
    /// <summary>
    /// One-shot callbacks. Each is cleared after it runs, and OpenRq clears both, so they must be
    /// set after calling OpenRq.
    /// </summary>
    private Action m_CallbackClose;
    private Action<SQManager.SQ> m_CallbackButton;

    // GPGS
    private BaseDebug m_BaseDebug = new BaseDebug();
    /// <summary>
    /// Result of the achievement list call. GPGS_GET_ACHIEVEMENT_LIST_FINISH reads it to choose
    /// between sending unlocks and finishing.
    /// </summary>
    private bool m_IsGpgsAchievement;
    /// <summary>
    /// Index in the achievement list where the next SendGpgsAchievement pass resumes after a busy
    /// wait.
    /// </summary>
    private int m_CheckGpgsAchOfs;

    private void DestroyTutorialIcon()
    {
        // Once the my-page tutorial is finished, the icon is destroyed and the field is nulled.
        // This turns SetActiveTapIcon and SetPositionTapIcon into no-ops. The check runs again in
        // Awake, Init and Open.
        if (m_TapIcon != null
            && SVO.user_data.IsFinishedMyPageTutorial())
        {
            Destroy(m_TapIcon);
            m_TapIcon = null;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Turns on the logging used by SendGpgsAchievement.
        m_BaseDebug.on = true;

        m_Animator = GetComponent<Animator>();

        m_CloseButton.SetOnPointerClickCallback(CallbackCloseButton);

        // Registers this instance before the next lines run, because they and Init reach fields
        // through SA.m_CommonMenuCtrl, which relies on this assignment.
        SA.m_CommonMenuCtrl = this;

        // The badge and shop balloon start empty. Open fills them from the completed request count
        // and the shop banners each time the menu opens.
        m_CompletedRequestBadgeCtrl.Set(0);
        SetShopButtonBalloonText(string.Empty);
        SA.m_CommonMenuCtrl.m_AchievementBase.SetActive(false);
        m_DebugToggle.gameObject.SetActive(false);

        DestroyTutorialIcon();
    }

    public void Init()
    {
        // sq
        m_ChangeSQ = SQManager.SQ.NONE;

        // Each list button routes through CallbackMenuListButton with its target scene. On the
        // later buttons, the extra argument is a string fetched by key from text_mast_Proxy.
        m_PartyButton.SetOnPointerClickCallback(() => { CallbackMenuListButton(SQManager.SQ.PARTY); });
        m_CharacterButton.SetOnPointerClickCallback(() => { CallbackMenuListButton(SQManager.SQ.CHARACTER_LIST); });
        m_QuestButton.SetOnPointerClickCallback(() => { 
			// Replaces the jump info with an empty chapter id, chapter type N and difficulty 1. It
			// then loads the stored quest page hierarchy and switches to QUEST_PAGE.
			SVO.m_JumpInfoToScene = new System.Collections.Generic.Dictionary<string, object> ();
			SVO.m_JumpInfoToScene.Add ("chapter_id", string.Empty);
			SVO.m_JumpInfoToScene.Add ("chapter_type", "N");
			SVO.m_JumpInfoToScene.Add ("difficulty", 1);
			QuestProxy.LoadQuestPageHierarchy();
			CallbackMenuListButton(SQManager.SQ.QUEST_PAGE); 
		});
        m_RequestButton.SetOnPointerClickCallback(() => {CallbackMenuListButton(SQManager.SQ.REQUEST); });
        m_GachaButton.SetOnPointerClickCallback(() => { CallbackMenuListButton(SQManager.SQ.GACHA); });
        m_MypageButton.SetOnPointerClickCallback(() => { CallbackMenuListButton(SQManager.SQ.MY_PAGE); });

        m_ExchangeButton.SetOnPointerClickCallback(() => {
            // Exchange and shop both open SHOP. Only the m_TransformShopToExchange flag set here
            // tells them apart.
            SVO.m_TransformShopToExchange = true;
            CallbackMenuListButton(SQManager.SQ.SHOP);
        }, text_mast_Proxy.Get_string("COMMON_MENU_EXCHANGE"));

        m_AccessoryButton.SetOnPointerClickCallback(() => {
            CallbackMenuListButton(SQManager.SQ.ACCESSORY);
        }, text_mast_Proxy.Get_string("COMMON_MENU_ACCESSORY"));

        m_ShopButton.SetOnPointerClickCallback(() => {
            SVO.m_TransformShopToExchange = false;
            CallbackMenuListButton(SQManager.SQ.SHOP);
        }, text_mast_Proxy.Get_string("COMMON_MENU_SHOP"));
        m_InGameNotificationButton.SetOnPointerClickCallback(() => {
            CallbackMenuListButton(SQManager.SQ.NOTICE);
        }, text_mast_Proxy.Get_string("COMMON_MENU_NOTICE"));
        m_ArchiveButton.SetOnPointerClickCallback(() => { CallbackMenuListButton(SQManager.SQ.ARCHIVE); }, text_mast_Proxy.Get_string("COMMON_MENU_ARCHIVE"));

        SA.m_CommonMenuCtrl.m_ItemButton.SetOnPointerClickCallback(() => { CallbackMenuListButton(SQManager.SQ.ITEM_BOX); }, text_mast_Proxy.Get_string("COMMON_MENU_ITEM"));
        m_PresentboxButton.SetOnPointerClickCallback(() => { CallbackMenuListButton(SQManager.SQ.PRESENT_BOX); }, text_mast_Proxy.Get_string("COMMON_MENU_PRESENT_BOX"));
        SA.m_CommonMenuCtrl.m_MissionButton.SetOnPointerClickCallback(() => { CallbackMenuListButton(SQManager.SQ.DAILY_MISSION); }, text_mast_Proxy.Get_string("COMMON_MENU_MISSION"));
        SA.m_CommonMenuCtrl.m_FollowButton.SetOnPointerClickCallback(() => { CallbackMenuListButton(SQManager.SQ.FOLLOW); }, text_mast_Proxy.Get_string("COMMON_MENU_FOLLOW"));

        SA.m_CommonMenuCtrl.m_UserInfoPageButton.SetOnPointerClickCallback(() =>
        {
            // Points the user info page at the player's own data and id before the scene change.
            SVO.m_UserInfoPageData = SVO.user_data;
            SVO.m_UserInfoViewData = new UserInfoViewData(SVO.user_data);
            SVO.m_TargetUserId = SVO.user_data.user_id;

            CallbackMenuListButton(SQManager.SQ.USER_INFO);
        }, text_mast_Proxy.Get_string("COMMON_MENU_USERINFO"));

        SA.m_CommonMenuCtrl.m_NotificationButton.SetOnPointerClickCallback(
            delegate ()
            {
                // The notification, game info, help and inquiry buttons open a web view and close
                // the menu without setting a mode, so no scene load follows.
                _loadNewsWebView();
                CloseRq();
            }, text_mast_Proxy.Get_string("COMMON_MENU_NOTIFICATION"));

        m_SettingButton.SetOnPointerClickCallback(() => { CallbackMenuListButton(SQManager.SQ.SETTING); }, text_mast_Proxy.Get_string("COMMON_MENU_SETTING"));

        m_GameInfoButton.SetOnPointerClickCallback(delegate ()
        {
            // The loading indicator is opened and closed within this same call, around setting the
            // URL and requesting the web view.
            SA.m_APILoadingCtrl.OpenRq();

            var url = "http://down.portal.example/www/policy.html";
            SA.m_WebViewCtrl.SetUrl(url);
            SA.m_WebViewCtrl.OpenRq();

            SA.m_APILoadingCtrl.CloseRq();
            CloseRq();
        }, text_mast_Proxy.Get_string("COMMON_MENU_GAME_INFO"));

        // 引継コード
        m_TakeOverButton.SetOnPointerClickCallback(delegate ()
        {
            // Turns the touch mask on and loads TAKEOVER additively, passing StartLink as the load
            // callback. Nothing in this file turns this mask off again.
            SA.m_APILoadingCtrl.OpenRq();
            SA.m_CommonCanvasCtrl.SetActiveTouchMask(true);
            SA.m_SQManager.LoadAsyncAdditive(SQManager.SQ.TAKEOVER, delegate () { SQ_Takeover.Instance.StartLink(); });
            CloseRq();
        }, text_mast_Proxy.Get_string("COMMON_MENU_TAKEOVER"));

        // ヘルプ
        SA.m_CommonMenuCtrl.m_HelpButton.SetOnPointerClickCallback(delegate ()
        {
            SA.m_APILoadingCtrl.OpenRq();
            var url = "https://cafe.naver.com/hundredswords";
            SA.m_WebViewCtrl.SetUrl(url);
            SA.m_WebViewCtrl.OpenRq();
            SA.m_APILoadingCtrl.CloseRq();

            CloseRq();
        }, text_mast_Proxy.Get_string("COMMON_MENU_HELP"));

        // 問い合わせ
        SA.m_CommonMenuCtrl.m_InquiryButton.SetOnPointerClickCallback(delegate ()
        {
            LoadVelnofenWebView();
            CloseRq();
        }, text_mast_Proxy.Get_string("COMMON_MENU_INQUIRY"));

        // While is_obt_progress is set, the takeover button is hidden. OnGpgsAchievementShow also
        // declines to start in that state.
        if (SVO.common_defines.is_obt_progress)
        {
            m_TakeOverButton.gameObject.SetActive(false);
        }

        DestroyTutorialIcon();
    }

    /// <summary>
    /// 閉じる時のコールバック関数を設定する
    /// </summary>
    /// <param name="callbackClose">閉じる時のコールバック関数</param>
    public void SetCallbackClose(Action callbackClose)
    {
        m_CallbackClose = callbackClose;
    }

    ///  <summary>
    /// ボタンが押されたときのコールバック関数を設定する
    /// </summary>
    /// <param name="callbackButton">ボタンが押された時のコールバック関数</param>
    public void SetCallbackButton(Action<SQManager.SQ> callbackButton)
    {
        m_CallbackButton = callbackButton;
    }

    /// <summary>
    /// シーンを終了させる
    /// </summary>
    public void CloseRqByButton()
    {
        // Closing alone does not change scenes. CHANGE_SQ_INIT makes the next Update open the
        // loading view and then load m_ChangeSQ.
        CloseRq();
        ModeChange(MODE.CHANGE_SQ_INIT);
    }

    /// <summary>
    /// 終了ボタン押下時のコールバック関数
    /// </summary>
    private void CallbackCloseButton()
    {
        // Also used as the back key handler that OpenRq pushes.
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
        CloseRq();
    }

    /// <summary>
    /// メニュー内リストボタン押下時のコールバック関数
    /// </summary>
    /// <param name="sq">遷移先シーン</param>
    private void CallbackMenuListButton(SQManager.SQ sq)
    {
        // Stored first, because the CHANGE_SQ modes read it on later frames.
        m_ChangeSQ = sq;

        // Leaving the quest page through the menu saves its hierarchy first.
        if (SA.m_SQManager.IsSameScene(SQManager.SQ.QUEST_PAGE)) {
            QuestProxy.SaveQuestPageHierarchy();
        }

        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_PAGE_CHANGE);

        // A registered button callback takes over the scene change and runs only once. Without
        // one, the menu closes and loads the scene itself.
        if (m_CallbackButton != null)
        {
            m_CallbackButton(sq);
            m_CallbackButton = null;
        }
        else
        {
            CloseRqByButton();
        }
        // The quest jump state is reset on every list button press, whichever path was taken.
        SVO.QuestJumpState = (int)SVO.QUEST_JUMP_STATE.NONE;
    }

    /// <summary>
    /// 毎フレーム更新処理
    /// </summary>
    private void Update()
    {
        // reqによるアニメーション
        if (m_OpenRq && IsClose())
        {
            // A request waits while the Animator is in transition or in the other loop state. For
            // example, an OpenRq made during the closing animation is applied on the first frame
            // after CloseLoop is reached.
            Open();
            m_OpenRq = false;
        }
        if (m_CloseRq && IsOpen())
        {
            Close();
            m_CloseRq = false;
        }

        // mode処理
        switch (m_Mode)
        {
            case MODE.NONE:
                break;

            case MODE.CHANGE_SQ_INIT:
                // On the first frame this asks for the loading view. CHANGE_SQ_LOOP then polls
                // each frame until the view reports open, loads m_ChangeSQ and returns to NONE.
                SA.m_ChangeViewLoadingCtrl.OpenRq();
                ModeChange(MODE.CHANGE_SQ_LOOP);
                break;
            case MODE.CHANGE_SQ_LOOP:
                {
                    if (!SA.m_ChangeViewLoadingCtrl.IsOpen())
                    {
                        break;
                    }
                    SA.m_SQManager.LoadAsync(m_ChangeSQ);
                    ModeChange(MODE.NONE);
                }
                break;

            case MODE.GPGS_TASK_START:
                ModeChange(MODE.GPGS_LOGIN_START);
                break;
            case MODE.GPGS_LOGIN_START:
                // A failed sign-in start skips to TASK_CLOSE, which closes the menu. The touch
                // mask is released on the frame after that.
                if (KGpgsUtil.SignInGpgs())
                {
                    ModeChange(MODE.GPGS_LOGIN_LOOP);
                }
                else
                {
                    ModeChange(MODE.GPGS_TASK_CLOSE);
                }
                break;
            case MODE.GPGS_LOGIN_LOOP:
                // Polls until sign-in is no longer busy, then continues only when authenticated.
                if (!KGpgsUtil.IsBusy())
                {
                    if (KGpgsUtil.IsAuthenticated())
                    {
                        ModeChange(MODE.GPGS_GET_ACHIEVEMENT_LIST_START);
                    }
                    else
                    {
                        ModeChange(MODE.GPGS_TASK_CLOSE);
                    }
                }
                break;
            case MODE.GPGS_GET_ACHIEVEMENT_LIST_START:
                // The mode moves to LIST_LOOP before the call, so the request is issued once.
                // LIST_LOOP idles until a callback sets LIST_FINISH.
                ModeChange(MODE.GPGS_GET_ACHIEVEMENT_LIST_LOOP);
                SA.m_APILoadingCtrl.OpenRq();
                AchievementProxy.AchievementListCall(true
                    , () =>
                    {
                        SA.m_APILoadingCtrl.CloseRq();
                        m_IsGpgsAchievement = true;
                        ModeChange(MODE.GPGS_GET_ACHIEVEMENT_LIST_FINISH);
                    }
                    , () =>
                    {
                        SA.m_APILoadingCtrl.CloseRq();
                        m_IsGpgsAchievement = false;
                        ModeChange(MODE.GPGS_GET_ACHIEVEMENT_LIST_FINISH);
                    });
                break;
            case MODE.GPGS_GET_ACHIEVEMENT_LIST_LOOP:
                break;
            case MODE.GPGS_GET_ACHIEVEMENT_LIST_FINISH:
                // If the list call failed, the task finishes directly. The touch mask is released,
                // but CloseRq is not called.
                if (m_IsGpgsAchievement)
                {
                    ModeChange(MODE.GPGS_GET_ACHIEVEMENT_SEND_START);
                }
                else
                {
                    ModeChange(MODE.GPGS_TASK_FINISH);
                }
                break;
            case MODE.GPGS_GET_ACHIEVEMENT_SEND_START:
                // Sending restarts at index 0.
                m_CheckGpgsAchOfs = 0;
                ModeChange(MODE.GPGS_GET_ACHIEVEMENT_SEND_LOOP);
                break;
            case MODE.GPGS_GET_ACHIEVEMENT_SEND_LOOP:
                // Each pass unlocks at most one entry and returns false. SEND_WAIT then waits for
                // KGpgsUtil to go idle, and the loop resumes at m_CheckGpgsAchOfs until a pass
                // returns true.
                if (SendGpgsAchievement(m_CheckGpgsAchOfs))
                {
                    ModeChange(MODE.GPGS_SHOW_ACHIEVEMENTS);
                }
                else
                {
                    ModeChange(MODE.GPGS_GET_ACHIEVEMENT_SEND_WAIT);
                }
                break;
            case MODE.GPGS_GET_ACHIEVEMENT_SEND_WAIT:
                if (!KGpgsUtil.IsBusy())
                {
                    ModeChange(MODE.GPGS_GET_ACHIEVEMENT_SEND_LOOP);
                }
                break;
            case MODE.GPGS_SHOW_ACHIEVEMENTS:
                KGpgsUtil.ShowAchievementsUI();
                ModeChange(MODE.GPGS_TASK_CLOSE);
                break;
            case MODE.GPGS_TASK_CLOSE:
                // Every GPGS path ends in TASK_FINISH, the only step here that turns off the touch
                // mask set in OnGpgsAchievementShow.
                ModeChange(MODE.GPGS_TASK_FINISH);
                CloseRq();
                break;
            case MODE.GPGS_TASK_FINISH:
                SA.m_CommonCanvasCtrl.SetActiveTouchMask(false);
                ModeChange(MODE.NONE);
                break;
        }
    }

    /// <summary>
    /// 画面を開く際のリクエスト
    /// あとで開かれる
    /// </summary>
    public void OpenRq()
    {
        // Clears any pending close and both callbacks. It also pushes the back key handler that
        // CloseRq pops.
        m_OpenRq = true;
        m_CloseRq = false;
        m_CallbackClose = null;
        m_CallbackButton = null;
        SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(CallbackCloseButton);
    }

    /// <summary>
    /// Animatorから画面が開かれているかどうか
    /// </summary>
    /// <returns>Open中はtrue</returns>
    public bool IsOpen()
    {
        // IsOpen and IsClose both report false mid-transition on layer 0, so during an animation
        // neither holds.
        if (m_Animator.IsInTransition(0))
        {
            return false;
        }

        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 画面を開く
    /// </summary>
    public void Open()
    {
        m_Animator.SetTrigger("Open");
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OPEN);
        // The badge and shop balloon are refreshed on every open. The badge uses the completed
        // request count, and the balloon uses the first text of the sorted shop banners.
        m_CompletedRequestBadgeCtrl.Set(SVO.complete_request_no.Count);
        SetShopButtonBalloonText(ShopBannerVO.GetSortedListFirstText(SVO.m_ShopBannerList, SQ_ShopCtrl.SHOP_TRANSITION_TYPE.ALL));

		if (m_ReviseGuideEffect != null) {
			// The effect is set up on every open, but it plays only when both character list
			// checks pass.
			m_ReviseGuideEffect.Init(gameObject.layer, "FrontUI", 1);
			if (SVO.chara_list.OwnedSpecialSheetReleaseCharacter() && SVO.chara_list.IsSpecialSheetReleaseNonReviseCharacter())
			{
				m_ReviseGuideEffect.Play(OutGameConst.mitsurugiPulsBtnKey, true);
			}
		}

	    DestroyTutorialIcon();
    }

    /// <summary>
    /// 画面を閉じるリクエスト
    /// アニメーションなどがおわり次第閉じられる
    /// </summary>
    public void CloseRq()
    {
        m_OpenRq = false;
        m_CloseRq = true;
        // Pops the back key handler pushed by OpenRq.
        SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
    }

    /// <summary>
    /// Animatorから画面が閉じられているかどうか
    /// </summary>
    /// <returns>Close中はtrue</returns>
    public bool IsClose()
    {
        if (m_Animator.IsInTransition(0))
        {
            return false;
        }

        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 画面を閉じる
    /// </summary>
    public void Close()
    {
        // The close callback runs once, when the close animation is triggered rather than when
        // CloseLoop is reached.
        if (m_CallbackClose != null)
        {
            m_CallbackClose();
            m_CallbackClose = null;
        }

        m_Animator.SetTrigger("Close");
    }

    /// <summary>
    /// シーケンスの変更
    /// </summary>
    /// <param name="mode">変更先のシーケンス</param>
    private void ModeChange(MODE mode)
    {
        // Only records the step; the Update switch acts on it next frame, so the machine advances
        // at most one step per frame.
        m_Mode = mode;
    }

    /// <summary>
    /// お知らせWebViewの読込
    /// </summary>
    private void _loadNewsWebView()
    {
        var url = string.Empty;

        url = "http://portal.example/gameNotice/";

        SA.m_WebViewCtrl.SetUrl(url);
        SA.m_WebViewCtrl.OpenRq();
    }
    
    public void LoadCommonWebView(string key)
    {
        // Opens the loading indicator and asks for a template URL by key. On success the
        // url_with_token entry is shown in a web view. On error the indicator closes and
        // HandleError opens the dialog.
        SA.m_APILoadingCtrl.OpenRq();

        SakashoAPIProxy.GetCommonTemplateURL_Call(
            key,
            (Dictionary<string, object> response_GetURL) =>
            {
                SA.m_APILoadingCtrl.CloseRq();

                var url = response_GetURL["url_with_token"] as string;
                SA.m_WebViewCtrl.SetUrl(url);
                SA.m_WebViewCtrl.OpenRq();

                SA.m_APILoadingCtrl.CloseRq();
            },
            (SakashoError error_GetURL) =>
            {
                SA.m_APILoadingCtrl.CloseRq();
                HandleError(error_GetURL.ErrorCode);
            });
    }

    /// <summary>
    /// Same flow as LoadCommonWebView, using the original template URL call.
    /// </summary>
    public void LoadOrginalWebView(string key)
    {
        SA.m_APILoadingCtrl.OpenRq();
        SakashoAPIProxy.GetOriginalTemplateURL_Call(
            key,
            (Dictionary<string, object> response_GetURL) =>
            {
                SA.m_APILoadingCtrl.CloseRq();

                var url = response_GetURL["url_with_token"] as string;
                SA.m_WebViewCtrl.SetUrl(url);
                SA.m_WebViewCtrl.OpenRq();

                SA.m_APILoadingCtrl.CloseRq();
            },
            (SakashoError error_GetURL) =>
            {
                SA.m_APILoadingCtrl.CloseRq();
                HandleError(error_GetURL.ErrorCode);
            });
    }

    /// <summary>
    /// お問い合わせWebViewの読込
    /// </summary>
    private void LoadVelnofenWebView()
    {
        // The inquiry URL is built by CSHelper from the user's user_uqid.
        var url = CSHelper.CsUrl(SVO.user_data.user_uqid);
        SA.m_WebViewCtrl.SetUrl(url);
        SA.m_WebViewCtrl.OpenRq();
    }


    /// <summary>
    /// 通信のエラーハンドル
    /// </summary>
    /// <param name="responceCode">通信のレスポンスコード</param>
    private void HandleError(string responceCode)
    {
        // Parks the mode in ERROR_DIALOG_LOOP and opens the error dialog. The dialog's result is
        // ignored.
        ModeChange(MODE.ERROR_DIALOG_LOOP);
        SA.m_APIErrorDialogCtrl.OpenErrorDialog(responceCode, errorType =>
        {
            // ret ignore
        });
    }

    public void SetActiveTapIcon(bool active)
    {
        if (m_TapIcon == null)
        {
            return;
        }
        m_TapIcon.SetActive(active);
    }

    public void SetPositionTapIcon(Vector3 position, Vector3 offset)
    {
        if (m_TapIcon == null)
        {
            return;
        }

        // Places the icon at the world position with z zeroed, then adds offset in local space and
        // zeroes local z. For example, an offset of (0, 20, 0) lifts the icon 20 units in its
        // parent's space.
        position.z = 0.0f;
        m_TapIcon.transform.position = position;   

        position = m_TapIcon.transform.localPosition;
        position += offset;
        position.z = 0.0f;
        m_TapIcon.transform.localPosition = position;  
    }

    public void SetShopButtonBalloonText(string text)
    {
        m_ShopBalloonIcon.SetTextMessage(text);
    }

    public void OnGpgsAchievementShow()
    {
        // In the is_obt_progress state, no sync is started and no touch mask is set.
        if(SVO.common_defines.is_obt_progress)
        {
            ModeChange(MODE.NONE);
            return;
        }

        // The touch mask stays on until GPGS_TASK_FINISH.
        SA.m_CommonCanvasCtrl.SetActiveTouchMask(true);
        ModeChange(MODE.GPGS_TASK_START);
    }

    /// <summary>
    /// GPGS登録/実績解除済みチェック用ループ
    /// </summary>
    /// <param name="startofs">次にチェックするID</param>
    /// <returns>全てチェック完了でtrue</returns>
    public bool SendGpgsAchievement(int startofs = 0)
    {
        m_BaseDebug.Log($"gpgs_achievement_list Count[{SVO.gpgs_achievement_list.list.Count}]");
        for (int cnt = startofs; cnt < SVO.gpgs_achievement_list.list.Count; cnt++)
        {
            var achievementVo = SVO.gpgs_achievement_list.list[cnt];
            m_BaseDebug.Log($"[{cnt}] gpgs_type:{achievementVo.gpgs_type} time:{achievementVo.current_times}/{achievementVo.times}");

            // gpgs_type is 1-based. With 10 ids, types 1 to 10 map to indexes 0 to 9, while 0,
            // negatives and 11 are logged and skipped.
            if (achievementVo.gpgs_type <= 0 || GPGSIds.achievements.Length < achievementVo.gpgs_type)
            {
                m_BaseDebug.LogError($"gpgs_type[{achievementVo.gpgs_type}] limit Error! max[{GPGSIds.achievements.Length}]");
                continue;
            }

            // Only entries whose current_times has reached times are unlocked. The next index is
            // saved and false is returned so the caller waits. For example, with entries 0 and 2
            // complete: pass one unlocks 0 and saves 1; pass two skips 1, unlocks 2 and saves 3;
            // pass three returns true.
            if (achievementVo.current_times >= achievementVo.times)
            {
                var gpgsKey = GPGSIds.achievements[achievementVo.gpgs_type - 1];
                m_BaseDebug.Log($"UnlockAchievement gpgsKey[{gpgsKey}]");
                KGpgsUtil.UnlockAchievement(gpgsKey);
                m_CheckGpgsAchOfs = cnt + 1;
                return false;
            }
        }
        // True only when the scan reaches the end without unlocking anything, which includes an
        // empty list.
        return true;
    }
}
