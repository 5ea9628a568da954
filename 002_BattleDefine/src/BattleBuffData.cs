/*
 * Holds one buff attached to a battle character: its master record, parameter strings parsed into
 * BattleParamCtrl lists, a remaining effect time and an activation condition. Callers set BuffId,
 * Param and EffectTime, then call Init and OnAttach, which snapshot the defaults. After that,
 * Update runs each frame. Update counts the time down by one of several clocks, reports expiry,
 * and re-checks the condition through CheckBuffCondition, which fires OnEnable when the condition
 * turns true. The Pop methods turn elapsed whole seconds or intervals into stacked amounts, and
 * EffectCount records how many steps have already been paid out.
 */
using BattleDefine;
using UnityEngine;

#region --- BattleBuffData ---

/// <summary>
/// Buff用データ
/// </summary>
public class BattleBuffData
{
	public battle_buff_mast_VO BuffVo { get; private set; }
	bool m_EnableCondition = false;
	/// <summary>
	/// Counts OnEnable calls since the last ChargeMax. The one-shot gauge charges fire only when it
	/// reaches 1.
	/// </summary>
	int EnableCount = 0;

	public bool EnableCondition { get { return m_EnableCondition; } }


	public BattleDefine.BUFF_ID BuffId { get; set; }
	public float Param { get; set; }
	public float DefaultParam { get; private set; }
	public float EffectTime { get; set; }
	public int EffectCount { get; private set; }
	/// <summary>
	/// Uses the same whole-second count as PopStackParam, so it is true exactly when PopStackParam
	/// would return a non-zero amount.
	/// </summary>
	public bool IsStackParam { get { return EffectCount < (int)(DefaultEffectTime - EffectTime); } }
	public float DefaultEffectTime { get; private set; }

	// エフェクト
	public BattleEffectBase StartEffect { get; set; }
	public BattleEffectBase LoopEffect { get; set; }

	/// <summary>
	/// エフェクトを非表示にしているカウント
	/// </summary>
	public int HideCount { get; set; }

	public bool IsViewParam {
		get {
			return BuffId == BattleDefine.BUFF_ID.GUTS;
		}
	}

	/// <summary>
	/// バフの切り替え処理などを行わない
	/// </summary>
	public bool IsMixParam {
		get {
			return (BuffId == BattleDefine.BUFF_ID.GUTS) ||
				(BuffId == BattleDefine.BUFF_ID.COUNT_BUFF);
		}
	}

	/// <summary>
	/// バフ値がマイナスされていく
	/// </summary>
	public bool IsParamCountDown {
		get {
			return BuffId == BattleDefine.BUFF_ID.DOWN_RECOVER_COUNT;
		}
	}

	/// <summary>
	/// A null BuffVo maps to enum value 0 for both the condition type and the count-down type.
	/// </summary>
	public BattleDefine.BUFF_CONDITION ConditionType { get { return (BattleDefine.BUFF_CONDITION)(BuffVo != null ? BuffVo.condition_type : 0); } }
	public BattleDefine.BUFF_COUNT_DOWN CountDownType { get { return (BattleDefine.BUFF_COUNT_DOWN)(BuffVo != null ? BuffVo.count_down_type : 0); } }
	public BattleCharacterBase RootAttacker { get; private set; }	// 付与したキャラ
	public BattleSkill RootBattleSkill { get; private set; }	// 付与したスキル
	public bool IsRootSuperSkill { get; private set; }	// バフを付与したのがスーパー技か

	//! バフパラメータ0
	public bool IsParamEnd {
		get {
			if (IsParamCountDown) return false;
			return Param == 0f;
		}
	}

	public void Init(battle_buff_mast_VO vo, BattleCharacterBase rootAttacker, BattleSkill rootBattleSkill = null, BattleCharacterBase attacker = null)
	{
		BuffVo = vo;
		RootAttacker = rootAttacker;
		RootBattleSkill = rootBattleSkill;
		// A bullet attacker takes its own super-skill flag. Otherwise the flag comes from the root
		// attacker, and it is false when there is no root attacker.
		IsRootSuperSkill = attacker is BattleBullet ? (attacker as BattleBullet).IsSuperSkillBullet : (RootAttacker != null ? RootAttacker.IsSuperSkill : false);

		if (vo == null) {
			return;
		}
		// パラメータ
		if (!StringExtension.IsNullOrNullStringOrEmpty(vo.param)) {
			m_ParamCtrl = new BattleParamCtrl();
			m_ParamCtrl.Init(vo.param);
		} else if (vo.type == 56) {
			// パラメータ無しの場合 アタッチ元のリソース名を入れる
			m_ParamCtrl = new BattleParamCtrl();
			// When param is empty and type is 56, the attacker's name is parsed as the single
			// parameter, or null when there is no attacker.
			m_ParamCtrl.Init(attacker != null ? attacker.name : null);
		}
		// 条件用パラメータ
		if (!StringExtension.IsNullOrNullStringOrEmpty(vo.condition_param)) {
			m_ConditionParamCtrl = new BattleParamCtrl();
			m_ConditionParamCtrl.Init(vo.condition_param);
		}
	}

	public float PopStackParam()
	{
		// Whole seconds elapsed since the last snapshot. For example, DefaultEffectTime 10 and
		// EffectTime 7.4 give (int)2.6 = 2.
		int count = (int)(DefaultEffectTime - EffectTime);
		if (EffectCount < count) {
			// Pays out only the seconds not yet paid. With EffectCount 0 and count 2 it returns 2
			// * Param. A later count of 3 returns 1 * Param.
			var value = (count - EffectCount) * Param;
			EffectCount = count;
			return value;
		}
		return 0;
	}

	/// <summary>
	/// 指定間隔でスタック量を計算して取得する
	/// </summary>
	/// <returns></returns>
	public float PopIntervalStackParam()
	{
		// Requires condition_param to have been parsed in Init. Index 0 is the interval and index
		// 1 is the cap on the number of steps.
		float interval = m_ConditionParamCtrl.TryGetFloatParam(0, 1f);	// 短い時間に分けすぎると端数誤差が増えるので、デフォルト値は0.1ではなく1.0にしている
		int intervalNumMax = (int)m_ConditionParamCtrl.TryGetFloatParam(1, 0);
		// Example: interval 0.5 with 1.3 s elapsed gives (int)2.6 = 2 steps. A negative interval
		// uses its absolute value and adds one step, giving 3.
		int elapse = (int)((DefaultEffectTime - EffectTime) / Mathf.Abs(interval));
		if (interval < 0) elapse++;	// 距離経過は経過後に値がセットされるので、ステータス等を反映させるためエフェクト発動時と時間が微妙に合わないという問題が発生する。とりあえず0.1秒ズレておくことにする
		// With no index 1 the cap defaults to 0, so nothing is ever returned.
		elapse = Mathf.Min(elapse, intervalNumMax);
		if (EffectCount < elapse) {
			var value = (elapse - EffectCount) * Param;
			EffectCount = elapse;
			return value;
		}
		return 0;
	}

	public Color BodyColor { get {
			switch (BuffId) {
			case BattleDefine.BUFF_ID.BURNING:
				return new Color(1f, 0.5f, 0.5f, 1f);
			case BattleDefine.BUFF_ID.KORYU_SHADOW_AVATER:
			case BattleDefine.BUFF_ID.BODY_BLACK:	// コリューバニッシュの確認では対応していない
				return new Color(0f, 0f, 0f, 1f);
			case BattleDefine.BUFF_ID.FREEZE:	// コリューバニッシュの確認では対応していない
			case BattleDefine.BUFF_ID.UPPER_DAMAGE_UNLIMIT_FREEZE:
				return new Color(0.25f, 0.25f, 1f, 1f);
			case BattleDefine.BUFF_ID.FROST_BITE:
				return new Color(0.3f, 0.3f, 1f, 1f);
			default:
				return Color.white;
			}
		}
	}

	/// <summary>
	/// uGUIで表示するなどの必要がないか
	/// </summary>
	public bool NoHide {
		get {
			// True when there is no record, no start or loop effect, or a negative
			// effect_priority.
			return BuffVo == null || (StartEffect == null && LoopEffect == null) || BuffVo.effect_priority < 0;
		}
	}

	// 効果時間のキャンセルなし、鏡像除く
	public BattleBuffData CloneNoEffect {
		get {
			// The copy keeps the record, flags, counts and timers. Effects, root attacker and
			// skill, HideCount and both parsed parameter lists stay at their defaults.
			return new BattleBuffData {
				BuffVo = BuffVo,
				m_EnableCondition = m_EnableCondition,
				EnableCount = EnableCount,
				BuffId = BuffId,
				Param = Param,
				DefaultParam = DefaultParam,
				EffectTime = EffectTime,
				EffectCount = EffectCount,
				DefaultEffectTime = DefaultEffectTime
			};
		}
	}

	#region -  更新結果 - 
	public enum UPDATE_RESULT : int
	{
		NON = 0,		//!< なし
		REMOVE,			//!< 除去
		COND_CHANGE,	//!< 条件満たしたら
		TIME_UP_REMOVE,	//!< 時間切れで除去
	}
	#endregion

	#region - アタッチ/有効 - 
	public void OnAttach(BattleCharacterBase parent)
	{
		// Snapshots Param and EffectTime as the defaults that IsStackParam, the Pop methods and
		// ChargeMax measure against, so Param and EffectTime must be set before this call.
		m_EnableCondition = CheckBuffCondition(parent);
		DefaultParam = Param;
		DefaultEffectTime = EffectTime;
		EffectCount = 0;
	}
	public void OnEnable(BattleCharacterBase parent)
	{
		EnableCount++;
		// The *_ONCE charges run only on the first enable after attach or ChargeMax. Param is a
		// percentage, so 25 charges 0.25.
		if (EnableCount == 1) {
			if (BuffId == BattleDefine.BUFF_ID.CHARACTER_SKILL_GAUGE_UP_ONCE) {
				var player = parent as BattlePlayer;	// 相手には影響しない
				if (player != null && player.CharacterSkill != null) {
					player.CharacterSkill.ChargeNum(Param / 100f);
				}
			}
			if (BuffId == BattleDefine.BUFF_ID.SKILL_GAUGE_UP_ONCE) {
				var player = parent as BattlePlayer;	// 相手には影響しない
				if (player != null && player.Skill != null) {
					player.Skill.ChargeNum(Param / 100f);
				}
			}
			if (BuffId == BattleDefine.BUFF_ID.SUPER_SKILL_GAUGE_UP_ONCE) {
				var player = parent as BattlePlayer;	// 相手には影響しない
				if (player != null) {
					player.ChargeSuperSkillNum(Param / 100f);	// スーパー技ゲージはPopEnemyHitChargeVSではなくTickNumでたまる
				}
			}
		}
		/// ゲージ増
		if (BuffId == BattleDefine.BUFF_ID.CHARACTER_SKILL_GAUGE_UP) {
			var player = parent as BattlePlayer;	// 相手には影響しない
			if (player != null && player.CharacterSkill != null) {
				player.CharacterSkill.ChargeNum(Param / 100f);
			}
		}
		if (BuffId == BattleDefine.BUFF_ID.SKILL_GAUGE_UP) {
			var player = parent as BattlePlayer;	// 相手には影響しない
			if (player != null && player.Skill != null) {
				player.Skill.ChargeNum(Param / 100f);
			}
		}
	}

	/// <summary>
	/// NPC用基本設定
	/// </summary>
	public void OnSetNpc()
	{
		// 戦闘開始後、条件を満たしていないバフは除去するようにしたので、備考のままパラメーターを0にさせておく
		if (BuffVo != null && BuffVo.cancel_group_condition == 2) {
			// A zero Param makes IsParamEnd true, unless the buff counts Param down, so the next
			// Update that is not skipped for background returns REMOVE.
			Param = 0;
		}
	}
	#endregion

	#region - 更新 - 
	public UPDATE_RESULT Update(BattleCharacterBase parent, bool isBackGround)
	{
		// バックグラウンド
		if (isBackGround && CountDownType != BattleDefine.BUFF_COUNT_DOWN.BACK_GROUND) {
			// While in background, only buffs with the BACK_GROUND count-down type advance. All
			// others freeze and report nothing.
			return UPDATE_RESULT.NON;
		}


		if (IsParamEnd) {
			EffectTime = 0;
			return UPDATE_RESULT.REMOVE;
		}

		// カウント
		float beforeEffectTime = EffectTime;
		switch (CountDownType) {
		case BattleDefine.BUFF_COUNT_DOWN.USE_TIME_SCAE:
			EffectTime -= parent.GameDeltaTime;
			break;
		case BattleDefine.BUFF_COUNT_DOWN.ROOT_ATTACKER_SPECIAL:
			// While the root attacker runs a super skill outside its cut-in, the buff ticks on
			// that attacker's clock. Otherwise it ticks on the battle clock, which pauses during
			// events.
			if (RootAttacker.IsSuperSkill && !RootAttacker.IsCutIn) {
				EffectTime -= RootAttacker.GameDeltaTime;
			} else if (!SQ_BattleCtrl.Instance.IsEvent) {
				EffectTime -= SQ_BattleCtrl.Instance.GameDeltTime;
			}
			var effectParent = RootAttacker != null ? RootAttacker : parent;
			SetEffectTimeScale(StartEffect, effectParent, true);
			SetEffectTimeScale(LoopEffect, effectParent, true);
			break;
		case BattleDefine.BUFF_COUNT_DOWN.EFFECT_TIME_SCALE_BATTLE_SCENE:
			if (!SQ_BattleCtrl.Instance.IsEvent) {	// イベント中はカウントダウンしない::#24281
				EffectTime -= SQ_BattleCtrl.Instance.GameDeltTime;
			}
			effectParent = RootAttacker != null ? RootAttacker : parent;
			SetEffectTimeScale(StartEffect, effectParent);
			SetEffectTimeScale(LoopEffect, effectParent);
			break;
		case BattleDefine.BUFF_COUNT_DOWN.NO_SUPER_SKILL_BUTTON_TIME_COUNT:	// スーパー技ボタン押せない時にカウントダウン
			// イベント中はカウントダウンしない＋スーパー技ボタン押せない状態もカウントダウンしない::#27453
			if (!SQ_BattleCtrl.Instance.IsEvent && !parent.Buff.IsBuff(BattleDefine.BUFF_ID.SUPER_SKILL_BUTTON_TIME_COUNT)) {
				EffectTime -= SQ_BattleCtrl.Instance.GameDeltTime;
			}
			break;
		default:
			if (!SQ_BattleCtrl.Instance.IsEvent) {	// イベント中はカウントダウンしない::#24281
				EffectTime -= SQ_BattleCtrl.Instance.GameDeltTime;
			}
			break;
		}

		// カウント完了
		if (beforeEffectTime > 0 && EffectTime <= 0) {
			EffectTime = 0;
			return UPDATE_RESULT.TIME_UP_REMOVE;
		}

		// 条件
		var beforeEnableCondition = m_EnableCondition;
		// For condition types 160 to 163, CheckBuffCondition reads the previous value of
		// m_EnableCondition, so it must be evaluated before this assignment.
		m_EnableCondition = CheckBuffCondition(parent);
		if (m_EnableCondition && !beforeEnableCondition) {
			OnEnable(parent);
		}


		// カウント音
		if ((int)beforeEffectTime != (int)EffectTime) {
			if (BuffVo != null && !StringExtension.IsNullOrNullStringOrEmpty(BuffVo.count_se_id)) {
				SQ_BattleCtrl.Instance.SoundManager.PlaySe(BuffVo.count_se_id, parent.transform.position);
			}
		}

		return beforeEnableCondition != m_EnableCondition ? UPDATE_RESULT.COND_CHANGE : UPDATE_RESULT.NON;
	}
	#endregion

	#region - アジュバント - 
	/// <summary>
	/// 条件を受けてバフの効果を付与・有効にする
	/// </summary>
	/// <param name="parent"></param>
	public void SetEnableCondition(BattleCharacterBase parent)
	{
		// Forces the enabled state without checking the condition, and OnEnable still applies its
		// first-enable charges.
		m_EnableCondition = true;
		OnEnable(parent);
	}

	#endregion

	#region - 効果 - 
	/// <summary>
	/// 重複フラグリセット
	/// </summary>
	public void ChargeMax()
	{
		// Resetting the count lets the next OnEnable fire the one-shot charges again. Count-down
		// buffs also refill Param to their attach-time value.
		EnableCount = 0;
		if (IsParamCountDown) {
			Param = DefaultParam;
		}
	}

	public void EffectReset()
	{
		// Restarts stacking from the current time, so later Pop calls count only time elapsed from
		// now.
		DefaultEffectTime = EffectTime;
		EffectCount = 0;
	}
	#endregion

	#region ---- パラメータ判定 ----
	BattleParamCtrl m_ParamCtrl;
	BattleParamCtrl m_ConditionParamCtrl;

	/// <summary>
	/// パラメータ部分が種族判定であるかを調べる
	/// </summary>
	/// <param name="paramStartIndex">パラメータの開始位置、バフによってデータ構成が異なるので副作用効果のみ種族判定を行う</param>
	/// <param name="target"></param>
	/// <returns></returns>
	public bool CheckRaceTarget(BattleCharacterBase target, int paramStartIndex)
	{
		// A buff with no parameters, or none at or after the start index, matches every target.
		// Otherwise at least one listed race must match.
		if (m_ParamCtrl == null) return true;
		if (paramStartIndex >= m_ParamCtrl.ParamList.Count) return true;
		var list = m_ParamCtrl.ParamList;
		for (int i = paramStartIndex; i < list.Count; i++) {
			if (target.IsRace(list[i])) return true;
		}
		return false;
	}

	public float TryGetFloatParam(int index, float defaultParam)
	{
		if (m_ParamCtrl == null) return defaultParam;
		return m_ParamCtrl.TryGetFloatParam(index, defaultParam);
	}

	public string TryGetStringParam(int index, string defaultParam = null)
	{
		if (m_ParamCtrl == null) return defaultParam;
		return m_ParamCtrl.TryGetStringParam(index, defaultParam);
	}

	public float TryGetConditionFloatParam(int index, float defaultParam)
	{
		if (m_ConditionParamCtrl == null) return defaultParam;
		return m_ConditionParamCtrl.TryGetFloatParam(index, defaultParam);
	}

	public string TryGetConditionStringParam(int index, string defaultParam)
	{
		if (m_ConditionParamCtrl == null) return defaultParam;
		return m_ConditionParamCtrl.TryGetStringParam(index, defaultParam);
	}

	/// <summary>
	/// 条件付きディパフ
	/// </summary>
	/// <param name="parent"></param>
	public bool CheckBuffCondition(BattleCharacterBase parent)
	{
		var vo = BuffVo;
		var player = parent as BattlePlayer;
		if (vo == null) {
			return true;
		}

		// Types 11 to 19 are HP-at-or-below thresholds. For example, type 14 is true when HpRate
		// <= 0.3.
		if (11 <= vo.condition_type && vo.condition_type < 20) {
			// HP〜
			if (parent == null) return false;
			if (!parent.IsInit) return false;
			if (parent.IsDead) return false;
			return parent.HpRate <= (vo.condition_type - 11) / 10f;
		} else if (vo.condition_type == 21) {
			// 属性一致 (必殺技の場合のみ)
			if (player != null) {
				BattleSkill skill = player.CurrentSkill;
				if (skill != null && skill != player.CharacterSkill) {
					// Needs a current skill other than the character skill, whose accessory
					// element equals the character's element, and that element must not be
					// Element.NON.
					return player.CharacterVo.element == skill.m_AccessoryVo.element && player.CharacterVo.element != Element.NON;
				}
			}
			return false;
		} else if (vo.condition_type == 31) {
			// 自分が交代先にいる 	
			if (parent == null) return false;
			return parent.IsSwitchIn;
		} else if (vo.condition_type == 51) {
			// スーパー技自身じゃない場合
			if (parent != null && parent.IsSuperSkill) return false;
			return true;
		} else if (vo.condition_type == 32) {
			// 先頭にいない-EAllRepair用
			return false;
		} else if (vo.condition_type == 120) {
			// コンボ数○以上	
			if (SQ_BattleCtrl.Instance != null) {
				// The combo threshold defaults to 10. When there is no battle controller,
				// evaluation falls through to the count-down check below.
				return SQ_BattleCtrl.Instance.ComboNum >= (int)TryGetConditionFloatParam(0, 10);
			}
		} else if (130 <= vo.condition_type && vo.condition_type <= 140) {
			// HP〜以上
			if (parent == null) return false;
			if (!parent.IsInit) return false;
			if (parent.IsDead) return false;
			// Types 130 to 140 are HP-at-or-above thresholds. For example, type 135 is true when
			// HpRate >= 0.5.
			return parent.HpRate >= (vo.condition_type - 130) / 10f;
		} else if (vo.condition_type == 160 || vo.condition_type == 161 || vo.condition_type == 162 || vo.condition_type == 163) {
			// Before activation, the condition is true only at the moment the matching attack
			// starts. After activation it stays true until the character is damaged, or is in
			// common mode, not dashing, for longer than one frame.
			if (!EnableCondition)
			{
				// 一度条件を満たした事があるなら再発生させる必要はないという判定
				// 基本的に必殺技開始直後や通常攻撃開始直後から
				// 通常・エフェクトへの遷移までは短い時間での遷移となるので
				// このタイミングで発動させる

				if (vo.condition_type == 160)
				{
					// 通常攻撃開始
					return (parent.IsCommonAttack);
				}
				else if (vo.condition_type == 161)
				{
					// 必殺技開始
					return (player != null && player.IsSkill && player.CurrentSkill == player.CharacterSkill);
				}
				else if (vo.condition_type == 162)
				{
					// 連携技開始
					return (player != null && player.IsSkill && player.CurrentSkill == player.Skill);
				}
				else if (vo.condition_type == 163)
				{
					//ノンストップスーパー技開始処理
					return (player != null && player.Mode == BattleDefine.CHARA_MODE.NO_STOP_SUPER_SKILL_START);
				}
			}
			else
			{
				// 発動中は攻撃をされていない（通常モードから離れていない）状態をキープしているかどうか

				// (AIに操作されている可能性もあるので)ダメージを受けていない
				// 必殺/連携基本技時は後隙2秒は技遷移もギリギリなのでOK(ハイオク、ジライヤ他)
				// 必殺/連携スキル時は後隙0.5秒もギリギリなのでOK(バトラー、ムティ他)
				// 基本技＆スキルの通常モード以外に遷移するときは即時ターゲットチェックを実行する処理を用意しておきたい
				// ターゲットチェックが行われない場合は効果を持ち続ける
				// ターゲットチェックはモードが遷移した時点で発火すればOK、特殊処理をしなくても基本的には可能となっている
				if (parent.IsDamage || (parent.IsCommon && !parent.Mode.IsDash() && parent.ModeTime > parent.GameDeltaTime)) return false;
				return true;
			}
		}



		// カウントダウンするパラメータで0
		if (IsParamCountDown && Param == 0f) return false;

		return true;
	}

	void SetEffectTimeScale(BattleEffectBase effect, BattleCharacterBase parent, bool isCountByRootAttacerSuperSkill = false)
	{
		if (effect != null) {
			// Priority order: the root attacker's super skill clock, then a zero battle delta,
			// which marks the effect stopped, then an event, which sets scale 0, and finally the
			// parent's own time scale.
			if (isCountByRootAttacerSuperSkill && RootAttacker.IsSuperSkill && !RootAttacker.IsCutIn) {
				effect.TimeScale = RootAttacker.GameTimeScaleSelf;
				effect.IsTimeScaleStop = false;
			} else if (Mathf.Approximately(SQ_BattleCtrl.Instance.GameDeltTime, 0f)) {
				effect.TimeScale = SQ_BattleCtrl.Instance.GameDeltTime;
				effect.IsTimeScaleStop = true;
			} else if (SQ_BattleCtrl.Instance.IsEvent) {	// イベント中は停止
				effect.TimeScale = 0f;
				effect.IsTimeScaleStop = false;
			} else {
				effect.TimeScale = parent.GameTimeScaleSelf;
				effect.IsTimeScaleStop = false;
			}
		}
	}

	#endregion
}
#endregion
