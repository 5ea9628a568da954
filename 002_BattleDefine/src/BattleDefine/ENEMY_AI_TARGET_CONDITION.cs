namespace BattleDefine
{
	/// <summary>
	/// 敵 AI のターゲットを選び直す時 (enemy_ai の target_cond1～4)
	/// </summary>
	public enum ENEMY_AI_TARGET_CONDITION
	{
		START = 0,		// AI 開始時
		ANY_TIME,		// 常に
		ON_TIME,		// 一定時間毎
		ON_DAMAGE,		// ダメージを受けた時
		ON_BODY,		// 接触した時
		ON_END_AI,		// AI 終了時
	}
}
