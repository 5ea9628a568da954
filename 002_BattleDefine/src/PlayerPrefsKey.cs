/// <summary>
/// PlayerPrefsに保存する値。
/// </summary>
public static class PlayerPrefsKey
{
	/// <summary>
	/// 昇順・降順ボタンが保存する並び順。ほかの一覧のボタンと同じく昇順ボタンが1、降順ボタンが0を入れる
	/// (表示中のボタンは今の並び順を示し、押すともう一方の並び順になる)。
	/// </summary>
	public static class SortOrder
	{
		public const int ASC = CharaSortVO.SORT_ORDER_DESCENDING_INDEX;
		public const int DESC = CharaSortVO.SORT_ORDER_ASCENDING_INDEX;
	}
}
