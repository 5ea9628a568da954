/*
 * Handles the quest page's taps and flicks: choosing the coop category, backing out, picking a
 * helper, sortie, cycling through parties and jumping to other screens. Most handlers return while
 * ClickLock is true, set m_ClickLock, play a sound and then request a MODE through ModeChange
 * instead of doing the work directly. The sortie handlers first copy the selected quest, party and
 * helper into the SVO battle fields, then run their checks in a fixed order before the quest
 * starts. The Create*PartySelect methods build m_QuestPartyGroupCtrl and bind its sortie button
 * and flick input to the handlers here. The jump handlers set SVO.QuestJumpState and save the
 * current selection through SetJumpSQInfo.
 */
using System;
using UnityEngine;

public partial class SQ_QuestPageCtrl : MonoBehaviour
{
	/// <summary>
	/// Switches to category id 3. The close mode depends on the state before the switch: an open
	/// normal-quest part list, no selected chapter list, or a selected chapter list each lead to a
	/// different MODE. When CanPlayCoopQuest is false, a dialog is shown instead, and that dialog's
	/// close callback is what clears m_ClickLock again.
	/// </summary>
	public void OnCoopCategoryButtonCallback()
	{
		if (this.ClickLock)
		{
			return;
		}
		this.m_ClickLock = true;
		this.m_BaseDebug.Log("Coop");
		if (!this.m_OpenCoopCheckCtrl.CanPlayCoopQuest)
		{
			this.m_OpenCoopCheckCtrl.ShowDialog(delegate
			{
				SA.m_SoundManagerCtrl.PlayCommonSE(6);
				SA.m_CommonDialogCtrl.CloseRq();
				this.m_ClickLock = false;
			});
			return;
		}
		// The old category id is kept because IsOpenNormalQuestPartList must be given the value
		// from before the switch to 3.
		int selectChapterCategoryId = this.m_SelectChapterCategoryId;
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		this.m_SelectChapterCategoryId = 3;
		if (this.IsOpenNormalQuestPartList(selectChapterCategoryId))
		{
			this.m_BaseDebug.Log("部選択");
			this.ModeChange(SQ_QuestPageCtrl.MODE.QUEST_PART_LIST_CLOSE_INIT);
			this.SwitchChapterButton();
		}
		else if (this.m_SelectQuestListVO == null)
		{
			this.m_BaseDebug.Log("章選択");
			this.ModeChange(SQ_QuestPageCtrl.MODE.QUEST_CHAPTER_CHANGE_INIT);
		}
		else
		{
			this.m_BaseDebug.Log("話選択");
			this.ModeChange(SQ_QuestPageCtrl.MODE.QUEST_DETAIL_CLOSE_INIT);
			this.SwitchChapterButton();
		}
		// Preselects the first chapter of the first event chapter list whose event_type is "U" and
		// that has at least one chapter, as type "S" at difficulty 1. Lists with no chapters are
		// skipped. If nothing matches, m_SelectQuestListVO keeps its earlier value.
		for (int i = 0; i < SVO.event_chapters.Count; i++)
		{
			EventChapterListVO eventChapterListVO = SVO.event_chapters[i];
			// The double negation is the same as event_type == "U".
			if (!(eventChapterListVO.event_type != "U"))
			{
				if (eventChapterListVO.chapter.Count > 0)
				{
					this.m_SelectQuestListVO = eventChapterListVO.chapter[0];
					this.m_SelectChapterType = "S";
					this.m_CurrentDifficulty = 1;
					SVO.battle_quest_list_type = this.m_SelectQuestListVO.event_type;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Each value of m_ReturnButtonMode is tested in its own if block, in the order 0, 3, 1, 6, 4,
	/// 2, 5, 7, 8, 9. Modes 6 and 8 return right after their mode change, and modes 1 and 4 return
	/// on some paths.
	/// </summary>
	public void OnReturnButtonClickCallback()
	{
		if (this.ClickLock)
		{
			return;
		}
		this.m_ClickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(1);
		if (this.m_ReturnButtonMode == 0)
		{
			this.ModeChange(SQ_QuestPageCtrl.MODE.CLOSE_INIT);
			this.AfterCloseModeChange(SQ_QuestPageCtrl.MODE.MY_PAGE_LOOP);
		}
		if (this.m_ReturnButtonMode == 3)
		{
			// In category 3, going back also removes the sub-player info and resets the coop party
			// group. m_PhotonAfterMode is set to COOP_QUEST_MATCHING_CLOSE_INIT before the
			// leave-room mode is requested.
			if (this.m_SelectChapterCategoryId == 3)
			{
				SVO.battle_coop_party.RemoveSubPlayerInfo();
				this.ResetCoopPartyGroupParam();
				this.m_PhotonAfterMode = SQ_QuestPageCtrl.MODE.COOP_QUEST_MATCHING_CLOSE_INIT;
				this.ModeChange(SQ_QuestPageCtrl.MODE.PHOTON_LEAVE_ROOM_INIT);
			}
			else
			{
				this.ModeChange(SQ_QuestPageCtrl.MODE.QUEST_FRIEND_LIST_CLOSE_INIT);
			}
		}
		if (this.m_ReturnButtonMode == 1)
		{
			// An event chapter list is cleared before closing. Event types E1, E2 and E6 go back
			// to the chapter list, and other event types close the quest detail. A null or
			// non-event selection is kept and only the detail is closed.
			if (this.m_SelectQuestListVO != null && this.m_SelectQuestListVO.IsEvent())
			{
				if (this.m_SelectQuestListVO.event_type == "E1" || this.m_SelectQuestListVO.event_type == "E2" || this.m_SelectQuestListVO.event_type == "E6")
				{
					this.m_SelectQuestListVO = null;
					this.ModeChange(SQ_QuestPageCtrl.MODE.QUEST_CHAPTER_LIST_CLOSE_INIT);
					return;
				}
				this.m_SelectQuestListVO = null;
				this.ModeChange(SQ_QuestPageCtrl.MODE.QUEST_DETAIL_CLOSE_INIT);
				return;
			}
			this.ModeChange(SQ_QuestPageCtrl.MODE.QUEST_DETAIL_CLOSE_INIT);
		}
		if (this.m_ReturnButtonMode == 6)
		{
			// Leaving category 3 resets the category to 0 before closing the detail. Any other
			// category goes to the chapter change instead.
			if (this.m_SelectChapterCategoryId == 3)
			{
				this.m_SelectChapterCategoryId = 0;
				this.ModeChange(SQ_QuestPageCtrl.MODE.QUEST_DETAIL_CLOSE_INIT);
			}
			else
			{
				this.ModeChange(SQ_QuestPageCtrl.MODE.QUEST_CHAPTER_CHANGE_INIT);
			}
			return;
		}
		if (this.m_ReturnButtonMode == 4)
		{
			// An open event reward list is closed and the handler returns, so one press closes
			// only that list. A later press reaches QUEST_DETAIL_CLOSE_INIT.
			if (this.m_QuestEventRewardListCtrl.IsOpen())
			{
				this.ModeChange(SQ_QuestPageCtrl.MODE.QUEST_EVENT_REWARD_LIST_CLOSE);
				return;
			}
			this.ModeChange(SQ_QuestPageCtrl.MODE.QUEST_DETAIL_CLOSE_INIT);
		}
		if (this.m_ReturnButtonMode == 2)
		{
			this.ModeChange(SQ_QuestPageCtrl.MODE.QUEST_HELPER_SINGLE_CLOSE_INIT);
		}
		if (this.m_ReturnButtonMode == 5)
		{
			this.ModeChange(SQ_QuestPageCtrl.MODE.QUEST_EVENT_HELP_CLOSE);
		}
		if (this.m_ReturnButtonMode == 7)
		{
			this.ModeChange(SQ_QuestPageCtrl.MODE.CHARA_LIST_CLOSE_INIT);
		}
		if (this.m_ReturnButtonMode == 8)
		{
			// The follow-up mode after the room party closes is set to QUEST_LIST_OPEN_INIT, and
			// the room party is dropped before the close is requested.
			this.m_ChangeModeFromContinualBattleRoomPartyClose = SQ_QuestPageCtrl.MODE.QUEST_LIST_OPEN_INIT;
			this.m_ContinualBattleRoomPartyVO = null;
			this.ModeChange(SQ_QuestPageCtrl.MODE.QUEST_CONTINUAL_BATTLE_ROOM_PARTY_CLOSE_INIT);
			return;
		}
		if (this.m_ReturnButtonMode == 9)
		{
			this.ModeChange(SQ_QuestPageCtrl.MODE.CONTINUAL_BATTLE_ROOM_CHARA_LIST_CLOSE_INIT);
		}
	}

	/// <summary>
	/// Stores the tapped helper and tags it with the current SVO.m_HelperListTab, then closes the
	/// helper list. A null helper is accepted: it is stored as null, and both the tagging and the
	/// log entry are skipped.
	/// </summary>
	public void OnHelperClickCallback(HelperVO a_HelperVO)
	{
		if (this.ClickLock)
		{
			return;
		}
		this.m_ClickLock = true;
		this.m_SelectHelperVO = a_HelperVO;
		if (this.m_SelectHelperVO != null)
		{
			this.m_SelectHelperVO.m_HelperFavoriteCharaIndex = SVO.m_HelperListTab;
		}
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		this.ModeChange(SQ_QuestPageCtrl.MODE.QUEST_HELPER_LIST_CLOSE_INIT);
		if (a_HelperVO != null)
		{
			SA.m_HadoopLogManager.Add("QUEST_PAGE_CLICK_HELPER", "helper_user_id", a_HelperVO.user_id.ToString());
		}
	}

	public void OnHelperTabClickCallback(FavoriteCharaIndex contentID)
	{
		if (this.ClickLock)
		{
			return;
		}
		this.m_ClickLock = true;
		// OnHelperClickCallback later copies this same value into the chosen helper.
		SVO.m_HelperListTab = contentID;
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		this.ModeChange(SQ_QuestPageCtrl.MODE.QUEST_HELPER_TAB_CHANGE_INIT);
	}

	/// <summary>
	/// Sets up SVO.battle_quest, battle_party and battle_helper directly from the tutorial party
	/// for stage "chapterId-questId". For example, chapter "1" and quest "3" give "1-3". The party
	/// is numbered 1, slots holding characters the player doesn't own are emptied, and a leader is
	/// filled in from the owned list if needed.
	/// </summary>
	private void GoAheadDirectlyBattle(string chapterId, string questId)
	{
		string stageId = string.Format("{0}-{1}", chapterId, questId);
		tutorial_party_mast_VO tutorialPartyByStageId = tutorial_party_mast_Proxy.GetTutorialPartyByStageId(stageId);
		this.m_PartyVO = new PartyVO(tutorialPartyByStageId);
		this.m_PartyVO.party_no = 1;
		// Each slot is checked against SVO.chara_list. A missing character clears the id, the
		// group id and the chara reference together, so the three fields stay in step.
		if (SVO.chara_list.GetCharaVOByCharaId(this.m_PartyVO.leader_chara_id) == null)
		{
			this.m_PartyVO.leader_chara_id = null;
			this.m_PartyVO.leader_chara_group_id = null;
			this.m_PartyVO.leader_chara = null;
		}
		if (SVO.chara_list.GetCharaVOByCharaId(this.m_PartyVO.sub1_chara_id) == null)
		{
			this.m_PartyVO.sub1_chara_id = null;
			this.m_PartyVO.sub1_chara_group_id = null;
			this.m_PartyVO.sub1_chara = null;
		}
		if (SVO.chara_list.GetCharaVOByCharaId(this.m_PartyVO.sub2_chara_id) == null)
		{
			this.m_PartyVO.sub2_chara_id = null;
			this.m_PartyVO.sub2_chara_group_id = null;
			this.m_PartyVO.sub2_chara = null;
		}
		if (this.m_PartyVO.leader_chara_id == null)
		{
			// The loop doesn't break, so the leader ends up as the last owned character that is
			// neither sub1 nor sub2, with SetReference called on every match. For example, owned
			// A, B, C with sub1 = B gives leader C.
			for (int i = 0; i < SVO.chara_list.chara.Count; i++)
			{
				string chara_id = SVO.chara_list.chara[i].chara_id;
				if (this.m_PartyVO.sub1_chara_id == null || this.m_PartyVO.sub1_chara_id.CompareTo(chara_id) != 0)
				{
					if (this.m_PartyVO.sub2_chara_id == null || this.m_PartyVO.sub2_chara_id.CompareTo(chara_id) != 0)
					{
						this.m_PartyVO.leader_chara_id = chara_id;
						this.m_PartyVO.leader_chara_group_id = SVO.chara_list.chara[i].chara_group_id;
						this.m_PartyVO.SetReference();
					}
				}
			}
		}
		// Reached when the loop found no free character. The first owned character becomes leader
		// and both sub slots are emptied, so the leader can't repeat a sub.
		if (this.m_PartyVO.leader_chara_id == null)
		{
			this.m_PartyVO.leader_chara_id = SVO.chara_list.chara[0].chara_id;
			this.m_PartyVO.leader_chara_group_id = SVO.chara_list.chara[0].chara_group_id;
			this.m_PartyVO.sub1_chara_id = null;
			this.m_PartyVO.sub1_chara_group_id = null;
			this.m_PartyVO.sub1_chara = null;
			this.m_PartyVO.sub2_chara_id = null;
			this.m_PartyVO.sub2_chara_group_id = null;
			this.m_PartyVO.sub2_chara = null;
			this.m_PartyVO.SetReference();
		}
		// GetClientMaster is called only after the part, chapter and quest ids are set on the new
		// QuestVO.
		SVO.battle_quest = new QuestVO();
		SVO.battle_quest.part_no = 1;
		SVO.battle_quest.chapter_id = chapterId;
		SVO.battle_quest.quest_id = questId;
		SVO.battle_party = this.m_PartyVO;
		SVO.battle_quest.GetClientMaster();
		SVO.battle_helper = null;
	}

	/// <summary>
	/// Copies the selection into the SVO battle fields, then checks in this order: held time for
	/// chapters not of type "N", request characters in the party (skipped for prologue chapters),
	/// an empty leader, and the limit-quest check. The first failing check shows its error, and
	/// OnQuestStart runs only when all of them pass.
	/// </summary>
	private void OnSortieButtonClickCallback()
	{
		if (this.ClickLock)
		{
			return;
		}
		this.m_ClickLock = true;
		SVO.battle_quest = this.m_SelectQuestVO;
		SVO.battle_party = this.m_PartyVO;
		SVO.battle_helper = this.m_SelectHelperVO;
		if (this.m_SelectQuestListVO.chapter_type != "N" && !this.m_SelectQuestListVO.IsInHeldTime())
		{
			this.ModeChange(SQ_QuestPageCtrl.MODE.ERROR_OUT_OF_TIME_INIT);
		}
		else if (this.IsHasRequestCharaInPary() && !this.m_SelectQuestListVO.IsPrologueChapter)
		{
			this.ShowHasRequestErrorDialog();
		}
		else if (SVO.battle_party.leader_chara == null)
		{
			this.ShowEmptyLeaderPartyErrorDialog();
		}
		else if (this.m_SelectQuestVO.IsLimitQuest() && !this.CheckShowLimitQuestErrorDialog())
		{
		}
		else
		{
			SA.m_SoundManagerCtrl.PlaySE(OutGameConst.sortieButtonSE, 1f, 1f);
			this.OnQuestStart();
		}
	}

	/// <summary>
	/// Runs the same held-time and leader checks with the continual battle room party and no
	/// helper. A visible exclamation mark on the sortie button shows the accessory lock dialog
	/// instead of continuing. On success it requests the party-set API mode rather than
	/// OnQuestStart.
	/// </summary>
	private void OnContinualBattleRoomSortieButtonClickCallback()
	{
		if (this.ClickLock)
		{
			return;
		}
		this.m_ClickLock = true;
		SVO.battle_quest = this.m_SelectQuestVO;
		SVO.battle_party = this.m_ContinualBattleRoomPartyVO;
		SVO.battle_helper = null;
		if (this.m_SelectQuestListVO.chapter_type != "N" && !this.m_SelectQuestListVO.IsInHeldTime())
		{
			this.ModeChange(SQ_QuestPageCtrl.MODE.ERROR_OUT_OF_TIME_INIT);
		}
		else if (SVO.battle_party.leader_chara == null)
		{
			this.ShowEmptyLeaderPartyErrorDialogFromContinualBattleRoom();
		}
		else
		{
			if (this.m_QuestPartyGroupCtrl.IsVisibleExclamationMarkOnSortieButton())
			{
				this.ShowLockAccessoryDialog();
				return;
			}
			if (this.m_SelectQuestVO.IsLimitQuest() && !this.CheckShowLimitQuestErrorDialog())
			{
				return;
			}
			SA.m_SoundManagerCtrl.PlaySE(OutGameConst.sortieButtonSE, 1f, 1f);
			this.ModeChange(SQ_QuestPageCtrl.MODE.CONTINUAL_BATTLE_ROOM_PARTY_SET_PARTY_API_INIT);
		}
	}

	private void OnCoopSortieButtonClickCallback()
	{
		// The normal coop sortie goes through CoopSortieChange with GO_NORMAL rather than calling
		// GoCoopSortie itself.
		this.CoopSortieChange(SQ_QuestPageCtrl.COOP_SORTIE.GO_NORMAL);
	}

	/// <summary>
	/// With isSkipEquipDialog, any open common dialog is closed before the ClickLock check, so it
	/// closes even when the click is ignored. Then come the held-time check, the check that this
	/// player is in the coop party (only logged if not), and the limit-quest check. After these,
	/// the force-start dialog opens when skipping, and the equip dialog opens otherwise.
	/// </summary>
	private void GoCoopSortie(bool isSkipEquipDialog = false)
	{
		if (isSkipEquipDialog && SA.m_CommonDialogCtrl.IsOpen())
		{
			SA.m_CommonDialogCtrl.CloseRq();
		}
		if (this.ClickLock)
		{
			return;
		}
		this.m_ClickLock = true;
		SVO.battle_quest = this.m_SelectQuestVO;
		if (this.m_SelectQuestListVO.chapter_type != "N" && !this.m_SelectQuestListVO.IsInHeldTime())
		{
			this.ModeChange(SQ_QuestPageCtrl.MODE.ERROR_OUT_OF_TIME_INIT);
		}
		else if (SVO.battle_coop_party.player == null)
		{
			this.m_BaseDebug.LogErrorFormat("CoopPartyに自分自身がいません questID:{0}", new object[]
			{
				this.m_SelectQuestVO.quest_id
			});
		}
		else if (this.m_SelectQuestVO.IsLimitQuest() && !this.CheckShowLimitQuestErrorDialog())
		{
		}
		else if (isSkipEquipDialog)
		{
			this.ModeChange(SQ_QuestPageCtrl.MODE.COOP_FORCE_START_DIALOG_INIT);
		}
		else
		{
			this.ModeChange(SQ_QuestPageCtrl.MODE.COOP_EQUIP_DIALOG_INIT);
		}
	}

	/// <summary>
	/// Sets m_StartCoopQuest, then sends this player's ready state to the others, passing whether
	/// the exp booster is in use. Header and party buttons are disabled with a color change before
	/// OnQuestStart runs.
	/// </summary>
	private void OnCoopQuestStart()
	{
		SA.m_SoundManagerCtrl.PlaySE(OutGameConst.sortieButtonSE, 1f, 1f);
		this.m_StartCoopQuest = true;
		SA.m_PhotonNetworkCtrl.SetMyReadyToSortieEverywhere(this.m_QuestPartyGroupCtrl.IsUseExpBooster());
		SA.m_HeaderCtrl.SetInteractiveHeaderButtonsWithColorChange(false);
		this.m_QuestPartyGroupCtrl.SetInteractiveButtonsWithColorChange(false);
		this.OnQuestStart();
	}

	/// <summary>
	/// Clears all four SVO battle fields, including the coop party, then calls CloseRq, which locks
	/// clicks and closes the page toward CLOSE.
	/// </summary>
	private void OnOutOfQuestHeldTimeDialogButton()
	{
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		SA.m_CommonDialogCtrl.CloseRq();
		SVO.battle_quest = null;
		SVO.battle_party = null;
		SVO.battle_helper = null;
		SVO.battle_coop_party = null;
		this.CloseRq();
	}

	/// <summary>
	/// Shows the previous party, sliding the group out to the right. When there is no previous
	/// party, m_PartyVO stays as it is and the mode goes to CLICK_INIT. Sound 9 and then sound 0
	/// are played, while the flick versions play only sound 9.
	/// </summary>
	public void OnPartyArrowLeftButton()
	{
		if (this.ClickLock)
		{
			return;
		}
		this.m_ClickLock = true;
		PartyVO prevPartyVO = PartyListVO.GetPrevPartyVO(this.m_PartyVO);
		if (prevPartyVO == null)
		{
			this.ModeChange(SQ_QuestPageCtrl.MODE.CLICK_INIT);
			return;
		}
		this.m_PartyVO = prevPartyVO;
		this.m_QuestPartyGroupCtrl.SetSlide(this.m_PartyVO, this.m_SelectHelperVO, QuestPartyGroupCtrl.SLIDE_MODE.RIGHT_OUT);
		SA.m_SoundManagerCtrl.PlayCommonSE(9);
		this.ModeChange(SQ_QuestPageCtrl.MODE.PARTY_GROUP_SLIDE_LOOP);
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
	}

	public void OnPartyArrowRightButton()
	{
		if (this.ClickLock)
		{
			return;
		}
		this.m_ClickLock = true;
		PartyVO nextPartyVO = PartyListVO.GetNextPartyVO(this.m_PartyVO);
		if (nextPartyVO == null)
		{
			this.ModeChange(SQ_QuestPageCtrl.MODE.CLICK_INIT);
			return;
		}
		this.m_PartyVO = nextPartyVO;
		this.m_QuestPartyGroupCtrl.SetSlide(this.m_PartyVO, this.m_SelectHelperVO, QuestPartyGroupCtrl.SLIDE_MODE.LEFT_OUT);
		SA.m_SoundManagerCtrl.PlayCommonSE(9);
		this.ModeChange(SQ_QuestPageCtrl.MODE.PARTY_GROUP_SLIDE_LOOP);
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
	}

	/// <summary>
	/// A left flick moves to the next party, the same way as the right arrow, using the same lookup
	/// and LEFT_OUT slide.
	/// </summary>
	public void OnPartyFlickLeftButton()
	{
		if (this.ClickLock)
		{
			return;
		}
		this.m_ClickLock = true;
		PartyVO nextPartyVO = PartyListVO.GetNextPartyVO(this.m_PartyVO);
		if (nextPartyVO == null)
		{
			this.ModeChange(SQ_QuestPageCtrl.MODE.CLICK_INIT);
			return;
		}
		this.m_PartyVO = nextPartyVO;
		this.m_QuestPartyGroupCtrl.SetSlide(this.m_PartyVO, this.m_SelectHelperVO, QuestPartyGroupCtrl.SLIDE_MODE.LEFT_OUT);
		SA.m_SoundManagerCtrl.PlayCommonSE(9);
		this.ModeChange(SQ_QuestPageCtrl.MODE.PARTY_GROUP_SLIDE_LOOP);
	}

	public void OnPartyFlickRightButton()
	{
		if (this.ClickLock)
		{
			return;
		}
		this.m_ClickLock = true;
		PartyVO prevPartyVO = PartyListVO.GetPrevPartyVO(this.m_PartyVO);
		if (prevPartyVO == null)
		{
			this.ModeChange(SQ_QuestPageCtrl.MODE.CLICK_INIT);
			return;
		}
		this.m_PartyVO = prevPartyVO;
		this.m_QuestPartyGroupCtrl.SetSlide(this.m_PartyVO, this.m_SelectHelperVO, QuestPartyGroupCtrl.SLIDE_MODE.RIGHT_OUT);
		SA.m_SoundManagerCtrl.PlayCommonSE(9);
		this.ModeChange(SQ_QuestPageCtrl.MODE.PARTY_GROUP_SLIDE_LOOP);
	}

	public void CloseRq()
	{
		// The lock is set without checking it first, so a close request works even while clicks
		// are locked. The page ends in CLOSE, unlike the return button's MY_PAGE_LOOP.
		this.m_ClickLock = true;
		this.ModeChange(SQ_QuestPageCtrl.MODE.CLOSE_INIT);
		this.AfterCloseModeChange(SQ_QuestPageCtrl.MODE.CLOSE);
	}

	/// <summary>
	/// The dialog object is activated before SetDisplay and OpenRq. IsActPointCampaign is passed
	/// through to the display.
	/// </summary>
	private void OnQuestInfoButtonClickCallback(QuestVO a_QuestVO)
	{
		this.m_BaseDebug.Log("Click Info");
		this.ModeChange(SQ_QuestPageCtrl.MODE.QUEST_INFO_OPEN_INIT);
		this.m_QuestInfoDialogCtrl.gameObject.SetActive(true);
		this.m_QuestInfoDialogCtrl.SetDisplay(a_QuestVO, this.IsActPointCampaign());
		this.m_QuestInfoDialogCtrl.OpenRq(null);
	}

	/// <summary>
	/// A null helper is stored and still starts the friend detail API mode, but only a non-null
	/// helper is logged with its user_id.
	/// </summary>
	private void OnHelperDetailButtonClickCallback(HelperVO a_HelperVO)
	{
		if (this.ClickLock)
		{
			return;
		}
		this.m_ClickLock = true;
		this.m_SelectHelperVO = a_HelperVO;
		this.ModeChange(SQ_QuestPageCtrl.MODE.QUEST_FRIEND_DETAIL_API_INIT);
		if (a_HelperVO != null)
		{
			SA.m_HadoopLogManager.Add("QUEST_PAGE_CLICK_HELPER_DETAIL", "helper_user_id", a_HelperVO.user_id.ToString());
		}
	}

	private void OnCloseHelperDetail()
	{
		if (this.ClickLock)
		{
			return;
		}
		SA.m_SoundManagerCtrl.PlayCommonSE(1);
		// All BGM stops and the loading view opens before the detail-close mode is requested.
		SA.m_SoundManagerCtrl.StopAllBGM();
		SA.m_ChangeViewLoadingCtrl.OpenRq(null);
		this.ModeChange(SQ_QuestPageCtrl.MODE.QUEST_FRIEND_DETAIL_DIALOG_CLOSE_INIT);
	}

	/// <summary>
	/// Toggles difficulty 1 to 3 and 3 to 1. Any other value is left as it is, but is still written
	/// to SVO.m_QuestDifficulty and sent to the list view.
	/// </summary>
	private void OnEventDifficultyButton()
	{
		if (this.ClickLock)
		{
			return;
		}
		this.m_ClickLock = true;
		if (this.m_CurrentDifficulty == 1)
		{
			this.m_CurrentDifficulty = 3;
		}
		else if (this.m_CurrentDifficulty == 3)
		{
			this.m_CurrentDifficulty = 1;
		}
		SVO.m_QuestDifficulty = this.m_CurrentDifficulty;
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		this.m_QuestListCtrl.SwitchDifficultyView(this.m_CurrentDifficulty);
		this.ModeChange(SQ_QuestPageCtrl.MODE.QUEST_DIFICALITY_CHANGE_INIT);
	}

	/// <summary>
	/// Part navigation shows only when moving to part one or later is allowed, the category is 0
	/// and m_SelectPartNo is nonzero. For example, category 3 always gives false.
	/// </summary>
	private void SwitchChapterButton()
	{
		bool morePartNavi = false;
		if (this.CanMoveToNormalQuestPartOneOrLater && this.m_SelectChapterCategoryId == 0 && this.m_SelectPartNo != 0)
		{
			morePartNavi = true;
		}
		this.m_QuestCategoryButtonListCtrl.ChangeCategoryButton(this.m_SelectChapterCategoryId, morePartNavi);
	}

	private void OnNormalQuest()
	{
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		this.ModeChange(SQ_QuestPageCtrl.MODE.QUEST_DETAIL_CLOSE_INIT);
	}

	/// <summary>
	/// The title is checked in this order: category 3 first, then chapter type "N", then event
	/// titles chosen by whether event_type is "S". Event type E5 sets m_OpenEventBossQuest to true,
	/// and nothing here sets it back to false.
	/// </summary>
	private void CreateQuestList()
	{
		if (this.m_SelectChapterCategoryId == 3)
		{
			SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("COOP_TITLE"), false);
		}
		else if (this.m_SelectChapterType == "N")
		{
			SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("QUEST_STORY_SELECT"), false);
		}
		else
		{
			if (this.m_SelectQuestListVO.event_type == "S")
			{
				SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("QUEST_EVENT_SELECT"), false);
			}
			else
			{
				SA.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("QUEST_EVENT_SELECT_TITLE"), false);
			}
			if (this.m_SelectQuestListVO.event_type == "E5")
			{
				this.m_OpenEventBossQuest = true;
			}
		}
		this.m_QuestListCtrl.UpdateList(this.m_SelectQuestListVO, this.m_SelectChapterCategoryId, this.m_SelectChapterType, this.m_CurrentDifficulty, new Action<QuestVO>(this.OnQuestInfoButtonClickCallback), this.m_OpenEventBossQuest, string.Empty);
	}

	/// <summary>
	/// A guest character replaces m_PartyVO with a party built from that id. A prologue quest then
	/// overrides it with the tutorial party for stage "chapter-quest". The sortie button is bound
	/// to the normal sortie handler, while the other two Create methods bind their own handlers.
	/// </summary>
	private void CreatePartySelect()
	{
		string guestCharaId = this.m_SelectQuestVO.GetGuestCharaId();
		if (!guestCharaId.IsNullOrNullStringOrEmpty())
		{
			this.m_PartyVO = new PartyVO(guestCharaId);
		}
		bool isPrologue = this.m_SelectQuestVO.IsPrologueChapter();
		if (isPrologue)
		{
			string stageId = string.Format("{0}-{1}", this.m_SelectQuestVO.chapter_id, this.m_SelectQuestVO.quest_id);
			tutorial_party_mast_VO tutorialPartyByStageId = tutorial_party_mast_Proxy.GetTutorialPartyByStageId(stageId);
			this.m_PartyVO = PartyVO.CreatePrologueParty(tutorialPartyByStageId);
		}
		this.m_QuestPartyGroupCtrl.Make(this.m_PartyVO, this.m_SelectHelperVO, this.m_SelectQuestListVO.event_type, this.m_SelectQuestVO, false, new Action(this.OnClickGotoPartyDeck), new Action<int>(this.OnChangeEquipButtonClickCallback));
		this.m_QuestPartyGroupCtrl.m_ArrowLeftButton.SetOnPointerClickCallback(new Action(this.OnPartyArrowLeftButton), null);
		this.m_QuestPartyGroupCtrl.m_ArrowRightButton.SetOnPointerClickCallback(new Action(this.OnPartyArrowRightButton), null);
		this.m_QuestPartyGroupCtrl.m_SortieButton.SetOnPointerClickCallback(new Action(this.OnSortieButtonClickCallback), null);
		this.m_QuestPartyGroupCtrl.Set(this.m_SelectQuestVO, this.m_SelectQuestListVO, new Action<QuestVO>(this.OnQuestInfoButtonClickCallback));
		this.m_QuestPartyGroupCtrl.SetCallbackBuyBoost(delegate
		{
			this.ModeChange(SQ_QuestPageCtrl.MODE.BOOST_PURCHASE_LIST_API_INIT);
		});
		this.m_QuestPartyGroupCtrl.OpenRq();
		// Guest and prologue parties lock the party buttons and drop flick input. E6 drops flick
		// input but leaves button interactivity unchanged. Every other case uses display mode 2
		// with flicking enabled.
		if (!guestCharaId.IsNullOrNullStringOrEmpty() || isPrologue)
		{
			this.m_QuestPartyGroupCtrl.SetInteractiveButtonsWithColorChange(false);
			this.m_QuestPartyGroupCtrl.SetDispMode(0);
			this.m_QuestPartyGroupCtrl.m_FlickInputCtrl.SetCallbackFlick(null);
			this.m_QuestPartyGroupCtrl.m_FlickInputCtrl.SetCallbackMove(null);
		}
		else if (this.m_SelectQuestListVO.event_type == "E6")
		{
			this.m_QuestPartyGroupCtrl.SetDispMode(0);
			this.m_QuestPartyGroupCtrl.m_FlickInputCtrl.SetCallbackFlick(null);
			this.m_QuestPartyGroupCtrl.m_FlickInputCtrl.SetCallbackMove(null);
		}
		else
		{
			this.m_QuestPartyGroupCtrl.SetDispMode(2);
			this.m_QuestPartyGroupCtrl.m_FlickInputCtrl.SetCallbackFlick(new Action<Vector2>(this.OnCallbackFlick));
			this.m_QuestPartyGroupCtrl.m_FlickInputCtrl.SetCallbackMove(new Action<Vector2>(this.OnCallbackMove));
			this.m_QuestPartyGroupCtrl.SetInteractiveButtonsWithColorChange(true);
		}
		this.m_QuestPartyGroupCtrl.gameObject.SetActive(true);
		this.m_RadioChatRoot.gameObject.SetActive(false);
	}

	/// <summary>
	/// Builds the group from SVO.battle_coop_party and passes whether the force-sortie countdown is
	/// running. Both update flags are reset after Make. This is the only Create method that shows
	/// the radio chat root.
	/// </summary>
	private void CreateCoopPartySelect()
	{
		this.m_QuestPartyGroupCtrl.Make(SVO.battle_coop_party, this.m_SelectQuestVO, new Action(this.OnCoopChangeCharaButtonCallback), this.m_CoopForceSortieCountDownInfo.is_running);
		this.m_QuestPartyGroupCtrl.SetDispMode(0);
		this.m_QuestPartyGroupCtrl.Set(this.m_SelectQuestVO, this.m_SelectQuestListVO, new Action<QuestVO>(this.OnQuestInfoButtonClickCallback));
		SVO.battle_coop_party.is_update_party_info = false;
		SVO.battle_coop_party.is_entry_sub_player = false;
		this.m_QuestPartyGroupCtrl.m_SortieButton.SetOnPointerClickCallback(new Action(this.OnCoopSortieButtonClickCallback), null);
		this.m_QuestPartyGroupCtrl.SetCallbackBuyBoost(delegate
		{
			this.ModeChange(SQ_QuestPageCtrl.MODE.BOOST_PURCHASE_LIST_API_INIT);
		});
		this.m_QuestPartyGroupCtrl.OpenRq();
		this.m_QuestPartyGroupCtrl.m_FlickInputCtrl.SetCallbackFlick(null);
		this.m_QuestPartyGroupCtrl.m_FlickInputCtrl.SetCallbackMove(null);
		this.m_QuestPartyGroupCtrl.gameObject.SetActive(true);
		this.m_RadioChatRoot.gameObject.SetActive(true);
	}

	private void CreateContinualBattleRoomPartySelect()
	{
		// The all-clear state is looked up by the selected list's event_id. The party is built
		// without a helper and adds a chara-select callback.
		bool isAllClear = this.IsAllClearSelectQuestFromEvent(this.m_SelectQuestListVO.event_id);
		this.m_QuestPartyGroupCtrl.Make(this.m_ContinualBattleRoomPartyVO, null, this.m_SelectQuestListVO.event_type, this.m_SelectQuestVO, isAllClear, new Action(this.OnClickGotoPartyDeck), new Action<int>(this.OnChangeEquipButtonClickCallback));
		this.m_QuestPartyGroupCtrl.SetOnCharaSelectButtonClickCallback(new Action<int>(this.OnCharaSelectClickCallback));
		this.m_QuestPartyGroupCtrl.m_SortieButton.SetOnPointerClickCallback(new Action(this.OnContinualBattleRoomSortieButtonClickCallback), null);
		this.m_QuestPartyGroupCtrl.Set(this.m_SelectQuestVO, this.m_SelectQuestListVO, new Action<QuestVO>(this.OnQuestInfoButtonClickCallback));
		this.m_QuestPartyGroupCtrl.SetCallbackBuyBoost(delegate
		{
			this.ModeChange(SQ_QuestPageCtrl.MODE.BOOST_PURCHASE_LIST_API_INIT);
		});
		this.m_QuestPartyGroupCtrl.OpenRq();
		this.m_QuestPartyGroupCtrl.SetDispMode(0);
		this.m_QuestPartyGroupCtrl.m_FlickInputCtrl.SetCallbackFlick(null);
		this.m_QuestPartyGroupCtrl.m_FlickInputCtrl.SetCallbackMove(null);
		this.m_QuestPartyGroupCtrl.gameObject.SetActive(true);
		this.m_RadioChatRoot.gameObject.SetActive(false);
	}

	/// <summary>
	/// Negative x counts as a left flick and positive x as a right flick. A zero x does nothing,
	/// and both branches can't fire on the same call.
	/// </summary>
	private void OnCallbackFlick(Vector2 delta)
	{
		if (delta.x < 0f)
		{
			this.OnPartyFlickLeftButton();
		}
		if (delta.x > 0f)
		{
			this.OnPartyFlickRightButton();
		}
	}

	private void OnCallbackMove(Vector2 position)
	{
		// Converting to Vector3 sets z to 0, and y is replaced by this object's local y, so only x
		// follows the drag. For example, (120, 40) with local y 0 becomes (120, 0, 0).
		Vector3 v = position;
		v.y = base.transform.localPosition.y;
		this.m_QuestPartyGroupCtrl.SetPartyRootPosition(v);
	}

	/// <summary>
	/// Requires m_PartyVO to be non-null, since its party_no is read.
	/// </summary>
	private void SetJumpSQInfo()
	{
		SVO.m_SelectChapterCategoryId = this.m_SelectChapterCategoryId;
		SVO.m_SelectQuestListVO = this.m_SelectQuestListVO;
		SVO.m_SelectQuestVO = this.m_SelectQuestVO;
		SVO.m_SelectChapterNo = this.m_SelectQuestChapterNo;
		SVO.m_SelectHelperVO = this.m_SelectHelperVO;
		SVO.m_TransratePartyNo = this.m_PartyVO.party_no;
		SVO.m_QuestDifficulty = this.m_CurrentDifficulty;
	}

	private void OnClickGotoPartyDeck()
	{
		// Each jump handler sets its own QuestJumpState before saving: 1 for the party deck, 6 for
		// chara info equip, 3 for exchange, 4 for mission and 5 for gacha.
		SVO.QuestJumpState = 1;
		this.SetJumpSQInfo();
		this.ModeChange(SQ_QuestPageCtrl.MODE.GO_TO_SQ_PARTY_INIT);
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		SA.m_HadoopLogManager.Add("QUEST_PAGE_CLICK_CHANGE_PARTY");
	}

	/// <summary>
	/// Also stores the chara id, the EquipToQuest info type and the continual battle room party.
	/// This method itself doesn't check ClickLock; the three slot wrappers set the lock before
	/// calling it.
	/// </summary>
	private void OnClickGotoCharaInfoEquip(string _chara_id)
	{
		SVO.QuestJumpState = 6;
		this.SetJumpSQInfo();
		SVO.m_TransrateCharacterInfoId = _chara_id;
		SVO.m_CharacterInfoType = CharacterInfoType.EquipToQuest;
		SVO.m_ContinualBattleRoomPartyVO = this.m_ContinualBattleRoomPartyVO;
		this.ModeChange(SQ_QuestPageCtrl.MODE.GO_TO_SQ_CHARA_INFO_EQUIP_INIT);
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
	}

	private void OnClickGotoLeaderCharaInfoEquip()
	{
		// A null, "null"-string or empty slot id returns without setting the lock. The sub1 and
		// sub2 versions follow the same rule.
		if (this.m_ContinualBattleRoomPartyVO.leader_chara_id.IsNullOrNullStringOrEmpty())
		{
			return;
		}
		this.m_ClickLock = true;
		this.OnClickGotoCharaInfoEquip(this.m_ContinualBattleRoomPartyVO.leader_chara_id);
	}

	private void OnClickGotoSub1CharaInfoEquip()
	{
		if (this.m_ContinualBattleRoomPartyVO.sub1_chara_id.IsNullOrNullStringOrEmpty())
		{
			return;
		}
		this.m_ClickLock = true;
		this.OnClickGotoCharaInfoEquip(this.m_ContinualBattleRoomPartyVO.sub1_chara_id);
	}

	private void OnClickGotoSub2CharaInfoEquip()
	{
		if (this.m_ContinualBattleRoomPartyVO.sub2_chara_id.IsNullOrNullStringOrEmpty())
		{
			return;
		}
		this.m_ClickLock = true;
		this.OnClickGotoCharaInfoEquip(this.m_ContinualBattleRoomPartyVO.sub2_chara_id);
	}

	private void OnClickGotoExchange()
	{
		if (this.ClickLock)
		{
			return;
		}
		this.m_ClickLock = true;
		SVO.QuestJumpState = 3;
		// Exchange is the only jump that also sets m_TransformShopToExchange before saving the
		// selection.
		SVO.m_TransformShopToExchange = true;
		this.SetJumpSQInfo();
		this.ModeChange(SQ_QuestPageCtrl.MODE.GO_TO_EXCHANGE_INIT);
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
	}

	private void OnClickGotoMission()
	{
		if (this.ClickLock)
		{
			return;
		}
		this.m_ClickLock = true;
		SVO.QuestJumpState = 4;
		this.SetJumpSQInfo();
		this.ModeChange(SQ_QuestPageCtrl.MODE.GO_TO_MISSION_INIT);
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
	}

	private void OnClickGotoGacha()
	{
		if (this.ClickLock)
		{
			return;
		}
		this.m_ClickLock = true;
		SVO.QuestJumpState = 5;
		this.SetJumpSQInfo();
		this.ModeChange(SQ_QuestPageCtrl.MODE.GO_TO_GACHA_INIT);
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
	}
}
