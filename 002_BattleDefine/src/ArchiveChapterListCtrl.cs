/*
 * Shows the archive chapters in an infinite scroll inherited from QuestBaseListCtrl. Init stores
 * the list and either shows the empty message or prepares the scroll with the chapter count. The
 * scroll then calls OnUpdateItem for each visible row slot, which OnPostSetupItems registers. That
 * method dims chapters whose quests are all uncleared and binds each row click to
 * m_ContentCallback. SetClickCallback must have been called before any enabled row is clicked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ArchiveChapterListCtrl : QuestBaseListCtrl, IInfiniteScrollSetup
{
    /// <summary>
    /// リスト情報
    /// </summary>
    List<ArchiveChapterVO> m_ChapterList;

    /// <summary>
    /// 「ArchiveContent」へのコールバック
    /// </summary>
    System.Action<ArchiveChapterVO> m_ContentCallback;

    /// <summary>
    /// デバックログ
    /// </summary>
    private BaseDebug m_BaseDebug = new BaseDebug();

    #region カラー関係

    // 章番号
    // 解放されているとき
    readonly Color32 ENABLE_CHAPTER_NUMBER_OUTLINE_COLOR = new Color32(76, 24, 12, 255);
    /// <summary>
    /// Colors are written as 0–255 channel values divided by 255f, so 239/255f is about 0.937.
    /// </summary>
    readonly Color ENABLE_CHAPTER_NUMBER_GRADIENT_TOP_COLOR = new Color(255/255f, 239/255f, 167/255f, 255/255f);
    readonly Color ENABLE_CHAPTER_NUMBER_GRADIENT_BOTTOM_COLOR = new Color(222/255f, 193/255f, 117/255f, 255/255f);
    // 解放されていないとき
    readonly Color32 UNENABLE_CHAPTER_NUMBER_OUTLINE_COLOR = new Color32(38, 12, 6, 255);
    /// <summary>
    /// The locked number outline (38, 12, 6) is half of the unlocked one (76, 24, 12), and both
    /// gradient stops are darker too.
    /// </summary>
    readonly Color UNENABLE_CHAPTER_NUMBER_GRADIENT_TOP_COLOR = new Color(128/255f, 120/255f, 84/255f, 255/255f);
    readonly Color UNENABLE_CHAPTER_NUMBER_GRADIENT_BOTTOM_COLOR = new Color(111/255f, 97/255f, 59/255f, 255/255f);

    // 章のタイトル
    // 解放されているとき
    readonly Color32 ENABLE_CHAPTER_TITLE_OUTLINE_COLOR = new Color32(76, 24, 12, 255);
    readonly Color ENABLE_CHAPTER_TITLE_GRADIENT_TOP_COLOR = Color.white;
    readonly Color ENABLE_CHAPTER_TITLE_GRADIENT_BOTTOM_COLOR = new Color(201/255f, 201/255f, 201/255f, 255/255f);
    // 解放されていないとき
    readonly Color32 UNENABLE_CHAPTER_TITLE_OUTLINE_COLOR = new Color32(38, 12, 6, 255);
    readonly Color UNENABLE_CHAPTER_TITLE_GRADIENT_TOP_COLOR = Color.gray;
    /// <summary>
    /// Locked titles drop from white to gray at the top and from 201 to 101 per channel at the
    /// bottom.
    /// </summary>
    readonly Color UNENABLE_CHAPTER_TITLE_GRADIENT_BOTTOM_COLOR = new Color(101/255f, 101/255f, 101/255f, 255/255f);

    // 章のテキスト
    // 解放されているとき
    readonly Color32 ENABLE_CHAPTER_DESC_OUTLINE_COLOR = new Color32(23, 105, 120, 255);
    readonly Color ENABLE_CHAPTER_DESC_TEXT_COLOR = Color.white;
    // 解放されていないとき
    readonly Color32 UNENABLE_CHAPTER_DESC_OUTLINE_COLOR = new Color32(12, 53, 60, 255);
    readonly Color UNENABLE_CHAPTER_DESC_TEXT_COLOR = Color.gray;

    #endregion

    /// <summary>
    /// クリックのイベント設定
    /// </summary>
	public void SetClickCallback(System.Action<ArchiveChapterVO> callback)
	{
		m_ContentCallback = callback;
	}

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(List<ArchiveChapterVO> chapterList)
    {
        m_ChapterList = chapterList;

        // A null or empty list shows the localized message and hides the scroll view, returning
        // before the infinite scroll is touched.
        if (m_ChapterList == null || m_ChapterList.Count <= 0)
        {
            m_NotExistListText.SetActive(true);
            var text = m_NotExistListText.GetComponentInChildren<Text>();
            if (text != null)
            {
                text.text = text_mast_Proxy.Get_string("ARCHIVE_NOT_EXIST_QUEST");
            }
            m_ScrollRect.gameObject.SetActive(false);
            return;
        }
        m_NotExistListText.SetActive(false);
        m_ScrollRect.gameObject.SetActive(true);

        m_BaseDebug.LogFormat("章数 : {0}", m_ChapterList.Count);

        // 初期化
        if (!m_InfiniteScroll.isInitListComplete)
        {
            // InitForLimited runs only on the first Init; later calls only resize the list through
            // UpdateList.
            m_InfiniteScroll.InitForLimited(this, m_ScrollRect);
        }
        m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, m_ChapterList.Count);
    }

    #region IInfiniteScrollSetup

    /// <summary>
    /// 初期化後の処理
    /// </summary>
    public void OnPostSetupItems()
    {
        // 各要素のCallBack
        m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
    }

    /// <summary>
    /// アイテムの更新
    /// </summary>
    public void OnUpdateItem(int itemIndex, GameObject obj)
    {
        // Guards against row updates arriving before Init or after an empty list was set.
        if (m_ChapterList == null || m_ChapterList.Count <= 0)
        {
            return;
        }
        
        // オブジェクト
        var component = obj.GetComponent<ArchiveChapterContentCtrl>();
        // The scroll can ask for slots outside the data; those rows end their slide animation and
        // are hidden.
        if (itemIndex < 0 || itemIndex >= m_ChapterList.Count)
        {
            component.GetSlideContent().SetForceFinish();
            obj.SetActive(false);
            return;
        }
        obj.SetActive(true);

        // 未クリアの時
        if (m_ChapterList[itemIndex].IsQuestsAllNotCleared())
        {
            // 色を設定
            component.SetNumberColor(UNENABLE_CHAPTER_NUMBER_OUTLINE_COLOR, UNENABLE_CHAPTER_NUMBER_GRADIENT_TOP_COLOR, UNENABLE_CHAPTER_NUMBER_GRADIENT_BOTTOM_COLOR);
            component.SetTitleColor(UNENABLE_CHAPTER_TITLE_OUTLINE_COLOR, UNENABLE_CHAPTER_TITLE_GRADIENT_TOP_COLOR, UNENABLE_CHAPTER_TITLE_GRADIENT_BOTTOM_COLOR);
            component.SetDescColor(UNENABLE_CHAPTER_DESC_OUTLINE_COLOR, UNENABLE_CHAPTER_DESC_TEXT_COLOR);

            component.Set(itemIndex, m_ChapterList[itemIndex].chapter_id, false, (index) =>
            {
                // The chapter is looked up by index at click time, so it comes from whatever list
                // is stored then.
                m_ContentCallback(m_ChapterList[index]);
            });
        }
        else
        {
            // 色を設定
            component.SetNumberColor(ENABLE_CHAPTER_NUMBER_OUTLINE_COLOR, ENABLE_CHAPTER_NUMBER_GRADIENT_TOP_COLOR, ENABLE_CHAPTER_NUMBER_GRADIENT_BOTTOM_COLOR);
            component.SetTitleColor(ENABLE_CHAPTER_TITLE_OUTLINE_COLOR, ENABLE_CHAPTER_TITLE_GRADIENT_TOP_COLOR, ENABLE_CHAPTER_TITLE_GRADIENT_BOTTOM_COLOR);
            component.SetDescColor(ENABLE_CHAPTER_DESC_OUTLINE_COLOR, ENABLE_CHAPTER_DESC_TEXT_COLOR);
            // 設定
            component.Set(itemIndex, m_ChapterList[itemIndex].chapter_id, true, (index) =>
            {
                m_ContentCallback(m_ChapterList[index]);
            });
        }
    }

    #endregion
}
