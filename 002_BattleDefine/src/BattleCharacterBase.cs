/*
 * Holds the state of one battle character and the queries derived from it: current mode and mode
 * timer, links into the master data tables, status and HP, damage bookkeeping, movement, effects,
 * wall contacts and time scaling. Most boolean queries come from m_Mode, either by half-open range
 * checks against CHARA_MODE boundary values or by lists of specific modes, so the enum's ordering
 * matters. Attack, input and invalid-state queries branch on CharacterType and on whether this
 * client is the coop master client. Time queries combine the character's own scale with the global
 * controller's scale unless a no-scale rule applies. Buff lookups run throughout and are
 * null-guarded.
 */
using BattleDefine;
using System;
using System.Collections.Generic;
using UnityEngine;
using GuardProperty;
using UnityEngine.Profiling;

public partial class BattleCharacterBase : MonoBehaviour
{
	/// <summary>
	/// Current mode; nearly every Is* query below is derived from this value, and the range queries
	/// need CHARA_MODE's start/end markers to bracket their groups.
	/// </summary>
	[SerializeField]
	protected BattleDefine.CHARA_MODE m_Mode;
	/// <summary>
	/// Each event passes the character itself, so one handler can serve many characters.
	/// </summary>
	public event Action<BattleCharacterBase> OnDamageMotionEvent;
	public event Action<BattleCharacterBase> OnDeadEvent;
	public event Action<BattleCharacterBase> OnDeadEndEvent;
	public event Action<BattleCharacterBase> OnSwitchInEndEvent;
	public event Action<BattleCharacterBase> OnSwitchOutEndEvent;

	public event Action<BattleDefine.CHARA_MODE> OnMotionChanged;


	[SerializeField]
	private int m_DebugMode;
	/// <summary>
	/// Time spent in the current mode; ChainTime measures from m_ChainStartTime against this same
	/// clock.
	/// </summary>
	[SerializeField]
	protected float m_ModeTime;
	public float ModeTime { get { return m_ModeTime; } }

	/// <summary>
	/// Starts at 1 so that multiplying it into GameTimeScale leaves the global scale unchanged.
	/// </summary>
	private float m_GameTimeScaleSelf = 1;
	public float GameTimeScaleSelf { get { return m_GameTimeScaleSelf; } }

	[SerializeField]
	protected Collider m_BodyCollider;
	[SerializeField]
	private BattleAttackCollider m_AttackCollider;
	[SerializeField]
	protected GameObject m_Shadow;

	public BattleBodyCollider BodyCollider { get; protected set; }

	private float m_ChainStartTime;
	private bool m_ChainEnable;

	protected float m_ChainDataRandom;
	protected float m_MoveStartTime;

	[SerializeField]
	protected Transform m_AnimParent;
	protected BattleEventObjectColor[] m_AnimColor;
	[SerializeField]
	protected SkeletonAnimation m_Anim;
	[SerializeField]
	protected SkeletonAnimation m_EffectAnim;
	protected BattleBillboard m_AnimEventObject;
	protected BattleBillboard m_EffectAnimEventObject;
	protected ParticleSystem[] m_EffectParticles;
	protected BattleEventObjectShader m_AnimShader;
	public BattleEventObjectShader AnimShader { get { return m_AnimShader; } }

	protected BattleEventObjectRot m_AnimParentRot;
	protected BattleEventObjectShift m_AnimShift;
	protected BattleEventObjectShift m_AnimShiftInv;
	protected BattleRotData m_BattleRotData;


	protected IBattleInput m_Input;
	public IBattleInput Input { get { return m_Input; } }
	protected BattleMasterData m_BattleMaster;
	public BattleMasterData BattleMaster { get { return m_BattleMaster; } }

	/// <summary>
	/// These forward to fields of m_BattleMaster and throw NullReferenceException if it has not
	/// been assigned yet.
	/// </summary>
	protected BattleMotion m_BattleMotion { get { return m_BattleMaster.m_BattleMotion; } }
	protected BattleChain m_BattleChain { get { return m_BattleMaster.m_BattleChain; } }
	protected BattleMove m_BattleMove { get { return m_BattleMaster.m_BattleMove; } }
	protected BattleAttack m_BattleAttack { get { return m_BattleMaster.m_BattleAttack; } }
	protected BattleEffect m_BattleEffect { get { return m_BattleMaster.m_BattleEffect; } }
	protected BattleColor m_BattleColor { get { return m_BattleMaster.m_BattleColor; } }
	protected BattleRot m_BattleRot { get { return m_BattleMaster.m_BattleRot; } }
	protected BattleSe m_BattleSe { get { return m_BattleMaster.m_BattleSe; } }
	public BattleVoice m_BattleVoice { get { return m_BattleMaster.m_BattleVoice; } }


	/// <summary>
	/// Data for the motion in progress; Invalid reads m_BattleMotionData.Invalid and treats null as
	/// having no motion-defined invalid state.
	/// </summary>
	protected BattleMotionData m_BattleMotionData;
	protected BattleChainData m_BattleChainData;
	protected BattleAttackData m_BattleAttackData;
	protected BattleColorData m_BattleColorData;
	protected BattleSeData m_BattleSeData;
	protected BattleSkill m_BattleSkill;

	protected bool m_IsLeft;
	private Vector3 m_LastAttackCenterPos;


	protected BattleStatus m_Status;

	private Color m_StatusColor = Color.white;

	public BattleStatus Status { get { return m_Status; } }

	public float MaxHp { get { return m_Status.MaxHp; } }
	public virtual Color StatusColor { get { return m_StatusColor; } }
	public float Atk { get { return m_Status.Atk; } }
	public float Def { get { return m_Status.Def; } }
	public float Armor { get { return m_Status.Armor; } }
	public float SuperArmor { get { return m_Status.SuperArmor; } }
	public float Critical { get { return m_Status.Critical; } }
	public float Spd { get { return m_Status.Spd; } }

	public virtual string[] Races { get { return null; } }
	/// <summary>
	/// Starts at 100; Hp reads it through a conversion to float and writes through its Value
	/// property.
	/// </summary>
	protected GuardFloat m_Hp = new GuardFloat(100);
	/// <summary>
	/// Sixteen entries by default; the RandomTable setter swaps the whole array reference rather
	/// than copying values.
	/// </summary>
	private int[] m_RandomTable = new int[16];
	private int m_UsedAreaNo = -1;

	protected BattleBuff m_Buff;

	protected float m_HitStopTime;

	/// <summary>
	/// Who caused the latest damage and with which skill and attack data; IsDamageAttack and
	/// IsDamageMode both read m_DamageData.
	/// </summary>
	protected BattleCharacterBase m_DamageRootAttacker;
	protected BattleCharacterBase m_DamageAttacker;
	protected BattleSkill m_DamageAttackerSkill;
	protected BattleAttackData m_DamageData;


	BattleDamageUtili.DamageResult m_DamageResult;
	protected float m_DamageTime;
	protected float m_DamageTimeRevGround;
	protected float m_DamageTimeRevAir;
	protected float m_DamageTimeRevUpper;
	private float m_DamageCount;
	private float m_DamageTotalTime;
	private Vector3 m_DamageVector;
	private Vector3 m_DamageMove;
	private Vector3 m_VibVector;
	private float m_VibCount;
	float m_DamageMoveWeight;

	/// <summary>
	/// Subtracts the DAMAGE_MOVE_WEIGHT_DOWN buff sum, taken as a percentage, and clamps at zero: a
	/// weight of 0.8 with a buff sum of 30 gives 0.5, and a sum of 100 gives 0.
	/// </summary>
	public float DamageMoveWeight {
		get {
			if ( Buff != null ) {
				return Mathf.Max( 0.0f, m_DamageMoveWeight - Buff.GetBuffParamSum( BattleDefine.BUFF_ID.DAMAGE_MOVE_WEIGHT_DOWN ) / 100.0f );
			}
			return m_DamageMoveWeight;
		}
	}

	protected BaseDebug m_BaseDebug = new BaseDebug();


	/// <summary>
	/// True when the current damage data carries any of the five special damage entries; false when
	/// there is no damage data.
	/// </summary>
	public bool IsDamageAttack {
		get {
			if (m_DamageData != null) {
				if (
					null != m_DamageData.m_WallDamage ||
					null != m_DamageData.m_WallDamageFieldOn ||
					null != m_DamageData.m_GroundDamage ||
					null != m_DamageData.m_CameraSideDamage ||
					null != m_DamageData.m_BodyBullet) {
					return true;
				}
			}
			return false;
		}
	}


	/// <summary>
	/// True only while the character is still in the mode the damage data names; false when no
	/// damage data is set.
	/// </summary>
	public bool IsDamageMode {
		get {
			if (m_DamageData == null) {
				return false;
			}
			return m_DamageData.DamageMode == Mode;
		}
	}

	public int[] RandomTable { get { return m_RandomTable; } set { m_RandomTable = value; } }
	public Vector3 FormationBasePos { get; set; }

	public BattleDefine.ANIM_DIR_MODE_OFFSET AnimDirModeOffset { get; set; }

	protected BattleUIMiniHp m_BattleUiMiniHp;
	public BattleUIMiniHp BattleUiMiniHp { get { return m_BattleUiMiniHp; } }

	protected BattleCharacterBase m_LastTarget;

	protected BattleCharacterBase m_HomingTarget;
	public BattleCharacterBase HomingTarget { get { return m_HomingTarget; } }

	protected string OverWriteVoiceKey { get; set; }



	public virtual BattleCopyOtherCharaAnim BattleCopyOtherCharaAnim { get { return null; } }


	public ushort UnitId { get; protected set; }

	public BattleCharacterBase.CHARACTER_TYPE CharacterType { get; set; }
	/// <summary>
	/// Only PHOTON_PLAYER is turned into PHOTON_NPC and other types stay as they are, but the buff
	/// is notified in every case.
	/// </summary>
	public void SetNpc() {
		if (this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_PLAYER)
			this.CharacterType = BattleCharacterBase.CHARACTER_TYPE.PHOTON_NPC;
		if (m_Buff != null) {
			m_Buff.OnSetNpcFromChara();
		}
	}

	public bool IsBattleConditionGimmick { get; set; }

	public bool IsFakeClone { get; set; }

	public virtual BattleDefine.REGION Region { get; private set; }

	public BattleDefine.CHARA_MODE Mode { get { return m_Mode; } }

	/// <summary>
	/// Short-circuit order puts the Invalid check last, so its cost (possibly a scan over all
	/// enemies) is only paid when no mode condition matched first.
	/// </summary>
	public virtual bool IsNoArmor {
		get {
			return
				m_Mode == BattleDefine.CHARA_MODE.AIR_DAMAGE ||
				m_Mode.IsBlowDamage() ||
				m_Mode == BattleDefine.CHARA_MODE.SIDE_BLOW_END ||
				m_Mode == BattleDefine.CHARA_MODE.UPPER_DAMAGE_UNLIMIT ||
				m_Mode == BattleDefine.CHARA_MODE.UPPER_DAMAGE_HANABI ||
				m_Mode == BattleDefine.CHARA_MODE.SIDE_BOUND ||
				m_Mode == BattleDefine.CHARA_MODE.TOP_BOUND ||
				(IsDamage && IsAir) ||
				BattleDefine.CHARA_MODE_Extension.IsThrown(m_Mode) ||
				Invalid == BattleDefine.INVALID_TYPE.UNAVAILABLE_SUPER_ARMER_AND_BLIND;
		}
	}


	public BattleBillboard AnimEventObject { get { return m_AnimEventObject; } }
	/// <summary>
	/// Returns the first colour object; null when the array is unset, but an empty array would
	/// throw.
	/// </summary>
	public BattleEventObjectColor AnimEventObjectColor { get { return m_AnimColor != null ? m_AnimColor[0] : null; } }
	public Transform AnimParent { get { return m_AnimParent; } }


	/// <summary>
	/// The base class builds a new one-element array on every read.
	/// </summary>
	public virtual BattleMasterData[] AllMaster { get { return new BattleMasterData[] { m_BattleMaster }; } }


	public string Id { get; private set; }
	/// <summary>
	/// The setter does nothing here, so in the base class the value always follows Id.
	/// </summary>
	public virtual string MotionAnimId { get { return Id; } set { } }
	public string CharaName { get; private set; }
	public string VoicePath { get; private set; }

	public int Level { get; private set; }


	public float Hp { get { return m_Hp; } set { m_Hp.Value = value; } }



	/// <summary>
	/// Plain ratio, e.g. Hp 30 of MaxHp 120 gives 0.25; a MaxHp of 0 yields infinity or NaN under
	/// float rules.
	/// </summary>
	public virtual float HpRate { get { return Hp / MaxHp; } }

	public virtual float HpBarRate { get { return Hp / MaxHp; } }


	/// <summary>
	/// Predicts the bar after a hit and is not clamped: Hp 20, damage 50 and MaxHp 100 give -0.3.
	/// </summary>
	public virtual float GetHpBarRate( float damage ) {
		return ( Hp - damage ) / MaxHp;
	}

	/// <summary>
	/// Any HP at or below zero counts as dead, including negative values left by overkill.
	/// </summary>
	public bool IsDead { get { return Hp <= 0.0f; } }


	public bool IsDeadly { get; protected set; }


	public bool IsEndAnime { get; private set; }
	public bool IsCountered { get; private set; }
	public bool IsCommon { get { return m_Mode.IsCommon(); } }
	public bool IsContinue { get { return m_Mode == BattleDefine.CHARA_MODE.CONTINUE; } }
	/// <summary>
	/// Range checks are inclusive at the START value and exclusive at the END value.
	/// </summary>
	public bool IsDamage { get { return (BattleDefine.CHARA_MODE.DAMAGE_START <= m_Mode && m_Mode < BattleDefine.CHARA_MODE.DAMAGE_END); } }
	public bool IsDownMotion { get { return (BattleDefine.CHARA_MODE.DOWN <= m_Mode && m_Mode < BattleDefine.CHARA_MODE.DOWN_END); } }
	/// <summary>
	/// The damage range minus modes where the character is held rather than freshly hit: down,
	/// stun, the freeze modes and thrown modes.
	/// </summary>
	public bool IsJustDamage {
		get {
			return
				(BattleDefine.CHARA_MODE.DAMAGE_START <= m_Mode && m_Mode < BattleDefine.CHARA_MODE.DAMAGE_END) &&
				(m_Mode != BattleDefine.CHARA_MODE.DOWN && m_Mode != BattleDefine.CHARA_MODE.STUN && m_Mode != BattleDefine.CHARA_MODE.FREEZE && m_Mode != BattleDefine.CHARA_MODE.UPPER_DAMAGE_UNLIMIT_FREEZE && !BattleDefine.CHARA_MODE_Extension.IsThrown(m_Mode));
		}
	}
	public bool IsUpperDamage { get { return (m_Mode == BattleDefine.CHARA_MODE.SIDE_BLOW_END || m_Mode == BattleDefine.CHARA_MODE.UPPER_DAMAGE_UNLIMIT || m_Mode == BattleDefine.CHARA_MODE.UPPER_DAMAGE_HANABI); } }
	public bool IsCommonAttack { get { return (BattleDefine.CHARA_MODE.COMMON_ATTACK_START <= m_Mode && m_Mode < BattleDefine.CHARA_MODE.COMMON_ATTACK_END); } }
	public virtual bool IsSkill { get { return (BattleDefine.CHARA_MODE.SKILL_START <= m_Mode && m_Mode < BattleDefine.CHARA_MODE.SKILL_END); } }

	public virtual bool IsSuperSkill { get { return BattleDefine.CHARA_MODE_Extension.IsSuperSkill(m_Mode); } }

	public bool IsHitStop { get { return m_HitStopTime > 0.0f; } }
	/// <summary>
	/// Needs both a dead HP value and one of the two final death modes.
	/// </summary>
	public bool IsDeadEnd { get { return (IsDead && (m_Mode == BattleDefine.CHARA_MODE.DEAD_END || m_Mode == BattleDefine.CHARA_MODE.DEAD_END_LAST)); } }
	public bool IsDeadMotion { get { return (m_Mode == BattleDefine.CHARA_MODE.DEAD_FLY || m_Mode == BattleDefine.CHARA_MODE.DEAD_BOUND || m_Mode == BattleDefine.CHARA_MODE.DEAD_END || m_Mode == BattleDefine.CHARA_MODE.DEAD_FLY_LAST || m_Mode == BattleDefine.CHARA_MODE.DEAD_END_LAST); } }
	public bool IsAllInvalid { get { return Invalid == BattleDefine.INVALID_TYPE.ALL || Invalid == BattleDefine.INVALID_TYPE.FLYING_AND_ALL; } }
	/// <summary>
	/// Also true on the ground when Invalid reports AIR, so this can run the whole Invalid
	/// precedence chain.
	/// </summary>
	public bool IsAir { get { return transform.position.y > 0 || Invalid == BattleDefine.INVALID_TYPE.AIR; } }
	public bool IsFlyingBuff { get { return Buff != null && (Buff.IsBuff( BattleDefine.BUFF_ID.FLYING ) || Buff.IsBuff( BattleDefine.BUFF_ID.BODY_FRYING )); } }
	/// <summary>
	/// Either a flying buff or an invalid type that reports flying.
	/// </summary>
	public bool IsFlying { get { return IsFlyingBuff || Invalid.IsFlying(); } }

	public bool IsAppear { get { return (BattleDefine.CHARA_MODE.APPEAR_START <= m_Mode && m_Mode < BattleDefine.CHARA_MODE.APPEAR_END); } }
	public bool IsSwitchOut { get { return (BattleDefine.CHARA_MODE.SWITCH_OUT <= m_Mode && m_Mode < BattleDefine.CHARA_MODE.SWITCH_OUT_END); } }
	/// <summary>
	/// Switching in spans two separate mode ranges, and either one counts.
	/// </summary>
	public bool IsSwitchIn { get { return (BattleDefine.CHARA_MODE.SWITCH_IN <= m_Mode && m_Mode < BattleDefine.CHARA_MODE.SWITCH_IN_END) || (BattleDefine.CHARA_MODE.SWITCH_IN2 <= m_Mode && m_Mode < BattleDefine.CHARA_MODE.SWITCH_IN2_END); } }
	public bool IsFall { get { return m_Mode == BattleDefine.CHARA_MODE.FALL; } }
	public bool IsFallEnd { get { return m_Mode == BattleDefine.CHARA_MODE.FALL_END; } }

	private BattleEffectData m_BattleEffectData;
	protected List<BattleEffectBase> m_Effects;
	protected List<BattleEffectBase> m_ChildEffects;
	[SerializeField]
	private bool m_IsChildEffectSyncTimeScale = true;

	/// <summary>
	/// Scale saved for the cut-in; IsCutIn depends only on m_CutInEffect being non-null.
	/// </summary>
	float m_CutinOldTimeScale;
	BattleEffectBase m_CutInEffect;
	BattleEffectBase m_BGCutInEffect;
	protected BattleUIComboRing m_EffectComboRing;

	Vector3 m_LastSpecifyTimeEffectPos;

	protected List<BattleBullet> m_BulletList;
	protected BattleBulletPool m_BattleBulletPool;

	protected List<BattleGimmick> m_Gimmicks;

	protected int m_SyncBulletCount;


	BattleMoveData m_BattleMoveData;

	protected Vector3 m_Speed;

	Vector3 m_MotionCenterPos;
	Vector3 m_BoneMoveAnimCenterPos;
	Vector3 m_MoveStartPos;
	Vector3 m_MoveMidPos;
	/// <summary>
	/// Nullable so that having no end position differs from an end position at the origin.
	/// </summary>
	Vector3? m_MoveEndPos;
	float m_MoveHeight;
	Vector3 m_TempPos;

	Spine.Bone m_AttachParentBone;
	SkeletonAnimation m_AttachParentBoneAnime;
	List<Vector3> m_BezierPoints;


	BattleAcceleFlip m_MoveAccele = new BattleAcceleFlip();

	protected bool m_IsBillBoard = true;
	protected bool m_IsEffectBillBoard = true;


	private BattleCharacterTimeScaleCtrl m_TimeScaleCtrl = new BattleCharacterTimeScaleCtrl();

	public BattleCharacterTimeScaleCtrl TimeScaleCtrl { get { return m_TimeScaleCtrl; } }


	/// <summary>
	/// The setter mirrors the character by setting the X scale to -1 for left; skins named "left"
	/// and "right" are only applied once SQ_BattleCtrl.Instance exists, so earlier calls change the
	/// scale alone.
	/// </summary>
	public virtual bool IsLeft {
		get {
			return m_IsLeft;
		}
		set {
			m_IsLeft = value;

			transform.localScale = new Vector3(m_IsLeft ? -1 : 1, 1, 1);
			if (SQ_BattleCtrl.Instance != null) {
				if (m_Anim != null) {
					SetAnimSkin(m_Anim, m_IsLeft ? "left" : "right");
				}
				if (m_EffectAnim != null) {
					SetAnimSkin(m_EffectAnim, m_IsLeft ? "left" : "right");
				}
			}
		}
	}
	bool BeforeForceAngleLeft;


	/// <summary>
	/// -1 when facing left and 1 otherwise, matching the X scale set by IsLeft.
	/// </summary>
	public int MoveSign { get { return m_IsLeft ? -1 : 1; } }
	public int ZSign { get { return 1; } }


	/// <summary>
	/// The move data's flag wins; otherwise the shared through rules in IsThroughCommon decide.
	/// </summary>
	public bool IsOuterWallThrough {
		get {
			if ( BattleMoveData != null && BattleMoveData.IsOuterWallThrough ) {
				return true;
			}
			return IsThroughCommon;
		}
	}

	public bool IsGroundThrough {
		get {
			if ( BattleMoveData != null && BattleMoveData.IsGroundThrough ) {
				return true;
			}
			return IsThroughCommon;
		}
	}
	public bool IsOuterWallHitWithBodySize {
		get {
			if ( BattleMoveData != null && BattleMoveData.IsOuterWallHitWithBodySize ) {
				return true;
			}
			return false;
		}
	}
	public bool IsWallThrough {
		get {
			if ( BattleMoveData != null && BattleMoveData.IsWallThrough ) {
				return true;
			}
			return IsThroughCommon;
		}
	}

	/// <summary>
	/// A dead character outside the map's move area passes through, as do characters with the
	/// THROUGH buff, shadow avatars and photon players; the dead check dereferences
	/// SQ_BattleCtrl.Instance.
	/// </summary>
	private bool IsThroughCommon {
		get {
			if ( IsDead && !SQ_BattleCtrl.Instance.Map.IsInMoveArea( m_MotionCenterPos ) ) {
				return true;
			}
			if ( ( Buff != null && Buff.IsBuff( BattleDefine.BUFF_ID.THROUGH ) ) || this.CharacterType == CHARACTER_TYPE.SHADOW_AVATER || this.CharacterType == CHARACTER_TYPE.PHOTON_PLAYER ) {
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Unlike the wall and ground checks, this and the gravity check consult only the move data and
	/// have no common fallback.
	/// </summary>
	public bool IsCharaThrough {
		get {
			if ( BattleMoveData != null && BattleMoveData.IsCharacterThrough ) {
				return true;
			}
			return false;
		}
	}
	public bool IsGravityThrough {
		get {
			if ( BattleMoveData != null && BattleMoveData.IsGravityThrough ) {
				return true;
			}
			return false;
		}
	}


	/// <summary>
	/// Current contact flags, each paired with an Old counterpart; OldIsWall combines the Old set
	/// the same way IsWall combines these.
	/// </summary>
	public bool IsLeftWall { get; set; }
	public bool IsRightWall { get; set; }
	public bool IsTopWall { get; set; }
	public bool IsBottomWall { get; set; }

	public bool IsOldLeftWall { get; set; }
	public bool IsOldRightWall { get; set; }
	public bool IsOldTopWall { get; set; }
	public bool IsOldBottomWall { get; set; }



	public bool OldIsBlockBox { get; set; }
	public Vector3 OldBlockBoxPosition { get; set; }

	/// <summary>
	/// Caught-wall contact also counts as touching a wall.
	/// </summary>
	public bool IsWall { get { return IsLeftWall || IsRightWall || IsTopWall || IsBottomWall || IsCaughtWall; } }

	/// <summary>
	/// True only for a wall in the direction of motion: speed (-2,0,0) with IsLeftWall is true, and
	/// a zero speed component never counts on that axis.
	/// </summary>
	protected bool IsFrontWall { get { return (( ( m_Speed.x < 0 ) && IsLeftWall ) || ( ( m_Speed.x > 0 ) && IsRightWall ) || ( ( m_Speed.z > 0 ) && IsTopWall ) || ( ( m_Speed.z < 0 ) && IsBottomWall )); } }
	/// <summary>
	/// Needs a blocking wall on both the X axis and the Z axis at once.
	/// </summary>
	protected bool IsFrontCornerWall { get { return ((( m_Speed.x < 0 ) && IsLeftWall ) || ((m_Speed.x > 0 ) && IsRightWall )) && ((( m_Speed.z > 0 ) && IsTopWall ) || ((m_Speed.z < 0 ) && IsBottomWall )); } }
	public bool OldIsWall { get { return IsOldLeftWall || IsOldRightWall || IsOldTopWall || IsOldBottomWall || IsOldCaughtWall; } }
	public bool OldIsGround { get; set; }



	public bool IsCaughtWall;
	public bool IsOldCaughtWall;
	public virtual int AttackTargetLayer { get { return 0; } }
	public virtual BattleDefine.REGION TargetRegion { get { return BattleDefine.REGION.NON; } }
	public BattleAttackCollider AttackCollider { get { return m_AttackCollider; } }
	/// <summary>
	/// Photon players and photon bullets never attack locally, and photon NPCs attack only on the
	/// master client.
	/// </summary>
	public virtual bool IsAttackEnable {
		get {
			if (
				this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_PLAYER ||
				this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_BULLET ||
				(this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_NPC && !SVO.battle_coop_party.IsMasterClient)) {
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Same rule as IsAttackEnable except that photon bullets are allowed.
	/// </summary>
	public virtual bool IsCoopChainEnable {
		get {
			if (
				this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_PLAYER ||
				(this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_NPC && !SVO.battle_coop_party.IsMasterClient)) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Precedence: remote-controlled types get ALL, then player gimmicks on a non-master coop
	/// client get ALL, then the motion's UNAVAILABLE_SUPER_ARMER_AND_BLIND, then FORCE_GUARD from
	/// the LAST_ENEMY or GUARD buffs, then RAID_SUPER_ARMER for an otherwise NON motion with
	/// RAID_SA, then the motion's own value, and finally NON.
	/// </summary>
	public virtual BattleDefine.INVALID_TYPE Invalid {
		get {
			if( this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_PLAYER || ( this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_NPC && !SVO.battle_coop_party.IsMasterClient ) ) {
				return BattleDefine.INVALID_TYPE.ALL;
			}

			if ( SQ_BattleCtrl.Instance.IsCoop && !SVO.battle_coop_party.IsMasterClient && this.Region == BattleDefine.REGION.PLAYER_GIMMICK ) {
				return BattleDefine.INVALID_TYPE.ALL;
			}


			if ( m_BattleMotionData != null && m_BattleMotionData.Invalid == BattleDefine.INVALID_TYPE.UNAVAILABLE_SUPER_ARMER_AND_BLIND ) {
				return m_BattleMotionData.Invalid;
			}


			if ( Buff != null ) {
            
				// Forces guard while any other living enemy remains; e.g. if the other two enemies
				// are dead, the scan finds none and evaluation continues to the GUARD buff check.
				if ( Buff.GetBuffParamSum( BattleDefine.BUFF_ID.LAST_ENEMY ) > 0 ) {
					var isEnemyRest = false;
					for ( var i = 0; i < SQ_BattleCtrl.Instance.Enemies.Count; i++ ) {
						var enemy = SQ_BattleCtrl.Instance.Enemies[ i ];
						if ( !enemy.IsDead && enemy != this ) {
							isEnemyRest = true;
							break;
						}
					}

					if ( isEnemyRest ) {
						return BattleDefine.INVALID_TYPE.FORCE_GUARD;
					}
				}

				if ( Buff.GetBuffParamSum( BattleDefine.BUFF_ID.GUARD ) > 0 ) {
					return BattleDefine.INVALID_TYPE.FORCE_GUARD;
				}

			}


			if ( m_BattleMotionData != null ) {
				if ( m_BattleMotionData.Invalid == BattleDefine.INVALID_TYPE.NON && Buff != null && Buff.IsBuff( BattleDefine.BUFF_ID.RAID_SA ) ) {
					return BattleDefine.INVALID_TYPE.RAID_SUPER_ARMER;
				}

				return m_BattleMotionData.Invalid;
			}
			return BattleDefine.INVALID_TYPE.NON;
		}
	}
	public bool IsDown { get { return Invalid == BattleDefine.INVALID_TYPE.DOWN; } }
	public virtual bool IsChargeEnd { get { return false; } }

	public virtual bool IsCutIn { get { return m_CutInEffect != null; } }

	private bool m_IsShowBuffInNextMotion;

	/// <summary>
	/// NONE follows game time, NO_SCALE always ignores it, and DAMAGE ignores it only while
	/// IsDamage is true.
	/// </summary>
	public enum NO_TIME_SCALE_TYPE
	{
		NONE,
		NO_SCALE,
		DAMAGE
	}
	protected NO_TIME_SCALE_TYPE m_NoGameTimeScaleType;
	/// <summary>
	/// The NO_TIME_SCALE buff also disables scaling; the setter maps true to NO_SCALE and false to
	/// NONE, so setting false also clears a DAMAGE type.
	/// </summary>
	public bool NoGameTimeScale {
		get {
			return ( m_NoGameTimeScaleType == NO_TIME_SCALE_TYPE.DAMAGE && IsDamage ) || ( m_NoGameTimeScaleType == NO_TIME_SCALE_TYPE.NO_SCALE || ( m_Buff != null && m_Buff.IsBuff( BattleDefine.BUFF_ID.NO_TIME_SCALE ) ) );
			}
		set {
			
			SetNoGameTimeScale( value ? NO_TIME_SCALE_TYPE.NO_SCALE : NO_TIME_SCALE_TYPE.NONE );
		}
	}


	protected BattleNavMesh m_NavMesh;

	/// <summary>
	/// With self scale 0.5 and global scale 2, the result is the unscaled delta times 1.0; under
	/// NoGameTimeScale it is the unscaled delta.
	/// </summary>
	public float GameDeltaTime {
		get {
			if ( NoGameTimeScale ) {
				return SQ_BattleCtrl.Instance.GameDeltTimeNoScale;
			} else {
				return SQ_BattleCtrl.Instance.GameDeltTimeNoScale * GameTimeScale;
			}
		}
	}
	/// <summary>
	/// Returns 1 whenever NoGameTimeScale holds, so the product of the two scales applies only to
	/// scaled characters.
	/// </summary>
	protected float GameTimeScale { get { return NoGameTimeScale ? 1.0f : m_GameTimeScaleSelf * SQ_BattleCtrl.Instance.GameTimeScale; } }

	private BattleCharacterBase m_ThrowParent;
	private BattleCharacterBase m_ThrowChild;

	private float m_IsEndAnimCount;
	private bool m_IsPreInitAnim;


	/// <summary>
	/// Time elapsed in the current mode since the chain started.
	/// </summary>
	public float ChainTime { get { return m_ModeTime - m_ChainStartTime; } }

	public float DamageCount { get { return m_DamageCount; } }
	public float DamageTotalTime { get { return m_DamageTotalTime; } }
	public Vector3 VibVector { get { return m_VibVector; } }

	public SkeletonAnimation Anim { get { return m_Anim; } }
	public SkeletonAnimation EffectAnim { get { return m_EffectAnim; } }

	public bool CanGuardBulletCounter { get { return Buff != null && Buff.IsBuff( BattleDefine.BUFF_ID.GUARD_BULLET_COUNTER ); } }


	public virtual string MiniHpName { get { return null; } }


	/// <summary>
	/// Default height used by the base class; subclasses can override it.
	/// </summary>
	public virtual float MiniHpHeight {
		get {
			return 1.1f;
		}
	}

	public float DamageBodySize { get; protected set; }
	public float DamageBodyHeight { get; protected set; }

	public virtual BattleDefine.REGION ColliderTarget { get { return BattleDefine.REGION.ENEMY; } }

	public virtual float BodyHeight { get { return 0.75f; } }

	public float ShadowSize { get; protected set; }
	public float DefaultShadowSize { get; private set; }
	public float ShadowHideHeight { get; set; }

	public bool IsHeavy {
		get {
			return false;
		}
	}
	/// <summary>
	/// Camera tracing is disabled only during SIDE_BLOW.
	/// </summary>
	public bool CameraTraceEnable { get { return m_Mode != BattleDefine.CHARA_MODE.SIDE_BLOW; } }

	/// <summary>
	/// In the base class a character is its own root and its own creator.
	/// </summary>
	public virtual BattleCharacterBase RootParent { get { return this; } }
	public virtual BattleCharacterBase CreatorObject { get { return this; } }

	protected virtual bool InputEnable { get { return true; } }
	/// <summary>
	/// Forwards to the input object and throws if m_Input is null.
	/// </summary>
	public float AttackButtonPressTime { get { return m_Input.AttackButtonPressTime; } set { m_Input.AttackButtonPressTime = value; } }
	protected bool InputStickEnable {
		get {
			if ( !InputEnable ) {
				return false;
			}

			// Because && binds tighter than ||, the master-client test applies only to the photon
			// enemy/NPC pair; photon players and shadow avatars are always excluded.
			if ( this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_PLAYER || this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.SHADOW_AVATER || ( this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_ENEMY || this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_NPC ) && !SVO.battle_coop_party.IsMasterClient ) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Checked in order: InputEnable, an NPC with the UI attack button disabled, attack-disabling
	/// buffs, then remote types; unlike InputStickEnable, shadow avatars are not excluded here.
	/// </summary>
	protected bool InputAttackEnable {
		get {
			if ( !InputEnable ) {
				return false;
			}
			if ( this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.NPC && BattleUI.Instance != null && !BattleUI.Instance.IsEnableAttackButton ) {
				return false;
			}

			if ( Buff != null ) {
				if ( Buff.IsBuff( BattleDefine.BUFF_ID.DISABLE_ANY_ATTACK ) || Buff.IsBuff( BattleDefine.BUFF_ID.DISABLE_ATTACK ) ) {
					return false;
				}
			}

			if ( this.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_PLAYER || ( this.CharacterType == CHARACTER_TYPE.PHOTON_ENEMY || this.CharacterType == CHARACTER_TYPE.PHOTON_NPC ) && !SVO.battle_coop_party.IsMasterClient ) {
				return false;
			}
			return true;
		}
	}


    /// <summary>
    /// Boss status is decided by the BOSS buff alone.
    /// </summary>
    public bool IsBossEnemy { get { return m_Buff != null && m_Buff.IsBuff( BattleDefine.BUFF_ID.BOSS ); } }


	public Vector3 LastAttackCenterPos { get { return m_LastAttackCenterPos; } }

	/// <summary>
	/// Read-only views of the motion, chain, attack and skill currently in use.
	/// </summary>
	public BattleMotionData BattleMotionData { get { return m_BattleMotionData; } }
	public BattleChainData BattleChainData { get { return m_BattleChainData; } }
	public BattleAttackData BattleAttackData { get { return m_BattleAttackData; } }
	public BattleSkill BattleSkill { get { return m_BattleSkill; } }

	public BattleBuff Buff { get { return m_Buff; } }

	/// <summary>
	/// Read-only views of the last damage source, for handlers that react to hits.
	/// </summary>
	public BattleCharacterBase DamageRootAttacker { get { return m_DamageRootAttacker; } }
	public BattleCharacterBase DamageAttacker { get { return m_DamageAttacker; } }

	public BattleAttackData DamageData { get { return m_DamageData; } }

	private float m_DurationTime;
	private float m_DurationTimeLimit;
	private bool m_IsTimerActive;

	private Adx2Player m_AudioPlayer;
	private string m_LastPlayLoopSe;
	private string m_LastPlayVoice;

	private ushort m_CurrentplayerUnitId;

	private string m_VoiceResourceKey;

}
