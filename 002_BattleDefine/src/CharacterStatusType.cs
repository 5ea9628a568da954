/// <summary>
/// キャラクターの詳細状態
/// </summary>
public enum CharacterStatusType
{
	/// <summary>
	/// 記載なし
	/// </summary>
	None,

	/// <summary>
	/// 装備として使用される状態
	/// </summary>
	Equip,

	/// <summary>
	/// ギフトとして送られようとしている状態
	/// </summary>
	Request,

	/// <summary>
	/// 所属パーティに含まれている状態
	/// </summary>
	Party
}
