/*
 * Drives the quest screen's category tabs: callers wire each tab's click, toggle the coop tab and
 * the clear marks, and highlight the chosen tab. SetButtonImage starts a coroutine that shows the
 * event tab only while a non-coop event is running and loads its banner. Callers poll
 * isLoadCompleted and then read ErrorUrlList. Every array is indexed by CHAPTER_CATEGORY_ID
 * values, so the inspector order must match the enum.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエスト画面のカテゴリボタン（0:メイン 1:特殊 2:イベント 3:共闘）
/// イベントボタンの画像は開催中のイベントのバナーをサーバーから読み込む。
/// </summary>
public class QuestCategoryButtonListCtrl : BaseUI
{
	/// <summary>
	/// カテゴリ番号
	/// </summary>
	public enum CHAPTER_CATEGORY_ID
	{
		NORMAL	= 0,	// メイン
		SPECIAL	= 1,	// 特殊
		EVENT	= 2,	// イベント
		COOP	= 3,	// 共闘
	}

	private const string EVENT_TYPE_COOP	= "U";
	private const string EVENT_IMAGE_PATH	= "Server_Asset/Event/Chapter";

	[SerializeField] private ButtonCtrl[]	m_CategoryButtons = null;		// カテゴリ番号の順のボタン
	[SerializeField] private GameObject[]	m_SelectedObjects = null;		// カテゴリ番号の順の選択中の表示
	[SerializeField] private Image			m_EventButtonImage = null;		// イベントボタンのバナー
	[SerializeField] private Sprite			m_NonSprite = null;				// バナーが読み込めなかった時の画像
	[SerializeField] private GameObject		m_NormalClearMark = null;		// メイン（通常）を全てクリアした印
	[SerializeField] private GameObject		m_ChallengeClearMark = null;	// メイン（高難度）を全てクリアした印
	[SerializeField] private GameObject		m_MorePartNavi = null;			// 他の部がある案内

	/// <summary>
	/// Filled by the banner callback and cleared at the start of each load.
	/// </summary>
	private List<string> m_ErrorUrlList = new List<string>();

	/// <summary>ボタンの画像の読み込みが終わったか</summary>
	public bool isLoadCompleted { get; private set; }

	/// <summary>読み込めなかったURL</summary>
	public List<string> ErrorUrlList { get { return m_ErrorUrlList; } }

	/// <summary>
	/// ボタンの画像の読み込み開始
	/// </summary>
	public void SetButtonImage()
	{
		// Reset before starting, so a caller polling the flag waits for this load instead of
		// seeing the previous load's result.
		isLoadCompleted = false;
		m_ErrorUrlList.Clear();
		StartCoroutine(CoLoadEventButtonImage());
	}

	/// <summary>
	/// カテゴリボタンのコールバック設定
	/// </summary>
	public void SetCallbackCategoryButton(int a_CategoryId, Action a_Callback)
	{
		m_CategoryButtons[a_CategoryId].SetOnPointerClickCallback(a_Callback);
	}

	/// <summary>
	/// 共闘任務に挑戦できる時だけ共闘ボタンを出す
	/// </summary>
	public void CheckActiveCoopCategoryButton(bool a_CanPlayCoopQuest)
	{
		m_CategoryButtons[(int)CHAPTER_CATEGORY_ID.COOP].gameObject.SetActive(a_CanPlayCoopQuest);
	}

	/// <summary>
	/// メインを全てクリアした印
	/// </summary>
	public void SetClearMarkWithNormal(bool a_IsAllClearedNormal, bool a_IsAllClearedChallenge)
	{
		m_NormalClearMark.SetActive(a_IsAllClearedNormal);
		m_ChallengeClearMark.SetActive(a_IsAllClearedChallenge);
	}

	/// <summary>
	/// イベントボタンが出ているか（開催中のイベントがあるか）
	/// </summary>
	public bool IsActiveEventCategoryButton()
	{
		// StartCoroutine runs the coroutine up to its first yield at once, so this already
		// reflects the new event state when SetButtonImage returns.
		return m_CategoryButtons[(int)CHAPTER_CATEGORY_ID.EVENT].gameObject.activeSelf;
	}

	/// <summary>
	/// 選択中のカテゴリの表示
	/// </summary>
	/// <param name="a_CategoryId">選択中のカテゴリ</param>
	/// <param name="a_IsMorePartNavi">他の部がある案内を出すか</param>
	public void ChangeCategoryButton(int a_CategoryId, bool a_IsMorePartNavi)
	{
		for (int i = 0; i < m_SelectedObjects.Length; i++)
		{
			// Exactly one indicator is on when the id is in range; an out-of-range id turns them
			// all off.
			m_SelectedObjects[i].SetActive(i == a_CategoryId);
		}
		// The other-part hint only ever shows on the main tab, whatever the caller passes.
		m_MorePartNavi.SetActive(a_IsMorePartNavi && a_CategoryId == (int)CHAPTER_CATEGORY_ID.NORMAL);
	}

	/// <summary>
	/// 開催中のイベント（共闘任務以外）の最初のバナーをイベントボタンの画像にする
	/// </summary>
	private IEnumerator CoLoadEventButtonImage()
	{
		// Takes the first entry in list order that is not coop and is within its event time. If
		// there is none, the result is null, which hides the event tab and skips the download.
		EventChapterListVO eventChapter = SVO.event_chapters.Find((EventChapterListVO x) => x.event_type != EVENT_TYPE_COOP && x.IsInEventTime());
		m_CategoryButtons[(int)CHAPTER_CATEGORY_ID.EVENT].gameObject.SetActive(eventChapter != null);
		if (eventChapter != null)
		{
			yield return StartCoroutine(SA.m_ServerResourceManager.DownloadBanner(eventChapter.event_id, SVO.m_SakashoAssetBaseUrl + eventChapter.chapter_image_url, EVENT_IMAGE_PATH,
				(sprite, id, errorString) =>
				{
					m_EventButtonImage.sprite = (sprite != null) ? sprite : m_NonSprite;
					if (!string.IsNullOrEmpty(errorString))
					{
						m_ErrorUrlList.Add(errorString);
					}
				}));
		}
		// Set even when no event is found, so polling never waits forever in that case.
		isLoadCompleted = true;
	}
}
