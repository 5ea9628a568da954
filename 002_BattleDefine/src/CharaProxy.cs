/*
 * Wraps the character server calls, turns their dictionary responses into CharaVO, story and soul
 * sheet objects, and keeps per-device character records in PlayerPrefs. Each API method sends
 * through Call with its own BaseProxy and a parameter dictionary. Its response callback then
 * updates shared state on SVO, most often by swapping in the returned character with ReplaceChara,
 * which also keeps SVO.on_view_chara pointing at the new object. Several calls read
 * SVO.on_view_chara for their parameters, so it must be set before they run. Stored records are
 * ';'-joined ID lists and a five-part sort setting string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using static BaseProxy;

/// <summary>
/// キャラのAPIと、キャラの答えを読む処理、端末に残すキャラの記録(新着・並び替えなど)。
/// </summary>
public class CharaProxy
{
	private const string NEW_CHARA_IDS_KEY = "NewCharaIds";
	private const string SPECIAL_SHEET_OPENED_KEY = OutGameConst.special_sheet_opened_charaIds_pprefs_key;
	private const string SPECIAL_CHARA_DIALOG_KEY = OutGameConst.keySpecialCharaChangeHelpDialogOpend;
	private const string USER_CHARA_IDS_KEY = OutGameConst.ownCharaIds;
	private const string USER_COSTUME_IDS_KEY = OutGameConst.titleImageCostumeId;

	/// <summary>
	/// Each API method hands its own one of these to Call; they are shared statics, so every call
	/// of the same method uses the same object.
	/// </summary>
	public static BaseProxy m_List = new BaseProxy();
	public static BaseProxy m_Burnish = new BaseProxy();
	public static BaseProxy m_ChangeChara = new BaseProxy();
	public static BaseProxy m_CsRead = new BaseProxy();
	public static BaseProxy m_GetIdList = new BaseProxy();
	public static BaseProxy m_Gifting = new BaseProxy();
	public static BaseProxy m_MaxGiftCnt = new BaseProxy();
	public static BaseProxy m_RankUp = new BaseProxy();
	public static BaseProxy m_Revise = new BaseProxy();
	public static BaseProxy m_ReviseCheck = new BaseProxy();
	public static BaseProxy m_SetBackground = new BaseProxy();
	public static BaseProxy m_SetCostume = new BaseProxy();
	public static BaseProxy m_SetFavorite = new BaseProxy();
	public static BaseProxy m_SetSlot = new BaseProxy();
	public static BaseProxy m_SetTrustState = new BaseProxy();
	public static BaseProxy m_Visit = new BaseProxy();

	/// <summary>
	/// Builds a request dictionary from alternating key and value arguments: Params("a", 1, "b", 2)
	/// gives {a:1, b:2}. The i + 1 bound drops a trailing key that has no value. Keys must be
	/// strings, and a repeated key makes Dictionary.Add throw.
	/// </summary>
	private static Dictionary<string, object> Params(params object[] a_pairs)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		for (int i = 0; i + 1 < a_pairs.Length; i += 2)
		{
			parameters.Add((string)a_pairs[i], a_pairs[i + 1]);
		}
		return parameters;
	}

	/// <summary>
	/// 答えの"chara"(1人分)で、所持キャラの同じキャラグループを置き換える
	/// </summary>
	private static void ReplaceChara(Dictionary<string, object> a_response)
	{
		// A response with no "chara" entry leaves the owned list untouched.
		Dictionary<string, object> chara = DictionaryUtil.GetDictionary(a_response, "chara");
		if (chara == null) { return; }
		CharaVO vo = ListDeserialize_chara(chara, true);
		// Matching is by chara_group_id rather than chara_id, so a returned character with a
		// different chara_id in the same group replaces the old entry instead of adding a second
		// one; an unknown group is appended.
		int index = SVO.chara_list.chara.FindIndex(x => x.chara_group_id == vo.chara_group_id);
		if (index < 0)
		{
			SVO.chara_list.chara.Add(vo);
		}
		else
		{
			SVO.chara_list.chara[index] = vo;
		}
		// on_view_chara is a separate reference, so without this step it would keep pointing at
		// the replaced object.
		if (SVO.on_view_chara != null && SVO.on_view_chara.chara_group_id == vo.chara_group_id)
		{
			SVO.on_view_chara = vo;
		}
	}

	//------------------------------------------------------------------------
	// API
	//------------------------------------------------------------------------
	/// <summary>
	/// 所持キャラを取り直してSVO.chara_listに入れる
	/// </summary>
	public static void List()
	{
		Call(m_List, "CharaList", new Dictionary<string, object>(), (response) =>
		{
			// The list is cleared and rebuilt in response order, so any CharaVO reference held
			// from before is no longer in SVO.chara_list.
			SVO.chara_list.chara.Clear();
			List<Dictionary<string, object>> charas = BaseProxy.List(response, "chara");
			for (int i = 0; i < charas.Count; i++)
			{
				SVO.chara_list.chara.Add(ListDeserialize_chara(charas[i], true));
			}
			SVO.chara_list.favorite_chara_id = DictionaryUtil.GetString(response, "favorite_chara_id");
			// Set only after both the list and the favorite are filled, so anything checking it
			// sees both.
			SVO.m_CallCharaProxyList = true;

			// タイトル画面に出すキャラのために所持キャラと姿を残す
			List<string> charaIds = new List<string>();
			List<string> costumeIds = new List<string>();
			for (int i = 0; i < SVO.chara_list.chara.Count; i++)
			{
				charaIds.Add(SVO.chara_list.chara[i].chara_id);
				// Characters whose costume_id the helper treats as empty are left out, so the
				// saved costume list can be shorter than the chara list and the two do not line up
				// by index.
				if (!StringExtension.IsNullOrNullStringOrEmpty(SVO.chara_list.chara[i].costume_id))
				{
					costumeIds.Add(SVO.chara_list.chara[i].costume_id);
				}
			}
			SaveIds(USER_CHARA_IDS_KEY, charaIds);
			SaveIds(USER_COSTUME_IDS_KEY, costumeIds);
		});
	}

	public static void Burnish()
	{
		// Uses the character currently on view, so SVO.on_view_chara must be set before calling.
		Call(m_Burnish, "Burnish", Params("chara_id", SVO.on_view_chara.chara_id), (response) =>
		{
			ReplaceChara(response);
		});
	}

	/// <summary>
	/// キャラグループの表示キャラ(姿)を変える
	/// </summary>
	public static void ChangeChara(string a_chara_id, string a_chara_group_id)
	{
		Call(m_ChangeChara, "ChangeChara", Params("chara_id", a_chara_id, "chara_group_id", a_chara_group_id), (response) =>
		{
			ReplaceChara(response);
		});
	}

	/// <summary>
	/// キャラストーリーを読んだことを送る
	/// </summary>
	public static void CsRead(string a_scenario_id)
	{
		Call(m_CsRead, "CsRead", Params("scenario_id", a_scenario_id), (response) => { });
	}

	/// <summary>
	/// キャラグループで持っているキャラIDの一覧をa_callbackに渡す
	/// </summary>
	public static void GetIdList(string a_chara_group_id, Action<List<string>> a_callback)
	{
		Call(m_GetIdList, "GetIdList", Params("chara_group_id", a_chara_group_id), (response) =>
		{
			if (a_callback != null)
			{
				// A missing "chara_id" list is passed on as an empty list, so the callback never
				// receives null.
				a_callback(DictionaryUtil.GetListString(response, "chara_id") ?? new List<string>());
			}
		});
	}

	/// <summary>
	/// 贈り物をする。結果はSVO.m_GiftingResponseVoに入る(磨きが入る時はその後の分もafter_careに)。
	/// </summary>
	public static void Gifting(string a_chara_group_id, string a_item_id, int a_num)
	{
		Call(m_Gifting, "Gifting", Params("chara_group_id", a_chara_group_id, "item_id", a_item_id, "num", a_num), (response) =>
		{
			// Both the immediate trust growth ("chara") and the after-care growth
			// ("chara_after_care") are kept, and GiftingAfterCare later moves the after-care set
			// into the main fields. A missing dictionary becomes null through
			// DeserializeTrustGrowth.
			SVO.m_GiftingResponseVo = new GiftingResponseVo(
				DictionaryUtil.GetString(response, "success_degree"),
				DeserializeTrustGrowth(DictionaryUtil.GetDictionary(response, "chara")),
				DictionaryUtil.GetListDictionary(response, "chara_story_open"),
				DictionaryUtil.GetListString(response, "reward_order"),
				ItemBoxProxy.DeserializeRewardList(DictionaryUtil.GetListDictionary(response, "return_gift")),
				ItemBoxProxy.DeserializeRewardList(DictionaryUtil.GetListDictionary(response, "reward_gift")),
				ItemBoxProxy.DeserializeRewardList(DictionaryUtil.GetListDictionary(response, "reward_gift_after")),
				DeserializeTrustGrowth(DictionaryUtil.GetDictionary(response, "chara_after_care")),
				DictionaryUtil.GetListDictionary(response, "chara_story_open_after_care"));
			ItemBoxProxy.SyncUserdataFromReward(response);
			// 贈った分を減らし、上がった親愛を所持キャラと表示中のキャラに写す
			ItemVO item = SVO.item_list.GetItemVoFromId(a_item_id);
			// The local count drops by the number sent; an item not found in SVO.item_list is
			// skipped.
			if (item != null) { item.cnt -= a_num; }
			CharaTrustGrowthPatternResponseVO grown = SVO.m_GiftingResponseVo.chara;
			CharaVO chara = grown == null ? null : SVO.chara_list.GetCharaVOByCharaId(grown.chara_id);
			if (chara != null)
			{
				// The same growth is written to the owned entry and to SVO.on_view_chara, which
				// may or may not be the same object, so both show the new trust level and table.
				foreach (CharaVO vo in new[] { chara, SVO.on_view_chara })
				{
					vo.trust_level = grown.trust_level_after;
					vo.trust_exp = grown.trust_exp_after;
					vo.trust_exp_table = grown.trust_exp_table;
				}
				OutGameUtility.ChanegOnViewCharaTrustState();
			}
		});
	}

	/// <summary>
	/// 磨きから贈り物に戻った時、贈り物の答えの磨きの後の分(after_care)をこの後の演出に使う
	/// </summary>
	public static void GiftingAfterCare()
	{
		// Must run after Gifting has filled SVO.m_GiftingResponseVo. It moves the after-care
		// growth, stories and rewards into the fields the presentation reads and clears
		// chara_after_care, so a second call sets chara to null.
		GiftingResponseVo vo = SVO.m_GiftingResponseVo;
		vo.chara = vo.chara_after_care;
		vo.chara_story_open = vo.chara_story_open_after_care;
		vo.reward_gift = vo.reward_gift_after;
		vo.chara_after_care = null;
	}

	/// <summary>
	/// 一度に贈れる数をSVO.MaxGiftCntに入れる
	/// </summary>
	public static void MaxGiftCnt(string a_chara_group_id, string a_item_id)
	{
		Call(m_MaxGiftCnt, "MaxGiftCnt", Params("chara_group_id", a_chara_group_id, "item_id", a_item_id), (response) =>
		{
			// The limit is only kept on SVO for the caller to read; nothing in the owned list
			// changes.
			SVO.MaxGiftCnt = DictionaryUtil.GetInt(response, "max_gift_cnt");
		});
	}

	public static void RankUp(string a_chara_id, string a_soul_id)
	{
		// Rank up and soul revise share the same handling: the updated character replaces the
		// owned entry, then reward data is synced from the same response.
		Call(m_RankUp, "CharaRankUp", Params("chara_id", a_chara_id, "soul_id", a_soul_id), (response) =>
		{
			ReplaceChara(response);
			ItemBoxProxy.SyncUserdataFromReward(response);
		});
	}

	/// <summary>
	/// 魂を強化する
	/// </summary>
	public static void Revise(string a_chara_id, string a_soul_id)
	{
		Call(m_Revise, "CharaRevise", Params("chara_id", a_chara_id, "soul_id", a_soul_id), (response) =>
		{
			ReplaceChara(response);
			ItemBoxProxy.SyncUserdataFromReward(response);
		});
	}

	/// <summary>
	/// 魂シートを取ってa_callbackに渡す
	/// </summary>
	public static void ReviseCheck(string a_chara_id, Action<List<SoulSheetVO>> a_callback)
	{
		// The soul sheet is parsed into a new list for the callback only; the stored CharaVO's
		// soulSheet is not updated.
		Call(m_ReviseCheck, "CharaReviseCheck", Params("chara_id", a_chara_id), (response) =>
		{
			if (a_callback != null)
			{
				a_callback(DeserializeSoulSheets(DictionaryUtil.GetListDictionary(response, "soul_sheet"), a_chara_id));
			}
		});
	}

	public static void SetBackground(string a_background_id)
	{
		// 表示中キャラの背景は答えが来てから画面 (SQ_CharacterInfo_InfoBoard) が設定する
		Call(m_SetBackground, "SetBackground", Params("chara_group_id", SVO.on_view_chara.chara_group_id, "background_id", a_background_id), (response) => { });
	}

	public static void SetCostume(string a_costume_id)
	{
		Call(m_SetCostume, "SetCostume", Params("chara_group_id", SVO.on_view_chara.chara_group_id, "costume_id", a_costume_id), (response) =>
		{
			// Only on_view_chara is updated; the matching entry in SVO.chara_list keeps its old
			// costume_id unless it is the same object.
			SVO.on_view_chara.costume_id = a_costume_id;
		});
	}

	/// <summary>
	/// お気に入りの枠にキャラグループを置く(空文字なら外す)
	/// </summary>
	public static void SetFavorite(string a_chara_group_id, FavoriteCharaIndex a_index)
	{
		Call(m_SetFavorite, "SetFavorite", Params("chara_group_id", a_chara_group_id, "favorite_index", (int)a_index), (response) =>
		{
			// An empty or unknown group ID finds no character, so null is written into the slot,
			// which clears it.
			CharaVO chara = SVO.chara_list.GetCharaVOByCharaGroupId(a_chara_group_id);
			SVO.user_data.favorite.chara_array[(int)a_index] = chara;
			// Only the MAIN slot also updates favorite_chara_id, and only when a character was
			// found, so clearing MAIN leaves the old ID in place.
			if (a_index == FavoriteCharaIndex.MAIN && chara != null)
			{
				SVO.chara_list.favorite_chara_id = chara.chara_id;
			}
		});
	}

	/// <summary>
	/// 表示中のキャラのスロットに装備を付ける(uqidがnullの枠は外す)
	/// </summary>
	public static void SetSlot(List<long?> a_accessory_uqids, bool a_is_auto)
	{
		// Each nullable uqid becomes either its long value or null, so an empty slot keeps its
		// position: [5, null] is sent as a two-element list.
		List<object> uqids = new List<object>();
		for (int i = 0; i < a_accessory_uqids.Count; i++)
		{
			uqids.Add(a_accessory_uqids[i].HasValue ? (object)a_accessory_uqids[i].Value : null);
		}
		Call(m_SetSlot, "SetSlot", Params("chara_id", SVO.on_view_chara.chara_id, "accessory_uqid", uqids, "auto", a_is_auto), (response) =>
		{
			ReplaceChara(response);
			SVO.m_CallAccessoryProxyList = false;
		});
	}

	/// <summary>
	/// 表情・台詞の設定
	/// </summary>
	public static void SetTrustState(string a_chara_group_id, int a_trust_state)
	{
		Call(m_SetTrustState, "SetTrustState", Params("chara_group_id", a_chara_group_id, "trust_state", a_trust_state), (response) =>
		{
			CharaVO chara = SVO.chara_list.GetCharaVOByCharaGroupId(a_chara_group_id);
			// Only the owned-list entry is updated; SVO.on_view_chara changes too only if it is
			// that same object.
			if (chara != null) { chara.user_trust_state = a_trust_state; }
		});
	}

	/// <summary>
	/// キャラ画面を開いたことを送る
	/// </summary>
	public static void Visit()
	{
		Call(m_Visit, "Visit", Params("chara_id", SVO.on_view_chara.chara_id), (response) =>
		{
			ReplaceChara(response);
		});
	}

	//------------------------------------------------------------------------
	// 答えの読み出し
	//------------------------------------------------------------------------
	/// <summary>
	/// キャラ1人を読む。a_GetClientMasterならマスターも引く。
	/// </summary>
	public static CharaVO ListDeserialize_chara(Dictionary<string, object> a_chara, bool a_GetClientMaster)
	{
		// Fills a new CharaVO from the dictionary and then resolves master data; passing false
		// leaves the master lookups to the caller.
		CharaVO vo = new CharaVO();
		ContinueListDeserialize_chara(a_chara, vo);
		if (a_GetClientMaster)
		{
			vo.GetClientMaster();
		}
		return vo;
	}

	/// <summary>
	/// キャラの答えをa_charaに読み込む
	/// </summary>
	public static void ContinueListDeserialize_chara(Dictionary<string, object> a_dictionary, CharaVO a_chara)
	{
		// A null dictionary or target returns at once, so a reused CharaVO keeps its old values.
		if (a_dictionary == null || a_chara == null) { return; }
		a_chara.chara_id = DictionaryUtil.GetString(a_dictionary, "chara_id");
		a_chara.chara_group_id = DictionaryUtil.GetString(a_dictionary, "chara_group_id");
		a_chara.chara_rank = DictionaryUtil.GetInt(a_dictionary, "chara_rank");
		a_chara.max_chara_rank = DictionaryUtil.GetInt(a_dictionary, "max_chara_rank");
		a_chara.chara_rank_exp = DictionaryUtil.GetLong(a_dictionary, "chara_rank_exp");
		// Missing tables and lists become empty rather than null, so readers can use Count without
		// a null check.
		a_chara.chara_rank_exp_table = DictionaryUtil.GetListLong(a_dictionary, "chara_rank_exp_table") ?? new List<long>();
		a_chara.is_busy = DictionaryUtil.GetBool(a_dictionary, "is_busy");
		a_chara.is_salvage = DictionaryUtil.GetBool(a_dictionary, "is_salvage");
		a_chara.get_time = DictionaryUtil.GetLong(a_dictionary, "get_time");
		a_chara.level = DictionaryUtil.GetInt(a_dictionary, "level");
		a_chara.max_level = DictionaryUtil.GetInt(a_dictionary, "max_level");
		a_chara.exp = DictionaryUtil.GetLong(a_dictionary, "exp");
		a_chara.exp_table = DictionaryUtil.GetListLong(a_dictionary, "exp_table") ?? new List<long>();
		a_chara.trust_state = DictionaryUtil.GetInt(a_dictionary, "trust_state");
		a_chara.user_trust_state = DictionaryUtil.GetInt(a_dictionary, "user_trust_state");
		a_chara.trust_level = DictionaryUtil.GetInt(a_dictionary, "trust_level");
		a_chara.max_trust_level = DictionaryUtil.GetInt(a_dictionary, "max_trust_level");
		a_chara.trust_exp = DictionaryUtil.GetLong(a_dictionary, "trust_exp");
		a_chara.trust_exp_table = DictionaryUtil.GetListLong(a_dictionary, "trust_exp_table") ?? new List<long>();
		a_chara.release_soul_id = DictionaryUtil.GetListString(a_dictionary, "release_soul_id") ?? new List<string>();
		a_chara.status = DictionaryUtil.GetString(a_dictionary, "status");
		a_chara.costume_id = DictionaryUtil.GetString(a_dictionary, "costume_id");
		a_chara.background_id = DictionaryUtil.GetString(a_dictionary, "background_id");
		a_chara.burnish_flg = DictionaryUtil.GetBool(a_dictionary, "burnish_flg");

		// スロット
		a_chara.slot = new List<CharaSlotVO>();
		// The slot list is rebuilt from scratch each time, and this loop never calls
		// CharaSlotVO.GetClientMaster, so accessory_vo stays unset here.
		List<Dictionary<string, object>> slots = BaseProxy.List(a_dictionary, "slot");
		for (int i = 0; i < slots.Count; i++)
		{
			CharaSlotVO slot = new CharaSlotVO();
			slot.no = DictionaryUtil.GetInt(slots[i], "no");
			slot.type = DictionaryUtil.GetString(slots[i], "type");
			slot.accessory_id = DictionaryUtil.GetString(slots[i], "accessory_id");
			// accessory_uqid is set only when the key exists, so an empty slot keeps null instead
			// of whatever GetLong gives for a missing key.
			if (slots[i].ContainsKey("accessory_uqid")) { slot.accessory_uqid = DictionaryUtil.GetLong(slots[i], "accessory_uqid"); }
			slot.level = DictionaryUtil.GetInt(slots[i], "level");
			slot.limit_over = DictionaryUtil.GetInt(slots[i], "limit_over");
			a_chara.slot.Add(slot);
		}

		// 魂シート
		a_chara.soulSheet = DeserializeSoulSheets(DictionaryUtil.GetListDictionary(a_dictionary, "soul_sheet"), a_chara.chara_id);

		// ストーリー
		a_chara.chara_story = new CharaStoryListVO();
		List<Dictionary<string, object>> stories = BaseProxy.List(a_dictionary, "chara_story");
		for (int i = 0; i < stories.Count; i++)
		{
			CharaStoryVO story = ListDeserialize_CharaStory(stories[i], DictionaryUtil.GetBool(stories[i], "open"));
			// Stories with no condition master entry for their scenario_id are dropped, as are
			// scenario types other than the four listed.
			if (story.m_chara_story_condition_mast_VO == null) { continue; }
			switch (story.m_chara_story_condition_mast_VO.scenario_type)
			{
				case CharaStoryVO.SCENARIO_TYPE_MAIN:		a_chara.chara_story.main.Add(story); break;
				case CharaStoryVO.SCENARIO_TYPE_SUB:		a_chara.chara_story.sub.Add(story); break;
				case CharaStoryVO.SCENARIO_TYPE_COSTUME:	a_chara.chara_story.costume.Add(story); break;
				case CharaStoryVO.SCENARIO_TYPE_AWAKE:		a_chara.chara_story.awake.Add(story); break;
			}
		}
	}

	/// <summary>
	/// ストーリー1話を読む(開放済みかはa_open、既読かは答えのread)
	/// </summary>
	public static CharaStoryVO ListDeserialize_CharaStory(Dictionary<string, object> a_story, bool a_open = true)
	{
		CharaStoryVO vo = new CharaStoryVO();
		vo.scenario_id = DictionaryUtil.GetString(a_story, "scenario_id");
		vo.costume_id = DictionaryUtil.GetString(a_story, "costume_id");
		vo.read = DictionaryUtil.GetBool(a_story, "read");
		// a_open defaults to true, so a caller that omits it marks the story as opened whatever
		// the response says.
		vo.open = a_open;
		vo.m_chara_story_condition_mast_VO = chara_story_condition_mast_Proxy.Get_chara_story_condition_mast_VOs_From_scenario_id(vo.scenario_id);
		return vo;
	}

	private static List<SoulSheetVO> DeserializeSoulSheets(List<Dictionary<string, object>> a_sheets, string a_chara_id)
	{
		List<SoulSheetVO> result = new List<SoulSheetVO>();
		// A missing soul_sheet list gives an empty list, not null.
		if (a_sheets == null) { return result; }
		for (int i = 0; i < a_sheets.Count; i++)
		{
			SoulSheetVO sheet = new SoulSheetVO();
			sheet.sheet_id = DictionaryUtil.GetInt(a_sheets[i], "sheet_id");
			sheet.sheet_type = DictionaryUtil.GetString(a_sheets[i], "sheet_type");
			sheet.open = DictionaryUtil.GetBool(a_sheets[i], "open");
			sheet.soul_release = new List<SoulSheetVO.SoulRelease>();
			List<Dictionary<string, object>> souls = BaseProxy.List(a_sheets[i], "soul_release");
			for (int j = 0; j < souls.Count; j++)
			{
				SoulSheetVO.SoulRelease soul = new SoulSheetVO.SoulRelease();
				soul.soul_group_id = DictionaryUtil.GetString(souls[j], "soul_group_id");
				soul.soul_id = DictionaryUtil.GetString(souls[j], "soul_id");
				soul.release = DictionaryUtil.GetBool(souls[j], "release");
				soul.release_order = DictionaryUtil.GetInt(souls[j], "release_order");
				// 種類・解放条件・素材は魂のマスターから(マスターに無い魂は答えの分だけ)
				chara_soul_release_mast_VO soul_mast = chara_soul_release_mast_Proxy.Get_chara_soul_release_mast_VO_From_soul_id(soul.soul_id);
				// Souls not found in the master keep the default type, rank, level and item_info;
				// only the fields from the response are set.
				if (soul_mast != null)
				{
					soul.soul_type = soul_mast.soul_type;
					soul.release_rank = (int)soul_mast.release_rank;
					soul.release_level = (int)soul_mast.release_level;
					soul.item_info = soul_mast.item_info;
				}
				sheet.soul_release.Add(soul);
			}
			// The sheet master lookup needs the chara_id as well as the sheet;
			// release_sheet_rank_soul_point comes from it only when an entry is found and
			// otherwise stays at its default.
			sheet.GetClientMaster(a_chara_id);
			if (sheet.m_chara_soul_sheet_mast_VO != null)
			{
				sheet.release_sheet_rank_soul_point = (int)sheet.m_chara_soul_sheet_mast_VO.release_sheet_rank_soul_point;
			}
			// コンプリート報酬(アイコンの種類・ID・数)は答えから
			sheet.comp_item_id = DictionaryUtil.GetString(a_sheets[i], "comp_item_id");
			sheet.comp_item_type = DictionaryUtil.GetInt(a_sheets[i], "comp_item_type");
			sheet.comp_item_count = DictionaryUtil.GetInt(a_sheets[i], "comp_item_count");
			result.Add(sheet);
		}
		return result;
	}

	private static CharaTrustGrowthPatternResponseVO DeserializeTrustGrowth(Dictionary<string, object> a_chara)
	{
		// No dictionary means no growth: null is returned, which Gifting treats as no character to
		// update.
		if (a_chara == null) { return null; }
		return new CharaTrustGrowthPatternResponseVO(
			DictionaryUtil.GetString(a_chara, "chara_id"),
			DictionaryUtil.GetInt(a_chara, "trust_level_before"),
			DictionaryUtil.GetInt(a_chara, "trust_level_after"),
			DictionaryUtil.GetLong(a_chara, "trust_exp_before"),
			DictionaryUtil.GetLong(a_chara, "trust_exp_after"),
			DictionaryUtil.GetListLong(a_chara, "trust_exp_table"));
	}

	//------------------------------------------------------------------------
	// 所持キャラ
	//------------------------------------------------------------------------
	public static bool IsSameCharaInList(string a_chara_id)
	{
		// True only if that exact chara_id is owned; another chara_id of the same group does not
		// count.
		return SVO.chara_list.GetCharaVOByCharaId(a_chara_id) != null;
	}

	/// <summary>
	/// 表示用のキャラ(マスターの初期値、数はa_count)
	/// </summary>
	public static CharaVO GetCharaVO(chara_mast_VO a_chara_mast_VO, int a_count)
	{
		// Builds a display-only character from the master IDs with level 1 and the given count;
		// every other field keeps its CharaVO default and no master data is resolved.
		CharaVO vo = new CharaVO();
		vo.chara_id = a_chara_mast_VO.chara_id;
		vo.chara_group_id = a_chara_mast_VO.chara_group_id;
		vo.count = a_count;
		vo.level = 1;
		return vo;
	}

	//------------------------------------------------------------------------
	// 端末に残す記録
	//------------------------------------------------------------------------
	public static List<string> LoadNewCharaIds()
	{
		return LoadIds(NEW_CHARA_IDS_KEY);
	}

	public static void SaveNewCharaIds(List<string> a_ids)
	{
		SaveIds(NEW_CHARA_IDS_KEY, a_ids);
	}

	public static List<string> LoadSpecialSheetOpendCharaIds()
	{
		return LoadIds(SPECIAL_SHEET_OPENED_KEY);
	}

	/// <summary>
	/// 必殺魂シートの開放演出を見せたキャラを記録する
	/// </summary>
	public static void SaveSpecialSheetOpendCharaIds(string a_chara_id)
	{
		// Reads the saved list and writes back only when the ID is new, so repeated calls leave
		// one entry per character.
		List<string> ids = LoadSpecialSheetOpendCharaIds();
		if (!ids.Contains(a_chara_id))
		{
			ids.Add(a_chara_id);
			SaveIds(SPECIAL_SHEET_OPENED_KEY, ids);
		}
	}

	/// <summary>
	/// 姿の変わるキャラ(コスチュームを複数持つ)の説明を、そのキャラで初めての時だけ開く
	/// </summary>
	public static bool IsOpenSpecialCharaDialog(string a_chara_id)
	{
		chara_mast_VO mast = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(a_chara_id);
		// The master costume_id is a comma-separated list; fewer than two entries, or null, means
		// the dialog is never shown for that character.
		if (mast == null || mast.costume_id == null || mast.costume_id.Split(',').Length < 2) { return false; }
		List<string> ids = LoadIds(SPECIAL_CHARA_DIALOG_KEY);
		if (ids.Contains(a_chara_id)) { return false; }
		// Returning true also records the ID, so the next call for the same character returns
		// false: true comes at most once per character for as long as the stored list lasts.
		ids.Add(a_chara_id);
		SaveIds(SPECIAL_CHARA_DIALOG_KEY, ids);
		return true;
	}

	public static List<string> LoadUserCharaIds()
	{
		return LoadIds(USER_CHARA_IDS_KEY);
	}

	public static List<string> LoadUserCharacterCostumeIds()
	{
		return LoadIds(USER_COSTUME_IDS_KEY);
	}

	/// <summary>
	/// 並び替え設定の保存先(キャラ一覧・依頼は各々、ほかはパーティのもの)
	/// </summary>
	private static string GetCharaSortKey(SortableCharaListType a_type)
	{
		// Character info and request lists keep their own settings; every other list type shares
		// the party key.
		switch (a_type)
		{
			case SortableCharaListType.CHARAINFO:	return OutGameConst.charasortvo_info_pprefs_key;
			case SortableCharaListType.REQUEST:		return OutGameConst.charasortvo_request_pprefs_key;
			default:								return OutGameConst.charasortvo_party_pprefs_key;
		}
	}

	/// <summary>
	/// 一覧の並び替え設定を読み、SVO.m_CharaSortVOに入れる(タイプ名はマスターから)。
	/// 保存は"種類;順;属性;レアリティ;タイプ"で、フラグは"1"/"0"を並べた文字列。
	/// </summary>
	public static void LoadCharaSortVO(SortableCharaListType a_type)
	{
		CharaSortVO vo = new CharaSortVO();
		// A stored value such as "2;1;11011;10;111" splits into five parts; anything else,
		// including nothing saved, leaves vo at the constructor defaults.
		string[] stored = PlayerPrefs.GetString(GetCharaSortKey(a_type), string.Empty).Split(';');
		if (stored.Length == 5)
		{
			// A part that fails to parse sets the field to 0 through TryParse's out value, which
			// is SORT_KIND_LEVEL_INDEX or ascending order.
			int.TryParse(stored[0], out vo.m_SortKind);
			int.TryParse(stored[1], out vo.m_SortOrderMode);
			LoadFlags(stored[2], vo.m_ElementFilter);
			LoadFlags(stored[3], vo.m_RarityFilter);
			LoadFlags(stored[4], vo.m_TypeFilter);
		}
		// Copy gives SVO.m_CharaSortVO copies of vo's lists, so the type names come from vo's
		// constructor, that is, from the loaded sort master.
		SVO.m_CharaSortVO.Copy(vo);
	}

	/// <summary>
	/// SVO.m_CharaSortVOの並び替え設定を保存する
	/// </summary>
	public static void SaveCharaSortVO(SortableCharaListType a_type)
	{
		CharaSortVO vo = SVO.m_CharaSortVO;
		// Written in the order LoadCharaSortVO reads it; the m_CharaFilterType names are not
		// saved, so on load the type flags line up with master order only by index.
		PlayerPrefs.SetString(GetCharaSortKey(a_type), vo.m_SortKind + ";" + vo.m_SortOrderMode + ";" + SaveFlags(vo.m_ElementFilter) + ";" + SaveFlags(vo.m_RarityFilter) + ";" + SaveFlags(vo.m_TypeFilter));
		PlayerPrefs.Save();
	}

	// 保存の方が短い時は残りをそのままにする
	private static void LoadFlags(string a_stored, List<bool> a_flags)
	{
		// Flags are read by position: "10" over three flags sets the first two to true and false
		// and leaves the third as it was. Extra characters are ignored, and any character other
		// than '1' reads as false.
		for (int i = 0; i < a_stored.Length && i < a_flags.Count; i++)
		{
			a_flags[i] = a_stored[i] == '1';
		}
	}

	private static string SaveFlags(List<bool> a_flags)
	{
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < a_flags.Count; i++)
		{
			builder.Append(a_flags[i] ? '1' : '0');
		}
		return builder.ToString();
	}

	// IDの一覧は";"でつないで保存する
	private static List<string> LoadIds(string a_key)
	{
		// An empty or missing value gives an empty list rather than one empty ID; IDs containing
		// ';' would come back split in two.
		List<string> results = new List<string>();
		string stored = PlayerPrefs.GetString(a_key, string.Empty);
		if (string.IsNullOrEmpty(stored)) { return results; }
		results.AddRange(stored.Split(';'));
		return results;
	}

	private static void SaveIds(string a_key, List<string> a_ids)
	{
		// PlayerPrefs.Save writes to storage right away instead of waiting for the application to
		// quit.
		PlayerPrefs.SetString(a_key, string.Join(";", a_ids.ToArray()));
		PlayerPrefs.Save();
	}
}
