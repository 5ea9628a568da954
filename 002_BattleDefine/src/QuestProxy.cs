/*
 * Wraps the quest server calls. Each public method builds a parameter dictionary, sends it through
 * Call with its own static BaseProxy, and on success parses the response into value objects that
 * go either into shared SVO fields or to a callback. Sortie and registration depend on order:
 * QuestStart or TrialQuestStart stores SVO.m_QuestStartResponseVO, and QuestRegister or
 * TrialQuestRegister later sends its quest_no together with the battle figures in
 * SVO.m_QuestRegisterBattleVO. Quest lists are parsed chapter by chapter, with quests grouped by
 * difficulty and split into normal and free-boss lists. The class also keeps the quest screen
 * position and two event id lists in PlayerPrefs as semicolon-joined strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static BaseProxy;

/// <summary>
/// クエストのAPI(一覧・出撃・結果登録・イベント・図鑑)と、クエスト画面の位置の保存。
/// </summary>
public class QuestProxy
{
	/// <summary>
	/// PlayerPrefs keys for the screen position and the two id lists; changing a key makes values
	/// players have already saved unreadable under the new name.
	/// </summary>
	private const string HIERARCHY_KEY = OutGameConst.key_SaveQuestPageHierarchy;
	private const string OPEN_EVENT_IDS_KEY = OutGameConst.key_SaveQuestPageOpenEventIds;
	private const string VIEWED_EVENT_IDS_KEY = "ViewedEventIds";

	/// <summary>
	/// Each API has its own static BaseProxy, and every Call for that API goes through it.
	/// </summary>
	public static BaseProxy m_List = new BaseProxy();
	public static BaseProxy m_Helper = new BaseProxy();
	public static BaseProxy m_QuestStart = new BaseProxy();
	public static BaseProxy m_QuestRegister = new BaseProxy();
	public static BaseProxy m_TrialQuestStart = new BaseProxy();
	public static BaseProxy m_TrialQuestRegister = new BaseProxy();
	public static BaseProxy m_EventRewardListCall = new BaseProxy();
	public static BaseProxy m_ContinuousBattleStatus = new BaseProxy();
	public static BaseProxy m_ContinuousBattleResetStatus = new BaseProxy();
	public static BaseProxy m_ScenarioReadCall = new BaseProxy();
	public static BaseProxy m_ArchiveCleardScenarioQuestListProxy = new BaseProxy();

	//------------------------------------------------------------------------
	// クエスト一覧
	//------------------------------------------------------------------------
	/// <summary>
	/// メインとイベントのクエストをSVO.main_quests、SVO.event_chaptersに入れ、
	/// 挑戦できるレベルと期限の文言をa_callbackに渡す
	/// </summary>
	public static void List(Action<int, string> a_callback, Action a_error)
	{
		// SVO.main_quests is swapped for a new list, whereas SVO.event_chapters is the same list
		// object cleared and refilled, so anyone holding the old main list keeps the old parts.
		Call(m_List, "QuestList", new Dictionary<string, object>(), (response) =>
		{
			SVO.main_quests = new List<QuestPartVO>();
			foreach (Dictionary<string, object> part in BaseProxy.List(response, "main"))
			{
				QuestPartVO partVO = new QuestPartVO();
				partVO.part_no = DictionaryUtil.GetInt(part, "part_no");
				partVO.part_image_url = DictionaryUtil.GetString(part, "part_image_url");
				partVO.data_update_time = DictionaryUtil.GetLong(part, "data_update_time");
				partVO.data_last_update_time = DictionaryUtil.GetLong(part, "data_last_update_time");
				foreach (Dictionary<string, object> chapter in BaseProxy.List(part, "chapter"))
				{
					// Main chapters pass their part number down, so every quest records which part
					// it belongs to.
					partVO.quests.Add(DeserializeChapter(chapter, partVO.part_no));
				}
				SVO.main_quests.Add(partVO);
			}

			SVO.event_chapters.Clear();
			foreach (Dictionary<string, object> eventChapter in BaseProxy.List(response, "event"))
			{
				EventChapterListVO eventVO = new EventChapterListVO();
				eventVO.event_type = DictionaryUtil.GetString(eventChapter, "event_type");
				eventVO.event_id = DictionaryUtil.GetString(eventChapter, "event_id");
				eventVO.from_time = DictionaryUtil.GetLong(eventChapter, "from_time");
				eventVO.to_time = DictionaryUtil.GetLong(eventChapter, "to_time");
				eventVO.webview_url = DictionaryUtil.GetString(eventChapter, "webview_url");
				eventVO.chapter_image_url = DictionaryUtil.GetString(eventChapter, "chapter_image_url");
				eventVO.bg_image_url = DictionaryUtil.GetString(eventChapter, "bg_image_url");
				List<string> helpImageUrls = DictionaryUtil.GetListString(eventChapter, "help_image_urls");
				// A missing help list stays null rather than becoming an empty array.
				eventVO.help_image_urls = helpImageUrls == null ? null : helpImageUrls.ToArray();
				eventVO.boss_image_url = DictionaryUtil.GetString(eventChapter, "boss_image_url");
				eventVO.data_update_time = DictionaryUtil.GetLong(eventChapter, "data_update_time");
				eventVO.chapter_data_last_update_time = DictionaryUtil.GetLong(eventChapter, "chapter_data_last_update_time");
				eventVO.bg_data_last_update_time = DictionaryUtil.GetLong(eventChapter, "bg_data_last_update_time");
				eventVO.help_data_last_update_time = DictionaryUtil.GetLong(eventChapter, "help_data_last_update_time");
				eventVO.boss_data_last_update_time = DictionaryUtil.GetLong(eventChapter, "boss_data_last_update_time");
				eventVO.total_event_point = DictionaryUtil.GetInt(eventChapter, "total_event_point");
				eventVO.actPointCampaignVO = DeserializeCampaign(eventChapter);
				eventVO.is_unlock_continual_battle_room_chapter = DictionaryUtil.GetBool(eventChapter, "is_unlock_continual_battle_room_chapter");
				foreach (Dictionary<string, object> chapter in BaseProxy.List(eventChapter, "chapter"))
				{
					// Event chapters get part number 0, then take the event type and id from the
					// enclosing event, overwriting any event_id the chapter itself carried.
					QuestListVO chapterVO = DeserializeChapter(chapter, 0);
					chapterVO.event_type = eventVO.event_type;
					chapterVO.event_id = eventVO.event_id;
					eventVO.chapter.Add(chapterVO);
				}
				eventVO.event_point_rewards = DeserializeEventPointRewards(BaseProxy.List(eventChapter, "event_point_reward"));
				eventVO.GetClientMaster();
				SVO.event_chapters.Add(eventVO);
			}

			// Runs only after both the main and event lists are rebuilt, passing the response's
			// top-level challengeable level and expiration sentence.
			if (a_callback != null)
			{
				a_callback(DictionaryUtil.GetInt(response, "challengeable_level"), DictionaryUtil.GetString(response, "sentence_for_expiration"));
			}
		}, a_error);
	}

	/// <summary>
	/// 連れていける助っ人をSVO.helper_listに入れる
	/// </summary>
	public static void Helper(Action a_callback, Action a_error)
	{
		Call(m_Helper, "QuestHelper", new Dictionary<string, object>(), (response) =>
		{
			// Cleared and refilled in place, so an empty helper array leaves the list empty.
			SVO.helper_list.Clear();
			foreach (Dictionary<string, object> helper in BaseProxy.List(response, "helper"))
			{
				HelperVO vo = new HelperVO();
				vo.helper_token = DictionaryUtil.GetString(helper, "helper_token");
				vo.relation = DictionaryUtil.GetInt(helper, "relation");
				vo.user_id = DictionaryUtil.GetLong(helper, "user_id");
				vo.user_name = DictionaryUtil.GetString(helper, "user_name");
				vo.user_profile = DictionaryUtil.GetString(helper, "user_profile");
				vo.user_base = DictionaryUtil.GetString(helper, "user_base");
				vo.last_login_dt = DictionaryUtil.GetLong(helper, "last_login_dt");
				vo.rank = DictionaryUtil.GetInt(helper, "rank");
				vo.award_id = DictionaryUtil.GetString(helper, "award_id");
				vo.favorite = MemberProxy.DeserializeFavorite(helper, true);
				SVO.helper_list.Add(vo);
			}
			if (a_callback != null) { a_callback(); }
		}, a_error);
	}

	//------------------------------------------------------------------------
	// 出撃と結果
	//------------------------------------------------------------------------
	/// <summary>
	/// SVO.battle_questに出撃する。答えはSVO.m_QuestStartResponseVOに入る。
	/// </summary>
	public static void QuestStart(bool a_use_exp_boost, string a_event_id, Action a_error)
	{
		// Quest, chapter and difficulty come from SVO.battle_quest, which must be set before this
		// call; a_event_id is sent as given.
		Dictionary<string, object> parameters = QuestParams(SVO.battle_quest, a_event_id);
		parameters.Add("use_exp_boost", a_use_exp_boost);
		// Without a selected party, party number 0 is sent. helper_token is added only when a
		// helper is chosen, so otherwise the key is absent from the request.
		parameters.Add("party_no", SVO.battle_party != null ? SVO.battle_party.party_no : 0);
		if (SVO.battle_helper != null) { parameters.Add("helper_token", SVO.battle_helper.helper_token); }
		// There is no success callback: callers read the result from SVO.m_QuestStartResponseVO,
		// and the user's quest key and exp boost are refreshed from the same response.
		Call(m_QuestStart, "QuestStart", parameters, (response) =>
		{
			SVO.m_QuestStartResponseVO = DeserializeQuestStart(response);
			SVO.user_data.quest_key = SVO.m_QuestStartResponseVO.quest_key;
			SVO.user_data.exp_boost = SVO.m_QuestStartResponseVO.exp_boost;
		}, a_error);
	}

	/// <summary>
	/// 体験クエストに出撃する
	/// </summary>
	public static void TrialQuestStart(QuestVO a_quest, string a_event_id, Action a_callback, Action a_error)
	{
		// Sends only the quest parameters, with no booster, party or helper, and leaves user data
		// untouched; it differs from QuestStart by running a_callback on success.
		Call(m_TrialQuestStart, "TrialQuestStart", QuestParams(a_quest, a_event_id), (response) =>
		{
			SVO.m_QuestStartResponseVO = DeserializeQuestStart(response);
			if (a_callback != null) { a_callback(); }
		}, a_error);
	}

	/// <summary>
	/// SVO.m_QuestRegisterBattleVOの戦闘結果を登録する。答えはSVO.m_QuestRegisterResponseVOに入る。
	/// </summary>
	public static void QuestRegister()
	{
		// Sends the quest_no of the last stored start response, or string.Empty when none was
		// stored, plus the battle figures from RegisterParams.
		Call(m_QuestRegister, "QuestResult", RegisterParams("quest_no", SVO.m_QuestStartResponseVO != null ? SVO.m_QuestStartResponseVO.quest_no : string.Empty), (response) =>
		{
			SVO.m_QuestRegisterResponseVO = DeserializeQuestRegister(response);
		});
	}

	/// <summary>
	/// 体験クエストの戦闘結果を登録する
	/// </summary>
	public static void TrialQuestRegister()
	{
		// Reads the same SVO.m_QuestStartResponseVO as QuestRegister, which TrialQuestStart also
		// writes, so the trial start has to come first.
		Call(m_TrialQuestRegister, "TrialQuestResult", RegisterParams("quest_no", SVO.m_QuestStartResponseVO != null ? SVO.m_QuestStartResponseVO.quest_no : string.Empty), (response) =>
		{
			SVO.m_QuestRegisterResponseVO = DeserializeQuestRegister(response);
		});
	}

	//------------------------------------------------------------------------
	// イベント
	//------------------------------------------------------------------------
	/// <summary>
	/// イベントポイント報酬を取り直して、そのイベントに入れる
	/// </summary>
	public static void EventRewardListCall(string a_event_id)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("event_id", a_event_id);
		Call(m_EventRewardListCall, "QuestEventRewardList", parameters, (response) =>
		{
			// Updates only an event already loaded by List; if List has not loaded this event id,
			// the response is dropped.
			EventChapterListVO eventVO = SVO.event_chapters.Find(x => x.event_id == a_event_id);
			if (eventVO == null) { return; }
			eventVO.total_event_point = DictionaryUtil.GetInt(response, "total_event_point");
			eventVO.event_point_rewards = DeserializeEventPointRewards(BaseProxy.List(response, "event_point_reward"));
		});
	}

	/// <summary>
	/// 連戦イベントの状態をSVO.continual_battle_roomに入れる
	/// </summary>
	public static void ContinuouslBattleStatus(string a_event_id)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("event_id", a_event_id);
		Call(m_ContinuousBattleStatus, "ContinuousBattleSortieHistory", parameters, (response) =>
		{
			// Replaces the whole room object. SetLockedAccessoryMark in QuestPartyGroupCtrl reads
			// this room to decide which characters get the locked-accessory mark.
			SVO.continual_battle_room = DeserializeContinualBattleRoom(a_event_id, response);
		});
	}

	/// <summary>
	/// 連戦イベントのチャプターをやり直す
	/// </summary>
	public static void ContinuouslBattleResetStatus(string a_event_id, string a_chapter_id)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("event_id", a_event_id);
		parameters.Add("chapter_id", a_chapter_id);
		Call(m_ContinuousBattleResetStatus, "ContinuousBattleResetStatus", parameters, (response) =>
		{
			// The reset answers with the same room shape as the status call, so it also replaces
			// SVO.continual_battle_room.
			SVO.continual_battle_room = DeserializeContinualBattleRoom(a_event_id, response);
		});
	}

	/// <summary>
	/// イベントの導入シナリオを読んだことを送る
	/// </summary>
	public static void ScenarioReadCall(string a_event_id, string a_scenario_id, Action a_callback, Action a_error)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("event_id", a_event_id);
		parameters.Add("scenario_id", a_scenario_id);
		Call(m_ScenarioReadCall, "QuestScenarioRead", parameters, (response) =>
		{
			// Nothing is read from the reply; only completion is reported.
			if (a_callback != null) { a_callback(); }
		}, a_error);
	}

	/// <summary>
	/// 図鑑で見られるシナリオクエストを部・イベントごとにa_callbackに渡す
	/// </summary>
	public static void ArchiveCleardScenarioQuestListCall(Action<List<ArchivePartVO>, List<ArchiveEventVO>> a_callback)
	{
		// Unlike List, nothing is stored in SVO; the parsed parts and events go only to the
		// callback.
		Call(m_ArchiveCleardScenarioQuestListProxy, "CleardScenarioQuestList", new Dictionary<string, object>(), (response) =>
		{
			List<ArchivePartVO> parts = new List<ArchivePartVO>();
			foreach (Dictionary<string, object> part in BaseProxy.List(response, "main"))
			{
				ArchivePartVO partVO = new ArchivePartVO();
				partVO.part_no = DictionaryUtil.GetInt(part, "part_no");
				partVO.part_image_url = DictionaryUtil.GetString(part, "part_image_url");
				partVO.chapter_list = DeserializeArchiveChapters(BaseProxy.List(part, "chapter"));
				parts.Add(partVO);
			}
			List<ArchiveEventVO> events = new List<ArchiveEventVO>();
			foreach (Dictionary<string, object> eventChapter in BaseProxy.List(response, "event"))
			{
				ArchiveEventVO eventVO = new ArchiveEventVO();
				eventVO.event_id = DictionaryUtil.GetString(eventChapter, "event_id");
				eventVO.image_url = DictionaryUtil.GetString(eventChapter, "image_url");
				eventVO.chapter_list = DeserializeArchiveChapters(BaseProxy.List(eventChapter, "chapter"));
				events.Add(eventVO);
			}
			if (a_callback != null) { a_callback(parts, events); }
		});
	}

	//------------------------------------------------------------------------
	// クエスト画面の位置(端末に保存)
	//------------------------------------------------------------------------
	/// <summary>
	/// 位置を"カテゴリ;部;チャプター;難易度"で保存する
	/// </summary>
	public static void SaveQuestPageHierarchy()
	{
		// For example, category 1, part 2, chapter 3 and difficulty 4 are stored as "1;2;3;4".
		// PlayerPrefs.Save writes them out at once.
		PlayerPrefs.SetString(HIERARCHY_KEY, SVO.m_SelectChapterCategoryId + ";" + SVO.m_SelectQuestPartNo + ";" + SVO.m_SelectChapterNo + ";" + SVO.m_QuestDifficulty);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 保存した位置を読む(保存が無ければ最初の位置)
	/// </summary>
	public static void LoadQuestPageHierarchy()
	{
		string[] stored = PlayerPrefs.GetString(HIERARCHY_KEY, string.Empty).Split(';');
		// Only a stored value that splits into exactly four fields counts as saved. Anything else,
		// including nothing saved, resets category, part and chapter to 0 and difficulty to
		// QUEST_DIFFICULTY_NONE.
		bool saved = stored.Length == 4;
		SVO.m_SelectChapterCategoryId = saved ? int.Parse(stored[0]) : 0;
		SVO.m_SelectQuestPartNo = saved ? int.Parse(stored[1]) : 0;
		SVO.m_SelectChapterNo = saved ? int.Parse(stored[2]) : 0;
		SVO.m_QuestDifficulty = saved ? int.Parse(stored[3]) : OutGameConst.QUEST_DIFFICULTY_NONE;
	}

	public static List<string> LoadQuestPageOpenEventIds()
	{
		return LoadIds(OPEN_EVENT_IDS_KEY);
	}

	public static void SaveQuestPageOpenEventIds(List<string> a_ids)
	{
		SaveIds(OPEN_EVENT_IDS_KEY, a_ids);
	}

	public static List<string> Load_ViewedEventIds()
	{
		return LoadIds(VIEWED_EVENT_IDS_KEY);
	}

	public static void Save_ViewedEventIds(List<string> a_ids)
	{
		SaveIds(VIEWED_EVENT_IDS_KEY, a_ids);
	}

	private static List<string> LoadIds(string a_key)
	{
		List<string> results = new List<string>();
		string stored = PlayerPrefs.GetString(a_key, string.Empty);
		// A missing or empty entry returns an empty list rather than a list holding one blank id.
		if (string.IsNullOrEmpty(stored)) { return results; }
		// For example, "a;b" loads as the two ids "a" and "b".
		results.AddRange(stored.Split(';'));
		return results;
	}

	private static void SaveIds(string a_key, List<string> a_ids)
	{
		// Ids are joined with ';', the separator LoadIds splits on. An empty list is saved as an
		// empty string, which LoadIds reads back as an empty list.
		PlayerPrefs.SetString(a_key, string.Join(";", a_ids.ToArray()));
		PlayerPrefs.Save();
	}

	//------------------------------------------------------------------------
	// 答えの読み出し
	//------------------------------------------------------------------------
	private static Dictionary<string, object> QuestParams(QuestVO a_quest, string a_event_id)
	{
		// Shared by the normal and trial starts. a_quest is dereferenced, so it must not be null.
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("chapter_id", a_quest.chapter_id);
		parameters.Add("quest_id", a_quest.quest_id);
		parameters.Add("difficulty", a_quest.difficulty);
		parameters.Add("event_id", a_event_id);
		return parameters;
	}

	/// <summary>
	/// 結果登録で送る、SVO.m_QuestRegisterBattleVOに戦闘が集めた値(クエスト番号はa_no_keyで送る)
	/// </summary>
	public static Dictionary<string, object> RegisterParams(string a_no_key, object a_no)
	{
		// SVO.m_QuestRegisterBattleVO must be filled by the battle before either register call.
		// The key name for the quest number is a parameter, and both callers here pass "quest_no".
		QuestRegisterBattleVO battle = SVO.m_QuestRegisterBattleVO;
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add(a_no_key, a_no);
		parameters.Add("result", battle.m_QuestResult);
		parameters.Add("continue", battle.m_QuestContinue);
		parameters.Add("mission_clear", battle.m_MissionClear);
		parameters.Add("enemy", battle.m_Enemy);
		parameters.Add("party", battle.m_Party);
		parameters.Add("mvp_chara_id", battle.m_MvpCharaId);
		parameters.Add("clear_time", battle.m_ClearTime);
		parameters.Add("clear_rank", battle.m_ClearRank);
		parameters.Add("max_combo", battle.m_MaxCombo);
		parameters.Add("total_damage_cnt", battle.m_TotalDamageCount);
		parameters.Add("use_switch_button_cnt", battle.m_UseSwitchButtonCount);
		parameters.Add("score", battle.m_Score);
		parameters.Add("reach_wave", battle.m_ReachWaveNum);
		parameters.Add("use_auto_mode", battle.m_IsUseAutoMode);
		parameters.Add("current_auto_mode", battle.m_CurrentAutoMode);
		parameters.Add("party_rest_hp", battle.m_PartyRestHP);
		parameters.Add("party_max_hp", battle.m_PartyMaxHP);
		parameters.Add("party_use_cnt", battle.m_PartyUseCount);
		parameters.Add("party_chara_form", battle.m_PartyCharaForm);
		List<string> dropTokens = new List<string>();
		// Only each drop's token is sent, in list order.
		foreach (DropVO drop in battle.m_Drop) { dropTokens.Add(drop.drop_token); }
		parameters.Add("drop_token", dropTokens);
		return parameters;
	}

	/// <summary>
	/// チャプター1つ。クエストは難易度ごとに、通常(quest)とフリー(free_quest)に分ける。
	/// </summary>
	private static QuestListVO DeserializeChapter(Dictionary<string, object> a_chapter, int a_part_no)
	{
		QuestListVO vo = new QuestListVO();
		vo.chapter_id = DictionaryUtil.GetString(a_chapter, "chapter_id");
		vo.chapter_type = DictionaryUtil.GetString(a_chapter, "chapter_type");
		vo.event_id = DictionaryUtil.GetString(a_chapter, "event_id");
		vo.chapter_no = DictionaryUtil.GetInt(a_chapter, "chapter_no");
		vo.flag = DictionaryUtil.GetString(a_chapter, "flag");
		vo.from_time = DictionaryUtil.GetLong(a_chapter, "from_time");
		vo.to_time = DictionaryUtil.GetLong(a_chapter, "to_time");
		vo.remain_quest = DictionaryUtil.GetInt(a_chapter, "remain_quest");
		vo.actPointCampaignVO = DeserializeCampaign(a_chapter);
		foreach (Dictionary<string, object> quest in BaseProxy.List(a_chapter, "quest"))
		{
			QuestVO questVO = DeserializeQuest(quest, vo.chapter_id, vo.chapter_type, a_part_no);
			// Free-boss quests go to free_quest and all others to quest, each bucketed by
			// difficulty with the list created on first use. For example, quests with difficulty
			// 1, 1, 2 give key 1 with two quests and key 2 with one.
			Dictionary<int, List<QuestVO>> target = questVO.IsFreeBossQuest() ? vo.free_quest : vo.quest;
			if (!target.ContainsKey(questVO.difficulty))
			{
				target.Add(questVO.difficulty, new List<QuestVO>());
			}
			target[questVO.difficulty].Add(questVO);
		}
		vo.GetClientMaster();
		return vo;
	}

	/// <summary>
	/// 行動力キャンペーン(無ければnull)
	/// </summary>
	private static QuestCampaignVO DeserializeCampaign(Dictionary<string, object> a_dictionary)
	{
		Dictionary<string, object> campaign = DictionaryUtil.GetDictionary(a_dictionary, "act_point_campaign");
		return campaign == null ? null : new QuestCampaignVO(campaign);
	}

	private static QuestVO DeserializeQuest(Dictionary<string, object> a_quest, string a_chapter_id, string a_chapter_type, int a_part_no)
	{
		QuestVO vo = new QuestVO();
		vo.chapter_id = a_chapter_id;
		vo.chapter_type = a_chapter_type;
		vo.part_no = a_part_no;
		vo.quest_id = DictionaryUtil.GetString(a_quest, "quest_id");
		string questType = DictionaryUtil.GetString(a_quest, "quest_type");
		// A missing or empty quest_type falls back to QUEST_TYPE_NORMAL.
		vo.quest_type = string.IsNullOrEmpty(questType) ? QuestVO.QUEST_TYPE_NORMAL : questType;
		vo.difficulty = DictionaryUtil.GetInt(a_quest, "difficulty");
		vo.rarity = DictionaryUtil.GetInt(a_quest, "rarity");
		vo.flag = DictionaryUtil.GetString(a_quest, "flag");
		vo.clear_cnt = DictionaryUtil.GetInt(a_quest, "clear_cnt");
		vo.cost = DictionaryUtil.GetInt(a_quest, "cost");
		vo.campaign_cost = DictionaryUtil.GetInt(a_quest, "campaign_cost");
		vo.consume_item_id = DictionaryUtil.GetString(a_quest, "consume_item_id");
		vo.consume_item_cnt = DictionaryUtil.GetInt(a_quest, "consume_item_cnt");
		vo.ContinueLimitNum = DictionaryUtil.GetInt(a_quest, "continue_limit");
		vo.UnlimitedContinue = DictionaryUtil.GetBool(a_quest, "unlimited_continue");
		vo.FriendAppearMap = DictionaryUtil.GetInt(a_quest, "friend_appear_map");
		// mission_clear is optional. When it is a list, each element is converted to bool in
		// order, so entry i of vo.mission_clear is the state of mission i.
		System.Collections.IList missions = a_quest.ContainsKey("mission_clear") ? a_quest["mission_clear"] as System.Collections.IList : null;
		if (missions != null)
		{
			foreach (object mission in missions) { vo.mission_clear.Add(Convert.ToBoolean(mission)); }
		}
		vo.m_RewardList = ItemBoxProxy.DeserializeRewardList(DictionaryUtil.GetListDictionary(a_quest, "reward"));
		// 初回クリア報酬がなければ null (QuestInfoDialogCtrl が「なし」と読む)
		List<RewardBase> firstClear = ItemBoxProxy.DeserializeRewardList(DictionaryUtil.GetListDictionary(a_quest, "first_clear_reward"));
		vo.m_FirstClearList = firstClear.Count > 0 ? firstClear : null;
		vo.GetClientMaster();
		return vo;
	}

	private static List<ScenarioEventPointRewardVO> DeserializeEventPointRewards(List<Dictionary<string, object>> a_rewards)
	{
		List<ScenarioEventPointRewardVO> result = new List<ScenarioEventPointRewardVO>();
		foreach (Dictionary<string, object> reward in a_rewards)
		{
			ScenarioEventPointRewardVO vo = new ScenarioEventPointRewardVO();
			vo.event_point = DictionaryUtil.GetLong(reward, "event_point");
			vo.received = DictionaryUtil.GetBool(reward, "received");
			vo.reward = ItemBoxProxy.DeserializeRewardList(DictionaryUtil.GetListDictionary(reward, "reward"));
			result.Add(vo);
		}
		return result;
	}

	private static List<ArchiveChapterVO> DeserializeArchiveChapters(List<Dictionary<string, object>> a_chapters)
	{
		List<ArchiveChapterVO> result = new List<ArchiveChapterVO>();
		foreach (Dictionary<string, object> chapter in a_chapters)
		{
			ArchiveChapterVO chapterVO = new ArchiveChapterVO();
			chapterVO.chapter_id = DictionaryUtil.GetString(chapter, "chapter_id");
			foreach (Dictionary<string, object> quest in BaseProxy.List(chapter, "quest"))
			{
				ArchiveQuestVO questVO = new ArchiveQuestVO();
				questVO.chapter_id = chapterVO.chapter_id;
				questVO.quest_id = DictionaryUtil.GetString(quest, "quest_id");
				questVO.is_cleared = DictionaryUtil.GetBool(quest, "cleared");
				chapterVO.quest_list.Add(questVO);
			}
			result.Add(chapterVO);
		}
		return result;
	}

	/// <summary>
	/// 出撃の答えの先読みドロップ
	/// </summary>
	public static List<DropVO> DeserializeDrops(Dictionary<string, object> a_response)
	{
		List<DropVO> drops = new List<DropVO>();
		foreach (Dictionary<string, object> drop in BaseProxy.List(a_response, "drop"))
		{
			// Each entry in the response's drop array becomes one DropVO, in the same order.
			drops.Add(new DropVO(
				(BoxRarity)DictionaryUtil.GetInt(drop, "box_rarity"),
				DictionaryUtil.GetString(drop, "drop_token"),
				DictionaryUtil.GetString(drop, "chest_id"),
				DictionaryUtil.GetString(drop, "reward_id"),
				DictionaryUtil.GetString(drop, "reward_type")));
		}
		return drops;
	}

	private static QuestStartResponseVO DeserializeQuestStart(Dictionary<string, object> a_response)
	{
		// Drops are parsed first and then passed in with the exp boost, quest key, quest number
		// and rarity.
		List<DropVO> drops = DeserializeDrops(a_response);
		return new QuestStartResponseVO(
			MemberProxy.DeserializeMandateVO(DictionaryUtil.GetDictionary(a_response, "exp_boost")),
			MemberProxy.DeserializeMandateVO(DictionaryUtil.GetDictionary(a_response, "quest_key")),
			DictionaryUtil.GetString(a_response, "quest_no"),
			DictionaryUtil.GetInt(a_response, "rarity"),
			drops);
	}

	/// <summary>
	/// 結果登録の答え(協力クエストも同じ)。ドロップが新しいかはSVO.m_IsNewRewardItemsにも並べる。
	/// </summary>
	public static QuestRegisterResponseVO DeserializeQuestRegister(Dictionary<string, object> a_response)
	{
		List<CharaGrowthPatternResponseVO> party = new List<CharaGrowthPatternResponseVO>();
		foreach (Dictionary<string, object> chara in BaseProxy.List(a_response, "party"))
		{
			party.Add(new CharaGrowthPatternResponseVO(
				DictionaryUtil.GetString(chara, "chara_id"),
				DictionaryUtil.GetString(chara, "chara_group_id"),
				DictionaryUtil.GetInt(chara, "level_before"),
				DictionaryUtil.GetInt(chara, "level_after"),
				DictionaryUtil.GetLong(chara, "exp"),
				DictionaryUtil.GetLong(chara, "exp_boost_effect"),
				DictionaryUtil.GetLong(chara, "exp_buff"),
				DictionaryUtil.GetLong(chara, "exp_buff_boost_effect"),
				DictionaryUtil.GetLong(chara, "exp_before"),
				DictionaryUtil.GetLong(chara, "exp_after"),
				DictionaryUtil.GetListLong(chara, "exp_table"),
				DictionaryUtil.GetInt(chara, "trust_level_before"),
				DictionaryUtil.GetInt(chara, "trust_level_after"),
				DictionaryUtil.GetLong(chara, "trust_exp_before"),
				DictionaryUtil.GetLong(chara, "trust_exp_after"),
				DictionaryUtil.GetListLong(chara, "trust_exp_table")));
		}
		List<RewardBase> drops = ItemBoxProxy.DeserializeRewardList(DictionaryUtil.GetListDictionary(a_response, "drop_reward"), true, true);
		// SVO.m_IsNewRewardItems mirrors the drops by index: entry i is the m_IsNew flag of drop
		// i.
		SVO.m_IsNewRewardItems = drops.ConvertAll(x => x.m_IsNew);
		// Parsing has a side effect beyond building the result: the whole response is handed to
		// SyncUserdataFromReward here.
		ItemBoxProxy.SyncUserdataFromReward(a_response);
		// A missing reward_order becomes an empty list; the other lists are passed on as
		// DictionaryUtil returns them.
		return new QuestRegisterResponseVO(
			a_fastest_clear_time_before: DictionaryUtil.GetLong(a_response, "fastest_clear_time_before"),
			a_fastest_clear_time_after: DictionaryUtil.GetLong(a_response, "fastest_clear_time_after"),
			a_highest_max_combo_before: DictionaryUtil.GetInt(a_response, "highest_max_combo_before"),
			a_highest_max_combo_after: DictionaryUtil.GetInt(a_response, "highest_max_combo_after"),
			a_highest_max_score_before: DictionaryUtil.GetLong(a_response, "highest_max_score_before"),
			a_highest_max_score_after: DictionaryUtil.GetLong(a_response, "highest_max_score_after"),
			a_helper_can_follow: DictionaryUtil.GetBool(a_response, "helper_can_follow"),
			a_reward_order: DictionaryUtil.GetListString(a_response, "reward_order") ?? new List<string>(),
			a_drop_reward: drops,
			a_drop_copper_coin: DictionaryUtil.GetLong(a_response, "drop_copper_coin"),
			a_drop_copper_coin_buff: DictionaryUtil.GetLong(a_response, "drop_copper_coin_buff"),
			a_first_clear: DictionaryUtil.GetBool(a_response, "first_clear"),
			a_first_clear_reward: ItemBoxProxy.DeserializeRewardList(DictionaryUtil.GetListDictionary(a_response, "first_clear_reward")),
			a_mission_reward: ItemBoxProxy.DeserializeRewardList(DictionaryUtil.GetListDictionary(a_response, "mission_reward")),
			a_event_mission_reward: ItemBoxProxy.DeserializeRewardList(DictionaryUtil.GetListDictionary(a_response, "event_mission_reward")),
			a_rank_before: DictionaryUtil.GetInt(a_response, "rank_before"),
			a_rank_after: DictionaryUtil.GetInt(a_response, "rank_after"),
			a_exp: DictionaryUtil.GetLong(a_response, "exp"),
			a_exp_before: DictionaryUtil.GetLong(a_response, "exp_before"),
			a_exp_after: DictionaryUtil.GetLong(a_response, "exp_after"),
			a_exp_table: DictionaryUtil.GetListLong(a_response, "exp_table"),
			a_max_party_cnt_before: DictionaryUtil.GetInt(a_response, "max_party_cnt_before"),
			a_max_party_cnt_after: DictionaryUtil.GetInt(a_response, "max_party_cnt_after"),
			a_max_salvage_cnt_before: DictionaryUtil.GetInt(a_response, "max_salvage_cnt_before"),
			a_max_salvage_cnt_after: DictionaryUtil.GetInt(a_response, "max_salvage_cnt_after"),
			a_event_point_before: DictionaryUtil.GetInt(a_response, "event_point_before"),
			a_event_point_after: DictionaryUtil.GetInt(a_response, "event_point_after"),
			a_general_event_point: DictionaryUtil.GetInt(a_response, "general_event_point"),
			a_special_effect_event_point: DictionaryUtil.GetInt(a_response, "special_effect_event_point"),
			a_add_round_cnt: DictionaryUtil.GetInt(a_response, "add_round_cnt"),
			a_curr_follow_cnt: DictionaryUtil.GetInt(a_response, "curr_follow_cnt"),
			a_max_follow_cnt: DictionaryUtil.GetInt(a_response, "max_follow_cnt"),
			a_exp_boost: MemberProxy.DeserializeMandateVO(DictionaryUtil.GetDictionary(a_response, "exp_boost")),
			a_quest_key: MemberProxy.DeserializeMandateVO(DictionaryUtil.GetDictionary(a_response, "quest_key")),
			a_event_key: MemberProxy.DeserializeMandateVO(DictionaryUtil.GetDictionary(a_response, "event_key")),
			a_chara_burnish: MemberProxy.DeserializeMandateVO(DictionaryUtil.GetDictionary(a_response, "chara_burnish")),
			a_next_quest_id: DictionaryUtil.GetString(a_response, "next_quest_id"),
			a_party: party,
			a_chara_story_open: DictionaryUtil.GetListDictionary(a_response, "chara_story_open"),
			a_challenge_ticket_before: DictionaryUtil.GetInt(a_response, "challenge_ticket_before"),
			a_challenge_ticket_after: DictionaryUtil.GetInt(a_response, "challenge_ticket_after"),
			a_consume_item: DictionaryUtil.GetDictionary(a_response, "consume_item"),
			a_locked_chara: DictionaryUtil.GetListString(a_response, "locked_chara"),
			a_locked_accessory: DictionaryUtil.GetListLong(a_response, "locked_accessory"));
	}

	private static ContinualBattleRoomVO DeserializeContinualBattleRoom(string a_event_id, Dictionary<string, object> a_response)
	{
		// A missing locked_accessory list becomes an empty list rather than null, and both party
		// maps are always non-null.
		return new ContinualBattleRoomVO(a_event_id,
			DictionaryUtil.GetListLong(a_response, "locked_accessory") ?? new List<long>(),
			DeserializeRoomParty(DictionaryUtil.GetDictionary(a_response, "last_party")),
			DeserializeRoomParty(DictionaryUtil.GetDictionary(a_response, "clear_party")));
	}

	/// <summary>
	/// { チャプターID: { 種別: [キャラグループID, ...] } }
	/// </summary>
	private static Dictionary<string, Dictionary<string, string[]>> DeserializeRoomParty(Dictionary<string, object> a_party)
	{
		Dictionary<string, Dictionary<string, string[]>> result = new Dictionary<string, Dictionary<string, string[]>>();
		// A missing party gives an empty map, a chapter without a kind dictionary maps to an empty
		// kind map, and a kind without a list maps to an empty array. For example, {"c1": {"k":
		// ["g1"]}} becomes c1 → k → ["g1"].
		if (a_party == null) { return result; }
		foreach (string chapter in a_party.Keys)
		{
			Dictionary<string, object> kinds = DictionaryUtil.GetDictionary(a_party, chapter);
			Dictionary<string, string[]> parties = new Dictionary<string, string[]>();
			if (kinds != null)
			{
				foreach (string kind in kinds.Keys)
				{
					parties.Add(kind, (DictionaryUtil.GetListString(kinds, kind) ?? new List<string>()).ToArray());
				}
			}
			result.Add(chapter, parties);
		}
		return result;
	}
}
