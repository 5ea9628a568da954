/*
 * Lists archive sound and movie entries in an infinite scroll inherited from QuestBaseListCtrl.
 * Init shows an empty message or sizes the scroll to the entry count, and each visible slot is
 * then filled by OnUpdateItem, which OnPostSetupItems registers with the scroll. Row clicks
 * forward the clicked ArchiveContentCtrl to the callback stored by SetClickCallback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ArchiveContentListCtrl : QuestBaseListCtrl, IInfiniteScrollSetup
{
    /// <summary>
    /// リスト情報
    /// </summary>
    List<ArchiveContentVO> m_ContentList;

    /// <summary>
    /// 「ArchiveContent」へのコールバック
    /// </summary>
    System.Action<ArchiveContentCtrl> m_ContentCallback;

    /// <summary>
    /// デバックログ
    /// </summary>
    private BaseDebug m_BaseDebug = new BaseDebug();

    /// <summary>
    /// クリックのイベント設定
    /// </summary>
	public void SetClickCallback(System.Action<ArchiveContentCtrl> callback)
	{
		m_ContentCallback = callback;
	}

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(List<ArchiveContentVO> contentList)
    {
        m_ContentList = contentList;

        // With no entries, the localized message is shown, the scroll view hidden, and the
        // infinite scroll left untouched.
        if (m_ContentList == null || m_ContentList.Count <= 0)
        {
            m_NotExistListText.SetActive(true);
            var text = m_NotExistListText.GetComponentInChildren<Text>();
            if (text != null)
            {
                text.text = text_mast_Proxy.Get_string("ARCHIVE_NOT_EXIST_CONTENT");
            }
            m_ScrollRect.gameObject.SetActive(false);
            return;
        }
        m_NotExistListText.SetActive(false);
        m_ScrollRect.gameObject.SetActive(true);
        
        // 初期化
        if (!m_InfiniteScroll.isInitListComplete)
        {
            // The scroll is set up only once; later Init calls just change the item count.
            m_InfiniteScroll.InitForLimited(this, m_ScrollRect);
        }
        m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, m_ContentList.Count);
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
        if (m_ContentList == null || m_ContentList.Count <= 0)
        {
            return;
        }
        
        // オブジェクト
        var component = obj.GetComponent<ArchiveContentCtrl>();
        // Slots beyond the data end their slide animation and are hidden instead of showing stale
        // content.
        if (itemIndex < 0 || itemIndex >= m_ContentList.Count)
        {
            component.GetSlideContent().SetForceFinish();
            obj.SetActive(false);
            return;
        }
        obj.SetActive(true);

        // 設定
        component.Set(m_ContentList[itemIndex], (content) =>
        {
            // m_ContentCallback is read at click time, so a callback set after the row was filled
            // is still used.
            m_ContentCallback(content);
        });
    }
    
    #endregion
}
