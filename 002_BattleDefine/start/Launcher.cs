using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace BattleDefineStart
{
    /// <summary>
    /// Does Unity's part at launch: the first scene's resident managers, the scene table and the first load.
    /// Nothing here decides what the game does.
    /// </summary>
    public static class Launcher
    {
        public const string FirstScene = "SQ_Intro";

        /// <summary>
        /// The controller file of the data folder that every Animator plays unless its prefab names another: the states the
        /// code's common triggers start and the loop states that follow them.
        /// </summary>
        public const string AnimatorController = "Common.controller";

        /// <summary>
        /// The folder of the data folder that stands in for the asset server: the game's asset base (AssetBundleConst's
        /// https address) points at it through file://, so the zip list, the asset lists and the bundles are read from it.
        /// </summary>
        public const string AssetServer = "AssetServer";

        /// <summary>
        /// The objects the first scene holds: the event system, the sound library's initializer and atom, then the resident managers
        /// that register themselves in SA in their Awake, kept across scenes.
        /// </summary>
        public static readonly string[] ResidentManagers =
        {
            "UnityEngine.EventSystems.EventSystem", "CriWareInitializer", "CriAtom", "SQManager", "CommonCanvasCtrl", "HeaderCtrl", "CommonMenuCtrl", "APILoadingCtrl", "ChangeViewLoadingCtrl",
            "TipLoadingCtrl", "CommonDialogCtrl", "APIErrorDialogCtrl", "AssetBundleManager", "ServerResourceManager",
            "ResidentResourceManager", "SoundManagerCtrl", "Adx2Manager", "Adx2Installer", "PhotonNetworkCtrl",
            "cItemIconPoolManager", "FontManager", "AndroidBackKeyCtrl", "HadoopLogManager",
            "ShakePhysicsCtrl", "InputEffectCtrl", "GoogleLoginFlag", "ThreadManager", "WebViewCtrl",
            "MiniCharaManagerCtrl",
        };

        /// <summary>
        /// Resident managers that keep themselves across scenes (their Awake calls DontDestroyOnLoad on themselves), so each
        /// is a root object of its own, as "Resident" is.
        /// </summary>
        static readonly string[] s_OwnRoots = { "ServerResourceManager" };

        /// <summary>
        /// What else an object of the scene carries, where its own code looks it up with GetComponent(InChildren);
        /// a key "Type.field" names what the object that field points at carries (a prefab's root, a child image; for a field
        /// typed as an abstract component, such as a Collider, the concrete one named first is made there).
        /// </summary>
        static readonly Dictionary<string, string[]> s_Parts = new Dictionary<string, string[]>
        {
            { "CommonDialogCtrl", new[] { "UnityEngine.Animator", "DialogAutoResizer" } },
            { "HeaderCtrl", new[] { "UnityEngine.Animator" } },
            { "CommonMenuCtrl", new[] { "UnityEngine.Animator" } },
            { "SQ_CharacterInfoCtrl", new[] { "SQ_CharacterInfo_Burnish", "SQ_CharacterInfo_SortableCharacterList" } },
            { "APILoadingCtrl", new[] { "UnityEngine.CanvasGroup", "CanvasGroupTweenAlpha" } },
            { "ChangeViewLoadingCtrl", new[] { "UnityEngine.CanvasGroup", "CanvasGroupTweenAlpha" } },
            { "TipLoadingCtrl", new[] { "UnityEngine.CanvasGroup", "CanvasGroupTweenAlpha" } },
            { "LogoCtrl", new[] { "UnityEngine.CanvasGroup" } },
            { "MyPageBGCtrl", new[] { "UnityEngine.CanvasGroup" } },
            { "MyPageTickerCtrl", new[] { "UnityEngine.CanvasGroup" } },
            { "MyPageUICtrl", new[] { "UnityEngine.Animator", "UnityEngine.CanvasGroup" } },
            { "EmoteRenderImageCtrl", new[] { "UnityEngine.Animator" } },
            { "MyPageBannerCarouselScroll.m_InfiniteScroll.m_ItemBase", new[] { "MyPageBannerContent" } },
            { "PresentBoxUICtrl", new[] { "UnityEngine.Animator" } },
            { "PresentBoxUICtrl.m_PresentContentPrefab", new[] { "PresentContentCtrl" } },
            { "ShopBackGroundCtrl", new[] { "UnityEngine.UI.Image" } },
            { "ShopFrontBackGroundCtrl", new[] { "UnityEngine.UI.Image" } },
            { "ShopIapListCtrl.m_InfiniteScroll.m_ItemBase", new[] { "CaltavexShopIapContentCtrl" } },
            { "ShopIapListDialogCtrl.m_InfiniteScroll.m_ItemBase", new[] { "CaltavexShopIapContentCtrl" } },
            { "ShopBannerCtrl.m_InfiniteScroll.m_ItemBase", new[] { "ShopBannerContent" } },
            { "Shop_ExchangeBannerCtrl.m_InfiniteScroll.m_ItemBase", new[] { "ExchangerBannerContent" } },
            { "Shop_ExchangeBannerCtrl.m_ScrollRect", new[] { "ScrollSelector" } },
            { "Shop_ExchangeItemListCtrl.m_InfiniteScroll.m_ItemBase", new[] { "Shop_ExchangerItem" } },
            { "ExchangerButtonCtrl.m_ButtonText", new[] { "UiOutline2D" } },
            { "cNoticePageUICtrl.m_InfiniteScroll.m_ItemBase", new[] { "cNoticeContentCtrl" } },
            { "cDailyMissionUICtrl.m_DailyMissionContentInfiniteScroll.m_ItemBase", new[] { "cDailyMissionContentCtrl" } },
            { "cDailyMissionBannerScrollerCtrl.m_InfiniteScroll.m_ItemBase", new[] { "cDailyMissionBannerCtrl" } },
            { "cDailyMissionBannerScrollerCtrl.m_ScrollRect", new[] { "ScrollSelector" } },
            { "CharacterViewMessageCtrl", new[] { "UnityEngine.Animator" } },
            { "PartyCharaOneCtrl.m_ButtonChangeChara", new[] { "FlickInputCtrl" } },
            { "PartySetCtrl", new[] { "UnityEngine.Animator" } },
            { "PartyCharaGroupCtrl", new[] { "UnityEngine.Animator" } },
            { "PartyCharaGroupStatusCtrl", new[] { "UnityEngine.Animator" } },
            { "CharacterInfoBoardCtrl", new[] { "UnityEngine.Animator" } },
            { "CharacterInfoBGCtrl", new[] { "UnityEngine.Animator" } },
            { "CharacterInfoDialogParent", new[] { "UnityEngine.Animator" } },
            { "CharacterReviseSheetDialogCtrl", new[] { "UnityEngine.Animator" } },
            { "CharacterReviseCarouselScroll", new[] { "UnityEngine.Animator" } },
            { "CharacterReviseNumCtrl", new[] { "UnityEngine.Animator" } },
            { "CharacterReviseCarouselScroll.m_ContantPrefab", new[] { "UnityEngine.Animator", "CharacterReviseSheetCtrl" } },
            { "CharacterReviseCarouselScroll.m_ContantPrefab.m_CharacterReviseIconPrefab", new[] { "CharacterReviseIconCtrl" } },
            { "CharacterReviseCarouselScroll.m_PagerPrefab", new[] { "Pager" } },
            { "CharacterReviseCarouselScroll.m_PagerPrefab.PointerPrefab", new[] { "Pointer" } },
            { "CharacterReviseEffectCtrl", new[] { "SkeletonAnimation" } },
            { "CharacterReviseGuideEffectCtrl", new[] { "SkeletonAnimation" } },
            { "CharacterInfoSubMenuCtrl", new[] { "UnityEngine.Animator" } },
            { "CharacterInfoSubMenuCtrl.m_BurnishButton", new[] { "UnityEngine.UI.Image" } },
            { "CharacterInfoSubMenuCtrl./BurnishButtonHolder", new[] { "UnityEngine.RectTransform" } },
            { "CharacterInfoSubMenuCtrl.m_SoulReviceButton", new[] { "UnityEngine.UI.Image" } },
            { "PartyCharaStatusCtrl.m_ElementIconPrefab", new[] { "UnityEngine.RectTransform", "ElementIconCtrl" } },
            { "PartyCharaStatusCtrl.m_CharaTypePrefab", new[] { "CharaTypeIconCtrl" } },
            { "QuestPartyCharaCtrl.m_ElementIconPrefab", new[] { "UnityEngine.RectTransform", "ElementIconCtrl" } },
            { "QuestPartyCharaCtrl.m_CharaTypePrefab", new[] { "CharaTypeIconCtrl" } },
            { "DataLoadProcessBarCtrl", new[] { "UnityEngine.Animator" } },
            { "PictureBookCtrl", new[] { "UnityEngine.Animator" } },
            { "QuestPartListCtrl", new[] { "UnityEngine.Animator" } },
            { "QuestListCtrl", new[] { "UnityEngine.Animator" } },
            { "QuestChapterListCtrl", new[] { "UnityEngine.Animator" } },
            { "QuestEventFooterMenuCtrl", new[] { "UnityEngine.Animator" } },
            { "QuestEventRewardListCtrl", new[] { "UnityEngine.Animator" } },
            { "QuestPartyGroupCtrl", new[] { "UnityEngine.Animator" } },
            { "QuestPartListCtrl.m_InfiniteScroll.m_ItemBase", new[] { "QuestPartCtrl" } },
            { "QuestListCtrl.m_InfiniteScroll.m_ItemBase", new[] { "QuestLineCtrl" } },
            { "QuestLineCtrl.m_TimeLimit./Text", new[] { "UnityEngine.UI.Text" } },
            { "QuestChapterListCtrl.m_InfiniteScroll.m_ItemBase", new[] { "QuestChapterCtrl" } },
            { "QuestHelperListCtrl.m_InfiniteScroll.m_ItemBase", new[] { "QuestHelperCtrl" } },
            { "QuestHelperCtrl.m_ElementIconPrefab", new[] { "UnityEngine.RectTransform", "ElementIconCtrl" } },
            { "QuestEventRewardListCtrl.m_InfiniteScroll.m_ItemBase", new[] { "QuestEventRewardCtrl" } },
            { "QuestBoostRecoverDialogCtrl.m_InfiniteScroll.m_ItemBase", new[] { "QuestBoostRecoverContentCtrl" } },
            { "QuestEventHelpCtrl.m_InfiniteScroll.m_ItemBase", new[] { "UnityEngine.UI.Image" } },
            { "GachaBoxItemListCtrl.m_InfiniteScroll.m_ItemBase", new[] { "GachaBoxContentCtrl" } },
            { "GachaHelpViewCtrl.m_InfiniteScroll.m_ItemBase", new[] { "GachaScrollImage" } },
            { "GachaStepInfoCtrl.m_EffectOneDigitImage", new[] { "FadeZoomEffect" } },
            { "GachaStepInfoCtrl.m_EffectTenDigitImage", new[] { "FadeZoomEffect" } },
            { "GachaTopScreenCtrl.m_AddGoldCoinButton", new[] { "UnityEngine.UI.Image" } },
            { "RequestBGCtrl", new[] { "UnityEngine.Animator" } },
            { "RequestBGCharaCtrl", new[] { "UnityEngine.Animator" } },
            { "RequestSlotListCtrl", new[] { "UnityEngine.Animator" } },
            { "RequestTypeListCtrl", new[] { "UnityEngine.Animator" } },
            { "RequestQuestListCtrl", new[] { "UnityEngine.Animator" } },
            { "RequestQuestInfoCtrl", new[] { "UnityEngine.Animator" } },
            { "RequestTimeReductionDialogCtrl", new[] { "UnityEngine.Animator" } },
            { "RequestResultHeadCtrl", new[] { "UnityEngine.Animator" } },
            { "RequestResultTextCtrl", new[] { "UnityEngine.Animator" } },
            { "RequestResultInfoCtrl", new[] { "UnityEngine.Animator" } },
            { "RequestResultButtonCtrl", new[] { "UnityEngine.Animator" } },
            { "RequestPageLayerCtrl.m_RequestStartRenditionPrefab", new[] { "UnityEngine.Animator", "RequestStartEndRenditionCtrl" } },
            { "RequestSlotListCtrl.m_RequestSlotObject", new[] { "RequestSlotCtrl" } },
            { "RequestTypeListCtrl.m_RequestTypeObject", new[] { "RequestTypeCtrl" } },
            { "RequestQuestListCtrl.m_RequestQuestObject", new[] { "RequestQuestCtrl" } },
            { "SQ_RequestCtrl.m_RequestResultHeaderBG", new[] { "UnityEngine.CanvasGroup", "CanvasGroupTweenAlpha" } },
            { "AwardUICtrl.m_AwardScrollPrefab", new[] { "AwardScrollCtrl" } },
            { "AwardUICtrl.m_AwardScrollPrefab.m_TwoAxisInfiniteScroll.m_ItemBase", new[] { "AwardScrollContent" } },
            { "AwardUICtrl.m_AwardScrollPrefab.m_AwardPrefab", new[] { "UnityEngine.RectTransform", "AwardContentCtrl" } },
            { "AwardBannerTypeScrollCtrl.m_BannerTypeContentPrefab", new[] { "AwardBannerTypeContentCtrl" } },
            { "FollowUICtrl.m_ContentPrefab", new[] { "FollowContentCtrl" } },
            { "SettingAccelerometerInputConfigCtrl.m_Text", new[] { "UiGradation2D" } },
            { "CharacterViewInputCtrl", new[] { "UnityEngine.UI.Image" } },
            { "EmoteRenderImageCtrl.m_ImageRectTransform", new[] { "UnityEngine.UI.RawImage" } },
            { "Pager.PointerPrefab", new[] { "Pointer" } },
            { "UserInfoFavoritePageCtrl.m_ContentPrefab", new[] { "UserInfoFavoriteContentCtrl" } },
            { "CharacterBurnishTextCtrl", new[] { "UnityEngine.Animator" } },
            { "CharacterBurnishWipeCtrl", new[] { "UnityEngine.Animator" } },
            { "DustingItemCtrl", new[] { "UnityEngine.Animator" } },
            { "CharacterBurnishLayerCtrl.m_DustingPowderPrefab", new[] { "UnityEngine.Animator", "DustingPowderCtrl" } },
            { "RewardPrefabCtrl.m_BoxObject", new[] { "SkeletonAnimation" } },
            { "SQ_BattleCtrl.m_BgCanvas", new[] { "UnityEngine.Canvas" } },
            { "BattlePlayer.m_BodyCollider", new[] { "UnityEngine.CapsuleCollider" } },
            { "GachaBannerHorizontalScroller.m_InfiniteScroll.m_ItemBase", new[] { "GachaScrollImage" } },
            { "GachaContent.m_GachaButtonPrefab", new[] { "GachaButtonCtrl" } },
            { "GachaContent.m_TimesFreeGachaButtonPrefab", new[] { "GachaButtonCtrl" } },
            { "GachaRenditionResultCtrl.m_ItemIconPrefab", new[] { "GachaRenditionResultItemIconCtrl" } },
            { "GachaRenditionResultCtrl.m_CharaIconPrefab", new[] { "GachaRenditionResultCharaIconCtrl" } },
            { "GachaRenditionResultCtrl.m_AccessoryIconPrefab", new[] { "GachaRenditionResultAccessoryIconCtrl" } },
            { "GachaRenditionResultCtrl.m_InfiniteScroll.m_ItemBase", new[] { "GachaRenditionResultIconLineObject" } },
            { "SQ_AccessoryCtrl.m_AccessoryPageLayerPrefab", new[] { "AccessoryPageLayerCtrl" } },
            { "SQ_AccessoryCtrl.m_AccessoryListPrefab", new[] { "UnityEngine.Animator", "AccessoryListCtrl" } },
            { "SQ_AccessoryCtrl.m_AccessorySortDialogPrefab", new[] { "UnityEngine.Animator", "AccessorySortDialogCtrl" } },
            { "SQ_AccessoryCtrl.m_AccessoryMoviePrefab", new[] { "AccessoryMovieCtrl" } },
            { "SQ_AccessoryCtrl.m_AccessoryConsumeMaterialDialogPrefab", new[] { "UnityEngine.Animator", "AccessoryConsumeMaterialDialogCtrl" } },
            { "SQ_AccessoryCtrl.m_AccessoryResultPrefab", new[] { "UnityEngine.Animator", "AccessoryResultCtrl" } },
            { "SQ_AccessoryCtrl.m_AccessorySellDialogPrefab", new[] { "UnityEngine.Animator", "AccessorySellDialogCtrl" } },
            { "SQ_AccessoryCtrl.m_AccessoryResultSellPrefab", new[] { "UnityEngine.Animator", "AccessoryResultSellCtrl" } },
            { "SQ_AccessoryCtrl.m_AccessoryTopMenuPrefab", new[] { "UnityEngine.Animator", "AccessoryTopMenuCtrl" } },
            { "SQ_AccessoryCtrl.m_AccessoryTopMenuSubPrefab", new[] { "UnityEngine.Animator", "AccessoryTopMenuSubCtrl" } },
            { "SQ_AccessoryCtrl.m_AccessoryDetailPrefab", new[] { "UnityEngine.Animator", "AccessoryDetailCtrl" } },
            { "SQ_AccessoryCtrl.m_AccessoryPowerUpPrefab", new[] { "UnityEngine.Animator", "AccessoryPowerUpCtrl" } },
            { "SQ_AccessoryCtrl.m_AccessoryPowerUpUnderPrefab", new[] { "AccessoryUnderInfoCtrl" } },
            { "SQ_AccessoryCtrl.m_AccessoryLimitOverPrefab", new[] { "UnityEngine.Animator", "AccessoryLimitOverCtrl" } },
            { "SQ_AccessoryCtrl.m_AccessoryLimitOverUnderPrefab", new[] { "AccessoryUnderInfoCtrl" } },
            { "SQ_AccessoryCtrl.m_AccessorySellPrefab", new[] { "AccessoryUnderInfoCtrl" } },
            { "SQ_AccessoryCtrl.m_AccessoryDropExchangeList", new[] { "UnityEngine.Animator", "AccessoryDropExchangeListCtrl" } },
            { "SQ_AccessoryCtrl.m_AccBackGroundPrefab", new[] { "UnityEngine.UI.Image", "AccessoryBackGroundCtrl" } },
            { "AccessoryListCtrl.m_AccessoryScrollSmallPrefab", new[] { "AccessoryScrollCtrl" } },
            { "AccessoryListCtrl.m_AccessoryScrollPrefab", new[] { "AccessoryScrollCtrl" } },
            { "AccessoryListCtrl.m_AccessoryScrollBigPrefab", new[] { "AccessoryScrollCtrl" } },
            { "AccessoryListCtrl.m_AccessoryNoDispPrefab", new[] { "UnityEngine.UI.Text" } },
            { "AccessoryScrollCtrl.m_TwoAxisInfiniteScroll.m_ItemBase", new[] { "AccessoryScrollContent" } },
            { "AccessoryScrollCtrl.m_AccessoryCtrlPrefab", new[] { "AccessoryCtrl" } },
            { "AccessoryDetailCtrl.m_AccessoryPrefab", new[] { "AccessoryCtrl", "LongPressButtonCtrl" } },
            { "AccessoryDetailCtrl.m_CharaIconPrefab", new[] { "cCharaIconCtrl" } },
            { "AccessoryPowerUpCtrl.m_AccessoryPrefab", new[] { "AccessoryCtrl", "LongPressButtonCtrl" } },
            { "AccessoryLimitOverCtrl.m_AccessoryPrefab", new[] { "AccessoryCtrl", "LongPressButtonCtrl" } },
            { "AccessoryResultCtrl.m_AccessoryPrefab", new[] { "AccessoryCtrl", "LongPressButtonCtrl" } },
            { "AccessoryDropExchangeListCtrl.m_InfiniteScroll.m_ItemBase", new[] { "AccessoryDropExchangeContentCtrl" } },
            { "AccessoryMovieCtrl.m_ResultImage", new[] { "UnityEngine.UI.Image" } },
            { "AccessoryMovieCtrl.m_ItemIcon", new[] { "UnityEngine.MeshRenderer" } },
            { "AccessoryMovieCtrl.m_LvUpResult", new[] { "UnityEngine.Animator" } },
            { "AccessoryMovieCtrl.m_LimitOverResult", new[] { "UnityEngine.Animator" } },
            { "AccessoryMovieCtrl.m_LvUpPrefab", new[] { "UnityEngine.UI.Image" } },
            { "ExchangerMaterialItem.m_NecessaryText", new[] { "UiOutline2D" } },
            { "CharacterBurnishInputCtrl./BurnishInputImage", new[] { "UnityEngine.UI.Image" } },
            { "CharacterReviseReviseDialogCtrl.m_CharacterReviseItemIconPrefab", new[] { "CharacterReviseItemIconCtrl" } },
            { "CharacterReviseItemIconCtrl.m_NeedNum", new[] { "UiOutline2D" } },
            { "ShopItemListCtrl.m_InfiniteScroll.m_ItemBase", new[] { "ShopItemContentCtrl" } },
        };

        /// <summary>
        /// Objects whose Animator plays another controller file of the data folder than the common one (a closed state of another name);
        /// a key "Type.field" names the Animator that field points at, "Type.field[]" each Animator of that list.
        /// </summary>
        static readonly Dictionary<string, string> s_Controllers = new Dictionary<string, string>
        {
            { "CharacterReviseCarouselScroll", "FrameOut.controller" },
            { "QuestPartListCtrl", "FrameOut.controller" },
            { "QuestListCtrl", "FrameOut.controller" },
            { "QuestChapterListCtrl", "FrameOut.controller" },
            { "QuestEventRewardListCtrl", "FrameOut.controller" },
            { "QuestHelperListCtrl.m_Animator", "FrameOut.controller" },
            { "RequestSlotListCtrl", "FrameOut.controller" },
            { "RequestTypeListCtrl", "FrameOut.controller" },
            { "RequestQuestListCtrl", "FrameOut.controller" },
            { "QuestResultScreenCtrl.m_Contents[]", "FrameOut.controller" },
            { "cDailyMissionUICtrl.m_ThisAnimator", "FrameOut.controller" },
            { "AwardBannerTypeContentCtrl.m_Animator", "SlideOut.controller" },
            { "ItemBoxCtrl.m_ContentFadeAnimator", "Fade.controller" },
            { "AccessoryTopMenuCtrl", "FrameOut.controller" },
            { "AccessoryTopMenuSubCtrl", "FrameOut.controller" },
            { "AccessoryPowerUpCtrl", "FrameOut.controller" },
            { "AccessoryLimitOverCtrl", "FrameOut.controller" },
            { "CharacterBurnishTextCtrl", "BurnishText.controller" },
            { "GachaRenditionField.m_Animator", "GachaRenditionField.controller" },
        };

        /// <summary>
        /// Assets ("Type.field", a path of fields) a scene object refers to, by their file in the data folder: the reward box's
        /// Spine skeleton (its closed poses pose_n, pose_r and openings open_n, open_r), on a drop item and on a reward's box;
        /// the revise effects' blank skeleton (each animation OutGameConst names for them, three seconds long), on the
        /// SkeletonAnimation of the effect's own object (m_GameObject, as Unity serializes a component's object).
        /// </summary>
        static readonly Dictionary<string, string> s_Assets = new Dictionary<string, string>
        {
            { "DropItemCtrl.m_BoxAnim.skeletonDataAsset", "Spine/RewardBox_SkeletonData.asset" },
            { "RewardPrefabCtrl.m_BoxObject.skeletonDataAsset", "Spine/RewardBox_SkeletonData.asset" },
            { "CharacterReviseEffectCtrl.m_GameObject.skeletonDataAsset", "Spine/ReviseEffect_SkeletonData.asset" },
        };

        /// <summary>
        /// Fields that point at a part on the object itself (the view that shows and hides the whole object).
        /// </summary>
        static readonly Dictionary<string, string> s_OwnParts = new Dictionary<string, string>
        {
            { "APILoadingCtrl", "m_CanvasGroupAlpha" },
            { "ChangeViewLoadingCtrl", "m_CanvasGroupAlpha" },
            { "TipLoadingCtrl", "m_CanvasGroupAlpha" },
        };

        /// <summary>
        /// Fields ("Type.field", or a path of fields) that point at a prefab the code instantiates, not at an object of the
        /// scene: the start takes that object out of the scene, so that it does not run as a scene object (its copies are made,
        /// and run, as from the prefab).
        /// </summary>
        static readonly string[] s_Prefabs =
        {
            "BattleMap.m_BattleEnemyPrefab",
            "RequestPageLayerCtrl.m_RequestStartRenditionPrefab", "RequestSlotListCtrl.m_RequestSlotObject",
            "RequestTypeListCtrl.m_RequestTypeObject", "RequestQuestListCtrl.m_RequestQuestObject",
            "AwardUICtrl.m_AwardScrollPrefab", "AwardBannerTypeScrollCtrl.m_BannerTypeContentPrefab", "FollowUICtrl.m_ContentPrefab", "UserInfoFavoritePageCtrl.m_ContentPrefab",
            "GachaContent.m_GachaButtonPrefab", "GachaContent.m_TimesFreeGachaButtonPrefab", "GachaHistoryCtrl.m_ContentPrefab",
            "GachaInfoFrameCtrl.m_CharaContentPrefab", "GachaInfoFrameCtrl.m_SkillContentPrefab", "GachaInfoFrameCtrl.m_EquipContentPrefab",
            "GachaRenditionResultCtrl.m_ItemIconPrefab", "GachaRenditionResultCtrl.m_CharaIconPrefab", "GachaRenditionResultCtrl.m_AccessoryIconPrefab",
            "GachaRenditionResultCtrl.m_InfiniteScroll.m_ItemBase",
            "PartyCharaStatusCtrl.m_ElementIconPrefab", "PartyCharaStatusCtrl.m_CharaTypePrefab",
            "QuestHelperCtrl.m_ElementIconPrefab", "QuestPartyCharaCtrl.m_ElementIconPrefab", "QuestPartyCharaCtrl.m_CharaTypePrefab",
            "SortieHistoryDialogCtrl.m_ContentPrefab",
            "CharacterReviseCarouselScroll.m_ContantPrefab", "CharacterReviseCarouselScroll.m_PagerPrefab",
            "CharacterBurnishLayerCtrl.m_DustingPowderPrefab",
            "DropItemRewardCtrl.m_DropItemPrefab", "DropItemRewardListCtrl.m_DropItemPrefab",
            "AccessoryListCtrl.m_AccessoryScrollSmallPrefab", "AccessoryListCtrl.m_AccessoryScrollPrefab", "AccessoryListCtrl.m_AccessoryScrollBigPrefab",
            "AccessoryListCtrl.m_AccessoryNoDispPrefab", "AccessoryDetailCtrl.m_CharaIconPrefab",
            "AccessoryDetailCtrl.m_AccessoryPrefab", "AccessoryPowerUpCtrl.m_AccessoryPrefab", "AccessoryLimitOverCtrl.m_AccessoryPrefab", "AccessoryResultCtrl.m_AccessoryPrefab",
            "CharacterReviseReviseDialogCtrl.m_CharacterReviseItemIconPrefab",
            "AccessoryMovieCtrl.m_LvUpPrefab",
            "GachaHelpViewCtrl.m_Pager.PointerPrefab", "QuestEventHelpCtrl.m_Pager.PointerPrefab",
        };

        /// <summary>
        /// References ("Type.field") the scene leaves empty, where the object's own code loads what it takes, or turns itself
        /// (a rotation target), in its place (no placeholder).
        /// </summary>
        static readonly string[] s_Empty =
        {
            "cItemIconPoolManager.m_PrefabGO",
            "CharacterViewWindowRotateButtonCtrl.m_RotationTarget",
        };

        /// <summary>
        /// Objects ("Type.field", a path of fields) the scene holds switched off, as a prefab file's "inactive" names them.
        /// </summary>
        static readonly string[] s_Inactive =
        {
            "SQ_AccessoryCtrl.m_AccessoryResultPrefab", "AccessoryCtrl.m_RemoveButton",
            "SQ_CharacterBurnishCtrl.m_GoNextObject",
            "Shop_ExchangeDialogCtrl.m_MaterialItemInactiveRoot",
            "SQ_CharacterInfo_View.m_TapScreenUIObject",
        };

        /// <summary>
        /// Objects ("Type.field", a path of fields; "Type.field[]" each of a list) the scene holds below another's (the path of
        /// that one, or "/name" a child of that name that s_Parts gives, "/" the type's own object), as a prefab file's "parents"
        /// puts them: the character info's burnish button in a holder of its own, which its code hides; the shop purchase dialog's
        /// buttons of each currency below the roots of its layouts, which its code shows by the goods' prices; the gacha rendition's
        /// field (its camera and fade) beside its view, which its code hides before the field's fade ends.
        /// </summary>
        static readonly Dictionary<string, string> s_Parents = new Dictionary<string, string>
        {
            { "SQ_CharacterBurnishCtrl.m_SkipButtonCtrl", "m_SkipButtonObject" },
            { "UserInfoPageDialog.m_FollowButton", "m_FollowButtonsParent" }, { "UserInfoPageDialog.m_UnFollowButton", "m_FollowButtonsParent" },
            { "UserInfoPageDialog.m_BlockButton", "m_FollowButtonsParent" }, { "UserInfoPageDialog.m_UnBlockButton", "m_FollowButtonsParent" },
            { "CharacterInfoSubMenuCtrl.m_BurnishButton", "/BurnishButtonHolder" },
            { "LoginBonusUICtrl.m_ItemBoxIconCtrls[]", "m_LoginBonusRoot" },
            { "LoginBonusUICtrl.m_LoginBonusCampaignCtrl", "m_CampaignBonusRoot" },
            { "ShopItemPurchaseDialogCtrl.m_ButtonPurchaseGold", "m_ObjectPurchaseOthers" },
            { "ShopItemPurchaseDialogCtrl.m_ObjectPurchaseOthers_Silver", "m_ObjectPurchaseOthers" },
            { "ShopItemPurchaseDialogCtrl.m_ButtonPurchaseSilverOn", "m_ObjectPurchaseOthers_Silver" },
            { "ShopItemPurchaseDialogCtrl.m_ButtonPurchaseSilverOff", "m_ObjectPurchaseOthers_Silver" },
            { "ShopItemPurchaseDialogCtrl.m_ButtonPurchaseCopperOn", "m_ObjectPurchaseOnlyCopper" },
            { "ShopItemPurchaseDialogCtrl.m_ButtonPurchaseCopperOff", "m_ObjectPurchaseOnlyCopper" },
            { "ShopItemPurchaseDialogCtrl.m_ObjectPurchaseOthers_ItemInfo", "m_ObjectPurchaseOthers" },
            { "ShopItemPurchaseDialogCtrl.m_ButtonIteminfo", "m_ObjectPurchaseOthers_ItemInfo" },
            { "SQ_GachaRenditionCtrl.m_GachaRenditionCtrl.m_GachaRenditionField", "/" },
        };

        /// <summary>
        /// Fields that point at the one object another field of the scene points at (the scene holds it once and both refer
        /// to it; a field of another type, at its part there): from each object of the scene of the type named, the field's path
        /// and the path of the object it shares; "field[]", a list each of whose entries is the part on the other list's entry ("field[]").
        /// </summary>
        static readonly Dictionary<string, (string field, string shared)[]> s_Shared = new Dictionary<string, (string, string)[]>
        {
            { "SQ_GachaCtrl", new[] { ("m_GachaCarouselScroll", "m_GachaTopScreenCtrl.m_GachaCarouselScroll"), ("m_BannerScroller", "m_GachaCarouselScroll.m_GachaBannerScroller"),
                ("m_GachaInfoFrameCtrl", "m_GachaCarouselScroll.m_GachaInfoFrameCtrl"),
                ("m_BoxItemListCtrl", "m_GachaCarouselScroll.m_GachaBoxItemListCtrl") } },
            { "SQ_FollowCtrl", new[] { ("m_FollowUICtrl.m_SearchWindowInput.m_TextComponent", "m_FollowUICtrl.m_SearchWindowInputText") } },
            { "SQ_QuestPageCtrl", new[] { ("m_QuestListCtrl.m_HeaderRectTransform", "m_HeaderLayer") } },
            { "PartyCharaOneCtrl", new[] { ("m_FlickCtrl", "m_ButtonChangeChara") } },
            { "SQ_DailyMissionCtrl", new[] { ("m_DailyMissionPageUICtrl.m_BannerScrollerCtrl.m_ScrollSelector", "m_DailyMissionPageUICtrl.m_BannerScrollerCtrl.m_ScrollRect"),
                ("m_DailyMissionPageUICtrl.m_BannerScrollerCtrl.m_ScrollSelector.m_ScrollRect", "m_DailyMissionPageUICtrl.m_BannerScrollerCtrl.m_ScrollRect") } },
            { "SQ_CharacterInfo_View", new[] { ("m_PlayVoiceButtonCtrl", "m_CharacterViewUICtrl.m_PlayVoiceButtonCtrl"),
                ("m_AnimationButtonCtrl", "m_CharacterViewUICtrl.m_AnimationButtonCtrl"), ("m_FaceButtonCtrl", "m_CharacterViewUICtrl.m_FaceButtonCtrl") } },
            { "Shop_ExchangeDialogCtrl", new[] { ("m_MaterialItemRectTransforms[]", "m_MaterialItems[]") } },
            { "Shop_ExchangeBannerCtrl", new[] { ("m_ScrollSelector", "m_ScrollRect"), ("m_ScrollSelector.m_ScrollRect", "m_ScrollRect") } },
        };

        /// <summary>
        /// Values the scene sets on its object's fields: field name and value (a list's values separated by commas); a key
        /// "Type.field[]" sets that field of each entry of the list, to the values in turn.
        /// </summary>
        static readonly Dictionary<string, (string field, string value)> s_Values = new Dictionary<string, (string, string)>
        {
            { "SQ_Debug_EmoteCtrl", ("m_Mode", "START") },
            { "UserInfoFavoritePageCtrl", ("m_FavoriteIndexList", "SUB_JIN,SUB_GI,SUB_REI,SUB_CHI,SUB_SHIN") },
            { "QuestHelperTabCtrl.m_ContentArray[]", ("m_ContentID", "MAIN,SUB_DEFAULT,SUB_JIN,SUB_GI,SUB_REI,SUB_CHI,SUB_SHIN") },
            { "SQ_AccessoryCtrl.m_AccessoryLimitOverUnderPrefab", ("m_Type", "LIMIT_OVER") },
            { "SQ_AccessoryCtrl.m_AccessorySellPrefab", ("m_Type", "SELL") },
        };

        /// <summary>
        /// Buttons the scene holds whose click it wires to a scene object's method (the button's onClick in the scene): "Type.name",
        /// a button of that name below the object, to the method of the object called.
        /// </summary>
        static readonly Dictionary<string, string> s_Clicks = new Dictionary<string, string>
        {
            { "SQ_CharacterInfo_Story.StoryTabButton", "OnStoryButtonCallback" },
            { "SQ_CharacterInfo_Story.SecretTabButton", "OnSecretButtonCallback" },
        };

        /// <summary>
        /// Input fields ("Type.field") whose events the scene wires to methods of the object (the field's On Value Changed and On End
        /// Edit in the scene): the method a change of the text calls (null for none) and the one the end of the edit calls.
        /// </summary>
        static readonly Dictionary<string, (string changed, string ended)> s_Edits = new Dictionary<string, (string, string)>
        {
            { "UserInfoPageDialog.m_UserNameText", ("OnValueChangedUserName", "OnEndEditUserName") },
            { "UserInfoPageDialog.m_ProfileText", (null, "OnEndEditProfile") },
        };

        /// <summary>
        /// Scenes whose class is not named scene + "Ctrl".
        /// </summary>
        static readonly Dictionary<string, string> s_SceneClasses = new Dictionary<string, string>
        {
            { "SQ_UserInfo", "SQ_UserInfoPageCtrl" },
        };

        /// <summary>
        /// Other objects a scene holds beside its class's object, which its code reaches through their static Instance, or which
        /// run on their own (the shop's limited packages).
        /// </summary>
        static readonly Dictionary<string, string[]> s_SceneObjects = new Dictionary<string, string[]>
        {
            { "SQ_GachaRendition", new[] { "GachaRenditionResultCtrl" } },
            { "SQ_Shop", new[] { "CaltavexShopLimitCtrl" } },
        };

        /// <summary>
        /// Object lists a scene object's own code indexes, filled as the scene fills them: field name (or "field.field" in a
        /// serialized class it holds) and how many blank entries.
        /// </summary>
        static readonly Dictionary<string, (string field, int count)[]> s_Lists = new Dictionary<string, (string, int)[]>
        {
            { "APILoadingCtrl", new[] { ("m_ObjectLoadCharas", 1) } },
            { "TipLoadingCtrl", new[] { ("m_CoopPlayerViewList", 2) } },
            { "ChangeViewLoadingCtrl", new[] { ("m_ObjectLoadCharas", 1) } },
            { "SettingPerformanceSkipConfigCtrl", new[] { ("m_MenuSliders", 3), ("m_MenuButtons", 3), ("m_MenuOnOffTexts", 3), ("m_MenuTexts", 3) } },
            { "SettingDamageSizeCtrl", new[] { ("m_DamageSizeElement", 3) } },
            { "NewCtrl", new[] { ("m_BackgroundSprites", 2) } },
            { "MyPageBGCtrl", new[] { ("m_BackImage", 3) } },
            { "MyPageTickerCtrl", new[] { ("m_TextRectTransform", 2), ("m_Texts", 2) } },
            { "MyPageUICtrl", new[] { ("m_DailyMissionButtonSprites", 2) } },
            { "PresentBoxUICtrl", new[] { ("m_ViewChangeButtons", 5), ("m_TabReceiveSprites", 2), ("m_TabSellSprites", 2) } },
            { "UserInfoFavoriteContentCtrl", new[] { ("m_BgSpriteArray", 2), ("m_RarityFrameSpriteArray", 2), ("m_RarityIconSpriteArray", 2),
                ("m_ContentIcon.m_PositionArray", 4), ("m_ContentIcon.m_ElementSpriteArray", 5), ("m_ContentIcon.m_CharaTypeSpriteArray", 6),
                ("m_EmptySymbol.m_PositionArray", 4), ("m_EmptySymbol.m_ElementSpriteArray", 5), ("m_EmptySymbol.m_CharaTypeSpriteArray", 6) } },
            { "TakeoverViewCtrl", new[] { ("m_SpriteList", 6) } },
            { "PartyCharaRootCtrl", new[] { ("m_PartyCharaOneCtrl", 3) } },
            { "PartyCharaGroupCtrl", new[] { ("m_SlidePoints", 3) } },
            { "PartyCharaStatusCtrl", new[] { ("m_CharaStatusAccessoryCtrls", 2) } },
            { "ElementIconCtrl", new[] { ("m_ElementSprites", 7) } },
            { "CharaTypeIconCtrl", new[] { ("m_IconSprites", 8) } },
            { "CharacterInfoBoardCtrl", new[] { ("m_BoardTests", 12), ("m_RankStars", 2), ("m_RaritySprites", 4) } },
            { "CharacterInfoUnderLeftObjects", new[] { ("m_LevelLabels", 2), ("m_GaugeSprites", 2), ("m_Objects", 2) } },
            { "CharacterEquipConfirmDialogCtrl", new[] { ("m_ParamTitles", 6), ("m_ParamNumbers", 6), ("m_ParamDiffs", 6), ("m_PassiveList", 6) } },
            { "CharacterFacialExpressionAndSpeechDialogCtrl", new[] { ("m_FacialExpressionAndSpeechButtonControllerList", 3), ("m_TrustStateImageList", 3),
                ("m_ChangeBackgroundRectTransformList", 3), ("m_ButtonBackgroundSpriteList", 3) } },
            { "CharacterEquipChangeDialogCtrl", new[] { ("m_NoEquipTexts", 2), ("m_HP_TitleTexts", 2), ("m_Attack_TitleTexts", 2), ("m_Defense_TitleTexts", 2),
                ("m_Tech_TitleTexts", 2), ("m_Luck_TitleTexts", 2), ("m_Speed_TitleTexts", 2), ("m_Power_TitleTexts", 2), ("m_EffectiveTime_TitleTexts", 2),
                ("m_Stock_TitleTexts", 2), ("m_Cooltime_TitleTexts", 2), ("m_Kago_TitleTexts", 2),
                ("m_EquipIconParents", 3), ("m_SlotObjects", 2), ("m_SelectObjects", 2), ("m_EquipmentStatuses", 2), ("m_SkillStatuses", 2), ("m_ItemNames", 2),
                ("m_LevelNumbers", 2), ("m_ExpBarMasks", 2), ("m_ExpNumbers", 2), ("m_SlotStarBacks", 3), ("m_SlotStars", 3), ("m_SelectStarBacks", 3), ("m_SelectStars", 3),
                ("m_POWNumbers", 2), ("m_EffectiveTimeNumbers", 2), ("m_StockNumbers", 2), ("m_CoolTimeNumbers", 2), ("m_Explains", 2), ("m_HPNumbers", 2),
                ("m_OffenceNumbers", 2), ("m_DefenseNumbers", 2), ("m_TechNumbers", 2), ("m_LuckNumbers", 2), ("m_SpeedNumbers", 2), ("m_PassivelDescriptions", 2) } },
            { "CommonDialogCtrl", new[] { ("m_SpriteButtons", 3) } },
            { "QuestCategoryButtonListCtrl", new[] { ("m_CategoryButtons", 4), ("m_SelectedObjects", 4) } },
            { "QuestHelperCtrl", new[] { ("m_FollowIconSpritArry", 4) } },
            { "QuestHelperTabCtrl", new[] { ("m_ContentArray", 7) } },
            { "QuestResultScreenCtrl", new[] { ("m_Records", 5), ("m_Characters", 3), ("m_Effects", 3), ("m_Contents", 2) } },
            { "QuestPartyRootCtrl", new[] { ("m_QuestPartyCharaCtrl", 4) } },
            { "QuestLineCtrl", new[] { ("m_Star", 3), ("m_QuestRewardPrefabCtrlList", 4), ("m_SpriteTypeIcons", 4), ("m_DefendingCharaIconParents", 3) } },
            { "SortieHistoryDialogCtrl", new[] { ("m_AreaButtons", 3) } },
            { "SortieHistoryContentCtrl", new[] { ("m_LastPartyIconParents", 3), ("m_ClearPartyIconParents", 3) } },
            { "LoginBonusUICtrl", new[] { ("m_ItemBoxIconCtrls", 7) } },
            { "LoginBonusCampaignCtrl", new[] { ("m_Icons", 5) } },
            { "RequestSlotCtrl", new[] { ("m_SP", 6) } },
            { "RequestQuestCtrl", new[] { ("m_StatusImages", 3) } },
            { "cDailyMissionResourceManager", new[] { ("m_DailyMissionIconSprites", 7), ("m_AchievementIconSprites", 2) } },
            { "cDailyMissionRewardInfoDialogCtrl", new[] { ("m_ContentList", 6) } },
            { "FollowUICtrl", new[] { ("m_TabButtons", 6), ("m_TabButtonsOutlines", 6) } },
            { "FollowSortDialogCtrl", new[] { ("m_SortCheckBoxButtons", 4), ("m_SortCheckBoxButtonTexts", 4), ("m_SwitchViewCheckBoxButtons", 1), ("m_SwitchViewCheckBoxButtonTexts", 1) } },
            { "GachaCarouselScroll", new[] { ("m_ParticleMaterials", 3) } },
            { "GachaContent", new[] { ("m_GachaButtonGrids", 10) } },
            { "GachaStepInfoCtrl", new[] { ("m_NumberSprites", 10) } },
            { "GachaCharaContentCtrl", new[] { ("m_RaritySprites", 4), ("m_CharaTypeSprites", 8), ("m_ElementTypeSprites", 7) } },
            { "MoneyDisplayCtrl", new[] { ("m_IconArry", 5) } },
            { "GachaRenditionResultIconLineObject", new[] { ("m_IconObjectList", 5) } },
            { "GachaButtonCtrl", new[] { ("m_GachaButtonSprite", 5), ("m_CurrencyTypeIconSprite", 5), ("m_NumberSprite", 11), ("m_FreeGachaButtonSprite", 2), ("m_FixedGachaLabelSprite", 1) } },
            { "AccessoryListCtrl", new[] { ("m_NoDispPos", 3), ("m_NoDispBases", 4) } },
            { "LongPressButtonCtrl", new[] { ("m_TextGrads", 2) } },
            { "AccessoryMovieCtrl", new[] { ("m_LimitOverMarks", 6) } },
            { "AccessoryDropExchangeContentCtrl", new[] { ("m_MaterialIconsParent", 3), ("m_MaterialEmptyBg", 3) } },
            { "CharacterReviseReviseDialogCtrl", new[] { ("m_Condition", 3), ("m_Warning", 2) } },
            { "CharacterInfoProductionDialogCtrl", new[] { ("m_ReviseParamTexts", 3), ("m_MoziBackgrounds", 2), ("m_ProductionColors", 3), ("m_MoziObjects", 4), ("m_EffectMoziObjects", 4) } },
            { "RewardProductionItem", new[] { ("m_Messages", 3) } },
            { "CharacterReviseRankupSRDialogCtrl", new[] { ("m_StockTitles", 2), ("m_ContentsDescs", 2), ("m_Parents", 2) } },
            { "RarityIconCtrl", new[] { ("m_IconArry", 4) } },
            { "ExchangerCounterButtonCtrl", new[] { ("m_Sprites", 2) } },
            { "Shop_ExchangeDialogCtrl", new[] { ("m_MaterialItems", 3) } },
            { "Shop_ExchangeTopButtons", new[] { ("m_ExchangerButtonArray", 6) } },
            { "GiftingMessageCtrl", new[] { ("m_DropItemCtrlList", 3) } },
            { "CharacterViewUICtrl", new[] { ("m_FaceButtonSprites", 6) } },
        };

        static readonly Assembly s_Game = Assembly.Load("Game");
        static readonly Assembly s_Libraries = typeof(UnityEngine.Object).Assembly;

        /// <summary>The data folder shipped beside the start.</summary>
        public static string DefaultDataPath => Path.Combine(AppContext.BaseDirectory, "Data");

        /// <summary>
        /// Names the data folder, builds the resident objects, hands the stand-in the scene table and loads the
        /// first scene (SQ_Intro unless another is named); the caller then runs frames.
        /// </summary>
        public static void Setup(string dataPath, string firstScene = FirstScene)
        {
            Engine.DataPath = dataPath;
            AssetBundleConst._URL_S3BASE_PATH = new Uri(Path.GetFullPath(Path.Combine(dataPath, AssetServer))).AbsoluteUri;
            Engine.AnimatorController = AnimatorController;
            SceneManager.activeSceneChanged += (from, to) =>
            {
                ActiveScene = to.name;
                Console.WriteLine("[scene] " + to.name);
            };

            GameObject resident = new GameObject("Resident");
            UnityEngine.Object.DontDestroyOnLoad(resident);
            foreach (string name in ResidentManagers)
            {
                Type type = GameType(name);
                if (type == null)
                {
                    Console.WriteLine("[start] not in the build: " + name);
                    continue;
                }
                Build(type, Array.IndexOf(s_OwnRoots, name) < 0 ? resident.transform : null);
            }

            foreach (string scene in SceneNames())
            {
                Type ctrl = GameType(s_SceneClasses.TryGetValue(scene, out string name) ? name : scene + "Ctrl") ?? GameType(scene);
                Engine.RegisterScene(scene, () =>
                {
                    new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
                    // The scene's UI objects sit under its canvas.
                    GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
                    if (ctrl != null && typeof(Component).IsAssignableFrom(ctrl))
                        Build(ctrl, canvas.transform);
                    if (s_SceneObjects.TryGetValue(scene, out string[] others))
                        foreach (string other in others)
                            Build(GameType(other), canvas.transform);
                });
            }
            SceneManager.LoadScene(firstScene, LoadSceneMode.Single);
        }

        /// <summary>
        /// One object of the scene with its script. It sits on a UI canvas in the real scene, so it carries a
        /// RectTransform. It is built inactive, so that Awake runs only once the parts the scene gives it and the
        /// placeholders below it are in place, as when a scene is read.
        /// </summary>
        static void Build(Type type, Transform parent)
        {
            GameObject go = new GameObject(type.Name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            go.SetActive(false);
            go.AddComponent(type);
            foreach (Component c in go.GetComponentsInChildren<Component>(true))
                if (c != null && s_Parts.TryGetValue(c.GetType().Name, out string[] parts))
                    Engine.AddParts(c, parts);
            // Lists first, so that a part reaches the objects of a list (a party slot's status); then the lists of the parts.
            // Entry by entry, so that a part given by one entry (a list's row component) is found by a later one.
            HashSet<Component> filled = new HashSet<Component>();
            FillLists(go, filled);
            foreach (var entry in s_Parts)
                foreach (Component c in go.GetComponentsInChildren<Component>(true))
                    if (FieldPath(c, entry.Key) is string path)
                        Engine.AddParts(c, path, entry.Value);
            FillLists(go, filled);
            // After the parts, so that a field may share a part the start gave the other field's object (of every object of the type named).
            foreach (Component c in go.GetComponentsInChildren<Component>(true))
                if (c != null && s_Shared.TryGetValue(c.GetType().Name, out var shares))
                    foreach (var share in shares)
                    {
                        int dot = share.field.LastIndexOf('.');
                        object holder = dot < 0 ? c : Reach(c, share.field.Substring(0, dot));
                        if (share.field.EndsWith("[]"))
                        {
                            // a list whose each entry is the part of its type on the object the other list's entry holds
                            FieldInfo list = Field(holder, share.field.Substring(dot + 1, share.field.Length - dot - 3));
                            Component[] others = Entries(c, share.shared).ToArray();
                            Array entries = Array.CreateInstance(list.FieldType.GetElementType(), others.Length);
                            for (int i = 0; i < others.Length; i++)
                                entries.SetValue(others[i].GetComponent(list.FieldType.GetElementType()), i);
                            list.SetValue(holder, entries);
                            continue;
                        }
                        FieldInfo field = Field(holder, share.field.Substring(dot + 1));
                        // the blank the field was given (a stand-in's own field has none) goes, unwoken
                        GameObject blank = (field.GetValue(holder) as Component)?.gameObject;
                        object shared = Reach(c, share.shared);
                        field.SetValue(holder, field.FieldType.IsInstanceOfType(shared) ? shared : ((Component)shared).GetComponent(field.FieldType));
                        if (blank == null)
                            continue;
                        blank.SetActive(false);
                        blank.transform.SetParent(null, false);
                        UnityEngine.Object.Destroy(blank);
                    }
            // A list's InfiniteScroll is its ScrollRect's content, as the game lays a list out: the scroll view holds the rows.
            foreach (Component c in go.GetComponentsInChildren<Component>(true))
                if (c != null && OneField<InfiniteScroll>(c) is InfiniteScroll rows && OneField<UnityEngine.UI.ScrollRect>(c) is UnityEngine.UI.ScrollRect view)
                {
                    rows.transform.SetParent(view.transform, false);
                    view.content = (RectTransform)rows.transform;
                }
            foreach (Component c in go.GetComponentsInChildren<Component>(true))
                foreach (var entry in s_Controllers)
                    if (c != null && entry.Key == c.GetType().Name)
                        Engine.SetAnimatorController(c, entry.Value);
                    else if (FieldPath(c, entry.Key) is string path)
                        foreach (Component animator in Entries(c, path))
                            Engine.SetAnimatorController(animator, entry.Value);
            foreach (var entry in s_Assets)
                foreach (Component c in go.GetComponentsInChildren<Component>(true))
                    if (FieldPath(c, entry.Key) is string path)
                        Engine.SetAsset(c, path, entry.Value);
            // Before the prefabs leave the scene, so that an object of a prefab starts switched off too.
            foreach (Component c in go.GetComponentsInChildren<Component>(true))
                foreach (string off in s_Inactive)
                    if (FieldPath(c, off) is string path && ObjectAt(c, path) is GameObject o)
                        o.SetActive(false);
            foreach (Component c in go.GetComponentsInChildren<Component>(true))
                foreach (string prefab in s_Prefabs)
                    if (FieldPath(c, prefab) is string path && ObjectAt(c, path) is GameObject p)
                        Engine.MakeAsset(p);
            foreach (Component c in go.GetComponentsInChildren<Component>(true))
                foreach (string empty in s_Empty)
                    if (FieldPath(c, empty) is string path)
                        Engine.LeaveEmpty(c, path);
            foreach (Component c in go.GetComponentsInChildren<Component>(true))
                foreach (var below in s_Parents)
                    if (FieldPath(c, below.Key) is string path)
                        foreach (Component o in path.EndsWith("[]") ? Entries(c, path) : new[] { ObjectAt(c, path).transform })
                            o.transform.SetParent(ObjectAt(c, below.Value).transform, false);
            foreach (var click in s_Clicks)
                foreach (Component c in go.GetComponentsInChildren<Component>(true))
                    if (FieldPath(c, click.Key) is string name)
                    {
                        GameObject button = new GameObject(name, typeof(RectTransform));
                        button.transform.SetParent(c.transform, false);
                        MethodInfo handler = c.GetType().GetMethod(click.Value);
                        button.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => handler.Invoke(c, null));
                    }
            foreach (var edit in s_Edits)
                foreach (Component c in go.GetComponentsInChildren<Component>(true))
                    if (FieldPath(c, edit.Key) is string path && Reach(c, path) is UnityEngine.UI.InputField field)
                    {
                        if (edit.Value.changed != null)
                            field.onValueChanged.AddListener(_ => c.GetType().GetMethod(edit.Value.changed).Invoke(c, null));
                        field.onEndEdit.AddListener(_ => c.GetType().GetMethod(edit.Value.ended).Invoke(c, null));
                    }
            foreach (Component c in go.GetComponentsInChildren<Component>(true))
                if (c != null && s_OwnParts.TryGetValue(c.GetType().Name, out string own))
                {
                    FieldInfo field = Field(c, own);
                    field.SetValue(c, c.GetComponent(field.FieldType));
                }
            foreach (Component c in go.GetComponentsInChildren<Component>(true))
                foreach (var value in s_Values)
                    if (c != null && value.Key == c.GetType().Name)
                        SetValue(c, value.Value.field, value.Value.value);
                    else if (FieldPath(c, value.Key) is string path)
                        // each entry of the list takes the next of the values
                        foreach (var (entry, one) in Holders(c, path, value.Value.field).Zip(value.Value.value.Split(',')))
                            SetValue(entry, value.Value.field, one);
            go.SetActive(true);
        }

        /// <summary>What the one field of <paramref name="c"/> of that type points at, or null where it has none or several.</summary>
        static T OneField<T>(Component c) where T : Component
        {
            T[] found = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Where(f => typeof(T).IsAssignableFrom(f.FieldType)).Select(f => f.GetValue(c) as T).ToArray();
            return found.Length == 1 ? found[0] : null;
        }

        /// <summary>An enum field takes the value named, a list of enums the values separated by commas.</summary>
        static void SetValue(Component c, string name, string value)
        {
            FieldInfo field = Field(c, name);
            if (field.FieldType.IsEnum)
                field.SetValue(c, Enum.Parse(field.FieldType, value));
            else
            {
                IList list = (IList)Activator.CreateInstance(field.FieldType);
                foreach (string entry in value.Split(','))
                    list.Add(Enum.Parse(field.FieldType.GetGenericArguments()[0], entry));
                field.SetValue(c, list);
            }
        }

        static void FillLists(GameObject go, HashSet<Component> filled)
        {
            foreach (Component c in go.GetComponentsInChildren<Component>(true))
                if (c != null && s_Lists.TryGetValue(c.GetType().Name, out var lists) && filled.Add(c))
                    foreach (var list in lists)
                        Engine.FillList(c, list.field, list.count);
        }

        /// <summary>The field path a table's "Type.field" key names from component <paramref name="c"/>, or null when the key is for another type.</summary>
        static string FieldPath(Component c, string key) =>
            c != null && key.StartsWith(c.GetType().Name + ".") ? key.Substring(c.GetType().Name.Length + 1) : null;

        static object Reach(object owner, string path)
        {
            foreach (string name in path.Split('.'))
                owner = name.StartsWith("/") ? ((Component)owner).transform.Find(name.Substring(1)) : Field(owner, name).GetValue(owner);
            return owner;
        }

        /// <summary>The object the field at <paramref name="path"/> points at (a GameObject, or a component's), or null where it points at none.</summary>
        static GameObject ObjectAt(object owner, string path) =>
            Reach(owner, path) is UnityEngine.Object o && o ? o as GameObject ?? ((Component)o).gameObject : null;

        /// <summary>The component the field at <paramref name="path"/> points at, or each entry of the list that a path ending in "[]" names.</summary>
        static IEnumerable<Component> Entries(object owner, string path) =>
            path.EndsWith("[]") ? ((IEnumerable)Reach(owner, path.Substring(0, path.Length - 2))).Cast<Component>() : new[] { (Component)Reach(owner, path) };

        /// <summary>
        /// The components whose field a value sets: as <see cref="Entries"/>, or the part with that field on the object that a
        /// field of the scene points at (a panel's own setting).
        /// </summary>
        static IEnumerable<Component> Holders(Component owner, string path, string field) =>
            !path.EndsWith("[]") && Reach(owner, path) is GameObject part ? new[] { part.GetComponents<Component>().First(p => Field(p, field) != null) } : Entries(owner, path);

        static FieldInfo Field(object owner, string name) => owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

        /// <summary>Every scene name in SQManager's list.</summary>
        static IEnumerable SceneNames()
        {
            Type sqManager = GameType("SQManager");
            Component manager = UnityEngine.Object.FindObjectOfType(sqManager) as Component;
            IDictionary list = sqManager.GetField("m_SQ_List", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager) as IDictionary;
            return list.Values;
        }

        static Type GameType(string name) => s_Game.GetType(name, false) ?? s_Libraries.GetType(name, false);

        /// <summary>Clicks the active object of that name, as a touch does.</summary>
        public static bool Tap(string name)
        {
            GameObject go = GameObject.Find(name);
            return go != null && StandInInput.Tap(go);
        }

        /// <summary>The scene the stand-in last made active.</summary>
        public static string ActiveScene { get; private set; }
    }
}
