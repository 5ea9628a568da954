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

	/// <summary>
	/// 属性ごとの枠 (SUB_JIN ～ SUB_SHIN) ならその属性. 他の枠は NON.
	/// </summary>
	public static Element ToElement(this FavoriteCharaIndex index)
	{
		switch (index)
		{
			case FavoriteCharaIndex.SUB_JIN:	return Element.JIN;
			case FavoriteCharaIndex.SUB_GI:		return Element.GI;
			case FavoriteCharaIndex.SUB_REI:	return Element.REI;
			case FavoriteCharaIndex.SUB_CHI:	return Element.CHI;
			case FavoriteCharaIndex.SUB_SHIN:	return Element.SHIN;
			default:							return Element.NON;
		}
	}

	/// <summary>
	/// キャラタイプごとの枠ならそのタイプ. 今の枠 (MAIN, SUB_DEFAULT, 属性ごと) にタイプの枠は無いので UNDEFINED.
	/// </summary>
	public static CharacterType ToCharacterType(this FavoriteCharaIndex index)
	{
		return CharacterType.UNDEFINED;
	}
}
