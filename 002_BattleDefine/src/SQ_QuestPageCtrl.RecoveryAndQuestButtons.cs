/*
 * Restores the quest page after a return from another scene or a resume, turns API errors into a
 * recovery mode, and handles the page's button presses. Most paths end in ModeChange with a MODE
 * value, so these methods pick the page's next step rather than doing the work themselves. Fields
 * such as m_SelectQuestListVO, m_SelectChapterCategoryId, m_RecoverMode and m_PhotonAfterMode
 * carry the selection and follow-up modes from a callback to later modes. SVO holds the values
 * that outlive a scene change. Button callbacks check ClickLock and then set m_ClickLock, so a
 * second press is ignored until a dialog callback or HandleError clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class SQ_QuestPageCtrl : MonoBehaviour
{
	/// <summary>
	/// 別シーンから遷移してきた場合の復帰モードを作成
	/// </summary>
	private void MoveRecoverModeFromOtherScene()
	{
		// クエストスキップ
		if (SVO.QuestJumpState == 2)
		{
			// Only the "U" event type goes through the coop setup. Every other type under state 2
			// goes straight to QUEST_SKIP_TO_LIST_WAIT.
			if (m_SelectQuestListVO.event_type == "U")
			{
				// When coop cannot be played, the selection falls back to part 0, category 0 and
				// chapter type "N". Returning here skips both ResetJumpPartyFromQuest and the
				// reset of QuestJumpState to 0 at the end of the method.
				if (!m_OpenCoopCheckCtrl.CanPlayCoopQuest)
				{
					m_SelectPartNo = 0;
					m_SelectChapterCategoryId = 0;
					m_SelectChapterType = "N";
					ModeChange(MODE.QUEST_JUMP_CHECK_LOOP);
					return;
				}
				SVO.battle_quest_list_type = m_SelectQuestListVO.event_type;
				// Category 3 is the value the other methods in this file test for the coop path,
				// for example in HandleError and the suspend recovery.
				m_SelectChapterCategoryId = 3;
				m_ReturnButtonMode = 6;
				m_QuestChapterListCtrl.UpdateListWithCoop();
				SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("COOP_TITLE"), false);
				// Without a coop character the character list opens first. Otherwise the connect
				// mode starts, and m_PhotonAfterMode records where to go once it finishes.
				if (SVO.battle_coop_chara == null)
				{
					ModeChange(MODE.CHARA_LIST_OPEN_INIT);
				}
				else
				{
					ModeChange(MODE.PHOTON_CONNECT_INIT);
					m_PhotonAfterMode = MODE.QUEST_SKIP_TO_LIST_WAIT;
				}

			}
			else
			{
				ModeChange(MODE.QUEST_SKIP_TO_LIST_WAIT);
			}
			SVO.ResetJumpPartyFromQuest();
		}
		// クエストスキップ（確認中）
		else if (SVO.QuestJumpState == 1 || SVO.QuestJumpState == 6)
		{
			// The helper chosen before the scene change is restored from SVO.
			m_SelectHelperVO = SVO.m_SelectHelperVO;
			// m_OpenEventBossQuest is set only for "E1" when the free_quest entry for the current
			// difficulty exists, is non-empty and its first element is not null. In any other case
			// the flag keeps its previous value.
			if (m_SelectQuestListVO != null && m_SelectQuestVO != null && m_SelectQuestListVO.event_type == "E1" && m_SelectQuestListVO.free_quest.ContainsKey(m_SelectQuestVO.difficulty) && m_SelectQuestListVO.free_quest[m_SelectQuestVO.difficulty].Count > 0 && m_SelectQuestListVO.free_quest[m_SelectQuestVO.difficulty][0] != null)
			{
				m_OpenEventBossQuest = m_SelectQuestListVO.free_quest[m_SelectQuestVO.difficulty][0].IsFreeBossQuest();
			}
			ModeChange(MODE.QUEST_HELPER_SINGLE_OPEN_INIT);
			// For "E6", ModeChange is called a second time, after the helper-select mode, together
			// with the party VO saved in SVO.
			if (m_SelectQuestListVO != null && m_SelectQuestListVO.event_type == "E6")
			{
				m_ContinualBattleRoomPartyVO = SVO.m_ContinualBattleRoomPartyVO;
				ModeChange(MODE.CONTINUAL_BATTLE_ROOM_PARTY_LIST_API_INIT);
			}
			SVO.ResetJumpPartyFromQuest();
		}
		// クエストスキップ（キャンセル）
		else if (SVO.QuestJumpState == 3 || SVO.QuestJumpState == 4 || SVO.QuestJumpState == 5)
		{
			// In these states the chapter list is rebuilt from SVO's saved list VO rather than the
			// field, and ResetJumpPartyFromQuest is not called.
			m_ReturnButtonMode = 4;
			m_QuestChapterListCtrl.SetListVO(SVO.m_SelectQuestListVO);
			if (SVO.m_SelectQuestListVO.event_type == "E1" || SVO.m_SelectQuestListVO.event_type == "E2" || SVO.m_SelectQuestListVO.event_type == "E6")
			{
				ModeChange(MODE.QUEST_CHAPTER_LIST_OPEN_INIT);
			}
			else
			{
				ModeChange(MODE.QUEST_SKIP_TO_LIST_WAIT);
			}
		}
		// Every path that reaches this line clears the jump state, including values that match no
		// branch above.
		SVO.QuestJumpState = 0;
	}

	/// <summary>
	/// レジューム用の復帰モードを作成
	/// </summary>
	private void MoveRecoverModeFromSuspend()
	{
		// After a finished scenario-only quest the loading view is not closed here. The flag is
		// cleared so that it triggers only once, and the page goes to the character list API.
		if (!m_IsFinishedOnlyScenarioQuest)
		{
			SA.m_ChangeViewLoadingCtrl.CloseRq();
		}
		else
		{
			m_IsFinishedOnlyScenarioQuest = false;
			ModeChange(MODE.CHARA_LIST_API_INIT);
			return;
		}
		if (m_QuestChapterListCtrl.IsOpen())
		{
			// ListMode 0 needs no data check. Modes 1 and 2 compare the open list with the latest
			// SVO.event_chapters and rebuild the list on any difference.
			if (m_QuestChapterListCtrl.ListMode == 0)
			{
				ModeChange(MODE.CLICK_INIT);
			}
			else if (m_QuestChapterListCtrl.ListMode == 1)
			{
				// The check runs in both directions, so an event that was added and an event that
				// was removed both force QUEST_CHAPTER_CHANGE_INIT. For example, a list holding
				// events A and B against SVO holding A, B and C fails on C in this first loop.
				for (int i = 0; i < SVO.event_chapters.Count; i++)
				{
					if (!m_QuestChapterListCtrl.QuestList.Exists((QuestListVO x) => x.event_id == SVO.event_chapters[i].event_id))
					{
						ModeChange(MODE.QUEST_CHAPTER_CHANGE_INIT);
						return;
					}
				}
				for (int j = 0; j < m_QuestChapterListCtrl.QuestList.Count; j++)
				{
					if (!SVO.event_chapters.Exists((EventChapterListVO x) => x.event_id == m_QuestChapterListCtrl.QuestList[j].event_id))
					{
						ModeChange(MODE.QUEST_CHAPTER_CHANGE_INIT);
						return;
					}
				}
				// The event ids match exactly, so the collection view is kept.
				ModeChange(MODE.QUEST_CHAPTER_LIST_COLLECTION_INIT);
			}
			else if (m_QuestChapterListCtrl.ListMode == 2)
			{
				// When the selected event no longer exists, the selection is dropped. The list for
				// "E1", "E2" or "E6" is closed at the chapter-list level, and any other type
				// closes the quest detail.
				if (!SVO.event_chapters.Exists((EventChapterListVO x) => x.event_id == m_SelectQuestListVO.event_id))
				{
					if (m_SelectQuestListVO.event_type == "E1" || m_SelectQuestListVO.event_type == "E2" || m_SelectQuestListVO.event_type == "E6")
					{
						m_SelectQuestListVO = null;
						ModeChange(MODE.QUEST_CHAPTER_LIST_CLOSE_INIT);
						return;
					}
					m_SelectQuestListVO = null;
					ModeChange(MODE.QUEST_DETAIL_CLOSE_INIT);
					return;
				}
				// This Find cannot miss, because the Exists check above has already returned when
				// the event is absent.
				EventChapterListVO eventChapterList = SVO.event_chapters.Find((EventChapterListVO x) => x.event_id == m_SelectQuestListVO.event_id);
				// The chapter ids are compared both ways, in the same manner as the event ids in
				// ListMode 1.
				for (int k = 0; k < eventChapterList.chapter.Count; k++)
				{
					if (!m_QuestChapterListCtrl.QuestList.Exists((QuestListVO x) => x.chapter_id == eventChapterList.chapter[k].chapter_id))
					{
						ModeChange(MODE.QUEST_CHAPTER_CHANGE_INIT);
						return;
					}
				}
				for (int l = 0; l < m_QuestChapterListCtrl.QuestList.Count; l++)
				{
					if (!eventChapterList.chapter.Exists((QuestListVO x) => x.chapter_id == m_QuestChapterListCtrl.QuestList[l].chapter_id))
					{
						ModeChange(MODE.QUEST_CHAPTER_CHANGE_INIT);
						return;
					}
				}
				// The chapters are unchanged, so only the remaining-time window is refreshed
				// before input is accepted again.
				m_QuestEventCommonInfoCtrl.SetupRemainTimeWindow(m_SelectQuestListVO.to_time);
				ModeChange(MODE.CLICK_INIT);
			}
		}
		else if (m_QuestListCtrl.IsOpen())
		{
			if (m_SelectQuestListVO.chapter_type == "N")
			{
				ModeChange(MODE.CLICK_INIT);
			}
			else
			{
				// On the coop category the quest detail is always closed on resume, without
				// checking for changes.
				if (m_SelectChapterCategoryId == 3)
				{
					ModeChange(MODE.QUEST_DETAIL_CLOSE_INIT);
					return;
				}
				if (!SVO.event_chapters.Exists((EventChapterListVO x) => x.event_id == m_SelectQuestListVO.event_id))
				{
					m_SelectQuestListVO = null;
					ModeChange(MODE.QUEST_DETAIL_CLOSE_INIT);
					return;
				}
				// A normal event list shows the remaining time. A boss list instead shows the item
				// that the current difficulty consumes.
				if (!m_QuestListCtrl.IsBossQuestList)
				{
					if (m_SelectChapterCategoryId != 3)
						m_QuestEventCommonInfoCtrl.SetupRemainTimeWindow(m_SelectQuestListVO.to_time);
				}
				else
				{
					string consumeItemId = m_SelectQuestListVO.GetFreeQuestConsumeItemId(m_CurrentDifficulty);
					ItemVO consumeItem = SVO.item_list.GetItemVoFromId(consumeItemId);
					// An item that is missing from the item list is shown with a count of 0, and
					// the window appears only when the quest names a consume item.
					int amount = ((consumeItem != null) ? consumeItem.cnt : 0);
					if (!consumeItemId.IsNullOrNullStringOrEmpty())
					{
						m_QuestEventCommonInfoCtrl.SetupEventItemWindow(consumeItemId, amount);
					}
				}
				// The list is rebuilt with the current difficulty so that it reflects data fetched
				// after the resume.
				m_QuestListCtrl.UpdateList(m_SelectQuestListVO, m_SelectChapterCategoryId, m_SelectChapterType, m_CurrentDifficulty, OnQuestInfoButtonClickCallback, m_QuestListCtrl.IsBossQuestList, string.Empty);
				ModeChange(MODE.CLICK_INIT);
			}
		}
		else if (m_QuestPartyGroupCtrl.IsOpen() && m_SelectChapterCategoryId == 3)
		{
			// A suspended coop party-group screen is torn down, and matching is closed rather than
			// restored.
			SVO.battle_coop_party.RemoveSubPlayerInfo();
			ResetCoopPartyGroupParam();
			ModeChange(MODE.COOP_QUEST_MATCHING_CLOSE_INIT);
		}
		else
		{
			ModeChange(MODE.CLICK_INIT);
		}
	}

	/// <summary>
	/// API・SakashoAPIエラー発生時のエラーハンドリング
	/// </summary>
	/// <param name="responceCode">Response code.</param>
	private void HandleError(string responceCode)
	{
		// The lock is released first so that the dialog's callback can lead back to a clickable
		// mode.
		m_ClickLock = false;
		ModeChange(MODE.ERROR_DIALOG_LOOP);
		// These two codes leave through their own handlers and never reach the generic error
		// dialog at the end.
		if (responceCode == "errors.battlestart.chara_unavailable")
		{
			ShowHasRequestErrorDialog();
			return;
		}
		else if (responceCode == "errors.battlestart.notavailablequest")
		{
			ClearCoopParam();
			ModeChange(MODE.ERROR_OUT_OF_TIME_INIT);
			return;
		}
		else if (m_SelectChapterCategoryId == 3)
		{
			// For the coop category, the recovery mode is set before the dialog opens.
			// m_PhotonAfterMode names where to go after the connection step that the recovery mode
			// starts.
			if (responceCode == "errors.battlestart.shortitem")		// 協力リクエストに必要なアイテムが足りない
			{
				m_RecoverMode = MODE.PHOTON_LEAVE_ROOM_INIT;
				m_PhotonAfterMode = MODE.QUEST_LIST_OPEN_INIT;
			}
			else if (responceCode == "errors.battlestart.nosuchroom" ||
					 responceCode == "errors.register.nosuchcoopquest" ||
					 responceCode == "errors.member.nosuchuser" ||
					 responceCode == "errors.member.nosuchchara")	// ルームが存在しない
			{
				SVO.battle_coop_party.RemoveSubPlayerInfo();
				ResetCoopPartyGroupParam();
				m_RecoverMode = MODE.PHOTON_NOSUCHROOM_TO_INIT;
				m_PhotonAfterMode = MODE.COOP_QUEST_MATCHING_CLOSE_INIT;
			}
			else if (responceCode == "errors.battlestart.timeout")			// 協力開始時間のタイムアウト
			{
				SVO.battle_coop_party.RemoveSubPlayerInfo();
				ResetCoopPartyGroupParam();
				m_RecoverMode = MODE.PHOTON_TIMEOUT_TO_INIT;
				m_PhotonAfterMode = MODE.COOP_QUEST_MATCHING_CLOSE_INIT;
			}
		}

		// Closing the dialog applies m_RecoverMode. For codes not handled above, this is whatever
		// an earlier caller stored, such as CLICK_INIT from the web-view request.
		SA.m_APIErrorDialogCtrl.OpenErrorDialog(responceCode, (APIErrorDialogCtrl.ERROR_TYPE errorType) =>
		{
			ModeChange(m_RecoverMode);
		}, string.Empty, true);
	}



	/// <summary>
	/// 実行メソッドを置き換え
	/// </summary>
	public void Run()
	{
		// The static Instance is set before the first mode runs, so later code can reach this page
		// through the class.
		SQ_QuestPageCtrl.Instance = this;
		SwitcheMasterClientForMasterReset();
		ResetCoopForceSortieCountDownInfo();
		ModeChange(MODE.START);
	}


	/// <summary>
	/// Does nothing when no quest list is selected. Otherwise it looks up the chapter data of the
	/// selected event to load the background and configure the event menu.
	/// </summary>
	private void SetupEventCommonUI()
	{
		if (m_SelectQuestListVO == null)
		{
			return;
		}
		EventChapterListVO eventChapterList = SVO.event_chapters.Find((EventChapterListVO x) => x.event_id == m_SelectQuestListVO.event_id);
		string bgImageUrl = eventChapterList.bg_image_url;
		string bossImageUrl = eventChapterList.boss_image_url;
		m_QuestEventCommonInfoCtrl.ResetView();
		m_QuestEventBGCtrl.LoadBGImage(m_SelectQuestListVO.event_type, m_SelectQuestListVO.event_id, bgImageUrl, bossImageUrl, eventChapterList.data_update_time, eventChapterList.bg_data_last_update_time);
		m_QuestEventCommonInfoCtrl.SetupRemainTimeWindow(m_SelectQuestListVO.to_time);
		m_QuestEventCommonMenuCtrl.SetToMissionPageButtonCallback(OnClickGotoMission);
		m_QuestEventCommonMenuCtrl.SwitchActiveInfoButton(false);
		m_QuestEventCommonMenuCtrl.SetHelpButtonCallback(OnEventHelpButtonCallback);
		event_control_mast_VO eventControlMaster = event_control_mast_Proxy.GetEventControlMastFromEventId(m_SelectQuestListVO.event_id);
		// The delivery button is chosen in order. A non-empty gacha_control_id gives the gacha
		// button. An "E6" event with a master entry gives the sortie history button. Everything
		// else, including a missing master entry, gives the exchange button.
		if (eventControlMaster != null && !eventControlMaster.gacha_control_id.IsNullOrNullStringOrEmpty())
		{
			m_QuestEventCommonMenuCtrl.SetToDeliveryPageButtonCallback(OnClickGotoGacha, MenuButtonParent.DeliveryPageButtonImageType.GACHA);
		}
		else if (eventControlMaster != null && m_SelectQuestListVO.event_type == "E6")
		{
			m_QuestEventCommonMenuCtrl.SetToDeliveryPageButtonCallback(OnClickOpenSortieHistoryDialog, MenuButtonParent.DeliveryPageButtonImageType.SORTIE_HISTORY);
		}
		else
		{
			m_QuestEventCommonMenuCtrl.SetToDeliveryPageButtonCallback(OnClickGotoExchange, MenuButtonParent.DeliveryPageButtonImageType.EXCHANGE);
		}
		m_QuestEventCommonMenuCtrl.SwitchActiveUI(m_SelectQuestListVO.event_type);
		m_QuestEventCommonInfoCtrl.SetupCoopUIButton(false);
	}

	/// <summary>
	/// The coop counterpart of SetupEventCommonUI. It passes 0L for both update times and shows the
	/// item that the current difficulty consumes instead of the remaining time.
	/// </summary>
	private void SetUpCoopCommonUI()
	{
		EventChapterListVO eventChapterList = SVO.event_chapters.Find((EventChapterListVO x) => x.event_id == m_SelectQuestListVO.event_id);
		string bgImageUrl = eventChapterList.bg_image_url;
		string bossImageUrl = eventChapterList.boss_image_url;
		m_QuestEventCommonInfoCtrl.ResetView();
		m_QuestEventBGCtrl.LoadBGImage(m_SelectQuestListVO.event_type, m_SelectQuestListVO.event_id, bgImageUrl, bossImageUrl, 0L, 0L);
		m_QuestEventCommonMenuCtrl.SwitchActiveInfoButton(false);
		m_QuestEventCommonMenuCtrl.SetHelpButtonCallback(OnEventHelpButtonCallback);
		string consumeItemId = m_SelectQuestListVO.GetFreeQuestConsumeItemId(m_CurrentDifficulty);
		// With no consume item the window is hidden. An item that is not owned is shown with a
		// count of 0.
		if (!consumeItemId.IsNullOrNullStringOrEmpty())
		{
			ItemVO itemFromItemBox = SVO.item_list.GetItemVoFromId(consumeItemId);
			int amount = ((itemFromItemBox != null) ? itemFromItemBox.cnt : 0);
			m_QuestEventCommonInfoCtrl.SetupEventItemWindow(consumeItemId, amount);
		}
		else
		{
			m_QuestEventCommonInfoCtrl.SetActiveEventItemWindow(false);
		}
		m_QuestEventCommonMenuCtrl.SwitchActiveUI(m_SelectQuestListVO.event_type);
		m_QuestEventCommonInfoCtrl.SetupCoopUIButton(true);
		m_QuestEventCommonInfoCtrl.SetJoinRoomToOtherMutualFollowButtonCallback(OnSetJoinRoomToOtherMutualFollowButtonCallback);
		// The follow-button image is set from m_IsJoinRoomToOtherMutualFollow, so it matches the
		// current toggle state when the page opens.
		m_QuestEventCommonInfoCtrl.ChangeJoinRoomToOtherMutualFollowButtonImage(m_IsJoinRoomToOtherMutualFollow);
	}

	/// <summary>
	/// EventWebViewButton押下時
	/// </summary>
	private void OnEventWebViewButtonCallback()
	{
		// The null check comes before the lock, so a press with no selection neither plays a sound
		// nor takes the lock.
		if (m_SelectQuestListVO == null)
		{
			m_BaseDebug.LogWarning("m_SelectQuestListVO is NULL. ( OnEventWebViewButtonCallback )");
			return;
		}
		if (ClickLock)
		{
			return;
		}
		m_ClickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		string webViewUrl;
		// Token URLs are cached per event_id in m_EventInfoWebViewUrl. Only the first press for an
		// event calls the API, and later presses open the cached URL directly.
		if (m_EventInfoWebViewUrl.TryGetValue(m_SelectQuestListVO.event_id, out webViewUrl))
		{
			SA.m_WebViewCtrl.SetUrl(webViewUrl);
			SA.m_WebViewCtrl.OpenRq();
			ModeChange(MODE.CLICK_INIT);
		}
		else
		{
			SA.m_APILoadingCtrl.OpenRq();
			// This is set before the request so that a failure passed to HandleError returns to
			// CLICK_INIT once its dialog closes.
			m_RecoverMode = MODE.CLICK_INIT;
			EventChapterListVO m_EventChapterListVO = SVO.event_chapters.Find((EventChapterListVO x) => x.event_id == m_SelectQuestListVO.event_id);
			SakashoAPIProxy.GetOriginalTemplateURL_Call(m_EventChapterListVO.m_event_control_mast_VO.webview_url, delegate (Dictionary<string, object> response_GetURL)
			{
				// The URL returned in the response is cached before it is opened.
				string urlWithToken = response_GetURL["url_with_token"] as string;
				m_EventInfoWebViewUrl.Add(m_SelectQuestListVO.event_id, urlWithToken);
				SA.m_WebViewCtrl.SetUrl(urlWithToken);
				SA.m_WebViewCtrl.OpenRq();
				SA.m_APILoadingCtrl.CloseRq();
				ModeChange(MODE.CLICK_INIT);
			}, delegate (SakashoError error_GetURL)
			{
				SA.m_APILoadingCtrl.CloseRq();
				HandleError(error_GetURL.ErrorCode);
			});
		}
	}

	/// <summary>
	/// EventHelpButton押下時
	/// </summary>
	private void OnEventHelpButtonCallback()
	{
		if (m_SelectQuestListVO == null)
		{
			m_BaseDebug.LogWarning("m_SelectQuestListVO is NULL. ( OnEventHelpButtonCallback )");
			return;
		}
		if (ClickLock)
		{
			return;
		}
		m_ClickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		ModeChange(MODE.QUEST_EVENT_HELP_LOAD_INIT);
	}

	/// <summary>
	/// EventHelpCloseButton押下時
	/// </summary>
	private void OnEventHelpCloseButtonCallback()
	{
		if (ClickLock)
		{
			return;
		}
		m_ClickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(6);
		ModeChange(MODE.QUEST_EVENT_HELP_CLOSE);
	}

	/// <summary>
	/// EventRewardListButton押下時
	/// </summary>
	private void OnEventRewardListButtonCallback()
	{
		if (m_SelectQuestListVO == null)
		{
			m_BaseDebug.LogWarning("m_SelectQuestListVO is NULL. ( OnEventHelpButtonCallback )");
			return;
		}
		if (ClickLock)
		{
			return;
		}
		m_ClickLock = true;
		// Both flags are set before the list closes. The reward-list flag is raised and the
		// boss-quest flag lowered, so that the mode after the close knows which view to open.
		m_OpenEventRewardList = true;
		m_OpenEventBossQuest = false;
		m_IsShowHelper = false;
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		// The list that is currently open is the one that gets closed.
		if (m_QuestChapterListCtrl.IsOpen())
		{
			ModeChange(MODE.QUEST_CHAPTER_LIST_CLOSE_INIT);
		}
		else
		{
			ModeChange(MODE.QUEST_LIST_CLOSE_INIT);
		}
	}

	/// <summary>
	/// フリークエスト挑戦-ボタン押下時
	/// </summary>
	private void OnBossQuestListButtonCallback()
	{
		if (m_SelectQuestListVO == null)
		{
			m_BaseDebug.LogWarning("m_SelectQuestListVO is NULL. ( OnEventHelpButtonCallback )");
			return;
		}
		if (ClickLock)
		{
			return;
		}
		m_ClickLock = true;
		m_OpenEventRewardList = false;
		m_OpenEventBossQuest = true;
		m_IsShowHelper = false;
		// The first chapter of the matching event becomes the selection. When no event matches,
		// the previous selection is kept.
		for (int i = 0; i < SVO.event_chapters.Count; i++)
		{
			if (SVO.event_chapters[i].event_id == m_SelectQuestListVO.event_id)
			{
				m_SelectQuestChapterNo = SVO.event_chapters[i].chapter[0].chapter_no;
				m_SelectQuestListVO = SVO.event_chapters[i].chapter[0];
				SVO.battle_quest_list_type = m_SelectQuestListVO.event_type;
				m_SelectChapterType = m_SelectQuestListVO.chapter_type;
				break;
			}
		}
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		// The close mode depends on which list is open, and the reward list has its own close
		// mode.
		if (m_QuestChapterListCtrl.IsOpen())
		{
			ModeChange(MODE.QUEST_CHAPTER_LIST_CLOSE_INIT);
		}
		else if (m_QuestEventRewardListCtrl.IsOpen())
		{
			ModeChange(MODE.QUEST_EVENT_REWARD_LIST_CLOSE);
		}
		else
		{
			ModeChange(MODE.QUEST_LIST_CLOSE_INIT);
		}
	}

	/// <summary>
	/// パート切り替え時
	/// </summary>
	public void OnPartClickCallback()
	{
		if (ClickLock)
		{
			return;
		}
		m_ClickLock = true;
		// The part number is read from the part list before the page hierarchy is updated, so the
		// update sees the new part.
		m_SelectPartNo = this.m_QuestPartListCtrl.SelectPartNo;
		this.UpdateQuestPageHierarchy();
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		ModeChange(MODE.QUEST_PART_LIST_CLOSE_INIT);
	}
	/// <summary>
	/// チャプター切り替え時
	/// </summary>
	public void OnChapterClickCallback()
	{
		if (ClickLock)
		{
			return;
		}
		m_ClickLock = true;
		// The chapter chosen in the chapter list becomes the page's selection, and its event type
		// is copied into SVO for the battle.
		m_SelectQuestChapterNo = m_QuestChapterListCtrl.m_SelectQuestListVO.chapter_no;
		m_SelectQuestListVO = m_QuestChapterListCtrl.m_SelectQuestListVO;
		SVO.battle_quest_list_type = m_SelectQuestListVO.event_type;
		m_SelectChapterType = m_SelectQuestListVO.chapter_type;
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		ModeChange(MODE.QUEST_CHAPTER_LIST_CLOSE_INIT);
	}

	/// <summary>
	/// 抑制再開ボタン押下時
	/// </summary>
	public void OnResetButtonClickCallback(string chapterID)
	{
		if (ClickLock)
		{
			return;
		}
		m_ClickLock = true;
		// The chapter id is kept for the reset dialog that the next mode opens.
		m_ResetChapterID = chapterID;
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		ModeChange(MODE.SUPPRESSION_RESET_DIALOG_INIT);
	}

	/// <summary>
	/// スタートボタン押下時
	/// </summary>
	public void OnStartButtonClickCallback(QuestVO a_QuestVO)
	{
		if (ClickLock)
		{
			return;
		}
		m_ClickLock = true;
		// The checks run in order: the challenge ticket for "C" (not needed for scenario-only
		// battles), then the consume item for an "E1" boss list, then the consume item for "U"
		// when one is named. On a failure the lock stays set until the dialog's OK callback
		// releases it.
		if (this.m_SelectQuestListVO.event_type == "C" && SVO.user_data.challenge_ticket <= 0 && a_QuestVO.m_battle_quest_mast_VO.battle_type != OutGameConst.BATTLE_TYPE_ONLY_SCENARIO)
		{
			SA.m_CommonDialogCtrl.OpenRq(1, text_mast_Proxy.Get_string("TEXT_CONFIRM"), text_mast_Proxy.Get_string("QUEST_CHARANGE_TICKET_SHORTAGE_MESSAGE"), false, string.Empty, null, true, text_mast_Proxy.Get_string("TEXT_OK"), delegate ()
			{
				SA.m_CommonDialogCtrl.CloseRq();
				SA.m_SoundManagerCtrl.PlayCommonSE(6);
				m_ClickLock = false;
			}, false, string.Empty, null, false, true, AnimatorUpdateMode.Normal, null);
			return;
		}
		if (this.m_SelectQuestListVO.event_type == "E1" && this.m_QuestListCtrl.IsBossQuestList && !this.HasQuestStartConsumeItem(a_QuestVO.GetConsumeItemId(), a_QuestVO.GetConsumeItemCnt()))
		{
			return;
		}
		if (this.m_SelectQuestListVO.event_type == "U")
		{
			string consumeItemId = a_QuestVO.GetConsumeItemId();
			if (!consumeItemId.IsNullOrNullStringOrEmpty() && !this.HasQuestStartConsumeItem(consumeItemId, a_QuestVO.GetConsumeItemCnt()))
			{
				return;
			}
		}
		// The campaign cost replaces the normal cost while IsActPointCampaign is true, and SVO
		// records which of the two was applied.
		int questCost = a_QuestVO.cost;
		SVO.is_battle_actpoint_campaign = false;
		if (this.IsActPointCampaign())
		{
			questCost = a_QuestVO.campaign_cost;
			SVO.is_battle_actpoint_campaign = true;
		}
		// When quest_key.curr is short of the cost, there are two cases. If even quest_key.max is
		// below the cost, the quest cannot be afforded, so only a message is shown. For example,
		// with a cost of 10 and a current value of 6, a max of 50 opens the recovery dialog, but a
		// max of 8 shows the cost-over message.
		if (SVO.user_data.quest_key.curr < questCost)
		{
			if (SVO.user_data.quest_key.max < questCost)
			{
				SA.m_CommonDialogCtrl.OpenRq(1, text_mast_Proxy.Get_string("TEXT_CONFIRM"), text_mast_Proxy.Get_string("QUEST_COST_OVER_MESSAGE"), false, string.Empty, null, true, text_mast_Proxy.Get_string("TEXT_OK"), delegate ()
				{
					SA.m_CommonDialogCtrl.CloseRq();
					SA.m_SoundManagerCtrl.PlayCommonSE(6);
					m_ClickLock = false;
				}, false, string.Empty, null, false, true, AnimatorUpdateMode.Normal, null);
				return;
			}
			SA.m_APILoadingCtrl.OpenRq();
			SA.m_SoundManagerCtrl.PlayCommonSE(0);
			// The current selection fields are copied into SVO so that they are available to the
			// recovery dialog flow that follows.
			SVO.m_SelectChapterCategoryId = m_SelectChapterCategoryId;
			SVO.m_SelectQuestListVO = m_SelectQuestListVO;
			SVO.m_SelectQuestVO = m_SelectQuestVO;
			SVO.m_SelectChapterNo = m_SelectQuestChapterNo;
			SVO.m_QuestDifficulty = m_CurrentDifficulty;
			ModeChange(MODE.ACT_POINT_RECOVER_DIALOG_OPEN_INIT);
			m_ClickLock = false;
			return;
		}
		else
		{
			this.m_SelectQuestVO = a_QuestVO;
			// The helper step is shown only when the quest master's is_helper is 1, and never for
			// event type "G".
			this.m_IsShowHelper = (a_QuestVO.m_battle_quest_mast_VO.is_helper == 1);
			if (this.m_SelectQuestListVO.event_type == "G")
			{
				this.m_IsShowHelper = false;
			}
			// Before the battle tutorial is finished, party and helper selection are skipped and
			// the party API runs directly.
			if (!SVO.user_data.IsFinishedTutorial(TutorialManager.CATEGORY.BATTLE))
			{
				SA.m_SoundManagerCtrl.PlayCommonSE(0);
				GoAheadDirectlyBattle(a_QuestVO.chapter_id, a_QuestVO.quest_id);
				ModeChange(MODE.QUEST_PARTY_SET_PARTY_API_INIT);
				m_ClickLock = false;
				return;
			}
			// A scenario-only quest that has a scenario before the battle starts at once with the
			// default party. Type "G" uses the trial start API instead of the normal one.
			if (m_SelectQuestVO.m_battle_quest_mast_VO.battle_type == OutGameConst.BATTLE_TYPE_ONLY_SCENARIO && AdventureConst.mfIsExistMainScenario(m_SelectQuestVO.m_battle_quest_mast_VO, AdventureConst.enBattleScenario.Before))
			{
				SVO.battle_quest = m_SelectQuestVO;
				SVO.battle_party = SVO.party_list.default_party;
				SVO.battle_helper = m_SelectHelperVO;
				if (m_SelectQuestListVO.event_type == "G")
				{
					ModeChange(MODE.TRIAL_QUEST_START_API_INIT);
				}
				else
				{
					ModeChange(MODE.QUEST_START_API_INIT);
				}
				SA.m_SoundManagerCtrl.PlayCommonSE(0);
				SaveJumpQuestInfo();
			}
			else
			{
				// Every other quest closes the list and continues to party setup.
				// m_ReturnButtonMode is set to 1 for the way back.
				m_ReturnButtonMode = 1;
				ModeChange(MODE.QUEST_LIST_CLOSE_INIT);
				SA.m_SoundManagerCtrl.PlayCommonSE(0);
			}
			return;
		}
	}

	/// <summary>
	/// クエスト開始に必要な消費アイテム保持確認
	/// </summary>
	/// <param name="itemId">アイテムID</param>
	/// <param name="requiredItemCount">必要個数</param>
	/// <returns>true : 保有している / false : 保有していない</returns>
	private bool HasQuestStartConsumeItem(string itemId, int requiredItemCount)
	{
		ItemVO itemVoInfo = ItemBoxProxy.GetItemVoInfo(itemId);
		item_mast_VO itemMaster = item_mast_Proxy.GetItemMasterFromID(itemId);
		// A missing item is treated like an item whose owned count is too low. For example, a
		// required count of 3 against 2 owned gives false. The dialog names the item from the item
		// master, and its OK callback releases the click lock.
		if (itemVoInfo == null || requiredItemCount > itemVoInfo.cnt)
		{
			SA.m_CommonDialogCtrl.OpenRq(1, text_mast_Proxy.Get_string("TEXT_CONFIRM")
				, string.Format(text_mast_Proxy.Get_string("QUEST_CONSUME_ITEM_SHORTAGE_MESSAGE"), itemMaster.name), false, string.Empty, null, true,
				text_mast_Proxy.Get_string("TEXT_OK"), delegate ()
			{
				SA.m_CommonDialogCtrl.CloseRq();
				SA.m_SoundManagerCtrl.PlayCommonSE(6);
				m_ClickLock = false;
			}, false, string.Empty, null, false, true, AnimatorUpdateMode.Normal, null);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Plays a sound and logs, without taking the click lock or changing the mode.
	/// </summary>
	public void OnSwitchButtonCallback()
	{
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		m_BaseDebug.Log("スイッチボタンクリックコールバック");
	}

	/// <summary>
	/// 通常カテゴリボタン押下時
	/// </summary>
	public void OnNormalCategoryButtonCallback()
	{
		// A press while already on category 0 is ignored either when
		// CanMoveToNormalQuestPartOneOrLater is false or when m_SelectPartNo is already 0. This
		// guard runs before the lock and the sound.
		if (m_SelectChapterCategoryId == 0)
		{
			if (!CanMoveToNormalQuestPartOneOrLater)
			{
				return;
			}
			if (m_SelectPartNo == 0)
			{
				return;
			}
		}
		m_BaseDebug.Log("通常");
		if (ClickLock)
		{
			return;
		}
		m_ClickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		m_SelectChapterCategoryId = 0;
		// Part 0 is used only when later parts are reachable. Otherwise the page stays on part 1.
		if (CanMoveToNormalQuestPartOneOrLater)
		{
			m_SelectPartNo = 0;
		}
		else
		{
			m_SelectPartNo = 1;
		}
		UpdateQuestPageHierarchy();
		// With no list selected, the chapters are rebuilt. Otherwise the open detail is closed and
		// the chapter buttons are switched.
		if (m_SelectQuestListVO == null)
		{
			ModeChange(MODE.QUEST_CHAPTER_CHANGE_INIT);
		}
		else
		{
			ModeChange(MODE.QUEST_DETAIL_CLOSE_INIT);
			SwitchChapterButton();
		}
	}

	/// <summary>
	/// 特別カテゴリボタン押下時
	/// </summary>
	public void OnSpecialCategoryButtonCallback()
	{
		if (ClickLock)
		{
			return;
		}
		m_ClickLock = true;
		m_BaseDebug.Log("特別");
		// The previous category is saved before it is overwritten so that
		// IsOpenNormalQuestPartList can decide whether the normal part list is still open and must
		// be closed.
		int previousCategoryId = m_SelectChapterCategoryId;
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		m_SelectChapterCategoryId = 1;
		UpdateQuestPageHierarchy();
		if (IsOpenNormalQuestPartList(previousCategoryId))
		{
			ModeChange(MODE.QUEST_PART_LIST_CLOSE_INIT);
			SwitchChapterButton();
		}
		else if (m_SelectQuestListVO == null)
		{
			ModeChange(MODE.QUEST_CHAPTER_CHANGE_INIT);
		}
		else
		{
			ModeChange(MODE.QUEST_DETAIL_CLOSE_INIT);
			SwitchChapterButton();
		}
	}

	/// <summary>
	/// イベントカテゴリボタン押下時
	/// </summary>
	public void OnEventCategoryButtonCallback()
	{
		if (ClickLock)
		{
			return;
		}
		m_ClickLock = true;
		m_BaseDebug.Log("イベント");
		// This callback follows the same steps as the special-category callback, but with category
		// 2.
		int previousCategoryId = m_SelectChapterCategoryId;
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		m_SelectChapterCategoryId = 2;
		UpdateQuestPageHierarchy();
		if (IsOpenNormalQuestPartList(previousCategoryId))
		{
			ModeChange(MODE.QUEST_PART_LIST_CLOSE_INIT);
			SwitchChapterButton();
		}
		else if (m_SelectQuestListVO == null)
		{
			ModeChange(MODE.QUEST_CHAPTER_CHANGE_INIT);
		}
		else
		{
			ModeChange(MODE.QUEST_DETAIL_CLOSE_INIT);
			SwitchChapterButton();
		}
	}
}
