/*
 * Holds the battle debug switches and a readable breakdown of the latest damage terms, which other
 * battle code reads through the instance that Awake registers in SA. Awake sets neutral defaults
 * and then hides the panel, so OpenRq has to be called to show it. OnClickOpenClose slides the
 * panel partly off screen and back. The Gizmo button handlers each pass their own GIZMO_TYPE to
 * one shared handler. UpdateDPSTime keeps a 61-slot window aligned with game time. SetLastElements
 * builds the element text only while the DAMAGE view bit is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class BattleDebugMenuCtrl : MonoBehaviour
{
	/// <summary>
	/// デバッグのプレイヤーの状態
	/// </summary>
	private enum DEBUG_PLAYER_MODE
	{
		NON = 0,		//	修正なし
		SUPER,			//	ダメージ無視
		WEEK			//	即死
	}

	/// <summary>
	/// Bit-flag values, so several views can be on at once. PLAYER and ENEMY sit at 0x1000 and
	/// 0x2000, above the view bits, so a side can be combined with any view kind, e.g. AI | ENEMY =
	/// 0x2002.
	/// </summary>
	[System.Flags]
	public enum CHARA_DEBUG_VIEW : int
	{
		MODE = 0x0001,
		AI = 0x0002,
		BUFF = 0x0004,
		STATUS = 0x0008,
		RACES = 0x0010,
		BUFF_RESIST = 0x0020,
		DAMAGE_TIME = 0x0040,

		PLAYER = 0x1000,
		ENEMY = 0x2000,
	}

	/// <summary>
	/// NON is zero, so a bitwise test against it never matches. IsInputInfoDisplay and
	/// SetLastElements each test a single bit of this mask.
	/// </summary>
	[System.Flags]
	public enum UI_DEBUG_VIEW : int
	{
		NON = 0x0000,
		GAUGE = 0x0001,
		DPS = 0x0002,
		GROUP_AI = 0x0004,
		SCORE = 0x0008,
		DAMAGE = 0x0010,
		COOP_LOCK = 0x0020,
		INPUT_INFO = 0x0080,
		ENEMY_NUM = 0x0100,
		TOTAL_DAMAGE = 0x0800,
	}

	[System.Flags]
	public enum GIZMO_TYPE : int
	{
		DAMAGE_BODY		= 0x0001,
		COLLISION_BODY	= 0x0002,
		ATTACK			= 0x0004,
		AI				= 0x0008,
		AI_TARGET		= 0x0010,
	}

	/// <summary>
	/// ホーミング
	/// </summary>
	public enum Homing
	{
		NON = 0,
		FORCE_FRONT_AND_BACK,
		FORCE_FRONT
	}

	/// <summary>
	/// ゲージ
	/// </summary>
	public enum COMBO_DEBUG
	{
		NON = 0,		//	コンボ数はゲームのロジック
		VIEW,			//	ゲージは100%表示、コンボ数はゲームのデータ
		UNLIMITED,		//	ゲーム内のコンボ数は変更なしで常時ゲージ100%
	}

	/// <summary>
	/// クリティカル率
	/// </summary>
	public enum CRITICAL_DEBUG
	{
		NON = 0,	//	通常（ゲーム内で参照しているListのデータを使用する）
		RATE_0,		//	必ず出ない
		RATE_100,	//	必ず出る
	}

	/// <summary>
	/// モーンションランダムのランダム率
	/// </summary>
	public enum MOTION_RANDOM_DEBUG
	{
		DEFAULT = 0,//	0以上100以下でランダム
		RATE_0,		//	0以下になる乱数値で固定
		RATE_10,	//	1以上10以下の乱数値で固定
		RATE_20,	//	11以上20以下の乱数値で固定
		RATE_30,	//	21以上30以下の乱数値で固定
		RATE_40,	//	31以上40以下の乱数値で固定
		RATE_50,	//	41以上50以下の乱数値で固定
		RATE_60,	//	51以上60以下の乱数値で固定
		RATE_70,	//	61以上70以下の乱数値で固定
		RATE_80,	//	71以上80以下の乱数値で固定
		RATE_90,	//	81以上90以下の乱数値で固定
		RATE_100,	//	91以上100以下の乱数値で固定
		END,
	}

	/// <summary>
	/// とどめ率
	/// </summary>
	public enum FATAL_DEBUG
	{
		DEFAULT = 0,//	0以上100以下でランダム
		RATE_0,		//	必ず出ない
		RATE_100,	//	必ず出る
	}

	/// <summary>
	/// Luckyヒット
	/// </summary>
	public enum LUCKYHIT_DEBUG
	{
		DEFAULT = 0,//	0以上100以下でランダム
		RATE_0,		//	必ず出ない
		RATE_100,	//	必ず出る
	}

	/// <summary>
	/// 敵のデバッグ時の動作用のフラグ
	/// </summary>
	public enum DEBUG_ENEMY_AI
	{
		NON = 0,
		STOP,
		NO_ATTACK,
		CONST_RANDOM,
	}

	private DEBUG_PLAYER_MODE m_DebugPlayerMode;
	[SerializeField]
	private int m_EnemyAiRand;

	private Material m_DebugGizmoMaterial;
	private GUIStyle m_GUIStyle;
	private GUIStyleState m_GUIStyleState;
	public bool DebugEnable{ get; set; }

	/// <summary>
	/// Shares m_DebugPlayerMode with DebugWeekMode, so the two are exclusive. Setting either one
	/// true replaces the other, and setting either one false returns to NON even when the other
	/// mode was active. For example, WeekMode on and then SuperMode = false leaves both false.
	/// </summary>
	public bool DebugSuperMode
	{
		get{ return m_DebugPlayerMode == DEBUG_PLAYER_MODE.SUPER; }
		set{
			if( value == true ){ m_DebugPlayerMode = DEBUG_PLAYER_MODE.SUPER; }
			else { m_DebugPlayerMode = DEBUG_PLAYER_MODE.NON; }
		}
	}

	public bool DebugWeekMode
	{
		get{ return m_DebugPlayerMode == DEBUG_PLAYER_MODE.WEEK; }
		set{
			if( value == true ){ m_DebugPlayerMode = DEBUG_PLAYER_MODE.WEEK; }
			else { m_DebugPlayerMode = DEBUG_PLAYER_MODE.NON; }
		}
	}

	public bool DebugSlashNoStop{ get; set; }

	//Ai
	public DEBUG_ENEMY_AI DebugEnemyAi{ get; set; }
	public DEBUG_ENEMY_AI DebugFriendAi{ get; set; }

	//無敵
	public BattleDefine.REGION DebugInvalid{ get; set; }

	//ゲージマックスフラグ
	public bool DebugGaugeMax{ get; set; }

	//溜めを強制
	public int? DebugChargeLevel{ get; set; }

	//爪を強制
	public int? DebugJustLevel{ get; set; }

	//DAロックフラグ
	public bool? DebugDALock{ get; set; }

	//攻撃入れ替えロックフラグ
	public bool? DebugSwitchAttackLock{ get; set; }

	//ホーミングオフ
	public bool DebugNoHoming{ get; set; }
	
	//リターンオフ
	public bool DebugNoReturn{ get; set; }

	//カメラ振動
	public float DebugCameraVib{ get; set; }

	//キャラ振動
	public float DebugCharaVib{ get; set; }

	public float DebugCharaAnimSpeed{ get; set; }

	//Zoom
	public bool DebugCameraZoomOut{ get; set; }

	//Gizmo 表示
	public GIZMO_TYPE DebugGizmo{ get; set; }
	/// <summary>
	/// Created from the Unlit/Color shader on first read and kept for later reads, so every caller
	/// gets the same material.
	/// </summary>
	public Material DebugGizmoMaterial
	{
		get{
			if( m_DebugGizmoMaterial == null )
			{
				m_DebugGizmoMaterial = new Material(Shader.Find("Unlit/Color"));
			}
			return m_DebugGizmoMaterial;
		}
	}

	public bool IsInputInfoDisplay()
	{
		return ((UIDebugGUI & UI_DEBUG_VIEW.INPUT_INFO) != 0);
	}

	public CHARA_DEBUG_VIEW CharDebugGUI { get; set; }
	public COMBO_DEBUG	 Combo { get; private set; }
	public UI_DEBUG_VIEW UIDebugGUI { get; set; }
	public int DebugScore { get; private set; }
	public CRITICAL_DEBUG CriticalDebug { get; private set; }
	public MOTION_RANDOM_DEBUG MotionRandomDebug { get; private set; }
	public FATAL_DEBUG	FatalDebug { get; private set; }
	public LUCKYHIT_DEBUG LuckyHitDebug { get; private set; }

	/// <summary>
	/// Public settable slots for the terms of a damage computation. Within this class only
	/// LastElements is assigned, by SetLastElements.
	/// </summary>
	public float LastHitRate { get; set; }
	public float LastCriticalRate { get; set; }
	public string LastElements { get; set; }
	public float LastAtk { get; set; }
	public float LastSkillPower { get; set; }
	public float LastSkillRevision { get; set; }
	public float LastPowerAddUp { get; set; }
	public float LastPowerMulUp { get; set; }
	public float LastMotionPower { get; set; }
	public float LastBasePower { get; set; }
	public float LastDamageRate { get; set; }
	public float LastAttackRate { get; set; }
	public float LastResistRate { get; set; }
	public float LastSubDef { get; set; }
	public float LastRateDef { get; set; }
	public float LastRandomRate { get; set; }
	public float LastConst { get; set; }
	public float LastFinalDamageRate { get; set; }
	public float LastDamageCut { get; set; }
	public int LastDamageLimitStart { get; set; }
	public int LastDamageLimitMax { get; set; }
	public int LastDamage { get; set; }

	public BattleDefine.REGION DamageRegion { get; private set; }
	public string DamageRegionName { get; private set; }

	public float LoadTimeCount { get; set ; }

	public SettingDamageSizeCtrl.DamageSize DamageNumberSize { get; set; }

	private int m_CurrentGameTime;
	public System.Text.StringBuilder m_strBldr = new System.Text.StringBuilder();
	/// <summary>
	/// Sliding window of 61 slots shifted by UpdateDPSTime. Entries move toward index 0 as time
	/// advances, so index 0 is the oldest.
	/// </summary>
	private float[] m_DPS = new float[61];
	private System.Text.StringBuilder m_StringBuilder = new System.Text.StringBuilder();
	
	private void Awake()
	{
		// Registers this instance in the shared SA holder first, and ends with CloseRq, so the
		// menu starts inactive.
		SA.m_BattleDebugMenuCtrl = this;

		DebugCharaVib = 1.0f;
		DebugCameraVib = 1.0f;
		DebugCharaAnimSpeed = 1.0f;
		DebugChargeLevel = null;
		DebugJustLevel = null;
		DebugDALock = null;
		DebugSwitchAttackLock = null;
		// The damage region and its display name are set as a pair here, and their setters are
		// private, so only this class can change them.
		DamageRegion = BattleDefine.REGION.ENEMY;
		DamageRegionName = "敵";
		CriticalDebug = CRITICAL_DEBUG.NON;
		MotionRandomDebug = MOTION_RANDOM_DEBUG.DEFAULT;
		FatalDebug = FATAL_DEBUG.DEFAULT;
		LuckyHitDebug = LUCKYHIT_DEBUG.DEFAULT;
		DamageNumberSize = SettingDamageSizeCtrl.DamageSize.NON;
		CloseRq();
	}

	public void OnClickOpenClose()
	{
		RectTransform rect = GetComponent<RectTransform>();
		// A non-negative x means the panel is fully shown. It is then slid left by its width minus
		// 100 so a 100-unit strip stays visible, e.g. width 600 gives x = -500. Any negative x
		// slides it back to 0.
		if( rect.anchoredPosition.x >= 0 )
		{
			rect.anchoredPosition = new Vector3( -(rect.sizeDelta.x-100), 0, 0); 
		}
		else
		{
			rect.anchoredPosition = new Vector3( 0, 0, 0); 
		}
	}
	
	public void OpenRq()
	{	
		gameObject.SetActive(true);
	}
	
	public void CloseRq()
	{
		gameObject.SetActive(false);
	}
	
	public void OnClickX()
	{
		CloseRq();
	}
	
	public void OnClickBattleDebug()
	{
		
	}

	public void OnClickBattleDebugSuperMode( Image button )
	{
		
	}

	public void OnClickBattleDebugSlashNoStop( Image button )
	{
		
	}

	public void OnClickBattleDebugEnemyAi( Text text )
	{
		
	}

	public void OnClickBattleDebugFriendAi( Text text )
	{
		
	}
	
	//無敵
	public void OnClickBattleDebugInvalid( Text text )
	{
		
	}

	//ゲージMAX
	public void OnClickBattleDebugGaugeMax( Image button )
	{
		
	}
	
	//溜めロック
	public void OnClickBattleDebugChargeLock( Image button )
	{
		
	}
	
	//ジャストロック
	public void OnClickBattleDebugJustLock( Image button )
	{
		
	}

	//DAロック
	public void OnClickBattleDebugDALock( Image button )
	{

	}

	public void OnClickBattleDebugNoHoming( Image button )
	{
		
	}
	
	public void OnClickBattleDebugNoReturn( Image button )
	{
		
	}
	
	public void OnClickBattleDebugHoming( Image button )
	{
		
	}

	public void OnClickBattleDebugResetPlayerHpOne( Image button )
	{
	}

	public void OnClickBattleDebugResetPlayerHp( Image button )
	{
	}

	public void OnClickBattleDebugCameraVib( Text text )
	{
		
	}
	
	public void OnClickBattleDebugCharaVib( Text text )
	{
		
	}

	public void OnClickBattleDebugAnimeSpeed( Text text )
	{
		
	}

	public void OnClickBattleDebugCameraZoomOut( Image button )
	{
		
	}

	public void OnClickBattleDebugAddEnemy( Image button )
	{
	}

	public void OnClickBattleDebugAddEnemy2( Image button )
	{
	}

	public void OnClickBattleDebugAddFriend( Image button )
	{
	}

	public void OnClickBattleDebugEnableMap( Image button )
	{
		
	}

	public void OnClickBattleDebugField( Text text )
	{
		
	}

	/// <summary>
	/// Each Gizmo button handler forwards its own GIZMO_TYPE to the shared private
	/// OnClickBattleDebugGizmo.
	/// </summary>
	public void OnClickBattleDebugGizmo_Attack( Image button )
	{
		OnClickBattleDebugGizmo( button, GIZMO_TYPE.ATTACK );
	}

	public void OnClickBattleDebugGizmo_DamageBody( Image button )
	{
		OnClickBattleDebugGizmo( button, GIZMO_TYPE.DAMAGE_BODY );
	}

	public void OnClickBattleDebugGizmo_CollisionBody( Image button )
	{
		OnClickBattleDebugGizmo( button, GIZMO_TYPE.COLLISION_BODY );
	}

	public void OnClickBattleDebugGizmo_Ai( Image button )
	{
		OnClickBattleDebugGizmo( button, GIZMO_TYPE.AI );
	}

	public void OnClickBattleDebugGizmo_Target( Image button )
	{
		OnClickBattleDebugGizmo( button, GIZMO_TYPE.AI_TARGET );
	}

	private void OnClickBattleDebugGizmo( Image button, GIZMO_TYPE type )
	{
		
	}
	
	public void OnClickTimeFast( Text text )
	{
		
	}

	public void OnClickTimeRevert( Text text )
	{
		
	}

	public void OnClickTimeSlow( Text text )
	{
		
	}

	public void OnClickBattleDebugCriticalRate( Image button )
	{
		
	}

	public void OnClickBattleDebugMotionRandomRate( Image button )
	{
		
	}

	public void OnClickBattleDebugFatalRate( Image button )
	{
		
	}

	public void OnClickBattleDebugLuckyHitRate( Image button )
	{
		
	}

	public void OnAttackHit( BattleCharacterBase target, BattleDamageUtili.DamageResult damageRes )
	{

	}

	private void UpdateDPSTime( int newTime )
	{
		// Time only advances here: a zero or negative step returns early and leaves
		// m_CurrentGameTime unchanged.
		int diff = newTime - m_CurrentGameTime;
		if( diff <= 0 ){ return; }
		// Shifts every slot diff places toward index 0, dropping the oldest. For example, going
		// from time 10 to 13 moves slots 3..60 into 0..57.
		for( int i = diff; i < m_DPS.Length; ++i )
		{
			m_DPS[( i - diff )] = m_DPS[i];
		}
		// Zeroes the freed tail, slots 58..60 in that example. When diff is 61 or more, the first
		// loop does nothing and Max clamps the start to 0, so the whole window is cleared.
		for( int i = Mathf.Max( m_DPS.Length - diff, 0 ); i < m_DPS.Length; ++i )
		{
			m_DPS[i] = 0;
		}
		m_CurrentGameTime = newTime;
	}

	public void SetLastElements( string[] attack_elements, string[] attack_elements2, BattleElementAttackBuffCtrl elementBuffCtrl, BattleBuffData elementBuff, BattleCharacterBase attacker, BattleAttackData attackData, BattleSkill skillData,BattlePlayer superSkillPlayer  )
	{
		// Runs only while the DAMAGE view bit is set; otherwise LastElements keeps its previous
		// text.
		if( ( UIDebugGUI & UI_DEBUG_VIEW.DAMAGE ) != UI_DEBUG_VIEW.DAMAGE ){ return; }
		LastElements = string.Empty;
		// Clears the reused builder instead of allocating a new one on each call.
		m_StringBuilder.Length = 0;
		if( attack_elements != null )
		{
			// Each element is followed by a space: first the passed array, then the attack data's
			// own list. A null passed array adds nothing.
			for( int idx = 0; idx < attack_elements.Length; ++idx ){ m_StringBuilder.Append( attack_elements[idx] ).Append( " " ); }
		}
		if( attackData.attack_elements != null )
		{
			for( int idx = 0; idx < attackData.attack_elements.Length; ++idx ){ m_StringBuilder.Append( attackData.attack_elements[idx] ).Append( " " ); }
		}
		if( elementBuff != null )
		{
			var element = BattleDefine.BUFF_ID_Extension.GetElement(elementBuff.BuffId);
			// Appends "element(product=巫剣rate*加護param)," with Param read as a percentage. For
			// example, ElementRate 1.5 and Param 120 give 1.2 and a product of 1.8. The product is
			// placeholder {3}, printed ahead of its two factors.
			m_StringBuilder.AppendFormat("{0}({3}=巫剣{1}*加護{2}),", BattleDefine.ATTACK_ELEMENT_Extension.ToAttackElementString(element), elementBuffCtrl.ElementRate, elementBuff.Param / 100f, elementBuffCtrl.ElementRate * elementBuff.Param / 100f);
		}
		LastElements = m_StringBuilder.ToString();
	}

	public void OnClilckBattleDebugDamageSize( Text text )
	{
		
	}
}
