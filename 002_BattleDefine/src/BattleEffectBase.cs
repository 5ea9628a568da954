/*
 * Drives the lifetime of a pooled or destroyable battle effect. Init places it, sets up its Spine
 * skeletons, bone traces, shader and animators, registers it with SQ_BattleCtrl, and derives a
 * destroy time from the configured time and speed. Each Update advances m_Time by the controller's
 * delta scaled by TimeScale. The configured TIME_MODE decides what sets m_CurrentDestroyTime:
 * Spine or BattleSpineAnimator completion, the author's attack, particles dying, or SetEnd. Once
 * IsEnd is true, CompleteEffect raises OnCompleteEvent, then either hands the effect to the
 * onComplete callback or calls DestroySelf. DestroySelf deactivates pooled instances back under
 * EffectParent, or destroys the GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
//-----------------------------------
/// <summary>
/// バトルエフェクトのベース
/// </summary>
public class BattleEffectBase : MonoBehaviour
{
    /// <summary>
    /// 時間モード
    /// </summary>
    protected enum TIME_MODE
    {
        NON,                //このスクリプトでは消滅させない
        ENDLESS,            //無限
        SPINE_END,          //Spine側のアニメーション終了
        SPINE_ANIMATOR_END, //スパインアニメータ終了
        PARTICLE_END,       //含まれるパーティクル終了
        BONE_TRACE_PARTICLE_END,   //含まれるパーティクル終了(BoneTrace使うやつ用)
        ON_PARENT_ATTACK,   //親の攻撃
        EFFECT_ROOT_PARENT_SPECIAL_MODE_CHANGE,       //親の発生キャラに特定のモード変更があったとき
        EFFECT_ROOT_PARENT_SPECIAL_MODE_CHANGE_SET_END,         //親の発生キャラに特定のモード変更があったとき、SetEndを使う
    }

    /// <summary>
    /// タイプ
    /// </summary>
    protected enum TYPE
    {
        /// <summary>
        /// Only SPINE_3D and NO_X_SIGN change the transform at the end of Init; PARTICLE and SPINE
        /// leave the placement as passed in.
        /// </summary>
        PARTICLE,
        SPINE,
        SPINE_3D, //sign -1のとき反転
        NO_X_SIGN,
    }


	//-------------------------------------
	// SerializeField
	[SerializeField] private float m_DestroyTime;
	/// <summary>
	/// Lifetime in seconds, measured against m_Time; a value of zero or less disables the time
	/// check in IsEnd, so only the damage condition can end the effect.
	/// </summary>
	protected float m_CurrentDestroyTime;
    [SerializeField] private TIME_MODE m_TimeMode;
    [SerializeField] protected TYPE m_Type;
    /// <summary>
    /// Per-prefab speed, multiplied by Init's animeSpeed into m_CurrentAnimeSpeed, which scales
    /// every Spine, particle and Animator speed set through TimeScale.
    /// </summary>
    [SerializeField] private float m_AnimeSpeed = 1.0f;
    /// <summary>
    /// Above zero, DestroySelf keeps the object for reuse by deactivating it instead of destroying
    /// it.
    /// </summary>
    [SerializeField] public int m_PoolNum;
	[SerializeField] protected SkeletonAnimation m_Spine;
	[SerializeField] protected List<SkeletonAnimation> m_SpineList;
    [SerializeField] protected List<ParticleSystem> m_ParticleList;
    /// <summary>
    /// Each entry is bound in Init to m_Spine or, without one, to the root parent's Anim, and is
    /// reattached under this object in DestroySelf.
    /// </summary>
    [SerializeField] protected BattleBoneTrace[] m_BaseBoneTraceList;

    //-------------------------------------
    // private 変数
    protected bool m_IsInit;
    /// <summary>
    /// Seconds elapsed since the last Init, advanced in Update and compared with
    /// m_CurrentDestroyTime.
    /// </summary>
    protected float m_Time;
    private BattleDefine.EFFECT_TURN_TYPE m_TurnType;
    private BattleCharacterBase m_RootParent;
    private bool m_IsEndWithAuthorDamage;
    private bool m_IsEndWithAuthorAttack;
    private BattleEventObjectShader m_AnimShader;
    private Animator[] m_Animators;
    protected BattleEffectSyncParentAnim m_SyncParentAnim;
    private Action<BattleEffectBase> m_OnComplete;
    /// <summary>
    /// Playback speed is the product of this and m_TimeScale; e.g. prefab speed 1.0, Init speed 2.0
    /// and TimeScale 0.5 give 1.0.
    /// </summary>
    private float m_CurrentAnimeSpeed = 1.0f;
    private float m_TimeScale = 1.0f;

    //-------------------------------------
    // Properties
    public List<ParticleSystem> ParticleList
    {
        get{return m_ParticleList;}
    }
    public BattleCharacterBase RootParent
    {
        get{return m_RootParent;}
    }
    public BattleEventObjectShader AnimShader
    {
        get {return m_AnimShader;}
    }
    public Action<BattleEffectBase> OnComplete
    {
        get {return m_OnComplete;}
    }
    public event Action<BattleEffectBase> OnCompleteEvent;
    public bool IsTimeScaleStop{get;set;} // 時間の経過が停止するフラグ

    //-------------------------------------
    // パブリックメンバ変数
    public virtual bool IsEnd
    {
        // True once m_Time passes a positive destroy time, e.g. 1.5 ends on the first frame m_Time
        // exceeds 1.5, or at once when the effect ends with its author's damage and that author is
        // currently damaged.
        get{return (m_CurrentDestroyTime > 0.0f && m_Time > m_CurrentDestroyTime) ||
                           (m_IsEndWithAuthorDamage && m_RootParent != null && m_RootParent.IsDamage);}
    }
    public virtual float TimeScale
    {
        get{return m_TimeScale;}
        // Pushes value times m_CurrentAnimeSpeed to every non-null Spine, particle and Animator;
        // null lists are skipped.
        set
        {
            m_TimeScale = value;
            if(m_SpineList != null)
            {
                for(int cnt = 0; cnt < m_SpineList.Count; cnt++)
                {
                    if(m_SpineList[cnt] != null)
                    {
                        m_SpineList[cnt].timeScale = value * m_CurrentAnimeSpeed;
                    }
                }
            }
            if(m_ParticleList != null)
            {
                for(int cnt = 0; cnt < m_ParticleList.Count; cnt++)
                {
                    if (m_ParticleList[cnt] != null)
                    {
                        m_ParticleList[cnt].playbackSpeed = value * m_CurrentAnimeSpeed;
                    }
                }
            }
            if(m_Animators != null)
            {
                for(int cnt = 0; cnt < m_Animators.Length; cnt++)
                {
                    if(m_Animators[cnt] != null)
                    {
                        m_Animators[cnt].speed = value * m_CurrentAnimeSpeed;
                    }
                }
            }
        }
    }
    public float CurrentTime
    {
        get{return m_Time;}
    }
    /// <summary>
    /// Write-only override of the current lifetime; SetEnd uses it to end at the present m_Time.
    /// </summary>
    public virtual float DestroyTime
    {
        set
        {
            m_CurrentDestroyTime = value;
        }
    }
    /// <summary>
    /// When true, Update advances with the unscaled game delta and ignores hit stop;
    /// Init(onComplete) sets it to true on every initialisation.
    /// </summary>
    public bool UseNoScaleTime{get;set;}

	//-------------------------------------
	// public関数
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="animeSpeed">アニメーションのスピード</param>
	/// <param name="animeOffsetTime">アニメーションのスタート時間</param>
	/// <param name="pos">ポジション</param>
	/// <param name="angle">角度</param>
	/// <param name="sign">向き</param>
	/// <param name="turnType">向きによって変わるか</param>
	/// <param name="scale">スケール</param>
	/// <param name="color">カラー</param>
	public void Init(string animeName, float animeSpeed, float animeOffsetTime, Vector3 pos, Vector3 angle, int sign, BattleDefine.EFFECT_TURN_TYPE turnType, Vector3 scale, Color color, Action<BattleEffectBase> onComplete = null)
	{
		// The short form passes timeScale 1, no root parent and no author-linked ending.
		Init(animeName, animeSpeed, 1.0f, animeOffsetTime, pos, angle, sign, turnType, scale, color, null, false, false, onComplete);
	}

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="animeSpeed">アニメーションのスピード</param>
    /// <param name="animeOffsetTime">アニメーションのスタート時間</param>
    /// <param name="pos">ポジション</param>
    /// <param name="angle">角度</param>
    /// <param name="sign">向き</param>
    /// <param name="turnType">向きによって変わるか</param>
    /// <param name="scale">スケール</param>
    /// <param name="color">カラー</param>
	public virtual void Init(string animeName, float animeSpeed, float timeScale, float animeOffsetTime, Vector3 pos, Vector3 angle, int sign, BattleDefine.EFFECT_TURN_TYPE turnType, Vector3 scale, Color color, BattleCharacterBase rootParent, bool isEndWithAuthorDamage, bool isEndWithAttack, Action<BattleEffectBase> onComplete = null)
    {
        // Captured before m_IsInit is set, so re-initialising a pooled instance resets its Spine
        // animations even when the animation name is unchanged.
        bool isFirstInit = !m_IsInit;
		m_IsInit = true;
		transform.localPosition = pos;
		transform.localEulerAngles = angle;
		transform.localScale = scale;
		m_TurnType = turnType;

        // Resets time, time scale and callback and registers with SQ_BattleCtrl, before the speed
        // and destroy time below are computed.
        Init(onComplete);

        m_RootParent = rootParent;
        m_IsEndWithAuthorDamage = isEndWithAuthorDamage;
        m_IsEndWithAuthorAttack = isEndWithAttack;
        m_CurrentAnimeSpeed = m_AnimeSpeed * animeSpeed;

        // Uses the serialized m_Spine as it stands here; without one, rootParent is read for its
        // Anim, so it must be non-null.
        for(int cnt = 0; cnt < m_BaseBoneTraceList.Length; cnt++)
        {
            if(m_Spine != null)
            {
                m_BaseBoneTraceList[cnt].Init(m_Spine);
            }
            else
            {
                m_BaseBoneTraceList[cnt].Init(rootParent.Anim);
            }
        }

		if(m_SpineList == null)
		{
			m_SpineList = new List<SkeletonAnimation>();
		}

        if(m_Spine == null)
        {
            m_Spine = GetComponent<SkeletonAnimation>();
        }

        // The main skeleton is put first in the list once, so repeated Init calls on a pooled
        // instance add no duplicates.
        if(m_Spine != null &&
           m_SpineList.Exists(x => x == m_Spine) == false)
        {
            m_SpineList.Insert(0, m_Spine);
        }

		for(int cnt = 0; cnt < m_SpineList.Count; cnt++)
		{
			if(m_SpineList[cnt] != null)
			{
                bool isAnimChange = false;
				// An empty name keeps each skeleton's current animation; isAnimChange turns true
				// only when a previous name existed and differs.
				if(!string.IsNullOrEmpty(animeName))
				{
                    if(m_SpineList[cnt].AnimationName != null && m_SpineList[cnt].AnimationName != animeName)
                    {
                        isAnimChange = true;
                    }
					m_SpineList[cnt].AnimationName = animeName;
                }
                // Reset replays from the start; it is skipped only on the very first Init when the
                // animation is unchanged.
                if(isFirstInit == false || isAnimChange)
                {
                    m_SpineList[cnt].Reset();
                }

                if (m_TimeMode == TIME_MODE.SPINE_END)
                {
                    // Any listed skeleton's completion fixes the end time at the current m_Time.
                    m_SpineList[cnt].state.Complete += AnimationCompleted;
                }
                if (animeOffsetTime != 0.0f)
                {
                    // Starts track 0 part-way through; an offset of 0.2 begins the animation 0.2
                    // seconds in.
                    m_SpineList[cnt].state.GetCurrent(0).Time = animeOffsetTime;
                }
                m_SpineList[cnt].skeleton.SetColor(color);
            }
        }

        // A monochrome buff on the root parent's own root wins over a gimmick field shader.
        // Otherwise a shader created earlier is set back to normal, which matters when a pooled
        // instance is reused.
        BattleDefine.SHADER_TYPE shaderType = BattleDefine.SHADER_TYPE.NORMAL;

        if(m_RootParent != null && m_RootParent.RootParent.Buff != null && m_RootParent.RootParent.Buff.IsBuff(BattleDefine.BUFF_ID.BODY_MONOCHROME))
        {
            shaderType = BattleDefine.SHADER_TYPE.MONOCHROME;
        }
        else if(m_RootParent != null && m_RootParent.RootParent.CharacterType == BattleCharacterBase.CHARACTER_TYPE.GIMMICK && SQ_BattleCtrl.Instance.Map.FieldParam.ShaderObj != null)
        {
            shaderType = SQ_BattleCtrl.Instance.Map.FieldParam.ShaderObj.ShaderType;
        }

        if(shaderType != BattleDefine.SHADER_TYPE.NORMAL)
        {
            InitAnimShader();
            if(AnimShader != null)
            {
                AnimShader.SetShader(shaderType);
            }
        }
        else if(AnimShader != null)
        {
            AnimShader.SetShader(BattleDefine.SHADER_TYPE.NORMAL);
        }

        // Faster animation shortens life: destroy time 2.0 at speed 2.0 gives 1.0 second. With
        // animeSpeed 0 and a positive destroy time, the float result is infinity and the effect
        // never ends by time.
        m_CurrentDestroyTime = m_DestroyTime / animeSpeed;

        // Ending with the author's attack disables the timer until OnAttack fires; rootParent must
        // then be non-null.
        if(m_IsEndWithAuthorAttack == true)
        {
            m_CurrentDestroyTime = 0.0f;
            rootParent.AttackCollider.OnAttack += OnAttack;
        }

        // Animators are collected only for effects with 3D-support or animator components, so
        // TimeScale can reach them.
        if(GetComponent<BattleEffect3DSupport>() != null || GetComponent<BattleEffectAnimator>() != null)
        {
            m_Animators = GetComponentsInChildren<Animator>();
        }
        
        m_SyncParentAnim = GetComponent<BattleEffectSyncParentAnim>();

        // Applied after m_CurrentAnimeSpeed and m_Animators are set, so every player gets the
        // combined speed.
        TimeScale = timeScale;

        // These modes need a BattleSpineAnimator on m_Spine; its completion fixes the end time.
        if(m_TimeMode == TIME_MODE.SPINE_ANIMATOR_END || m_TimeMode == TIME_MODE.EFFECT_ROOT_PARENT_SPECIAL_MODE_CHANGE_SET_END)
        {
            m_Spine.GetComponent<BattleSpineAnimator>().OnComplete += BattleAnimationCompleted;
        }

        switch (m_Type)
        {
            case TYPE.PARTICLE:
                break;
            case TYPE.SPINE:
                break;
            case TYPE.SPINE_3D:
                // Facing left mirrors a 3D effect by turning it 180 degrees around Y and negating
                // the x scale.
                if(sign < 0)
                {
                    transform.localEulerAngles = angle + new Vector3(0.0f, 180.0f, 0.0f);
                    scale.x = -scale.x;
                    transform.localScale = scale;
                }
                break;
            case TYPE.NO_X_SIGN:
                // Keeps x positive, so a left-facing sign never mirrors this effect.
                if(sign < 0)
                {
                    scale.x = Mathf.Abs(scale.x);
                    transform.localScale = scale;
                }
                break;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(Action<BattleEffectBase> onComplete)
    {
        // Shared by every Init path, including subclasses that skip the full Init; it registers
        // with SQ_BattleCtrl again on each call.
        m_OnComplete = onComplete;
        m_TimeScale = 1.0f;
        m_Time = 0.0f;
        UseNoScaleTime = true;
        SQ_BattleCtrl.Instance.AddEffect(this);
    }

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="onComplete"></param>
	public void ResetComplete(Action<BattleEffectBase> onComplete = null)
	{
		// Replaces the completion callback; with null, CompleteEffect pools or destroys the effect
		// itself.
		m_OnComplete = onComplete;
	}
	
    /// <summary>
    /// Update
    /// </summary>
    protected virtual void Update()
    {
        // 反転のチェック.
        if (m_TurnType == BattleDefine.EFFECT_TURN_TYPE.ALWAYS_RIGHT && transform.parent != null)
        {
            // While the parent is mirrored, ALWAYS_RIGHT forces a negative x scale so the two
            // flips cancel on screen.
            if (transform.parent.localScale.x < 0.0f)
            {
                Vector3 scale = transform.localScale;
                scale.x = Mathf.Abs(scale.x) * -1.0f;
                transform.localScale = scale;
            }
        }

        if(SQ_BattleCtrl.Instance != null)
        {
            if(UseNoScaleTime == true)
            {
                // Unscaled time ignores the parent's hit stop; scaled time pauses while the root
                // parent is in hit stop.
                m_Time += SQ_BattleCtrl.Instance.GameDeltTimeNoScale * m_TimeScale;
            }
            else if(m_RootParent == null || m_RootParent.IsHitStop == false)
            {
                m_Time += SQ_BattleCtrl.Instance.GameDeltTime * m_TimeScale;
            }
        }

        // Bone-trace effects check only isPlaying; the others use IsAlive(true), which includes
        // child systems. When nothing plays, including an empty list, a destroy time of 0.01 lets
        // IsEnd succeed once m_Time exceeds it.
        if(m_TimeMode == TIME_MODE.PARTICLE_END || m_TimeMode == TIME_MODE.BONE_TRACE_PARTICLE_END)
        {
            bool isParticle = false;
            for(int cnt = 0; cnt < m_ParticleList.Count; cnt++)
            {
                if (m_TimeMode == TIME_MODE.BONE_TRACE_PARTICLE_END)
                {
                    isParticle |= m_ParticleList[cnt].isPlaying;
                }
                else {
                    isParticle |= m_ParticleList[cnt].IsAlive(true);
                }
                if(isParticle)
                {
                    break;
                }
            }
            if (isParticle == false)
            {
                m_CurrentDestroyTime = 0.01f;
            }
        }

        // Checked after time and particle updates, so an end found this frame completes at once.
        if(IsEnd == true)
        {
            CompleteEffect();
        }
    }

    /// <summary>
    /// Endするフレームを設定する
    /// </summary>
    public virtual void SetEnd()
    {
        if(CurrentTime <= 0)
        {
            // 生成された最初のフレームの場合
            // update を回すまで再生が開始されない場合があり、
            // そのまま delete すると破棄されない事故が起きるので、
            // 破棄条件に Time > 0 も入れておいて
            // 最初のフレームなら false でスルーして必ず 1 フレーム回ってから破棄する。
            DestroyTime = 0.01f;
        }
        else
        {
            // Later frames end as soon as m_Time grows past its current value, normally on the
            // next Update.
            DestroyTime = CurrentTime;
        }
    }

    /// <summary>
    /// 次のアイドルアニメへ
    /// </summary>
    public virtual void SetNextLoopAnim()
    {
    }

    public virtual void OnSwitchIn()
    {
        ;
    }
    public virtual void OnSwitchOut()
    {
        ;
    }

    /// <summary>
    /// モード変更イベントが飛んだときに呼ばれる
    /// </summary>
    /// <param name="mode"></param>
    public virtual void OnParentModeChange(BattleDefine.CHARA_MODE mode)
    {
        // Skill recovery speed-up modes are ignored. Any other mode change ends the effect,
        // directly or through SetEnd so subclasses can play their outro.
        if(m_TimeMode == TIME_MODE.EFFECT_ROOT_PARENT_SPECIAL_MODE_CHANGE  ||
           m_TimeMode == TIME_MODE.EFFECT_ROOT_PARENT_SPECIAL_MODE_CHANGE_SET_END)
        {
            if(mode == BattleDefine.CHARA_MODE.SKILL_RECOVERY_SPEED_UP ||
               mode == BattleDefine.CHARA_MODE.SKILL_RECOVERY_SPEED_UP_BEFORE)
            {
                return;
            }
            
            if(m_TimeMode == TIME_MODE.EFFECT_ROOT_PARENT_SPECIAL_MODE_CHANGE_SET_END)
            {
                SetEnd();
            }
            else
            {
                CompleteEffect();
            }
        }
    }

    /// <summary>
    /// 自分の親がアニメーションを変えたときに呼ばれる
    /// </summary>
    /// <param name="animName"></param>
    public void OnParentSetAnim(string animName)
    {
        // Forwarded only when Init found a BattleEffectSyncParentAnim component.
        if(m_SyncParentAnim != null)
        {
            m_SyncParentAnim.OnParentSetAnim(animName);
        }
    }

    /// <summary>
    /// エフェクト再生の終了
    /// </summary>
    public void CompleteEffect()
    {
        // Listeners run before the callback. A callback takes over cleanup, since DestroySelf runs
        // only when there is none.
        if(OnCompleteEvent != null)
        {
            OnCompleteEvent(this);
        }

        if(m_OnComplete != null)
        {
            m_OnComplete(this);
        }
        else
        {
            DestroySelf();
        }
    }

    /// <summary>
    /// 自分を消す
    /// </summary>
    public virtual void DestroySelf(bool fromComplete = false)
    {
        // Unsubscribes only while the effect is still waiting for the attack, since OnAttack
        // already removes itself and clears the flag.
        if(m_IsEndWithAuthorAttack == true && m_RootParent != null && m_RootParent.AttackCollider != null)
        {
            m_RootParent.AttackCollider.OnAttack -= OnAttack;
        }

        for(int cnt = 0; cnt < m_BaseBoneTraceList.Length; cnt++)
        {
            if(m_BaseBoneTraceList[cnt] != null)
            {
                // Bone traces are reattached so they are pooled or destroyed together with this
                // object.
                m_BaseBoneTraceList[cnt].transform.parent = gameObject.transform;
            }
        }

        if (m_PoolNum > 0 && SQ_BattleCtrl.Instance != null)
        {
            // Pooled objects return to normal shading and to EffectParent, so the next Init starts
            // from a neutral state.
            if(m_AnimShader != null && m_AnimShader.ShaderType != BattleDefine.SHADER_TYPE.NORMAL)
            {
                m_AnimShader.SetShader(BattleDefine.SHADER_TYPE.NORMAL);
            }
            gameObject.SetActive(false);
            if(SQ_BattleCtrl.Instance.EffectParent != transform.parent)
            {
                transform.SetParent(SQ_BattleCtrl.Instance.EffectParent, false);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

	//-------------------------------------
	// protected関数
    /// <summary>
    /// アニメーションが終わったときに呼ばれる
    /// </summary>
    protected void AnimationCompleted(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        if(m_TimeMode == TIME_MODE.SPINE_END)
        {
            // The end time becomes the current time, so IsEnd turns true on the next advance of
            // m_Time.
            m_CurrentDestroyTime = m_Time;
            m_Spine.state.Complete -= AnimationCompleted;
        }
    }

    /// <summary>
    /// アニメーションが終わったときに呼ばれる
    /// </summary>
    protected void BattleAnimationCompleted()
    {
        if(m_TimeMode == TIME_MODE.SPINE_ANIMATOR_END || m_TimeMode == TIME_MODE.EFFECT_ROOT_PARENT_SPECIAL_MODE_CHANGE_SET_END)
        {
            m_CurrentDestroyTime = m_Time;
            m_Spine.GetComponent<BattleSpineAnimator>().OnComplete -= BattleAnimationCompleted;
        }
    }

	//-------------------------------------
	// private関数
    /// <summary>
    /// Authorの攻撃判定時に呼ばれる
    /// </summary>
    private void OnAttack()
    {
        // Ends at the current time and clears the flag, so DestroySelf does not unsubscribe a
        // second time.
        m_CurrentDestroyTime = m_Time;
        m_RootParent.AttackCollider.OnAttack -= OnAttack;
        m_IsEndWithAuthorAttack = false;
    }
    
	/// <summary>
	/// アニメシェーダーの初期
	/// </summary>
	public void InitAnimShader()
	{
		// Created lazily and once; later calls keep the same shader object.
		if(m_AnimShader != null)
		{
			return;
		}
		m_AnimShader = new BattleEventObjectShader();
		m_AnimShader.Init(gameObject);
	}

    public virtual void ShowEffect(bool isShow)
    {
        // Subclasses extend this to toggle objects that may sit outside this hierarchy.
        gameObject.SetActive(isShow);
    }
}
