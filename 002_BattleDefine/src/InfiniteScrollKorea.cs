/*
 * After the base has created and placed the pool, each pooled item and its slot index are passed
 * to OnUpdateItemKorea, but only when the setup implements IInfiniteScrollKoreaSetup. Other setups
 * get the base behavior alone.
 */
using UnityEngine;

/// <summary>
/// 地域版ショップ用の無限スクロール
/// 生成したアイテムはIInfiniteScrollKoreaSetup.OnUpdateItemKoreaにも渡す
/// </summary>
public class InfiniteScrollKorea : InfiniteScroll
{
	/// <summary>
	/// アイテムの生成
	/// </summary>
	protected override void _createItems(IInfiniteScrollSetup _iInfiniteScroll)
	{
		base._createItems(_iInfiniteScroll);

		IInfiniteScrollKoreaSetup koreaSetup = _iInfiniteScroll as IInfiniteScrollKoreaSetup;
		if (koreaSetup == null)
		{
			return;
		}
		for (int i = 0; i < m_ItemList.Count; i++)
		{
			koreaSetup.OnUpdateItemKorea(i, m_ItemList[i].gameObject);
		}
	}
}
