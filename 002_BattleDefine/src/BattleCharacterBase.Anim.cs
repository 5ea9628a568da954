/*
 * Builds and drives a battle character's two Spine skeletons: a main one and an effect one, both
 * created from the same prefab. It hooks the main skeleton's completion and event callbacks, and
 * attaches billboards, color holders and shaders. SetAnim maps a motion name through master data
 * before playing it, and returns whether playback counts as already finished. That end state
 * reaches IsEndAnime through either the completion callback or the countdown in UpdateAnim. Spine
 * events spawn effects, replay effect data or play sounds. The shader type is pushed down to
 * bullets, gimmicks and effects, and effect data and the bullet pool are managed here.
 */
using BattleDefine;
using UnityEngine;
using System;
using System.Collections.Generic;
using Spine;

public partial class BattleCharacterBase : MonoBehaviour
{
	/// <summary>
	/// 出現時の各アニメーションの初期化
	/// </summary>
	/// <param name="animPrefab">Anim prefab.</param>
	/// <param name="shaderType">Shader type.</param>
	private void InitAnim(GameObject animPrefab, string skin_name, BattleDefine.SHADER_TYPE shaderType, string anim_name = null)
	{
		// Returns at once when animation was pre-initialised, so none of the setup below runs,
		// including the callback registration.
		if (m_IsPreInitAnim) return;
		// Without an explicit anim parent, the character's own transform holds the skeleton
		// objects.
		if (m_AnimParent == null) m_AnimParent = transform;
		m_StatusColor = Color.white;
		if (animPrefab != null)
		{
			GameObject go = null;
			// A BattlePlayer reparents the passed object itself; every other character gets a
			// fresh instance of it.
			if (this as BattlePlayer != null)
			{ // プレイヤーの場合
				go = animPrefab;
			}
			else
			{
				go = GameObject.Instantiate(animPrefab);
			}
			go.transform.SetParent(m_AnimParent.transform, false);
			// The skeleton is taken from the object directly, or else from the m_Anim field of a
			// BattleEnemyImageParam on it; with neither, m_Anim stays null.
			m_Anim = go.GetComponent<SkeletonAnimation>();
            if (m_Anim == null)
            {
                BattleEnemyImageParam ebd = go.GetComponent<BattleEnemyImageParam>();
                if (ebd != null)
                {
                    m_Anim = ebd.m_Anim;
                }
            }
			// A second instance is made in every case for the effect layer, and its skeleton is
			// resolved the same way.
			go = GameObject.Instantiate(animPrefab);
			go.transform.SetParent(m_AnimParent.transform, false);
			m_EffectAnim = go.GetComponent<SkeletonAnimation>();
            if (m_EffectAnim == null)
            {
                BattleEnemyImageParam ebd = go.GetComponent<BattleEnemyImageParam>();
                if (ebd != null)
                {
                    m_EffectAnim = ebd.m_Anim;
                }
            }
            // animationが存在しないと落ちるので一度Animationする
			if (!string.IsNullOrEmpty(anim_name))
			{
				m_Anim.AnimationName = anim_name;
				m_EffectAnim.AnimationName = anim_name;
			}
            // The literal text "null" counts as no skin name and leaves initialSkinName untouched.
            if (!string.IsNullOrEmpty(skin_name) && skin_name != "null")
            {
                m_Anim.initialSkinName = skin_name;
                m_EffectAnim.initialSkinName = skin_name;
            }


            
            // Reset runs after the animation name and skin are assigned, so the rebuilt state uses
            // them.
            if (m_Anim != null && m_Anim.state != null)
            {
                m_Anim.Reset();
            }
		}
        // Complete and Event are hooked only on the main skeleton, so the effect skeleton never
        // calls AnimationCompleted or AnimationEvent.
        if (m_Anim != null && m_Anim.state != null)
        {
            m_Anim.state.Complete += AnimationCompleted;
            m_Anim.state.Event += AnimationEvent;
        }
        // Slot 0 holds the color holder for m_Anim and slot 1 the one for m_EffectAnim; a slot
        // stays null when its skeleton is missing.
        m_AnimColor = new BattleEventObjectColor[2];
        if (m_Anim != null)
        {
            // An existing BattleBillboard is reused with its own settings; only a newly added one
            // is set to AUTO_UPDATE_ROT_X.
            if (m_IsBillBoard)
            {
                m_AnimEventObject = m_Anim.gameObject.GetComponent<BattleBillboard>();
                if (m_AnimEventObject == null) {
                    m_AnimEventObject = m_Anim.gameObject.AddComponent<BattleBillboard>();
                    m_AnimEventObject.AutoUpdateFlag = BattleBillboard.AUTO_UPDATE.AUTO_UPDATE_ROT_X;
                }
            }
            m_AnimColor[0] = new BattleEventObjectColor();
            m_AnimColor[0].Init(m_Anim.gameObject);
        }
        if (m_EffectAnim != null)
        {
            if (m_IsEffectBillBoard)
            {
                m_EffectAnimEventObject = m_EffectAnim.gameObject.GetComponent<BattleBillboard>();
                if (m_EffectAnimEventObject == null) {
                    m_EffectAnimEventObject = m_EffectAnim.gameObject.AddComponent<BattleBillboard>();
                    m_EffectAnimEventObject.AutoUpdateFlag = BattleBillboard.AUTO_UPDATE.AUTO_UPDATE_ROT_X;
                }
            }
            m_AnimColor[1] = new BattleEventObjectColor();
            m_AnimColor[1].Init(m_EffectAnim.gameObject);
        }
        // Any type other than SPRITE builds the shader holder, then applies the shader manager's
        // world shader type rather than the shaderType argument.
        if (shaderType != BattleDefine.SHADER_TYPE.SPRITE)
        {
            // 単色アニメーション
            InitAnimShader();
            AnimShader.SetShader(SQ_BattleCtrl.Instance.ShaderManager.WorldShaderType);
        }
        // Both skeletons move to the "normal" skin; SetAnimSkin does nothing for skeletons whose
        // data lacks that skin.
        if (m_Anim != null)
        {
            SetAnimSkin(m_Anim, "normal");
        }
        if (m_EffectAnim != null)
        {
            SetAnimSkin(m_EffectAnim, "normal");
        }
        // Particle systems under the anim parent, including the new skeleton instances, are
        // gathered only the first time and kept on later calls.
        if (m_EffectParticles == null)
        {
            m_EffectParticles = m_AnimParent.GetComponentsInChildren<ParticleSystem>();
        }


        m_IsShowBuffInNextMotion = false;
      
    }
    
    /// <summary>
    /// アニメーション毎の更新処理
    /// </summary>
    private void UpdateAnim()
    {
		// m_IsEndAnimCount is a countdown in game-time seconds, and a negative value means idle.
		// For example, 0.5 with 0.2-second frames goes to 0.3, then 0.1, then -0.1; at that point
		// IsEndAnime is set and the counter is parked at -1, so it fires once.
		if (m_IsEndAnimCount >= 0)
		{
			float deltaTime = GameDeltaTime;

			m_IsEndAnimCount -= deltaTime;
			if (m_IsEndAnimCount <= 0f)
			{
				IsEndAnime = true;
				m_IsEndAnimCount = -1;
			}
		}
    }

    /// <summary>
    /// アニメーションセット
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="name">Name.</param>
    protected virtual bool SetAnim(int index, string name, BattleEventObjectColor eventObj)
    {
        // Index 0 selects the main skeleton, and any other index selects the effect skeleton.
        return SetAnim(index == 0 ? m_Anim : m_EffectAnim, name, eventObj);
    }

	/// <summary>
	/// Returns false only when track 0 of the newly set animation has a positive endTime. It
	/// returns true for no skeleton, an empty name, "continue", or a name the skeleton lacks.
	/// </summary>
	protected virtual bool SetAnim(SkeletonAnimation anim, string name, BattleEventObjectColor eventObj)
    {
        BattleExtensionHandle extensionHandle = GetComponent<BattleExtensionHandle>();
        // For players, and for characters flagged ANIM_RESET_IS_NULL, a null name becomes "null".
        // It then passes the empty check and is mapped below, instead of hiding the skeleton.
        if (this as BattlePlayer != null ||
            (extensionHandle != null && extensionHandle.IsExceptionHandle(BattleExtensionHandle.ExceptionHandle.ANIM_RESET_IS_NULL)))
        {
            if (name == null)
            {
                // プレイヤーの場合は必ずリセットする
                name = "null";
            }
        }
        bool isEndAnimation = true;
        if (anim != null)
        {
            if (!string.IsNullOrEmpty(name))
            {
                // The name actually played is the one mapped by motion_anim_mast_Proxy for
                // MotionAnimId. A mapped result of "continue" keeps the current animation and only
                // refreshes timeScale.
                name = motion_anim_mast_Proxy.Get_anim(MotionAnimId, name);
                if (name == "continue")
                {
                    anim.timeScale = AnimeSpeed;
                }
                else
                {
                    anim.gameObject.SetActive(true);
                    // A mapped name missing from the skeleton data leaves the object active and
                    // the animation unchanged.
                    if (anim.state.Data.skeletonData.FindAnimation(name) != null)
                    {
                        // LOOP loops both skeletons, ANIME2_ONLY loops only the effect skeleton,
                        // and other types play once; without motion data the previous loop flag
                        // stays.
                        if (m_BattleMotionData != null)
                        {
                            // effect系は原則Loopしない
                            if (m_BattleMotionData.Loop == BattleDefine.LOOP_TYPE.LOOP || (m_BattleMotionData.Loop == BattleDefine.LOOP_TYPE.ANIME2_ONLY && m_EffectAnim == anim))
                            {
                                anim.loop = true;
                            }
                            else
                            {
                                anim.loop = false;
                            }
                        }
                        anim.AnimationName = name;

                        // アニメーション出現時に全ての状態は破棄して再生する
                        if (IsResetOnChangeAnim)
                        {
                            // Only the main skeleton gets its Complete and Event handlers
                            // registered again after Reset, which matches InitAnim.
                            anim.Reset();
                            // 毎回Reset()後に再登録
                            if (m_Anim == anim && m_Anim != null && m_Anim.state != null)
                            {
                                m_Anim.state.Complete += AnimationCompleted;
                                m_Anim.state.Event += AnimationEvent;
                            }
                        }
                        // アニメーション速度を再計算
                        anim.timeScale = AnimeSpeed;
                        // 色情報を設定する
                        if (eventObj != null) anim.skeleton.SetColor(eventObj.Current);
                        // アニメーション終了フラグを設定する
                        if (anim.state != null)
                        {
                            // Only track 0 is checked; an entry with an endTime of 0 or less
                            // leaves the result true.
                            TrackEntry te = anim.state.GetCurrent(0);
                            if (te != null && te.endTime > 0)
                            {
                                isEndAnimation = false;
                            }
                        }
                    }
                }
                // Child effects hear only about changes on the main skeleton. They receive the
                // mapped name, which may be "continue" or one the skeleton does not have.
                if (anim == m_Anim && m_ChildEffects != null)
                {
                    for (int i = 0; i < m_ChildEffects.Count; i++)
                    {
                        if (m_ChildEffects[i] != null)
                        {
                            m_ChildEffects[i].OnParentSetAnim(name);
                        }
                    }
                }
            }
            else
            {
                // An empty name hides this skeleton, and a later call with a mapped name other
                // than "continue" activates it again.
                anim.gameObject.SetActive(false);
            }
        }

        return isEndAnimation;
    }

    protected void SetAnimSkin(SkeletonAnimation anim, string skinName)
    {
        // The skin switches only when the state exists, the data has that skin, and it differs
        // from initialSkinName, which serves as the record of the current skin.
        if (anim != null && anim.state != null && anim.state.Data.skeletonData.FindSkin(skinName) != null)
        {
            if (anim.initialSkinName != skinName)
            {
                anim.initialSkinName = skinName;
                anim.skeleton.SetSkin(skinName);
            }
        }
    }

    /// <summary>
    /// アニメーションのエフェクトをセットする
    /// </summary>
    public void InitAnimShader()
    {
        m_AnimShader = new BattleEventObjectShader();
        // Players drive the shader through the two skeletons; other characters drive it through
        // their whole GameObject.
        if (this is BattlePlayer)
        {
            m_AnimShader.Init(m_Anim, m_EffectAnim);
        }
        else
        {
            m_AnimShader.Init(gameObject);
        }
    }
    /// <summary>
    /// 单キャラスプライトShaderの設置
    /// </summary>
    /// <param name="shaderType">Shader type.</param>
    public void SetShaderWithChildren(BattleDefine.SHADER_TYPE shaderType)
    {
        // The shader holder is created lazily, then the same type is pushed to bullets, gimmicks
        // and effects, skipping null entries.
        if (AnimShader == null) InitAnimShader();
        AnimShader.SetShader(shaderType);
        // 弾のタイプ更新
        List<BattleBullet> waitList = m_BulletList;
        for (int i = 0; i < waitList.Count; i++)
        {
            if (waitList[i] == null) continue;
			waitList[i].SetShaderWithChildren(shaderType);
        }
        // ギミックのタイプ更新
        for (int i = 0; i < m_Gimmicks.Count; i++)
        {
            if (m_Gimmicks[i] == null) continue;
			m_Gimmicks[i].SetShaderWithChildren(shaderType);
        }
        List<BattleEffectBase> waitListMat = m_Effects;
        for (int i = 0; i < waitListMat.Count; i++)
        {
            if (waitListMat[i] == null) continue;
			// Effects without a shader holder get one before the shader type is applied.
			if (waitListMat[i].AnimShader == null)
			{
				waitListMat[i].InitAnimShader();
			}
            bool isIgnoreMonochormShader = false;
            // An effect keeps its current shader when a buff with the same effect has a count-down
            // type that ignores the monochrome shader.
            if( Buff != null){
                // バフと対応してら抜く
            
                BattleBuffData has_same_effect_data = Buff.GetSameEffectBuffData(waitListMat[i]);
                if (has_same_effect_data != null && has_same_effect_data.CountDownType.IsIgnoreMonochormShaderCountDownType())
                {
                    isIgnoreMonochormShader = true;
                }
            }
			if (waitListMat[i].AnimShader != null && !isIgnoreMonochormShader)
			{
				waitListMat[i].AnimShader.SetShader(shaderType);
			}
        }
    }

    /// <summary>
    /// アニメーションの表示設定(透過込み)
    /// </summary>
    /// <param name="isShow">If set to <c>true</c> is show.</param>
    public void SetAnimActive(bool isShow)
    {
        if (m_Anim != null) m_Anim.gameObject.SetActive(isShow);
        if (m_EffectAnim != null) m_EffectAnim.gameObject.SetActive(isShow);
    }
    /// <summary>
    /// アニメーション（共通コールバック）
    /// </summary>
    /// <param name="state">State.</param>
    /// <param name="trackIndex">Track index.</param>
    /// <param name="loopCount">Loop count.</param>
    public void AnimationCompleted(Spine.AnimationState state, int trackIndex, int loopCount)
	{
        // 固定時間再生中は制御しない
        if (ConstAnimeSpeedTime <= 0) IsEndAnime = true;
    }

    /// <summary>
    /// アニメーションイベント
    /// </summary>
    /// <param name="state">State.</param>
    /// <param name="trackIndex">Track index.</param>
    /// <param name="e">E.</param>
    public void AnimationEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		// Events are dispatched by name: "anime_effect" spawns an effect, "play_effect" replays
		// the current effect data, and "se" plays a sound. Other names are ignored.
		if (e.Data.Name == "anime_effect")
		{
            // The event string must name an animation in the main skeleton's data. The spawned
            // effect goes under the controller's effect parent, is tracked in m_Effects and gets
            // OnEffectDelete as its callback.
            if (m_Anim.state.Data.skeletonData.FindAnimation(e.String) != null)
            {
                BattleAnimeEffect go = UnityEngine.Object.Instantiate(SQ_BattleCtrl.Instance.AnimeEffectPrefab) as BattleAnimeEffect;
                go.transform.SetParent(SQ_BattleCtrl.Instance.EffectParent, false);
                Vector3 localPos = transform.localPosition;
                Vector3 localRot = transform.localEulerAngles;
                Vector3 localScale = transform.localScale;
                // An event int of 2 takes rotation and scale from RootParent but keeps this
                // character's position; 0 and any other value use this character's own local
                // transform.
                switch (e.Int)
                {
                    case 0: // 単体
                        break;
                    case 2: // 反転していない子
                        localRot = RootParent.transform.localEulerAngles;
                        localScale = RootParent.transform.localScale;
                        break;
                }
                go.Init(this, m_Anim, e.String, localPos, localRot, localScale, MoveSign, OnEffectDelete);
                m_Effects.Add(go);
            }
            else
            {
                m_BaseDebug.LogError("Error NotFound anime_effect Anime=" + e.String);
            }
		}
		else if (e.Data.Name == "play_effect")
		{
			// Only spine-driven effect data is replayed from an event, starting at time 0 with
			// isCallBackForce set.
			if (m_BattleEffectData != null && m_BattleEffectData.IsSpineEffect)
			{
				PlayEffect(m_BattleEffectData, 0f, true);
			}
		}
        else if (e.Data.Name == "se")
        {
            // While the "swamp" buff is active, a fixed sound id plays at volume and pitch 1 in
            // place of m_BattleSeData.
            if (Buff != null && Buff.IsBuff(battle_buff_mast_Proxy.Get_buff_mast_VO_From_id("swamp", false)))
            {
                SQ_BattleCtrl.Instance.SoundManager.PlaySe("se055", transform.localPosition, 1f, 1f);
            }
            else if (m_BattleSeData != null)
            {
                SQ_BattleCtrl.Instance.SoundManager.PlaySe(m_BattleSeData.SeId, transform.localPosition, m_BattleSeData.Volume, m_BattleSeData.Pitch);
            }
        }
    }


	public List<BattleBullet> BulletList { get { return m_BulletList; } }
	/// <summary>
	/// 最後に出現した弾（コンボラベルなどの出現位置計算用）
	/// </summary>
	/// <value>The last bullet.</value>
	private BattleBullet LastBullet
	{
		// Returns the most recently appended bullet, or null when the list is empty.
		get { return m_BulletList.Count > 0 ? m_BulletList[m_BulletList.Count-1] : null; }
	}

    /// <summary>
    /// エフェクト初期化(弾以外の物も含む)
    /// </summary>
	private void PostInitEffectAfterEffect()
	{
		// 特定からInitEffect()が呼ばれた場合は、生成済みの
		// m_BattleBulletPoolを使用する
		if (m_BattleBulletPool == null && !(this is BattleBullet))
		{
			// The pool is built once per non-bullet character; BattleBullet instances never build
			// their own.
			m_BattleBulletPool = new BattleBulletPool();
			m_BattleBulletPool.Init(m_BattleMaster, this);
		}
	}

    /// <summary>
    /// 攻撃エフェクトデータ更新
    /// </summary>
	private void UpdateEffectData(BattleEffectData oldEffectData, List<BattleEffectData> effectDatas)
    {
        if (effectDatas != null)
        {
            // Each entry in turn becomes m_BattleEffectData, so the last entry is kept, and every
            // non-null entry unequal to oldEffectData plays at m_ModeTime. With entries A, B and
            // old A, only B plays and B remains. An empty list leaves the data unchanged.
            for (int i = 0; i < effectDatas.Count; i++)
            {
                BattleEffectData waitEffectData = effectDatas[i];
                m_BattleEffectData = waitEffectData;

                // 前回から変化している場合はエフェクトを変更する
                if (oldEffectData != m_BattleEffectData && m_BattleEffectData != null)
                {
                    PlayEffect(m_BattleEffectData, m_ModeTime);
                }
            }
        }
        else
        {
            // A null list clears the effect data without playing anything.
            m_BattleEffectData = null;
        }
    }


    /// <summary>
    /// エフェクト再生
    /// </summary>
    /// <param name="effectData">Effect data.</param>
    public void PlayEffect(BattleEffectData effectData, float currentTime, bool isCallBackForce = false)
    {
        // A bullet effect aimed at target children plays once per hit in m_AttackCollider.HitNum;
        // for example, 3 hits give indices 0, 1 and 2. A HitNum of 0 plays nothing, and other
        // effects play exactly once.
        int playNum = 1;
        if (effectData.IsBullet && effectData.IsAttackTargetChild) playNum = m_AttackCollider.HitNum;
        for (int i = 0; i < playNum; i++)
        {
            PlayEffectInternal(effectData, currentTime, isCallBackForce, i);
        }
    }

	private void EndEffectData(BattleEffectData oldEffectData, bool isTimeOut)
    {
        // Both arguments are ignored; the current effect data is simply cleared.
        m_BattleEffectData = null;
    }

}
