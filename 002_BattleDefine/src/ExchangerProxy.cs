
/*
 * Drives the exchange shop: it loads the exchange master table, fetches the shop listing and runs
 * exchanges, storing the results in shared SVO lists. mfLoadAsync fills m_exchange_mast_VOs and
 * sets the flag that mfIsLoadFinish reports; Get_exchange_mast_VO reads that table, so the load
 * must finish first. List sends ExchangerList and Deserialize rebuilds the event and goods lists,
 * while Execute sends ExchangerExecute and applies item counts, rewards and the character flag.
 * Two PlayerPrefs helpers keep a list of exchanger item ids between sessions.
 */
using System.Collections.Generic;
using MiniJSON;
using System.Text;
using UnityEngine;
using System;

#region MakeData

public class ExchangerProxy
{
	private const string List_DummyResponse = "test";
	private const string Execute_DummyResponse = "";

	/// <summary>
	/// Reset to false when each load starts and set true only in the loader callback, so polling
	/// mfIsLoadFinish reflects the latest load.
	/// </summary>
	private static bool m_tIsLoadFinish = false;
	public static exchange_mast_VOs m_exchange_mast_VOs = null;
	/// <summary>
	/// List and Execute each use their own proxy, so each has its own finish flag.
	/// </summary>
	public static BaseProxy	m_ExchangerList = new BaseProxy();
	public static BaseProxy	m_ExchangerExecute = new BaseProxy();

	public static	void	mfLoadAsync()
	{
		m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<exchange_mast_VOs>("exchange_mast_VOs",(exchange_mast_VOs aValue) =>
		{
			m_exchange_mast_VOs = aValue;
			m_tIsLoadFinish = true;
		});
	}
	public static	bool	mfIsLoadFinish()
	{
		return	m_tIsLoadFinish;
	}
	public	static	void	Make()
	{
		if(m_exchange_mast_VOs == null)
		{
		}
	}

	public static void List()
	{
		Dictionary<string, object>	parameters = new Dictionary<string, object>();
		m_ExchangerList.Call("ExchangerList", parameters,
			(Dictionary<string, object> response) =>
			{
				if (SVO.IsDummyProxy)
				{
					response = Json.Deserialize(List_DummyResponse) as Dictionary<string, object>;
					response = DictionaryUtil.GetDictionary(response, "data");
				}

				// Deserialize
				Deserialize(response);

				m_ExchangerList.m_callback_task_finish = true;
				return;
			},
			(Dictionary<string, object> response) =>
			{
				// Failure only marks the task finished; the SVO lists keep their earlier contents.
				m_ExchangerList.m_callback_task_finish = true;
				return;
			}
		);
	}

	public static void Execute(string a_ExchangerID, int a_Num)
	{
		Dictionary<string, object>	parameters = new Dictionary<string, object>();
		parameters.Add("exchange_id", a_ExchangerID);
		parameters.Add("num", a_Num);
		m_ExchangerExecute.Call("ExchangerExecute", parameters,
			(Dictionary<string, object> response) =>
			{
				if (SVO.IsDummyProxy)
				{
					response = Json.Deserialize(Execute_DummyResponse) as Dictionary<string, object>;
					response = DictionaryUtil.GetDictionary(response, "item");
				}

				// アイテム
				{
					// Each returned item overwrites the local count with cnt_after, its total
					// after the exchange; ids not found in SVO.item_list are skipped.
					List<Dictionary<string, object>> itemArray = DictionaryUtil.GetListDictionary(response, "item");
					for (int i = 0; i < itemArray.Count; i++)
					{
						string itemId = DictionaryUtil.GetString(itemArray[i], "item_id");
						int numAfter = DictionaryUtil.GetInt(itemArray[i], "cnt_after");
						ItemVO itemVo = SVO.item_list.GetItemVoFromId(itemId);
						if (itemVo != null)
						{
							itemVo.cnt = numAfter;
						}
					}
				}

				// 交換での報酬内容
				{
					// Cleared first so the list holds only this exchange's rewards. reward_order
					// names the response keys that hold reward lists, and each list is appended in
					// that order: ["a","b"] adds a's rewards, then b's.
					SVO.m_ExchangeRewardList.Clear();
					List<string> reward_orderArray = DictionaryUtil.GetListString(response, "reward_order");
					for (int i = 0; i < reward_orderArray.Count; i++)
					{
						var rewardList = DictionaryUtil.GetListDictionary(response, reward_orderArray[i]);

						List<RewardBase> currentRewardList = ItemBoxProxy.DeserializeRewardList(rewardList);
						for (int j = 0; j < currentRewardList.Count; j++)
						{
							SVO.m_ExchangeRewardList.Add(currentRewardList[j]);
						}
					}
					// プレゼントBOXの報酬もListに追加
					PresentBoxProxy.AccessoryListDeserialize(response);
					PresentBoxProxy.CharaListDeserialize(response);
					PresentBoxProxy.ItemListDeserialize(response);
					PresentBoxProxy.CharaStoryListDeserialize(response);
				}

				// 再度Charaを取得するのか
				{
					// Sets SVO.m_CallCharaProxyList to false on the first CharaRewardVO in the
					// exchange list and stops looking; if there is none, the flag is left as it
					// was.
					var exchange = DictionaryUtil.GetListDictionary(response, "exchange");
					List<RewardBase> currentRewardList = ItemBoxProxy.DeserializeRewardList(exchange);
					for (int i = 0; i < currentRewardList.Count; i++)
					{
						CharaRewardVO charaRewardVO = currentRewardList[i] as CharaRewardVO;
						if (charaRewardVO != null)
						{
							// 生成してください
							SVO.m_CallCharaProxyList = false;
							break;
						}
					}
				}

				m_ExchangerExecute.m_callback_task_finish = true;
				return;
			},
			(Dictionary<string, object> response) =>
			{
				m_ExchangerExecute.m_callback_task_finish = true;
				return;
			}
		);
	}

	/// <summary>
	/// デシリアライズ
	/// </summary>
	private static void Deserialize(Dictionary<string, object> _response)
	{
		// A null response returns before the clears below, so the earlier event and goods lists
		// stay in place.
		if (_response == null) { return; }

		// イベント取得
		SVO.m_ExchangerEventList.Clear();
		List<Dictionary<string, object>>	events = DictionaryUtil.GetListDictionary(_response, "events");
		foreach(Dictionary<string, object> dictToEvent in events)
		{
			var	vo = new ExchangerEventVO(
				DictionaryUtil.GetString(dictToEvent, "event_achievement_control_id"),
				DictionaryUtil.GetString(dictToEvent, "image_url")
				);

			// 追加
			SVO.m_ExchangerEventList.Add(vo);
		}

		// 交換所で交換できるアイテム一覧
		SVO.m_ExchangerList.Clear();
		// Cleared and refilled from goods in reply order; the three time fields are read as long
		// values.
		List<Dictionary<string, object>>	list = DictionaryUtil.GetListDictionary(_response, "goods");
		foreach (Dictionary<string, object> dictToGood in list)
		{
			var vo = new ExchangerVO(
				DictionaryUtil.GetString(dictToGood, "exchange_id"),
				DictionaryUtil.GetString(dictToGood, "consume_item_info"),
				DictionaryUtil.GetString(dictToGood, "goods_info"),
				DictionaryUtil.GetString(dictToGood, "goods_type"),
				DictionaryUtil.GetInt(dictToGood, "term_times"),
				DictionaryUtil.GetInt(dictToGood, "stock_num_per_term"),
				DictionaryUtil.GetLong(dictToGood, "term_reset_time"),
				DictionaryUtil.GetLong(dictToGood, "validation_from_time"),
				DictionaryUtil.GetLong(dictToGood, "validation_to_time"),
				DictionaryUtil.GetString(dictToGood, "event_achievement_control_id")
				);

			// 追加
			SVO.m_ExchangerList.Add(vo);
		}
	}

	/// <summary>
	/// exchange_idからデータ取得
	/// </summary>
	public	static	exchange_mast_VO	Get_exchange_mast_VO ( string exchange_id )
	{
		Make();

		// Linear search that returns the first element with a matching id, or null if none
		// matches; m_exchange_mast_VOs must already be loaded.
		for ( int i = 0; i < m_exchange_mast_VOs.elements.Count; i++ )
		{
			if ( m_exchange_mast_VOs.elements[i].id == exchange_id )
			{
				return m_exchange_mast_VOs.elements[i];
			}
		}

		return null;
	}

	/// <summary>
	/// 保存済みのExchangerアイテムIdを取り出します。
	/// </summary>
	public static List<string> LoadNewItemIds()
	{
		List<string> results = new List<string>();

		string storedItemIds = PlayerPrefs.GetString("NewExchangerItemIds", string.Empty);
		// A missing or empty key gives an empty list, which is also what saving an empty list
		// produces.
		if (string.IsNullOrEmpty(storedItemIds) == true) { return results; }

		// 今開いてるアイテムIds一覧を挿入
		string[] storedItemArray = storedItemIds.Split(";"[0]);
		for (int i = 0; i < storedItemArray.Length; i++)
		{
			results.Add(storedItemArray[i]);
		}

		return results;
	}

	/// <summary>
	/// 現在開いているExchangerアイテムのIdを保存します。
	/// </summary>
	public static void SaveNewItemIds(List<string> newIds)
	{
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < newIds.Count; i++)
		{
			builder.Append(newIds[i]);
			// The separator goes only between ids, so there is no trailing ';' to produce an empty
			// id on load.
			if (i != (newIds.Count - 1)) { builder.Append(";"); }
		}

		PlayerPrefs.SetString("NewExchangerItemIds", builder.ToString());
		// Writes PlayerPrefs to disk immediately rather than waiting for the application to quit.
		PlayerPrefs.Save();
	}
}
#endregion
