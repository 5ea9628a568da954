namespace BattleDefine
{
	/// <summary>
	/// ホーミングのターゲットの絞り込み (move の shape_filter、ビットの組み合わせ)
	/// </summary>
	[System.Flags]
	public enum HOMING_TARGET_FILTER
	{
		INVALID_ENABLE = 1 << 0,	// 無敵のキャラもターゲットにする
	}
}
