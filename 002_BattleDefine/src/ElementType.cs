/// <summary>
/// キャラの属性. 値はマスターの element_type.
/// </summary>
public enum ElementType
{
	WIND = 1,
	WATER,
	FIRE,
	LIGHT,
	DARK,
	COSMOS,
}
