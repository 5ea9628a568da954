/*
 * Holds the login bonus master table and one BaseProxy per member API, and turns server response
 * dictionaries into value objects stored on SVO. mfLoadAsync starts loading the master, and
 * mfIsLoadFinish turns true once the load callback has stored it; the GetLoginBonus lookups depend
 * on that. Most API methods go through Call, which runs the success parser and then sets the
 * proxy's m_callback_task_finish, so callers poll that flag on the matching static proxy.
 * DailyLogin, GetMypageData, SetName, SetProfile and TutorialProgress write into the current
 * SVO.user_data, which GetUserData replaces as a whole.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static BaseProxy;

/// <summary>
/// ユーザー(メンバー)のAPIと、ログインボーナスマスター(login_bonus_mast)。
/// </summary>
public class MemberProxy
{
	/// <summary>
	/// PlayerPrefs key for the chosen server, stored as an int and read back by LoadServerDefine as
	/// a ServerDefineType.
	/// </summary>
	private const string SERVER_DEFINE_KEY = "server_define_type";

	//------------------------------------------------------------------------
	// ログインボーナスマスター
	//------------------------------------------------------------------------
	static bool m_tIsLoadFinish;

	/// <summary>
	/// Stays null until the load callback runs, so GetLoginBonusMaster must only be reached after
	/// mfIsLoadFinish reports true.
	/// </summary>
	static login_bonus_mast_VOs m_login_bonus_mast_VOs = null;

	public static void mfLoadAsync()
	{
		// Cleared before the request, so a reload reads as unfinished until its own callback
		// fires.
		m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<login_bonus_mast_VOs>("login_bonus_mast_VOs", (login_bonus_mast_VOs aValue) =>
		{
			m_login_bonus_mast_VOs = aValue;
			m_tIsLoadFinish = true;
		});
	}

	public static bool mfIsLoadFinish()
	{
		return m_tIsLoadFinish;
	}

	public static string GetLoginBonusName(string a_sheet_id)
	{
		login_bonus_mast_VO vo = GetLoginBonusMaster(a_sheet_id);
		// An unknown sheet id gives an empty string rather than null; the two campaign getters
		// below behave the same way.
		return vo == null ? string.Empty : vo.bonus_name;
	}

	public static string GetLoginBonusCampaignName(string a_sheet_id)
	{
		login_bonus_mast_VO vo = GetLoginBonusMaster(a_sheet_id);
		return vo == null ? string.Empty : vo.campaign_name;
	}

	public static string GetLoginBonusCampaignDesc(string a_sheet_id)
	{
		login_bonus_mast_VO vo = GetLoginBonusMaster(a_sheet_id);
		return vo == null ? string.Empty : vo.campaign_desc;
	}

	/// <summary>
	/// Scans the elements in order and returns the first one whose sheet_id equals a_sheet_id, or
	/// null when none match.
	/// </summary>
	private static login_bonus_mast_VO GetLoginBonusMaster(string a_sheet_id)
	{
		for (int i = 0; i < m_login_bonus_mast_VOs.elements.Count; i++)
		{
			if (m_login_bonus_mast_VOs.elements[i].sheet_id == a_sheet_id)
			{
				return m_login_bonus_mast_VOs.elements[i];
			}
		}
		return null;
	}

	//------------------------------------------------------------------------
	// 接続先
	//------------------------------------------------------------------------
	/// <summary>
	/// 保存してある接続先があれば使う(無ければビルドの接続先のまま)
	/// </summary>
	public static void LoadServerDefine()
	{
		// Without the key, SVO.server_define_type keeps the value it already has; with it, the
		// stored int is cast directly.
		if (PlayerPrefs.HasKey(SERVER_DEFINE_KEY))
		{
			SVO.server_define_type = (ServerDefineType)PlayerPrefs.GetInt(SERVER_DEFINE_KEY);
		}
	}

	//------------------------------------------------------------------------
	// API
	//------------------------------------------------------------------------
	public static BaseProxy m_GetUserData = new BaseProxy();
	/// <summary>
	/// Each API has its own proxy, so every call's finish flag can be polled independently of the
	/// others.
	/// </summary>
	public static BaseProxy m_DailyLogin = new BaseProxy();
	public static BaseProxy m_GetMypage = new BaseProxy();
	public static BaseProxy m_GetFriendData = new BaseProxy();
	public static BaseProxy m_SetName = new BaseProxy();
	public static BaseProxy m_SetProfile = new BaseProxy();
	public static BaseProxy m_Record = new BaseProxy();
	public static BaseProxy m_SNSLinkProxy = new BaseProxy();
	public static BaseProxy m_TutorialProgress = new BaseProxy();
	public static BaseProxy m_GetTutorialSkipReward = new BaseProxy();

	/// <summary>
	/// APIを呼び、成功時はa_successで答えを読む。どちらの場合もm_callback_task_finishを立てる。
	/// </summary>
	private static void Call(BaseProxy a_proxy, string a_api, Dictionary<string, object> a_params, Action<Dictionary<string, object>> a_success, Action a_after = null)
	{
		// On success the parser runs before the flag is set, so a poller that sees the flag finds
		// SVO already updated, and a_after runs last. On failure only the flag is set, and neither
		// the parser nor a_after runs.
		a_proxy.Call(a_api, a_params,
			(Dictionary<string, object> response) =>
			{
				a_success(response);
				a_proxy.m_callback_task_finish = true;
				if (a_after != null) { a_after(); }
			},
			(Dictionary<string, object> response) =>
			{
				a_proxy.m_callback_task_finish = true;
			});
	}

	/// <summary>
	/// 自分のユーザー情報を取ってSVO.user_dataに入れる
	/// </summary>
	public static void GetUserData()
	{
		Call(m_GetUserData, "GetUserData", new Dictionary<string, object>(), (response) =>
		{
			// When the "user" entry is null, DeserializeUserData returns an empty UserDataVO, so
			// this never stores null in SVO.user_data.
			SVO.user_data = DeserializeUserData(DictionaryUtil.GetDictionary(response, "user"));
		});
	}

	/// <summary>
	/// デイリーログイン。ログインボーナスと今日のキャラ演出をSVO.user_dataに入れる。
	/// </summary>
	public static void DailyLogin()
	{
		Call(m_DailyLogin, "DailyLogin", new Dictionary<string, object>(), (response) =>
		{
			// Only the login-related fields are overwritten; everything else loaded by GetUserData
			// is kept.
			SVO.user_data.last_login_time = DictionaryUtil.GetLong(response, "last_login_time");
			SVO.user_data.today_fatigue_chara_id = DictionaryUtil.GetString(response, "today_fatigue_chara_id");
			SVO.user_data.today_left_chara_id = DictionaryUtil.GetString(response, "today_left_chara_id");
			SVO.user_data.loginBonusVo = DeserializeLoginBonus(DictionaryUtil.GetDictionary(response, "login_bonus"));
			// The list is cleared first so bonuses from an earlier call are not mixed with new
			// ones; without a "parallel_login_bonus" list it stays empty.
			SVO.user_data.parallelLoginBonusVoList.Clear();
			List<Dictionary<string, object>> parallel = DictionaryUtil.GetListDictionary(response, "parallel_login_bonus");
			if (parallel != null)
			{
				for (int i = 0; i < parallel.Count; i++)
				{
					SVO.user_data.parallelLoginBonusVoList.Add(DeserializeLoginBonus(parallel[i]));
				}
			}
			// The whole response is passed on after the bonus fields are set.
			ItemBoxProxy.SyncUserdataFromReward(response);
		});
	}

	/// <summary>
	/// マイページの表示情報(バナー・キャンペーンなど)とプレゼント・お知らせの数
	/// </summary>
	public static void GetMypageData()
	{
		Call(m_GetMypage, "Mypage", new Dictionary<string, object>(), (response) =>
		{
			// The object is built completely before it is assigned, so SVO.mypageDataVo switches
			// from the old data to the new in one step.
			MypageDataVO vo = new MypageDataVO();
			// Each banner maps key by key to BannerData; note that "file_name" goes to fileName
			// and "update_time" goes to updateTime.
			foreach (Dictionary<string, object> banner in List(response, "banner"))
			{
				BannerData data = new BannerData();
				data.banner_id = DictionaryUtil.GetInt(banner, "banner_id");
				data.banner_type = DictionaryUtil.GetString(banner, "banner_type");
				data.image_path = DictionaryUtil.GetString(banner, "image_path");
				data.chapter_id = DictionaryUtil.GetString(banner, "chapter_id");
				data.chapter_type = DictionaryUtil.GetString(banner, "chapter_type");
				data.difficulty = DictionaryUtil.GetInt(banner, "difficulty");
				data.gacha_control_id = DictionaryUtil.GetString(banner, "gacha_control_id");
				data.url = DictionaryUtil.GetString(banner, "url");
				data.priority = DictionaryUtil.GetInt(banner, "priority");
				data.server_url = DictionaryUtil.GetString(banner, "server_url");
				data.fileName = DictionaryUtil.GetString(banner, "file_name");
				data.updateTime = DictionaryUtil.GetLong(banner, "update_time");
				vo.bannerDatas.Add(data);
			}
			// "marquee_type" is stored in the field marqueetype.
			foreach (Dictionary<string, object> marquee in List(response, "marquee"))
			{
				MarqueeData data = new MarqueeData();
				data.marquee_id = DictionaryUtil.GetInt(marquee, "marquee_id");
				data.marqueetype = DictionaryUtil.GetString(marquee, "marquee_type");
				data.message = DictionaryUtil.GetString(marquee, "message");
				data.achievement_id = DictionaryUtil.GetString(marquee, "achievement_id");
				data.priority = DictionaryUtil.GetInt(marquee, "priority");
				vo.marqueeDatas.Add(data);
			}
			foreach (Dictionary<string, object> opening in List(response, "unread_opening_event"))
			{
				UnReadOpeningEventData data = new UnReadOpeningEventData();
				data.event_id = DictionaryUtil.GetString(opening, "event_id");
				data.opening_scenario_id = DictionaryUtil.GetString(opening, "opening_scenario_id");
				vo.UnReadOpeningEventDatas.Add(data);
			}
			foreach (Dictionary<string, object> campaign in List(response, "campaign"))
			{
				CampaignData data = new CampaignData();
				data.campaign_type = DictionaryUtil.GetInt(campaign, "campaign_type");
				// value is read as a double, while campaign_type is an int.
				data.value = DictionaryUtil.GetDouble(campaign, "value");
				vo.campaignData.Add(data);
			}
			SVO.mypageDataVo = vo;

			// The shop banner list is replaced with a new list on every successful call, not
			// appended to.
			SVO.m_ShopBannerList = new List<ShopBannerVO>();
			foreach (Dictionary<string, object> banner in List(response, "shop_banner"))
			{
				// Values are passed in the order shop_type, priority, text, image_url and
				// validation_from_time.
				SVO.m_ShopBannerList.Add(new ShopBannerVO(
					DictionaryUtil.GetInt(banner, "shop_type"),
					DictionaryUtil.GetInt(banner, "priority"),
					DictionaryUtil.GetString(banner, "text"),
					DictionaryUtil.GetString(banner, "image_url"),
					DictionaryUtil.GetLong(banner, "validation_from_time")));
			}
			SVO.user_data.present_cnt = DictionaryUtil.GetInt(response, "present_cnt");
			SVO.user_data.news_cnt = DictionaryUtil.GetInt(response, "news_cnt");
			// The same server news count is copied to SVO.m_NewsCnt, so both hold it after this
			// call.
			SVO.m_NewsCnt = SVO.user_data.news_cnt;
			SVO.m_AchievementNotReceiveCnt = DictionaryUtil.GetInt(response, "achievement_not_receive_cnt");
			SVO.m_AwakeNotificationFlag = DictionaryUtil.GetBool(response, "awake_notification_flag");
		});
	}

	/// <summary>
	/// 他のユーザーの公開情報をSVO.friend_dataに入れる
	/// </summary>
	public static void GetFriendData(long a_user_id)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("user_id", a_user_id);
		Call(m_GetFriendData, "GetFriendData", parameters, (response) =>
		{
			// The response is flat, with the friend's fields at the top level and no "user"
			// wrapper, unlike GetUserData.
			FriendDataVO vo = new FriendDataVO();
			vo.user_id = DictionaryUtil.GetLong(response, "user_id");
			vo.user_uqid = DictionaryUtil.GetString(response, "user_uqid");
			vo.user_name = DictionaryUtil.GetString(response, "user_name");
			vo.user_profile = DictionaryUtil.GetString(response, "user_profile");
			vo.user_base = DictionaryUtil.GetString(response, "user_base");
			vo.last_play_time = DictionaryUtil.GetLong(response, "last_play_time");
			vo.last_login_dt = DictionaryUtil.GetLong(response, "last_login_dt");
			vo.rank = DictionaryUtil.GetInt(response, "rank");
			vo.award_id = DictionaryUtil.GetString(response, "award_id");
			vo.curr_chara_cnt = DictionaryUtil.GetInt(response, "curr_chara_cnt");
			vo.curr_accessory_cnt = DictionaryUtil.GetInt(response, "curr_accessory_cnt");
			vo.curr_skl_accessory_cnt = DictionaryUtil.GetInt(response, "curr_skl_accessory_cnt");
			vo.max_skl_accessory_cnt_limit = DictionaryUtil.GetInt(response, "max_skl_accessory_cnt_limit");
			vo.curr_equ_accessory_cnt = DictionaryUtil.GetInt(response, "curr_equ_accessory_cnt");
			vo.max_equ_accessory_cnt_limit = DictionaryUtil.GetInt(response, "max_equ_accessory_cnt_limit");
			vo.curr_follow_cnt = DictionaryUtil.GetInt(response, "curr_follow_cnt");
			vo.max_follow_cnt = DictionaryUtil.GetInt(response, "max_follow_cnt");
			vo.curr_follower_cnt = DictionaryUtil.GetInt(response, "curr_follower_cnt");
			vo.relation = DictionaryUtil.GetInt(response, "relation");
			vo.is_blacklisted_user = DictionaryUtil.GetBool(response, "is_blacklisted_user");
			// Passing true makes DeserializeFavorite read character masters and total_power for
			// each listed favorite.
			vo.favorite = DeserializeFavorite(response, true);
			SVO.friend_data = vo;
		});
	}

	/// <summary>
	/// ユーザー名を変える
	/// </summary>
	public static void SetName(string a_user_name)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("user_name", a_user_name);
		Call(m_SetName, "SetName", parameters, (response) =>
		{
			// The name is taken from the argument, not from the response, and is stored only after
			// the server accepts it.
			SVO.user_data.user_name = a_user_name;
		});
	}

	/// <summary>
	/// 自己紹介文を変える
	/// </summary>
	public static void SetProfile(string a_user_profile)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("user_profile", a_user_profile);
		Call(m_SetProfile, "SetProfile", parameters, (response) =>
		{
			// As with SetName, the local copy changes only on success.
			SVO.user_data.user_profile = a_user_profile;
		});
	}

	/// <summary>
	/// ユーザーの戦績を読んでa_successに渡す（答えの各欄はMemberRecordVOの同名の値）
	/// </summary>
	public static void Record(long a_user_id, Action<MemberRecordVO> a_success)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("user_id", a_user_id);
		Call(m_Record, "Record", parameters, (response) =>
		{
			MemberRecordVO vo = new MemberRecordVO();
			vo.play_days = DictionaryUtil.GetInt(response, "play_days");
			vo.max_continuous_login_days = DictionaryUtil.GetInt(response, "max_continuous_login_days");
			vo.battle_clear_cnt_normal = DictionaryUtil.GetInt(response, "battle_clear_cnt_normal");
			vo.battle_clear_cnt_event = DictionaryUtil.GetInt(response, "battle_clear_cnt_event");
			vo.coop_owner_cnt = DictionaryUtil.GetInt(response, "coop_owner_cnt");
			vo.coop_play_cnt = DictionaryUtil.GetInt(response, "coop_play_cnt");
			vo.battle_help_cnt = DictionaryUtil.GetInt(response, "battle_help_cnt");
			vo.request_clear_cnt = DictionaryUtil.GetInt(response, "request_clear_cnt");
			vo.chara_total_level = DictionaryUtil.GetInt(response, "chara_total_level");
			vo.chara_total_trust_level = DictionaryUtil.GetInt(response, "chara_total_trust_level");
			vo.gift_cnt = DictionaryUtil.GetInt(response, "gift_cnt");
			vo.gift_return_cnt = DictionaryUtil.GetInt(response, "gift_return_cnt");
			vo.burnish_cnt = DictionaryUtil.GetInt(response, "burnish_cnt");
			vo.skill_powerup_cnt = DictionaryUtil.GetInt(response, "skill_powerup_cnt");
			vo.skill_limitover_cnt = DictionaryUtil.GetInt(response, "skill_limitover_cnt");
			vo.equip_powerup_cnt = DictionaryUtil.GetInt(response, "equip_powerup_cnt");
			vo.equip_limitover_cnt = DictionaryUtil.GetInt(response, "equip_limitover_cnt");
			vo.chara_cnt = DictionaryUtil.GetInt(response, "chara_cnt");
			vo.skill_total_num = DictionaryUtil.GetInt(response, "skill_total_num");
			vo.equip_total_num = DictionaryUtil.GetInt(response, "equip_total_num");
			vo.chara_story_open_cnt = DictionaryUtil.GetInt(response, "chara_story_open_cnt");
			// The record goes only to a_success and is not stored on SVO.
			a_success(vo);
		});
	}

	/// <summary>
	/// SNS連携のミッションを送る
	/// </summary>
	public static void SNSLinkCall(int a_sns_type)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("sns_type", a_sns_type);
		// The parser is empty: the response is ignored, and only the finish flag reports
		// completion.
		Call(m_SNSLinkProxy, "SNSLink", parameters, (response) => { });
	}

	/// <summary>
	/// チュートリアルの進行度を送り、成功したらSVO.user_dataにも入れてa_callbackを呼ぶ
	/// </summary>
	public static void TutorialProgress(int a_category, int a_progress, Action<bool> a_callback = null)
	{
		// This calls the proxy directly instead of Call because the failure path must also notify
		// a_callback, which Call's failure branch would not do.
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("category", a_category);
		parameters.Add("progress", a_progress);
		// The callback is told whether the call succeeded.
		m_TutorialProgress.Call("TutorialProgress", parameters, (response) =>
		{
			// tutorial_progress is indexed by category, and the progress value comes from the
			// arguments once the server accepts it.
			SVO.user_data.tutorial_progress[a_category] = a_progress;
			m_TutorialProgress.m_callback_task_finish = true;
			if (a_callback != null) { a_callback(true); }
		}, (response) =>
		{
			m_TutorialProgress.m_callback_task_finish = true;
			if (a_callback != null) { a_callback(false); }
		});
	}

	/// <summary>
	/// チュートリアル完了の報酬をSVO.m_TutorialRewardListに入れる
	/// </summary>
	public static void GetTutorialSkipReward()
	{
		Call(m_GetTutorialSkipReward, "GetTutorialSkipReward", new Dictionary<string, object>(), (response) =>
		{
			// Replaces SVO.m_TutorialRewardList with the parsed "reward" list before the response
			// is passed to ItemBoxProxy.
			SVO.m_TutorialRewardList = ItemBoxProxy.DeserializeRewardList(DictionaryUtil.GetListDictionary(response, "reward"));
			ItemBoxProxy.SyncUserdataFromReward(response);
		});
	}

	//------------------------------------------------------------------------
	// 答えの読み出し
	//------------------------------------------------------------------------
	/// <summary>
	/// 回復する値(クエストキー・経験値ブースト)
	/// </summary>
	public static MandateVO DeserializeMandateVO(Dictionary<string, object> a_mandate)
	{
		// A missing entry gives a default MandateVO, so this never returns null.
		if (a_mandate == null) { return new MandateVO(); }
		// Values are passed in the order curr, max, recovery_speed and first_recovery_time.
		return new MandateVO(
			DictionaryUtil.GetInt(a_mandate, "curr"),
			DictionaryUtil.GetInt(a_mandate, "max"),
			DictionaryUtil.GetInt(a_mandate, "recovery_speed"),
			DictionaryUtil.GetLong(a_mandate, "first_recovery_time"));
	}

	/// <summary>
	/// お気に入りのキャラ("favorite_chara"は枠の順のキャラ、空き枠はnull)。助っ人の答えのキャラには総戦力もある。
	/// 答えのレベルや信頼度はいつも読み、マスターはa_GetClientMasterのときだけ読む(総戦力も)。
	/// </summary>
	public static FavoriteVO DeserializeFavorite(Dictionary<string, object> a_dictionary, bool a_GetClientMaster)
	{
		FavoriteVO vo = new FavoriteVO(new CharaVO());
		// A missing key, or a value that is not an IList, leaves charas null, and the loop below
		// does nothing.
		System.Collections.IList charas = a_dictionary.ContainsKey("favorite_chara") ? a_dictionary["favorite_chara"] as System.Collections.IList : null;
		// Stops at the shorter of the response list and chara_array. For example, 5 entries and 3
		// slots fill slots 0 to 2, and the rest are dropped.
		for (int i = 0; charas != null && i < charas.Count && i < vo.chara_array.Length; i++)
		{
			Dictionary<string, object> chara = charas[i] as Dictionary<string, object>;
			// Null or non-dictionary entries are skipped, so that slot keeps whatever the
			// FavoriteVO constructor put there.
			if (chara == null) { continue; }
			// Each character is parsed by CharaProxy.ListDeserialize_chara with the same master
			// flag.
			vo.chara_array[i] = CharaProxy.ListDeserialize_chara(chara, a_GetClientMaster);
			// total_power is read only when the masters are read too.
			if (a_GetClientMaster) { vo.chara_array[i].total_power = DictionaryUtil.GetInt(chara, "total_power"); }
		}
		return vo;
	}

	/// <summary>
	/// Parses the "user" object into a new UserDataVO. Plain values are copied key by key,
	/// quest_key and exp_boost go through DeserializeMandateVO, and favorites, tutorial progress,
	/// the ban and appearance characters are handled in the blocks below.
	/// </summary>
	private static UserDataVO DeserializeUserData(Dictionary<string, object> a_user)
	{
		UserDataVO vo = new UserDataVO();
		// A null dictionary gives a default object instead of null.
		if (a_user == null) { return vo; }
		vo.user_id = DictionaryUtil.GetLong(a_user, "user_id");
		vo.user_uqid = DictionaryUtil.GetString(a_user, "user_uqid");
		vo.user_name = DictionaryUtil.GetString(a_user, "user_name");
		vo.user_profile = DictionaryUtil.GetString(a_user, "user_profile");
		vo.user_base = DictionaryUtil.GetString(a_user, "user_base");
		vo.award_id = DictionaryUtil.GetString(a_user, "award_id");
		vo.last_login_time = DictionaryUtil.GetLong(a_user, "last_login_time");
		vo.rank = DictionaryUtil.GetInt(a_user, "rank");
		vo.max_rank = DictionaryUtil.GetInt(a_user, "max_rank");
		vo.exp = DictionaryUtil.GetLong(a_user, "exp");
		// Falls back to an empty list, so exp_table is never null.
		vo.exp_table = DictionaryUtil.GetListLong(a_user, "exp_table") ?? new List<long>();
		vo.gold_coin = DictionaryUtil.GetInt(a_user, "gold_coin");
		vo.silver_coin = DictionaryUtil.GetInt(a_user, "silver_coin");
		vo.copper_coin = DictionaryUtil.GetLong(a_user, "copper_coin");
		vo.challenge_ticket = DictionaryUtil.GetInt(a_user, "challenge_ticket");
		vo.quest_key = DeserializeMandateVO(DictionaryUtil.GetDictionary(a_user, "quest_key"));
		vo.exp_boost = DeserializeMandateVO(DictionaryUtil.GetDictionary(a_user, "exp_boost"));
		vo.curr_chara_cnt = DictionaryUtil.GetInt(a_user, "curr_chara_cnt");
		vo.curr_skl_accessory_cnt = DictionaryUtil.GetInt(a_user, "curr_skl_accessory_cnt");
		vo.max_skl_accessory_cnt = DictionaryUtil.GetInt(a_user, "max_skl_accessory_cnt");
		vo.max_skl_accessory_cnt_limit = DictionaryUtil.GetInt(a_user, "max_skl_accessory_cnt_limit");
		vo.curr_equ_accessory_cnt = DictionaryUtil.GetInt(a_user, "curr_equ_accessory_cnt");
		vo.max_equ_accessory_cnt = DictionaryUtil.GetInt(a_user, "max_equ_accessory_cnt");
		vo.max_equ_accessory_cnt_limit = DictionaryUtil.GetInt(a_user, "max_equ_accessory_cnt_limit");
		vo.curr_follow_cnt = DictionaryUtil.GetInt(a_user, "curr_follow_cnt");
		vo.max_follow_cnt = DictionaryUtil.GetInt(a_user, "max_follow_cnt");
		vo.curr_follower_cnt = DictionaryUtil.GetInt(a_user, "curr_follower_cnt");
		vo.present_cnt = DictionaryUtil.GetInt(a_user, "present_cnt");
		vo.news_cnt = DictionaryUtil.GetInt(a_user, "news_cnt");
		vo.next_quest_id = DictionaryUtil.GetString(a_user, "next_quest_id");
		vo.substitute_chara_id = DictionaryUtil.GetString(a_user, "substitute_chara_id");

		// お気に入り。メインは答えのままSVO.favoriteCharaDictionaryにも残し、マスターの読み込み後に読む。
		vo.favorite = DeserializeFavorite(a_user, SVO.isfavoriteCharaDeserialized);
		System.Collections.IList favorites = a_user.ContainsKey("favorite_chara") ? a_user["favorite_chara"] as System.Collections.IList : null;
		// Only the first favorite entry is kept in raw form. With no list, an empty list, or a
		// non-dictionary first entry, it becomes an empty dictionary, never null.
		SVO.favoriteCharaDictionary = (favorites != null && favorites.Count > 0 ? favorites[0] as Dictionary<string, object> : null) ?? new Dictionary<string, object>();

		// チュートリアル: { "カテゴリ": 進行度 }
		Dictionary<string, object> tutorial = DictionaryUtil.GetDictionary(a_user, "tutorial_progress");
		if (tutorial != null)
		{
			foreach (string key in tutorial.Keys)
			{
				// Keys are category numbers written as strings; for example {"3": 5} sets
				// tutorial_progress[3] to 5. int.Parse throws on a non-numeric key.
				vo.tutorial_progress[int.Parse(key)] = DictionaryUtil.GetInt(tutorial, key);
			}
		}

		// 利用制限
		Dictionary<string, object> ban = DictionaryUtil.GetDictionary(a_user, "account_ban");
		// accountBanVo is set only when the entry exists; otherwise it keeps the UserDataVO
		// default.
		if (ban != null)
		{
			vo.accountBanVo = new AccountBanVO(ban);
		}

		List<Dictionary<string, object>> appearance = DictionaryUtil.GetListDictionary(a_user, "appearance_chara");
		if (appearance != null)
		{
			// Each appearance entry is appended in response order to the list on the new
			// UserDataVO.
			for (int i = 0; i < appearance.Count; i++)
			{
				AppearanceCharaVO chara = new AppearanceCharaVO();
				chara.chara_id = DictionaryUtil.GetString(appearance[i], "chara_id");
				chara.e_mote_id = DictionaryUtil.GetString(appearance[i], "e_mote_id");
				chara.occurrence_from = DictionaryUtil.GetLong(appearance[i], "occurrence_from");
				chara.occurrence_to = DictionaryUtil.GetLong(appearance[i], "occurrence_to");
				chara.validation_to = DictionaryUtil.GetLong(appearance[i], "validation_to");
				vo.appearanceCharaVoList.Add(chara);
			}
		}
		return vo;
	}

	/// <summary>
	/// Parses one login bonus object; DailyLogin uses it both for the main bonus and for each
	/// parallel one.
	/// </summary>
	private static LoginBonusVO DeserializeLoginBonus(Dictionary<string, object> a_bonus)
	{
		LoginBonusVO vo = new LoginBonusVO();
		if (a_bonus == null) { return vo; }
		// Only the current sheet carries progress; the next sheet below reads no progress.
		vo.loginBonusSheet.sheet_id = DictionaryUtil.GetString(a_bonus, "sheet_id");
		vo.loginBonusSheet.sheet_group_id = DictionaryUtil.GetString(a_bonus, "sheet_group_id");
		vo.loginBonusSheet.progress = DictionaryUtil.GetString(a_bonus, "progress");
		vo.loginBonusSheet.image_url = DictionaryUtil.GetString(a_bonus, "image_url");
		vo.loginBonusSheet.text = DictionaryUtil.GetString(a_bonus, "text");
		DeserializeLoginBonusDays(a_bonus, vo.loginBonusSheet);
		Dictionary<string, object> next = DictionaryUtil.GetDictionary(a_bonus, "next_sheet");
		// Without a "next_sheet" entry, nextLoginBonusSheet stays as the LoginBonusVO constructor
		// made it.
		if (next != null)
		{
			vo.nextLoginBonusSheet.sheet_id = DictionaryUtil.GetString(next, "sheet_id");
			vo.nextLoginBonusSheet.sheet_group_id = DictionaryUtil.GetString(next, "sheet_group_id");
			vo.nextLoginBonusSheet.image_url = DictionaryUtil.GetString(next, "image_url");
			vo.nextLoginBonusSheet.text = DictionaryUtil.GetString(next, "text");
			DeserializeLoginBonusDays(next, vo.nextLoginBonusSheet);
		}
		vo.loginBonusReward = DeserializeLoginBonusItems(List(a_bonus, "reward"));
		vo.loginBonusAddReward = DeserializeLoginBonusItems(List(a_bonus, "add_reward"));
		// The comeback bonus uses the general reward parser, while reward and add_reward use the
		// login bonus item parser.
		vo.comebackBonusReward = ItemBoxProxy.DeserializeRewardList(DictionaryUtil.GetListDictionary(a_bonus, "comeback_bonus"));
		// ログインボーナスのアイコンはIDで種類を決める(OutGameUtility.GetIconType)ので、IDが種類名の通貨はIDを持たない
		foreach (RewardBase reward in vo.comebackBonusReward)
		{
			// For example, a reward whose id equals its reward_type gets an empty id, while a
			// reward with its own id keeps it.
			if (reward.m_RewardId == reward.reward_type) { reward.m_RewardId = string.Empty; }
		}
		return vo;
	}

	/// <summary>
	/// シートの日ごとの報酬(item_info_day1～7)
	/// </summary>
	private static void DeserializeLoginBonusDays(Dictionary<string, object> a_sheet, LoginBonusSheetVO a_vo)
	{
		// All seven day lists are read the same way and replaced on every call.
		a_vo.item_info_day1 = DeserializeLoginBonusItems(List(a_sheet, "item_info_day1"));
		a_vo.item_info_day2 = DeserializeLoginBonusItems(List(a_sheet, "item_info_day2"));
		a_vo.item_info_day3 = DeserializeLoginBonusItems(List(a_sheet, "item_info_day3"));
		a_vo.item_info_day4 = DeserializeLoginBonusItems(List(a_sheet, "item_info_day4"));
		a_vo.item_info_day5 = DeserializeLoginBonusItems(List(a_sheet, "item_info_day5"));
		a_vo.item_info_day6 = DeserializeLoginBonusItems(List(a_sheet, "item_info_day6"));
		a_vo.item_info_day7 = DeserializeLoginBonusItems(List(a_sheet, "item_info_day7"));
	}

	/// <summary>
	/// Turns each dictionary into one loginBonusRewardItemVO and keeps the input order.
	/// </summary>
	private static List<loginBonusRewardItemVO> DeserializeLoginBonusItems(List<Dictionary<string, object>> a_items)
	{
		List<loginBonusRewardItemVO> result = new List<loginBonusRewardItemVO>();
		foreach (Dictionary<string, object> item in a_items)
		{
			loginBonusRewardItemVO vo = new loginBonusRewardItemVO();
			vo.reward_type = DictionaryUtil.GetString(item, "reward_type");
			vo.id = DictionaryUtil.GetString(item, "id");
			vo.type = DictionaryUtil.GetString(item, "type");
			// cnt is assigned only when the key is present, so a missing count keeps the
			// loginBonusRewardItemVO default.
			if (item.ContainsKey("cnt")) { vo.cnt = DictionaryUtil.GetInt(item, "cnt"); }
			result.Add(vo);
		}
		return result;
	}
}
