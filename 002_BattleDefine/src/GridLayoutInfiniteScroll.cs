/*
 * A base class that drives a TwoAxisInfiniteScroll as its IInfiniteScrollSetup. The first
 * InitForLimited creates the items, and every call then refreshes the list with the new count.
 * OnPostSetupItems hooks OnUpdateItem to the scroll's update event, so recycled items are refilled
 * while scrolling.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 格子状に並べる無限スクロールのリスト（TwoAxisInfiniteScrollを使う）
/// 派生クラスはOnUpdateItemでコンテンツ番号のアイテムを埋める
/// </summary>
public class GridLayoutInfiniteScroll : MonoBehaviour, IInfiniteScrollSetup
{
	/// <summary>スクロールビュー</summary>
	[SerializeField]
	protected ScrollRect m_ScrollRect = null;

	/// <summary>格子状の無限スクロール（contentに付いている）</summary>
	[SerializeField]
	protected TwoAxisInfiniteScroll m_TwoAxisInfiniteScroll = null;

	/// <summary>コンテンツの数</summary>
	private int m_ContentCount = 0;

	/// <summary>アイテムを生成済みか</summary>
	private bool m_IsCreatedItems = false;

	/// <summary>
	/// コンテンツの数を設定してリストを作る（2回目以降は更新）
	/// </summary>
	/// <param name="a_ContentCount">コンテンツの数</param>
	/// <param name="a_IsResetPosition">スクロール位置を先頭に戻すか</param>
	protected void InitForLimited(int a_ContentCount, bool a_IsResetPosition)
	{
		m_ContentCount = a_ContentCount;

		if (!m_IsCreatedItems)
		{
			m_IsCreatedItems = true;
			m_TwoAxisInfiniteScroll.InitForLimited(this, m_ScrollRect, a_ContentCount);
		}
		// keepItemIndex is the inverse of a_IsResetPosition, so passing true scrolls the list back
		// to the top.
		m_TwoAxisInfiniteScroll.UpdateList(this, m_ScrollRect.content, a_ContentCount, !a_IsResetPosition);
	}

	/// <summary>
	/// 全アイテム生成後に呼ばれる
	/// </summary>
	public void OnPostSetupItems()
	{
		m_TwoAxisInfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
	}

	/// <summary>
	/// アイテム更新：コンテンツの範囲外のアイテムは隠す
	/// </summary>
	public virtual void OnUpdateItem(int itemIndex, GameObject obj)
	{
		// Items past the last content index stay in the pool but are hidden. For example, indices
		// 7 and 8 are hidden when there are 7 contents.
		obj.SetActive(0 <= itemIndex && itemIndex < m_ContentCount);
	}
}
