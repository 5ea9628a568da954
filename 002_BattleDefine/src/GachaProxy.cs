/*
 * Wraps five gacha server endpoints: the gacha list, box contents, box reset, spin and history.
 * Each endpoint goes through its own static BaseProxy, which gets a parameter dictionary plus a
 * success and a failure delegate. When SVO.IsDummyProxy is set, each success delegate swaps the
 * response for a parsed embedded JSON constant, using its "data" object. The reset endpoint is the
 * exception: it keeps the whole parsed object. The decoded dictionaries become VO objects, which
 * are either stored on SVO or handed to a caller callback. Two PlayerPrefs helpers save and load a
 * colon-joined list of gacha IDs, separate from the network calls.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using System;
using System.Text;
using System.Linq;

// ガチャ
public class GachaProxy
{

#pragma warning disable 0414
	// GachaList
	private const string List_DummyResponse = "{\"status\":\"0\",\"time\":1460972519046,\"app_version\":{\"required\":\"1.0.0\",\"latest\":\"1.0.1\"},\"asset_version\":{\"file_list\":\"f6a2dd2035008d48247fdc0f7a4c379efa17383b\",\"master\":257},\"data\":{\"gacha_control\":[{\"moddt\":1499688706000,\"top_image_url\":\"www/assets/images/gacha/2017/p1721/p1721_BG2.png\",\"gacha_control_id\":\"p1721\",\"current_step_no\":1,\"detail_image_url\":\"\",\"is_end_last_step\":false,\"publish_todt\":1501502199000,\"banner_image_url\":\"www/assets/images/gacha/2017/p1721/p1721_Banner_S2.png\",\"term_times\":9,\"gacha_type\":\"normal\",\"max_time\":30,\"gacha\":[{\"step_type_value\":-1,\"step_no\":1,\"step_type\":\"Return\",\"count_n\":1,\"consume_item_info_n\":\"G:900;S:75\",\"discount_type\":\"normal\",\"image_id\":\"\"}],\"publish_fromdt\":1499687799000,\"current_step_reset_timing\":0},{\"moddt\":1500560732000,\"top_image_url\":\"\",\"gacha_control_id\":\"p1722\",\"detail_image_url\":\"\",\"is_end_last_step\":false,\"publish_todt\":1501511125000,\"banner_image_url\":\"\",\"term_times\":0,\"gacha_type\":\"normal\",\"max_time\":50,\"gacha\":[{\"step_type_value\":-1,\"step_no\":1,\"step_type\":\"Return\",\"count_n\":1,\"consume_item_info_n\":\"G:3000\",\"discount_type\":\"normal\",\"image_id\":\"\"}],\"publish_fromdt\":1498919125000,\"current_step_reset_timing\":0}]}}";
	// Boxチェック
	private const string BoxCheck_DummyResponse = "{\"status\":\"0\",\"time\":1485756358052,\"app_version\":{\"required\":\"1.0.0\",\"latest\":\"1.0.1\"},\"asset_version\":{\"file_list\":\"2ff0def13d97422a341b52e3f94ac1a8ee027097\",\"master\":882},\"data\":{\"item\":[{\"reward_type\":\"chara\",\"chara_id\":\"c00670\",\"include_cnt\":10,\"remain_cnt\":1},{\"reward_type\":\"chara\",\"chara_id\":\"c00090\",\"include_cnt\":20,\"remain_cnt\":10},{\"reward_type\":\"chara\",\"chara_id\":\"c00830\",\"include_cnt\":30,\"remain_cnt\":10},{\"reward_type\":\"chara\",\"chara_id\":\"c00910\",\"include_cnt\":2,\"remain_cnt\":0},{\"reward_type\":\"accessory\",\"accessory_id\":\"r20100201\",\"include_cnt\":50,\"remain_cnt\":5},{\"reward_type\":\"accessory\",\"accessory_id\":\"r30407001\",\"include_cnt\":30,\"remain_cnt\":1},{\"reward_type\":\"accessory\",\"accessory_id\":\"r10240153\",\"include_cnt\":20,\"remain_cnt\":0},{\"reward_type\":\"item\",\"item_info\":\"I:i00103:5\",\"include_cnt\":20,\"remain_cnt\":0},{\"reward_type\":\"item\",\"item_info\":\"I:i20001:1\",\"include_cnt\":5,\"remain_cnt\":5},{\"reward_type\":\"item\",\"item_info\":\"I:i20012:1\",\"include_cnt\":5,\"remain_cnt\":5},{\"reward_type\":\"item\",\"item_info\":\"I:i20043:1\",\"include_cnt\":5,\"remain_cnt\":5},{\"reward_type\":\"item\",\"item_info\":\"I:itm14011:5\",\"include_cnt\":15,\"remain_cnt\":5},{\"reward_type\":\"item\",\"item_info\":\"I:itm14025:1\",\"include_cnt\":5,\"remain_cnt\":3},{\"reward_type\":\"copper_coin\",\"item_info\":\"C:1000\",\"include_cnt\":15,\"remain_cnt\":7},{\"reward_type\":\"silver_coin\",\"item_info\":\"C:5000\",\"include_cnt\":5,\"remain_cnt\":0}],\"rarity\":[{\"reward_type\":\"accessory_rarity\",\"accessory_rarity\":10,\"include_cnt\":20,\"remain_cnt\":20},{\"reward_type\":\"accessory_rarity\",\"accessory_rarity\":20,\"include_cnt\":20,\"remain_cnt\":0}],\"gacha_control_id\":\"b1706\"}}";
	// GachaReset
	private const string BoxReset_DummyResponse = "test";
	// GachaSpin
	private const string GachaSpin_DummyResponse = "{\"status\":\"0\",\"time\":1499161964568,\"app_version\":{\"required\":\"1.0.0\",\"latest\":\"1.0.0\"},\"asset_version\":{\"file_list\":\"12949093dbe86649edf5778ceeb29fbe6ed66096\",\"master\":1657},\"data\":{\"chara_got\":[],\"max_equ_accessory_cnt\":50,\"max_skl_accessory_cnt_limit\":200,\"max_skl_accessory_cnt\":50,\"accessory_got\":[],\"chara_story_open\":[],\"copper_coin_before\":1685435,\"gold_coin_before\":10000,\"remain_cnt\":-222,\"curr_equ_accessory_cnt\":50,\"reward_order\":[\"gacha\"],\"item_got\":[],\"copper_coin_after\":1685435,\"silver_coin_before\":5028,\"curr_skl_accessory_cnt\":50,\"gold_coin_after\":10000,\"silver_coin_after\":5003,\"max_equ_accessory_cnt_limit\":200,\"gacha\":[{\"reward_type\":\"accessory\",\"accessory_id\":\"r10460110\",\"present\":true},{\"reward_type\":\"accessory\",\"accessory_id\":\"r30401001\",\"present\":true},{\"reward_type\":\"accessory\",\"accessory_id\":\"r30409002\",\"present\":true},{\"reward_type\":\"accessory\",\"accessory_id\":\"r30409002\",\"present\":true},{\"reward_type\":\"accessory\",\"accessory_id\":\"r10460103\",\"present\":true}],\"bonus\":[{\"reward_type\":\"accessory\",\"accessory_id\":\"r10250144\",\"present\":true},{\"reward_type\":\"accessory\",\"accessory_id\":\"r10330116\",\"present\":true},{\"reward_type\":\"item\",\"item_id\":\"itm14021\",\"item_type\":\"gift\",\"cnt\":1,\"present\":true},{\"reward_type\":\"copper_coin\",\"copper_coin\":\"100\",\"present\":false}]}}";
	// Gacha履歴
	private const string History_DummyResponse = "{\"status\":\"0\",\"time\":1460972519046,\"app_version\":{\"required\":\"1.0.0\",\"latest\":\"1.0.1\"},\"asset_version\":{\"file_list\":\"f6a2dd2035008d48247fdc0f7a4c379efa17383b\",\"master\":257},\"data\":{\"gacha_history\":[{\"regdt\":1459763608000,\"consume_item_info\":\"C:10\",\"gacha_name\":\"\",\"gacha_id\":\"c0001\",\"id\":6,\"gacha_group_id\":\"a0001\",\"prize_list\":[{\"prize_item_info\":\"A:r00001:1\",\"prize_id\":1,\"prize_item_name\":\"アイテム1\",\"seq\":1}]},{\"regdt\":1480521476000,\"consume_item_info\":\"C:0\",\"gacha_name\":\"\",\"gacha_id\":\"g0002\",\"id\":85,\"gacha_group_id\":\"b0001\",\"prize_list\":[{\"prize_item_info\":\"A:r00501:1\",\"prize_id\":5,\"prize_item_name\":\"アイテム1\",\"seq\":1},{\"prize_item_info\":\"A:r00058:1\",\"prize_id\":8,\"prize_item_name\":\"アイテム2\",\"seq\":2},{\"prize_item_info\":\"A:r00101:1\",\"prize_id\":1,\"prize_item_name\":\"アイテム3\",\"seq\":3}]}]}}";
#pragma warning restore 0414

	// プロキシ
	public static BaseProxy m_GachaList = new BaseProxy();
	/// <summary>
	/// One BaseProxy per endpoint, each with its own m_callback_task_finish flag. In the methods
	/// below, the success and failure delegates of every call set that flag.
	/// </summary>
	public static BaseProxy m_GachaBoxCheck = new BaseProxy();
	public static BaseProxy m_GachaBoxReset = new BaseProxy();
	public static BaseProxy m_GachaSpin = new BaseProxy();
	public static BaseProxy m_GachaHistory = new BaseProxy();


	// ガチャ一覧取得
	public static void GachaList(Dictionary<CurrencyType, int> a_default_consume)
	{
		// GachaList sends an empty parameter dictionary; the request is identified only by the
		// endpoint name passed to Call.
		Dictionary<string, object> parameter = new Dictionary<string, object>();
		m_GachaList.Call("GachaList", parameter, delegate (Dictionary<string, object> response1)
		{
			if (SVO.IsDummyProxy)
			{
				// The embedded list JSON is parsed and narrowed to its "data" object, so the
				// decoder sees the same shape as a live response.
				response1 = MiniJSON.Json.Deserialize(List_DummyResponse) as Dictionary<string, object>;
				response1 = DictionaryUtil.GetDictionary(response1, "data");
			}
			// The decoder replaces SVO.m_GachaList. a_default_consume is passed through unchanged
			// to every GachaVO it builds.
			GachaListDeserialize(response1, a_default_consume);
			m_GachaList.m_callback_task_finish = true;
		},
		delegate (Dictionary<string, object> response2)
		{
			// On failure only the finish flag is set, and SVO.m_GachaList keeps whatever it held
			// before.
			m_GachaList.m_callback_task_finish = true;
		});
	}

	// レスポンスのデコード
	private static void GachaListDeserialize(Dictionary<string, object> a_response, Dictionary<CurrencyType, int> a_default_consume)
	{
		List<GachaGroupVO> gachaGroupVoList = new List<GachaGroupVO>();
		// Each "gacha_control" entry describes one gacha group, and the loop below turns each kept
		// entry into one GachaGroupVO.
		List<Dictionary<string, object>> gachaControlList = DictionaryUtil.GetListDictionary(a_response, "gacha_control");

		for (int i = 0; i < gachaControlList.Count; i++)
		{
			Dictionary<string, object> l_gacha_group = gachaControlList[i];
			string l_gacha_type = DictionaryUtil.GetString(l_gacha_group, "gacha_type");

			bool l_is_end_last_step = DictionaryUtil.GetBool(l_gacha_group, "is_end_last_step");
			// Only groups of type "normal" are dropped for having ended their last step; other
			// types are kept regardless of is_end_last_step.
			if (l_gacha_type.Equals("normal"))
			{
				// 通常ガチャの最後のステップで終了している場合、もう利用できない為、対象外にする
				if (l_is_end_last_step)
				{
					continue;
				}
			}

			// Second exclusion rule, again for "normal" only. A group is skipped when it has a
			// positive max_time, no uses remain (max_time - term_times <= 0) and term_reset_time
			// <= 0. Example: max_time 30 with term_times 30 and reset time 0 is skipped. With
			// term_times 9 there are 21 uses left, so it is kept. A max_time of 0 never triggers
			// this rule.
			int l_max_time = DictionaryUtil.GetInt(l_gacha_group, "max_time");
			int l_term_times = DictionaryUtil.GetInt(l_gacha_group, "term_times");
			long l_term_reset_time = DictionaryUtil.GetLong(l_gacha_group, "term_reset_time");
			// リセット時刻が0の場合、上限に達していたら表示しない
			if (l_gacha_type.Equals("normal") && 0 < l_max_time && l_max_time - l_term_times <= 0 && l_term_reset_time <= 0)
			{
				// l_term_reset_time が0の場合、もう利用できないので、対象外にする
				continue;
			}
			// These three usage counts are always passed to the constructor as zero.
			long l_can_use_times = 0L;
			long l_can_use_free_times = 0L;
			long l_can_use_pickup_times = 0L;
			string l_gacha_control_id = DictionaryUtil.GetString(l_gacha_group, "gacha_control_id");
			// Each element of the group's "gacha" list becomes a GachaVO that carries the group's
			// gacha_control_id and the same default consume map.
			GachaGroupVO l_gacha_group_vo = new GachaGroupVO(
				l_gacha_control_id,
				l_gacha_type,
				l_max_time,
				l_term_times,
				l_term_reset_time,
				DictionaryUtil.GetLong(l_gacha_group, "publish_fromdt"),
				DictionaryUtil.GetLong(l_gacha_group, "publish_todt"),
				DictionaryUtil.GetInt(l_gacha_group, "current_step_no"),
				DictionaryUtil.GetLong(l_gacha_group, "current_step_reset_timing"),
				DictionaryUtil.GetInt(l_gacha_group, "current_reset_box_count"),
				DictionaryUtil.GetBool(l_gacha_group, "can_reset_box"),
				DictionaryUtil.GetString(l_gacha_group, "banner_image_url"),
				DictionaryUtil.GetString(l_gacha_group, "top_image_url"),
				DictionaryUtil.GetString(l_gacha_group, "detail_image_url"),
				DictionaryUtil.GetLong(l_gacha_group, "moddt"),
				l_can_use_times,
				l_can_use_free_times,
				l_can_use_pickup_times,
				DictionaryUtil.GetListDictionary(l_gacha_group, "gacha").Map(l_gacha => new GachaVO(DictionaryUtil.GetString(l_gacha_group, "gacha_control_id"), l_gacha, a_default_consume)).ToList()
			);
			gachaGroupVoList.Add(l_gacha_group_vo);
		}
		// The stored list holds only groups that passed both filters, so it is empty when every
		// group is filtered out.
		SVO.m_GachaList = gachaGroupVoList;
	}

	// 獲得報酬プレビュー取得
	public static void GachaBoxCheck(string a_gacha_control_id, System.Action<GachaBoxResponseVO> callback)
	{
		Dictionary<string, object> parameter = new Dictionary<string, object>();
		// The gacha_control_id is the only parameter, selecting which box to inspect.
		parameter.Add("gacha_control_id", a_gacha_control_id);
		m_GachaBoxCheck.Call("GachaBoxCheck", parameter, delegate (Dictionary<string, object> response1)
		{
			if (SVO.IsDummyProxy)
			{
				response1 = MiniJSON.Json.Deserialize(BoxCheck_DummyResponse) as Dictionary<string, object>;
				response1 = DictionaryUtil.GetDictionary(response1, "data");
			}

			// Both the "item" and "rarity" lists go through the same decoder, and the final
			// constructor argument is always false here.
			GachaBoxResponseVO result = new GachaBoxResponseVO(
				DictionaryUtil.GetString(response1, "gacha_control_id"),
				GachaBoxItemListDeserialize(DictionaryUtil.GetListDictionary(response1, "item")),
				GachaBoxItemListDeserialize(DictionaryUtil.GetListDictionary(response1, "rarity")),
				false
			);
			// The caller's callback runs before the finish flag is set. On failure it is never
			// invoked, so callers get no result at all in that case.
			callback.Invoke(result);

			m_GachaBoxCheck.m_callback_task_finish = true;
		},
		delegate (Dictionary<string, object> response2)
		{
			m_GachaBoxCheck.m_callback_task_finish = true;
		});
	}

	// 報酬BOXリセット
	public static void GachaBoxReset(string a_gacha_control_id)
	{
		Dictionary<string, object> parameter = new Dictionary<string, object>();
		parameter.Add("gacha_control_id", a_gacha_control_id);
		// The success delegate does not read the response; it only marks the call finished.
		m_GachaBoxReset.Call("GachaBoxReset", parameter, delegate (Dictionary<string, object> response1)
		{
			if (SVO.IsDummyProxy)
			{
				response1 = MiniJSON.Json.Deserialize(BoxReset_DummyResponse) as Dictionary<string, object>;
			}

			m_GachaBoxReset.m_callback_task_finish = true;
		},
		delegate (Dictionary<string, object> response2)
		{
			m_GachaBoxReset.m_callback_task_finish = true;
		});
	}

	// レスポンスのデコード ※ガチャBoxチェック用
	private static List<GachaBoxItemVO> GachaBoxItemListDeserialize(List<Dictionary<string, object>> a_BoxResponseList)
	{
		List<GachaBoxItemVO> l_result = new List<GachaBoxItemVO>();

		// A missing list is logged and an empty list returned, so GachaBoxResponseVO receives an
		// empty list rather than null.
		if (null == a_BoxResponseList)
		{
			new BaseDebug().LogError("BoxResponseListが空です (GachaProxy)");
			return l_result;
		}

		foreach (var l_response in a_BoxResponseList)
		{
			// Every key is read for every entry whatever its reward_type. A key the entry lacks,
			// such as chara_id on an accessory entry or accessory_rarity on an item entry, gets
			// DictionaryUtil's default.
			GachaBoxItemVO l_box_data = new GachaBoxItemVO(
				DictionaryUtil.GetString(l_response, "reward_type"),
				DictionaryUtil.GetInt(l_response, "include_cnt"),
				DictionaryUtil.GetInt(l_response, "remain_cnt"),
				DictionaryUtil.GetString(l_response, "chara_id"),
				DictionaryUtil.GetString(l_response, "accessory_id"),
				DictionaryUtil.GetString(l_response, "item_info"),
				DictionaryUtil.GetInt(l_response, "accessory_rarity")
			);
			l_result.Add(l_box_data);
		}

		return l_result;
	}


	// ガチャ実行
	public static void GachaSpin(GachaSpinStruct a_GachaSpinStruct, System.Action<GachaResultResponseVO> a_CallBack)
	{
		Dictionary<string, object> parameter = new Dictionary<string, object>();
		// Seven struct fields are sent. item_id is not sent; it is only used locally after the
		// response arrives.
		parameter.Add("gacha_control_id", a_GachaSpinStruct.gacha_control_id);
		parameter.Add("step_no", a_GachaSpinStruct.step_no);
		parameter.Add("times", a_GachaSpinStruct.times);
		parameter.Add("currency", a_GachaSpinStruct.currency);
		parameter.Add("is_one_spin", a_GachaSpinStruct.is_one_spin);
		parameter.Add("is_discount", a_GachaSpinStruct.is_discount);
		parameter.Add("is_fixed", a_GachaSpinStruct.is_fixed);

		m_GachaSpin.Call("GachaSpin", parameter, delegate (Dictionary<string, object> response1)
		{
			if (SVO.IsDummyProxy)
			{
				response1 = MiniJSON.Json.Deserialize(GachaSpin_DummyResponse) as Dictionary<string, object>;
				response1 = DictionaryUtil.GetDictionary(response1, "data");
			}

			// Unlike the other endpoints, the finish flag is set first, before the shared-state
			// updates and the caller callback below run.
			m_GachaSpin.m_callback_task_finish = true;

			// 所持アクセサリー、報酬系、ユーザーパラメータ、アイテムの情報を受け取っておく
			PresentBoxProxy.AccessoryListDeserialize(response1);
			// These calls update shared client state from the same response before the result VO
			// is built. The caller's callback therefore sees state that already includes this
			// spin's rewards.
			PresentBoxProxy.CharaListDeserialize(response1);
			PresentBoxProxy.ItemListDeserialize(response1);
			PresentBoxProxy.CharaStoryListDeserialize(response1);
			ItemBoxProxy.SyncUserdataFromReward(response1);

			// itemが存在したら所持数を更新する
			if (!a_GachaSpinStruct.item_id.IsNullOrNullStringOrEmpty())
			{
				// Only a spin paid with an item reads the "item" object. A missing object is
				// logged and the local count is left as it was.
				var item = DictionaryUtil.GetDictionary(response1, "item");
				if (item == null)
				{
					new BaseDebug().LogErrorFormat("レスポンスにitemがありません, gachaId:{0}, itemId:{1}", a_GachaSpinStruct.gacha_control_id, a_GachaSpinStruct.item_id);
				}
				else
				{
					// cnt_after is the server's count after the spin, and it overwrites the local
					// item count rather than being subtracted from it.
					int cnt = DictionaryUtil.GetInt(item, "cnt_after");
					SVO.item_list.GetItemVoFromId(a_GachaSpinStruct.item_id).SetCount(cnt);
				}
			}

			GachaResultResponseVO responseVO = GachaResultResponseDeserialize(response1);
			// Any character among the gacha results clears SVO.m_CallCharaProxyList. Further
			// matches set it to false again, with no extra effect.
			for (int i = 0; i < responseVO.gacha.Count; i++)
			{
				if (responseVO.gacha[i] as CharaRewardVO != null)
				{
					SVO.m_CallCharaProxyList = false;
				}
			}
			// The callback is invoked only on success; the failure delegate just sets the flag.
			a_CallBack.Invoke(responseVO);
		},
		delegate (Dictionary<string, object> response2)
		{
			m_GachaSpin.m_callback_task_finish = true;
		});
	}


	// レスポンスのデコード ※ガチャ実行用
	private static GachaResultResponseVO GachaResultResponseDeserialize(Dictionary<string, object> a_response)
	{
		// "gacha" holds the pulled rewards and "bonus" the extra rewards. Both are decoded with
		// the same flags, so bonus rewards are also marked as new.
		var gachaResponseList = DictionaryUtil.GetListDictionary(a_response, "gacha");
		var bonusResponseList = DictionaryUtil.GetListDictionary(a_response, "bonus");

		// Currency before and after and the accessory counts and limits are copied as plain ints
		// from the top level of the response.
		var resultVO = new GachaResultResponseVO(
			DictionaryUtil.GetListString(a_response, "reward_order"),
			ItemBoxProxy.DeserializeRewardList(gachaResponseList, false, true), // ガチャ結果は「NEW!」を表示するため、NEWフラグをtrueにする ※PresentRewardVO用
			ItemBoxProxy.DeserializeRewardList(bonusResponseList, false, true),
			new RewardApplicationResponseVO(a_response),
			DictionaryUtil.GetString(a_response, "currency"),
			DictionaryUtil.GetInt(a_response, "currency_before"),
			DictionaryUtil.GetInt(a_response, "currency_after"),
			DictionaryUtil.GetInt(a_response, "curr_skl_accessory_cnt"),
			DictionaryUtil.GetInt(a_response, "max_skl_accessory_cnt"),
			DictionaryUtil.GetInt(a_response, "max_skl_accessory_cnt_limit"),
			DictionaryUtil.GetInt(a_response, "curr_equ_accessory_cnt"),
			DictionaryUtil.GetInt(a_response, "max_equ_accessory_cnt"),
			DictionaryUtil.GetInt(a_response, "max_equ_accessory_cnt_limit")
		);
		return resultVO;
	}

	// ガチャ履歴取得
	public static void GachaHistory(int pageIndex, System.Action<int, List<GachaHistoryVO>> callback)
	{
		Dictionary<string, object> parameter = new Dictionary<string, object>();
		// The page index is sent as-is; the server returns one page of history plus the total
		// count.
		parameter.Add("page", pageIndex);

		m_GachaHistory.Call("GachaHistory", parameter, delegate (Dictionary<string, object> response1)
		{
			if (SVO.IsDummyProxy)
			{
				response1 = MiniJSON.Json.Deserialize(History_DummyResponse) as Dictionary<string, object>;
				response1 = DictionaryUtil.GetDictionary(response1, "data");
			}

			// total_count is passed to the callback together with the decoded page, so the caller
			// can work out paging.
			int totalCount = DictionaryUtil.GetInt(response1, "total_count");
			// The callback runs before the finish flag is set.
			callback(totalCount, GachaHistoryDeserialize(response1));
			m_GachaHistory.m_callback_task_finish = true;
		},
		delegate (Dictionary<string, object> response2)
		{
			m_GachaHistory.m_callback_task_finish = true;
		});
	}

	/// <summary>
	/// Builds one GachaHistoryVO per "gacha_history" entry, in list order. Each entry's
	/// "prize_list" is turned into GachaHistoryPrizeVO objects. Fields an entry lacks come back as
	/// DictionaryUtil defaults.
	/// </summary>
	static private List<GachaHistoryVO> GachaHistoryDeserialize(Dictionary<string, object> a_response)
	{
		List<GachaHistoryVO> l_gachahistorylist = new List<GachaHistoryVO>();
		List<Dictionary<string, object>> l_gachahistorylist__dic = DictionaryUtil.GetListDictionary(a_response, "gacha_history");

		for (int i = 0; i < l_gachahistorylist__dic.Count; i++)
		{
			Dictionary<string, object> l_gachahistory__dic = l_gachahistorylist__dic[i];
			GachaHistoryVO l_gachahistory = new GachaHistoryVO(
				DictionaryUtil.GetLong(l_gachahistory__dic, "regdt"),
				DictionaryUtil.GetString(l_gachahistory__dic, "consume_item_info"),
				DictionaryUtil.GetString(l_gachahistory__dic, "gacha_name"),
				DictionaryUtil.GetString(l_gachahistory__dic, "gacha_id"),
				DictionaryUtil.GetLong(l_gachahistory__dic, "id"),
				DictionaryUtil.GetString(l_gachahistory__dic, "gacha_control_id"),
				DictionaryUtil.GetUInt(l_gachahistory__dic, "step_no"),
				DictionaryUtil.GetString(l_gachahistory__dic, "gacha_weight_id_1"),
				DictionaryUtil.GetString(l_gachahistory__dic, "gacha_weight_id_n"),
				DictionaryUtil.GetInt(l_gachahistory__dic, "gacha_times"),
				DictionaryUtil.GetListDictionary(l_gachahistory__dic, "prize_list")
					.Map(l_prizeVO => new GachaHistoryPrizeVO(l_prizeVO)).ToList()
			);

			l_gachahistorylist.Add(l_gachahistory);
		}

		return l_gachahistorylist;
	}

	/// <summary>
	/// 閲覧済みのヘルプが表示必要なガチャIDリストを取得する
	/// </summary>
	public static List<string> LoadViewedHelpGacha(string loadKey)
	{
		var result = new List<string>();

		// A missing key yields the empty default, which returns an empty list. An empty list saved
		// by SaveViewedHelpGachaIds also loads back as empty.
		var loadText = PlayerPrefs.GetString(loadKey, string.Empty);
		if (string.IsNullOrEmpty(loadText))
		{
			return result;
		}

		// IDs are split on ':', the same separator the save method writes. Example: "g1:g2" loads
		// as ["g1", "g2"]. An ID containing ':' would come back as two entries.
		var ids = loadText.Split(':');
		for (int i = 0; i < ids.Length; i++)
		{
			result.Add(ids[i]);
		}

		return result;
	}

	/// <summary>
	/// 閲覧済みのヘルプが表示必要なガチャIDリストを保存する
	/// </summary>
	/// <param name="ids">表示必要ガチャIDリスト</param>
	public static void SaveViewedHelpGachaIds(List<string> ids, string saveKey)
	{
		var sb = new StringBuilder();
		for (int i = 0; i < ids.Count; i++)
		{
			sb.Append(ids[i]);

			// The separator goes between IDs only, never after the last. Example: ["g1", "g2",
			// "g3"] becomes "g1:g2:g3", and a single ID is stored with no colon.
			if (i != ids.Count - 1)
			{
				sb.Append(':');
			}
		}

		new BaseDebug().LogFormat("遷移済みHelp表示必要GachaId {0}", sb.ToString());
		// The whole string replaces the value under saveKey; nothing is merged with the earlier
		// value.
		PlayerPrefs.SetString(saveKey, sb.ToString());
		// PlayerPrefs.Save writes the preferences to disk right away instead of waiting for the
		// application to quit.
		PlayerPrefs.Save();
	}
}
