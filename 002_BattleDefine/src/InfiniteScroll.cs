using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 無限スクロール
/// 表示に必要な数（m_instantateItemCount）だけアイテムを生成し、
/// スクロールで画面外に出たアイテムを反対側へ回して使い回す。
/// このコンポーネントはScrollRectのcontentに付ける。
/// </summary>
public class InfiniteScroll : MonoBehaviour
{
	/// <summary>
	/// スクロール方向
	/// </summary>
	public enum Direction
	{
		Vertical,
		Horizontal,
	}

	/// <summary>
	/// アイテム更新イベント（コンテンツ番号, アイテム）
	/// </summary>
	[System.Serializable]
	public class OnItemPositionChange : UnityEvent<int, GameObject>
	{
	}

	/// <summary>生成元のアイテム</summary>
	[SerializeField]
	protected RectTransform m_ItemBase = null;

	/// <summary>生成するアイテムの数</summary>
	[SerializeField]
	[RangeAttribute(0, 30)]
	protected int m_instantateItemCount = 9;

	/// <summary>スクロール方向</summary>
	public Direction direction = Direction.Vertical;

	/// <summary>アイテムの更新時に呼ばれる</summary>
	public OnItemPositionChange onUpdateItem = new OnItemPositionChange();

	/// <summary>アイテムを自動生成するか（falseならインスペクタでm_ItemListにセットしておく）</summary>
	public bool m_IsAutoCreate = true;

	/// <summary>使い回すアイテム（表示順）</summary>
	public List<RectTransform> m_ItemList = new List<RectTransform>();

	/// <summary>前回アイテムを回した時のスクロール位置</summary>
	protected float m_DiffPreFramePosition = 0f;

	/// <summary>先頭のアイテムのコンテンツ番号</summary>
	protected int m_CurrentItemNo = 0;

	/// <summary>初期化済みか</summary>
	private bool m_IsInitialized = false;

	/// <summary>初期化済みか (InitForLimitedでアイテムを作り終えたか)</summary>
	public bool isInitListComplete { get { return m_IsInitialized; } }

	/// <summary>非表示の間に来たリストの更新（表示されてから行う）</summary>
	private IInfiniteScrollSetup m_PendingSetup = null;
	private int m_PendingMax = 0;

	private RectTransform m_RectTransform = null;

	/// <summary>
	/// 自分（content）のRectTransform
	/// </summary>
	protected RectTransform _RectTransform
	{
		get
		{
			if (m_RectTransform == null)
			{
				m_RectTransform = GetComponent<RectTransform>();
			}
			return m_RectTransform;
		}
	}

	/// <summary>
	/// スクロール位置（下・右へスクロールすると減る）
	/// </summary>
	protected float AnchoredPosition
	{
		get
		{
			return direction == Direction.Vertical ? -_RectTransform.anchoredPosition.y : _RectTransform.anchoredPosition.x;
		}
	}

	/// <summary>
	/// アイテム1つ分のスクロール方向の大きさ
	/// </summary>
	public float ItemScale
	{
		get
		{
			return direction == Direction.Vertical ? m_ItemBase.sizeDelta.y : m_ItemBase.sizeDelta.x;
		}
	}

	/// <summary>
	/// 生成するアイテムの数を設定（InitForLimitedの前に呼ぶ）
	/// </summary>
	public void SetInstantateCount(int a_Count)
	{
		m_instantateItemCount = a_Count;
	}

	/// <summary>
	/// 初期化：アイテムを生成し、コンテンツの数に合わせてcontentの大きさを決める
	/// </summary>
	public void InitForLimited(IInfiniteScrollSetup a_Setup, ScrollRect a_ScrollRect, int a_Max = 0)
	{
		if (m_ItemBase != null)
		{
			m_ItemBase.gameObject.SetActive(false);
		}
		if (a_ScrollRect != null)
		{
			a_ScrollRect.StopMovement();
		}

		m_CurrentItemNo = 0;
		m_DiffPreFramePosition = 0f;
		_createItems(a_Setup);
		SetContentSize(a_Max);
		// 非表示の間に作ったアイテムはまだAwakeしていないので、表示されてからUpdateで更新する
		if (!gameObject.activeInHierarchy)
		{
			m_PendingSetup = a_Setup;
			m_PendingMax = a_Max;
		}

		m_IsInitialized = true;
		a_Setup.OnPostSetupItems();
	}

	/// <summary>
	/// コンテンツの数が変わった時の更新
	/// keepItemIndexがfalseなら先頭までスクロールを戻す
	/// </summary>
	public void UpdateList(IInfiniteScrollSetup a_Setup, RectTransform a_Content, int a_Max, bool keepItemIndex = false)
	{
		if (!keepItemIndex)
		{
			m_CurrentItemNo = 0;
			m_DiffPreFramePosition = 0f;
			a_Content.anchoredPosition = Vector2.zero;
		}
		_updateListItems(a_Setup, a_Max);
	}

	/// <summary>
	/// スクロール位置はそのままで、コンテンツの数を更新（デバッグ用）
	/// </summary>
	public void UpdateListTest(IInfiniteScrollSetup a_Setup, int a_Max)
	{
		_updateListItems(a_Setup, a_Max);
	}

	/// <summary>
	/// アイテムの生成
	/// </summary>
	protected virtual void _createItems(IInfiniteScrollSetup _iInfiniteScroll)
	{
		if (m_IsAutoCreate == true)
		{
			for (int i = 0; i < m_instantateItemCount; i++)
			{
				// アイテムを生成
				RectTransform item = Instantiate(m_ItemBase) as RectTransform;
				item.SetParent(this.transform, false);
				item.name = i.ToString();
				item.anchoredPosition = GetItemPosition(i);
				m_ItemList.Add(item);
				item.gameObject.SetActive(true);

				if (gameObject.activeInHierarchy)
				{
					_iInfiniteScroll.OnUpdateItem(i, item.gameObject);
				}
			}
		}
		// AutoCreateOffならitemはインスペクタからセットされているはず
		else
		{
			// 足りないときだけアイテムを生成する
			for (int i = m_ItemList.Count; i < m_instantateItemCount; i++)
			{
				RectTransform item = Instantiate(m_ItemBase) as RectTransform;
				item.SetParent(this.transform, false);
				m_ItemList.Add(item);
			}

			for (int i = 0; i < m_instantateItemCount; i++)
			{
				RectTransform item = m_ItemList[i];
				item.SetParent(this.transform, false);
				item.name = i.ToString();
				item.anchoredPosition = GetItemPosition(i);
				item.gameObject.SetActive(true);

				if (gameObject.activeInHierarchy)
				{
					_iInfiniteScroll.OnUpdateItem(i, item.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// リストのアイテムを更新
	/// </summary>
	protected virtual void _updateListItems(IInfiniteScrollSetup _iInfiniteScroll, int _max)
	{
		// 非表示のリストの下のアイテムはまだAwakeしていないので、表示されてからUpdateで更新する
		if (!gameObject.activeInHierarchy)
		{
			m_PendingSetup = _iInfiniteScroll;
			m_PendingMax = _max;
			return;
		}
		m_PendingSetup = null;
		SetContentSize(_max);

		// 生成しているアイテムを先頭のコンテンツ番号から並べ直す
		for (int i = 0; i < m_ItemList.Count; i++)
		{
			RectTransform item = m_ItemList[i];
			item.anchoredPosition = GetItemPosition(m_CurrentItemNo + i);
			_iInfiniteScroll.OnUpdateItem(m_CurrentItemNo + i, item.gameObject);
		}
	}

	/// <summary>
	/// スクロールによりアイテムの表示を切り替える処理
	/// </summary>
	protected virtual void _updateItems()
	{
		float itemScale = ItemScale;
		if (itemScale <= 0f || m_ItemList.Count == 0)
		{
			return;
		}

		// 下（右）へ1アイテム分スクロールしたら、先頭のアイテムを最後尾へ回す
		while (AnchoredPosition - m_DiffPreFramePosition < -itemScale)
		{
			m_DiffPreFramePosition -= itemScale;

			RectTransform item = m_ItemList[0];
			m_ItemList.RemoveAt(0);
			m_ItemList.Add(item);

			int itemNo = m_CurrentItemNo + m_instantateItemCount;
			item.anchoredPosition = GetItemPosition(itemNo);
			onUpdateItem.Invoke(itemNo, item.gameObject);

			m_CurrentItemNo++;
		}

		// 上（左）へスクロールしたら、最後尾のアイテムを先頭へ回す
		while (AnchoredPosition - m_DiffPreFramePosition > 0)
		{
			m_DiffPreFramePosition += itemScale;

			int last = m_instantateItemCount - 1;
			RectTransform item = m_ItemList[last];
			m_ItemList.RemoveAt(last);
			m_ItemList.Insert(0, item);

			m_CurrentItemNo--;
			item.anchoredPosition = GetItemPosition(m_CurrentItemNo);
			onUpdateItem.Invoke(m_CurrentItemNo, item.gameObject);
		}
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		if (!m_IsInitialized)
		{
			return;
		}
		if (m_PendingSetup != null)
		{
			_updateListItems(m_PendingSetup, m_PendingMax);
		}
		_updateItems();
	}

	/// <summary>
	/// コンテンツ番号のアイテムの位置
	/// </summary>
	private Vector2 GetItemPosition(int a_ItemNo)
	{
		return direction == Direction.Vertical ? new Vector2(0f, -ItemScale * a_ItemNo) : new Vector2(ItemScale * a_ItemNo, 0f);
	}

	/// <summary>
	/// コンテンツの数に合わせてcontentのスクロール方向の大きさを決める
	/// </summary>
	private void SetContentSize(int a_Max)
	{
		Vector2 sizeDelta = _RectTransform.sizeDelta;
		if (direction == Direction.Vertical)
		{
			sizeDelta.y = ItemScale * a_Max;
		}
		else
		{
			sizeDelta.x = ItemScale * a_Max;
		}
		_RectTransform.sizeDelta = sizeDelta;
	}
}
