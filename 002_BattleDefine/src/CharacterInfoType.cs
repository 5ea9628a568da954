/// <summary>
/// 載り先情報シーンの画面状態定義
/// </summary>
public enum CharacterInfoType
{
	/// <summary>
	/// Values are explicit, so reordering members keeps their stored numbers.
	/// </summary>
	Normal = 0,
	// 装備
	Equip = 1,
	// ギフト
	Gift = 2,
	// ストーリー
	Story = 3,
	// 補正
	Revise = 4,
	// 装備からパーティ編成へ
	EquipToParty = 5,
	// ギフトから強化登録
	GiftToBurnish = 6,
	// 強化登録から情報
	BurnishToInfo = 7,
	// 装備からクエストマップ
	EquipToQuest = 8,
}
