/// <summary>
/// 装備の属性. 値はマスターの element_type (Element と同じ並び).
/// </summary>
public enum AccessoryElementType
{
	NONE = 0,
	FIRE,		// 火
	WATER,		// 水
	EARTH,		// 地
	WIND,		// 風
	LIGHT,		// 光
	DARK,		// 闇
}
