/// <summary>
/// PlayerPrefsに保存する値。
/// </summary>
public static class PlayerPrefsKey
{
	/// <summary>
	/// 昇順・降順ボタンが入れる並び順(CharaSortVO.m_SortOrderMode)。キャラ一覧・依頼のボタンと同じく昇順ボタンが1、降順ボタンが0
	/// (表示中のボタンは今の並び順を示し、押すともう一方の並び順になる: 昇順ボタンの1は降順のSORT_ORDER_DESCENDING_INDEX)。
	/// </summary>
	public static class SortOrder
	{
		public const int ASC = 1;
		public const int DESC = 0;
	}
}
