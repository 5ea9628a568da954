namespace BattleDefine
{
	/// <summary>
	/// 攻撃の最大ヒット数 (attack の MaxHitNum) の特別な値.
	/// 0 以上はヒット数. -3, -4, -10～-19 はダメージの間隔 (BattleAttackData.NoOnceHitTime) に使う.
	/// </summary>
	public static class ATTACK_HIT_MAX
	{
		public const int NO_RESET_HIT_NUM = -1;		// 判定のリセットでヒットしたリストを消さない
		public const int ATTACKER_THROWN = -2;		// 攻撃者が投げている間はヒットしない
		public const int HOMING_TARGET = -5;		// ホーミングターゲットだけにヒットする
	}
}
