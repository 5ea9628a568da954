using UnityEngine;

/// <summary>
/// マッチメイキングタイプ.マスター側で指定する.
/// </summary>
public enum MatchmakingMode : byte
{
	/// <summary>
	/// 満タンになるまではルームに入る.
	/// </summary>
	FillRoom,
	/// <summary>
	/// 入室すると、タイマーで自分からルームを立てる
	/// </summary>
	SerialMatching,
	/// <summary>
	/// 入室すると何組かでチームを作る.
	/// </summary>
	RandomMatching
}
