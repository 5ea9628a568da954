/// <summary>
/// 交換タイプ定義
/// </summary>
public enum ExchangerType
{
	/// <summary>イベント</summary>
	Event = 0,
	/// <summary>キャラ</summary>
	Character = 1,
	/// <summary>スキル・装備・超スキル</summary>
	SkillAndEquip = 2,
	/// <summary>ギフト</summary>
	Gift = 3,
	/// <summary>背景</summary>
	Background = 4,
	/// <summary>スペシャル</summary>
	Special = 5,
	/// <summary>特集</summary>
	Featured = 6,
}
