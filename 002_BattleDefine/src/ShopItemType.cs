/// <summary>
/// ショップの商品一覧の種類.
/// </summary>
public enum ShopItemType
{
	NORMAL = 0,
}
