/// <summary>
/// enum どうしの変換.
/// </summary>
public static class EnumExtension
{
	/// <summary>
	/// お気に入りキャラの枠が, どの種類のお気に入りか.
	/// 属性ごとの枠 (SUB_JIN ～ SUB_SHIN) は SUB_ELEMENT.
	/// </summary>
	public static FavoriteType ToFavoriteType(this FavoriteCharaIndex index)
	{
		switch (index)
		{
			case FavoriteCharaIndex.MAIN:			return FavoriteType.MAIN;
			case FavoriteCharaIndex.SUB_DEFAULT:	return FavoriteType.SUB_DEFAULT;
			case FavoriteCharaIndex.SUB_JIN:
			case FavoriteCharaIndex.SUB_GI:
			case FavoriteCharaIndex.SUB_REI:
			case FavoriteCharaIndex.SUB_CHI:
			case FavoriteCharaIndex.SUB_SHIN:		return FavoriteType.SUB_ELEMENT;
			default:								return FavoriteType.INVALID;
		}
	}
}
