namespace BattleDefine
{
	/// <summary>
	/// 攻撃の特性フラグ
	/// </summary>
	[System.FlagsAttribute]
	public enum ATTACK_CHARACTERISTIC : long
	{
		/// <summary>
		/// NON is zero, so (flags &amp; NON) is never nonzero and Enum.HasFlag(NON) always returns
		/// true; test for no characteristics with == NON.
		/// </summary>
		NON = 0x0L,//!< 特性なし
		GUARDLESS = 0x1L, //!< 攻撃がガード不能
		GROUND = 0x2L, //!< 地上にいるキャラのみ攻撃が当たる(AIRと同時指定不可)
		GROUND_POS = 0x4L, //!<	地上にいるキャラのみ攻撃が当たる(Z座標を強制的に0にする) 
		SWITCH_ATTACK = 0x8L, //!< スイッチ攻撃
		EX_ATK1 = 0x10L,
		EX_ATK2 = 0x20L,
		NO_KILL = 0x40L, //!< 攻撃でキルしない
		NO_HIT_CORPSE = 0x80L, //!< 防御されているキャラにヒットしない
		ARMORLESS = 0x100L, //!< アーマーレスなダメージ
		COMBO_NO_KILL = 0x200L, //!<	ガードすると攻撃された時にコンボは無く必ず死なないようにダメージが減少する
		INVISIBLE_FINISH = 0x400L, //!<	演出無しでトドメを刺す
		INEVITABLE_ATTACK = 0x800L, //!<回避不可能な攻撃
		COMMON_THROW = 0x1000L,//!<	つかみ共通（ヨロメキ中対応）
		HEAL_HP = 0x2000L, //!< HP回復
		HEAL_SPE = 0x4000L, //!<スペシャル回復
		HEAL_SKILL = 0x8000L, //!<	スキル回復
		THROW = 0x10000L,//! < 掴み攻撃
		BOW_ATTACK = 0x20000L,
		GURENGAN_GATLING = 0x40000L,	//!< ストーリー4ボスのガーゼン攻撃用
		NO_MOTION_END_HIT = 0x80000L,	//!< モーション正常終了時にヒットしない
		BOOST_ATTACK = 0x100000L,	//!< ブースト攻撃
		WALL_KNOCK_BACK = 0x200000L,	//!< 壁を考慮したノックバック
		ARMORED_ENABLE = 0x400000L, //!< アーマー有効
		FRIEND_ATTACK = 0x800000L, //!< 味方誤爆判定攻撃
		INVISIBLE_ATTACK = 0x1000000L, //!< 見えない攻撃(透明、HPバー非表示)
		RESET_COMBO_TIME = 0x2000000L, //!< コンボによる加算時間をリセット
		PENETRATION = 0x4000000L,//!< 貫通
		NO_WEIGHT = 0x8000000L, //!< ダメージの補正を受けない弾
		SLIP_DAMAGE = 0x10000000L, //!< ダメージ補正を受けない弾
		CONST_DAMAGE = 0x20000000L,//!< 固定ダメージ(耐性無視)
		BULLET = 0x40000000L, //!< 弾攻撃
		/// <summary>
		/// MELEE is bit 31, the first value that does not fit in a positive int; casting the set to
		/// int loses this flag and every later one.
		/// </summary>
		MELEE = 0x80000000L, //!< 疑似的過ぎぃ！（ダメージのセットベース用）
		DAMAGE_LIMITBREAK_ONCE = 0x100000000L, //! ダメージのリミットブレイクが一回だけ
		EVENT_ATTACK = 0x200000000L,//! < イベントムービー用攻撃
		LIGHT_ARMORLESS = 0x400000000L,//!<アーマーレス判定になる部分を狭く
		CRITICAL_FOR_STUN = 0x800000000L, //! < スタン値でクリティカル判定をするか
		TARGET_BLACK = 0x1000000000L, //! < スタン値だけ黒
		COMMON_THROW_BOOST = 0x2000000000L, //!<	つかみ共通（ヨロメキ中対応）ブースト値取得
		BACK_ONLY = 0x4000000000L, // !< 背後専属攻撃
		NO_MISS = 0x8000000000L, //!< ミスしない攻撃
		DOWN_ATTACK = 0x10000000000L, //!<ダウン時攻撃
		PARTY_BUFF = 0x20000000000L, //!< バフ効果をパーティ全員に付与する攻撃
		STUN_ONLY = 0x40000000000L,
		EXTINCTION_WHEN_DEAD = 0x80000000000L, //!< 発生者が死亡したら消滅
		DAMAGE_MOVE_RANDOM_ANGLE_YZ_15 = 0x100000000000L, //!< YZ各15度ランダムでダメージ移動
		/// <summary>
		/// Combined as the existing comment asks, EXTERN_DAMAGE_MODE | EX_ATK1 is 0x200000000010L.
		/// </summary>
		EXTERN_DAMAGE_MODE = 0x200000000000L, //!< ダメージが外部で計算されるモードの攻撃でダメージが外部計算ダメージの時はEX_ATK1を付けます
		DESTROY_BLOCK_BOX = 0x400000000000L, //!< ブロックBOXを破壊
		DOWN_AND_MOTION_INVALID_ARMORLESS = 0x800000000000L, //!< やられモーションとダウンでアーマーレス化して攻撃を無効化します
		COOP_LOCK = 0x1000000000000L, //!< 協力でプレイヤーのロックを自分にする
		RAID_ARMORLESS = 0x2000000000000L, //!< レイド用のアーマーレス攻撃
		COOP_HIT_LIST = 0x4000000000000L, //!< 一定時間ヒット済みのプレイヤーに対して攻撃が当たらない
		IGNORE_INVALID_BUFF = 0x8000000000000L, //!< 状態異常無効バフとガードファクターを無視する
		FATAL = 0x10000000000000L, //!< 瀕死判定
		INVALID_GURAD_ATTACH_BUFF = 0x20000000000000L, //!< ガードブーストを無効化する
		CLEAR_DEBUFF = 0x40000000000000L, //!< デバフを解除
		COOP_ALL_MEMBER_ADD_TOTAL_DAMAGE = 0x80000000000000L, //!< 全体攻撃用（プラス合計ダメージ判定）
		GUARD_INVALID = 0x100000000000000L, //!< ガードに掛からない攻撃
		/// <summary>
		/// Every member is a distinct single bit, and this is bit 57; bits 58 to 62 remain free
		/// before the sign bit.
		/// </summary>
		NO_GROUND_COUNTER = 0x200000000000000L, //!< 地上でカウンターされない攻撃
	}
}
