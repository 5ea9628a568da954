/*
 * A singleton battle controller for the Unity scene. It holds the scene's UI, camera, map, effect
 * and sound references, and the combat tuning values as read-only properties. It answers state
 * questions such as loading, event, pause and game over by reading the main mode, dialog mode and
 * pause mode fields. Start launches the battle flow through Run. OnDestroy saves the auto-battle
 * setting, restores the global frame timing, then tears down every owned object and the additive
 * scene. The static Instance has a private setter, so only this class assigns it, and OnDestroy
 * clears it only when it still points at this object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バトルロジック
/// </summary>
public partial class SQ_BattleCtrl : MonoBehaviour
{
    private string m_StageBgmID;
    [SerializeField]
    public MODE m_Mode;
    private float m_ModeTime;
    /// <summary>
    /// Dialog sub-state. Any value other than NONE makes IsRunDmode true. IsGameOver checks this
    /// field against its set of game-over values.
    /// </summary>
    [SerializeField]
    public DIALOG_MODE m_Dmode;
    [SerializeField]
    public COOP_MODE m_CoopMode;
    /// <summary>
    /// Any value other than NONE counts as paused for IsPause.
    /// </summary>
    [SerializeField]
    public PAUSE_MODE m_PauseMode;
    /// <summary>
    /// These serialized scene references are set to null at the start of
    /// AllDestroyGameObjectAndCtrl, so the accessor properties return null after teardown.
    /// </summary>
    [SerializeField]
    private Canvas m_Canvas;
    [SerializeField]
    private CanvasScaler m_CanvasScaler;
    [SerializeField]
    private Transform m_UIParent;
    [SerializeField]
    private Transform m_UIDialogParent;
    [SerializeField]
    private Transform m_UILoadingParent;
    [SerializeField]
    private Transform m_UIRadioChatParent;
    private BattleUI m_BattleUI;
    /// <summary>
    /// Loading overlays. Teardown destroys each non-null entry's GameObject and then drops the
    /// whole list.
    /// </summary>
    private List<BattleUILoading> m_BattleUILoading;
    private BattleUITimeUp m_TimeUp;
    private BattleUIRetireLimit m_RetireLimit;
    private BattleUIGameClear m_GameClear;
    private BattleUIGameOver m_GameOver;
    private bool m_Retired;
    private bool m_MapTimeup;
    private QuestInfoDialogCtrl m_PauseMenuCtrl;
    private BattleUIRetire m_PauseRetire;
    private bool m_FinishTheRetireFlag;
    /// <summary>
    /// Player lists exposed through AllPlayer, BackGroundPlayers and FieldPlayers. ResetNoTimeScale
    /// walks m_AllPlayers and expects it to be non-null.
    /// </summary>
    private List<BattlePlayer> m_AllPlayers;
    private List<BattlePlayer> m_BackGroundPlayers;
    private List<BattlePlayer> m_FieldPlayers;
    [SerializeField]
    private BattlePlayer m_PlayerPrefab;
    /// <summary>
    /// The controlled player. ComboDamageAddRate adds this player's combo buffs and skips them
    /// while the field is null.
    /// </summary>
    private BattlePlayer m_Player;
    private BattlePlayer m_Friend;
    private List<BattlePlayer> m_CoopNpcPlayers;
    /// <summary>
    /// Live bullets. ResetNoTimeScale iterates them, and teardown clears them through
    /// DestroyAllBullets before the list is dropped.
    /// </summary>
    private List<BattleBullet> m_Bullets;
    private List<BattleEffectBase> m_Effects;
    /// <summary>
    /// Teardown detaches the target camera from its parent, releases this camera and then clears
    /// the reference.
    /// </summary>
    [SerializeField]
    private BattleCamera m_Camera;
    [SerializeField]
    private BattleMap m_Map;
    [SerializeField]
    private GameObject m_BgCanvas;
    [SerializeField]
    private BattleUIScreenFade m_BgFade;
    private BattleEffectManager m_EffectManager;
    [SerializeField]
    private Transform m_EffectPoolParent;
    [SerializeField]
    private BattleAnimeEffect m_AnimeEffectPrefab;
    [SerializeField]
    private BattleSoundManager m_SoundManager;
    private BattleEnemyManager m_EnemyManager;
    private BattleAdventureCtrl m_AdventureCtrl;
    private BattleTutorialCtrl m_TutorialCtrl;
    [SerializeField]
    private BattleShaderManager m_ShaderManager;
    /// <summary>
    /// Current stage number. IsFirstStage treats values up to 1 as the first stage, and
    /// ModeChangeBattleLoop and IsAllStageEnd compare it with RarityMast.map_num.
    /// </summary>
    private int m_StageNo;
    /// <summary>
    /// Highest stage reached before; IsNewEntryStage is true when m_StageNo is above it.
    /// </summary>
    private int m_ReachStageNoMax;
    private bool m_BackStageByFall;
    /// <summary>
    /// Name of the additively loaded scene. A non-empty value makes HasNavMesh true, and teardown
    /// unloads that scene and resets the name to empty.
    /// </summary>
    private string m_AdditiveSceneName;
    private RequestAdvParam m_RequestAdvParam;
    private bool m_IsEnableAdvFromExternal;
    private bool m_IsPlayingAdvFromExternal;
    /// <summary>
    /// Backing store for AutoMode. In coop the setter only ever stores NON or COOP here.
    /// </summary>
    private AUTO_MODE m_CurrentAutoMode;
    /// <summary>
    /// Set to true by the AutoMode setter whenever a value other than NON is assigned. No code here
    /// sets it back to false.
    /// </summary>
    private bool m_IsUseAuto;
    /// <summary>
    /// Combo count. It drives the 100 and 150 thresholds in ComboDamageAddRate.
    /// </summary>
    private int m_ComboNum;
    /// <summary>
    /// Remaining or elapsed combo time. ComboTimeRate divides it by GameConstComboTime to give a
    /// ratio.
    /// </summary>
    private float m_ComboTime;
    private float m_GameTime;
    private BaseProxy m_BaseProxy;
    private bool m_AdvSkipFlg;

    /// <summary>インスタンス</summary>
    public static SQ_BattleCtrl Instance { get; private set; }

    /// <summary>キャンバス</summary>
    public Canvas Canvas
    {
        get
        {
            return m_Canvas;
        }
    }
    /// <summary>キャンバススケーラー</summary>
    public CanvasScaler CanvasScaler
    {
        get
        {
            return m_CanvasScaler;
        }
    }
    /// <summary>UIの親Transform</summary>
    public Transform UIParent
    {
        get
        {
            return m_UIParent;
        }
    }
    /// <summary>ダイアログの親Transform</summary>
    public Transform UIDialogParent
    {
        get
        {
            return m_UIDialogParent;
        }
    }
    /// <summary>ローディングUIの親Transform</summary>
    public Transform UILoadingParent
    {
        get
        {
            return m_UILoadingParent;
        }
    }
    private bool IsContinueOpened { get; set; }
    /// <summary>プレイヤーのプレファブ</summary>
    public BattlePlayer PlayerPrefab
    {
        get
        {
            return m_PlayerPrefab;
        }
    }
    /// <summary>バトル背景</summary>
    public GameObject BgCanvasGameObject { get { return m_BgCanvas; } }
    /// <summary>バトル背景</summary>
    public Canvas BgCanvas { get { return m_BgCanvas.GetComponent<Canvas>(); } }
    /// <summary>BattleCanvasの基準Distance</summary>
    public float BgCanvasDefaultDistance { get; private set; }
    /// <summary>BattleCanvasの基準Order</summary>
    public int BgCanvasDefaultOrder { get; private set; }
    /// <summary>チュートリアル管理</summary>
    public BattleTutorialCtrl TutorialCtrl { get { return m_TutorialCtrl; } }
    /// <summary>バトルで使用するシェーダー</summary>
    public BattleShaderManager ShaderManager { get { return m_ShaderManager; } }

    /// <summary>ゲームスピード管理</summary>
    public BattleTimeScaleCtrl GameTimeScaleCtrl { get { return m_GameTimeScaleCtrl; } }
    /// <summary>Gravity</summary>
    public BattleGravityCtrl BattleGravityCtrl { get { return m_BattleGravityCtrl; } }

    /// <summary>戦闘開始時のワイプ</summary>
    public BattleUI.WipeType OpenWipeType { get; private set; }
    /// <summary>戦闘終了時のワイプ</summary>
    public BattleUI.WipeType CloseWipeType { get; private set; }

    /// <summary>
    /// オート戦闘
    /// </summary>
    public AUTO_MODE AutoMode
    {
        // In coop, any stored mode other than NON reads back as COOP. For example, a stored
        // SPEED_1 is reported as COOP, while outside coop it is returned unchanged.
        get
        {
            if (IsCoop)
            {
                return m_CurrentAutoMode == AUTO_MODE.NON ? AUTO_MODE.NON : AUTO_MODE.COOP;
            }
            return m_CurrentAutoMode;
        }
        // The coop collapse mirrors the getter, so the stored value is already NON or COOP. The
        // auto-used latch tests the incoming value, which is NON in exactly the cases where the
        // stored value is NON.
        private set
        {
            if (IsCoop)
            {
                m_CurrentAutoMode = value == AUTO_MODE.NON ? AUTO_MODE.NON : AUTO_MODE.COOP;
            }
            else
            {
                m_CurrentAutoMode = value;
            }
            if(value != AUTO_MODE.NON)
            {
                m_IsUseAuto = true;
            }
        }
    }

    /// <summary>
    /// GameConst:イレギュラー補正
    /// </summary>
    public float GameConstPowerRate { get; private set; }
    /// <summary>
    /// GameConst:攻撃補正
    /// </summary>
    public float GameConstAtkRate { get; private set; }
    /// <summary>
    /// GameConst:プレイヤー防御補正
    /// </summary>
    public float GameConstPlayerDefRate { get; private set; }
    /// <summary>
    /// GameConst:敵防御補正
    /// </summary>
    public float GameConstEnemyDefRate { get; private set; }
    /// <summary>
    /// GameConst:クリティカル補正
    /// </summary>
    public float GameConstCtrRate { get; private set; }
    /// <summary>
    /// GameConst:ダメージ補正
    /// </summary>
    public float GameConstDamageRate { get; private set; }
    /// <summary>
    /// GameConst:補正係数
    /// </summary>
    public float GameConstRevisionRate { get; private set; }
    /// <summary>
    /// GameConst:クリティカル試行回数
    /// </summary>
    public int GameConstCriticalRoolNum { get; private set; }
    /// <summary>
    /// GameConst:クリティカルダメージの基礎値
    /// </summary>
    public float GameConstCriticalDamageBaseRate { get; private set; }
    /// <summary>
    /// GameConst:クリティカル時ステータス影響比率
    /// </summary>
    public float GameConstCriticalDamageStatusRate { get; private set; }
    /// <summary>
    /// GameConst:ダメージ最小値
    /// </summary>
    public int GameConstMinDamage { get; private set; }
    /// <summary>
    /// GameConst:ダメージ最大値
    /// </summary>
    public int GameConstMaxDamage { get; private set; }
    /// <summary>
    /// GameConst:ダメージ制限が変わるライン
    /// </summary>
    public int GameConstMaxLimitStartDamage { get; private set; }
    /// <summary>
    /// 一撃ごとに最大ダメージが変動する幅。
    /// </summary>
    public int GameMaxDamageOnceValue { get; private set; }
    /// <summary>
    /// 攻撃回数の単位。
    /// </summary>
    public int GameMaxDamageOnceDeclineLine { get; private set; }
    /// <summary>
    /// 砕け散る演出の大きさ
    /// </summary>
    public float ExtinctionWhenDeadSize { get; private set; }
    /// <summary>GameConst ダメージ乱数 幅 最小</summary>
    public float GameConstRandDamageRateMin { get; private set; }
    /// <summary>GameConst ダメージ乱数 幅 最大</summary>
    public float GameConstRandDamageRateMax { get; private set; }

    /// <summary>GameConst:スーパーアーマー発動時の停止時間</summary>
    public float GameConstSuperArmerHitStop { get; private set; }

    /// <summary>GameConst:ピンチのしばり</summary>
    public float GameConstPinchHpRate { get; private set; }

    /// <summary>先行攻撃が有効になる秒数。</summary>
    public float GameConstPreInputTime { get; private set; }
    /// <summary>先行攻撃が有効になる秒数。（ゲームスピード補正込）</summary>
    public float ScaledPreInputTime { get { return DefaultTimeScale * GameConstPreInputTime; } }
    /// <summary>ジャストタイミングが発動する開始秒数（終了からの秒数）。</summary>
    public float GameConstJustInputTimeStart { get; private set; }
    /// <summary>ジャストタイミングが発動する終了秒数（終了からの秒数）。</summary>
    public float GameConstJustInputTimeEnd { get; private set; }

    /// <summary>コンボ.継続時間</summary>
    public float GameConstComboTime { get; private set; }
    /// <summary>コンボ. 上限</summary>
    public float GameConstComboDamageRateMax { get; private set; }

    /// <summary>
    /// オート戦闘のゴリラ確率
    /// </summary>
    public float GameConstPlayerAutoGorillaProba { get; private set; }
    /// <summary>
    /// オート戦闘でターゲットを取らない体力比率
    /// </summary>
    public float GameConstPlayerAutoNoTargetHpRate { get; private set; }
    /// <summary>
    /// オート戦闘の移動制限時間
    /// </summary>
    public float GameConstPlayerAutoMoveLimitTime { get; private set; }

    /// <summary>GameConst 敵最大出現数</summary>
    public int GameConstEnemyMaxNum { get; private set; }
    /// <summary>GameConstダメージ数値が出せる最大数</summary>
    public int GameConstDamageNumberMaxNum { get; private set; }
    /// <summary>GameConst無敵状態の一度に存在できる最大数</summary>
    public int GameConstNoEffectMaxNum { get; private set; }
    /// <summary>GameConst強化状態の一度に存在できる最大数</summary>
    public int GameConstArmoredMaxNum { get; private set; }
    /// <summary>GameConst幸運状態の一度に存在できる最大数</summary>
    public int GameConstLuckyMaxNum { get; private set; }
    /// <summary>GameConst超必殺ゲージ増加_通常攻撃ヒット時</summary>
    public int GameConstSuperSkillAddGaugeAttackHit { get; private set; }
    /// <summary>GameConst超必殺ゲージ増加_撃破時</summary>
    public int GameConstSuperSkillAddGaugeKill { get; private set; }
    /// <summary>GameConst超必殺ゲージ増加_ダメージ時</summary>
    public int GameConstSuperSkillAddGaugeDamage { get; private set; }
    /// <summary>GameConstマップギミック.マップエフェクト_エリアの一度に存在できる最大数</summary>
    public int GameConstMapEffectAreaMaxNum { get; private set; }
    /// <summary>GameConstマップギミック.グレンガン大砲_エリアの一度に存在できる最大数</summary>
    public int GameConstGurenganCannonAreaMaxNum { get; private set; }

    /// <summary>GAME_CONST.high_attack</summary>
    public int GameConstHighAttack { get; private set; }

    /// <summary>GameConst ダメージサイズ</summary>
    public SettingDamageSizeCtrl.DamageSize GameConstDamageNumberSize { get; private set; }

    /// <summary>GameConst 属性ダメージ乱値 幅 最小</summary>
    public float GameConstElementRateMin { get; private set; }
    /// <summary>GameConst 属性ダメージ乱値 幅 最大</summary>
    public float GameConstElementRateMax { get; private set; }

    /// <summary>
    /// Both master lookups read through SVO on every access. The class keeps no copy, so a change
    /// in SVO shows up immediately.
    /// </summary>
    private battle_quest_mast_VO QuestMast { get { return SVO.battle_quest.m_battle_quest_mast_VO; } }
    private battle_quest_dificality_mast_VO DifficalityMast { get { return SVO.battle_quest.m_battle_quest_dificality_VO; } }
    /// <summary>レアリティ情報</summary>
    public battle_quest_rarity_mast_VO RarityMast { get { return SVO.battle_quest.m_battle_quest_rarity_VO; } }
    /// <summary>協力プレイか</summary>
    public bool IsCoop
    {
        get
        {
            // Coop is decided only by whether SVO.battle_coop_party is non-null. It is re-read on
            // every access, so AutoMode and the save key in OnDestroy follow the current party
            // state.
            return !(SVO.battle_coop_party == null);
        }
    }
    /// <summary>ロード中表示UI</summary>
    public List<BattleUILoading> BattleUILoading { get { return m_BattleUILoading; } }
    /// <summary>操作プレイヤー</summary>
    public BattlePlayer Player { get { return m_Player; } }
    /// <summary>フレンドプレイヤー</summary>
    public BattlePlayer Friend { get { return m_Friend; } }
    /// <summary>プレイヤー</summary>
    public List<BattlePlayer> AllPlayer { get { return m_AllPlayers; } }
    /// <summary>背景プレイヤー</summary>
    public List<BattlePlayer> BackGroundPlayers { get { return m_BackGroundPlayers; } }
    /// <summary>フィールドプレイヤー</summary>
    public List<BattlePlayer> FieldPlayers { get { return m_FieldPlayers; } }

    /// <summary>敵</summary>
    public List<BattleEnemy> Enemies { get { return m_Map.Enemies; } }
    /// <summary>生きてる敵の数</summary>
    public int EnemyNum
    {
        // Counts enemies whose IsDead is false. With three enemies of which one is dead, it
        // returns 2. It returns -1 when the map has no enemy list, so callers can tell "no list"
        // apart from zero survivors.
        get
        {
            if (Enemies != null)
            {
                int enemyNum = 0;
                for (int i = 0; i < Enemies.Count; i++)
                {
                    BattleEnemy enemy = Enemies[i];
                    if (!enemy.IsDead)
                    {
                        ++enemyNum;
                    }
                }
                return enemyNum;
            }
            return -1;
        }
    }
    /// <summary>生存中の弾丸リスト</summary>
    public List<BattleBullet> Bullets { get { return m_Bullets; } }
    /// <summary>生存中のエフェクトリスト</summary>
    public List<BattleEffectBase> Effects { get { return m_Effects; } }

    /// <summary>コンボ数</summary>
    public int ComboNum { get { return m_ComboNum; } }
    /// <summary>コンボ時間</summary>
    public float ComboTimeRate { get { return m_ComboTime / SQ_BattleCtrl.Instance.GameConstComboTime; } }
    /// <summary>コンボ時間</summary>
    public float ComboTime { get { return m_ComboTime; } }
    /// <summary>コンボダメージ加算レート</summary>
    public float ComboDamageAddRate
    {
        // Base bonus is 0.07 at 150 or more hits, 0.05 at 100 to 149 hits, and 0 below 100.
        get
        {
            float addRate = (m_ComboNum >= 150 ? 0.07f : (m_ComboNum >= 100 ? 0.05f : 0.0f));
            // COMBO_DAMAGE_RATE_UP buffs are summed as percentages and divided by 100. At 120 hits
            // with buffs totalling 10, the rate is 0.05 + 0.10 = 0.15 before the cap.
            if (m_Player != null)
            {
                // スキルによるバフの合計
                addRate += m_Player.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.COMBO_DAMAGE_RATE_UP) / 100.0f;
            }

            // Only an upper bound is applied. With a cap of 0.1, the 0.15 from the example becomes
            // 0.1, and nothing here raises a negative sum.
            addRate = Mathf.Min(addRate, GameConstComboDamageRateMax);
            return addRate;
        }
    }

    /// <summary>ゲーム時間</summary>
    public float GameTime { get { return m_GameTime; } }

    /// <summary>
    /// カメラ
    /// </summary>
    public BattleCamera BattleCamera { get { return m_Camera; } }

    /// <summary>
    /// マップ
    /// </summary>
    public BattleMap Map { get { return m_Map; } }

    /// <summary>
    /// 背景のフェード機能。
    /// </summary>
    public BattleUIScreenFade BgFade { get { return m_BgFade; } }

    /// <summary>
    /// 加算シーンを保持しているか。
    /// </summary>
    public bool HasNavMesh { get { return (!string.IsNullOrEmpty(m_AdditiveSceneName)); } }

    /// <summary>
    /// バトルエフェクトマネージャクラス
    /// </summary>
    public BattleEffectManager EffectManager { get { return m_EffectManager; } }
    /// <summary>エフェクトの置き場親</summary>
    public Transform EffectParent { get { return m_EffectPoolParent; } }
    /// <summary>アニメーションエフェクトのプレファブ</summary>
    public BattleAnimeEffect AnimeEffectPrefab { get { return m_AnimeEffectPrefab; } }

    /// <summary>
    /// バトルサウンドマネージャー
    /// </summary>
    public BattleSoundManager SoundManager { get { return m_SoundManager; } }

    /// <summary>敵管理クラス</summary>
    public BattleEnemyManager EnemyManager { get { return m_EnemyManager; } }

    /// <summary>
    /// ゲームデルタタイム（スロー付き）
    /// </summary>
    public float GameDeltTime { get { return Time.smoothDeltaTime * GameTimeScaleCtrl.GameTimeScale; } }
    /// <summary>
    /// ゲームデルタタイム（ノースケール）
    /// </summary>
    public float GameDeltTimeNoScale { get { return Time.smoothDeltaTime; } }
    /// <summary>
    /// ゲームデルタタイム（ポーズ非対応）
    /// </summary>
    public float GameDeltTimeNoPause { get { return Time.unscaledDeltaTime; } }
    /// <summary>
    /// ゲームタイムスケール
    /// </summary>
    public float GameTimeScale { get { return GameTimeScaleCtrl.GameTimeScale; } }
    /// <summary>
    /// 全キャラクター・ギミック・弾丸のタイムスケール無視設定
    /// </summary>
    public bool ResetNoTimeScale
    {
        // Write-only switch that pushes the same NoGameTimeScale flag to every player, enemy,
        // gimmick and bullet that exists at the moment of the call. Objects created afterwards do
        // not receive it. m_AllPlayers, m_Map and m_Bullets must be non-null when it is set.
        set
        {
            for (int i = 0; i < m_AllPlayers.Count; i++)
            {
                BattlePlayer battlePlayer = m_AllPlayers[i];

                battlePlayer.NoGameTimeScale = value;
            }

            for (int j = 0; j < m_Map.Enemies.Count; j++)
            {
                BattleEnemy battleEnemy = m_Map.Enemies[j];

                battleEnemy.NoGameTimeScale = value;
            }

            for (int j = 0; j < m_Map.Gimmicks.Count; j++)
            {
                BattleGimmick battleGimmick = m_Map.Gimmicks[j];

                battleGimmick.NoGameTimeScale = value;
            }

            for (int j = 0; j < m_Bullets.Count; j++)
            {
                BattleBullet bullet = m_Bullets[j];

                bullet.NoGameTimeScale = value;
            }
        }
    }

    /// <summary>
    /// ゲームスピードによる全体的速度の初期値
    /// </summary>
    public float DefaultTimeScale
    {
        get
        {
            // NON and SPEED_1 both give 1.0. Any other mode gives 1 + (value - 1), which equals
            // the enum's integer value, so a mode whose value is 2 doubles the speed. In coop with
            // auto on, the result is COOP's integer value. ScaledPreInputTime multiplies the
            // pre-input window by this result.
            switch (AutoMode)
            {
                case AUTO_MODE.NON:
                case AUTO_MODE.SPEED_1: return 1.0f;
                default: return 1 + (((int)AutoMode) - 1);
            }
        }
    }
    /// <summary>
    /// イベント中か。
    /// </summary>
    public bool IsEvent
    {
        get
        {
            // A tutorial pause counts as an event regardless of mode.
            if ((IsTutorialPause == true))
            {
                return true;
            }

            // Only these four play modes can report "no event". Every other mode, including
            // loading and wave transitions, returns true below.
            if ((m_Mode == MODE.BATTLE_LOOP)
                || (m_Mode == MODE.NEXT_MAP_GUID_LOOP)
                || (m_Mode == MODE.STAGE_OUT_GUID_WAIT)
                || (m_Mode == MODE.STAGE_OUT_GUID_LOOP))
            {
                // The condition reduces to IsCoop or no dialog running. In solo play an open
                // dialog makes it an event, while in coop dialogs never do.
                if (((IsCoop == false) && (IsRunDmode == false))
                    || ((IsCoop == true)))
                {
                    return false;
                }
            }

            return true;
        }
    }
    /// <summary>
    /// ロード中か
    /// </summary>
    public bool IsLoadingOrWaveInOut
    {
        get
        {
            // Relies on MODE's declaration order: every mode whose value is at or below LOAD_LOOP
            // counts as loading. Reordering the enum changes this result. The adventure and wave
            // in/out modes are then added one by one.
            return (((int)m_Mode <= (int)MODE.LOAD_LOOP)
                || (m_Mode == MODE.ADV_INIT)
                || (m_Mode == MODE.ADV_WAIT)
                || (m_Mode == MODE.ADV_LOOP)
                || (m_Mode == MODE.WAVE_IN_INIT)
                || (m_Mode == MODE.WAVE_IN_LOOP)
                || (m_Mode == MODE.WAVE_OUT_LOOP));
        }
    }
    /// <summary>
    /// イベント進行中か
    /// </summary>
    public bool IsRunDmode { get { if ((m_Dmode != DIALOG_MODE.NONE)) { return true; } return false; } }
    /// <summary>
    /// Coop　で続けるを実行できる状態か
    /// </summary>
    public bool IsCoopContinueExecutable
    {
        get
        {
            // Outside coop this is always true. In coop, continue is allowed only in the three
            // play loops and COOP_GAMEOVER_WAIT.
            if ((!IsCoop || (IsCoop && ((m_Mode == MODE.BATTLE_LOOP)
                || (m_Mode == MODE.NEXT_MAP_GUID_LOOP)
                || (m_Mode == MODE.STAGE_OUT_GUID_LOOP)
                || (m_Mode == MODE.COOP_GAMEOVER_WAIT)))))
            {
                return true;
            }

            return false;
        }
    }
    public bool IsTutorialBattle { get; private set; }
    /// <summary>チュートリアルか</summary>
    public bool IsStreamingAssetTutorialBattle
    {
        get
        {
            // Both tutorial checks ask the same question of the current quest's chapter_id, so
            // they always agree.
            return tutorial_party_mast_Proxy.IsTutorialChapter(QuestMast.chapter_id);
        }
    }
    private bool IsTutorialCommonDialogPause
    {
        get
        {
            return tutorial_party_mast_Proxy.IsTutorialChapter(QuestMast.chapter_id);
        }
    }
    /// <summary>
    /// ゲームオーバー演出中か。
    /// </summary>
    public bool IsGameOver
    {
        get
        {
            // Game over is recognised from these ten dialog states only. A new game-over dialog
            // state must be added here or IsGameOver will miss it.
            return ((m_Dmode == DIALOG_MODE.GAME_OVER_FAILED_COOP_DISCONNECT_INIT) ||
                    (m_Dmode == DIALOG_MODE.GAME_OVER_FAILED_COOP_DISCONNECT_WAIT) ||
                    (m_Dmode == DIALOG_MODE.GAME_OVER_FAILED_END_INIT) ||
                    (m_Dmode == DIALOG_MODE.GAME_OVER_FAILED_END_LOOP) ||
                    (m_Dmode == DIALOG_MODE.GAME_OVER_FAILED_INIT) ||
                    (m_Dmode == DIALOG_MODE.GAME_OVER_FAILED_INPUT_WAIT) ||
                    (m_Dmode == DIALOG_MODE.GAME_OVER_FAILED_LOOP) ||
                    (m_Dmode == DIALOG_MODE.GAME_OVER_INIT) ||
                    (m_Dmode == DIALOG_MODE.GAME_OVER_LOAD_WAIT) ||
                    (m_Dmode == DIALOG_MODE.GAME_OVER_LOOP));
        }
    }
    /// <summary>
    /// プレイヤー暴走中か。
    /// </summary>
    public bool IsPlayerBreak { get { return (m_Mode == MODE.BATTLE_LOOP_DEAD); } }
    /// <summary>
    /// ポーズ中か。
    /// </summary>
    public bool IsPause { get { return m_PauseMode != PAUSE_MODE.NONE; } }
    /// <summary>
    /// チュートリアルのためにゲームを止める処理のON/OFF
    /// </summary>
    public bool IsTutorialPause { get; set; }
    /// <summary>
    /// チュートリアルのために攻撃を止める処理のON/OFF
    /// </summary>
    public bool IsTutorialAttackDisable { get; set; }

    /// <summary>
    /// キャラクターを切り替えられなくするフラグ
    /// </summary>
    public bool IsDisableChange { get; set; }

    /// <summary>
    /// 最初のステージか
    /// </summary>
    public bool IsFirstStage { get { return (m_StageNo <= 1); } }
    /// <summary>
    /// 全てのステージ終了か
    /// </summary>
    public bool IsAllStageEnd { get { return (Map.IsAllWaveEnd && (m_Map.IsAllMapEnd && ((m_StageNo < RarityMast.map_num) == false))); } }

    /// <summary>
    /// 新規到達か
    /// </summary>
    private bool IsNewEntryStage { get { return (m_ReachStageNoMax < m_StageNo); } }

    /// <summary>
    /// 切り替え中か
    /// </summary>
    public bool IsSwitching { get; private set; }

    /// <summary>
    /// 切り替え中のプレイヤーデータ
    /// </summary>
    public BattlePlayer SwitchOutPlayer { get; private set; }

    /// <summary>
    /// ダメージサイズ
    /// </summary>
    public SettingDamageSizeCtrl.DamageSize SettingDamageSize { get { return GameConstDamageNumberSize; } }

    //------------------↓↓↓戦闘中にチャッシュされるマスターデータ↓↓↓------------------

    /// <summary>
    /// ステージ進行中にキャッシュする基礎データ
    /// </summary>
    public Dictionary<string, BattleMasterData> BattleMasterChash { get; set; }

    /// <summary>
    /// 検索結果をキャッシュする
    /// </summary>
    public List<BattleCollisionUtil.FindTargetsResult> BattleFindTargetsCache { get; set; }

    //------------------↑↑↑戦闘中にチャッシュされるマスターデータ↑↑↑------------------

    /// <summary>
    /// デバッグ有効
    /// </summary>
    public bool DebugEnable
    {
        // Every debug property reads from SA.m_BattleDebugMenuCtrl when it exists. Otherwise it
        // falls back to a fixed value: false, NON, or 1.0 for the multipliers.
        get
        {
            if (SA.m_BattleDebugMenuCtrl != null)
            {
                return SA.m_BattleDebugMenuCtrl.DebugEnable;
            }
            return false;
        }
    }
    /// <summary>
    /// デバッグスーパー状態有効
    /// </summary>
    public bool DebugSuperMode
    {
        get
        {
            if (SA.m_BattleDebugMenuCtrl != null)
            {
                return SA.m_BattleDebugMenuCtrl.DebugSuperMode;
            }
            return false;
        }
    }
    /// <summary>
    /// デバッグスラッシュ中に停止しない
    /// </summary>
    public bool DebugSlashNoStop
    {
        get
        {
            if (SA.m_BattleDebugMenuCtrl != null)
            {
                return SA.m_BattleDebugMenuCtrl.DebugSlashNoStop;
            }
            return false;
        }
    }
    /// <summary>
    /// デバッグ敵AI
    /// </summary>
    public BattleDebugMenuCtrl.DEBUG_ENEMY_AI DebugEnemyAi
    {
        get
        {
            if (SA.m_BattleDebugMenuCtrl != null)
            {
                return SA.m_BattleDebugMenuCtrl.DebugEnemyAi;
            }
            return BattleDebugMenuCtrl.DEBUG_ENEMY_AI.NON;
        }
    }
    /// <summary>
    /// デバッグ範囲非表示機能
    /// </summary>
    public BattleDefine.REGION DebugInvalid
    {
        get
        {
            if (SA.m_BattleDebugMenuCtrl != null)
            {
                return SA.m_BattleDebugMenuCtrl.DebugInvalid;
            }
            return BattleDefine.REGION.NON;
        }
    }
    /// <summary>
    /// デバッグ超必殺ゲージ増加
    /// </summary>
    public bool DebugGaugeMax
    {
        get
        {
            if (SA.m_BattleDebugMenuCtrl != null)
            {
                return SA.m_BattleDebugMenuCtrl.DebugGaugeMax;
            }
            return false;
        }
    }
    /// <summary>
    /// デバッグカメラの振動比率。
    /// </summary>
    public float DebugCameraVib
    {
        get
        {
            if (SA.m_BattleDebugMenuCtrl != null)
            {
                return SA.m_BattleDebugMenuCtrl.DebugCameraVib;
            }
            return 1.0f;
        }
    }
    /// <summary>
    /// デバッグキャラの振動比率。
    /// </summary>
    public float DebugCharaVib
    {
        get
        {
            if (SA.m_BattleDebugMenuCtrl != null)
            {
                return SA.m_BattleDebugMenuCtrl.DebugCharaVib;
            }
            return 1.0f;
        }
    }
    /// <summary>
    /// デバッグキャラのアニメーション再生レート
    /// </summary>
    public float DebugCharaAnimSpeed
    {
        get
        {
            if (SA.m_BattleDebugMenuCtrl != null)
            {
                return SA.m_BattleDebugMenuCtrl.DebugCharaAnimSpeed;
            }
            return 1.0f;
        }
    }
    /// <summary>
    /// Logger used to mark the start and end of teardown.
    /// </summary>
    private BaseDebug m_BaseDebug = new BaseDebug();

    /// <summary>ビルボード</summary>
    private List<BattleBillboard> m_BattleBillboards = new List<BattleBillboard>();

    /// <summary>
    /// Backs GameTimeScaleCtrl. GameDeltTime multiplies Time.smoothDeltaTime by its GameTimeScale,
    /// so slow motion affects only code that uses GameDeltTime.
    /// </summary>
    private BattleTimeScaleCtrl m_GameTimeScaleCtrl = new BattleTimeScaleCtrl();

    /// <summary>
    /// Backs the BattleGravityCtrl property.
    /// </summary>
    private BattleGravityCtrl m_BattleGravityCtrl = new BattleGravityCtrl();

    /// <summary>
    /// One WaitForSeconds instance created once, so coroutines can yield a one-second wait without
    /// allocating a new object each time.
    /// </summary>
    private WaitForSeconds m_WaitOneSeconds = new WaitForSeconds(1);

    private ushort FRIEND_UNIT_ID = 4;

    private Dictionary<int, BattleAttackData> m_AllAttackDataList = new Dictionary<int, BattleAttackData>();

    private Dictionary<int, BattleEffectData> m_EffectDataList = new Dictionary<int, BattleEffectData>();

    private List<Vector3> m_LeftEnemyPosList = new List<Vector3>();
    private List<Vector3> m_RightEnemyPosList = new List<Vector3>();

    /// <summary>
    /// Starts as NaN, so any ordered comparison against it is false until a real time is stored.
    /// </summary>
    private float m_GameoverLasttime = float.NaN;

    private void Start()
    {
        // Run is called only while the mode is still NONE, so Start does not restart a flow that
        // has already been advanced.
        if (m_Mode == MODE.NONE)
        {
            Run();
        }
        // The battle-start event is logged only when the log manager exists.
        if (SA.m_HadoopLogManager != null)
        {
            SA.m_HadoopLogManager.Add("BATTLE_START");
        }
    }

    /// <summary>
    /// Releases everything this controller owns. Scene references are cleared first, then UI
    /// objects, map, players, bullets, pause and result screens, the camera, child objects, manager
    /// references and the additive scene. OnDestroy calls it after saving settings.
    /// </summary>
    private void AllDestroyGameObjectAndCtrl()
    {
        m_BaseDebug.Log("AllDestroyGameObjectAndCtrl");
        m_Canvas = null;
        m_CanvasScaler = null;
        m_UIParent = null;
        m_UIDialogParent = null;
        m_UILoadingParent = null;

        if (m_BattleUI != null)
        {
            Destroy(m_BattleUI.gameObject);
            m_BattleUI = null;
        }

        if (m_BattleUILoading != null)
        {
            for (int ii = 0; ii < m_BattleUILoading.Count; ++ii)
            {
                BattleUILoading battleUILoading = m_BattleUILoading[ii];
                if (battleUILoading != null)
                {
                    Destroy(battleUILoading.gameObject);
                }
            }
            m_BattleUILoading = null;
        }

        if (m_GameOver != null)
        {
            Destroy(m_GameOver.gameObject);
            m_GameOver = null;
        }

        if (m_Map != null)
        {
            // The map is told to delete its contents with false, but the reference itself is kept.
            m_Map.Delete(false);
        }

        if (m_AllPlayers != null)
        {
            for (int ii = 0; ii < m_AllPlayers.Count; ++ii)
            {
                BattlePlayer player = m_AllPlayers[ii];
                if (player != null)
                {
                    Destroy(player.gameObject);
                }
            }
            // Only m_Player and m_AllPlayers are cleared here. Each player's GameObject is
            // destroyed through the shared list.
            m_Player = null;
            m_AllPlayers = null;
        }

        if (m_Bullets != null)
        {
            DestroyAllBullets();
            m_Bullets = null;
        }

        if (m_PauseMenuCtrl != null)
        {
            Destroy(m_PauseMenuCtrl.gameObject);
            m_PauseMenuCtrl = null;
        }

        if (m_PauseRetire != null)
        {
            Destroy(m_PauseRetire.gameObject);
            m_PauseRetire = null;
        }

        if (m_TimeUp != null)
        {
            Destroy(m_TimeUp.gameObject);
            m_TimeUp = null;
        }

        if (m_RetireLimit != null)
        {
            Destroy(m_RetireLimit.gameObject);
            m_RetireLimit = null;
        }

        if (m_GameClear != null)
        {
            Destroy(m_GameClear.gameObject);
            m_GameClear = null;
        }

        if (m_Camera != null)
        {
            // The camera is moved to the scene root before release, so the child sweep below does
            // not destroy it if it sits under this object.
            m_Camera.TargetCamera.transform.SetParent(null, false);
            m_Camera.Release();
            m_Camera = null;
        }

        // Children are copied into a list first, so the destroy loop works over a fixed snapshot
        // and is not affected by changes to the hierarchy.
        List<GameObject> deleteList = new List<GameObject>();
        for (int ii = 0; ii < transform.childCount; ++ii)
        {
            deleteList.Add(transform.GetChild(ii).gameObject);
        }
        for (int ii = 0; ii < deleteList.Count; ++ii)
        {
            GameObject child = deleteList[ii];
            Destroy(child);
        }
        deleteList = null;

        // For the managers and controllers below, only the references are dropped. No release call
        // is made on them here.
        if (m_EffectManager != null)
        {
            m_EffectManager = null;
        }

        if (m_SoundManager != null)
        {
            m_SoundManager = null;
        }

        if (m_EnemyManager != null)
        {
            m_EnemyManager = null;
        }

        if (m_AdventureCtrl != null)
        {
            m_AdventureCtrl = null;
        }

        if (m_TutorialCtrl != null)
        {
            m_TutorialCtrl = null;
        }

        // Unloads the additive scene and resets the name, which makes HasNavMesh false so a second
        // teardown does not unload it again.
        if (HasNavMesh)
        {
            UnityEngine.SceneManagement.SceneManager.UnloadScene(m_AdditiveSceneName);
            m_AdditiveSceneName = string.Empty;
        }
        m_BaseDebug.Log("AllDestroyGameObjectAndCtrl End");
    }

    /// <summary>
    /// Saves the auto setting, restores the global timing only if this object is the registered
    /// instance, shuts down coop chat, cleans up back-key callbacks, tears down owned objects,
    /// unloads the UI prefabs and clears the campaign flag.
    /// </summary>
    private void OnDestroy()
    {
        m_BaseDebug.Log("SQ_BattleCtrl Destroy");
        
        //このタイミングで値を保存しておく。
        string tag = "BattleAutoModeKey";
        // Solo and coop keep separate saved values. Because AutoMode collapses coop modes, the
        // coop key only ever receives NON or COOP.
        if(IsCoop) tag = "BattleCoopAutoModeKey";
        PlayerPrefsEx.SetInt(tag, (int)AutoMode);
        
        if (Instance == this)
        {
            // vSync and frame rate are restored from SVO only when this object is still Instance,
            // so a second controller being destroyed does not overwrite settings the active one
            // relies on.
            QualitySettings.vSyncCount = SVO.m_vSyncCount;
            Application.targetFrameRate = SVO.m_FPS;

            // バトル画面終了で通常のタイム処理に戻す
            Time.maximumDeltaTime = 0.33333334f;
            Instance = null;
        }
        if (IsCoop)
        {
            RadioChatCtrl.Destroy();
        }
        // Callbacks are cleaned up before teardown, while the scene objects still exist.
        SA.m_AndroidBackKeyCtrl.CallbackCleanupByAdditiveSceneCount();
        // クリーンアップ
        AllDestroyGameObjectAndCtrl();

        // リソースを破棄
        ResourceUtil.UnLoadBattlePrefab("BattleUI");
        // Prefabs are unloaded by name after teardown has destroyed the instances made from them.
        ResourceUtil.UnLoadBattlePrefab("BattleUILoading");
        m_PlayerPrefab = null;
        
        //アドベンチャーダンジョン終了時に連続クエストプレイフラグをオフにする
        SVO.is_battle_actpoint_campaign = false;
    }

    /// <summary>
    /// マップの状態に応じてバトルループ系のモードへ切り替える。
    /// </summary>
    private void ModeChangeBattleLoop()
    {
        // Chooses the next loop in priority order. A current map goes to BATTLE_LOOP. Otherwise,
        // if maps remain, it goes to NEXT_MAP_GUID_LOOP. Otherwise, if m_StageNo is below map_num,
        // it goes to STAGE_OUT_GUID_INIT. On stage 2 of 3 with all maps done it picks
        // STAGE_OUT_GUID_INIT, while on stage 3 of 3 no branch matches and the mode stays as it
        // was.
        if (Map.CurrentMapParam != null)
        {
            ModeChange(MODE.BATTLE_LOOP);
        }
        else if (!m_Map.IsAllMapEnd)
        {
            ModeChange(MODE.NEXT_MAP_GUID_LOOP);
        }
        else if (m_StageNo < RarityMast.map_num)
        {
            ModeChange(MODE.STAGE_OUT_GUID_INIT);
        }
    }
}
