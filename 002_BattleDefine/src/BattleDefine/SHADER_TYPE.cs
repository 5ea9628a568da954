namespace BattleDefine
{
	/// <summary>
	/// キャラ・エフェクトに使うシェーダーの種類
	/// </summary>
	public enum SHADER_TYPE
	{
		NONE = 0,		// 変更しない
		NORMAL,			// 元のシェーダー
		MONOCHROME,		// モノクロ
		MONO,			// ワールドのモノクロ
		MASK,			// マスク
		SPRITE,			// スプライト
	}
}
