using System;
using System.IO;
using System.Linq;
using BattleDefineStart;
using UnityEngine;
using UnityEngine.StandIn;

/// <summary>
/// Hands a proxy the answer the game's server would send, at the point where it arrives (APIProxy.OnPostFinish),
/// so the proxy's own reader and callbacks run as in the game.
/// </summary>
static class ServerAnswer
{
	/// <summary>Where in the data folder the bundles of a new user's archive lie.</summary>
	const string Archive = "StreamingAssets/Android/Tutorial/Archive";

	/// <summary>
	/// One copy of the start's data folder (the API prefab) a test run, so PlayerPrefs stay out of the shipped one; it goes when
	/// the run's frame loop tests end (<see cref="DataCopy"/>).
	/// </summary>
	public static readonly string DataPath = CopyOfStartData();

	/// <summary>A fresh copy of the shipped data folder, so no PlayerPrefs of an earlier run answer for the player.</summary>
	public static string CopyOfStartData()
	{
		string data = Path.Combine(Path.GetTempPath(), "start-data-" + Guid.NewGuid().ToString("N"));
		foreach (string file in Directory.GetFiles(Launcher.DefaultDataPath, "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(data, Path.GetRelativePath(Launcher.DefaultDataPath, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		return data;
	}

	/// <summary>
	/// Fresh player data on that data folder (and no Sakasho asset server yet: an earlier run's Sakasho start named the https
	/// one, which is not reached), the accessory lists' sort and filter as the game starts them, no call pending
	/// (<see cref="Proxies"/>), the error dialog the proxies use, the internal masters as SQ_Intro loads them before the title
	/// (those the app ships, empty: the title's version and user id read the internal text master; a test gives its own rows with
	/// <see cref="InternalMaster"/> and loads them again), and the text master (which names the coins: Gold, Silver,
	/// Copper, writes an item icon's count "x{0}" and the shop's counts "{0}", and holds the co-op radio chat's stock message
	/// count, none).
	/// </summary>
	public static void Setup()
	{
		Engine.DataPath = DataPath;
		SVO.SetDefault();
		SVO.m_SakashoAssetBaseUrl = string.Empty;
		foreach (AccessoryEnvironmentVO list in new[] { SVO.m_AccessoryEnvironmentVO_List, SVO.m_AccessoryEnvironmentVO_PowerUp, SVO.m_AccessoryEnvironmentVO_PowerUpMaterial,
			SVO.m_AccessoryEnvironmentVO_LimitOver, SVO.m_AccessoryEnvironmentVO_LimitOverMaterial, SVO.m_AccessoryEnvironmentVO_Sell, SVO.m_AccessoryEnvironmentVO_Equip })
		{
			list.m_TabMode.Clear();
			list.m_SortKind.Clear();
			list.m_SortOrderMode.Clear();
			list.m_FilterKind.Clear();
			list.Init(list.m_ListMode);
		}
		foreach (BaseProxy proxy in Proxies)
			proxy.Reset();
		if (SA.m_APIErrorDialogCtrl == null)
			new GameObject("APIErrorDialogCtrl", typeof(RectTransform)).AddComponent<APIErrorDialogCtrl>();
		ExcelMasterUtil.mfLoadInternalAll();
		Master("text_mast_VOs", """
			[{"id":"CURRENCY_GOLD_NAME","text_ja":"Gold"},{"id":"CURRENCY_SILVER_NAME","text_ja":"Silver"},
			{"id":"CURRENCY_COPPER_NAME","text_ja":"Copper"},{"id":"ITEM_ICON_COUNT","text_ja":"x{0}"},{"id":"SHOP_EXTENSION_DIALOG_COUNT_FORMAT","text_ja":"{0}"},{"id":"COOP_RADIOCHAT_TEXT_MAX","text_ja":"0"}]
			""", text_mast_Proxy.mfLoadAsync, text_mast_Proxy.mfIsLoadFinish);
	}

	/// <summary>
	/// A master table (its rows as JSON) as the tutorial's bundled assets hold it, read by its proxy's own load.
	/// A table is read once per test run (the bundle stays cached), so each table is given once.
	/// </summary>
	public static void Master(string name, string rows, Action load, Func<bool> isLoaded)
	{
		Bundle(Engine.DataPath, "excelmaster/" + name.ToLowerInvariant(), ("Assets/ExternalResources/ExcelMaster/" + name + ".asset", "{\"elements\":" + rows + "}"));
		if (SA.m_AssetBundleManager == null)
			new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
		load();
		for (int i = 0; i < 10 && !isLoaded(); i++)
			Engine.RunFrame();
	}

	/// <summary>The tables a chara's client master reads that no run here gives rows of (its picture's position, but where
	/// <paramref name="positions"/> gives them, touch and zoom rects, its attack rates and bgm), empty.</summary>
	public static void EmptyCharaMasters(string positions = "[]")
	{
		Master("chara_image_position_mast_VOs", positions, chara_image_position_mast_Proxy.mfLoadAsync, chara_image_position_mast_Proxy.mfIsLoadFinish);
		Master("chara_touch_rect_mast_VOs", "[]", chara_touch_rect_mast_Proxy.mfLoadAsync, chara_touch_rect_mast_Proxy.mfIsLoadFinish);
		Master("chara_zoom_rect_mast_VOs", "[]", chara_zoom_rect_mast_Proxy.mfLoadAsync, chara_zoom_rect_mast_Proxy.mfIsLoadFinish);
		Master("chara_attack_rate_mast_VOs", "[]", chara_attack_rate_mast_Proxy.mfLoadAsync, chara_attack_rate_mast_Proxy.mfIsLoadFinish);
		Master("chara_bgm_mast_VOs", "[]", chara_bgm_mast_Proxy.mfLoadAsync, chara_bgm_mast_Proxy.mfIsLoadFinish);
	}

	/// <summary>
	/// The masters the data load reads (<see cref="Masters"/>, as SQ_DataLoad and SQ_NewPlayer load them) that data folder
	/// <paramref name="data"/> holds none of yet, empty.
	/// </summary>
	public static void EmptyMasters(string data)
	{
		foreach (string name in Masters.Split(' '))
			if (!File.Exists(Path.Combine(data, Archive, "excelmaster", name + "_vos.bytes")))
				Bundle(data, "excelmaster/" + name + "_vos", ("Assets/ExternalResources/ExcelMaster/" + name + "_VOs.asset", "{\"elements\":[]}"));
	}

	/// <summary>The masters the data load reads (ExcelMasterUtil.mfLoadAll), by their names without "_VOs".</summary>
	const string Masters = "accessory_mast accessory_rebirth_cost_mast accessory_resonance_mast achievement_mast attack award_mast battle_buff_mast "
		+ "battle_chapter_mast battle_quest_chara_set_mast battle_quest_dificality_mast battle_quest_mast battle_quest_mission_mast "
		+ "battle_quest_mission_reward_mast battle_quest_rarity_mast buff_cap_mast chain chara_anime_mast chara_attack_rate_mast chara_bgm_mast "
		+ "chara_effect_mast chara_emote_mast chara_gift_mast chara_image_position_mast chara_leader_skill_level_mast chara_mast chara_sort_mast "
		+ "chara_soul_mast chara_soul_release_mast chara_soul_sheet_mast chara_special_skill_level_mast chara_story_condition_mast "
		+ "chara_touch_rect_mast chara_trust_level_mast chara_voice_mast chara_zoom_rect_mast color compatibility_mast daily_mission_mast effect "
		+ "enemy_ai enemy_coop_trigger_motion_mast enemy_group_ai enemy_mast enemy_resist_mast event_control_mast event_special_effect_mast "
		+ "exchange_mast exchange_ticket_mast gacha_control_mast gacha_group_mast gacha_mast gacha_step_mast game_const_mast growth_mast item_mast "
		+ "login_bonus_mast member_rank_mast motion motion_anim_mast move recommended_force_mast request_mast request_type_mast "
		+ "resident_resource_mast rot se shop_mast text_mast tutorial_battle_mast tutorial_outgame_mast tutorial_party_mast voice_group";

	/// <summary>A bundle the server serves, in data folder <paramref name="data"/> as the new user's archive holds it: its
	/// marker file and its assets (paths inside the bundle's folder).</summary>
	public static void Bundle(string data, string name, params (string path, string text)[] assets)
	{
		string bundle = Path.Combine(data, Archive, name);
		Directory.CreateDirectory(Path.GetDirectoryName(bundle));
		File.WriteAllText(bundle + ".bytes", string.Empty);
		foreach (var asset in assets)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(bundle, asset.path)));
			File.WriteAllText(Path.Combine(bundle, asset.path), asset.text);
		}
	}

	/// <summary>
	/// A Spine object's assets in a bundle's folder <paramref name="dir"/>: its prefab (MeshRenderer, SkeletonAnimation and
	/// <paramref name="part"/> if given) and skeleton data (skins default and normal) with the animations its code plays.
	/// </summary>
	public static (string path, string text)[] Spine(string dir, string prefab, string part, params string[] animations) => new[]
	{
		(dir + prefab + ".prefab", "{\"components\":[\"UnityEngine.MeshRenderer\",\"SkeletonAnimation\"" + (part == null ? "" : ",\"" + part + "\"") + "],\"assets\":{\"skeletonDataAsset\":\"" + prefab + "_SkeletonData.asset\"}}"),
		(dir + prefab + "_SkeletonData.asset", "{\"skeletonJSON\":\"" + prefab + ".json\"}"),
		(dir + prefab + ".json", "{\"bones\":[{\"name\":\"root\"}],\"skins\":{\"default\":{},\"normal\":{}},\"animations\":{" + string.Join(",", animations.Select(a => "\"" + a + "\":{}")) + "}}"),
	};

	/// <summary>A master table the app itself ships (Resources/InternalExcelMaster), in data folder <paramref name="data"/>:
	/// its rows as JSON, read by ExcelMasterUtil.mfLoadInternalAll as SQ_Intro reads them.</summary>
	public static void InternalMaster(string data, string name, string rows)
	{
		File.WriteAllText(Path.Combine(data, "Resources/InternalExcelMaster", name + ".json"), "{\"elements\":" + rows + "}");
	}

	/// <summary>
	/// A successful answer carrying <paramref name="data"/> (and the server's now, "time", as the server's do) for the call the
	/// proxy has just made, or, for an error code ("errors.…"), the server's refusal with that status.
	/// </summary>
	public static void Send(BaseProxy proxy, string data)
	{
		Send(proxy.m_APIProxy, data);
	}

	/// <summary>The same for a call whose proxy the caller does not keep (found by its object, "NameAPIProxy").</summary>
	public static void Send(APIProxy call, string data)
	{
		call.OnPostFinish(data.StartsWith("errors.") ? "{\"status\":\"" + data + "\"}" : "{\"status\":\"0\",\"time\":" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + ",\"data\":" + data + "}");
	}

	/// <summary>
	/// The proxies the game keeps for good, each of one call at a time: a call an earlier run left unanswered (its post went with
	/// that run's scene) would still stand, and the same call of this run would be dropped without a word (BaseProxy.Call).
	/// </summary>
	static readonly BaseProxy[] Proxies =
	{
		AccessoryProxy.m_List, AccessoryProxy.m_PowerUpCheck, AccessoryProxy.m_PowerUp, AccessoryProxy.m_LimitOverCheck, AccessoryProxy.m_LimitOver,
		AccessoryProxy.m_Sale, AccessoryProxy.m_Protect,
		AchievementProxy.AchievementListProxy, AchievementProxy.EventAchievementListProxy, AchievementProxy.AchievementReceiveProxy,
		AchievementProxy.AchievementReceiveAllProxy, AuthProxy.m_CreateUUID, AuthProxy.m_CreateSession, AuthProxy.m_UpdateSakashoToken,
		AuthProxy.m_ActivateDevice, AwardProxy.m_List, AwardProxy.m_Attach, AwardProxy.m_Remove, CbtRewardProxy.m_Search,
		CbtRewardProxy.m_Delete, CharaProxy.m_List, CharaProxy.m_Burnish, CharaProxy.m_ChangeChara, CharaProxy.m_CsRead, CharaProxy.m_GetIdList,
		CharaProxy.m_Gifting, CharaProxy.m_MaxGiftCnt, CharaProxy.m_RankUp, CharaProxy.m_Revise, CharaProxy.m_ReviseCheck,
		CharaProxy.m_SetBackground, CharaProxy.m_SetCostume, CharaProxy.m_SetFavorite, CharaProxy.m_SetSlot, CharaProxy.m_SetTrustState,
		CharaProxy.m_Visit, CommonProxy.m_GetStaticData, CoopQuestProxy.m_SearchRoomList, CoopQuestProxy.m_CreateRoom,
		CoopQuestProxy.m_CoopQuestStart, CoopQuestProxy.m_CoopQuestReady, CoopQuestProxy.m_CoopChangeOwner, CoopQuestProxy.m_CoopQuestRegister,
		DailyMissionProxy.DailyMissionListProxy, DailyMissionProxy.DailyMissionReceiveProxy, DailyMissionProxy.DailyMissionReceiveAllProxy,
		DropProxy.m_DropLocation, ExchangerProxy.m_ExchangerList, ExchangerProxy.m_ExchangerExecute,
		FollowProxy.m_Search, FollowProxy.m_FollowList, FollowProxy.m_Follow, FollowProxy.m_Unfollow, FollowProxy.m_Followerlist,
		FollowProxy.m_Blocklist, FollowProxy.m_Block, FollowProxy.m_Unblock, GachaProxy.m_GachaList, GachaProxy.m_GachaBoxCheck,
		GachaProxy.m_GachaBoxReset, GachaProxy.m_GachaSpin, GachaProxy.m_GachaHistory, GoogleProxy.m_Create, GoogleProxy.m_Search,
		GoogleProxy.m_Update, GoogleProxy.m_Delete, GoogleProxy.m_Google_CreateSession, HalfMonthBoostProxy.m_Insert,
		HalfMonthBoostProxy.m_Select, HalfMonthBoostProxy.m_Update, HalfMonthBoostProxy.m_Delete, ItemBoxProxy.m_List,
		ItemBoxProxy.m_QuestKeyRecovery, MemberProxy.m_GetUserData, MemberProxy.m_DailyLogin, MemberProxy.m_GetMypage,
		MemberProxy.m_GetFriendData, MemberProxy.m_SetName, MemberProxy.m_SetProfile, MemberProxy.m_Record, MemberProxy.m_SNSLinkProxy,
		MemberProxy.m_TutorialProgress, MemberProxy.m_GetTutorialSkipReward, MitamaProxy.m_Insert, MitamaProxy.m_Select, MitamaProxy.m_Delete,
		MonthLimitProductProxy.m_Insert, MonthLimitProductProxy.m_Select, MonthLimitProductProxy.m_Delete, NewsboxProxy.NoticeListProxy,
		NewsboxProxy.NoticeDetailProxy, NewsboxProxy.NoticeReadProxy, NewsboxProxy.NoticeReadAllProxy, NewsboxProxy.NoticeDeleteProxy,
		NewsboxProxy.NoticeDeleteAllProxy, OnceGoldLimitProxy.m_Insert, OnceGoldLimitProxy.m_Select, OnceLimitProductProxy.m_Insert,
		OnceLimitProductProxy.m_Select, PartyProxy.m_List, PartyProxy.m_SetParty, PartyProxy.m_SetDefault, PresentBoxProxy.m_GetPresentList,
		PresentBoxProxy.m_ReceivePresent, PresentBoxProxy.m_ReceiveAllPresent, PresentBoxProxy.m_GetReceiveHistoryList,
		PresentBoxProxy.m_DirectSale, QuestProxy.m_List, QuestProxy.m_Helper, QuestProxy.m_QuestStart, QuestProxy.m_QuestRegister,
		QuestProxy.m_TrialQuestStart, QuestProxy.m_TrialQuestRegister, QuestProxy.m_EventRewardListCall, QuestProxy.m_ContinuousBattleStatus,
		QuestProxy.m_ContinuousBattleResetStatus, QuestProxy.m_ScenarioReadCall, QuestProxy.m_ArchiveCleardScenarioQuestListProxy,
		RequestProxy.m_Check, RequestProxy.m_Proposal, RequestProxy.m_List, RequestProxy.m_Start, RequestProxy.m_Pickup,
		RequestProxy.m_TimeReduction, RequestProxy.m_Abort, RequestProxy.m_Support, ResourceProxy.m_LoadingImageList,
		ResourceProxy.m_ArchiveContentsList, StartPackageProxy.m_Insert, StartPackageProxy.m_Select,
	};
}

/// <summary>Deletes the run's copy of the data folder (<see cref="ServerAnswer.DataPath"/>) once the frame loop tests have run.</summary>
public sealed class DataCopy : IDisposable
{
	public void Dispose()
	{
		Directory.Delete(ServerAnswer.DataPath, true);
	}
}
