/// <summary>
/// キャラ補正タイプ
/// </summary>
public enum CharaReviseType
{
	/// <summary>
	/// HP
	/// </summary>
	HP = 0,
	/// <summary>
	/// 攻撃
	/// </summary>
	ATTACK = 1,
	/// <summary>
	/// 防御
	/// </summary>
	DEFENCE = 2,
	/// <summary>
	/// 速度
	/// </summary>
	SPEED = 3,
	/// <summary>
	/// 技
	/// </summary>
	TECH = 4,
	/// <summary>
	/// 運
	/// </summary>
	LUCK = 5,
	/// <summary>
	/// リーダースキルLvUP
	/// </summary>
	LEADER_SKILL_LV_UP = 6,
	/// <summary>
	/// 移動重量
	/// </summary>
	MOVE_WEIGHT = 7,
	/// <summary>
	/// キャラスキル威力
	/// </summary>
	CHAR_SKILL_POWER_UP = 8,
	/// <summary>
	/// キャラスキルクールタイム
	/// </summary>
	CHAR_SKILL_COOL_TIME_DOWN = 9,
	/// <summary>
	/// キャラスキル本数
	/// </summary>
	CHAR_SKILL_NUM = 10,
	/// <summary>
	/// 超スキル威力
	/// </summary>
	SUPER_SKILL_POWER_UP = 11,
	/// <summary>
	/// 超スキルゲージ量
	/// </summary>
	SUPER_SKILL_GAUGE_MAX_DOWN = 12,
	/// <summary>
	/// キャラスキル持続UP
	/// </summary>
	CHAR_SKILL_BUFF_TIME_ADD_UP = 13,
	/// <summary>
	/// 超スキル持続UP
	/// </summary>
	SUPER_SKILL_BUFF_TIME_ADD_UP = 14,
	/// <summary>
	/// スイッチ攻撃威力UP
	/// </summary>
	SWITCH_ATTACK_POWER_UP = 15,
	/// <summary>
	/// アンロック_スイッチ攻撃
	/// </summary>
	UNLOCK_SWITCH_ATTACK = 16,
	/// <summary>
	/// アンロック_下入力チャージ攻撃
	/// </summary>
	UNLOCK_CHARGE_ATTACK = 17,
	/// <summary>
	/// アンロック_左右入力攻撃
	/// </summary>
	UNLOCK_DASH_ATTACK = 18,
	/// <summary>
	/// アンロック_上入力チャージ攻撃
	/// </summary>
	UNLOCK_CHARGE_ATTACK2 = 19,
	/// <summary>
	/// アンロック_左右入力ダッシュ
	/// </summary>
	UNLOCK_DASH = 20,
	/// <summary>
	/// アンロック_離し攻撃1
	/// </summary>
	UNLOCK_JUST_ATTACK1 = 21,
	/// <summary>
	/// アンロック_離し攻撃2
	/// </summary>
	UNLOCK_JUST_ATTACK2 = 22,
	/// <summary>
	/// 移動量UP(霧行専用処理)
	/// </summary>
	BOW_MOVE_UP = 23,
	/// <summary>
	/// EX技1威力UP
	/// </summary>
	EX_ATTACK1_POWER_UP = 24,
	/// <summary>
	/// EX技2威力UP
	/// </summary>
	EX_ATTACK_POWER_UP = 25,
	/// <summary>
	/// 投石威力UP
	/// </summary>
	COMMON_THROW_POWER_UP = 26,
	/// <summary>
	/// アクセサリ弱点耐性start.
	/// </summary>
	ACCESSORY_ELEMENT_BONUS_START = 27,
	/// <summary>
	/// アクセサリ弱点耐性HP
	/// </summary>
	ACCESSORY_ELEMENT_BONUS_HP = 27,
	/// <summary>
	/// アクセサリ弱点耐性攻撃
	/// </summary>
	ACCESSORY_ELEMENT_BONUS_ATK = 28,
	/// <summary>
	/// アクセサリ弱点耐性防御
	/// </summary>
	ACCESSORY_ELEMENT_BONUS_DEF,
	/// <summary>
	/// アクセサリ弱点耐性速度
	/// </summary>
	ACCESSORY_ELEMENT_BONUS_SPD,
	/// <summary>
	/// アクセサリ弱点耐性技
	/// </summary>
	ACCESSORY_ELEMENT_BONUS_TECH,
	/// <summary>
	/// アクセサリ弱点耐性運
	/// </summary>
	ACCESSORY_ELEMENT_BONUS_LUCK
}
