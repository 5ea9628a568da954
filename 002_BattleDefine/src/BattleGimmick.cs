/*
 * Base behaviour for battle gimmicks, which are placed objects that act as battle characters. When
 * an enemy id is given, Init builds status, buffs, shader and time scale from the enemy master
 * record and passes them to the inherited Init(CharacterBaseInitArg); it then links attack
 * colliders and enters the starting mode. Each mode change keeps the optional model and Animator
 * in step with the motion's AnimeId. Update and OnChangeTimeScale set the Animator speed from hit
 * stop and time scale. Subclasses override the Init, PreInit and ResetGimmickBuff hooks and the
 * damage reactions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// ギミック基底クラス
public class BattleGimmick : BattleCharacterBase
{
	/// <summary>
	/// Builds the motion lookup id list with the most specific entry first: the enemy id, then the
	/// master motion id when present, then "enemy_gimmick" and "gimmick". For example, ("e1", "m2")
	/// gives four entries, and ("e1", "") gives ["e1", "enemy_gimmick", "gimmick"].
	/// </summary>
	public static string[] GetMotionIdArray(string enemyId, string motionId)
	{
		List<string> list = new List<string>();
		list.Add(enemyId);
		if (!string.IsNullOrEmpty(motionId)) list.Add(motionId);
		list.Add("enemy_gimmick");
		list.Add("gimmick");
		return list.ToArray();
	}
	
	[SerializeField]
	public float m_BodySize;

	[SerializeField]
	public float m_BodySizeWeight;

	[SerializeField]
	public float m_DamageBodySize;

	[SerializeField]
	public float m_DamageBodyHeight;

	// 影の大きさ
	[SerializeField]
	public float m_ShadowSize = 0.5f;

	[SerializeField]
	private float m_ShadowHideHeight = 2;

	[SerializeField]
	protected GameObject m_Model;

	[SerializeField]
	protected Animator m_Animator;

	[SerializeField]
	protected bool m_IsUseInput;

	[SerializeField]
	protected bool m_NotUseDamageMotion;

	// 頭上に出るHPの高さ
	[SerializeField]
	public float m_Height = 0.5f;

	[SerializeField]
	public float m_MiniHpHeight = 1.1f;

	[SerializeField]
	private bool m_IsFieldDisp;

	/// <summary>
	/// Full-path hash of the Animator's layer 0 state, saved by SetDisp when hiding so that the
	/// same state can be played again on show.
	/// </summary>
	private int m_LastAnimatorHash;

	private string m_TerritorySuffix;
	public bool IsFieldDisp { get { return m_IsFieldDisp; } }
	public string TerritorySuffix { get { return m_TerritorySuffix; } }
	public override float MiniHpHeight { get { return m_MiniHpHeight; } }
	/// <summary>
	/// A gimmick whose damage body size is zero or less cannot be hit at all; otherwise the
	/// inherited rule applies.
	/// </summary>
	public override BattleDefine.INVALID_TYPE Invalid { get { return DamageBodySize <= 0.0f ? BattleDefine.INVALID_TYPE.ALL : base.Invalid; } }
	/// <summary>
	/// Enemy gimmicks target the player side and its gimmicks, and player gimmicks target the enemy
	/// side and its gimmicks. Any other region targets all four regions.
	/// </summary>
	public override BattleDefine.REGION TargetRegion
	{
		get
		{
			if (Region == BattleDefine.REGION.ENEMY_GIMMICK)
			{
				return BattleDefine.REGION.PLAYER|BattleDefine.REGION.PLAYER_GIMMICK;
			}
			else if (Region == BattleDefine.REGION.PLAYER_GIMMICK)
			{
				return BattleDefine.REGION.ENEMY | BattleDefine.REGION.ENEMY_GIMMICK;
			}
			return BattleDefine.REGION.PLAYER|BattleDefine.REGION.ENEMY|BattleDefine.REGION.ENEMY_GIMMICK|BattleDefine.REGION.PLAYER_GIMMICK;
		}
	}
	public override BattleCharacterBase RootParent { get { return m_RootParent != null ? m_RootParent : this; } }
	public string NameRuby { get; private set; }

	private BattleCharacterBase m_RootParent;



	public virtual void PreInit()
	{
	}

	// 初期化
	public virtual void Init(ushort unitId, BattleCharacterBase rootParent, string enemy_id, int lv, BattleBuff buff, BattleDefine.REGION region, bool isLeft, Vector3 angle, string gimmickParam, int attackLinkId, string territorySuffix, BattleDefine.CHARA_MODE motionId, Action<BattleCharacterBase> onDeadEnd = null)
	{
		m_RootParent = rootParent;

		if (!string.IsNullOrEmpty(enemy_id))
		{
			enemy_mast_VO enemy_mast_vo = enemy_mast_Proxy.Get_enemy_mast_VO_From_enemy_id(enemy_id);
			BattleStatus status = new BattleStatus();

			// ギミックのバフについて
			// バフはENEMYと同様に追加されるため後からDetachされる可能性がある
			// そのため、０フレーム目で特定のステータスになるようなバフは設定できない
			// バフのStarStatusFixedは引き継がれるようになっているため、ステータス設定には使用可能
			// 初期化される場合は、InitAfterにExtから変更することになっている
			buff.AttachBuffFromID(BattleDefine.BUFF_ID.THROUGH, 1, -1); // オブジェクトはすり抜け
			buff.AttachBuffFromID(BattleDefine.BUFF_ID.HEAVY_COLLISION, 1, -1); // オブジェクトは重い
			buff.AttachBuffFromID(BattleDefine.BUFF_ID.INVALID_BUFF, 1, -1); // 全バフを無効
			// The master record's buffs are added after the three fixed ones, and status.Init runs
			// only once the whole buff set is in place.
			buff.AttachBuffFromList(enemy_mast_vo.buff);
			status.Init(enemy_mast_vo, lv, buff);
			NameRuby = enemy_mast_vo.enemy_ruby;

			var arg = new CharacterBaseInitArg();
			// Shader and time scale start as the world shader and 1.0. A NO_TIME_SCALE buff forces
			// the normal shader at 1.0. Otherwise a root parent decides: monochrome if it has
			// BODY_MONOCHROME, using its own time scale. With no parent, the field's time scale is
			// used.
			var shaderType = SQ_BattleCtrl.Instance.ShaderManager.WorldShaderType;
			float timeScale = 1.0f;
			if (buff != null && buff.IsBuff(BattleDefine.BUFF_ID.NO_TIME_SCALE))
			{
				// NO_TIME_SCALEな場合は、独立させる
				shaderType = BattleDefine.SHADER_TYPE.NORMAL;
				timeScale = 1.0f;
			}
			else if (rootParent != null)
			{
				if (rootParent.Buff != null && rootParent.Buff.IsBuff(BattleDefine.BUFF_ID.BODY_MONOCHROME))
				{
					shaderType = BattleDefine.SHADER_TYPE.MONOCHROME;
				}
				else
				{
					shaderType = BattleDefine.SHADER_TYPE.NORMAL;
				}
				timeScale = rootParent.GameTimeScaleSelf;
			}
			else
			{
				timeScale = SQ_BattleCtrl.Instance.Map.FieldParam.TimeScale;
			}
			// A dummy input is created only when m_IsUseInput is set, and the motion ids come from
			// GetMotionIdArray.
			arg.SetGimmick(
				BattleCharacterBase.CHARACTER_TYPE.GIMMICK,
				region,
				unitId,
				enemy_mast_vo.enemy_name,
				lv,
				status,
				buff,
				m_IsUseInput ? new BattleInputDummy() : null,
				null,
				null, // shape
				shaderType,
				GetMotionIdArray(enemy_id, enemy_mast_vo.motion_id),
				null,
				m_DamageBodySize,
				m_DamageBodyHeight,
				m_BodySize,
				m_BodySizeWeight,
				1.0f,
				m_ShadowSize,
				1.0f,
				timeScale,
				onDeadEnd);

			// ステータス反映後
			Init(arg);
		}
		else
		{
			// Without an enemy id there is no master lookup and no Init(arg) call. The gimmick
			// gets a blank status and its own buff set holding only the pass-through buff.
			m_Status = new BattleStatus();
			m_Buff = new BattleBuff(this);
			m_Buff.AttachBuffFromID(BattleDefine.BUFF_ID.THROUGH, 1, -1); // オブジェクトはすり抜け			
		}

		IsLeft = isLeft;

		ShadowHideHeight = m_ShadowHideHeight;
		m_TerritorySuffix = territorySuffix;

		// リンクのアレンジ
		if (attackLinkId != 0 && AttackCollider != null)
		{
			BattleAttackCollider findCollider = null;
			// Takes the first map gimmick whose attack collider has the same link id; if none
			// matches, LinkHitList receives null.
			for ( int i = 0; i < SQ_BattleCtrl.Instance.Map.Gimmicks.Count; ++i )
			{
				var gimmick = SQ_BattleCtrl.Instance.Map.Gimmicks[i];
				if (gimmick.AttackCollider != null &&
					gimmick.AttackCollider.LinkId == attackLinkId)
				{
					findCollider = gimmick.AttackCollider;
					break;
				}
			}
			AttackCollider.LinkHitList(findCollider, attackLinkId);
		}

		ModeChange(motionId);
	}


	public override void Update()
	{
		if (m_Animator != null)
		{
			if (IsHitStop)
			{
				// ヒットストップ中には止める
				m_Animator.speed = 0;
			}
			else
			{
				// ヒットストップ以外にTimeScaleの変更で調整
				m_Animator.speed = GameTimeScale;
			}
		}

		base.Update();
	}

	// モード変更
	public override void ModeChange(BattleDefine.CHARA_MODE mode)
	{
		// m_BattleMotionData is read only after the inherited change. An AnimeId of "continue"
		// leaves the model and Animator untouched.
		base.ModeChange(mode);
		
		// モデル表示もか
		if (m_BattleMotionData != null &&
			m_BattleMotionData.AnimeId != "continue" && 
			m_Model != null)
		{
			// アニメーターがなければモデル表示で対応する
			if(m_Animator == null)
			{
				// Without an Animator, the model is shown only for the AnimeId "model" and hidden
				// for any other value.
				m_Model.gameObject.SetActive(m_BattleMotionData.AnimeId == "model");
			}
			// アニメ変更
			else
			{
				// An AnimeId rejected by IsNullOrNullStringOrEmpty hides the model; any other
				// value is fired as an Animator trigger.
				if (m_BattleMotionData.AnimeId.IsNullOrNullStringOrEmpty())
				{
					m_Model.gameObject.SetActive(false);
				}
				else
				{
					m_Model.gameObject.SetActive(true);
					
					// モデルは先に表示しないといけない
					m_Animator.SetTrigger(m_BattleMotionData.AnimeId);
				}
			}
		}
	}


	// ダメージがらみの演出に移るときモードチェンジし、ダメージ演出があるかどうかを返す
	public override bool DamageModeChange(DamageArg arg, out bool isUpperBlocked)
	{
		isUpperBlocked = false;
		// With m_NotUseDamageMotion set, every damage goes straight to DEAD_FLY and reports a
		// motion, without looking at the damage data.
		if (m_NotUseDamageMotion)
		{
			ModeChange(BattleDefine.CHARA_MODE.DEAD_FLY);
			return true;
		}
		return base.DamageModeChange(arg, out isUpperBlocked);
	}

	protected override bool SetAnim(SkeletonAnimation anim, string name, BattleEventObjectColor eventObj)
	{
		// モデル用なので再生しない
		if (name == "model") return true;
		return base.SetAnim(anim, name, eventObj);
	}

	// TimeScale変更時のコールバック
	public override void OnChangeTimeScale(bool enableNoTimeScaleFlag = true)
	{
		base.OnChangeTimeScale(enableNoTimeScaleFlag);
		// スピードを調整(攻撃中のみ)
		if (m_Animator != null)
		{
			// Here the Animator follows GameTimeScaleSelf, while Update sets it from GameTimeScale
			// on each frame.
			m_Animator.speed = GameTimeScaleSelf;
		}
	}

	public virtual void ResetGimmickBuff()
	{
		
	}

	public void SetDisp(bool disp)
	{
		// The state is read only when hiding with an Animator, before deactivation. On show, the
		// stored hash is played again once the object is active.
		if (m_Animator != null && !disp)
		{
			// 非表示になる直前のステートを保持する
			var stateInfo = m_Animator.GetCurrentAnimatorStateInfo(0);
			m_LastAnimatorHash = stateInfo.fullPathHash;
		}
		gameObject.SetActive(disp);
		
		if (m_Animator != null && disp)
		{
			// 表示が戻るのでステートを再開する
			m_Animator.Play(m_LastAnimatorHash);
		}
	}
}
