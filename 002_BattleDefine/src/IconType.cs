/// <summary>
/// アイコンの種類
/// </summary>
public enum IconType
{
	/// <summary>
	/// アイテム
	/// </summary>
	Item,

	/// <summary>
	/// アクセサリ
	/// </summary>
	Accessory,

	/// <summary>
	/// キャラクター
	/// </summary>
	Character,

	/// <summary>
	/// その他
	/// </summary>
	Etc,
}
