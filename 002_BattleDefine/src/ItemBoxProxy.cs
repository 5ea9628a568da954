/*
 * Static helpers that call item box APIs, parse reward answers and write the results into SVO.
 * Each API has its own BaseProxy, and both its success and error callbacks set
 * m_callback_task_finish. Only the success path copies data into SVO before calling the caller's
 * callback. SyncUserdataFromReward is shared by reward answers: it copies the post-reward currency
 * values and merges item_got into the owned items. The new-item ID list lives in PlayerPrefs as
 * one semicolon-joined string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// アイテムボックスのAPIと、報酬の答えを読む共通処理。
/// </summary>
public class ItemBoxProxy
{
	/// <summary>
	/// This is the PlayerPrefs key under which the joined new-item IDs are stored.
	/// </summary>
	private const string NEW_ITEM_IDS_KEY = "NewItemIds";

	//------------------------------------------------------------------------
	// アイテム一覧
	//------------------------------------------------------------------------
	public static BaseProxy m_List = new BaseProxy();

	/// <summary>
	/// 所持アイテムを取り直してSVO.item_listに入れる。成功時にa_callbackを呼ぶ。
	/// </summary>
	public static void List(Action a_callback = null)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		m_List.Call("ItemList", parameters,
			(Dictionary<string, object> response) =>
			{
				// The list is cleared only inside the success callback, so a failed call keeps the
				// old items.
				SVO.item_list.items.Clear();
				List<Dictionary<string, object>> items = BaseProxy.List(response, "item");
				for (int i = 0; i < items.Count; i++)
				{
					// List entries carry their count under "cnt", while reward entries use
					// "cnt_after". DeserializeItem is given the key to read.
					SVO.item_list.items.Add(DeserializeItem(items[i], "cnt"));
				}
				m_List.m_callback_task_finish = true;
				if (a_callback != null) { a_callback(); }
			},
			(Dictionary<string, object> response) =>
			{
				// On error only the finish flag is set, and the caller's callback is not called.
				m_List.m_callback_task_finish = true;
			});
	}

	//------------------------------------------------------------------------
	// クエストキー(スタミナ)回復
	//------------------------------------------------------------------------
	public static BaseProxy m_QuestKeyRecovery = new BaseProxy();

	/// <summary>
	/// 回復アイテムをa_num個使う。成功時はクエストキーとアイテム数を更新してa_success、失敗時はa_errorを呼ぶ。
	/// </summary>
	public static void QuestKeyRecovery(string a_item_id, int a_num, Action a_success, Action a_error)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("item_id", a_item_id);
		parameters.Add("num", a_num);
		m_QuestKeyRecovery.Call("ItemboxQuestkey", parameters,
			(Dictionary<string, object> response) =>
			{
				// The quest key is replaced as a whole from the answer, then the same answer is
				// read for currency and items, so the counts match the server after use.
				SVO.user_data.quest_key = MemberProxy.DeserializeMandateVO(DictionaryUtil.GetDictionary(response, "quest_key"));
				SyncUserdataFromReward(response);
				m_QuestKeyRecovery.m_callback_task_finish = true;
				if (a_success != null) { a_success(); }
			},
			(Dictionary<string, object> response) =>
			{
				m_QuestKeyRecovery.m_callback_task_finish = true;
				if (a_error != null) { a_error(); }
			});
	}

	//------------------------------------------------------------------------
	// 所持アイテム
	//------------------------------------------------------------------------
	/// <summary>
	/// 所持しているアイテム。持っていない時はnull。
	/// </summary>
	public static ItemVO GetItemVoInfo(string a_item_id)
	{
		return SVO.item_list.GetItemVoFromId(a_item_id);
	}

	/// <summary>
	/// 表示用のアイテム。個数を渡すとその個数、渡さなければ所持数(持っていなければ0)。
	/// </summary>
	public static ItemVO GetItemVo(item_mast_VO a_item_mast_VO, int a_cnt = -1)
	{
		ItemVO item = new ItemVO(a_item_mast_VO);
		if (a_cnt < 0)
		{
			ItemVO owned = GetItemVoInfo(a_item_mast_VO.item_id);
			// For example, a_cnt of -1 with 3 owned gives 3, and with none owned gives 0. An
			// explicit 5 is used as is.
			a_cnt = owned == null ? 0 : owned.cnt;
		}
		item.SetCount(a_cnt);
		return item;
	}

	public static bool IsSameItemIdInList(string a_item_id)
	{
		return GetItemVoInfo(a_item_id) != null;
	}

	/// <summary>
	/// 所持アイテムの数を受け取り後の数にする
	/// </summary>
	public static void AfterCountInList(string a_item_id, int a_cnt_after)
	{
		// Callers check IsSameItemIdInList first, as SyncUserdataFromReward does, because the
		// lookup result is used directly.
		GetItemVoInfo(a_item_id).SetCount(a_cnt_after);
	}

	/// <summary>
	/// 受け取ったアイテム1件(item_got)。数は受け取り後の数。
	/// </summary>
	public static ItemVO ListDeserializeItemPresentBox(Dictionary<string, object> a_item)
	{
		return DeserializeItem(a_item, "cnt_after");
	}

	private static ItemVO DeserializeItem(Dictionary<string, object> a_item, string a_cnt_key)
	{
		return new ItemVO(
			DictionaryUtil.GetString(a_item, "item_id"),
			DictionaryUtil.GetString(a_item, "item_type"),
			DictionaryUtil.GetInt(a_item, "param"),
			DictionaryUtil.GetLong(a_item, "validation_to_time"),
			DictionaryUtil.GetInt(a_item, a_cnt_key));
	}

	/// <summary>
	/// 答えの受け取り後の通貨(xxx_after)と受け取ったアイテムの数(item_got)をユーザー情報に写す
	/// </summary>
	public static void SyncUserdataFromReward(Dictionary<string, object> a_response)
	{
		if (a_response == null) { return; }
		// Each currency is copied only when its key is present, so an answer without it leaves the
		// value untouched. Copper is read as a long.
		if (a_response.ContainsKey("gold_coin_after")) { SVO.user_data.gold_coin = DictionaryUtil.GetInt(a_response, "gold_coin_after"); }
		if (a_response.ContainsKey("silver_coin_after")) { SVO.user_data.silver_coin = DictionaryUtil.GetInt(a_response, "silver_coin_after"); }
		if (a_response.ContainsKey("copper_coin_after")) { SVO.user_data.copper_coin = DictionaryUtil.GetLong(a_response, "copper_coin_after"); }

		List<Dictionary<string, object>> items = DictionaryUtil.GetListDictionary(a_response, "item_got");
		if (items == null) { return; }
		for (int i = 0; i < items.Count; i++)
		{
			ItemVO got = ListDeserializeItemPresentBox(items[i]);
			// An owned item gets the after-count set as its new total, so the count is replaced
			// rather than added to. Unknown items are appended.
			if (IsSameItemIdInList(got.item_id))
			{
				AfterCountInList(got.item_id, got.cnt);
			}
			else
			{
				SVO.item_list.items.Add(got);
			}
		}
	}

	//------------------------------------------------------------------------
	// 報酬
	//------------------------------------------------------------------------
	/// <summary>
	/// 報酬の一覧を読む。
	/// a_ReadBoxRarity: 宝箱の見た目(box_rarity)も読む。a_SetNew: 初めて手に入れたものに印を付ける。
	/// a_PresentOnly: プレゼントボックスに送られたものだけ。a_ExceptPresent: プレゼントボックスに送られたものを除く。
	/// </summary>
	public static List<RewardBase> DeserializeRewardList(List<Dictionary<string, object>> a_rewards, bool a_ReadBoxRarity = false, bool a_SetNew = false, bool a_PresentOnly = false, bool a_ExceptPresent = false)
	{
		List<RewardBase> result = new List<RewardBase>();
		if (a_rewards == null) { return result; }
		for (int i = 0; i < a_rewards.Count; i++)
		{
			bool present = DictionaryUtil.GetBool(a_rewards[i], "present");
			// With a_PresentOnly, only rewards flagged present pass. With a_ExceptPresent, only
			// unflagged ones pass. With both set, nothing passes; with neither, everything does.
			if ((a_PresentOnly && !present) || (a_ExceptPresent && present)) { continue; }

			// Each entry defaults to a count of 1 when it carries no count key.
			RewardBase reward = DeserializeReward(a_rewards[i], 1);
			if (a_ReadBoxRarity)
			{
				reward.box_rarity = DictionaryUtil.GetInt(a_rewards[i], "box_rarity");
			}
			reward.present = present;
			// a_SetNew is tested first, so IsFirstGot is called only when new marks are wanted.
			reward.m_IsNew = a_SetNew && IsFirstGot(reward);
			result.Add(reward);
		}
		return result;
	}

	/// <summary>
	/// 初めて手に入れたものか(キャラは答えのgot_method、装備とアイテムは入手済み報酬のリストに無いか)
	/// </summary>
	private static bool IsFirstGot(RewardBase a_reward)
	{
		switch (a_reward.m_RewardType)
		{
			// Characters take the flag from the answer, and accessories and items ask
			// LocalDataManager by reward ID. Every other kind is never new.
			case RewardType.CHARA:		return ((CharaRewardVO)a_reward).isNew;
			case RewardType.ACCESSORY:
			case RewardType.ITEM:		return !LocalDataManager.IsGotUserReward(a_reward.m_RewardId);
			default:					return false;
		}
	}

	/// <summary>
	/// 報酬1件を読む。種類ごとのVOを作る。数は答えにあればその数(cntか種類名のキー)、無ければa_count。
	/// </summary>
	public static RewardBase DeserializeReward(Dictionary<string, object> a_reward, int a_count)
	{
		string reward_type = DictionaryUtil.GetString(a_reward, "reward_type");
		int count = a_count;
		// Count precedence is "cnt" first, then a key equal to the type name, then a_count. For
		// example, type "x" with an entry "x": 500 and no "cnt" gives 500.
		if (a_reward.ContainsKey("cnt")) { count = DictionaryUtil.GetInt(a_reward, "cnt"); }
		else if (a_reward.ContainsKey(reward_type)) { count = DictionaryUtil.GetInt(a_reward, reward_type); }

		switch (reward_type)
		{
			case "chara":		return new CharaRewardVO(a_reward, count);
			case "accessory":	return new AccessoryRewardVO(a_reward, count);
			case "item":		return new ItemRewardVO(a_reward, count);
			// Awards are built without the count.
			case "award":		return new AwardRewardVO(a_reward);
			// An unknown type becomes a plain RewardBase, with the type name passed as both string
			// arguments.
			default:			return new RewardBase(reward_type, reward_type, count);
		}
	}

	//------------------------------------------------------------------------
	// 新着アイテム
	//------------------------------------------------------------------------
	/// <summary>
	/// 保存済みの新着アイテムIDを取り出す
	/// </summary>
	public static List<string> LoadNewItemIds()
	{
		List<string> results = new List<string>();
		string stored = PlayerPrefs.GetString(NEW_ITEM_IDS_KEY, string.Empty);
		// A missing or empty value gives an empty list rather than a list holding one empty ID.
		if (string.IsNullOrEmpty(stored)) { return results; }
		results.AddRange(stored.Split(';'));
		return results;
	}

	/// <summary>
	/// 新着アイテムIDを";"でつないで保存する
	/// </summary>
	public static void SaveNewItemIds(List<string> a_ids)
	{
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < a_ids.Count; i++)
		{
			// The separator goes only between entries. An empty list saves an empty string, which
			// loads back as an empty list.
			if (i != 0) { builder.Append(";"); }
			builder.Append(a_ids[i]);
		}
		PlayerPrefs.SetString(NEW_ITEM_IDS_KEY, builder.ToString());
		// Save writes the prefs to disk now rather than when the application quits.
		PlayerPrefs.Save();
	}
}
