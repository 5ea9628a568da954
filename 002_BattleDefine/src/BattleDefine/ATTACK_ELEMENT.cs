namespace BattleDefine
{
	/// <summary>
	/// 攻撃属性 (刀装にも使用)
	/// 順番は Define.ATTACK_ELEMENT_* と同じ。BUFF_ID の属性バフ、BUFF_CONDITION の 180～ は NON からの差で属性を表す。
	/// </summary>
	public enum ATTACK_ELEMENT
	{
		NON = 0,
		DARKNESS,	// 闇
		LIGHT,		// 光
		SOIL,		// 土
		THUNDER,	// 雷
		FIRE,		// 火
		TREE,		// 木
		ICE,		// 氷
		METAL,		// 金
		WATER,		// 水
		WIND,		// 風
	}
}
