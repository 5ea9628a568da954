/*
 * Spawns and resets a pooled bullet that takes its targeting, region, level, status and time
 * scaling from the character that fired it. InitByEffect passes its bullet id as the motion id to
 * InitByEffectCopyAnim. That method works out the spawning skill and the super-skill flag from the
 * attacker, then calls InitByBuff. InitByBuff builds the base init argument, runs Init, and then
 * applies position, direction, time scaling, line and bone traces, and the requested mode.
 * OnDeadEnd blanks animations on pooled instances before the base handling.
 */
using BattleDefine;
using UnityEngine;
using System.Collections.Generic;

/**
 * 弾キャラ
 */
public class BattleBullet : BattleCharacterBase {

	#region member variable
    
    //キャラクター固有のshadowのサイズを持つ
    [SerializeField]
    private float m_ShadowSize;

    //プールされた数
	[SerializeField]
    int m_PoolNum;//エフフェクトをプールするので、野良をつくってはいけない
           
    //Bulletは判定がないものが多い
    [SerializeField]
    private bool m_BodyEnable = false;

    /// <summary>
    /// Serialized on the bullet itself and passed to SetBullet with m_BodyEnable and m_ShadowSize,
    /// rather than taken from the attacker.
    /// </summary>
    [SerializeField]
	private float m_BodySize;
    
    //本体が光ってる場合のLineTrace(たいていのキャラにたりない部分LineTraceしてるキャラ)
    [SerializeField]
    protected List<BattleLightningLine> m_LineList = default(List<BattleLightningLine>);

    [SerializeField]
    private BattleBoneTrace[] m_BoneTraceList;


    //mode時のmoveTargetPos
    private Vector3 m_MoveTargetPos;

    private int m_AttackTargetLayer;
    private BattleDefine.REGION m_TargetRegion;
    /// <summary>
    /// The skill that spawned this bullet. When it is non-null, IsSkill is true,
    /// GetMotionAndAnyData reports it, and bullets fired by this bullet inherit it.
    /// </summary>
    private BattleSkill m_ParentBattleSkill;
    
    //motideId
    private string m_MotionAnimId;
    
    //親(Bullet)最終的な親(たぶんPlayerかEnemy)の情報
    private BattleCharacterBase m_RootParent;
    /// <summary>
    /// The direct attacker, which may itself be a bullet. m_RootParent instead comes from
    /// attacker.RootParent.
    /// </summary>
    private BattleCharacterBase m_CreatorObject;
	private bool m_IsSuperSkillBullet;

    [SerializeField]
    private float m_ShadowHideHeight = 2f;

    [SerializeField]
    private bool m_IsAnimReset = true;

    #endregion

    #region public method
    public BattleBullet():base() {

	}

	/**
	 * プールナンバー取得
	 */
	public int PoolNum {
		get { return m_PoolNum; }
		set { m_PoolNum = value; }
	}

	/// <summary>
	/// 攻撃ターゲットLayer
	/// </summary>
	public override int AttackTargetLayer {
		get { return m_AttackTargetLayer; }
	}
	
	/**
	 * スキル中かどうか
	 */
	public override bool IsSkill {
		get {
			return m_ParentBattleSkill != null;
		}
	}

	/// <summary>
	/// スーパースキル中かどうか
	/// </summary>
	public override bool IsSuperSkill {
		get {
			return IsSuperSkillBullet;
		}

	}

	/// <summary>
	/// 攻撃領域取得
	/// </summary>
	public override BattleDefine.REGION TargetRegion {
		get { return m_TargetRegion; }
	}

    
    /// <summary>
    /// BattleInputDummy取得
    /// </summary>
    /// <value></value>
    private BattleInputDummy Input {
        get { return m_Input as BattleInputDummy; }
    }

	/// <summary>
	/// 親のキャラクター取得
	/// </summary>
	public override BattleCharacterBase RootParent {
		get { return m_RootParent; }
	}
	
	public override BattleCharacterBase CreatorObject{
		get {
			return m_CreatorObject;
		}
	}

	public bool IsSuperSkillBullet{
		get { return m_IsSuperSkillBullet;}
	}

    public BattleBulletBuffCtrl BattleBulletBuffCtrl { get; private set; }
	public override bool IsResetOnChangeAnim { get { return m_IsAnimReset; } }

	/**
	 * モーションが再生中か
	 */
	public override string MotionAnimId {
		get { return m_MotionAnimId; }
		set { m_MotionAnimId = value; }
	}
    //motionIdの配列を取る
    public static string[] GetMotionIdArray(string bulletId){
       
		// Returns a one-element array holding the id itself.
		return new string[1]{ bulletId };


    }

    public void InitByEffect(
        BattleCharacterBase.CHARACTER_TYPE type,
        BattleCharacterBase attacker,
        SkeletonAnimation animPrefab,
        bool isLeft,
        Vector3 pos,
        string bulletId,
        int index,
        int mode,
        System.Action<BattleCharacterBase> OnDeadEndEvent) {
            
		InitByEffectCopyAnim(
			type,
			attacker,
			animPrefab,
			isLeft,
			pos,
			bulletId,
			index,
			mode,
			OnDeadEndEvent,
			bulletId
			);
		
    }

	public void InitByEffectCopyAnim(
		BattleCharacterBase.CHARACTER_TYPE type, 
		BattleCharacterBase attacker,
	SkeletonAnimation animPrefab,
	bool isLeft, 
		Vector3 pos,
        string bulletId, 
		int index, 
		int mode,
	System.Action<BattleCharacterBase> OnDeadEndEvent,
	string motionId
	) {

		BattlePlayer battlePlayer = attacker as BattlePlayer;
		BattleBullet battleBullet = attacker as BattleBullet;

		BattleSkill battleSkill = null;
		
		// A player contributes its current skill only when the index is non-negative. A bullet
		// attacker passes on its own spawning skill, so chained bullets keep the same skill.
		if (battlePlayer != null && battlePlayer.CurrentSkillindex >= 0) {
			battleSkill = battlePlayer.Skills[battlePlayer.CurrentSkillindex];
		}
		else  if (battleBullet != null) {
			battleSkill = battleBullet.m_ParentBattleSkill;
		}


		bool isSuperSkillFlag = false;
		if(attacker.RootParent != null){
			// The flag is set when the root is in a super skill (ending or non-stopping) or the
			// firing bullet was already a super-skill bullet. Without a root it stays false.
			isSuperSkillFlag = attacker.RootParent.Mode.IsSuperSkillAndEnd() || attacker.RootParent.Mode.IsNoStopSuperSkill() || ( battleBullet != null && battleBullet.IsSuperSkillBullet );
		}

		InitByBuff(
			type, 
			attacker,
			battleSkill,
			isSuperSkillFlag,
			animPrefab, 
			isLeft, 
			pos,
	        bulletId, 
			index, 
			mode,
	        OnDeadEndEvent,
	        motionId
			);
    }

    public void InitByBuff(
		BattleCharacterBase.CHARACTER_TYPE type, 
		BattleCharacterBase attacker,
		BattleSkill battleSkill,
		bool isSuperSkillFlag,
		SkeletonAnimation animPrefab,
		bool isLeft, 
		Vector3 pos,
        string bulletId, 
		int index, 
		int mode, 
		System.Action<BattleCharacterBase> OnDeadEndEvent,
	    string motionId
		) {
        
        //浮遊するビットを実装するためにIdをかえて実装
        m_MotionAnimId = motionId;

		m_RootParent = attacker.RootParent;
		m_CreatorObject = attacker;
		m_AttackTargetLayer = attacker.AttackTargetLayer;
		m_TargetRegion = attacker.TargetRegion;
        // 親キャラクターの情報で初期化
		CharacterBaseInitArg arg = new CharacterBaseInitArg();
		// The motion ids list the attacker-specific form first, then the plain id. For example,
		// bullet "b1" from attacker "a2" gives {"b1-a2","b1"}.
		arg.SetBullet(
		type,
		attacker.Region,
		(ushort)9999,
		bulletId,
		attacker.Level,
		attacker.Status,
		animPrefab != null ? animPrefab.gameObject : null,

		m_RootParent.Buff != null && m_RootParent.Buff.IsBuff (BattleDefine.BUFF_ID.BODY_MONOCHROME) ? BattleDefine.SHADER_TYPE.MASK : BattleDefine.SHADER_TYPE.NORMAL,
		
		//複数のMotionIdをもつやつ
		new string[]{ bulletId + "-" + attacker.Id,bulletId},

		m_BodyEnable,
		m_BodySize,
		m_ShadowSize,

		attacker.GameTimeScaleSelf,

		OnDeadEndEvent
		);
		Init(arg);

        //左向きのパターン
        IsLeft = isLeft;

		//Shadowの表示高さ設定
		ShadowHideHeight = m_ShadowHideHeight;
        
		transform.position = pos;

		m_ParentBattleSkill = battleSkill;

		//親キャラがすごく遅くなっているとき(3倍)に、bulletだけ並の速度になってしまう挙動を修正をした

		if(m_RootParent != null){
			// Copies the root's NoGameTimeScale so that the bullet scales time the same way as its
			// owner.
			NoGameTimeScale = m_RootParent.NoGameTimeScale;
		}

		m_IsSuperSkillBullet = isSuperSkillFlag;

        // ライン再初期化
		for( int i=0; i < m_LineList.Count; ++i ) {
			// Each line runs from the root parent to this bullet using the offset between them, so
			// it must come after the position assignment.
			m_LineList[i].Init( RootParent.transform, transform.position - RootParent.transform.position, transform, Vector3.zero, Vector3.zero );
		}

		//EffectをActiveにした時の処理
		PostInitAfterEffect();
        // モードスキルを呼ばないと挙動がおかしくなるので呼ぶ。
		ModeChange( (BattleDefine.CHARA_MODE)mode );

		//トレースするエフェクト
		for (int i = 0; i < m_BoneTraceList.Length; i++) {
			// Bone traces bind to Anim after PostInitAfterEffect and the mode change have run.
			m_BoneTraceList[i].Init (Anim);
		}

        BattleSyncBodyColor syncBodyColor = this.GetComponent<BattleSyncBodyColor>();
        if (syncBodyColor != null)
        {
            syncBodyColor.Init(this, m_RootParent);
        }

        // Stays null when the prefab has no BattleBulletBuffCtrl component.
        BattleBulletBuffCtrl = GetComponent<BattleBulletBuffCtrl>();
    }

	/**
	 * プール状態でない場合は破棄する
	 */
	public override bool OnDeadEnd() {
		
		if( m_PoolNum <= 0 ) {		// 0以上の場合にはプールされていた（エフェクトはプールに含まれ、その数がマイナスの場合は本オブジェクトをそのまま流用した場合)

		} else {

			// Only pooled instances (pool number above 0) get their animation names set to "null"
			// and their homing target dropped before the base OnDeadEnd.
			if(m_Anim != null){  
				m_Anim.AnimationName = "null";
			}
			if(m_EffectAnim != null){
				m_EffectAnim.AnimationName = "null";
			}
			m_HomingTarget = null;
		}


		return base.OnDeadEnd();
	}


	protected override void GetMotionAndAnyData (int id, float time, ref BattleMotionData motionData, ref BattleChainData chainData, ref BattleMoveData moveData, BattleAttackData attackData, ref List<BattleAttackData> attackDatas, BattleEffectData effectData, ref List<BattleEffectData> effectDatas, ref BattleColorData colorData, ref BattleRotData rotData, ref BattleSeData seData, ref BattleSkill skill) {
		base.GetMotionAndAnyData (id, time, ref motionData, ref chainData, ref moveData, attackData, ref attackDatas, effectData, ref effectDatas, ref colorData, ref rotData, ref seData, ref skill);

		// Replaces whatever skill the base lookup found with the spawning skill, even when that is
		// null.
		skill = m_ParentBattleSkill;
	} 

	#endregion	// [end] public method
	
}
