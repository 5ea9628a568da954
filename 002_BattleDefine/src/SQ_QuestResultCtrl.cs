/*
 * Drives the quest result screen as a per-frame state machine. Update switches on m_Mode: each
 * INIT step starts some work (a server call, an animation or a dialog) and moves to a LOOP step
 * that polls until that work is done, and ModeChange is the only place the mode is written. A run
 * starts in Start via Run and registers the battle outcome with the server call chosen from the
 * chapter's event type. On a clear it then plays the record, user rank, character level-up, coop
 * MVP, mission, coin bonus, drop, event point and follow stages in that order before waiting on
 * the Next button, while failures and aborts go straight to closing. Button and dialog callbacks
 * mostly set flags or call ModeChange, gated by m_ClickLock, and closing writes level and exp back
 * to the character list, clears the shared SVO battle data and loads the quest page.
 */
using System;
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class SQ_QuestResultCtrl : BaseSQ
{
	/// <summary>
	/// States of the Update switch, mostly in INIT/LOOP pairs. A mode that has no case in Update,
	/// such as ERROR_DIALOG, INPUT_WAIT_LOOP or NONE, leaves Update doing nothing until a callback
	/// calls ModeChange.
	/// </summary>
	public enum MODE
	{
		NONE,
		START,
		DATA_LOAD_INIT,
		DATA_LOAD_LOOP,
		QUEST_RESULT_API_INIT,
		QUEST_RESULT_API_LOOP,
		TRIAL_QUEST_RESULT_API_INIT,
		TRIAL_QUEST_RESULT_API_LOOP,
		COOP_QUEST_RESULT_API_INIT,
		COOP_QUEST_RESULT_API_LOOP,
		TUTORIAL_PROGRESS_API_INIT,
		TUTORIAL_PROGRESS_API_LOOP,
		UI_WAIT_INIT,
		UI_WAIT_LOOP,
		UI_OPEN_INIT,
		UI_OPEN_LOOP,
		USER_LEVEL_UP_FRAME_IN_INIT,
		USER_LEVEL_UP_DIALOG_IN_OUT_LOOP,
		INPUT_WAIT_INIT,
		INPUT_WAIT_LOOP,
		USER_MISSION_CLEAR_INIT,
		USER_MISSION_CLEAR_LOOP,
		USER_LEVEL_UP_RENDITION_INIT,
		USER_LEVEL_UP_RENDITION_LOOP,
		USER_RECORD_UPDATE_INIT,
		USER_RECORD_UPDATE_LOOP,
		USER_MISSION_EVALUATION_INIT,
		USER_MISSION_EVALUATION_LOOP,
		AUTO_LEVELUP_QUEST_DIALOG_OPEN,
		AUTO_LEVELUP_QUEST_DIALOG_OPEN_LOOP,
		AUTO_LEVELUP_QUEST_DIALOG_CLOSE,
		AUTO_LEVELUP_QUEST_DIALOG_CLOSE_LOOP,
		USER_LEVEL_UP_DIALOG_INIT,
		USER_LEVEL_UP_DIALOG_LOOP,
		USER_LEVEL_UP_SCORE_INIT,
		USER_LEVEL_UP_SCORE_LOOP,
		USER_LEVEL_UP_PERFORMANCE_INIT,
		USER_LEVEL_UP_PERFORMANCE_LOOP,
		USER_LEVEL_UP_DIALOG_FRAME_OUT_INIT,
		USER_LEVEL_UP_DIALOG_FRAME_OUT_LOOP,
		CHARACTER_EXP_BONUS_RENDITION_INIT,
		CHARACTER_EXP_BONUS_RENDITION_LOOP,
		CHARACTER_EXP_BONUS_RENDITION_FINISH,
		CHARACTER_LEVEL_UP_RENDITION_INIT,
		CHARACTER_LEVEL_UP_RENDITION_LOOP,
		CHARACTER_LEVEL_UP_DIALOG_INIT,
		CHARACTER_LEVEL_UP_DIALOG_LOOP,
		CHARACTER_LEVEL_UP_DIALOG_IMAGE_LOAD_INIT,
		CHARACTER_LEVEL_UP_DIALOG_IMAGE_LOAD_LOOP,
		CHARACTER_LEVEL_UP_DIALOG_FRAME_OUT_INIT,
		CHARACTER_LEVEL_UP_DIALOG_FRAME_OUT_LOOP,
		RESULT_ACQUISITION_ITEM_DIALOG_INIT,
		RESULT_ACQUISITION_ITEM_DIALOG_LOOP,
		RESULT_OPEN_ACQUISITION_ITEM_FADE_INIT,
		RESULT_OPEN_ACQUISITION_ITEM_FADE_LOOP,
		CHARACTER_RANK_RISE_RENDITION_INIT,
		CHARACTER_RANK_RISE_RENDITION_LOOP,
		CHARACTER_RANK_RISE_DIALOG_INIT,
		CHARACTER_RANK_RISE_DIALOG_LOOP,
		QUEST_REWARD_SCREEN_INIT,
		QUEST_REWARD_SCREEN_LOOP,
		QUEST_FIRST_CLEAR_INIT,
		QUEST_FIRST_CLEAR_LOOP,
		MISSION_RESULT_DIALOG_INIT,
		MISSION_RESULT_DIALOG_LOOP,
		GET_COPPER_COIN_BONUS_INIT,
		GET_COPPER_COIN_BONUS_LOOP,
		GET_COPPER_COIN_BONUS_FINISH,
		EVENT_POINT_GET_DIALOG_OPEN,
		EVENT_POINT_GET_DIALOG_OPEN_LOOP,
		EVENT_POINT_GET_DIALOG_CLOSE,
		EVENT_POINT_GET_DIALOG_CLOSE_LOOP,
		EVENT_REWARD_GET_DIALOG_OPEN,
		EVENT_REWARD_GET_DIALOG_OPEN_LOOP,
		EVENT_REWARD_GET_DIALOG_CLOSE,
		EVENT_REWARD_GET_DIALOG_CLOSE_LOOP,
		FOLLOW_DIALOG_INIT,
		FOLLOW_DIALOG_LOOP,
		FOLLOW_API_INIT,
		FOLLOW_API_LOOP,
		FOLLOW_COMPLETION_DIALOG_INIT,
		FOLLOW_COMPLETION_DIALOG_LOOP,
		QUEST_RESULT_COOP_LOAD_INIT,
		QUEST_RESULT_COOP_LOAD_START,
		QUEST_RESULT_COOP_LOAD_LOOP,
		QUEST_RESULT_COOP_ANIME_INIT,
		QUEST_RESULT_COOP_ANIME_LOOP,
		NEW_QUEST_OPENING_DIALOG_INIT,
		NEW_QUEST_OPENING_DIALOG_LOOP,
		QUEST_RESULT_COMPLETION_INIT,
		QUEST_RESULT_COMPLETION_LOOP,
		QUEST_RESULT_DROP_DIALOG_OPEN,
		QUEST_RESULT_DROP_DIALOG_OPEN_LOOP,
		QUEST_RESULT_DROP_DIALOG_CLOSE,
		QUEST_RESULT_DROP_DIALOG_CLOSE_LOOP,
		QUEST_RESULT_ADVENTURE_PART_INIT,
		QUEST_RESULT_ADVENTURE_PART_LOOP,
		QUEST_RESULT_ADVENTURE_PART_WAIT,
		QUEST_RESULT_ADVENTURE_FINISH,
		QUEST_FAILED_SCREEN_INIT,
		QUEST_FAILED_SCREEN_LOOP,
		QUEST_RESULT_PHOTON_DISCONNECT_INIT,
		QUEST_RESULT_PHOTON_DISCONNECT_LOOP,
		CHARACTER_DEPLOYMENT_DIALOG_INIT,
		CHARACTER_DEPLOYMENT_DIALOG_OPEN_INIT,
		CHARACTER_DEPLOYMENT_DIALOG_OPEN_LOOP,
		CHARACTER_DEPLOYMENT_DIALOG_CLOSE_INIT,
		CHARACTER_DEPLOYMENT_DIALOG_CLOSE_LOOP,
		CLOSE_INIT,
		CLOSE_LOOP,
		CLOSE,
		ERROR_DIALOG,
		ERROR_FINISH
	}

	/// <summary>
	/// Key under which the result voices are loaded; the LoadAsync calls pass the same
	/// "result_page" text as a literal.
	/// </summary>
	private const string VOICE_KEY = "result_page";

	/// <summary>
	/// Drop count threshold: DATA_LOAD_INIT switches to the scrolling drop list only when there are
	/// more drops than this. That line uses the literal 12.
	/// </summary>
	private const int CHANGE_DROP_LIST_NUM = 12;

	/// <summary>
	/// Lowest add_round_cnt for which IsShowRoundCountSkipDialog returns true. That method uses the
	/// literal 2.
	/// </summary>
	private const int ROUND_COUNT_SKIP_DIALOG_HIDDEN_ADD_ROUND_COUNT = 2;

	/// <summary>
	/// Current state read by Update. It is written only through ModeChange, so SQManager always
	/// gets the mode name too; being serialized, it is visible in the inspector.
	/// </summary>
	[SerializeField]
	private SQ_QuestResultCtrl.MODE m_Mode;

	[SerializeField]
	private Transform m_BGLayer;

	[SerializeField]
	private Transform m_DialogLayer;

	[SerializeField]
	private QuestResultScreenCtrl m_QuestResultScreenCtrl;

	[SerializeField]
	private UserLevelUpDialogCtrl m_UserLevelUpDialogCtrl;

	[SerializeField]
	private FollowDialogCtrl m_FollowDialogCtrl;

	[SerializeField]
	private EventPointRewardDialogCtrl m_EventPointRewardDialogCtrl;

	[SerializeField]
	private RectTransform[] m_IphonexScaleUIList;

	/// <summary>
	/// Created the first time a new drop is shown and reused for later new drops; OnDestroy
	/// destroys it.
	/// </summary>
	private NewItemDialogCtrl m_NewItemDialogCtrl;

	/// <summary>
	/// Character level-up dialogs built in CHARACTER_LEVEL_UP_DIALOG_INIT in party order. They are
	/// shown one at a time, indexed by m_ListIndex.
	/// </summary>
	private List<CharaLevelUpDialogCtrl> m_CharaLevelUpDialogCtrlList = new List<CharaLevelUpDialogCtrl>();

	/// <summary>
	/// MVP cut-in, created only on the coop path by LoadCharaMvpCutinPrefab.
	/// </summary>
	private CharaMvpCutinCtrl m_CharaMvpCutinCtrl;

	/// <summary>
	/// Result BGM, started in UI_OPEN_INIT only if it is not already playing, so a track that is
	/// already running is not restarted.
	/// </summary>
	private static readonly string BGM_NAME = "bgm003002";

	/// <summary>
	/// Shared target mode. SetWait stores here the mode to enter when the countdown ends, and
	/// HandleError re-enters it after a non-fatal error. Each API INIT step therefore sets it to
	/// itself before calling the server, so a failed call is retried. Starts as CLOSE_INIT.
	/// </summary>
	private SQ_QuestResultCtrl.MODE m_RecoverMode = SQ_QuestResultCtrl.MODE.CLOSE_INIT;

	/// <summary>
	/// Detail dialog for a long-pressed drop, created in DATA_LOAD_INIT and filled in
	/// QUEST_RESULT_DROP_DIALOG_OPEN.
	/// </summary>
	private ItemBoxDialog m_DropItemDialog;

	private BaseDebug m_BaseDebug = new BaseDebug();

	/// <summary>
	/// Set by the follow dialog's first button; FOLLOW_DIALOG_LOOP polls it to start the follow
	/// API.
	/// </summary>
	private bool m_CanGoToFollowConfirmation;

	/// <summary>
	/// Set by the follow dialog's second button and by the follow-complete dialog; polled to move
	/// on to QUEST_RESULT_COMPLETION_INIT.
	/// </summary>
	private bool m_CanGoToNewQuestOpen;

	/// <summary>
	/// Seconds left in UI_WAIT_LOOP, counted down by Time.deltaTime.
	/// </summary>
	private float m_WaitTime;

	/// <summary>
	/// Cursor reused by several stages in turn: record rows 0 to 4, character level-up dialogs,
	/// mission rows and drop rewards. Each stage resets it to 0 before use.
	/// OnCharacterLevelUpDialogButton and OnDropRewardCallbackFinishedSpine read it as the current
	/// entry.
	/// </summary>
	private int m_ListIndex;

	/// <summary>
	/// Latch set once a dialog has been seen open, so a LOOP step does not take a dialog that has
	/// not opened yet for one that has already closed.
	/// </summary>
	private bool m_IsOpenDialog;

	/// <summary>
	/// Skip request for the current stage, set by a tap and cleared when the next stage starts.
	/// While it is set, timed waits become direct ModeChange steps and animations are forced to
	/// their end.
	/// </summary>
	private bool m_IsSkip;

	private bool m_IsGoNext;

	/// <summary>
	/// Per-stage skip markers that OnClickMissionSkip and OnClickRewardSkip check in order, so each
	/// tap skips only the first stage not yet marked.
	/// </summary>
	private bool m_IsSkipScore;

	private bool m_IsSkipUserLevel;

	private bool m_IsSkipCharaLevelUp;

	private bool m_IsSkipMission;

	private bool m_IsSkipReward;

	/// <summary>
	/// Set in Run when the quest was already cleared with its scenario and the stored ADV setting
	/// is 1. OnClickNext then closes without playing the after-battle scenario.
	/// </summary>
	private bool m_Skipflg;

	/// <summary>
	/// Set by CheckAndSaveQuestResultRecords and passed to the screen in DATA_LOAD_INIT to mark new
	/// bests.
	/// </summary>
	private bool m_IsNewRecordClearTime;

	private bool m_IsNewRecordMaxCombo;

	/// <summary>
	/// Whether the drop being shown counts as new; read by the item loop and by the spine
	/// callbacks.
	/// </summary>
	private bool m_IsNewItem;

	/// <summary>
	/// Set by the reward spine callbacks. Unless the stage is skipped, the item loop waits for it
	/// before moving to the next drop.
	/// </summary>
	private bool m_IsFinishedSpineAnim;

	/// <summary>
	/// Progress from 0 to 1 of the exp bonus and copper coin animations. It grows by twice
	/// Time.deltaTime per frame, so each animation takes about half a second; at 60 fps that is
	/// about 30 frames.
	/// </summary>
	private float m_Ratio;

	/// <summary>
	/// Index of the first event point reward not yet shown; it advances one dialog page at a time.
	/// </summary>
	private int m_EventRewardIndex;

	private RewardBase m_SelectReward;

	/// <summary>
	/// Set in START when the chapter's event type is "U"; selects the coop register call, radio
	/// chat, the MVP cut-in and the Photon disconnect on close.
	/// </summary>
	private bool m_IsCoop;

	/// <summary>
	/// Set in START when the event type is "E6". It skips the first-clear and mission stages and
	/// routes to the character deployment check instead of the follow dialog.
	/// </summary>
	private bool m_IsContinuousBattle;

	/// <summary>
	/// True when there are more than 12 drops; reward opening then goes through the scrolling list
	/// calls instead of the fixed grid calls.
	/// </summary>
	private bool m_IsDispDropList;

	/// <summary>
	/// Input gate for buttons and skip taps. It starts true so nothing reacts before the first
	/// frame-in ends. Stages clear it when they accept input, and handlers set it when used so
	/// repeated taps are ignored.
	/// </summary>
	private bool m_ClickLock = true;

	/// <summary>
	/// Message for the auto level-up quest dialog. It is cleared as soon as the dialog is opened so
	/// the dialog is not shown twice.
	/// </summary>
	private string m_DialogMessage = string.Empty;

	/// <summary>
	/// Read from the registered battle result. It must be read before CloseQuestResult nulls
	/// m_QuestRegisterBattleVO.
	/// </summary>
	private bool m_IsFailure
	{
		get
		{
			return SVO.m_QuestRegisterBattleVO.m_QuestResult == "failure";
		}
	}

	private bool m_IsAbort
	{
		get
		{
			return SVO.m_QuestRegisterBattleVO.m_QuestResult == "abort";
		}
	}

	/// <summary>
	/// Releases what this controller created at runtime: the three instantiated dialogs, the coop
	/// radio chat and the loaded voice category. Serialized references are left to the scene.
	/// </summary>
	private void OnDestroy()
	{
		m_CharaLevelUpDialogCtrlList.Clear();
		m_CharaLevelUpDialogCtrlList = null;
		m_SelectReward = null;
		if (m_NewItemDialogCtrl != null)
		{
			UnityEngine.Object.Destroy(m_NewItemDialogCtrl.gameObject);
			m_NewItemDialogCtrl = null;
		}
		if (m_DropItemDialog != null)
		{
			UnityEngine.Object.Destroy(m_DropItemDialog.gameObject);
			m_DropItemDialog = null;
		}
		if (m_CharaMvpCutinCtrl != null)
		{
			UnityEngine.Object.Destroy(m_CharaMvpCutinCtrl.gameObject);
			m_CharaMvpCutinCtrl = null;
		}
		if (m_IsCoop)
		{
			RadioChatCtrl.Destroy();
		}
		SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);
	}

	/// <summary>
	/// Unity entry point: Run puts the machine into START, so the first Update begins the result
	/// flow.
	/// </summary>
	private void Start()
	{
		Run();
		SA.m_HadoopLogManager.Add("QUEST_RESULT_START");
	}

	/// <summary>
	/// Keeps a per-quest best clear time and best max combo in PlayerPrefsEx as a JSON list, and
	/// sets the two new-record flags. A lower clear time and a higher combo count as better.
	/// Example: stored clear_time 90 and this run 75, so the stored value becomes 75 and
	/// m_IsNewRecordClearTime is true. If the stored combo is 40 and this run is 35, the combo
	/// stays 40 and its flag stays false.
	/// </summary>
	private void CheckAndSaveQuestResultRecords()
	{
		m_IsNewRecordClearTime = false;
		m_IsNewRecordMaxCombo = false;
		string recordsJson = PlayerPrefsEx.GetString(OutGameConst.key_QuestRecordDatas, null);
		bool isRecordFound = false;
		List<QuestResultRecordVO> records = null;
		// A missing or empty saved string leaves records null, and the not-found branch below then
		// starts a new list.
		if (!recordsJson.IsNullOrNullStringOrEmpty())
		{
			records = UnityJsonHelper.FromJson<QuestResultRecordVO>(recordsJson);
			for (int i = 0; i < records.Count; i++)
			{
				// A record is keyed by chapter_id and quest_id together; the first match is
				// updated and the search stops.
				if (records[i].chapter_id == SVO.battle_quest.chapter_id && records[i].quest_id == SVO.battle_quest.quest_id)
				{
					if (records[i].clear_time > SVO.m_QuestRegisterBattleVO.m_ClearTime)
					{
						records[i].clear_time = SVO.m_QuestRegisterBattleVO.m_ClearTime;
						m_IsNewRecordClearTime = true;
					}
					if (records[i].max_combo < SVO.m_QuestRegisterBattleVO.m_MaxCombo)
					{
						records[i].max_combo = SVO.m_QuestRegisterBattleVO.m_MaxCombo;
						m_IsNewRecordMaxCombo = true;
					}
					isRecordFound = true;
					break;
				}
			}
		}
		// The first result for a quest is stored as is and counts as a new record on both values.
		if (!isRecordFound)
		{
			if (records == null)
			{
				records = new List<QuestResultRecordVO>();
			}
			QuestResultRecordVO questResultRecordVO = new QuestResultRecordVO();
			questResultRecordVO.chapter_id = SVO.battle_quest.chapter_id;
			questResultRecordVO.quest_id = SVO.battle_quest.quest_id;
			questResultRecordVO.clear_time = SVO.m_QuestRegisterBattleVO.m_ClearTime;
			questResultRecordVO.max_combo = SVO.m_QuestRegisterBattleVO.m_MaxCombo;
			records.Add(questResultRecordVO);
			m_IsNewRecordClearTime = true;
			m_IsNewRecordMaxCombo = true;
		}
		// The list is written back and saved on every call, even when nothing changed.
		PlayerPrefsEx.SetString(OutGameConst.key_QuestRecordDatas, UnityJsonHelper.ToJson(records));
		PlayerPrefsEx.Save();
	}

	/// <summary>
	/// Runs one mode case per frame. A ModeChange inside a case takes effect on the next frame, so
	/// even a skipped stage costs one frame per step.
	/// </summary>
	private void Update()
	{
		switch (m_Mode)
		{
		// Picks the register call from the chapter's event type. When no event control entry
		// exists for the chapter, all three flags stay false and the normal QuestRegister path is
		// used.
		case SQ_QuestResultCtrl.MODE.START:
		{
			bool isTrial = false;
			SA.m_CommonCanvasCtrl.SetFade2DOut();
			event_control_mast_VO eventControlMastFromChapterId = event_control_mast_Proxy.GetEventControlMastFromChapterId(SVO.battle_quest.chapter_id);
			if (eventControlMastFromChapterId != null)
			{
				m_IsCoop = eventControlMastFromChapterId.event_type == "U";
				isTrial = eventControlMastFromChapterId.event_type == "G";
				m_IsContinuousBattle = eventControlMastFromChapterId.event_type == "E6";
			}
			if (m_IsCoop)
			{
				ModeChange(SQ_QuestResultCtrl.MODE.COOP_QUEST_RESULT_API_INIT);
			}
			else if (isTrial)
			{
				ModeChange(SQ_QuestResultCtrl.MODE.TRIAL_QUEST_RESULT_API_INIT);
			}
			else
			{
				ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_API_INIT);
			}
			break;
		}
		// Normal register. m_RecoverMode is set to this mode so that HandleError retries the call.
		case SQ_QuestResultCtrl.MODE.QUEST_RESULT_API_INIT:
			m_BaseDebug.Log("QUEST_RESULT_API_INIT");
			m_RecoverMode = SQ_QuestResultCtrl.MODE.QUEST_RESULT_API_INIT;
			QuestProxy.QuestRegister();
			ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_API_LOOP);
			break;
		// Polls until the proxy's callback has finished. A status code of 1 is handled as an
		// error; any other code is taken as success.
		case SQ_QuestResultCtrl.MODE.QUEST_RESULT_API_LOOP:
			if (!QuestProxy.m_QuestRegister.m_callback_task_finish)
			{
				break;
			}
			if (QuestProxy.m_QuestRegister.GetStatusCode() == 1)
			{
				HandleError(QuestProxy.m_QuestRegister.GetErrorCode());
			}
			else if (m_IsAbort || m_IsFailure)
			{
				CloseRq();
				Time.timeScale = 1f;
			}
			else
			{
				// Tutorial quests (tutorial_progress above 0, or the chapter "t00001") report
				// tutorial progress instead of showing the result screen.
				if (SVO.battle_quest.m_battle_quest_mast_VO.tutorial_progress > 0 || SVO.battle_quest.m_battle_quest_mast_VO.chapter_id == "t00001")
				{
					ModeChange(SQ_QuestResultCtrl.MODE.TUTORIAL_PROGRESS_API_INIT);
					break;
				}
				// The clear rank is logged only on this normal path; the trial and coop paths go
				// straight to DATA_LOAD_INIT.
				SA.m_HadoopLogManager.Add("BATTLE_CLEAR_RANK", "chapter_id", SVO.battle_quest.chapter_id, "quest_id", SVO.battle_quest.quest_id, "difficulty", SVO.battle_quest.difficulty.ToString(), "rank", SVO.m_QuestRegisterBattleVO.m_ClearRank.ToString());
				ModeChange(SQ_QuestResultCtrl.MODE.DATA_LOAD_INIT);
			}
			break;
		// Trial register, handled like the normal path but without the tutorial check or the rank
		// log.
		case SQ_QuestResultCtrl.MODE.TRIAL_QUEST_RESULT_API_INIT:
			m_BaseDebug.Log("TRIAL_QUEST_RESULT_API_INIT");
			m_RecoverMode = SQ_QuestResultCtrl.MODE.TRIAL_QUEST_RESULT_API_INIT;
			QuestProxy.TrialQuestRegister();
			ModeChange(SQ_QuestResultCtrl.MODE.TRIAL_QUEST_RESULT_API_LOOP);
			break;
		case SQ_QuestResultCtrl.MODE.TRIAL_QUEST_RESULT_API_LOOP:
			if (!QuestProxy.m_TrialQuestRegister.m_callback_task_finish)
			{
				break;
			}
			if (QuestProxy.m_TrialQuestRegister.GetStatusCode() == 1)
			{
				HandleError(QuestProxy.m_TrialQuestRegister.GetErrorCode());
			}
			else if (m_IsAbort || m_IsFailure)
			{
				CloseRq();
				Time.timeScale = 1f;
			}
			else
			{
				ModeChange(SQ_QuestResultCtrl.MODE.DATA_LOAD_INIT);
			}
			break;
		// Coop register, handled like the trial path.
		case SQ_QuestResultCtrl.MODE.COOP_QUEST_RESULT_API_INIT:
			m_BaseDebug.Log("COOP_QUEST_RESULT_API_INIT");
			m_RecoverMode = SQ_QuestResultCtrl.MODE.COOP_QUEST_RESULT_API_INIT;
			CoopQuestProxy.CoopQuestRegister();
			ModeChange(SQ_QuestResultCtrl.MODE.COOP_QUEST_RESULT_API_LOOP);
			break;
		case SQ_QuestResultCtrl.MODE.COOP_QUEST_RESULT_API_LOOP:
			if (!CoopQuestProxy.m_CoopQuestRegister.m_callback_task_finish)
			{
				break;
			}
			if (CoopQuestProxy.m_CoopQuestRegister.GetStatusCode() == 1)
			{
				HandleError(CoopQuestProxy.m_CoopQuestRegister.GetErrorCode());
			}
			else if (m_IsAbort || m_IsFailure)
			{
				CloseRq();
				Time.timeScale = 1f;
			}
			else
			{
				ModeChange(SQ_QuestResultCtrl.MODE.DATA_LOAD_INIT);
			}
			break;
		// Sends the fixed progress values shown to MemberProxy.TutorialProgress; m_RecoverMode
		// makes an error retry this call.
		case SQ_QuestResultCtrl.MODE.TUTORIAL_PROGRESS_API_INIT:
		{
			int tutorial_progress = 25;
			m_BaseDebug.LogFormat("TUTORIAL_PROGRESS_API_INIT => {0}", tutorial_progress);
			m_RecoverMode = SQ_QuestResultCtrl.MODE.TUTORIAL_PROGRESS_API_INIT;
			MemberProxy.TutorialProgress(8001, tutorial_progress);
			ModeChange(SQ_QuestResultCtrl.MODE.TUTORIAL_PROGRESS_API_LOOP);
			break;
		}
		case SQ_QuestResultCtrl.MODE.TUTORIAL_PROGRESS_API_LOOP:
			if (!MemberProxy.m_TutorialProgress.m_callback_task_finish)
			{
				break;
			}
			if (MemberProxy.m_TutorialProgress.GetStatusCode() == 1)
			{
				HandleError(MemberProxy.m_TutorialProgress.GetErrorCode());
			}
			else
			{
				// After tutorial progress, the screen is hidden and the after-battle scenario
				// plays if there is one. Otherwise the battle data is cleared and CLOSE loads the
				// quest page directly, without the CLOSE_INIT loading screen.
				string scenarioName = AdventureConst.mfGetMainScenarioName(SVO.battle_quest.m_battle_quest_mast_VO, AdventureConst.enBattleScenario.After);
				if (scenarioName != null)
				{
					m_QuestResultScreenCtrl.gameObject.SetActive(false);
					if (SVO.user_data.IsFinishedAllBattleTutorialQuest())
					{
						SA.m_ChangeViewLoadingCtrl.OpenRq();
					}
					ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_ADVENTURE_PART_INIT);
				}
				else
				{
					CloseQuestResult();
					ModeChange(SQ_QuestResultCtrl.MODE.CLOSE);
				}
			}
			break;
		// Builds the result screen: background, drop detail dialog, radio chat for coop, best
		// records, screen callbacks and the event point dialog's close button. It then starts
		// loading the voice of the party's top character.
		case SQ_QuestResultCtrl.MODE.DATA_LOAD_INIT:
			m_FollowDialogCtrl.gameObject.SetActive(false);
			(UnityEngine.Object.Instantiate(Resources.Load("CommonUI/CommonBGPrefab")) as GameObject).transform.SetParent(m_BGLayer, false);
			m_DropItemDialog = PrefabHolder.InstantiatePrefabTo<ItemBoxDialog>("itembox/ItemBoxDialogPrefab", m_DialogLayer);
			m_DropItemDialog.Init();
			if (m_IsCoop)
			{
				RadioChatCtrl.Create(m_DialogLayer, OnRecieveRadioChatMessage);
			}
			CheckAndSaveQuestResultRecords();
			// A null drop_reward list counts as no list view.
			m_IsDispDropList = SVO.m_QuestRegisterResponseVO.drop_reward != null && SVO.m_QuestRegisterResponseVO.drop_reward.Count > 12;
			// For a cleared quest of list type "E5", the quest is also stored in SVO.clear_quest.
			if (SVO.m_QuestRegisterBattleVO.m_QuestResult == "clear" && SVO.battle_quest_list_type == "E5")
			{
				SVO.clear_quest = SVO.battle_quest;
			}
			m_QuestResultScreenCtrl.Init(m_IsNewRecordClearTime, m_IsNewRecordMaxCombo, SVO.battle_quest, m_IsContinuousBattle);
			m_QuestResultScreenCtrl.m_NextButton.SetOnPointerClickCallback(OnClickNext);
			m_QuestResultScreenCtrl.m_MissionWindow.SetOnPointerClickCallback(OnClickMissionSkip);
			m_QuestResultScreenCtrl.m_RewardWindow.SetOnPointerClickCallback(OnClickRewardSkip);
			m_QuestResultScreenCtrl.SetOnClickDropItem(OnClickDropItem);
			m_QuestResultScreenCtrl.SetOnClickDropItemList(OnClickDropItem);
			m_QuestResultScreenCtrl.SetOnClickRewardItemListMask(OnClickRewardSkip);
			m_QuestResultScreenCtrl.SetOnLongPressDropItem(OnLongPressDropItem);
			m_QuestResultScreenCtrl.SetOnLongPressDropItemList(OnLongPressDropItem);
			m_IsGoNext = false;
			// The Next button stays hidden until QUEST_RESULT_COMPLETION_INIT.
			m_QuestResultScreenCtrl.m_NextButton.gameObject.SetActive(false);
			m_EventPointRewardDialogCtrl.Init();
			// The close button of the event point acquisition view. It works only while
			// m_ClickLock is clear, which INPUT_WAIT_INIT sets after the dialog has opened.
			m_EventPointRewardDialogCtrl.SetCloseButtonCallback(delegate
			{
				if (!m_ClickLock)
				{
					m_ClickLock = true;
					SA.m_SoundManagerCtrl.PlayCommonSE(1);
					ModeChange(SQ_QuestResultCtrl.MODE.EVENT_POINT_GET_DIALOG_CLOSE);
				}
			});
			string partyTopCharaVoiceId = SVO.GetPartyTopCharaVoiceId();
			// The voice category is unloaded first so that only this character's cue sheet is
			// loaded under the result key.
			SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);
			SA.m_SoundManagerCtrl.LoadAsync(Adx2Const.CATEGORY.VOICE, "result_page", string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT, partyTopCharaVoiceId), string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT, partyTopCharaVoiceId));
			ModeChange(SQ_QuestResultCtrl.MODE.DATA_LOAD_LOOP);
			break;
		// Waits for both the voice load and the screen's mini character load before showing the
		// stand pose.
		case SQ_QuestResultCtrl.MODE.DATA_LOAD_LOOP:
			if (SA.m_SoundManagerCtrl.m_IsLoading || !m_QuestResultScreenCtrl.IsLoadMinichara())
			{
				break;
			}
			m_QuestResultScreenCtrl.StandPose();
			ModeChange(SQ_QuestResultCtrl.MODE.UI_OPEN_INIT);
			break;
		// Fades in, closes the change-view loading screen and starts the result BGM.
		case SQ_QuestResultCtrl.MODE.UI_OPEN_INIT:
			SA.m_CommonCanvasCtrl.Fade2DOut();
			SA.m_ChangeViewLoadingCtrl.CloseRq();
			if (!SA.m_SoundManagerCtrl.IsPlayBGMbyName(BGM_NAME))
			{
				SA.m_SoundManagerCtrl.PlayBGM(BGM_NAME);
			}
			m_QuestResultScreenCtrl.m_QuestResultUserInfoCtrl.Init();
			ModeChange(SQ_QuestResultCtrl.MODE.UI_OPEN_LOOP);
			break;
		case SQ_QuestResultCtrl.MODE.UI_OPEN_LOOP:
			if (!SA.m_CommonCanvasCtrl.IsFade())
			{
				ModeChange(SQ_QuestResultCtrl.MODE.USER_LEVEL_UP_FRAME_IN_INIT);
			}
			break;
		// Logs the Firebase level-up event each time the flow reaches this step, whether or not a
		// rank rose, then slides in frame 0 and starts the record animation.
		case SQ_QuestResultCtrl.MODE.USER_LEVEL_UP_FRAME_IN_INIT:
			FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelUp);
			m_QuestResultScreenCtrl.StartRecordAnim();
			m_QuestResultScreenCtrl.FrameInRq(0);
			ModeChange(SQ_QuestResultCtrl.MODE.USER_LEVEL_UP_DIALOG_IN_OUT_LOOP);
			break;
		// Once frame 0 is fully in, taps are accepted for the first time.
		case SQ_QuestResultCtrl.MODE.USER_LEVEL_UP_DIALOG_IN_OUT_LOOP:
			if (!m_QuestResultScreenCtrl.IsFrameIn(0))
			{
				break;
			}
			m_IsSkip = false;
			m_ClickLock = false;
			ModeChange(SQ_QuestResultCtrl.MODE.USER_RECORD_UPDATE_INIT);
			break;
		// Finishes the count-up of record rows 0 to 4, one per pass, 0.2 s apart. After the fifth
		// row it waits 0.3 s before the mission evaluation. With a skip requested the waits are
		// dropped, so the rows finish on consecutive frames.
		case SQ_QuestResultCtrl.MODE.USER_RECORD_UPDATE_INIT:
			if (m_ListIndex >= 5)
			{
				m_ListIndex = 0;
				if (!m_IsSkip)
				{
					SetWait(0.3f, SQ_QuestResultCtrl.MODE.USER_MISSION_EVALUATION_INIT);
				}
				else
				{
					ModeChange(SQ_QuestResultCtrl.MODE.USER_MISSION_EVALUATION_INIT);
				}
			}
			else
			{
				ModeChange(SQ_QuestResultCtrl.MODE.USER_RECORD_UPDATE_LOOP);
			}
			break;
		case SQ_QuestResultCtrl.MODE.USER_RECORD_UPDATE_LOOP:
			m_QuestResultScreenCtrl.FinishCountUp(m_ListIndex);
			m_ListIndex++;
			if (!m_IsSkip)
			{
				SetWait(0.2f, SQ_QuestResultCtrl.MODE.USER_RECORD_UPDATE_INIT);
			}
			else
			{
				ModeChange(SQ_QuestResultCtrl.MODE.USER_RECORD_UPDATE_INIT);
			}
			break;
		// Starts the evaluation display and waits for it before the clear pose and its voice.
		case SQ_QuestResultCtrl.MODE.USER_MISSION_EVALUATION_INIT:
			m_QuestResultScreenCtrl.EvaluationStart();
			ModeChange(SQ_QuestResultCtrl.MODE.USER_MISSION_EVALUATION_LOOP);
			break;
		case SQ_QuestResultCtrl.MODE.USER_MISSION_EVALUATION_LOOP:
			if (!m_QuestResultScreenCtrl.IsEvaluationFinish())
			{
				break;
			}
			m_QuestResultScreenCtrl.ClearPose();
			SA.m_SoundManagerCtrl.StopAllVoice();
			SA.m_SoundManagerCtrl.PlayVoice("v0602");
			// At most one info dialog is shown here. The max-level message takes precedence over
			// the round-count message, and with neither message the flow goes straight to the user
			// level rendition.
			if (IsLevelUpQuestClearReachesMaxLvFirstTime())
			{
				m_DialogMessage = string.Format(text_mast_Proxy.Get_string("LEVELUP_EVENT_QUEST_RESULT_MAX_LV_CLEAR_DIALOG"));
			}
			else if (IsShowRoundCountSkipDialog())
			{
				m_DialogMessage = string.Format(text_mast_Proxy.Get_string("QUEST_RESULT_LEVEL_UP_EVENT_DIALOG_TEXT"), SVO.m_QuestRegisterResponseVO.add_round_cnt);
			}
			if (!string.IsNullOrEmpty(m_DialogMessage))
			{
				ModeChange(SQ_QuestResultCtrl.MODE.AUTO_LEVELUP_QUEST_DIALOG_OPEN);
			}
			else
			{
				ModeChange(SQ_QuestResultCtrl.MODE.USER_LEVEL_UP_RENDITION_INIT);
			}
			break;
		// The dialog's OK callback is the only way out of AUTO_LEVELUP_QUEST_DIALOG_OPEN_LOOP,
		// whose case does nothing.
		case SQ_QuestResultCtrl.MODE.AUTO_LEVELUP_QUEST_DIALOG_OPEN:
			SA.m_CommonDialogCtrl.OpenRq(1, string.Empty, m_DialogMessage, false, string.Empty, null, true, text_mast_Proxy.Get_string("TEXT_OK"), delegate
			{
				SA.m_SoundManagerCtrl.PlayCommonSE(1);
				SA.m_CommonDialogCtrl.CloseRq();
				ModeChange(SQ_QuestResultCtrl.MODE.AUTO_LEVELUP_QUEST_DIALOG_CLOSE);
			});
			m_DialogMessage = string.Empty;
			ModeChange(SQ_QuestResultCtrl.MODE.AUTO_LEVELUP_QUEST_DIALOG_OPEN_LOOP);
			break;
		case SQ_QuestResultCtrl.MODE.AUTO_LEVELUP_QUEST_DIALOG_OPEN_LOOP:
			break;
		case SQ_QuestResultCtrl.MODE.AUTO_LEVELUP_QUEST_DIALOG_CLOSE:
			ModeChange(SQ_QuestResultCtrl.MODE.AUTO_LEVELUP_QUEST_DIALOG_CLOSE_LOOP);
			break;
		// Waits for the common dialog to finish closing before continuing.
		case SQ_QuestResultCtrl.MODE.AUTO_LEVELUP_QUEST_DIALOG_CLOSE_LOOP:
			if (SA.m_CommonDialogCtrl.IsClose())
			{
				ModeChange(SQ_QuestResultCtrl.MODE.USER_LEVEL_UP_RENDITION_INIT);
			}
			break;
		// Runs the user rank and exp animation. m_IsSkipScore is set here, so the first skip tap
		// from now on targets the user level stage.
		case SQ_QuestResultCtrl.MODE.USER_LEVEL_UP_RENDITION_INIT:
			m_QuestResultScreenCtrl.m_QuestResultUserInfoCtrl.Run();
			m_IsSkip = false;
			m_ClickLock = false;
			m_IsSkipScore = true;
			ModeChange(SQ_QuestResultCtrl.MODE.USER_LEVEL_UP_RENDITION_LOOP);
			break;
		// Ends when the user taps skip or when the user info animation stops moving.
		case SQ_QuestResultCtrl.MODE.USER_LEVEL_UP_RENDITION_LOOP:
			if (m_IsSkip || !m_QuestResultScreenCtrl.m_QuestResultUserInfoCtrl.m_IsMoving)
			{
				ModeChange(SQ_QuestResultCtrl.MODE.USER_LEVEL_UP_DIALOG_INIT);
			}
			break;
		// The rank-up dialog is opened only when rank_after exceeds rank_before. For example,
		// before 12 and after 12 gives 0, so it goes straight to the exp bonus stage.
		case SQ_QuestResultCtrl.MODE.USER_LEVEL_UP_DIALOG_INIT:
			if (SVO.m_QuestRegisterResponseVO.rank_after - SVO.m_QuestRegisterResponseVO.rank_before <= 0)
			{
				m_IsSkip = false;
				m_ClickLock = false;
				m_IsSkipUserLevel = false;
				ModeChange(SQ_QuestResultCtrl.MODE.CHARACTER_EXP_BONUS_RENDITION_INIT);
				break;
			}
			m_UserLevelUpDialogCtrl.Init(OnUserRankUpDialogButton, null, true);
			m_UserLevelUpDialogCtrl.SetUseCustomSE(true);
			m_UserLevelUpDialogCtrl.Setup();
			m_ClickLock = false;
			m_IsOpenDialog = false;
			SA.m_SoundManagerCtrl.StopAllVoice();
			StartCoroutine(SA.m_SoundManagerCtrl.PlayVoiceDelay(OutGameConst.UserLevelUpVoiceDelayTime, "v0604"));
			ModeChange(SQ_QuestResultCtrl.MODE.USER_LEVEL_UP_DIALOG_LOOP);
			break;
		// Waits until the dialog has been seen open and then closed. OnUserRankUpDialogButton
		// requests the close.
		case SQ_QuestResultCtrl.MODE.USER_LEVEL_UP_DIALOG_LOOP:
			if (!m_IsOpenDialog && m_UserLevelUpDialogCtrl.IsOpen())
			{
				m_IsOpenDialog = true;
			}
			if (m_IsOpenDialog && m_UserLevelUpDialogCtrl.IsClose())
			{
				m_IsSkipUserLevel = false;
				ModeChange(SQ_QuestResultCtrl.MODE.CHARACTER_EXP_BONUS_RENDITION_INIT);
			}
			break;
		// The exp bonus animation runs only when the screen reports a bonus. Either way
		// m_IsSkipUserLevel ends up true before the character gauges start.
		case SQ_QuestResultCtrl.MODE.CHARACTER_EXP_BONUS_RENDITION_INIT:
			if (m_QuestResultScreenCtrl.HasExpBonus())
			{
				m_Ratio = 0f;
				m_QuestResultScreenCtrl.OpenCharacterExpBonusAnimation();
				ModeChange(SQ_QuestResultCtrl.MODE.CHARACTER_EXP_BONUS_RENDITION_LOOP);
			}
			else
			{
				m_IsSkipUserLevel = true;
				ModeChange(SQ_QuestResultCtrl.MODE.CHARACTER_LEVEL_UP_RENDITION_INIT);
			}
			break;
		// On the frame the ratio reaches 1 it is clamped and a 0.5 s wait is queued. The animation
		// below still runs that frame with ratio 1, so the bar ends exactly full.
		case SQ_QuestResultCtrl.MODE.CHARACTER_EXP_BONUS_RENDITION_LOOP:
			m_Ratio += Time.deltaTime * 2f;
			if (m_Ratio >= 1f)
			{
				m_Ratio = 1f;
				SetWait(0.5f, SQ_QuestResultCtrl.MODE.CHARACTER_EXP_BONUS_RENDITION_FINISH);
			}
			m_QuestResultScreenCtrl.RunCharacterAddExpBonusAnimation(m_Ratio);
			break;
		case SQ_QuestResultCtrl.MODE.CHARACTER_EXP_BONUS_RENDITION_FINISH:
			m_QuestResultScreenCtrl.CloseCharacterExpBonusAnimation();
			m_IsSkipUserLevel = true;
			ModeChange(SQ_QuestResultCtrl.MODE.CHARACTER_LEVEL_UP_RENDITION_INIT);
			break;
		// Starts the character exp gauges and opens a new skip window for them.
		case SQ_QuestResultCtrl.MODE.CHARACTER_LEVEL_UP_RENDITION_INIT:
			m_QuestResultScreenCtrl.RunCharacterExpGaugeAnimation();
			m_IsSkip = false;
			m_ClickLock = false;
			ModeChange(SQ_QuestResultCtrl.MODE.CHARACTER_LEVEL_UP_RENDITION_LOOP);
			break;
		// Waits for every gauge to finish unless skipped; a normal finish adds a 0.3 s pause.
		case SQ_QuestResultCtrl.MODE.CHARACTER_LEVEL_UP_RENDITION_LOOP:
			if (!m_IsSkip && !m_QuestResultScreenCtrl.m_IsCharaExpGaugeAllFinished)
			{
				break;
			}
			if (!m_IsSkip)
			{
				SetWait(0.3f, SQ_QuestResultCtrl.MODE.CHARACTER_LEVEL_UP_DIALOG_INIT);
			}
			else
			{
				ModeChange(SQ_QuestResultCtrl.MODE.CHARACTER_LEVEL_UP_DIALOG_INIT);
			}
			break;
		// Builds a level-up dialog for each party character whose level changed, in party order.
		// Each party id is matched to its first entry in the register response party; ids with no
		// entry get no dialog.
		case SQ_QuestResultCtrl.MODE.CHARACTER_LEVEL_UP_DIALOG_INIT:
		{
			string[] battlePartyIdsForLevelUp = GetBattlePartyIdsForLevelUp();
			foreach (string partyCharaId in battlePartyIdsForLevelUp)
			{
				foreach (CharaGrowthPatternResponseVO item in SVO.m_QuestRegisterResponseVO.party)
				{
					if (!(partyCharaId != item.chara_id))
					{
						if (item.level_after - item.level_before != 0)
						{
							CharaLevelUpDialogCtrl charaLevelUpDialogCtrl = PrefabHolder.InstantiatePrefabTo<CharaLevelUpDialogCtrl>("CommonUI/CharaLevelUpDialogPrefab", m_DialogLayer);
							charaLevelUpDialogCtrl.gameObject.SetActive(false);
							charaLevelUpDialogCtrl.Init(OnCharacterLevelUpDialogButton);
							charaLevelUpDialogCtrl.SetUp(item, SVO.m_QuestRegisterResponseVO.IsOpenTargetCharaStory(item.chara_id));
							m_CharaLevelUpDialogCtrlList.Add(charaLevelUpDialogCtrl);
						}
						break;
					}
				}
			}
			// With no level-ups, clicks are locked and the flow goes to the frame-out after 0.2 s.
			if (m_CharaLevelUpDialogCtrlList.Count == 0)
			{
				m_ClickLock = true;
				m_IsSkipCharaLevelUp = true;
				SetWait(0.2f, SQ_QuestResultCtrl.MODE.USER_LEVEL_UP_DIALOG_FRAME_OUT_INIT);
				break;
			}
			m_ListIndex = 0;
			SA.m_APILoadingCtrl.OpenRq();
			SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);
			// The voice is loaded by the character's voice_key_id when the character is in the
			// character list, and by the character id otherwise.
			string charaId = m_CharaLevelUpDialogCtrlList[0].character_Id;
			CharaVO charaVOByCharaId = SVO.chara_list.GetCharaVOByCharaId(m_CharaLevelUpDialogCtrlList[0].character_Id);
			if (charaVOByCharaId != null)
			{
				charaId = charaVOByCharaId.voice_key_id;
			}
			SA.m_SoundManagerCtrl.LoadAsync(Adx2Const.CATEGORY.VOICE, "result_page", string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT, charaId), string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT, charaId));
			ModeChange(SQ_QuestResultCtrl.MODE.CHARACTER_LEVEL_UP_DIALOG_IMAGE_LOAD_LOOP);
			break;
		}
		// Shows the dialog at m_ListIndex once the voice and the dialog's images are loaded. When
		// m_ListIndex has passed the last dialog, it moves to the frame-out.
		case SQ_QuestResultCtrl.MODE.CHARACTER_LEVEL_UP_DIALOG_IMAGE_LOAD_LOOP:
			if (m_CharaLevelUpDialogCtrlList.Count > m_ListIndex)
			{
				if (SA.m_SoundManagerCtrl.m_IsLoading)
				{
					break;
				}
				SA.m_APILoadingCtrl.CloseRq();
				if (m_CharaLevelUpDialogCtrlList[m_ListIndex].IsLoadCompleted())
				{
					m_IsOpenDialog = false;
					m_CharaLevelUpDialogCtrlList[m_ListIndex].gameObject.SetActive(true);
					m_CharaLevelUpDialogCtrlList[m_ListIndex].OpenRq();
					m_CharaLevelUpDialogCtrlList[m_ListIndex].SetUseCustomSE(true);
					SA.m_SoundManagerCtrl.StopAllVoice();
					StartCoroutine(SA.m_SoundManagerCtrl.PlayVoiceDelay(OutGameConst.CharaLevelUpVoiceDelayTime, "v0605"));
					SA.m_SoundManagerCtrl.PlaySE(OutGameConst.se_QuestResultStatusUp);
					ModeChange(SQ_QuestResultCtrl.MODE.CHARACTER_LEVEL_UP_DIALOG_LOOP);
				}
			}
			else
			{
				m_ClickLock = true;
				m_IsSkipCharaLevelUp = true;
				ModeChange(SQ_QuestResultCtrl.MODE.USER_LEVEL_UP_DIALOG_FRAME_OUT_INIT);
			}
			break;
		// IsAnimate after the open is the signal that this dialog has finished. The dialog is then
		// hidden and the next character's voice load starts before the 0.2 s wait returns to the
		// load loop.
		case SQ_QuestResultCtrl.MODE.CHARACTER_LEVEL_UP_DIALOG_LOOP:
			if (m_CharaLevelUpDialogCtrlList[m_ListIndex].IsOpen())
			{
				m_IsOpenDialog = true;
			}
			if (!m_IsOpenDialog || !m_CharaLevelUpDialogCtrlList[m_ListIndex].IsAnimate())
			{
				break;
			}
			m_CharaLevelUpDialogCtrlList[m_ListIndex].gameObject.SetActive(false);
			m_ListIndex++;
			if (m_CharaLevelUpDialogCtrlList.Count > m_ListIndex)
			{
				SA.m_APILoadingCtrl.OpenRq();
				SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);
				string voiceId = m_CharaLevelUpDialogCtrlList[m_ListIndex].character_Id;
				CharaVO levelUpCharaVO = SVO.chara_list.GetCharaVOByCharaId(m_CharaLevelUpDialogCtrlList[m_ListIndex].character_Id);
				if (levelUpCharaVO != null)
				{
					voiceId = levelUpCharaVO.voice_key_id;
				}
				SA.m_SoundManagerCtrl.LoadAsync(Adx2Const.CATEGORY.VOICE, "result_page", string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT, voiceId), string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT, voiceId));
			}
			SetWait(0.2f, SQ_QuestResultCtrl.MODE.CHARACTER_LEVEL_UP_DIALOG_IMAGE_LOAD_LOOP);
			break;
		// In coop the contribution display is switched as frame 0 slides out.
		case SQ_QuestResultCtrl.MODE.USER_LEVEL_UP_DIALOG_FRAME_OUT_INIT:
			if (m_IsCoop)
			{
				m_QuestResultScreenCtrl.ChangeContribution();
			}
			m_QuestResultScreenCtrl.FrameOutRq(0);
			ModeChange(SQ_QuestResultCtrl.MODE.USER_LEVEL_UP_DIALOG_FRAME_OUT_LOOP);
			break;
		// Solo play goes to the rewards once frame 0 is out. Coop also waits for the contribution
		// change and then shows the MVP cut-in.
		case SQ_QuestResultCtrl.MODE.USER_LEVEL_UP_DIALOG_FRAME_OUT_LOOP:
			if (m_QuestResultScreenCtrl.IsFrameIn(0))
			{
				break;
			}
			if (!m_IsCoop)
			{
				ModeChange(SQ_QuestResultCtrl.MODE.QUEST_REWARD_SCREEN_INIT);
			}
			else
			{
				if (!m_QuestResultScreenCtrl.IsFinishChangeContribution())
				{
					break;
				}
				ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_COOP_LOAD_INIT);
			}
			break;
		// Creates the cut-in hidden, then fills it. If no MVP player is found, the cut-in is
		// skipped and the flow goes to the rewards.
		case SQ_QuestResultCtrl.MODE.QUEST_RESULT_COOP_LOAD_INIT:
			m_BaseDebug.Log("Prefabロード開始");
			LoadCharaMvpCutinPrefab();
			ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_COOP_LOAD_START);
			break;
		case SQ_QuestResultCtrl.MODE.QUEST_RESULT_COOP_LOAD_START:
			m_BaseDebug.Log("セットアップ開始");
			if (!SetupCharaMvpCutinPrefab())
			{
				ModeChange(SQ_QuestResultCtrl.MODE.QUEST_REWARD_SCREEN_INIT);
				break;
			}
			SA.m_APILoadingCtrl.OpenRq();
			ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_COOP_LOAD_LOOP);
			break;
		// Shows the cut-in once its assets are loaded.
		case SQ_QuestResultCtrl.MODE.QUEST_RESULT_COOP_LOAD_LOOP:
			if (!m_CharaMvpCutinCtrl.IsLoadCompleted())
			{
				break;
			}
			SA.m_APILoadingCtrl.CloseRq();
			m_IsOpenDialog = false;
			m_CharaMvpCutinCtrl.gameObject.SetActive(true);
			m_CharaMvpCutinCtrl.OpenRq();
			SA.m_SoundManagerCtrl.PlaySE("se036");
			ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_COOP_ANIME_INIT);
			break;
		case SQ_QuestResultCtrl.MODE.QUEST_RESULT_COOP_ANIME_INIT:
			if (!m_CharaMvpCutinCtrl.IsOpen())
			{
				break;
			}
			ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_COOP_ANIME_LOOP);
			break;
		// IsAnimate marks the end of the cut-in, after which it is hidden.
		case SQ_QuestResultCtrl.MODE.QUEST_RESULT_COOP_ANIME_LOOP:
			if (m_CharaMvpCutinCtrl.IsAnimate())
			{
				m_CharaMvpCutinCtrl.gameObject.SetActive(false);
				ModeChange(SQ_QuestResultCtrl.MODE.QUEST_REWARD_SCREEN_INIT);
			}
			break;
		// Slides in frame 1 and lays out the reward items as a grid or a scrolling list, depending
		// on m_IsDispDropList.
		case SQ_QuestResultCtrl.MODE.QUEST_REWARD_SCREEN_INIT:
			m_QuestResultScreenCtrl.FrameInRq(1);
			m_QuestResultScreenCtrl.CreateRewardItems(m_IsDispDropList);
			m_QuestResultScreenCtrl.AdjustRewardItems(m_IsDispDropList);
			ModeChange(SQ_QuestResultCtrl.MODE.QUEST_REWARD_SCREEN_LOOP);
			break;
		case SQ_QuestResultCtrl.MODE.QUEST_REWARD_SCREEN_LOOP:
			if (!m_QuestResultScreenCtrl.IsFrameIn(1))
			{
				break;
			}
			// Continuous battles skip the first-clear and mission rows and go to the copper coin
			// bonus with mission skipping marked done.
			if (m_IsContinuousBattle)
			{
				m_IsSkip = false;
				m_ClickLock = false;
				m_IsSkipMission = true;
				ModeChange(SQ_QuestResultCtrl.MODE.GET_COPPER_COIN_BONUS_INIT);
			}
			else
			{
				ModeChange(SQ_QuestResultCtrl.MODE.QUEST_FIRST_CLEAR_INIT);
			}
			break;
		// FirstClearOpen reports whether something was shown, and only then does the clear SE
		// play.
		case SQ_QuestResultCtrl.MODE.QUEST_FIRST_CLEAR_INIT:
			if (m_QuestResultScreenCtrl.FirstClearOpen())
			{
				SA.m_SoundManagerCtrl.PlaySE(OutGameConst.se_QuestClearMission);
			}
			m_IsSkip = false;
			m_ClickLock = false;
			ModeChange(SQ_QuestResultCtrl.MODE.QUEST_FIRST_CLEAR_LOOP);
			break;
		// Resets the cursor for the mission rows and waits 0.12 s, or no time when skipped.
		case SQ_QuestResultCtrl.MODE.QUEST_FIRST_CLEAR_LOOP:
			m_ListIndex = 0;
			if (!m_IsSkip)
			{
				SetWait(0.12f, SQ_QuestResultCtrl.MODE.MISSION_RESULT_DIALOG_INIT);
			}
			else
			{
				ModeChange(SQ_QuestResultCtrl.MODE.MISSION_RESULT_DIALOG_INIT);
			}
			break;
		// Opens mission rows one per pass, 0.12 s apart. After the last row it waits until that
		// row reports open, then goes on to the copper coin bonus.
		case SQ_QuestResultCtrl.MODE.MISSION_RESULT_DIALOG_INIT:
			if (m_ListIndex >= SVO.m_QuestRegisterBattleVO.m_MissionClear.Count)
			{
				if (!m_QuestResultScreenCtrl.IsSubMissionOpen(m_ListIndex - 1))
				{
					break;
				}
				m_IsSkip = false;
				m_ClickLock = false;
				m_IsSkipMission = true;
				ModeChange(SQ_QuestResultCtrl.MODE.GET_COPPER_COIN_BONUS_INIT);
			}
			else
			{
				if (m_QuestResultScreenCtrl.SubMissionOpen(m_ListIndex))
				{
					SA.m_SoundManagerCtrl.PlaySE(OutGameConst.se_QuestClearMission);
				}
				ModeChange(SQ_QuestResultCtrl.MODE.MISSION_RESULT_DIALOG_LOOP);
			}
			break;
		case SQ_QuestResultCtrl.MODE.MISSION_RESULT_DIALOG_LOOP:
			m_BaseDebug.Log("MISSION_RESULT_DIALOG_LOOP");
			m_ListIndex++;
			if (!m_IsSkip)
			{
				SetWait(0.12f, SQ_QuestResultCtrl.MODE.MISSION_RESULT_DIALOG_INIT);
			}
			else
			{
				ModeChange(SQ_QuestResultCtrl.MODE.MISSION_RESULT_DIALOG_INIT);
			}
			break;
		// The coin bonus counts up over about half a second through m_Ratio; without a bonus it
		// goes straight to the finish step.
		case SQ_QuestResultCtrl.MODE.GET_COPPER_COIN_BONUS_INIT:
			if (m_QuestResultScreenCtrl.IsExistCopperCoinBonus())
			{
				m_Ratio = 0f;
				m_QuestResultScreenCtrl.RunCopperCoinBonus();
				ModeChange(SQ_QuestResultCtrl.MODE.GET_COPPER_COIN_BONUS_LOOP);
			}
			else
			{
				ModeChange(SQ_QuestResultCtrl.MODE.GET_COPPER_COIN_BONUS_FINISH);
			}
			break;
		case SQ_QuestResultCtrl.MODE.GET_COPPER_COIN_BONUS_LOOP:
			m_Ratio += Time.deltaTime * 2f;
			if (m_Ratio >= 1f)
			{
				m_Ratio = 1f;
				ModeChange(SQ_QuestResultCtrl.MODE.GET_COPPER_COIN_BONUS_FINISH);
			}
			m_QuestResultScreenCtrl.AddCopperCoinBonus(m_Ratio);
			break;
		// With no drops, reward skipping is marked done and after 1 s the flow goes to the event
		// point dialog if points were earned, else to the deployment check for continuous battles,
		// else to the follow dialog. With drops, it starts the per-drop loop at index 0.
		case SQ_QuestResultCtrl.MODE.GET_COPPER_COIN_BONUS_FINISH:
			if (SVO.m_QuestRegisterResponseVO.drop_reward.Count == 0)
			{
				m_IsSkipReward = true;
				if (SVO.m_QuestRegisterResponseVO.GotEventPoint() > 0)
				{
					SetWait(1f, SQ_QuestResultCtrl.MODE.EVENT_POINT_GET_DIALOG_OPEN);
				}
				else if (m_IsContinuousBattle)
				{
					SetWait(1f, SQ_QuestResultCtrl.MODE.CHARACTER_DEPLOYMENT_DIALOG_INIT);
				}
				else
				{
					SetWait(1f, SQ_QuestResultCtrl.MODE.FOLLOW_DIALOG_INIT);
				}
			}
			else
			{
				m_IsFinishedSpineAnim = false;
				m_ListIndex = 0;
				SetWait(0.1f, SQ_QuestResultCtrl.MODE.RESULT_ACQUISITION_ITEM_DIALOG_INIT);
			}
			break;
		// Opens one drop per pass. Past the last drop it takes the same three-way route as a run
		// with no drops and, in list mode, makes the list usable.
		case SQ_QuestResultCtrl.MODE.RESULT_ACQUISITION_ITEM_DIALOG_INIT:
			if (SVO.m_QuestRegisterResponseVO.drop_reward.Count <= m_ListIndex)
			{
				m_IsSkipReward = true;
				if (SVO.m_QuestRegisterResponseVO.GotEventPoint() > 0)
				{
					SetWait(1f, SQ_QuestResultCtrl.MODE.EVENT_POINT_GET_DIALOG_OPEN);
				}
				else if (m_IsContinuousBattle)
				{
					SetWait(1f, SQ_QuestResultCtrl.MODE.CHARACTER_DEPLOYMENT_DIALOG_INIT);
				}
				else
				{
					SetWait(1f, SQ_QuestResultCtrl.MODE.FOLLOW_DIALOG_INIT);
				}
				if (m_IsDispDropList)
				{
					m_QuestResultScreenCtrl.RewardItemListEnable();
				}
				break;
			}
			RewardBase displayRewardData = SVO.m_QuestRegisterResponseVO.drop_reward[m_ListIndex];
			// The new-item flag comes from SVO.m_IsNewRewardItems at the same index as the drop,
			// and normal-rarity drops never count as new.
			m_IsNewItem = SVO.m_IsNewRewardItems[m_ListIndex];
			if (displayRewardData.IsNormalRarity())
			{
				m_IsNewItem = false;
			}
			if (!m_IsSkip)
			{
				// The box-open SE is skipped while skipping; box_rarity 3 picks the rare sound.
				if (displayRewardData.box_rarity == 3)
				{
					SA.m_SoundManagerCtrl.PlaySE(OutGameConst.treasureBoxOpenSE_Rare);
				}
				else
				{
					SA.m_SoundManagerCtrl.PlaySE(OutGameConst.treasureBoxOpenSE_Normal);
				}
			}
			// A new drop plays its new-item effect, records the reward id as obtained and then
			// shows the new item dialog after the effect. Other drops just open and wait for their
			// spine callback.
			if (m_IsNewItem)
			{
				if (!m_IsDispDropList)
				{
					m_QuestResultScreenCtrl.NewRewardOpen(m_ListIndex);
					m_QuestResultScreenCtrl.RewardItemSetCallbackFinishedSpine(m_ListIndex, delegate
					{
						SA.m_SoundManagerCtrl.PlaySE(OutGameConst.rewardGetSE_NewItem);
						m_IsFinishedSpineAnim = true;
					});
				}
				else
				{
					m_QuestResultScreenCtrl.RewardItemListNewRewardOpen(m_ListIndex);
					m_QuestResultScreenCtrl.RewardItemListSetCallbackFinishedSpine(m_ListIndex, delegate
					{
						SA.m_SoundManagerCtrl.PlaySE(OutGameConst.rewardGetSE_NewItem);
						m_IsFinishedSpineAnim = true;
					});
				}
				// The dialog object is reused for every new drop; Init and CreateRewardItem refill
				// it each time.
				if (m_NewItemDialogCtrl == null)
				{
					m_NewItemDialogCtrl = PrefabHolder.InstantiatePrefabTo<NewItemDialogCtrl>("CommonUI/NewItemDialogPrefab", m_DialogLayer);
				}
				m_NewItemDialogCtrl.Init(OnNewItemDialog);
				m_NewItemDialogCtrl.CreateRewardItem(displayRewardData);
				LocalDataManager.SaveGotUserRewardList(displayRewardData.m_RewardId);
				ModeChange(SQ_QuestResultCtrl.MODE.RESULT_OPEN_ACQUISITION_ITEM_FADE_INIT);
			}
			else
			{
				if (!m_IsDispDropList)
				{
					m_QuestResultScreenCtrl.RewardItemOpen(m_ListIndex);
					m_QuestResultScreenCtrl.RewardItemSetCallbackFinishedSpine(m_ListIndex, OnDropRewardCallbackFinishedSpine);
				}
				else
				{
					m_QuestResultScreenCtrl.RewardItemListOpen(m_ListIndex);
					m_QuestResultScreenCtrl.RewardItemListSetCallbackFinishedSpine(m_ListIndex, OnDropRewardCallbackFinishedSpine);
				}
				ModeChange(SQ_QuestResultCtrl.MODE.RESULT_ACQUISITION_ITEM_DIALOG_LOOP);
			}
			break;
		// For a new drop, this waits until the dialog has been seen open and then closed. After
		// that it waits for the spine end, or forces the animation to its end when skipping,
		// before advancing the cursor.
		case SQ_QuestResultCtrl.MODE.RESULT_ACQUISITION_ITEM_DIALOG_LOOP:
			if (m_IsNewItem && !m_IsOpenDialog)
			{
				if (m_NewItemDialogCtrl.IsOpen())
				{
					m_IsOpenDialog = true;
				}
				if (!m_IsOpenDialog)
				{
					break;
				}
			}
			if (m_IsNewItem && !m_NewItemDialogCtrl.IsClose())
			{
				break;
			}
			if (!m_IsSkip)
			{
				if (!m_IsFinishedSpineAnim)
				{
					break;
				}
			}
			else if (!m_IsDispDropList)
			{
				m_QuestResultScreenCtrl.DropItemAnimSkip(m_ListIndex);
			}
			else
			{
				m_QuestResultScreenCtrl.RewardItemListAnimSkip(m_ListIndex);
			}
			m_ListIndex++;
			// In list mode the list is scrolled to the next drop, immediately when skipping.
			if (m_IsDispDropList)
			{
				m_QuestResultScreenCtrl.RewardItemListSetScrollPos(m_ListIndex, m_IsSkip);
			}
			m_IsFinishedSpineAnim = false;
			ModeChange(SQ_QuestResultCtrl.MODE.RESULT_ACQUISITION_ITEM_DIALOG_INIT);
			break;
		// Waits for the new-item effect of the grid or of the list to finish before opening the
		// dialog.
		case SQ_QuestResultCtrl.MODE.RESULT_OPEN_ACQUISITION_ITEM_FADE_INIT:
			if (!m_IsDispDropList)
			{
				if (!m_QuestResultScreenCtrl.IsFinishNewEffect())
				{
					break;
				}
			}
			else if (!m_QuestResultScreenCtrl.IsFinishRewardItemListNewEffect())
			{
				break;
			}
			ModeChange(SQ_QuestResultCtrl.MODE.RESULT_OPEN_ACQUISITION_ITEM_FADE_LOOP);
			break;
		// m_IsOpenDialog is cleared before the open so the item loop waits to see this dialog
		// open.
		case SQ_QuestResultCtrl.MODE.RESULT_OPEN_ACQUISITION_ITEM_FADE_LOOP:
			m_IsOpenDialog = false;
			m_NewItemDialogCtrl.OpenRq();
			ModeChange(SQ_QuestResultCtrl.MODE.RESULT_ACQUISITION_ITEM_DIALOG_LOOP);
			break;
		// Looks for the event chapter that contains the battle chapter and reads received from its
		// last point reward. The loop does not stop, so a later matching chapter overrides an
		// earlier one.
		case SQ_QuestResultCtrl.MODE.EVENT_POINT_GET_DIALOG_OPEN:
		{
			bool isReceived = false;
			for (int i = 0; i < SVO.event_chapters.Count; i++)
			{
				if (SVO.event_chapters[i].IsExistQuestListByChapterId(SVO.battle_quest.chapter_id) && SVO.event_chapters[i].event_point_rewards != null && SVO.event_chapters[i].event_point_rewards.Count > 0)
				{
					int index = SVO.event_chapters[i].event_point_rewards.Count - 1;
					isReceived = SVO.event_chapters[i].event_point_rewards[index].received;
				}
			}
			m_EventPointRewardDialogCtrl.SetViewMode(EventPointRewardDialogCtrl.ViewMode.ACQUISITION);
			m_EventPointRewardDialogCtrl.SetPoint(isReceived);
			m_EventPointRewardDialogCtrl.OpenRq();
			ModeChange(SQ_QuestResultCtrl.MODE.EVENT_POINT_GET_DIALOG_OPEN_LOOP);
			break;
		}
		// Once the dialog is open, INPUT_WAIT_INIT clears m_ClickLock and the close callback from
		// DATA_LOAD_INIT takes over.
		case SQ_QuestResultCtrl.MODE.EVENT_POINT_GET_DIALOG_OPEN_LOOP:
			if (m_EventPointRewardDialogCtrl.IsOpen())
			{
				ModeChange(SQ_QuestResultCtrl.MODE.INPUT_WAIT_INIT);
			}
			break;
		case SQ_QuestResultCtrl.MODE.EVENT_POINT_GET_DIALOG_CLOSE:
			m_EventPointRewardDialogCtrl.CloseRq();
			ModeChange(SQ_QuestResultCtrl.MODE.EVENT_POINT_GET_DIALOG_CLOSE_LOOP);
			break;
		// After the points view closes, any event point rewards are shown in the MISSION view;
		// otherwise the flow takes the continuous-battle or follow route.
		case SQ_QuestResultCtrl.MODE.EVENT_POINT_GET_DIALOG_CLOSE_LOOP:
			if (m_EventPointRewardDialogCtrl.IsClose())
			{
				if (SVO.m_QuestRegisterResponseVO.event_point_reward.Count > 0)
				{
					m_EventPointRewardDialogCtrl.SetViewMode(EventPointRewardDialogCtrl.ViewMode.MISSION);
					ModeChange(SQ_QuestResultCtrl.MODE.EVENT_REWARD_GET_DIALOG_OPEN);
				}
				else if (m_IsContinuousBattle)
				{
					ModeChange(SQ_QuestResultCtrl.MODE.CHARACTER_DEPLOYMENT_DIALOG_INIT);
				}
				else
				{
					ModeChange(SQ_QuestResultCtrl.MODE.FOLLOW_DIALOG_INIT);
				}
			}
			break;
		// Shows the rewards one page at a time. Example: 7 rewards and a page maximum of 3 gives
		// pages starting at 0, 3 and 6. The last page has a restCount of 1, so only one reward is
		// shown.
		case SQ_QuestResultCtrl.MODE.EVENT_REWARD_GET_DIALOG_OPEN:
		{
			int restCount = SVO.m_QuestRegisterResponseVO.event_point_reward.Count - m_EventRewardIndex;
			if (restCount > m_EventPointRewardDialogCtrl.MaxViewRewardCount())
			{
				m_EventPointRewardDialogCtrl.SetReward(m_EventRewardIndex, m_EventPointRewardDialogCtrl.MaxViewRewardCount());
				m_EventRewardIndex += m_EventPointRewardDialogCtrl.MaxViewRewardCount();
			}
			else
			{
				m_EventPointRewardDialogCtrl.SetReward(m_EventRewardIndex, restCount);
				m_EventRewardIndex += restCount;
			}
			// Replaces the close callback so that closing leads to the reward paging instead of
			// the points view.
			m_EventPointRewardDialogCtrl.SetCloseButtonCallback(delegate
			{
				if (!m_ClickLock)
				{
					m_ClickLock = true;
					SA.m_SoundManagerCtrl.PlayCommonSE(1);
					ModeChange(SQ_QuestResultCtrl.MODE.EVENT_REWARD_GET_DIALOG_CLOSE);
				}
			});
			m_EventPointRewardDialogCtrl.OpenRq();
			ModeChange(SQ_QuestResultCtrl.MODE.EVENT_REWARD_GET_DIALOG_OPEN_LOOP);
			break;
		}
		case SQ_QuestResultCtrl.MODE.EVENT_REWARD_GET_DIALOG_OPEN_LOOP:
			if (m_EventPointRewardDialogCtrl.IsOpen())
			{
				ModeChange(SQ_QuestResultCtrl.MODE.INPUT_WAIT_INIT);
			}
			break;
		case SQ_QuestResultCtrl.MODE.EVENT_REWARD_GET_DIALOG_CLOSE:
			m_EventPointRewardDialogCtrl.CloseRq();
			ModeChange(SQ_QuestResultCtrl.MODE.EVENT_REWARD_GET_DIALOG_CLOSE_LOOP);
			break;
		// Reopens the dialog while rewards remain, then takes the continuous-battle or follow
		// route.
		case SQ_QuestResultCtrl.MODE.EVENT_REWARD_GET_DIALOG_CLOSE_LOOP:
			if (m_EventRewardIndex < SVO.m_QuestRegisterResponseVO.event_point_reward.Count)
			{
				ModeChange(SQ_QuestResultCtrl.MODE.EVENT_REWARD_GET_DIALOG_OPEN);
			}
			else if (m_IsContinuousBattle)
			{
				ModeChange(SQ_QuestResultCtrl.MODE.CHARACTER_DEPLOYMENT_DIALOG_INIT);
			}
			else
			{
				ModeChange(SQ_QuestResultCtrl.MODE.FOLLOW_DIALOG_INIT);
			}
			break;
		// The follow dialog appears only when the response allows following the helper.
		case SQ_QuestResultCtrl.MODE.FOLLOW_DIALOG_INIT:
			if (!SVO.m_QuestRegisterResponseVO.helper_can_follow)
			{
				ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_COMPLETION_INIT);
				break;
			}
			m_FollowDialogCtrl.gameObject.SetActive(true);
			m_FollowDialogCtrl.Init(OnFollowDialogButton, OnFollowConfirmationDialogButton, true);
			m_ClickLock = false;
			ModeChange(SQ_QuestResultCtrl.MODE.FOLLOW_DIALOG_LOOP);
			break;
		// Polls the two button flags. If both are set on the same frame, the second ModeChange
		// wins.
		case SQ_QuestResultCtrl.MODE.FOLLOW_DIALOG_LOOP:
			if (m_CanGoToFollowConfirmation)
			{
				ModeChange(SQ_QuestResultCtrl.MODE.FOLLOW_API_INIT);
			}
			if (m_CanGoToNewQuestOpen)
			{
				ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_COMPLETION_INIT);
			}
			break;
		// Follows the helper. m_RecoverMode makes an error retry the call, except that
		// "errors.follow.blocked" continues to completion in HandleError.
		case SQ_QuestResultCtrl.MODE.FOLLOW_API_INIT:
			SA.m_APILoadingCtrl.OpenRq();
			m_RecoverMode = SQ_QuestResultCtrl.MODE.FOLLOW_API_INIT;
			FollowProxy.Follow(SVO.battle_helper.user_id, FollowProxy.FollowBy.Helper);
			ModeChange(SQ_QuestResultCtrl.MODE.FOLLOW_API_LOOP);
			break;
		case SQ_QuestResultCtrl.MODE.FOLLOW_API_LOOP:
			if (!FollowProxy.m_Follow.m_callback_task_finish)
			{
				break;
			}
			SA.m_APILoadingCtrl.CloseRq();
			if (FollowProxy.m_Follow.GetStatusCode() == 1)
			{
				HandleError(FollowProxy.m_Follow.GetErrorCode());
			}
			else
			{
				ModeChange(SQ_QuestResultCtrl.MODE.FOLLOW_COMPLETION_DIALOG_INIT);
			}
			break;
		// Confirms the follow using the helper's user name; its close button sets the flag that
		// FOLLOW_COMPLETION_DIALOG_LOOP polls.
		case SQ_QuestResultCtrl.MODE.FOLLOW_COMPLETION_DIALOG_INIT:
			SA.m_CommonDialogCtrl.OpenRq(1, text_mast_Proxy.Get_string("TEXT_FINISHED"), string.Format(text_mast_Proxy.Get_string("QUEST_RESULT_HELPER_FOLLOW_COMPLETE"), SVO.battle_helper.user_name), false, string.Empty, null, true, text_mast_Proxy.Get_string("TEXT_CLOSE"), delegate
			{
				SA.m_SoundManagerCtrl.PlayCommonSE(6);
				m_CanGoToNewQuestOpen = true;
				SA.m_CommonDialogCtrl.CloseRq();
			}, false, string.Empty, null, false, false);
			ModeChange(SQ_QuestResultCtrl.MODE.FOLLOW_COMPLETION_DIALOG_LOOP);
			break;
		case SQ_QuestResultCtrl.MODE.FOLLOW_COMPLETION_DIALOG_LOOP:
			if (m_CanGoToNewQuestOpen)
			{
				ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_COMPLETION_INIT);
			}
			break;
		// Final state. It shows the Next button and enables m_IsGoNext, so a reward tap also acts
		// as Next.
		case SQ_QuestResultCtrl.MODE.QUEST_RESULT_COMPLETION_INIT:
			m_IsGoNext = true;
			m_ClickLock = false;
			m_IsSkip = false;
			m_QuestResultScreenCtrl.m_NextButton.gameObject.SetActive(true);
			ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_COMPLETION_LOOP);
			break;
		// Idle; OnClickNext and OnLongPressDropItem move on from here.
		case SQ_QuestResultCtrl.MODE.QUEST_RESULT_COMPLETION_LOOP:
			break;
		// Builds the detail view of the long-pressed reward. Only accessory and item rewards get
		// here; an accessory is shown from its master data with 0 as the second AccessoryVO
		// argument.
		case SQ_QuestResultCtrl.MODE.QUEST_RESULT_DROP_DIALOG_OPEN:
			if (m_SelectReward.m_RewardType == RewardType.ACCESSORY)
			{
				accessory_mast_VO accessory_mast_VO_From_accessory_id = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(m_SelectReward.m_RewardId);
				AccessoryVO accessoryVO = new AccessoryVO(accessory_mast_VO_From_accessory_id.accessory_id, 0);
				accessoryVO.GetClientMaster();
				m_DropItemDialog.Make(accessoryVO, OnCloseDropItemDialog);
			}
			else if (m_SelectReward.m_RewardType == RewardType.ITEM)
			{
				item_mast_VO itemMasterFromID = item_mast_Proxy.GetItemMasterFromID(m_SelectReward.m_RewardId);
				m_DropItemDialog.Make(new ItemVO(itemMasterFromID), false, OnCloseDropItemDialog);
			}
			m_DropItemDialog.OpenRq();
			ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_DROP_DIALOG_OPEN_LOOP);
			break;
		case SQ_QuestResultCtrl.MODE.QUEST_RESULT_DROP_DIALOG_OPEN_LOOP:
			if (!m_DropItemDialog.IsOpen())
			{
				ModeChange(SQ_QuestResultCtrl.MODE.INPUT_WAIT_INIT);
			}
			break;
		// Closing the drop detail returns to QUEST_RESULT_COMPLETION_INIT, which shows the Next
		// button again.
		case SQ_QuestResultCtrl.MODE.QUEST_RESULT_DROP_DIALOG_CLOSE:
			m_DropItemDialog.CloseRq();
			ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_DROP_DIALOG_CLOSE_LOOP);
			break;
		case SQ_QuestResultCtrl.MODE.QUEST_RESULT_DROP_DIALOG_CLOSE_LOOP:
			if (!m_DropItemDialog.IsClose())
			{
				ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_COMPLETION_INIT);
			}
			break;
		// Plays the after-battle scenario in the additively loaded adventure scene. After the
		// tutorials it waits until the change-view loading screen is fully open.
		case SQ_QuestResultCtrl.MODE.QUEST_RESULT_ADVENTURE_PART_INIT:
		{
			if (SVO.user_data.IsFinishedAllBattleTutorialQuest() && !SA.m_ChangeViewLoadingCtrl.IsOpen())
			{
				break;
			}
			string battleScenario = AdventureConst.mfGetMainScenarioName(SVO.battle_quest.m_battle_quest_mast_VO, AdventureConst.enBattleScenario.After);
			// These SVO fields tell the adventure scene which scenario to play; they are set
			// before the scene load starts.
			SVO._AdventureScriptParsed = null;
			SVO._AdventureIsReady = true;
			SVO._AdventureCharaID = string.Empty;
			SVO._AdventureScenarioID = battleScenario;
			SVO._AdventureCallCsRead = true;
			SA.m_SQManager.LoadAsyncAdditive(SQManager.SQ.ADVENTURE, delegate
			{
				SQ_AdventureCtrl.Instance.Run(false, true, false);
			});
			ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_ADVENTURE_PART_WAIT);
			break;
		}
		// SQ_AdventureCtrl.Instance is null until the adventure scene has loaded, so both checks
		// are needed before StartAdv.
		case SQ_QuestResultCtrl.MODE.QUEST_RESULT_ADVENTURE_PART_WAIT:
			if (SQ_AdventureCtrl.Instance == null)
			{
				break;
			}
			if (!SQ_AdventureCtrl.Instance.IsLoadFinish())
			{
				break;
			}
			// Closes whichever loading screen covers the view: change-view after the tutorials,
			// tips otherwise.
			if (SVO.user_data.IsFinishedAllBattleTutorialQuest())
			{
				SA.m_ChangeViewLoadingCtrl.CloseRq();
			}
			else
			{
				SA.m_TipLoadingCtrl.CloseRq();
			}
			SQ_AdventureCtrl.Instance.StartAdv(false);
			ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_ADVENTURE_PART_LOOP);
			break;
		// When the scenario ends, the matching loading screen is opened again to cover the unload
		// in the finish step.
		case SQ_QuestResultCtrl.MODE.QUEST_RESULT_ADVENTURE_PART_LOOP:
			if (SQ_AdventureCtrl.Instance.IsFinish())
			{
				if (SVO.user_data.IsFinishedAllBattleTutorialQuest())
				{
					SA.m_ChangeViewLoadingCtrl.OpenRq();
				}
				else
				{
					SA.m_TipLoadingCtrl.OpenRqExceptSetTips();
				}
				ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_ADVENTURE_FINISH);
			}
			break;
		case SQ_QuestResultCtrl.MODE.QUEST_RESULT_ADVENTURE_FINISH:
			// After the tutorials, the scenario scene is unloaded and the battle data is cleared
			// only while the change-view loading screen covers the view.
			if (SVO.user_data.IsFinishedAllBattleTutorialQuest() && !SA.m_ChangeViewLoadingCtrl.IsOpen())
			{
				break;
			}
			SA.m_SQManager.Unload(SQManager.SQ.ADVENTURE);
			CloseQuestResult();
			ModeChange(SQ_QuestResultCtrl.MODE.CLOSE);
			break;
		// Countdown used by SetWait, which enters UI_WAIT_LOOP directly. The mode changes once
		// m_WaitTime drops below 0; for example, 0.2 s at 60 fps takes about 13 frames.
		case SQ_QuestResultCtrl.MODE.UI_WAIT_INIT:
			ModeChange(SQ_QuestResultCtrl.MODE.UI_WAIT_LOOP);
			break;
		case SQ_QuestResultCtrl.MODE.UI_WAIT_LOOP:
			m_WaitTime -= Time.deltaTime;
			if (!(m_WaitTime >= 0f))
			{
				ModeChange(m_RecoverMode);
			}
			break;
		// Coop close: when still connected to Photon, disconnects first and lets
		// OnPhotonSuccessDisconnect continue to CLOSE_INIT; the LOOP case only waits for that
		// callback.
		case SQ_QuestResultCtrl.MODE.QUEST_RESULT_PHOTON_DISCONNECT_INIT:
			m_BaseDebug.Log("*****Photon切断開始*****");
			if (SA.m_PhotonNetworkCtrl.IsConnected())
			{
				SA.m_APILoadingCtrl.OpenRq();
				SA.m_PhotonNetworkCtrl.Disconnect(OnPhotonSuccessDisconnect);
				ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_PHOTON_DISCONNECT_LOOP);
			}
			else
			{
				ModeChange(SQ_QuestResultCtrl.MODE.CLOSE_INIT);
			}
			break;
		case SQ_QuestResultCtrl.MODE.QUEST_RESULT_PHOTON_DISCONNECT_LOOP:
			break;
		// For continuous battles, a notice is shown only when the response has IsLockedChara set.
		case SQ_QuestResultCtrl.MODE.CHARACTER_DEPLOYMENT_DIALOG_INIT:
			if (!SVO.m_QuestRegisterResponseVO.IsLockedChara)
			{
				ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_COMPLETION_INIT);
			}
			else
			{
				ModeChange(SQ_QuestResultCtrl.MODE.CHARACTER_DEPLOYMENT_DIALOG_OPEN_INIT);
			}
			break;
		// The OK callback checks m_ClickLock, which is set here, so the button does nothing until
		// INPUT_WAIT_INIT clears the lock.
		case SQ_QuestResultCtrl.MODE.CHARACTER_DEPLOYMENT_DIALOG_OPEN_INIT:
			SA.m_CommonDialogCtrl.OpenRq(1, string.Empty, string.Format(text_mast_Proxy.Get_string("CHARACTER_DEPLOYMENT_DIALOG_MESSAGE")), false, string.Empty, null, true, text_mast_Proxy.Get_string("TEXT_OK"), delegate
			{
				if (!m_ClickLock)
				{
					SA.m_SoundManagerCtrl.PlayCommonSE(1);
					ModeChange(SQ_QuestResultCtrl.MODE.CHARACTER_DEPLOYMENT_DIALOG_CLOSE_INIT);
				}
			});
			SA.m_CommonDialogCtrl.EnableMessageRichText(true);
			m_ClickLock = true;
			ModeChange(SQ_QuestResultCtrl.MODE.CHARACTER_DEPLOYMENT_DIALOG_OPEN_LOOP);
			break;
		case SQ_QuestResultCtrl.MODE.CHARACTER_DEPLOYMENT_DIALOG_OPEN_LOOP:
			if (!SA.m_CommonDialogCtrl.IsOpen())
			{
				ModeChange(SQ_QuestResultCtrl.MODE.INPUT_WAIT_INIT);
			}
			break;
		case SQ_QuestResultCtrl.MODE.CHARACTER_DEPLOYMENT_DIALOG_CLOSE_INIT:
			SA.m_CommonDialogCtrl.CloseRq();
			m_ClickLock = true;
			ModeChange(SQ_QuestResultCtrl.MODE.CHARACTER_DEPLOYMENT_DIALOG_CLOSE_LOOP);
			break;
		case SQ_QuestResultCtrl.MODE.CHARACTER_DEPLOYMENT_DIALOG_CLOSE_LOOP:
			if (!SA.m_CommonDialogCtrl.IsClose())
			{
				ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_COMPLETION_INIT);
			}
			break;
		// The comic image is shown on the loading screen only when the battle was neither a
		// failure nor an abort. This reads the battle result before CloseQuestResult clears it.
		case SQ_QuestResultCtrl.MODE.CLOSE_INIT:
			SA.m_ChangeViewLoadingCtrl.ComicImageCtrl.IsShowComicImage = (!m_IsFailure && !m_IsAbort);
			SA.m_ChangeViewLoadingCtrl.OpenRq();
			ModeChange(SQ_QuestResultCtrl.MODE.CLOSE_LOOP);
			break;
		// The battle data is cleared only once the loading screen covers the view.
		case SQ_QuestResultCtrl.MODE.CLOSE_LOOP:
			if (SA.m_ChangeViewLoadingCtrl.IsOpen())
			{
				CloseQuestResult();
				ModeChange(SQ_QuestResultCtrl.MODE.CLOSE);
			}
			break;
		// m_Mode stays CLOSE only until the next Update, which is the window in which IsClose
		// returns true.
		case SQ_QuestResultCtrl.MODE.CLOSE:
			SA.m_SQManager.LoadAsync(SQManager.SQ.QUEST_PAGE, null);
			ModeChange(SQ_QuestResultCtrl.MODE.NONE);
			break;
		// Fatal error: returns to the title screen.
		case SQ_QuestResultCtrl.MODE.ERROR_FINISH:
			SA.m_SQManager.ReturnTitle();
			ModeChange(SQ_QuestResultCtrl.MODE.NONE);
			break;
		// Unlocks input for the dialog that is now open and then idles in INPUT_WAIT_LOOP until a
		// callback changes the mode.
		case SQ_QuestResultCtrl.MODE.INPUT_WAIT_INIT:
			m_ClickLock = false;
			ModeChange(SQ_QuestResultCtrl.MODE.INPUT_WAIT_LOOP);
			break;
		}
	}

	/// <summary>
	/// Only writer of m_Mode. It also reports the mode name to SQManager when one exists.
	/// </summary>
	public void ModeChange(SQ_QuestResultCtrl.MODE mode)
	{
		m_Mode = mode;
		if (SA.m_SQManager != null)
		{
			SA.m_SQManager.SetCurrentSQMode(mode.ToString());
		}
	}

	/// <summary>
	/// Starts the machine. The stored "SETTING_ADV_EVENT_SWITCH" value defaults to 0, so m_Skipflg
	/// stays false unless it is 1 and the quest was already cleared with its scenario.
	/// </summary>
	public override void Run()
	{
		ModeChange(SQ_QuestResultCtrl.MODE.START);
		int @int = PlayerPrefs.GetInt("SETTING_ADV_EVENT_SWITCH", 0);
		if (OutGameUtility.IsClearedQuestWithADV(SVO.battle_quest.chapter_id, SVO.battle_quest.quest_id, SVO.battle_quest.part_no) && @int == 1)
		{
			m_Skipflg = true;
		}
	}

	/// <summary>
	/// Coop play disconnects Photon before the normal close.
	/// </summary>
	public override void CloseRq()
	{
		if (m_IsCoop)
		{
			ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_PHOTON_DISCONNECT_INIT);
		}
		else
		{
			ModeChange(SQ_QuestResultCtrl.MODE.CLOSE_INIT);
		}
	}

	/// <summary>
	/// Shows the API error dialog and idles in ERROR_DIALOG, which has no Update case. When the
	/// dialog is dismissed, "errors.battle.fraud_detection" returns to the title,
	/// "errors.follow.blocked" skips to completion, and any other code re-enters m_RecoverMode to
	/// retry the failed step.
	/// </summary>
	public override void HandleError(string responceCode)
	{
		ModeChange(SQ_QuestResultCtrl.MODE.ERROR_DIALOG);
		SA.m_APIErrorDialogCtrl.OpenErrorDialog(responceCode, delegate(APIErrorDialogCtrl.ERROR_TYPE errorType)
		{
			if (string.Compare(responceCode, "errors.battle.fraud_detection") == 0)
			{
				ModeChange(SQ_QuestResultCtrl.MODE.ERROR_FINISH);
			}
			else if (string.Compare(responceCode, "errors.follow.blocked") == 0)
			{
				ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_COMPLETION_INIT);
			}
			else
			{
				ModeChange(m_RecoverMode);
			}
		}, string.Empty, true);
	}

	/// <summary>
	/// True only while m_Mode is CLOSE, which lasts until the next Update.
	/// </summary>
	public override bool IsClose()
	{
		if (m_Mode == SQ_QuestResultCtrl.MODE.CLOSE)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns true when any character drop in drop_reward has the given character id.
	/// </summary>
	private bool IsCharaRankUpAfterQuestResult(string a_CharacterId)
	{
		foreach (RewardBase item in SVO.m_QuestRegisterResponseVO.drop_reward)
		{
			if (item.reward_type == OutGameConst.rewardtype_chara)
			{
				CharaRewardVO charaRewardVO = item as CharaRewardVO;
				UnityEngine.Debug.Log(charaRewardVO.chara_id);
				UnityEngine.Debug.Log(a_CharacterId);
				if (charaRewardVO.chara_id == a_CharacterId)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Writes each party member's new level, exp and exp table from the register response into the
	/// character list. Quests with a guest character and prologue chapters are left alone, and
	/// party members missing from the list are skipped.
	/// </summary>
	private void SyncCharacterParameterAfterQuest()
	{
		if (!SVO.battle_quest.GetGuestCharaId().IsNullOrNullStringOrEmpty() || SVO.battle_quest.IsPrologueChapter())
		{
			return;
		}
		foreach (CharaGrowthPatternResponseVO item in SVO.m_QuestRegisterResponseVO.party)
		{
			CharaVO charaVOByCharaId = SVO.chara_list.GetCharaVOByCharaId(item.chara_id);
			if (charaVOByCharaId == null)
			{
				continue;
			}
			charaVOByCharaId.level = item.level_after;
			charaVOByCharaId.exp = item.exp_after;
			List<long> expTable = new List<long>();
			// Only the last two exp table entries are kept. Example: [0, 100, 250, 450] becomes
			// [250, 450]. A table with fewer than two entries is assigned as the same list object.
			if (item.exp_table.Count >= 2)
			{
				expTable.Add(item.exp_table[item.exp_table.Count - 2]);
				expTable.Add(item.exp_table[item.exp_table.Count - 1]);
			}
			else
			{
				expTable = item.exp_table;
			}
			charaVOByCharaId.exp_table = expTable;
		}
	}

	/// <summary>
	/// Must run before the response is cleared, because SyncCharacterParameterAfterQuest reads the
	/// response party list. After this call SVO.battle_quest and the battle and response objects
	/// are null, so no stage may read them afterwards.
	/// </summary>
	private void CloseQuestResult()
	{
		SyncCharacterParameterAfterQuest();
		SVO.battle_party = null;
		SVO.battle_quest = null;
		SVO.battle_helper = null;
		SVO.battle_coop_party = null;
		if (SVO.m_QuestStartResponseVO != null)
		{
			if (SVO.m_QuestStartResponseVO.drop != null)
			{
				SVO.m_QuestStartResponseVO.drop.Clear();
			}
			SVO.m_QuestStartResponseVO = null;
		}
		if (SVO.m_QuestRegisterBattleVO != null)
		{
			if (SVO.m_QuestRegisterBattleVO.m_Drop != null)
			{
				SVO.m_QuestRegisterBattleVO.m_Drop.Clear();
			}
			if (SVO.m_QuestRegisterBattleVO.m_Enemy != null)
			{
				SVO.m_QuestRegisterBattleVO.m_Enemy.Clear();
			}
			SVO.m_QuestRegisterBattleVO = null;
		}
		if (SVO.m_QuestRegisterResponseVO != null)
		{
			if (SVO.m_QuestRegisterResponseVO.reward_order != null)
			{
				SVO.m_QuestRegisterResponseVO.reward_order.Clear();
			}
			if (SVO.m_QuestRegisterResponseVO.drop_reward != null)
			{
				SVO.m_QuestRegisterResponseVO.drop_reward.Clear();
			}
			if (SVO.m_QuestRegisterResponseVO.first_clear_reward != null)
			{
				SVO.m_QuestRegisterResponseVO.first_clear_reward.Clear();
			}
			if (SVO.m_QuestRegisterResponseVO.mission_reward != null)
			{
				SVO.m_QuestRegisterResponseVO.mission_reward.Clear();
			}
			if (SVO.m_QuestRegisterResponseVO.event_point_reward != null)
			{
				SVO.m_QuestRegisterResponseVO.event_point_reward.Clear();
			}
			if (SVO.m_QuestRegisterResponseVO.party != null)
			{
				SVO.m_QuestRegisterResponseVO.party.Clear();
			}
			if (SVO.m_QuestRegisterResponseVO.chara_story_open != null)
			{
				SVO.m_QuestRegisterResponseVO.chara_story_open.Clear();
			}
			SVO.m_QuestRegisterResponseVO = null;
		}
	}

	/// <summary>
	/// Solo play checks the three party slots, leader first. Coop checks only the local player's
	/// character.
	/// </summary>
	private string[] GetBattlePartyIdsForLevelUp()
	{
		if (SVO.battle_coop_party == null)
		{
			return new string[3]
			{
				SVO.battle_party.leader_chara_id,
				SVO.battle_party.sub1_chara_id,
				SVO.battle_party.sub2_chara_id
			};
		}
		return new string[1] { SVO.battle_coop_party.player.chara.chara_id };
	}

	/// <summary>
	/// Photon disconnect callback: hides the API loading indicator and continues the close.
	/// </summary>
	private void OnPhotonSuccessDisconnect()
	{
		SA.m_APILoadingCtrl.CloseRq();
		ModeChange(SQ_QuestResultCtrl.MODE.CLOSE_INIT);
	}

	/// <summary>
	/// Radio chat callback. It maps the sender's Photon id to a balloon slot: 0 for the local
	/// player and i + 1 for sub player i.
	/// </summary>
	private void OnRecieveRadioChatMessage(int photonId, string message)
	{
		// Unity's overloaded null check is true once this component is destroyed, so messages that
		// arrive after that are ignored.
		if (this == null)
		{
			return;
		}
		int index = 0;
		// A sender matching no player falls back to slot 0 with isMine true.
		bool isMine = true;
		if (SVO.battle_coop_party.player.photon_player_id == photonId)
		{
			index = 0;
			isMine = true;
		}
		else
		{
			for (int i = 0; i < SVO.battle_coop_party.sub_players.Count; i++)
			{
				if (SVO.battle_coop_party.sub_players[i].photon_player_id == photonId)
				{
					index = i + 1;
					isMine = false;
					break;
				}
			}
		}
		m_QuestResultScreenCtrl.PlayBalloonPopup(message, index, isMine);
	}

	/// <summary>
	/// Closes the rank-up dialog once and locks clicks so a second tap does nothing;
	/// USER_LEVEL_UP_DIALOG_LOOP then sees the close.
	/// </summary>
	public void OnUserRankUpDialogButton()
	{
		if (m_UserLevelUpDialogCtrl.IsOpen() && !m_ClickLock)
		{
			m_ClickLock = true;
			SA.m_SoundManagerCtrl.PlayCommonSE(0);
			m_UserLevelUpDialogCtrl.CloseRq();
		}
	}

	/// <summary>
	/// Acts on the dialog at m_ListIndex. It disables the dialog's buttons before closing so the
	/// close is requested once.
	/// </summary>
	public void OnCharacterLevelUpDialogButton()
	{
		if (m_CharaLevelUpDialogCtrlList[m_ListIndex].IsOpen())
		{
			SA.m_SoundManagerCtrl.StopSE("se036");
			m_CharaLevelUpDialogCtrlList[m_ListIndex].SetIntaractive(false);
			SA.m_SoundManagerCtrl.PlayCommonSE(2);
			m_CharaLevelUpDialogCtrlList[m_ListIndex].CloseRq();
		}
	}

	/// <summary>
	/// Button callback given to the MVP cut-in in LoadCharaMvpCutinPrefab; works only while the
	/// cut-in is open.
	/// </summary>
	public void OnCharacterMvpCutinButton()
	{
		if (m_CharaMvpCutinCtrl.IsOpen())
		{
			SA.m_SoundManagerCtrl.StopSE("se036");
			m_CharaMvpCutinCtrl.SetIntaractive(false);
			SA.m_SoundManagerCtrl.PlayCommonSE(2);
			m_CharaMvpCutinCtrl.CloseRq();
		}
	}

	/// <summary>
	/// Sets the flag that FOLLOW_DIALOG_LOOP turns into the follow API call.
	/// </summary>
	public void OnFollowDialogButton()
	{
		if (!m_ClickLock)
		{
			m_ClickLock = false;
			SA.m_SoundManagerCtrl.PlayCommonSE(0);
			m_CanGoToFollowConfirmation = true;
		}
	}

	/// <summary>
	/// Closes the follow dialog and sets the flag that leads to completion.
	/// </summary>
	public void OnFollowConfirmationDialogButton()
	{
		if (!m_ClickLock)
		{
			SA.m_SoundManagerCtrl.PlayCommonSE(0);
			m_CanGoToNewQuestOpen = true;
			m_FollowDialogCtrl.CloseRq();
		}
	}

	/// <summary>
	/// Closes the new item dialog; RESULT_ACQUISITION_ITEM_DIALOG_LOOP then sees it closed and
	/// moves on.
	/// </summary>
	public void OnNewItemDialog()
	{
		if (!m_ClickLock)
		{
			SA.m_SoundManagerCtrl.PlayCommonSE(0);
			m_NewItemDialogCtrl.CloseRq();
		}
	}

	/// <summary>
	/// Hides the Next button. Unless m_Skipflg is set and the quest has an after-battle scenario,
	/// it closes; with a scenario it opens the loading screen and plays the scenario first.
	/// </summary>
	private void OnClickNext()
	{
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		m_IsGoNext = false;
		m_QuestResultScreenCtrl.m_NextButton.gameObject.SetActive(false);
		if (!m_Skipflg)
		{
			string scenarioName = AdventureConst.mfGetMainScenarioName(SVO.battle_quest.m_battle_quest_mast_VO, AdventureConst.enBattleScenario.After);
			if (scenarioName != null)
			{
				SA.m_ChangeViewLoadingCtrl.OpenRq();
				ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_ADVENTURE_PART_INIT);
				return;
			}
		}
		CloseRq();
	}

	/// <summary>
	/// Tap on the mission window. Each tap skips the first stage not yet marked, in the order
	/// score, user level, character level-up, and locks clicks until the next stage clears the
	/// lock. Example: during the rank animation m_IsSkipScore is already true, so the tap skips the
	/// user info animation.
	/// </summary>
	private void OnClickMissionSkip()
	{
		if (m_ClickLock)
		{
			return;
		}
		m_BaseDebug.Log("OnSkip");
		if (!m_IsSkip)
		{
			m_IsSkip = true;
			if (!m_IsSkipScore)
			{
				m_ClickLock = true;
				m_IsSkipScore = true;
			}
			else if (!m_IsSkipUserLevel)
			{
				m_ClickLock = true;
				m_IsSkipUserLevel = true;
				m_QuestResultScreenCtrl.m_QuestResultUserInfoCtrl.Skip();
			}
			else if (!m_IsSkipCharaLevelUp)
			{
				m_ClickLock = true;
				m_IsSkipCharaLevelUp = true;
				if (!m_QuestResultScreenCtrl.m_IsCharaExpGaugeAllFinished)
				{
					m_QuestResultScreenCtrl.SkipExpAnimation();
				}
			}
		}
	}

	/// <summary>
	/// Tap on the reward window or a drop. It skips missions first, then rewards, in the same way
	/// as OnClickMissionSkip. Once the completion state is reached, the tap acts as Next even when
	/// the lock would otherwise block the skip.
	/// </summary>
	private void OnClickRewardSkip()
	{
		if (m_ClickLock)
		{
			return;
		}
		m_BaseDebug.Log("OnSkip");
		if (!m_IsSkip)
		{
			m_IsSkip = true;
			if (!m_IsSkipMission)
			{
				m_ClickLock = true;
				m_IsSkipMission = true;
			}
			else if (!m_IsSkipReward)
			{
				m_ClickLock = true;
				m_IsSkipReward = true;
			}
		}
		if (m_IsGoNext)
		{
			OnClickNext();
		}
	}

	/// <summary>
	/// A tap on a drop is treated as a tap on the reward window.
	/// </summary>
	private void OnClickDropItem(DropItemCtrl iDropItem)
	{
		OnClickRewardSkip();
	}

	/// <summary>
	/// Opens the detail dialog for a long-pressed accessory or item drop, and only while the screen
	/// is idle in completion with clicks unlocked. Other reward types are ignored.
	/// </summary>
	private void OnLongPressDropItem(DropItemCtrl iDropItem)
	{
		if (m_ClickLock || m_Mode != SQ_QuestResultCtrl.MODE.QUEST_RESULT_COMPLETION_LOOP)
		{
			return;
		}
		RewardBase displayRewardBase = iDropItem.DisplayRewardBase;
		if (displayRewardBase.m_RewardType == RewardType.ACCESSORY || displayRewardBase.m_RewardType == RewardType.ITEM)
		{
			m_SelectReward = displayRewardBase;
		}
		else
		{
			m_SelectReward = null;
		}
		if (m_SelectReward != null)
		{
			m_ClickLock = true;
			SA.m_SoundManagerCtrl.PlayCommonSE(5);
			ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_DROP_DIALOG_OPEN);
		}
	}

	/// <summary>
	/// Close button of the drop detail dialog; the lock stops a double close.
	/// </summary>
	private void OnCloseDropItemDialog()
	{
		if (!m_ClickLock)
		{
			m_ClickLock = true;
			SA.m_SoundManagerCtrl.PlayCommonSE(6);
			ModeChange(SQ_QuestResultCtrl.MODE.QUEST_RESULT_DROP_DIALOG_CLOSE);
		}
	}

	/// <summary>
	/// Spine-end callback for drops that are not new. It plays a get SE chosen by reward type,
	/// silent while skipping, and always sets m_IsFinishedSpineAnim, which releases the item loop.
	/// </summary>
	private void OnDropRewardCallbackFinishedSpine()
	{
		if (!m_IsNewItem && !m_IsSkip)
		{
			switch (SVO.m_QuestRegisterResponseVO.drop_reward[m_ListIndex].reward_type)
			{
			case "gold_coin":
				SA.m_SoundManagerCtrl.PlaySE(OutGameConst.rewardGetSE_GoldCoin);
				break;
			case "copper_coin":
				SA.m_SoundManagerCtrl.PlaySE(OutGameConst.rewardGetSE_CopperCoin);
				break;
			default:
				SA.m_SoundManagerCtrl.PlaySE(OutGameConst.rewardGetSE_OtherItem);
				break;
			}
		}
		m_IsFinishedSpineAnim = true;
	}

	/// <summary>
	/// Queues a timed step: UI_WAIT_LOOP counts iValue seconds down and then enters iRecover. This
	/// overwrites m_RecoverMode, the same field HandleError uses to retry.
	/// </summary>
	private void SetWait(float iValue, SQ_QuestResultCtrl.MODE iRecover)
	{
		m_WaitTime = iValue;
		m_RecoverMode = iRecover;
		ModeChange(SQ_QuestResultCtrl.MODE.UI_WAIT_LOOP);
	}

	/// <summary>
	/// Creates the cut-in hidden, with OnCharacterMvpCutinButton as its button callback.
	/// </summary>
	private void LoadCharaMvpCutinPrefab()
	{
		m_CharaMvpCutinCtrl = PrefabHolder.InstantiatePrefabTo<CharaMvpCutinCtrl>("CommonUI/CharaMvpCutinPrefab", m_DialogLayer);
		m_CharaMvpCutinCtrl.gameObject.SetActive(false);
		m_CharaMvpCutinCtrl.Init(OnCharacterMvpCutinButton);
	}

	/// <summary>
	/// Finds the player whose user_id equals the battle's m_MvpUserId and fills the cut-in with the
	/// MVP character and that player's costume, profile, name and award. Returns false when there
	/// are no players or none matches.
	/// </summary>
	private bool SetupCharaMvpCutinPrefab()
	{
		m_BaseDebug.Log("SetupCharaMvpCutinPrefab()");
		List<CoopPlayerVO> playerList = SVO.battle_coop_party.PlayerList;
		m_BaseDebug.LogFormat("list.Count[{0}] m_MvpUserId[{1}]", playerList.Count, SVO.m_QuestRegisterBattleVO.m_MvpUserId);
		if (0 >= playerList.Count)
		{
			m_BaseDebug.Log("ERROR:battle_coop_party.PlayerList is none!");
			return false;
		}
		CoopPlayerVO coopPlayerVO = null;
		for (int i = 0; i < playerList.Count; i++)
		{
			m_BaseDebug.LogFormat("user_id[{0}]", playerList[i].user_id);
			if (SVO.m_QuestRegisterBattleVO.m_MvpUserId == playerList[i].user_id)
			{
				coopPlayerVO = playerList[i];
				break;
			}
		}
		if (coopPlayerVO == null)
		{
			m_BaseDebug.Log("ERROR:mvpPlayer is null!");
			return false;
		}
		m_CharaMvpCutinCtrl.SetUp(SVO.m_QuestRegisterBattleVO.m_MvpCharaId, coopPlayerVO.chara.costume_id, coopPlayerVO.user_profile, coopPlayerVO.user_name, coopPlayerVO.award_id);
		return true;
	}

	/// <summary>
	/// True only for a non-null quest of list type "E5" with a clear rank of at least 3 and at
	/// least 2 added rounds. Example: rank 3 and add_round_cnt 1 gives false.
	/// </summary>
	private bool IsShowRoundCountSkipDialog()
	{
		if (SVO.battle_quest == null)
		{
			return false;
		}
		if (SVO.battle_quest_list_type != "E5")
		{
			return false;
		}
		if (SVO.m_QuestRegisterBattleVO.m_ClearRank < 3)
		{
			return false;
		}
		if (SVO.m_QuestRegisterResponseVO.add_round_cnt < 2)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// For "E5" quests with a non-zero limit and a non-zero add_round_cnt, compares the quest's
	/// previous AddLvClearCnt plus this run's added rounds with the limit.
	/// </summary>
	private bool IsLevelUpQuestClearReachesMaxLvFirstTime()
	{
		if (SVO.battle_quest == null)
		{
			return false;
		}
		if (SVO.battle_quest_list_type != "E5")
		{
			return false;
		}
		if (SVO.battle_quest.m_battle_quest_dificality_VO.limit_add_lv_clear_cnt == 0)
		{
			return false;
		}
		if (SVO.m_QuestRegisterResponseVO.add_round_cnt == 0)
		{
			return false;
		}
		// Example: AddLvClearCnt 8, add_round_cnt 2 and a limit of 10 give 10, which reaches the
		// limit, so the result is true.
		int clearCount = SVO.battle_quest.AddLvClearCnt + SVO.m_QuestRegisterResponseVO.add_round_cnt;
		return clearCount >= SVO.battle_quest.m_battle_quest_dificality_VO.limit_add_lv_clear_cnt;
	}
}
