/*
 * Fetches the player's award list and sets or clears the equipped award through three shared
 * BaseProxy instances. AwardList hands the parsed List<AwardVO> straight to the caller's callback.
 * AwardAttach and AwardRemove change SVO.user_data.award_id only once the server reports success,
 * and every path sets the proxy's m_callback_task_finish.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

public class AwardProxy
{
	private const string List_DummyResponse = "{\"award\":[{\"award_id\":\"w00001\",\"rarity\":0,\"category\":0,\"get_time\":1539236065000,\"is_set\":false}]}";

	public static BaseProxy m_List = new BaseProxy();
	public static void AwardList(Action<List<AwardVO>> success_callback)
	{
		var parameter = new Dictionary<string, object>();

		m_List.Call("AwardList", parameter, response =>
			{
				if (SVO.IsDummyProxy)
				{
					// The dummy JSON is used as is, with no "data" unwrapping, because its top
					// level already holds "award".
					response = Json.Deserialize(AwardProxy.List_DummyResponse) as Dictionary<string, object>;
				}

				// success_callback is invoked without a null check, so callers must pass one; it
				// runs before the finish flag is set.
				success_callback(AwardListDeserialize(response));

				m_List.m_callback_task_finish = true;
			}, 
			response =>
			{
				m_List.m_callback_task_finish = true;
			});
	}
	/// <summary>
	/// Builds a new list with one AwardVO per "award" entry, in server order, copying id, rarity,
	/// category, get_time and is_set.
	/// </summary>
	public static List<AwardVO> AwardListDeserialize(Dictionary<string, object> a_response)
	{
		var listData = DictionaryUtil.GetListDictionary(a_response, "award");
		List<AwardVO> res_list = new List<AwardVO>();
		for(var index = 0; index < listData.Count; index++)
		{
			var award_id = DictionaryUtil.GetString(listData[index], "award_id");
			var rarity = DictionaryUtil.GetInt(listData[index], "rarity");
			var category = DictionaryUtil.GetInt(listData[index], "category");
			var get_time = DictionaryUtil.GetLong(listData[index], "get_time");
			var is_set = DictionaryUtil.GetBool(listData[index], "is_set");
			var newAward = new AwardVO(award_id, rarity, category, get_time, is_set);
			res_list.Add(newAward);
		}
		return res_list;
	}
	public static void AwardAttach(string award_id)
	{
		var parameter = new Dictionary<string, object>();
		parameter.Add("award_id", award_id);

		m_Attach.Call("AwardAttach", parameter, 
			response =>
			{
				// The local award id changes only on success, so a failed attach leaves the
				// previous award in place.
				SVO.user_data.award_id = award_id;
				m_Attach.m_callback_task_finish = true;
			}, 
			response =>
			{
				m_Attach.m_callback_task_finish = true;
			});
	}
	public static BaseProxy m_Attach = new BaseProxy();
	public static void AwardRemove()
	{
		var parameter = new Dictionary<string, object>();

		m_Remove.Call("AwardRemove", parameter, 
			response =>
			{
				SVO.user_data.award_id = string.Empty;
				m_Remove.m_callback_task_finish = true;
			}, 
			response =>
			{
				m_Remove.m_callback_task_finish = true;
			});
	}
	public static BaseProxy m_Remove = new BaseProxy();
}
