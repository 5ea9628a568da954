/*
 * Lists archive events whose banners are downloaded before the list is shown. Init resets the load
 * state and error list, then either shows the empty message or starts LoadEventImageForWeb. That
 * coroutine downloads the banners one after another, and LoadEndCallback stores each result by
 * event_id. Only when every download has ended does ScrollSetting build the scroll and set
 * IsLoadCompleted, so callers should poll that flag and may read ErrorUrlList afterwards.
 * OnUpdateItem then fills rows from the stored sprites, and OnDestroy releases them.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ArchiveEventListCtrl : QuestBaseListCtrl, IInfiniteScrollSetup
{
    /// <summary> 読み込み完了::TRUE </summary>
    private bool m_IsLoadCompleted = false;

    /// <summary> 読み込み完了::TRUE </summary>
    public bool IsLoadCompleted { get { return m_IsLoadCompleted; } }

    /// <summary>
    /// リスト情報
    /// </summary>
    List<ArchiveEventVO> m_EventList;

    /// <summary>
    /// 「ArchiveEventContent」へのコールバック
    /// </summary>
    System.Action<ArchiveEventVO> m_EventContentCallback;

    /// <summary>
    /// EventImageのDictionary
    /// </summary>
    Dictionary<string, Sprite> m_EventImageDictionary = new Dictionary<string, Sprite>();

    /// <summary>
    /// 読み込みエラー一覧
    /// </summary>
    private List<string> m_ErrorUrlList = new List<string>();
    public List<string> ErrorUrlList{ get { return m_ErrorUrlList; } }

    /// <summary>
    /// デバックログ
    /// </summary>
    private BaseDebug m_BaseDebug = new BaseDebug();

    private void OnDestroy()
    {
        // イベントのSpriteを破棄
        var list = new List<string>(m_EventImageDictionary.Keys);

        for (int i = 0; i < list.Count; i++)
        {
            MemUtil.SafeReleaseSprite(m_EventImageDictionary[list[i]]);
        }

        // Clearing drops the released sprites so no entry refers to them afterwards.
        m_EventImageDictionary.Clear();
    }
    
    /// <summary>
    /// イベントがない場合の処理
    /// </summary>
    void SetNoContent()
    {
        // 読み込み完了
        m_IsLoadCompleted = true;
        // エラーリストのクリア
        m_ErrorUrlList.Clear();

        // 表示設定
        m_NotExistListText.SetActive(true);
        var text = m_NotExistListText.GetComponentInChildren<Text>();
        if (text != null)
        {
            text.text = text_mast_Proxy.Get_string("ARCHIVE_NOT_EXIST_QUEST");
        }
        m_ScrollRect.gameObject.SetActive(false);
    }

    /// <summary>
    /// スクロールの設定
    /// </summary>
    void ScrollSetting(int listCount)
    {
        // 初期化
        if (!m_InfiniteScroll.isInitListComplete)
        {
            m_InfiniteScroll.InitForLimited(this, m_ScrollRect);
        }
        m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, listCount);

        // The flag is set only after the scroll has been sized, so true means the rows can be
        // shown.
        m_IsLoadCompleted = true;
    }
    
    /// <summary>
    /// WEB上からのイベント画像読み込み
    /// </summary>
    IEnumerator LoadEventImageForWeb()
    {
        for (int i = 0; i < m_EventList.Count; i++)
        {
            // Each download is awaited before the next starts; the URL is the asset base URL
            // followed by the event's relative image_url.
            yield return StartCoroutine(SA.m_ServerResourceManager.DownloadBanner(m_EventList[i].event_id, SVO.m_SakashoAssetBaseUrl + m_EventList[i].image_url, "Server_Asset/Event/Chapter", LoadEndCallback));
        }
        m_BaseDebug.LogFormat("EventList:{0}", m_EventList.Count);
        m_BaseDebug.LogFormat("EventImageDictionary:{0}", m_EventImageDictionary.Count);
        // The scroll is built only after the loop, so no row appears until every banner has
        // finished or failed.
        ScrollSetting(m_EventList.Count);
    }
    
    /// <summary>
    /// 読み込み終了後のイベント
    /// </summary>
    void LoadEndCallback(Sprite sprite, string id, string errorString)
    {
        // 指定Spriteがない場合は代替Spriteを準備
        if (sprite == null)
        {
            // A failed download stores the inherited placeholder sprite under the id; a repeated
            // event_id overwrites the earlier entry.
            m_EventImageDictionary[id] = m_NonSprite;
        }
        else
        {
            m_EventImageDictionary[id] = sprite;
        }

        // Any non-empty error string is recorded, including one that comes with a usable sprite.
        if (errorString != string.Empty)
        {
            m_ErrorUrlList.Add(errorString);
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
	public void Init(List<ArchiveEventVO> eventList, System.Action<ArchiveEventVO> eventCallback)
	{
        // セッティング
        m_EventList = eventList;
        m_EventContentCallback = eventCallback;
        
        // 読み込み
        m_IsLoadCompleted = false;
        // Errors from a previous Init are cleared so the list reflects only the current load.
        m_ErrorUrlList.Clear();

        // イベントがない場合の処理
        if (m_EventList == null || m_EventList.Count <= 0)
        {
            // SetNoContent also marks loading complete, so a caller polling IsLoadCompleted does
            // not wait on an empty list.
            SetNoContent();
            return;
        }
        m_NotExistListText.SetActive(false);
        m_ScrollRect.gameObject.SetActive(true);
        m_BaseDebug.LogFormat("イベント数 : {0}", m_EventList.Count);

        // リソース読み込み
        StartCoroutine(LoadEventImageForWeb());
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
        if (m_EventList == null || m_EventList.Count <= 0)
        {
            return;
        }
        
        // オブジェクト
        var component = obj.GetComponent<ArchiveEventContentCtrl>();
        if (itemIndex < 0 || itemIndex >= m_EventList.Count)
        {
            component.GetSlideContent().SetForceFinish();
            obj.SetActive(false);
            return;
        }
        
        // イベント画像
        Sprite eventSprite = null;
        string eventId = m_EventList[itemIndex].event_id;
        // An event with no stored sprite falls back to the placeholder instead of showing nothing.
        if (m_EventImageDictionary.ContainsKey(eventId))
        {
            eventSprite = m_EventImageDictionary[eventId];
        }
        else
        {
            eventSprite = m_NonSprite;
        }

        obj.SetActive(true);
        component.Set(itemIndex, eventSprite, (index) =>
        {
            // The event is looked up by index at click time against the list stored then.
            m_EventContentCallback(m_EventList[index]);
        });
    }
    
    #endregion
}
