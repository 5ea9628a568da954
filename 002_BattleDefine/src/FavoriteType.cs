/// <summary>
/// Favorite kinds numbered from MAIN=0, with INVALID set below them at -1.
/// </summary>
public enum FavoriteType
{
	INVALID = -1,
	MAIN,
	SUB_ELEMENT,
	SUB_DEFAULT,
	SUB_CHARA_TYPE,
}
