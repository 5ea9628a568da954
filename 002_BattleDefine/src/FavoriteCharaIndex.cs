/// <summary>
/// Slot indices with MAIN at zero and six sub slots; MAX equals seven.
/// </summary>
public enum FavoriteCharaIndex
{
	MAIN = 0,
	SUB_DEFAULT,
	SUB_JIN,
	SUB_GI,
	SUB_REI,
	SUB_CHI,
	SUB_SHIN,
	MAX,
}
