/*
 * Holds static state that lives for the whole process and is shared across scenes. It keeps
 * connection and session values, lists filled from server responses, and the selections one scene
 * writes before loading the next, which the next scene reads in its Start or Update. SetDefault
 * resets the user-related part and rereads the home performance and animation switches from
 * PlayerPrefs. Connection fields, the equipment environments and most screen selections keep their
 * values through it. The methods derive answers from these fields: version comparison, digest and
 * signature lists, the party leader's voice, checks on the continual battle room, and resets of
 * quest navigation state.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static Value Object.
/// サーバーから受け取った値と, シーンをまたいでクライアントが持ち回る値の置き場.
/// 中身を埋めるのは各 Proxy, 読むのは各画面.
/// </summary>
public static class SVO
{
	//=========================================================================
	//  定義.
	//=========================================================================

	/// <summary>クエスト画面へのジャンプ状態 (QuestJumpState に int で入れる).</summary>
	public enum QUEST_JUMP_STATE
	{
		/// <summary>
		/// The only value. SetDefault and ResetJumpPartyFromQuest store it as the int 0 in
		/// QuestJumpState.
		/// </summary>
		NONE = 0,
	}

	/// <summary>セキュリティライブラリの検査を強制的に失敗させるデバッグ指定.</summary>
	public enum SecureLibDebugMode
	{
		NONE = 0,
		EMULATER,
		DEBUGGER_IOS,
		DEBUGGER_AND,
		SIGNATURE,
		DIGEST,
	}

	/// <summary>引き継ぎ時の端末 ID ずれエラーを強制的に起こすデバッグ指定.</summary>
	public enum DeviatedIdErrorMode
	{
		NONE = 0,
		GET_TOKEN,
		ACTIVATE_DEVICE,
	}

	//=========================================================================
	//  接続・認証.
	//=========================================================================

	public static ServerDefineType server_define_type = ServerDefineType.Live;
	public static bool IsDummyProxy = false;
	public static int user_id;
	public static string uuid = string.Empty;
	public static string salt = string.Empty;
	public static string session = string.Empty;
	public static long session_expire;
	public static string sakasho_player_token = string.Empty;
	public static string transaction_id;
	public static string pushNortificationToken = string.Empty;
	public static string CalledAPIName = string.Empty;
	public static float last_api_call_time;
	/// <summary>サーバーの時刻 (ミリ秒の Unix 時刻).</summary>
	public static long server_time;

	public static string latestAppVersion = string.Empty;
	public static string requiredAppVersion = string.Empty;
	public static int masterVersion;
	public static string fileListName = string.Empty;
	public static string prevFileListName = string.Empty;
	public static string localFileListName = string.Empty;
	public static string m_SakashoAssetBaseUrl = string.Empty;
	public static string m_MaintenanceMessage = string.Empty;

	/// <summary>
	/// GetDigest returns these in order, latest first, in a new list each time.
	/// </summary>
	public static List<string> latestCodeDigest = new List<string>();
	public static List<string> olderCodeDigest = new List<string>();
	public static List<string> codeSignatures = new List<string>();
	public static string m_CodeDigest_SecureLib = string.Empty;
	public static string m_Signature_SecureLib = string.Empty;
	/// <summary>
	/// NONE by default, so no check is forced to fail unless this is set.
	/// </summary>
	public static SecureLibDebugMode m_DebugMode_SecureLib = SecureLibDebugMode.NONE;
	public static DeviatedIdErrorMode m_DeviatedDebugModde = DeviatedIdErrorMode.NONE;
	public static int m_DeviatedIdRetryCount;
	public static bool m_DebugMode_HomeEventAlwaysOn = false;

	public static CommonVO common_defines = new CommonVO();

	//=========================================================================
	//  ユーザー.
	//=========================================================================

	public static UserDataVO user_data = new UserDataVO();
	/// <summary>
	/// SetDefault replaces these with new instances. Code that kept a reference to an old instance
	/// still sees the old data.
	/// </summary>
	public static CharaListVO chara_list = new CharaListVO();
	public static PartyListVO party_list = new PartyListVO();
	public static AccessoryListVO accessory_list = new AccessoryListVO();
	public static ItemListVO item_list = new ItemListVO();
	/// <summary>
	/// SetDefault does not reset this or isfavoriteCharaDeserialized.
	/// </summary>
	public static Dictionary<string, object> favoriteCharaDictionary = new Dictionary<string, object>();
	public static bool isfavoriteCharaDeserialized;
	/// <summary>
	/// Starts as null, unlike most of the lists here.
	/// </summary>
	public static List<string> m_KnownAccessoryUniqueIDs;

	//=========================================================================
	//  キャラ画面.
	//=========================================================================

	public static CharaVO on_view_chara = new CharaVO();
	public static CharacterInfoType m_CharacterInfoType = CharacterInfoType.Normal;
	public static string m_TransrateCharacterInfoId;
	public static int m_TransratePartyNo;
	public static bool m_CharaReviseFreeFlg;
	public static bool IsEndBurnishMessageOpen;
	public static bool m_IsChangedNaviCharaCostume;
	public static bool view_emote_by_render_rexture;
	public static bool m_EmoteStepUpdate;
	public static CharaSortVO m_CharaSortVO = new CharaSortVO();
	public static chara_gift_mast_VO m_Chara_gift_mast;
	public static ItemVO m_Chara_Gift_ItemVo_For_Log;
	public static GiftingResponseVo m_GiftingResponseVo = new GiftingResponseVo();
	public static bool m_CallCharaProxyList;
	public static bool m_CallPartyProxyList;
	public static bool m_CallAccessoryProxyList;
	public static bool m_CallItemBoxProxyList;
	public static SkillExtensionResponseVO skill_extension_response;
	public static EquipExtensionResponseVO equip_extension_response;

	/// <summary>1 回に贈れるプレゼントの上限 (MaxGiftCnt の答え. 受け取るまでは既定値).</summary>
	public static int MaxGiftCnt = 99;

	//=========================================================================
	//  装備.
	//=========================================================================

	public static AccessoryEnvironmentVO m_AccessoryEnvironmentVO_List = NewAccessoryEnvironmentVO(AccessoryEnvironmentVO.LIST_MODE_LIST);
	public static AccessoryEnvironmentVO m_AccessoryEnvironmentVO_PowerUp = NewAccessoryEnvironmentVO(AccessoryEnvironmentVO.LIST_MODE_POWER_UP);
	public static AccessoryEnvironmentVO m_AccessoryEnvironmentVO_PowerUpMaterial = NewAccessoryEnvironmentVO(AccessoryEnvironmentVO.LIST_MODE_MATERIAL_POWER_UP);
	public static AccessoryEnvironmentVO m_AccessoryEnvironmentVO_LimitOver = NewAccessoryEnvironmentVO(AccessoryEnvironmentVO.LIST_MODE_LIMIT_OVER);
	public static AccessoryEnvironmentVO m_AccessoryEnvironmentVO_LimitOverMaterial = NewAccessoryEnvironmentVO(AccessoryEnvironmentVO.LIST_MODE_MATERIAL_LIMIT_OVER);
	public static AccessoryEnvironmentVO m_AccessoryEnvironmentVO_Sell = NewAccessoryEnvironmentVO(AccessoryEnvironmentVO.LIST_MODE_SELL);
	public static AccessoryEnvironmentVO m_AccessoryEnvironmentVO_Equip = NewAccessoryEnvironmentVO(AccessoryEnvironmentVO.LIST_MODE_CHARACTER_INFO);

	/// <summary>
	/// 一覧モードで初期化した装備の並び・絞り込み設定.
	/// </summary>
	private static AccessoryEnvironmentVO NewAccessoryEnvironmentVO(int listMode)
	{
		// Init must run with the list mode before the instance is handed out.
		AccessoryEnvironmentVO env = new AccessoryEnvironmentVO();
		env.Init(listMode);
		return env;
	}

	public static AccessoryPowerUpResponseVO m_AccessoryPowerUpResponseVO = new AccessoryPowerUpResponseVO();
	public static AccessoryLimitOverResponseVO m_AccessoryLimitOverResponseVO = new AccessoryLimitOverResponseVO();
	public static AccessorySaleResponseVO m_AccessorySaleResponseVO = new AccessorySaleResponseVO();

	//=========================================================================
	//  クエスト.
	//=========================================================================

	public static List<QuestPartVO> main_quests;
	public static List<EventChapterListVO> event_chapters = new List<EventChapterListVO>();
	public static QuestListVO m_SelectQuestListVO;
	public static QuestVO m_SelectQuestVO;
	public static HelperVO m_SelectHelperVO;
	public static FavoriteCharaIndex m_HelperListTab;
	public static int m_SelectChapterCategoryId;
	public static int m_SelectChapterNo;
	public static int m_SelectQuestPartNo;
	public static int m_QuestDifficulty;
	public static int m_MoveNormalQuestPartCount;
	/// <summary>
	/// Has five slots, all null until they are filled.
	/// </summary>
	public static string[] m_DifficultyStrings = new string[5];
	/// <summary>
	/// Stores a QUEST_JUMP_STATE as an int.
	/// </summary>
	public static int QuestJumpState;
	public static Dictionary<string, object> m_JumpInfoToScene;

	public static QuestVO battle_quest;
	public static QuestVO clear_quest;
	public static string battle_quest_list_type = string.Empty;
	public static PartyVO battle_party;
	public static HelperVO battle_helper;
	public static List<HelperVO> helper_list = new List<HelperVO>();
	public static bool is_battle_actpoint_campaign;
	public static bool m_BattleRetriedFlg;
	public static QuestStartResponseVO m_QuestStartResponseVO;
	public static QuestRegisterBattleVO m_QuestRegisterBattleVO;
	public static QuestRegisterResponseVO m_QuestRegisterResponseVO;
	public static List<bool> m_IsNewRewardItems = new List<bool>();

	public static CoopPartyVO battle_coop_party;
	public static CharaVO battle_coop_chara;

	public static ContinualBattleRoomVO continual_battle_room = new ContinualBattleRoomVO();
	public static PartyVO m_ContinualBattleRoomPartyVO = new PartyVO();

	//=========================================================================
	//  依頼.
	//=========================================================================

	public static List<RequestSlotVO> request_slots = new List<RequestSlotVO>();
	public static List<RequestTypeVO> request_types = new List<RequestTypeVO>();
	public static RequestSlotVO request_proposal;
	public static RequestResultVO request_result;
	public static List<long> complete_request_no = new List<long>();

	//=========================================================================
	//  ショップ・ガチャ・交換所・プレゼント.
	//=========================================================================

	public static ShopItemListVO shop_item_list = new ShopItemListVO();
	public static ShopIapListVO shop_iap_list = new ShopIapListVO();
	public static GoldShopListVO gold_shop;
	public static PurchaseSyncResponseVO purchase_sync_response;
	public static List<ShopBannerVO> m_ShopBannerList = new List<ShopBannerVO>();
	public static bool m_TransformShopToExchange;
	public static List<GachaGroupVO> m_GachaList = new List<GachaGroupVO>();
	public static List<ExchangerVO> m_ExchangerList = new List<ExchangerVO>();
	public static List<ExchangerEventVO> m_ExchangerEventList = new List<ExchangerEventVO>();
	public static List<RewardBase> m_ExchangeRewardList = new List<RewardBase>();
	public static PresentListVO m_PresentList = new PresentListVO();
	public static int m_PresentBoxViewType;
	public static bool m_PresentBoxIsAscendingOrder;
	public static List<RewardBase> m_TutorialRewardList = new List<RewardBase>();

	//=========================================================================
	//  ミッション・称号・お知らせ.
	//=========================================================================

	public static AchievementListVO achievement_list = new AchievementListVO();
	public static AchievementListVO gpgs_achievement_list = new AchievementListVO();
	public static List<AchievementListVO> event_achievement_list = new List<AchievementListVO>();
	public static AchievementRewardVO achievement_reward;
	public static DailyMissionListVO dailyMission_list = new DailyMissionListVO();
	public static DailyMissionRewardVO dailyMission_reward;
	public static int m_AchievementNotReceiveCnt;
	public static bool m_AwakeNotificationFlag;
	/// <summary>
	/// Set before returning from the award list. SQ_UserInfoPageCtrl.Start reads it and clears it
	/// right away.
	/// </summary>
	public static bool m_IsAwardListToBackKey;
	public static NewsboxVO m_NewsVO;
	public static int m_NewsCnt;
	public static bool m_IsNoticeDisplayedMyPageOnce;

	//=========================================================================
	//  フォロー.
	//=========================================================================

	public static FriendDataVO friend_data = new FriendDataVO();
	public static FollowlistVO m_Followlist;
	public static FollowlistVO m_Followerlist;
	public static FollowlistVO m_Blocklist;
	public static FollowlistVO m_FollowUserSearch;
	public static FollowVO m_FollowReleaseResultCount = new FollowVO();
	/// <summary>
	/// Cast to FollowProxy.FollowBy when a follow is sent.
	/// </summary>
	public static int m_FollowBy;
	/// <summary>
	/// 0, or the user's own id, opens the user's own profile.
	/// </summary>
	public static long m_TargetUserId;
	public static string m_JumpFollowUserId = string.Empty;
	public static bool m_EnableFollowAndBlock;
	public static UserDataVO m_UserInfoPageData;
	public static UserInfoViewData m_UserInfoViewData;

	//=========================================================================
	//  マイページ・設定.
	//=========================================================================

	public static MypageDataVO mypageDataVo = new MypageDataVO();
	public static bool m_IsVisitMyPageOnce;
	/// <summary>
	/// SQ_UserInfoPageCtrl copies this in Start and, if it was true, resets it to false in
	/// OnDestroy. SetDefault resets it as well.
	/// </summary>
	public static bool m_IsSceneAdditive;
	public static bool m_IsQuitApplicationAtTittle;
	public static bool m_DrawLineLinkWarningDialog;
	/// <summary>
	/// 1 means the performance plays. SetDefault reloads these three from PlayerPrefs and uses 1
	/// when a key is missing.
	/// </summary>
	public static int m_IsPlaySetting_HomeCompletedReq = 1;
	public static int m_IsPlaySetting_HomeBadMode = 1;
	public static int m_IsPlaySetting_HomeProposalReq = 1;
	public static int m_FPS = 30;
	public static int m_BattleFPS = 60;
	public static int m_vSyncCount = 0;

	//=========================================================================
	//  アドベンチャー.
	//=========================================================================

	public static string _AdventureScenarioID = string.Empty;
	public static string _AdventureCharaID = string.Empty;
	public static bool _AdventureIsReady;
	public static bool _AdventureCallCsRead;
	public static object _AdventureScriptParsed;
	public static int _AdventureSelectorReturnValue;
	public static string _AdventureRestorerStageBgmID = string.Empty;

	//=========================================================================
	//  処理.
	//=========================================================================

	/// <summary>
	/// ゲーム開始時の初期値に戻す.
	/// </summary>
	public static void SetDefault()
	{
		// Only the user, list, battle, jump and request state is reset here. Session and
		// connection fields are left as they are.
		user_data = new UserDataVO();
		chara_list = new CharaListVO();
		party_list = new PartyListVO();
		accessory_list = new AccessoryListVO();
		item_list = new ItemListVO();
		// 一覧が空に戻ったので, 次の List 呼び出しはサーバーに問い合わせる.
		OutGameUtility.OffIncrementalCallApi();
		on_view_chara = new CharaVO();
		battle_quest = null;
		battle_party = null;
		battle_helper = null;
		battle_coop_chara = null;
		QuestJumpState = (int)QUEST_JUMP_STATE.NONE;
		m_JumpInfoToScene = null;
		m_IsVisitMyPageOnce = false;
		m_IsSceneAdditive = false;
		request_slots = new List<RequestSlotVO>();
		request_types = new List<RequestTypeVO>();
		request_proposal = null;
		request_result = null;

		// ホーム演出のスキップ設定 (未設定は 1 = 再生).
		m_IsPlaySetting_HomeCompletedReq = PlayerPrefs.GetInt(OutGameConst.settingPerformancePrefsKeys[0], 1);
		m_IsPlaySetting_HomeBadMode = PlayerPrefs.GetInt(OutGameConst.settingPerformancePrefsKeys[1], 1);
		m_IsPlaySetting_HomeProposalReq = PlayerPrefs.GetInt(OutGameConst.settingPerformancePrefsKeys[2], 1);
		// E-mote アニメーション (未設定は 1 = 再生, 止めるときは 1 コマずつ更新).
		m_EmoteStepUpdate = (PlayerPrefs.GetInt("SETTING_EMOTE_ANIMATION_SWITCH", 1) == 1) ? false : true;
	}

	/// <summary>
	/// API の応答が持つサーバー時刻 (ミリ秒) を受け取る.
	/// </summary>
	public static void SetServerTime(long time)
	{
		server_time = time;
		// Keeps the value here and passes it to TimeUtil, so both hold the same server time.
		TimeUtil.SetServerTime(time);
	}

	/// <summary>
	/// バージョン文字列の 1 要素どうしを数値で比べる. current が next より大きければ true.
	/// </summary>
	public static bool IsMoreThanVersion(string current, string next)
	{
		// Example: "10" against "9" gives 10 > 9, so true, where an ordinal string comparison
		// would put "10" first. Text that does not parse counts as 0.
		return mfVersionNumber(current) > mfVersionNumber(next);
	}

	/// <summary>
	/// バージョン文字列の 1 要素どうしを数値で比べる. current が next より小さければ true.
	/// </summary>
	public static bool IsLessThanVersion(string current, string next)
	{
		// Example: "2" against "10" gives 2 < 10, so true. "x" against "1" gives 0 < 1, so also
		// true.
		return mfVersionNumber(current) < mfVersionNumber(next);
	}

	/// <summary>
	/// 検査するコードダイジェスト. 最新のもの, 続いて古いもの.
	/// </summary>
	public static List<string> GetDigest()
	{
		// A new list each time, so a caller that changes it does not change the static fields.
		List<string> list = new List<string>(latestCodeDigest);
		list.AddRange(olderCodeDigest);
		return list;
	}

	/// <summary>
	/// 検査する署名.
	/// </summary>
	public static List<string> GetSignatures()
	{
		return new List<string>(codeSignatures);
	}

	/// <summary>
	/// 所持キャラから chara_id のキャラを返す (エモートとボイスのマスターを持つ). 無ければ null.
	/// </summary>
	public static CharaVO GetEmoteIdByCharaId(string chara_id)
	{
		// Looks the character up by chara_id in chara_list.
		return chara_list.GetCharaVOByCharaId(chara_id);
	}

	/// <summary>
	/// 出撃パーティのリーダーのボイス ID. 出撃パーティが無ければ既定パーティのリーダー.
	/// </summary>
	public static string GetPartyTopCharaVoiceId()
	{
		// The battle party comes first. Outside battle, when battle_party is null, the default
		// party's leader is used.
		PartyVO party = battle_party != null ? battle_party : party_list.default_party;
		// Returns an empty string rather than null when there is no party or no leader.
		if (party == null || party.leader_chara == null)
		{
			return string.Empty;
		}
		return party.leader_chara.voice_key_id;
	}

	/// <summary>
	/// 出撃中のクエストがレベルアップイベント (E5) のものか.
	/// </summary>
	public static bool IsLvUpEvent
	{
		get { return battle_quest_list_type == "E5"; }
	}

	/// <summary>
	/// 連戦の間 (E6) のクエストを遊んでいるか.
	/// </summary>
	public static bool IsPlayingContinualBattle
	{
		get { return battle_quest_list_type == "E6"; }
	}

	/// <summary>
	/// 遊んでいる連戦の間のクエストを全てクリアしているか.
	/// </summary>
	public static bool IsPlayingContinualBattleAllQuestClear
	{
		get
		{
			// Also guards against continual_battle_room having been set to null after its initial
			// instance.
			if (!IsPlayingContinualBattle || continual_battle_room == null)
			{
				return false;
			}
			// Uses the first chapter whose event_id matches. If none matches, the result is false.
			EventChapterListVO eventChapter = event_chapters.Find(x => x.event_id == continual_battle_room.event_id);
			return eventChapter != null && eventChapter.IsAllQuestClear();
		}
	}

	/// <summary>
	/// 開催中の連戦の間 (E6) のイベントがあるか.
	/// </summary>
	public static bool IsOpenedContinualBattleRoomEvent()
	{
		// Needs both the E6 type and a current event window. A room from an ended event does not
		// count.
		return event_chapters.Exists(x => x.event_type == "E6" && x.IsInEventTime());
	}

	/// <summary>
	/// パーティ編成へのジャンプを終える.
	/// </summary>
	public static void ResetJumpPartyFromQuest()
	{
		QuestJumpState = (int)QUEST_JUMP_STATE.NONE;
		// Also clears the party number carried over for the jump, so the next party screen does
		// not reuse it.
		m_TransratePartyNo = 0;
	}

	/// <summary>
	/// クエスト画面で開いていた階層 (カテゴリ, 部, 章, 難易度) を初めに戻す.
	/// </summary>
	public static void ResetJumpQuestPageHierarchy()
	{
		m_SelectChapterCategoryId = 0;
		m_SelectQuestPartNo = 0;
		m_SelectChapterNo = 0;
		// The difficulty resets to the NONE constant, not to 0 like the other three.
		m_QuestDifficulty = OutGameConst.QUEST_DIFFICULTY_NONE;
	}

	private static int mfVersionNumber(string value)
	{
		int number;
		// int.TryParse fails on null, empty text, decimals such as "1.2" and values beyond the int
		// range, and each of these becomes 0. Leading and trailing spaces and a sign are accepted.
		return int.TryParse(value, out number) ? number : 0;
	}
}
