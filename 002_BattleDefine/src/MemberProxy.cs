using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ユーザー(メンバー)のAPIと、ログインボーナスマスター(login_bonus_mast)。
/// </summary>
public class MemberProxy
{
	private const string SERVER_DEFINE_KEY = "server_define_type";

	//------------------------------------------------------------------------
	// ログインボーナスマスター
	//------------------------------------------------------------------------
	static bool m_tIsLoadFinish;

	static login_bonus_mast_VOs m_login_bonus_mast_VOs = null;

	public static void mfLoadAsync()
	{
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
		if (PlayerPrefs.HasKey(SERVER_DEFINE_KEY))
		{
			SVO.server_define_type = (ServerDefineType)PlayerPrefs.GetInt(SERVER_DEFINE_KEY);
		}
	}

	//------------------------------------------------------------------------
	// API
	//------------------------------------------------------------------------
	public static BaseProxy m_GetUserData = new BaseProxy();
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
			SVO.user_data.last_login_time = DictionaryUtil.GetLong(response, "last_login_time");
			SVO.user_data.today_fatigue_chara_id = DictionaryUtil.GetString(response, "today_fatigue_chara_id");
			SVO.user_data.today_left_chara_id = DictionaryUtil.GetString(response, "today_left_chara_id");
			SVO.user_data.loginBonusVo = DeserializeLoginBonus(DictionaryUtil.GetDictionary(response, "login_bonus"));
			SVO.user_data.parallelLoginBonusVoList.Clear();
			List<Dictionary<string, object>> parallel = DictionaryUtil.GetListDictionary(response, "parallel_login_bonus");
			if (parallel != null)
			{
				for (int i = 0; i < parallel.Count; i++)
				{
					SVO.user_data.parallelLoginBonusVoList.Add(DeserializeLoginBonus(parallel[i]));
				}
			}
			ItemBoxProxy.SyncUserdataFromReward(response);
		});
	}

	/// <summary>
	/// マイページの表示情報(バナー・キャンペーンなど)とプレゼント・お知らせの数
	/// </summary>
	public static void GetMypageData()
	{
		Call(m_GetMypage, "GetMypageData", new Dictionary<string, object>(), (response) =>
		{
			SVO.mypageDataVo = new MypageDataVO();
			SVO.user_data.present_cnt = DictionaryUtil.GetInt(response, "present_cnt");
			SVO.user_data.news_cnt = DictionaryUtil.GetInt(response, "news_cnt");
		});
	}

	/// <summary>
	/// 他のユーザーの公開情報をSVO.friend_dataに入れる
	/// </summary>
	public static void GetFriendData(long a_user_id)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("user_id", a_user_id);
		Call(m_GetFriendData, "GetPublicUserInfo", parameters, (response) =>
		{
			FriendDataVO vo = new FriendDataVO();
			vo.user_id = DictionaryUtil.GetLong(response, "user_id");
			vo.user_uqid = DictionaryUtil.GetString(response, "user_uqid");
			vo.user_name = DictionaryUtil.GetString(response, "user_name");
			vo.user_profile = DictionaryUtil.GetString(response, "user_profile");
			vo.user_base = DictionaryUtil.GetString(response, "user_base");
			vo.rank = DictionaryUtil.GetInt(response, "rank");
			vo.curr_chara_cnt = DictionaryUtil.GetInt(response, "curr_chara_cnt");
			vo.curr_follow_cnt = DictionaryUtil.GetInt(response, "curr_follow_cnt");
			vo.max_follow_cnt = DictionaryUtil.GetInt(response, "max_follow_cnt");
			vo.curr_follower_cnt = DictionaryUtil.GetInt(response, "curr_follower_cnt");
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
			foreach (System.Reflection.PropertyInfo property in typeof(MemberRecordVO).GetProperties())
			{
				property.SetValue(vo, DictionaryUtil.GetInt(response, property.Name));
			}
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
		Call(m_SNSLinkProxy, "SNSLink", parameters, (response) => { });
	}

	/// <summary>
	/// チュートリアルの進行度を送り、成功したらSVO.user_dataにも入れてa_callbackを呼ぶ
	/// </summary>
	public static void TutorialProgress(int a_category, int a_progress, Action<bool> a_callback = null)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("category", a_category);
		parameters.Add("progress", a_progress);
		// The callback is told whether the call succeeded.
		m_TutorialProgress.Call("TutorialProgress", parameters, (response) =>
		{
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
		if (a_mandate == null) { return new MandateVO(); }
		return new MandateVO(
			DictionaryUtil.GetInt(a_mandate, "curr"),
			DictionaryUtil.GetInt(a_mandate, "max"),
			DictionaryUtil.GetInt(a_mandate, "recovery_speed"),
			DictionaryUtil.GetLong(a_mandate, "first_recovery_time"));
	}

	private static UserDataVO DeserializeUserData(Dictionary<string, object> a_user)
	{
		UserDataVO vo = new UserDataVO();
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

		// チュートリアル: { "カテゴリ": 進行度 }
		Dictionary<string, object> tutorial = DictionaryUtil.GetDictionary(a_user, "tutorial_progress");
		if (tutorial != null)
		{
			foreach (string key in tutorial.Keys)
			{
				vo.tutorial_progress[int.Parse(key)] = DictionaryUtil.GetInt(tutorial, key);
			}
		}

		// 利用制限
		Dictionary<string, object> ban = DictionaryUtil.GetDictionary(a_user, "account_ban");
		if (ban != null)
		{
			vo.accountBanVo = new AccountBanVO(ban);
		}

		List<Dictionary<string, object>> appearance = DictionaryUtil.GetListDictionary(a_user, "appearance_chara");
		if (appearance != null)
		{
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

	private static LoginBonusVO DeserializeLoginBonus(Dictionary<string, object> a_bonus)
	{
		LoginBonusVO vo = new LoginBonusVO();
		if (a_bonus == null) { return vo; }
		vo.loginBonusSheet.sheet_id = DictionaryUtil.GetString(a_bonus, "sheet_id");
		vo.loginBonusSheet.sheet_group_id = DictionaryUtil.GetString(a_bonus, "sheet_group_id");
		vo.loginBonusSheet.progress = DictionaryUtil.GetString(a_bonus, "progress");
		vo.loginBonusSheet.image_url = DictionaryUtil.GetString(a_bonus, "image_url");
		vo.nextLoginBonusSheet.sheet_id = DictionaryUtil.GetString(a_bonus, "next_sheet_id");
		vo.comebackBonusReward = ItemBoxProxy.DeserializeRewardList(DictionaryUtil.GetListDictionary(a_bonus, "comeback_bonus"));
		return vo;
	}
}
