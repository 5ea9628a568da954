namespace BattleDefine
{
	/// <summary>
	/// モーションのアニメのループ (motion の anime_loop)
	/// </summary>
	public enum LOOP_TYPE
	{
		LOOP = 1,			// ループする
		ANIME2_ONLY,	// エフェクトのアニメだけループする
	}
}
