/*
 * Runs one battle enemy. Init loads the enemy's master data, resistances, form and HP-gauge tables
 * and motion candidates, builds the base character with a dummy input, loads the AI table, claims
 * a territory and starts in APPEAR_WAIT. Each Update, when this client runs the AI, it clears the
 * dummy input, advances the AI timers and refreshes the target. It then turns the current AI
 * entry's move and input types into stick and button presses, counts down cool times, and picks by
 * weighted random one condition that holds across the current entry and its chained entries,
 * handing its AI to ChangeAI. Territory, formation and damage-log objects are shared with group
 * and battle controllers and are released on death and destroy.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// バトルエネミー
/// </summary>
public class BattleEnemy : BattleCharacterBase
{
	/// <summary>
	/// Serializable pair of integer AI and mode values, so the history list below can be shown by
	/// Unity's serializer.
	/// </summary>
	[System.Serializable]
	class DebugAiLog
	{
		public int Ai;
		public int Mode;
	}
	[SerializeField]
	List<DebugAiLog> m_DebugAiHistory = new List<DebugAiLog>();
	
	/// <summary>
	/// Current AI state. It is written only by ChangeAI, and IsAiActive compares it with NO_ACTIVE.
	/// </summary>
	[SerializeField]
	private BattleDefine.ENEMY_AI m_Ai;	// 現在のAI
	/// <summary>
	/// Integer copy of m_Ai, also written in ChangeAI, so the value shows as a plain number in the
	/// inspector.
	/// </summary>
	[SerializeField]
	private int m_DebugAi;	// 現在のAI

	/// <summary>
	/// Keyed by the ENEMY_AI value cast to int, holding seconds left. Update counts positive
	/// entries down to 0, and while an entry is above 0 that AI cannot be chosen. An entry of -1 is
	/// never counted down, so that AI stays blocked until SetAiCoolTime writes a new value.
	/// </summary>
	private Dictionary<int, float> m_AICoolTime = new Dictionary<int, float>();	// AI毎のクールタイム

	/// <summary>
	/// Backing field of TargetCharacter, serialized so the current target can be inspected. It is
	/// replaced by ChangeTarget and may also be forced to the main player in Update.
	/// </summary>
	[SerializeField]
	public BattleCharacterBase m_AiTarget = null;
	/// <summary>
	/// Set on every Damage call to the attacker's RootParent, or null when the hit has no attacker.
	/// </summary>
	[SerializeField]
	public BattleCharacterBase m_LastDamageTarget = null;

	private BattleEnemyImageParam m_EnemyImageParam;	// キャラクター画像関連情報
	/// <summary>
	/// Seconds since the last ChangeAI, advancing even during hit stop. TIME_END and MOVE_END
	/// compare it with m_AiEndTime.
	/// </summary>
	private float m_AiTime = 0.0f;	// AI状態遷移時間
	/// <summary>
	/// Same clock as m_AiTime but frozen while IsHitStop is true, so TIME_END_WITHOUT_HITSTOP waits
	/// longer when the enemy is hit-stopped.
	/// </summary>
	private float m_AiTimeWithoutHitStop = 0.0f;	// _aiTimeのヒットストップ時間分加算なし版
	/// <summary>
	/// Copied from the new AI data's MoveEndTime in ChangeAI. MOVE_END only uses it when it is 0 or
	/// more, while TIME_END compares against it unconditionally.
	/// </summary>
	private float m_AiEndTime = 0.0f; // ターゲット位置への移動で使用	// AI状態遷移時間
	/// <summary>
	/// Seconds since the last target change. ChangeTarget resets it, and the ON_TIME target rule
	/// fires once it passes 10 seconds.
	/// </summary>
	private float m_AiTargetTime = 0.0f;	//ターゲット変更
	/// <summary>
	/// Accumulates toward GroupAi.PutAttackTime. When it passes that value, Update raises putAttack
	/// for one frame and resets it to 0.
	/// </summary>
	private float m_AiPutAttackTime = 0.0f; //攻撃準備までの時間
	/// <summary>
	/// AI table loaded in Init from the override AI id's candidate list. Get looks up an entry by
	/// AI, and GetNext walks the chain after an entry.
	/// </summary>
	private BattleEnemyAI m_BattleEnemyAi;//バトルエネミーAI
	/// <summary>
	/// Entry for the current AI, swapped by ChangeAI. Update, ResetTargetPos and the signal
	/// properties all read it.
	/// </summary>
	private BattleEnemyAiData m_BattleEnemyAiData;//バトルエネミーAIデータ
	/// <summary>
	/// RUN_TO_ATTACK entry, fixed at Init. GetAttackRange measures against its shape whatever the
	/// current AI is.
	/// </summary>
	private BattleEnemyAiData m_BattleEnemyAiAttackData;//バトルエネミーAIデータ（攻撃範囲判定）
	
	/// <summary>
	/// -1 means no territory is held. Init or OnStartMap set it, EndMoveData updates it after a
	/// warp, and OnDeadEnd frees it and puts it back to -1.
	/// </summary>
	private int m_CurrentTerritoryId = -1;
	/// <summary>
	/// Point the stick steers toward. ResetTargetPos rebuilds it on each AI change, and the CURRENT
	/// move types in Update refresh it every frame.
	/// </summary>
	private Vector3 m_MoveTargetPos;	//  _aiParam.MoveTypeに応じた目標値
	/// <summary>
	/// Offset from the shape centre with x stored un-mirrored. FindMoveTargetPosByMoveSigns
	/// multiplies x by each sign to rebuild candidate points.
	/// </summary>
	private Vector3 m_MoveTargetOffsetPos;	//  _aiParam.MoveTypeに応じた目標値の1キャラ辺りの最大調整値
	/// <summary>
	/// Used only by MOVE_TO_TARGET_Z. ResetTargetPos sets it to +z, -z or zero toward the target,
	/// and Update flips z when the enemy presses against the top or bottom wall.
	/// </summary>
	private Vector3 m_FixedMoveDir; //  _aiParam.MoveTypeに応じた移動方向
	/// <summary>
	/// Latches true once the enemy is within 0.25 units of m_MoveTargetPos (squared distance
	/// 0.0625), which keeps the stick at rest. Only ChangeAI, MOVE_TO_TARGET_Z and
	/// MOVE_BY_FORMATION clear it.
	/// </summary>
	private bool m_IsMoveEnd;
	/// <summary>
	/// Set when an XZ-only orbit finds itself cornered. From then on the enemy runs straight at the
	/// move target instead of orbiting, until ChangeAI clears it.
	/// </summary>
	private bool m_IsEscapeFromCorner;	//画面隅からの脱出判定
	private int m_AttackTargetLayer;

	/// <summary>
	/// Whether the enemy was airborne on the last AI frame. Together with m_StayTime it feeds the
	/// YUMIGARASU stay conditions.
	/// </summary>
	private bool m_IsStayAir;	//同じ高さにいるかどうか
	/// <summary>
	/// Seconds spent in the current air or ground state. It resets to 0 on each switch and is
	/// updated after the AI decision, so the conditions see the previous frame's value.
	/// </summary>
	private float m_StayTime;	//同じ高さにいる時間

	/// <summary>
	/// Death callback passed to Init and forwarded from OnDeadEnd after the territory has been
	/// released.
	/// </summary>
	private System.Action<BattleCharacterBase> m_OnDeadEndEvent = null;
	/// <summary>
	/// Created in Init only when some entry in AllMaster is a fake clone. Every formation method
	/// here does nothing, or returns a default, while it is null.
	/// </summary>
	private BattleFormationCtrl m_FormationCtrl = null;

	/// <summary>
	/// Reused buffer for SelectWaitMoveAi, cleared at the start of each call.
	/// </summary>
	private List<SelectProbability> m_SelectProbabilityList = new List<SelectProbability>();

	/// <summary>
	/// モーションIDの候補一覧を取得
	/// </summary>
	public static string[] GetMotionIdArray(string enemyId, string motionId, BattleBuff buff)
	{
		List<string> motionIds = new List<string>();
		motionIds.Add(enemyId);
		if (!string.IsNullOrEmpty(motionId))
		{
			motionIds.Add(motionId);
		}
		if (buff != null && buff.IsBuff(BattleDefine.BUFF_ID.RAID_SA))
		{
			motionIds.Add("raid");
		}
		if (buff != null && buff.IsBuff(BattleDefine.BUFF_ID.BOSS))
		{
			motionIds.Add("boss");
		}
		motionIds.Add("enemy");
		motionIds.Add("enemy_gimmick");
		motionIds.Add("null");
		return motionIds.ToArray();
	}

	/// <summary>
	/// Raised when ChangeAI enters WAIT_START or WALK, when a pick leaves one of the attack or
	/// skill WAIT states, and once from OnDestroy. For grouped enemies, having any subscriber is
	/// also what lets the ATTACK_OK family of conditions pass.
	/// </summary>
	public event System.Action<BattleEnemy> OnAttackEnd;
	public BattleDefine.ENEMY_AI Ai
	{
		get { return m_Ai; }
	}

	// 所属領域
	public int CurrentTerritoryId
	{
		get { return m_CurrentTerritoryId; }
	}

	public BattleFormationCtrl FormationCtrl
	{
		get { return m_FormationCtrl; }
	}

	private BattleMapEnemyParam m_EnemyParam; // マップ上の情報
	public BattleMapEnemyParam EnemyParam
	{
		get { return m_EnemyParam; }
	}
	private enemy_mast_VO m_EnemyMastVo; // 敵Vo
	public enemy_mast_VO EnemyMastVo
	{
		get { return m_EnemyMastVo; }
	}
	private string[] m_Races;
	private enemy_resist_mast_VO m_EnemyResistMastVo; // 敵耐性Vo
	public enemy_resist_mast_VO EnemyResistMastVo
	{
		get { return m_EnemyResistMastVo; }
	}
	private Dictionary<string, int> m_ExResist;
	public Dictionary<string, int> ExResist
	{
		get { return m_ExResist; }
	}

	private BattleCoopBoss m_CoopBossCore;
	public BattleCoopBoss CoopBossCore
	{
		get { return m_CoopBossCore; }
		set { m_CoopBossCore = value; }
	}

	/// <summary>
	/// フォーム
	/// </summary>
	private string[] m_FormPrefix;
	private int m_form = 1;
	/// <summary>
	/// The setter clamps to 1 through the number of form prefixes, and falls back to 1 when there
	/// are none. With three prefixes, setting 5 stores 3 and setting 0 stores 1. SetAnim indexes
	/// m_FormPrefix with Form - 1.
	/// </summary>
	public int Form
	{
		get { return m_form; }
		set
		{
			if (m_FormPrefix.Length == 0) // エラー対策
			{
				m_form = 1;
			}
			else if (value < 1) // 最小フォーム未満
			{
				m_form = 1;
			}
			else if (value > m_FormPrefix.Length) // 最大フォームを超えている
			{
				m_form = m_FormPrefix.Length;
			}
			else
			{
				m_form = value;
			}
		}
	}
	/// <summary>
	/// Share of max HP covered by each gauge, parsed from hp_gauge_rate. Index 0 is the gauge that
	/// empties last. It is only allocated when hp_gauge_num is above 0.
	/// </summary>
	private float[] m_HpBarRate;
	/// <summary>
	/// あと一回無敵時間
	/// </summary>
	private float DamageReversalSATime
	{
		get;
		set;
	}

	public BattleBossDamageLog BossDamageLog
	{
		get;
		set;
	}

	/// <summary>
	/// AIを動かすか
	/// 協力クエストの時はボススポーンした側のみ行う
	/// </summary>
	public bool IsAiEnable
	{
		get { return !SQ_BattleCtrl.Instance.IsCoop || !IsBossEnemy || SVO.battle_coop_party.IsMasterClient; }
	}

	public override float HpBarRate
	{
		get
		{
			return GetHpBarRate(0.0f);
		}
	}

	/// <summary>
	/// For multi-gauge enemies, returns the gauge index plus the fill fraction of that gauge after
	/// subtracting damage. With rates 0.5, 0.3, 0.2 and a remaining rate of 0.6, the loop stops at
	/// index 1 with addRate 0.5, so the result is (0.6 - 0.5) / 0.3 + 1 = 1.33. Single-gauge
	/// enemies get the plain remaining HP fraction.
	/// </summary>
	public override float GetHpBarRate(float damage)
	{
		if(m_EnemyMastVo != null && 0 < m_EnemyMastVo.hp_gauge_num)
		{
			float rate = (Hp - damage) / MaxHp;
			float addRate = 0;
			int index;
			// Finds the first gauge whose cumulative upper bound reaches the remaining rate,
			// summing the shares of the gauges below it into addRate.
			for (index = 0; index < m_HpBarRate.Length; index++)
			{
				if(rate <= addRate + m_HpBarRate[index])
				{
					break;
				}
				addRate += m_HpBarRate[index];
			}

			float ret = (rate - addRate) / m_HpBarRate[index] + index;

			// フォームの制限をかける
			float formRate = (m_EnemyMastVo.hp_gauge_num - Form + 0.0078125f);
			if (ret < formRate)
			{
				ret = formRate;
			}

			return ret;
		}
		else
		{
			return (Hp - damage) / MaxHp;
		}
	}

	public override Color StatusColor
	{
		get
		{
			// Dead enemies are shown in opaque mid grey, overriding whatever colour the base class
			// would give.
			if (IsDead)
			{
				return new Color(0.5f, 0.5f, 0.5f, 1f);
			}
			return base.StatusColor;
		}
	}

	public override string[] Races
	{
		// m_Races stays null when the master's races string is empty, and the split list is only
		// exposed once master data is loaded.
		get { return m_EnemyMastVo != null ? m_Races : null; }
	}
	public override int AttackTargetLayer
	{
		get { return m_AttackTargetLayer; }
	}
	public override BattleDefine.REGION TargetRegion
	{
		get { return BattleDefine.REGION.PLAYER | BattleDefine.REGION.PLAYER_GIMMICK; }
	}

	public BattleDefine.REGION AiTargetRegion
	{
		// Region used by ChangeTarget when a target rule names REGION.NON. The group's region
		// takes precedence when the enemy belongs to one.
		get { return GroupAi == null ? BattleDefine.REGION.PLAYER | BattleDefine.REGION.PLAYER_GIMMICK : GroupAi.AiTargetRegion; }
	}
	
	public BattleCharacterBase TargetCharacter
	{
		get { return m_AiTarget; }
		set { m_AiTarget = value; }
	}

	public override BattleDefine.INVALID_TYPE Invalid
	{
		get
		{
			BattleDefine.INVALID_TYPE invalid = base.Invalid;

			// While the post-down window runs, SA is upgraded to SUPER_ARMER. Every other invalid
			// type passes through unchanged.
			if(DamageReversalSATime > 0f && invalid == BattleDefine.INVALID_TYPE.SA) {
				return BattleDefine.INVALID_TYPE.SUPER_ARMER;
			}

			return invalid;
		}
	}

	/// <summary>
	/// 入力情報
	/// </summary>
	private BattleInputDummy Input
	{
		// Returns null when m_Input is not a BattleInputDummy. Init hands the base class a new
		// BattleInputDummy, and the skill-index writes depend on it.
		get { return m_Input as BattleInputDummy; }
	}

	private bool IsAxisesInput
	{
		get { 
			// True when either component of the normalized stick is under 0.125 in magnitude,
			// meaning the stick lies close to an axis. A zero stick also counts. For example, (1,
			// 0) is true while (0.7, 0.7) is false. MOVE_END uses it.
			Vector2 stick = m_Input.StickInput.normalized;

			return (Mathf.Abs(stick.x) < 0.125f ||
					Mathf.Abs(stick.y) < 0.125f);
		}
	}

	/// <summary>
	/// 配置時の要素番号
	/// </summary>
	public int EnemyIndex
	{
		get;
		private set;
	}

	/// <summary>
	/// コーラなどの行動するグループに対する挙動
	/// </summary>
	public BattleEnemyGroupAi GroupAi
	{
		get;
		private set;
	}

	/// <summary>
	/// AIが稼働するか
	/// </summary>
	public bool IsAiActive
	{
		get { return m_Ai != BattleDefine.ENEMY_AI.NO_ACTIVE; }
	}

	/// <summary>
	/// 攻撃を可能とするシグナル待ちか
	/// </summary>
	public bool IsWaitAttackSignal
	{
		get { return CheckWaitAttackSignal(); }
	}

	public bool IsWaitMoveSignal
	{
		// Looks only at the current entry for a MOVE_OK condition. CheckWaitAttackSignal, by
		// contrast, walks the whole chain.
		get
		{
			if (m_BattleEnemyAiData != null)
			{
				for (int i = 0; i < m_BattleEnemyAiData.ConditiionAis.Length; ++i)
				{
					BattleEnemyAiData.ConditionAi ai = m_BattleEnemyAiData.ConditiionAis[i];
					if (ai.Conditiion == BattleDefine.ENEMY_AI_CONDITION.MOVE_OK)
					{
						return true;
					}
				}
			}

			return false;
		}
	}
	/// <summary>
	/// 頭上の表示位置
	/// </summary>
	public override float BodyHeight
	{
		// Falls back to the damage body height when no image parameters are loaded, for example
		// after OnDeadEnd has cleared them.
		get { return (m_EnemyImageParam != null) ? m_EnemyImageParam.m_Height : DamageBodyHeight; }
	}

	/// <summary>
	/// HPの表示位置YOffset
	/// </summary>
	public override float MiniHpHeight
	{
		get { return m_EnemyImageParam.m_MiniHpHeight; }
	}

	/// <summary>
	/// ボスの出現中
	/// </summary>
	public bool IsBossAppear
	{
		// True for mode values in [8201, 8210) or [8301, 8310).
		get { return ((8201 <= (int)Mode && (int)Mode < 8210) ||
					  (8301 <= (int)Mode && (int)Mode < 8310)); }
	}
	public bool IsBossAppearAndAppeal
	{
		get
		{
			// Wider than IsBossAppear, with inclusive upper bounds of 8220 and 8320. SetAnim uses
			// it to skip territory animation suffixes.
			return ((8201 <= (int)Mode && (int)Mode <= 8220) ||
				(8301 <= (int)Mode && (int)Mode <= 8320));
		}
	}

	/// <summary>
	/// エスザクの更なる出現
	/// </summary>
	public bool IsAnotherBossAppear
	{
		get { return (8300 <= (int)Mode && (int)Mode < 8320); }
	}

	/// <summary>
	/// フリガナ
	/// </summary>
	public string NameRuby
	{
		get { return m_EnemyMastVo.enemy_ruby;}
	}

	public float AppearOffsetX
	{
		// The appear offset from the image parameters is mirrored for enemies facing left.
		get { return IsLeft ? -m_EnemyImageParam.m_AppearOffsetX : m_EnemyImageParam.m_AppearOffsetX; }
	}

	public Vector3 MoveTargetPos
	{
		get { return m_MoveTargetPos; }
	}

	public bool IsTerritoryEnable
	{
		get
		{
			// True when any non-null entry of AllMaster has territory movement enabled.
			var all = AllMaster;
			for(int i = 0; i < all.Length; ++i)
			{
				if(all[i] == null)
				{
					continue;
				}
				if(all[i].m_BattleMove.IsTerritory)
				{
					return true;
				}
			}
			return false;
		}
	}

#region Unity Event
	/// <summary>
	/// 破棄
	/// </summary>
	protected override void OnDestroy()
	{
		// Listeners get one last end-of-attack call before the subscriber list is dropped and the
		// base teardown runs.
		if (OnAttackEnd != null)
		{
			OnAttackEnd(this);
		}
		OnAttackEnd = null;

		base.OnDestroy();

		// References are cleared after base.OnDestroy so that the base teardown can still reach
		// them.
		m_DebugAiHistory = null;

		m_AiTarget = null;
		m_LastDamageTarget = null;
		m_BattleEnemyAi = null;
		m_BattleEnemyAiData = null;
		m_BattleEnemyAiAttackData = null;
		m_OnDeadEndEvent = null;

		m_EnemyParam = null;
		m_EnemyMastVo = null;
		m_EnemyResistMastVo = null;

		GroupAi = null;
	}
#endregion Unity Event

#region BattleCharacterBase event
	/// <summary>
	/// バトル開始処理
	/// </summary>
	/// <param name="enemyParam">敵情報</param>
	/// <param name="unitId">ユニットID</param>
	/// <param name="lv">レベル</param>
	/// <param name="index">敵の配列番号</param>
	public void Init(BattleMapEnemyParam enemyParam, ushort unitId, bool isLeft, Vector3 pos, string enemyId,
		int lv, BattleBuff buff, int index, BattleEnemyGroupAi groupAi, string overWriteAiId, BattleDefine.CHARA_MODE motionId, System.Action<BattleCharacterBase> OnDeadEndEvent, BattleBossDamageLog bossDamageLog)
	{
		m_EnemyParam = enemyParam;
		// Layer that this enemy's attack colliders report through AttackTargetLayer.
		m_AttackTargetLayer = LayerMask.NameToLayer("BattleAttackToChar");

		m_OnDeadEndEvent = OnDeadEndEvent;

		// 敵情報マスター取得
		enemy_mast_VO enemyMastVo = enemy_mast_Proxy.Get_enemy_mast_VO_From_enemy_id(enemyId);
		// A missing master record returns before the base character is initialised, so the enemy
		// keeps no status, AI or position set up.
		if (enemyMastVo == null)
		{
			m_BaseDebug.LogError(enemyId + " のマスター読み込みに失敗しました");
			return;
		}
		m_EnemyMastVo = enemyMastVo;
		// GetOrDefault means resist data exists even for enemies without a resist row. ex_resist
		// is converted into the m_ExResist dictionary.
		m_EnemyResistMastVo = enemy_resist_mast_Proxy.GetOrDefault(enemyId);
		BattleUtili.ConvResistCharacteristic(m_EnemyResistMastVo.ex_resist, out m_ExResist);


		// 種族
		if (!StringExtension.IsNullOrNullStringOrEmpty(m_EnemyMastVo.races))
		{
			m_Races = m_EnemyMastVo.races.Split(',');
		}

		// ボス特有の情報
		m_CoopBossCore = null;

		// One prefix per HP gauge. With form_prefix "a,b" and 2 gauges, form 1 uses "a" and form 2
		// uses "b". Without a prefix string, every slot is an empty string.
		if (0 < m_EnemyMastVo.hp_gauge_num)
		{
			m_FormPrefix = new string[m_EnemyMastVo.hp_gauge_num];

			if (!StringExtension.IsNullOrNullStringOrEmpty(m_EnemyMastVo.form_prefix))
			{
				string[] formPrefix = m_EnemyMastVo.form_prefix.Split(',');
				for (int i = 0; i < m_EnemyMastVo.hp_gauge_num; ++i)
				{
					m_FormPrefix[i] = formPrefix[i];
				}
			}
			else
			{
				for (int i = 0; i < m_EnemyMastVo.hp_gauge_num; ++i)
				{
					m_FormPrefix[i] = string.Empty;
				}
			}
		}
		if (0 < m_EnemyMastVo.hp_gauge_num)
		{
			// Gauge shares come from hp_gauge_rate. Without that string, every share stays 0.
			m_HpBarRate = new float[m_EnemyMastVo.hp_gauge_num];

			if (!StringExtension.IsNullOrNullStringOrEmpty(m_EnemyMastVo.hp_gauge_rate))
			{
				string[] hpBarRate = m_EnemyMastVo.hp_gauge_rate.Split(',');
				for (int i = 0; i < m_EnemyMastVo.hp_gauge_num; ++i)
				{
					// float.Parse uses the invariant culture, and hp_gauge_rate needs at least
					// hp_gauge_num entries.
					m_HpBarRate[i] = float.Parse(hpBarRate[i], System.Globalization.CultureInfo.InvariantCulture);
				}
			}
		}

		// Image parameters supply the body sizes, weight, shadow and homing offsets used below and
		// throughout the class.
		m_EnemyImageParam = SQ_BattleCtrl.Instance.EnemyManager.GetPrefab(enemyId);

		// 配列番号
		EnemyIndex = index;

		// バフとステータスを初期化
		buff.Init(this, enemyMastVo.buff_time_rate, enemyMastVo.buff_param_rate);
		buff.AttachBuffFromList(enemyMastVo.buff);

		// 投げ耐性あるなら投げ無効バフ付与
		if(m_EnemyResistMastVo.throw_resist >= 100 && ! buff.IsBuff(BattleDefine.BUFF_ID.THROW_INVALID))
		{
			buff.AttachBuffFromID(BattleDefine.BUFF_ID.THROW_INVALID, 1.0f, -1.0f);
		}

		BattleStatus battleStatus = new BattleStatus();
		battleStatus.Init(enemyMastVo, lv, buff);
	

		// damage_weight_default is stored as a percentage, so 150 becomes 1.5. OnDeadEnd is
		// registered as the base class's death-end callback.
		CharacterBaseInitArg characterBaseInitArg = new CharacterBaseInitArg();
		characterBaseInitArg.Set(
			BattleCharacterBase.CHARACTER_TYPE.ENEMY,
			BattleDefine.REGION.ENEMY,
			unitId,
			enemyMastVo.enemy_name,
			lv,
			battleStatus,
			buff,
			new BattleInputDummy(),
			m_EnemyImageParam.gameObject,
			enemyMastVo.skin_name,
			GetMotionIdArray(enemyId, enemyMastVo.motion_id, buff),
			null, //skill
			m_EnemyImageParam.m_BodySize,
			m_EnemyImageParam.m_BodyHeight,
			m_EnemyImageParam.m_BodySize,
			m_EnemyImageParam.m_Weight,
			m_EnemyImageParam.m_Adhesion,
			m_EnemyImageParam.m_ShadowSize,
			enemyMastVo.damage_weight_default / 100.0f,
			OnDeadEnd);
		Init(characterBaseInitArg);

		// Facing is applied after the base Init, so it overrides whatever the base set.
		IsLeft = isLeft;

		// AIデータ作成
		m_BattleEnemyAi = new BattleEnemyAI();
		// The AI table uses the override AI id as its primary name. A null motion id keeps the
		// list to the id, the buff sets and the generic sets.
		m_BattleEnemyAi.Load(GetMotionIdArray(overWriteAiId, null, buff));
		
		// 攻撃範囲を取る用
		m_BattleEnemyAiAttackData = m_BattleEnemyAi.Get(BattleDefine.ENEMY_AI.RUN_TO_ATTACK);

		GroupAi = groupAi;

		ShadowHideHeight = m_EnemyImageParam.m_ShadowHideHeight;

		// A territory is only claimed when none is held yet and the enemy belongs to a group.
		// Outside coop, or on the master client, the call may move pos onto the territory through
		// its out parameter. Other coop clients register without moving.
		if (m_CurrentTerritoryId < 0 && GroupAi != null)
		{
			// 協力時はマスタークライアントのみ占領位置の変更あり
			if (!SQ_BattleCtrl.Instance.IsCoop || SVO.battle_coop_party.IsMasterClient)
			{
				m_CurrentTerritoryId = GroupAi.TerritoryCtrl.SetNewEnemyTerritoty(pos, out pos);
			}
			else
			{
				m_CurrentTerritoryId = GroupAi.TerritoryCtrl.SetNewEnemyTerritotyForCoop(pos);
			}
		}

		// Position is applied after the territory call because that call may have adjusted pos.
		transform.position = pos;

		if (SQ_BattleCtrl.Instance.HasNavMesh)
		{
			InitNavMeshAgent();
		}

		PostInitAfterEffect();

		BossDamageLog = bossDamageLog;
		// The boss damage log is told this enemy's id and max HP, both of which are known only
		// after the base Init.
		if(BossDamageLog != null)
		{
			BossDamageLog.SetEnemyData(enemyId, (int)MaxHp);
		}

		// The formation controller is created once, for the first master flagged as a fake clone.
		foreach (var master in AllMaster)
		{
			if(master == null)
			{
				continue;
			}
			if (master.m_BattleEffect.IsFakeClone)
			{
				// フェイククローン用のフォーメーション制御初期化
				m_FormationCtrl = new BattleFormationCtrl();
				m_FormationCtrl.Init();
				break;
			}
		}
		
		// ChangeAI(APPEAR_WAIT) sets m_BattleEnemyAiData for the first time. Update reads that
		// data, so Init must complete before the first Update with AI enabled.
		ModeChange(motionId);
		ChangeAI(BattleDefine.ENEMY_AI.APPEAR_WAIT);
	}

	public void OnStartMap()
	{
		// Late territory claim for enemies that had none at Init. It uses the current position and
		// discards the suggested territory position, so the enemy does not move.
		if (m_CurrentTerritoryId < 0 && GroupAi != null)
		{
			Vector3 troritoryPos;
			m_CurrentTerritoryId = GroupAi.TerritoryCtrl.SetNewEnemyTerritoty(this.transform.position, out troritoryPos);
		}
	}

	public override void Update()
	{
		// The protection window ends early if the enemy is already in damage. Otherwise it counts
		// down by game time.
		if (DamageReversalSATime > 0)
		{
			if (IsDamage)
			{
				DamageReversalSATime = 0; //ダメージを受けていたら残り時間は0に。
			}
			else
			{
				DamageReversalSATime -= GameDeltaTime;
			}
		}

		// AI挙動
		if (!IsAiEnable)
		{
			// AIを動かさない
		}
		else
		{
			// ~ AI挙動

			// 入力リセット
			Input.StickInput = Vector2.zero;
			Input.IsAttackButtonPressNow = false;
			Input.IsAttackButtonPress = false;
			Input.SkillButtonPressIndex = -1;

			// AI時間の更新
			m_AiTime += GameDeltaTime;
			// Both AI clocks advance before the early return below, so time spent in events or hit
			// stop still counts toward TIME_END.
			if (!IsHitStop)
			{
				m_AiTimeWithoutHitStop += GameDeltaTime;
			}
			m_AiTargetTime += GameDeltaTime;

			bool putAttack = false;
			// Solo enemies get putAttack every frame. Grouped enemies get it once each time the
			// timer passes GroupAi.PutAttackTime; with 2 seconds, that is roughly once per 2
			// seconds.
			m_AiPutAttackTime += GameDeltaTime;
			if (GroupAi == null || GroupAi.PutAttackTime < m_AiPutAttackTime)
			{
				// 攻撃するタイミング
				putAttack = true;
				m_AiPutAttackTime = 0f;
			}

			// During events, hit stop or a zero time step, targeting and decisions are skipped,
			// but the base update still runs on the cleared input.
			if (SQ_BattleCtrl.Instance.IsEvent || IsHitStop || GameDeltaTime <= 0)
			{
				// BatteEventOther、BattleEventBossAppearの間はヒットストップ中のみターゲットをとる
				// ヒットストップは処理を飛ばす
				base.Update();
				return;
			}

			// ~~ ターゲットの更新

			// 状態に応じてターゲットを更新する
			for (int i = 0; i < m_BattleEnemyAiData.ConditiionTargets.Length; i++)
			{
				BattleEnemyAiData.ConditionTarget target = m_BattleEnemyAiData.ConditiionTargets[i];

				if ((target.TargetCond & BattleDefine.ENEMY_AI_TARGET_CONDITION.ANY_TIME) == BattleDefine.ENEMY_AI_TARGET_CONDITION.ANY_TIME)
				{
					ChangeTarget(target.TargetSelectType, target.Region);
					break;
				}
				else if ((target.TargetCond & BattleDefine.ENEMY_AI_TARGET_CONDITION.ON_DAMAGE) == BattleDefine.ENEMY_AI_TARGET_CONDITION.ON_DAMAGE && IsDamage)
				{
					ChangeTarget(target.TargetSelectType, target.Region);
					break;
				}
				else if ((target.TargetCond & BattleDefine.ENEMY_AI_TARGET_CONDITION.ON_BODY) == BattleDefine.ENEMY_AI_TARGET_CONDITION.ON_BODY && IsDamage)
				{
					ChangeTarget(target.TargetSelectType, target.Region);
					break;
				}
				else if ((target.TargetCond & BattleDefine.ENEMY_AI_TARGET_CONDITION.ON_BODY) == BattleDefine.ENEMY_AI_TARGET_CONDITION.ON_BODY && BodyCollider.IsBodyHit)
				{
					ChangeTarget(target.TargetSelectType, target.Region);
					break;
				}
				else if ((target.TargetCond & BattleDefine.ENEMY_AI_TARGET_CONDITION.ON_TIME) == BattleDefine.ENEMY_AI_TARGET_CONDITION.ON_TIME && m_AiTargetTime > 10f)
				{
					ChangeTarget(target.TargetSelectType, target.Region);
					break;
				}
			}

			bool isDeadTarget = false;
			// Losing the target falls back to the nearest valid character in the AI region.
			// isDeadTarget records this for the ON_DEAD_TARGET condition later in the same frame.
			if (TargetCharacter == null || TargetCharacter.IsDead)
			{
				ChangeTarget(BattleDefine.ENEMY_AI_TARGET.LOW_RANGE, BattleDefine.REGION.NON);
				isDeadTarget = true;
			}
			if (TargetCharacter != null
				&& TargetCharacter.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PLAYER
				&& TargetCharacter != SQ_BattleCtrl.Instance.Player)
			{
				// サポーターは狙わない
				// ボスが会話中にキャラ選択できると未ロードのキャラを参照する可能性がある
				TargetCharacter = SQ_BattleCtrl.Instance.Player;
			}

			// ~~ ターゲットの更新 終了

			// ~~ データに基づいた動作

			// データに基づいた動作
			bool isAxisMoveOverride = false;
			if (m_BattleEnemyAiData != null && TargetCharacter != null)
			{
				#region 行動する為のデータ取得
				// 行動する為のデータ取得
				Vector3 targetPos = m_MoveTargetPos;
				Vector2 runDir = Vector2.zero;
				BattleCharacterBase currentTarget = TargetCharacter;
				//移動時に最近プレイヤーをターゲットにする
				switch (m_BattleEnemyAiData.MoveType)
				{
					// Moving toward the current target re-aims every frame at the nearest point of
					// the shape around the target.
					case BattleDefine.ENEMY_MOVE.MOVE_TO_CURRENT_PLAYER:
					case BattleDefine.ENEMY_MOVE.ROT_MOVE_TO_CURRENT_PLAYER:
					case BattleDefine.ENEMY_MOVE.MOVE_IN_CURRENT_CENTER_W_SHAPE:
					case BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_CURRENT_CENTER_W_SHAPE:
						if (currentTarget != null)
						{
							BattleShape shape = m_BattleEnemyAiData.Shape;
							targetPos = BattleUtili.GetShapeTargetPos(this, m_BattleEnemyAiData.ShapeTarget, currentTarget);
							m_MoveTargetPos = BattleCollisionUtil.GetNearPos(transform.position, shape, targetPos);//ここの値が遅れて反映されるのでここまで来たら都度更新
						}
						break;
					// Shape move types pick the mirrored offset nearest the check point again each
					// frame, keeping the offset chosen in ResetTargetPos.
					case BattleDefine.ENEMY_MOVE.MOVE_IN_CURRENT_SHAPE:
					case BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_CURRENT_SHAPE:
					case BattleDefine.ENEMY_MOVE.MOVE_IN_CURRENT_CENTER_SHAPE:
					case BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_CURRENT_CENTER_SHAPE:
					case BattleDefine.ENEMY_MOVE.MOVE_IN_CURRENT_SHAPE_Z_ONLY:
					case BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_CURRENT_SHAPE_XZ_ONLY:
						{
							// ここに到達した段階で再調査
							BattleShape shape = m_BattleEnemyAiData.Shape;
							int offsetSign;
							//TargetRegionFitterのcollisionからの座標
							Vector3 centerPos = BattleUtili.GetShapeTargetPos(this, m_BattleEnemyAiData.ShapeTarget, TargetCharacter, out offsetSign);
							//targetRegionからの座標
							Vector3 targetPos2 = BattleUtili.GetShapeTargetToTargetPos(this, m_BattleEnemyAiData.ShapeCheckTarget, TargetCharacter);
							int[] moveSigns = BattleUtili.GetShapeSign(this, m_BattleEnemyAiData.ShapeSign, m_BattleEnemyAiData.IsWallReverse, shape, offsetSign, centerPos, targetPos2);
							m_MoveTargetPos = FindMoveTargetPosByMoveSigns(centerPos, targetPos2, moveSigns, m_MoveTargetOffsetPos);
							targetPos = centerPos;
							// XZ_ONLY holds the current height. Z_ONLY also holds x, so only depth
							// changes.
							if (m_BattleEnemyAiData.MoveType == BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_CURRENT_SHAPE_XZ_ONLY)
							{
								m_MoveTargetPos.y = transform.position.y;
								targetPos.y = transform.position.y;
							}else if(m_BattleEnemyAiData.MoveType == BattleDefine.ENEMY_MOVE.MOVE_IN_CURRENT_SHAPE_Z_ONLY)
							{
								m_MoveTargetPos.x = transform.position.x;
								m_MoveTargetPos.y = transform.position.y;
								targetPos.x = transform.position.x;
								targetPos.y = transform.position.y;
							}
						}
						break;
					// Non-current orbit types only refresh the pivot. Their move target stays
					// where ResetTargetPos put it.
					case BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_CENTER_W_SHAPE:
					case BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_SHAPE:
					case BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_CENTER_SHAPE:
					case BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_SHAPE_XZ_ONLY:
					case BattleDefine.ENEMY_MOVE.ROT_MOVE_TO_PLAYER:
						{
							int offsetSign;
							Vector3 centerPos = BattleUtili.GetShapeTargetPos(this, m_BattleEnemyAiData.ShapeTarget, TargetCharacter, out offsetSign);
							targetPos = centerPos;
							if (m_BattleEnemyAiData.MoveType == BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_SHAPE_XZ_ONLY)
							{
								targetPos.y = transform.position.y;
							}
						}
						break;
				}
				#endregion
				// 旋回を行う時は　旋回か前進する
				switch (m_BattleEnemyAiData.MoveType)
				{
					case BattleDefine.ENEMY_MOVE.MOVE_IN_SHAPE:
					case BattleDefine.ENEMY_MOVE.MOVE_IN_CENTER_SHAPE:
					case BattleDefine.ENEMY_MOVE.MOVE_IN_SHAPE_Z_ONLY:
					case BattleDefine.ENEMY_MOVE.MOVE_TO_PLAYER:
					case BattleDefine.ENEMY_MOVE.MOVE_TO_CURRENT_PLAYER:
					case BattleDefine.ENEMY_MOVE.MOVE_IN_CURRENT_SHAPE:
					case BattleDefine.ENEMY_MOVE.MOVE_IN_CURRENT_CENTER_SHAPE:
					case BattleDefine.ENEMY_MOVE.MOVE_IN_CURRENT_SHAPE_Z_ONLY:
					case BattleDefine.ENEMY_MOVE.MOVE_IN_CENTER_W_SHAPE:
					case BattleDefine.ENEMY_MOVE.MOVE_IN_CURRENT_CENTER_W_SHAPE:
						{
							// Straight movement steers until the target is within 0.25 units, then
							// latches m_IsMoveEnd and leaves the stick at rest for the rest of
							// this AI.
							Vector3 vec = m_MoveTargetPos - transform.position;
							if (!m_IsMoveEnd && vec.sqrMagnitude >= 0.0625f)
							{
								// With a nav mesh, the agent supplies the stick angle so the path
								// can route around obstacles. Without one, the stick points
								// straight at the target in the xz plane.
								if (m_NavMesh != null)
								{
									// ナビメッシュ使用時
									m_Input.StickInput = m_NavMesh.UpdateAndGetAngle(m_MoveTargetPos); 
								}
								else
								{
									// ナビメッシュを使用しない場合
									Vector3 normVec = vec.normalized;
									m_Input.StickInput = new Vector2(normVec.x, normVec.z);
								}
							}
							else
							{
								m_IsMoveEnd = true;
							}
						}
						break;
					case BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_SHAPE:
					case BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_CENTER_SHAPE:
					case BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_SHAPE_XZ_ONLY:
					case BattleDefine.ENEMY_MOVE.ROT_MOVE_TO_PLAYER:
					case BattleDefine.ENEMY_MOVE.ROT_MOVE_TO_CURRENT_PLAYER:
					case BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_CURRENT_SHAPE:
					case BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_CURRENT_CENTER_SHAPE:
					case BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_CURRENT_SHAPE_XZ_ONLY:
					case BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_CENTER_W_SHAPE:
					case BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_CURRENT_CENTER_W_SHAPE:
						{
							// A cornered XZ-only orbit switches to running straight at the target.
							// The flag persists, so orbiting does not resume before the next AI
							// change.
							if (m_BattleEnemyAiData.MoveType == BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_CURRENT_SHAPE_XZ_ONLY
								&& IsCornered(targetPos))
							{
								m_IsEscapeFromCorner = true;
							}

							if (m_IsEscapeFromCorner)
							{
								Vector3 normVec = (m_MoveTargetPos - transform.position).normalized;
								runDir = new Vector2(normVec.x, normVec.z).normalized;
							}
							else
							{
								// 旋回
								Vector3 posA = transform.position - targetPos;
								Vector3 posB = m_MoveTargetPos - targetPos;

								float angleABase = Mathf.Atan2(posA.z, posA.x);
								float angleBBase = Mathf.Atan2(posB.z, posB.x);
								float rotAB = angleBBase - angleABase;

								while (rotAB > Mathf.PI) { rotAB -= Mathf.PI * 2; }
								while (rotAB < -Mathf.PI) { rotAB += Mathf.PI * 2; }

								// maxRotDist is the arc length at the mean radius, and maxRotAngle
								// is the fraction of it covered this frame, capped at 1. With
								// radii 5 and 5 and rotAB PI/2, the arc is about 7.85. Spd 100 and
								// a 0.02 time step give a step of 0.08, so the fraction is about
								// 0.0102.
								float maxRotDist = (posA.magnitude + posB.magnitude) * Mathf.PI * rotAB / (Mathf.PI * 2);
								float maxRotAngle = Mathf.Min(Mathf.Abs(Spd * 0.04f * GameDeltaTime / maxRotDist), 1f);
								// The aim point sits that fraction along the angle and between the
								// two radii, so the enemy spirals toward the target instead of
								// cutting across the pivot.
								Vector3 pos = targetPos + new Vector3(Mathf.Cos(angleABase + rotAB * maxRotAngle), 0f, Mathf.Sin(angleABase + rotAB * maxRotAngle)) * (posA.magnitude * (1f - maxRotAngle) + posB.magnitude * maxRotAngle);
								posA = pos - transform.position;
								runDir = new Vector2(posA.x, posA.z).normalized;
							}
							
							Vector3 vec = transform.position - m_MoveTargetPos;
							if (!m_IsMoveEnd && vec.sqrMagnitude >= 0.0625f)
							{
								m_Input.StickInput = runDir;
								// isAxisMoveOverride is only raised while truly orbiting. MOVE_END
								// then checks corner walls instead of plain front walls.
								isAxisMoveOverride = !m_IsEscapeFromCorner;
							}
							else
							{
								m_IsMoveEnd = true;
							}
						}
						break;
					case BattleDefine.ENEMY_MOVE.MOVE_TO_TARGET_Z:
						// 一度方向を決めてたらキャラクターの座標が目標を超えない限りキー方向は変更しない
						if ((m_FixedMoveDir.z > 0 && IsOldTopWall) || (m_FixedMoveDir.z < 0 && IsOldBottomWall))
						{
							m_FixedMoveDir.z = -m_FixedMoveDir.z;
						}
						m_Input.StickInput = new Vector2(m_FixedMoveDir.x, m_FixedMoveDir.z);
						m_IsMoveEnd = false;
						break;
						// Formation movement is delegated to the formation controller. The enemy's
						// own stick stays at rest.
						case BattleDefine.ENEMY_MOVE.MOVE_BY_FORMATION:
						if(TargetCharacter != null && m_FormationCtrl != null)
						{
							m_FormationCtrl.UpdateMove(GameDeltaTime, TargetCharacter);
						}
						m_IsMoveEnd = false;
						break;
						case BattleDefine.ENEMY_MOVE.STOP_BY_FORMATION:
						if(TargetCharacter != null && m_FormationCtrl != null)
						{
							m_FormationCtrl.StopMove();
						}
						m_IsMoveEnd = true;
						break;
				}
				
				// 入力に基づいた挙動
				switch (m_BattleEnemyAiData.InputType)
				{
					case BattleDefine.ENEMY_MOVE.ATTACK:
					case BattleDefine.ENEMY_MOVE.SKILL1:
					case BattleDefine.ENEMY_MOVE.SKILL2:
					case BattleDefine.ENEMY_MOVE.SKILL3:
					case BattleDefine.ENEMY_MOVE.SKILL4:
					case BattleDefine.ENEMY_MOVE.SKILL5:
					case BattleDefine.ENEMY_MOVE.SKILL6:
					case BattleDefine.ENEMY_MOVE.SKILL7:
					case BattleDefine.ENEMY_MOVE.SKILL8:
						// 振り向きありの場合はターゲットの方向に向く
						if (m_BattleEnemyAiData.MoveType == BattleDefine.ENEMY_MOVE.NON && m_BattleEnemyAiData.TurnFlag && TargetCharacter != null)
						{
							Vector3 diff = TargetCharacter.transform.localPosition - transform.localPosition;
							if (diff.x * MoveSign < 0)
							{
								// スティック入れる
								m_Input.StickInput = new Vector2(diff.x, diff.z).normalized;
							}
						}

						// SKILL1 to SKILL8 map to skill button indices 0 to 7. ATTACK presses the
						// attack button both as a new press and as held.
						switch (m_BattleEnemyAiData.InputType)
						{
							case BattleDefine.ENEMY_MOVE.ATTACK:
								m_Input.IsAttackButtonPressNow = true;
								m_Input.IsAttackButtonPress = true;
								break;
							case BattleDefine.ENEMY_MOVE.SKILL1:
								Input.SkillButtonPressIndex = 0;
								break;
							case BattleDefine.ENEMY_MOVE.SKILL2:
								Input.SkillButtonPressIndex = 1;
								break;
							case BattleDefine.ENEMY_MOVE.SKILL3:
								Input.SkillButtonPressIndex = 2;
								break;
							case BattleDefine.ENEMY_MOVE.SKILL4:
								Input.SkillButtonPressIndex = 3;
								break;
							case BattleDefine.ENEMY_MOVE.SKILL5:
								Input.SkillButtonPressIndex = 4;
								break;
							case BattleDefine.ENEMY_MOVE.SKILL6:
								Input.SkillButtonPressIndex = 5;
								break;
							case BattleDefine.ENEMY_MOVE.SKILL7:
								Input.SkillButtonPressIndex = 6;
								break;
							case BattleDefine.ENEMY_MOVE.SKILL8:
								Input.SkillButtonPressIndex = 7;
								break;
						}
						break;
				}
			}
			//ここまでにInputは決まっている
 
			// AI別のクールタイムを減らす
			if (m_AICoolTime.Count > 0)
			{
				// The loop walks a copy of the keys so that dictionary values can be written
				// inside it. Values that drop below 0 are clamped to 0, and entries at -1 are left
				// untouched.
				List<int> keys = new List<int>(m_AICoolTime.Keys);
				for (int i = 0; i < keys.Count; i++)
				{
					int key = keys[i];
					if (m_AICoolTime[key] > 0)
					{
						m_AICoolTime[key] -= GameDeltaTime;
						if (m_AICoolTime[key] < 0)
						{
							m_AICoolTime[key] = 0;
						}
					}
				}
			}
			
			// 条件を満たすAIを調べてAIの状態を更新する
			if (m_BattleEnemyAiData != null && GameTimeScale > 0)
			{
				BattleEnemyAiData currentAi = m_BattleEnemyAiData;
				int validCount = 0; 
				bool bExistVaildConMaxHpRate = false;
				while (currentAi != null)
				{
					// Each entry's temporary weights are cleared at the start of every pass,
					// including entries skipped below, so stale weights never carry over between
					// frames.
					currentAi.ClearTempWeight();

					// Once an entry flagged FIRST_HIT_RECORD gains a match, every entry after it
					// in the chain is skipped. The earliest matching entry therefore decides
					// alone.
					if(bExistVaildConMaxHpRate)
					{
						currentAi = m_BattleEnemyAi.GetNext(currentAi);
						continue;
					}
					int existValidCondHpRate = validCount;

					// 条件を満たしているものがあればランダムウェイトを保持する
					for (int i = 0; i < currentAi.ConditiionAis.Length; i++)
					{
						BattleEnemyAiData.ConditionAi ai = currentAi.ConditiionAis[i];

						// 既に登録済みはスキップ
						if (ai.TempRandWeight > 0)
						{
							continue;
						}
						// クールタイム中はスキップ
						float coolTime = 0;
						// Any AI with a positive cool time, or the -1 marker, is left out of the
						// draw.
						if (m_AICoolTime.TryGetValue((int)ai.Ai, out coolTime) == true)
						{
							if (coolTime > 0.0f || coolTime == -1f)
							{
								continue;
							}
						}

						bool isConditionMatch = false;
						// The area prefilter requires the target inside the entry's shape for
						// IN_AREA_OFFSET and outside it for OUT_AREA_OFFSET. Any other value lets
						// the condition through to the checks below.
						switch (ai.AreaConditiion)
						{
							case BattleDefine.ENEMY_AI_AREA_CONDITION.IN_AREA_OFFSET:
								{
									if (CheckConditionInArea(currentAi))
									{
										isConditionMatch = true;
									}
								}
								break;
							case BattleDefine.ENEMY_AI_AREA_CONDITION.OUT_AREA_OFFSET:
								{
									if (!CheckConditionInArea(currentAi))
									{
										isConditionMatch = true;
									}
								}
								break;
							default:
								{
									isConditionMatch = true;
								}
								break;
						}
						if (!isConditionMatch)
						{
							continue;
						}

						switch (ai.Conditiion)
						{
							case BattleDefine.ENEMY_AI_CONDITION.ENTER_PLAYER_IN_SHAPE:
								{
									// Holds if any field player is inside the shape. The shape is
									// centred from TargetCharacter rather than from each player,
									// and the first hit ends the scan.
									for (int playerIndex = 0; playerIndex < SQ_BattleCtrl.Instance.FieldPlayers.Count; playerIndex++)
									{
										BattlePlayer bp = SQ_BattleCtrl.Instance.FieldPlayers[playerIndex];
										int offsetSign;
										Vector3 centerPos = BattleUtili.GetShapeTargetPos(this, currentAi.ShapeTarget, TargetCharacter, out offsetSign);
										Vector3 posPlayer = bp.transform.position;
										BattleCollisionUtil.CheckInRangeResult result = BattleCollisionUtil.CheckInRangeWithPoint(this, posPlayer, bp.DamageBodySize, bp.DamageBodyHeight,
											currentAi.Shape,
											centerPos, centerPos, offsetSign);

										if (result.IsHit)
										{
											currentAi.SetTempWeight(ai, ref validCount);
											break;
										}
									}
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.MOVE_END:
								Vector3 targetPos = m_MoveTargetPos;
								Vector3 vec = targetPos - transform.position;
								// Holds once the AI's time limit is reached (when it is 0 or
								// more), or within 0.25 units of the target. After the first frame
								// it also holds on a front wall while moving straight or near an
								// axis without escaping a corner, or on a front corner wall while
								// orbiting.
								if (m_AiEndTime >= 0 && m_AiTime > m_AiEndTime
									|| (vec.sqrMagnitude < 0.0625f
                                        || m_AiTime > GameDeltaTime && ((!isAxisMoveOverride || IsAxisesInput) && (IsFrontWall && !m_IsEscapeFromCorner) || isAxisMoveOverride && IsFrontCornerWall)))
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.TIME_END:
								// Unlike MOVE_END, there is no check for a negative end time here,
								// so it holds as soon as m_AiTime exceeds whatever MoveEndTime was
								// loaded.
								if (m_AiTime > m_AiEndTime)
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.ATTACK_OK:
								// Solo enemies may always attack. Grouped enemies may attack only
								// while something subscribes to OnAttackEnd.
								if (GroupAi == null || OnAttackEnd != null)
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.READY_ATTACK_OK:
								if (GroupAi == null || OnAttackEnd != null)
								{
									// The target must be inside both the current entry's shape and
									// the shape of the AI being considered.
									bool currentInArea = CheckConditionInArea(currentAi);
									BattleEnemyAiData attackAi = m_BattleEnemyAi.Get(ai.Ai);
									bool attackInArea = CheckConditionInArea(attackAi);
									if (currentInArea && attackInArea)
									{
										currentAi.SetTempWeight(ai, ref validCount);
									}
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.MOTION_START:
								if (!IsDamage && !IsCommon)
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.MOTION_END:
								if (IsDamage || IsCommon)
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.OUT_WAIT_AREA:
								// Uses the WAIT_START entry's shape rather than the current one,
								// so it holds when the target has left the waiting range.
								BattleEnemyAiData inAiData = m_BattleEnemyAi.Get(BattleDefine.ENEMY_AI.WAIT_START);
								if (!CheckConditionInArea(inAiData))
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.OUT_AREA:
								if (!CheckConditionInArea(currentAi))
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.ON_DAMAGE:
								if (IsDamage)
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.IN_AREA:
								if (CheckConditionInArea(currentAi))
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.READY_TO_ATTACK_IN_RANGE_OK:
								if (GroupAi == null || OnAttackEnd != null)
								{
									if (CheckConditionInArea(currentAi))
									{
										currentAi.SetTempWeight(ai, ref validCount);
									}
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.READY_TO_ATTACK_LAST_ENEMY:
								if (CheckLastEnemy())
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.INPUT_WAIT:
								// Holds when the current chain can continue on an attack or skill
								// input. SetTempWeight is called for each matching next condition.
								if (m_BattleChainData != null)
								{
									for (int j = 0; j < m_BattleChainData.NextConditionTypes.Length; j++)
									{
										BattleDefine.CONDITION nextConditionType = m_BattleChainData.NextConditionTypes[j];
										if (nextConditionType == BattleDefine.CONDITION.ON_ATTACK
											|| nextConditionType == BattleDefine.CONDITION.ON_SKILL1
											|| nextConditionType == BattleDefine.CONDITION.ON_SKILL2
											|| nextConditionType == BattleDefine.CONDITION.ON_SKILL3
											|| nextConditionType == BattleDefine.CONDITION.ON_SKILL4
											|| nextConditionType == BattleDefine.CONDITION.ON_SKILL5
											|| nextConditionType == BattleDefine.CONDITION.ON_SKILL6
											|| nextConditionType == BattleDefine.CONDITION.ON_SKILL7
											|| nextConditionType == BattleDefine.CONDITION.ON_SKILL8)
										{
											currentAi.SetTempWeight(ai, ref validCount);
										}
									}
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.ON_STAND:
								if(BattleDefine.CHARA_MODE_Extension.IsWait(Mode))
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.READY_TO_ATTACK_NONE_GIMMICK:
								if (CheckNoneGimmick())
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.ON_COMMON_MOTION:
								if(IsCommon)
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.NO_MOVE_DATA:
								if(BattleMoveData == null)
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.HAVE_MOVE_DATA:
								if (BattleMoveData != null)
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.ON_DEAD_TARGET:
								if (isDeadTarget)
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.ENTER_BULLET_IN_SHAPE:
								{
									for (int bulletIndex = 0; bulletIndex < SQ_BattleCtrl.Instance.Bullets.Count; bulletIndex++)
									{
										BattleBullet bullet = SQ_BattleCtrl.Instance.Bullets[bulletIndex];
										// Only bullets that can hit the enemy region and carry
										// positive power are considered.
										bool isDamageBullet = ((bullet.TargetRegion & BattleDefine.REGION.ENEMY) == BattleDefine.REGION.ENEMY);
										if(!isDamageBullet)
										{
											continue;
										}

										if (bullet.AttackCollider == null || bullet.AttackCollider.AttackData == null || bullet.AttackCollider.AttackData.Power <= 0)
										{
											continue;
										}

										int offsetSign;
										Vector3 centerPos = BattleUtili.GetShapeTargetPos(this, currentAi.ShapeTarget, TargetCharacter, out offsetSign);
										Vector3 posBullet = bullet.transform.position;
										BattleCollisionUtil.CheckInRangeResult result = BattleCollisionUtil.CheckInRangeWithPoint(this, posBullet, bullet.DamageBodySize, bullet.DamageBodyHeight,
											currentAi.Shape,
											centerPos, centerPos, offsetSign);

										if (result.IsHit)
										{
											currentAi.SetTempWeight(ai, ref validCount);
											break;
										}
									}
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.ENEMY_IN_MAP:
								// MoveArea is a Rect whose y axis is world z, so x and z are
								// tested against its x and y bounds, with the edges counted as
								// inside.
								Rect mapRect = SQ_BattleCtrl.Instance.Map.MoveArea;
								Vector3 pos = this.transform.position;
								if (pos.x >= mapRect.xMin && pos.x <= mapRect.xMax && pos.z >= mapRect.yMin && pos.z <= mapRect.yMax)
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.ENEMY_OUT_MAP:
								Rect mapRect2 = SQ_BattleCtrl.Instance.Map.MoveArea;
								Vector3 pos2 = this.transform.position;
								if (pos2.x < mapRect2.xMin|| pos2.x > mapRect2.xMax || pos2.z < mapRect2.yMin || pos2.z > mapRect2.yMax)
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.TIME_END_WITHOUT_HITSTOP:
								if (m_AiTimeWithoutHitStop > m_AiEndTime)
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.WAVE_COND_OK:
								if(SQ_BattleCtrl.Instance.Map.CurrentMapParam != null)
								{
									for (int wave_i = 0; wave_i < SQ_BattleCtrl.Instance.Map.CurrentMapParam.WaveParams.Length; wave_i++)
									{
										BattleWave wave = SQ_BattleCtrl.Instance.Map.CurrentMapParam.WaveParams[wave_i];
										if (wave.IsEvent && !wave.IsActive && wave.IsReady)
										{
											currentAi.SetTempWeight(ai, ref validCount);
											break;
										}
									}
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.PUT_ATTACK_TIME_0:
							case BattleDefine.ENEMY_AI_CONDITION.PUT_ATTACK_TIME_1:
							case BattleDefine.ENEMY_AI_CONDITION.PUT_ATTACK_TIME_2:
							case BattleDefine.ENEMY_AI_CONDITION.PUT_ATTACK_TIME_3:
							case BattleDefine.ENEMY_AI_CONDITION.PUT_ATTACK_TIME_4:
							case BattleDefine.ENEMY_AI_CONDITION.PUT_ATTACK_TIME_5:
							case BattleDefine.ENEMY_AI_CONDITION.PUT_ATTACK_TIME_6:
							case BattleDefine.ENEMY_AI_CONDITION.PUT_ATTACK_TIME_7:
							case BattleDefine.ENEMY_AI_CONDITION.PUT_ATTACK_TIME_8:
							case BattleDefine.ENEMY_AI_CONDITION.PUT_ATTACK_TIME_9:
							case BattleDefine.ENEMY_AI_CONDITION.PUT_ATTACK_TIME_10:
								if (CheckConditionInArea(currentAi))
								{
									// The chance comes from the enum value: 113 gives 0.3. The
									// roll is only made on putAttack frames and only with the
									// target inside the shape.
									float ratio = ((int)ai.Conditiion - 110) / 10.0f;
									if (putAttack && Random.Range(0.0f, 1.0f) <= ratio)
									{
										currentAi.SetTempWeight(ai, ref validCount);
									}
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.ANY_HEALABLE_ENEMY_HP_LESS_00:
							case BattleDefine.ENEMY_AI_CONDITION.ANY_HEALABLE_ENEMY_HP_LESS_10:
							case BattleDefine.ENEMY_AI_CONDITION.ANY_HEALABLE_ENEMY_HP_LESS_20:
							case BattleDefine.ENEMY_AI_CONDITION.ANY_HEALABLE_ENEMY_HP_LESS_30:
							case BattleDefine.ENEMY_AI_CONDITION.ANY_HEALABLE_ENEMY_HP_LESS_40:
							case BattleDefine.ENEMY_AI_CONDITION.ANY_HEALABLE_ENEMY_HP_LESS_50:
							case BattleDefine.ENEMY_AI_CONDITION.ANY_HEALABLE_ENEMY_HP_LESS_60:
							case BattleDefine.ENEMY_AI_CONDITION.ANY_HEALABLE_ENEMY_HP_LESS_70:
							case BattleDefine.ENEMY_AI_CONDITION.ANY_HEALABLE_ENEMY_HP_LESS_80:
							case BattleDefine.ENEMY_AI_CONDITION.ANY_HEALABLE_ENEMY_HP_LESS_90:
								// The HP threshold comes from the enum value: 135 gives 0.5, which
								// requires another healable living enemy at or below half HP.
								float checkHpRate = ((int)ai.Conditiion - 130) * 0.1f;
								if (FindHealableEnemy(checkHpRate) != null)
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.EVENT_ENEMY_NUM_LESS_THAN_0:
							case BattleDefine.ENEMY_AI_CONDITION.EVENT_ENEMY_NUM_LESS_THAN_1:
							case BattleDefine.ENEMY_AI_CONDITION.EVENT_ENEMY_NUM_LESS_THAN_2:
							case BattleDefine.ENEMY_AI_CONDITION.EVENT_ENEMY_NUM_LESS_THAN_3:
							case BattleDefine.ENEMY_AI_CONDITION.EVENT_ENEMY_NUM_LESS_THAN_4:
							case BattleDefine.ENEMY_AI_CONDITION.EVENT_ENEMY_NUM_LESS_THAN_5:
							case BattleDefine.ENEMY_AI_CONDITION.EVENT_ENEMY_NUM_LESS_THAN_6:
							case BattleDefine.ENEMY_AI_CONDITION.EVENT_ENEMY_NUM_LESS_THAN_7:
							case BattleDefine.ENEMY_AI_CONDITION.EVENT_ENEMY_NUM_LESS_THAN_8:
							case BattleDefine.ENEMY_AI_CONDITION.EVENT_ENEMY_NUM_LESS_THAN_9:
								// The count comes from the enum value: 143 holds while the map has
								// 3 or fewer event enemies.
								int checkEventEnemyNum = (int)ai.Conditiion - 140;
								if (SQ_BattleCtrl.Instance.Map.EventEnemyNum <= checkEventEnemyNum)
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.AYAMIKOSHI_NOT_EXIST_MAP_LEFT:
								// Each third is a fraction of MoveArea's width measured from xMin.
								// The condition holds when this enemy is not inside that third.
								if (!CheckInMap(0.0f, 0.334f))
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.AYAMIKOSHI_NOT_EXIST_MAP_CENTER:
								if (!CheckInMap(0.333f, 0.667f))
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
								break;
							case BattleDefine.ENEMY_AI_CONDITION.AYAMIKOSHI_NOT_EXIST_MAP_RIGHT:
								if (!CheckInMap(0.666f, 1.0f))
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
								break;
						case BattleDefine.ENEMY_AI_CONDITION.HIZUMI_METEOR_LV1:
							// Holds on map level 0 at 60 percent HP or less. The LV2 variant needs
							// level 1 and 30 percent.
							if (SQ_BattleCtrl.Instance.Map.Level == 0
							&& CheckLessThanHP(60))
							{
								currentAi.SetTempWeight(ai, ref validCount);
							}
							break;
						case BattleDefine.ENEMY_AI_CONDITION.HIZUMI_METEOR_LV2:
							if (SQ_BattleCtrl.Instance.Map.Level == 1
							&& CheckLessThanHP(30))
							{
								currentAi.SetTempWeight(ai, ref validCount);
							}
							break;
						case BattleDefine.ENEMY_AI_CONDITION.YUMIGARASU_STAY_AIR_0SEC:
							// m_StayTime is never negative, so the 0SEC variants hold whenever the
							// enemy is in a common motion in that state.
							if(IsCommon && m_IsStayAir && m_StayTime >= 0) //0秒以上空中で停滞
							{
								currentAi.SetTempWeight(ai, ref validCount);
							}
							break;
						case BattleDefine.ENEMY_AI_CONDITION.YUMIGARASU_STAY_GROUND_0SEC:						
							if(IsCommon && ! m_IsStayAir && m_StayTime >= 0) //0秒以上地表で停滞
							{
								currentAi.SetTempWeight(ai, ref validCount);
							}
							break;
						case BattleDefine.ENEMY_AI_CONDITION.YUMIGARASU_STAY_AIR_30SEC: //30秒以上空中で停滞
							if(IsCommon && m_IsStayAir && m_StayTime >= 30.0f)
							{
								currentAi.SetTempWeight(ai, ref validCount);
							}
							break;
						case BattleDefine.ENEMY_AI_CONDITION.YUMIGARASU_STAY_GROUND_15SEC:
							if(IsCommon && ! m_IsStayAir && m_StayTime >= 15.0f) //15秒以上地表で停滞
							{
								currentAi.SetTempWeight(ai, ref validCount);
							}
							break;
						case BattleDefine.ENEMY_AI_CONDITION.SUIMEIGYOSHA_ALIVE_FAKE_CLONE:
							if(m_FormationCtrl != null && m_FormationCtrl.IsAliveAnyMember(this))
							{
								currentAi.SetTempWeight(ai, ref validCount);
							}
							break;
						case BattleDefine.ENEMY_AI_CONDITION.SUIMEIGYOSHA_NOTALIVE_FAKE_CLONE:
							if(m_FormationCtrl == null || ! m_FormationCtrl.IsAliveAnyMember(this))
							{
								currentAi.SetTempWeight(ai, ref validCount);
							}
							break;
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_00:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_10:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_20:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_30:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_40:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_50:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_60:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_70:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_80:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_90:
								// The percentage comes from the enum value: 305 gives 50, which
								// holds at HpRate 0.5 or less.
								int checkRate = ((int)ai.Conditiion - 300) * 10;
								if (CheckLessThanHP(checkRate))
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
						break;
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_00_FORM1:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_10_FORM1:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_20_FORM1:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_30_FORM1:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_40_FORM1:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_50_FORM1:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_60_FORM1:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_70_FORM1:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_80_FORM1:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_90_FORM1:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_00_FORM2:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_10_FORM2:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_20_FORM2:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_30_FORM2:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_40_FORM2:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_50_FORM2:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_60_FORM2:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_70_FORM2:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_80_FORM2:
						case BattleDefine.ENEMY_AI_CONDITION.HP_LESS_THAN_90_FORM2:
								// Both values come from the enum: 323 gives 30 percent in form 2,
								// and 315 gives 50 percent in form 1.
								int checkRateWithForm = ((int)ai.Conditiion - 310) % 10 * 10;
								int checkForm = ((int)ai.Conditiion - 310) / 10 + 1;
								if (CheckLessThanHP(checkRateWithForm) && Form == checkForm)
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
							break;
						case BattleDefine.ENEMY_AI_CONDITION.TIME_ELAPSED_00_SEC:
						case BattleDefine.ENEMY_AI_CONDITION.TIME_ELAPSED_10_SEC:
						case BattleDefine.ENEMY_AI_CONDITION.TIME_ELAPSED_20_SEC:
						case BattleDefine.ENEMY_AI_CONDITION.TIME_ELAPSED_30_SEC:
						case BattleDefine.ENEMY_AI_CONDITION.TIME_ELAPSED_40_SEC:
						case BattleDefine.ENEMY_AI_CONDITION.TIME_ELAPSED_50_SEC:
						case BattleDefine.ENEMY_AI_CONDITION.TIME_ELAPSED_60_SEC:
						case BattleDefine.ENEMY_AI_CONDITION.TIME_ELAPSED_70_SEC:
						case BattleDefine.ENEMY_AI_CONDITION.TIME_ELAPSED_80_SEC:
						case BattleDefine.ENEMY_AI_CONDITION.TIME_ELAPSED_90_SEC:
								// The threshold comes from the enum value in seconds of map game
								// time: 403 holds from 30 seconds on.
								int checkElapsedTime = ((int)ai.Conditiion - 400) * 10;
								if (CheckElapsedTime(checkElapsedTime))
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
							break;
						case BattleDefine.ENEMY_AI_CONDITION.FORM_GREATER_00:
						case BattleDefine.ENEMY_AI_CONDITION.FORM_GREATER_01:
						case BattleDefine.ENEMY_AI_CONDITION.FORM_GREATER_02:
						case BattleDefine.ENEMY_AI_CONDITION.FORM_GREATER_03:
						case BattleDefine.ENEMY_AI_CONDITION.FORM_GREATER_04:
						case BattleDefine.ENEMY_AI_CONDITION.FORM_GREATER_05:
						case BattleDefine.ENEMY_AI_CONDITION.FORM_GREATER_06:
						case BattleDefine.ENEMY_AI_CONDITION.FORM_GREATER_07:
						case BattleDefine.ENEMY_AI_CONDITION.FORM_GREATER_08:
						case BattleDefine.ENEMY_AI_CONDITION.FORM_GREATER_09:
								// The threshold comes from the enum value: 502 holds while Form is
								// 2 or more.
								int checkFormat = (int)ai.Conditiion - 500;
								if(Form >= checkFormat)
								{
									currentAi.SetTempWeight(ai, ref validCount);
								}
						break;
						}
						// Compares validCount now with its value when this entry started, to
						// detect whether this entry added any weight.
						if (currentAi.CondCheckType == BattleDefine.COND_CHECK_TYPE.FIRST_HIT_RECORD)
						{
							if(existValidCondHpRate < validCount)
							{
								bExistVaildConMaxHpRate = true;
								existValidCondHpRate = validCount;
							}
						}
					}

					currentAi = m_BattleEnemyAi.GetNext(currentAi);
				}

				//条件からAIを決定する
				if (validCount > 0)
				{
					// The pick finds the condition whose range [TempRandWeight - Weight,
					// TempRandWeight) contains the roll. With validCount 8 and ranges [0,3) and
					// [3,8), a roll of 5 selects the second.
					int randomValue = Random.Range(0, validCount);

					currentAi = m_BattleEnemyAiData;
					BattleDefine.ENEMY_AI curAi = m_Ai;
					bool isEnd = false;
					while (currentAi != null && !isEnd)
					{
						for (int i = 0; i < currentAi.ConditiionAis.Length; i++)
						{
							BattleEnemyAiData.ConditionAi ai = currentAi.ConditiionAis[i];

							if (ai.TempRandWeight - ai.Weight <= randomValue && randomValue < ai.TempRandWeight)
							{
								if (TargetCharacter != null)
								{
									bool isValidAi = false;
									BattleEnemyAiData nextAiData = m_BattleEnemyAi.Get(ai.Ai);
									// When the next AI data is missing or has TurnFlag, the enemy
									// turns toward a target behind it. It also turns when the
									// stick opposes the target during an ANY_TIME_MOVE move.
									if(nextAiData != null && ! nextAiData.TurnFlag)
									{
										isValidAi = true;
									}
									if(!isValidAi)
									{
										Vector3 diff = TargetCharacter.transform.localPosition - transform.localPosition;
										if(this.MoveSign * diff.x < 0 || (Input.StickInput.x * diff.x < 0 && BattleMoveData != null && BattleMoveData.Return == BattleDefine.RETURN_TYPE.ANY_TIME_MOVE))
										{
											Input.StickInput = new Vector2(diff.x, diff.z).normalized;
										}
									}
								}

								ChangeAI(ai.Ai);

								// curAi was captured before ChangeAI, so leaving an attack or
								// skill WAIT state notifies OnAttackEnd listeners after the
								// switch.
								if (curAi == BattleDefine.ENEMY_AI.ATTACK_WAIT
									|| curAi == BattleDefine.ENEMY_AI.SKILL_WAIT
									|| curAi == BattleDefine.ENEMY_AI.SKILL2_WAIT
									|| curAi == BattleDefine.ENEMY_AI.SKILL3_WAIT
									|| curAi == BattleDefine.ENEMY_AI.SKILL4_WAIT
									|| curAi == BattleDefine.ENEMY_AI.SKILL5_WAIT
									|| curAi == BattleDefine.ENEMY_AI.SKILL6_WAIT
									|| curAi == BattleDefine.ENEMY_AI.SKILL7_WAIT
									|| curAi == BattleDefine.ENEMY_AI.SKILL8_WAIT)
								{
									if (OnAttackEnd != null)
									{
										OnAttackEnd(this);
									}
								}
								// isEnd stops the chain walk once a condition has been chosen, so
								// at most one AI change happens per frame.
								isEnd = true;
								break;
							}
						}

						currentAi = m_BattleEnemyAi.GetNext(currentAi);
					}
				}
			}

			// Switching between air and ground resets the stay timer. Staying in the same state
			// accumulates it.
			if (IsAir)
			{
				if(!m_IsStayAir)
				{
					m_IsStayAir = true;
					m_StayTime = 0f;
				}
				else
				{
					m_StayTime += GameDeltaTime;
				}
			}
			else
			{
				if(m_IsStayAir)
				{
					m_IsStayAir = false;
					m_StayTime = 0f;
				}
				else
				{
					m_StayTime += GameDeltaTime;
				}
			}
		}

		// The base update runs after the dummy input has been filled, including when the AI is
		// disabled.
		base.Update();
	}

	/// <summary>
	/// モード変更処理
	/// </summary>
	/// <param name="mode">モード</param>
	public override void ModeChange(BattleDefine.CHARA_MODE mode)
	{
		// ボスのダウン開始モーションであれば無敵時間を更新
		if (IsDownMotion && IsBossEnemy)
		{
			// 少しのあいだ無敵
			DamageReversalSATime = 0.5f;
		}

		if(SQ_BattleCtrl.Instance.IsCoop)
		{
			// In coop, entering DOWN or DEAD_BOUND while airborne snaps the enemy to height 0,
			// passing the drop as the movement delta.
			if(mode == BattleDefine.CHARA_MODE.DOWN || mode == BattleDefine.CHARA_MODE.DEAD_BOUND)
			{
				// 空中にいるなら地面まで下げる
				if(transform.position.y > 0f)
				{
					SetPos(new Vector3(transform.position.x, 0.0f, transform.position.z), new Vector3(0f, -transform.position.y, 0f));
				}
			}
		}

		base.ModeChange(mode);
	}

	protected override bool SetAnim(SkeletonAnimation anim, string name, BattleEventObjectColor eventObj)
	{
		// Only the main skeleton is renamed. Other animations pass through unchanged.
		if (anim != null && anim == m_Anim)
		{
			// フォーム差し替え
			if (m_FormPrefix != null && m_FormPrefix.Length > 0)
			{
				// The form's variant is used only when the skeleton has it. With Form 2, prefix
				// "b" and name "attack", "b_attack" is played if it exists, and "attack"
				// otherwise.
				string prefixMotionName = m_FormPrefix[Form - 1] + "_" + name;
				if (anim.state.Data.skeletonData.FindAnimation(prefixMotionName) != null)
				{
					name = prefixMotionName;
				}
			}

			if (m_CurrentTerritoryId >= 0 && GroupAi != null)
			{
				if (IsBossAppearAndAppeal)
				{
					// ボスは環境差分モーションを再生しない
				}
				else if (StringExtension.IsNullOrNullStringOrEmpty(name) || name == "continue")
				{
					// ループアニメーションは差し替えない
				}
				else
				{
					// The territory suffix is appended after the form prefix without checking the
					// skeleton. "attack" becomes "attack_" followed by the territory's suffix.
					string motionSuffix = GroupAi.TerritoryCtrl.GetTerritoryAnimeSuffix(m_CurrentTerritoryId);
					name += string.Format("_{0}", motionSuffix);
				}
			}
		}

		return base.SetAnim(anim, name, eventObj);
	}

	/// <summary>
	/// 設定してあるAIの中から確率で次モードを選ぶ
	/// アイテム取得モードで使われる
	/// </summary>
	/// <returns></returns>
	public BattleDefine.ENEMY_AI SelectWaitMoveAi()
	{
		// Draws among MOVE_OK conditions with positive weight by cumulative weight. Weights 2 and
		// 3 give bounds 2 and 5, so rolls 0 and 1 pick the first and 2 to 4 pick the second. With
		// no such conditions the list is empty and NON is returned.
		if (m_BattleEnemyAiData != null)
		{
			m_SelectProbabilityList.Clear();
			int sum = 0;
			for (int i = 0; i < m_BattleEnemyAiData.ConditiionAis.Length; i++)
			{
				BattleEnemyAiData.ConditionAi ai = m_BattleEnemyAiData.ConditiionAis[i];
				if (ai.Weight > 0 && ai.Conditiion == BattleDefine.ENEMY_AI_CONDITION.MOVE_OK)
				{
					sum += ai.Weight;
					m_SelectProbabilityList.Add(new SelectProbability()
					{
						NextWeight = sum,
						Value = (int)ai.Ai
					});
				}
			}
			int randomValue = Random.Range(0, sum);
			for (int i = 0; i < m_SelectProbabilityList.Count; i++)
			{
				if (randomValue < m_SelectProbabilityList[i].NextWeight)
				{
					return (BattleDefine.ENEMY_AI)(m_SelectProbabilityList[i].Value);
				}
			}
		}

		return BattleDefine.ENEMY_AI.NON;
	}

	protected override void StartMoveData(BattleMoveData newMoveData, bool hasPrevMoveTime)
	{
		// Territory warps set the move target before the base move starts. A new territory is
		// requested, or the current one is reused. The returned index is discarded because
		// EndMoveData records the final territory.
		if (newMoveData != null && GroupAi != null)
		{
			if (newMoveData.MoveType == BattleDefine.BattleMoveType.ENEMY_WARP_POS)
			{
				int tempIndex;
				m_MoveTargetPos = GroupAi.TerritoryCtrl.RequestNewTerritory(UnitId, m_CurrentTerritoryId, out tempIndex);
			}
			else if (newMoveData.MoveType == BattleDefine.BattleMoveType.ENEMY_WARP_CURRENT_POS)
			{
				m_MoveTargetPos = GroupAi.TerritoryCtrl.GetTerritoryPos(m_CurrentTerritoryId);
			}
		}

		base.StartMoveData(newMoveData, hasPrevMoveTime);
	}

	protected override bool EndMoveData(BattleMoveData oldMoveData, bool isTimeOut)
	{
		// ここに到達した段階で縄張りの再調整
		if (oldMoveData != null && oldMoveData.MoveType == BattleDefine.BattleMoveType.ENEMY_WARP_POS && GroupAi != null)
		{
			m_CurrentTerritoryId = GroupAi.TerritoryCtrl.OnFinishedMoveToTerritory(this.UnitId);
		}
		
		return base.EndMoveData(oldMoveData, isTimeOut);
	}

	protected override void OnDead()
	{
		// ドロップアイテムの表示
		if (m_EnemyParam != null && m_EnemyParam.ResultDropRarity != null && !m_EnemyParam.m_AppearedFlg)
		{
			float xsp = 0f;
			float showSp = 0.2f;
			foreach (var drop in m_EnemyParam.ResultDropRarity)
			{
				// アイテムを出現させる
				BattleEffectItemDrop ebd = SQ_BattleCtrl.Instance.EffectManager.GetInstance("Drop") as BattleEffectItemDrop;
				ebd.transform.SetParent(SQ_BattleCtrl.Instance.EffectParent, false);
				ebd.Init(drop, this.transform.position, xsp, null);

				xsp += showSp;
			}

			m_EnemyParam.m_AppearedFlg = true;

		}

		base.OnDead();
	}

	private void OnDeadEnd(BattleCharacterBase enemy)
	{
		// The territory is returned to the group and the id reset, so SetAnim and OnStartMap see
		// none.
		if (m_CurrentTerritoryId >= 0 && GroupAi != null)
		{
			GroupAi.TerritoryCtrl.RemoveTerritory(m_CurrentTerritoryId);
			m_CurrentTerritoryId = -1;
		}

		m_EnemyImageParam = null;
		m_FormationCtrl = null;

		if (m_OnDeadEndEvent != null)
		{
			m_OnDeadEndEvent(enemy);
		}
	}

	protected override void UpdateDamageTime(float time)
	{
		// The damage time is sampled before and after the base update to catch the frame it runs
		// out. For example, going from 0.1 to -0.05 gives bosses 0.5 seconds of protection.
		float preDamageTime = DamageTotalTime;
		base.UpdateDamageTime(time);

		if(preDamageTime > 0.0f && DamageTotalTime <= 0.0f)	//ダメージ時間が終わった時
		{
			if (IsBossEnemy)
			{
				// 少しのあいだ無敵
				DamageReversalSATime = 0.5f;
			}
		}
	}
#endregion BattleCharacterBase event

#region condition event
	public bool CheckWaitAttackSignal()
	{
		// Walks the whole chain. An ATTACK_OK condition anywhere counts at once, while the ready
		// variants need a target and their area, last-enemy or no-gimmick checks. Cool times are
		// not consulted.
		if (m_BattleEnemyAiData != null)
		{
			BattleEnemyAiData currentAi = m_BattleEnemyAiData;
			while (currentAi != null)
			{
				for (int i = 0; i < currentAi.ConditiionAis.Length; i++)
				{
					BattleEnemyAiData.ConditionAi ai = currentAi.ConditiionAis[i];
					if (ai.Conditiion == BattleDefine.ENEMY_AI_CONDITION.ATTACK_OK)
					{
						return true;
					}
					else if (ai.Conditiion == BattleDefine.ENEMY_AI_CONDITION.READY_ATTACK_OK && TargetCharacter != null)
					{
						bool currentInArea = CheckConditionInArea(currentAi);
						BattleEnemyAiData attackAi = m_BattleEnemyAi.Get(ai.Ai);
						bool attackInArea = CheckConditionInArea(attackAi);
						if (currentInArea && attackInArea)
						{
							return true;
						}
					}
					else if (ai.Conditiion == BattleDefine.ENEMY_AI_CONDITION.READY_TO_ATTACK_IN_RANGE_OK && TargetCharacter != null)
					{
						if (CheckConditionInArea(currentAi))
						{
							return true;
						}
					}
					else if (ai.Conditiion == BattleDefine.ENEMY_AI_CONDITION.READY_TO_ATTACK_LAST_ENEMY && TargetCharacter != null)
					{
						if (CheckLastEnemy())
						{
							return true;
						}
					}
					else if (ai.Conditiion == BattleDefine.ENEMY_AI_CONDITION.READY_TO_ATTACK_NONE_GIMMICK && TargetCharacter != null)
					{
						if (CheckNoneGimmick())
						{
							return true;
						}
					}
				}

				currentAi = m_BattleEnemyAi.GetNext(currentAi);
			}
		}

		return false;
	}
#endregion condition event

#region ai
	/// <summary>
	/// AI切替
	/// </summary>
	/// <param name="ai">切替対象</param>
	public void ChangeAI(BattleDefine.ENEMY_AI ai)
	{
		// Moving to WAIT_START or WALK ends any attack as far as listeners are concerned, before
		// the new AI is applied.
		if (ai == BattleDefine.ENEMY_AI.WAIT_START || ai == BattleDefine.ENEMY_AI.WALK)
		{
			if (OnAttackEnd != null)
			{
				OnAttackEnd(this);
			}
		}

		// AIに移行する時ターゲットを変えるかどうか
		if (m_BattleEnemyAiData != null)
		{
			for (int i = 0; i < m_BattleEnemyAiData.ConditiionTargets.Length; i++)
			{
				BattleEnemyAiData.ConditionTarget target = m_BattleEnemyAiData.ConditiionTargets[i];
				if ((target.TargetCond & BattleDefine.ENEMY_AI_TARGET_CONDITION.ON_END_AI) == BattleDefine.ENEMY_AI_TARGET_CONDITION.ON_END_AI)
				{
					ChangeTarget(target.TargetSelectType, target.Region);
					break;
				}
			}
		}



		// AIを切り替えて
		m_Ai = ai;
		m_DebugAi = (int)ai;
		m_AiTime = 0f;
		m_AiTimeWithoutHitStop = 0.0f;

		// AI別の制御情報を切り替え
		BattleEnemyAiData nextData = m_BattleEnemyAi.Get(m_Ai);
		// When the table has no data for the new AI, m_Ai changes but the previous entry's data
		// stays in use.
		if (nextData != null)
		{
			m_BattleEnemyAiData = nextData;
		}
		m_AiEndTime = m_BattleEnemyAiData.MoveEndTime;

		m_IsEscapeFromCorner = false;
		// クールタイムがある場合はクールタイム開始
		if (m_BattleEnemyAiData != null)
		{
			// A positive cool time or the -1 marker blocks this AI from being drawn again. A coop
			// boss core is told as well.
			if(m_BattleEnemyAiData.CoolTime > 0 || m_BattleEnemyAiData.CoolTime == -1f)
			{
				SetAiCoolTime(ai, m_BattleEnemyAiData.CoolTime);

				if(m_CoopBossCore != null)
				{
					m_CoopBossCore.OnAiCoolTime(ai, m_BattleEnemyAiData.CoolTime);
				}
			}
		}

		// The move target is rebuilt from the new data and the target chosen by the ON_END_AI
		// rules, before the START rules run.
		if (m_BattleEnemyAiData != null)
		{
			m_IsMoveEnd = false;
			ResetTargetPos();
		}

		// On a client that does not run the AI, RANDOM_ATTACK_START chooses an attack entry at
		// once through ChangeAIRandomAttack, which calls back into ChangeAI.
		if(ai == BattleDefine.ENEMY_AI.RANDOM_ATTACK_START)
		{
			if(IsAiEnable == false)
			{
				ChangeAIRandomAttack();
			}
		}

		// AI状態に移行してから追加でターゲットの調整するか
		for (int i = 0; i < m_BattleEnemyAiData.ConditiionTargets.Length; i++)
		{
			BattleEnemyAiData.ConditionTarget target = m_BattleEnemyAiData.ConditiionTargets[i];
			if ((target.TargetCond & BattleDefine.ENEMY_AI_TARGET_CONDITION.START) == BattleDefine.ENEMY_AI_TARGET_CONDITION.START)
			{
				ChangeTarget(target.TargetSelectType, target.Region);
				break;
			}
		}
	}

	/// <summary>
	/// Condition kinds that count as attack-ready when drawing a random attack AI.
	/// </summary>
	private static readonly List<BattleDefine.ENEMY_AI_CONDITION> RandomAttackCondition = new List<BattleDefine.ENEMY_AI_CONDITION>()
	{
		BattleDefine.ENEMY_AI_CONDITION.ATTACK_OK,
		BattleDefine.ENEMY_AI_CONDITION.READY_ATTACK_OK,
		BattleDefine.ENEMY_AI_CONDITION.READY_TO_ATTACK_IN_RANGE_OK,
		BattleDefine.ENEMY_AI_CONDITION.READY_TO_ATTACK_LAST_ENEMY,
		BattleDefine.ENEMY_AI_CONDITION.READY_TO_ATTACK_NONE_GIMMICK,
	};

	public bool ChangeAIRandomAttack()
	{
		// Returns true even when no AI is found and the state is unchanged.
		BattleDefine.ENEMY_AI ai = m_BattleEnemyAiData.GetRandomAi(RandomAttackCondition);
		if(ai != BattleDefine.ENEMY_AI.NON)
		{
			ChangeAI(ai);
		}

		return true;
	}

	/// <summary>
	/// AI別のクールタイム秒数を設定する
	/// </summary>
	public void SetAiCoolTime(BattleDefine.ENEMY_AI ai, float coolTime)
	{
		// Overwrites any earlier value, including the -1 marker.
		m_AICoolTime[(int)ai] = coolTime;
	}

	#endregion ai

#region utili
	/// <summary>
	/// 攻撃の距離を取得する
	/// </summary>
	/// <returns></returns>
	public float GetAttackRange()
	{
		// ターゲットがいない場合は最大の距離を返す
		if (TargetCharacter == null)
		{
			// Without a target the range is reported as 999, a large sentinel distance.
			return 999f;
		}

		// Distance from this enemy to the nearest point of the RUN_TO_ATTACK shape placed on the
		// target, whatever the current AI is.
		BattleShape shape = this.m_BattleEnemyAiAttackData.Shape;
		Vector3 nearPos = BattleCollisionUtil.GetNearPos(transform.position, shape,
							BattleUtili.GetShapeTargetPos(this, m_BattleEnemyAiAttackData.ShapeTarget, TargetCharacter));
		Vector3 vec = nearPos - this.transform.localPosition;
		return vec.magnitude;
	}

	private bool CheckConditionInArea(BattleEnemyAiData checkData)
	{
		BattleShape shape = checkData.Shape;
		int offsetSign;
		// The target point is inside when it falls in the shape under any of the signs from
		// GetShapeSign, which lets mirrored shapes count.
		Vector3 centerPos = BattleUtili.GetShapeTargetPos(this, checkData.ShapeTarget, TargetCharacter, out offsetSign);
		Vector3 targetPos = BattleUtili.GetShapeTargetToTargetPos(this, checkData.ShapeCheckTarget, TargetCharacter);
		int[] moveSigns = BattleUtili.GetShapeSign(this, checkData.ShapeSign, checkData.IsWallReverse, shape, offsetSign, centerPos, targetPos);
		for (int j = 0; j < moveSigns.Length; j++)
		{
			BattleCollisionUtil.CheckInRangeResult result = BattleCollisionUtil.CheckInRangeWithPoint(this, targetPos, 0f, 0f,
				shape, centerPos, centerPos, moveSigns[j]);

			if (result.IsHit)
			{
				return true;
			}
		}

		return false;
	}

	private bool CheckInMap(float startXRate, float endXRate)
	{
		// Fractions are taken of MoveArea's width from xMin. With xMin -10 and xMax 20, the range
		// 0.333 to 0.667 covers x from about -0.01 to 10.01, with the ends inclusive.
		float rectWidth = SQ_BattleCtrl.Instance.Map.MoveArea.xMax - SQ_BattleCtrl.Instance.Map.MoveArea.xMin;
		float startPosX = rectWidth * startXRate;
		float endPosX = rectWidth * endXRate;

		if (SQ_BattleCtrl.Instance.Map.MoveArea.xMin + startPosX <= this.transform.localPosition.x &&
			this.transform.localPosition.x <= SQ_BattleCtrl.Instance.Map.MoveArea.xMin + endPosX)
		{
			return true;
		}

		return false;
	}

	private bool CheckLastEnemy()
	{
		// True when no other enemy is alive, including when the enemy list is empty.
		for (int i = 0; i < SQ_BattleCtrl.Instance.Enemies.Count; i++)
		{
			BattleEnemy be = SQ_BattleCtrl.Instance.Enemies[i];
			if (!be.IsDead && be != this)
			{
				return false;
			}
		}

		return true;
	}

	private bool CheckNoneGimmick()
	{
		return (SQ_BattleCtrl.Instance.Map.EnemyGimmicks.Count <= 0);
	}

	/// <summary>
	/// 指定したHP割合以下であるか
	/// </summary>
	private bool CheckLessThanHP(int per)
	{
		// The percentage is converted to a rate and compared inclusively: 60 holds at HpRate 0.6
		// or less.
		float hpRate = per / 100f;

		if (HpRate <= hpRate) { return true; }
		else { return false; }
	}
	/// <summary>
	/// 経過時間が指定秒数以上か
	/// </summary>
	private bool CheckElapsedTime(int factor)
	{
		// Compares whole seconds against the map's game time, inclusively.
		if (factor <= SQ_BattleCtrl.Instance.Map.GameTime)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 回復する対象
	/// </summary>
	/// <returns></returns>
	private BattleEnemy FindHealableEnemy(float checkHpRate)
	{
		// Picks the nearest other living enemy at or below the HP rate that can be healed.
		// Distances are squared, so the 10000 start limits candidates to within 100 units.
		float minDist = 10000f;
		BattleEnemy healableEnemy = null;
		for (int i = 0; i < SQ_BattleCtrl.Instance.Enemies.Count; i++)
		{
			BattleEnemy check = SQ_BattleCtrl.Instance.Enemies[i];
			if (check == this)
			{
				continue;
			}
			if (check.IsDead)
			{
				continue;
			}

			if(check.Buff.IsBuff(BattleDefine.BUFF_ID.INVALID_HEAL))
			{
				continue;
			}

			if(checkHpRate < check.HpRate)
			{
				continue;
			}

			float dist = (this.transform.position - check.transform.position).sqrMagnitude;
			if (dist < minDist)
			{
				minDist = dist;
				healableEnemy = check;
			}
		}

		return healableEnemy;
	}

	/// <summary>
	/// ホーミング対象があるかどうか
	/// </summary>
	public override bool HasHomingTargetPos()
	{
		// Homing points exist when the image parameters list at least one x offset.
		if(m_EnemyImageParam != null && m_EnemyImageParam.m_HomingOffsetXList != null && 0 < m_EnemyImageParam.m_HomingOffsetXList.Length)
		{
			return true;
		}
		return base.HasHomingTargetPos();
	}

	/// <summary>
	/// ホーミング対象の中心座標を設定
	/// </summary>
	public override Vector3 GetHomingTargetPos(Vector3 attackerPos, int sign = 0)
	{
		// Each offset is mirrored by MoveSign, and the nearest point to the attacker wins. A
		// nonzero sign keeps only points at or beyond the attacker in that x direction. With no
		// point left, the base position is used, without the sign.
		if (m_EnemyImageParam != null && m_EnemyImageParam.m_HomingOffsetXList != null && 0 < m_EnemyImageParam.m_HomingOffsetXList.Length)
		{
			float nearSqrMagnitude = 9999f;
			int nearIndex = -1;

			//近くの援護点を探索
			for (int i = 0; i < m_EnemyImageParam.m_HomingOffsetXList.Length; i++)
			{
				Vector3 checkHomingPos = this.transform.position;
				checkHomingPos.x += m_EnemyImageParam.m_HomingOffsetXList[i] * MoveSign;
				if (0 != sign && (checkHomingPos.x - attackerPos.x) * sign < 0)
				{
					continue;
				}

				float checkSqrMag = (attackerPos - checkHomingPos).sqrMagnitude;
				if (checkSqrMag < nearSqrMagnitude)
				{
					nearSqrMagnitude = checkSqrMag;
					nearIndex = i;
				}
			}

			if (nearIndex >= 0)
			{
				Vector3 help = this.transform.position;
				help.x += m_EnemyImageParam.m_HomingOffsetXList[nearIndex] * MoveSign;

				return help;
			}
			else
			{
				return base.GetHomingTargetPos(attackerPos);
			}
		}
		return base.GetHomingTargetPos(attackerPos);
	}

	/// <summary>
    /// 攻撃の当たりを取得するか
    /// </summary>
	public override bool IsTargetable()
	{
		// Anything at height 2.5 or higher cannot be hit.
		if (this.transform.position.y >= 2.5f)
		{
			return false;
		}

		return true;
	}

	/// <summary>
    /// m_MoveTargetPosをリセットする
    /// </summary>
	private void ResetTargetPos()
	{
		// Rebuilds the move target for the new AI's move type. The type decides whether the target
		// is the current spot, a random point in a shape, a mirrored fixed offset, the nearest
		// shape point, or a fixed z direction.
		switch (m_BattleEnemyAiData.MoveType)
		{
			case BattleDefine.ENEMY_MOVE.NON:
				m_MoveTargetPos = transform.position;
				m_MoveTargetOffsetPos = Vector3.zero;
				break;
			case BattleDefine.ENEMY_MOVE.MOVE_IN_SHAPE:
			case BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_SHAPE:
			case BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_SHAPE_XZ_ONLY:
			case BattleDefine.ENEMY_MOVE.MOVE_IN_CURRENT_SHAPE:
			case BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_CURRENT_SHAPE:
			case BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_CURRENT_SHAPE_XZ_ONLY:
				{
					BattleShape shape = m_BattleEnemyAiData.Shape;
					int offsetSign;
					Vector3 centerPos = BattleUtili.GetShapeTargetPos(this, m_BattleEnemyAiData.ShapeTarget, TargetCharacter, out offsetSign);
					Vector3 targetPos = BattleUtili.GetShapeTargetToTargetPos(this, m_BattleEnemyAiData.ShapeCheckTarget, TargetCharacter);
					// Heights are flattened so the shape is sampled on the ground plane.
					centerPos.y = 0;
					targetPos.y = 0;
					int[] moveSigns = 
						BattleUtili.GetShapeSign(
							this, m_BattleEnemyAiData.ShapeSign, m_BattleEnemyAiData.IsWallReverse, shape, offsetSign, centerPos, targetPos);
					Vector3 minPos = Vector3.zero;
					Vector3 minMoveTargetOffsetPos = Vector3.zero;
					float minDistSqr = -1;
					for (int i = 0; i < moveSigns.Length; i++)
					{
						var sign = moveSigns[i];
						Vector3 pos;
						Vector3 moveTargetOffsetPos;
						bool isContinue = false;
						int loopCount = 0; // 試行回数
						// Up to three random points are tried per sign, keeping the first inside
						// the move area and clear of walls. On the third miss the sign is skipped
						// if others remain, while the last sign accepts its third point anyway.
						while (true) {
							pos = BattleCollisionUtil.GetRandomPos(centerPos, shape, sign);
							if (loopCount == 2 && i + 1 < moveSigns.Length)
							{
								moveTargetOffsetPos = Vector3.zero;
								isContinue = true;
								break;
							}
							if (loopCount == 2 || SQ_BattleCtrl.Instance.Map.IsInMoveAreaAndOutWall(pos, 0f))
							{
								moveTargetOffsetPos = pos - centerPos;
								// The offset is stored with x multiplied back by the sign. Sign -1
								// with a difference of (2, 0, 1) stores (-2, 0, 1), which
								// FindMoveTargetPosByMoveSigns later mirrors again.
								moveTargetOffsetPos.x *= sign;
								break;
							}
							loopCount++;
						}
						if (isContinue)
						{
							continue;
						}
						// Among the signs, the point nearest the check target wins.
						float distSqr = (targetPos - pos).sqrMagnitude;
						if (minDistSqr < 0f || distSqr < minDistSqr)
						{
							minPos = pos;
							minMoveTargetOffsetPos = moveTargetOffsetPos;
							minDistSqr = distSqr;
						}
					}

					m_MoveTargetPos = minPos;
					m_MoveTargetOffsetPos = minMoveTargetOffsetPos;

					// XZ-only types keep the current height and clear the offset's height.
					if (m_BattleEnemyAiData.MoveType == BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_SHAPE_XZ_ONLY
						|| m_BattleEnemyAiData.MoveType == BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_CURRENT_SHAPE_XZ_ONLY)
					{
						m_MoveTargetPos.y = transform.position.y;
						m_MoveTargetOffsetPos.y = 0;
					}
				}
				break;
			case BattleDefine.ENEMY_MOVE.MOVE_IN_CENTER_SHAPE:
			case BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_CENTER_SHAPE:
			case BattleDefine.ENEMY_MOVE.MOVE_IN_CURRENT_CENTER_SHAPE:
			case BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_CURRENT_CENTER_SHAPE:
				{
					BattleShape shape = m_BattleEnemyAiData.Shape;
					int offsetSign;
					Vector3 centerPos = BattleUtili.GetShapeTargetPos(this, m_BattleEnemyAiData.ShapeTarget, TargetCharacter, out offsetSign);
					Vector3 targetPos = BattleUtili.GetShapeTargetToTargetPos(this, m_BattleEnemyAiData.ShapeCheckTarget, TargetCharacter);
					centerPos.y = 0;
					targetPos.y = 0;
					int[] moveSigns =
						BattleUtili.GetShapeSign(
							this, m_BattleEnemyAiData.ShapeSign, m_BattleEnemyAiData.IsWallReverse, shape, offsetSign, centerPos, targetPos);
					// Centre shapes use the shape's fixed offset, mirrored by whichever sign lands
					// nearest the check point.
					m_MoveTargetOffsetPos = shape.OffsetPos;
					m_MoveTargetPos = FindMoveTargetPosByMoveSigns(centerPos, targetPos, moveSigns, m_MoveTargetOffsetPos);
				}
				break;
			case BattleDefine.ENEMY_MOVE.MOVE_TO_PLAYER:
			case BattleDefine.ENEMY_MOVE.MOVE_TO_CURRENT_PLAYER:
			case BattleDefine.ENEMY_MOVE.ROT_MOVE_TO_PLAYER:
			case BattleDefine.ENEMY_MOVE.ROT_MOVE_TO_CURRENT_PLAYER:
			case BattleDefine.ENEMY_MOVE.MOVE_IN_CENTER_W_SHAPE:
			case BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_CENTER_W_SHAPE:
			case BattleDefine.ENEMY_MOVE.MOVE_IN_CURRENT_CENTER_W_SHAPE:
			case BattleDefine.ENEMY_MOVE.ROT_MOVE_IN_CURRENT_CENTER_W_SHAPE:
				// Without a target these types keep the previous move target.
				if (TargetCharacter != null)
				{
					// ここに到達した段階で再調査
					BattleShape shape = m_BattleEnemyAiData.Shape;

					m_MoveTargetPos = BattleCollisionUtil.GetNearPos(transform.position, shape,
						BattleUtili.GetShapeTargetPos(this, m_BattleEnemyAiData.ShapeTarget, TargetCharacter));
					m_MoveTargetPos.y = 0f;
				}
				break;
			case BattleDefine.ENEMY_MOVE.MOVE_IN_SHAPE_Z_ONLY:
			case BattleDefine.ENEMY_MOVE.MOVE_IN_CURRENT_SHAPE_Z_ONLY:
				{
					// ここに到達した段階で再調査
					BattleShape shape = m_BattleEnemyAiData.Shape;
					int offsetSign;
					//TargetRegionFitterのcollisionからの座標
					Vector3 centerPos = BattleUtili.GetShapeTargetPos(this, m_BattleEnemyAiData.ShapeTarget, TargetCharacter, out offsetSign);
					//targetRegionからの座標
					Vector3 targetPosFromTargetRegion = BattleUtili.GetShapeTargetToTargetPos(this, m_BattleEnemyAiData.ShapeCheckTarget, TargetCharacter);
					centerPos.y = 0;
					targetPosFromTargetRegion.y = 0;
					int[] moveSigns = BattleUtili.GetShapeSign(this, m_BattleEnemyAiData.ShapeSign, m_BattleEnemyAiData.IsWallReverse, shape, offsetSign, centerPos, targetPosFromTargetRegion);
					Vector3 moveTargetPos = FindMoveTargetPosByMoveSigns(centerPos, targetPosFromTargetRegion, moveSigns, m_MoveTargetOffsetPos);
					// Z-only moves keep the current x, so only depth is chased.
					moveTargetPos.x = transform.position.x;
					m_MoveTargetPos = moveTargetPos;
				}
				break;
			case BattleDefine.ENEMY_MOVE.MOVE_TO_TARGET_Z:
				// 攻撃対象が上下どちらにいるかチェック
				if (TargetCharacter == null)
				{
					// With no target the fixed direction is zero and MOVE_TO_TARGET_Z leaves the
					// stick at rest.
					m_FixedMoveDir = new Vector3(0f, 0f, 0f);
				}
				else if (transform.position.z < TargetCharacter.transform.position.z)
				{
					m_FixedMoveDir = new Vector3(0f, 0f, 1f);
				}
				else
				{
					m_FixedMoveDir = new Vector3(0f, 0f, -1f);
				}

				break;
		}

		if(m_NavMesh != null)
		{
			// The nav mesh destination is kept in step with every rebuild.
			m_NavMesh.ResetDestination(m_MoveTargetPos);
		}
	}

	private Vector3 FindMoveTargetPosByMoveSigns(Vector3 centerPos, Vector3 targetPos, int[] moveSigns, Vector3 moveTargetOffsetPos)
	{
		// For each sign the offset's x is mirrored and added to the centre, and the candidate
		// nearest targetPos wins. With centre at the origin, offset (3, 0, 1), signs 1 and -1 and
		// target (-5, 0, 0), the candidates score 65 and 5, so (-3, 0, 1) is returned.
		Vector3 minPos = Vector3.zero;

		float minDistSqr = -1f;
		for (int i = 0; i < moveSigns.Length; i++)
		{
			var sign = moveSigns[i];
			Vector3 offset = moveTargetOffsetPos;
			offset.x *= sign;
			Vector3 pos = (centerPos + offset);

			float distSqr = (targetPos - pos).sqrMagnitude;
			if (minDistSqr < 0 || distSqr < minDistSqr)
			{
				minPos = pos;
				minDistSqr = distSqr;
			}
		}

		return minPos;
	}
	
	/// <summary>
    /// 画面端についているかどうか
    /// 
    /// ※タイミングが悪いと端に着かない可能性あり
    /// </summary>
	private bool IsCornered(Vector3 targetPos)
	{
		// True only within 1 unit of targetPos while also within 1 unit of both an x edge and a z
		// edge of the move area.
		if((targetPos - transform.position).sqrMagnitude < 1.0f)
		{
			Rect moveRect = SQ_BattleCtrl.Instance.Map.MoveArea;
			if (transform.position.x - 1.0f <= moveRect.xMin || transform.position.x + 1.0f >= moveRect.xMax)
			{
				if (transform.position.z - 1.0f <= moveRect.yMin || transform.position.z + 1.0f >= moveRect.yMax)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
    /// ターゲットの変更処理
    /// </summary>
	private void ChangeTarget(BattleDefine.ENEMY_AI_TARGET targetType, BattleDefine.REGION region)
	{
		// 指定なければ大元に任せる
		if(region == BattleDefine.REGION.NON)
		{
			// A rule without a region uses AiTargetRegion, which defers to the group when there is
			// one.
			region = AiTargetRegion;
		}

		// The target is cleared and the retarget timer restarted before the search. A search that
		// finds nothing leaves the enemy without a target.
		TargetCharacter = null;
		m_AiTargetTime = 0f;
		switch (targetType)
		{
			case BattleDefine.ENEMY_AI_TARGET.NON:
			default:
				TargetCharacter = null;
				break;
			case BattleDefine.ENEMY_AI_TARGET.RANDOM:
				// Each valid candidate gets a random score, and a lower score replaces the current
				// pick, so the choice is random among valid characters.
				TargetCharacter = BattleUtili.FindTarget_Old(region, (BattleCharacterBase charaBase, ref float score, BattleCharacterBase currentTarget) =>
				{
					if (!CheckTargetEnable(charaBase))
					{
						return false;
					}

					float findScore = Random.Range(0f, 10000f);
					if (findScore > score) { return false; }

					score = findScore;
					return true;
				});
				break;
			case BattleDefine.ENEMY_AI_TARGET.HIGH_RANGE:
				// A larger squared distance replaces the pick, so the farthest valid character
				// wins.
				TargetCharacter = BattleUtili.FindTarget_Old(region, (BattleCharacterBase charaBase, ref float score, BattleCharacterBase currentTarget) =>
				{
					if (!CheckTargetEnable(charaBase))
					{
						return false;
					}

					Vector3 diff = charaBase.transform.position - this.transform.position;
					float sqrMag = diff.sqrMagnitude;
					if (sqrMag < score) { return false; }

					score = sqrMag;
					return true;
				});
				break;
			case BattleDefine.ENEMY_AI_TARGET.LOW_RANGE:
				// A smaller squared distance replaces the pick. The score > 0 guard lets the first
				// candidate through while score is still 0.
				TargetCharacter = BattleUtili.FindTarget_Old(region, (BattleCharacterBase charaBase, ref float score, BattleCharacterBase currentTarget) =>
				{
					if (!CheckTargetEnable(charaBase))
					{
						return false;
					}

					Vector3 diff = charaBase.transform.position - this.transform.position;
					float sqrMag = diff.sqrMagnitude;
					if (score > 0 && sqrMag > score) { return false; }

					score = sqrMag;
					return true;
				});
				break;
			case BattleDefine.ENEMY_AI_TARGET.HIGH_HP:
				// A higher or equal HP replaces the pick. LOW_HP below mirrors this with the same
				// score > 0 guard as LOW_RANGE.
				TargetCharacter = BattleUtili.FindTarget_Old(region, (BattleCharacterBase charaBase, ref float score, BattleCharacterBase currentTarget) =>
				{
					if (!CheckTargetEnable(charaBase))
					{
						return false;
					}

					float findScore = charaBase.Hp;
					if (findScore < score) { return false; }

					score = findScore;
					return true;
				});
				break;
			case BattleDefine.ENEMY_AI_TARGET.LOW_HP:
				TargetCharacter = BattleUtili.FindTarget_Old(region, (BattleCharacterBase charaBase, ref float score, BattleCharacterBase currentTarget) =>
				{
					if (!CheckTargetEnable(charaBase))
					{
						return false;
					}

					float findScore = charaBase.Hp;
					if (score > 0 && findScore > score) { return false; }

					score = findScore;
					return true;
				});
				break;
			case BattleDefine.ENEMY_AI_TARGET.ANY_HEALABLE_ENEMY_HP_LESS_00:
			case BattleDefine.ENEMY_AI_TARGET.ANY_HEALABLE_ENEMY_HP_LESS_10:
			case BattleDefine.ENEMY_AI_TARGET.ANY_HEALABLE_ENEMY_HP_LESS_20:
			case BattleDefine.ENEMY_AI_TARGET.ANY_HEALABLE_ENEMY_HP_LESS_30:
			case BattleDefine.ENEMY_AI_TARGET.ANY_HEALABLE_ENEMY_HP_LESS_40:
			case BattleDefine.ENEMY_AI_TARGET.ANY_HEALABLE_ENEMY_HP_LESS_50:
			case BattleDefine.ENEMY_AI_TARGET.ANY_HEALABLE_ENEMY_HP_LESS_60:
			case BattleDefine.ENEMY_AI_TARGET.ANY_HEALABLE_ENEMY_HP_LESS_70:
			case BattleDefine.ENEMY_AI_TARGET.ANY_HEALABLE_ENEMY_HP_LESS_80:
			case BattleDefine.ENEMY_AI_TARGET.ANY_HEALABLE_ENEMY_HP_LESS_90:
				// Healer targeting ignores the region and uses the same enum arithmetic as the
				// condition: 135 targets the nearest healable enemy at or below half HP.
				float checkHpRate = ((int)targetType - 130) * 0.1f;
				TargetCharacter = FindHealableEnemy(checkHpRate);
				break;
		}
	}

	/// <summary>
    /// ターゲットとして選ばれるか
    /// </summary>
	private bool CheckTargetEnable(BattleCharacterBase charaBase)
	{
		// Dead characters and those with the INVALID_MELEE buff are never chosen.
		if (charaBase.IsDead)
		{
			return false;
		}

		// 指定フラグ
		if (charaBase.Buff != null && charaBase.Buff.IsBuff(BattleDefine.BUFF_ID.INVALID_MELEE))
		{
			return false;
		}

		return true;
	}
#endregion

	public override bool CheckCondition(BattleChainData chainData, int index)
	{
		if (!base.CheckCondition(chainData, index))
		{
			return false;
		}

		// While the damage no-time-scale type is active, chains are refused when the enemy is down
		// or when the next motion would be WAIT.
		if (m_NoGameTimeScaleType == NO_TIME_SCALE_TYPE.DAMAGE)
		{
			if (m_Mode == BattleDefine.CHARA_MODE.DOWN || chainData.NextMotionIds[index] == BattleDefine.CHARA_MODE.WAIT)
			{
				return false;
			}
		}
		return true;
	}

	public override BattleDamageUtili.DamageResult Damage(DamageArg arg)
	{
		// Hits from child attackers are credited to their root parent.
		m_LastDamageTarget = arg.Attacker;
		if (m_LastDamageTarget != null)
		{
			// 通常攻撃キャラなどから親を取得
			m_LastDamageTarget = m_LastDamageTarget.RootParent;
		}

		//フェイク作戦中
		if(m_FormationCtrl != null && m_FormationCtrl.IsAliveAnyMember(this) && arg.AttackData != null)
		{
			//攻撃状態以外である、もしくは物理扱いの場合は作戦中断
			if(arg.AttackData.DamageMode != BattleDefine.CHARA_MODE.NONE || ! arg.AttackData.IsNoDamage)
			{
				DestroyAllFakeClones();
			}
		}

		// Sampled before the base damage, so a killing blow is logged but later hits on a dead or
		// deadly enemy are not.
		bool preIsDead = IsDead || IsDeadly;

		BattleDamageUtili.DamageResult ret = base.Damage(arg);
		
		if(false == preIsDead && BossDamageLog != null && ret != null)
		{
			// ダメージログ追加
			long userId = 0;
			// Non-player attackers are logged under user id 0.
			if(arg.Attacker != null && arg.Attacker.RootParent as BattlePlayer != null)
			{
				BattlePlayer player = arg.Attacker.RootParent as BattlePlayer;
				userId = player.UserId;
			}
			BossDamageLog.AddDamage(userId, (int)ret.m_Damage);
		}
		return ret;
	}

	public ushort GetFakeGimmickUnitId(int memberId)
	{
		if(m_FormationCtrl == null)
		{
			// Without a formation, 9999 is returned in place of a unit id.
			return 9999;
		}

		return m_FormationCtrl.GetFormationMemberUnitId(memberId);
	}

	public void OnStartFormation(int memberId)
	{
		if(m_FormationCtrl == null)
		{
			return;
		}

		// The formation is started and this enemy registered under memberId, then the mini HP
		// display is closed.
		m_FormationCtrl.StartFormation();
		m_FormationCtrl.SetFormationMember(memberId, this);

		BattleUiMiniHp.Close();
	}

	public void OnCreateFakeClone(BattleCharacterBase chara)
	{
		if(m_FormationCtrl == null)
		{
			return;
		}

		// The member slot comes from the clone's mode: mode 8200 gives (8200 - 8000) / 100 = 2,
		// and 8350 gives 3.
		int memberId = ((int)(chara.Mode) - 8000) / 100;
		m_FormationCtrl.SetFormationMember(memberId, chara);
		chara.IsFakeClone = true;
	}

	public void ModeChangeToFakeClone(int mode, float time)
	{
		// While any formation member lives, the mode change runs through the formation's coroutine
		// with the given time. Otherwise it is applied directly to this enemy.
		if(m_FormationCtrl != null && m_FormationCtrl.IsAliveAnyMember(this))
		{
			StartCoroutine(m_FormationCtrl.CoFakeCloneControl(mode, time));
		}
		else
		{
			ModeChange((BattleDefine.CHARA_MODE)mode);
		}
	}

	public bool IsCommonFakeClones()
	{		
		// An enemy without a formation counts as in a common motion.
		return m_FormationCtrl == null || m_FormationCtrl.IsCommonAllMember(this);
	}

	private void DestroyAllFakeClones()
	{
		if(m_FormationCtrl == null)
		{
			return;
		}

		List<BattleCharacterBase> members = m_FormationCtrl.GetFormationMembers();

		// Null slots and this enemy are skipped. Every other member is sent to DEAD_FLY under the
		// damage no-time-scale type.
		for(int i = 0; i < members.Count; ++i)
		{
			if(members[i] != null && members[i] != this)
			{
				members[i].ModeChange(BattleDefine.CHARA_MODE.DEAD_FLY);
				members[i].SetNoGameTimeScale(BattleCharacterBase.NO_TIME_SCALE_TYPE.DAMAGE);
			}
		}
	}

	/// <summary>
	/// One cumulative weight bound and its AI value for SelectWaitMoveAi. A roll below NextWeight
	/// that is not caught by an earlier entry selects Value.
	/// </summary>
	class SelectProbability
	{
		public int NextWeight { get; set; }
		public int Value { get; set; }
	}
}
