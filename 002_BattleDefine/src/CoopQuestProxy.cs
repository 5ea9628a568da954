/*
 * Wraps the co-op quest server calls, each through its own static BaseProxy, and turns responses
 * into callbacks or shared SVO state. Room search and room creation send the same quest
 * parameters. Starting yields a coop quest number that is stored in SVO.m_QuestStartResponseVO and
 * later read by CoopQuestRegister, so a start must come before registration for the real number to
 * be sent. Results land in the same SVO field the solo flow uses.
 */
using System;
using System.Collections.Generic;
using static BaseProxy;

/// <summary>
/// 協力クエストのAPI(ルームの検索・作成、出撃、準備、オーナー交代、結果登録)。
/// </summary>
public class CoopQuestProxy
{
	/// <summary>
	/// Each endpoint has a separate static instance, so the calls do not share a BaseProxy.
	/// </summary>
	public static BaseProxy m_SearchRoomList = new BaseProxy();
	public static BaseProxy m_CreateRoom = new BaseProxy();
	public static BaseProxy m_CoopQuestStart = new BaseProxy();
	public static BaseProxy m_CoopQuestReady = new BaseProxy();
	public static BaseProxy m_CoopChangeOwner = new BaseProxy();
	public static BaseProxy m_CoopQuestRegister = new BaseProxy();

	/// <summary>
	/// Search and creation use the same five keys, so a room is looked for and made with identical
	/// quest values.
	/// </summary>
	private static Dictionary<string, object> RoomParams(QuestVO a_quest, string a_event_id, bool a_mutual_follow)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("chapter_id", a_quest.chapter_id);
		parameters.Add("quest_id", a_quest.quest_id);
		parameters.Add("difficulty", a_quest.difficulty);
		parameters.Add("event_id", a_event_id);
		parameters.Add("mutual_follow", a_mutual_follow);
		return parameters;
	}

	/// <summary>
	/// 入れるルームの名前の一覧をa_callbackに渡す(無ければ空)
	/// </summary>
	public static void SearchRoomList(QuestVO a_quest, string a_event_id, bool a_mutual_follow, Action<List<string>> a_callback)
	{
		// Call here is BaseProxy.Call, reached through the static import.
		Call(m_SearchRoomList, "CoopSearchRoomList", RoomParams(a_quest, a_event_id, a_mutual_follow), (response) =>
		{
			if (a_callback != null)
			{
				// A missing room_name list becomes an empty list, so the callback never receives
				// null.
				a_callback(DictionaryUtil.GetListString(response, "room_name") ?? new List<string>());
			}
		});
	}

	/// <summary>
	/// ルームを作り、その番号をa_callbackに渡す
	/// </summary>
	public static void CreateRoom(QuestVO a_quest, string a_event_id, bool a_mutual_follow, Action<long> a_callback)
	{
		Call(m_CreateRoom, "CoopCreateRoom", RoomParams(a_quest, a_event_id, a_mutual_follow), (response) =>
		{
			if (a_callback != null)
			{
				// A missing room_no arrives as 0.
				a_callback(DictionaryUtil.GetLong(response, "room_no"));
			}
		});
	}

	/// <summary>
	/// ルームで出撃し、クエスト番号をa_callbackに渡す。答えはSVO.m_QuestStartResponseVOにも入る。
	/// </summary>
	public static void CoopQuestStart(long a_room_no, Action<long> a_callback)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("room_no", a_room_no);
		Call(m_CoopQuestStart, "CoopQuestStart", parameters, (response) =>
		{
			long questNo = DictionaryUtil.GetLong(response, "coop_quest_no");
			// The response is stored before the callback runs, so the callback can already read
			// it.
			SVO.m_QuestStartResponseVO = new QuestStartResponseVO(questNo, QuestProxy.DeserializeDrops(response));
			if (a_callback != null) { a_callback(questNo); }
		});
	}

	/// <summary>
	/// 戦闘の準備ができたことを送る
	/// </summary>
	public static void CoopQuestReady(long a_coop_quest_no, Action a_callback, Action a_error)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("coop_quest_no", a_coop_quest_no);
		// Only this call forwards an error handler; the others pass a success handler only.
		Call(m_CoopQuestReady, "CoopQuestReady", parameters, (response) =>
		{
			if (a_callback != null) { a_callback(); }
		}, a_error);
	}

	/// <summary>
	/// ルームのオーナーが替わったことを送る
	/// </summary>
	public static void CoopChangeOwner(long a_room_no, long a_owner_user_id, Action a_callback)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("room_no", a_room_no);
		parameters.Add("owner_user_id", a_owner_user_id);
		Call(m_CoopChangeOwner, "CoopChangeOwner", parameters, (response) =>
		{
			if (a_callback != null) { a_callback(); }
		});
	}

	/// <summary>
	/// 協力クエストの戦闘結果を登録する。答えはソロと同じくSVO.m_QuestRegisterResponseVOに入る。
	/// </summary>
	public static void CoopQuestRegister()
	{
		// Without a start response, the number sent is 0.
		Dictionary<string, object> parameters = QuestProxy.RegisterParams("coop_quest_no", SVO.m_QuestStartResponseVO != null ? SVO.m_QuestStartResponseVO.coop_quest_no : 0L);
		Call(m_CoopQuestRegister, "CoopQuestResult", parameters, (response) =>
		{
			SVO.m_QuestRegisterResponseVO = QuestProxy.DeserializeQuestRegister(response);
		});
	}
}
