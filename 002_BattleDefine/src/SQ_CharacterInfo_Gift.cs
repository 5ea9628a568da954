/*
 * Runs the gift part of a character info screen as a frame-driven state machine. OnUpdate receives
 * the shared m_CharacterInfo_Common.mode, performs one step for it and writes the next mode, while
 * UI callbacks (item taps, dialog buttons, message and gauge taps) advance it by writing mode
 * themselves, most of them guarded by the shared clickLock flag. On the normal path the code loads
 * and opens the gift board and waits for input; a tap on an item then asks the max-count API and
 * opens the count dialog, and confirming calls the gifting API. The reaction, trust gauge,
 * level-up dialog with per-level messages and batched return-gift boxes follow, before the flow
 * returns to CHARACTER_GIFT_LOAD_INIT, the burnish API or closing. Entries from burnishing
 * (GiftToBurnish, BurnishToInfo) skip the board and jump to the gauge with whatever gifting
 * response is stored. Most presentation steps read SVO.m_GiftingResponseVo and
 * SVO.m_Chara_gift_mast, which must be filled before those modes run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Fields used here but not declared, such as m_CharacterInfo_Common, m_CharacterInfoBoardCtrl,
/// m_HeaderCtrl, m_EmoteCtrl and m_EmoteRenderImageCtrl, come from SQ_CharacterInfo_Base, and the
/// override methods below are this class's part of the shared character info flow.
/// </summary>
public class SQ_CharacterInfo_Gift : SQ_CharacterInfo_Base
{
    /// <summary>
    /// Message window reused for the gift reaction, the level-up line, the burnish reaction and the
    /// return-gift boxes; Init(true) precedes each new message, Init(false) is called when a step
    /// is done with it, and SetCallback decides which handler a tap on it reaches.
    /// </summary>
    [SerializeField] private GiftingMessageCtrl m_GiftingMessageCtrl; // message_window
    /// <summary>
    /// Trust gauge: initialised with a null growth VO and hidden at UI creation, then
    /// re-initialised in CHARACTER_GIFT_TRUSTLV_UP_GAUGE_INIT with before and after level and
    /// experience from the gifting response; while it is active the Android back key is locked.
    /// </summary>
    [SerializeField] private RequestCharaInfoCtrl m_CharaTrustLvupGaugeCtrl; // ゲージ
    /// <summary>
    /// Particle played at the end of DoGiftingRendition, once per gift.
    /// </summary>
    [SerializeField] private ParticleSystem m_GiftingEffect;
    /// <summary>
    /// Button shown only during the gauge step; its click handler starts as OnClickGauge, which
    /// stops the animation, and is swapped to OnClickGaugeAfter, which closes the gauge, once the
    /// animation has finished.
    /// </summary>
    [SerializeField] private ButtonCtrl m_GiftingButtonCtrl;
    /// <summary>
    /// Trust level-up dialog; its rewardProductionItem shows the per-level messages built from
    /// m_TrustLevels, and while it is open the back key is locked.
    /// </summary>
    [SerializeField] private CharacterInfoProductionDialogCtrl m_CharacterInfoProductionDialogCtrl; // ギフティング親愛上昇演出
    /// <summary>
    /// Set in CHARACTER_GIFT_OPEN_INIT when the screen was entered as BurnishToInfo; while true,
    /// the load, create and create-loop steps skip the gift board, and the next pass through
    /// OPEN_INIT with another type clears it and goes to CHARACTER_GIFT_CLOSE_INIT instead of the
    /// input wait.
    /// </summary>
    private bool m_IsBurnishToInfo; // 磨きから演出に入ったかどうか
    /// <summary>
    /// Index into SVO.m_GiftingResponseVo.reward_gift; it advances only when a level with
    /// incentive_type "item" is shown, so reward_gift must list one entry per such level, in level
    /// order.
    /// </summary>
    private int m_RewardItemProductionCount; // 報酬演出分のアイテムカウント
    /// <summary>
    /// Index into m_TrustLevels of the next level message to show; both this and the reward counter
    /// are reset to 0 in CHARACTER_GIFT_TRUSTLV_UP_DIALOG_INIT.
    /// </summary>
    private int m_MessageDisplayCount; // メッセージ表示回数
    private const string VOICE_KEY_NAME = "character_info"; // ボイスキー名
    /// <summary>
    /// Delayed voice coroutine started in DoGiftLevelupRendition; kept so that a newer level-up or
    /// the closing of the level-up dialog can stop it before it plays.
    /// </summary>
    private IEnumerator m_DelayMethod; // 親愛度アップのボイスを遅らせる用
    /// <summary>
    /// Number of items to give; reset to OutGameConst.giftMinCnt each time the gifting dialog
    /// opens, changed and clamped by the plus/minus buttons, and sent to CharaProxy.Gifting.
    /// </summary>
    private int m_GiftCnt = 1; // 贈った個数
    /// <summary>
    /// One master row per trust level gained by the last gift, filled in ascending level order in
    /// CHARACTER_GIFT_TRUSTLV_UP_DIALOG_INIT.
    /// </summary>
    private List<chara_trust_level_mast_VO> m_TrustLevels = new List<chara_trust_level_mast_VO>();
    /// <summary>
    /// Trust-level thresholds of the three level-up voices, slots 0, 1 and 2 matching the Five, Six
    /// and Seven voice keys; DoGiftLevelupRendition fills them without clearing first, so a key
    /// missing from the current voice list leaves the value stored by an earlier call, or 0 on the
    /// first.
    /// </summary>
    private int[] trustLevelArray = new int[3];
    /// <summary>
    /// Voice rows for the same three slots, read for their message text; a slot stays null until a
    /// matching voice has been found.
    /// </summary>
    private chara_voice_mast_VO[] voiceArray = new chara_voice_mast_VO[3];
    /// <summary>
    /// Trust level and state captured just before the gifting API is called; in this class they are
    /// read only by the debug log lines of that step.
    /// </summary>
    private int m_BeforeTrustLevel;
    private int m_BeforeTrustState;
    /// <summary>
    /// Set from outside through IsProgresGiftTutorial; when true the board is built as a single
    /// tutorial item with the tutorial tap icon attached to it.
    /// </summary>
    private bool m_IsProgresGiftTutorial;
    /// <summary>
    /// Format string for the count label, fetched once from text_mast under key GIFT_CNT_TEXT and
    /// reused by the dialog and the plus/minus handler.
    /// </summary>
    private string m_GiftNumStr;
    /// <summary>
    /// Index in return_gift of the next gift to reveal; it keeps advancing across box batches and
    /// is reset to 0 when the return-gift presentation ends.
    /// </summary>
    private int m_GiftResponseIndex;
    /// <summary>
    /// Return gifts not yet revealed when the current batch started, that is return_gift.Count
    /// minus m_GiftResponseIndex at CHARACTER_GIFT_BOX_SHOW_INIT.
    /// </summary>
    private int m_RemainGift;
    /// <summary>
    /// Seconds left before the next box is revealed or opened, counted down by CountWaitTime.
    /// </summary>
    private float m_WaitTime;
    /// <summary>
    /// Mode CountWaitTime returns to when a wait ends: the box show loop during reveal, the box
    /// open loop during opening.
    /// </summary>
    private CharacterInfo_Common.MODE m_RecoverMode;
    /// <summary>
    /// True once the return-gift headline message has been shown, so only the first batch's box tap
    /// builds it and taps on later batches go straight to opening boxes.
    /// </summary>
    private bool m_IsShowReturnMessage;

    /// <summary>
    /// Read-only access to the message window.
    /// </summary>
    public GiftingMessageCtrl giftingMessageCtrl
    {
        get { return m_GiftingMessageCtrl; }
    }

    public bool IsProgresGiftTutorial
    {
    	set { m_IsProgresGiftTutorial = value; }
    	get { return m_IsProgresGiftTutorial; }
    }

    /** 全GameObjectとコントローラを削除 */
    public override void AllDestroyGameObjectAndCtrl()
    {
        // Destroys the GameObjects of the gift message window, gauge, gauge button and particle
        // and nulls each field, so IsNullCheckController returns false afterwards; the production
        // dialog is left in place.
        if(m_GiftingMessageCtrl != null)
        {
            Destroy(m_GiftingMessageCtrl.gameObject);
            m_GiftingMessageCtrl = null;
        }

        if (m_CharaTrustLvupGaugeCtrl != null)
        {
            Destroy(m_CharaTrustLvupGaugeCtrl.gameObject);
            m_CharaTrustLvupGaugeCtrl = null;
        }

        if (m_GiftingButtonCtrl != null)
        {
            Destroy(m_GiftingButtonCtrl.gameObject);
            m_GiftingButtonCtrl = null;
        }

        if (m_GiftingEffect != null)
        {
            Destroy(m_GiftingEffect.gameObject);
            m_GiftingEffect = null;
        }
    }

    /** NULLチェック */
    public override bool IsNullCheckController()
    {
        // Only the message window, gauge and gauge button are checked; the particle and production
        // dialog are not part of this test.
        return (m_GiftingMessageCtrl != null) &&
               (m_CharaTrustLvupGaugeCtrl != null) &&
               (m_GiftingButtonCtrl != null);
    }

    /// <summary>
    /// Called with the current mode; each case performs one step and usually writes the next mode,
    /// _INIT cases doing setup once and _LOOP cases returning early until a controller reports it
    /// is open, closed or loaded. Modes with no case here pass through without effect, and several
    /// steps park in INPUT_WAIT_INIT so that a tap handler chooses the next mode.
    /// </summary>
    public override void OnUpdate(CharacterInfo_Common.MODE mode)
    {
        switch (mode)
        {
            case CharacterInfo_Common.MODE.UI_CREATE_INIT:
                {
                    // Resets the message window, gives the gauge the viewed character with no
                    // growth data and hides the gauge and its button until a gift result is shown.
                    m_GiftingMessageCtrl.Init(false);
                    m_CharaTrustLvupGaugeCtrl.Init(SVO.on_view_chara, null);
                    m_CharaTrustLvupGaugeCtrl.gameObject.SetActive(false);
                    m_GiftingButtonCtrl.gameObject.SetActive(false);
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_LOAD_INIT:
                {
                    // A normal entry starts loading the gift board only if it does not exist yet
                    // and then waits in the load loop; an entry from burnishing, by type or by
                    // m_IsBurnishToInfo, goes straight to the create step without a board.
                    if (SVO.m_CharacterInfoType != CharacterInfoType.BurnishToInfo && !m_IsBurnishToInfo)
                    {
                        if (m_CharacterInfoBoardCtrl.characterGiftBoardCtrl == null)
                        {
                            // ギフティング
                            m_CharacterInfoBoardCtrl.LoadAsyncCtrl(CharacterInfoBoardCtrl.StatusType.Gift);
                        }

                    }else
                    {
                        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_CREATE_INIT;
                        break;
                    }


                    // Reached also when the board already exists, so coming back here after a
                    // finished gift rebuilds the item list in the load loop and re-registers the
                    // click callback.
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_LOAD_LOOP;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_LOAD_LOOP:
                {
                    // Waits while the board controller is still loading asynchronously.
                    if (m_CharacterInfoBoardCtrl.IsLoadCtrl)
                        break;

					// During the gift tutorial the board holds one item built from the first
					// soulSheet entry, and the tutorial tap icon is parented to it at a fixed
					// offset with zero rotation; an empty soulSheet falls back to the full item
					// list.
					if (m_IsProgresGiftTutorial)
					{
						if( SVO.on_view_chara.soulSheet.Count > 0 )
						{
							Transform cloneObj = m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.MakeTutorialGiftingItems(SVO.on_view_chara.soulSheet[0].comp_item_id);
							SA.m_TutorialManager.TutorialMiniTapIcon.gameObject.SetActive(true);
							SA.m_TutorialManager.TutorialMiniTapIcon.SetParent(cloneObj);
							SA.m_TutorialManager.TutorialMiniTapIcon.transform.localPosition = TutorialManager.CHARA_INFO_GIFT_ITEM_BUTTON_OFFSET;
							SA.m_TutorialManager.TutorialMiniTapIcon.transform.rotation = Quaternion.Euler(0,0,0);
						}
						else
						{
							m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.MakeGiftingItems();
						}
					}
					else
					{
						m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.MakeGiftingItems();
					}

                    // コールバック
                    m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.SetIconClickCallback(m_CharacterInfo_Common, OnGiftItemClickCallback);

                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_CREATE_INIT;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_CREATE_INIT:
                {
                    // Board and lower-left objects open only for a normal entry; the burnish
                    // entries keep them hidden.
                    if (SVO.m_CharacterInfoType != CharacterInfoType.BurnishToInfo && !m_IsBurnishToInfo)
                    {
                        m_BaseDebug.Log("ギフティング画面作成");

                        m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.gameObject.SetActive(true);
                        m_CharacterInfoBoardCtrl.ChangeInformation(CharacterInfoBoardCtrl.StatusType.Gift);
                        m_CharacterInfoBoardCtrl.OpenRq();
                        
                        m_CharacterInfoUnderLeftObjects.MakeCharacterInformation();
                        m_CharacterInfoUnderLeftObjects.ChangeInformation(CharacterInfoUnderLeftObjects.DisplayType.GiftAndStoryAndRevise);
                        m_CharacterInfoUnderLeftObjects.OpenRq();
                    }


                    // Opens the header when it is closed and the entry is not from burnishing, or
                    // whenever the type is Gift. Example: type Normal with the header already open
                    // skips this, while type Gift always requests open.
                    if ((m_HeaderCtrl.IsClose() &&
                         SVO.m_CharacterInfoType != CharacterInfoType.GiftToBurnish &&
                         SVO.m_CharacterInfoType != CharacterInfoType.BurnishToInfo) ||
                         SVO.m_CharacterInfoType == CharacterInfoType.Gift)
                    {
                        m_HeaderCtrl.SetActiveCommonObject(false);
                        m_HeaderCtrl.OpenRq();
                    }

                    // Only Normal and Gift entries move the character to the equip position;
                    // burnish entries leave it until CHARACTER_GIFT_RETURN_BURNISH centres it.
                    if (SVO.m_CharacterInfoType == CharacterInfoType.Normal ||
                        SVO.m_CharacterInfoType == CharacterInfoType.Gift)
                    {
                        m_EmoteRenderImageCtrl.TweenPosition(EmoteRenderImageCtrl.AT_CHARA_EQUIP_POSITION);
                    }

                    // The three non-Normal entry types set the gift scene move mode here; for
                    // Normal it is set later in CHARACTER_GIFT_OPEN_LOOP.
                    if (SVO.m_CharacterInfoType == CharacterInfoType.GiftToBurnish ||
                        SVO.m_CharacterInfoType == CharacterInfoType.BurnishToInfo ||
                        SVO.m_CharacterInfoType == CharacterInfoType.Gift)
                    {
                        m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_GIFT;
                    }

                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_CREATE_LOOP;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_CREATE_LOOP:
                {
                    // For a normal entry waits until the board is open and, unless the type is
                    // GiftToBurnish, until the header is open as well; burnish entries pass
                    // immediately.
                    if (SVO.m_CharacterInfoType != CharacterInfoType.BurnishToInfo && !m_IsBurnishToInfo)
                    {
                        if (!m_CharacterInfoBoardCtrl.IsOpen())
                        {
                            break;
                        }

                        if ((!m_HeaderCtrl.IsOpen() &&
                            SVO.m_CharacterInfoType != CharacterInfoType.GiftToBurnish &&
                            SVO.m_CharacterInfoType != CharacterInfoType.BurnishToInfo))
                            break;
                    }

                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_OPEN_INIT;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_OPEN_INIT:
                {
                    // Sets the header title from text key CHARACTER_INFO_PRESENT and opens the
                    // character image for every entry type.
                    m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("CHARACTER_INFO_PRESENT"));

                    m_EmoteRenderImageCtrl.OpenRq();

					// A Gift entry is still behind a fade and the change-view loading screen; both
					// are dismissed here and CHARACTER_GIFT_OPEN_LOOP waits for them.
					if( SVO.m_CharacterInfoType == CharacterInfoType.Gift )
					{
						//磨きじゃないならフェードして閉じて演出する
						SA.m_CommonCanvasCtrl.Fade2DOut();
						SA.m_ChangeViewLoadingCtrl.CloseRq();
					}
					
                    // Burnish entries skip the input wait and present the stored result;
                    // BurnishToInfo also sets m_IsBurnishToInfo so the next cycle through these
                    // steps ends the screen.
                    if ((SVO.m_CharacterInfoType == CharacterInfoType.GiftToBurnish ||
                        SVO.m_CharacterInfoType == CharacterInfoType.BurnishToInfo))
                    {
                        if (SVO.m_CharacterInfoType == CharacterInfoType.BurnishToInfo)
                        {
                            m_IsBurnishToInfo = true;
                        }

                        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_RETURN_BURNISH;
                    }
                    else
                    {
                        // For a Normal or Gift type, a set m_IsBurnishToInfo means this is the
                        // second pass after a BurnishToInfo entry, RETURN_BURNISH having reset the
                        // type to Normal, so the flag is cleared and the gift screen closes;
                        // otherwise the screen opens for input.
                        if (!m_IsBurnishToInfo)
                        {
                            m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_OPEN_LOOP;
                        }
                        else
                        {
                            m_IsBurnishToInfo = false;
                            m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_CLOSE_INIT;
                        }


                    }
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_RETURN_BURNISH:
                {
                    // Waits for the character image, then centres it, calls
                    // CharaProxy.GiftingAfterCare and resets the type to Normal so later passes
                    // through the create and open steps take the normal branches.
                    if (!m_EmoteRenderImageCtrl.IsOpen())
                        break;

                    m_EmoteRenderImageCtrl.SetPosition(EmoteRenderImageCtrl.AT_CENTER_POSITION);

                    CharaProxy.GiftingAfterCare();

                    SVO.m_CharacterInfoType = CharacterInfoType.Normal;
                    m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_GIFT;


                    // Closes the board and lower-left objects and dismisses the fade and loading
                    // screen, then goes straight to the trust gauge, skipping item selection and
                    // the gifting API; the gauge reads whatever SVO.m_GiftingResponseVo holds at
                    // that point.
                    m_CharacterInfoUnderLeftObjects.CloseRq();
                    m_CharacterInfoBoardCtrl.CloseRq();

					SA.m_CommonCanvasCtrl.Fade2DOut();
					SA.m_ChangeViewLoadingCtrl.CloseRq();
                    
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_GAUGE_INIT;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_OPEN_LOOP:
                {
                    // For a Gift entry waits for the loading screen to close or the fade-out to
                    // finish; the early break needs both to be pending, so either one finishing
                    // lets the step go on.
                    if (SVO.m_CharacterInfoType == CharacterInfoType.Gift)
                    {
                        //読み込み終了していなければ待機
                        if (!SA.m_ChangeViewLoadingCtrl.IsClose() && !SA.m_CommonCanvasCtrl.IsFade2DOut())
                            break;

                        SA.m_ChangeViewLoadingCtrl.ComicImageCtrl.IsShowComicImage = true;

                    }

                    // Plays the idle animation and parks in the input wait, where
                    // OnGiftItemClickCallback can start the next gift.
                    m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_GIFT;

                    // 待機アニメーションを実行
                    m_EmoteCtrl.PlayDefaultAnimation();

                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_GIFTING_API_INIT:
                {
                    m_BaseDebug.Log("ギフティングAPI");

                    // Shows the API loading indicator and records this mode in recoverMode before
                    // the call is made.
                    SA.m_APILoadingCtrl.OpenRq();

                    m_CharacterInfo_Common.recoverMode = CharacterInfo_Common.MODE.CHARACTER_GIFT_GIFTING_API_INIT;

                    // Trust level and state before the gift are kept for the log lines; the
                    // presentation later compares trust_level_before and trust_level_after from
                    // the response instead.
                    m_BeforeTrustLevel = SVO.on_view_chara.trust_level;
                    m_BeforeTrustState = SVO.on_view_chara.trust_state;

                    m_BaseDebug.Log("送ったアイテム　ID:" + m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.m_SelectedItem.m_item_mast_VO.item_id);
					m_BaseDebug.Log("送ったアイテム　名前:" + m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.m_SelectedItem.m_item_mast_VO.name);
					m_BaseDebug.Log("送ったアイテム　数:" + m_GiftCnt);
                    m_BaseDebug.Log("贈り物前　親愛レベル:" + m_BeforeTrustLevel);
                    m_BaseDebug.Log("贈り物後　親愛状態:" + (CharacterTrustState)m_BeforeTrustState);
					// Sends the character group, the selected item and m_GiftCnt, then moves to
					// the API loop mode, which this switch does not handle.
					CharaProxy.Gifting(SVO.on_view_chara.chara_group_id, m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.m_SelectedItem.item_id,m_GiftCnt);
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_GIFTING_API_LOOP;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_GIFT_MAX_CNT_API_INIT:
                {
                    m_BaseDebug.Log("贈り物数最大取得API");
                    
                    SA.m_APILoadingCtrl.OpenRq();
                    
                    m_CharacterInfo_Common.recoverMode = CharacterInfo_Common.MODE.CHARACTER_GIFT_GIFT_MAX_CNT_API_INIT;
                    
					// Asks for the maximum count of the tapped item for this character; the
					// gifting dialog and the plus/minus handler cap m_GiftCnt with SVO.MaxGiftCnt
					// and the owned count.
					CharaProxy.MaxGiftCnt(SVO.on_view_chara.chara_group_id, m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.m_SelectedItem.item_id);
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_GIFT_MAX_CNT_API_LOOP;
                    break;
                }

            case CharacterInfo_Common.MODE.CHARACTER_GIFT_RENDITION_OPEN_INIT:
                {
                    break;
                }
            // Waits until the header and board closed by CharacterGiftRenditionOpenInit are both
            // shut, then idles in the input wait so the reaction message stays up until a tap
            // reaches OnRenditionClose.
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_RENDITION_OPEN_LOOP:
                {
                    if (!m_HeaderCtrl.IsClose())
                        break;

                    if (!m_CharacterInfoBoardCtrl.IsClose())
                        break;

                    // 待機アニメーションを実行
                    m_EmoteCtrl.PlayDefaultAnimation();

                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_RENDITION_CLOSE_INIT:
                {
                    m_BaseDebug.Log("ギフティング演出クローズ");

                    // Hides the message window and the gauge button before the branching step.
                    m_GiftingMessageCtrl.Init(false);
                    m_GiftingButtonCtrl.gameObject.SetActive(false);
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_RENDITION_CLOSE_LOOP;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_RENDITION_CLOSE_LOOP:
                {
                    
                    // Chooses what follows the gauge, in priority order: burnish message (once,
                    // until OnBurnishClose marks it shown), trust level-up, return gifts, burnish
                    // API, or back to loading the board. Example: levels 3 to 5 with two return
                    // gifts and no after-care go to the level-up steps, which later route to the
                    // return-gift steps and then to CHARACTER_GIFT_LOAD_INIT.
                    if (SVO.m_GiftingResponseVo.chara_after_care != null &&
                        !SVO.IsEndBurnishMessageOpen)
                    {
                        //磨き復帰 送ったらメッセージを表示する
                        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_BURNISH_MESSAGE_OPEN_INIT;
                    }
                    else
                    {
                        // Clearing the flag here lets the burnish message show again on the next
                        // gift whose response has after-care.
                        if (SVO.IsEndBurnishMessageOpen)
                        {
                            SVO.IsEndBurnishMessageOpen = false;
                        }

                        // Entering the level-up steps only when the level rose guarantees that
                        // m_TrustLevels gets at least one row in the dialog step.
                        if (SVO.m_GiftingResponseVo.chara.trust_level_before <
                            SVO.m_GiftingResponseVo.chara.trust_level_after)
                        {
                            // 親愛レベルアップ演出
                            m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_OPEN_INIT;
                        }
                        else
                        {
                            if (SVO.m_GiftingResponseVo.return_gift.Count > 0)
                            {
                                // 返礼品演出
                                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_PRESENT_OPEN_INIT;
                            }
                            else if(SVO.m_GiftingResponseVo.chara_after_care != null)
                            { 
                                // 磨き計算のAPIへ移行
                                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARA_BURNISH_API_INIT;
                            }
                            else
                            {
                                // 演出終了
                                m_GiftingMessageCtrl.Init(false);
                                // Nothing more to present: back to the load step, which rebuilds
                                // the item list.
                                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_LOAD_INIT;
                            }
                        }
                    }
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_PRESENT_OPEN_INIT:
                {
                    // Shows the character's return reaction and resets the first box index before
                    // the first batch.
                    m_GiftingMessageCtrl.Init(true);

                    DoReturnRendition();

                    m_GiftingMessageCtrl.DropItemBoxIndexStart = 0;

                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_PRESENT_OPEN_LOOP;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_PRESENT_OPEN_LOOP:
                {

                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_BOX_SHOW_INIT;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_BOX_SHOW_INIT:
                {
                    // Starts a batch: the box index restarts at 0 and a tap on the window goes to
                    // OnReturnGiftBoxOpen.
                    m_GiftingMessageCtrl.DropItemBoxIndex = 0;
                    m_GiftingMessageCtrl.IsDropItemBoxShowing = true;
                    m_GiftingMessageCtrl.SetCallback(OnReturnGiftBoxOpen);

                    // Batch size is the smaller of the gifts still unrevealed and the number of
                    // box slots. Example: 7 gifts and 5 slots give a first batch of 5; after
                    // OnReturnGiftClose, m_GiftResponseIndex is 5, so the second batch has 2.
                    m_RemainGift = SVO.m_GiftingResponseVo.return_gift.Count - m_GiftResponseIndex;
                    m_GiftingMessageCtrl.DropItemBoxIndexEnd = (m_RemainGift > m_GiftingMessageCtrl.DropItemCtrlListCount) ? m_GiftingMessageCtrl.DropItemCtrlListCount : m_RemainGift;
                    // 最大数分のDropBoxを表示させておく
                    m_GiftingMessageCtrl.SetActiveAndHideGiftItem(m_GiftingMessageCtrl.DropItemBoxIndexEnd);

                    // CountWaitTime returns to the show loop after each box's delay.
                    m_RecoverMode = CharacterInfo_Common.MODE.CHARACTER_GIFT_BOX_SHOW_LOOP;
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_BOX_SHOW_LOOP;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_BOX_SHOW_LOOP:
                {
                    // One box per pass: when every box of the batch has been referenced and the
                    // last one has finished loading, the reveal ends and the step waits for a tap;
                    // otherwise the next box is shown with the next gift and a timed wait follows.
                    if (m_GiftingMessageCtrl.IsEndAllDropBoxReference())
                    {
                        // 読み込み終わっているか確認
                        if (m_GiftingMessageCtrl.IsLoadCompleteDropBox(m_GiftingMessageCtrl.DropItemBoxIndexEnd - 1))
                        {
                            m_GiftingMessageCtrl.DropItemBoxIndex = 0;
                            m_GiftingMessageCtrl.IsDropItemBoxShowing = false;

                            m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
                        }
                    }
                    else
                    {
                        // 要素が存在しない場合はロード中も考えられるため
                        m_WaitTime = game_const_mast_Proxy.Get_float("GIFT_RETURN_ITEM_BOX_LOAD_TIME");
                        // Box slot DropItemBoxIndex shows gift m_GiftResponseIndex; both advance
                        // together, the first restarting per batch and the second running across
                        // batches.
                        m_GiftingMessageCtrl.SetActiveGiftItemDisplay(m_GiftingMessageCtrl.DropItemBoxIndex, m_GiftResponseIndex);

                        m_GiftingMessageCtrl.DropItemBoxIndex++;
                        m_GiftResponseIndex++;

                        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_PRESENT_LOAD_WAIT_INIT;
                    }
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_PRESENT_LOAD_WAIT_INIT:
                {
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_PRESENT_LOAD_WAIT_LOOP;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_PRESENT_LOAD_WAIT_LOOP:
                {
                    // Counts down the reveal delay; once IsDropItemBoxShowing is false the wait
                    // ends at once.
                    CountWaitTime(!m_GiftingMessageCtrl.IsDropItemBoxShowing);
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_PRESENT_BOX_OPEN_INIT:
                {
                    // Headline uses the first gift's title in the two-item text, or in the
                    // multi-item text when the response holds more than one gift. Example: a
                    // single accessory with count 3 gets its title plus the ITEM_ICON_COUNT text
                    // for 3 inside the same template.
                    string japaneseTopString = SVO.m_GiftingResponseVo.return_gift[0].m_RewardTitle;
                    string japaneseFrontString = text_mast_Proxy.Get_string("CHARACTER_GIFT_RETURN_TEXT_TWO");
                    
                    
                    if(SVO.m_GiftingResponseVo.return_gift.Count > 1)
                        japaneseFrontString = text_mast_Proxy.Get_string("CHARACTER_GIFT_RETURN_TEXT_MULTI");

                    string japaneseFormattedString = string.Format(japaneseFrontString,japaneseTopString);

                    if(SVO.m_GiftingResponseVo.return_gift[0].m_RewardType == RewardType.ACCESSORY)
                    {
                        int count = (int)SVO.m_GiftingResponseVo.return_gift[0].m_RewardCount;
                        string japaneseTopStringAccessory = japaneseTopString + (string.Format(text_mast_Proxy.Get_string("ITEM_ICON_COUNT"), count));
                        japaneseFormattedString = string.Format(japaneseFrontString,japaneseTopStringAccessory);
                    }

                    // First line carries the character name, second line the formatted gift text.
                    m_GiftingMessageCtrl.SetMessageGifting(string.Format(text_mast_Proxy.Get_string("CHARACTER_GIFT_RETURN_TEXT_ONE"), SVO.on_view_chara.m_chara_mast_VO.chara_name), japaneseFormattedString);

                    m_GiftingMessageCtrl.MessageOpen();

                    // Marks the headline as shown, so taps on later batches skip this step.
                    m_IsShowReturnMessage = true;

                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_PRESENT_BOX_OPEN_LOOP;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_PRESENT_BOX_OPEN_LOOP:
                {

                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_BOX_OPEN_INIT;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_BOX_OPEN_INIT:
                {
                    // From now on a tap on the window goes to OnReturnGiftClose; the batch end is
                    // recomputed from the same m_RemainGift, and DropItemBoxIndex was set back to
                    // 0 when the reveal ended.
                    m_GiftingMessageCtrl.SetCallback(OnReturnGiftClose);
                    m_GiftingMessageCtrl.IsDropItemBoxOpening = true;

                    m_GiftingMessageCtrl.DropItemBoxIndexEnd = (m_RemainGift > m_GiftingMessageCtrl.DropItemCtrlListCount) ? m_GiftingMessageCtrl.DropItemCtrlListCount : m_RemainGift;
                    m_RecoverMode = CharacterInfo_Common.MODE.CHARACTER_GIFT_BOX_OPEN_LOOP;
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_BOX_OPEN_LOOP;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_BOX_OPEN_LOOP:
                {
                    // Opens one box per pass like the reveal loop, ending when the last box of the
                    // batch reports open.
                    if (m_GiftingMessageCtrl.IsEndAllDropBoxReference())
                    {
                        // 読み込み終わっているか確認
                        if (m_GiftingMessageCtrl.IsOpenDropBox(m_GiftingMessageCtrl.DropItemBoxIndexEnd - 1))
                        {
                            m_GiftingMessageCtrl.IsDropItemBoxOpening = false;

                            m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
                        }
                    }
                    else
                    {
                        m_WaitTime = game_const_mast_Proxy.Get_float("GIFT_RETURN_ITEM_BOX_OPEN_TIME");

                        // Once IsDropItemBoxOpening is cleared, the remaining boxes skip the
                        // opening animation but still get the completion callback that plays the
                        // reward sound.
                        if (m_GiftingMessageCtrl.IsDropItemBoxOpening)
                        {
                            m_GiftingMessageCtrl.BoxOpenItemAnimation(m_GiftingMessageCtrl.DropItemBoxIndex);
                        }

                        m_GiftingMessageCtrl.SetDropBoxOpenCompleteCallback(m_GiftingMessageCtrl.DropItemBoxIndex,OnDropBoxOpenCompleteCallback);

                        m_GiftingMessageCtrl.DropItemBoxIndex++;

                        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_PRESENT_OPEN_WAIT_INIT;
                    }


                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_PRESENT_OPEN_WAIT_INIT:
                {
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_PRESENT_OPEN_WAIT_LOOP;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_PRESENT_OPEN_WAIT_LOOP:
                {
                    // Same countdown as the reveal, ending early once IsDropItemBoxOpening is
                    // false, then back to the open loop through m_RecoverMode.
                    CountWaitTime(!m_GiftingMessageCtrl.IsDropItemBoxOpening);
                    break;
                }

            case CharacterInfo_Common.MODE.CHARACTER_GIFT_PRESENT_CLOSE_INIT:
                {
                    m_GiftingMessageCtrl.Init(false);

                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_PRESENT_CLOSE_LOOP;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_PRESENT_CLOSE_LOOP:
                {
                    // Hides all boxes and empties the response's return_gift list, so later checks
                    // of its Count see no gifts; the reveal index and headline flag are reset for
                    // the next gift.
                    m_GiftingMessageCtrl.SetActiveGiftItemDisplayAll(false);
                    SVO.m_GiftingResponseVo.return_gift.Clear();

                    m_GiftResponseIndex = 0;
                    m_IsShowReturnMessage = false;
                    
                    if(SVO.m_GiftingResponseVo.chara_after_care != null)
                    { 
                        // 磨き計算のAPIへ移行
                        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARA_BURNISH_API_INIT;
                    }
                    else
                    {
                        // 返礼品を受け取り終わり演出終了
                        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_LOAD_INIT;
                    }
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_OPEN_INIT:
                {
                    // Prepares the level-up message and delayed voice, then goes straight to the
                    // dialog step.
                    DoGiftLevelupRendition();
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_DIALOG_INIT;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_OPEN_LOOP:
                {
                    // Reached from OnLevelupSerif; sets the dialog up with the before and after
                    // levels and the costume of the gifted character, then goes to the dialog
                    // step, which repeats this setup.
                    m_CharacterInfoProductionDialogCtrl.SetupTrustLv(SVO.m_GiftingResponseVo.chara.trust_level_before, SVO.m_GiftingResponseVo.chara.trust_level_after, SVO.chara_list.GetCharaVOByCharaId(SVO.m_GiftingResponseVo.chara.chara_id).costume_id);
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_DIALOG_INIT;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_GAUGE_INIT:
                {
                    m_GiftingMessageCtrl.Init(false);

                    // A growth VO is created with empty values and then given the gifted
                    // character's id, levels, experience and experience table, which the gauge
                    // animates from before to after.
                    CharaGrowthPatternResponseVO vo = new CharaGrowthPatternResponseVO(string.Empty, string.Empty, 0, 0, 0, 0, 0, 0, 0, 0, null, 0, 0, 0, 0,null);

                    vo.SetParam(
                        SVO.m_GiftingResponseVo.chara.chara_id,
                        SVO.m_GiftingResponseVo.chara.trust_level_before,
                        SVO.m_GiftingResponseVo.chara.trust_level_after,
                        SVO.m_GiftingResponseVo.chara.trust_exp_before,
                        SVO.m_GiftingResponseVo.chara.trust_exp_after,
                        SVO.m_GiftingResponseVo.chara.trust_exp_table
                        );

                    m_GiftingButtonCtrl.gameObject.SetActive(true);
                    // The first tap on the button stops the gauge animation through OnClickGauge.
                    m_GiftingButtonCtrl.SetOnPointerClickCallback(OnClickGauge);

                    m_CharaTrustLvupGaugeCtrl.Init(SVO.on_view_chara, vo);
                    m_CharaTrustLvupGaugeCtrl.gameObject.SetActive(true);

                    m_CharaTrustLvupGaugeCtrl.PlayExpAnimation();

                    // Releases clickLock, which OnRenditionClose set on the normal path, so the
                    // gauge button can react.
                    m_CharacterInfo_Common.clickLock = false;

                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_GAUGE_LOOP;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_GAUGE_LOOP:
                {
                    // Waits for the experience animation to finish, either on its own or after
                    // OnClickGauge stopped it.
                    if (!m_CharaTrustLvupGaugeCtrl.m_IsGaugeAnimComplete)
                    {
                        break;
                    }

                    // The next tap closes the gauge; clickLock set by the first tap is released
                    // here.
                    m_GiftingButtonCtrl.SetOnPointerClickCallback(OnClickGaugeAfter);

                    m_CharaTrustLvupGaugeCtrl.StopExpAnimation();

                    m_CharacterInfo_Common.clickLock = false;
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_GAUGE_CLOSE:
                {
                    // Hides gauge and button and goes on to the branching step through the
                    // rendition close steps.
                    m_CharaTrustLvupGaugeCtrl.gameObject.SetActive(false);
                    m_GiftingButtonCtrl.gameObject.SetActive(false);

                    // 終了へ移行
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_RENDITION_CLOSE_INIT;
                    break;
                }

            case CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_DIALOG_INIT:
                {
                    int afterLevel = SVO.m_GiftingResponseVo.chara.trust_level_after;

                    int beforeLevel = SVO.m_GiftingResponseVo.chara.trust_level_before;

                    // Number of levels gained; the loop below adds rows for levels beforeLevel+1
                    // through afterLevel. Example: 3 to 5 gives levelDiff 2 and rows for levels 4
                    // and 5, looked up with the character's trust_table_type.
                    int levelDiff = afterLevel - beforeLevel;

                    m_MessageDisplayCount = 0; // メッセージ表示回数をリセット

                    m_RewardItemProductionCount = 0; // アイテム演出回数をリセット


                    // Dialog shows the before and after levels with the costume of the gifted
                    // character as found in SVO.chara_list.
                    m_CharacterInfoProductionDialogCtrl.SetupTrustLv(beforeLevel, afterLevel, SVO.chara_list.GetCharaVOByCharaId(SVO.m_GiftingResponseVo.chara.chara_id).costume_id);

                    m_TrustLevels.Clear();
                    chara_mast_VO vo = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(SVO.m_GiftingResponseVo.chara.chara_id);
                    string table_type = vo.trust_table_type;

                    for (int i = 1; i < levelDiff + 1; i++)
                    {
                        m_TrustLevels.Add(chara_trust_level_mast_Proxy.Get_chara_trust_level_mast_VOs_From_TrustLevel(beforeLevel + i, table_type));
                    }

                    m_CharacterInfoProductionDialogCtrl.OpenRq();
                    // A tap on the dialog goes to OnTrustLVUpClose; the gauge button is hidden so
                    // its handlers are out of reach.
                    m_CharacterInfoProductionDialogCtrl.SetButtonCallBack(OnTrustLVUpClose);
                    m_GiftingButtonCtrl.gameObject.SetActive(false);
                    // 演出開始
                    SA.m_SoundManagerCtrl.PlaySE(OutGameConst.trustLevelupSE);
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_DIALOG_LOOP;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_DIALOG_LOOP:
                {
                    // Waits until the dialog is open before showing the first message.
                    if (!m_CharacterInfoProductionDialogCtrl.IsOpen())
                        break;

                    // アイテム演出へ
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_REWARD_PRODUCTION_OPEN_INIT;
                    break;
                }

            case CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_REWARD_PRODUCTION_OPEN_INIT:
                {
                    // アイテムがあるときとアイテムがないときの場合分け
                    if (m_TrustLevels[m_MessageDisplayCount].incentive_type == "item")
                    {
                        m_CharacterInfoProductionDialogCtrl.rewardProductionItem.SetDisplay(true);// 三行メッセージ用表示
                        m_CharacterInfoProductionDialogCtrl.rewardProductionItem.SetIcon(SVO.m_GiftingResponseVo.reward_gift[m_RewardItemProductionCount]);
                        m_CharacterInfoProductionDialogCtrl.rewardProductionItem.SetInactiveMessage();

                        string messageValue = "<color=yellow>" + SVO.m_GiftingResponseVo.reward_gift[m_RewardItemProductionCount].m_RewardTitle + "</color>";
                        string message = string.Format(m_TrustLevels[m_MessageDisplayCount].message, messageValue);
                        m_CharacterInfoProductionDialogCtrl.rewardProductionItem.SetText(message);
                        m_MessageDisplayCount++; // アイテム表示分メッセージ回数をインクリメント
                        m_RewardItemProductionCount++; // 演出回数をインクリメント
                    }
                    else
                    {
                        m_CharacterInfoProductionDialogCtrl.rewardProductionItem.SetInactiveMessage();// 三行メッセージ用は非表示
                        m_CharacterInfoProductionDialogCtrl.rewardProductionItem.SetDisplay(false);

                        // フキダシ表示
                        // 最後は何行書き込んだか分からないため、メッセージ数分表示
                        for (int i = 0; i < 3; i++)
                        {
                            m_CharacterInfoProductionDialogCtrl.rewardProductionItem.SetText(m_TrustLevels[m_MessageDisplayCount].message);
                            m_MessageDisplayCount++;

                            if (m_TrustLevels.Count == m_MessageDisplayCount)
                                break;

                            if (m_TrustLevels[m_MessageDisplayCount].incentive_type == "item")
                                break;
                        }

                    }

                    m_BaseDebug.Log("メッセージ表示回数：" + m_TrustLevels.Count);
                    m_BaseDebug.Log("現在のメッセージ表示回数：" + m_MessageDisplayCount);
                    m_BaseDebug.Log("アイテム表示回数：" + m_RewardItemProductionCount);
                    // Opens the message after the counters are logged.
                    m_CharacterInfoProductionDialogCtrl.rewardProductionItem.OpenRq();

                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_REWARD_PRODUCTION_OPEN_LOOP;
                    break;
                }

            case CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_REWARD_PRODUCTION_OPEN_LOOP:
                {
                    // Waits for the message to open, then waits for a tap that OnTrustLVUpClose
                    // turns into the close step.
                    if (!m_CharacterInfoProductionDialogCtrl.rewardProductionItem.IsOpen())
                        break;
                    // 演出表示完了
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_REWARD_PRODUCTION_CLOSE_INIT:
                {
                    m_CharacterInfoProductionDialogCtrl.rewardProductionItem.CloseRq();

                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_REWARD_PRODUCTION_CLOSE_LOOP;
                    break;
                }

            case CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_REWARD_PRODUCTION_CLOSE_LOOP:
                {
                    // Waits for the message to close, then loops back to the next message until
                    // every gained level has been shown, and closes the dialog after the last one.
                    if (!m_CharacterInfoProductionDialogCtrl.rewardProductionItem.IsClose())
                        break;

                    // フキダシ表示数がレベルアップ分足りていないときは、次へ
                    if (m_TrustLevels.Count != m_MessageDisplayCount)
                    {

                        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_REWARD_PRODUCTION_OPEN_INIT;
                    }
                    else
                    {

                        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_DIALOG_CLOSE_INIT;

                    }
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_DIALOG_CLOSE_INIT:
                {
                    m_GiftingButtonCtrl.gameObject.SetActive(false);
                    m_CharacterInfoProductionDialogCtrl.CloseRq();


                    // Stops a voice still waiting out its delay so it does not play after the
                    // dialog is gone, and moves the character back to the centre.
                    if (m_DelayMethod != null)
                    {
                        this.StopCoroutine(m_DelayMethod);
                    }

                    m_EmoteRenderImageCtrl.TweenPosition(EmoteRenderImageCtrl.AT_CENTER_POSITION);
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_DIALOG_CLOSE_LOOP;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_DIALOG_CLOSE_LOOP:
                {
                    // After the dialog has closed, the costume's special music is restarted in
                    // case it changed during the presentation.
                    if (!m_CharacterInfoProductionDialogCtrl.IsClose())
                        break;


                    // 途中でBGMが変わったとき用
                    PlaySpecialBGM(SVO.on_view_chara.costume_id);

                    // Return gifts come next if there are any; otherwise after-care leads to the
                    // burnish API, and without either the level-up ends with the new story check.
                    if (SVO.m_GiftingResponseVo.return_gift.Count > 0)
                    {

                        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_PRESENT_OPEN_INIT;
                    }
                    else
                    {
                        if(SVO.m_GiftingResponseVo.chara_after_care != null)
                        { 
                            // 磨き計算のAPIへ移行
                            m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARA_BURNISH_API_INIT;
                        }
                        else
                        { 
                            m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_CLOSE_INIT;
                        }
                    }

                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_CLOSE_INIT:
                {
                    // Hides the message window before the story check.
                    m_GiftingMessageCtrl.Init(false);

                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_CLOSE_LOOP;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_CLOSE_LOOP:
                {
                    // ストーリーが解放されていたらストーリーを読む前に告知を出す
                    if (CheckOpenNewStoryNoticeDialog())
                    {
                        // The gift opened a story for this character: No stays on the gift screen
                        // through CHARACTER_GIFT_LOAD_INIT, Yes closes the gift screen with scene
                        // move mode STORY; both log the choice with the cached gift item, and the
                        // mode waits in DIALOG_LOOP meanwhile.
                        string naigai_body_message = text_mast_Proxy.Get_string("CHARACTER_RELEASE_NEW_STORY_AND_READ_MESSAGE");
                        string naigai_body_title = text_mast_Proxy.Get_string("CHARACTER_RELEASE_NEW_STORY_TITLE");

                        SA.m_CommonDialogCtrl.OpenRq(
                            CommonDialogCtrl.TYPE_SMALL,
                            naigai_body_title,
                            naigai_body_message,
                            true,
                            text_mast_Proxy.Get_string("CHARACTER_RELEASE_NEW_STORY_AND_READ_NO"), () =>
                            {
                                SA.m_SoundManagerCtrl.PlayCommonSE(1);
                                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_LOAD_INIT;
                                SA.m_CommonDialogCtrl.CloseRq();                                

                                
                                SA.m_HadoopLogManager.Add(
                                    "CHARACTER_INFO_CLICK_GIFT_STORY",
                                    "chara_id", SVO.on_view_chara.chara_id,
                                    "item_id", SVO.m_Chara_Gift_ItemVo_For_Log.item_id,
                                    "story_now","1"
                                    );
                                
                            },
                            false,
                            string.Empty, null, true,
                            text_mast_Proxy.Get_string("CHARACTER_RELEASE_NEW_STORY_AND_READ_YES"), () =>
                            {
                                SA.m_SoundManagerCtrl.PlayCommonSE(0);
                                m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_CLOSE_INIT;
                                SA.m_CommonDialogCtrl.CloseRq();

                                
                                SA.m_HadoopLogManager.Add(
                                    "CHARACTER_INFO_CLICK_GIFT_STORY",
                                    "chara_id", SVO.on_view_chara.chara_id,
                                    "item_id", SVO.m_Chara_Gift_ItemVo_For_Log.item_id,
                                    "story_now","0"
                                    );
                                
                                m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_STORY;
                            }, false);
                        SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_WHITE);


                        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.DIALOG_LOOP;
                    }
                    else
                    {
                        // No new story: back to the load step.
                        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_LOAD_INIT;
                    }
                    break;
                }


            case CharacterInfo_Common.MODE.CHARACTER_GIFT_BURNISH_MESSAGE_OPEN_INIT:
                {
                    // Shows the burnish reaction message; a tap goes to OnBurnishClose, which
                    // returns to the branching step with the message marked as shown.
                    m_GiftingMessageCtrl.Init(true);

                    m_GiftingMessageCtrl.SetCallback(OnBurnishClose);

                    DoBurnishMessageRendition();

                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_BURNISH_MESSAGE_OPEN_LOOP;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_BURNISH_MESSAGE_OPEN_LOOP:
                {
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
                    break;
                }

            case CharacterInfo_Common.MODE.CHARACTER_GIFT_BURNISH_MESSAGE_CLOSE_INIT:
                {
                    // Goes on to the new story check.
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_CLOSE_LOOP;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_BURNISH_MESSAGE_CLOSE_LOOP:
                {
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_CLOSE_INIT;
                    break;
                }

            case CharacterInfo_Common.MODE.CHARACTER_GIFT_CLOSE_INIT:
                {
                    m_BaseDebug.Log("ギフティング画面クローズ");

                    // Resets the burnish message flag, closes a common dialog that may still be
                    // open such as the story notice, restores the idle animation and starts
                    // closing the board.
                    SVO.IsEndBurnishMessageOpen = false;
                    //念のために閉じてから表示
                    if (SA.m_CommonDialogCtrl.IsOpen())
                        SA.m_CommonDialogCtrl.CloseRq();

                    // 待機アニメーションを実行
                    m_EmoteCtrl.PlayDefaultAnimation();


                    m_CharacterInfoBoardCtrl.CloseRq();

                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_CLOSE_LOOP;
                    break;
                }
            case CharacterInfo_Common.MODE.CHARACTER_GIFT_CLOSE_LOOP:
                {
                    if (!m_CharacterInfoBoardCtrl.IsClose())
                        break;

                    // The board is closed; CHARACTER_GIFT_CLOSE_END has no case in this switch.
                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_CLOSE_END;
                    break;
                }
            case CharacterInfo_Common.MODE.GIFTING_DIALOG_OPEN_INIT:
                {
                    // Builds and opens the gift count dialog, then parks in DIALOG_LOOP, the only
                    // mode in which the plus/minus buttons respond.
                    GiftingDialogOpen();

                    m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.DIALOG_LOOP;
                    break;
                }
        }
    }

    public override void CharacterGiftGiftingApiLoop()
    {
        // Refreshes the gift board's item list through UpdateGiftingItems.
        m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.UpdateGiftingItems();
    }


    public override void CharacterGiftRenditionOpenInit()
    {
        // Starts the reaction after a gift: taps on the message window go to OnRenditionClose, and
        // the header, board and lower-left objects are closed so
        // CHARACTER_GIFT_RENDITION_OPEN_LOOP can wait for them.
        m_GiftingMessageCtrl.Init(true);

        m_GiftingMessageCtrl.SetCallback(OnRenditionClose);

        DoGiftingRendition();

        m_EmoteRenderImageCtrl.TweenCenterPosition();
        m_HeaderCtrl.CloseRq();

        //GiftBoardも見えないように
        m_CharacterInfoBoardCtrl.CloseRq();
        //キャラの下左側の部分　エモート小の右とか
        m_CharacterInfoUnderLeftObjects.CloseRq();
    }

    public override void CharacterGiftCloseLoop()
    {
        // The board may be null after a burnish entry, so it is hidden only if it exists; the
        // lower-left objects close and the character moves to the left position.
        if (m_CharacterInfoBoardCtrl.characterGiftBoardCtrl != null)
            m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.gameObject.SetActive(false);

        m_CharacterInfoUnderLeftObjects.CloseRq();

        m_EmoteRenderImageCtrl.TweenPosition(EmoteRenderImageCtrl.AT_LEFT_POSITION);
    }



    private CharaVO GetCharaVO(string chara_id)
    {
        // Linear search of SVO.chara_list by id; if nothing matches it logs a warning and returns
        // the first character, and an empty list makes that index throw.
        for (int i = 0; i < SVO.chara_list.chara.Count; i++)
        {
            if (chara_id == SVO.chara_list.chara[i].chara_id)
            {
                return SVO.chara_list.chara[i];
            }
        }

        m_BaseDebug.LogWarning("NO CHARACTER ERROR");

        return SVO.chara_list.chara[0];
    }

    #region レンディション演出(ギフティングしたことに対する反応)

    private void OnRenditionClose()
    {
        // Guards against repeated taps; the lock is released when the gauge step starts.
        if (m_CharacterInfo_Common.clickLock)
            return;

        m_CharacterInfo_Common.clickLock = true;
        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_GAUGE_INIT;
    }

    /** ギフティング演出を行う */
    private void DoGiftingRendition()
    {
        // chara_gift_mastから表情取得
        string[] faceArray = SVO.m_Chara_gift_mast.gift_reaction_face.Split(',');

        // chara_gift_mastからメッセージ取得
        string[] messageArray = SVO.m_Chara_gift_mast.gift_reaction_message.Split('\\');

        // chara_gift_mastからボイス取得
        string[] voiceArray = SVO.m_Chara_gift_mast.gift_reaction_voice.Split(',');

        // Success degree picks the marvelous or the normal sound effect.
        if (SVO.m_GiftingResponseVo.success_degree == OutGameConst.giftingMarvelous)
        {
            SA.m_SoundManagerCtrl.PlaySE(OutGameConst.giftingMarvelousSEKey);
        }
        else
        {
            SA.m_SoundManagerCtrl.PlaySE(OutGameConst.giftingNormalSEKey);
        }


        // Row index is trust_state - 1, or user_trust_state - 1 when that is positive. Example:
        // trust_state 2 and user_trust_state 0 give index 1, while user_trust_state 3 gives 2. The
        // face, message and voice lists split from the gift master must each have an entry at that
        // index.
        int index = SVO.on_view_chara.trust_state - 1;
        if (SVO.on_view_chara.user_trust_state > 0)
        {
            index = SVO.on_view_chara.user_trust_state - 1;
        }
        string emote_chara_id = SVO.on_view_chara.chara_id;

        m_GiftingMessageCtrl.SetMessages(messageArray[index], string.Empty, string.Empty);
        m_GiftingMessageCtrl.MessageOpen();
        m_EmoteVoiceSynchronicity.Stop(m_EmoteCtrl);
        // The face entry is parsed as an integer and passed as the time argument of the
        // emote-voice playback, after any running playback has been stopped.
        int time = int.Parse(faceArray[index]);
        m_EmoteVoiceSynchronicity.Play(emote_chara_id, m_EmoteCtrl, voiceArray[index], time, m_EmoteVoiceParameter);

        // Gift particle plays together with the reaction message.
        m_GiftingEffect.Play();
    }

    #endregion

    #region レンディション演出(親愛レベルアップ演出)

    /** ギフティングレベルアップの演出を行う */
    private void DoGiftLevelupRendition()
    {
        // 現在の親愛レベルを取得
        int nowLevel = SVO.on_view_chara.trust_level;
        // Voice master rows of the viewed character, scanned below for the three level-up voices.
        List<chara_voice_mast_VO> voiceList = SVO.on_view_chara.m_chara_voice_mast_VOs;

        string voice_id = string.Empty;
        string message = string.Empty;

        // Stops every voice and any delayed voice still pending so the level-up voice does not
        // overlap them.
        SA.m_SoundManagerCtrl.StopAllVoice();

        if (m_DelayMethod != null)
        {
            this.StopCoroutine(m_DelayMethod);
        }


        // A tap on the message goes to OnLevelupSerif.
        m_GiftingMessageCtrl.SetCallback(OnLevelupSerif);

        // Records the trust level and row of each of the three level-up voice keys; if a key
        // appears more than once, the last row wins.
        for (int i = 0; i < voiceList.Count; i++)
        {
            if (voiceList[i].voice_id == OutGameConst.giftingTrustLevelUpFiveVoiceKey)
            {
                trustLevelArray[0] = (int)SVO.on_view_chara.m_chara_voice_mast_VOs[i].trust_level;
                voiceArray[0] = voiceList[i];
            }
            if (voiceList[i].voice_id == OutGameConst.giftingTrustLevelUpSixVoiceKey)
            {
                trustLevelArray[1] = (int)SVO.on_view_chara.m_chara_voice_mast_VOs[i].trust_level;
                voiceArray[1] = voiceList[i];
            }
            if (voiceList[i].voice_id == OutGameConst.giftingTrustLevelUpSevenVoiceKey)
            {
                trustLevelArray[2] = (int)SVO.on_view_chara.m_chara_voice_mast_VOs[i].trust_level;
                voiceArray[2] = voiceList[i];
            }

        }

        // With a user-set trust state, the level is mapped through
        // SpecifiedTrustLvBasedOnNormalization before the comparison.
        if (SVO.on_view_chara.user_trust_state > 0)
        {
            nowLevel = chara_voice_mast_Proxy.SpecifiedTrustLvBasedOnNormalization(SVO.on_view_chara.user_trust_state, nowLevel);
        }

        // Picks the voice by threshold: below the Six threshold uses Five, from Six up to below
        // Seven uses Six, and from Seven up uses Seven. Example: thresholds 10, 20 and 30 with
        // level 25 choose the Six key and voiceArray[1]'s message.
        if (nowLevel < trustLevelArray[0])
        {
            voice_id = OutGameConst.giftingTrustLevelUpFiveVoiceKey;
            if (voiceArray[0] != null)
                message = voiceArray[0].message;
        }
        else if (nowLevel >= trustLevelArray[0] && nowLevel < trustLevelArray[1])
        {
            voice_id = OutGameConst.giftingTrustLevelUpFiveVoiceKey;
            if (voiceArray[0] != null)
                message = voiceArray[0].message;
        }
        else if (nowLevel >= trustLevelArray[1] && nowLevel < trustLevelArray[2])
        {
            voice_id = OutGameConst.giftingTrustLevelUpSixVoiceKey;
            if (voiceArray[1] != null)
                message = voiceArray[1].message;
        }
        else if (nowLevel >= trustLevelArray[2])
        {
            voice_id = OutGameConst.giftingTrustLevelUpSevenVoiceKey;
            if (voiceArray[2] != null)
                message = voiceArray[2].message;
        }

        // An empty message leaves the window text as it was; the voice is scheduled either way.
        if (!string.IsNullOrEmpty(message))
            m_GiftingMessageCtrl.SetMessages(message, string.Empty, string.Empty);

        // The voice starts after CharaTrustUpVoiceDelayTime; the coroutine is kept in
        // m_DelayMethod so it can be stopped.
        m_DelayMethod = SA.m_SoundManagerCtrl.PlayVoiceDelay(OutGameConst.CharaTrustUpVoiceDelayTime, voice_id);
        this.StartCoroutine(m_DelayMethod);
    }

    private void OnLevelupSerif()
    {
        // Guarded by clickLock; closes the message and moves to
        // CHARACTER_GIFT_TRUSTLV_UP_OPEN_LOOP.
        if (m_CharacterInfo_Common.clickLock)
            return;

        m_CharacterInfo_Common.clickLock = true;
        m_GiftingMessageCtrl.Init(false);
        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_OPEN_LOOP;
    }

    #endregion

    #region 親愛度ゲージ開閉ボタン

    private void OnClickGauge()
    {
        // The first tap locks clicks and stops a running animation, which lets GAUGE_LOOP see it
        // as complete; a tap after completion only sets the lock, which GAUGE_LOOP releases when
        // it swaps the handler.
        if (m_CharacterInfo_Common.clickLock)
            return;

        m_CharacterInfo_Common.clickLock = true;

        if (!m_CharaTrustLvupGaugeCtrl.m_IsGaugeAnimComplete)
        {
            m_CharaTrustLvupGaugeCtrl.StopExpAnimation();
            return;
        }
        // ゲージが完全にアニメーションしたあとはスキップしない
    }

    private void OnClickGaugeAfter()
    {
        // Locks clicks and closes the gauge.
        if (m_CharacterInfo_Common.clickLock)
            return;

        m_CharacterInfo_Common.clickLock = true;
        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_GAUGE_CLOSE;
    }
    #endregion

    #region 磨きに入ったときの演出

    /// <summary>
    /// Same row selection and playback as DoGiftingRendition, but with the burnish reaction columns
    /// of SVO.m_Chara_gift_mast and without a sound effect or particle.
    /// </summary>
    private void DoBurnishMessageRendition()
    {
        // chara_gift_mastから表情取得
        string[] faceArray = SVO.m_Chara_gift_mast.bunish_reaction_face.Split(',');

        // chara_gift_mastからメッセージ取得
        string[] messageArray = SVO.m_Chara_gift_mast.bunish_reaction_message.Split('\\');

        // chara_gift_mastからボイス取得
        string[] voiceArray = SVO.m_Chara_gift_mast.bunish_reaction_voice.Split(',');

        int index = SVO.on_view_chara.trust_state - 1;
        if (SVO.on_view_chara.user_trust_state > 0)
        {
            index = SVO.on_view_chara.user_trust_state - 1;
        }

        string emote_chara_id = SVO.on_view_chara.chara_id;
        int time = int.Parse(faceArray[index]);

        m_GiftingMessageCtrl.SetMessages(messageArray[index], string.Empty, string.Empty);
        m_GiftingMessageCtrl.MessageOpen();
        m_EmoteVoiceSynchronicity.Stop(m_EmoteCtrl);
        m_EmoteVoiceSynchronicity.Play(emote_chara_id, m_EmoteCtrl, voiceArray[index], time, m_EmoteVoiceParameter);
    }
    #endregion

    #region 磨きからギフティングに戻ったときの演出
    /// <summary>
    /// Same row selection and playback as DoGiftingRendition with the return reaction columns, used
    /// at the start of the return-gift presentation.
    /// </summary>
    private void DoReturnRendition()
    {
        // chara_gift_mastから表情取得
        string[] faceArray = SVO.m_Chara_gift_mast.return_reaction_face.Split(',');

        // chara_gift_mastからメッセージ取得
        string[] messageArray = SVO.m_Chara_gift_mast.return_reaction_message.Split('\\');

        // chara_gift_mastからボイス取得
        string[] voiceArray = SVO.m_Chara_gift_mast.return_reaction_voice.Split(',');

        int index = SVO.on_view_chara.trust_state - 1;
        if (SVO.on_view_chara.user_trust_state > 0)
        {
            index = SVO.on_view_chara.user_trust_state - 1;
        }

        string emote_chara_id = SVO.on_view_chara.chara_id;
        int time = int.Parse(faceArray[index]);
        m_EmoteVoiceSynchronicity.Stop(m_EmoteCtrl);
        m_GiftingMessageCtrl.SetMessages(messageArray[index], string.Empty, string.Empty);
        m_GiftingMessageCtrl.MessageOpen();
        m_EmoteVoiceSynchronicity.Play(emote_chara_id, m_EmoteCtrl, voiceArray[index], time, m_EmoteVoiceParameter);
    }
    #endregion

    #region 親愛度アップ演出画面操作

    /// <summary>
    /// Locks clicks, plays the confirm sound and closes the current level message; the close loop
    /// decides whether another message follows.
    /// </summary>
    private void OnTrustLVUpClose()
    {
        if (m_CharacterInfo_Common.clickLock)
            return;

        m_CharacterInfo_Common.clickLock = true;
        SA.m_SoundManagerCtrl.PlayCommonSE(0);
        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_REWARD_PRODUCTION_CLOSE_INIT;
    }

    /// <summary>
    /// Marks the burnish message as shown so the branching step in
    /// CHARACTER_GIFT_RENDITION_CLOSE_LOOP moves past it.
    /// </summary>
    private void OnBurnishClose()
    {
        if (m_CharacterInfo_Common.clickLock)
            return;

        m_CharacterInfo_Common.clickLock = true;
        SVO.IsEndBurnishMessageOpen = true;
        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_RENDITION_CLOSE_INIT;
    }
    #endregion

    #region 返礼品

    /** 返礼品演出を終わらせる */
    private void OnReturnGiftClose()
    {
        // Tap after a batch is open: when m_GiftResponseIndex has reached the gift count, every
        // gift was revealed and the presentation closes; otherwise the boxes are hidden and the
        // next batch starts. Example: with 7 gifts and 5 slots the index is 5 after the first
        // batch, so a second batch of 2 follows.
        if (m_CharacterInfo_Common.clickLock)
            return;

        m_CharacterInfo_Common.clickLock = true;

        if ((m_GiftResponseIndex) >= (SVO.m_GiftingResponseVo.return_gift.Count))
        {
            m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_PRESENT_CLOSE_INIT;
        }
        else
        {
            m_GiftingMessageCtrl.SetActiveGiftItemDisplayAll(false);
            m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_BOX_SHOW_INIT;
        }
    }

    /// <summary>
    /// Tap after a batch is revealed: the first batch shows the headline before opening, later
    /// batches open directly.
    /// </summary>
    private void OnReturnGiftBoxOpen()
    {
        if (m_CharacterInfo_Common.clickLock)
            return;

        m_CharacterInfo_Common.clickLock = true;

        if (!m_IsShowReturnMessage)
        {
            m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_PRESENT_BOX_OPEN_INIT;
        }
        else
        {
            m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_BOX_OPEN_INIT;
        }
    }



    #endregion

    #region ギフティングダイアログ

    private void GiftingDialogOpen()
    {
        // Returns the tutorial tap icon to the tutorial manager and hides it before the dialog
        // covers the item.
        if (SA.m_TutorialManager != null)
        {
            SA.m_TutorialManager.TutorialMiniTapIcon.SetParent(SA.m_TutorialManager.transform);
            SA.m_TutorialManager.TutorialMiniTapIcon.gameObject.SetActive(false);
        }


        
        // Marks the board as having a dialog up; OnGiftingDialogNo and OnStartGifting clear it.
        m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.m_IsDialogOpen = true;

        string question = string.Empty; // 質問文
        string charaName = SVO.on_view_chara.m_chara_mast_VO.chara_name; // キャラの名前

        string itemName = m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.m_SelectedItem.m_item_mast_VO.name;
        // At maximum trust level the question uses the max-level text; both templates take the
        // item name and then the character name.
        if (SVO.on_view_chara.trust_level >= SVO.on_view_chara.max_trust_level)
        {
            // TrustLVがMaxのときは別のダイアログを表示
            question = string.Format((text_mast_Proxy.Get_string("CHARACTER_INFO_DIALOG_FAVORITE_MAX_LEVEL_MESSAGE")), itemName, charaName);
        }
        else
        {
            question = string.Format((text_mast_Proxy.Get_string("CHARACTER_GIFT_GIFT_DIALOG_MESSAGE")), itemName, charaName);
        }

        SA.m_SoundManagerCtrl.PlayCommonSE(0);

        // Loads the gift master row for this character and item; DoGiftingRendition,
        // DoBurnishMessageRendition and DoReturnRendition read their reaction lists from it.
        SVO.m_Chara_gift_mast = chara_gift_mast_Proxy.Get_chara_gift_mast_VO(SVO.on_view_chara.chara_id,
                                    m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.m_SelectedItem.item_id);

        m_characterInfoDialogParent.SetDialogScale(CharacterInfoDialogParent.DialogType.Gift);
        m_characterInfoDialogParent.EnabledDialog(CharacterInfoDialogParent.DialogType.Gift);
        // The dialog receives the item, the question, the Yes and No handlers, the item sprites,
        // the plus/minus handlers and the owned count.
        m_characterInfoDialogParent.characterGiftingDialogCtrl.Init(
            m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.m_SelectedItem.item_id,
            question,
            OnGiftingDialogYes,
            OnGiftingDialogNo,
            m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.m_SelectItemSprites,
            OnPlusMinusButtonDown,
            OnPlusMinusButtonUp,
			m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.m_SelectedItem.cnt
            );

        // The Android back key acts as No while the dialog is up.
        SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnGiftingDialogNo);
        m_characterInfoDialogParent.OpenRq(false);

        // hadooplog
        SA.m_HadoopLogManager.Add(
            "CHARACTER_INFO_CLICK_GIFT_DIALOG",
            "chara_id", SVO.on_view_chara.chara_id,
            "item_id", m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.m_SelectedItem.item_id
            );

        // The count starts at the minimum each time the dialog opens.
        m_GiftCnt = OutGameConst.giftMinCnt;

        int maxCnt = SVO.MaxGiftCnt;
		int cnt = m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.m_SelectedItem.cnt;

        if( maxCnt > cnt )
        {
            maxCnt = cnt;
        }
        
        // The format text is fetched on first use and cached for later openings.
        if (m_GiftNumStr.IsNullOrNullStringOrEmpty())
        {
            m_GiftNumStr = text_mast_Proxy.Get_string("GIFT_CNT_TEXT");
        }

		m_characterInfoDialogParent.characterGiftingDialogCtrl.GiftCntText = string.Format(m_GiftNumStr, m_GiftCnt);
    }

    #endregion

    #region ギフティング確認ダイアログ処理
    private void OnGiftItemClickCallback()
    {
        // Item taps count only while idle in INPUT_WAIT_LOOP, so taps during loading, presentation
        // or an open dialog are ignored; a valid tap first asks the max-count API.
        if (m_CharacterInfo_Common.mode != CharacterInfo_Common.MODE.INPUT_WAIT_LOOP)
        {
            return;
        }

        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_GIFT_MAX_CNT_API_INIT;
    }

    /** NO押下時 */
    private void OnGiftingDialogNo()
    {
        SA.m_SoundManagerCtrl.PlayCommonSE(1);
        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
        m_characterInfoDialogParent.CloseRq();
        // Drops the selection and refreshes the item list so the board shows nothing selected.
        m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.m_SelectedItem = null;
        m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.UpdateGiftingItems();
        m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.m_IsDialogOpen = false;

    }

    /** ダイアログを閉じてギフティング開始 */
    private void OnStartGifting()
    {
        // Logs the confirmation and caches the selected item, whose item_id the new story dialog
        // logs later.
        SA.m_HadoopLogManager.Add(
            "CHARACTER_INFO_CLICK_GIFT_CONFIRM",
            "chara_id", SVO.on_view_chara.chara_id,
            "item_id", m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.m_SelectedItem.item_id
            );

        //ログに使うアイテム情報をキャッシュ化しておく
        SVO.m_Chara_Gift_ItemVo_For_Log = m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.m_SelectedItem;

        m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.m_IsDialogOpen = false;

        SA.m_SoundManagerCtrl.PlayCommonSE(0);
        // Starts the gifting API step, then closes both the gifting dialog and the common
        // confirmation dialog, since this handler is reached from either.
        m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_GIFTING_API_INIT;
        m_characterInfoDialogParent.CloseRq();
        SA.m_CommonDialogCtrl.CloseRq();
    }

    private void OnGiftingDialogYes()
    {
        // Giving more than the minimum asks for confirmation first with text key
        // CHECK_GIFT_BURNISH; the minimum count starts the gift at once.
        if (m_GiftCnt > OutGameConst.giftMinCnt)
        {
            OpenCheckGiftBurnishDialog();
        }
        else
        {
            OnStartGifting();
        }
    }

    private void OpenCheckGiftBurnishDialog()
    {
        // Yes starts the gift; No only closes this confirmation and leaves the count dialog open.
        SA.m_CommonDialogCtrl.OpenRq(
            CommonDialogCtrl.TYPE_SMALL,
            null,
            text_mast_Proxy.Get_string("CHECK_GIFT_BURNISH"),
            true,
            text_mast_Proxy.Get_string("TEXT_NO"), OnCheckGiftBurnishDialogNo,
            false,
            string.Empty, null, true,
            text_mast_Proxy.Get_string("TEXT_YES"), OnStartGifting,
            false);
        SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_WHITE);
    }

    private void OnCheckGiftBurnishDialogNo()
    {
        SA.m_CommonDialogCtrl.CloseRq();
        SA.m_SoundManagerCtrl.PlayCommonSE(1);
    }

    /// <summary>
    /// ギフティングして開放された新たなストーリーがあるかどうかをチェック
    /// </summary>
    /// <returns><c>true</c> 開放されている場合は、返す<c>false</c>解放されていない場合は返す</returns>
    private bool CheckOpenNewStoryNoticeDialog()
    {
        // 開放されたストーリーが一つもなければダイアログを開かない
        if (SVO.m_GiftingResponseVo.chara_story_open == null || SVO.m_GiftingResponseVo.chara_story_open.Count <= 0 || SVO.m_GiftingResponseVo.chara_after_care != null)
        {
            // No story opened, or the response has after-care: no notice.
            return false;
        }

        // Stories are matched against the gifted character's id from the response.
        string nowChaharId = SVO.m_GiftingResponseVo.chara.chara_id;

        // Returns true as soon as one opened story's chara_id matches; none matching returns
        // false.
        for (int i = 0; i < SVO.m_GiftingResponseVo.chara_story_open.Count; i++)
        {
            Dictionary<string, object> chara_story_open_data = SVO.m_GiftingResponseVo.chara_story_open[i];
            string chara_id = DictionaryUtil.GetString(chara_story_open_data, "chara_id");

            if (nowChaharId == chara_id)
                return true;
        }

        return false;
    }
    #endregion

    #region Androidバックキー処理

    /// <summary>ギフティング時に使いたくないバックキー処理があったときにロック</summary>
    /// <returns>ロック時</returns>
    public override bool AndroidBackKeyLock()
    {

        // The back key is locked in the gauge, level-up dialog and rendition close modes, or while
        // the gauge, production dialog or message window is visible.
        bool levelUpRendition = m_CharacterInfo_Common.mode == CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_GAUGE_INIT ||
                                 m_CharacterInfo_Common.mode == CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_GAUGE_LOOP ||
                                 m_CharacterInfo_Common.mode == CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_DIALOG_INIT ||
                                 m_CharacterInfo_Common.mode == CharacterInfo_Common.MODE.CHARACTER_GIFT_TRUSTLV_UP_DIALOG_LOOP ||
                                 m_CharacterInfo_Common.mode == CharacterInfo_Common.MODE.CHARACTER_GIFT_RENDITION_CLOSE_INIT ||
                                 m_CharacterInfo_Common.mode == CharacterInfo_Common.MODE.CHARACTER_GIFT_RENDITION_CLOSE_LOOP;

        return m_CharaTrustLvupGaugeCtrl.gameObject.activeSelf
                || m_CharacterInfoProductionDialogCtrl.IsOpen()
                || m_GiftingMessageCtrl.IsMessageWindowParentActive()
                || levelUpRendition;
    }
    #endregion

    /// <summary>
    /// Step for the plus-ten and minus-ten buttons.
    /// </summary>
    private static int GIFT_CNT_TEN = 10;
	private void OnPlusMinusButtonDown (ExchangerCountType type)
    {
        // Buttons respond only while the count dialog is idle in DIALOG_LOOP.
        if (m_CharacterInfo_Common.mode != CharacterInfo_Common.MODE.DIALOG_LOOP)
        {
			return;
		}

        SA.m_SoundManagerCtrl.PlayCommonSE(8);
        
        // Upper limit is the smaller of SVO.MaxGiftCnt and the owned count.
        int cnt = m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.m_SelectedItem.cnt;
        int maxCnt = SVO.MaxGiftCnt;

        if( maxCnt > cnt )
        {
            maxCnt = cnt;
        }

        switch( type )
        {
        case ExchangerCountType.Plus:
            {
                m_GiftCnt++;
				break;
            }
        case ExchangerCountType.PlusTen:
            {
                m_GiftCnt += GIFT_CNT_TEN;
                break;
            }
        case ExchangerCountType.Minus:
            {
				m_GiftCnt--;
				break;
            }
        case ExchangerCountType.MinusTen:
            {
                m_GiftCnt -= GIFT_CNT_TEN;
                break;
            }
        }

        // Clamped to giftMinCnt..maxCnt. Example: owned 8, MaxGiftCnt 20, count 1 and PlusTen give
        // 11, clamped to 8.
        m_GiftCnt = Mathf.Clamp( m_GiftCnt, OutGameConst.giftMinCnt, maxCnt );
        
		m_characterInfoDialogParent.characterGiftingDialogCtrl.GiftCntText = string.Format( m_GiftNumStr, m_GiftCnt );
		// Updates the label and the button states from the owned count and the new value.
		m_characterInfoDialogParent.characterGiftingDialogCtrl.SetDisplayCountButton( m_CharacterInfoBoardCtrl.characterGiftBoardCtrl.m_SelectedItem.cnt, m_GiftCnt );
	}

	private void OnPlusMinusButtonUp ()
    {

    }

    private void CountWaitTime(bool isSkip)
    {
        // Counts m_WaitTime down by the frame time; at zero or on skip it resets to 0 and jumps to
        // m_RecoverMode. Example: 0.2 s at about 60 frames per second, 0.0167 s per frame, lasts
        // 12 frames.
        m_WaitTime -= Time.deltaTime;

        if (m_WaitTime <= 0 || isSkip)
        {
            m_WaitTime = 0f;

            m_CharacterInfo_Common.mode = m_RecoverMode;
        }
    }

    private void OnDropBoxOpenCompleteCallback(string rewardType)
    {
        // Reward sound depends on the reward type: gold coin, copper coin, or any other item.
        if (rewardType == OutGameConst.gold_coin)
        {
            SA.m_SoundManagerCtrl.PlaySE(OutGameConst.rewardGetSE_GoldCoin);
        }
        else if (rewardType == OutGameConst.copper_coin)
        {
            SA.m_SoundManagerCtrl.PlaySE(OutGameConst.rewardGetSE_CopperCoin);
        }
        else
        {
            SA.m_SoundManagerCtrl.PlaySE(OutGameConst.rewardGetSE_OtherItem);
        }
    }
}
