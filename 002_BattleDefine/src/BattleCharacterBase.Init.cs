/*
 * Controls a battle character's lifetime and its per-frame query flags. The input properties
 * decide whether skill or super-skill input is accepted, and several properties turn buffs into
 * immunity and guard flags. Init copies a CharacterBaseInitArg into fields, resets hit state,
 * allocates the effect, bullet and gimmick lists, builds UI, the body collider and the shadow, and
 * sets IsInit last. OnDestroy drops references, destroys child effects, cut-in objects and the
 * mini HP UI, and empties the other lists. The buff-based flags return false whenever m_Buff is
 * null.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class BattleCharacterBase : MonoBehaviour
{
    #region === 入力可否 ===
    /// <summary>
    /// スキル入力が可能か
    /// </summary>
    protected bool InputSkillEnable
    {
        // Checks run in order and the first failing one returns false. A PLAYER is checked against
        // the skill button only when BattleUI.Instance exists, so with no UI that check is
        // skipped. For example, a PHOTON_ENEMY with input enabled and no blocking buff returns
        // IsMasterClient, so every other client gets false.
        get
        {
            if ( !InputEnable )
            {
                return false;
            }
            if ( CharacterType == CHARACTER_TYPE.PLAYER
            && BattleUI.Instance != null
            && !BattleUI.Instance.IsEnableSkillButton )
            {
                return false;
            }
            // Normal skills are blocked by either DISABLE_ANY_ATTACK or DISABLE_SKILL. With a null
            // Buff, no buff can block.
            if ( Buff != null
            && ( Buff.IsBuff( BattleDefine.BUFF_ID.DISABLE_ANY_ATTACK ) || Buff.IsBuff( BattleDefine.BUFF_ID.DISABLE_SKILL ) ) )
            {
                return false;
            }
            // Once the earlier checks pass, a PHOTON_PLAYER character never gets skill input from
            // this property.
            if ( CharacterType == CHARACTER_TYPE.PHOTON_PLAYER )
            {
                return false;
            }
            // 協力プレイの敵・NPCはマスタークライアントのみ操作する
            if ( CharacterType == CHARACTER_TYPE.PHOTON_ENEMY
            || CharacterType == CHARACTER_TYPE.PHOTON_NPC )
            {
                return SVO.battle_coop_party.IsMasterClient;
            }
            return true;
        }
    }
    /// <summary>
    /// 必殺スキル入力が可能か
    /// </summary>
    protected bool InputSuperSkillEnable
    {
        // Uses the same order as InputSkillEnable but reads the super-skill button, and only
        // DISABLE_ANY_ATTACK blocks it. A character with just DISABLE_SKILL can still use a super
        // skill while normal skills are refused.
        get
        {
            if ( !InputEnable )
            {
                return false;
            }
            if ( CharacterType == CHARACTER_TYPE.PLAYER
            && BattleUI.Instance != null
            && !BattleUI.Instance.IsEnableSuperSkillButton )
            {
                return false;
            }
            if ( Buff != null && Buff.IsBuff( BattleDefine.BUFF_ID.DISABLE_ANY_ATTACK ) )
            {
                return false;
            }
            if ( CharacterType == CHARACTER_TYPE.PHOTON_PLAYER )
            {
                return false;
            }
            // 協力プレイの敵・NPCはマスタークライアントのみ操作する
            if ( CharacterType == CHARACTER_TYPE.PHOTON_ENEMY
            || CharacterType == CHARACTER_TYPE.PHOTON_NPC )
            {
                return SVO.battle_coop_party.IsMasterClient;
            }
            return true;
        }
    }
    #endregion

    #region === 掴み・投げ関連 ===
    /// <summary>
    /// 被投げ先キャラクター
    /// </summary>
    public BattleCharacterBase ThrowParent
    {
        get { return m_ThrowParent; }
    }

    /// <summary>
    /// 投げの子キャラクター
    /// </summary>
    public BattleCharacterBase ThrowChild
    {
        get { return m_ThrowChild; }
    }
    /// <summary>
    /// 弾が掴んでいるキャラクター一覧を返す
    /// </summary>
    public System.Collections.Generic.List<BattleCharacterBase> BulletThrowChild
    {
        // A new list is built on every read, so callers may change it without touching the
        // bullets. It is empty when no bullet in m_BulletList holds a character, and Init
        // allocates m_BulletList.
        get
        {
			var results = new List<BattleCharacterBase>();
			for ( int i = 0 ; i < m_BulletList.Count ; i++ )
			{
                BattleBullet bullet = m_BulletList[i];
				if ( bullet.ThrowChild != null )
				{
					results.Add( bullet.ThrowChild );
				}
			}

			return results;
        }
    }

    /// <summary>
    /// 現在、掴まれ状態か
    /// </summary>
    public bool IsThrown
    {
        // Being held depends only on m_ThrowParent being set; this property does not check
        // ThrowChild.
        get { return m_ThrowParent != null; }
    }
    /// <summary>
    /// 現在、投げられ無敵か
    /// </summary>
    public bool IsThrowInvalid
    {
        // Each immunity flag reads one buff ID, so a character whose m_Buff is null has none of
        // these immunities.
        get { return (m_Buff != null && m_Buff.IsBuff(BattleDefine.BUFF_ID.THROW_INVALID)); }
    }
    /// <summary>
    /// スタン無敵か
    /// </summary>
    public bool IsStunInvalid
    {
        get { return (m_Buff != null && m_Buff.IsBuff(BattleDefine.BUFF_ID.STUN_INVALID)); }
    }
    /// <summary>
    /// 足払い無敵か
    /// </summary>
    public bool IsFootPasteInvalid
    {
        get { return (m_Buff != null && m_Buff.IsBuff(BattleDefine.BUFF_ID.FOOT_PASTE_INVALID)); }
    }
    /// <summary>
    /// 打ち上げ無敵か
    /// </summary>
    public bool IsUpperInvalid
    {
        get { return (m_Buff != null && m_Buff.IsBuff(BattleDefine.BUFF_ID.UPPER_INVALID)); }
    }
    /// <summary>
    /// 吹っ飛ばし無敵か
    /// </summary>
    public bool IsBlowInvalid
    {
        get { return (m_Buff != null && m_Buff.IsBuff(BattleDefine.BUFF_ID.BLOW_INVALID)); }
    }
	/// <summary>
	/// 時間遅延無敵か
	/// </summary>
    public bool IsSlowInvalid
    {
        get { return ( m_Buff != null && m_Buff.IsBuff( BattleDefine.BUFF_ID.SLOW_INVALID ) ); }
    }


    #endregion

    #region === ガード演出 ===
	/// <summary>
	/// 仁ガードしている
	/// </summary>
    public bool IsGuardJinAttack
    {
        get
        {
            // The guard flags follow the same null-checked pattern, and each reads its own buff ID
            // as spelled in BattleDefine.
            return (m_Buff != null
                && m_Buff.IsBuff(BattleDefine.BUFF_ID.GURAD_FROM_JIN));
        }
    }
	/// <summary>
	/// 義ガードしている
	/// </summary>
    public bool IsGuardGIAttack
    {
        get
        {
            return (m_Buff != null
                && m_Buff.IsBuff(BattleDefine.BUFF_ID.GURAD_FROM_GI));
        }
    }
	/// <summary>
	/// 零ガードしている
	/// </summary>
    public bool IsGuardReiAttack
    {
        get
        {
            return ( m_Buff != null
                && m_Buff.IsBuff(BattleDefine.BUFF_ID.GURAD_FROM_REI) );
        }
    }
	/// <summary>
	/// 智ガードしている
	/// </summary>
    public bool IsGuardChiAttack
    {
        get
        {
            return (m_Buff != null
                && m_Buff.IsBuff(BattleDefine.BUFF_ID.GURAD_FROM_CHI));
        }
    }
    /// <summary>
	/// 神ガードしている
	/// </summary>
    public bool IsGuardShinAttack
    {
        get
        {
            return (m_Buff != null
                && m_Buff.IsBuff(BattleDefine.BUFF_ID.GURAD_FROM_SHIN));
        }
    }
    #endregion

    /// <summary>
    /// ボスHPを表示するか
    /// </summary>
    public bool IsShowBossHp
    {
        // Init resets IsBattleConditionGimmick to false, so directly after Init this equals
        // IsBossEnemy unless the gimmick flag is set later.
        get { return IsBossEnemy || IsBattleConditionGimmick; }
    }

    #region === 初期化処理 ===
    /// <summary>
    /// 初期化したかどうか
    /// </summary>
    public bool IsInit
    {
        // Only Init sets this to true, as its final step.
        get;
        private set;
    }
    #endregion

	/// <summary>
    /// キャラクター作成
    /// </summary>
	public void Init( CharacterBaseInitArg arg )
	{
		// CharacterType is set first, and the gimmick flag is cleared so a reused object does not
		// keep it from an earlier setup.
		CharacterType = arg.type;
        IsBattleConditionGimmick = false;
		
        //============================================================
        // 基本設定
        //============================================================
        Region   	= arg.region;
		UnitId		= arg.unitId;
        // Only the first ID becomes Id, while the full chara_ids array goes to
        // BattleMasterData.Load, so the array must have at least one element.
        Id          = arg.chara_ids[ 0 ];
		CharaName	= arg.name;
        Level       = arg.level;

        //============================================================
        // パラメータ
        //============================================================
        m_Status            = arg.status;
        // Hp starts full from the status passed in, so arg.status must be non-null.
        Hp                  = m_Status.MaxHp;

		IsDeadly			= false;
        IsCountered         = false;
        m_DamageMoveWeight  = arg.damageMoveWeight;
        m_GameTimeScaleSelf = arg.gameTimeScale;
		// m_GameTimeScaleSelf is assigned before this and checked again near the end of Init to
		// apply a non-default scale.
		m_TimeScaleCtrl.Init( this );

        //============================================================
        // ボイス関係
        //============================================================
        m_VoiceResourceKey  = BattleSoundManager.CreateVoiceResourceKey( Id );

        // ランダムボイス用の配列を更新
        for ( int i = 0; i < m_RandomTable.Length; ++i )
            m_RandomTable[ i ] = i;
        // The table is first filled as 0..n-1 and then shuffled, giving a permutation where each
        // index appears exactly once. For example, a length of 3 might become {2,0,1}.
        ArrayExtension.Shuffle( m_RandomTable );

		m_Input 			= arg.input;
		// The voice path travels with the character IDs into the master-data load, and the result
		// replaces any earlier m_BattleMaster.
		m_BattleMaster 		= BattleMasterData.Load( arg.chara_ids, arg.voice_path, null );

		
        //============================================================
        // アニメーション初期化
        //============================================================
        InitAnim( arg.animPrefab, arg.skin_name, arg.shaderType, null );

		// 回転可能なオブジェクトに対しての初期化
		InitRot();

        //============================================================
        // そのほかUなど
        //============================================================
        gameObject.name = CharaName + ":" + UnitId;
        // The buff reference is assigned only here, after InitAnim and InitRot. The camera checks
        // at the end of Init read this new value.
        m_Buff = arg.buff;

    	//============================================================
    	// ヒット情報初期化
    	//============================================================
        m_HitStopTime		= 0f;
        // Every damage and vibration field is reset to zero or null, so calling Init again on the
        // same object starts with no pending hit or hit stop.
        m_DamageRootAttacker= null;
        m_DamageAttacker	= null;
        m_DamageAttackerSkill=null;
        m_DamageData		= null;
        m_DamageResult		= null;
        m_DamageTime		= 0f;
        m_DamageTimeRevGround= 0f;
        m_DamageTimeRevAir  = 0f;
        m_DamageTimeRevUpper= 0f;
        m_DamageCount       = 0f;
        m_DamageTotalTime   = 0f;
        m_DamageVector      = Vector3.zero;
        m_DamageMove        = Vector3.zero;
        m_VibVector         = Vector3.zero;
		m_VibCount			= 0f;

        // UI初期化
        if ( m_BattleUiMiniHp == null
        && BattleUI.Instance != null
        && !( this is BattleBullet ) )
        {
            // The mini HP gauge is created only once, and never for a BattleBullet. On a later
            // Init the existing gauge is re-bound to this character and its buff icons are shown.
            // When BattleUI.Instance is null and no gauge exists, nothing is created.
            m_BattleUiMiniHp = BattleUI.Instance.CreateMiniHp( this );
        }
        else if ( m_BattleUiMiniHp != null )
        {
            m_BattleUiMiniHp.Init( this );
            m_BattleUiMiniHp.ShowBuffIcon( true );
        }

        //============================================================
        // エフェクト初期化
        //============================================================
        m_ChildEffects = new List<BattleEffectBase>();
		// These lists are replaced rather than cleared, so entries from an earlier Init are
		// dropped without being destroyed.
		m_Effects	= new List<BattleEffectBase>();
        
        //============================================================
        // 弾情報初期化
        //============================================================
        m_BulletList = new List<BattleBullet>();
        
        //============================================================
        // 設置ギミック初期化
        //============================================================
        m_Gimmicks = new List<BattleGimmick>();
        
        //============================================================
        // 向きの設定
        //============================================================
        IsLeft	= false;
        
        //============================================================
        // 時間スキップ演出の設定
        //============================================================
        m_NoGameTimeScaleType = NO_TIME_SCALE_TYPE.NONE;
        
        //============================================================
        // BodyColliderの初期化
        //============================================================
		if ( 0f < arg.bodySize 
		|| arg.bodyEnable )
        {
            // A new collider is made when bodySize is positive or bodyEnable is true. For example,
            // bodySize 0 with bodyEnable false creates none and leaves BodyCollider as it was.
            BodyCollider = new BattleBodyCollider( this, arg.bodySize, arg.bodyWeight, arg.bodyAdhesion );
        }

        //============================================================
        // ダメージ時に使用するAttackColliderパラメータの初期化
        //============================================================
        DamageBodySize      = arg.damageBodySize;
        DamageBodyHeight    = arg.damageBodyHeight;

        //============================================================
        // 影のサイズを初期化
        //============================================================
        DefaultShadowSize = arg.shadowSize;
        ShadowSize        = arg.shadowSize;
        // The shadow scale is uniform, so shadowSize 1.5 gives a localScale of (1.5, 1.5, 1.5).
        // The hide height is fixed at 2 for every character.
        ShadowHideHeight  = 2f;
        if ( null != m_Shadow )
        {
            m_Shadow.transform.localScale = Vector3.one * ShadowSize;
            m_Shadow.SetActive( true );
        }

        //============================================================
        // RigidBodyの削除
        //============================================================
        Rigidbody rigid = GetComponent<Rigidbody>();
		// Any Rigidbody on the object is removed. Unity's Destroy takes effect at the end of the
		// frame, not immediately.
		if ( rigid != null )
		{
			Destroy( rigid );
			rigid = null;
		}

		// The dead-end callback is replaced on each Init, and OnDestroy clears it.
		OnDeadEndEvent = arg.OnDeadEndEvent;

        // Mathf.Approximately avoids an exact float comparison. For example, a scale of 0.5 calls
        // OnChangeTimeScale(true), while 1.0 skips the call.
        if ( false == Mathf.Approximately( 1f, m_GameTimeScaleSelf ) )
        {
            OnChangeTimeScale( true );
        }

		// Init only ever sets these camera flags to true and never resets them to false. It needs
		// SQ_BattleCtrl.Instance to exist whenever either buff is present.
		if ( Buff != null )
		{
			if ( Buff.IsBuff( BattleDefine.BUFF_ID.CAMERA_LOOK_STAGE_SIDE ) )
			{
				SQ_BattleCtrl.Instance.BattleCamera.IsLookStageSide = true;
			}
			if ( Buff.IsBuff( BattleDefine.BUFF_ID.CAMERA_LOOK_STAGE_HEIGHT ) )
			{
				SQ_BattleCtrl.Instance.BattleCamera.IsLookStageHeight = true;
			}
		}

		// Set last, so IsInit is true only after every earlier step has finished without throwing.
		IsInit = true;
	}
    /// <summary>
    /// ナビメッシュエージェントの初期化
    /// </summary>
    public void InitNavMeshAgent()
    {
        // The BattleNavMesh is created lazily once and then reused by later calls, which only
        // re-run InitNavMeshAgent on it.
        if ( m_NavMesh == null )
        {
            m_NavMesh = new BattleNavMesh();
        }
        m_NavMesh.InitNavMeshAgent( this );
    }

    /// <summary>
    /// エフェクト生成後の初期化
    /// </summary>
    public virtual void PostInitAfterEffect()
    {
        // Subclasses may override this, and the base version only forwards to
        // PostInitEffectAfterEffect.
        PostInitEffectAfterEffect();
    }

    /// <summary>
    /// 破棄処理
    /// </summary>
    protected virtual void OnDestroy()
    {
        // References are nulled so the destroyed component does not keep data objects, callbacks
        // or targets reachable. Each entry of m_AnimColor is cleared before the array itself.
        m_BodyCollider      = null;
        m_AttackCollider    = null;
        m_Shadow            = null;
        m_MoveAccele        = null;
        m_AnimParent        = null;
        m_AnimParentRot     = null;
        m_AnimShift         = null;
        m_AnimShiftInv      = null;
        if ( m_AnimColor != null )
        {
            for ( int i = 0; i < m_AnimColor.Length; ++i )
            {
                m_AnimColor[ i ] = null;
            }
        }
        m_AnimColor             = null;
        m_Anim                  = null;
        m_EffectAnim            = null;
        m_AnimEventObject       = null;
        m_EffectAnimEventObject = null;
        m_Input                 = null;
        m_BattleMaster          = null;
        m_BattleMotionData      = null;
        m_BattleChainData       = null;
        m_BattleMoveData        = null;
        m_BattleAttackData      = null;
        m_BattleEffectData      = null;
        m_BattleColorData       = null;
        m_BattleRotData         = null;
        m_BattleSeData          = null;
        m_BattleSkill           = null;
        m_Status                = null;
        m_Buff                  = null;
        m_DamageAttacker        = null;
        m_DamageData            = null;
        m_LastTarget            = null;
        m_HomingTarget          = null;
        m_AudioPlayer           = null;
        OnDamageMotionEvent     = null;
        OnDeadEvent             = null;
        OnDeadEndEvent          = null;
        OnSwitchInEndEvent      = null;
        OnSwitchOutEndEvent     = null;
        OnMotionChanged         = null;
        m_BaseDebug             = null;

        // Only child effects are destroyed here, through DestroySelf(false). The objects in
        // m_Effects, m_BulletList and m_Gimmicks are just removed from their lists.
        if ( m_ChildEffects != null )
        {
            for ( int i = 0; i < m_ChildEffects.Count; ++i )
            {
                BattleEffectBase effect = m_ChildEffects[ i ];
                if ( effect != null )
                {
                    effect.DestroySelf( false );
                }
            }
            m_ChildEffects.Clear();
        }
        if ( m_Effects != null )
        {
            m_Effects.Clear();
        }
        if ( m_CutInEffect != null )
        {
            // The cut-in and mini HP UI objects are destroyed as whole GameObjects, and their
            // fields are nulled so later null checks see them as gone.
            Destroy( m_CutInEffect.gameObject );
            m_CutInEffect = null;
        }
        if ( m_BGCutInEffect != null )
        {
            Destroy( m_BGCutInEffect.gameObject );
            m_BGCutInEffect = null;
        }
        if ( m_BulletList != null )
        {
            m_BulletList.Clear();
        }
        if ( m_Gimmicks != null )
        {
            m_Gimmicks.Clear();
        }
        if ( m_BattleUiMiniHp != null )
        {
            Destroy( m_BattleUiMiniHp.gameObject );
            m_BattleUiMiniHp = null;
        }
    }
}
