/*
 * Runs the quest selection page as a state machine that advances once per frame. Each Update first
 * refreshes the co-op lobby member timers and Photon phases, then runs the case for m_Mode. An
 * _INIT case starts some work (a server request, an open or close animation, a dialog, a scene
 * load) and switches to a _LOOP case. The _LOOP case polls until that work is done. Startup
 * fetches quest, character, helper, party and item data, builds the shared UI, resolves any jump
 * request and settles in CLICK_LOOP, where UI callbacks set the next mode. Co-op branches add
 * Photon connect, room search, create and join, ready checks and owner changes, with
 * m_PhotonAfterMode naming where to resume after a Photon step.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;


public partial class SQ_QuestPageCtrl : MonoBehaviour
{
	/// <summary>
	/// Unity calls this once per frame. The two co-op updates run every frame before the switch,
	/// whatever the mode, so lobby member display and phase keep moving even while a mode only
	/// waits. Nothing follows the switch, so a case body decides all remaining work for the frame.
	/// A mode set by ModeChange in a case is dispatched by the switch on a later Update, because
	/// the switch has already chosen this frame's case.
	/// </summary>
	private void Update()
	{
		/// メンバー表示時間を減らす
		this.UpdateJoinCoopPartyMemberTime();
		/// Photonフェーズを反映
		this.UpdateCoopPartyMemberPhase();


		// Most _LOOP cases leave with break or return until a callback-finished flag, an IsOpen or
		// IsClose check, or a load flag is true. Cases with empty bodies do nothing and wait for a
		// dialog, Photon or API callback to call ModeChange from outside the switch.
		switch (m_Mode)
		{
		case MODE.START:
			{
				m_BaseDebug.Log("開始");

				// Unless the page is loaded as an additive scene, existing back-key callbacks are
				// cleared before this page's return handler is pushed. An additive load keeps the
				// callbacks registered underneath, so the underlying scene's handler is still
				// there after this page's handler.
				if (!SVO.m_IsSceneAdditive)
				{
					SA.m_AndroidBackKeyCtrl.ClearBackKeyCallback();
				}
				SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnReturnButtonClickCallback);
				// True when another scene left a quest jump state behind. It stops the saved page
				// hierarchy from being checked for reset after the quest list loads, and it forces
				// the collection branch the first time the chapter list opens, where it is
				// cleared.
				m_IsReturnedScene = SVO.QuestJumpState != OutGameConst.JUMP_STATE_NONE;

				// Event ids whose help has already been shown. They are loaded before the quest
				// list request so the ids can be pruned against the fresh event list once it
				// arrives.
				m_ViewedEventIds = QuestProxy.Load_ViewedEventIds();

				ModeChange(MODE.QUEST_LIST_API_INIT);
				break;
			}
		case MODE.QUEST_LIST_API_INIT:
			{
				m_BaseDebug.Log("QUEST LIST API");

				// The callback receives the co-op level limit and the expiration text. It takes
				// its open window from the first event chapter whose event_type is "U" and returns
				// at once. If no such chapter exists it logs an error and sets both ends of the
				// window to 1000 below the current Unix timestamp, which gives an empty window
				// that is already past.
				QuestProxy.List((int challengeableLevel, string sentenceForExpiration) =>
					{
						for (int i = 0; i < SVO.event_chapters.Count; ++i)
						{
							if (SVO.event_chapters[i].event_type != "U")
							{
								continue;
							}

							m_OpenCoopCheckCtrl.SetParam(
								SVO.event_chapters[i].from_time,
								SVO.event_chapters[i].to_time,
								challengeableLevel,
								sentenceForExpiration,
								string.Format(text_mast_Proxy.Get_string("COOP_PLAYER_LEVEL_LIMIT"), challengeableLevel));

							return;
						}
						m_BaseDebug.LogError("共闘任務が見つかりませんでした");

						// 共闘タブを表示させないようにするために、開放条件を変える
						var time = TimeUtil.GetNowUnixTimeStamp() - 1000;
						m_OpenCoopCheckCtrl.SetParam(
							time,
							time,
							challengeableLevel,
							sentenceForExpiration,
							string.Format(text_mast_Proxy.Get_string("COOP_PLAYER_LEVEL_LIMIT"), challengeableLevel));

					}, null);

				// m_RecoverMode holds the mode tied to the request now in flight. Each request's
				// INIT step overwrites it, so it always refers to the latest request started.
				m_RecoverMode = MODE.QUEST_LIST_API_INIT;
				// The loading overlay opens only once the battle tutorial is finished. The CloseRq
				// calls in the following LOOPs are made whether or not it was opened.
				if (SVO.user_data.IsFinishedTutorial(TutorialManager.CATEGORY.BATTLE))
				{
					SA.m_APILoadingCtrl.OpenRq();
				}
				ModeChange(MODE.QUEST_LIST_API_LOOP);
				break;
			}
		case MODE.QUEST_LIST_API_LOOP:
			{
				// Polls until the request's callback has run. A status code of 1 closes the
				// overlay and passes the server error code to HandleError. Any other status takes
				// the success path.
				if (QuestProxy.m_List.m_callback_task_finish == false) break;

				if (QuestProxy.m_List.GetStatusCode() == 1)
				{
					SA.m_APILoadingCtrl.CloseRq();
					HandleError(QuestProxy.m_List.GetErrorCode());
				}
				else
				{
					// Only a fresh entry, with no pending jump from another scene, checks whether
					// the saved page hierarchy should be reset.
					if (!m_IsReturnedScene)
					{
						CheckResetQuestPageHierarchy();
					}

					// Walks backwards so that removing an entry does not skip the ones not yet
					// visited. Ids whose event is missing from event_chapters are dropped and the
					// result is saved. Example: viewed [A,B,C] with only B still listed becomes
					// [B].
					for (int i = m_ViewedEventIds.Count - 1; i >= 0; --i)
					{
						if (!SVO.event_chapters.Exists(x => x.event_id == m_ViewedEventIds[i]))
						{
							m_ViewedEventIds.Remove(m_ViewedEventIds[i]);
						}
					}
					QuestProxy.Save_ViewedEventIds(m_ViewedEventIds);

					/// クエスト画面を作り直すフラグが立っていたら、飛ぶ
					if (m_NeedQuestPageReload)
					{
						// A reload request skips the character, helper, party and item requests.
						// An E1 selection refreshes its reward list first, and that step later
						// resumes through MoveRecoverModeFromSuspend. Any other selection resumes
						// here directly and closes the overlay.
						if (m_SelectQuestListVO != null && m_SelectQuestListVO.event_type == "E1")
						{
							ModeChange(MODE.QUEST_EVENT_REWARD_LIST_API_INIT);
						}
						else
						{
							MoveRecoverModeFromSuspend();
							SA.m_APILoadingCtrl.CloseRq();
						}
					}
					else
					{
						// The full load path clears this flag. ADVENTURE_FINISH sets it after a
						// scenario-only quest, before the result request sends the page back
						// through the quest list.
						m_IsFinishedOnlyScenarioQuest = false;
						ModeChange(MODE.CHARA_LIST_API_INIT);
					}
				}
			}
			break;
		case MODE.CHARA_LIST_API_INIT:
			{
				m_BaseDebug.Log("CHARA LIST API");

				// The character list request. The LOOP uses the same status-code check as the
				// quest list.
				CharaProxy.List();

				m_RecoverMode = MODE.CHARA_LIST_API_INIT;
				ModeChange(MODE.CHARA_LIST_API_LOOP);
			}
			break;
		case MODE.CHARA_LIST_API_LOOP:
			{
				if (CharaProxy.m_List.m_callback_task_finish == false) break;

				if (CharaProxy.m_List.GetStatusCode() == 1)
				{
					SA.m_APILoadingCtrl.CloseRq();
					HandleError(CharaProxy.m_List.GetErrorCode());
				}
				else
				{
					// Players who have finished the battle tutorial go on to the helper list.
					// Tutorial players skip helpers and are sent to their next tutorial battle, or
					// to the new-player scene if no battle is left.
					if (SVO.user_data.IsFinishedTutorial(TutorialManager.CATEGORY.BATTLE))
					{
						ModeChange(MODE.QUEST_HELPER_API_INIT);
					}
					else
					{
						// The next tutorial battle is the first master entry, in list order, whose
						// tutorial_progress is above the user's current progress. Example: user
						// progress 2 and entries 1, 3, 5 gives 3, and findUnreadIndex becomes
						// true. With no higher entry, progress keeps the user's value and
						// findUnreadIndex stays false.
						bool findUnreadIndex = false;
						int progress = SVO.user_data.tutorial_progress[(int)TutorialManager.CATEGORY.BATTLE];
						List<battle_quest_mast_VO> battleQuestMastVOsFromTutorialProgress = battle_quest_mast_Proxy.Get_battle_quest_VOs_From_tutorial_progress();
						// tutorial_progress決定のためのfor分
						for (int i = 0; i < battleQuestMastVOsFromTutorialProgress.Count; ++i)
						{
							if (battleQuestMastVOsFromTutorialProgress[i].tutorial_progress <= SVO.user_data.tutorial_progress[(int)TutorialManager.CATEGORY.BATTLE]) continue;
							progress = battleQuestMastVOsFromTutorialProgress[i].tutorial_progress;
							findUnreadIndex = true;
							break;
						}
						// Looked up even when nothing higher was found. Its result is used only
						// when findUnreadIndex is true, to set up that battle directly before the
						// party list is fetched.
						battle_quest_mast_VO tutorialBattle = battle_quest_mast_Proxy.Get_battle_quest_VO_From_tutorial_progress(progress);

						if (findUnreadIndex)
						{
							GoAheadDirectlyBattle(tutorialBattle.chapter_id, tutorialBattle.quest_id);
							ModeChange(MODE.PARTY_LIST_API_INIT);
						}
						else
						{
							ModeChange(MODE.GO_TO_SQ_NEW_PLAYER_INIT);
						}
					}
				}
			}
			break;
		case MODE.QUEST_HELPER_API_INIT:
			{
				m_BaseDebug.Log("QUEST HELPER API");

				// Fetches the helper candidates that the helper list shows later. It passes no
				// callbacks, and the LOOP reads the result through QuestProxy.m_Helper.
				QuestProxy.Helper(null, null);

				m_RecoverMode = MODE.QUEST_HELPER_API_INIT;
				ModeChange(MODE.QUEST_HELPER_API_LOOP);
			}
			break;
		case MODE.QUEST_HELPER_API_LOOP:
			{
				if (QuestProxy.m_Helper.m_callback_task_finish == false) break;

				if (QuestProxy.m_Helper.GetStatusCode() == 1)
				{
					SA.m_APILoadingCtrl.CloseRq();
					HandleError(QuestProxy.m_Helper.GetErrorCode());
				}
				else
				{
					ModeChange(MODE.PARTY_LIST_API_INIT);
				}
			}
			break;
		case MODE.PARTY_LIST_API_INIT:
			{
				m_BaseDebug.Log("PARTY LIST API");

				// m_RecoverMode is set before the request here, while the other INIT steps set it
				// after. Either way it names this step while the LOOP polls.
				m_RecoverMode = MODE.PARTY_LIST_API_INIT;
				PartyProxy.List();

				ModeChange(MODE.PARTY_LIST_API_LOOP);
			}
			break;
		case MODE.PARTY_LIST_API_LOOP:
			{
				if (PartyProxy.m_List.m_callback_task_finish == false) break;

				if (PartyProxy.m_List.GetStatusCode() == 1)
				{
					SA.m_APILoadingCtrl.CloseRq();
					HandleError(PartyProxy.m_List.GetErrorCode());
				}
				else
				{
					SA.m_APILoadingCtrl.CloseRq();
					// Tutorial players continue to the party save and set-default requests, which
					// lead to QUEST_START_API_INIT and then battle. Other players take the default
					// party as m_PartyVO and fetch items next.
					if (!SVO.user_data.IsFinishedTutorial(TutorialManager.CATEGORY.BATTLE))
					{
						ModeChange(MODE.QUEST_PARTY_SET_PARTY_API_INIT);
					}
					else
					{
						m_PartyVO = SVO.party_list.default_party;

						// 参照をセット
						m_PartyVO.SetReference();

						// Quest_PageCtrlのリクエスト終了時にコイン更新するために呼ぶ
						ModeChange(MODE.ITEM_LIST_API_INIT);
					}
				}
			}
			break;
		case MODE.ITEM_LIST_API_INIT:
			{
				// m_RecoverMode names this step while the item request runs. On success the
				// category buttons are set up.
				m_RecoverMode = MODE.ITEM_LIST_API_INIT;
				// 試練の封書取得のために呼ぶ
				ItemBoxProxy.List(null);

				ModeChange(MODE.ITEM_LIST_API_LOOP);
			}
			break;
		case MODE.ITEM_LIST_API_LOOP:
			{
				if (ItemBoxProxy.m_List.m_callback_task_finish == false) break;
				if (ItemBoxProxy.m_List.GetStatusCode() == 1)
				{
					HandleError(ItemBoxProxy.m_List.GetErrorCode());
				}
				else
				{
					ModeChange(MODE.QUEST_BUTTON_SET_INIT);
				}
			}
			break;
		case MODE.QUEST_BUTTON_SET_INIT:
			{
				// Starts loading the category button images. QUEST_BUTTON_SET_LOOP waits for
				// isLoadCompleted before any failures are reported.
				m_QuestCategoryButtonListCtrl.SetButtonImage();
				ModeChange(MODE.QUEST_BUTTON_SET_LOOP);
			}
			break;
		case MODE.QUEST_BUTTON_SET_LOOP:
			{
				if (m_QuestCategoryButtonListCtrl.isLoadCompleted == false) break;
				ModeChange(MODE.QUEST_BUTTON_SET_ERROR_DIALOG_CHECK_LIST);
			}
			break;
		case MODE.QUEST_BUTTON_SET_ERROR_DIALOG_CHECK_LIST:
			{
				// Failed banner URLs are reported one dialog at a time. OPEN removes the first URL
				// and shows it, the empty LOOP waits, and the dialog's close callback returns here
				// to check the next. With two failed URLs the cycle runs twice before COM_UI_INIT.
				if (m_QuestCategoryButtonListCtrl.ErrorUrlList.Count > 0)
				{
					ModeChange(MODE.QUEST_BUTTON_SET_ERROR_DIALOG_OPEN);
				}
				else
				{
					ModeChange(MODE.COM_UI_INIT);
				}
			}
			break;
		case MODE.QUEST_BUTTON_SET_ERROR_DIALOG_OPEN:
			{
				// The URL is removed before the dialog opens, so the CHECK_LIST step reached from
				// the callback sees one fewer entry.
				var url = m_QuestCategoryButtonListCtrl.ErrorUrlList[0];
				m_QuestCategoryButtonListCtrl.ErrorUrlList.RemoveAt(0);
				SA.m_APIErrorDialogCtrl.OpenBannerLoadErrorDialog(() =>
					{
						ModeChange(MODE.QUEST_BUTTON_SET_ERROR_DIALOG_CHECK_LIST);
					}, url);
				ModeChange(MODE.QUEST_BUTTON_SET_ERROR_DIALOG_LOOP);
			}
			break;
		// Stays here until the error dialog's close callback changes the mode.
		case MODE.QUEST_BUTTON_SET_ERROR_DIALOG_LOOP:
			{
			}
			break;
		case MODE.COM_UI_INIT:
			{
				m_BaseDebug.Log("共通UI");

				// Created only when missing, so a repeated pass through COM_UI_INIT keeps the
				// existing background object.
				if (m_BgGameObject == null)
				{
					m_BgGameObject = Instantiate(Resources.Load("CommonUI/CommonBGPrefab")) as GameObject;
					m_BgGameObject.transform.SetParent(m_BGLayer, false);
				}

				// Loaded asynchronously. COM_UI_LOOP waits until m_QuestInfoDialogCtrl is
				// assigned. The dialog starts hidden, and its close handler only calls CloseRq on
				// itself.
				ResourceUtil.LoadUIPrefab("QuestInfo/QuestInfoDialogPrefab", (prefab) =>
					{
						m_QuestInfoDialogCtrl = PrefabHolder.InstantiatePrefabTo<QuestInfoDialogCtrl>(prefab, m_DialogLayer);
						m_QuestInfoDialogCtrl.Init(null, () =>
							{
								m_QuestInfoDialogCtrl.CloseRq();
							});
						m_QuestInfoDialogCtrl.gameObject.SetActive(false);
					});

				// RadioChat初期化
				RadioChatCtrl.Create(m_RadioChatRoot, OnRecieveRadioChatMessage);

				m_QuestBoostRecoverDialogCtrl.gameObject.SetActive(false);

				// The header is shown and reparented under this page's header layer, with its
				// menu, return and add-coin buttons bound to this page.
				SA.m_HeaderCtrl.SetActiveUiObject(true);
				SA.m_HeaderCtrl.SetActiveBgObject(true);
				SA.m_HeaderCtrl.SetActiveCommonObject(true);
				SA.m_HeaderCtrl.Init(true, true);
				SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("QUEST_TITLE"));
				// Every header callback returns early while ClickLock is set, so a header button
				// cannot start a new action while a transition or request holds the lock.
				SA.m_HeaderCtrl.SetCallbackMenuButton(() =>
					{
						if (ClickLock)
						{
							return;
						}
						SA.m_SoundManagerCtrl.PlayCommonSE(5);
						SA.m_CommonMenuCtrl.OpenRq();
					});
				SA.m_HeaderCtrl.SetCallbackReturnButton(() =>
					{
						if (ClickLock)
						{
							return;
						}
						SA.m_SoundManagerCtrl.PlayCommonSE(1);
						OnReturnButtonClickCallback();
					});
				SA.m_HeaderCtrl.SetCallbackAddGoidCoinButton(() =>
					{
						if (ClickLock)
						{
							return;
						}
						ModeChange(MODE.IAP_DIALOG_OPEN_INIT);
					});
				SA.m_HeaderCtrl.SetParent(m_HeaderLayer);


				// Category button indices 0 to 3 are bound to the normal, special, event and co-op
				// handlers. The co-op button's availability comes from the open window set by the
				// quest list callback.
				m_QuestCategoryButtonListCtrl.SetCallbackCategoryButton(0, OnNormalCategoryButtonCallback);
				m_QuestCategoryButtonListCtrl.SetCallbackCategoryButton(1, OnSpecialCategoryButtonCallback);
				m_QuestCategoryButtonListCtrl.SetCallbackCategoryButton(2, OnEventCategoryButtonCallback);
				m_QuestCategoryButtonListCtrl.SetCallbackCategoryButton(3, OnCoopCategoryButtonCallback);
				m_QuestCategoryButtonListCtrl.CheckActiveCoopCategoryButton(m_OpenCoopCheckCtrl.CanPlayCoopQuest);


				// A stored difficulty of NONE falls back to normal. CLOSE_LOOP resets the stored
				// value except when leaving for battle, so coming back from a battle keeps the
				// last difficulty.
				if (SVO.m_QuestDifficulty == OutGameConst.QUEST_DIFFICULTY_NONE)
				{
					m_CurrentDifficulty = OutGameConst.QUEST_DIFFICULTY_NORMAL;
				}
				else
				{
					m_CurrentDifficulty = SVO.m_QuestDifficulty;
				}

				// The quest list gets the footer's bottom offset, its callbacks and its difficulty
				// buttons. It stays hidden, like the party, helper and radio chat views, until a
				// later mode opens it.
				m_QuestListCtrl.Init(m_QuestEventFooterMenuCtrl.ChapterListBottomOffset);
				m_QuestListCtrl.SetOnStartButtonClickCallback(OnStartButtonClickCallback);
				m_QuestListCtrl.SetSwitchDifficultyButtonCallback(OnEventDifficultyButton);
				m_QuestListCtrl.SetDifficultyButtons();
				m_QuestListCtrl.SwitchDifficultyView(m_CurrentDifficulty);

				m_QuestListCtrl.gameObject.SetActive(false);
				m_QuestPartyGroupCtrl.gameObject.SetActive(false);
				m_QuestHelperListCtrl.gameObject.SetActive(false);
				m_RadioChatRoot.gameObject.SetActive(false);

				// The event background is initialised and then asked to close at once. COM_UI_LOOP
				// waits for IsClose, so later OpenRq calls start from a settled closed state.
				m_QuestEventBGCtrl.Init();
				m_QuestEventBGCtrl.CloseRq();
				m_QuestEventCommonInfoCtrl.Init();
				m_QuestEventCommonMenuCtrl.Init();
				m_QuestEventFooterMenuCtrl.Init();
				m_QuestEventFooterMenuCtrl.SetRewardListButtonCallback(OnEventRewardListButtonCallback);
				m_QuestEventFooterMenuCtrl.SetBossQuestButtonCallback(OnBossQuestListButtonCallback);

				m_QuestEventRewardListCtrl.gameObject.SetActive(false);

				// Clear marks on the normal category are computed separately for normal and
				// challenge difficulty.
				m_QuestCategoryButtonListCtrl.SetClearMarkWithNormal(IsAllClearedNormalQuest(OutGameConst.QUEST_DIFFICULTY_NORMAL), IsAllClearedNormalQuest(OutGameConst.QUEST_DIFFICULTY_CHALLENGE));
				// The sortable character list and the sort dialog are loaded only when co-op or
				// the continual battle room event is open. Both are instantiated asynchronously
				// and left hidden. The list is sorted once on creation, and the dialog is given
				// the list instance so its decisions apply to it.
				if (m_OpenCoopCheckCtrl.CanPlayCoopQuest
				    || SVO.IsOpenedContinualBattleRoomEvent()
				)
				{
					CharaProxy.LoadCharaSortVO(SortableCharaListType.COOP);
					ResourceUtil.LoadUIPrefab("CommonUI/SortAbleCharaListPrefab", (obj) =>
						{
							m_SortableCharaListCtrl = PrefabHolder.InstantiatePrefabTo<SortableCharaListCtrl>(obj, m_SortableCharaListTransform);


							m_SortableCharaListCtrl.Init(
								SortableCharaListType.COOP,
								null, null,
								OnSortDialogOpenButtonCallback,
								OnCharaIconOfCharaListClickCallback, null);

							m_SortableCharaListCtrl.AscendingSwitchButton.SetOnPointerClickCallback(() => { OnSwicthSortOrderButtonCallback(PlayerPrefsKey.SortOrder.ASC); }, null);
							m_SortableCharaListCtrl.DescendingSwitchButton.SetOnPointerClickCallback(() => { OnSwicthSortOrderButtonCallback(PlayerPrefsKey.SortOrder.DESC); }, null);

							m_SortableCharaListCtrl.Sort();
							m_SortableCharaListCtrl.gameObject.SetActive(false);
						});

					ResourceUtil.LoadUIPrefab("CommonUI/CharaSortDialogPrefab", (obj) =>
						{
							m_CharaSortDialogCtrl = PrefabHolder.InstantiatePrefabTo<CharaSortDialogCtrl>(obj, m_DialogLayer);

							m_CharaSortDialogCtrl.Init(
								OnSortDialogReturnButtonCallback,
								OnSortDialogDecesionButtonCallback,
								m_SortableCharaListCtrl);

							m_CharaSortDialogCtrl.gameObject.SetActive(false);
						});
				}
				ModeChange(MODE.COM_UI_LOOP);
			}
			break;
		case MODE.COM_UI_LOOP:
			{
				// Waits for the asynchronously created background and info dialog. The quest BGM
				// is started when a different track is playing, and this check repeats on each
				// frame spent here.
				if (m_BgGameObject == null) break;
				if (m_QuestInfoDialogCtrl == null) break;

				if (!SA.m_SoundManagerCtrl.IsPlayBGMbyName(QUEST_BGM_NAME))
				{
					SA.m_SoundManagerCtrl.PlayBGM(QUEST_BGM_NAME);
				}

				if (!m_QuestEventBGCtrl.IsClose()) break;

				// The character list and sort dialog are waited for only when co-op is playable.
				// When only the continual battle room event caused them to load, this step does
				// not wait for them.
				if (m_OpenCoopCheckCtrl.CanPlayCoopQuest)
				{
					if (m_SortableCharaListCtrl == null) break;
					if (m_CharaSortDialogCtrl == null) break;
				}

				// Players allowed past part one build the part list first. Others go straight to
				// the chapter list.
				if (CanMoveToNormalQuestPartOneOrLater)
				{
					ModeChange(MODE.QUEST_PART_LIST_UI_INIT);
				}
				else
				{
					ModeChange(MODE.QUEST_CHAPTER_LIST_UI_INIT);
				}
			}
			break;
		case MODE.QUEST_PART_LIST_UI_INIT:
			{
				// The part list is activated so its web images load, and it is hidden again once
				// they finish. It is shown properly later by QUEST_PART_LIST_OPEN_INIT.
				m_QuestPartListCtrl.gameObject.SetActive(true);
				m_QuestPartListCtrl.Init();
				m_QuestPartListCtrl.SetOnPartClickCallback(OnPartClickCallback);
				ModeChange(MODE.QUEST_PART_LIST_UI_LOOP);
			}
			break;
		case MODE.QUEST_PART_LIST_UI_LOOP:
			{
				if (!m_QuestPartListCtrl.m_IsLoadCompletedWebImage) break;
				m_QuestPartListCtrl.gameObject.SetActive(false);
				ModeChange(MODE.QUEST_PART_LIST_UI_ERROR_DIALOG_CHECK_LIST);
			}
			break;
		case MODE.QUEST_PART_LIST_UI_ERROR_DIALOG_CHECK_LIST:
			{
				// Same one-dialog-at-a-time banner error cycle as the category buttons, here for
				// the part list's images.
				if (m_QuestPartListCtrl.ErrorUrlList.Count > 0)
				{
					ModeChange(MODE.QUEST_PART_LIST_UI_ERROR_DIALOG_OPEN);
				}
				else
				{
					ModeChange(MODE.QUEST_CHAPTER_LIST_UI_INIT);
				}
			}
			break;
		case MODE.QUEST_PART_LIST_UI_ERROR_DIALOG_OPEN:
			{
				var url = m_QuestPartListCtrl.ErrorUrlList[0];
				m_QuestPartListCtrl.ErrorUrlList.RemoveAt(0);
				SA.m_APIErrorDialogCtrl.OpenBannerLoadErrorDialog(() =>
					{
						ModeChange(MODE.QUEST_PART_LIST_UI_ERROR_DIALOG_CHECK_LIST);
					}, url);
				ModeChange(MODE.QUEST_PART_LIST_UI_ERROR_DIALOG_LOOP);
			}
			break;
		case MODE.QUEST_PART_LIST_UI_ERROR_DIALOG_LOOP:
			{
			}
			break;
		case MODE.QUEST_CHAPTER_LIST_UI_INIT:
			{
				// The chapter list is initialised with its chapter and reset-button callbacks. Its
				// LOOP waits for the web images.
				m_QuestChapterListCtrl.Init();
				m_QuestChapterListCtrl.SetOnChapterClickCallback(OnChapterClickCallback);
				m_QuestChapterListCtrl.SetOnResetButtonClickCallback(OnResetButtonClickCallback);
				ModeChange(MODE.QUEST_CHAPTER_LIST_UI_LOOP);
			}
			break;
		case MODE.QUEST_CHAPTER_LIST_UI_LOOP:
			{
				// The load flag is cleared after it is used, so a later Init makes the page wait
				// for new images instead of passing at once. The list stays hidden until an OPEN
				// step shows it.
				if (!m_QuestChapterListCtrl.m_IsLoadCompletedWebImage) break;
				m_QuestChapterListCtrl.m_IsLoadCompletedWebImage = false;
				m_QuestChapterListCtrl.gameObject.SetActive(false);
				m_InitializedUI = true;
				ModeChange(MODE.QUEST_CHAPTER_UI_ERROR_DIALOG_CHECK_LIST);
			}
			break;
		case MODE.QUEST_CHAPTER_UI_ERROR_DIALOG_CHECK_LIST:
			{
				// Same banner error cycle for the chapter list. After the last URL the page moves
				// on to the jump check.
				if (m_QuestChapterListCtrl.ErrorUrlList.Count > 0)
				{
					ModeChange(MODE.QUEST_CHAPTER_UI_ERROR_DIALOG_OPEN);
				}
				else
				{
					ModeChange(MODE.QUEST_JUMP_CHECK_INIT);
				}
			}
			break;
		case MODE.QUEST_CHAPTER_UI_ERROR_DIALOG_OPEN:
			{
				var url = m_QuestChapterListCtrl.ErrorUrlList[0];
				m_QuestChapterListCtrl.ErrorUrlList.RemoveAt(0);
				SA.m_APIErrorDialogCtrl.OpenBannerLoadErrorDialog(() =>
					{
						ModeChange(MODE.QUEST_CHAPTER_UI_ERROR_DIALOG_CHECK_LIST);
					}, url);
				ModeChange(MODE.QUEST_CHAPTER_UI_ERROR_DIALOG_LOOP);
			}
			break;
		case MODE.QUEST_CHAPTER_UI_ERROR_DIALOG_LOOP:
			{
			}
			break;
		case MODE.QUEST_JUMP_CHECK_INIT:
			{
				// Decides where the page opens. A pending jump state from another scene restores
				// the stored chapter and quest. Otherwise, a one-time request in
				// SVO.m_JumpInfoToScene is merged into the info from LoadJumpQuestInfo. With no
				// info at all, the stored category and part are used.
				SA.m_ChangeViewLoadingCtrl.CloseRq();
				SA.m_HeaderCtrl.OpenRq();

				m_QuestChapterListCtrl.gameObject.SetActive(true);
				m_QuestListCtrl.gameObject.SetActive(false);

				m_JumpQuestInfo = LoadJumpQuestInfo();
				if (SVO.QuestJumpState != OutGameConst.JUMP_STATE_NONE)
				{
					// The saved jump info is discarded, because the pending jump state restores
					// the selection from SVO instead.
					m_JumpQuestInfo = null;

					m_SelectChapterCategoryId = (int)SVO.m_SelectChapterCategoryId;

					// Category 0 restores a normal chapter from the stored chapter number and
					// difficulty. Any other category tries the stored special or event chapter.
					if (m_SelectChapterCategoryId == 0)
					{
						CheckJumpNormalQuest(SVO.m_SelectChapterNo, SVO.m_QuestDifficulty);

						m_SelectQuestVO = SVO.m_SelectQuestVO;
						m_SelectChapterType = "N";
					}
					else
					{
						// When CheckJumpSpecialQuest rejects the stored special chapter, the whole
						// selection is reset to the normal category, part 0, with no return mode,
						// and the page opens without a jump.
						if (CheckJumpSpecialQuest(SVO.m_SelectQuestListVO.chapter_id))
						{
							m_SelectQuestVO = SVO.m_SelectQuestVO;
							m_SelectChapterType = "S";
						}
						else
						{
							m_SelectQuestVO = null;
							m_SelectQuestListVO = null;
							m_SelectChapterType = "N";
							m_SelectChapterCategoryId = 0;
							m_SelectPartNo = 0;
							m_ReturnButtonMode = 0;
							ModeChange(MODE.QUEST_JUMP_CHECK_LOOP);
							return;
						}

						// An E1 event refreshes its reward list first. The reward LOOP still sees
						// the pending jump state and then calls MoveRecoverModeFromOtherScene
						// itself.
						if (m_SelectQuestListVO.IsEvent())
						{
							SetupEventCommonUI();
							if (m_SelectQuestListVO.event_type == "E1")
							{
								ModeChange(MODE.QUEST_EVENT_REWARD_LIST_API_INIT);
								break;
							}
						}
					}

					MoveRecoverModeFromOtherScene();
				}
				else
				{
					// Starts true and becomes false only when a special-chapter request is matched
					// to an event below. Later it decides whether the event title and the E1/E6
					// routing run.
					bool notFoundEvent = true;
					if (SVO.m_JumpInfoToScene != null)
					{
						if (m_JumpQuestInfo == null)
						{
							m_JumpQuestInfo = new Dictionary<string, object>();
						}

						// chapter_id, chapter_type and difficulty are copied from the request,
						// overwriting any loaded values. part_no defaults to 0 when the request
						// has none.
						m_JumpQuestInfo["chapter_id"] = SVO.m_JumpInfoToScene["chapter_id"];
						m_JumpQuestInfo["chapter_type"] = SVO.m_JumpInfoToScene["chapter_type"];
						m_JumpQuestInfo["difficulty"] = SVO.m_JumpInfoToScene["difficulty"];

						if (SVO.m_JumpInfoToScene.ContainsKey("part_no"))
						{
							m_JumpQuestInfo["part_no"] = SVO.m_JumpInfoToScene["part_no"];
						}
						else
						{
							m_JumpQuestInfo["part_no"] = 0;
						}

						var chapterType = DictionaryUtil.GetString(m_JumpQuestInfo, "chapter_type");
						// For a special chapter, the first event whose quest lists contain the
						// chapter id supplies event_id and switches the category to EVENT.
						// Example: chapter id X found in event E stores event_id E and stops the
						// search.
						if (chapterType == "S")
						{
							for (int i = 0; i < SVO.event_chapters.Count; i++)
							{
								if (SVO.event_chapters[i].IsExistQuestListByChapterId(DictionaryUtil.GetString(m_JumpQuestInfo, "chapter_id")))
								{
									// 合致するイベント章に検索イベントIDをセットする
									m_JumpQuestInfo["event_id"] = SVO.event_chapters[i].event_id;
									m_SelectChapterCategoryId = (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.EVENT;
									notFoundEvent = false;
									break;
								}
							}

							// 消さないとジャンプ演出判定がはいってややこしくなるため空文字に。
							if (notFoundEvent && !string.IsNullOrEmpty(DictionaryUtil.GetString(m_JumpQuestInfo, "event_id")))
							{
								m_JumpQuestInfo["event_id"] = string.Empty;
							}
						}

						// The request is cleared and released here so a later pass through the
						// jump check cannot apply it again.
						SVO.m_JumpInfoToScene.Clear();
						SVO.m_JumpInfoToScene = null;
					}

					// With no jump info from any source, the stored category and part are restored
					// and QUEST_JUMP_CHECK_LOOP picks the view.
					if (m_JumpQuestInfo == null)
					{
						m_SelectChapterCategoryId = (int)SVO.m_SelectChapterCategoryId;
						m_SelectPartNo = SVO.m_SelectQuestPartNo;
						ModeChange(MODE.QUEST_JUMP_CHECK_LOOP);
						break;
					}

					// The values are read into locals and m_JumpQuestInfo is cleared, so the jump
					// is applied once. The return mode starts at 0 and the selected chapter type
					// follows the request.
					var chapterType_ = DictionaryUtil.GetString(m_JumpQuestInfo, "chapter_type");
					var chapterId_ = DictionaryUtil.GetString(m_JumpQuestInfo, "chapter_id");
					var difficulty = DictionaryUtil.GetInt(m_JumpQuestInfo, "difficulty");
					var jumpEventId = DictionaryUtil.GetString(m_JumpQuestInfo, "event_id");
					m_JumpQuestInfo = null;

					m_ReturnButtonMode = 0;
					m_SelectChapterType = chapterType_;

					// Normal chapters: an empty chapter id with difficulty 0 or less is the
					// generic entry point. It opens the part list, or the chapter list at part 1
					// when parts are locked. A chapter id that CheckJumpNormalQuest accepts skips
					// straight to that quest list.
					if (chapterType_ == "N")
					{
						// マイページのバナーから遷移
						if (StringExtension.IsNullOrNullStringOrEmpty(chapterId_) && difficulty <= 0)
						{
							m_BaseDebug.Log("<color=red> マイページのバナーから遷移 </color>");
							if (CanMoveToNormalQuestPartOneOrLater)
							{
								m_SelectPartNo = 0;
								ModeChange(MODE.QUEST_PART_LIST_OPEN_INIT);
							}
							else
							{
								m_SelectPartNo = 1;
								ModeChange(MODE.QUEST_CHAPTER_LIST_OPEN_INIT);
							}
							break;
						}
						else if (!StringExtension.IsNullOrNullStringOrEmpty(chapterId_))
						{
							if (CheckJumpNormalQuest(chapterId_, difficulty))
							{
								m_ReturnButtonMode = RETURN_BUTTON_MODE_CHAPTER_LIST;

								SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("QUEST_STORY_SELECT"));
								ModeChange(MODE.QUEST_SKIP_TO_LIST_WAIT);
								break;
							}
						}

						// Reached when the chapter id was given but rejected, or when it was empty
						// with a positive difficulty. The stored category and part are used
						// instead.
						m_SelectChapterCategoryId = (int)SVO.m_SelectChapterCategoryId;
						m_SelectPartNo = SVO.m_SelectQuestPartNo;
						ModeChange(MODE.QUEST_JUMP_CHECK_LOOP);
					}
					else if (chapterType_ == "S")
					{
						// An accepted special chapter leaves m_SelectQuestListVO as the chapter
						// being jumped to, and the branch below reads its event type.
						if (CheckJumpSpecialQuest(chapterId_))
						{
							// event_typeが共闘だった場合の処理
							if (m_SelectQuestListVO.event_type == "U")
							{
								// When co-op is closed, the jump falls back to the normal
								// category. When it is open, the co-op list is shown. Without a
								// chosen co-op character the character list opens. With one,
								// Photon connects and then resumes at QUEST_SKIP_TO_LIST_WAIT.
								if (!m_OpenCoopCheckCtrl.CanPlayCoopQuest)
								{
									m_SelectPartNo = 0;
									m_SelectChapterCategoryId = (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.NORMAL;
									m_SelectChapterType = "N";
									ModeChange(MODE.QUEST_JUMP_CHECK_LOOP);
									break;
								}
								else
								{
									SVO.battle_quest_list_type = m_SelectQuestListVO.event_type;
									m_SelectChapterCategoryId = (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.COOP;
									m_ReturnButtonMode = 6;
									m_QuestChapterListCtrl.UpdateListWithCoop();
									SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("COOP_TITLE"));
									if (SVO.battle_coop_chara == null)
									{
										ModeChange(MODE.CHARA_LIST_OPEN_INIT);
									}
									else
									{
										ModeChange(MODE.PHOTON_CONNECT_INIT);
										m_PhotonAfterMode = MODE.QUEST_SKIP_TO_LIST_WAIT;
									}
									break;
								}
							}

							// Every event type except "S" gets the event header, background and
							// info UI set up.
							if (m_SelectQuestListVO.event_type != "S")
							{
								// イベント
								SetupEventCommonUI();
							}

							// E1, E2 and E6 return to the event chapter list and continue below.
							// Any other type returns to the chapter list and skips straight to its
							// quest list.
							if (m_SelectQuestListVO.event_type == "E1" ||
							    m_SelectQuestListVO.event_type == "E2" ||
							    m_SelectQuestListVO.event_type == "E6")
							{
								m_ReturnButtonMode = RETURN_BUTTON_MODE_EVENT_CHAPTER_LIST;
							}
							else
							{
								m_ReturnButtonMode = RETURN_BUTTON_MODE_CHAPTER_LIST;

								SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("QUEST_EVENT_SELECT"));
								ModeChange(MODE.QUEST_SKIP_TO_LIST_WAIT);
								break;
							}

							// notFoundEvent is false when a scene request matched this chapter to
							// an event, and the page then goes to QUEST_JUMP_CHECK_LOOP. Otherwise
							// the event title is set and the event type picks the route.
							if (notFoundEvent)
							{
								SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("QUEST_EVENT_SELECT"));
								if (m_SelectQuestListVO.event_type == "E1")
								{
									// For E1, the first free quest of the requested difficulty
									// decides whether the boss quest view opens. The checks cover
									// a missing difficulty key, an empty list and a null first
									// entry. m_RewardAPItoQuestList makes the reward LOOP continue
									// to the quest list.
									if (m_SelectQuestListVO.free_quest.ContainsKey(difficulty) &&
									    m_SelectQuestListVO.free_quest[difficulty].Count > 0 &&
									    m_SelectQuestListVO.free_quest[difficulty][0] != null)
									{
										m_OpenEventBossQuest = m_SelectQuestListVO.free_quest[difficulty][0].IsFreeBossQuest();
									}
									m_RewardAPItoQuestList = true;
									ModeChange(MODE.QUEST_EVENT_REWARD_LIST_API_INIT);
									break;
								}

								else if (m_SelectQuestListVO.event_type == "E6")
								{
									// E6 fetches its continual battle status first and then enters
									// m_ChangeModeFromSortieHistoryFinished, which starts as the
									// quest list. It becomes the chapter list when every quest is
									// cleared and this event's all-clear dialog was not viewed, or
									// when the event unlocks its continual battle room chapter.
									m_ChangeModeFromSortieHistoryFinished = MODE.QUEST_SKIP_TO_LIST_WAIT;
									var eventChapterListVO__ = SVO.event_chapters.Find(x => x.event_id == m_SelectQuestListVO.event_id);

									// The viewed all-clear events are kept in PlayerPrefs as
									// comma-separated ids. The event counts as not viewed when the
									// string is empty or does not contain its id.
									var cViewedAllClearDialog = PlayerPrefs.GetString(OutGameConst.key_ViewContinualBattleRoomAllClearDialog, string.Empty);
									var cViewedAllClearDialogEventIds = cViewedAllClearDialog.Split(',');
									if (StringExtension.IsNullOrNullStringOrEmpty(cViewedAllClearDialog)
									    || !cViewedAllClearDialogEventIds.Contains(m_SelectQuestListVO.event_id)
									)
									{
										if (eventChapterListVO__ != null && eventChapterListVO__.IsAllQuestClear())
										{
											m_ChangeModeFromSortieHistoryFinished = MODE.QUEST_CHAPTER_LIST_OPEN_INIT;
										}
									}

									// A missing event entry leaves the target as computed above.
									// An unlocking entry also marks the chapter list so the unlock
									// animation plays when the list opens.
									if (eventChapterListVO__ != null)
									{
										if (eventChapterListVO__.is_unlock_continual_battle_room_chapter)
										{
											m_QuestChapterListCtrl.IsUnlockChapter = true;
											// 連戦個室特化型チェックで書き込まれたら、編成に行くようにする
											m_ChangeModeFromSortieHistoryFinished = MODE.QUEST_CHAPTER_LIST_OPEN_INIT;
										}
									}

									ModeChange(MODE.SORTIE_HISTORY_API_INIT);
									break;
								}
								else
								{
									ModeChange(MODE.QUEST_SKIP_TO_LIST_WAIT);
								}
							}
							else
							{
								ModeChange(MODE.QUEST_JUMP_CHECK_LOOP);
							}
						}
						else
						{
							// No accepted special chapter, so the event named by event_id is used
							// instead. Co-op events follow the same open-or-closed rule as above
							// and take the event's first chapter as the selection.
							var eventChapterListVO = SVO.event_chapters.Find(x => x.event_id == jumpEventId);
							if (eventChapterListVO != null)
							{
								if (eventChapterListVO.event_type == "U")
								{
									if (!m_OpenCoopCheckCtrl.CanPlayCoopQuest)
									{
										m_SelectPartNo = 0;
										m_SelectChapterCategoryId = (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.NORMAL;
										m_SelectChapterType = "N";
										ModeChange(MODE.QUEST_JUMP_CHECK_LOOP);
										break;
									}
									else
									{
										SVO.battle_quest_list_type = eventChapterListVO.event_type;
										m_SelectChapterCategoryId = (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.COOP;
										m_SelectQuestListVO = eventChapterListVO.chapter[0];
										m_ReturnButtonMode = 6;
										m_QuestChapterListCtrl.UpdateListWithCoop();

										SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("COOP_TITLE"));
										if (SVO.battle_coop_chara == null)
										{
											ModeChange(MODE.CHARA_LIST_OPEN_INIT);
										}
										else
										{
											ModeChange(MODE.PHOTON_CONNECT_INIT);
											m_PhotonAfterMode = MODE.QUEST_SKIP_TO_LIST_WAIT;
										}
										break;
									}
								}

								// The event's first chapter becomes the selected chapter list, and
								// its event type becomes the battle quest list type.
								m_SelectQuestListVO = eventChapterListVO.chapter[0];

								SVO.battle_quest_list_type = m_SelectQuestListVO.event_type;
								m_SelectChapterCategoryId = (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.EVENT;
								SetupEventCommonUI();

								// An E1, E2 or E6 request without a chapter id opens the event's
								// chapter collection. E1 goes through the reward request and the
								// others go directly.
								if (eventChapterListVO.event_type == "E1" || eventChapterListVO.event_type == "E2" || eventChapterListVO.event_type == "E6")
								{
									if (string.IsNullOrEmpty(chapterId_))
									{
										m_QuestChapterListCtrl.SetListVO(m_SelectQuestListVO);

										if (m_SelectQuestListVO.event_type == "E1")
										{
											m_ReturnButtonMode = RETURN_BUTTON_MODE_EVENT_CHAPTER_LIST;
											ModeChange(MODE.QUEST_EVENT_REWARD_LIST_API_INIT);
											break;
										}
										else
										{
											m_ReturnButtonMode = RETURN_BUTTON_MODE_CHAPTER_LIST;
											ModeChange(MODE.QUEST_CHAPTER_LIST_COLLECTION_INIT);
											break;
										}
									}
								}
								// Otherwise the return button goes back to the event chapter list.
								// E1 goes through the reward request with m_RewardAPItoQuestList
								// set, so it ends on the quest list, and other types go straight
								// there.
								m_ReturnButtonMode = RETURN_BUTTON_MODE_EVENT_CHAPTER_LIST;
								SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("QUEST_EVENT_SELECT"));
								if (eventChapterListVO.event_type == "E1")
								{
									m_RewardAPItoQuestList = true;
									ModeChange(MODE.QUEST_EVENT_REWARD_LIST_API_INIT);
								}
								else
								{
									ModeChange(MODE.QUEST_SKIP_TO_LIST_WAIT);
								}
							}
							else
							{
								// An event id not found in event_chapters falls back to the stored
								// category and part.
								m_SelectChapterCategoryId = (int)SVO.m_SelectChapterCategoryId;
								m_SelectPartNo = SVO.m_SelectQuestPartNo;
								ModeChange(MODE.QUEST_JUMP_CHECK_LOOP);
							}
						}
					}
					else
					{
						// Any chapter type other than "N" or "S" falls back to the stored category
						// and part.
						m_SelectChapterCategoryId = (int)SVO.m_SelectChapterCategoryId;
						m_SelectPartNo = SVO.m_SelectQuestPartNo;
						ModeChange(MODE.QUEST_JUMP_CHECK_LOOP);
					}
				}
			}
			break;
		// Routing when no direct quest target was set. An E1 selection refreshes its rewards, and
		// an E6 selection fetches its status and then opens the chapter list. Otherwise the normal
		// category at part 0 opens the part list. Example: normal, part 0, parts unlocked opens
		// the part list, while part 2 opens its chapter list.
		case MODE.QUEST_JUMP_CHECK_LOOP:
			{
				if (m_SelectQuestListVO != null && m_SelectQuestListVO.event_type == "E1")
				{
					ModeChange(MODE.QUEST_EVENT_REWARD_LIST_API_INIT);
				}
				else if (m_SelectQuestListVO != null && m_SelectQuestListVO.event_type == "E6")
				{
					m_ChangeModeFromSortieHistoryFinished = MODE.QUEST_CHAPTER_LIST_OPEN_INIT;
					ModeChange(MODE.SORTIE_HISTORY_API_INIT);
				}
				else
				{
					// When parts beyond one are locked, part 1 is forced whatever was stored,
					// since no part list can be shown.
					if (CanMoveToNormalQuestPartOneOrLater)
					{
						if (m_SelectChapterCategoryId == (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.NORMAL)
						{
							if (m_SelectPartNo == 0)
							{
								ModeChange(MODE.QUEST_PART_LIST_OPEN_INIT);
							}
							else
							{
								ModeChange(MODE.QUEST_CHAPTER_LIST_OPEN_INIT);
							}
						}
						else
						{
							ModeChange(MODE.QUEST_CHAPTER_LIST_OPEN_INIT);
						}
					}
					else
					{
						m_SelectPartNo = 1;
						ModeChange(MODE.QUEST_CHAPTER_LIST_OPEN_INIT);
					}
				}
			}
			break;
		// Opens the part list with its header title and the category buttons. The return mode and
		// selected part reset to 0, and the slide timer restarts at 0.
		case MODE.QUEST_PART_LIST_OPEN_INIT:
			{
				m_BaseDebug.Log("部リストオープン");

				SA.m_ChangeViewLoadingCtrl.CloseRq();

				SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("QUEST_PART_SELECT"));

				SwitchChapterButton();

				m_QuestChapterListCtrl.gameObject.SetActive(false);
				m_QuestListCtrl.gameObject.SetActive(false);
				m_QuestPartListCtrl.gameObject.SetActive(true);

				m_ReturnButtonMode = 0;
				m_SelectPartNo = 0;

				m_CurrentTime = 0;
				m_QuestPartListCtrl.OpenRq();
				m_IsRightSlide = false;
				m_QuestCategoryButtonListCtrl.OpenRq();
				ModeChange(MODE.QUEST_PART_LIST_OPEN_LOOP);
			}
			break;
		case MODE.QUEST_PART_LIST_OPEN_LOOP:
			{
				// SetTime receives the elapsed time before it is advanced, so the first frame
				// shows time 0. Time.smoothDeltaTime is Unity's smoothed frame time, which keeps
				// the slide steady across frame spikes.
				m_QuestPartListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;

				if (!m_QuestPartListCtrl.IsOpen()) break;
				if (!m_QuestPartListCtrl.IsCompleteSlide()) break;

				ModeChange(MODE.CLICK_INIT);
			}
			break;
		case MODE.QUEST_PART_LIST_CLOSE_INIT:
			{
				m_BaseDebug.Log("部リストクローズ");

				m_QuestPartListCtrl.gameObject.SetActive(true);
				m_QuestPartListCtrl.CloseRq();

				m_CurrentTime = 0;
				// Closing the part list also closes the category buttons when co-op is the
				// selected category.
				if (m_SelectChapterCategoryId == (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.COOP)
				{
					m_QuestCategoryButtonListCtrl.CloseRq();
				}
				ModeChange(MODE.QUEST_PART_LIST_CLOSE_LOOP);
			}
			break;
		case MODE.QUEST_PART_LIST_CLOSE_LOOP:
			{
				m_QuestPartListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;

				// break and return have the same effect here, because nothing follows the switch.
				// The part list is hidden only after both the close and the slide finish.
				if (!m_QuestPartListCtrl.IsClose())
				{
					break;
				}
				if (!m_QuestPartListCtrl.IsCompleteSlide())
				{
					return;
				}

				m_QuestPartListCtrl.gameObject.SetActive(false);

				// Part 0 means no part was chosen, so the chapter change path runs. A chosen part
				// opens its chapter list.
				if (m_SelectPartNo == 0)
				{
					ModeChange(MODE.QUEST_CHAPTER_CHANGE_INIT);
				}
				else
				{
					ModeChange(MODE.QUEST_CHAPTER_LIST_OPEN_INIT);
				}
			}
			break;
		// Shows the chapter list and picks its return mode, then moves to
		// QUEST_CHAPTER_LIST_COLLECTION_INIT, or to sortie history first for E6. In SELECTED mode,
		// which is reached from the boss play button, an E1, E2 or E6 selection leaves early
		// toward the collection.
		case MODE.QUEST_CHAPTER_LIST_OPEN_INIT:
			{
				m_BaseDebug.Log("章リストオープン");
				m_BaseDebug.Log(m_QuestChapterListCtrl.ListMode);
				m_BaseDebug.Log(m_SelectChapterCategoryId);

				SA.m_ChangeViewLoadingCtrl.CloseRq();
				SA.m_HeaderCtrl.OpenRq();

				m_QuestChapterListCtrl.gameObject.SetActive(true);
				m_QuestPartListCtrl.gameObject.SetActive(false);
				m_QuestListCtrl.gameObject.SetActive(false);

				// ボスプレイボタン押下で飛んだ場合は収集ページ
				if (m_QuestChapterListCtrl.ListMode == QuestChapterListCtrl.LIST_MODE.SELECTED)
				{
					// In SELECTED mode the return button goes back to the chapter list unless a
					// later branch overrides it.
					m_ReturnButtonMode = RETURN_BUTTON_MODE_CHAPTER_LIST;

					if (m_SelectQuestListVO != null)
					{
						if (m_SelectQuestListVO.event_type == "E1" || m_SelectQuestListVO.event_type == "E2" ||
						    m_SelectQuestListVO.event_type == "E6")
						{
							// Help opens automatically the first time an event is viewed, that is,
							// when its id is not yet in m_ViewedEventIds.
							m_OpenHelp = !m_ViewedEventIds.Contains(m_SelectQuestListVO.event_id);

							SetupEventCommonUI();
							if (m_SelectQuestListVO.event_type == "E6")
							{
								m_ChangeModeFromSortieHistoryFinished = MODE.QUEST_CHAPTER_LIST_COLLECTION_INIT;
								ModeChange(MODE.SORTIE_HISTORY_API_INIT);
							}
							else
							{
								ModeChange(MODE.QUEST_CHAPTER_LIST_COLLECTION_INIT);
							}
							break;
						}
					}

					if (m_SelectQuestListVO != null && m_SelectQuestListVO.IsEvent())
					{
						SetupEventCommonUI();
					}
				}

				// The return button mode is shifted one level. RETURN_BUTTON_MODE_CHAPTER_LIST becomes 0, and
				// RETURN_BUTTON_MODE_EVENT_CHAPTER_LIST becomes RETURN_BUTTON_MODE_CHAPTER_LIST after the
				// remaining-time window is refreshed.
				if (m_QuestChapterListCtrl.ListMode == QuestChapterListCtrl.LIST_MODE.COLLECTION ||
				    m_IsReturnedScene)
				{
					// Cleared here so that only the first chapter list opened after returning from
					// another scene takes this branch.
					if (m_IsReturnedScene)
					{
						m_IsReturnedScene = false;
					}

					if (m_ReturnButtonMode == RETURN_BUTTON_MODE_CHAPTER_LIST)
					{
						m_ReturnButtonMode = 0;
					}
					else if (m_ReturnButtonMode == RETURN_BUTTON_MODE_EVENT_CHAPTER_LIST)
					{
						if (m_SelectQuestListVO != null)
						{
							m_QuestEventCommonInfoCtrl.SetupRemainTimeWindow(m_SelectQuestListVO.to_time);
						}
						m_ReturnButtonMode = RETURN_BUTTON_MODE_CHAPTER_LIST;
					}
					ModeChange(MODE.QUEST_CHAPTER_LIST_COLLECTION_INIT);
					break;
				}

				// In NORMAL mode with parts unlocked, the return mode becomes 6 and the step ends
				// early. With parts locked, part 0 becomes part 1, because there is no part list
				// to go back to.
				if (m_QuestChapterListCtrl.ListMode == QuestChapterListCtrl.LIST_MODE.NORMAL)
				{
					// スキップジャンプ
					if (CanMoveToNormalQuestPartOneOrLater)
					{
						m_ReturnButtonMode = 6;
						ModeChange(MODE.QUEST_CHAPTER_LIST_COLLECTION_INIT);
						break;
					}
					else
					{
						if (m_SelectPartNo == 0)
						{
							m_SelectPartNo = 1;
						}
					}
				}

				// Every other path resets the return mode to 0 before building the collection.
				m_ReturnButtonMode = 0;
				ModeChange(MODE.QUEST_CHAPTER_LIST_COLLECTION_INIT);
			}
			break;
		// Fills the chapter list for the current category and sets the header title. Normal clears
		// the selection and lists the chapters of m_SelectPartNo. Special and co-op reset the part
		// to 0. Event lists every event, or only the selected one.
		case MODE.QUEST_CHAPTER_LIST_COLLECTION_INIT:
			{
				// PHOTON_DISCONNECTED_DIALOG_INIT sets this flag, and later close steps read it to
				// take the error route through SetPhotonErrorSetting instead of reconnecting.
				// Building a chapter list clears it.
				m_ShowPhotonErrorDialogFlag = false;
				if (m_SelectChapterCategoryId == (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.NORMAL)
				{
					m_SelectQuestListVO = null;
					m_QuestChapterListCtrl.UpdateListWithNormal(m_SelectPartNo);
					SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("QUEST_CHAPTER_SELECT"));

					// A normal list with parts unlocked uses return mode 6, unless an earlier step
					// already chose a nonzero return mode.
					if (m_ReturnButtonMode == 0 && CanMoveToNormalQuestPartOneOrLater)
					{
						m_ReturnButtonMode = 6;
					}
				}
				else if (m_SelectChapterCategoryId == (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.SPECIAL)
				{
					m_SelectPartNo = 0;
					m_QuestChapterListCtrl.UpdateListWithSpecial();
					m_ReturnButtonMode = 0;
					SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("QUEST_CHAPTER_SELECT"));
				}

				else if (m_SelectChapterCategoryId == (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.EVENT)
				{
					m_SelectPartNo = 0;
					SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("QUEST_EVENT_SELECT_TITLE"));
					// With no selected event, all events are listed and the return mode resets.
					// With a selection, only that event's chapters are listed and the return mode
					// is kept.
					if (m_SelectQuestListVO == null)
					{
						m_QuestChapterListCtrl.UpdateListWithEvent();
						m_ReturnButtonMode = 0;
					}
					else
					{
						m_QuestChapterListCtrl.UpdateListWithSelectedEvent(m_SelectQuestListVO.event_id);
					}
					// After a reload, the remaining time display of the event info panel is
					// recomputed.
					if (m_NeedQuestPageReload)
					{
						m_QuestEventCommonInfoCtrl.SetupRemainTime();
					}
				}
				else
				{
					m_SelectPartNo = 0;
					m_QuestChapterListCtrl.UpdateListWithCoop();
					m_ReturnButtonMode = 0;
					SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("COOP_TITLE"));
				}

				SwitchChapterButton();

				// The co-op list does not update the saved page hierarchy. Every other category
				// does, after the list is filled.
				if (m_SelectChapterCategoryId != (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.COOP)
				{
					UpdateQuestPageHierarchy();
				}

				// The co-op category does not wait for the collection. It enters the character
				// list, or Photon connect when a co-op character is already chosen.
				if (m_SelectChapterCategoryId == (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.COOP)
				{
					if (SVO.battle_coop_chara == null)
					{
						ModeChange(MODE.CHARA_LIST_OPEN_INIT);
					}
					else
					{
						ModeChange(MODE.PHOTON_CONNECT_INIT);
						m_PhotonAfterMode = MODE.QUEST_SKIP_TO_LIST_WAIT;
					}

					// The co-op selection is rebuilt from event_chapters. The loop has no break,
					// so the last "U" event's first chapter wins. With no "U" event the selection
					// stays null and an error is logged with the event count.
					m_SelectQuestListVO = null;

					// クエスト情報
					for (int i = 0; i < SVO.event_chapters.Count; ++i)
					{
						if (SVO.event_chapters[i].event_type != "U")
						{
							continue;
						}

						m_SelectQuestListVO = SVO.event_chapters[i].chapter[0];
					}

					if (m_SelectQuestListVO == null)
					{
						m_BaseDebug.LogErrorFormat("共闘任務情報が見つかりませんでした event_chapters_count:{0}", SVO.event_chapters.Count);
					}
				}
				else
				{
					ModeChange(MODE.QUEST_CHAPTER_LIST_COLLECTION_WAIT);
				}
			}
			break;
		// A one-frame step before the collection LOOP runs.
		case MODE.QUEST_CHAPTER_LIST_COLLECTION_WAIT:
			{
				ModeChange(MODE.QUEST_CHAPTER_LIST_COLLECTION_LOOP);
			}
			break;
		case MODE.QUEST_CHAPTER_LIST_COLLECTION_LOOP:
			{
				// With no selected event, the EVENT category stays here until the event category
				// button becomes active. The return ends the frame the same way break would.
				if (m_SelectQuestListVO == null && m_SelectChapterCategoryId == (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.EVENT && !m_QuestCategoryButtonListCtrl.IsActiveEventCategoryButton())
				{
					return;
				}
				// An event selection waits for the event background to be ready, then reports its
				// failed image URLs before the chapter list animates in. Other selections animate
				// in directly through MoveQuestChapterListOpenLoop.
				if (m_SelectQuestListVO != null && m_SelectQuestListVO.IsEvent())
				{
					if (!m_QuestEventBGCtrl.IsReady()) break;
					ModeChange(MODE.QUEST_CHAPTER_LIST_COLLECTION_ERROR_DIALOG_CHECK_LIST);
				}
				else
				{
					MoveQuestChapterListOpenLoop();
				}
			}
			break;
		case MODE.QUEST_CHAPTER_LIST_COLLECTION_ERROR_DIALOG_CHECK_LIST:
			{
				// Same banner error cycle, here for the event background images.
				if (m_QuestEventBGCtrl.ErrorUrlList.Count > 0)
				{
					ModeChange(MODE.QUEST_CHAPTER_LIST_COLLECTION_ERROR_DIALOG_OPEN);
				}
				else
				{
					MoveQuestChapterListOpenLoop();
				}
			}
			break;
		case MODE.QUEST_CHAPTER_LIST_COLLECTION_ERROR_DIALOG_OPEN:
			{
				var url = m_QuestEventBGCtrl.ErrorUrlList[0];
				m_QuestEventBGCtrl.ErrorUrlList.RemoveAt(0);
				SA.m_APIErrorDialogCtrl.OpenBannerLoadErrorDialog(() =>
					{
						ModeChange(MODE.QUEST_CHAPTER_LIST_COLLECTION_ERROR_DIALOG_CHECK_LIST);
					}, url);
				ModeChange(MODE.QUEST_CHAPTER_LIST_COLLECTION_ERROR_DIALOG_LOOP);
			}
			break;
		case MODE.QUEST_CHAPTER_LIST_COLLECTION_ERROR_DIALOG_LOOP:
			{
			}
			break;
		// Animates the chapter list in. For an event it also waits for the info, background and
		// menu panels, and for the footer when the event is E1, before input is accepted.
		case MODE.QUEST_CHAPTER_LIST_OPEN_LOOP:
			{
				m_QuestChapterListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;

				if (!m_QuestChapterListCtrl.IsOpen()) break;
				if (!m_QuestChapterListCtrl.IsCompleteSlide()) return;

				if (m_SelectQuestListVO != null && m_SelectQuestListVO.IsEvent())
				{
					if (!m_QuestEventCommonInfoCtrl.IsOpen()) break;
					if (!m_QuestEventBGCtrl.IsOpen()) break;
					if (!m_QuestEventCommonMenuCtrl.IsOpen()) break;

					if (m_SelectQuestListVO.event_type == "E1")
					{
						if (!m_QuestEventFooterMenuCtrl.IsOpen()) break;
					}
				}

				// First-time help comes before the continual battle room all-clear dialog and the
				// chapter unlock animation. After help, the page goes to CLICK_INIT.
				if (m_OpenHelp)
				{
					ModeChange(MODE.QUEST_EVENT_HELP_LOAD_INIT);
				}
				else
				{
					// 連戦個室全制覇ダイアログ表示
					if (m_SelectQuestListVO != null)
					{
						// The all-clear dialog is shown for an E6 event once every quest is
						// cleared, unless this event's dialog was already viewed.
						if (m_SelectQuestListVO.event_type == "E6" &&
							IsAllClearSelectQuestFromEvent(m_SelectQuestListVO.event_id)
							&& !IsViewedContinualBattleRoomAllClearDialog(m_SelectQuestListVO.event_id)
						)
						{
							ShowContinualBattleRoomAllClearDialog();
						}
					}

					// IsUnlockChapter is set during E6 jump handling. The completion flag is reset
					// before the unlock starts, so the unlock LOOP waits for this run's finish
					// callback.
					if (m_QuestChapterListCtrl.IsUnlockChapter)
					{
						m_IsFinishedContinualBattleRoomUnlock = false;
						ModeChange(MODE.CONTINUAL_BATTLE_ROOM_UNLOCK_OPEN_INIT);
					}
					else
					{
						ModeChange(MODE.CLICK_INIT);
					}
				}
			}
			break;
		case MODE.CONTINUAL_BATTLE_ROOM_UNLOCK_OPEN_INIT:
			{
				// The finish callback is registered before the unlock animation starts.
				m_QuestChapterListCtrl.SetOnUnlockFinishCallback(OnContinualBattleRoomUnlockFinishCallback);
				m_QuestChapterListCtrl.StartChapterUnlock();
				ModeChange(MODE.CONTINUAL_BATTLE_ROOM_UNLOCK_OPEN_LOOP);
			}
			break;
		case MODE.CONTINUAL_BATTLE_ROOM_UNLOCK_OPEN_LOOP:
			{
				if (!m_IsFinishedContinualBattleRoomUnlock) break;
				// Cleared once finished, so the unlock plays once per request.
				m_QuestChapterListCtrl.IsUnlockChapter = false;
				ModeChange(MODE.CLICK_INIT);
			}
			break;
		// Slides the chapter list out to the right. A list that is already closed is hidden
		// instead, so the change LOOP goes straight to routing.
		case MODE.QUEST_CHAPTER_CHANGE_INIT:
			{
				m_CurrentTime = 0;
				m_IsRightSlide = true;

				if (m_QuestChapterListCtrl.IsClose() || m_QuestChapterListCtrl.IsRightClose())
				{
					m_QuestChapterListCtrl.gameObject.SetActive(false);
				}
				if (m_QuestChapterListCtrl.gameObject.activeSelf)
				{
					m_QuestChapterListCtrl.RightCloseRq();
				}

				// The co-op category also closes the category buttons during the change.
				if (m_SelectChapterCategoryId == (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.COOP)
				{
					m_QuestCategoryButtonListCtrl.CloseRq();
				}
				SwitchChapterButton();
				ModeChange(MODE.QUEST_CHAPTER_CHANGE_LOOP);
			}
			break;
		// The slide timer is advanced only while the list is still active. A hidden list needs no
		// animation.
		case MODE.QUEST_CHAPTER_CHANGE_LOOP:
			{
				if (m_QuestChapterListCtrl.gameObject.activeSelf)
				{
					m_QuestChapterListCtrl.SetTime(m_CurrentTime);
					m_CurrentTime += Time.smoothDeltaTime;

					if (!m_QuestChapterListCtrl.IsRightClose()) break;
					if (!m_QuestChapterListCtrl.IsCompleteSlide()) break;
				}

				// Normalのスキップジャンプで戻る場合
				if (m_SelectChapterCategoryId == (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.NORMAL && CanMoveToNormalQuestPartOneOrLater)
				{
					// After the slide: the normal category with parts unlocked returns to the part
					// list, and a still-active chapter list is rebuilt in place. Otherwise the
					// list opens fresh with m_IsRightSlide cleared.
					ModeChange(MODE.QUEST_PART_LIST_OPEN_INIT);
				}
				else if (m_QuestChapterListCtrl.gameObject.activeSelf)
				{
					ModeChange(MODE.QUEST_CHAPTER_LIST_COLLECTION_INIT);
				}
				else
				{
					m_IsRightSlide = false;
					ModeChange(MODE.QUEST_CHAPTER_LIST_OPEN_INIT);
				}
			}
			break;
		// Closes the chapter list before a quest list opens. With no selected chapter list, every
		// event panel closes too. For a selected event, the category buttons close, and the footer
		// and boss-only panels close according to the reward list and boss quest flags.
		case MODE.QUEST_CHAPTER_LIST_CLOSE_INIT:
			{
				m_BaseDebug.Log("QUEST_CHAPTER_LIST_CLOSE_INIT");

				m_QuestChapterListCtrl.gameObject.SetActive(true);
				m_QuestChapterListCtrl.CloseRq();

				// ジャンプした章リストの閉じ
				if (m_SelectQuestListVO == null)
				{
					m_QuestEventBGCtrl.CloseRq();
					m_QuestEventCommonInfoCtrl.CloseRq();
					m_QuestEventCommonMenuCtrl.CloseRq();
					if (m_QuestEventFooterMenuCtrl.IsOpen())
					{
						m_QuestEventFooterMenuCtrl.CloseRq();
					}
				}

				// イベント詳細
				if (m_SelectChapterCategoryId == (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.EVENT && m_SelectQuestListVO != null)
				{
					m_QuestCategoryButtonListCtrl.CloseRq();

					// イベントクエスト
					if (m_OpenEventRewardList || m_OpenEventBossQuest)
					{
						if (m_QuestEventFooterMenuCtrl.IsOpen())
						{
							m_QuestEventFooterMenuCtrl.CloseRq();
						}
					}

					// ボスクエスト
					if (m_OpenEventBossQuest)
					{
						if (m_QuestEventBGCtrl.IsOpen())
						{
							m_QuestEventBGCtrl.CloseRq();
						}

						if (m_QuestEventCommonInfoCtrl.IsOpen())
						{
							m_QuestEventCommonInfoCtrl.CloseRq();
						}
					}
				}
				// The slide timer restarts. The close LOOP waits for exactly the panels asked to
				// close here.
				m_CurrentTime = 0;
				ModeChange(MODE.QUEST_CHAPTER_LIST_CLOSE_LOOP);
			}
			break;
		case MODE.QUEST_CHAPTER_LIST_CLOSE_LOOP:
			{
				m_QuestChapterListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;

				if (!m_QuestChapterListCtrl.IsClose()) break;
				// The list's IsClose is checked first, then the slide, then each panel closed in
				// INIT, so the quest list only opens once all of them have finished.
				if (!m_QuestChapterListCtrl.IsCompleteSlide()) return;

				// ジャンプした章リストの閉じ
				if (m_SelectQuestListVO == null)
				{
					if (!m_QuestEventBGCtrl.IsClose()) break;
					if (!m_QuestEventCommonInfoCtrl.IsClose()) break;
					if (!m_QuestEventCommonMenuCtrl.IsClose()) break;
					if (!m_QuestEventFooterMenuCtrl.IsClose()) break;
					// Once the event panels are gone, the chapter list scroll area gets back its
					// bottom space and the bottom mask is shown again.
					m_QuestChapterListCtrl.SetScrollViewBottomOffset(0);
					m_AlphaMask_Bottom.SetActive(true);
				}

				// イベント詳細
				if (m_SelectChapterCategoryId == (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.EVENT && m_SelectQuestListVO != null)
				{
					if (!m_QuestCategoryButtonListCtrl.IsClose()) break;

					// イベントクエスト
					if (m_OpenEventRewardList || m_OpenEventBossQuest)
					{
						if (!m_QuestEventFooterMenuCtrl.IsClose()) break;
					}

					// ボスクエスト
					if (m_OpenEventBossQuest)
					{
						if (!m_QuestEventBGCtrl.IsClose()) break;
						if (!m_QuestEventCommonInfoCtrl.IsClose()) break;
					}
				}

				// Routing uses the chapter list's own selection. In SELECTED mode, E1 refreshes
				// rewards and E2 or E6 reopen the chapter list. In COLLECTION mode, an E1, E2 or
				// E6 event with no page selection reopens the chapter list, and a pending reward
				// list request opens the reward list.
				m_QuestChapterListCtrl.gameObject.SetActive(false);
				if (m_QuestChapterListCtrl.ListMode == QuestChapterListCtrl.LIST_MODE.SELECTED)
				{
					if (m_QuestChapterListCtrl.m_SelectQuestListVO.event_type == "E1")
					{
						ModeChange(MODE.QUEST_EVENT_REWARD_LIST_API_INIT);
						break;
					}
					else if (m_QuestChapterListCtrl.m_SelectQuestListVO.event_type == "E2" || m_QuestChapterListCtrl.m_SelectQuestListVO.event_type == "E6")
					{
						ModeChange(MODE.QUEST_CHAPTER_LIST_OPEN_INIT);
						break;
					}
					else if (m_QuestChapterListCtrl.m_SelectQuestListVO.IsEvent())
					{
						SetupEventCommonUI();
					}
				}
				if (m_QuestChapterListCtrl.ListMode == QuestChapterListCtrl.LIST_MODE.COLLECTION)
				{
					if (m_QuestChapterListCtrl.m_SelectQuestListVO.event_type == "E1"
					    || m_QuestChapterListCtrl.m_SelectQuestListVO.event_type == "E2"
					    || m_QuestChapterListCtrl.m_SelectQuestListVO.event_type == "E6")
					{
						if (m_SelectQuestListVO == null)
						{
							ModeChange(MODE.QUEST_CHAPTER_LIST_OPEN_INIT);
							break;
						}
						else
						{
							if (m_OpenEventRewardList)
							{
								m_OpenEventRewardList = false;
								ModeChange(MODE.QUEST_EVENT_REWARD_LIST_LOAD_INIT);
								break;
							}
						}
					}
				}

				ModeChange(MODE.QUEST_LIST_OPEN_INIT);
			}
			break;
		// Entry for jumps that go straight to the quest list without closing a chapter list first.
		case MODE.QUEST_SKIP_TO_LIST_WAIT:
			{
				SwitchChapterButton();

				ModeChange(MODE.QUEST_LIST_OPEN_INIT);

			}
			break;
		case MODE.SORTIE_HISTORY_API_INIT:
			{
				// Uses the chapter list's selected event id rather than m_SelectQuestListVO. On
				// success the page enters the mode chosen beforehand in
				// m_ChangeModeFromSortieHistoryFinished.
				QuestProxy.ContinuouslBattleStatus(m_QuestChapterListCtrl.m_SelectQuestListVO.event_id);
				ModeChange(MODE.SORTIE_HISTORY_API_LOOP);
			}
			break;
		case MODE.SORTIE_HISTORY_API_LOOP:
			{
				if (!QuestProxy.m_ContinuousBattleStatus.m_callback_task_finish)break;
				if (QuestProxy.m_ContinuousBattleStatus.GetStatusCode() == 1)
				{
					HandleError(QuestProxy.m_ContinuousBattleStatus.GetErrorCode());
				}
				else
				{
					ModeChange(m_ChangeModeFromSortieHistoryFinished);
				}
			}
			break;
		// Picks the quest list's return mode, shows the list and builds its content with
		// CreateQuestList. For a boss quest view it also shows the consumed event item and its
		// count, or 0 when the player has none.
		case MODE.QUEST_LIST_OPEN_INIT:
			{
				m_BaseDebug.Log("QUEST_LIST_OPEN_INIT");
				SwitchChapterButton();
				if (m_SelectQuestListVO != null)
				{
					// E1・E2・E6
					if (m_SelectQuestListVO.event_type == "E1" || m_SelectQuestListVO.event_type == "E2" || m_SelectQuestListVO.event_type == "E6")
					{
						m_ReturnButtonMode = RETURN_BUTTON_MODE_EVENT_CHAPTER_LIST;
					}
					else
					{
						if (m_SelectQuestListVO.IsEvent())
						{
							// Non-E1/E2/E6 events open help the first time they are viewed. Co-op
							// also sets up its shared UI.
							m_OpenHelp = !m_ViewedEventIds.Contains(m_SelectQuestListVO.event_id);
						}
						// S～U
						if (m_SelectChapterCategoryId == (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.COOP)
						{
							m_ReturnButtonMode = 6;
							SetUpCoopCommonUI();
						}
						else
						{
							m_ReturnButtonMode = RETURN_BUTTON_MODE_CHAPTER_LIST;

						}
					}
				}
				else
				{
					m_ReturnButtonMode = RETURN_BUTTON_MODE_CHAPTER_LIST;
				}

				// The category buttons open with the list only for the normal and special
				// categories.
				if (m_SelectChapterCategoryId == (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.NORMAL
				    || m_SelectChapterCategoryId == (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.SPECIAL)
				{
					m_QuestCategoryButtonListCtrl.OpenRq();
				}
				m_QuestListCtrl.gameObject.SetActive(true);

				CreateQuestList();

				// The item window appears only when the free quest for the current difficulty
				// names a consumed item.
				if (m_OpenEventBossQuest)
				{
					var itemId = m_SelectQuestListVO.GetFreeQuestConsumeItemId(m_CurrentDifficulty);
					var itemVO = SVO.item_list.GetItemVoFromId(itemId);
					var itemCnt = itemVO != null ? itemVO.cnt : 0;
					if (!StringExtension.IsNullOrNullStringOrEmpty(itemId))
					{
						m_QuestEventCommonInfoCtrl.SetupEventItemWindow(itemId, itemCnt);
					}
				}

				ModeChange(MODE.QUEST_LIST_CONTENT_LINE_WAIT);
			}
			break;
		// An event list waits for its background to be ready, then reports failed image URLs
		// before the list opens.
		case MODE.QUEST_LIST_CONTENT_LINE_WAIT:
			{
				if (m_SelectQuestListVO != null && m_SelectQuestListVO.IsEvent())
				{
					if (!m_QuestEventBGCtrl.IsReady()) break;
					ModeChange(MODE.QUEST_LIST_CONTENT_ERROR_DIALOG_CHECK_LIST);
				}
				else
				{
					ModeChange(MODE.QUEST_LIST_CONTENT_WAIT);
				}
			}
			break;
		case MODE.QUEST_LIST_CONTENT_ERROR_DIALOG_CHECK_LIST:
			{
				if (m_QuestEventBGCtrl.ErrorUrlList.Count > 0)
				{
					ModeChange(MODE.QUEST_LIST_CONTENT_ERROR_DIALOG_OPEN);
				}
				else
				{
					ModeChange(MODE.QUEST_LIST_CONTENT_WAIT);
				}
			}
			break;
		case MODE.QUEST_LIST_CONTENT_ERROR_DIALOG_OPEN:
			{
				var url = m_QuestEventBGCtrl.ErrorUrlList[0];
				m_QuestEventBGCtrl.ErrorUrlList.RemoveAt(0);
				SA.m_APIErrorDialogCtrl.OpenBannerLoadErrorDialog(() =>
					{
						ModeChange(MODE.QUEST_LIST_CONTENT_ERROR_DIALOG_CHECK_LIST);
					}, url);
				ModeChange(MODE.QUEST_LIST_CONTENT_ERROR_DIALOG_LOOP);
			}
			break;
		case MODE.QUEST_LIST_CONTENT_ERROR_DIALOG_LOOP:
			{
			}
			break;
		case MODE.QUEST_LIST_CONTENT_WAIT:
			{
				m_CurrentTime = 0;

				// After a difficulty change or a chapter change, m_IsRightSlide makes the list
				// enter from the right, except in co-op.
				if (m_IsRightSlide && m_SelectChapterCategoryId != (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.COOP)
				{
					m_QuestListCtrl.RightOpenRq();
				}
				else
				{
					m_QuestListCtrl.OpenRq();
				}

				if (m_SelectQuestListVO != null && m_SelectQuestListVO.IsEvent())
				{
					// Event panels open together with the list. The E1 footer stays hidden in the
					// boss list, and the top mask is shown only for the non-boss list.
					// m_OpenEventBossQuest is used up here.
					m_QuestEventBGCtrl.SetActiveBG(m_OpenEventBossQuest);
					m_QuestEventBGCtrl.OpenRq();
					m_QuestEventCommonInfoCtrl.OpenRq();
					m_QuestEventCommonMenuCtrl.OpenRq();
					if (m_SelectQuestListVO.event_type == "E1" && !m_QuestListCtrl.IsBossQuestList)
					{
						m_QuestEventFooterMenuCtrl.OpenRq();
					}
					m_AlphaMask_Top.SetActive(!m_QuestListCtrl.IsBossQuestList);
					m_AlphaMask_Bottom.SetActive(false);
					m_OpenEventBossQuest = false;
				}

				ModeChange(MODE.QUEST_LIST_OPEN_LOOP);
			}
			break;
		// Waits for the list slide and the event panels, then shows first-time help, plays the
		// event level-up effect, or waits for input.
		case MODE.QUEST_LIST_OPEN_LOOP:
			{
				m_QuestListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;

				if (!m_QuestListCtrl.IsOpen()) return;
				if (!m_QuestListCtrl.IsCompleteSlide()) return;
				if (m_SelectQuestListVO != null && m_SelectQuestListVO.IsEvent())
				{
					if (!m_QuestEventBGCtrl.IsOpen()) return;
					if (!m_QuestEventCommonInfoCtrl.IsOpen()) return;
					if (!m_QuestEventCommonMenuCtrl.IsOpen()) return;
					m_AlphaMask_BossTop.SetActive(m_QuestListCtrl.IsBossQuestList);
				}

				m_QuestListCtrl.ResetHeaderParent();

				m_IsRightSlide = false;

				if (m_OpenHelp)
				{
					ModeChange(MODE.QUEST_EVENT_HELP_LOAD_INIT);
				}
				else
				{
					if (m_SelectQuestListVO != null && m_SelectQuestListVO.IsEvent())
					{
						ModeChange(MODE.QUEST_LIST_LEVEL_UP_EFFECT_OPEN_INIT);
					}
					else
					{
						ModeChange(MODE.CLICK_INIT);
					}
				}
			}
			break;
		// The loading overlay stays open until the quest info dialog reports IsOpen.
		case MODE.QUEST_INFO_OPEN_INIT:
			{
				SA.m_APILoadingCtrl.OpenRq();

				ModeChange(MODE.QUEST_INFO_OPEN_LOOP);
			}
			break;
		case MODE.QUEST_INFO_OPEN_LOOP:
			{
				if (!m_QuestInfoDialogCtrl.IsOpen()) return;
				SA.m_APILoadingCtrl.CloseRq();
				ModeChange(MODE.CLICK_INIT);
			}
			break;
		// A difficulty switch slides the list out to the right. QUEST_LIST_OPEN_INIT then rebuilds
		// it with m_IsRightSlide set, so it slides back in from the right.
		case MODE.QUEST_DIFICALITY_CHANGE_INIT:
			{
				m_QuestListCtrl.RightCloseRq();
				ModeChange(MODE.QUEST_DIFICALITY_CHANGE_LOOP);
			}
			break;
		case MODE.QUEST_DIFICALITY_CHANGE_LOOP:
			{
				if (!m_QuestListCtrl.IsRightClose()) return;
				m_IsRightSlide = true;
				ModeChange(MODE.QUEST_LIST_OPEN_INIT);
			}
			break;
		case MODE.QUEST_LIST_LEVEL_UP_EFFECT_OPEN_INIT:
			{
				m_QuestListCtrl.LevelUpEffectPlay();
				ModeChange(MODE.QUEST_LIST_LEVEL_UP_EFFECT_OPEN_LOOP);
			}
			break;
		case MODE.QUEST_LIST_LEVEL_UP_EFFECT_OPEN_LOOP:
			{
				// Waits while the level-up effect plays, then resets it before input resumes.
				if (m_QuestListCtrl.IsLevelUpEffect()) break;
				m_QuestListCtrl.ResetLevelUpEffect();
				ModeChange(MODE.CLICK_INIT);
			}
			break;
		// The selected event must appear in event_chapters, because its help image URLs and update
		// times are read from the match. The last argument is true when help was not opened
		// automatically, that is, when m_OpenHelp is false.
		case MODE.QUEST_EVENT_HELP_LOAD_INIT:
			{
				SA.m_APILoadingCtrl.OpenRq();
				m_QuestEventHelpCtrl.gameObject.SetActive(true);
				EventChapterListVO eventChapterListVO = null;
				for (int i = 0; i < SVO.event_chapters.Count; ++i)
				{
					if (SVO.event_chapters[i].event_id == m_SelectQuestListVO.event_id)
					{
						eventChapterListVO = SVO.event_chapters[i];
						break;
					}
				}
				m_QuestEventHelpCtrl.Init(
					OnEventHelpCloseButtonCallback,
					eventChapterListVO.help_image_urls,
					eventChapterListVO.data_update_time,
					eventChapterListVO.help_data_last_update_time,
					!m_OpenHelp);

				ModeChange(MODE.QUEST_EVENT_HELP_LOAD_LOOP);
			}
			break;
		case MODE.QUEST_EVENT_HELP_LOAD_LOOP:
			{
				if (!m_QuestEventHelpCtrl.IsCompletedLoad) break;
				// A help view with no images is reported as a missing asset bundle error, and the
				// automatic open is dropped.
				if (!m_QuestEventHelpCtrl.IsExistsImages)
				{
					m_OpenHelp = false;
					HandleError("errors.assetbundle.notexist");
					break;
				}
				else
				{
					// The event is added to the viewed list only on the automatic first view, and
					// the list is saved at once.
					if (m_OpenHelp && !m_ViewedEventIds.Contains(m_SelectQuestListVO.event_id))
					{
						m_ViewedEventIds.Add(m_SelectQuestListVO.event_id);
						QuestProxy.Save_ViewedEventIds(m_ViewedEventIds);
					}

					m_OpenHelp = false;
					SA.m_APILoadingCtrl.CloseRq();
					// The current return mode is kept in m_PreReturnButton while the back button
					// closes help. QUEST_EVENT_HELP_CLOSE restores it.
					m_PreReturnButton = m_ReturnButtonMode;
					m_ReturnButtonMode = RETURN_BUTTON_MODE_CLOSE_HELP_VIEW;
					ModeChange(MODE.QUEST_EVENT_HELP_ERROR_DIALOG_CHECK_LIST);
				}
			}
			break;
		// Same banner error cycle for the help images, followed by opening help.
		case MODE.QUEST_EVENT_HELP_ERROR_DIALOG_CHECK_LIST:
			{
				if (m_QuestEventHelpCtrl.ErrorUrlList.Count > 0)
				{
					ModeChange(MODE.QUEST_EVENT_HELP_ERROR_DIALOG_OPEN);
				}
				else
				{
					ModeChange(MODE.QUEST_EVENT_HELP_OPEN);
				}
			}
			break;
		case MODE.QUEST_EVENT_HELP_ERROR_DIALOG_OPEN:
			{
				var url = m_QuestEventHelpCtrl.ErrorUrlList[0];
				m_QuestEventHelpCtrl.ErrorUrlList.RemoveAt(0);
				SA.m_APIErrorDialogCtrl.OpenBannerLoadErrorDialog(() =>
					{
						ModeChange(MODE.QUEST_EVENT_HELP_ERROR_DIALOG_CHECK_LIST);
					}, url);
				ModeChange(MODE.QUEST_EVENT_HELP_ERROR_DIALOG_LOOP);
			}
			break;
		case MODE.QUEST_EVENT_HELP_ERROR_DIALOG_LOOP:
			{
			}
			break;
		case MODE.QUEST_EVENT_HELP_OPEN:
			{
				m_QuestEventHelpCtrl.OpenRq();
				ModeChange(MODE.QUEST_EVENT_HELP_OPEN_LOOP);
			}
			break;
		case MODE.QUEST_EVENT_HELP_OPEN_LOOP:
			{
				if (!m_QuestEventHelpCtrl.IsOpen()) break;
				ModeChange(MODE.CLICK_INIT);
			}
			break;
		case MODE.QUEST_EVENT_HELP_CLOSE:
			{
				m_QuestEventHelpCtrl.CloseRq();
				m_ReturnButtonMode = m_PreReturnButton;
				ModeChange(MODE.QUEST_EVENT_HELP_CLOSE_LOOP);
			}
			break;
		case MODE.QUEST_EVENT_HELP_CLOSE_LOOP:
			{
				if (!m_QuestEventHelpCtrl.IsClose()) break;
				m_QuestEventHelpCtrl.gameObject.SetActive(false);
				ModeChange(MODE.CLICK_INIT);
			}
			break;
		case MODE.QUEST_EVENT_REWARD_LIST_API_INIT:
			{
				m_BaseDebug.Log("EVENT REWARD LIST API");

				// m_RecoverMode names the chapter list open step rather than this request.
				m_RecoverMode = MODE.QUEST_CHAPTER_LIST_OPEN_INIT;
				QuestProxy.EventRewardListCall(m_SelectQuestListVO.event_id);
				ModeChange(MODE.QUEST_EVENT_REWARD_LIST_API_LOOP);
			}
			break;
		case MODE.QUEST_EVENT_REWARD_LIST_API_LOOP:
			{
				if (QuestProxy.m_EventRewardListCall.m_callback_task_finish == false) break;

				if (QuestProxy.m_EventRewardListCall.GetStatusCode() == 1)
				{
					SA.m_APILoadingCtrl.CloseRq();
					HandleError(QuestProxy.m_EventRewardListCall.GetErrorCode());
				}
				else
				{
					// Total event points for the selected event. The value stays 0 when the event
					// is missing from event_chapters.
					int tot = 0;
					for (int i = 0; i < SVO.event_chapters.Count; ++i)
					{
						if (SVO.event_chapters[i].event_id == m_SelectQuestListVO.event_id)
						{
							tot = SVO.event_chapters[i].total_event_point;
							break;
						}
					}
					m_QuestEventFooterMenuCtrl.SetTotalEventPoint(tot);

					SA.m_APILoadingCtrl.CloseRq();

					// Continuation order: a pending jump from another scene, then a request to go
					// on to the quest list, then a page reload, and otherwise the chapter list.
					if (SVO.QuestJumpState != OutGameConst.JUMP_STATE_NONE)
					{
						MoveRecoverModeFromOtherScene();
					}
					else if (m_RewardAPItoQuestList)
					{
						m_RewardAPItoQuestList = false;
						ModeChange(MODE.QUEST_SKIP_TO_LIST_WAIT);
					}
					else if (m_NeedQuestPageReload)
					{
						MoveRecoverModeFromSuspend();
					}
					else
					{
						ModeChange(MODE.QUEST_CHAPTER_LIST_OPEN_INIT);
					}
				}
			}
			break;
		case MODE.SUPPRESSION_RESET_DIALOG_INIT:
			{
				// Confirmation to reset the continual battle progress of m_ResetChapterID. NO just
				// closes the dialog. The LOOP moves to CLICK_INIT at once, so the dialog buttons
				// are pressed while the page waits for input.
				SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
					null,
					text_mast_Proxy.Get_string("SUPPRESSION_RESET_DIALOG_TEXT"),
					true,
					text_mast_Proxy.Get_string("TEXT_NO"),
					() =>
					{
						// NOボタン
						if (ClickLock)
						{
							return;
						}
						SA.m_SoundManagerCtrl.PlayCommonSE(1);
						SA.m_CommonDialogCtrl.CloseRq();
					}, false, string.Empty, null, true, text_mast_Proxy.Get_string("TEXT_YES"),
					() =>
					{
						// YESボタン
						if (ClickLock)
						{
							return;
						}
						// Locks clicks before the reset request starts. CLICK_INIT clears the lock
						// again after the chapter list is rebuilt.
						m_ClickLock = true;
						SA.m_SoundManagerCtrl.PlayCommonSE(0);
						ModeChange(MODE.SUPPRESSION_RESET_API_INIT);
						SA.m_CommonDialogCtrl.CloseRq();
					});
				SA.m_CommonDialogCtrl.EnableMessageRichText(true);
				SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_WHITE);
				ModeChange(MODE.SUPPRESSION_RESET_DIALOG_LOOP);
			}
			break;
		case MODE.SUPPRESSION_RESET_DIALOG_LOOP:
			{
				ModeChange(MODE.CLICK_INIT);
			}
			break;
		case MODE.SUPPRESSION_RESET_API_INIT:
			{
				QuestProxy.ContinuouslBattleResetStatus(m_SelectQuestListVO.event_id, m_ResetChapterID);
				ModeChange(MODE.SUPPRESSION_RESET_API_LOOP);
			}
			break;
		case MODE.SUPPRESSION_RESET_API_LOOP:
			{
				// Waits for the dialog to finish closing as well as for the reset request. Success
				// slides the chapter list so it is rebuilt with the reset state.
				if (!SA.m_CommonDialogCtrl.IsClose()) break;
				if (!QuestProxy.m_ContinuousBattleResetStatus.m_callback_task_finish) break;
				if (QuestProxy.m_ContinuousBattleResetStatus.GetStatusCode() == 1)
				{
					HandleError(QuestProxy.m_ContinuousBattleResetStatus.GetErrorCode());
				}
				else
				{
					ModeChange(MODE.QUEST_CHAPTER_CHANGE_INIT);
				}
			}
			break;
		// Shows the reward list for the selected event and switches the footer to reward list
		// mode. The LOOP opens it on the next frame.
		case MODE.QUEST_EVENT_REWARD_LIST_LOAD_INIT:
			{
				m_QuestEventRewardListCtrl.gameObject.SetActive(true);
				m_QuestEventRewardListCtrl.Init(m_SelectQuestListVO.event_id);
				m_QuestEventFooterMenuCtrl.SetViewMode(QuestEventFooterMenuCtrl.MODE_EVENT_REWARD_LIST);
				ModeChange(MODE.QUEST_EVENT_REWARD_LIST_LOAD_LOOP);
			}
			break;
		case MODE.QUEST_EVENT_REWARD_LIST_LOAD_LOOP:
			{
				ModeChange(MODE.QUEST_EVENT_REWARD_LIST_OPEN);
			}
			break;
		case MODE.QUEST_EVENT_REWARD_LIST_OPEN:
			{
				m_QuestEventRewardListCtrl.OpenRq();
				m_QuestEventFooterMenuCtrl.OpenRq();
				ModeChange(MODE.QUEST_EVENT_REWARD_LIST_OPEN_LOOP);
			}
			break;
		case MODE.QUEST_EVENT_REWARD_LIST_OPEN_LOOP:
			{
				if (!m_QuestEventRewardListCtrl.IsOpen()) break;
				if (!m_QuestEventFooterMenuCtrl.IsOpen()) break;

				// While the reward list is open, the back button returns to the event chapter
				// list.
				m_ReturnButtonMode = RETURN_BUTTON_MODE_EVENT_CHAPTER_LIST;
				ModeChange(MODE.CLICK_INIT);
			}
			break;
		case MODE.QUEST_EVENT_REWARD_LIST_CLOSE:
			{
				m_QuestEventRewardListCtrl.CloseRq();
				m_QuestEventFooterMenuCtrl.CloseRq();
				// A boss quest view also closes the background and info panels. After closing, it
				// returns to the quest list, and otherwise the chapter list reopens.
				if (m_OpenEventBossQuest)
				{
					m_QuestEventBGCtrl.CloseRq();
					m_QuestEventCommonInfoCtrl.CloseRq();
				}
				ModeChange(MODE.QUEST_EVENT_REWARD_LIST_CLOSE_LOOP);
			}
			break;
		case MODE.QUEST_EVENT_REWARD_LIST_CLOSE_LOOP:
			{
				if (!m_QuestEventRewardListCtrl.IsClose()) break;
				if (!m_QuestEventFooterMenuCtrl.IsClose()) break;

				if (m_OpenEventBossQuest)
				{
					if (!m_QuestEventBGCtrl.IsClose()) break;
					if (!m_QuestEventCommonInfoCtrl.IsClose()) break;
				}

				m_QuestEventRewardListCtrl.gameObject.SetActive(false);
				if (m_OpenEventBossQuest)
				{
					ModeChange(MODE.QUEST_LIST_OPEN_INIT);
				}
				else
				{
					ModeChange(MODE.QUEST_CHAPTER_LIST_OPEN_INIT);
				}
			}
			break;
		case MODE.QUEST_LIST_CLOSE_INIT:
			{
				m_BaseDebug.Log("クエストリストクローズ");

				m_CurrentTime = 0;
				// m_SelectQuestListVO must be set here, since IsEvent is called on it. Event
				// panels stay open when the reward list is about to open, and the menu stays for
				// the boss view.
				m_QuestListCtrl.CloseRq();

				// イベント詳細
				if (m_SelectQuestListVO.IsEvent())
				{
					if (!m_OpenEventRewardList)
					{
						m_QuestEventBGCtrl.CloseRq();
						m_QuestEventCommonInfoCtrl.CloseRq();
						if (!m_OpenEventBossQuest)
						{
							m_QuestEventCommonMenuCtrl.CloseRq();
						}
					}

					// イベント
					if (m_QuestEventFooterMenuCtrl.IsOpen())
					{
						m_QuestEventFooterMenuCtrl.CloseRq();
					}

					m_AlphaMask_BossTop.SetActive(false);
				}

				// The category buttons close with the list only for the normal and special
				// categories, matching where QUEST_LIST_OPEN_INIT opened them.
				if (m_SelectChapterCategoryId == (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.NORMAL
				    || m_SelectChapterCategoryId == (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.SPECIAL)
				{
					m_QuestCategoryButtonListCtrl.CloseRq();
				}

				ModeChange(MODE.QUEST_LIST_CLOSE_LOOP);
			}
			break;
		case MODE.QUEST_LIST_CLOSE_LOOP:
			{
				m_QuestListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;

				if (!m_QuestListCtrl.IsClose()) break;
				if (!m_QuestListCtrl.IsCompleteSlide()) break;
				// An event view waits for the same panels that CLOSE_INIT closed, plus the footer,
				// then shows the top and bottom masks again.
				if (m_SelectQuestListVO.IsEvent())
				{
					if (!m_OpenEventRewardList)
					{
						if (!m_QuestEventBGCtrl.IsClose()) break;
						if (!m_OpenEventBossQuest)
						{
							if (!m_QuestEventCommonInfoCtrl.IsClose()) break;
							if (!m_QuestEventCommonMenuCtrl.IsClose()) break;
						}
					}

					// イベント
					if (!m_QuestEventFooterMenuCtrl.IsClose()) break;

					m_AlphaMask_Top.SetActive(true);
					m_AlphaMask_Bottom.SetActive(true);

				}
				// After the list closes, the next view follows the request. Co-op searches for a
				// room. Otherwise the page shows the helper list, the reward list, the boss list,
				// the E6 party setup or the party selection.
				m_QuestListCtrl.gameObject.SetActive(false);
				if (m_SelectChapterCategoryId == (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.COOP)
				{
					ModeChange(MODE.COOP_QUEST_ROOM_SEARCH_API_INIT);
				}
				else
				{

					if (m_IsShowHelper)
					{
						ModeChange(MODE.QUEST_DETAIL_OPEN_INIT);
					}
					else if (m_OpenEventRewardList)
					{
						m_OpenEventRewardList = false;
						ModeChange(MODE.QUEST_EVENT_REWARD_LIST_LOAD_INIT);
					}
					else if (m_OpenEventBossQuest)
					{
						ModeChange(MODE.QUEST_LIST_OPEN_INIT);
					}
					else if (m_SelectQuestListVO.event_type == "E6")
					{
						// A fresh PartyVO is created here. The party list LOOP then replaces it
						// with party number 10 from the fetched list.
						m_ContinualBattleRoomPartyVO = new PartyVO();
						ModeChange(MODE.CONTINUAL_BATTLE_ROOM_PARTY_LIST_API_INIT);
					}
					else
					{
						ModeChange(MODE.QUEST_HELPER_SINGLE_OPEN_INIT);
					}
				}
			}
			break;
		case MODE.QUEST_DETAIL_OPEN_INIT:
			{
				m_BaseDebug.Log("助っ人選択オープン");

				// The helper list opens with the tab stored in SVO.m_HelperListTab. Any previous
				// helper choice is cleared before it is shown.
				m_ReturnButtonMode = RETURN_BUTTON_MODE_QUEST_LIST;

				SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("QUEST_HELPER_SELECT"));

				m_QuestHelperTabCtrl.SetOnClickTabContentCallback(OnHelperTabClickCallback);
				m_QuestHelperListCtrl.SetOnHelperClickCallback(OnHelperClickCallback);
				m_QuestHelperListCtrl.SetOnHelperDetailCallback(OnHelperDetailButtonClickCallback);
				m_QuestHelperListCtrl.Init(m_SelectQuestVO);
				m_QuestHelperListCtrl.UpdateList(SVO.m_HelperListTab);

				m_QuestHelperListCtrl.gameObject.SetActive(true);

				m_QuestHelperTabCtrl.SetSelectTab(SVO.m_HelperListTab);
				m_SelectHelperVO = null;

				m_CurrentTime = 0;
				m_QuestHelperListCtrl.OpenRq();
				ModeChange(MODE.QUEST_DETAIL_OPEN_LOOP);
			}
			break;
		case MODE.QUEST_DETAIL_OPEN_LOOP:
			{
				m_QuestHelperListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;

				if (!m_QuestHelperListCtrl.IsOpen()) break;
				if (!m_QuestHelperListCtrl.IsCompleteSlide()) break;

				ModeChange(MODE.CLICK_INIT);
			}
			break;
		// Closes the quest list back to the chapter level. E1, E2 and E6 keep their event panels
		// except in the boss list. Other types clear the selection and close every event panel.
		case MODE.QUEST_DETAIL_CLOSE_INIT:
			{
				m_BaseDebug.Log("クエスト詳細クローズ");

				m_CurrentTime = 0;
				m_QuestListCtrl.CloseRq();

				if (m_SelectChapterCategoryId == (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.COOP)
				{
					m_QuestCategoryButtonListCtrl.CloseRq();
				}

				// イベント詳細
				if (m_SelectQuestListVO != null &&
				    (m_SelectQuestListVO.event_type == "E1" || m_SelectQuestListVO.event_type == "E2" || m_SelectQuestListVO.event_type == "E6"))
				{
					if (m_QuestListCtrl.IsBossQuestList)
					{
						m_QuestEventBGCtrl.CloseRq();
						m_QuestEventCommonInfoCtrl.CloseRq();
					}
				}
				else
				{
					// S～U
					m_SelectQuestListVO = null;
					m_QuestEventBGCtrl.CloseRq();
					m_QuestEventCommonInfoCtrl.CloseRq();
					m_QuestEventCommonMenuCtrl.CloseRq();
				}

				// The boss top mask is hidden in every case, because it only belongs to the quest
				// list.
				m_AlphaMask_BossTop.SetActive(false);

				ModeChange(MODE.QUEST_DETAIL_CLOSE_LOOP);
			}
			break;
		case MODE.QUEST_DETAIL_CLOSE_LOOP:
			{
				m_QuestListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;
				// The list close uses return and the slide uses break, which act the same here.
				// Each check ends the frame until the close is done.
				if (!m_QuestListCtrl.IsClose()) return;
				if (!m_QuestListCtrl.IsCompleteSlide()) break;

				// イベント詳細
				if (m_SelectQuestListVO != null)
				{
					if (m_QuestListCtrl.IsBossQuestList)
					{
						if (!m_QuestEventBGCtrl.IsClose()) return;
					}
				}
				else
				{
					// 共通UI
					if (!m_QuestEventBGCtrl.IsClose()) return;
					if (!m_QuestEventCommonInfoCtrl.IsClose()) return;
					if (!m_QuestEventCommonMenuCtrl.IsClose()) return;
					m_AlphaMask_Top.SetActive(true);
					m_AlphaMask_Bottom.SetActive(true);
				}

				m_QuestListCtrl.gameObject.SetActive(false);

				// The next view is the part list on normal part 0 with parts unlocked. Otherwise
				// it is the chapter list, at part 1 when parts are locked. It is stored in
				// m_PhotonAfterMode so the page can resume there after Photon is disconnected.
				if (CanMoveToNormalQuestPartOneOrLater && m_SelectChapterCategoryId == 0 && m_SelectPartNo == 0)
				{
					m_PhotonAfterMode = MODE.QUEST_PART_LIST_OPEN_INIT;
				}
				else
				{
					if (!CanMoveToNormalQuestPartOneOrLater)
					{
						m_SelectPartNo = 1;
					}
					m_PhotonAfterMode = MODE.QUEST_CHAPTER_LIST_OPEN_INIT;
				}

				// A live Photon connection is disconnected before the next view opens. The chapter
				// and quest lists are hidden meanwhile.
				if (SA.m_PhotonNetworkCtrl.IsConnected())
				{
					m_QuestChapterListCtrl.gameObject.SetActive(false);
					m_QuestListCtrl.gameObject.SetActive(false);
					ModeChange(MODE.PHOTON_DISCONNECT_INIT);
				}
				else if (m_ShowPhotonErrorDialogFlag)
				{
					// After an earlier disconnect dialog, the error settings are applied and the
					// chapter change path runs instead of the stored next view.
					SetPhotonErrorSetting();

					ModeChange(MODE.QUEST_CHAPTER_CHANGE_INIT);
				}
				else
				{
					// With no Photon connection and no earlier error, the stored view opens at
					// once and the stored mode is reset.
					ModeChange(m_PhotonAfterMode);
					m_PhotonAfterMode = MODE.NONE;
				}
			}
			break;
		case MODE.QUEST_FRIEND_LIST_CLOSE_INIT:
			{
				m_CurrentTime = 0;
				m_QuestHelperListCtrl.CloseRq();

				// Remembers whether the boss list was showing, so QUEST_LIST_OPEN_INIT reopens the
				// same kind of list.
				m_OpenEventBossQuest = m_QuestListCtrl.IsBossQuestList;
				m_SelectHelperVO = null;
				ModeChange(MODE.QUEST_FRIEND_LIST_CLOSE_LOOP);
			}
			break;
		case MODE.QUEST_FRIEND_LIST_CLOSE_LOOP:
			{
				m_QuestHelperListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;

				if (!m_QuestHelperListCtrl.IsClose()) return;
				if (!m_QuestHelperListCtrl.IsCompleteSlide()) return;

				m_QuestHelperListCtrl.gameObject.SetActive(false);
				ModeChange(MODE.QUEST_LIST_OPEN_INIT);
			}
			break;
		// Closes the helper list and then opens the party selection.
		case MODE.QUEST_HELPER_LIST_CLOSE_INIT:
			{
				m_BaseDebug.Log("同行巫剣リストクローズ");

				m_CurrentTime = 0;
				m_QuestHelperListCtrl.CloseRq();

				ModeChange(MODE.QUEST_HELPER_LIST_CLOSE_LOOP);
			}
			break;
		case MODE.QUEST_HELPER_LIST_CLOSE_LOOP:
			{
				m_QuestHelperListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;

				if (!m_QuestHelperListCtrl.IsClose()) return;
				if (!m_QuestHelperListCtrl.IsCompleteSlide()) return;

				m_QuestHelperListCtrl.gameObject.SetActive(false);
				ModeChange(MODE.QUEST_HELPER_SINGLE_OPEN_INIT);
			}
			break;
		// Builds the party selection. Opening the view, and the log entry, follow from the WAIT
		// step.
		case MODE.QUEST_HELPER_SINGLE_OPEN_INIT:
			{
				m_BaseDebug.Log("パーティ選択オープン");

				SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("QUEST_PARTY_SELECT"));

				CreatePartySelect();
				ModeChange(MODE.QUEST_HELPER_SINGLE_OPEN_WAIT);
				SA.m_HadoopLogManager.Add("QUEST_PAGE_PARTY_VIEW");
			}
			break;
		case MODE.QUEST_HELPER_SINGLE_OPEN_WAIT:
			{
				m_QuestPartyGroupCtrl.gameObject.SetActive(true);
				// G events, E6 and prologue chapters hide the experience booster. The arrow in the
				// LOOP uses the same test, so those quests get no arrow either.
				if (m_SelectQuestListVO.event_type == "G" || m_SelectQuestListVO.event_type == "E6" || m_SelectQuestListVO.IsPrologueChapter)
				{
					// 連戦個室専用か、シナリオバトルでは経験値ブーストを表示しない
					m_QuestPartyGroupCtrl.SetDispMode(QuestPartyGroupCtrl.DISP_MODE_WITHOUT_EXP_BOOSTER);
				}
				else
				{
					m_QuestPartyGroupCtrl.SetDispMode(QuestPartyGroupCtrl.DISP_MODE_NORMAL);
				}
				m_QuestPartyGroupCtrl.OpenRq();
				ModeChange(MODE.QUEST_HELPER_SINGLE_OPEN_LOOP);
			}
			break;
		case MODE.QUEST_HELPER_SINGLE_OPEN_LOOP:
			{
				if (!m_QuestPartyGroupCtrl.IsOpen()) break;
				m_QuestPartyGroupCtrl.SetArrow(m_SelectQuestListVO.event_type != "G"
				                               && m_SelectQuestListVO.event_type != "E6"
				                               && !m_SelectQuestListVO.IsPrologueChapter
				                              );

				m_ReturnButtonMode = RETURN_BUTTON_MODE_HELPER_SELECT;
				ModeChange(MODE.CLICK_INIT);
			}
			break;
		case MODE.QUEST_HELPER_SINGLE_CLOSE_INIT:
			{
				m_BaseDebug.Log("同行巫剣単一クローズ");

				m_SelectHelperVO = null;
				m_QuestPartyGroupCtrl.CloseRq();

				ModeChange(MODE.QUEST_HELPER_SINGLE_CLOSE_LOOP);
			}
			break;
		case MODE.QUEST_HELPER_SINGLE_CLOSE_LOOP:
			{
				// QUEST_HELPER_LIST_OPEN_INIT is requested first. When helpers are not shown, a
				// second ModeChange to the quest list follows it. G events re-enable the party
				// buttons and restore the default party, and prologue quests restore the default
				// party too.
				if (!m_QuestPartyGroupCtrl.IsClose()) break;

				m_QuestPartyGroupCtrl.gameObject.SetActive(false);
				ModeChange(MODE.QUEST_HELPER_LIST_OPEN_INIT);
				if (!m_IsShowHelper)
				{
					if (m_SelectQuestListVO.event_type == "G")
					{
						m_QuestPartyGroupCtrl.SetInteractiveButtonsWithColorChange(true);
						m_PartyVO = SVO.party_list.default_party;
					}
					else if (m_SelectQuestVO.IsPrologueChapter())
					{
						m_PartyVO = SVO.party_list.default_party;
					}
					ModeChange(MODE.QUEST_LIST_OPEN_INIT);
				}
			}
			break;
		// Opens the party setup for the continual battle room event. Its LOOP switches the back
		// button to closing that party view.
		case MODE.QUEST_CONTINUAL_BATTLE_ROOM_PARTY_OPEN_INIT:
			{
				m_BaseDebug.Log("連戦個室イベント用パーティ編成オープン");

				SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("CONTINUAL_BATTLE_ROOM_PARTY_HEADER_TEXT"));
				CreateContinualBattleRoomPartySelect();
				ModeChange(MODE.QUEST_CONTINUAL_BATTLE_ROOM_PARTY_OPEN_LOOP);
			}
			break;
		case MODE.QUEST_CONTINUAL_BATTLE_ROOM_PARTY_OPEN_LOOP:
			{
				if (!m_QuestPartyGroupCtrl.IsOpen()) break;
				m_ReturnButtonMode = RETURN_BUTTON_MODE_CLOSE_CONTINUAL_BATTLE_ROOM_PARTY;
				ModeChange(MODE.CLICK_INIT);
			}
			break;
		case MODE.QUEST_CONTINUAL_BATTLE_ROOM_PARTY_CLOSE_INIT:
			{
				m_BaseDebug.Log("連戦個室イベント用パーティ編成クローズ");

				m_QuestPartyGroupCtrl.CloseRq();

				ModeChange(MODE.QUEST_CONTINUAL_BATTLE_ROOM_PARTY_CLOSE_LOOP);
			}
			break;
		case MODE.QUEST_CONTINUAL_BATTLE_ROOM_PARTY_CLOSE_LOOP:
			{
				if (!m_QuestPartyGroupCtrl.IsClose()) break;

				m_QuestPartyGroupCtrl.gameObject.SetActive(false);
				// Continues to m_ChangeModeFromContinualBattleRoomPartyClose, which the caller
				// that closed the party view has set.
				ModeChange(m_ChangeModeFromContinualBattleRoomPartyClose);
			}
			break;
		case MODE.QUEST_HELPER_LIST_OPEN_INIT:
			{
				m_BaseDebug.Log("同行巫剣リストオープン");

				SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("QUEST_HELPER_SELECT"));

				m_QuestHelperListCtrl.SetOnHelperClickCallback(OnHelperClickCallback);
				m_QuestHelperListCtrl.SetOnHelperDetailCallback(OnHelperDetailButtonClickCallback);
				m_QuestHelperListCtrl.Init(m_SelectQuestVO);
				m_QuestHelperListCtrl.UpdateList(SVO.m_HelperListTab);
				m_QuestHelperTabCtrl.SetSelectTab(SVO.m_HelperListTab);
				m_SelectHelperVO = null;
				m_QuestHelperListCtrl.gameObject.SetActive(true);

				m_QuestHelperListCtrl.OpenRq();
				// The party view's display mode is set to hide the experience booster while the
				// helper list is open.
				m_QuestPartyGroupCtrl.SetDispMode(QuestPartyGroupCtrl.DISP_MODE_WITHOUT_EXP_BOOSTER);
				m_CurrentTime = 0;
				ModeChange(MODE.QUEST_HELPER_LIST_OPEN_LOOP);
			}
			break;
		case MODE.QUEST_HELPER_LIST_OPEN_LOOP:
			{
				m_QuestHelperListCtrl.SetTime(m_CurrentTime);
				m_CurrentTime += Time.smoothDeltaTime;

				if (!m_QuestHelperListCtrl.IsOpen()) break;
				if (!m_QuestHelperListCtrl.IsCompleteSlide()) break;

				m_ReturnButtonMode = RETURN_BUTTON_MODE_QUEST_LIST;
				ModeChange(MODE.CLICK_INIT);
			}
			break;
		// A tab change slides the list out, hides the top mask, swaps in the content for
		// SVO.m_HelperListTab, slides back in and shows the mask again.
		case MODE.QUEST_HELPER_TAB_CHANGE_INIT:
			{
				m_QuestHelperTabCtrl.SetSelectTab(SVO.m_HelperListTab);
				m_QuestHelperListCtrl.ListSlideOut();
				ModeChange(MODE.QUEST_HELPER_TAB_CHANGE_OUT_LOOP);
			}
			break;
		case MODE.QUEST_HELPER_TAB_CHANGE_OUT_LOOP:
			{
				if (!m_QuestHelperListCtrl.IsCompleteSlide()) break;
				if (!m_QuestHelperListCtrl.IsListSlideOut()) break;
				m_QuestHelperListCtrl.m_TopMask.gameObject.SetActive(false);
				ModeChange(MODE.QUEST_HELPER_TAB_CHANGE);
			}
			break;
		case MODE.QUEST_HELPER_TAB_CHANGE:
			{
				m_QuestHelperListCtrl.UpdateList(SVO.m_HelperListTab);
				m_QuestHelperListCtrl.ListSlideIn();
				ModeChange(MODE.QUEST_HELPER_TAB_CHANGE_IN_LOOP);
			}
			break;
		case MODE.QUEST_HELPER_TAB_CHANGE_IN_LOOP:
			{
				if (!m_QuestHelperListCtrl.IsCompleteSlide()) break;
				if (!m_QuestHelperListCtrl.IsListSlideIn()) break;
				m_QuestHelperListCtrl.m_TopMask.gameObject.SetActive(true);
				ModeChange(MODE.CLICK_INIT);
			}
			break;
		// Waits for the party group to finish loading, for example after a slide between parties,
		// before input resumes.
		case MODE.PARTY_GROUP_SLIDE_LOOP:
			{
				if (!m_QuestPartyGroupCtrl.IsLoaded()) break;
				ModeChange(MODE.CLICK_INIT);
			}
			break;
		case MODE.COOP_QUEST_MATCHING_OPEN_INIT:
			{
				m_BaseDebug.Log("マッチング待機画面オープン");

				// The co-op lobby shows the matching wait screen. Its back button returns to the
				// quest list.
				m_ReturnButtonMode = RETURN_BUTTON_MODE_QUEST_LIST;

				SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("COOP_TITLE_LOBBY"));

				CreateCoopPartySelect();
				m_QuestPartyGroupCtrl.gameObject.SetActive(true);
				m_QuestPartyGroupCtrl.OpenRq();

				ModeChange(MODE.COOP_QUEST_MATCHING_OPEN_LOOP);
			}
			break;
		case MODE.COOP_QUEST_MATCHING_OPEN_LOOP:
			{
				if (!m_QuestPartyGroupCtrl.IsOpen()) break;

				ModeChange(MODE.CLICK_INIT);
			}
			break;
		case MODE.COOP_QUEST_MATCHING_CLOSE_INIT:
			{
				m_BaseDebug.Log("マッチング待機画面クローズ");
				m_QuestPartyGroupCtrl.CloseRq();
				ModeChange(MODE.COOP_QUEST_MATCHING_CLOSE_LOOP);
			}
			break;
		// After the lobby closes, a dropped connection either takes the error route, after a
		// disconnect dialog, or reconnects and reopens the quest list. A live connection returns
		// straight to the quest list.
		case MODE.COOP_QUEST_MATCHING_CLOSE_LOOP:
			{
				if (!m_QuestPartyGroupCtrl.IsClose()) break;

				m_QuestPartyGroupCtrl.gameObject.SetActive(false);

				m_RadioChatRoot.gameObject.SetActive(false);

				if (!SA.m_PhotonNetworkCtrl.IsConnected())
				{
					if (m_ShowPhotonErrorDialogFlag)
					{
						SetPhotonErrorSetting();

						ModeChange(MODE.QUEST_CHAPTER_CHANGE_INIT);
					}
					else
					{
						m_PhotonAfterMode = MODE.QUEST_LIST_OPEN_INIT;
						ModeChange(MODE.PHOTON_CONNECT_INIT);
					}
				}
				else
				{
					ModeChange(MODE.QUEST_LIST_OPEN_INIT);
				}
			}
			break;
		// The loading screen opens while friend data is fetched. The user info page is entered
		// only after both the data and the loading screen are ready.
		case MODE.QUEST_FRIEND_DETAIL_API_INIT:
			{
				SA.m_ChangeViewLoadingCtrl.OpenRq();

				MemberProxy.GetFriendData(m_SelectHelperVO.user_id);

				ModeChange(MODE.QUEST_FRIEND_DETAIL_API_LOOP);
			}
			break;
		case MODE.QUEST_FRIEND_DETAIL_API_LOOP:
			{
				if (!MemberProxy.m_GetFriendData.m_callback_task_finish) break;
				// The LOOP moves on once the data is in and the loading screen is open. The
				// DIALOG_OPEN step then requests the loading screen again and waits for it before
				// GoToUserInfo.
				if (!SA.m_ChangeViewLoadingCtrl.IsOpen()) break;
				ModeChange(MODE.QUEST_FRIEND_DETAIL_DIALOG_OPEN_INIT);
			}
			break;
		case MODE.QUEST_FRIEND_DETAIL_DIALOG_OPEN_INIT:
			{
				SA.m_ChangeViewLoadingCtrl.OpenRq();

				ModeChange(MODE.QUEST_FRIEND_DETAIL_DIALOG_OPEN_LOOP);
			}
			break;
		case MODE.QUEST_FRIEND_DETAIL_DIALOG_OPEN_LOOP:
			{
				if (!SA.m_ChangeViewLoadingCtrl.IsOpen()) break;

				GoToUserInfo();

				ModeChange(MODE.CLICK_INIT);
			}
			break;
		// Closing the user info page waits for the loading screen before telling that page to
		// close.
		case MODE.QUEST_FRIEND_DETAIL_DIALOG_CLOSE_INIT:
			{
				if (!SA.m_ChangeViewLoadingCtrl.IsOpen()) break;

				SQ_UserInfoPageCtrl.Instance.ModeChange(SQ_UserInfoPageCtrl.MODE.CLOSE_INIT);

				ModeChange(MODE.QUEST_FRIEND_DETAIL_DIALOG_CLOSE_LOOP);
			}
			break;
		case MODE.QUEST_FRIEND_DETAIL_DIALOG_CLOSE_LOOP:
			{
				if (!SA.m_SoundManagerCtrl.IsPlayBGMbyName(QUEST_BGM_NAME))
				{
					SA.m_SoundManagerCtrl.PlayBGM(QUEST_BGM_NAME);
				}

				// The user info scene is unloaded, and the BGM, header title, return button and
				// header parent are restored to this page's values.
				SA.m_SQManager.Unload(SQManager.SQ.USER_INFO);

				SA.m_ChangeViewLoadingCtrl.CloseRq();

				SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("QUEST_HELPER_SELECT"));
				SA.m_HeaderCtrl.SetActiveCommonObject(true);
				SA.m_HeaderCtrl.SetCallbackReturnButton(OnHeaderReturnButtonCallback);
				SA.m_HeaderCtrl.SetParent(m_HeaderLayer);

				ModeChange(MODE.CLICK_INIT);
			}
			break;
		case MODE.QUEST_START_API_INIT:
			{
				// m_RecoverMode names this step while the sound effects are still loading. Until
				// then the case breaks and runs again next frame, calling OpenRq on each pass.
				// Once the request is sent, m_RecoverMode becomes CLICK_INIT.
				m_RecoverMode = m_Mode;

				if (SVO.user_data.IsFinishedTutorial(TutorialManager.CATEGORY.BATTLE))
				{
					SA.m_APILoadingCtrl.OpenRq();
				}

				// SEのロード中は待つ
				if (SA.m_SoundManagerCtrl.m_IsLoading) break;

				// The start request varies. The tutorial sends no booster and no event id.
				// Scenario-only battles send the event id without the booster. Prologue chapters
				// send an empty event id. Every other quest sends the booster toggle and the event
				// id.
				if (!SVO.user_data.IsFinishedTutorial(TutorialManager.CATEGORY.BATTLE))
				{
					QuestProxy.QuestStart(false, "", null);
				}
				else if (SVO.battle_quest.m_battle_quest_mast_VO.battle_type == OutGameConst.BATTLE_TYPE_ONLY_SCENARIO)
				{
					QuestProxy.QuestStart(false, m_SelectQuestListVO.event_id, null);
				}
				else if (SVO.battle_quest.IsPrologueChapter())
				{
					QuestProxy.QuestStart(false, string.Empty, null);
				}
				else
				{
					QuestProxy.QuestStart(m_QuestPartyGroupCtrl.IsUseExpBooster(), m_SelectQuestListVO.event_id, null);
				}

				m_RecoverMode = MODE.CLICK_INIT;
				ModeChange(MODE.QUEST_START_API_LOOP);
			}
			break;
		case MODE.QUEST_START_API_LOOP:
			{
				if (QuestProxy.m_QuestStart.m_callback_task_finish == false) return;

				SA.m_APILoadingCtrl.CloseRq();
				// SecureCheck runs before the status is read, on both success and failure.
				OutGameUtility.SecureCheck(OutGameUtility.SecureCheckScene.BATTLE);
				if (QuestProxy.m_QuestStart.GetStatusCode() == 1)
				{
					HandleError(QuestProxy.m_QuestStart.GetErrorCode());
				}
				else
				{
					QuestStartAPICallSuccess();
				}
			}
			break;
		case MODE.TRIAL_QUEST_START_API_INIT:
			{
				m_RecoverMode = m_Mode;

				SA.m_APILoadingCtrl.OpenRq();

				// SEのロード中は待つ
				if (SA.m_SoundManagerCtrl.m_IsLoading) break;

				// The trial start sends the selected quest and event id. It waits for sound
				// loading the same way the normal start does.
				QuestProxy.TrialQuestStart(m_SelectQuestVO, m_SelectQuestListVO.event_id, null, null);

				m_RecoverMode = MODE.CLICK_INIT;
				ModeChange(MODE.TRIAL_QUEST_START_API_LOOP);
			}
			break;
		case MODE.TRIAL_QUEST_START_API_LOOP:
			{
				if (QuestProxy.m_TrialQuestStart.m_callback_task_finish == false) return;

				SA.m_APILoadingCtrl.CloseRq();
				OutGameUtility.SecureCheck(OutGameUtility.SecureCheckScene.BATTLE);
				if (QuestProxy.m_TrialQuestStart.GetStatusCode() == 1)
				{
					HandleError(QuestProxy.m_TrialQuestStart.GetErrorCode());
				}
				else
				{
					QuestStartAPICallSuccess();
				}

			}
			break;
		// An error dialog with a single OK button, which calls OnOutOfQuestHeldTimeDialogButton.
		// The LOOP waits for that handler to change the mode.
		case MODE.ERROR_OUT_OF_TIME_INIT:
			{
				SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
					text_mast_Proxy.Get_string("TEXT_ERROR"),
					text_mast_Proxy.Get_string("QUEST_ERROR_OUT_OF_TIME"),
					false, string.Empty, null, true, text_mast_Proxy.Get_string("TEXT_OK"), OnOutOfQuestHeldTimeDialogButton,
					false, string.Empty, null, false
				);
				ModeChange(MODE.ERROR_OUT_OF_TIME_LOOP);
			}
			break;
		case MODE.ERROR_OUT_OF_TIME_LOOP:
			{
			}
			break;
		// Closes whichever of the chapter list, party view and helper list are active, then
		// reopens the chapter list.
		case MODE.RETURN_QUEST_SELECT_INIT:
			{
				m_CurrentTime = 0;

				// 章
				if (m_QuestChapterListCtrl.gameObject.activeSelf)
				{
					m_QuestChapterListCtrl.CloseRq();
				}

				// 部隊編成
				if (m_QuestPartyGroupCtrl.gameObject.activeSelf)
				{
					m_QuestPartyGroupCtrl.CloseRq();
				}

				// 同行巫剣リスト
				if (m_QuestHelperListCtrl.gameObject.activeSelf)
				{
					m_QuestHelperListCtrl.CloseRq();
				}

				ModeChange(MODE.RETURN_QUEST_SELECT_LOOP);
			}
			break;
		case MODE.RETURN_QUEST_SELECT_LOOP:
			{
				// The timer advances once per frame and is shared by both sliding lists. A break
				// on an earlier view leaves the later views unchecked until the next frame.
				m_CurrentTime += Time.smoothDeltaTime;

				if (m_QuestChapterListCtrl.gameObject.activeSelf)
				{
					m_QuestChapterListCtrl.SetTime(m_CurrentTime);
					if (!m_QuestChapterListCtrl.IsClose()) break;
					if (!m_QuestChapterListCtrl.IsCompleteSlide()) break;
					m_QuestChapterListCtrl.gameObject.SetActive(false);
				}

				// The party view has no slide timer. Closing it also hides the radio chat.
				if (m_QuestPartyGroupCtrl.gameObject.activeSelf)
				{
					if (!m_QuestPartyGroupCtrl.IsClose()) break;
					m_QuestPartyGroupCtrl.gameObject.SetActive(false);
					m_RadioChatRoot.gameObject.SetActive(false);
				}

				if (m_QuestHelperListCtrl.gameObject.activeSelf)
				{
					m_QuestHelperListCtrl.SetTime(m_CurrentTime);
					if (!m_QuestHelperListCtrl.IsClose()) break;
					if (!m_QuestHelperListCtrl.IsCompleteSlide()) break;
					m_QuestHelperListCtrl.gameObject.SetActive(false);
				}

				ModeChange(MODE.QUEST_CHAPTER_LIST_OPEN_INIT);

			}
			break;
		case MODE.QUEST_PARTY_SET_PARTY_API_INIT:
			{
				m_BaseDebug.Log("PARTY SET_PARTY API");

				// 任務　クエスト一覧からパーティ保存
				if (SVO.user_data.IsFinishedTutorial(TutorialManager.CATEGORY.BATTLE))
				{
					SA.m_APILoadingCtrl.OpenRq();
				}
				PartyProxy.SetParty(m_PartyVO, null, null);
				// m_RecoverMode becomes CLICK_INIT before the save request completes.
				m_RecoverMode = MODE.CLICK_INIT;
				ModeChange(MODE.QUEST_PARTY_SET_PARTY_API_LOOP);
			}
			break;
		case MODE.QUEST_PARTY_SET_PARTY_API_LOOP:
			{
				if (PartyProxy.m_SetParty.m_callback_task_finish == false) break;

				if (PartyProxy.m_SetParty.GetStatusCode() == 1)
				{
					HandleError(PartyProxy.m_SetParty.GetErrorCode());
				}
				else
				{
					SA.m_APILoadingCtrl.CloseRq();
					ModeChange(MODE.QUEST_SET_DEFAULT_PARTY_API_INIT);
				}
			}
			break;
		case MODE.CONTINUAL_BATTLE_ROOM_PARTY_LIST_API_INIT:
			{
				m_BaseDebug.Log("CONTINUAL_BATTLE_ROOM_PARTY_LIST_API");

				// m_RecoverMode names the normal party list step rather than this one. The third
				// List argument differs from the startup call.
				m_RecoverMode = MODE.PARTY_LIST_API_INIT;
				PartyProxy.List(null, null, true);
				ModeChange(MODE.CONTINUAL_BATTLE_ROOM_PARTY_LIST_API_LOOP);
			}
			break;
		case MODE.CONTINUAL_BATTLE_ROOM_PARTY_LIST_API_LOOP:
			{
				if (PartyProxy.m_List.m_callback_task_finish == false) break;

				if (PartyProxy.m_List.GetStatusCode() == 1)
				{
					SA.m_APILoadingCtrl.CloseRq();
					HandleError(PartyProxy.m_List.GetErrorCode());
				}
				else
				{
					SA.m_APILoadingCtrl.CloseRq();
					// Party number 10 from the fetched list gets the leader and both sub
					// characters, with their group and id fields, copied from
					// SVO.m_ContinualBattleRoomPartyVO.
					m_ContinualBattleRoomPartyVO = SVO.party_list.party.Find(x => x.party_no == 10);
					m_ContinualBattleRoomPartyVO.leader_chara = SVO.m_ContinualBattleRoomPartyVO.leader_chara;
					m_ContinualBattleRoomPartyVO.leader_chara_group_id = SVO.m_ContinualBattleRoomPartyVO.leader_chara_group_id;
					m_ContinualBattleRoomPartyVO.leader_chara_id = SVO.m_ContinualBattleRoomPartyVO.leader_chara_id;
					m_ContinualBattleRoomPartyVO.sub1_chara = SVO.m_ContinualBattleRoomPartyVO.sub1_chara;
					m_ContinualBattleRoomPartyVO.sub1_chara_group_id = SVO.m_ContinualBattleRoomPartyVO.sub1_chara_group_id;
					m_ContinualBattleRoomPartyVO.sub1_chara_id = SVO.m_ContinualBattleRoomPartyVO.sub1_chara_id;
					m_ContinualBattleRoomPartyVO.sub2_chara = SVO.m_ContinualBattleRoomPartyVO.sub2_chara;
					m_ContinualBattleRoomPartyVO.sub2_chara_group_id = SVO.m_ContinualBattleRoomPartyVO.sub2_chara_group_id;
					m_ContinualBattleRoomPartyVO.sub2_chara_id = SVO.m_ContinualBattleRoomPartyVO.sub2_chara_id;
					// The SVO holder is replaced with an empty PartyVO once its characters have
					// been copied.
					SVO.m_ContinualBattleRoomPartyVO = new PartyVO();
					ModeChange(MODE.QUEST_CONTINUAL_BATTLE_ROOM_PARTY_OPEN_INIT);
				}
			}
			break;
		case MODE.CONTINUAL_BATTLE_ROOM_PARTY_SET_PARTY_API_INIT:
			{
				m_BaseDebug.Log("CONTINUAL_BATTLE_ROOM_PARTY_SET_PARTY_API_INIT");

				// 任務　クエスト一覧からパーティ保存
				if (SVO.user_data.IsFinishedTutorial(TutorialManager.CATEGORY.BATTLE))
				{
					SA.m_APILoadingCtrl.OpenRq();
				}
				PartyProxy.SetParty(m_ContinualBattleRoomPartyVO, null, null);
				m_RecoverMode = MODE.CLICK_INIT;
				ModeChange(MODE.CONTINUAL_BATTLE_ROOM_PARTY_SET_PARTY_API_LOOP);
			}
			break;
		case MODE.CONTINUAL_BATTLE_ROOM_PARTY_SET_PARTY_API_LOOP:
			{
				if (PartyProxy.m_SetParty.m_callback_task_finish == false) break;

				if (PartyProxy.m_SetParty.GetStatusCode() == 1)
				{
					HandleError(PartyProxy.m_SetParty.GetErrorCode());
				}
				else
				{
					SA.m_APILoadingCtrl.CloseRq();
					// After the party is saved, the quest start follows through OnQuestStart.
					OnQuestStart();
				}
			}
			break;
		case MODE.QUEST_SET_DEFAULT_PARTY_API_INIT:
			{

				// 任務　クエスト一覧からパーティ保存
				if (SVO.user_data.IsFinishedTutorial(TutorialManager.CATEGORY.BATTLE))
				{
					SA.m_APILoadingCtrl.OpenRq();
				}
				PartyProxy.SetDefault(m_PartyVO, null, null);
				ModeChange(MODE.QUEST_SET_DEFAULT_PARTY_API_LOOP);
			}
			break;
		case MODE.QUEST_SET_DEFAULT_PARTY_API_LOOP:
			{
				if (PartyProxy.m_SetDefault.m_callback_task_finish == false) break;

				SA.m_APILoadingCtrl.CloseRq();
				if (PartyProxy.m_SetDefault.GetStatusCode() == 1)
				{
					HandleError(PartyProxy.m_SetDefault.GetErrorCode());
				}
				else
				{
					// Tutorial players start the quest immediately and are set to leave for battle
					// after closing. Other players close the page.
					if (!SVO.user_data.IsFinishedTutorial(TutorialManager.CATEGORY.BATTLE))
					{
						ModeChange(MODE.QUEST_START_API_INIT);

						AfterCloseModeChange(MODE.MY_BATTLE_LOOP);
					}
					else
					{
						ModeChange(MODE.CLOSE_INIT);
					}
				}
			}
			break;
		case MODE.CLICK_INIT:
			{
				// A stored all-clear value of 0 shows the all-clear dialog. Its close button
				// stores 1, so the dialog is not shown again. The default of -1, for an unset key,
				// shows nothing.
				if (PlayerPrefsEx.GetInt(OutGameConst.key_ClearAllQuest, -1) == 0)
				{
					SA.m_CommonDialogCtrl.OpenRq(
						CommonDialogCtrl.TYPE_SMALL,
						text_mast_Proxy.Get_string("QUEST_RESULT_ALL_CLEAR_TITLE"),
						text_mast_Proxy.Get_string("QUEST_RESULT_ALL_CLEAR_MESSAGE"),
						false,
						string.Empty,
						null,
						true,
						text_mast_Proxy.Get_string("TEXT_CLOSE"),
						() =>
						{
							PlayerPrefsEx.SetInt(OutGameConst.key_ClearAllQuest, 1);
							PlayerPrefsEx.Save(); //.SetInt()の後は必ずSETして個人設定情報を保存する

							SA.m_SoundManagerCtrl.PlayCommonSE(0);
							SA.m_CommonDialogCtrl.CloseRq();
						},
						false,
						string.Empty,
						null,
						false);
				}

				m_BaseDebug.Log("クリック待ち");
				// Every entry into the input state clears the click lock and the reload request.
				m_ClickLock = false;
				m_NeedQuestPageReload = false;
				ModeChange(MODE.CLICK_LOOP);
			}
			break;
		// The idle state for input. In order, it checks for a pending owner change, a reload
		// request, a lost Photon connection while in co-op, and a queued co-op sortie.
		case MODE.CLICK_LOOP:
			{
				if (m_RunOwnerChange)
				{
					ModeChange(MODE.COOP_ROOM_CHANGE_OWNER_API_INIT_FOR_CLICK_LOOP);
					return;
				}

				if (m_NeedQuestPageReload)
				{
					m_ClickLock = true;
					ModeChange(MODE.QUEST_LIST_API_INIT);
				}

				if (m_SelectChapterCategoryId == (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.COOP && SA.m_PhotonNetworkCtrl.IsConnected() == false)
				{
					// A lost connection is ignored while no co-op character is chosen or a jump is
					// waiting. Otherwise the info dialog is closed, co-op state is cleared and the
					// disconnect dialog opens.
					if (SVO.battle_coop_chara == null || SVO.QuestJumpState == OutGameConst.JUMP_STATE_WAIT)
					{
						break;
					}
					if (!m_QuestInfoDialogCtrl.IsClose())
					{
						m_QuestInfoDialogCtrl.Close();
					}
					ClearCoopParam();
					ModeChange(MODE.PHOTON_DISCONNECTED_DIALOG_INIT);
				}
				else if (m_CoopSortie != COOP_SORTIE.NONE)
				{
					// The request is reset before GoCoopSortie runs, so it runs once. GO_FORCE
					// passes true.
					var isForce = m_CoopSortie == COOP_SORTIE.GO_FORCE;
					m_CoopSortie = COOP_SORTIE.NONE;

					GoCoopSortie(isForce);
				}
				else
				{
					break;
				}
			}
			break;
		case MODE.CLOSE_INIT:
			{
				// A party other than the default, and not number 999, is first saved as the
				// default. For players past the tutorial, that step returns here.
				if (m_PartyVO != null && m_PartyVO.party_no != SVO.party_list.default_party_no && m_PartyVO.party_no != 999)
				{
					ModeChange(MODE.QUEST_SET_DEFAULT_PARTY_API_INIT);
				}
				else
				{
					if (SVO.user_data.IsFinishedTutorial(TutorialManager.CATEGORY.BATTLE))
					{
						// The comic image on the loading screen is shown unless the page is
						// leaving for battle.
						SA.m_ChangeViewLoadingCtrl.ComicImageCtrl.IsShowComicImage = m_AfterCloseMode != MODE.MY_BATTLE_LOOP;
						SA.m_ChangeViewLoadingCtrl.ComicImageCtrl.CacheClear();
						SA.m_ChangeViewLoadingCtrl.OpenRq();
					}
					// The page hierarchy is saved before the loading screen finishes opening.
					QuestProxy.SaveQuestPageHierarchy();
					ModeChange(MODE.CLOSE_LOOP);
				}
			}
			break;
		case MODE.CLOSE_LOOP:
			{
				// Tutorial players skip the wait, since their loading screen was not opened.
				if (SVO.user_data.IsFinishedTutorial(TutorialManager.CATEGORY.BATTLE) && !SA.m_ChangeViewLoadingCtrl.IsOpen()) break;

				MiniCharaManagerCtrl.Instance.ReturnAll();

				// m_Mode is assigned directly so the target can be tested and rewritten before
				// ModeChange. Leaving for battle first closes the header, MY_PAGE loads that
				// scene, and CLOSE reloads this page with the saved hierarchy. The difficulty is
				// kept only for battle.
				m_Mode = m_AfterCloseMode;
				if (m_Mode != MODE.MY_BATTLE_LOOP)
				{
					SVO.m_QuestDifficulty = OutGameConst.QUEST_DIFFICULTY_NONE;
				}

				if (m_Mode == MODE.MY_BATTLE_LOOP)
				{
					m_Mode = MODE.MY_BATTLE_CLOSE_HEADER_INIT;
				}
				else if (m_Mode == MODE.MY_PAGE_LOOP)
				{
					SA.m_SQManager.LoadAsync(SQManager.SQ.MY_PAGE);
				}
				else if (m_Mode == MODE.CLOSE)
				{
					QuestProxy.LoadQuestPageHierarchy();
					SA.m_SQManager.LoadAsync(SQManager.SQ.QUEST_PAGE);
				}

				ModeChange(m_Mode);

			}
			break;
		case MODE.MY_BATTLE_CLOSE_HEADER_INIT:
			{
				m_BaseDebug.Log("ヘッダークローズ開始");

				SA.m_HeaderCtrl.SetActiveUiObject(false);
				SA.m_HeaderCtrl.SetActiveBgObject(false);
				SA.m_HeaderCtrl.CloseRq();

				ModeChange(MODE.MY_BATTLE_CLOSE_HEADER_LOOP);
			}
			break;
		case MODE.MY_BATTLE_CLOSE_HEADER_LOOP:
			{
				// Once the header has closed, the battle scene loads and the page parks in
				// MY_BATTLE_LOOP.
				if (!SA.m_HeaderCtrl.IsClose()) break;

				m_BaseDebug.Log("ヘッダークローズ完了");

				SA.m_SQManager.LoadAsync(SQManager.SQ.BATTLE);
				ModeChange(MODE.MY_BATTLE_LOOP);
				break;
			}
		// Each GO_TO pair opens the loading screen, waits for it, loads the target scene and parks
		// in NONE.
		case MODE.GO_TO_SQ_PARTY_INIT:
			{
				SA.m_ChangeViewLoadingCtrl.OpenRq();
				ModeChange(MODE.GO_TO_SQ_PARTY_LOOP);
				break;
			}
		case MODE.GO_TO_SQ_PARTY_LOOP:
			{
				if (!SA.m_ChangeViewLoadingCtrl.IsOpen()) break;

				SA.m_SQManager.LoadAsync(SQManager.SQ.PARTY);
				ModeChange(MODE.NONE);
				break;
			}
		case MODE.GO_TO_SQ_CHARA_INFO_EQUIP_INIT:
			{
				SA.m_ChangeViewLoadingCtrl.OpenRq();
				ModeChange(MODE.GO_TO_SQ_CHARA_INFO_EQUIP_LOOP);
				break;
			}
		case MODE.GO_TO_SQ_CHARA_INFO_EQUIP_LOOP:
			{
				if (!SA.m_ChangeViewLoadingCtrl.IsOpen()) break;

				SA.m_SQManager.LoadAsync(SQManager.SQ.CHARACTER_INFO);
				ModeChange(MODE.NONE);
			}
			break;
		case MODE.GO_TO_EXCHANGE_INIT:
			{
				SA.m_ChangeViewLoadingCtrl.OpenRq();
				ModeChange(MODE.GO_TO_EXCHANGE_LOOP);
				break;
			}
		case MODE.GO_TO_EXCHANGE_LOOP:
			{
				if (!SA.m_ChangeViewLoadingCtrl.IsOpen()) break;
				SA.m_SQManager.LoadAsync(SQManager.SQ.SHOP);
				ModeChange(MODE.NONE);
			}
			break;
		case MODE.GO_TO_GACHA_INIT:
			{
				SA.m_ChangeViewLoadingCtrl.OpenRq();
				ModeChange(MODE.GO_TO_GACHA_LOOP);
			}
			break;
		case MODE.GO_TO_GACHA_LOOP:
			{
				if (!SA.m_ChangeViewLoadingCtrl.IsOpen()) break;

				SA.m_SQManager.LoadAsync(SQManager.SQ.GACHA);
				ModeChange(MODE.NONE);
				break;
			}
		case MODE.GO_TO_MISSION_INIT:
			{
				SA.m_ChangeViewLoadingCtrl.OpenRq();
				ModeChange(MODE.GO_TO_MISSION_LOOP);
			}
			break;
		case MODE.GO_TO_MISSION_LOOP:
			{
				if (!SA.m_ChangeViewLoadingCtrl.IsOpen()) break;

				SA.m_SQManager.LoadAsync(SQManager.SQ.DAILY_MISSION);
				ModeChange(MODE.NONE);
				break;
			}
		// The new-player scene loads without the loading screen. Only the API overlay is closed.
		case MODE.GO_TO_SQ_NEW_PLAYER_INIT:
			{
				SA.m_APILoadingCtrl.CloseRq();
				ModeChange(MODE.GO_TO_SQ_NEW_PLAYER_LOOP);
				break;
			}
		case MODE.GO_TO_SQ_NEW_PLAYER_LOOP:
			{
				SA.m_SQManager.LoadAsync(SQManager.SQ.NEW_PLAYER);
				ModeChange(MODE.NONE);
				break;
			}
		case MODE.BOOST_PURCHASE_LIST_API_INIT:
			{
				SA.m_APILoadingCtrl.OpenRq();
				// Boost purchase: the shop list is fetched into m_BaseProxy, and the recover
				// dialog is shown with sound enabled. The empty LOOPs wait for the dialog's
				// buttons.
				m_BaseProxy = GoldShopProxy.List();
				ModeChange(MODE.BOOST_PURCHASE_LIST_API_LOOP);
				m_RecoverMode = m_Mode;
				break;
			}
		case MODE.BOOST_PURCHASE_LIST_API_LOOP:
			{
				if (m_BaseProxy.m_callback_task_finish == false) break;

				SA.m_APILoadingCtrl.CloseRq();
				if (m_BaseProxy.GetStatusCode() == 1)
				{
					HandleError(m_BaseProxy.GetErrorCode());
				}
				else
				{
					// m_BaseProxy is cleared after a successful response and is reused by the
					// purchase request.
					m_BaseProxy = null;
					m_QuestBoostRecoverDialogCtrl.SetPlaySe(true);
					ModeChange(MODE.BOOST_PURCHASE_LIST_INIT);
				}
				break;
			}
		case MODE.BOOST_PURCHASE_LIST_INIT:
			{
				ShowBoostRecoverDialog();
				ModeChange(MODE.BOOST_PURCHASE_LIST_LOOP);
				break;
			}
		case MODE.BOOST_PURCHASE_LIST_LOOP:
			{
				break;
			}
		case MODE.BOOST_PURCHASE_CONFIRM_INIT:
			{
				ShowBoostItemBuyConfirmDialog();
				ModeChange(MODE.BOOST_PURCHASE_CONFIRM_LOOP);
				break;
			}
		case MODE.BOOST_PURCHASE_CONFIRM_LOOP:
			{
				break;
			}
		case MODE.BOOST_PURCHASE_API_INIT:
			{
				SA.m_APILoadingCtrl.OpenRq();
				// The purchase sends the dialog's gold choice. m_RecoverMode names the confirm
				// step, so a failure relates back to confirming.
				m_BaseProxy = GoldShopProxy.ExpBoost(m_QuestBoostRecoverDialogCtrl.IsSelectedGold());
				ModeChange(MODE.BOOST_PURCHASE_API_LOOP);
				m_RecoverMode = MODE.BOOST_PURCHASE_CONFIRM_INIT;
				break;
			}
		case MODE.BOOST_PURCHASE_API_LOOP:
			{
				if (m_BaseProxy.m_callback_task_finish == false) break;

				SA.m_APILoadingCtrl.CloseRq();
				if (m_BaseProxy.GetStatusCode() == 1)
				{
					HandleError(m_BaseProxy.GetErrorCode());
				}
				else
				{
					m_BaseProxy = null;
					// On success the header coins refresh and the party view is rebuilt. Normal
					// chapters pass no chapter list.
					UpdateHeaderCoin();
					if (m_SelectQuestListVO.chapter_type == "N")
					{
						m_QuestPartyGroupCtrl.Set(m_SelectQuestVO, null, OnQuestInfoButtonClickCallback);
					}
					else
					{
						m_QuestPartyGroupCtrl.Set(m_SelectQuestVO, m_SelectQuestListVO, OnQuestInfoButtonClickCallback);

					}
					ModeChange(MODE.CLICK_INIT);
				}
				break;
			}
		case MODE.SHOP_IAP_DIALOG_INIT:
			{
				OpenIapList();
				ModeChange(MODE.SHOP_IAP_DIALOG_LOOP);
				break;
			}
		case MODE.SHOP_IAP_DIALOG_LOOP:
			{
				break;
			}
		case MODE.ADVENTURE_PART_INIT:
			{
				// Plays the scenario before battle. Once the loading screen is open, the adventure
				// scene is configured through SVO fields and loaded additively, and its load
				// callback runs it.
				if (!SA.m_ChangeViewLoadingCtrl.IsOpen()) break;

				// シナリオ開始
				string scriptName = AdventureConst.mfGetMainScenarioName(SVO.battle_quest.m_battle_quest_mast_VO, AdventureConst.enBattleScenario.Before);
				SVO._AdventureScriptParsed = null;
				SVO._AdventureIsReady = true;
				SVO._AdventureCharaID = string.Empty;
				SVO._AdventureScenarioID = scriptName;
				SVO._AdventureCallCsRead = true;

				SA.m_SQManager.LoadAsyncAdditive(SQManager.SQ.ADVENTURE, (() =>
					{
						SQ_AdventureCtrl.Instance.Run(false, true);
					}));

				ModeChange(MODE.ADVENTURE_PART_WAIT);

				break;
			}
		// Waits until the adventure instance exists and has loaded, then closes the loading screen
		// and starts it.
		case MODE.ADVENTURE_PART_WAIT:
			{
				if (SQ_AdventureCtrl.Instance == null) break;
				if (!SQ_AdventureCtrl.Instance.IsLoadFinish()) break;
				SA.m_ChangeViewLoadingCtrl.CloseRq();
				SQ_AdventureCtrl.Instance.StartAdv();
				ModeChange(MODE.ADVENTURE_PART_LOOP);
				break;
			}
		case MODE.ADVENTURE_PART_LOOP:
			{
				// When the scenario finishes, the loading screen opens again before the scene is
				// unloaded.
				if (SQ_AdventureCtrl.Instance.IsFinish())
				{
					SA.m_ChangeViewLoadingCtrl.OpenRq();
					ModeChange(MODE.ADVENTURE_FINISH);
				}

				break;
			}
		case MODE.ADVENTURE_FINISH:
			{
				if (!SA.m_ChangeViewLoadingCtrl.IsOpen()) break;
				SA.m_SQManager.Unload(SQManager.SQ.ADVENTURE);

				// ボイスロード
				var voiceKeyId = SVO.battle_party.leader_chara.voice_key_id;
				// The voice category is unloaded, and the party leader's voice bank loads under
				// VOICE_KEY.
				SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);
				SA.m_SoundManagerCtrl.LoadAsync(
					Adx2Const.CATEGORY.VOICE,
					VOICE_KEY,
					string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT, voiceKeyId),
					string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT, voiceKeyId),
					false);

				m_IsFinishedOnlyScenarioQuest = true;
				// Scenario-only quests register their result, through the trial register for G
				// events, and reload the quest list. Other quests go on to the start request and
				// then to battle.
				if (SVO.battle_quest.m_battle_quest_mast_VO.battle_type == OutGameConst.BATTLE_TYPE_ONLY_SCENARIO)
				{
					event_control_mast_VO event_control_mast_VO = event_control_mast_Proxy.GetEventControlMastFromChapterId(SVO.battle_quest.chapter_id);

					if (event_control_mast_VO != null && event_control_mast_VO.event_type == "G")
					{
						ModeChange(MODE.TRIAL_QUEST_RESULT_API_INIT);
					}
					else
					{
						ModeChange(MODE.QUEST_RESULT_API_INIT);
					}
				}
				else
				{
					ModeChange(MODE.QUEST_START_API_INIT);
					AfterCloseModeChange(MODE.MY_BATTLE_LOOP);
				}
			}
			break;
		case MODE.QUEST_RESULT_API_INIT:
			{
				m_RecoverMode = MODE.QUEST_RESULT_API_INIT;

				// A scenario-only quest registers a result built from empty values with
				// m_QuestResult set to "clear".
				if (SVO.battle_quest.m_battle_quest_mast_VO.battle_type == OutGameConst.BATTLE_TYPE_ONLY_SCENARIO)
				{

					// 補てんデータ
					SVO.m_QuestRegisterBattleVO = new QuestRegisterBattleVO(null, null, "", 0, null, "", 0, 0, 0, 0, 0, 0, false, 0, null, null, null, null);
					SVO.m_QuestRegisterBattleVO.m_QuestResult = "clear";
				}

				QuestProxy.QuestRegister();
				ModeChange(MODE.QUEST_RESULT_API_LOOP);
				break;
			}
		case MODE.QUEST_RESULT_API_LOOP:
			{
				if (QuestProxy.m_QuestRegister.m_callback_task_finish == false) return;

				if (QuestProxy.m_QuestRegister.GetStatusCode() == 1)
				{
					HandleError(QuestProxy.m_QuestRegister.GetErrorCode());
				}
				else
				{
					ModeChange(MODE.QUEST_LIST_API_INIT);
				}
			}
			break;
		//-------------------------------------------------------------
		case MODE.TRIAL_QUEST_RESULT_API_INIT:
			{
				// The trial register mirrors QUEST_RESULT_API_INIT and also reloads the quest list
				// on success.
				m_RecoverMode = MODE.TRIAL_QUEST_RESULT_API_INIT;

				if (SVO.battle_quest.m_battle_quest_mast_VO.battle_type == OutGameConst.BATTLE_TYPE_ONLY_SCENARIO)
				{

					// 補てんデータ
					SVO.m_QuestRegisterBattleVO = new QuestRegisterBattleVO(null, null, "", 0, null, "", 0, 0, 0, 0, 0, 0, false, 0, null, null, null, null);
					SVO.m_QuestRegisterBattleVO.m_QuestResult = "clear";
				}

				QuestProxy.TrialQuestRegister();
				ModeChange(MODE.TRIAL_QUEST_RESULT_API_LOOP);
				break;
			}
		case MODE.TRIAL_QUEST_RESULT_API_LOOP:
			{
				if (QuestProxy.m_TrialQuestRegister.m_callback_task_finish == false) return;

				if (QuestProxy.m_TrialQuestRegister.GetStatusCode() == 1)
				{
					HandleError(QuestProxy.m_TrialQuestRegister.GetErrorCode());
				}
				else
				{
					ModeChange(MODE.QUEST_LIST_API_INIT);
				}
			}
			break;
		// Opens the lobby party view and radio chat, and sets this player's phase for everyone.
		case MODE.COOP_PARTY_UI_OPEN_INIT:
			{
				m_QuestPartyGroupCtrl.gameObject.SetActive(true);
				m_RadioChatRoot.gameObject.SetActive(true);

				// Coop値更新
				SA.m_PhotonNetworkCtrl.UpdatePlayerPhaseEverywhere(1);

				// 編集には入らずにスキルパネルから遷移してきた巫剣のスキル情報で全員のパーティ、編成更新
				if (m_ChangeToUseCoopChara)
				{
					// A character picked from the list without editing replaces the player's co-op
					// character. The view is rebuilt and the character is sent to the room. The
					// flag is cleared afterwards.
					SVO.battle_coop_party.player.chara = new CharaVO(SVO.battle_coop_chara);
					m_QuestPartyGroupCtrl.Make(SVO.battle_coop_party, m_SelectQuestVO, OnCoopChangeCharaButtonCallback, m_CoopForceSortieCountDownInfo.is_running);
					SA.m_PhotonNetworkCtrl.SetPlayerCustomProperties(SVO.battle_coop_party.MakePlayerCharaHash());
					SA.m_PhotonNetworkCtrl.UpdatePlayerCharaPropertyEverywhere();
					m_ChangeToUseCoopChara = false;
				}

				m_QuestPartyGroupCtrl.OpenRq();
				ModeChange(MODE.COOP_PARTY_UI_OPEN_LOOP);
			}
			break;
		case MODE.COOP_PARTY_UI_OPEN_LOOP:
			{
				if (!m_QuestPartyGroupCtrl.IsOpen()) break;
				ModeChange(MODE.CLICK_INIT);
			}
			break;
		case MODE.COOP_PARTY_UI_CLOSE_INIT:
			{
				m_QuestPartyGroupCtrl.CloseRq();
				ModeChange(MODE.COOP_PARTY_UI_CLOSE_LOOP);
			}
			break;
		// After the lobby closes, the character list opens so the player can change the co-op
		// character.
		case MODE.COOP_PARTY_UI_CLOSE_LOOP:
			{
				if (!m_QuestPartyGroupCtrl.IsClose()) break;
				m_QuestPartyGroupCtrl.gameObject.SetActive(false);
				m_RadioChatRoot.gameObject.SetActive(false);
				ModeChange(MODE.CHARA_LIST_OPEN_INIT);
			}
			break;
		case MODE.CHARA_LIST_OPEN_INIT:
			{
				m_BaseDebug.Log("巫剣リストオープン");

				m_SortableCharaListCtrl.gameObject.SetActive(true);
				// The list is sorted again each time it opens.
				m_SortableCharaListCtrl.Sort();
				m_SortableCharaListCtrl.OpenRq();

				ModeChange(MODE.CHARA_LIST_OPEN_LOOP);
			}
			break;
		case MODE.CHARA_LIST_OPEN_LOOP:
			{
				if (!m_SortableCharaListCtrl.IsOpen()) break;

				// The current return mode is kept in m_PreReturnButton while the back button
				// closes the character list.
				m_PreReturnButton = m_ReturnButtonMode;

				m_ReturnButtonMode = RETURN_BUTTON_MODE_CLOSE_CHARA_LIST;

				ModeChange(MODE.CLICK_INIT);
			}
			break;
		case MODE.CHARA_LIST_CLOSE_INIT:
			{
				m_BaseDebug.Log("巫剣リストクローズ");

				m_SortableCharaListCtrl.CloseRq();

				ModeChange(MODE.CHARA_LIST_CLOSE_LOOP);
			}
			break;
		case MODE.CHARA_LIST_CLOSE_LOOP:
			{
				if (!m_SortableCharaListCtrl.IsClose()) break;

				// Restores and clears the saved return mode. A live connection reopens the lobby.
				m_ReturnButtonMode = m_PreReturnButton;
				m_PreReturnButton = 0;

				m_SortableCharaListCtrl.gameObject.SetActive(false);

				if (SA.m_PhotonNetworkCtrl.IsConnected() == true)
				{
					ModeChange(MODE.COOP_PARTY_UI_OPEN_INIT);
				}
				else
				{
					m_ChangeToUseCoopChara = false;
					// Disconnected with no co-op character, the page falls back to the normal
					// category at the part or chapter level. After an error dialog it takes the
					// error route, and otherwise it reconnects.
					if (SVO.battle_coop_chara == null)
					{
						if (CanMoveToNormalQuestPartOneOrLater)
						{
							m_SelectPartNo = 0;
							ModeChange(MODE.QUEST_PART_LIST_OPEN_INIT);
						}
						else
						{
							m_SelectPartNo = 1;
							ModeChange(MODE.QUEST_CHAPTER_CHANGE_INIT);
						}

						m_SelectChapterCategoryId = (int)QuestCategoryButtonListCtrl.CHAPTER_CATEGORY_ID.NORMAL;
						m_SelectQuestListVO = null;
						ClearCoopParam();

					}
					else if (m_ShowPhotonErrorDialogFlag)
					{
						SetPhotonErrorSetting();
						ModeChange(MODE.QUEST_CHAPTER_CHANGE_INIT);
					}
					else
					{
						m_PhotonAfterMode = MODE.QUEST_SKIP_TO_LIST_WAIT;
						ModeChange(MODE.PHOTON_CONNECT_INIT);
					}
				}
			}
			break;
		case MODE.CONTINUAL_BATTLE_ROOM_CHARA_LIST_OPEN_INIT:
			{
				m_SortableCharaListCtrl.gameObject.SetActive(true);
				// The shared sortable list is switched to continual battle room mode with its own
				// icon and remove callbacks. The all-clear state of the selected event is passed
				// in.
				m_SortableCharaListCtrl.SetSortableCharaListType(SortableCharaListType.CONTINUAL_BATTLE_ROOM);
				m_SortableCharaListCtrl.DisableIconFromDefendingChara();
				m_SortableCharaListCtrl.SetIconClickCallback(OnCharaIconOfContinualBattleRoomCharaListClickCallback);
				m_SortableCharaListCtrl.SetRemoveButtonClickCallback(OnContinualBattleRoomCharaListRemoveButtonClickCallback);
				m_SortableCharaListCtrl.SetIsAllClear(IsAllClearSelectQuestFromEvent(m_SelectQuestListVO.event_id));
				m_SortableCharaListCtrl.Sort();
				m_SortableCharaListCtrl.OpenRq();

				m_ReturnButtonMode = RETURN_BUTTON_MODE_CLOSE_CONTINUAL_BATTLE_ROOM_CHARA_LIST;

				ModeChange(MODE.CONTINUAL_BATTLE_ROOM_CHARA_LIST_OPEN_LOOP);
			}
			break;
		case MODE.CONTINUAL_BATTLE_ROOM_CHARA_LIST_OPEN_LOOP:
			{
				if (!m_SortableCharaListCtrl.IsOpen()) break;

				ModeChange(MODE.CLICK_INIT);
			}
			break;
		case MODE.CONTINUAL_BATTLE_ROOM_CHARA_LIST_CLOSE_INIT:
			{
				m_SortableCharaListCtrl.CloseRq();

				ModeChange(MODE.CONTINUAL_BATTLE_ROOM_CHARA_LIST_CLOSE_LOOP);
			}
			break;
		case MODE.CONTINUAL_BATTLE_ROOM_CHARA_LIST_CLOSE_LOOP:
			{
				if (!m_SortableCharaListCtrl.IsClose()) break;

				m_SortableCharaListCtrl.gameObject.SetActive(false);
				// Closing switches the list back to COOP with the co-op icon callback and no
				// remove callback, the settings COM_UI_INIT set up.
				m_SortableCharaListCtrl.SetSortableCharaListType(SortableCharaListType.COOP);
				m_SortableCharaListCtrl.SetIconClickCallback(OnCharaIconOfCharaListClickCallback);
				m_SortableCharaListCtrl.SetRemoveButtonClickCallback(null);

				ModeChange(MODE.QUEST_CONTINUAL_BATTLE_ROOM_PARTY_OPEN_INIT);
			}
			break;
		case MODE.CHARA_SORT_DIALOG_OPEN_INIT:
			{
				m_BaseDebug.Log("巫剣ソートダイアログオープン");

				m_CharaSortDialogCtrl.gameObject.SetActive(true);
				m_CharaSortDialogCtrl.OpenRq();

				ModeChange(MODE.CHARA_SORT_DIALOG_OPEN_LOOP);
			}
			break;
		case MODE.CHARA_SORT_DIALOG_OPEN_LOOP:
			{
				if (!m_CharaSortDialogCtrl.IsOpen()) break;

				ModeChange(MODE.CLICK_INIT);
			}
			break;
		case MODE.CHARA_SORT_DIALOG_CLOSE_INIT:
			{
				m_BaseDebug.Log("巫剣ソートダイアログクローズ");

				m_CharaSortDialogCtrl.CloseRq();

				ModeChange(MODE.CHARA_SORT_DIALOG_CLOSE_LOOP);
			}
			break;
		case MODE.CHARA_SORT_DIALOG_CLOSE_LOOP:
			{
				if (!m_CharaSortDialogCtrl.IsClose()) break;

				m_CharaSortDialogCtrl.gameObject.SetActive(false);

				ModeChange(MODE.CLICK_INIT);
			}
			break;
		// Opens the shop through the header's add-coin handler. The LOOP waits for the dialog
		// instance to exist and then to close.
		case MODE.IAP_DIALOG_OPEN_INIT:
			{
				SA.m_HeaderCtrl.OnAddGoldCoinButtonCallback();
				ModeChange(MODE.IAP_DIALOG_OPEN_LOOP);
			}
			break;
		case MODE.IAP_DIALOG_OPEN_LOOP:
			{
				if (SQ_ShopDialogCtrl.Instance == null) break;
				if (SQ_ShopDialogCtrl.Instance.IsClose())
				{
					ModeChange(MODE.CLICK_INIT);
				}
				else
				{
					break;
				}
			}
			break;
		// アクションポイント回復ダイアログ
		case MODE.ACT_POINT_RECOVER_DIALOG_OPEN_INIT:
			{
				// The shop button inside the additive scene sets QuestJumpState to WAIT.
				// CLICK_LOOP reads that value to skip co-op disconnect handling.
				SA.m_SQManager.LoadAsyncAdditive(SQManager.SQ.ACT_POINT_RECOVER, () =>
					{
						SQ_ActPointRecoverCtrl.Instance.SetCallbackGoToShop(() =>
							{
								SVO.QuestJumpState = OutGameConst.JUMP_STATE_WAIT;
								SVO.m_TransformShopToExchange = false;
							});
					});

				ModeChange(MODE.ACT_POINT_RECOVER_DIALOG_OPEN_LOOP);
			}
			break;
		case MODE.ACT_POINT_RECOVER_DIALOG_OPEN_LOOP:
			{
				if (SQ_ActPointRecoverCtrl.Instance != null && SQ_ActPointRecoverCtrl.Instance.IsOpen())
				{
					ModeChange(MODE.ACT_POINT_RECOVER_DIALOG_LOOP);
				}
			}
			break;
		case MODE.ACT_POINT_RECOVER_DIALOG_LOOP:
			{
				// A destroyed instance counts as closed, and the page returns to input.
				if (SQ_ActPointRecoverCtrl.Instance == null || SQ_ActPointRecoverCtrl.Instance.IsClose())
				{
					ModeChange(MODE.CLICK_INIT);
				}
				else
				{
					break;
				}
			}
			break;
		//	出撃履歴ダイアログ
		case MODE.SORTIE_HISTORY_DIALOG_OPEN_INIT:
			{
				// Init runs only when a chapter list is selected. The dialog opens either way.
				if (m_SelectQuestListVO != null)
				{
					m_SortieHistoryDialogCtrl.Init(m_SelectQuestListVO.event_id, OnClickSortieHistoryCloseButtonCallback, OnSortieHistoryAreaButtonClickCallback);
				}

				m_SortieHistoryDialogCtrl.OpenRq();

				ModeChange(MODE.SORTIE_HISTORY_DIALOG_OPEN_LOOP);
			}
			break;
		case MODE.SORTIE_HISTORY_DIALOG_OPEN_LOOP:
			{
				if (!m_SortieHistoryDialogCtrl.IsOpen()) break;

				ModeChange(MODE.CLICK_INIT);
			}
			break;
		case MODE.SORTIE_HISTORY_DIALOG_CLOSE_INIT:
			{
				m_SortieHistoryDialogCtrl.CloseRq();

				ModeChange(MODE.SORTIE_HISTORY_DIALOG_CLOSE_LOOP);
			}
			break;
		case MODE.SORTIE_HISTORY_DIALOG_CLOSE_LOOP:
			{
				if (!m_SortieHistoryDialogCtrl.IsClose()) break;

				// The close hides the dialog's scroll content rather than deactivating the dialog.
				m_SortieHistoryDialogCtrl.SetActiveFromScrollRect(false);

				ModeChange(MODE.CLICK_INIT);
			}
			break;

		case MODE.COOP_QUEST_ROOM_SEARCH_API_INIT:
			{
				SA.m_APILoadingCtrl.OpenRq();
				m_RecoverMode = MODE.COOP_QUEST_ROOM_SEARCH_API_INIT;

				// Searches rooms for the selected quest. SetCoopRoomName receives the found name.
				CoopQuestProxy.SearchRoomList(m_SelectQuestVO, m_SelectQuestListVO.event_id, !m_IsJoinRoomToOtherMutualFollow,
					SetCoopRoomName);

				ModeChange(MODE.COOP_QUEST_ROOM_SEARCH_API_LOOP);
				break;
			}
		case MODE.COOP_QUEST_ROOM_SEARCH_API_LOOP:
			{
				if (CoopQuestProxy.m_SearchRoomList.m_callback_task_finish == false) break;

				if (CoopQuestProxy.m_SearchRoomList.GetStatusCode() == 1)
				{
					SA.m_APILoadingCtrl.CloseRq();
					HandleError(CoopQuestProxy.m_SearchRoomList.GetErrorCode());
				}
				else
				{
					SA.m_APILoadingCtrl.CloseRq();
					// An empty name means no room was found, so a Photon room is created and then
					// registered with the create-room request. Otherwise the found room is joined
					// and the lobby opens.
					if (StringExtension.IsNullOrNullStringOrEmpty(m_SelectRoomName))
					{
						m_PhotonAfterMode = MODE.COOP_QUEST_CREATE_ROOM_API_INIT;
						ModeChange(MODE.PHOTON_CREATE_ROOM_INIT);
					}
					else
					{
						m_PhotonAfterMode = MODE.COOP_QUEST_MATCHING_OPEN_INIT;
						ModeChange(MODE.PHOTON_JOIN_ROOM_INIT);
					}
				}
				break;
			}
		case MODE.COOP_QUEST_CREATE_ROOM_API_INIT:
			{
				SA.m_APILoadingCtrl.OpenRq();
				m_RecoverMode = MODE.COOP_QUEST_CREATE_ROOM_API_INIT;

				// Registers the Photon room created just before. SetCoopRoomNo stores the room
				// number, which the co-op start request uses later.
				CoopQuestProxy.CreateRoom(m_SelectQuestVO, m_SelectQuestListVO.event_id, m_IsJoinRoomToOtherMutualFollow, SetCoopRoomNo);

				ModeChange(MODE.COOP_QUEST_CREATE_ROOM_API_LOOP);
				break;
			}
		case MODE.COOP_QUEST_CREATE_ROOM_API_LOOP:
			{
				if (CoopQuestProxy.m_CreateRoom.m_callback_task_finish == false) break;

				if (CoopQuestProxy.m_CreateRoom.GetStatusCode() == 1)
				{
					SA.m_APILoadingCtrl.CloseRq();
					HandleError(CoopQuestProxy.m_CreateRoom.GetErrorCode());
				}
				else
				{
					SA.m_APILoadingCtrl.CloseRq();
					ModeChange(MODE.COOP_QUEST_MATCHING_OPEN_INIT);
				}
				break;
			}
		case MODE.COOP_QUEST_START_API_INIT:
			{
				SA.m_APILoadingCtrl.OpenRq();

				// The returned quest number is stored for the ready step.
				CoopQuestProxy.CoopQuestStart(m_CoopRoomNo, (long quest_no) =>
					{
						m_CoopQuestNo = quest_no;
					});

				ModeChange(MODE.COOP_QUEST_START_API_LOOP);
				break;
			}
		case MODE.COOP_QUEST_START_API_LOOP:
			{
				if (CoopQuestProxy.m_CoopQuestStart.m_callback_task_finish == false) break;

				if (CoopQuestProxy.m_CoopQuestStart.GetStatusCode() == 1)
				{
					SA.m_APILoadingCtrl.CloseRq();
					HandleError(CoopQuestProxy.m_CoopQuestStart.GetErrorCode());
				}
				else
				{
					SA.m_APILoadingCtrl.CloseRq();
					ModeChange(MODE.COOP_QUEST_JOIN_NPC_INIT);
				}

				break;
			}
		case MODE.COOP_QUEST_READY_RPC_INIT:
			{
				// 全員が準備完了APIを叩いたかのチェックに使用
				m_CoopReadyChecks = null;
				m_CoopReadyChecks = new List<CoopReadyCheck>();
				// One ready entry per human sub player, with NPCs skipped, each starting as not
				// ready. RequestReadyApiEverywhere then goes out with the quest number.
				for (int i = 0; i < SVO.battle_coop_party.sub_players.Count; ++i)
				{
					if (!SVO.battle_coop_party.sub_players[i].npc)
					{
						CoopReadyCheck coopReadyCheck = new CoopReadyCheck();
						coopReadyCheck.user_id = SVO.battle_coop_party.sub_players[i].user_id;
						coopReadyCheck.is_ready = false;
						m_CoopReadyChecks.Add(coopReadyCheck);
						m_BaseDebug.LogFormat("m_CoopReadyChecks[{0}] user_id:{1} is_ready:{2}", i, coopReadyCheck.user_id, coopReadyCheck.is_ready);
					}
				}

				SA.m_PhotonNetworkCtrl.RequestReadyApiEverywhere(m_CoopQuestNo);

				ModeChange(MODE.COOP_QUEST_READY_API_INIT);
				break;
			}
		case MODE.COOP_QUEST_READY_API_INIT:
			{
				SA.m_APILoadingCtrl.OpenRq();
				m_RecoverMode = MODE.COOP_QUEST_READY_API_INIT;

				CoopQuestProxy.CoopQuestReady(m_CoopQuestNo, null, null);

				ModeChange(MODE.COOP_QUEST_READY_API_LOOP);
				break;
			}
		case MODE.COOP_QUEST_READY_API_LOOP:
			{
				if (CoopQuestProxy.m_CoopQuestReady.m_callback_task_finish == false) break;

				if (CoopQuestProxy.m_CoopQuestReady.GetStatusCode() == 1)
				{
					SA.m_APILoadingCtrl.CloseRq();
					HandleError(CoopQuestProxy.m_CoopQuestReady.GetErrorCode());
				}
				else
				{
					SA.m_APILoadingCtrl.CloseRq();
					// The ready timer restarts. Non-master clients report readiness and wait in
					// ALLREADY_INFINITY. The master waits in ALLREADY_WAIT for every entry to be
					// marked ready.
					m_CoopReadyTimeCount = 0;

					if (!SVO.battle_coop_party.IsMasterClient)
					{
						// 準備完了を通知
						SA.m_PhotonNetworkCtrl.FinishedReadyApiEverywhere();

						ModeChange(MODE.COOP_QUEST_ALLREADY_INFINITY);
					}
					else
					{
						ModeChange(MODE.COOP_QUEST_ALLREADY_WAIT);
					}
				}
				break;
			}
		case MODE.COOP_QUEST_ALLREADY_INFINITY:
			{
				m_CoopReadyTimeCount += Time.smoothDeltaTime;

				// The non-master timeout disconnects after more than 30 seconds of accumulated
				// smoothDeltaTime and still moves to the battle start step. This case changes mode
				// only on that timeout.
				if (30f < m_CoopReadyTimeCount)
				{
					m_BaseDebug.Log("COOP_QUEST_ALLREADY_INFINITY:timeout!");

					SA.m_PhotonNetworkCtrl.Disconnect();
					ModeChange(MODE.COOP_QUEST_ALLREADY_START_BATTLE);
				}
				break;
			}
		case MODE.COOP_QUEST_ALLREADY_WAIT:
			{
				m_CoopReadyTimeCount += Time.smoothDeltaTime;

				if (30f < m_CoopReadyTimeCount)
				{
					m_BaseDebug.Log("COOP_START_READY_TIMELIMIT:timeout!");
					// A timeout disconnects and clears the list, so the loop below finds no
					// entries and the battle start follows. Example: with two sub players and one
					// ready, the master waits until the other is marked ready or 30 seconds pass.
					SA.m_PhotonNetworkCtrl.Disconnect();

					// オーナーも最後には抜けるので、そのエラーを回避するために、Listをクリアする
					m_CoopReadyChecks.Clear();
				}

				// 全てのユーザーの準備完了APIが叩けているか
				// OK:次へ
				// NG:待つ
				bool isReadyAllUsersBattle = true;
				// A null list also counts as all ready.
				if (m_CoopReadyChecks != null)
				{
					for (int i = 0; i < m_CoopReadyChecks.Count; ++i)
					{
						m_BaseDebug.LogFormat("m_CoopReadyChecks[{0}] user_id:{1} is_ready:{2}", i, m_CoopReadyChecks[i].user_id, m_CoopReadyChecks[i].is_ready);
						if (m_CoopReadyChecks[i].is_ready == false)
						{
							isReadyAllUsersBattle = false;
							break;
						}
					}
				}
				if (isReadyAllUsersBattle == false) break;

				// 準備完了
				ModeChange(MODE.COOP_QUEST_ALLREADY_START_BATTLE);
				break;
			}
		case MODE.COOP_QUEST_ALLREADY_START_BATTLE:
			{
				// Photon：ゲーム開始に必要な情報をルームキャッシュ
				SA.m_PhotonNetworkCtrl.UpdateQuestStartResponseVOEverywhere();

				// Photon：ゲームを開始する通知
				SA.m_PhotonNetworkCtrl.StartBattleSequenceEverywhere();

				// The room caches the start response and the start notice goes out. The page then
				// closes toward m_AfterCloseMode.
				ModeChange(MODE.CLOSE_INIT);
			}
			break;
		case MODE.COOP_CHANGE_OWNER_API_INIT:
			{
				m_BaseDebug.Log("*****ゲームサーバーにルームオーナー切り替え通知*****");
				SA.m_APILoadingCtrl.OpenRq();
				m_RecoverMode = MODE.COOP_CHANGE_OWNER_API_INIT;

				// The owner change request. UpdateOwnerEverywhere runs in its callback, and
				// success continues to the co-op start request.
				CoopQuestProxy.CoopChangeOwner(SVO.battle_coop_party.room_no, SVO.battle_coop_party.owner_user_id,
					() =>
					{
					SA.m_PhotonNetworkCtrl.UpdateOwnerEverywhere();
					});

				ModeChange(MODE.COOP_CHANGE_OWNER_API_LOOP);
				break;
			}
		case MODE.COOP_CHANGE_OWNER_API_LOOP:
			{
				if (CoopQuestProxy.m_CoopChangeOwner.m_callback_task_finish == false) break;

				if (CoopQuestProxy.m_CoopChangeOwner.GetStatusCode() == 1)
				{
					SA.m_APILoadingCtrl.CloseRq();
					HandleError(CoopQuestProxy.m_CoopChangeOwner.GetErrorCode());
				}
				else
				{
					SA.m_APILoadingCtrl.CloseRq();
					m_BaseDebug.Log("オーナー変更完了 共闘任務開始API実行へ");

					ModeChange(MODE.COOP_QUEST_START_API_INIT);
				}
				break;
			}
		case MODE.COOP_ROOM_CHANGE_OWNER_API_INIT_FOR_CLICK_LOOP:
		case MODE.COOP_ROOM_CHANGE_OWNER_API_INIT_FOR_START_WAIT:
			{
				// Owner changes come from CLICK_LOOP or COOP_BATTLE_START_WAIT. Both entry modes
				// share this code, and the inner switches send each back where it came from. If
				// this player already owns the room, no request is made and only the master client
				// state is reset.
				if (SVO.battle_coop_party.CheckOwnerUserId(SVO.battle_coop_party.player.user_id))
				{
					m_BaseDebug.LogErrorFormat("This Party Owner is Me:{0}", SVO.battle_coop_party.player.user_id);

					SwitcheMasterClientForMasterReset();

					switch (m_Mode)
					{
					case MODE.COOP_ROOM_CHANGE_OWNER_API_INIT_FOR_CLICK_LOOP:
						ModeChange(MODE.CLICK_LOOP);
						break;
					case MODE.COOP_ROOM_CHANGE_OWNER_API_INIT_FOR_START_WAIT:
						m_CoopReadyTimeCount = 0F;
						ModeChange(MODE.COOP_BATTLE_START_WAIT);
						break;
					}
					break;
				}

				m_BaseDebug.Log("*****ゲームサーバーにルームオーナー切り替え通知*****");
				SA.m_APILoadingCtrl.OpenRq();
				// m_RecoverMode keeps whichever of the two entry modes is running.
				m_RecoverMode = m_Mode;

				CoopQuestProxy.CoopChangeOwner(SVO.battle_coop_party.room_no, SVO.battle_coop_party.owner_user_id,
					() =>
					{
					SA.m_PhotonNetworkCtrl.UpdateOwnerEverywhere();
					});

				switch (m_Mode)
				{
				case MODE.COOP_ROOM_CHANGE_OWNER_API_INIT_FOR_CLICK_LOOP:
					ModeChange(MODE.COOP_ROOM_CHANGE_OWNER_API_LOOP_FOR_CLICK_LOOP);
					break;
				case MODE.COOP_ROOM_CHANGE_OWNER_API_INIT_FOR_START_WAIT:
					ModeChange(MODE.COOP_ROOM_CHANGE_OWNER_API_LOOP_FOR_START_WAIT);
					break;
				}
				break;
			}
		case MODE.COOP_ROOM_CHANGE_OWNER_API_LOOP_FOR_CLICK_LOOP:
		case MODE.COOP_ROOM_CHANGE_OWNER_API_LOOP_FOR_START_WAIT:
			{
				if (CoopQuestProxy.m_CoopChangeOwner.m_callback_task_finish == false) break;

				if (CoopQuestProxy.m_CoopChangeOwner.GetStatusCode() == 1)
				{
					SA.m_APILoadingCtrl.CloseRq();

					// SwitcheMasterClientForMasterReset runs on both failure and success. On
					// success the ready timer is reset for the start wait.
					SwitcheMasterClientForMasterReset();

					HandleError(CoopQuestProxy.m_CoopChangeOwner.GetErrorCode());
				}
				else
				{
					SwitcheMasterClientForMasterReset();

					SA.m_APILoadingCtrl.CloseRq();
					switch (m_Mode)
					{
					case MODE.COOP_ROOM_CHANGE_OWNER_API_LOOP_FOR_CLICK_LOOP:
						ModeChange(MODE.CLICK_LOOP);
						break;
					case MODE.COOP_ROOM_CHANGE_OWNER_API_LOOP_FOR_START_WAIT:
						m_CoopReadyTimeCount = 0;
						ModeChange(MODE.COOP_BATTLE_START_WAIT);
						break;
					}
				}
				break;
			}
		case MODE.PHOTON_CONNECT_INIT:
			{
				m_BaseDebug.Log("*****Photon接続開始*****");
				SA.m_APILoadingCtrl.OpenRq();
				ModeChange(MODE.PHOTON_CONNECT_LOOP);
				// Run reports through OnSuccessPhotonConnect or OnFailedPhotonConnect.
				// PHOTON_CONNECT_LOOP never leaves by itself, so progress depends on those
				// callbacks.
				SA.m_PhotonNetworkCtrl.Run(OnSuccessPhotonConnect, OnFailedPhotonConnect);
				break;
			}
		case MODE.PHOTON_CONNECT_LOOP:
			{
				break;
			}
		case MODE.PHOTON_DISCONNECT_INIT:
			{
				m_BaseDebug.Log("*****Photon切断開始*****");
				SA.m_APILoadingCtrl.OpenRq();
				// The disconnect callback must move the page on, because PHOTON_DISCONNECT_LOOP
				// only waits.
				SA.m_PhotonNetworkCtrl.Disconnect(OnSuccessPhotonDisconnect);
				ModeChange(MODE.PHOTON_DISCONNECT_LOOP);
				break;
			}
		case MODE.PHOTON_DISCONNECT_LOOP:
			{
				break;
			}
		// Runs again each frame until room functions are ready. Both branches end in break, so
		// control does not fall into the LOOP case.
		case MODE.PHOTON_CREATE_ROOM_INIT:
			{
				if (SA.m_PhotonNetworkCtrl.IsReadyRoomFunction() == false)
				{
					m_BaseDebug.Log("*****Photonルーム作成準備*****");
					break;
				}
				else
				{
					m_BaseDebug.Log("*****Photonルーム作成開始*****");

					SA.m_APILoadingCtrl.OpenRq();

					// Set to 1 when creating and to 0 when joining. CheckRoomCreatedOrJoined is
					// called from both LOOPs with the flag that tells them apart.
					m_RoomJoinedMomentPlayerCount = 1;
					// The room name joins the user id, the current timestamp and the first ten
					// characters of a new GUID in upper case. Example: user id 123 and timestamp
					// 456 give "123456" followed by those ten characters.
					string md5 = System.Guid.NewGuid().ToString("N").Substring(0, 10).ToUpper();
					m_SelectRoomName = SVO.user_id.ToString() + TimeUtil.GetNowUnixTimeStamp().ToString() + md5;
					m_BaseDebug.LogFormat("ルーム名：{0}", m_SelectRoomName);
					ModeChange(MODE.PHOTON_CREATE_ROOM_LOOP);

					// The LOOP mode is set before CreateRoom. A false return goes to the same
					// failure handler that is passed as its callback.
					if (SA.m_PhotonNetworkCtrl.CreateRoom(m_SelectRoomName, null, OnFailedPhotonCreateOrCreateRoom) == false)
					{
						m_BaseDebug.Log("CreateRoom FALSE => QuestList!");
						OnFailedPhotonCreateOrCreateRoom();
					}
					break;
				}
			}
		case MODE.PHOTON_CREATE_ROOM_LOOP:
			{
				// A lost connection reconnects and restarts from the room search. Otherwise the
				// created room is checked on each frame.
				if (SA.m_PhotonNetworkCtrl.IsConnected() == false)
				{
					PhotonReConnect(MODE.COOP_QUEST_ROOM_SEARCH_API_INIT);
					break;
				}

				CheckRoomCreatedOrJoined(true);
				break;
			}
		case MODE.PHOTON_JOIN_ROOM_INIT:
			{
				if (SA.m_PhotonNetworkCtrl.IsReadyRoomFunction() == false)
				{
					m_BaseDebug.Log("*****Photonルーム入室準備*****");
					break;
				}
				else
				{
					m_BaseDebug.Log("*****Photonルーム入室開始*****");
					m_BaseDebug.LogFormat("ルーム名：{0}", m_SelectRoomName);

					m_RoomJoinedMomentPlayerCount = 0;

					SA.m_APILoadingCtrl.OpenRq();
					ModeChange(MODE.PHOTON_JOIN_ROOM_LOOP);

					// Joining mirrors creation. A false return goes straight to the join failure
					// handler, which picks the next room or creates one.
					if (SA.m_PhotonNetworkCtrl.JoinRoom(m_SelectRoomName, OnSuccessPhotonJoinRoom, OnFailedPhotonCreateOrJoinRoom) == false)
					{
						m_BaseDebug.Log("JoinRoom FALSE => NextRoom! or CreateRoom!");
						OnFailedPhotonCreateOrJoinRoom();
					}
					break;
				}
			}
		case MODE.PHOTON_JOIN_ROOM_LOOP:
			{
				if (SA.m_PhotonNetworkCtrl.IsConnected() == false)
				{
					PhotonReConnect(MODE.COOP_QUEST_ROOM_SEARCH_API_INIT);
					break;
				}

				CheckRoomCreatedOrJoined(false);
				break;
			}
		case MODE.PHOTON_LEAVE_ROOM_INIT:
			{
				m_BaseDebug.Log("*****Photonルーム退室開始*****");
				SA.m_APILoadingCtrl.OpenRq();

				// OnSuccessPhotonLeaveRoom handles the connected case. PHOTON_LEAVE_ROOM_LOOP
				// reacts only when the connection is lost.
				SA.m_PhotonNetworkCtrl.LeaveRoom(OnSuccessPhotonLeaveRoom);

				ModeChange(MODE.PHOTON_LEAVE_ROOM_LOOP);
				break;
			}
		// The timeout and missing-room cases unlock clicks and the header and party buttons, then
		// leave the room. The missing-room case also resets the master client state.
		case MODE.PHOTON_TIMEOUT_TO_INIT:
			{
				m_ClickLock = false;

				SA.m_HeaderCtrl.SetInteractiveHeaderButtonsWithColorChange(true);
				m_QuestPartyGroupCtrl.SetInteractiveButtonsWithColorChange(true);

				ModeChange(MODE.PHOTON_LEAVE_ROOM_INIT);
				break;
			}
		case MODE.PHOTON_NOSUCHROOM_TO_INIT:
			{
				m_ClickLock = false;
				SwitcheMasterClientForMasterReset();

				SA.m_HeaderCtrl.SetInteractiveHeaderButtonsWithColorChange(true);
				m_QuestPartyGroupCtrl.SetInteractiveButtonsWithColorChange(true);

				ModeChange(MODE.PHOTON_LEAVE_ROOM_INIT);
				break;
			}
		case MODE.PHOTON_DISCONNECTED_DIALOG_INIT:
			{
				// Clicks are locked while the disconnect dialog shows. They unlock when the chosen
				// path reaches CLICK_INIT.
				m_ClickLock = true;

				SA.m_APIErrorDialogCtrl.OpenErrorDialog("MaxCcuReached", (errorType) =>
					{
						SA.m_SoundManagerCtrl.PlayCommonSE(0);
						SA.m_APILoadingCtrl.CloseRq();
						// On OK, the first open view decides the return path: the co-op character
						// list, after closing its limit and sort dialogs, then the lobby, then the
						// quest list. If none is open, an error is logged and input resumes.
						if (SVO.battle_coop_chara != null && m_SortableCharaListCtrl.IsOpen())
						{
							if (!m_CoopSortieLimitCtrl.IsClose())
							{
								m_CoopSortieLimitCtrl.Close();
							}

							if (!m_CharaSortDialogCtrl.IsClose())
							{
								m_CharaSortDialogCtrl.Close();
							}
							ModeChange(MODE.CHARA_LIST_CLOSE_INIT);
							return;
						}

						if (m_QuestPartyGroupCtrl.IsOpen())
						{
							ModeChange(MODE.COOP_QUEST_MATCHING_CLOSE_INIT);
							return;
						}

						if (m_QuestListCtrl.IsOpen())
						{
							ModeChange(MODE.QUEST_DETAIL_CLOSE_INIT);
							return;
						}

						m_BaseDebug.LogError("異常なルートでPhotonエラーダイアログを表示しています");
						ModeChange(MODE.CLICK_INIT);
					});

				// Set after the dialog opens. Later close steps read it and take the error route
				// through SetPhotonErrorSetting instead of reconnecting.
				m_ShowPhotonErrorDialogFlag = true;

				ModeChange(MODE.PHOTON_DISCONNECTED_DIALOG_LOOP);
				break;
			}
		case MODE.PHOTON_DISCONNECTED_DIALOG_LOOP:
			{
				break;
			}
		case MODE.PHOTON_LEAVE_ROOM_LOOP:
			{
				if (SA.m_PhotonNetworkCtrl.IsConnected() == false)
				{
					m_BaseDebug.Log("ConnectedFailed!");

					// When leaving the room ends in a disconnect, sub player info and party group
					// state are reset and the lobby closes. Otherwise this LOOP keeps waiting.
					SVO.battle_coop_party.RemoveSubPlayerInfo();
					ResetCoopPartyGroupParam();

					ModeChange(MODE.COOP_QUEST_MATCHING_CLOSE_INIT);
					break;
				}
				break;
			}
		case MODE.COOP_EQUIP_DIALOG_INIT:
			{
				// When the co-op character has equipped skills that are not available in co-op, a
				// YES/NO warning comes first. YES locks clicks and continues to the force start
				// check.
				if (SVO.battle_coop_party.player.chara.IsEquipSkillCheck() &&
				    !SVO.battle_coop_party.player.chara.IsEquipSkillAvailableForCoopBeta())
				{
					SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
						string.Empty,
						text_mast_Proxy.Get_string("COOP_EQUIP_DISABLE_DIALOG_TEXT"),
						true,
						text_mast_Proxy.Get_string("TEXT_NO"),
						() =>
						{
						m_ClickLock = false;
						SA.m_SoundManagerCtrl.PlayCommonSE(1);
						SA.m_CommonDialogCtrl.CloseRq();
						ModeChange(MODE.CLICK_INIT);
						}, false, string.Empty, null, true, text_mast_Proxy.Get_string("TEXT_YES"),
						() =>
						{
						m_ClickLock = true;
						SA.m_CommonDialogCtrl.CloseRq();
						ModeChange(MODE.COOP_FORCE_START_DIALOG_INIT);
						});
					SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_WHITE);
					SA.m_CommonDialogCtrl.SetRightButtonImage(CommonDialogCtrl.BUTTON_TYPE_BLUE);
					ModeChange(MODE.COOP_EQUIP_DIALOG_LOOP);
				}
				else
				{
					ModeChange(MODE.COOP_FORCE_START_DIALOG_INIT);
				}
				break;
			}
		// Returns to CLICK_INIT once the dialog is open, so its buttons are pressed from the input
		// state.
		case MODE.COOP_EQUIP_DIALOG_LOOP:
			{
				if (!SA.m_CommonDialogCtrl.IsOpen()) break;
				ModeChange(MODE.CLICK_INIT);
				break;
			}
		case MODE.COOP_FORCE_START_DIALOG_INIT:
			{
				if (!SA.m_CommonDialogCtrl.IsClose()) break;

				// Waits for any earlier dialog to close. A player alone, or with no sub player
				// list, confirms a forced start. With others present the start goes ahead at once.
				if (SVO.battle_coop_party.sub_players == null || SVO.battle_coop_party.IsOnlyPlayer)
				{
					SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL,
						string.Empty,
						text_mast_Proxy.Get_string("COOP_FORCE_START_DIALOG_TEXT"),
						true,
						text_mast_Proxy.Get_string("TEXT_NO"),
						() =>
						{
							m_ClickLock = false;
							SA.m_SoundManagerCtrl.PlayCommonSE(1);
							SA.m_CommonDialogCtrl.CloseRq();
							ModeChange(MODE.CLICK_INIT);
						}, false, string.Empty, null, true, text_mast_Proxy.Get_string("TEXT_YES"),
						() =>
						{
							m_ClickLock = true;
							SA.m_CommonDialogCtrl.CloseRq();
							OnCoopQuestStart();
						});
					SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_WHITE);
					SA.m_CommonDialogCtrl.SetRightButtonImage(CommonDialogCtrl.BUTTON_TYPE_BLUE);
					ModeChange(MODE.COOP_FORCE_START_DIALOG_LOOP);
				}
				else
				{
					ModeChange(MODE.CLICK_INIT);
					// そのままスタート進める
					OnCoopQuestStart();
				}
				break;
			}
		case MODE.COOP_FORCE_START_DIALOG_LOOP:
			{
				if (!SA.m_CommonDialogCtrl.IsOpen()) break;
				ModeChange(MODE.CLICK_INIT);
				break;
			}
		case MODE.COOP_BATTLE_START_WAIT:
			{
				// コネクトステータスがOFFラインならメッセージ表示してクエスト一覧に戻す
				if (!SA.m_PhotonNetworkCtrl.IsConnected())
				{
					// A lost connection re-enables the header and party buttons, clears co-op
					// state and shows the disconnect dialog.
					SA.m_HeaderCtrl.SetInteractiveHeaderButtonsWithColorChange(true);
					m_QuestPartyGroupCtrl.SetInteractiveButtonsWithColorChange(true);
					ClearCoopParam();
					ModeChange(MODE.PHOTON_DISCONNECTED_DIALOG_INIT);
				}
				// オーナー変更条件成立
				// マスタークライアントでオーナー変更API実行
				else if (m_RunOwnerChange)
				{
					ModeChange(MODE.COOP_ROOM_CHANGE_OWNER_API_INIT_FOR_START_WAIT);
				}
				// ノーマルのフロー
				else
				{
					// Non-masters disconnect after 30 seconds of waiting unless a forced sortie
					// countdown is running. A running countdown also pauses the timer.
					if (!SVO.battle_coop_party.IsMasterClient)
					{
						// 強制出撃のカウントダウン中でなければ、30秒で切断する
						if (!m_CoopForceSortieCountDownInfo.is_running)
						{
							m_CoopReadyTimeCount += Time.smoothDeltaTime;
							if (30.0F < m_CoopReadyTimeCount)
							{
								m_BaseDebug.Log("COOP_BATTLE_START_WAIT:timeout!");
								SA.m_PhotonNetworkCtrl.Disconnect();
							}
						}
					}
					// マスタークライアント
					else
					{
						// そろっていなかったら待つ
						if (!SVO.battle_coop_party.IsAllPlayerPhaseMatchingReady) break;

						// The master waits until every player's phase is matching-ready. It then
						// closes the room and reads the player count, starting the co-op quest if
						// it owns the room or changing the owner first.
						m_BaseDebug.LogFormat("IsOnlyPlayer:{0}", SVO.battle_coop_party.IsOnlyPlayer);

						SA.m_PhotonNetworkCtrl.CloseRoom(false);

						SA.m_PhotonNetworkCtrl.GetRoomPlayerCount();

						// オーナーIDが自分と一致している
						if (SVO.battle_coop_party.CheckOwnerUserId(SVO.battle_coop_party.player.user_id))
						{
							m_BaseDebug.Log("マスタークライアント 共闘任務開始API実行へ");
							ModeChange(MODE.COOP_QUEST_START_API_INIT);
						}
						else
						{
							m_BaseDebug.Log("マスタークライアントだがオーナーIDが違う オーナー変更API実行へ");
							ModeChange(MODE.COOP_CHANGE_OWNER_API_INIT);
						}
					}
				}
				break;
			}
		// NPC sub players are filled from the helper list before the ready step, which leaves NPCs
		// out of the ready checks.
		case MODE.COOP_QUEST_JOIN_NPC_INIT:
			{
				// 共闘任務開始NPC設定初期化
				SVO.battle_coop_party.SetNPCSubPlayers(SVO.helper_list);
				ModeChange(MODE.COOP_QUEST_READY_RPC_INIT);
				break;
			}
		}
	}
}
