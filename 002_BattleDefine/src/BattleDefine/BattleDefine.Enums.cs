namespace BattleDefine
{
	/// <summary>
	/// チャレンジクエストのクリア条件
	/// </summary>
	public enum CLEAR_CONDITION
	{
		ALL_KILL,
		BOSS_KILL,
		GIMMICK_KILL,
		GIMMICK_ALIVE,
		ALL_BOSS_KILL,
		STAGE_CLEAR,		// ステージの端まで進む
	}
	public enum COND_CHECK_TYPE
	{
		ALL,
		FIRST_HIT_RECORD				//その時の状態異常などが影響する condType のみ最初の1回をすべての攻撃回数に適応する
	}
	/// <summary>
	/// ダメージを受けた時の特殊エフェクトのA面B面を切り替えるフラグ
	/// </summary>
	public enum EFFECT_TURN_TYPE
	{
		/// <summary>
		/// NON is 0, so a default or unset field means no facing change.
		/// </summary>
		NON = 0,
		ALWAYS_RIGHT,		//常に右向き
		REVERSE,			//対象の向きを反転する
	}

	/// <summary>
	/// ダメージを受けた時のノックバックなどの方向
	/// </summary>
	public enum DAMAGE_RETURN_TYPE
	{
		/// <summary>
		/// NON is 0, so a default or unset field means no return direction.
		/// </summary>
		NON = 0,
		ATTACKER_ANGLE = 1,			//攻撃者の向きで反射
		DAMAGE_POS_ANGLE = 2,		//受けた位置ベクトル
		ATTACKER_POS_ANGLE = 3,		//攻撃者の位置ベクトル
		FORCE_RETURN = 4,			//反転ではなく反射固定
		ATTACKER_REVERCE_ANGLE = 5,	//攻撃者の向き

		//決まっている反転
		ATTACKER_ANGLE_INV = -(1),	//攻撃者の向きで反射
		DAMAGE_POS_ANGLE_INV = -(2),//受けた位置ベクトル
		ATTACKER_POS_ANGLE_INV = -(3),//攻撃者の位置ベクトル
	}

	/// <summary>
	/// Unlike the other enums here, NON is the last member (3), not 0. A default or uninitialised
	/// value is therefore PLAYER.
	/// </summary>
	public enum CACHE_FLAG
	{
		PLAYER = 0,
		STAGE,
		CACHE,
		NON,
	}
}
