/*
 * Horizontally paged viewer for tutorial images. Init starts one asynchronous load per entry; each
 * callback stores its sprite by index and counts completions. When the count reaches the array
 * length, mfLoadCompleted builds the pages, marks loading done and opens the window. The infinite
 * scroll creates its items once and only resizes them on later Inits. The page buttons, swipe
 * callback and pager all read the scroll selector's current index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// チュートリアルの説明画像を横にページ送りで見せるウィンドウ.
/// Initで画像を読み込み、読み込み終わったら開く. 閉じるボタンで閉じる.
/// </summary>
public class TutorialScrollCtrl : BaseUI, IInfiniteScrollSetup
{
	[SerializeField]
	private InfiniteScroll m_InfiniteScroll;
	[SerializeField]
	private ScrollRect m_ScrollRect;
	[SerializeField]
	private ScrollSelector m_ScrollSelector;

	[SerializeField]
	private ButtonCtrl m_ButtonPrev;
	[SerializeField]
	private ButtonCtrl m_ButtonNext;

	[SerializeField]
	private ButtonCtrl m_CloseButton;

	[SerializeField]
	private Pager m_Pager;

	// ページごとの画像
	private Sprite[] m_Sprites = new Sprite[0];

	// 読み込み終わった画像の数
	private int m_LoadedCount;

	private bool m_IsLoadCompleted;

	private bool m_Initialized;

	/// <summary>
	/// 初期化. カテゴリのチュートリアル画像を読み込み、読み込み終わったら開く
	/// </summary>
	/// <param name="a_TutorialList">表示するチュートリアル (1件1ページ)</param>
	public void Init(List<tutorial_outgame_mast_VO> a_TutorialList)
	{
		gameObject.SetActive(true);
		m_IsLoadCompleted = false;
		m_LoadedCount = 0;
		// Sized in advance so callbacks that finish out of order still write to their own slots.
		m_Sprites = new Sprite[a_TutorialList.Count];

		m_CloseButton.SetOnPointerClickCallback(() =>
		{
			// 開き切る前の閉じるは受けない
			if (!IsOpen()) { return; }
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);
			CloseRq();
		});

		// With no entries no load callback would ever fire, so completion runs at once and opens
		// an empty window.
		if (a_TutorialList.Count == 0)
		{
			mfLoadCompleted();
			return;
		}

		for (int i = 0; i < a_TutorialList.Count; i++)
		{
			// Copies the loop variable so each callback captures its own index rather than the
			// final value of i.
			int index = i;
			ResourceUtil.LoadTutorialImage(a_TutorialList[i].image, (Sprite sprite) =>
			{
				m_Sprites[index] = sprite;
				m_LoadedCount++;
				// Completion fires once, when the last of the N callbacks arrives, whatever order
				// they come in.
				if (m_LoadedCount == m_Sprites.Length)
				{
					mfLoadCompleted();
				}
			});
		}
	}

	/// <summary>
	/// 画像を読み込み終わったか
	/// </summary>
	public bool IsLoadCompleted()
	{
		return m_IsLoadCompleted;
	}

	/// <summary>
	/// 閉じるリクエスト中か (閉じ切るまで立っている)
	/// </summary>
	public bool IsCloseRq()
	{
		return m_CloseRq;
	}

	/// <summary>
	/// 全画像の読み込み完了. ページを作って開く.
	/// 開くのはここで即座に行い、読み込み完了から開き始めるまでの間に閉じていると判定されないようにする
	/// </summary>
	private void mfLoadCompleted()
	{
		mfSetup();
		m_IsLoadCompleted = true;
		Open();
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OPEN);
	}

	private void mfSetup()
	{
		// 初回だけスクロールのアイテムを作り、以降は数を合わせる
		if (!m_Initialized)
		{
			// The first call builds the items for the current count; later calls reuse them and
			// adjust them to the new count.
			m_InfiniteScroll.InitForLimited(this, m_ScrollRect, m_Sprites.Length);
			m_Initialized = true;
		}
		else
		{
			m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, m_Sprites.Length);
		}

		// 1画像1ページ
		m_ScrollSelector.Init(m_Sprites.Length, 1, m_ButtonPrev, m_ButtonNext);
		m_ScrollSelector.SetCallbackStartMove(() =>
		{
			mfUpdatePages();
		});

		m_ButtonPrev.SetOnPointerClickCallback(() =>
		{
			m_ScrollSelector.OnHorizontalPrev(false);
			mfUpdatePages();
		});

		m_ButtonNext.SetOnPointerClickCallback(() =>
		{
			m_ScrollSelector.OnHorizontalNext(false);
			mfUpdatePages();
		});

		// Reset before Init so a reopened window starts the pager at page 0 with the new page
		// count.
		m_Pager.Reset();
		m_Pager.Init(m_Sprites.Length, 0);
		mfUpdatePages();
	}

	private void mfUpdatePages()
	{
		m_Pager.SetPageDisplayFromIndex(m_ScrollSelector.m_CurrentHorizontalIndex);
	}

	public void OnPostSetupItems()
	{
		m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
	}

	public void OnUpdateItem(int itemIndex, GameObject obj)
	{
		// 画像の数を超えたアイテムは隠す
		if (itemIndex < 0 || itemIndex >= m_Sprites.Length)
		{
			// Items past the sprite array, for example index 3 with three sprites, are hidden so
			// they do not show a stale image.
			obj.SetActive(false);
			return;
		}
		obj.SetActive(true);
		obj.GetComponentInChildren<Image>().sprite = m_Sprites[itemIndex];
	}
}
