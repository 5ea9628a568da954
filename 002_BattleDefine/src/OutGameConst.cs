/*
 * Holds the constants for the out-game screens, grouped by use: PlayerPrefs keys, voice and sound
 * keys, colours, times, layout values, per-environment server settings and miscellaneous codes.
 * The nested enums and several const ints take their values from constants in CommonDialogCtrl,
 * SoundManagerCtrl and PresentBoxUICtrl. Those values are copied in when this file is compiled.
 * The class has no methods, and no call order is required. Its static readonly arrays, vectors and
 * WaitForSeconds objects are built once by the type initializer and shared by every reader.
 */
using System;
using UnityEngine;

/// <summary>
/// アウトゲーム (ホーム, キャラ, 装備, ショップ, 依頼 ...) の定数.
/// ボイス・サウンド・背景の値は各マスターとアセットのキー.
/// </summary>
public static class OutGameConst
{
	/// <summary>キャラのレアリティ (マスターの rarity).</summary>
	public enum CharaRarity
	{
		/// <summary>
		/// SR is the only named rarity. The enum is backed by int, so any other rarity number from
		/// the master still casts to CharaRarity: it has no name, compares unequal to SR and prints
		/// as its number.
		/// </summary>
		SR = 30,
	}

	/// <summary>共通ダイアログの左ボタン画像.</summary>
	public enum TITLE_COMMON_DIALOG
	{
		/// <summary>
		/// An enum member can only be given a compile-time constant, so BUTTON_TYPE_RED must stay a
		/// const integral value. Its value is copied in at compile time, so a change in
		/// CommonDialogCtrl reaches this enum only after this code is rebuilt.
		/// </summary>
		REDBTN = CommonDialogCtrl.BUTTON_TYPE_RED,
	}

	/// <summary>共通 SE (SoundManagerCtrl.PlayCommonSE の番号).</summary>
	public enum SE_COMMON
	{
		/// <summary>
		/// COMMON_SE_OK is also the value of se_ACCOUNT_OK and SE_common_touch_ok further down, so
		/// casting any of the three gives the same common SE number.
		/// </summary>
		REQSTLIST_RECEIVE_2 = SoundManagerCtrl.COMMON_SE_OK,
	}

	/// <summary>プロフィール背景の色 (属性・レアリティ別).</summary>
	public static class UserInfo
	{
		/// <summary>
		/// Each colour is written as '#' followed by six hex digits, not as a Color32. A caller
		/// must parse the string before using it as a colour. The five element colours come first,
		/// then the two rarity colours.
		/// </summary>
		public const string BG_COLOR_CODE_JIN = "#D86A5A";
		public const string BG_COLOR_CODE_GI = "#5A8AD8";
		public const string BG_COLOR_CODE_REI = "#8A6AD8";
		public const string BG_COLOR_CODE_CHI = "#6AB86A";
		public const string BG_COLOR_CODE_SHIN = "#D8B85A";
		public const string BG_COLOR_CODE_SR = "#C0C0C0";
		public const string BG_COLOR_CODE_UR = "#E0C060";
	}

	//=========================================================================
	//  PlayerPrefs のキー.
	//=========================================================================

	public const string advAutoModeKey = "advAutoModeKey";
	/// <summary>
	/// Each key's text matches its identifier, and PlayerPrefs finds saved values only by that
	/// text. Renaming the C# name is harmless, but editing the string makes every device lose what
	/// it saved under the old key.
	/// </summary>
	public const string charasortvo_info_pprefs_key = "charasortvo_info_pprefs_key";
	public const string charasortvo_party_pprefs_key = "charasortvo_party_pprefs_key";
	public const string charasortvo_request_pprefs_key = "charasortvo_request_pprefs_key";
	public const string finishedLibraryMovieDownload = "finishedLibraryMovieDownload";
	public const string flag_FinishedMovieDownload = "flag_FinishedMovieDownload";
	public const string flag_IsDownloadAll = "flag_IsDownloadAll";
	public const string followsortvo_follow_pprefs_key = "followsortvo_follow_pprefs_key";
	public const string followsortvo_search_pprefs_key = "followsortvo_search_pprefs_key";
	public const string key_ClearAllQuest = "key_ClearAllQuest";
	public const string key_CompleteLineLinkMission = "key_CompleteLineLinkMission";
	public const string key_CompleteTwitterLinkMission = "key_CompleteTwitterLinkMission";
	public const string key_DrawedLineLinkWarningDialog = "key_DrawedLineLinkWarningDialog";
	public const string key_FinishedCharacterInfoTutorialTips = "key_FinishedCharacterInfoTutorialTips";
	public const string key_GotRewardListDatas = "key_GotRewardListDatas";
	public const string key_GpgsIsAutologinSkip = "key_GpgsIsAutologinSkip";
	public const string key_LastLoginMonth = "key_LastLoginMonth";
	public const string key_QuestRecordDatas = "key_QuestRecordDatas";
	public const string key_SaveJumpQuestInfo = "key_SaveJumpQuestInfo";
	public const string key_SaveQuestPageHierarchy = "key_SaveQuestPageHierarchy";
	public const string key_SaveQuestPageOpenEventIds = "key_SaveQuestPageOpenEventIds";
	public const string key_SettingDamageSize = "key_SettingDamageSize";
	/// <summary>
	/// The value saved under this key is read as Merge_TakeOver. key_TakeoverDeviatedIdForAppName
	/// on the next line is a separate key, so deleting one leaves the other saved.
	/// </summary>
	public const string key_TakeoverDeviatedId = "key_TakeoverDeviatedId";
	public const string key_TakeoverDeviatedIdForAppName = "key_TakeoverDeviatedIdForAppName";
	public const string key_ViewContinualBattleRoomAllClearDialog = "key_ViewContinualBattleRoomAllClearDialog";
	public const string key_ViewedBoxGachaIds = "key_ViewedBoxGachaIds";
	public const string key_ViewedNotBoxGachaIds = "key_ViewedNotBoxGachaIds";
	public const string keySaveUserId = "keySaveUserId";
	public const string keySpecialCharaChangeHelpDialogOpend = "keySpecialCharaChangeHelpDialogOpend";
	public const string myPageShowReviewKey = "myPageShowReviewKey";
	public const string NewKnownUniqueIdsKey = "NewKnownUniqueIdsKey";
	public const string OldKnownUniqueIdsKey = "OldKnownUniqueIdsKey";
	public const string ownCharaIds = "ownCharaIds";
	/// <summary>
	/// readonly fixes only the array reference. Any code can still overwrite the three key strings
	/// inside, and the change is seen by every reader for the rest of the run.
	/// </summary>
	public static readonly string[] settingPerformancePrefsKeys = new string[] { "setting_performance_home_completed_req", "setting_performance_home_bad_mood", "setting_performance_home_proposal_req" };
	public const string settingPushSwitchActRecoverKey = "settingPushSwitchActRecoverKey";
	public const string settingPushSwitchRequestKey = "settingPushSwitchRequestKey";
	/// <summary>
	/// This array holds three defaults, and the next line holds three keys in the order bgm, se,
	/// voice. When they are read together by index, index 1 pairs 0.8f with "setting_sound_se", so
	/// both arrays must be reordered or extended together.
	/// </summary>
	public static readonly float[] settingSoundDefaultValues = new float[] { 0.8f, 0.8f, 0.8f };
	public static readonly string[] settingSoundPrefsKeys = new string[] { "setting_sound_bgm", "setting_sound_se", "setting_sound_voice" };
	public const string special_sheet_opened_charaIds_pprefs_key = "special_sheet_opened_charaIds_pprefs_key";
	public const string titleImageCostumeId = "titleImageCostumeId";

	//=========================================================================
	//  ボイス.
	//=========================================================================

	public const string abnomalStateCharaTouchVoiceKey_Bust = "abnomalStateCharaTouchVoiceKey_Bust";
	public const string abnomalStateCharaTouchVoiceKey_Other = "abnomalStateCharaTouchVoiceKey_Other";
	public const string AccessoryConfirmDialogVoiceKey = "AccessoryConfirmDialogVoiceKey";
	/// <summary>
	/// Each voice key array lists variants numbered from _1. Code that picks one by index must stay
	/// below the array's Length, which is 2 here.
	/// </summary>
	public static readonly string[] AccessoryLeaveVoiceKeys = new string[] { "AccessoryLeaveVoiceKeys_1", "AccessoryLeaveVoiceKeys_2" };
	public const string AccessoryLimitOverSuccessVoiceKey = "AccessoryLimitOverSuccessVoiceKey";
	public const string AccessoryLimitOverVoiceKey = "AccessoryLimitOverVoiceKey";
	public const string AccessoryListVoiceKey = "AccessoryListVoiceKey";
	public const string AccessoryNoThingLimitOverVoiceKey = "AccessoryNoThingLimitOverVoiceKey";
	public const string AccessoryNoThingPowerUpVoiceKey = "AccessoryNoThingPowerUpVoiceKey";
	public const string AccessoryPowerUpExcellentVoiceKey = "AccessoryPowerUpExcellentVoiceKey";
	public const string AccessoryPowerUpSuccessVoiceKey = "AccessoryPowerUpSuccessVoiceKey";
	public const string AccessoryPowerUpVoiceKey = "AccessoryPowerUpVoiceKey";
	public const string AccessorySellConfirmVoiceKey = "AccessorySellConfirmVoiceKey";
	public const string AccessorySellResultVoiceKey = "AccessorySellResultVoiceKey";
	public const string AccessorySellVoiceKey = "AccessorySellVoiceKey";
	public static readonly string[] AccessoryTopViewVoiceList = new string[] { "AccessoryTopViewVoiceList_1", "AccessoryTopViewVoiceList_2" };
	public static readonly string[] burnishDustingVoiceKeys = new string[] { "burnishDustingVoiceKeys_1", "burnishDustingVoiceKeys_2" };
	public const string burnishPressedSE = "burnishPressedSE";
	public static readonly string[] burnishResultVoiceKeys = new string[] { "burnishResultVoiceKeys_1", "burnishResultVoiceKeys_2" };
	public static readonly string[] burnishStartVoiceKeys = new string[] { "burnishStartVoiceKeys_1", "burnishStartVoiceKeys_2" };
	public static readonly string[] burnishWipeVoiceKeys = new string[] { "burnishWipeVoiceKeys_1", "burnishWipeVoiceKeys_2" };
	public static readonly string[] characterViewVoiceList = new string[] { "characterViewVoiceList_1", "characterViewVoiceList_2" };
	/// <summary>
	/// This and the other ...DelayTime constants in the block all equal 0.5f. Each is its own
	/// constant, so changing one leaves the rest as they are.
	/// </summary>
	public const float CharaLevelUpVoiceDelayTime = 0.5f;
	public const float CharaTrustUpVoiceDelayTime = 0.5f;
	public const string commonBadmoodVoiceKey = "commonBadmoodVoiceKey";
	public const string equipChangeVoiceKey1 = "equipChangeVoiceKey1";
	public const string equipChangeVoiceKey2 = "equipChangeVoiceKey2";
	public const string giftingTrustLevelUpFiveVoiceKey = "giftingTrustLevelUpFiveVoiceKey";
	public const string giftingTrustLevelUpSevenVoiceKey = "giftingTrustLevelUpSevenVoiceKey";
	public const string giftingTrustLevelUpSixVoiceKey = "giftingTrustLevelUpSixVoiceKey";
	public const string infoBoardFavoriteButtonVoiceKey = "infoBoardFavoriteButtonVoiceKey";
	public const string infoBoardVoiceButtonVoiceKey = "infoBoardVoiceButtonVoiceKey";
	public const string infoBoardVoiceButtonVoiceKey2 = "infoBoardVoiceButtonVoiceKey2";
	public const string myPageFatigueVoiceKey = "myPageFatigueVoiceKey";
	public const string myPageGogoVoiceKey = "myPageGogoVoiceKey";
	public const string myPageGozenVoiceKey = "myPageGozenVoiceKey";
	/// <summary>
	/// myPageLeaveNoVoiceWaitTime (30f) and myPageLeaveWithVoiceWaitTime (60f) form a pair with the
	/// shorter wait first. shopLeaveNoVoiceWaitTime and shopLeaveWithVoiceWaitTime below repeat the
	/// same two values for the shop.
	/// </summary>
	public const float myPageLeaveNoVoiceWaitTime = 30f;
	public const string myPageLeaveVoiceKey1 = "myPageLeaveVoiceKey1";
	public const string myPageLeaveVoiceKey2 = "myPageLeaveVoiceKey2";
	public const float myPageLeaveWithVoiceWaitTime = 60f;
	public const string myPageLeftVoiceKey = "myPageLeftVoiceKey";
	public const string myPageShinyaVoiceKey = "myPageShinyaVoiceKey";
	public const string myPageYoruVoiceKey = "myPageYoruVoiceKey";
	public static readonly string[] NaviCharaLeaveVoiceKeys = new string[] { "NaviCharaLeaveVoiceKeys_1", "NaviCharaLeaveVoiceKeys_2" };
	public static readonly string[] NaviCharaSubstituteVoices = new string[] { "NaviCharaSubstituteVoices_1", "NaviCharaSubstituteVoices_2" };
	public const string newCharaEntryVoiceKey = "newCharaEntryVoiceKey";
	public const string requestEndVoiceKey = "requestEndVoiceKey";
	public const float RequestExcellentVoiceDelayTime = 0.5f;
	public const string requestExcellentVoiceKey = "requestExcellentVoiceKey";
	public const float RequestFailureVoiceDelayTime = 0.5f;
	public const string requestFailureVoiceKey = "requestFailureVoiceKey";
	public const string requestNaviAllSlotBusyVoiceKey = "requestNaviAllSlotBusyVoiceKey";
	public const string requestNaviAllSlotFreeVoiceKey = "requestNaviAllSlotFreeVoiceKey";
	public const string requestNaviCheerEventVoiceKey = "requestNaviCheerEventVoiceKey";
	public const string requestNaviCompletedSlotVoiceKey = "requestNaviCompletedSlotVoiceKey";
	/// <summary>
	/// Unlike most voice arrays here, this one holds three variants, so valid indices run from 0 to
	/// 2.
	/// </summary>
	public static readonly string[] requestNaviNormalVoiceKeys = new string[] { "requestNaviNormalVoiceKeys_1", "requestNaviNormalVoiceKeys_2", "requestNaviNormalVoiceKeys_3" };
	public const string requestStartVoiceKey = "requestStartVoiceKey";
	public const float RequestSuccessVoiceDelayTime = 0.5f;
	public const string requestSuccessVoiceKey = "requestSuccessVoiceKey";
	public const string reviseSheetVoiceKey = "reviseSheetVoiceKey";
	public const string reviseStrengthVoiceKey1 = "reviseStrengthVoiceKey1";
	public const string reviseStrengthVoiceKey2 = "reviseStrengthVoiceKey2";
	public const string settingVoiceVolumeConfirmKey = "settingVoiceVolumeConfirmKey";
	public static readonly string[] shopAddedNewExchangeItemVoiceList = new string[] { "shopAddedNewExchangeItemVoiceList_1", "shopAddedNewExchangeItemVoiceList_2" };
	public const string shopAfterPurchaseVoice = "shopAfterPurchaseVoice";
	public const string shopConfirmExchangeItem = "shopConfirmExchangeItem";
	public static readonly string[] shopExchangeTopViewVoiceList = new string[] { "shopExchangeTopViewVoiceList_1", "shopExchangeTopViewVoiceList_2" };
	public static readonly string[] shopItemListViewVoiceList = new string[] { "shopItemListViewVoiceList_1", "shopItemListViewVoiceList_2" };
	public const float shopLeaveNoVoiceWaitTime = 30f;
	public static readonly string[] shopLeaveVoiceList = new string[] { "shopLeaveVoiceList_1", "shopLeaveVoiceList_2" };
	public const float shopLeaveWithVoiceWaitTime = 60f;
	public const string shopResultExchangeItem = "shopResultExchangeItem";
	public static readonly string[] shopTopViewVoiceList = new string[] { "shopTopViewVoiceList_1", "shopTopViewVoiceList_2" };
	public const string trustLevelFourVoiceKey = "trustLevelFourVoiceKey";
	public const string trustLevelOneVoiceKey = "trustLevelOneVoiceKey";
	public const string trustLevelSevenVoiceKey = "trustLevelSevenVoiceKey";
	public const string trustLevelupSE = "trustLevelupSE";
	/// <summary>
	/// Nine keys, _1 to _9, sit at indices 0 to 8. If the array is indexed by a trust level L,
	/// level L reads index L - 1. Level 9 is then the last valid level, and 0 or 10 would throw
	/// IndexOutOfRangeException.
	/// </summary>
	public static readonly string[] trustLevelVoiceArray = new string[] { "trustLevelVoiceArray_1", "trustLevelVoiceArray_2", "trustLevelVoiceArray_3", "trustLevelVoiceArray_4", "trustLevelVoiceArray_5", "trustLevelVoiceArray_6", "trustLevelVoiceArray_7", "trustLevelVoiceArray_8", "trustLevelVoiceArray_9" };
	public static readonly string[] trustLVUpVoiceKeys = new string[] { "trustLVUpVoiceKeys_1", "trustLVUpVoiceKeys_2" };
	public const float UserLevelUpVoiceDelayTime = 0.5f;
	public static readonly string[] voice_gameStarts = new string[] { "voice_gameStarts_1", "voice_gameStarts_2" };
	public static readonly string[] voice_titles = new string[] { "voice_titles_1", "voice_titles_2" };

	//=========================================================================
	//  サウンド.
	//=========================================================================

	public const string bgm_Shop = "bgm_Shop";
	/// <summary>
	/// The string entries in this block are asset keys looked up by name. The int entries further
	/// down are common SE numbers whose values come from SoundManagerCtrl.
	/// </summary>
	public const string CharaGetDialogSE = "CharaGetDialogSE";
	public const string DailyMissionBgmKey = "DailyMissionBgmKey";
	public const float delayTime_RewardGetSE = 0.3f;
	public const string giftingMarvelousSEKey = "giftingMarvelousSEKey";
	public const string giftingNormalSEKey = "giftingNormalSEKey";
	public const string infoBgmKey = "infoBgmKey";
	public const string loginBonusFallListSEKey = "loginBonusFallListSEKey";
	public const string loginBonusGetItemSEKey = "loginBonusGetItemSEKey";
	public const string NoticeBgmKey = "NoticeBgmKey";
	public const string requestExcellentSEKey = "requestExcellentSEKey";
	public const string requestFailureSEKey = "requestFailureSEKey";
	public const string requestGaugeLevelupSE = "requestGaugeLevelupSE";
	public const string requestGaugeSE = "requestGaugeSE";
	public const string requestSuccessSEKey = "requestSuccessSEKey";
	public const string requestWalkingSE = "requestWalkingSE";
	public const string reviseEffectSEKey = "reviseEffectSEKey";
	public const string revisePanelFinalEffectSEKey = "revisePanelFinalEffectSEKey";
	public const string revisePanelFirstEffectSEKey = "revisePanelFirstEffectSEKey";
	public const string revisePanelSecondEffectSEKey = "revisePanelSecondEffectSEKey";
	public const string reviseSpecialSheetCompleteEffectSEKey = "reviseSpecialSheetCompleteEffectSEKey";
	public const string reviseSpecialSheetOpenEffectSEKey = "reviseSpecialSheetOpenEffectSEKey";
	public const string rewardGetSE_CopperCoin = "rewardGetSE_CopperCoin";
	public const string rewardGetSE_GoldCoin = "rewardGetSE_GoldCoin";
	public const string rewardGetSE_NewItem = "rewardGetSE_NewItem";
	public const string rewardGetSE_OtherItem = "rewardGetSE_OtherItem";
	public const string se_ACCESSORY_LIMITOVER = "se_ACCESSORY_LIMITOVER";
	public const string se_ACCESSORY_MOVIE_GAUGE_LEVEL_UP = "se_ACCESSORY_MOVIE_GAUGE_LEVEL_UP";
	public const string se_ACCESSORY_MOVIE_GAUGEUP = "se_ACCESSORY_MOVIE_GAUGEUP";
	public const string se_ACCESSORY_MOVIE_LEVEL_UP = "se_ACCESSORY_MOVIE_LEVEL_UP";
	public const string se_ACCESSORY_MOVIE_SPHERE_ROTATION = "se_ACCESSORY_MOVIE_SPHERE_ROTATION";
	public const string se_ACCESSORY_MOVIE_WINDOW_FLASH = "se_ACCESSORY_MOVIE_WINDOW_FLASH";
	public const string se_ACCESSORY_POWERUP_EXCELLENT = "se_ACCESSORY_POWERUP_EXCELLENT";
	public const string se_ACCESSORY_POWERUP_SUCCESS = "se_ACCESSORY_POWERUP_SUCCESS";
	public const string se_ACCESSORY_SELL = "se_ACCESSORY_SELL";
	public const string se_AccessoryItemLock = "se_AccessoryItemLock";
	public const string se_AccessoryItemUnlock = "se_AccessoryItemUnlock";
	/// <summary>
	/// se_ACCOUNT_CANCEL, SE_common_touch_back and se_GO_TO_BACK_PAGE all equal COMMON_SE_CANCEL,
	/// so code cannot tell them apart by value. A switch over these constants cannot list two of
	/// them as separate cases.
	/// </summary>
	public const int se_ACCOUNT_CANCEL = SoundManagerCtrl.COMMON_SE_CANCEL;
	public const int se_ACCOUNT_OK = SoundManagerCtrl.COMMON_SE_OK;
	public const int se_CHANGE_TAP = SoundManagerCtrl.COMMON_SE_TAB_TAP;
	/// <summary>
	/// SE_common_touch maps to DECIDE and SE_common_touch_2 maps to SELECT. They are different
	/// common sounds even though the names differ only by the suffix.
	/// </summary>
	public const int SE_common_touch = SoundManagerCtrl.COMMON_SE_DECIDE;
	public const int SE_common_touch_2 = SoundManagerCtrl.COMMON_SE_SELECT;
	public const int SE_common_touch_back = SoundManagerCtrl.COMMON_SE_CANCEL;
	public const int SE_common_touch_close = SoundManagerCtrl.COMMON_SE_CLOSE;
	public const int SE_common_touch_ok = SoundManagerCtrl.COMMON_SE_OK;
	public const string se_GachaCameraRun = "se_GachaCameraRun";
	public const string se_GachaDoorOpen = "se_GachaDoorOpen";
	public const string se_GachaNR = "se_GachaNR";
	public const string se_GachaRenditionBGM = "se_GachaRenditionBGM";
	public const string se_GachaSR = "se_GachaSR";
	public const string se_GachaUR = "se_GachaUR";
	public const int se_GO_TO_BACK_PAGE = SoundManagerCtrl.COMMON_SE_CANCEL;
	public const int se_PAGE_CHANGE = SoundManagerCtrl.COMMON_SE_PAGE_CHANGE;
	public const string se_QuestClearMission = "se_QuestClearMission";
	public const string se_QuestResultStatusUp = "se_QuestResultStatusUp";
	public const string se_QuestResultUserLevelUp = "se_QuestResultUserLevelUp";
	public const string se_ShopPurchaseGold = "se_ShopPurchaseGold";
	public const string se_TutorialGachaRenditionBGM = "se_TutorialGachaRenditionBGM";
	public const string sortieButtonSE = "sortieButtonSE";
	public const string treasureBoxOpenSE_Normal = "treasureBoxOpenSE_Normal";
	public const string treasureBoxOpenSE_Rare = "treasureBoxOpenSE_Rare";

	//=========================================================================
	//  色.
	//=========================================================================

	public static readonly Color32 Accessory_Text_Normal_color = new Color32(255, 255, 255, 255);
	/// <summary>
	/// Accessory_Text_Warning_color and exchangeWarningColor hold the same RGBA value but are
	/// separate fields. Changing one does not change the other.
	/// </summary>
	public static readonly Color32 Accessory_Text_Warning_color = new Color32(255, 80, 80, 255);
	public static readonly Color32 exchangeWarningColor = new Color32(255, 80, 80, 255);
	public static readonly Color32 InvalidCollectivelyReceiveColorOutline = new Color32(90, 90, 90, 255);
	public static readonly Color32 InvalidCollectivelyReceiveColorText = new Color32(200, 200, 200, 255);
	/// <summary>
	/// The Level, Param and Trust titles each come as a Top, Bottom and Outline triple. Top is
	/// white in all three, and a new title style needs all three entries.
	/// </summary>
	public static readonly Color32 LevelTitleTextColorBottom = new Color32(200, 230, 255, 255);
	public static readonly Color32 LevelTitleTextColorOutline = new Color32(30, 60, 120, 255);
	public static readonly Color32 LevelTitleTextColorTop = new Color32(255, 255, 255, 255);
	public static readonly Color32 NormalButtonTitleColor = new Color32(30, 60, 120, 255);
	public static readonly Color32 ParamTitleTextColorBottom = new Color32(255, 230, 170, 255);
	public static readonly Color32 ParamTitleTextColorOutline = new Color32(120, 70, 20, 255);
	public static readonly Color32 ParamTitleTextColorTop = new Color32(255, 255, 255, 255);
	/// <summary>
	/// Unlike the Color32 fields around them, the two quest helper tab outline colours are
	/// '#'-prefixed strings and must be parsed before use.
	/// </summary>
	public const string QUEST_HELPER_ACTIVE_TAB_OUTLINE_COLOR_CODE = "#7A4A1E";
	public const string QUEST_HELPER_INACTIVE_TAB_OUTLINE_COLOR_CODE = "#5A5A5A";
	public static readonly Color32 RedButtonTitleColor = new Color32(120, 20, 20, 255);
	public static readonly Color32 settingSwitchTextColor_Off = new Color32(150, 150, 150, 255);
	public static readonly Color32 settingSwitchTextColor_On = new Color32(255, 255, 255, 255);
	public static readonly Color32 TrustTitleTextColorBottom = new Color32(255, 200, 220, 255);
	public static readonly Color32 TrustTitleTextColorOutline = new Color32(150, 40, 80, 255);
	public static readonly Color32 TrustTitleTextColorTop = new Color32(255, 255, 255, 255);
	public static readonly Color32 ValidCollectivelyReceiveColorOutline = new Color32(30, 60, 120, 255);
	public static readonly Color32 ValidCollectivelyReceiveColorText = new Color32(255, 255, 255, 255);
	/// <summary>
	/// Warning_Text_Outline_color and warningOutLineColor carry equal values as two independent
	/// fields, so a change to one leaves the other as it is.
	/// </summary>
	public static readonly Color32 Warning_Text_Outline_color = new Color32(160, 0, 0, 255);
	public static readonly Color32 warningOutLineColor = new Color32(160, 0, 0, 255);
	public static readonly Color32 WhiteButtonTitleColor = new Color32(90, 90, 90, 255);

	//=========================================================================
	//  時間.
	//=========================================================================

	public const float burnishCancelMessageCloseDelayTime = 1.5f;
	/// <summary>
	/// One WaitForSeconds object is built once and given to every coroutine that yields it, so no
	/// new one is created per wait. shopTopButtonsAnimationTime and shopTopButtonsAnimationTimeFast
	/// below are shared the same way.
	/// </summary>
	public static readonly WaitForSeconds contentSlideWaitTime = new WaitForSeconds(0.05f);
	public const float CostumeSleepAnimePlayTime = 5f;
	/// <summary>
	/// The gozen, gogo, yoru and shinya pairs each hold a start and an end, with every end at
	/// :59:59. The ranges 4:00–11:59:59, 12:00–17:59:59, 18:00–23:59:59 and 0:00–3:59:59 cover the
	/// day without overlap at whole-second resolution. For example, 14:30 falls only between gogo1
	/// and gogo2.
	/// </summary>
	public static readonly TimeSpan gogo1 = new TimeSpan(12, 0, 0);
	public static readonly TimeSpan gogo2 = new TimeSpan(17, 59, 59);
	public static readonly TimeSpan gozen1 = new TimeSpan(4, 0, 0);
	public static readonly TimeSpan gozen2 = new TimeSpan(11, 59, 59);
	public const float headerTitleDefaultWidth = 400f;
	public const float headerTitleLongWidth = 560f;
	public const float InitialMouseSize = 1.0f;
	public const float InitialPitch = 1.0f;
	public const float InitialTalkSpan = 0.1f;
	public const float InitialVolume = 1.0f;
	public const float LeaveAnimPlayTime = 3f;
	public const float loginBonusBGAnimationSpan = 0.05f;
	public const float loginBonusMarkAnimationSpan = 0.05f;
	public const float messageCaptionSpeed = 0.05f;
	public const float MessageOpenTime = 3f;
	/// <summary>
	/// This is a probability in the range 0 to 1. Compared against a uniform random value, 0.1f
	/// passes about one time in ten.
	/// </summary>
	public const float NaviCharaSleepAnimePlayProbability = 0.1f;
	public const float productionDialogMessageTime = 1.5f;
	public const float reviseEffectPanel2FlashTime = 1.0f;
	public const float reviseEffectPanel3FlashTime = 1.5f;
	public const float reviseEffectPanel4FlashTime = 2.0f;
	public const float reviseEffectWhiteoutTime = 2.5f;
	public const float reviseIconOpenTime = 0.5f;
	/// <summary>
	/// shinya starts at midnight, so 0:00 belongs to shinya. One second after shinya2 is 4:00,
	/// which is gozen1, the start of the next range.
	/// </summary>
	public static readonly TimeSpan shinya1 = new TimeSpan(0, 0, 0);
	public static readonly TimeSpan shinya2 = new TimeSpan(3, 59, 59);
	public static readonly WaitForSeconds shopTopButtonsAnimationTime = new WaitForSeconds(0.3f);
	public static readonly WaitForSeconds shopTopButtonsAnimationTimeFast = new WaitForSeconds(0.1f);
	public static readonly TimeSpan yoru1 = new TimeSpan(18, 0, 0);
	public static readonly TimeSpan yoru2 = new TimeSpan(23, 59, 59);

	//=========================================================================
	//  配置・大きさ.
	//=========================================================================

	public static readonly Vector2 exchangerMaterialItemLayout1 = new Vector2(0f, 0f);
	/// <summary>
	/// For N material items, exchangerMaterialItemLayoutN_k is the offset of item k. Items sit 120
	/// apart and are centred on 0. Two items go to -60 and 60, three to -120, 0 and 120, and four
	/// to -180, -60, 60 and 180.
	/// </summary>
	public static readonly Vector2 exchangerMaterialItemLayout2_1 = new Vector2(-60f, 0f);
	public static readonly Vector2 exchangerMaterialItemLayout2_2 = new Vector2(60f, 0f);
	public static readonly Vector2 exchangerMaterialItemLayout3_1 = new Vector2(-120f, 0f);
	public static readonly Vector2 exchangerMaterialItemLayout3_2 = new Vector2(0f, 0f);
	public static readonly Vector2 exchangerMaterialItemLayout3_3 = new Vector2(120f, 0f);
	public static readonly Vector2 exchangerMaterialItemLayout4_1 = new Vector2(-180f, 0f);
	public static readonly Vector2 exchangerMaterialItemLayout4_2 = new Vector2(-60f, 0f);
	public static readonly Vector2 exchangerMaterialItemLayout4_3 = new Vector2(60f, 0f);
	public static readonly Vector2 exchangerMaterialItemLayout4_4 = new Vector2(180f, 0f);
	/// <summary>
	/// The 5_ group keeps the 120 spacing outward to -300 and 300 and holds six positions, 5_1 to
	/// 5_6.
	/// </summary>
	public static readonly Vector2 exchangerMaterialItemLayout5_1 = new Vector2(-300f, 0f);
	public static readonly Vector2 exchangerMaterialItemLayout5_2 = new Vector2(-180f, 0f);
	public static readonly Vector2 exchangerMaterialItemLayout5_3 = new Vector2(-60f, 0f);
	public static readonly Vector2 exchangerMaterialItemLayout5_4 = new Vector2(60f, 0f);
	public static readonly Vector2 exchangerMaterialItemLayout5_5 = new Vector2(180f, 0f);
	public static readonly Vector2 exchangerMaterialItemLayout5_6 = new Vector2(300f, 0f);
	/// <summary>
	/// The two numbers are the low end of the range, then the high end. Whether an id equal to
	/// either end counts as inside depends on how the caller compares.
	/// </summary>
	public static readonly int[] happybox_itemid_range = new int[] { 1000, 1999 };
	public static readonly Vector2 infoBoardElementIconSize = new Vector2(64f, 64f);
	public static readonly Vector2 infoEquipConfirmDialogSize = new Vector2(900f, 700f);
	public static readonly Vector2 infoFacialExpressionAndSpeechDialogSize = new Vector2(900f, 600f);
	public static readonly Vector2 infoGiftDialogSize = new Vector2(900f, 640f);
	public static readonly Vector2 infoProfileDialogSize = new Vector2(900f, 700f);
	/// <summary>
	/// Each MessageBalloon array holds two entries. FontSize and Interval carry the same numbers,
	/// 26 and 32. An index other than 0 or 1 throws IndexOutOfRangeException.
	/// </summary>
	public static readonly int[] MessageBalloonFontSize = new int[] { 26, 32 };
	public static readonly float[] MessageBalloonInterval = new float[] { 26f, 32f };
	public static readonly float[] MessageBalloonSizeX12 = new float[] { 360f, 440f };
	public static readonly float[] MessageBalloonSizeY1Line = new float[] { 90f, 110f };
	public static readonly float[] MessageBalloonSizeY2Line = new float[] { 120f, 150f };
	public static readonly float[] MessageBalloonSizeY3Line = new float[] { 150f, 190f };
	public static readonly Vector3 normalEmoteScale = Vector3.one;
	/// <summary>
	/// Index 0 equals reviseNoReleasePosition, and index 1 equals reviseDialogReleasedPosition and
	/// reviseReleasePosition, (0, -60). These are copies, not links, so editing one leaves the
	/// others as they are.
	/// </summary>
	public static readonly Vector2[] reviseDialogMaterialItemGrounpPositions = new Vector2[] { new Vector2(0f, 0f), new Vector2(0f, -60f) };
	public static readonly Vector2 reviseDialogReleasedPosition = new Vector2(0f, -60f);
	public static readonly Vector2 reviseNoReleasePosition = new Vector2(0f, 0f);
	public static readonly Vector2 reviseReleasePosition = new Vector2(0f, -60f);

	//=========================================================================
	//  サーバー.
	//=========================================================================

	public const string sakashoAssetBaseUrlASIA = "https://asia-asset.game-server.example/";
	/// <summary>
	/// There is one asset base per server environment, and the caller picks the one that matches
	/// its environment. Each environment also has a common key field and a game id field below,
	/// with a matching suffix.
	/// </summary>
	public const string sakashoAssetBaseUrlDev = "https://dev-asset.game-server.example/";
	public const string sakashoAssetBaseUrlKOREA = "https://korea-asset.game-server.example/";
	public const string sakashoAssetBaseUrlKOREAQA = "https://koreaqa-asset.game-server.example/";
	public const string sakashoAssetBaseUrlLIVE = "https://live-asset.game-server.example/";
	public const string sakashoAssetBaseUrlQA = "https://qa-asset.game-server.example/";
	public const string sakashoAssetBaseUrlSTAGE = "https://stage-asset.game-server.example/";
	/// <summary>
	/// The common keys and game ids are static readonly rather than const. Other code reads them
	/// from this class at run time instead of baking a copy into itself at compile time.
	/// </summary>
	public static readonly string sakashoCommonKeyASIA = string.Empty;
	public static readonly string sakashoCommonKeyDev = string.Empty;
	public static readonly string sakashoCommonKeyKOREA = string.Empty;
	public static readonly string sakashoCommonKeyKOREAQA = string.Empty;
	public static readonly string sakashoCommonKeyLIVE = string.Empty;
	public static readonly string sakashoCommonKeyQA = string.Empty;
	public static readonly string sakashoCommonKeyStage = string.Empty;
	public static readonly string sakashoGameIdASIA = string.Empty;
	public static readonly string sakashoGameIdDev = string.Empty;
	public static readonly string sakashoGameIdKOREA = string.Empty;
	public static readonly string sakashoGameIdKOREAQA = string.Empty;
	public static readonly string sakashoGameIdLIVE = string.Empty;
	public static readonly string sakashoGameIdQA = string.Empty;
	public static readonly string sakashoGameIdStage = string.Empty;

	//=========================================================================
	//  その他.
	//=========================================================================

	public const string AccessoryType_Equip = "equ";
	/// <summary>
	/// AccessoryType_Equip and AccessoryType_Skill are string codes. EXTEND_TYPE_EQUIP (1) and
	/// EXTEND_TYPE_SKILL (2) further down are int constants with matching names, and nothing here
	/// converts one set into the other.
	/// </summary>
	public const string AccessoryType_Skill = "skl";
	public const string BATTLE_TYPE_BOSS = "boss";
	/// <summary>
	/// BATTLE_TYPE_BOSS_AND_LIMIT_TIME is a string of its own, so an equality test against
	/// BATTLE_TYPE_BOSS or BATTLE_TYPE_LIMIT_TIME does not match it.
	/// </summary>
	public const string BATTLE_TYPE_BOSS_AND_LIMIT_TIME = "boss_limit_time";
	public const string BATTLE_TYPE_DEFENCE = "defence";
	public const string BATTLE_TYPE_LIMIT_TIME = "limit_time";
	public const string BATTLE_TYPE_ONLY_SCENARIO = "only_scenario";
	public const string bg_AccFrontName = "bg_AccFrontName";
	public const string bg_AccName = "bg_AccName";
	public const string bg_ArcName = "bg_ArcName";
	public const string bg_ExchangeName = "bg_ExchangeName";
	public const string bg_ShopFrontName = "bg_ShopFrontName";
	public const string bg_ShopName = "bg_ShopName";
	/// <summary>
	/// This equals LimitQuestDialogCtrl.ButtonType.ONLY_GOTO_PARTY_DECK, since both are
	/// BUTTON_TYPE_BLUE.
	/// </summary>
	public const int BUTTON_IMAGE_NORMAL = CommonDialogCtrl.BUTTON_TYPE_BLUE;
	/// <summary>
	/// These are two points on one integer scale, with Like (4) below Love (7). A test such as
	/// status &gt;= characterTrustStatusLike also holds for every status that reaches
	/// characterTrustStatusLove.
	/// </summary>
	public const int characterTrustStatusLike = 4;
	public const int characterTrustStatusLove = 7;
	public const string charaSoulID = "charaSoulID";
	public const string charaSpecialSoulID = "charaSpecialSoulID";
	public const int COOP_JOINROOM_RETRY_MAX = 3;
	/// <summary>
	/// copper_coin, gold_coin and silver_coin hold the same strings as rewardtype_copper_coin,
	/// rewardtype_gold_coin and rewardtype_silver_coin. Each pair is two separate constants with
	/// equal text.
	/// </summary>
	public const string copper_coin = "copper_coin";
	public const int CopperStringLength = 8;
	public static readonly string[] defaultCharaIdList = new string[] { "c00570" };
	public static readonly TweenEaseType DefaultGaugeEaseType = TweenEaseType.linear;
	/// <summary>
	/// exchangerSelectCountlowerLimit and exchangerSelectCountOne are both 1, and
	/// exchangerMaxChangeCount is 99. A count clamped between the lower limit and the maximum stays
	/// within 1 to 99. A step of exchangerSelectCountTen from 95 would reach 105 unless it is
	/// clamped.
	/// </summary>
	public const int exchangerMaxChangeCount = 99;
	public const int exchangerSelectCountlowerLimit = 1;
	public const int exchangerSelectCountOne = 1;
	public const int exchangerSelectCountTen = 10;
	public const int EXTEND_TYPE_EQUIP = 1;
	public const int EXTEND_TYPE_SKILL = 2;
	public const int frontUIPresentBoxHeader = 10;
	public const string giftingMarvelous = "marvelous";
	public const int giftMinCnt = 1;
	public const string gold_coin = "gold_coin";
	public const int GoldStringLength = 6;
	public const string item_icon_bg = "bg";
	public const string item_icon_consume = "consume";
	public const string item_icon_costume = "costume";
	public const string item_icon_gift = "gift";
	public const string item_icon_other = "other";
	public const string item_type_mitama = "mitama";
	public const int itemPoolLife = 3;
	public const int JUMP_STATE_NONE = 0;
	public const int JUMP_STATE_WAIT = 8;
	public const string loginBonusBackgroundId = "loginBonusBackgroundId";
	public const string loginBonusFrontBackgroundId = "loginBonusFrontBackgroundId";
	public const int MAX_PARTY_COUNT = 10;
	public const int MessageBalloonBaseCharLength = 12;
	public const string mitsurugiPulsBtn2Key = "mitsurugiPulsBtn2Key";
	public const string mitsurugiPulsBtn3Key = "mitsurugiPulsBtn3Key";
	public const string mitsurugiPulsBtnKey = "mitsurugiPulsBtnKey";
	public const string mitsurugiPulsPanel1Key = "mitsurugiPulsPanel1Key";
	public const string mitsurugiPulsPanel2Key = "mitsurugiPulsPanel2Key";
	public const string mitsurugiPulsPanel3FrontKey = "mitsurugiPulsPanel3FrontKey";
	public const string mitsurugiPulsPanel3Key = "mitsurugiPulsPanel3Key";
	public const string mitsurugiPulsPanel4BackKey = "mitsurugiPulsPanel4BackKey";
	public const string mitsurugiPulsPanel4FrontKey = "mitsurugiPulsPanel4FrontKey";
	public const string mitsurugiPulsPanel4Key = "mitsurugiPulsPanel4Key";
	public const string mitsurugiPulsPanel5frontEndKey = "mitsurugiPulsPanel5frontEndKey";
	public const string mitsurugiPulsPanel5frontLoopKey = "mitsurugiPulsPanel5frontLoopKey";
	public const string mitsurugiPulsPanel5frontstartKey = "mitsurugiPulsPanel5frontstartKey";
	public const string mitsurugiPulsPanel5SeatKey = "mitsurugiPulsPanel5SeatKey";
	public const string mypageBackground_hiru = "mypageBackground_hiru";
	public const string mypageBackground_yoru = "mypageBackground_yoru";
	public const int mypageNewsOverlimitCount = 99;
	/// <summary>
	/// This is a const copied from PresentBoxUICtrl.VIEWTYPE_GETHISTORY at compile time, so it
	/// follows a change there only after a rebuild.
	/// </summary>
	public const int present_box_type_history = PresentBoxUICtrl.VIEWTYPE_GETHISTORY;
	/// <summary>
	/// These two name the values of a bool direction: false means back and true means forward.
	/// </summary>
	public const bool present_page_move_back = false;
	public const bool present_page_move_forward = true;
	public static readonly string[] presentTutorialCharaIdList = new string[] { "g570" };
	public const int purchaseMaxCount = 99;
	/// <summary>
	/// NONE (0), NORMAL (1) and CHALLENGE (2) rise in order, so ordered comparisons work. For
	/// example, difficulty &gt;= QUEST_DIFFICULTY_NORMAL excludes only NONE.
	/// </summary>
	public const int QUEST_DIFFICULTY_CHALLENGE = 2;
	public const int QUEST_DIFFICULTY_NONE = 0;
	public const int QUEST_DIFFICULTY_NORMAL = 1;
	public static readonly byte[] questionMarkPNG = new byte[0];
	public const string RenditionCopper = "copper";
	public const string RenditionEvent = "event";
	/// <summary>
	/// renditionFieldPath and renditionEventFieldPath share the folder gacha/field/. The
	/// renditionFieldName_* strings are bare names with no folder part.
	/// </summary>
	public const string renditionEventFieldPath = "gacha/field/GachaEventField";
	public const string renditionFieldName_bg1 = "bg1";
	public const string renditionFieldName_bg6 = "bg6";
	public const string renditionFieldName_texture_01 = "texture_01";
	public const string renditionFieldName_tourou_texture = "tourou_texture";
	public const string renditionFieldPath = "gacha/field/GachaField";
	public const string RenditionGold = "gold";
	public const int RequestStartEndRendition_CharaSortOrder = 10;
	public const string reviseCompleteEffectKey = "reviseCompleteEffectKey";
	public const string reviseIconEffectKey = "reviseIconEffectKey";
	public const int reviseSpecialReleaseOrder1 = 2;
	public const int reviseSpecialReleaseOrder2 = 4;
	public const string rewardtype_accessory = "accessory";
	public const string rewardtype_chara = "chara";
	public const string rewardtype_copper_coin = "copper_coin";
	public const string rewardtype_gold_coin = "gold_coin";
	public const string rewardtype_item = "item";
	public const string rewardtype_silver_coin = "silver_coin";
	public const string silver_coin = "silver_coin";
	public const int SilverStringLength = 6;
	public const string takeoverAppNameLine = "line";
	public const string takeoverAppNameTwiiter = "twitter";
	public const int TicketStringLength = 4;
	/// <summary>
	/// touchRectId_Body (1) and touchRectId_Bust (2) are distinct ids, so code can tell the two
	/// touch regions apart by number.
	/// </summary>
	public const int touchRectId_Body = 1;
	public const int touchRectId_Bust = 2;
}
