/*
 * A static registry of shared references that the rest of the game reads instead of searching for
 * objects. Most fields are null until the owning component assigns itself; for example,
 * SQManager.Awake stores itself in m_SQManager. The scene manager then reaches the header, icon
 * pool, asset bundle, sound, network, dialog and loading controllers through this class. Code that
 * reads a field before its owner has registered gets null.
 */
using UnityEngine;
using UnityEngine.UI;
public static class SA
{
    /// <summary>
    /// Assigned in SQManager.Awake, so it is null until a SQManager component has awoken.
    /// </summary>
    public static SQManager m_SQManager;
    public static CommonCanvasCtrl m_CommonCanvasCtrl;
    public static HeaderCtrl m_HeaderCtrl;
    public static WebViewCtrl m_WebViewCtrl;
    /// <summary>
    /// ChangeSQ checks this for null before calling Init with a flag that is true only in BATTLE;
    /// CoLoadSceneAsync calls ReturnAll on it without that check.
    /// </summary>
    public static cItemIconPoolManager m_ItemIconPoolCtrl;
    public static FontManager m_FontManager;
    public static APILoadingCtrl m_APILoadingCtrl;
    public static ChangeViewLoadingCtrl m_ChangeViewLoadingCtrl;
    public static TipLoadingCtrl m_TipLoadingCtrl;
    public static CommonDialogCtrl m_CommonDialogCtrl;
    public static APIErrorDialogCtrl m_APIErrorDialogCtrl;
    /// <summary>
    /// Scene loads call AllStop on this and wait until IsRunningQueue is false before loading any
    /// scene outside the startup and login set.
    /// </summary>
    public static AssetBundleManager m_AssetBundleManager;
    public static ServerResourceManager m_ServerResourceManager;
    public static Adx2Installer m_Adx2Installer;
    public static PhotonNetworkCtrl m_PhotonNetworkCtrl;
    public static SoundManagerCtrl m_SoundManagerCtrl;
    public static Adx2Manager m_Adx2Manager;
    public static CommonMenuCtrl m_CommonMenuCtrl;
    // デバッグ機能
    public static FPSMemoryCtrl m_FPSMemoryCtrl;
    public static BattleDebugMenuCtrl m_BattleDebugMenuCtrl;
    public static BattleQuestDebugMenuCtrl m_BattleQuestDebugMenuCtrl;
    public static BattleDebugParam m_BattleDebugParam;
    public static BattleDebugCoopStart m_BattleDebugCoopStart;
    public static CoopDebugMenuCtrl m_CoopDebugMenuCtrl;
    public static EmoteDebugMenuCtrl m_EmoteDebugMenuCtrl;
    public static AssetBundleDebug m_AssetBundleDebug;
    public static ResidentResourceManager m_ResidentResourceManager;
    public static ADVDebugMenuCtrl m_ADVDebugMenuCtrl;
    public static SendPresentDebugCtrl m_SendPresentDebugCtrl;
    public static cSendNoticeDebugCtrl m_SendNoticeDebugCtrl;
    public static SwitchServerDebugMenuCtrl m_SwitchServerDebugMenuCtrl;
    public static CharaExpDebugMenuCtrl m_CharaExpDebugMenuCtrl;
    public static SetCharaLevelDebugMenuCtrl m_SetCharaLevelDebugMenuCtrl;
    public static SetAccessoryLevelDebugMenuCtrl m_SetAccessoryLevelDebugMenuCtrl;
    public static SetRequestCtrl m_SetRequestCtrl;
    public static SetDailyMissionDebugMenuCtrl m_SetDailyMissionDebugMenuCtrl;
    public static AchievementDebugCtrl m_AchievementDebugCtrl;
    public static GachaBoxResetDebugCtrl m_GachaBoxResetDebugCtrl;
    public static GachaBoxAdjustmentDebugCtrl m_GachaBoxAdjustmentDebugCtrl;
    public static CharaFatigueDebugCtrl m_CharaFatigueDebugCtrl;
    public static CharaLeftDebugCtrl m_CharaLeftDebugCtrl;
    public static CharaVoiceDebugCtrl m_CharaVoiceDebugCtrl;
    public static EventPointDebugCtrl m_EventPointDebugCtrl;
    public static SetOpenQuestDebugCtrl m_SetOpenQuestDebugCtrl;
    public static MaxLvDebugCtrl m_MaxLvDebugCtrl;
    public static bool m_NoCountGachaDebugFlg = false;				// ガチャ確定・天井回数リセット無効デバッグ用フラグ
    public static bool m_AlwaysReturnWhenGiftingDebugFlg = false;	// プレゼント返却判定常時有効化デバッグフラグ
    public static bool m_DropProbabilityUpDebugFlg = false;		// ドロップ確率アップデバッグ用フラグ
    public static DebugMenuCtrl m_DebugMenuCtrl;
    public static AssetBundleDebugLogList m_AssetBundleDebugLog;
    public static AndroidBackKeyCtrl m_AndroidBackKeyCtrl;
    public static ThreadManager m_ThreadManager;
    public static TutorialManager m_TutorialManager;
    public static HadoopLogManager m_HadoopLogManager;

    /// <summary>
    /// オブジェクトの振動
    /// </summary>
    public static ShakePhysicsCtrl m_ShakePhysicsCtrl;

    /// <summary>
    /// プレイヤー権利によるタッチエフェクト抑止フラグ.
    /// </summary>
    public static InputEffectCtrl m_InputEffectCtrl;
    public static GoogleLoginFlag m_GoogleLoginFlag;

    /// <summary>
    /// Unlike the controller references, which stay null until something assigns them, this
    /// instance exists from the class's first use. ChangeSQ calls CountDownPoolItems on it at every
    /// scene change, even before any scene has loaded.
    /// </summary>
    public static PoolDictionaryCtrl poolDictionaryCtrl = new PoolDictionaryCtrl();
}
