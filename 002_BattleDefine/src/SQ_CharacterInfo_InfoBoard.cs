/*
 * Runs the character information board as a per-frame state machine. OnUpdate switches on the
 * shared m_CharacterInfo_Common.mode: each *_INIT case issues open, close, load or CharaProxy
 * requests and moves to a *_LOOP case, which breaks every frame until those requests report done.
 * Button callbacks wired in UI_CREATE_INIT check and take m_CharacterInfo_Common.clickLock, set a
 * new mode and often a sceneMovemode, and OnUpdate then carries out the transition. Background and
 * costume choices are previewed through the m_Select* fields and SVO.on_view_chara and are
 * committed through CharaProxy only on decision; the m_Pre* fields keep the last committed ids so
 * a cancel can restore them. While input is idle, leave timers play a sad animation or a voice
 * with a message window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SQ_CharacterInfo_InfoBoard : SQ_CharacterInfo_Base {

	/// <summary>
	/// Its buttons and scroll selector receive their callbacks in UI_CREATE_INIT.
	/// AllDestroyGameObjectAndCtrl destroys its GameObject and clears the reference.
	/// </summary>
	[SerializeField]
	private CharacterInfoSubMenuCtrl		m_CharacterInfoSubMenuCtrl;

	/// <summary>
	/// Activated by CharacterInfoOpenInit and deactivated in CHARACTER_INFO_CLOSE_LOOP when the
	/// screen leaves through the full-screen fade path.
	/// </summary>
	[SerializeField]
	private GameObject	m_CharacterViewButton;

	[SerializeField]
	private ButtonCtrl	m_CharacterViewButtonCtrl;

	/// <summary>
	/// Shown only while a voice message is up. PlayVoiceWithWindow points its click at
	/// CloseVoiceWindow, and CloseVoiceWindow hides it again, so a tap anywhere it covers dismisses
	/// the voice.
	/// </summary>
	[SerializeField]
	private ButtonCtrl	m_GiftingButtonCtrl;
	
	[SerializeField]
	private RectTransform	m_CharacterInfoBGArae;

	[SerializeField]
	private ButtonCtrl m_CharacterFacialExpressionAndSpeechButtonCtrl;

	/// <summary>
	/// Background picked in the change-background list. Comparing it with
	/// SVO.on_view_chara.background_id decides whether the SetBackground API runs. It is written
	/// back to that record only in CHARACTER_INFO_CHANGE_BACKGROUND_CLOSE_INIT.
	/// </summary>
	private string m_SelectBgId;
	/// <summary>
	/// Costume currently previewed. It is set by an item click and compared against m_PreCostumeId
	/// on decision to see whether SetCostume must be called.
	/// </summary>
	private string m_SelectCostumeId;
	/// <summary>
	/// Last committed costume. It is set when the board opens and after a successful SetCostume,
	/// and restored into the record by OnCancelCostumeButton.
	/// </summary>
	private string m_PreCostumeId;
	/// <summary>
	/// Character id previewed from a SPECIAL costume list, where a costume id doubles as a
	/// character id.
	/// </summary>
	private string m_SelectCharaId;
	/// <summary>
	/// Last committed character id. A difference from m_SelectCharaId on decision routes through
	/// the sub-favourite check and the ChangeChara API.
	/// </summary>
	private string m_PreCharaId;
	/// <summary>
	/// Set after a costume commit whose record background differs from m_SelectBgId.
	/// CHANGE_BACKGROUND_DATA_LOAD_WAIT then continues to the costume close flow instead of input
	/// wait, and clears the flag.
	/// </summary>
	private bool m_IsNeedChangeBg = false;
	/// <summary>
	/// True only between a Yes in the favourite dialog and the end of the SetFavorite API. It picks
	/// the API path when the dialog closes and gates the thank-you voice.
	/// </summary>
	private bool m_IsSetFavorite = false;
	/// <summary>
	/// Seconds of idle time since the last leave reaction. It resets each time it reaches the
	/// no-voice wait.
	/// </summary>
	private float m_InputWaitElapsedTime = 0.0f;
	/// <summary>
	/// Seconds of idle time since the last voiced leave message. When it reaches the with-voice
	/// wait, a voice plays instead of the sad animation.
	/// </summary>
	private float m_InputWaitElapsedTimeNeedVoice = 0f;
	/// <summary>
	/// Countdown for the sad idle animation, loaded with OutGameConst.LeaveAnimPlayTime and
	/// decreased in CheckFinishedLeaveAnimation.
	/// </summary>
	private float m_LeaveAnimTimer = 0.0f;
	private bool m_IsAnimLeaveNoVoice = false;
	/// <summary>
	/// Gates the idle timers in INPUT_WAIT_LOOP. LeaveModeEnable sets it and LeaveModeDisable
	/// clears it; screen transitions call the latter.
	/// </summary>
	private bool m_IsLeaveModeEnable = false;
	private string m_RemoveFavoriteTitle;
	private string m_RemoveFavoriteMessage;
	private string m_RemoveFavoriteRight;
	private string m_RemoveFavoriteLeft;
	/// <summary>
	/// Two keys, so the Random.Range(0, Length) call in UpdateInputWaitElapsedTime picks index 0 or
	/// 1.
	/// </summary>
	private static readonly string[] m_LeaveVoiceKeys = new string[] { OutGameConst.myPageLeaveVoiceKey1, OutGameConst.myPageLeaveVoiceKey2 };
	/// <summary>
	/// Character ids of the viewed character's group. GetIdList's callback replaces this list, and
	/// it is passed to changeCostumeCtrl.Make.
	/// </summary>
	private List<string> m_ChangeCostumeCharaIdList = new List<string>();
	/// <summary>
	/// Sub-favourite slots that must be emptied before a character change. IsRemoveSubFavorite
	/// fills it, and the SUB_FAVORITE API loop consumes it one entry at a time.
	/// </summary>
	private List<FavoriteCharaIndex> m_RemoveFavoriteList = new List<FavoriteCharaIndex>();
	/// <summary>
	/// Slot being cleared by the current SetFavorite call. MAX marks that no removal is in flight.
	/// </summary>
	private FavoriteCharaIndex m_RemoveFavoriteIndex = FavoriteCharaIndex.MAX;
	private string m_SettingCancellationDescriptionText;
	/// <summary>
	/// Anchored position given to the message RectTransform each time PlayVoiceWithWindow shows a
	/// voice line.
	/// </summary>
	private static readonly Vector2 voiceMessageWindowPosition = new Vector2(460, 180);

	[SerializeField]
	private ButtonCtrl m_HelpButtonCtrl;

	/// <summary>
	/// True only after OpenVoiceMessageWindow found a message for the voice key. While it is set,
	/// the idle timers pause and CheckFinishedLeaveAnimation waits for the animation to end.
	/// </summary>
	public bool m_IsOpenVoiceWindow { get; private set; }
	public CharacterInfoSubMenuCtrl characterInfoSubMenuCtrl { set { this.m_CharacterInfoSubMenuCtrl = value; } get { return m_CharacterInfoSubMenuCtrl; } }
	/// <summary>
	/// Exposes the board controller field inherited from SQ_CharacterInfo_Base.
	/// </summary>
	public CharacterInfoBoardCtrl characterInfoBoardCtrl { set { this.m_CharacterInfoBoardCtrl = value; } get { return m_CharacterInfoBoardCtrl; } }

	/// <summary>
	/// Looks up the dialog strings once, so the sub-favourite and trust-state confirmation dialogs
	/// reuse the cached text.
	/// </summary>
	void Awake() {
		m_RemoveFavoriteTitle = text_mast_Proxy.Get_string("CHARACTER_INFO_DIALOG_SUB_FAVORITE_DIALOG_TITLE");
		m_RemoveFavoriteMessage = text_mast_Proxy.Get_string("CHARA_INFO_SUB_FAVORITE_REMOVE_TEXT");
		m_RemoveFavoriteRight = text_mast_Proxy.Get_string("TEXT_YES");
		m_RemoveFavoriteLeft = text_mast_Proxy.Get_string("TEXT_NO");
		m_SettingCancellationDescriptionText = text_mast_Proxy.Get_string("TRUST_STATE_SETTING_CANCELLATION_DESCRIPTION_TEXT");
	}

	/// <summary>
	/// Destroys the board and sub menu GameObjects and nulls the references. IsNullCheckController
	/// then reports false.
	/// </summary>
	public override void AllDestroyGameObjectAndCtrl() {
		if (characterInfoBoardCtrl != null) {
			GameObject.Destroy(characterInfoBoardCtrl.gameObject);
			characterInfoBoardCtrl = null;
		}
		if (characterInfoSubMenuCtrl != null) {
			GameObject.Destroy(characterInfoSubMenuCtrl.gameObject);
			characterInfoSubMenuCtrl = null;
		}
	}
	/// <summary>
	/// True only when both the board and the sub menu controllers are present.
	/// </summary>
	public override bool IsNullCheckController() {		
		return (m_CharacterInfoBoardCtrl != null && m_CharacterInfoSubMenuCtrl != null);
	}

	/// <summary>
	/// Called once per frame with the current mode. Cases that wait simply break and are re-entered
	/// next frame. Cases that finish assign the next mode, which takes effect on a later call.
	/// </summary>
	public override void OnUpdate(CharacterInfo_Common.MODE mode) {
		switch (mode) {
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.UI_CREATE_INIT:
				{
					// The two scroll callbacks move the sub menu selector left or right and switch
					// to ARROW_MOVE_LOOP until it stops.
					m_CharacterInfoSubMenuCtrl.Init(OnSubMenuLeftScrollButton, OnSubMenuRightScrollButton);
					m_CharacterInfoSubMenuCtrl.m_BurnishButton.SetOnPointerClickCallback(OnBurnishButton);
					m_CharacterInfoSubMenuCtrl.m_EquipButton.SetOnPointerClickCallback(OnEquipButton);
					m_CharacterInfoSubMenuCtrl.m_SoulReviceButton.SetOnPointerClickCallback(OnCharaReviseButton);
					m_CharacterInfoSubMenuCtrl.m_StoryButton.SetOnPointerClickCallback(OnStoryButton);
					m_CharacterInfoSubMenuCtrl.m_GiftButton.SetOnPointerClickCallback(OnGiftingButton);
					m_CharacterInfoSubMenuCtrl.m_FavoriteButton.SetOnPointerClickCallback(OnSetFavoriteButton);
					m_CharacterInfoSubMenuCtrl.m_ProfileButton.SetOnPointerClickCallback(OnProfileButton);
					m_CharacterInfoSubMenuCtrl.m_CostumeButton.SetOnPointerClickCallback(OnChangeCostumeButton);
					m_CharacterInfoSubMenuCtrl.m_BGButton.SetOnPointerClickCallback(OnChangeBackgroundButton);
					m_CharacterInfoSubMenuCtrl.scrollSelector.SetCallbackEndMove(OnEndMoveSubMenuCallback);

					m_CharacterViewButtonCtrl.SetOnPointerClickCallback(OnCharaViewButton);
					m_CharacterFacialExpressionAndSpeechButtonCtrl.SetOnPointerClickCallback(OnFacialExpressionAndSpeechButtonCallbackProcess);
					m_HelpButtonCtrl.SetOnPointerClickCallback(HelpButtonCallbackProcess);

					// The profile dialog's close button is also registered as the Android back-key
					// action in CHARACTER_PROFILE_DIALOG_OPEN_INIT.
					m_characterInfoDialogParent.charaInfoProfileDialog.Init();
					m_characterInfoDialogParent.charaInfoProfileDialog.m_CloseButton.SetOnPointerClickCallback(OnProfileCloseButton);
					m_characterInfoDialogParent.charaInfoProfileDialog.m_VoiceButton.SetOnPointerClickCallback(OnVoiceButton);
					// Both favourite dialogs route No to the same handler. The confirm dialog gets
					// no Yes, because it opens when the character is already the main favourite.
					m_characterInfoDialogParent.characterFavoriteDialogCtrl.SetButtonCallback(OnSetFavoriteButtonYes, 
																							  OnSetFavoriteButtonNo);
					m_characterInfoDialogParent.characterFavoriteConfirmDialogCtrl.SetButtonCallback(OnSetFavoriteButtonNo);
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_OPEN_INIT:
				{
					// CharacterInfoOpenInit below also refreshes the board before opening it.
					m_CharacterInfoBoardCtrl.UpdateInfomation();
					CharacterInfoOpenInit();

					// The same four-mode test appears in several cases. Returning from equip,
					// story, gift or revise skips the loading screen and the 2D fade, because
					// leaving for them closed the board with CloseRq instead of fading the whole
					// screen.
					if (m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP &&
						m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_STORY &&
						m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_GIFT &&
						m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_REVISE) {
						SA.m_ChangeViewLoadingCtrl.CloseRq();
						SA.m_CommonCanvasCtrl.Fade2DOut();
					}
      

					// Moves straight on; the header and sub menu opening started by
					// CharacterInfoOpenInit is awaited in the loop.
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_OPEN_LOOP;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_OPEN_LOOP:
				{
					if (m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP &&
						m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_STORY &&
						m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_GIFT &&
						m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_REVISE) {
						// Only the full-screen path waits for the loading screen to close and the
						// fade to finish. The sub-screen path never started either of them.
						if (!SA.m_ChangeViewLoadingCtrl.IsClose())
							break;

						if (SA.m_CommonCanvasCtrl.IsFade())
							break;
					}

					// ヘッダー、ボード作成されたら演出開始
					if (!m_HeaderCtrl.IsOpen())
						break;
					if (!m_CharacterInfoSubMenuCtrl.IsOpen())
						break;

					SA.m_ChangeViewLoadingCtrl.ComicImageCtrl.IsShowComicImage = true;
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHARA_OPEN;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHARA_OPEN:
				{
					// キャラ画像の再生
					if (m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP &&
						m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_STORY &&
						m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_GIFT &&
						m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_REVISE) {
						// In the sub-screen return path the character image is not reopened here.
						m_EmoteRenderImageCtrl.OpenRq();
					}

					// 再生することを記録
					m_SelectBgId = SVO.on_view_chara.background_id;
					m_SelectCostumeId = SVO.on_view_chara.costume_id;
					m_PreCostumeId = SVO.on_view_chara.costume_id;
					m_SelectCharaId = SVO.on_view_chara.chara_id;
					m_PreCharaId = SVO.on_view_chara.chara_id;

					// 放置メッセージ切り替え
					LeaveModeEnable();
					m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_INFO;
					// The trust voice plays when isFirstVisit is false. CHARACTER_INFO_TRUST_VOICE
					// then sets it true, so later openings go straight to input wait or the
					// tutorial.
					if (!m_CharacterInfo_Common.isFirstVisit) {
						// 絆会話だけ再生
						m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_TRUST_VOICE;
					} else {
						// チュートリアルチェック
						if (m_CharacterInfo_Common.IsTriggerTutorial(TutorialManager.CATEGORY.CHARAINFO, CharacterInfo_Common.MODE.INPUT_WAIT_INIT)) {
							m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.TUTORIAL_LOAD_INIT;
						} else {
							m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
						}
					}
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_TRUST_VOICE:
				{
					// The voice waits until the API loading screen is closed and the character
					// image is fully open.
					if (!SA.m_APILoadingCtrl.IsClose())
						break;
					if (!m_EmoteRenderImageCtrl.IsOpen())
						break;

					if (m_CharacterInfo_Common.IsTriggerTutorial(TutorialManager.CATEGORY.CHARAINFO, CharacterInfo_Common.MODE.CHARACTER_INFO_TRUST_VOICE)) {
						m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.TUTORIAL_LOAD_INIT;
					} else {
						// Marked before the voice plays, so a tutorial interruption on a later
						// visit does not replay this branch.
						m_CharacterInfo_Common.isFirstVisit = true;
						PlayVoiceTrustLevel();
						m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
					}
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_PROFILE_DIALOG_OPEN_INIT:
				{
					m_characterInfoDialogParent.SetDialogScale(CharacterInfoDialogParent.DialogType.Profile);
					m_characterInfoDialogParent.EnabledDialog(CharacterInfoDialogParent.DialogType.Profile);
					// Pushing OnProfileCloseButton makes the Android back key close the dialog
					// through the same clickLock-guarded path as the close button.
					SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnProfileCloseButton);
					m_characterInfoDialogParent.OpenRq(true);
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_PROFILE_DIALOG_OPEN_LOOP;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_PROFILE_DIALOG_OPEN_LOOP:
				{
					if (!m_characterInfoDialogParent.IsOpen())
						break;

					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_PROFILE_DIALOG_CLOSE_INIT:
				{
					// Closing the profile dialog leads back to LeaveModeEnable, because
					// OnProfileButton disabled leave mode when it opened.
					m_characterInfoDialogParent.CloseRq();
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_PROFILE_DIALOG_CLOSE_LOOP;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_PROFILE_DIALOG_CLOSE_LOOP:
				{
					if (!m_characterInfoDialogParent.IsClose())
						break;

					// 絆会話を放置メッセージに切り替え
					LeaveModeEnable();
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CLOSE_INIT:
				{
					// Full-screen exits start a 2D fade. Sub-screen exits instead close the board,
					// the sub menu and the lower-left objects so they can animate away.
					if (m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP &&
						m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_STORY &&
						m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_GIFT &&
						m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_REVISE) {
						SA.m_CommonCanvasCtrl.Fade2DIn();
					} else {
						m_CharacterInfoBoardCtrl.CloseRq();
						m_CharacterInfoSubMenuCtrl.CloseRq();
						m_CharacterInfoUnderLeftObjects.CloseRq();
					}

					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CLOSE_LOOP;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CLOSE_LOOP:
				{
					// After the fade, everything is deactivated together with the header's SQ
					// object. The sub-screen path waits for both closes and hides only the sub
					// menu, so the board GameObject stays active.
					if (m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP &&
						m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_STORY &&
						m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_GIFT &&
						m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_REVISE) {
						if (SA.m_CommonCanvasCtrl.IsFade())
							break;

						m_CharacterInfoBoardCtrl.gameObject.SetActive(false);
						m_CharacterInfoSubMenuCtrl.gameObject.SetActive(false);
						m_CharacterViewButton.SetActive(false);
						SA.m_HeaderCtrl.SetActiveSQObject(false);
					} else {
						if (!m_CharacterInfoBoardCtrl.IsClose())
							break;
						if (!m_CharacterInfoSubMenuCtrl.IsClose())
							break;
						m_CharacterInfoSubMenuCtrl.gameObject.SetActive(false);
					}

					// The chosen sceneMovemode picks the next flow. Any value not listed, such as
					// CHARA_INFO, leaves the mode at CLOSE_LOOP.
					switch (m_CharacterInfo_Common.sceneMovemode) {
						case CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_STORY:
							m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_STORY_LIST_LOAD_INIT;
							break;
						case CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_GIFT:
							m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_LOAD_INIT;
							break;
						case CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_VIEW:
							//絆会話、放置メッセージを切る
							LeaveModeDisable();
							OutGameUtility.EnabledMultiTouch(true);
							m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_VIEW_OPEN_INIT;
							break;
						case CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP:
							m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_INFO_OPEN_INIT_FIRST;
							break;
						case CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_REVISE:
							m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_UI_LOAD_INIT;
							break;
						case CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_BURNISH_CANCEL:
							m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARA_BURNISH_CANCEL_OPEN_INIT;
							break;
					}
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.SET_FAVORITE_DIALOG_OPEN_INIT:
				{
					// メイン、確認ダイアログの切り替え
					if (SVO.user_data.favorite.GetCharaVO(FavoriteCharaIndex.MAIN).chara_id == SVO.on_view_chara.chara_id) {
						m_characterInfoDialogParent.characterFavoriteConfirmDialogCtrl.Setup(SVO.chara_list.favorite_chara_id);
						m_characterInfoDialogParent.SetDialogScale(CharacterInfoDialogParent.DialogType.FavoriteConfirm);
						m_characterInfoDialogParent.EnabledDialog(CharacterInfoDialogParent.DialogType.FavoriteConfirm);
						SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnSetFavoriteButtonNo);
						m_characterInfoDialogParent.OpenRq(true);
					} else {
						m_characterInfoDialogParent.characterFavoriteDialogCtrl.Setup(SVO.chara_list.favorite_chara_id,
																					  SVO.on_view_chara.chara_id, FavoriteCharaIndex.MAIN);
						m_characterInfoDialogParent.SetDialogScale(CharacterInfoDialogParent.DialogType.Favorite);
						m_characterInfoDialogParent.EnabledDialog(CharacterInfoDialogParent.DialogType.Favorite);
						SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnSetFavoriteButtonNo);
						m_characterInfoDialogParent.OpenRq(true);
					}

					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.SET_FAVORITE_DIALOG_OPEN_LOOP;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.SET_FAVORITE_DIALOG_OPEN_LOOP:
				{
					if (!m_characterInfoDialogParent.IsOpen())
						break;

					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.SET_FAVORITE_API_INIT:
				{
					m_BaseDebug.Log("Set Favorite API");
					// Always writes the MAIN slot, using the group id rather than the character
					// id.
					CharaProxy.SetFavorite(SVO.on_view_chara.chara_group_id, FavoriteCharaIndex.MAIN);
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.SET_FAVORITE_API_LOOP;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.SET_FAVORITE_API_LOOP:
				{
					if (!CharaProxy.m_SetFavorite.m_callback_task_finish)
						break;

					// A status code of 1 is treated as failure: HandleError receives the error
					// code, and recoverMode records where to resume. The mode itself is not
					// changed in this case.
					if (CharaProxy.m_SetFavorite.GetStatusCode() == 1) {
						m_CharacterInfo_Common.HandleError(CharaProxy.m_SetFavorite.GetErrorCode());
						m_CharacterInfo_Common.recoverMode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
					} else {
						m_CharacterInfoSubMenuCtrl.SetActiveFavoriteButton(true);

						// 絆の放置メッセージ有効化
						LeaveModeEnable();
						if (m_IsSetFavorite) {
							PlayVoiceWithWindow(OutGameConst.infoBoardFavoriteButtonVoiceKey);
							m_IsSetFavorite = false;
						}

						m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
					}
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.SET_FAVORITE_DIALOG_CLOSE_INIT:
				{
					m_characterInfoDialogParent.CloseRq();
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.SET_FAVORITE_DIALOG_CLOSE_LOOP;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.SET_FAVORITE_DIALOG_CLOSE_LOOP:
				{
					if (!m_characterInfoDialogParent.IsClose())
						break;

					// Only a Yes reaches the API. No, and the confirm dialog's button, return to
					// input wait.
					if (m_IsSetFavorite) {
						m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.SET_FAVORITE_API_INIT;
					} else {
						m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
					}
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_BACKGROUND_CLOSE_INFO_INIT:
				{
					// Unlike the costume flow, this also closes the character image, so the
					// background is seen without the character.
					m_CharacterInfoBoardCtrl.CloseRq();
					m_CharacterInfoSubMenuCtrl.CloseRq();
					m_CharacterInfoUnderLeftObjects.CloseRq();
					m_EmoteRenderImageCtrl.CloseRq();
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_BACKGROUND_CLOSE_INFO_LOOP;
					// The sceneMovemode change makes the later CHARACTER_INFO_CLOSE_* checks treat
					// the screen as not being in a sub-screen.
					m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHANGE_BACKGROUND;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_BACKGROUND_CLOSE_INFO_LOOP:
				{
					// Each close must report done before the sub menu is hidden and loading
					// starts.
					if (!m_CharacterInfoBoardCtrl.IsClose())
						break;
					if (!m_CharacterInfoSubMenuCtrl.IsClose())
						break;
					if (!m_CharacterInfoUnderLeftObjects.IsClose())
						break;
					if (!m_EmoteRenderImageCtrl.IsClose())
						break;

					m_CharacterInfoSubMenuCtrl.gameObject.SetActive(false);
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_BACKGROUND_LOAD_INIT;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_BACKGROUND_LOAD_INIT:
				{
					// The background controller is loaded asynchronously only the first time.
					// Later visits reuse it, while Make and the callbacks below still run on every
					// visit.
					if (m_CharacterInfoBoardCtrl.changeBackgroundCtrl == null) {
						m_CharacterInfoBoardCtrl.LoadAsyncCtrl(CharacterInfoBoardCtrl.StatusType.Background);
					}
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_BACKGROUND_LOAD_LOOP;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_BACKGROUND_LOAD_LOOP:
				{
					// IsLoadCtrl stays true while the asynchronous load is in progress.
					if (m_CharacterInfoBoardCtrl.IsLoadCtrl)
						break;

					m_CharacterInfoBoardCtrl.changeBackgroundCtrl.Make();
					m_CharacterInfoBoardCtrl.changeBackgroundCtrl.SetButtonCallback(OnDecisionBackgroundButton, OnCancelBackgroundButton, OnChangeBackgroundItemClickCallback);
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_BACKGROUND_OPEN_INIT;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_BACKGROUND_OPEN_INIT:
				{
					// Switches the board to its background panel and retitles the header while it
					// opens.
					m_CharacterInfoBoardCtrl.ChangeInformation(CharacterInfoBoardCtrl.StatusType.Background);
					m_CharacterInfoBoardCtrl.OpenRq();
					m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("CHARACTER_INFO_BG"));
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_BACKGROUND_OPEN_LOOP;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_BACKGROUND_OPEN_LOOP:
				{
					if (!m_CharacterInfoBoardCtrl.IsOpen())
						break;

					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHANGE_BACKGROUND_DATA_LOAD_INIT:
				{
					// Preview step after an item click: the chosen background loads without
					// calling the API, under the loading overlay.
					SA.m_APILoadingCtrl.OpenRq();
					m_CharacterInfoBGCtrl.LoadBackground(m_SelectBgId, false);
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHANGE_BACKGROUND_DATA_LOAD_WAIT;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHANGE_BACKGROUND_DATA_LOAD_WAIT:
				{
					if (!m_CharacterInfoBGCtrl.IsCompleteLoad)
						break;

					SA.m_APILoadingCtrl.CloseRq();
					// Without a pending costume change, a preview returns to input wait. After a
					// costume commit whose background differed, the flow continues to close the
					// costume panel.
					if (!m_IsNeedChangeBg) {
						m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
					} else {
						m_IsNeedChangeBg = false;
						m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_CLOSE_INIT;
					}
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_BACKGROUND_API_INIT:
				{
					// Decision and cancel both come here. A new id is logged and sent to
					// SetBackground. An unchanged id, including every cancel because
					// OnCancelBackgroundButton resets m_SelectBgId first, reloads the stored
					// background to undo any preview.
					if (m_SelectBgId != SVO.on_view_chara.background_id) {
						SA.m_HadoopLogManager.Add("CHARACTER_INFO_CLICK_CHANGE_BACKGROUND_CHANGE",
											  "chara_id",
											  SVO.on_view_chara.chara_id,
											  "background_id",
											  m_SelectBgId);
						CharaProxy.SetBackground(m_SelectBgId);
					} else {
						// 既存画像表示
						SA.m_APILoadingCtrl.OpenRq();
						m_CharacterInfoBGCtrl.LoadBackground(SVO.on_view_chara.background_id, false);
					}
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_BACKGROUND_API_LOOP;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_BACKGROUND_API_LOOP:
				{
					// The record's background_id is not changed until CLOSE_INIT, so this
					// re-evaluates to the same branch that API_INIT took on every frame.
					if (m_SelectBgId != SVO.on_view_chara.background_id) {
						if (!CharaProxy.m_SetBackground.m_callback_task_finish)
							break;

						if (CharaProxy.m_SetBackground.GetStatusCode() == 1) {
							m_CharacterInfo_Common.HandleError(CharaProxy.m_SetBackground.GetErrorCode());
							m_CharacterInfo_Common.recoverMode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
							break;
						} else {
							// After success the list's initial background becomes the new one. The
							// image is not waited for here, since the preview already loaded it.
							m_CharacterInfoBoardCtrl.changeBackgroundCtrl.SetInitialBackground(m_SelectBgId);
							// 当キャラの会話はストーリーや絆会話などをフォローしていれば良いので画像待機しない
						}
					} else {
						// 画像セットが完了するまで待つ
						if (!m_CharacterInfoBGCtrl.IsCompleteLoad)
							break;

						SA.m_APILoadingCtrl.CloseRq();
					}
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_BACKGROUND_CLOSE_INIT;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_BACKGROUND_CLOSE_INIT:
				{
					// Writes the committed id into the record only now, after the API has
					// succeeded.
					if (m_SelectBgId != SVO.on_view_chara.background_id) {
						SVO.on_view_chara.background_id = m_SelectBgId;
					}
					m_CharacterInfoBoardCtrl.CloseRq();
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_BACKGROUND_CLOSE_LOOP;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_BACKGROUND_CLOSE_LOOP:
				{
					if (!m_CharacterInfoBoardCtrl.IsClose())
						break;

					// Restores the info panel, the sub menu and the character image closed in
					// CHARACTER_INFO_CHANGE_BACKGROUND_CLOSE_INFO_INIT, and restarts the idle
					// timers.
					m_CharacterInfoBoardCtrl.ChangeInformation(CharacterInfoBoardCtrl.StatusType.Info);
					m_CharacterInfoBoardCtrl.OpenRq();
					m_CharacterInfoSubMenuCtrl.gameObject.SetActive(true);
					m_CharacterInfoSubMenuCtrl.OpenRq();
					m_EmoteRenderImageCtrl.OpenRq();
					m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("CHARACTER_INFO_TOP"));

					LeaveModeEnable();
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
					m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_INFO;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_CLOSE_INFO_INIT:
				{
					// The character image stays open in this flow, because costume previews fade
					// it out and in themselves.
					m_CharacterInfoBoardCtrl.CloseRq();
					m_CharacterInfoSubMenuCtrl.CloseRq();
					m_CharacterInfoUnderLeftObjects.CloseRq();
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_CLOSE_INFO_LOOP;
					m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHANGE_COSTUME;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_CLOSE_INFO_LOOP:
				{
					if (!m_CharacterInfoBoardCtrl.IsClose())
						break;
					if (!m_CharacterInfoSubMenuCtrl.IsClose())
						break;
					if (!m_CharacterInfoUnderLeftObjects.IsClose())
						break;

					m_CharacterInfoSubMenuCtrl.gameObject.SetActive(false);
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_CHARA_GROUP_ID_LOAD_INIT;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_CHARA_GROUP_ID_LOAD_INIT:
				{
					// The list is cleared before the request. The callback replaces it with the
					// returned ids, which changeCostumeCtrl.Make receives after the loop below.
					m_ChangeCostumeCharaIdList.Clear();
					SA.m_APILoadingCtrl.OpenRq();
					CharaProxy.GetIdList(SVO.on_view_chara.chara_group_id, (List<string> idList) => {
						m_ChangeCostumeCharaIdList = idList;
					});
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_CHARA_GROUP_ID_LOAD_LOOP;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_CHARA_GROUP_ID_LOAD_LOOP:
				{
					// Polls the same finish flag and status-code-1 failure rule as the other
					// CharaProxy calls.
					if (!CharaProxy.m_GetIdList.m_callback_task_finish)
						break;

					if (CharaProxy.m_GetIdList.GetStatusCode() == 1) {
						m_CharacterInfo_Common.HandleError(CharaProxy.m_GetIdList.GetErrorCode());
						m_CharacterInfo_Common.recoverMode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
					} else {
						SA.m_APILoadingCtrl.CloseRq();
						m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_LOAD_INIT;
					}
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_LOAD_INIT:
				{
					// Same lazy load as the background controller: load once, then rebuild it with
					// Make on each visit.
					if (m_CharacterInfoBoardCtrl.changeCostumeCtrl == null) {
						m_CharacterInfoBoardCtrl.LoadAsyncCtrl(CharacterInfoBoardCtrl.StatusType.Costume);
					}
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_LOAD_LOOP;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_LOAD_LOOP:
				{
					if (m_CharacterInfoBoardCtrl.IsLoadCtrl)
						break;

					m_CharacterInfoBoardCtrl.changeCostumeCtrl.Make(m_ChangeCostumeCharaIdList);
					m_CharacterInfoBoardCtrl.changeCostumeCtrl.SetButtonCallback(OnDecisionCostumeButton, OnCancelCostumeButton, OnChangeCostumeItemClickCallback);
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_OPEN_INIT;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_OPEN_INIT:
				{
					m_CharacterInfoBoardCtrl.ChangeInformation(CharacterInfoBoardCtrl.StatusType.Costume);
					m_CharacterInfoBoardCtrl.OpenRq();
					// Reopened because the image may have been closed by a previous preview.
					m_EmoteRenderImageCtrl.OpenRq();
					m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("CHARACTER_INFO_COSTUME"));
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_OPEN_LOOP;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_OPEN_LOOP:
				{
					if (!m_CharacterInfoBoardCtrl.IsOpen())
						break;
					if (!m_EmoteRenderImageCtrl.IsOpen())
						break;

					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHANGE_COSTUME_CHARA_FADE_OUT:
				{
					// First step of a costume preview: the image closes before the new costume
					// file is loaded.
					m_EmoteRenderImageCtrl.CloseRq();
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHANGE_COSTUME_CHARA_FADE_OUT_WAIT;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHANGE_COSTUME_CHARA_FADE_OUT_WAIT:
				{
					if (!m_EmoteRenderImageCtrl.IsClose())
						break;

					// The costume id plus "psb" names the file, which matches the comparison in
					// OnCancelCostumeButton.
					m_EmoteCtrl.LoadPSB(m_SelectCostumeId + "psb");
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHANGE_COSTUME_DATA_LOAD_WAIT;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHANGE_COSTUME_DATA_LOAD_WAIT:
				{
					if (!m_EmoteCtrl.IsLoadedFile())
						break;

					// After loading, the image returns at the left position and plays its appear
					// animation. PlaySpecialBGM receives the costume id.
					m_EmoteRenderImageCtrl.SetPosition(EmoteRenderImageCtrl.AT_LEFT_POSITION);
					m_EmoteRenderImageCtrl.OpenRq();
					m_EmoteCtrl.PlayAppearAnimation();
					PlaySpecialBGM(m_SelectCostumeId);

					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHANGE_COSTUME_CHARA_FADE_IN_WAIT;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHANGE_COSTUME_CHARA_FADE_IN_WAIT:
				{
					if (!m_EmoteRenderImageCtrl.IsOpen())
						break;

					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_CHANGE_CHARA_API_INIT:
				{
					// A character change is sent with the previewed character id and the current
					// group id.
					CharaProxy.ChangeChara(m_SelectCharaId, SVO.on_view_chara.chara_group_id);
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_CHANGE_CHARA_API_LOOP;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_CHANGE_CHARA_API_LOOP:
				{
					if (!CharaProxy.m_ChangeChara.m_callback_task_finish)
						break;

					if (CharaProxy.m_ChangeChara.GetStatusCode() == 1) {
						m_CharacterInfo_Common.HandleError(CharaProxy.m_ChangeChara.GetErrorCode());
						m_CharacterInfo_Common.recoverMode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
					} else {
						// The new id becomes the committed one only after success, so a failure
						// leaves cancel restoring the earlier character.
						m_PreCharaId = m_SelectCharaId;
						m_CharacterInfoBoardCtrl.UpdateInfomation();
						m_characterInfoDialogParent.charaInfoProfileDialog.UpdateInfomation();
						m_CharacterInfoSubMenuCtrl.UpdateSoulReviseButton(SVO.on_view_chara.IsSpecialSheetOpen());

						// バトル中のためにキャラ変更情報を保持しておく（戻り際にすぐに変更するのは通信上無理なので）
						if (SVO.battle_coop_chara != null && SVO.battle_coop_chara.chara_group_id.Equals(SVO.on_view_chara.chara_group_id)) {
							SVO.battle_coop_chara = SVO.on_view_chara;
						}

						// A character change is always followed by SetCostume, even if the costume
						// id looks unchanged.
						m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_API_INIT;
					}
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_API_INIT:
				{
					SA.m_HadoopLogManager.Add("CHARACTER_INFO_CLICK_CHANGE_COSTUME_CHANGE",
											  "chara_id",
											  SVO.on_view_chara.chara_id,
											  "costume_id",
											  m_SelectCostumeId);
					CharaProxy.SetCostume(m_SelectCostumeId);
					SA.m_APILoadingCtrl.OpenRq();
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_API_LOOP;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_API_LOOP:
				{
					if (!CharaProxy.m_SetCostume.m_callback_task_finish)
						break;

					if (CharaProxy.m_SetCostume.GetStatusCode() == 1) {
						m_CharacterInfo_Common.HandleError(CharaProxy.m_SetCostume.GetErrorCode());
						m_CharacterInfo_Common.recoverMode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
					} else {
						// Marks the costume as committed and re-initialises the image's decision
						// rects for the new costume.
						m_PreCostumeId = m_SelectCostumeId;
						m_EmoteRenderImageCtrl.InitDecisionRects();

						// よくわからないので他と同じ読み込み
						SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);
						// The voice bank is unloaded and reloaded using the record's voice_key_id,
						// so voices follow a possible character change. The loading overlay opened
						// in API_INIT stays up until the load finishes.
						SA.m_SoundManagerCtrl.LoadAsync(Adx2Const.CATEGORY.VOICE
														, CharacterInfo_Common.VOICE_LOAD_KEY
														, string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT, SVO.on_view_chara.voice_key_id)
														, string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT, SVO.on_view_chara.voice_key_id)
														, false);

						//背景変更を確認する必要があれば確認する
						if (m_SelectBgId != SVO.on_view_chara.background_id) {
							m_IsNeedChangeBg = true;
							m_SelectBgId = SVO.on_view_chara.background_id;
							m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHANGE_BACKGROUND_DATA_LOAD_INIT;
						} else {
							m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_VOICE_LOAD_LOOP;
						}
					}
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_VOICE_LOAD_LOOP: // ボイスのロード完了を待つことが目的
				{
					if (SA.m_SoundManagerCtrl.m_IsLoading)
						break;

					SA.m_APILoadingCtrl.CloseRq();
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_CLOSE_INIT;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_CLOSE_INIT:
				{
					// The sub-favourite dialog is still open when the chain from a removal arrives
					// here, so it is closed alongside the board.
					m_CharacterInfoBoardCtrl.CloseRq();
					if (SA.m_CommonDialogCtrl.IsOpen()) {
						SA.m_CommonDialogCtrl.CloseRq();
					}
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_CLOSE_LOOP;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_CLOSE_LOOP:
				{
					// The board, the API loading overlay and the common dialog must all be closed
					// before the info panel reopens.
					if (!m_CharacterInfoBoardCtrl.IsClose())
						break;
					if (!SA.m_APILoadingCtrl.IsClose())
						break;
					if (!SA.m_CommonDialogCtrl.IsClose())
						break;

					m_CharacterInfoBoardCtrl.ChangeInformation(CharacterInfoBoardCtrl.StatusType.Info);
					m_CharacterInfoBoardCtrl.OpenRq();
					m_CharacterInfoSubMenuCtrl.gameObject.SetActive(true);
					m_CharacterInfoSubMenuCtrl.OpenRq();
					m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("CHARACTER_INFO_TOP"));

					LeaveModeEnable();
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
					m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_INFO;
				}
				break;
			// サブ属性お気に入りのダイアログ処理
			case CharacterInfo_Common.MODE.CHARACTER_INFO_SUB_FAVORITE_OPEN_INIT: {
					// Left is No, which cancels; right is Yes, which starts the removals. The left
					// and right button images are set after opening.
					SA.m_CommonDialogCtrl.OpenRq(1,
												 m_RemoveFavoriteTitle,
												 m_RemoveFavoriteMessage,
												 true,
												 m_RemoveFavoriteLeft, OnCancelSubFavoriteRemoveButton,
												 false, null, null,
												 true, m_RemoveFavoriteRight, OnDecisionSubFavoriteRemoveButton,
												 false);
					SA.m_CommonDialogCtrl.SetLeftButtonImage(1);
					SA.m_CommonDialogCtrl.SetRightButtonImage(CommonDialogCtrl.BUTTON_TYPE_BLUE);
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_SUB_FAVORITE_OPEN_LOOP;
				}
				break;
			case CharacterInfo_Common.MODE.CHARACTER_INFO_SUB_FAVORITE_OPEN_LOOP: {
					if (!SA.m_CommonDialogCtrl.IsOpen()) {
						break;
					}

					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				}
				break;
			case CharacterInfo_Common.MODE.CHARACTER_INFO_SUB_FAVORITE_API_INIT: {
					// Removes one slot per API round trip, always taking the first remaining entry
					// and sending an empty id to clear it.
					m_RemoveFavoriteIndex = m_RemoveFavoriteList[0];
					CharaProxy.SetFavorite(string.Empty, m_RemoveFavoriteIndex);
					SA.m_APILoadingCtrl.OpenRq();

					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_SUB_FAVORITE_API_LOOP;
				}
				break;
			case CharacterInfo_Common.MODE.CHARACTER_INFO_SUB_FAVORITE_API_LOOP: {
					if (!CharaProxy.m_SetFavorite.m_callback_task_finish) {
						break;
					}

					if (CharaProxy.m_SetFavorite.GetStatusCode() == 1) {
						m_CharacterInfo_Common.HandleError(CharaProxy.m_SetFavorite.GetErrorCode());
						m_CharacterInfo_Common.recoverMode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
					} else {
						// Example: if the old character held both a sub-element slot and a
						// sub-type slot, and both checks failed, the list has two entries; two
						// passes remove both, then ChangeChara starts. The dialog stays open
						// through this chain.
						m_RemoveFavoriteList.Remove(m_RemoveFavoriteIndex);
						m_RemoveFavoriteIndex = FavoriteCharaIndex.MAX;

						if (m_RemoveFavoriteList.Count > 0) {
							m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_SUB_FAVORITE_API_INIT;
						} else {
							m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_CHANGE_CHARA_API_INIT;
						}
					}
				}
				break;
			case CharacterInfo_Common.MODE.CHARACTER_INFO_SUB_FAVORITE_CLOSE_INIT: {
					// The cancel path only closes the dialog. The costume preview and its ids stay
					// as they are for the next decision.
					SA.m_CommonDialogCtrl.CloseRq();

					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_SUB_FAVORITE_CLOSE_LOOP;
				}
				break;
			case CharacterInfo_Common.MODE.CHARACTER_INFO_SUB_FAVORITE_CLOSE_LOOP: {
					if (!SA.m_CommonDialogCtrl.IsClose()) {
						break;
					}

					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.INPUT_WAIT_INIT:
				{
					// 放置開始時間のリセット
					m_InputWaitElapsedTime = 0.0f;
					// Only the timers reset here; this case sets no next mode.
					m_InputWaitElapsedTimeNeedVoice = 0.0f;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.INPUT_WAIT_LOOP:
				{
					// The idle timers run only while leave mode is enabled, so dialogs and
					// transitions that call LeaveModeDisable stop them.
					if (m_IsLeaveModeEnable) {
						UpdateInputWaitElapsedTime();
						CheckFinishedLeaveAnimation();
					}
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.ARROW_MOVE_LOOP:
				{
					// Returns to input wait once the sub menu scroll animation has stopped.
					if (m_CharacterInfoSubMenuCtrl.scrollSelector.moving)
						break;

					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				}
				break;
			/* ------------------------------- */
			case CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_DIALOG_OPEN_INIT:
				{
					m_characterInfoDialogParent.SetDialogScale(CharacterInfoDialogParent.DialogType.FacialExpressionAndSpeech);
					m_characterInfoDialogParent.EnabledDialog(CharacterInfoDialogParent.DialogType.FacialExpressionAndSpeech);
					// The dialog receives the record's current trust state as its starting
					// selection. The settings lambda forwards the button number unchanged.
					m_characterInfoDialogParent.characterFacialExpressionAndSpeechDialogCtrl.Init(OnTrustStateConfirmButtonCallbackProcess,
																								  OnFacialExpressionAndSpeechDialogClosingButtonCallbackProcess,
																								  (int ButtonNum) => { OnTrustStateSettingButtonCallbackProcess(ButtonNum); }, 
																								  OnResetButtonCallbackProcess, 
																								  SVO.on_view_chara.user_trust_state);
					m_characterInfoDialogParent.OpenRq(true);
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_DIALOG_OPEN_LOOP;
				}
				break;
			case CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_DIALOG_OPEN_LOOP:
				{
					if (!m_characterInfoDialogParent.IsOpen())
						break;

					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_WAIT_LOOP;
				}
				break;
			// Idle state while the dialog is up. The dialog's callbacks are accepted only in this
			// mode, rather than through clickLock.
			case CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_WAIT_LOOP:
				break;
			case CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CONFIRMATION_DIALOG_OPEN_INIT:
				{
					// Confirmation for resetting the selection. Yes and No are accepted only in
					// the WAIT_LOOP state below.
					SA.m_CommonDialogCtrl.OpenRq(1,
												 null,
												 m_SettingCancellationDescriptionText,
												 true,
												 text_mast_Proxy.Get_string("TEXT_NO"),
												 OnNoSettingCancellationButtonCallback,
												 false,
												 string.Empty,
												 null,
												 true,
												 text_mast_Proxy.Get_string("TEXT_YES"),
												 OnYesSettingCancellationButtonCallback,
												 false,
												 true);
					SA.m_CommonDialogCtrl.SetLeftButtonImage(1);
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CONFIRMATION_DIALOG_OPEN_LOOP;
				}
				break;
			case CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CONFIRMATION_DIALOG_OPEN_LOOP:
				{
					if (!SA.m_CommonDialogCtrl.IsOpen())
						break;

					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CONFIRMATION_DIALOG_WAIT_LOOP;
				}
				break;
			case CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CONFIRMATION_DIALOG_WAIT_LOOP:
				break;
			case CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CONFIRMATION_DIALOG_CLOSE_INIT:
				{
					SA.m_CommonDialogCtrl.CloseRq();
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CONFIRMATION_DIALOG_CLOSE_LOOP;
				}
				break;
			case CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CONFIRMATION_DIALOG_CLOSE_LOOP:
				{
					if (!SA.m_CommonDialogCtrl.IsClose())
						break;

					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_WAIT_LOOP;
				}
				break;
			case CharacterInfo_Common.MODE.TRUST_STATE_SETTING_INIT:
				{
					// Button callbacks are reset first, so further taps during the API call or the
					// close do nothing.
					m_characterInfoDialogParent.characterFacialExpressionAndSpeechDialogCtrl.ResetAllButtonCallbackProcessing();

					// If the selection matches the stored state, the dialog closes without an API
					// call.
					if (SVO.on_view_chara.user_trust_state == m_characterInfoDialogParent.characterFacialExpressionAndSpeechDialogCtrl.GetTrustState) {
						m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CLOSE_INIT;
					} else {
						CharaProxy.SetTrustState(SVO.on_view_chara.chara_group_id, m_characterInfoDialogParent.characterFacialExpressionAndSpeechDialogCtrl.GetTrustState);
						m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.TRUST_STATE_SETTING_WAIT_LOOP;
					}
				}
				break;
			case CharacterInfo_Common.MODE.TRUST_STATE_SETTING_WAIT_LOOP:
				{
					// Proceeds once the call finishes, without checking a status code. The
					// character then returns to its default animation.
					if (!CharaProxy.m_SetTrustState.m_callback_task_finish)
						break;

					m_EmoteCtrl.PlayDefaultAnimation();
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CLOSE_INIT;
				}
				break;
			case CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CLOSE_INIT:
				{
					m_characterInfoDialogParent.CloseRq();
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CLOSE_LOOP;
				}
				break;
			case CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CLOSE_LOOP:
				if (!m_characterInfoDialogParent.IsClose())
					break;
				else {
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
					break;
				}
		}
	}
	/*****************************************************/
	public override void CharacterGiftGiftingApiLoop() {
		// Refreshes the board after a gifting API call, so any values it shows reflect the result.
		m_CharacterInfoBoardCtrl.UpdateInfomation();
	}
	public override void CharacterInfoLoadInit() {
		// Moving the board to the last sibling draws it above its UI siblings.
		m_CharacterInfoBoardCtrl.transform.SetAsLastSibling();
		m_CharacterInfoBoardCtrl.gameObject.SetActive(true);
		m_CharacterInfoSubMenuCtrl.gameObject.SetActive(true);
		m_CharacterInfoBoardCtrl.UpdateInfomation();
		// The favourite button state is set from whether the list's favourite_chara_id equals the
		// viewed character.
		m_CharacterInfoSubMenuCtrl.SetActiveFavoriteButton(SVO.chara_list.favorite_chara_id == SVO.on_view_chara.chara_id);
		m_CharacterInfoBGCtrl.Init();
		m_characterInfoDialogParent.charaInfoProfileDialog.UpdateInfomation();
	}
	/// <summary>
	/// Opens the header, the board in info mode and the sub menu together. CHARACTER_INFO_OPEN_LOOP
	/// waits on the header and sub menu.
	/// </summary>
	private void CharacterInfoOpenInit() {
		m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("CHARACTER_INFO_TOP"));
		m_HeaderCtrl.SetActiveCommonObject(false);
		m_HeaderCtrl.OpenRq();

		m_CharacterInfoBoardCtrl.gameObject.SetActive(true);
		m_CharacterInfoBoardCtrl.UpdateInfomation();
		m_CharacterInfoBoardCtrl.ChangeInformation(CharacterInfoBoardCtrl.StatusType.Info);
		m_CharacterInfoBoardCtrl.OpenRq();
		m_CharacterInfoSubMenuCtrl.UpdateSoulReviseButton(SVO.on_view_chara.IsSpecialSheetOpen());
		m_CharacterInfoSubMenuCtrl.gameObject.SetActive(true);
		m_CharacterInfoSubMenuCtrl.OpenRq();
		m_CharacterViewButton.SetActive(true);
		SA.m_HeaderCtrl.SetActiveSQObject(true);
	}
	/// <summary>
	/// Hides the sub menu when the story list opens and always reports true.
	/// </summary>
	public override bool CharacterStoryListOpenInit() {
		m_CharacterInfoSubMenuCtrl.gameObject.SetActive(false);
		return true;
	}
	public override void CharacterGiftCloseLoop() {
		// When the gift screen closes toward anything except story, the header and info board
		// reopen.
		if (m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_STORY) {
			m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("CHARACTER_INFO_TOP"));
			m_HeaderCtrl.SetActiveCommonObject(false);
			m_HeaderCtrl.OpenRq();

			m_CharacterInfoBoardCtrl.gameObject.SetActive(true);
			m_CharacterInfoBoardCtrl.ChangeInformation(CharacterInfoBoardCtrl.StatusType.Info);
			m_CharacterInfoBoardCtrl.OpenRq();
			m_CharacterInfoSubMenuCtrl.gameObject.SetActive(true);
			m_CharacterInfoSubMenuCtrl.OpenRq();
		}
	}
	/*****************************************************/
	private void OnSubMenuLeftScrollButton() {
		// Each handler follows the same pattern: return while clickLock is held, take it, then
		// change mode. Later taps are ignored until the lock is released.
		if (m_CharacterInfo_Common.clickLock)
			return;
		m_CharacterInfo_Common.clickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OPEN);
		// The selector starts moving, and ARROW_MOVE_LOOP waits for it to stop.
		m_CharacterInfoSubMenuCtrl.scrollSelector.OnHorizontalPrev();
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.ARROW_MOVE_LOOP;
	}
	/*****************************************************/
	private void OnSubMenuRightScrollButton() {
		if (m_CharacterInfo_Common.clickLock)
			return;
		m_CharacterInfo_Common.clickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OPEN);
		m_CharacterInfoSubMenuCtrl.scrollSelector.OnHorizontalNext();
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.ARROW_MOVE_LOOP;
	}
	/*****************************************************/
	private void OnSetFavoriteButton() {
		if (m_CharacterInfo_Common.clickLock)
			return;
		m_CharacterInfo_Common.clickLock = true;

		// Leave mode stops, closing any voice window, before the dialog opens. It restarts only
		// when the API succeeds, so No or the confirm dialog return without restarting it.
		LeaveModeDisable();
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.SET_FAVORITE_DIALOG_OPEN_INIT;
		SA.m_HadoopLogManager.Add("CHARACTER_INFO_CLICK_FAVORITE",
								  "chara_id",
								  SVO.on_view_chara.chara_id);
	}
	/*****************************************************/
	private void OnSetFavoriteButtonYes() {
		if (m_CharacterInfo_Common.clickLock)
			return;
		m_CharacterInfo_Common.clickLock = true;
		// Recorded before the close, so SET_FAVORITE_DIALOG_CLOSE_LOOP chooses the API.
		m_IsSetFavorite = true;

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_DECIDE);
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.SET_FAVORITE_DIALOG_CLOSE_INIT;
	}
	/*****************************************************/
	private void OnSetFavoriteButtonNo() {
		if (m_CharacterInfo_Common.clickLock)
			return;
		m_CharacterInfo_Common.clickLock = true;
		m_IsSetFavorite = false;

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.SET_FAVORITE_DIALOG_CLOSE_INIT;
	}
	/*****************************************************/
	private void OnProfileButton() {
		if (m_CharacterInfo_Common.clickLock)
			return;
		m_CharacterInfo_Common.clickLock = true;

		LeaveModeDisable();
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_PROFILE_DIALOG_OPEN_INIT;
		SA.m_HadoopLogManager.Add("CHARACTER_INFO_CLICK_PROFILE",
								  "chara_id",
								  SVO.on_view_chara.chara_id);
	}
	/*****************************************************/
	private void OnBurnishButton() {
		if (m_CharacterInfo_Common.clickLock)
			return;
		m_CharacterInfo_Common.clickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
		LeaveModeDisable();

		// While the CHARAINFO tutorial is unfinished, its guide and tap icon are hidden and the
		// screen buttons are disabled.
		if (SA.m_TutorialManager != null) {
			if (!SVO.user_data.IsFinishedTutorial(TutorialManager.CATEGORY.CHARAINFO)) {
				SA.m_TutorialManager.GuideWindow.Close();

				SA.m_TutorialManager.TutorialMiniTapIcon.gameObject.SetActive(false);
				SetEnabledButton(false, m_CharacterInfo_Common.mode);
			}
		}

		// A status other than "normal" calls the burnish API directly. "normal" leaves through the
		// board close into the burnish-cancel screen.
		if (SVO.on_view_chara.status != "normal") {
			m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARA_BURNISH_API_INIT;
		} else {
			m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_BURNISH_CANCEL;
			m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CLOSE_INIT;
		}
		SA.m_HadoopLogManager.Add("CHARACTER_INFO_CLICK_BURNISH",
								  "chara_id",
								  SVO.on_view_chara.chara_id);
	}
	/*****************************************************/
	private void OnEquipButton() {
		if (m_CharacterInfo_Common.clickLock)
			return;
		m_CharacterInfo_Common.clickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
		LeaveModeDisable();
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CLOSE_INIT;
		m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP;
		SA.m_HadoopLogManager.Add("CHARACTER_INFO_CLICK_EQUIP",
								  "chara_id",
								  SVO.on_view_chara.chara_id);
	}
	/*****************************************************/
	private void OnGiftingButton() {
		// Already being in the gift screen is ignored as well, so the gift screen cannot be
		// reopened over itself.
		if (m_CharacterInfo_Common.clickLock || m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_GIFT)
			return;
		m_CharacterInfo_Common.clickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
		LeaveModeDisable();

		//TutorialManager チュートリアル完了してなくてもここでは停止させる
		if (SA.m_TutorialManager != null) {
			SA.m_TutorialManager.GuideWindow.Close();
			SA.m_TutorialManager.TutorialMiniTapIcon.gameObject.SetActive(false);
		}

		// From the story list, the story list closes. From anywhere else, the info board closes.
		if (m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_STORY) {
			m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_STORY_LIST_CLOSE_INIT;
		} else {
			m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CLOSE_INIT;
		}
		m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_GIFT;
		SA.m_HadoopLogManager.Add("CHARACTER_INFO_CLICK_GIFT",
								  "chara_id",
								  SVO.on_view_chara.chara_id);
	}
	/*****************************************************/
	private void OnStoryButton() {
		if (m_CharacterInfo_Common.clickLock)
			return;
		m_CharacterInfo_Common.clickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
		LeaveModeDisable();
		// From info, the board closes; from gift, the gift screen closes. In any other mode the
		// lock is released, so nothing transitions.
		switch (m_CharacterInfo_Common.sceneMovemode) {
			case CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_INFO:
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CLOSE_INIT;
				break;
			case CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_GIFT:
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_GIFT_CLOSE_INIT;
				break;
			default:
                m_CharacterInfo_Common.clickLock = false;
				break;
		}
		m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_STORY;
		SA.m_HadoopLogManager.Add("CHARACTER_INFO_CLICK_STORY",
								  "chara_id",
								  SVO.on_view_chara.chara_id);
	}
	/*****************************************************/
	private void OnCharaReviseButton() {
		if (m_CharacterInfo_Common.clickLock)
			return;
		m_CharacterInfo_Common.clickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
		LeaveModeDisable();
		m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_REVISE;
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CLOSE_INIT;
		SA.m_HadoopLogManager.Add("CHARACTER_INFO_CLICK_REVISE",
								  "chara_id",
								  SVO.on_view_chara.chara_id);
	}
	/*****************************************************/
	private void OnProfileCloseButton() {
		if (m_CharacterInfo_Common.clickLock)
			return;
		m_CharacterInfo_Common.clickLock = true;

		// Sets the profile close mode; CHARACTER_PROFILE_DIALOG_CLOSE_LOOP re-enables leave mode.
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_PROFILE_DIALOG_CLOSE_INIT;
	}
	/*****************************************************/
	private void OnChangeBackgroundButton() {
		m_BaseDebug.Log("OnChangeBackgroundButton!");
		if (m_CharacterInfo_Common.clickLock)
			return;
		m_CharacterInfo_Common.clickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
		LeaveModeDisable();
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_BACKGROUND_CLOSE_INFO_INIT;
		SA.m_HadoopLogManager.Add("CHARACTER_INFO_CLICK_CHANGE_BACKGROUND",
								  "chara_id",
								  SVO.on_view_chara.chara_id);
	}
	/*****************************************************/
	private void OnDecisionBackgroundButton() {
		m_BaseDebug.Log("OnDecisionBackgroundButton!");
		if (m_CharacterInfo_Common.clickLock)
			return;
		m_CharacterInfo_Common.clickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_DECIDE);
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_BACKGROUND_API_INIT;
	}
	/*****************************************************/
	public void OnCancelBackgroundButton() {
		m_BaseDebug.Log("OnCancelBackgroundButton!");
		if (m_CharacterInfo_Common.clickLock)
			return;
		m_CharacterInfo_Common.clickLock = true;

		// Restoring the stored id makes CHARACTER_INFO_CHANGE_BACKGROUND_API_INIT take its reload
		// branch, which reverts any previewed background.
		m_SelectBgId = SVO.on_view_chara.background_id;
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_BACKGROUND_API_INIT;
	}
	/*****************************************************/
	private void OnChangeBackgroundItemClickCallback(string bg_id) {
		if (m_CharacterInfo_Common.clickLock)
			return;
		// Clicking the background already shown is ignored and does not take the lock.
		if (m_SelectBgId == bg_id)
			return;
		m_BaseDebug.Log("OnChangeBackgroundItemClick");
		m_CharacterInfo_Common.clickLock = true;

		m_SelectBgId = bg_id;
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHANGE_BACKGROUND_DATA_LOAD_INIT;
	}
	/*****************************************************/
	private void OnChangeCostumeButton() {
		if (m_CharacterInfo_Common.clickLock)
			return;
		m_CharacterInfo_Common.clickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
		LeaveModeDisable();
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_CLOSE_INFO_INIT;
		SA.m_HadoopLogManager.Add("CHARACTER_INFO_CLICK_CHANGE_COSTUME",
								  "chara_id",
								  SVO.on_view_chara.chara_id);
	}
	/*****************************************************/
	private void OnDecisionCostumeButton() {
		m_BaseDebug.Log("OnDecisionCostumeButton!");
		if (m_CharacterInfo_Common.clickLock)
			return;
		m_CharacterInfo_Common.clickLock = true;

		// The decide sound is skipped when the sub-favourite dialog opens.
		bool isPlayDecisionSE = true;
		// A character change takes priority over a costume-only change, because the character API
		// path also runs SetCostume.
		if (m_PreCharaId != m_SelectCharaId) {
			// The background target resets to the record's current background, so a differing
			// background after the commit is detected in CHARACTER_INFO_CHANGE_COSTUME_API_LOOP.
			m_SelectBgId = SVO.on_view_chara.background_id;
			if (IsRemoveSubFavorite()) {
				isPlayDecisionSE = false;
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_SUB_FAVORITE_OPEN_INIT;
			} else {
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_CHANGE_CHARA_API_INIT;
			}
		} else if (m_PreCostumeId != m_SelectCostumeId) {
			m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_API_INIT;
		} else {
			m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_CLOSE_INIT;
		}

		if (isPlayDecisionSE) {
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_DECIDE);
		}
	}
	/*****************************************************/
	public void OnCancelCostumeButton() {
		if (m_CharacterInfo_Common.clickLock)
			return;
		m_CharacterInfo_Common.clickLock = true;

		// Restores the committed ids into the record, and the image position entry looked up from
		// the costume id.
		m_SelectCostumeId = m_PreCostumeId;
		m_SelectCharaId = m_PreCharaId;
		SVO.on_view_chara.costume_id = m_SelectCostumeId;
		SVO.on_view_chara.chara_id = m_SelectCharaId;
		SVO.on_view_chara.m_chara_image_position_mast_VO = chara_image_position_mast_Proxy.Get_chara_image_position_mast_VO_From_chara_id(m_SelectCostumeId);

		// The file is reloaded only if a preview replaced it. The close then proceeds without
		// waiting for the load.
		if (m_EmoteCtrl.LastLoadedFileName != m_SelectCostumeId + "psb") {
			m_EmoteCtrl.LoadPSB(m_SelectCostumeId + "psb");
			m_EmoteRenderImageCtrl.SetPosition(EmoteRenderImageCtrl.AT_LEFT_POSITION);
		}

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
		PlaySpecialBGM(m_SelectCostumeId);
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CHANGE_COSTUME_CLOSE_INIT;
	}
	/*****************************************************/
	private bool OnChangeCostumeItemClickCallback(string costume_id) {
		if (m_CharacterInfo_Common.clickLock)
			return false;
		if (m_SelectCostumeId == costume_id)
			return false;

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);

        // 非同期ロードを止める
        if(!m_EmoteCtrl.IsLoadedFile())
        {
            // A costume load still in progress is stopped so the newly clicked costume can load.
            ResourceUtil.StopLoadAsync();
        }
		
		m_CharacterInfo_Common.clickLock = true;
		m_SelectCostumeId = costume_id;
		// In a SPECIAL list the clicked id is also a character id, so the previewed character
		// changes too. That makes OnDecisionCostumeButton take the ChangeChara path.
		if (m_CharacterInfoBoardCtrl.changeCostumeCtrl.m_CostumeListType == ChangeCostumeCtrl.CostumeListType.SPECIAL) {
			m_SelectCharaId = costume_id;
			SVO.on_view_chara.chara_id = m_SelectCharaId;
		}
		SVO.on_view_chara.costume_id = m_SelectCostumeId;
		// The record is updated right away so the preview draws with the new costume.
		// OnCancelCostumeButton restores it from the m_Pre* fields.
		SVO.on_view_chara.m_chara_image_position_mast_VO = chara_image_position_mast_Proxy.Get_chara_image_position_mast_VO_From_chara_id(m_SelectCostumeId);
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHANGE_COSTUME_CHARA_FADE_OUT;

		// Returns true only when the click was accepted and a preview started; repeated or locked
		// clicks return false.
		return true;
	}
	/*****************************************************/
	private void OnVoiceButton() {
		// Taps are ignored while any voice is playing, before the lock is checked, so one voice
		// cannot interrupt another.
		if (SA.m_SoundManagerCtrl.IsPlayingAnyVoice()) {
			return;
		}
		if (m_CharacterInfo_Common.clickLock)
			return;
		m_CharacterInfo_Common.clickLock = true;

		// Random.Range with integers excludes the maximum, so this returns 0 or 1 and picks one of
		// the two voice keys.
		int isFirstVoice = UnityEngine.Random.Range(0, 2);
		if (isFirstVoice == 0) {
			SA.m_SoundManagerCtrl.PlayVoice(OutGameConst.infoBoardVoiceButtonVoiceKey);
		} else {
			SA.m_SoundManagerCtrl.PlayVoice(OutGameConst.infoBoardVoiceButtonVoiceKey2);
		}
		SA.m_HadoopLogManager.Add("CHARACTER_INFO_CLICK_PROFILE_VOICE",
								  "chara_id",
								  SVO.on_view_chara.chara_id);
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
	}
	/*****************************************************/
	private void OnCharaViewButton() {
		// Works only on the plain info screen. If a voice window is open, the tap just closes it
		// and takes no lock.
		if (m_CharacterInfo_Common.sceneMovemode != CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_INFO)
			return;
		if (m_CharacterInfo_Common.clickLock)
			return;

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
		// Otherwise the lock is taken and the screen closes. CHARACTER_INFO_CLOSE_LOOP then
		// disables leave mode and enables multi-touch for the view mode.
		if (m_IsOpenVoiceWindow) {
			CloseVoiceWindow();
		} else {
			m_CharacterInfo_Common.clickLock = true;
			SA.m_HadoopLogManager.Add("CHARACTER_INFO_CLICK_VIEW_MODE",
									  "chara_id",
									  SVO.on_view_chara.chara_id);
			m_EmoteCtrl.PlayDefaultAnimation();
			m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_VIEW;
			m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_CLOSE_INIT;
		}
	}
	/*****************************************************/
	public void PlayVoiceTrustLevel() {
		// Fatigue and left statuses have their own voices, which take precedence over the
		// time-of-day voices.
		if (SVO.on_view_chara.status == "fatigue") {
			m_BaseDebug.Log("疲労");
			PlayVoiceWithWindow(OutGameConst.myPageFatigueVoiceKey);

		} else if (SVO.on_view_chara.status == "left") {
			m_BaseDebug.Log("放置");
			PlayVoiceWithWindow(OutGameConst.myPageLeftVoiceKey);

		} else {

			// Server time of day is compared against four inclusive ranges. If none matches, no
			// voice plays.
			DateTime now = TimeUtil.GetNowDateTimeForSv();
			TimeSpan time = now.TimeOfDay;

			if (time >= OutGameConst.gozen1 && time <= OutGameConst.gozen2) {
				m_BaseDebug.Log("午前");
				PlayVoiceWithWindow(OutGameConst.myPageGozenVoiceKey);

			} else if (time >= OutGameConst.gogo1 && time <= OutGameConst.gogo2) {
				m_BaseDebug.Log("午後");
				PlayVoiceWithWindow(OutGameConst.myPageGogoVoiceKey);

			} else if (time >= OutGameConst.yoru1 && time <= OutGameConst.yoru2) {
				m_BaseDebug.Log("夜");
				PlayVoiceWithWindow(OutGameConst.myPageYoruVoiceKey);

			} else if (time >= OutGameConst.shinya1 && time <= OutGameConst.shinya2) {
				m_BaseDebug.Log("深夜");
				PlayVoiceWithWindow(OutGameConst.myPageShinyaVoiceKey);
			}
		}
	}
	/*****************************************************/
	private void PlayVoiceRandom(VoiceRandomRange range) {
		// Integer Random.Range excludes its upper bound: OneThree yields 0–2, FourSix 3–5 and
		// SevenNine 6–8. Any other range value keeps 0.
		int rand = 0;
		switch (range) {
			case VoiceRandomRange.OneThree:
				rand = UnityEngine.Random.Range(0, 3);
				break;
			case VoiceRandomRange.FourSix:
				rand = UnityEngine.Random.Range(3, 6);
				break;
			case VoiceRandomRange.SevenNine:
				rand = UnityEngine.Random.Range(6, 9);
				break;
		}
		// The result is clamped to 0–8 before indexing trustLevelVoiceArray.
		if (rand < 0) {
			rand = 0;
		}
		if (rand > 8) {
			rand = 8;
		}
		PlayVoiceWithWindow(OutGameConst.trustLevelVoiceArray[rand]);
	}
	/*****************************************************/
	/// <summary>
	// 経過時間の更新
	/// </summary>
	private void UpdateInputWaitElapsedTime() {
		// 放置なしアニメ中はアニメ再生時間の経過を待つ
		if (m_IsAnimLeaveNoVoice)
			return;
		// 絆会話発生時は絆会話の終了を待つ
		if (m_IsOpenVoiceWindow)
			return;
		// アニメーション中は待つ
		if (m_EmoteCtrl.IsPlayingAnimation())
			return;

		// Both timers advance only while no sad animation, voice window or emote animation is
		// active. Example with a no-voice wait of 10 s and a with-voice wait of 30 s: at 10 s and
		// 20 s the sad animation plays; at 30 s a voice plays, the voice timer resets to 0, and
		// the cycle starts again.
		m_InputWaitElapsedTime += Time.deltaTime;
		m_InputWaitElapsedTimeNeedVoice += Time.deltaTime;

		// ボイス無し放置メッセージ再生時間が経過したか
		if (m_InputWaitElapsedTime >= OutGameConst.myPageLeaveNoVoiceWaitTime) {
			// ボイス付きメッセージ再生時間が経過していないなら
			if (m_InputWaitElapsedTimeNeedVoice < OutGameConst.myPageLeaveWithVoiceWaitTime) {
				// ボイス無し放置メッセージ
				m_EmoteCtrl.PlaySadAnimation();
				m_LeaveAnimTimer = OutGameConst.LeaveAnimPlayTime;
				m_IsAnimLeaveNoVoice = true;
			// ボイス付きメッセージ再生時間が経過したなら
			} else if (m_InputWaitElapsedTimeNeedVoice >= OutGameConst.myPageLeaveWithVoiceWaitTime) {
				// ボイス付き放置メッセージ
				int r = UnityEngine.Random.Range(0, m_LeaveVoiceKeys.Length);
				PlayVoiceWithWindow(m_LeaveVoiceKeys[r]);
				m_InputWaitElapsedTimeNeedVoice = 0f;
			}

			// ボイスだけ再生する場合もあるのでここでリセット
			m_InputWaitElapsedTime = 0f;
		}
	}
	/*****************************************************/
	/// <summary>
	/// 放置によるアニメーションの終了を判定
	/// </summary>
	private void CheckFinishedLeaveAnimation() {
		// The sad animation ends by countdown. A voice window instead closes when the emote
		// animation stops.
		if (m_IsAnimLeaveNoVoice) {
			// 終了時間を越えたか
			m_LeaveAnimTimer -= Time.deltaTime;
			if (m_LeaveAnimTimer <= 0f) {
				// 通常状態に戻す
				m_EmoteCtrl.PlayDefaultAnimation();
				m_IsAnimLeaveNoVoice = false;
			}
		} else if (m_IsOpenVoiceWindow) {
			// アニメーションの終了を検知
			if (!m_EmoteCtrl.IsPlayingAnimation()) {
				CloseVoiceWindow();
			}
		}
	}
	/*****************************************************/
	/// <summary>
	/// 放置メッセージモードの有効化
	/// </summary>
	private void LeaveModeEnable() {
		// Everything is zeroed and the flags cleared, so idle counting restarts from scratch at
		// each re-enable.
		m_InputWaitElapsedTime = 0f;
		m_InputWaitElapsedTimeNeedVoice = 0f;
		m_LeaveAnimTimer = 0f;
		m_IsAnimLeaveNoVoice = false;
		m_IsOpenVoiceWindow = false;
		m_IsLeaveModeEnable = true;
	}
	/*****************************************************/
	/// <summary>
	/// 放置メッセージモードの無効化
	/// </summary>
	public void LeaveModeDisable() {
		// Closes any open voice first, so a transition never leaves a voice or message running.
		CloseVoiceWindow();
		m_IsLeaveModeEnable = false;
	}
	/*****************************************************/
	/// <summary>
	// ボイスメッセージの表示
	// 放置 or メーター（絆）用
	// 絆会話に紐づかぬ再生（放置系も含める）
	/// </summary>
	private void OpenVoiceMessageWindow(string voiceKey) {
		// Searches the viewed record's voice list for the key. If nothing matches, no message
		// opens and m_IsOpenVoiceWindow stays false.
		List<chara_voice_mast_VO> voiceList = SVO.on_view_chara.m_chara_voice_mast_VOs;
		for (int i = 0; i < voiceList.Count; ++i) {
			if (voiceKey == voiceList[i].voice_id) {
				m_CharacterViewMessageCtrl.SetMessageText(voiceList[i].message, false, false);
				m_CharacterViewMessageCtrl.FallOpenRq();

				// Only the first match is shown.
				m_IsOpenVoiceWindow = true;
				break;
			}
		}
	}
	/*****************************************************/
	/// <summary>
	/// ボイス再生、ボイス中のキャラ発話メッセージ表示
	/// </summary>
	public void PlayVoiceWithWindow(string voiceKey) {
		// The tap-to-dismiss button is enabled before playback, so the voice can be closed
		// immediately.
		m_GiftingButtonCtrl.gameObject.SetActive(true);
		m_GiftingButtonCtrl.SetOnPointerClickCallback(CloseVoiceWindow);

		// The voice plays through m_EmoteVoiceSynchronicity for the viewed character id, together
		// with the emote controller.
		m_EmoteVoiceSynchronicity.Play(SVO.on_view_chara.chara_id, m_EmoteCtrl, voiceKey, m_EmoteVoiceParameter, true);
		m_CharacterInfoLayerCtrl.m_MessageRectTransform.anchoredPosition = voiceMessageWindowPosition;

		OpenVoiceMessageWindow(voiceKey);
	}
	/*****************************************************/
	public void CloseVoiceWindow() {
		// Resets the animation, stops all voices and closes the message. It is called for any
		// dismissal, including leave-mode disable.
		m_EmoteCtrl.PlayDefaultAnimation();
		SA.m_SoundManagerCtrl.StopAllVoice();
		m_CharacterViewMessageCtrl.CloseRq();
		m_IsOpenVoiceWindow = false;
		m_GiftingButtonCtrl.gameObject.SetActive(false);

		m_BaseDebug.Log("CloseVoiceWindow");
	}
	/*****************************************************/
	/// <summary>
	/// Character Info LoadLoopの汎用処理
	/// </summary>
	public void CharacterInfoLoadLoop() {
		// Hides the sub menu and activates the character image object.
		m_CharacterInfoSubMenuCtrl.gameObject.SetActive(false);
		m_EmoteRenderImageCtrl.gameObject.SetActive(true);
	}
	/*****************************************************/
	/// <summary>
	/// 変更後のキャラでサブ属性お気に入りを削除する必要のチェック
	/// </summary>
	private bool IsRemoveSubFavorite() {
		// The list is rebuilt on each call. The lookups use the committed character, because the
		// slots still hold it.
		m_RemoveFavoriteList.Clear();

		FavoriteCharaIndex favoriteElementSubIndex = SVO.user_data.favorite.FindCharaIndex(m_PreCharaId, FavoriteType.SUB_ELEMENT);
		FavoriteCharaIndex favoriteTypeSubIndex = SVO.user_data.favorite.FindCharaIndex(m_PreCharaId, FavoriteType.SUB_CHARA_TYPE);

		// どのサブ属性にも入っていない
		if (favoriteElementSubIndex == FavoriteCharaIndex.MAX && favoriteTypeSubIndex == FavoriteCharaIndex.MAX) {
			return false;
		}

		// Both master rows are read only when at least one sub slot holds the old character.
		chara_mast_VO preCharaVO = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(m_PreCharaId);
		chara_mast_VO selectCharaVO = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(m_SelectCharaId);

		// 変更前と変更後のキャラチェック
		if (favoriteElementSubIndex != FavoriteCharaIndex.MAX &&
			preCharaVO.element_type != selectCharaVO.element_type) {
			m_RemoveFavoriteList.Add(favoriteElementSubIndex);
		}
		// Character types are compared by their main type, so a change between subtypes of the
		// same main type keeps the slot.
		if (favoriteTypeSubIndex != FavoriteCharaIndex.MAX) {
			CharacterType preCharaType = chara_sort_mast_Proxy.GetMainTypeFromCharaType(preCharaVO.chara_type);
			CharacterType selectCharaType = chara_sort_mast_Proxy.GetMainTypeFromCharaType(selectCharaVO.chara_type);
			if (preCharaType != selectCharaType) {
				m_RemoveFavoriteList.Add(favoriteTypeSubIndex);
			}
		}

		// 削除対象があるならば消すのはtrue
		return m_RemoveFavoriteList.Count > 0;
	}
	/*****************************************************/
	/// <summary>
	/// お気に入り削除のダイアログコールバック
	/// </summary>
	private void OnDecisionSubFavoriteRemoveButton() {
		m_BaseDebug.Log("OnDecisionSubFavoriteRemoveButton!");
		// Yes starts the removal chain in CHARACTER_INFO_SUB_FAVORITE_API_INIT.
		if (m_CharacterInfo_Common.clickLock)
			return;
		m_CharacterInfo_Common.clickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_DECIDE);
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_SUB_FAVORITE_API_INIT;
	}
	/*****************************************************/
	public void OnCancelSubFavoriteRemoveButton() {
		if (m_CharacterInfo_Common.clickLock) {
			return;
		}
		m_CharacterInfo_Common.clickLock = true;
		// Discards the pending removals, so a later decision recomputes them through
		// IsRemoveSubFavorite.
		m_RemoveFavoriteList.Clear();

		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_SUB_FAVORITE_CLOSE_INIT;
	}
	/*****************************************************/
	/// <summary>
	/// Button関連のEnable制御
	/// </summary>
	public void SetEnabledButton(bool isEnabled, CharacterInfo_Common.MODE nowMode) {
		m_CharacterInfoSubMenuCtrl.SetEnabledSubMenuButton(false, nowMode);
		// The view, header, help and facial-expression buttons follow isEnabled.
		m_CharacterViewButtonCtrl.SetInteractive(isEnabled);
		SA.m_HeaderCtrl.SetInteractiveHeaderButtonsWithColorChange(isEnabled);
		m_HelpButtonCtrl.SetInteractive(isEnabled);
		m_CharacterFacialExpressionAndSpeechButtonCtrl.SetInteractive(isEnabled);
	}
	/*****************************************************/
	/// <summary>
	/// CharacterInfo_HelpButtonのコールバック処理
	/// </summary>
	private void HelpButtonCallbackProcess() {
		if (m_CharacterInfo_Common.clickLock) {
			return;
		}
		m_CharacterInfo_Common.clickLock = true;
		// Hands over to the tutorial help image mode.
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.TUTORIAL_HELP_IMAGE_INIT;
	}
	/*****************************************************/
	/// <summary>
	/// 表情と会話ボタンのコールバック処理
	/// </summary>
	private void OnFacialExpressionAndSpeechButtonCallbackProcess() {
		if (m_CharacterInfo_Common.clickLock) {
			return;
		}
		m_CharacterInfo_Common.clickLock = true;
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_DIALOG_OPEN_INIT;
	}
	/*****************************************************/
	/// <summary>
	/// ダイアログの右下の決定ボタンのコールバック処理
	/// </summary>
	private void OnTrustStateConfirmButtonCallbackProcess() {
		// Accepted only while the dialog is idle, which blocks double taps while the trust state
		// is being saved or the dialog is opening.
		if (m_CharacterInfo_Common.mode != CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_WAIT_LOOP) {
			return;
		}
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.TRUST_STATE_SETTING_INIT;
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
	}
	/*****************************************************/
	/// <summary>
	/// ダイアログの閉じるボタンのコールバック処理
	/// </summary>
	private void OnFacialExpressionAndSpeechDialogClosingButtonCallbackProcess() {
		if (m_CharacterInfo_Common.mode != CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_WAIT_LOOP) {
			return;
		}
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CLOSE_INIT;
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
	}
	/*****************************************************/
	/// <summary>
	/// 設定ボタンのコールバック処理
	/// </summary>
	/// <param name="ButtonNum">初期化ボタンのボタン番号</param>
	private void OnTrustStateSettingButtonCallbackProcess(int ButtonNum) {
		if (m_CharacterInfo_Common.mode != CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_WAIT_LOOP) {
			return;
		}
		// Changes only the dialog's selection. Nothing is saved until the confirm button leads to
		// TRUST_STATE_SETTING_INIT.
		m_characterInfoDialogParent.characterFacialExpressionAndSpeechDialogCtrl.ChangeOfFacialExpressionIconAndIntimacyButton(ButtonNum);
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
	}
	/*****************************************************/
	/// <summary>
	/// 初期化ボタンのコールバック処理
	/// </summary>
	private void OnResetButtonCallbackProcess() {
		if (m_CharacterInfo_Common.mode != CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_WAIT_LOOP) {
			return;
		}
		// Opens the common confirmation dialog instead of resetting immediately.
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CONFIRMATION_DIALOG_OPEN_INIT;
	}
	/*****************************************************/
	/// <summary>
	/// ダイアログ内の「はい」ボタンのコールバック処理
	/// </summary>
	private void OnYesSettingCancellationButtonCallback() {
		if (m_CharacterInfo_Common.mode != CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CONFIRMATION_DIALOG_WAIT_LOOP) {
			return;
		}
		// Calling with 0 resets the selection. It is still not saved until confirm.
		m_characterInfoDialogParent.characterFacialExpressionAndSpeechDialogCtrl.ChangeOfFacialExpressionIconAndIntimacyButton(0);
		// Either answer closes the confirmation and returns to the dialog's idle WAIT_LOOP.
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CONFIRMATION_DIALOG_CLOSE_INIT;
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
	}
	/*****************************************************/
	/// <summary>
	/// ダイアログ内の「いいえ」ボタンのコールバック処理
	/// </summary>
	private void OnNoSettingCancellationButtonCallback() {
		if (m_CharacterInfo_Common.mode != CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CONFIRMATION_DIALOG_WAIT_LOOP) {
			return;
		}
		// No leaves the selection unchanged.
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CONFIRMATION_DIALOG_CLOSE_INIT;
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
	}
	/*****************************************************/
	/// <summary>
	/// サブメニューの選択が終了した際に武装が選ばれているなら
	/// 武装ボタンの点滅を戻す
	/// </summary>
	private void OnEndMoveSubMenuCallback() {
		// The burnish flash image is shown only when the selector has stopped on horizontal index
		// 0.
		m_CharacterInfoSubMenuCtrl.SetActiveBurnishFlashImage(m_CharacterInfoSubMenuCtrl.scrollSelector.m_CurrentHorizontalIndex == 0);
	}
}
