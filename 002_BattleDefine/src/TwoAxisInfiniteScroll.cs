/*
 * Lays out pooled list items in a grid of m_instantateItemCount rows along the scroll direction
 * and m_InstantateSubAxisItemCount cells across it, and moves whole rows as the content scrolls.
 * _createItems builds or tops up the pool and fills it with data indices from 0, _updateListItems
 * sizes the content for the item total and returns each item to its starting cell, and
 * _updateItems recycles rows as the scroll position crosses row boundaries. They share the
 * row-by-row order of m_ItemList and the counters m_CurrentRowNo and m_CurrentItemNo, which
 * ResetScrollPos zeroes together with the scroll position.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// TwoAxisInfiniteScroll.
/// </summary>
public class TwoAxisInfiniteScroll : InfiniteScroll
{
	// 位置情報を更新する閾値
	private const float ANCHORED_POSITION_THRESHOLD = 0.0001f;

	//==================================================
	// 追加済みフィールド
	private int m_CurrentRowNo = 0;
	//==================================================

	[SerializeField]
	[RangeAttribute(1, 30)]
	private int m_InstantateSubAxisItemCount = 9;

	/// <summary>
	/// アイテムの更新情報リスト
	/// </summary>
	private Dictionary<GameObject, int> m_UpdateItemList = new Dictionary<GameObject, int>();

	//==================================================
	// 追加済みプロパティ
	public int SubAxisItemCount { get { return m_InstantateSubAxisItemCount; } }
	/// <summary>
	/// -1 marks the cell size as not yet read; the properties below fill it from m_ItemBase on
	/// first use, so later changes to the template size are not picked up.
	/// </summary>
	private float m_itemScaleX = -1f;
	private float m_itemScaleY = -1f;
	public float ItemScaleX
	{
		get
		{
			if(m_ItemBase != null && m_itemScaleX == -1f)
				m_itemScaleX = m_ItemBase.sizeDelta.x;
			return m_itemScaleX;
		}
	}
	public float ItemScaleY
	{
		get
		{
			if(m_ItemBase != null && m_itemScaleY == -1f)
				m_itemScaleY = m_ItemBase.sizeDelta.y;
			return m_itemScaleY;
		}
	}
	//==================================================
	

	/// <summary>
	/// Init this instance.
	/// </summary>
	protected override void _createItems(IInfiniteScrollSetup _iInfiniteScroll)
	{
		if(m_IsAutoCreate == true)
		{
			// Each cell gets data index row * columns + column, so with 9 columns the cell at row
			// 2, column 3 shows index 21.
			for(int rowId = 0 ; rowId < m_instantateItemCount ; rowId++)
			{
				for(int colId = 0 ; colId < m_InstantateSubAxisItemCount ; colId++)
				{
					//アイテムを生成
					RectTransform item = Instantiate(m_ItemBase) as RectTransform;
					item.SetParent(this.transform, false);

					// 名前は生成順に対応するNo.
					item.name = (rowId * m_InstantateSubAxisItemCount + colId).ToString();

					//位置調整
					item.anchoredPosition = (int)direction == (int)Direction.Vertical ? new Vector2(ItemScaleX * colId, -ItemScaleY * rowId) : new Vector2(ItemScaleX * rowId, -ItemScaleY * colId);

					// リストに登録
					m_ItemList.Add(item);

					item.gameObject.SetActive(true);

					_iInfiniteScroll.OnUpdateItem(rowId * m_InstantateSubAxisItemCount + colId, item.gameObject);
				}
			}
		}
		//AutoCreateOffならitemはインスペクタからセットされているはず
		else
		{
			//足りないときだけアイテムを事前に生成する
			if(m_ItemList.Count < m_instantateItemCount * m_InstantateSubAxisItemCount)
			{
				// Tops the inspector-set list up to rows * columns items with copies of
				// m_ItemBase; items beyond that count stay in the list but are not laid out.
				for(int i = m_ItemList.Count; i < m_instantateItemCount * m_InstantateSubAxisItemCount; i++)
				{
					RectTransform item = Instantiate(m_ItemBase) as RectTransform;
					item.SetParent(this.transform, false);

					m_ItemList.Add(item);
				}
			}

			for(int i = 0 ; i < m_instantateItemCount ; i++)
			{
				for(int j = 0 ; j < m_InstantateSubAxisItemCount ; j++)
				{
					RectTransform item = m_ItemList[i * m_InstantateSubAxisItemCount + j];
					item.SetParent(this.transform, false);

					item.name = (i * m_InstantateSubAxisItemCount + j).ToString();

					// 個数分作ったアイテムの初期化
					item.anchoredPosition = (int)direction == (int)Direction.Vertical ? new Vector2(ItemScaleX * j, -ItemScaleY * i) : new Vector2(ItemScaleX * i, -ItemScaleY * j);

					item.gameObject.SetActive(true);

					_iInfiniteScroll.OnUpdateItem(i * m_InstantateSubAxisItemCount + j, item.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// リストのアイテムを更新
	/// UpdateItemsからコールされる
	/// </summary>
	protected override void _updateListItems(IInfiniteScrollSetup _iInfiniteScroll, int _max)
	{
		// A rebuild starts again from the first row, so the recycling in _updateItems counts rows
		// from zero.
		m_CurrentRowNo = 0;

		// 端までスクロールした時にアイテムが切れないように調整
		// そのために必要な行数は、アイテムの数を一行に置ける列数で割って算出する
		//ここで親のサイズがきまっている
		//contentのsizeDeltaに対して再設定
		Vector2 sizeDelta = _RectTransform.sizeDelta;
		if((int)direction == (int)Direction.Vertical)
		{
			// Content length covers whole rows: 20 items in 9 columns need Ceil(20 / 9) = 3 rows,
			// so the length is 3 * ItemScaleY.
			sizeDelta.y = ItemScaleY * Mathf.Ceil((float)_max / (float)m_InstantateSubAxisItemCount);
		}
		else
		{
			sizeDelta.x = ItemScaleX * Mathf.Ceil((float)_max / (float)m_InstantateSubAxisItemCount);
		}
		_RectTransform.sizeDelta = sizeDelta;

		// 生成している行の列数分

		//リストの数で回してるので生成された数になる
		for(int rowId = 0 ; rowId < m_instantateItemCount ; rowId++)
		{
			for(int colId = 0 ; colId < m_InstantateSubAxisItemCount ; colId++)
			{
				m_ItemList[rowId * m_InstantateSubAxisItemCount + colId].transform.localPosition = Vector3.zero;
				
				m_ItemList[rowId * m_InstantateSubAxisItemCount + colId].anchoredPosition = (int)direction == (int)Direction.Vertical
					? new Vector2(ItemScaleX * colId, -ItemScaleY * rowId) : new Vector2(ItemScaleX * rowId, -ItemScaleY * colId);

				_iInfiniteScroll.OnUpdateItem(rowId * m_InstantateSubAxisItemCount + colId, m_ItemList[rowId * m_InstantateSubAxisItemCount + colId].gameObject);
			}
		}
	}

	/// <summary>
	/// スクロールによりアイテムの表示を切り替える処理
	/// </summary>
	protected override void _updateItems()
	{

		// スクロール方向における被副行の高さ / 幅 （一列ののアイテムの高さ / 幅）
		float itemScaleOnMoveDir = (int)direction == (int)Direction.Vertical ? ItemScaleY : ItemScaleX;
		// スクロール位置の調整（座標が中途半端なときにグリッドの感覚がずれる際、その座標を切り捨てる
		float anchoredPosition = Mathf.Abs(AnchoredPosition) <= ANCHORED_POSITION_THRESHOLD ? 0f : AnchoredPosition;

		// 下にスクロールして1行分の高さを超えたら
		// もしくは
		// 上にスクロールして1行分の高さを超えたら
		// アイテムの位置&コンテンツIDの変更を行う

		while(anchoredPosition - m_DiffPreFramePosition < -itemScaleOnMoveDir) // 下にスクロールした時
		{
			// Runs once per whole row passed in the negative direction, so a jump of several rows
			// recycles several rows in one call; the baseline moves by one row each pass.
			m_DiffPreFramePosition -= itemScaleOnMoveDir;
			for(int j = 0 ; j < m_InstantateSubAxisItemCount ; j++)
			{
				// 表示x列目までのアイテムを取り出す
				RectTransform item = m_ItemList[0];
				// 次のアイテムの追加に備えるため、listからは取り除く
				m_ItemList.RemoveAt(0);
				// 最後尾のデータを追加
				m_ItemList.Add(item);

				//===================================================================
				// 下に一行のアイテム分移動
				float movedDiff = itemScaleOnMoveDir * m_instantateItemCount + itemScaleOnMoveDir * m_CurrentRowNo;

				// The recycled item goes after the last pooled row: with 5 rows and m_CurrentRowNo
				// 0 it lands at row 5, with 1 at row 6.
				item.anchoredPosition = (int)direction == (int)Direction.Vertical ? new Vector2(ItemScaleX * j, -movedDiff) : new Vector2(movedDiff, -ItemScaleY * j);
				//===================================================================

				//アイテムを更新
				m_UpdateItemList[item.gameObject] = m_CurrentItemNo + m_instantateItemCount * m_InstantateSubAxisItemCount;
				// The index stored above is one full pool ahead of the cell being left: with 5
				// rows of 3 columns, the first pass gives the three items indices 15, 16 and 17.
				m_CurrentItemNo++;
			}
			m_CurrentRowNo++;
		}

		// Undoes the forward step once per row while the position lies past the baseline: the
		// baseline and row counter move back before any item moves.
		while(anchoredPosition - m_DiffPreFramePosition > 0) // 上にスクロールした時
		{
			m_DiffPreFramePosition += itemScaleOnMoveDir;
			m_CurrentRowNo--;
			// Columns are taken from the end of the list and inserted at the front in reverse, so
			// the restored row keeps ascending column order.
			for(int j = m_InstantateSubAxisItemCount - 1 ; j >= 0  ; j--)
			{
				// 一番下のアイテムを取りだす
				int last = m_instantateItemCount * m_InstantateSubAxisItemCount - 1;
				RectTransform item = m_ItemList[last];
				// 次のアイテムの追加に備えるため、listからは取り除く
				m_ItemList.RemoveAt(last);
				// 先頭にデータを追加
				m_ItemList.Insert(0, item);
				// Decremented before use, so each item gets the index of the cell it now fills:
				// starting from 3, the three columns receive 2, 1 and 0 and end in list order 0,
				// 1, 2.
				m_CurrentItemNo--;
				float movedDiff = itemScaleOnMoveDir * m_CurrentRowNo;

				item.anchoredPosition = (int)direction == (int)Direction.Vertical ? new Vector2(ItemScaleX * j, -movedDiff) : new Vector2(movedDiff, -ItemScaleY * j);
				m_UpdateItemList[item.gameObject] = m_CurrentItemNo;
			}
		}

		// Keyed by GameObject, so an item recycled more than once in a single call is reported
		// only once, with its final index.
		if(m_UpdateItemList.Count > 0)
		{
			foreach(KeyValuePair<GameObject, int> updateItem in m_UpdateItemList)
			{
				//indexとgameobjectが送られる
				onUpdateItem.Invoke(updateItem.Value, updateItem.Key);
			}
			m_UpdateItemList.Clear();
		}
	}


	//==================================================
	// 追加済みメソッド

	public void ResetScrollPos(UnityEngine.UI.ScrollRect scrollRect)
	{
		if((int)direction == (int)Direction.Vertical)
		{
			// A normalized value of 1 is the top for a vertical list; for a horizontal list the start
			// is 0, the left end.
			scrollRect.verticalNormalizedPosition = 1.0f;
		}
		else
		{
			scrollRect.horizontalNormalizedPosition = 0.0f;
		}
		// The counters go back to zero with the scroll position; otherwise the next _updateItems
		// would compare against the old baseline and recycle rows wrongly.
		m_DiffPreFramePosition = 0f;
		m_CurrentRowNo = 0;
		m_CurrentItemNo = 0;
	}
	/// <summary>
	/// Same reset for a CustomScrollRect.
	/// </summary>
	public void ResetScrollPos(UnityEngine.UI.CustomScrollRect scrollRect)
	{
		if((int)direction == (int)Direction.Vertical)
		{
			scrollRect.verticalNormalizedPosition = 1.0f;
		}
		else
		{
			scrollRect.horizontalNormalizedPosition = 0.0f;
		}
		m_DiffPreFramePosition = 0f;
		m_CurrentRowNo = 0;
		m_CurrentItemNo = 0;
	}

	public RectTransform GetItemBase()
	{
		return m_ItemBase;
	}
	//==================================================
	
}
