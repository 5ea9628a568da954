namespace BattleDefine
{
	/// <summary>
	/// 画面のフェード・キャプチャの合成方法
	/// </summary>
	public enum BLEND
	{
		ALPHA = 0,	// 通常
		ADD,		// 加算
		SUB,		// 減算
		NEGA,		// 反転
		MONO,		// モノクロ
	}
}
