/*
 * Applies one attack's hits to battle characters and keeps track of who has already been hit.
 * Reset loads new attack data and picks a path by shape type. Some shapes re-hit targets that are
 * already recorded, or thrown children, or element-matched players. Any other shape clears the
 * record and searches at once through UpdateManual and FindTargets. Every hit is stored as one
 * entry in three parallel lists (character, unit id, elapsed time), then passes through OnDamage,
 * which applies damage, may queue delayed extra hits, reports to coop networking and calls the
 * onHit callback. LinkHitList makes a child collider use its parent's lists, so hits are counted
 * once across both.
 */
using BattleDefine;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 攻撃用コライダー.
/// </summary>
public class BattleAttackCollider : MonoBehaviour
{
	/// <summary>
	/// ターゲット基準位置キャラクター
	/// </summary>
	private BattleCharacterBase m_AttackPosCharacter;

	/// <summary>
	/// アタック主
	/// </summary>
	private BattleCharacterBase m_Attacker;

	/// <summary>
	/// 攻撃データ.
	/// </summary>
	private BattleAttackData m_AttackData;
	/// <summary>
	/// Holds whatever attack data was current before the latest Reset. It is updated even when the
	/// new data is null, so HasEnableDamageModeHit can still answer after the attack ends.
	/// </summary>
	private BattleAttackData m_OldAttackData;
	/// <summary>
	/// 攻撃データ.
	/// </summary>
	public BattleAttackData OldAttackData { get { return m_OldAttackData; } }

	/// <summary>
	/// Set in the position-based OnDamage right before target.Damage runs. The result overload uses
	/// them in place of the live fields when the data is a bound attack.
	/// </summary>
	private BattleAttackData m_AttackDataBackUpForCoop;
	private BattleCharacterBase m_AttackerBackUpForCoop;
	private BattleSkill m_Skill;

	/// <summary>
	/// Computed once per Reset from attackData.GetTargetRegion(attacker) and passed to every target
	/// search.
	/// </summary>
	private BattleDefine.REGION m_TargetRegion;

	/// <summary>
	/// 当たり判定参照元
	/// </summary>
	private BattleAttackCollider m_LinkParent;

	/// <summary>
	/// 当たり判定リンクに付ける攻撃ID.
	/// </summary>
	private int m_LinkId;
	/// <summary>
	/// 当たり判定リンクに付ける攻撃ID.
	/// </summary>
	public int LinkId { get { return m_LinkId; } }

	/// <summary>
	/// 攻撃時のイベント.
	/// </summary>
	public event System.Action OnAttack;

	/// <summary>
	/// Incremented on each UpdateManual that passes its guards. The hit loop compares it with a
	/// saved copy and stops if another UpdateManual ran during one of its own OnDamage calls.
	/// </summary>
	private int m_UpdateCount;

	/// <summary>
	/// Supplied by Reset and called last in the result overload of OnDamage with the target, the
	/// damage result and a bonus flag.
	/// </summary>
	private System.Action<BattleCharacterBase, BattleDamageUtili.DamageResult, bool> m_OnHit;

	/// <summary>
	/// アタック主
	/// </summary>
	public BattleCharacterBase Attacker { get { return m_Attacker; } }

	/// <summary>
	/// 攻撃データ.
	/// </summary>
	public BattleAttackData AttackData { get { return m_AttackData; } }

	/// <summary>
	/// スキル.
	/// </summary>
	public BattleSkill Skill { get { return m_Skill; } }

	/// <summary>
	/// 攻撃の特性.
	/// </summary>
	public BattleDefine.ATTACK_CHARACTERISTIC Characteristic
	{
		get
		{
			if (m_Skill != null)
			{
				return m_Skill.Characteristic;
			}
			return BattleDefine.ATTACK_CHARACTERISTIC.NON;
		}
	}


	/// <summary>
	/// 向き.
	/// </summary>
	public bool IsLeft { get; private set; }

	/// <summary>
	/// ヒット数操作用のヒットリスト.
	/// </summary>
	private List<BattleCharacterBase> m_HitList = new List<BattleCharacterBase>();
	/// <summary>
	/// ヒット数操作用のヒットリストの件数.
	/// </summary>
	public int HitNum {
		get
		{
			return m_HitList.Count;
		}
	}

	/// <summary>
	/// ヒット数操作用のヒットリスト.
	/// </summary>
	public List<BattleCharacterBase> HitList {
		get
		{
			return m_HitList;
		}
	}

	/// <summary>
	/// ヒット数操作用の古いヒットリスト.
	/// </summary>
	private List<BattleCharacterBase> m_OldHitList = new List<BattleCharacterBase>();
	public List<BattleCharacterBase> OldHitList {
		get
		{
			return m_OldHitList;
		}
	}

	/// <summary>
	/// 攻撃を仕掛けて対象が攻撃できる状態か.
	/// </summary>
	public bool IsAttackEnableHit
	{
		get
		{
			// True when at least one recorded target is currently in damage and is not
			// throw-invalid.
			if (HitNum > 0)
			{
				for (int i = 0; i < HitList.Count; i++)
				{
					var target = HitList[i];
					if (target.IsDamage && !target.IsThrowInvalid)
					{
						return true;
					}
				}
			}
			return false;
		}
	}

	/// <summary>
	/// 攻撃を仕掛けて対象がダメージ状態か.
	/// </summary>
	public bool HasEnableDamageModeHit
	{
		get
		{
			// Falls back to the previous data, so this still works after Reset(null…) has cleared
			// m_AttackData.
			BattleAttackData atkData = m_AttackData != null ? m_AttackData : m_OldAttackData;
			if (HitNum > 0 && atkData != null)
			{
				for (int i = 0; i < HitList.Count; i++)
				{
					var target = HitList[i];
					if (target.Mode == atkData.DamageMode)
						return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// ダメージアタックか.
	/// </summary>
	public bool IsDamageAttack
	{
		get
		{
			// Compares references only. Both fields stay null after Awake, so this is false until
			// a valid Reset sets them.
			return m_Attacker != m_AttackPosCharacter;
		}
	}

	/// <summary>
	/// ヒットリストを親と繋げる.
	/// </summary>
	/// <param name="parent"></param>
	public void LinkHitList(BattleAttackCollider parent, int linkId)
	{
		// Lists are reference types, so after this both colliders add to, remove from and clear
		// the same three lists. A non-null parent also turns off timeout aging in this collider
		// (see UpdateManual), which leaves the aging to the parent. Passing null clears the link
		// but keeps whatever lists are already held.
		m_LinkParent = parent;
		if (parent != null)
		{
			m_HitList = parent.m_HitList;
			m_HitListUnitId = parent.m_HitListUnitId;
			m_HitTimeCount = parent.m_HitTimeCount;
		}
		m_LinkId = linkId;
	}

	/// <summary>
	/// ヒットした対象の管理ID（一つのエントリーですぐに終了するとリセットで消されてしまい、死亡無限に繋げるのに影響するので）.
	/// </summary>
	List<int> m_HitListUnitId = new List<int>();

	/// <summary>
	/// Reset with null data only moves the current data into m_OldAttackData and returns, so
	/// nothing is searched at wake-up.
	/// </summary>
	void Awake()
	{
		Reset(null, null, null, null, gameObject.layer, null);

		// Any Rigidbody on this object is removed. Unity applies Destroy at the end of the frame.
		var rigidbody = GetComponent<Rigidbody>();
		if (rigidbody != null)
		{
			Destroy(rigidbody);
		}
	}

	/// <summary>
	/// Reusable buffer that FindTargets fills on each update, so no new list is allocated per
	/// search.
	/// </summary>
	private List<BattleCollisionUtil.FindTargetsResult> m_FindTargetList = new List<BattleCollisionUtil.FindTargetsResult>();
	/// <summary>
	/// Elapsed time for each hit entry, at the same index as m_HitList and m_HitListUnitId. All
	/// three lists must always be added to and removed from together.
	/// </summary>
	private List<float> m_HitTimeCount = new List<float>();
	/// <summary>
	/// 設定.
	/// </summary>
	/// <param name="attackPosCharacter"></param>
	/// <param name="attacker"></param>
	/// <param name="attackData"></param>
	/// <param name="skill"></param>
	/// <param name="targetLayer"></param>
	public void Reset(BattleCharacterBase attackPosCharacter, BattleCharacterBase attacker, BattleAttackData attackData, BattleSkill skill, int targetLayer, System.Action<BattleCharacterBase, BattleDamageUtili.DamageResult, bool> onHit)
	{
		// The previous data is saved before the null and power check, so even an ending call
		// records it.
		m_OldAttackData = m_AttackData;
		m_AttackData = attackData;

		//攻撃力無しは基本的に判定無しの為処理対象外に.(攻撃力が-1以下はDebugFind用の判定.)
		if (attackData == null || attackData.Power < 0.0f)
		{
			return;	
		}

		m_AttackPosCharacter = attackPosCharacter;
		m_Attacker = attacker;
		m_AttackData = attackData;
		m_Skill = skill;
		m_OnHit = onHit;

		m_TargetRegion = attackData.GetTargetRegion(attacker);

		// The attacker is dereferenced here, so valid attack data requires a non-null attacker.
		IsLeft = attacker.IsLeft;


		// Extern shapes do no search and do not clear the list. They damage every target already
		// recorded at the target's own position, or at that position plus OffsetPos. The targets
		// are not added to the list again.
		if (m_AttackData.Shape.ShapeType == BattleDefine.ATTACK_SHAPE.EXTERN || m_AttackData.Shape.ShapeType == BattleDefine.ATTACK_SHAPE.EXTERN_OFFSET_POS)
		{
			for (int i = 0; i < m_HitList.Count; i++)
			{
				BattleCharacterBase target = m_HitList[i];
				if (target == null)
				{
					continue;
				}
				// With INVISIBLE_FINISH only deadly or countered targets are hit. With
				// EXTERN_DAMAGE_MODE only targets in damage mode are hit.
				if ((AttackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.INVISIBLE_FINISH) == BattleDefine.ATTACK_CHARACTERISTIC.INVISIBLE_FINISH)
				{
					if (!target.IsDeadly
					 && !target.IsCountered)
					{
						continue;
					}
				}
				if ((AttackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.EXTERN_DAMAGE_MODE) == BattleDefine.ATTACK_CHARACTERISTIC.EXTERN_DAMAGE_MODE)
				{
					if (!target.IsDamageMode)
					{
						continue;
					}
				}

				if (m_AttackData.Shape.ShapeType == BattleDefine.ATTACK_SHAPE.EXTERN)
				{
					OnDamage(target, target.transform.position);
				}
				else
				{
					OnDamage(target, target.transform.position + AttackData.Shape.OffsetPos);
				}
			}
		}
		else if (m_AttackData.Shape.ShapeType == BattleDefine.ATTACK_SHAPE.ATTACKER_EXTERN)
		{
			// Reads the hit list of the root parent's collider instead of this one. The
			// switched-out player is also skipped.
			for (int i = 0; i < m_Attacker.RootParent.AttackCollider.m_HitList.Count; i++)
			{
				BattleCharacterBase target = m_Attacker.RootParent.AttackCollider.HitList[i];
				if (target == null)
				{
					continue;
				}
				if ((AttackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.INVISIBLE_FINISH) == BattleDefine.ATTACK_CHARACTERISTIC.INVISIBLE_FINISH)
				{
					if (!target.IsDeadly
					 && !target.IsCountered)
					{
						continue;
					}
				}
				if ((AttackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.EXTERN_DAMAGE_MODE) == BattleDefine.ATTACK_CHARACTERISTIC.EXTERN_DAMAGE_MODE)
				{
					if (!target.IsDamageMode)
					{
						continue;
					}
				}
				if (SQ_BattleCtrl.Instance.SwitchOutPlayer == target)
				{
					continue;
				}
				OnDamage(target, target.transform.position);
			}
		}
		else if (m_AttackData.Shape.ShapeType == BattleDefine.ATTACK_SHAPE.PARENT_THROWN)
		{
			// Hits only the attacker's current throw child and records nothing in the hit list.
			if ((m_Attacker != null) && (m_Attacker.ThrowChild != null))
			{
				OnDamage(m_Attacker.ThrowChild, m_Attacker.ThrowChild.transform.position);
			}
		}
		else if (m_AttackData.Shape.ShapeType == BattleDefine.ATTACK_SHAPE.BULLET_THROWN)
		{
			// Clears the record, then records and damages every non-null bullet throw child.
			ResetHitList();

			if (m_Attacker != null)
			{
				List<BattleCharacterBase> btls = m_Attacker.BulletThrowChild;
				for (int i = 0; i < btls.Count; ++i)
				{
					if (btls[i] != null)
					{
						var target = btls[i];
						m_HitList.Add(target);
						m_HitListUnitId.Add((int)target.UnitId);
						m_HitTimeCount.Add(0.0f);
						OnDamage(target, target.transform.position);
					}
				}
			}
		}
		else if (m_AttackData.Shape.ShapeType <= BattleDefine.ATTACK_SHAPE.ELEMENT_DAMAGE_R && m_AttackData.Shape.ShapeType >= BattleDefine.ATTACK_SHAPE.ELEMENT_PROPER_DAMAGE_R)
		{
			ResetHitList();

			// Shapes between ELEMENT_PROPER_DAMAGE_R and ELEMENT_DAMAGE_R pick an element by their
			// distance from ELEMENT_DAMAGE_R. For example, a shape two below it gives castType -2,
			// so Abs selects Element value 2. Values that are not defined in Element are rejected
			// in HitElementMacthChara.
			int castType = (int)m_AttackData.Shape.ShapeType - (int)BattleDefine.ATTACK_SHAPE.ELEMENT_DAMAGE_R;
			Element dmgElement = (Element)Mathf.Abs(castType);

			// Only the player and the friend are candidates for element damage.
			HitElementMacthChara(SQ_BattleCtrl.Instance.Player, dmgElement, m_AttackData.Buffs);
			HitElementMacthChara(SQ_BattleCtrl.Instance.Friend, dmgElement, m_AttackData.Buffs);
		}
		else
		{
			ResetHitList();
			// Every other shape clears the record and searches immediately. isReset true lets this
			// first search run even during hit stop.
			UpdateManual(true);
		}
	}

	/// <summary>
	/// PvpHitElementMacthPlayer
	/// </summary>
	private void HitElementMacthChara(BattlePlayer a_Target, Element a_Element, List<BattleAttackData.BattleAttackBuffData> a_BuffList = null)
	{
		if (a_Target == null)
			return;

		if (!System.Enum.IsDefined(typeof(Element), a_Element))
			return;

		// Damage is blocked only if the target already has every buff in the list. For example,
		// with 2 buffs of which the target has 1, it is hit (1 != 2). A non-null empty list gives
		// 0 == 0 and blocks the hit.
		var abbleDamage = true;
		if (a_BuffList != null && a_Target.Buff != null)
		{
			int haveBuffCnt = 0;
			for (int i = 0, max = a_BuffList.Count; i < max; ++i)
			{
				if (a_Target.Buff.IsBuff(a_BuffList[i].BuffVo))
					++haveBuffCnt;
			}

			abbleDamage = haveBuffCnt != a_BuffList.Count;
		}

		if (a_Target.CharacterVo != null && a_Target.CharacterVo.element == a_Element && abbleDamage)
		{
			m_HitList.Add(a_Target);
			m_HitListUnitId.Add((int)a_Target.UnitId);
			m_HitTimeCount.Add(0.0f);
			OnDamage(a_Target, a_Target.transform.position);
		}
	}

	/// <summary>
	/// ヒットリストのリセット
	/// </summary>
	private void ResetHitList()
	{
		// With NO_RESET_HIT_NUM the record carries across resets, so a target stays excluded until
		// it ages out. Otherwise the three lists are cleared in place, which also empties them for
		// linked colliders.
		if (m_AttackData.MaxHitNum != BattleDefine.ATTACK_HIT_MAX.NO_RESET_HIT_NUM)
		{
			//当たり判定リセット時に一回前のリストを保存しておく.
			m_OldHitList.Clear();
			// The old list instance is emptied before it is replaced. Anyone still holding the
			// earlier OldHitList reference sees an empty list.
			m_OldHitList = new List<BattleCharacterBase>(m_HitList);

			m_HitList.Clear();
			m_HitListUnitId.Clear();
			m_HitTimeCount.Clear();
		}
	}

	/// <summary>
	/// 任意実行タイミングに攻撃作動.
	/// </summary>
	public void UpdateManual(bool isReset = false)
	{
		if ((m_AttackData == null) || (m_AttackData.Power < 0.0f))
		{
			return;
		}

		if (m_Attacker == null)
		{
			return;
		}

		// Common throws proceed only for a BattlePlayer whose CommonThrow exists and is enabled.
		if ((AttackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.COMMON_THROW) == BattleDefine.ATTACK_CHARACTERISTIC.COMMON_THROW)
		{
			var atker = m_Attacker as BattlePlayer;
			if (atker == null || atker.CommonThrow == null || atker.CommonThrow.IsCommonThrowEnable == false)
				return;
		}

		// Shapes that Reset resolves directly never search here. Hit stop pauses searching except
		// on the immediate call from Reset.
		if ((m_AttackData.Shape.ShapeType == BattleDefine.ATTACK_SHAPE.PARENT_THROWN) ||
			(m_AttackData.Shape.ShapeType == BattleDefine.ATTACK_SHAPE.BULLET_THROWN) || 
			(m_AttackData.Shape.ShapeType == BattleDefine.ATTACK_SHAPE.EXTERN) ||
			(m_AttackData.Shape.ShapeType == BattleDefine.ATTACK_SHAPE.EXTERN_OFFSET_POS) ||
			(m_AttackData.Shape.ShapeType == BattleDefine.ATTACK_SHAPE.ATTACKER_EXTERN) ||
			(m_AttackData.Shape.ShapeType <= BattleDefine.ATTACK_SHAPE.ELEMENT_DAMAGE_R && m_AttackData.Shape.ShapeType >= BattleDefine.ATTACK_SHAPE.ELEMENT_PROPER_DAMAGE_R) ||
			(!isReset && m_Attacker != null && m_Attacker.IsHitStop))
		{
			return;
		}


		// During an event (not a tutorial, dialog not CLEAR or CONTINUE_LOOP, mode not
		// BATTLE_LOOP_DEAD), or while tutorial attacks are disabled, only EVENT_ATTACK data goes
		// on.
		if ((SQ_BattleCtrl.Instance.IsEvent && !SQ_BattleCtrl.Instance.IsTutorialBattle
			&& SQ_BattleCtrl.Instance.m_Dmode != SQ_BattleCtrl.DIALOG_MODE.CLEAR
			&& SQ_BattleCtrl.Instance.m_Dmode != SQ_BattleCtrl.DIALOG_MODE.CONTINUE_LOOP
			&& SQ_BattleCtrl.Instance.m_Mode != SQ_BattleCtrl.MODE.BATTLE_LOOP_DEAD)||
			SQ_BattleCtrl.Instance.IsTutorialAttackDisable)
		{
			if ((m_AttackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.EVENT_ATTACK) != BattleDefine.ATTACK_CHARACTERISTIC.EVENT_ATTACK)
			{
				return;
			}
		}


		//Photon弾があた攻撃判定は移して判定してるのでオブジェクト側では無効にする
		if (m_Attacker.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_BULLET)
		{
			return;
		}

		++m_UpdateCount;
		int nowCount = m_UpdateCount;

		// A negative NoOnceHitTime turns aging off. Otherwise each entry adds the attacker's delta
		// and is dropped once it exceeds the limit, so the target can be hit again. For example, a
		// limit of 0.5 with 0.2 per call gives 0.2, 0.4, 0.6, and the entry is removed on the
		// third call. The index advances only when nothing was removed, because RemoveAt shifts
		// the later entries down.
		float noHitTime = m_AttackData.NoOnceHitTime;
		if ((noHitTime >= 0.0f) && (m_LinkParent == null))
		{
			int hitTimeCount = 0;
			while (hitTimeCount < m_HitTimeCount.Count)
			{
				m_HitTimeCount[hitTimeCount] += m_Attacker.GameDeltaTime;
				if (m_HitTimeCount[hitTimeCount] > noHitTime)
				{
					m_HitList.RemoveAt(hitTimeCount);
					m_HitListUnitId.RemoveAt(hitTimeCount);
					m_HitTimeCount.RemoveAt(hitTimeCount);
				}
				else
				{
					++hitTimeCount;
				}
			}
		}

		// ONLY_PARENT offers only the transform parent as a candidate, aimed at half its body
		// height. It skips every FindTargets filter, including the duplicate check.
		if (m_AttackData != null && m_AttackData.Shape.ShapeType == BattleDefine.ATTACK_SHAPE.ONLY_PARENT)
		{
			m_FindTargetList.Clear();
			if (m_Attacker != null && m_Attacker.transform.parent != null)
			{
				var parent = m_Attacker.transform.parent.GetComponent<BattleCharacterBase>();
				if (parent != null && !parent.IsAllInvalid && parent.Invalid != BattleDefine.INVALID_TYPE.THROWN)
				{
					var parentBasePos = parent.transform.position;
					parentBasePos.y += parent.DamageBodyHeight * 0.5f;
					m_FindTargetList.Add(new BattleCollisionUtil.FindTargetsResult(parent, parentBasePos));
				}
			}
		}
		else
		{
			FindTargets(m_AttackPosCharacter, m_Attacker, m_AttackData, m_TargetRegion, true, ref m_FindTargetList);
		}

		List<BattleCollisionUtil.FindTargetsResult> resultList = m_FindTargetList;
		for (int i = 0; i < resultList.Count; i++)
		{
			// The attacker, if found and not last, is moved to the end. The element that shifts
			// into index i is processed now, so the attacker is handled after all others and
			// counts toward MaxHitNum last.
			if (resultList[i].Target == m_Attacker && i < (resultList.Count - 1))
			{
				var res = resultList[i];
				resultList.RemoveAt(i);
				resultList.Add(res);
			}
			var result = resultList[i];
			var target = result.Target;

			// プレイヤーを殴らない・ダメージアタックでないならプレイヤーが無敵に
			if (target is BattlePlayer && SQ_BattleCtrl.Instance.m_Dmode == SQ_BattleCtrl.DIALOG_MODE.CLEAR
				&& !IsDamageAttack)
			{
				//イベントダメージアタックはやり直しイベント用のジャンプ攻撃に入ってるフラグです。
				if (!((m_AttackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.EVENT_ATTACK)
						== BattleDefine.ATTACK_CHARACTERISTIC.EVENT_ATTACK))
				{
					continue;
				}
			}

			//回避は回避表示
			if (target.Invalid == BattleDefine.INVALID_TYPE.DODGE &&
				(AttackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.INEVITABLE_ATTACK) != BattleDefine.ATTACK_CHARACTERISTIC.INEVITABLE_ATTACK)
			{
				// A dodging target shows its dodge and is not recorded, so the same attack can
				// still hit it later.
				target.OnDodge(m_Attacker.RootParent);
				continue;
			}
			else
			{
				//攻撃情報が無くなったら終了
				if (m_AttackData == null)
				{
					// Reset is the only method here that changes m_AttackData, so this catches a
					// Reset made during an earlier OnDamage in this loop.
					break;
				}

				//次の発生点出た.
				if (nowCount != m_UpdateCount)
				{
					break;
				}

				//これ以上ヒットしないなら終了
				if (m_AttackData.MaxHitNum >= 0)
				{
					if (m_AttackData.MaxHitNum <= m_HitList.Count)
					{
						break;
					}
				}
				else if (m_AttackData.MaxHitNum == BattleDefine.ATTACK_HIT_MAX.ATTACKER_THROWN)
				{
					if (m_Attacker.ThrowChild != null)
					{
						break;
					}
				}
				else if (m_AttackData.MaxHitNum == BattleDefine.ATTACK_HIT_MAX.HOMING_TARGET)
				{
					//ピンポイントで判定が取れているか.
					if (1 <= m_HitList.Count)
					{
						break;
					}
				}
				// The target is recorded before damage, so a nested update started from OnDamage
				// already treats it as hit.
				m_HitList.Add(target);
				m_HitListUnitId.Add((int)target.UnitId);
				m_HitTimeCount.Add(0.0f);

				OnDamage(target, result.Pos);
			}
		}
		// Fires after every update that passed the guards, even if nothing was hit.
		if (OnAttack != null)
		{
			OnAttack.Invoke();
		}
	}

	/// <summary>
	/// Created on first need in OnDamage. Update drives it with the attacker's game time.
	/// </summary>
	private BattleDelayAttackEntry m_DelayAttack;
	// Update is called once per frame
	void Update()
	{
		if (m_DelayAttack != null)
		{
			m_DelayAttack.Update(Attacker.GameDeltaTime);
		}
	}

	/// <summary>
	/// 攻撃情報終了.
	/// </summary>
	/// <param name="oldAttackData"></param>
	/// <param name="nextAttackData"></param>
	public void EndAttackData(BattleAttackData oldAttackData, BattleAttackData nextAttackData = null)
	{
		// Runs one final search only when the attack ends with no follow-up data. This needs
		// either no previous data or a different EndTime, a region without SELF, and no
		// NO_MOTION_END_HIT flag. UpdateManual is called without isReset, so hit stop can still
		// block it.
		if (nextAttackData == null && m_AttackData != null )
		{
			//終了時点で、ダメージアタックでオープンでなく終端判定を
			//しっかり取るフラグが無かったら取る.
			if( ( null == m_OldAttackData ||
				  ( null != m_OldAttackData &&
					m_OldAttackData.EndTime != m_AttackData.EndTime ) ) &&
            (m_AttackData.GetTargetRegion(m_Attacker) & BattleDefine.REGION.SELF) != BattleDefine.REGION.SELF
             && (m_AttackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.NO_MOTION_END_HIT) == BattleDefine.ATTACK_CHARACTERISTIC.NON)
			{
				// Players and enemies that are taking damage skip the final search. Other
				// character types always run it.
				if (!((m_Attacker is BattlePlayer) || (m_Attacker is BattleEnemy)) || !m_Attacker.IsDamage)
				{
					UpdateManual();
				}
			}
		}
	}

	/// <summary>
	/// ターゲットを探す.
	/// </summary>
	/// <param name="attacker"></param>
	/// <param name="attackData"></param>
	/// <param name="result"></param>
	public void FindTargets(BattleCharacterBase posChar, BattleCharacterBase attacker, BattleAttackData attackData, BattleDefine.REGION targetRegion, bool enableHitList, ref List<BattleCollisionUtil.FindTargetsResult> result)
	{
		// Two filters are passed to BattleCollisionUtil.FindTargets. The first applies every rule
		// below, and the second only applies the duplicate check and the coop friend rule. Both
		// read and write nothing besides m_HitList, m_HitListUnitId and the characters.
		BattleCollisionUtil.FindTargets(posChar, attackData.ShapeTarget, attackData.Shape, targetRegion, (BattleCharacterBase enemy) =>
		{
			// All-invalid or thrown enemies, and melee-invalid enemies hit by a non-bullet
			// attacker, are skipped unless the attack is INEVITABLE_ATTACK.
			if ((enemy.IsAllInvalid || (enemy.Invalid == BattleDefine.INVALID_TYPE.THROWN) ||
				 (((attacker as BattleBullet) == null) && enemy.Buff.IsBuff(BattleDefine.BUFF_ID.INVALID_MELEE)))
				&& (attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.INEVITABLE_ATTACK) != BattleDefine.ATTACK_CHARACTERISTIC.INEVITABLE_ATTACK)
			{
				return false;
			}
			
			// A throw-type attack with no positive power cannot catch a throw-invalid enemy unless
			// CheckArmorless allows it.
			if (attackData.DamageMode.IsThrown() && enemy.IsThrowInvalid && !attackData.CheckArmorless(enemy, true) && attackData.Power <= 0)
			{
				return false;
			}

			//ダウン状態に攻撃は当たらない.
			if (enemy.Invalid == BattleDefine.INVALID_TYPE.DOWN &&
				attacker.BattleSkill == null && 
				!attacker.IsSuperSkill && 
				(attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.DOWN_ATTACK) != BattleDefine.ATTACK_CHARACTERISTIC.DOWN_ATTACK)
			{
				return false;
			}

			//地上当たり、空中に浮いてるならはじく.
			if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.GROUND) == BattleDefine.ATTACK_CHARACTERISTIC.GROUND)
			{
				if (enemy.IsFlying)
				{
					return false;
				}
			}
			//地点表示は空中警告がでてるなら弾く
			if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.GROUND_POS) == BattleDefine.ATTACK_CHARACTERISTIC.GROUND_POS)
			{
				if (enemy.IsAir)
				{
					return false;
				}
			}
			//何かかい効果時のみ幽霊居りできる攻撃のもの
			if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.INVISIBLE_FINISH) == BattleDefine.ATTACK_CHARACTERISTIC.INVISIBLE_FINISH)
			{
				if (!enemy.IsDeadly
					&& !enemy.IsCountered)
				{
					return false;
				}
			}
			//共通投げ攻撃の汎用処理
			if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.COMMON_THROW) == BattleDefine.ATTACK_CHARACTERISTIC.COMMON_THROW)
			{
				//向かい判定を見る
				bool isRight = enemy.MoveSign * (BattleUtili.IsDamageReturnLeft(attacker, attackData, enemy, true) ? 1 : -1) < 0;

				// For common throws, guard and armor are tested before anything happens. A guard
				// or super armor removes the enemy as a candidate.
				BattleDamageUtili.DamageResult dmgRes = new BattleDamageUtili.DamageResult();
				BattleDamageUtili.CheckGuardOrArmor(attacker, attackData, enemy, isRight, ref dmgRes);

				if (dmgRes.IsAnyGuard || dmgRes.m_IsSuperArmor)
				{
					return false;
				}
			}
			//振り向き後の背中の部分しか攻撃できないならalways_notdeffenceのものだけ攻撃できて他はできない.
			if ((attackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.BACK_ONLY) == BattleDefine.ATTACK_CHARACTERISTIC.BACK_ONLY)
			{
				// A negative product means the two face opposite ways. For example, 1 × -1 = -1,
				// so the enemy is skipped.
				if (attacker.MoveSign * enemy.MoveSign < 0)
				{
					return false;
				}
			}

			// A homing attack only accepts the attacker's homing target, when one is set.
			if (attackData.MaxHitNum == BattleDefine.ATTACK_HIT_MAX.HOMING_TARGET && attacker.HomingTarget != null && attacker.HomingTarget != enemy)
			{
				return false;
			}

			//ダウン攻撃ではないなら、必殺技の時にダウンはしない
			if (attackData.DamageMode == BattleDefine.CHARA_MODE.FALL)
			{
				// FALL damage is never applied to an enemy during a super skill.
				if (enemy.IsSuperSkill)
				{
					return false;
				}
			}

			if (enableHitList)
			{
				// Matching by both reference and UnitId means a character whose UnitId has changed
				// counts as a new target.
				for (int i = 0; i < m_HitList.Count; i++)
				{
					if (m_HitList[i] == enemy && m_HitListUnitId[i] == enemy.UnitId)
					{
						return false;
					}
				}
			}

			// Skipped when both the enemy and the position character are damage attacks in damage
			// mode and the enemy's damage attacker is this attacker.
			if (enemy.IsDamageAttack && enemy.IsDamageMode && enemy.DamageAttacker == attacker &&
				m_AttackPosCharacter.IsDamageAttack && m_AttackPosCharacter.IsDamageMode)
			{
				return false;
			}

			if (!IsEnableFriendAttack(attacker, enemy))
			{
				return false;
			}

			return true;
		}, ref result, (BattleCharacterBase enemy) =>
		{
			//以下別口
			//対象指定
			if (enableHitList)
			{
				for (int i = 0; i < m_HitList.Count; i++)
				{
					if (m_HitList[i] == enemy && m_HitListUnitId[i] == enemy.UnitId)
					{
						return false;
					}
				}
			}
			if (!IsEnableFriendAttack(attacker, enemy))
			{
				return false;
			}

			return true;
		});
	}

	/// <summary>
	/// A positive DAMAGE_HIT_NUM buff sum (cast to int, so 2.7 becomes 2) queues that many delayed
	/// extra hits and scales this hit by GetDamageRate(hitNum, 0). Throw modes, attacks without
	/// positive power and bullet attackers are excluded.
	/// </summary>
	private BattleDamageUtili.DamageResult OnDamage(BattleCharacterBase target, Vector3 pos)
	{
		float rateDamage = 1.0f;
		if (Attacker.Buff != null && !AttackData.DamageMode.IsThrown() && AttackData.Power > 0 && !(Attacker is BattleBullet))
		{
			int hitNum = (int)(Attacker.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.DAMAGE_HIT_NUM, 1.0f));
			if (hitNum > 0)
			{
				if (m_DelayAttack == null)
				{
					m_DelayAttack = new BattleDelayAttackEntry();
					m_DelayAttack.Init(this);
				}
				m_DelayAttack.HitEntry(new BattleDelayAttackEntry.HitData() {
					 m_Target = target
					,m_DamageArg = new BattleCharacterBase.DamageArg(Attacker, AttackData, Skill, pos, null, 1.0f, true)
					,m_HitCount = hitNum
					,m_DelayTime = 0.13333334f
				});
				rateDamage = BattleDelayAttackEntry.GetDamageRate(hitNum, 0);
			}
		}


		// Stores the attacker and data used for this hit so the result overload can report them.
		m_AttackerBackUpForCoop = Attacker;
		m_AttackDataBackUpForCoop = AttackData;
		var dmgRes = target.Damage(new BattleCharacterBase.DamageArg(Attacker, AttackData, Skill, pos, null, rateDamage, true));

		//ダメージあたったよイベント
		OnDamage(target, dmgRes);
		return dmgRes;
	}

	/// <summary>
	/// Also public, so results produced elsewhere go through the same steps: a coop network report,
	/// a total-damage update, then the onHit callback.
	/// </summary>
	public void OnDamage(BattleCharacterBase target,BattleDamageUtili.DamageResult res)
	{
		//攻撃小手をビュー用にすボーンバグフィックス対応
		BattleAttackData btData = m_AttackData;
		// Reports only in a coop party with a result, and only for the listed target types. Player
		// and NPC targets qualify through the PARTY_BUFF flag, NPCs also on the master client, and
		// gimmicks only when their UnitId is not 9999.
		if (SVO.battle_coop_party != null && res != null)
		{
			if (target.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_ENEMY
				|| (target.CharacterType == BattleCharacterBase.CHARACTER_TYPE.GIMMICK && target.UnitId != 9999)
				|| (target.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_NPC && SVO.battle_coop_party.IsMasterClient)
				|| (target.CharacterType == BattleCharacterBase.CHARACTER_TYPE.UNKNOWN)
				|| (target.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_PLAYER && ((m_AttackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.PARTY_BUFF) != 0))
				|| (target.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_NPC && ((m_AttackData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.PARTY_BUFF) != 0))
				|| (target.CharacterType == BattleCharacterBase.CHARACTER_TYPE.ENEMY))
			{

				BattlePlayer player = m_Attacker as BattlePlayer;
				BattleCharacterBase chara = m_Attacker;

				// For bound attack data the backed-up attacker and data are reported. The skill
				// index comes from a player attacker, and is -1 for any other attacker.
				if ( m_AttackDataBackUpForCoop != null && m_AttackDataBackUpForCoop.IsBoundAttackData)
				{
					player = m_AttackerBackUpForCoop as BattlePlayer;
					chara = m_AttackerBackUpForCoop;
					btData = m_AttackDataBackUpForCoop;
				}

				if ( player != null )
				{
					SA.m_PhotonNetworkCtrl.SendDamage(new CoopDamageEventVO(chara, btData, player.CurrentSkillindex, target, res));
				}
				else
				{
					SA.m_PhotonNetworkCtrl.SendDamage(new CoopDamageEventVO( chara, btData, -1, target, res));
				}
			}
		}


		//ダメージが通ったものからのみ実装処理
		if ( SQ_BattleCtrl.Instance.IsCoop && res != null )
		{
			if (btData != null)
			{
				// Adds to every player's total damage only while the target survives. The root
				// parent is passed as a BattlePlayer and is null if it is not one.
				if((btData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.COOP_ALL_MEMBER_ADD_TOTAL_DAMAGE) == BattleDefine.ATTACK_CHARACTERISTIC.COOP_ALL_MEMBER_ADD_TOTAL_DAMAGE && !res.m_IsDead)
				{
					//相手が死んでいない
					BattlePlayer player = m_Attacker.RootParent as BattlePlayer;
					SQ_BattleCtrl.Instance.AddAllPlayerTotalDamage(player, res);
				}
			}
		}

		if (m_OnHit != null)
		{
			// The bonus flag is true for body-bullet or bound attack data, and false when there is
			// no data.
			bool isBounus = btData != null ? btData.IsBodyBullet || btData.IsBoundAttackData : false;
			m_OnHit(target, res, isBounus);
		}
	}



	/// <summary>
	/// Returns false only in coop, for an attacker and target in the same region whose root parent
	/// is a boss, on a client that is not the master. Every other case allows the hit.
	/// </summary>
	bool IsEnableFriendAttack(BattleCharacterBase attacker, BattleCharacterBase target)
	{
		//Coop時プレイヤー同士に当たり判定があるのでボスが暴れる
		if(SQ_BattleCtrl.Instance.IsCoop  && attacker.Region == target.Region)
		{
			//協力時は死んでるのでマルチダメージは飛ばさない
			if (attacker.RootParent.IsBossEnemy)
			{
				//ボスは飛ばさない
				if(!SVO.battle_coop_party.IsMasterClient)
				{
					//マルチダメージはクライアント側のボスの影響
					return false;
				}
			}
		}
		return true;
	}

//ミスキャスティング打たれたらヒットリストを消して攻撃またスキcontくるのためのもの
	public void ClearHitListForCoop()
	{
		// Clears all three lists in place, so linked colliders lose their records too.
		if (m_HitList != null)
		{
			m_HitList.Clear();
			m_HitListUnitId.Clear();
			m_HitTimeCount.Clear();
		}
	}

	/// <summary>
	/// Adds the target to m_HitList together with its unit id and a fresh timer entry.
	/// </summary>
	public void AddHitListForCoop(BattleCharacterBase target)
	{
		// The new entry starts its timer at 0 and ages out after NoOnceHitTime like any other hit.
		if (m_HitList != null)
		{
			m_HitList.Add(target);
			m_HitListUnitId.Add((int)target.UnitId);
			m_HitTimeCount.Add(0.0f);
		}
	}

}
