/// <summary>
/// ガチャ演出の床の種類.
/// </summary>
public enum RenditionFieldType
{
	DEFAULT = 0,
	GOLD,
	COPPER,
	EVENT,
}
