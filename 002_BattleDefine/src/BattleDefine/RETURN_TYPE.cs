namespace BattleDefine
{
	/// <summary>
	/// 移動データの向きの決め方 (move の return_type)
	/// BACK_WALL_RETURN_1～9 は続き番号 (BACK_WALL_RETURN_1 からの差 + 1 が壁で折り返す回数)。
	/// </summary>
	public enum RETURN_TYPE
	{
		START_MOVE = 1,					// 開始時の移動方向
		START_MOVE_REVERSE,				// 開始時の移動方向の逆
		START_STICK_ONLY,				// 開始時のスティック
		START_FLICK_ONLY,				// 開始時のフリック
		START_TARGET_AND_STICK,			// 開始時のターゲットとスティック
		START_AI_TARGET,				// 開始時の AI のターゲット
		ANY_AI_TARGET,					// 常に AI のターゲット
		START_HORMING_TARGET,			// 開始時のホーミングターゲット
		START_HORMING_TARGET_CENTER,	// 開始時のホーミングターゲットの中心
		START_FORMATION_BASE_POS,		// 開始時の陣形の基準位置
		START_STAGE_DEFAULT_ANGLE,		// 開始時のステージの既定の向き
		ANY_TIME_MOVE,					// 常に移動方向
		PARENT_ANGLE,					// 親の向き
		TRANSFORM_PARENT_ANGLE,			// Transform の親の向き
		FORCE_RETURN,					// 強制的に反射
		FORCE_BEFORE_ANGLE,				// 直前の向き
		FORCE_LIGHT_ANGLE,				// 右向き
		BACKWARD_SEARCH_WITHOUT_RETURN,	// 後ろを探すが折り返さない
		BACK_WALL_RETURN_1,				// 壁で折り返す
		BACK_WALL_RETURN_2,
		BACK_WALL_RETURN_3,
		BACK_WALL_RETURN_4,
		BACK_WALL_RETURN_5,
		BACK_WALL_RETURN_6,
		BACK_WALL_RETURN_7,
		BACK_WALL_RETURN_8,
		BACK_WALL_RETURN_9,
	}
}
