/*
 * Drives one request slot in a scrolling list. Init caches localized titles, stores the camera
 * index, draws the slot through UpdateView, and then loads a camera prefab chosen by that index in
 * the background. UpdateView picks one of three displays from the slot record (locked, empty or
 * busy). For busy slots it fills in the quest names, starts a countdown and sets a character
 * animation pose. Update ticks that countdown once per second and, when it reaches zero, marks the
 * record completed and switches to the completed display once. Button clicks go through private
 * handlers that pass slot_no or request_no to callbacks registered by the owner.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RequestSlotCtrl : MonoBehaviour
{
    /// <summary>
    /// Values index the two-element per-state arrays below, with Empty at 0 and Busy at 1; Max is
    /// the upper bound checked in SetTextColor.
    /// </summary>
    enum UI_STATUS
    {
        Empty = 0,  //無し
        Busy,       //使用中
        Max,
    }

    [SerializeField] private SlideContentCtrl m_SlideCtrl = null;
    public SlideContentCtrl slideCtrl { get { return m_SlideCtrl; } }                               //スライドのコントローラ

    [SerializeField] private GameObject m_LockedSlot;                                               //ロックされるスロット
    [SerializeField] private Text m_ReleaseLvText;                                                  //解放Lv

    //フリースロットタイプ
    [SerializeField] private ButtonCtrl m_UnlockedSlotButton;                                       //解放されるスロット

    //ビジータイプ
    [SerializeField] private GameObject m_SideUIObject;                                             //サイドUI
    [SerializeField] private Text m_RemainTimeTitleText;                                            //残り時間
    /// <summary>
    /// Like the sprite and color arrays further down, this is indexed by UI_STATUS in SetTextColor,
    /// so it needs at least two entries.
    /// </summary>
    [SerializeField] private float[] m_RemainTimeTextAlpha = new float[2];                          //残り時間情報アルファ値
    [SerializeField] private UiGradation2D m_RemainTimeTitleGradation;                              //残り時間テキストのグラデーション
    [SerializeField] private UiOutline2D m_RemainTimeTitleOutline;                                  //残り時間テキストのアウトライン
    [SerializeField] private Text m_RemainTimeText;                                                 //残り時間テキスト
    [SerializeField] private UiOutline2D m_RemainTimeTextOutline;                                   //残り時間テキストのアウトライン

    //中止ボタン
    [SerializeField] public ButtonCtrl m_AbortButton;                                               //中止ボタン
    [SerializeField] private Sprite[] m_AbortButtonSprite = new Sprite[2];                          //中止状態別のスプライト
    [SerializeField] private Text m_AbortButtonTitleText;                                           //中止テキスト
    [SerializeField] private Color32[] m_AbortButtonTitleMainColor = new Color32[2];                //中止状態別の色
    [SerializeField] private UiOutline2D m_AbortButtonTitleOutline;                                 //中止テキストのアウトライン
    [SerializeField] private Color32[] m_AbortButtonTitleOutlineColor = new Color32[2];             //中止状態別のアウトラインの色

    //時間短縮ボタン
    [SerializeField] public ButtonCtrl m_TimeRedctionButton;                                        //時間短縮
    [SerializeField] private Sprite[] m_TimeRedctionButtonSprite = new Sprite[2];                   //時間短縮状態別のスプライト
    [SerializeField] private Text m_TimeRedctionButtonTitleText;                                    //時間短縮テキスト
    [SerializeField] private Color32[] m_TimeRedctionButtonTitleMainColor = new Color32[2];         //時間短縮状態別の色
    [SerializeField] private UiOutline2D m_TimeRedctionButtonTitleOutline;                          //時間短縮テキストのアウトライン
    [SerializeField] private Color32[] m_TimeRedctionButtonTitleOutlineColor = new Color32[2];      //時間短縮状態別のアウトラインの色

    [SerializeField] private GameObject m_EmptySlot;                                                //使用されていないスロット
    [SerializeField] private Text m_SelectButtonTitleText;                                          //選択ボタンタイトル

    [SerializeField] private GameObject m_BusySlot;                                                 //使用中のスロット
    [SerializeField] private Image m_TypeImage;                                                     //タイプのサムネ画像
    /// <summary>
    /// UpdateView hides every entry and then, for busy slots, shows only the one whose index equals
    /// m_SpineCameraIndex, so an index outside 0 to 5 shows none; OnDestroy destroys all of them.
    /// </summary>
    [SerializeField] private RawImage[] m_SP = new RawImage[6];                                     //SP　選ぶリクエストによって別のキャラクター

    /// <summary>
    /// A null record stops the countdown in Update and makes the click handlers pass -1, or 0 for
    /// abort, instead of real numbers.
    /// </summary>
    private RequestSlotVO m_RequestSlotVO = null;                                                   //リクエスト情報

    /// <summary>
    /// These callbacks are invoked without a null check, so the owner must register each one before
    /// its button can be clicked.
    /// </summary>
    private Action<int> m_FreeSlotClickCallback = null;                                             //使用されていないスロットをタッチ
    private Action<int> m_BusySlotClickCallback = null;                                             //使用中のスロットをタッチ

    //中止ボタンをタッチ
    private Action<long> m_AbortClickCallback = null;

    //時間短縮ボタンをタッチ
    private Action<long> m_TimeRedctionClickCallback = null;

    //spCamera
    private GameObject m_SPCamera = null;

    /// <summary>
    /// Set from Init's CameraId and used both to build the camera prefab path and to choose which
    /// m_SP image to show.
    /// </summary>
    private int m_SpineCameraIndex = -1; //ヒロイン表示キャラ制御用

    /// <summary>
    /// Supplied by UpdateView's caller; this class only enables it and sets the animation on track
    /// 0.
    /// </summary>
    private SkeletonAnimation m_SkeletonAnim = null;                                                //外部から取得したアニメーション
    /// <summary>
    /// Passed by ref to MiniCharaClearPoseCtrl.GetClearPoseName, which may change it; FinishAnim
    /// compares the value before and after that call.
    /// </summary>
    private int m_ClearAnimIndex;
    /// <summary>
    /// UpdateView sets this on every path except the busy one; for busy slots Update sets it once
    /// the camera prefab has loaded.
    /// </summary>
    private bool m_IsLoadComplete = false;                                                           //ロード完了 

    //Update処理用
    private float m_ElapseTime = 0;
    /// <summary>
    /// Whole seconds left until to_time, counted down by Update and forced to 0 for completed
    /// records.
    /// </summary>
    private int m_SalvageTimeSeconds = 0;
    private string m_AbortTitle;
    private string m_TimeReductionTitle;
    private string m_CompleteTitle;
    /// <summary>
    /// Guards the completion switch in Update so it runs only once for each completed record.
    /// </summary>
    private bool m_IsCompletedQuest = false;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(int CameraId ,RequestSlotVO slotVo = null, Texture2D typeImage = null, SkeletonAnimation anim = null)
    {
        // The titles are fetched once here; later code only swaps button text between these cached
        // strings.
        m_RemainTimeTitleText.text = text_mast_Proxy.Get_string("REQUEST_REMAIN_TIME");
        m_SelectButtonTitleText.text = text_mast_Proxy.Get_string("REQUEST_EMPTY_SLOT_TITLE");
        m_AbortTitle = text_mast_Proxy.Get_string("REQUEST_ABORT_TITLE");
        m_TimeReductionTitle = text_mast_Proxy.Get_string("REQUEST_TIME_REDUCTION_TITLE");
        m_CompleteTitle = text_mast_Proxy.Get_string("REQUEST_COMPLETE_TITLE");
        m_AbortButtonTitleText.text = m_AbortTitle;

        // Must be stored before UpdateView runs, because UpdateView reads it to choose the m_SP
        // image.
        m_SpineCameraIndex = CameraId;                                          
        UpdateView(slotVo, typeImage, anim);

        // The index is padded to two digits, so 3 gives "SpineCamera/SPCamera03Prefab". Earlier
        // SetSpineCameraActive calls returned early because the camera was still null, so the
        // callback applies the visibility again.
        ResourceUtil.LoadUIPrefab("SpineCamera/SPCamera" + m_SpineCameraIndex.ToString("D2") + "Prefab", (obj) =>
        {
            m_SPCamera = Instantiate(obj);

            SetSpineCameraActive();
        });
    }

    /// <summary>
    /// スクロール Viewの更新
    /// </summary>
    public void UpdateView(RequestSlotVO slotVo = null, Texture2D typeImage = null, SkeletonAnimation anim = null)
    {  
        // The record is replaced before any branch, so Update and the click handlers see the new
        // slot at once.
        m_RequestSlotVO = slotVo;

        // Every character image is hidden first so a reused slot never keeps the previous one
        // visible.
        for (int n = 0; n < m_SP.Length; n++)
        {
            m_SP[n].gameObject.SetActive(false);
        }

        // With no record, no other part of the view is reconfigured; the camera is hidden and
        // loading is reported as done.
        if (m_RequestSlotVO == null)
        {
            SetSpineCameraActive();
            m_IsLoadComplete = true;
            return;
        }

        //ロックされたスロット　
        bool isUnlocked = m_RequestSlotVO.status != RequestSlotVO.STATUS_UNRELEASED;
        // Any status other than unreleased counts as unlocked, and that includes empty, requesting
        // and completed.
        m_LockedSlot.SetActive(!isUnlocked);
        m_UnlockedSlotButton.gameObject.SetActive(isUnlocked);
        if (!isUnlocked)
        {
            // The release rank fills the placeholder in the localized format string.
            m_ReleaseLvText.text = string.Format(text_mast_Proxy.Get_string("REQUEST_REMAIN_LV"), m_RequestSlotVO.release_rank); 
            SetSpineCameraActive();
            m_IsLoadComplete = true;
            return;
        }

        // Only the empty status shows the select prompt; every other unlocked status falls into
        // the busy branch.
        if (m_RequestSlotVO.status == RequestSlotVO.STATUS_EMPTY)            //フリースロット 表示中の場合
        {
            m_EmptySlot.gameObject.SetActive(true);
            m_BusySlot.gameObject.SetActive(false);

            // Clicks on the free slot report slot_no through OnFreeSlotClickCallback.
            m_UnlockedSlotButton.SetInteractiveExceptColor(true);
            m_UnlockedSlotButton.SetOnPointerClickCallback(OnFreeSlotClickCallback);

            //サイドUIの状態更新
            m_SideUIObject.SetActive(false);
            // The side buttons are disabled and their titles reset so nothing from a previous busy
            // record stays on screen.
            m_AbortButton.SetInteractive(false);
            m_TimeRedctionButton.SetInteractive(false);
            m_AbortButtonTitleText.text = m_AbortTitle;
            m_TimeRedctionButtonTitleText.text = m_TimeReductionTitle;

            // Index 0 selects the empty-state alpha, sprites and colors.
            SetTextColor((int)UI_STATUS.Empty);
            SetSpineCameraActive();
            m_IsLoadComplete = true;
        }
        else                                                                //ビジースロット 表示中の場合
        {          
            m_EmptySlot.gameObject.SetActive(false);
            m_BusySlot.gameObject.SetActive(true);
            // In the busy state both the slot button and the event icon report slot_no through
            // OnBusySlotClickCallback.
            m_UnlockedSlotButton.SetInteractiveExceptColor(true);
            m_UnlockedSlotButton.SetOnPointerClickCallback(OnBusySlotClickCallback);
            m_EventIconButton.SetOnPointerClickCallback(OnBusySlotClickCallback);

            m_SideUIObject.SetActive(true);
            SetTextColor((int)UI_STATUS.Busy);

            // Shows only the image at m_SpineCameraIndex and stops at the first match.
            for (int n = 0; n < m_SP.Length; n++)
            {
                if (m_SpineCameraIndex == n)
                {
                    m_SP[n].gameObject.SetActive(true);
                    break;
                }               
            }
            SetSpineCameraActive();

            request_type_mast_VO typeVo = request_type_mast_Proxy.Get_request_type_mast_VO(m_RequestSlotVO.request_type_id);
            // Quest masters are looked up by request type and request id together, while the type
            // master needs only the type id.
            request_mast_VO questVo = request_mast_Proxy.Get_request_mast_VO(m_RequestSlotVO.request_type_id, m_RequestSlotVO.request_id);
            //タイプ(狩猟)　クエスト名
            m_QuestTypetext.text = typeVo.request_type_name;
            m_QuestNametext.text = questVo.request_name;
            // The remaining time is truncated to whole seconds, so 90.7 s becomes 90; Update does
            // not count down a value of zero or less.
            m_SalvageTimeSeconds =  (int)TimeUtil.GetRemainTimeFromNowTime(m_RequestSlotVO.to_time).TotalSeconds;
            m_EventIconButton.gameObject.SetActive(false);

            // For a completed record the timer reads zero in yellow, abort is hidden, and the
            // reduction button carries the complete title; its handler then sends clicks to the
            // busy-slot callback.
            if (m_RequestSlotVO.status == RequestSlotVO.STATUS_COMPLETED)
            {
                m_SalvageTimeSeconds = 0;
                m_RemainTimeText.color = Color.yellow;
                m_IsCompletedQuest = true;
                m_AbortButton.gameObject.SetActive(false);
                m_TimeRedctionButton.SetInteractiveExceptColor(true);                
                m_TimeRedctionButtonTitleText.text = m_CompleteTitle;
            }
            else
            {
                m_AbortButton.gameObject.SetActive(true);
                m_IsCompletedQuest = false;
                // The handler is bound again here because Update's completion switch rebinds this
                // button to OnBusySlotClickCallback; this only happens if the owner has already
                // set a callback.
                if (m_TimeRedctionClickCallback != null)
                {
                    m_TimeRedctionButton.SetOnPointerClickCallback(OnTimeRedctionButtonClickCallback);
                }

                m_TimeRedctionButton.SetInteractiveExceptColor(true);
                m_TimeRedctionButtonTitleText.text = m_TimeReductionTitle;
                // With a scenario id the event icon is shown; without one the slot button is
                // switched off through SetInteractiveExceptColor, leaving only the side buttons.
                if (!string.IsNullOrEmpty(m_RequestSlotVO.scenario_id))
                {
                    m_EventIconButton.gameObject.SetActive(true);
                }
                else
                {
                    m_UnlockedSlotButton.SetInteractiveExceptColor(false);
                }
                m_RemainTimeText.color = Color.white;
            }
            
            // Update rewrites this text each time a second is removed.
            m_RemainTimeText.text = TimeUtil.ConvertSecondToTimeString((m_SalvageTimeSeconds));

            // Resetting the accumulator makes the first tick arrive a full second after this
            // refresh.
            m_ElapseTime = 0;
            //画像更新
            if (typeImage != null)
            {
                // The sprite covers the whole texture with a bottom-left pivot, and SetNativeSize
                // then sizes the image to match it.
                Sprite icon = Sprite.Create(typeImage, new Rect(0, 0, typeImage.width, typeImage.height), Vector2.zero);
                m_TypeImage.sprite = icon;
                m_TypeImage.SetNativeSize();
            }

            if (anim != null)
            {
                // The pose follows the record: the clear pose for a completed quest, the looping
                // move otherwise.
                m_SkeletonAnim = anim;
                m_SkeletonAnim.enabled = true;

                if (m_IsCompletedQuest)
                {
                    SetClearPose();
                }
                else
                {
                    SetMovePose();
                }
            }
        }  
    }

    /// <summary>
    /// Shows the camera only for requesting or completed records and hides it for a null, locked or
    /// empty record; before the prefab has loaded it does nothing.
    /// </summary>
    void SetSpineCameraActive()
    {
        if (m_SPCamera == null)
        {
            return;
        }

        if (m_RequestSlotVO == null)
        {
            m_SPCamera.SetActive(false);
        }
        else
        {
            bool isActive = m_RequestSlotVO.status == RequestSlotVO.STATUS_REQUESTING ||
                m_RequestSlotVO.status == RequestSlotVO.STATUS_COMPLETED;
            m_SPCamera.SetActive(isActive);
        }
    }

    /// <summary>
    /// Applies the per-state look to the side UI, and values outside 0 to Max-1 are ignored. Only
    /// the alpha of the remaining-time colors changes, so their RGB stays as set.
    /// </summary>
    public void SetTextColor(int status)
    {
        if (status < 0 || status >= (int)UI_STATUS.Max)
        {
            return;
        }

        m_RemainTimeTitleGradation.ColorRight = SetColorAlpha(m_RemainTimeTitleGradation.ColorRight, m_RemainTimeTextAlpha[status]);
        m_RemainTimeTitleGradation.ColorLeft = SetColorAlpha(m_RemainTimeTitleGradation.ColorLeft, m_RemainTimeTextAlpha[status]);
        m_RemainTimeTitleOutline.Color = SetColorAlpha(m_RemainTimeTitleOutline.Color, m_RemainTimeTextAlpha[status]);
        m_RemainTimeText.color = SetColorAlpha(m_RemainTimeText.color, m_RemainTimeTextAlpha[status]); 
        m_RemainTimeTextOutline.Color = SetColorAlpha(m_RemainTimeTextOutline.Color, m_RemainTimeTextAlpha[status]);

        m_AbortButton.SetImageSprite(m_AbortButtonSprite[status]);
        m_AbortButtonTitleText.color = m_AbortButtonTitleMainColor[status];
        m_AbortButtonTitleOutline.Color = m_AbortButtonTitleOutlineColor[status];

        m_TimeRedctionButton.SetImageSprite(m_TimeRedctionButtonSprite[status]);
        m_TimeRedctionButtonTitleText.color = m_TimeRedctionButtonTitleMainColor[status];
        m_TimeRedctionButtonTitleOutline.Color = m_TimeRedctionButtonTitleOutlineColor[status];
    }

    /// <summary>
    /// Color is a struct, so the caller's value is unchanged; the method returns a copy with only
    /// alpha replaced.
    /// </summary>
    private Color SetColorAlpha(Color col, float a)
    {
        var tmpCol = col;
        tmpCol.a = a;
        return tmpCol;
    }

    #region 使用されていないスロットをタッチする

    /// <summary>
    /// フリースロットをクリックされた時のコールバックを登録
    /// </summary>
    /// <param name="clickCallback">フリースロットをクリックされた時のコールバック</param>
    public void SetFreeSlotClickCallback(Action<int> clickCallback)
    {
        m_FreeSlotClickCallback = clickCallback;
    }

    /// <summary>
    /// フリースロットをクリックされた時のコールバック呼び出し
    /// </summary>
    private void OnFreeSlotClickCallback()
    {
        // Without a record, -1 is passed as the slot number.
        if (m_RequestSlotVO != null)
        {
            m_FreeSlotClickCallback(m_RequestSlotVO.slot_no);
        }
        else
        {
            m_FreeSlotClickCallback(-1);
        }
    }

    #endregion

    #region 使用中のスロットをタッチする

    /// <summary>
    /// ビジースロットをクリックされた時のコールバックを登録
    /// </summary>
    /// <param name="clickCallback">ビジースロットをクリックされた時のコールバック</param>
    public void SetBusySlotClickCallback(Action<int> clickCallback)
    {
        m_BusySlotClickCallback = clickCallback;
    }

    /// <summary>
    /// ビジースロットをクリックされた時のコールバック呼び出し
    /// </summary>
    private void OnBusySlotClickCallback()
    {
        // This is the same pattern as the free slot: slot_no when there is a record, -1 without
        // one.
        if (m_RequestSlotVO != null)
        {
            m_BusySlotClickCallback(m_RequestSlotVO.slot_no);
        }
        else
        {
            m_BusySlotClickCallback(-1);
        }
    }

    #endregion
    
    #region 中止ボタンをタッチ

    /// <summary>
    /// 中止ボタンをクリックされた時のコールバックを登録
    /// </summary>
    /// <param name="clickCallback">中止ボタンをクリックされた時のコールバック</param>
    public void SetAbortButtonClickCallback(Action<long> clickCallback)
    {
        m_AbortClickCallback = clickCallback;
        // Registering also binds the button, so abort clicks are handled only after this call.
        m_AbortButton.SetOnPointerClickCallback(OnAbortButtonClickCallback);

    }

    /// <summary>
    ///　中止ボタンをクリックされた時のコールバック呼び出し
    /// </summary>
    private void OnAbortButtonClickCallback()
    {
        if (m_RequestSlotVO != null)
        {
            // The request number identifies the request to abort; 0 is passed when there is no
            // record.
            m_AbortClickCallback(m_RequestSlotVO.request_no);
        }
        else
        {
            m_AbortClickCallback(0);
        }

    }

    #endregion

    #region 時間短縮ボタンをタッチ

    /// <summary>
    /// 時間短縮ボタンをクリックされた時のコールバックを登録
    /// </summary>
    /// <param name="clickCallback">時間短縮ボタンをクリックされた時のコールバック</param>
    public void SetTimeRedctionButtonClickCallback(Action<long> clickCallback)
    {
        // UpdateView binds this handler again for non-completed records, but only once a callback
        // has been set here.
        m_TimeRedctionClickCallback = clickCallback;
        m_TimeRedctionButton.SetOnPointerClickCallback(OnTimeRedctionButtonClickCallback);

    }

    /// <summary>
    ///　時間短縮ボタンをクリックされた時のコールバック呼び出し
    /// </summary>
    private void OnTimeRedctionButtonClickCallback()
    {
        if (m_RequestSlotVO != null)
        {
            // Once completed, the same button acts as the slot button and reports slot_no to the
            // busy-slot callback.
            if(m_RequestSlotVO.status == RequestSlotVO.STATUS_COMPLETED)
            {
                OnBusySlotClickCallback();
                return;
            }
            m_TimeRedctionClickCallback(m_RequestSlotVO.request_no);
        }
        else
        {
            // Without a record, -1 is passed instead of a request number.
            m_TimeRedctionClickCallback(-1);
        }

    }

    #endregion

    /// <summary>
    /// Spineアニメーションとスプライトの削除
    /// </summary>
    private void AllDestroyGameObjectAndCtrl()
    {
        // The camera's target texture is released before the camera object is destroyed.
        if (m_SPCamera != null)
        {
            RenderTexture renderTexture = m_SPCamera.GetComponent<Camera>().targetTexture;
            renderTexture.Release();
            renderTexture = null;
            Destroy(m_SPCamera);
            m_SPCamera = null;
        }

        // Each character image has its texture and material cleared, its GameObject destroyed and
        // its array entry nulled.
        for (int n = 0; n < m_SP.Length; n++)
        {
            m_SP[n].texture = null;
            m_SP[n].material = null;
            Destroy(m_SP[n].gameObject);
            m_SP[n] = null;
        }

        m_TypeImage.sprite = null;
    }

    private void OnDestroy()
    {
        AllDestroyGameObjectAndCtrl();
    }

    private void Update()
    {
        //メンバがnullの時は更新処理を回さない
        if (m_RequestSlotVO != null)
        {
            // Frame time builds up until it reaches one second (about 60 frames at 60 fps); then
            // one second is removed. The accumulator is reset only while the counter is still
            // positive.
            m_ElapseTime += Time.deltaTime;

            //１秒経ったら　残り時間を減らす
            if ( m_ElapseTime >= 1.0f)
            {
                // When the counter hits zero the record itself is marked completed, and the check
                // below picks this up in the same frame.
                if (m_SalvageTimeSeconds > 0)
                {
                    m_SalvageTimeSeconds -= 1;
                    m_RemainTimeText.text = TimeUtil.ConvertSecondToTimeString((m_SalvageTimeSeconds));
                    m_ElapseTime = 0;

                    if (m_SalvageTimeSeconds <= 0 )
                    {
                        m_SalvageTimeSeconds = 0;
                        m_RequestSlotVO.status = RequestSlotVO.STATUS_COMPLETED;                        
                    }
                }
            }            

            // For busy slots the loaded flag waits for the camera prefab; until it exists, the
            // completion switch below is put off.
            if (!m_IsLoadComplete)
            {
                if (m_SPCamera == null)
                {
                    return;
                }
                m_IsLoadComplete = true;

            }

            // This mirrors UpdateView's completed branch and also rebinds the reduction button to
            // the busy-slot handler.
            if ( m_RequestSlotVO.status == RequestSlotVO.STATUS_COMPLETED && !m_IsCompletedQuest)
            {
                SetClearPose();
                m_AbortButton.gameObject.SetActive(false);
                m_TimeRedctionButton.SetInteractiveExceptColor(true);
                m_TimeRedctionButton.SetOnPointerClickCallback(OnBusySlotClickCallback);
                m_TimeRedctionButtonTitleText.text = m_CompleteTitle;
                m_UnlockedSlotButton.SetInteractiveExceptColor(true);
                m_RemainTimeText.color = Color.yellow;
                m_EventIconButton.gameObject.SetActive(false);
                m_IsCompletedQuest = true;
            }
        }
    }

    /// <summary>
    /// Spineアニメーションの初期ポーズを変更
    /// </summary>
    private void SetMovePose()
    {
        // With no animation or state yet, the pose request is dropped.
        if (m_SkeletonAnim == null || m_SkeletonAnim.state == null)
        {
            return;
        }

        // Track 0 loops the move animation until a clear pose replaces it.
        m_SkeletonAnim.state.SetAnimation(0, "move", true);
    }

    /// <summary>
    /// Spineアニメーションのクリアポーズにする
    /// </summary>
    private void SetClearPose()
    {
        if (m_SkeletonAnim == null || m_SkeletonAnim.state == null)
        {
            return;
        }

        // The chosen pose plays once, and FinishAnim runs on completion to decide what plays next.
        string pose = MiniCharaClearPoseCtrl.GetClearPoseName(m_SkeletonAnim, ref m_ClearAnimIndex);
        m_SkeletonAnim.state.SetAnimation(0, pose, false);
        m_SkeletonAnim.state.Complete += FinishAnim;
    }

    /// <summary>
    /// Spineアニメーションの再生が終了したイベント
    /// </summary>
    private void FinishAnim(Spine.AnimationState state, int trackIndex, int loopcount)
    {
        if (m_SkeletonAnim == null || m_SkeletonAnim.state == null)
        {
            return;
        }

        // If the index did not change, the returned pose loops; otherwise it plays once so the
        // next completion can move on again.
        int lastAnimIndex = m_ClearAnimIndex;
        string pose = MiniCharaClearPoseCtrl.GetClearPoseName(m_SkeletonAnim, ref m_ClearAnimIndex);

        if (lastAnimIndex == m_ClearAnimIndex)
        {
            m_SkeletonAnim.state.SetAnimation(0, pose, true);
        }
        else
        {
            m_SkeletonAnim.state.SetAnimation(0, pose, false);
        }
    }

    /// <summary>
    /// Polled by the owner; for busy slots it becomes true only after the camera prefab has loaded.
    /// </summary>
    public bool IsLoadCompleted()
    {
        return m_IsLoadComplete;
    }

    #region スロットタッチ用プロパティ

    /// <summary>
    /// The event icon is shown only for non-completed busy slots with a scenario id, and its clicks
    /// go to the busy-slot callback.
    /// </summary>
    [SerializeField] private ButtonCtrl m_EventIconButton;                                          //イベントアイコン
    [SerializeField] private Text m_QuestTypetext;                                                  //クエストタイプ名
    [SerializeField] private Text m_QuestNametext;                                                  //クエスト名

    #endregion
}
