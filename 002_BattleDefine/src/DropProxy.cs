/*
 * Asks the server where a drop can be obtained and turns the reply into a DropLocationVO.
 * DropLocation sends the drop id through the shared m_DropLocation proxy. Its success handler
 * passes the reply to DeserializeDropLocationVO, which builds a quest list with duplicates removed
 * and a request list, gives the result to the caller, then marks the proxy's callback task
 * finished.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using System;

public class DropProxy
{
	/// <summary>
	/// Canned reply used when SVO.IsDummyProxy is set; its five quest entries share chapter, quest
	/// and difficulty, so they collapse to one quest, while all five request entries are kept.
	/// </summary>
	private const string DropLocation_DummyResponse = @"{""quest"":[{""chapter_id"":""a00001"",""quest_id"":""q00001"",""dificality"":1,""rarity"":1},{""chapter_id"":""a00001"",""quest_id"":""q00001"",""dificality"":1,""rarity"":1},{""chapter_id"":""a00001"",""quest_id"":""q00001"",""dificality"":1,""rarity"":1},{""chapter_id"":""a00001"",""quest_id"":""q00001"",""dificality"":1,""rarity"":1},{""chapter_id"":""a00001"",""quest_id"":""q00001"",""dificality"":1,""rarity"":1}],""request"":[{""request_type_id"":""rt00001"",""request_id"":""req00001""},{""request_type_id"":""rt00002"",""request_id"":""req00001""},{""request_type_id"":""rt00003"",""request_id"":""req00001""},{""request_type_id"":""rt00004"",""request_id"":""req00001""},{""request_type_id"":""rt00004"",""request_id"":""req00005""}]}";

	/// <summary>
	/// Shared by every DropLocation call; both handlers below set its m_callback_task_finish flag.
	/// </summary>
	public	static	BaseProxy	m_DropLocation = new BaseProxy();

	public static void DropLocation(string dropId, Action<DropLocationVO> callback)
	{
		Dictionary<string, object>	parameters = new Dictionary<string, object>();
		parameters.Add("drop_id", dropId);

		m_DropLocation.Call("DropList", parameters,
			(Dictionary<string, object> response) =>
			{
				// In dummy mode the server reply is discarded and the canned JSON is parsed
				// instead.
				if (SVO.IsDummyProxy)
				{
					response = Json.Deserialize(DropLocation_DummyResponse) as Dictionary<string, object>;
				}
				if (callback != null)
				{
					callback(DeserializeDropLocationVO(dropId, response));
				}
				m_DropLocation.m_callback_task_finish = true;
				return;
			},
			(Dictionary<string, object> response) =>
			{
				// On failure only the finish flag is set and the caller's callback is not invoked,
				// so the caller receives no result.
				m_DropLocation.m_callback_task_finish = true;
				return;
			}
		);
	}

	private static DropLocationVO DeserializeDropLocationVO(string dropId, Dictionary<string, object> response)
	{
		return new DropLocationVO(dropId, 
			DeserializeDropLocationListToQuestVO(DictionaryUtil.GetListDictionary(response, "quest")),
			DeserializeDropLocationListToRequestVO(DictionaryUtil.GetListDictionary(response, "request"))
			);
	}

	/// <summary>
	/// Keeps quests in first-seen order and drops any entry whose chapter_id, quest_id and
	/// dificality match an earlier one; rarity is not compared, so a later entry differing only in
	/// rarity is dropped.
	/// </summary>
	private static List<DropLocationListToQuestVO> DeserializeDropLocationListToQuestVO(List<Dictionary<string, object>> questList)
	{
		var results = new List<DropLocationListToQuestVO>();
		for (int i = 0; i < questList.Count; i++)
		{
			var result = new DropLocationListToQuestVO(DictionaryUtil.GetString(questList[i], "chapter_id"), 
				DictionaryUtil.GetString(questList[i], "quest_id"),
				DictionaryUtil.GetInt(questList[i], "dificality"),
				DictionaryUtil.GetInt(questList[i], "rarity")
				);

			// Exists check
			bool exists = false;
			for (int j = 0; j < results.Count; j++)
			{
				if (result.chapter_id == results[j].chapter_id
					&& result.quest_id == results[j].quest_id
					&& result.dificality == results[j].dificality)
				{
					exists = true;
					break;
				}
			}

			if (exists == false)
			{
				results.Add(result);
			}
		}

		return results;
	}

	/// <summary>
	/// Unlike quests, requests are copied one per entry with no duplicate check.
	/// </summary>
	private static List<DropLocationListToRequestVO> DeserializeDropLocationListToRequestVO(List<Dictionary<string, object>> requestList)
	{
		var results = new List<DropLocationListToRequestVO>();
		for (int i = 0; i < requestList.Count; i++)
		{
			var result = new DropLocationListToRequestVO(DictionaryUtil.GetString(requestList[i], "request_type_id"), 
				DictionaryUtil.GetString(requestList[i], "request_id"));
			results.Add(result);
		}
		return results;
	}

}
