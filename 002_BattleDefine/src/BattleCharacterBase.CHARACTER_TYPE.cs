public partial class BattleCharacterBase
{
	/// <summary>
	/// キャラの種類
	/// </summary>
	public enum CHARACTER_TYPE
	{
		UNKNOWN = 0,
		PLAYER,				// 操作キャラ
		NPC,				// NPC
		SHADOW_AVATER,		// 分身
		ENEMY,				// 敵
		GIMMICK,			// ギミック
		BULLET,				// 弾
		PLAYER_BULLET,		// プレイヤーの弾
		ENEMY_BULLET,		// 敵の弾
		MINE,				// 設置物
		PHOTON_PLAYER,		// 協力プレイの他のプレイヤー
		PHOTON_NPC,			// 協力プレイの他のプレイヤーの NPC
		PHOTON_ENEMY,		// 協力プレイの敵
		PHOTON_BULLET,		// 協力プレイの弾

		/// <summary> 操作キャラの別名 (ボイス・追加 UI の判定で使う) </summary>
		HUNTER = PLAYER,
		NORMAL = PLAYER,
		/// <summary> パーティー (操作キャラとして作られ、リザルトの集計で数える) </summary>
		PARTY = PLAYER,
	}
}
