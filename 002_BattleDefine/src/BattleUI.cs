/*
 * Runs the battle HUD as a scene singleton. It builds and refreshes the portrait, skill, switch,
 * boss-HP, wave, timer and drop displays, and it answers input queries by merging the on-screen
 * controls with one-frame AI overrides. Awake registers the instance and loads the fixed labels.
 * Init must run after Awake with the active player: it binds the buttons and builds the popup
 * pools, and Update and LateUpdateAfterCamera do nothing until it has run. Each frame, Update
 * advances timers, fades and the click guard, and LateUpdate clears the AI overrides, so AI
 * setters must be called again every frame. The map and damage flow reach this class through the
 * On* callbacks and the Show* methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バトルのUIを統括する
/// </summary>
public class BattleUI : MonoBehaviour, IBattleInput
{
    /// <summary>
    /// Three-state flag for the wave arrow. ShowGuidGo sets Opening and then starts a delayed
    /// coroutine. That coroutine opens the arrow, and moves to Open, only if the state is still
    /// Opening when the delay ends. HideGuidGo sets Close, which is how a pending open is
    /// cancelled.
    /// </summary>
    public enum GuidGoType
    {
        Close,
        Open,
        Opening,
    }

    /// <summary>
    /// Calling new on an enum yields its zero value, so the arrow starts as Close.
    /// </summary>
    private GuidGoType m_GuidGoType = new GuidGoType();
    public GuidGoType CurrentGuidGoType
    {
        get { return m_GuidGoType; }
    }

	/// <summary>
	/// インスタンス。
	/// </summary>
	public static BattleUI Instance;

    /// <summary>
    /// Main group faded by Fade through m_FadeColor. Its blocksRaycasts doubles as IsAlphaFade.
    /// Once its alpha reaches 1, Update moves the pause and retire buttons back under the left
    /// panel.
    /// </summary>
    [SerializeField]
    private CanvasGroup m_CanvasGroup;

    public CanvasGroup UICanvasGroup { get { return m_CanvasGroup; } }

    /// <summary>
    /// ShowLeftPanel can make this panel ignore the parent group, so it stays visible while the
    /// rest of the UI is faded out. It is also the parent under which LoadSideboard creates the
    /// tutorial sideboard.
    /// </summary>
    [SerializeField]
    private CanvasGroup m_LeftButtonPanel;

	/// <summary>
	/// ボタン操作無効用のパネル取得
	/// </summary>
	public CanvasGroup LeftButtonPanel { get {return m_LeftButtonPanel; } }

	/// <summary>
	/// May be unassigned; Update calls DisplayUpdate on it only when it is set.
	/// </summary>
	[SerializeField]
	private BattleWoodenDummyUICtrl m_BattleWoodenDummyUICtrl;

	/// <summary>
	/// Parent for the instances that LoadBattleExtraUI creates. When it is null, those instances
	/// stay unparented and a warning is logged.
	/// </summary>
	[SerializeField]
	private GameObject m_BattleExtraUIRect;

	[SerializeField]
	private BattleUIScreenFade m_Screenfade;

	/// <summary>
	/// Exposed only through ScreenCaptureEffect; nothing in this class drives it.
	/// </summary>
	[SerializeField]
	private BattleUIScreenCaptureEffect m_ScreenCaptureEffect;

	/// <summary>
	/// Screenfade取得
	/// </summary>
	public BattleUIScreenFade Screenfade { get { return m_Screenfade; } }
	public BattleUIScreenCaptureEffect ScreenCaptureEffect { get { return m_ScreenCaptureEffect; } }

    /// <summary>
    /// Driven by the triggers in PlayWipeAnimation and polled by IsEndWipeAnimation.
    /// </summary>
    [SerializeField]
    private Animator m_WipeAnimator;

    [SerializeField]
    private BattleStickController m_StickController;

    public BattleStickController StickController { get { return m_StickController; } }

    [SerializeField]
    private ScaleButton2D m_AttackButton;

    public ScaleButton2D AttackButton { get { return m_AttackButton; } }

    /// <summary>
    /// Init, SwitchReset and ResetForRetry index this array in step with the player's Skills array,
    /// so it needs at least as many entries as a player has skill slots.
    /// </summary>
    [SerializeField]
    private BattleUISkillButton[] m_SkillButton;

    public BattleUISkillButton[] SkillButtons { get { return m_SkillButton; } }

    [SerializeField]
    private BattleUISuperSkillButton m_SuperSkilllButton;

    public BattleUISuperSkillButton SuperSkilllButton { get { return m_SuperSkilllButton; } }

    [SerializeField]
    private BattleUIComboRing m_ComboRing;

    public BattleUIComboRing ComboRing { get { return m_ComboRing; } }

    [SerializeField]
    private GameObject m_SwitchGroup;

    [SerializeField]
    private BattleUICharacterFace m_CharacterFace;

    public BattleUICharacterFace CharacterFace { get { return m_CharacterFace; } }

    /// <summary>
    /// Reserve buttons. In solo play, slot i shows switch character i; in coop, the slots show the
    /// other party members.
    /// </summary>
    [SerializeField]
    private BattleUICharacterSwitchButton[] m_CharacterSwitchButton;

    public BattleUICharacterSwitchButton[] CharacterSwitchButtons { get { return m_CharacterSwitchButton; } }

    [SerializeField]
    private GameObject m_BattleCondition;

    [SerializeField]
    private Animator m_BattleConditionAnim;

    [SerializeField]
    private Text m_ConditionText;

    /// <summary>
    /// Frame that ShowBattleCondition makes taller during a level-up event. When it is null, the
    /// event rows are left untouched.
    /// </summary>
    [SerializeField]
    private RectTransform m_ConditionTextBase;

    [SerializeField]
    private Text m_LvUpConditionCountText;

    [SerializeField]
    private Text m_LvUpConditionCountNum;

    [SerializeField]
    private Animator m_BattleGuideGoRight;

    [SerializeField]
    private Animator m_BattleGuideGoLeft;

    /// <summary>
    /// Enemy position markers per screen edge. SetEnemyGuideOnceSide fills them in order and
    /// shrinks the rest to zero height.
    /// </summary>
    [SerializeField]
    private RectTransform[] m_RightSideEnemyGuides;

    [SerializeField]
    private RectTransform[] m_LeftSideEnemyGuides;

    [SerializeField]
    private BattleUIComboCount m_Combo;

    public BattleUIComboCount Combo { get { return m_Combo; } }

    [SerializeField]
    private Text m_NomalDropNum;

    [SerializeField]
    private Text m_GoldDropNum;

    [SerializeField]
    private GameObject m_WaveGroup;

    [SerializeField]
    private Text m_WaveText;

    [SerializeField]
    private Text m_WaveNum;

    [SerializeField]
    private Text m_WaveNumEffect;

    [SerializeField]
    private Animator m_WaveAnimator;

    [SerializeField]
    private GameObject m_GameTimeGroup;

    [SerializeField]
    private Text m_GameTimeText;

    [SerializeField]
    private Text m_GameTime;

    [SerializeField]
    private GameObject m_EnemyNumGroup;

    [SerializeField]
    private Text m_EnemyNumText;

    [SerializeField]
    private Text m_EnemyNum;

    /// <summary>
    /// Format string loaded in Awake. OnChangeEnemyNum fills it with one value: live enemies plus
    /// those still waiting to appear.
    /// </summary>
    private string m_EnemyNumFormat;

    [SerializeField]
    private GameObject m_EnemyDataGroup;

    [SerializeField]
    private Image m_EnemyHpBase;

    /// <summary>
    /// ShowBossHp picks an entry by index: 1 when the tracked character's region is PLAYER_GIMMICK,
    /// 0 otherwise. This array therefore needs at least two entries.
    /// </summary>
    [SerializeField]
    private Sprite[] m_EnemyHpBaseSprites;

    [SerializeField]
    private BattleUICharacterHp m_EnemyHp;

    [SerializeField]
    private Text m_EnemyName;

    /// <summary>
    /// Indexed the same way as m_EnemyHpBaseSprites, so it also needs two entries.
    /// </summary>
    [SerializeField]
    private Color[] m_EnemyNameColors;

    [SerializeField]
    private Text m_EnemyLvText;

    [SerializeField]
    private Text m_EnemyLv;

    [SerializeField]
    private SkeletonAnimation m_EnemyHpBreak;

    [SerializeField]
    private BattleUIBuff m_EnemyBuff;

    public BattleUIBuff ShowDataEnemyBuff { get { return m_EnemyBuff; } }

    /// <summary>
    /// Character the boss panel currently tracks. ShowBossHp sets it, CloseDeadEndBossHp clears it,
    /// and Update reads it so a dead boss's panel follows that boss's fade.
    /// </summary>
    private BattleCharacterBase m_ShowDataEnemy;

    /// <summary>
    /// ボスの情報を表示しているか
    /// </summary>
    public BattleCharacterBase ShowDataEnemy { get { return m_ShowDataEnemy; } }

    [SerializeField]
    private ButtonCtrl m_RetireButton;

    public ButtonCtrl RetireButton { get { return m_RetireButton; } }

    [SerializeField]
    private ButtonCtrl m_PauseButton;

    public ButtonCtrl PauseButton { get { return m_PauseButton; } }

    [SerializeField]
    private ButtonCtrl m_AutoButton;

    public ButtonCtrl AutoButton { get { return m_AutoButton; } }

    [SerializeField]
    private Image m_AutoButtonImage;

    /// <summary>
    /// OnChangeAutoMode reads entries 0, 1 and 2 for NON, SPEED_1 and SPEED_2.
    /// </summary>
    [SerializeField]
    private Sprite[] m_AutoButtonSprites;

    [SerializeField]
    private Animator m_AutoButtonAnim;

    [SerializeField]
    private Text m_BossNameOverlay;

    public Text BossNameOverlay { get { return m_BossNameOverlay; } }

    [SerializeField]
    private Text m_BossNameRubyOverlay;

    public Text BossNameRubyOverlay { get { return m_BossNameRubyOverlay; } }

    [SerializeField]
    private Animator m_BossNameAnimator;

    public Animator BossNameAnimator { get { return m_BossNameAnimator; } }

    [SerializeField]
    private Text m_DefenseNameOverlay;

    public Text DefenseNameOverlay { get { return m_DefenseNameOverlay; } }

    [SerializeField]
    private Text m_DefenseNameRubyOverlay;

    public Text DefenseNameRubyOverlay { get { return m_DefenseNameRubyOverlay; } }

    [SerializeField]
    private Text m_DefenseNameEffectOverlay;

    public Text DefenseNameEffectOverlay { get { return m_DefenseNameEffectOverlay; } }

    [SerializeField]
    private Animator m_DefenseNameAnimator;

    public Animator DefenseNameAnimator { get { return m_DefenseNameAnimator; } }

    /// <summary>
    /// Colour tween bound to the main canvas group's object in Awake. Fade starts it, and Update
    /// advances it with the pause-independent delta.
    /// </summary>
    private BattleEventObjectColor m_FadeColor;

    /// <summary>
    /// Input blocker that Update shows while the current player is dead and hides once that player
    /// is alive again.
    /// </summary>
    [SerializeField]
    private GameObject m_ClickGuard;

    [SerializeField]
    private BattleUIDamageNumber m_DamageNumberPrefab;

    [SerializeField]
    private BattleUINoEffect m_NoEffectPrefab;

	[SerializeField]
	private BattleUINoEffect m_ArmoredPrefab;

	[SerializeField]
	private BattleUINoEffect m_LuckyPrefab;

    [SerializeField]
    private GameObject m_DamageNumberParent;

	/// <summary>
	/// World-space lift added to the hit position of non-heal damage numbers.
	/// </summary>
	[SerializeField]
    private float m_DamageNumberOffset;

    [SerializeField]
    private BattleUIMiniHp m_MiniHpPrefab;

    [SerializeField]
    private GameObject m_MiniHpParent;

    [SerializeField]
    private Transform m_DropEffectRoot;

    public Transform DropEffectRoot { get { return m_DropEffectRoot; } }

	[SerializeField]
	private BattleUIGaugeUp m_BattleUIGaugeUp;

	/// <summary>
	/// ゲージアップUI取得
	/// </summary>
	public BattleUIGaugeUp BattleUIGaugeUp
	{
		get{ return m_BattleUIGaugeUp; }
	}

    /// <summary>
    /// Pool built in Init. It stays null until then, and Update and LateUpdateAfterCamera test for
    /// that to skip all work before initialisation.
    /// </summary>
    private List<BattleUIDamageNumber> m_DamageNumbers;

    /// <summary>
    /// Ring index of the pool slot the next damage number takes; it wraps to 0 at the pool size.
    /// </summary>
    private int m_DamageNumberIndex;

    /// <summary>
    /// Stagger delay for damage numbers. Each number shown adds 0.02 seconds, and Update resets it
    /// to 0 every frame. Three numbers requested between two Updates therefore start at 0, 0.02 and
    /// 0.04.
    /// </summary>
    private float m_DamageNumberDelayTime;

    /// <summary>
    /// The no-effect, armored and lucky popups each pair a pool built in Init with a ring index
    /// that ShowNoEffectPoolOrCreate advances.
    /// </summary>
    private List<BattleUINoEffect> m_NoEffects;

    private int m_NoEffectsIndex;

	private List<BattleUINoEffect> m_ArmoredList = null;

	private int m_ArmoredIndex;

	private List<BattleUINoEffect> m_LuckyList = null;

	private int m_LuckyIndex;

    // ドロップ位置取得を行ってもそのまま値が使えるので格納する
    public Vector3 NomalDropPos { get; private set; }
    public Vector3 GoldDropPos { get; private set; }

    /// <summary>
    /// スティック操作を有効にするか
    /// </summary>
    public bool IsEnableInputStick { get; set; }

    /// <summary>
    /// 攻撃ボタンを有効にするか
    /// </summary>
    public bool IsEnableAttackButton { get; set; }

    /// <summary>
    /// スキルボタンを有効にするか
    /// </summary>
    public bool IsEnableSkillButton { get; set; }

    /// <summary>
    /// 必殺技ボタンを有効にするか
    /// </summary>
    public bool IsEnableSuperSkillButton { get; set; }

    /// <summary>
    /// 交代ボタンを有効にするか
    /// </summary>
    private bool m_IsEnableChangeButton;
    /// <summary>
    /// Reads false in coop whatever was last set. Every switch-button query and reset further down
    /// checks this, so they all go quiet in coop.
    /// </summary>
    public bool IsEnableChangeButton
    {
        get
        {
            if( SQ_BattleCtrl.Instance.IsCoop ) return false;
            return m_IsEnableChangeButton;
        }
        set
        {
            m_IsEnableChangeButton = value;
        }
    }

    /// <summary>
    /// Per-frame AI overrides. Null means no override; a value replaces the on-screen control in
    /// the matching getter. LateUpdate sets them all back to null.
    /// </summary>
    private Vector2? m_AiStickInput;
    private bool? m_AiIsAttackButtonPress;
    private bool? m_AiIsAttackButtonPressNow;
	private float? m_AiAttackButtonPressTime;
    private int? m_AiSkillButtonPressIndex;

	
	/// <summary>
	/// Found among the parents in Init. GetCanvasPlaneDistance returns 1 while this is null.
	/// </summary>
	private Canvas m_Canvas;

	//追加UI
	private List<BattleExtraUICtrl> m_ExtraUICtrl = new List<BattleExtraUICtrl>();

    private TutorialSideboardWindowCtrl m_SideBoardCtrl;
    public TutorialSideboardWindowCtrl SideBoardCtrl { get { return m_SideBoardCtrl; } }

    /// <summary>
    /// Wave数表示用の減算を止めるフラグ
    /// </summary>
    public bool StopCount { get; set; }

    private BaseDebug m_BaseDebug = new BaseDebug();

    /// <summary>
    /// 初期化
    /// </summary>
    public void Awake()
    {
		// Without a battle controller nothing here can run, so the object removes itself before
		// registering.
		if( SQ_BattleCtrl.Instance == null )
		{
			Destroy( gameObject );
			return;
		}

        // A second BattleUI replaces the first. The old object is destroyed, and its OnDestroy
        // leaves Instance alone because Instance already points here by then.
        if( Instance != null )
        {
            m_BaseDebug.LogError( "BattleUI is Already Created :" + Instance.name );
            Destroy( Instance.gameObject );
        }

        // Shuts both wave arrows at once so neither starts in a leftover state.
        m_BattleGuideGoRight.SetTrigger("ForceClose");
        m_BattleGuideGoLeft.SetTrigger("ForceClose");

        Instance = this;
        m_EnemyDataGroup.SetActive( false );
        m_EnemyHpBreak.gameObject.SetActive( false );

        // Must exist before Fade or Update run, because both call it without a null check.
        m_FadeColor = new BattleEventObjectColor();
        m_FadeColor.Init( m_CanvasGroup.gameObject );

        // Fixed labels come from the text master by key; for the enemy count only the format is
        // kept, for later use.
        m_GameTimeText.text = text_mast_Proxy.Get_string( "BATTLE_TEXT_UI_TIME_LIMIT" );
        m_WaveText.text = text_mast_Proxy.Get_string( "BATTLE_TEXT_UI_WAVE" );
        m_EnemyNumText.text = text_mast_Proxy.Get_string( "BATTLE_TEXT_UI_ENEMY_NUM" );
        m_EnemyNumFormat = text_mast_Proxy.Get_string( "BATTLE_TEXT_UI_ENEMY_NUM_VALUE" );
        m_EnemyLvText.text = text_mast_Proxy.Get_string( "BATTLE_TEXT_UI_ENEMY_LV" );

        // Starts the boss HP and buff widgets bound to no character.
        m_EnemyHp.Init( null );
        m_EnemyBuff.Init( null );
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init( BattlePlayer player, string areaName, string questName )
    {
        // Coop branch: the buttons list the other party members and skip the entry flagged self.
        if( SQ_BattleCtrl.Instance.IsCoop )
        {
            //顔表示
            m_CharacterFace.Init( player );

            // 味方をボタンに表示
            int loopCount = 0;
            // loopCount walks the coop player list while i walks the buttons. With the list [self,
            // B, C] and two buttons, button 0 skips index 0 and binds index 1, and button 1 binds
            // index 2. With [B, self], button 0 binds index 0, and button 1 skips index 1, finds
            // nobody left and is hidden.
            for( int i = 0; i < m_CharacterSwitchButton.Length; ++i )
            {
				BattleUICharacterSwitchButton btn = m_CharacterSwitchButton[ i ];
                List<CoopPlayerVO> playerList = SVO.battle_coop_party.PlayerList;
				if( loopCount < playerList.Count && playerList[ loopCount ].self)
				{
                    loopCount++;
                }
                //プレイヤーがいなかったらボタンを非表示にする
                if( playerList.Count <= loopCount )
                {
                    btn.gameObject.SetActive( false );
                    loopCount++;
                    continue;
                }
                // FieldPlayers and the coop list are paired by the same index, so both must be in
                // the same order.
                btn.Init( SQ_BattleCtrl.Instance.FieldPlayers[ loopCount ], playerList[ loopCount ] );
                loopCount++;
            }
        }
        else
        {
            //顔表示
            m_CharacterFace.Init( player );

            //データ設定
            int bgIndex = 0;
            // Solo branch: button i shows the switch character at position i, or is hidden when
            // there is none.
            for( int i = 0; i < m_CharacterSwitchButton.Length; ++i )
            {
				BattleUICharacterSwitchButton btn = m_CharacterSwitchButton[ i ];
				BattlePlayer target = SQ_BattleCtrl.Instance.GetSwitchCharacter(bgIndex);
				
				if(target == null)
				{
					btn.gameObject.SetActive( false );
				}
				else
				{
					btn.Init( target, null);
				}

                bgIndex++;
            }
        }

        m_SuperSkilllButton.Init( player );
        // Every slot gets Init, including null ones, but the buttons of empty slots are hidden.
        for( int i = 0; i < player.Skills.Length; ++i )
        {
            bool isUseSkill = player.Skills[ i ] != null;
            m_SkillButton[ i ].gameObject.SetActive( isUseSkill );
            m_SkillButton[ i ].Init( player.Skills[ i ] );
        }
        // Solo play shows pause and hides retire; coop does the reverse.
        if( !SQ_BattleCtrl.Instance.IsCoop )
        {
			// アイテムと棄権でポーズボタンの位置が異なるので、ポーズボタンを有効化。
            m_PauseButton.gameObject.SetActive( true );
			m_RetireButton.gameObject.SetActive( false );
        }
        else
        {
			// アイテムと棄権でポーズボタンの位置が異なるので、ポーズボタンを無効化。
			m_PauseButton.gameObject.SetActive( false );
			m_RetireButton.gameObject.SetActive( true );
        }

        // Brings the auto button's art and animator in line with the current mode.
        OnChangeAutoMode( SQ_BattleCtrl.Instance.AutoMode );

        m_DamageNumbers = new List<BattleUIDamageNumber>();
        // Pre-builds the damage numbers, inactive under the damage layer. The pool size caps how
        // many numbers can be on screen before slots are reused.
        for( int i = 0; i < SQ_BattleCtrl.Instance.GameConstDamageNumberMaxNum; ++i )
        {
            var obj = Instantiate( m_DamageNumberPrefab );
            obj.transform.SetParent( m_DamageNumberParent.transform, false );
            obj.Init();
            obj.gameObject.SetActive( false );
            m_DamageNumbers.Add( obj );
        }

        m_NoEffects = new List<BattleUINoEffect>();
        // Same pattern for no-effect popups, sized by its own constant.
        for( int i = 0; i < SQ_BattleCtrl.Instance.GameConstNoEffectMaxNum; ++i )
        {
            var obj = Instantiate( m_NoEffectPrefab );
			obj.transform.SetParent( m_DamageNumberParent.transform, false );
            obj.Init();
            obj.gameObject.SetActive( false );
            m_NoEffects.Add( obj );
        }

		m_ArmoredList = new List<BattleUINoEffect>();
		// Armored popups share the damage layer. Unlike the two pools above, Init is not called on
		// these here.
		for( int i = 0; i < SQ_BattleCtrl.Instance.GameConstArmoredMaxNum; ++i )
		{
			var obj = Instantiate( m_ArmoredPrefab );
			obj.transform.SetParent( m_DamageNumberParent.transform, false );
			obj.gameObject.SetActive( false );
			m_ArmoredList.Add( obj );
		}

		m_LuckyList = new List<BattleUINoEffect>();
		// Lucky popups are parented to the super skill button, so they appear over it.
		for( int i = 0; i < SQ_BattleCtrl.Instance.GameConstLuckyMaxNum; ++i )
		{
			var obj = Instantiate( m_LuckyPrefab );
			obj.transform.SetParent( SuperSkilllButton.gameObject.transform, false );
			obj.gameObject.SetActive( false );
			m_LuckyList.Add( obj );
		}

		m_Combo.Init();
		m_BattleUIGaugeUp.Init();

        // Fills the drop counters from the current drop list.
        this.OnAddDrop();

        // ドロップ表示UIの座標を計算しておく
        Vector2 coinParentScreenPoint = RectTransformUtility.WorldToScreenPoint( SQ_BattleCtrl.Instance.BattleCamera.TargetCamera , m_NomalDropNum.transform.parent.position );
        RectTransformUtility.ScreenPointToLocalPointInRectangle( this.GetComponent<RectTransform>() , coinParentScreenPoint , SQ_BattleCtrl.Instance.BattleCamera.TargetCamera , out coinParentScreenPoint );
        this.NomalDropPos = coinParentScreenPoint;
        Vector2 rubyParentScreenPoint = RectTransformUtility.WorldToScreenPoint( SQ_BattleCtrl.Instance.BattleCamera.TargetCamera , m_GoldDropNum.transform.parent.position );
        RectTransformUtility.ScreenPointToLocalPointInRectangle( this.GetComponent<RectTransform>() , rubyParentScreenPoint , SQ_BattleCtrl.Instance.BattleCamera.TargetCamera , out rubyParentScreenPoint );
        this.GoldDropPos = rubyParentScreenPoint;

        // Cached for GetCanvasPlaneDistance.
        m_Canvas = GetComponentInParent<Canvas>();

        // Every input flag starts enabled once setup is done.
        this.IsEnabledInput( true );

		m_StickController.InputCommand.InitParamsFromGameConstMast();
    }

	/// <summary>
	/// キャラクター入れ替え時のリセット処理
	/// </summary>
	/// <param name="inPlayer">入替キャラクター</param>
	/// <param name="outPlayer">退場キャラクター</param>
	/// <param name="index">入替位置</param>
	public void SwitchReset( BattlePlayer inPlayer, BattlePlayer outPlayer, int index )
	{
		//顔表示
		m_CharacterFace.Reset( inPlayer );

		//データ設定
        if( !SQ_BattleCtrl.Instance.IsCoop )
        {
			// Solo only: the button at the swap position now shows the outgoing character.
			m_CharacterSwitchButton[ index ].Reset( outPlayer );
        }

		//スキル表示
		for( int i = 0; i < inPlayer.Skills.Length; ++i )
		{
			m_SkillButton[ i ].gameObject.SetActive( inPlayer.Skills[ i ] != null );
		}

		//Superスキル表示
		m_SuperSkilllButton.Reset( inPlayer );

		//スキル表示
		for( int i = 0; i < inPlayer.Skills.Length; ++i)
		{
			// Second pass: besides toggling visibility, each filled slot's button is reset with
			// the incoming character's skill.
			bool isUseSkill = inPlayer.Skills[ i ] != null;
			m_SkillButton[ i ].gameObject.SetActive( isUseSkill );
			if( isUseSkill )
			{
				m_SkillButton[ i ].Reset( inPlayer.Skills[ i ] );
			}
		}
	}

    /// <summary>
    /// 控えキャラクターが倒れた時に表示を切り替える
    /// </summary>
    public void BackGroundConditionChange( BattlePlayer player )
    {
        // Matches buttons by player reference and refreshes each match, so the button of a fallen
        // reserve updates.
        for( int i = 0; i < m_CharacterSwitchButton.Length; ++i )
        {
            if( m_CharacterSwitchButton[ i ].Player == player )
            {
                m_CharacterSwitchButton[ i ].Reset( player );
            }
        }
    }

    /// <summary>
    ///  破棄
    /// </summary>
    public void OnDestroy()
    {
        m_BaseDebug.Log("BattleUI OnDestroy");
        // Clears the static only while it still points here, so a replacement registered in Awake
        // keeps its place.
        if( Instance == this )
        {
            Instance = null;
        }

        // Detaches from the parent before the references below are dropped.
        transform.SetParent( null, false );
        for( int i = 0; i < m_EnemyHpBaseSprites.Length; ++i )
        {
            m_EnemyHpBaseSprites[ i ] = null;
        }
        m_EnemyHpBaseSprites = null;
        m_ShowDataEnemy = null;
        m_DamageNumberPrefab = null;
        m_NoEffectPrefab = null;
        m_MiniHpPrefab = null;
		m_ArmoredPrefab = null;
		m_LuckyPrefab = null;

        // ドロップ演出の削除
        m_DropEffectRoot.gameObject.DestroyChildren();

		// BattleExtraUI関係、破棄
		this.DestroyExtraUI();

        m_Combo = null;

        m_BaseDebug.Log("BattleUI OnDestroy End");
    }

    /// <summary>
    /// 毎回更新
    /// </summary>
    private void Update()
    {
        // Nothing runs until Init has built the damage pool.
        if( null == m_DamageNumbers ) return;

        // 倒れたボスのフェードに合わせて情報の表示を切り替える
        if( m_ShowDataEnemy != null && m_ShowDataEnemy.IsDead && m_ShowDataEnemy.AnimEventObjectColor != null )
        {
            // The panel stays visible while the dead boss's colour alpha is above zero and hides
            // once that fade finishes.
            m_EnemyDataGroup.gameObject.SetActive( m_ShowDataEnemy.AnimEventObjectColor.Current.a > 0 );
        }

		if(m_BattleWoodenDummyUICtrl != null)
		{
			m_BattleWoodenDummyUICtrl.DisplayUpdate();
		}

		this.BattleExtraUIUpdate();

        // タイムリミットがあれば常に更新していく
		if( SQ_BattleCtrl.Instance != null 
            && SQ_BattleCtrl.Instance.Map.IsTimeUpConditionCurrentMap
            && m_GameTime != null
            && SQ_BattleCtrl.Instance.GameDeltTime > 0 )
        {
            // The text only updates on frames with positive game delta, so it holds still while
            // game time is stopped. Time-limit or defend-target maps count down; any other map
            // with the timer shows elapsed time.
            bool isLimitTimeShown = false;
            if( SQ_BattleCtrl.Instance.Map.CurrentMapParam != null )
            {
                // 制限時間系
                if( SQ_BattleCtrl.Instance.Map.CurrentMapParam.m_ClearCondition == BattleDefine.CLEAR_CONDITION.GIMMICK_ALIVE
                    || SQ_BattleCtrl.Instance.Map.CurrentMapParam.m_FailedCondition == BattleDefine.FAILED_CONDITION.TIME_LIMIT )
                {
                    // Remaining time rounded up to whole seconds. A limit of 90 and a game time of
                    // 12.3 give 77.7, which becomes 78.7 and shows 01:18. Exact values stay as
                    // they are, and negative values clamp to 0.
                    float nowTime = SQ_BattleCtrl.Instance.Map.CurrentMapParam.LimitTime - SQ_BattleCtrl.Instance.Map.GameTime;
                    if( nowTime - (int)nowTime > 0 )
                    {
                        nowTime += 1;
                    }
                    nowTime = Mathf.Max( nowTime, 0 );

                    // タイマーを02:03のフォーマットで表示
                    m_GameTime.text = ( (int)nowTime / 60 ).ToString( "D2" ) + ":" + ( (int)nowTime % 60 ).ToString( "D2" );

                    // 残り時間が少なくなったら色を変化させる
                    if( nowTime < 11 )
                    {
                        // Because of the round-up, the check above starts when the display reads
                        // 00:10. t is the fractional part, so over each second the two blended
                        // channels rise from about 0.3 to 1.0, pulsing from a strong tint to
                        // white. For example, t = 0.25 gives 0.825.
                        float t = nowTime - (int)nowTime;
                        // 防衛対象がある場合は青系、それ以外は赤系
                        if( SQ_BattleCtrl.Instance.Map.CurrentMapParam.m_ClearCondition == BattleDefine.CLEAR_CONDITION.GIMMICK_ALIVE )
                        {
                            m_GameTime.color = new Color( 0.3f + 0.7f * ( 1.0f - t ), 0.3f + 0.7f * ( 1.0f - t ) , 1.0f );
                        }
                        else
                        {
                            m_GameTime.color = new Color( 1.0f , 0.3f + 0.7f * ( 1.0f - t ), 0.3f + 0.7f * ( 1.0f - t ) );
                        }
                    }
                    // Prevents the elapsed-time fallback from overwriting the countdown.
                    isLimitTimeShown = true;
                }
            }

            if( !isLimitTimeShown )
            {
                // 経過時間表示
                float spawnTime = SQ_BattleCtrl.Instance.GameTime;
                // Elapsed time, truncated to mm:ss: 125.4 seconds shows 02:05.
                m_GameTime.text = ( (int)spawnTime / 60 ).ToString( "D2" ) + ":" + ( (int)spawnTime % 60 ).ToString( "D2" );
            }
        }

        // プレイヤーデータあり
        if( SQ_BattleCtrl.Instance.Player != null )
        {
            // The guard is switched only when the player's dead state changes.
            if( m_ClickGuard.activeSelf == false && SQ_BattleCtrl.Instance.Player.IsDead )
            {
                m_ClickGuard.SetActive( true );
            }
            else if( m_ClickGuard.activeSelf && SQ_BattleCtrl.Instance.Player.IsDead == false )
            {
                m_ClickGuard.SetActive( false );
            }
        }

        // ダメージ表示の遅延時間をフレームごとにリセット
        m_DamageNumberDelayTime = 0;

        // フェード更新
        m_FadeColor.UpdateManual( SQ_BattleCtrl.Instance.GameDeltTimeNoPause );

        // フェードイン・アウトUpdate
        m_Screenfade.UpdateManual( SQ_BattleCtrl.Instance.GameDeltTimeNoScale );

        // フェード完了後にボタンを左パネルへ戻す
        if( m_LeftButtonPanel != null
            && m_LeftButtonPanel.ignoreParentGroups == true
            && m_CanvasGroup.alpha >= 1f )
        {
            // Runs once, after a left-panel-only fade, when the main group is fully visible again.
            // The panel goes back to following its parent group, and the pause and retire buttons
            // return under it.
            m_LeftButtonPanel.ignoreParentGroups = false;
            m_PauseButton.transform.SetParent( m_LeftButtonPanel.transform );
            m_RetireButton.transform.SetParent( m_LeftButtonPanel.transform );
        }

        // The buff widget has no Update of its own and is advanced here.
        m_EnemyBuff.UpdateManual();
    }

    /// <summary>
    /// 毎回更新（追加）
    /// </summary>
    void LateUpdate()
    {
        // AI入力は1フレームのみ有効にする
        m_AiStickInput = null;
        m_AiIsAttackButtonPress = null;
        m_AiIsAttackButtonPressNow = null;
		m_AiAttackButtonPressTime = null;
        m_AiSkillButtonPressIndex = null;
        // Read after the AI press time was cleared above, so this stores the on-screen button's
        // press time, not an AI value.
        AttackButtonLastHoldTime = AttackButtonPressTime;
    }

    /// <summary>
    /// 毎回更新（追加）
    /// </summary>
    /// 各UIのアップデート処理をワールド座標に関わるUIだけLateUpdateAfterCamera内の
    /// カメラ更新処理以後に流し3D座標取得時のラグ対策を行う
    public void LateUpdateAfterCamera()
    {
        if( null == m_DamageNumbers ) return;

        // Only active numbers reposition, and they do it after the camera has moved, so they track
        // their world point without lag.
        for( int i = 0 ; i < m_DamageNumbers.Count; ++i )
        {
            if( m_DamageNumbers[i].gameObject.activeSelf == true )
            {
                m_DamageNumbers[i].LateUpdateAfterCamera();
            }
        }
    }

    /// <summary>
    /// コインの表示を変更
    /// </summary>
    public void OnAddDrop()
    {
        // Counts drop entries flagged gold or bronze; an entry that is neither is skipped. D2 pads
        // to two digits, so 3 shows 03 and 123 stays 123.
        int goldNum = 0;
        int bronzeNum = 0;
        // ドロップテーブルより計算
        for( int i = 0; i < SVO.m_QuestRegisterBattleVO.m_Drop.Count; i++ )
        {
            DropVO vo = SVO.m_QuestRegisterBattleVO.m_Drop[ i ];
            if( vo.IsGold )
            {
                goldNum++;
            }
            else if( vo.IsBronze )
            {
                bronzeNum++;
            }
        }

        if( m_GoldDropNum != null )
        {
            m_GoldDropNum.text = goldNum.ToString( "D2" );
        }
        if( m_NomalDropNum != null )
        {
            m_NomalDropNum.text = bronzeNum.ToString( "D2" );
        }
    }

    /// <summary>
    /// マップ開始コールバック
    /// </summary>
    public void OnMapStart( BattleMapParam param )
    {
        // Stacks the optional rows below the wave group, each shown row 48 units below the one
        // above. With the wave at y 0, the timer goes to -48 and the enemy count to -96, or to -48
        // when there is no timer.
        Vector3 pos = m_WaveGroup.transform.localPosition;

        // ゲーム内時間
        bool isActive = SQ_BattleCtrl.Instance.Map.IsTimeUpConditionCurrentMap;
        m_GameTimeGroup.SetActive( isActive );
        if( isActive )
        {
            pos.y = pos.y + -48f;
            m_GameTimeGroup.transform.localPosition = pos;

            m_GameTime.color = Color.white;
            // Shows the full limit before counting starts, in white, which clears any warning tint
            // left from the previous map.
            float nowTime = SQ_BattleCtrl.Instance.Map.CurrentMapParam.LimitTime;
            m_GameTime.text = ( (int)nowTime / 60 ).ToString( "D2" ) + ":" + ( (int)nowTime % 60 ).ToString( "D2" );
        }

        // 敵数表示
        isActive = param.IsEnemyNumView;
        m_EnemyNumGroup.SetActive( isActive );
        if( isActive )
        {
            pos.y = pos.y + -48f;
            m_EnemyNumGroup.transform.localPosition = pos;
            OnChangeEnemyNum();
        }

        // ボスHPの表示初期化
        if( SQ_BattleCtrl.Instance.Map.IsBoss )
        {
            // Boss maps track the first boss; gimmick-condition maps track the first
            // clear-condition gimmick. Each list must have an entry when its branch is taken.
            ShowBossHp( SQ_BattleCtrl.Instance.Map.BossEnemies[ 0 ] );
        }
        else if( param.m_ClearCondition == BattleDefine.CLEAR_CONDITION.GIMMICK_ALIVE ||
            param.m_ClearCondition == BattleDefine.CLEAR_CONDITION.GIMMICK_KILL )
        {
            ShowBossHp( param.m_ClearConditionWaveParam.Gimmicks[ 0 ] );
        }
    }

    /// <summary>
    /// At map end the boss panel, enemy count and timer all hide.
    /// </summary>
    public void OnMapClear( BattleMapParam param )
    {
        CloseDeadEndBossHp();
        m_EnemyNumGroup.SetActive( false );
        m_GameTimeGroup.SetActive( false );
    }

    /// <summary>
    /// Does nothing while the row is hidden. Otherwise it shows live enemies plus the map's enemies
    /// not yet spawned.
    /// </summary>
    public void OnChangeEnemyNum()
    {
        if( m_EnemyNumGroup.activeSelf )
        {
            m_EnemyNum.text = string.Format( m_EnemyNumFormat
                , SQ_BattleCtrl.Instance.EnemyNum + SQ_BattleCtrl.Instance.Map.MapEnemyReadyNum );
        }
    }

	/// <summary>
	/// Mirrors the isIn argument of the last Fade call.
	/// </summary>
	public bool IsAlphaFade
	{
		get { return m_CanvasGroup.blocksRaycasts; }
	}

    #region LeftPanel(alphamask)
	/// <summary>
	/// 左側のパネルを表示
	/// </summary>
	private void ShowLeftPanel( bool flg = true )
    {
        // With flg true the panel ignores the main group's fade; with false it follows it. Alpha
        // goes to 1 either way.
        if( m_LeftButtonPanel == null ) return;

        m_LeftButtonPanel.ignoreParentGroups = flg;
        m_LeftButtonPanel.alpha = 1.0f;
    }
    #endregion

	/// <summary>
	/// Resets the HUD for a fresh attempt: portrait, reserve buttons, skills, zeroed drop counters,
	/// an emptied drop list, the screen fade, the boss panel and the wave arrow.
	/// </summary>
	public void ResetForRetry()
	{
        //顔表示
		m_CharacterFace.Reset( SQ_BattleCtrl.Instance.Player );

        //データ設定
        if( !SQ_BattleCtrl.Instance.IsCoop && m_CharacterSwitchButton != null )
        {
            // Reserve buttons are filled by position, so there must be at least as many buttons as
            // reserve players.
            for( int i = 0; i < SQ_BattleCtrl.Instance.BackGroundPlayers.Count; ++i )
            {
                m_CharacterSwitchButton[ i ].Reset( SQ_BattleCtrl.Instance.BackGroundPlayers[ i ] );
            }
        }

		//スキル表示
		for( int i = 0; i < SQ_BattleCtrl.Instance.Player.Skills.Length; ++i )
		{
			m_SkillButton[ i ].gameObject.SetActive( SQ_BattleCtrl.Instance.Player.Skills[ i ] != null );
		}

		//Superスキル表示
		m_SuperSkilllButton.Reset( SQ_BattleCtrl.Instance.Player );

		//スキル表示
		for( int i = 0; i < SQ_BattleCtrl.Instance.Player.Skills.Length; ++i)
		{
			bool isUseSkill = SQ_BattleCtrl.Instance.Player.Skills[ i ] != null;
			m_SkillButton[ i ].gameObject.SetActive( isUseSkill );
			if( isUseSkill )
			{
				m_SkillButton[ i ].Reset( SQ_BattleCtrl.Instance.Player.Skills[ i ] );
			}
		}

        // ドロップ表示
        int zero = 0;
        if( m_GoldDropNum != null )
        {
            m_GoldDropNum.text = zero.ToString( "D2" );
        }
        if( m_NomalDropNum != null )
        {
            m_NomalDropNum.text = zero.ToString( "D2" );
        }

        if( SVO.m_QuestRegisterBattleVO != null && SVO.m_QuestRegisterBattleVO.m_Drop != null )
        {
            // Emptying the shared drop list means the next OnAddDrop counts from zero.
            SVO.m_QuestRegisterBattleVO.m_Drop.Clear();
        }

        // ゲーム内演出が持つ画面フェードを元に戻す
        Screenfade.Reset();

        // 最後に撃破したボスの情報を非表示に
        CloseDeadEndBossHp();

        // ウェーブの矢印を消す
        this.HideGuidGo( SQ_BattleCtrl.Instance.Map.BattleStageParam.m_ReverseScroll );
	}
    /// <summary>
    /// Fades the main group to opaque or transparent white over time and sets whether it takes
    /// clicks. isShowLeftPanelOnly keeps the left panel visible and moves pause and retire under
    /// the main group; Update moves them back once alpha reaches 1. isBeforeAdv is checked only
    /// when that flag is off, and it makes the left panel follow the fade.
    /// </summary>
    public void Fade( bool isIn, float time, bool isShowLeftPanelOnly = false , bool isBeforeAdv = false )
    {
        if( isShowLeftPanelOnly )
        {
            // 左パネルのみ表示を残す
            ShowLeftPanel( true );

            // ポーズ、棄権ボタンの親変更
            m_PauseButton.transform.SetParent(m_CanvasGroup.transform);
            m_RetireButton.transform.SetParent(m_CanvasGroup.transform);
        }
        else if( isBeforeAdv )
        {
            // アドベンチャー前は左パネルを親グループに従わせる
			ShowLeftPanel( false );
        }

        // The combo and gauge widgets get the same fade direction.
        m_Combo.OnFade( isIn );
		m_BattleUIGaugeUp.OnFade( isIn );

        m_CanvasGroup.blocksRaycasts = isIn;
        // The target alpha is 1 for a fade in and 0 for a fade out; the colour stays white.
        m_FadeColor.ColorToUpdate( isIn ? Color.white : new Color( 1f, 1f, 1f, 0f ), time , 1f );
    }

	/// <summary>
	/// Each value fires the animator trigger of the same name in PlayWipeAnimation.
	/// </summary>
	public enum WipeType
	{
		OpenLeftToRight = 0,
		OpenRightToLeft = 1,
		CloseLeftToRight = 2,
		CloseRightToLeft = 3,
		ForceClose = 4,
	}

	/// <summary>
	/// ワイプのアニメーションを再生。
	/// </summary>
	/// <param name="wipeType">ワイプの種類。</param>
    /// <param name="isUnscaleTime">UnscaledTimeで動かすフラグ</param>
    public void PlayWipeAnimation( WipeType wipeType , bool isUnscaleTime = false )
	{
		switch( wipeType )
		{
			case WipeType.OpenLeftToRight:
				m_WipeAnimator.SetTrigger( "OpenLeftToRight" );
				break;
			case WipeType.OpenRightToLeft:
				m_WipeAnimator.SetTrigger( "OpenRightToLeft" );
				break;
			case WipeType.CloseLeftToRight:
				m_WipeAnimator.SetTrigger( "CloseLeftToRight" );
				break;
			case WipeType.CloseRightToLeft:
				m_WipeAnimator.SetTrigger( "CloseRightToLeft" );
				break;
			case WipeType.ForceClose:
				m_WipeAnimator.SetTrigger( "ForceClose" );
				break;
		}
        // The update mode is set after the trigger. UnscaledTime keeps the wipe running while the
        // time scale is 0.
        m_WipeAnimator.updateMode = isUnscaleTime ? AnimatorUpdateMode.UnscaledTime : AnimatorUpdateMode.Normal;
	}

	/// <summary>
	/// ワイプのアニメーションが終了したか。
	/// </summary>
	/// <value>true:終了、false:動作中。</value>
	public bool IsEndWipeAnimation
	{
		get
		{
			// A transition in progress never counts as finished.
			if( m_WipeAnimator.IsInTransition(0) )
			{
				return false; // 遷移中。
			}

			// Only settling in the state named Closed counts as finished, so this reports true
			// after a closing wipe has ended.
			return m_WipeAnimator.GetCurrentAnimatorStateInfo(0).IsName("Closed");
		}
	}

    /// <summary>
    /// バトルスタート時に勝利条件表示
    /// </summary>
    public void ShowBattleCondition()
    {
        // Chooses the text for the clear condition; any condition not listed here keeps the
        // previous text.
        switch( SQ_BattleCtrl.Instance.Map.CurrentMapParam.m_ClearCondition )
        {
        case BattleDefine.CLEAR_CONDITION.ALL_KILL :
            m_ConditionText.text = text_mast_Proxy.Get_string( "BATTLE_TEXT_MAP_CONDITION_ALL_KILL" );
            break;
        case BattleDefine.CLEAR_CONDITION.BOSS_KILL :
            // A single boss fills the format with its name and level; several bosses get one
            // generic text.
            if( SQ_BattleCtrl.Instance.Map.BossEnemies.Count == 1 ) {
                BattleEnemy boss = SQ_BattleCtrl.Instance.Map.BossEnemies[ 0 ];
                m_ConditionText.text = string.Format( text_mast_Proxy.Get_string( "BATTLE_TEXT_MAP_CONDITION_BOSS_KILL" )
                    , boss.CharaName, boss.Level );
            } else {
                m_ConditionText.text = text_mast_Proxy.Get_string( "BATTLE_TEXT_MAP_CONDITION_BOSSES_KILL" );
            }
            break;
        case BattleDefine.CLEAR_CONDITION.GIMMICK_KILL :
            // 制限時間が発生しているかの限定表示へ対応
            if( 0 < SQ_BattleCtrl.Instance.Map.CurrentMapParam.m_ClearConditionWaveParam.Gimmicks.Count ) {
                BattleGimmick boss = SQ_BattleCtrl.Instance.Map.CurrentMapParam.m_ClearConditionWaveParam.Gimmicks[ 0 ];

                // 対象名に文字色付け
                string name = string.Format( "<color=#725fe8>{0}</color>", boss.CharaName );

                // With a time limit, the format takes the limit in whole seconds first and then
                // the tinted name.
                if( SQ_BattleCtrl.Instance.Map.CurrentMapParam.m_FailedCondition == BattleDefine.FAILED_CONDITION.TIME_LIMIT )
                {
                    // Truncated, so a limit of 90.5 prints as 90.
                    int battleCount = (int)SQ_BattleCtrl.Instance.Map.CurrentMapParam.LimitTime;

                    m_ConditionText.text = string.Format( text_mast_Proxy.Get_string( "BATTLE_TEXT_MAP_CONDITION_GIMMICK_KILL_INTIME" )
                        , battleCount , name );
                }
                else
                {
                    m_ConditionText.text = string.Format( text_mast_Proxy.Get_string( "BATTLE_TEXT_MAP_CONDITION_GIMMICK_KILL" )
                        , name );
                }
            } else {
                m_ConditionText.text = text_mast_Proxy.Get_string( "BATTLE_TEXT_MAP_CONDITION_GIMMICKS_KILL" );
            }
            break;
        case BattleDefine.CLEAR_CONDITION.GIMMICK_ALIVE :
            // 制限時間が発生しているかの限定表示へ対応
            if( 0 < SQ_BattleCtrl.Instance.Map.CurrentMapParam.m_ClearConditionWaveParam.Gimmicks.Count ) {
                BattleGimmick boss = SQ_BattleCtrl.Instance.Map.CurrentMapParam.m_ClearConditionWaveParam.Gimmicks[ 0 ];

                // 対象名に文字色付け
                string name = string.Format( "<color=#725fe8>{0}</color>", boss.CharaName );

                // Same layout as the GIMMICK_KILL case, with texts for a target that must survive.
                if( SQ_BattleCtrl.Instance.Map.CurrentMapParam.m_FailedCondition == BattleDefine.FAILED_CONDITION.TIME_LIMIT )
                {
                    int battleCount = (int)SQ_BattleCtrl.Instance.Map.CurrentMapParam.LimitTime;

                    m_ConditionText.text = string.Format( text_mast_Proxy.Get_string( "BATTLE_TEXT_MAP_CONDITION_TARGET_ALIVE_INTIME" )
                        , battleCount, name );
                }
                else
                {
                    m_ConditionText.text = string.Format( text_mast_Proxy.Get_string( "BATTLE_TEXT_MAP_CONDITION_TARGET_ALIVE" )
                        , name );
                }
            } else {
                m_ConditionText.text = text_mast_Proxy.Get_string( "BATTLE_TEXT_MAP_CONDITION_TARGETS_ALIVE" );
            }
            break;
        }

        // Lvイベント中なら+した文字列に切り替え
        if( m_ConditionTextBase != null )
        {
            // During a level-up event the frame grows from 100 to 130 high, the condition text
            // from 48 to 78, and the two count rows appear.
            bool isEvent = SVO.IsLvUpEvent;

            m_ConditionTextBase.sizeDelta = new Vector2( m_ConditionTextBase.sizeDelta.x, isEvent ? 130 : 100 );
            m_ConditionText.rectTransform.sizeDelta = new Vector2( m_ConditionText.rectTransform.sizeDelta.x, isEvent ? 78 : 48 );

            m_LvUpConditionCountText.gameObject.SetActive( isEvent );
            m_LvUpConditionCountNum.gameObject.SetActive( isEvent );

            if( isEvent )
            {
                QuestVO quest = SVO.battle_quest;
                // Capped quests show progress against the cap; others show the plain clear count.
                if( quest.IsLevelLimit ){
                    m_LvUpConditionCountText.text = string.Format( text_mast_Proxy.Get_string( "LV_UP_EVENT_CONDITION_LIMIT_COUNT_TEXT" ) , quest.AddLvClearCnt , quest.m_battle_quest_dificality_VO.limit_add_lv_clear_cnt );
                    m_LvUpConditionCountNum.text = string.Format( text_mast_Proxy.Get_string( "LV_UP_EVENT_CONDITION_LIMIT_COUNT_NUM" ) , quest.AddLvClearCnt , quest.m_battle_quest_dificality_VO.limit_add_lv_clear_cnt );
                } else {
                    m_LvUpConditionCountText.text = string.Format( text_mast_Proxy.Get_string( "LV_UP_EVENT_CONDITION_COUNT_TEXT" ) , quest.clear_cnt );
                    m_LvUpConditionCountNum.text = string.Format( text_mast_Proxy.Get_string( "LV_UP_EVENT_CONDITION_COUNT_NUM" ) , quest.clear_cnt );
                }
            }
        }

        // The open animation plays whatever text was chosen.
        m_BattleConditionAnim.SetTrigger( "Open" );
    }

    /// <summary>
    /// ウェーブ数の表示更新
    /// </summary>
    public void ShowMapNum( int currentNum, int maxNum )
    {
        // 現在のMap番号を表示する
        m_WaveNum.text = "<size=32>" + currentNum + "</size>/" + maxNum;
        // For 2 of 5 this shows "<size=32>2</size>/5", and the effect text shows 2.
        m_WaveNumEffect.text = currentNum.ToString();
    }

    /// <summary>
    /// ウェーブ矢印のアニメーションを再生
    /// </summary>
    public void ShowGuidGo( bool isReverseScroll  )
    {
        // Opening lasts through a 0.5-second delay, while the enemy guides clear at once.
        this.m_GuidGoType = GuidGoType.Opening;
        StartCoroutine( CoGuideGoNextIcon( 0.5f , true , isReverseScroll   ) );
        this.ClearEnemyGuide();
    }

    /// <summary>
    /// ウェーブ矢印を非表示にする
    /// </summary>
    public void HideGuidGo( bool isReverseScroll  )
    {
        // With a zero delay the coroutine runs to its end inside StartCoroutine, so the arrow
        // closes immediately.
        this.m_GuidGoType = GuidGoType.Close;
        StartCoroutine( CoGuideGoNextIcon( 0.0f , false , isReverseScroll  ) );
    }

    /// <summary>
    /// ウェーブ矢印の開閉をおこなう
    /// </summary>
    /// <param name="delayTime">開始待機時間</param>
    /// <param name="isReverseScroll">逆スクロールのバトルかどうか</param>
    /// <param name="isOpen">開くかどうか</param>
    private IEnumerator CoGuideGoNextIcon( float delayTime , bool isOpen , bool isReverseScroll  )
    {
        // A zero or negative delay skips the wait.
        if( 0f < delayTime )
        {
            yield return new WaitForSeconds( delayTime );
        }
        if( isOpen )
        {
            // 待機中に閉じられていなければ開く
            if( this.m_GuidGoType == GuidGoType.Opening )
            {
                // The sound plays only when the battle is not paused.
                this.m_GuidGoType = GuidGoType.Open;

                // ポーズ中は鳴らさない
                if( !SQ_BattleCtrl.Instance.IsPause ) SQ_BattleCtrl.Instance.SoundManager.PlaySe2D( "se048" );

                // バトル内の配置が左に行くなら左に出す
                if( !isReverseScroll )
                {
                    // Forward scroll opens the right arrow and reverse scroll the left. Resetting
                    // the opposite trigger keeps a stale Close from firing straight after.
                    this.m_BattleGuideGoRight.SetTrigger( "Open" );
                    this.m_BattleGuideGoRight.ResetTrigger( "Close" );
                }
                else
                {
                    this.m_BattleGuideGoLeft.SetTrigger( "Open" );
                    this.m_BattleGuideGoLeft.ResetTrigger( "Close" );
                }
            }

        }
        else
        {
            // Every close stops the arrow sound, whatever the current state.
            SQ_BattleCtrl.Instance.SoundManager.StopSE("se048");

            if( !isReverseScroll )
            {
                this.m_BattleGuideGoRight.SetTrigger( "Close" );
                this.m_BattleGuideGoRight.ResetTrigger( "Open" );
            }
            else
            {
                this.m_BattleGuideGoLeft.SetTrigger( "Close" );
                this.m_BattleGuideGoLeft.ResetTrigger( "Open" );
            }
        }
    }

    /// <summary>
    /// エネミーガイドを消す
    /// </summary>
    public void ClearEnemyGuide()
    {
        // A Y scale of zero hides the markers without deactivating them.
        for( int i=0; i<m_LeftSideEnemyGuides.Length; ++i )
        {
            m_LeftSideEnemyGuides[i].SetLocalScaleY( 0 );
        }
        for( int i=0; i<m_RightSideEnemyGuides.Length; ++i )
        {
            m_RightSideEnemyGuides[i].SetLocalScaleY( 0 );
        }
    }

    /// <summary>
    /// 現在のステージ上の敵位置をガイドに反映させる
    /// </summary>
    /// <param name="enemyPos3DList"></param>
    public void SetEnemyGuide( List<Vector3> rightEnemyPos3DList, List<Vector3> leftEnemyPos3DList )
    {
        // Each side is placed on its own: enemies on the right fill the right markers, enemies on
        // the left fill the left ones.
        SetEnemyGuideOnceSide( this.m_RightSideEnemyGuides, true, rightEnemyPos3DList );
        SetEnemyGuideOnceSide( this.m_LeftSideEnemyGuides, false, leftEnemyPos3DList );
    }

    /// <summary>
    /// 一方の側サイドの座標をセットしてガイドの位置を更新する。
    /// </summary>
    /// <param name="guides"></param>
    /// <param name="isRight"></param>
    /// <param name="enemyPos3DList"></param>
    private void SetEnemyGuideOnceSide( RectTransform[] guides, bool isRight, List<Vector3> enemyPos3DList )
    {
        // i carries over into the second loop, so markers after the last placed enemy are hidden.
        int i = 0;
        RectTransform canvasRect = this.GetComponent<RectTransform>();
        for( ; i < enemyPos3DList.Count; ++i )
        {
            // Enemies beyond the number of markers are not shown.
            if( i >= guides.Length )
            {
                break;
            }

            // スクリーン座標の算出
            Vector2 scrPoint = RectTransformUtility.WorldToScreenPoint( SQ_BattleCtrl.Instance.BattleCamera.TargetCamera , enemyPos3DList[i] );
            // ローカル座標に変換
            RectTransformUtility.ScreenPointToLocalPointInRectangle( canvasRect , scrPoint , SQ_BattleCtrl.Instance.BattleCamera.TargetCamera , out scrPoint );

            // 座標のセット
            RectTransform guide = guides[i];
            guide.SetLocalScaleY( 1 );
            // Only the projected height is used; x stays 0, so each marker sits on its edge's
            // anchor.
            guide.anchoredPosition = new Vector2( 0 , scrPoint.y );
        }

        for( ; i<guides.Length; ++i )
        {
            guides[i].SetLocalScaleY( 0 );
        }
    }

    /// <summary>
    /// ダメージ ・ステータス変化テキスト生成
    /// </summary>
    public void ShowDamageNumber( BattleAttackData attackData
        , BattleDamageUtili.DamageResult res
        , BattleCharacterBase characterBase
        , Vector3 dispPos
        )
    {
        // Takes the next ring slot even if that number is still on screen; the Reset below
        // restarts it.
        BattleUIDamageNumber number = m_DamageNumbers[ m_DamageNumberIndex ];

        // 表示位置の算出
        Vector3 pos = dispPos + new Vector3( 0.0f, m_DamageNumberOffset, 0.0f );

		// 回復時はキャラクターのミニHP位置から表示する
		if( attackData.IsHeal )
		{
			// Heals ignore dispPos and start at the character's mini HP height.
			pos = characterBase.transform.position + new Vector3( 0.0f, characterBase.MiniHpHeight, 0.0f );
		}

        // 表示中の数字と重なる場合は位置をずらす
        for( int i = 0; i < m_DamageNumbers.Count; ++i  )
        {
            BattleUIDamageNumber displayingNumber = m_DamageNumbers[ i ];
            // 表示中の数字のみ比較する
            if( displayingNumber.gameObject.activeSelf == true )
            {
                // 元の位置がほぼ同じであれば
                if( ( displayingNumber.BattlePos - pos ).sqrMagnitude < 0.1f )
                {
                    // ランダムの方向に少しだけずらす
                    float randAng = UnityEngine.Random.Range( 0 , 2.0f * Mathf.PI );
                    // Shifts by a random 0.1275 to 0.25 in a random direction when the new number
                    // is within about 0.316 (squared distance 0.1) of one on screen. Only the
                    // first match causes a shift.
                    float randDistance = UnityEngine.Random.Range( 0.1275f , 0.25f );
                    pos.x += Mathf.Cos( randAng ) * randDistance;
                    pos.y += Mathf.Sin( randAng ) * randDistance;
                    break;
                }
            }
        }

        number.gameObject.SetActive( true );
        number.Reset( attackData, res, pos, characterBase, this.m_DamageNumberDelayTime );
        // Grows the stagger for the next number in the same frame.
        m_DamageNumberDelayTime += 0.02f;

        // Advances the ring: with a pool of 20, slot 19 is followed by slot 0.
        m_DamageNumberIndex += 1;
        if( m_DamageNumberIndex >= m_DamageNumbers.Count )
        {
            m_DamageNumberIndex = 0;
        }

        // Any hit on a character flagged to show boss HP moves the boss panel to that character.
        if( characterBase != null && characterBase.IsShowBossHp )
        {
            ShowBossHp( characterBase );
        }
    }

    /// <summary>
    /// ノーエフェクト表示
    /// </summary>
    public void ShowNoEffect( BattleAttackData attackData , BattleCharacterBase characterBase , float delay )
    {
        // The popup is drawn from its own pool and ring index, under the damage layer.
        this.ShowNoEffectPoolOrCreate( attackData , characterBase , delay , m_NoEffects , m_NoEffectPrefab , this.m_DamageNumberParent.transform , ref this.m_NoEffectsIndex );
    }

    /// <summary>
    /// アーマー表示
    /// </summary>
    public void ShowArmored( BattleAttackData attackData , BattleCharacterBase characterBase , float delay){
        // Same as ShowNoEffect, using the armored pool and its own ring index.
        this.ShowNoEffectPoolOrCreate( attackData , characterBase , delay , m_ArmoredList , m_ArmoredPrefab , this.m_DamageNumberParent.transform , ref this.m_ArmoredIndex );
    }

	/// <summary>
	/// ラッキー表示
	/// </summary>
	public IEnumerator ShowLuckyEffect(BattleAttackData attackData , float delay , System.Action callback )
	{
		// Run as a coroutine: it waits delay seconds, shows the popup over the super skill button,
		// then invokes callback, which must not be null.
		if( delay > 0 )
		{
			yield return new WaitForSeconds( delay );
		}
		this.ShowNoEffectPoolOrCreate( attackData , null , delay , m_LuckyList , m_LuckyPrefab , this.SuperSkilllButton.gameObject.transform , ref this.m_LuckyIndex );
        callback();
	}

    /// <summary>
    /// 何らかのエフェクト、数字表示一般化するための処理
    /// </summary>
    private void ShowNoEffectPoolOrCreate( BattleAttackData attackData , BattleCharacterBase characterBase , float delay , List<BattleUINoEffect> noEffects , BattleUINoEffect prefab , Transform parent , ref int noEffectsIndex )
    {
        // If the slot is still on screen, a fresh instance is created under parent and shown
        // instead; it is not stored in the pool. Reset receives false for such a fresh instance
        // and true for a reused slot. The ring index advances either way.
        BattleUINoEffect noEffect = noEffects[noEffectsIndex];
        bool isNewCreate = noEffect.gameObject.activeSelf;
        if( isNewCreate ){
            noEffect = Instantiate( prefab );
            noEffect.transform.SetParent( parent , false );
            noEffect.Init();
        }

        noEffect.gameObject.SetActive(true);
        noEffect.Reset(attackData , characterBase, delay, !isNewCreate);

        noEffectsIndex += 1;
        if(noEffectsIndex >= noEffects.Count){
            noEffectsIndex = 0;
        }
    }

    /// <summary>
    /// ボスHP表示
    /// </summary>
    public void ShowBossHp( BattleCharacterBase characterBase )
    {
        // Retargets the panel and refreshes its name, level, HP and buffs.
        m_ShowDataEnemy = characterBase;
        m_EnemyDataGroup.SetActive( true );
        m_EnemyName.text = characterBase.CharaName;
        m_EnemyLv.text = characterBase.Level.ToString();
        m_EnemyHp.Reset( characterBase );
        m_EnemyBuff.Reset( characterBase );

        // Player-side gimmicks get the second sprite and name colour; everything else gets the
        // first.
        int colorIndex = m_ShowDataEnemy.Region == BattleDefine.REGION.PLAYER_GIMMICK ? 1 : 0;
        m_EnemyHpBase.sprite = m_EnemyHpBaseSprites[ colorIndex ];
        m_EnemyName.color = m_EnemyNameColors[ colorIndex ];
    }

    /// <summary>
    /// ボス撃破表示
    /// </summary>
    public void ShowBossHpBreak()
    {
        // Shows the break animation and restarts it.
        m_EnemyHpBreak.gameObject.SetActive( true );
        m_EnemyHpBreak.Reset();
    }

    /// <summary>
    /// ボス用HP情報を閉じる
    /// </summary>
    public void CloseDeadEndBossHp()
    {
        // Unbinding the HP and buff widgets stops them tracking the old character.
        m_EnemyDataGroup.gameObject.SetActive( false );
        m_ShowDataEnemy = null;
        m_EnemyHp.Reset( null );
        m_EnemyBuff.Reset( null );
    }

    /// <summary>
    /// キャラクターのミニHPを生成
    /// </summary>
    public BattleUIMiniHp CreateMiniHp( BattleCharacterBase characterBase )
    {
        // The caller owns the returned object; this class keeps no reference to it.
        var obj = Instantiate( m_MiniHpPrefab );
        obj.transform.SetParent( m_MiniHpParent.transform, false );
        obj.Init( characterBase );
        return obj;
    }

    /// <summary>
    /// オート変更
    /// </summary>
	public void OnChangeAutoMode( SQ_BattleCtrl.AUTO_MODE mode )
	{
        // The animator receives the mode as an integer, and the sprite is picked per mode; any
        // other value leaves the sprite unchanged.
        m_AutoButtonAnim.SetInteger( "Auto", (int)mode );
        switch( mode )
        {
        case SQ_BattleCtrl.AUTO_MODE.NON:
            m_AutoButtonImage.sprite = m_AutoButtonSprites[ 0 ];
            break;
        case SQ_BattleCtrl.AUTO_MODE.SPEED_1:
            m_AutoButtonImage.sprite = m_AutoButtonSprites[ 1 ];
            break;
        case SQ_BattleCtrl.AUTO_MODE.SPEED_2:
            m_AutoButtonImage.sprite = m_AutoButtonSprites[ 2 ];
            break;
        }
	}

	/// <summary>
	/// 追加UIの読み込みと、UICtrlの作成し管理。
	/// </summary>
	public IEnumerator LoadBattleExtraUI()
	{
		// Removes earlier extra UI first, so repeated loads do not pile up.
		this.DestroyExtraUI();
		// 追加UIを持つキャラクターはゲーム定数マスタで管理する
		string[] haveExtraUICharacterList = game_const_mast_Proxy.Get_StringArray("HAVE_ONLY_UI_CHARALIST",',');

		// Counts requested loads so the wait below can compare them with the controllers that have
		// arrived.
		int loadCount = 0;
		for(int i = 0 ; i < SQ_BattleCtrl.Instance.AllPlayer.Count ; i++){
			BattlePlayer playerData = SQ_BattleCtrl.Instance.AllPlayer[i];
			if( playerData == null ){
				continue;
			}
			// Only NORMAL-type characters whose Id appears in the comma-separated master list get
			// extra UI.
			if( playerData.CharacterType == BattleCharacterBase.CHARACTER_TYPE.NORMAL
				&& System.Array.IndexOf(haveExtraUICharacterList, playerData.Id) >= 0
				){
				loadCount++;
				BattlePlayer LinkCharaData = playerData;
				// The callback instantiates the prefab, parents it under m_BattleExtraUIRect,
				// binds it to this player, activates it and adds it to m_ExtraUICtrl.
				ResourceUtil.LoadBattleExtraUIPrefab(playerData.Id,(aObj) => {
					if(aObj == null)
					{
						m_BaseDebug.LogError(playerData.Id + " ExtraUI load Error!");
					}
					BattleExtraUICtrl extraUICtrl = UnityEngine.Object.Instantiate( aObj ).GetComponent<BattleExtraUICtrl>();
					if(m_BattleExtraUIRect != null){
						extraUICtrl.gameObject.transform.SetParent( m_BattleExtraUIRect.transform );
					}
					else
					{
						m_BaseDebug.LogWarning("BattleUI BattleExtraUIRect is null");
					}
					extraUICtrl.Init( LinkCharaData );
					extraUICtrl.gameObject.SetActive( true );
					this.m_ExtraUICtrl.Add( extraUICtrl );
				});
			}
		}
		// Load完了待ち
		if(this.m_ExtraUICtrl.Count < loadCount){
			yield return null;
		}
		// Yields one more frame for each entry that has become null.
		for(int i=0 ; i < this.m_ExtraUICtrl.Count ; i++ )
		{
			// Destroy済みの可能性があるのでnullチェック
			if( this.m_ExtraUICtrl[i] == null )
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// 追加UIのUpdate
	/// </summary>
	private void BattleExtraUIUpdate()
	{
		// Destroyed entries are skipped.
		for(int i = 0 ; i < m_ExtraUICtrl.Count ; i++){
			if(m_ExtraUICtrl[i] != null)
			{
				m_ExtraUICtrl[i].DisplayUpdate();
			}
		}
	}

	/// <summary>
	/// 追加UIの破棄,OnDestory時とRetry時にも呼び出す。
	/// </summary>
	private void DestroyExtraUI()
	{
		// Destroys each controller's object and then empties the list, so the next load starts
		// clean.
		for(int i = 0; i < this.m_ExtraUICtrl.Count; i++){
			if( this.m_ExtraUICtrl[i] == null )
			{
				continue;
			}
			UnityEngine.Object.Destroy( this.m_ExtraUICtrl[i].gameObject );
			this.m_ExtraUICtrl[i] = null;
		}
		this.m_ExtraUICtrl.Clear();
	}

    public void LoadSideboard()
    {
        // Created on the first call under the left button panel; later calls keep the existing
        // instance.
        if( m_SideBoardCtrl == null )
        {
            m_SideBoardCtrl = PrefabHolder.InstantiatePrefabTo<TutorialSideboardWindowCtrl>
                (Resources.Load<GameObject>("Tutorial/TutorialSideboardWindow"), LeftButtonPanel.transform);
        }
    }

    public void DeleteSideboard()
    {
        if( m_SideBoardCtrl != null )
        {
            Destroy( m_SideBoardCtrl.gameObject );
        }
        // Cleared even when nothing existed, so LoadSideboard creates a new one next time.
        m_SideBoardCtrl = null;
    }

    #region Button 共通とグループ化
    public void SetAttackButtonGrayout( bool isGray )
    {
        AttackButton.SetGrayout( isGray );
    }

    /// <summary>
    /// 時間系のリセット処理
    /// </summary>
    public void ResetAllLastTime()
    {
        // Writes 999 into every stored last-input time. The loops cover four skill slots and two
        // switch slots: skill indices past the array are ignored, and the switch resets do nothing
        // while the change button reads disabled, which includes all of coop.
        ResetLastFlick();
        ResetLastStickPress();
        ResetAttackButtonLastPress();
        for( int i = 0; i < 4; ++i)
        {
            ResetSkillButtonLastPress( i );
        }
        for( int i = 0; i < 2; ++i )
        {
            ResetCharacterSwitchButtonLastPress( i );
        }
        ResetSuperSkillButtonLastPress();
    }

    #region StickController

    public Vector2 StickInput
    {
        get
        {
            // A disabled stick reads zero even when an AI value is set.
            if( !IsEnableInputStick ) return Vector2.zero;
            // AI側の入力がある場合はそちらを優先して返却する
            if( m_AiStickInput != null ) return (Vector2)m_AiStickInput;
            return m_StickController.InputVector;
        }
        set
        {
            // Stores a one-frame AI override that LateUpdate clears.
            m_AiStickInput = value;
        }
    }

    public bool IsStickInput
    {
        get
        {
            if( !IsEnableInputStick ) return false;
            // Squared magnitude above 0.025, a length of about 0.158, counts as input, so slight
            // drift does not register. This reading includes the AI override.
            return StickInput.sqrMagnitude > 0.025f;
        }
    }

	/// <summary>
	/// AI入力を除いた値
	/// </summary>
	public bool IsStickInputWithoutAi
	{
		get{
			if( !IsEnableInputStick ) return false;
			// Same threshold, but reading only the on-screen stick.
			return m_StickController.InputVector.sqrMagnitude > 0.025f;
		}
	}

    public bool IsAnyInput
    {
        get
        {
            // Only skill slots 0 and 1 count here.
            return IsStickInput ||
                IsAttackButtonPress ||
                IsSkillButtonPress( 0 ) ||
                IsSkillButtonPress( 1 );
        }
    }

    public Vector2 FlickInput
    {
        get
        {
            if( !IsEnableInputStick ) return Vector2.zero;
            return m_StickController.FlickVector;
        }
        set
        {

        }
    }

	public float LastFlickTime
	{
		get
		{
            // Returns 999 while the stick is disabled, the same value ResetLastFlick writes.
            if( !IsEnableInputStick ) return 999;
            return m_StickController.LastFlickTime;
		}
		set
		{
			m_StickController.LastFlickTime = value;
		}
	}

    public void ResetLastFlick()
    {
		LastFlickTime = 999;
    }

	public bool IsStickPress
	{
		// Reads the on-screen stick directly; assignments are ignored.
		get{ return m_StickController.IsPress;}
		set{}
	}

	public float LastStickPressTime
	{
		get{ return m_StickController.LastPressTime; }
		set{ m_StickController.LastPressTime = value; }
	}

    public void ResetLastStickPress()
    {
        LastStickPressTime = 999;
    }

    #endregion

    #region AttackButton

    public bool IsAttackButtonPressNow
    {
        get
        {
            // An AI value wins over the on-screen button.
            if( m_AiIsAttackButtonPressNow != null ) return (bool)m_AiIsAttackButtonPressNow;
            return m_AttackButton.IsPressNow;
        }
        set
        {
            m_AiIsAttackButtonPressNow = value;
        }
    }

    public bool IsAttackButtonPress
    {
        get
        {
            if( m_AiIsAttackButtonPress != null ) return (bool)m_AiIsAttackButtonPress;
            return m_AttackButton.IsPress;
        }
        set
        {
            m_AiIsAttackButtonPress = value;
        }
    }

	/// <summary>
	/// Uses the AI press time when set, otherwise the on-screen button's time.
	/// </summary>
	public float AttackButtonPressTime
	{
		get{ 
			if( m_AiAttackButtonPressTime != null ){
				return (float)m_AiAttackButtonPressTime;
			}
			return m_AttackButton.PressTime;
		}
		set{ m_AiAttackButtonPressTime = value; }
	}

	private float m_AttackButtonLastHoldTime = 0;
	/// <summary>
	/// Refreshed in LateUpdate from the on-screen press time.
	/// </summary>
	public float AttackButtonLastHoldTime
	{
		get { return m_AttackButtonLastHoldTime; }
		set { m_AttackButtonLastHoldTime = value; }
	}

	public float AttackButtonLastPressTime
	{
		get{ return m_AttackButton.LastPressTime; }
		set{ m_AttackButton.LastPressTime = value; }
	}

    public void ResetAttackButtonLastPress()
    {
        AttackButtonLastPressTime = 999;
    }

	public int AttackButtonRepeatNum
	{
		get{ return m_AttackButton.RepeatNum; }
	}

    #endregion

    #region SwitchButton
    /// <summary>
    /// 押しているボタン番号を調査
    /// </summary>
    public int CharacterSwitchButtonPressIndex
    {
        get
        {
            // Returns the index of the first button currently pressed, or -1 when none is pressed
            // or switching is disabled.
            if( !IsEnableChangeButton ) return -1;
            int index = 0;
            for( int i = 0; i < m_CharacterSwitchButton.Length; ++i )
            {
                BattleUICharacterSwitchButton switchButton = m_CharacterSwitchButton[i];
                if( switchButton.IsPressNow )
                {
                    return index;
                }
                index++;
            }
            return -1;
        }
    }

    public bool IsCharacterSwitchButtonPressNow( int index )
    {
        if( !IsEnableChangeButton ) return false;
        // An out-of-range or missing button reads as not pressed.
        if( m_CharacterSwitchButton.Length <= index
            || m_CharacterSwitchButton[ index ] == null )
        {
            return false;
        }
        return m_CharacterSwitchButton[ index ].IsPressNow;
    }

    public bool IsCharacterSwitchButtonPress( int index )
    {
        if( !IsEnableChangeButton ) return false;
        if( m_CharacterSwitchButton.Length <= index
            || m_CharacterSwitchButton[ index ] == null )
        {
            return false;
        }
        return m_CharacterSwitchButton[ index ].IsPress;
    }

    public float CharacterSwitchLastPressTime( int index )
    {
        if( !IsEnableChangeButton ) return 999;
        if( m_CharacterSwitchButton.Length <= index
            || m_CharacterSwitchButton[ index ] == null )
        {
            // Returns 999 when disabled or out of range, matching the reset value.
            return 999;
        }
        return m_CharacterSwitchButton[ index ].LastPressTime;
    }

    public void ResetCharacterSwitchButtonLastPress( int index )
    {
        // The reset is skipped while switching is disabled, including in coop.
        if( !IsEnableChangeButton ) return;
        if( m_CharacterSwitchButton.Length <= index
            || m_CharacterSwitchButton[ index ] == null )
        {
            return;
        }
        m_CharacterSwitchButton[ index ].ResetLastInput();
    }
    #endregion

    #region SkillButton

    public bool IsSkillButtonPressNow( int index )
    {
        // The AI-chosen index counts as pressed before the on-screen button is read.
        if( m_AiSkillButtonPressIndex != null && index == m_AiSkillButtonPressIndex ) return true;
        if( m_SkillButton.Length <= index )
        {
            return false;
        }
        return m_SkillButton[ index ].IsPressNow;
    }

    public bool IsSkillButtonPress( int index )
    {
        if( m_AiSkillButtonPressIndex != null && index == m_AiSkillButtonPressIndex ) return true;
        if( m_SkillButton.Length <= index )
        {
            return false;
        }
        return m_SkillButton[ index ].IsPress;
    }

    /// <summary>
    /// スキルボタンの最終入力時間。AI入力時は0を返す
    /// </summary>
    public float SkillButtonLastPressTime( int index )
    {
        // An AI press reports 0. An index past the array reports 999.
        if( m_AiSkillButtonPressIndex != null && index == m_AiSkillButtonPressIndex ) return 0;
        if( m_SkillButton.Length <= index )
        {
            return 999;
        }
        return m_SkillButton[ index ].LastPressTime;
    }

    public void ResetSkillButtonLastPress( int index )
    {
        if( m_SkillButton.Length <= index )
        {
            return;
        }
        m_SkillButton[ index ].ResetLastInput();
    }

    /// <summary>
    /// Only in-range indices are stored; LateUpdate clears the value again.
    /// </summary>
    public void SetSkillButton( int index )
    {
        if( m_SkillButton.Length <= index )
        {
            return;
        }
        m_AiSkillButtonPressIndex = index;
    }
    #endregion

    #region SuperSkillButton

    public bool IsSuperSkillButtonPress
    {
        get
        {
            // Reads the on-screen super skill button directly; there is no AI override for it.
            return m_SuperSkilllButton.IsPress;
        }
    }

    public float SuperSkillButtonLastPressTime
    {
        get
        {
            return m_SuperSkilllButton.LastPressTime;
        }
        set
        {
            m_SuperSkilllButton.LastPressTime = value;
        }
    }

    public void ResetSuperSkillButtonLastPress()
    {
        SuperSkillButtonLastPressTime = 999;
    }

    #endregion
    #endregion

    /// <summary>
    /// Canvasの設定値を返却する。デフォルトは1
    /// </summary>
    /// <returns></returns>
    public float GetCanvasPlaneDistance()
    {
        // Falls back to 1 until Init has found a parent canvas.
        if( m_Canvas != null )
        {
            return m_Canvas.planeDistance;
        }
        return 1;
    }

    /// <summary>
    /// ダメージ数値を画面フェードの上に表示するかを切り替える
    /// </summary>
    /// <param name="ontoTopFlg"></param>
    public void SetDamageNumberParentOntoTopFade( bool ontoTopFlg = true )
    {
        // Does nothing when any of the three layers is missing.
        if( m_DamageNumberParent.gameObject == null ||
            m_Screenfade.gameObject == null ||
            m_MiniHpParent.gameObject == null )
        {
            return;
        }
        // Later siblings draw over earlier ones. Placing the damage layer right after the screen
        // fade shows numbers above it; otherwise it goes right after the mini HP layer.
        if( ontoTopFlg )
        {
            m_DamageNumberParent.transform.SetSiblingIndex( m_Screenfade.gameObject.transform.GetSiblingIndex() + 1 );
        }
        else
        {
            m_DamageNumberParent.transform.SetSiblingIndex( m_MiniHpParent.gameObject.transform.GetSiblingIndex() + 1 );
        }
    }

    public void IsShowMiniHP( bool isShow )
    {
        // Hides or shows every mini HP bar at once through their shared parent.
        m_MiniHpParent.SetActive( isShow );
    }

    public void IsEnabledInput( bool isEnabled )
    {
        // Sets all five flags together, but the change flag still reads false in coop.
        this.IsEnableInputStick = isEnabled;
        this.IsEnableAttackButton = isEnabled;
        this.IsEnableSkillButton = isEnabled;
        this.IsEnableSuperSkillButton = isEnabled;
        this.IsEnableChangeButton = isEnabled;
    }
}
