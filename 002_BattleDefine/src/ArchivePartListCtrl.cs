/*
 * Shows the main-story parts in an infinite scroll. With no parts, Init shows the empty message
 * and marks loading complete at once. Otherwise it starts a coroutine that downloads each part's
 * banner one after another, stores each result by part number through LoadEndCallback, and only
 * then sets up the scroll. IsLoadCompleted tells callers when the list is ready, and ErrorUrlList
 * holds any failures. OnUpdateItem fills each recycled row from the stored sprites.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メインストーリーの部の一覧. 部のバナーはWebから読み込む (読み込めない部は代替画像).
/// </summary>
public class ArchivePartListCtrl : QuestBaseListCtrl, IInfiniteScrollSetup
{
    /// <summary>
    /// 部番号ごとのバナー
    /// </summary>
    private Dictionary<string, Sprite> m_PartImageDictionary = new Dictionary<string, Sprite>();

    /// <summary> 読み込み完了::TRUE </summary>
    private bool m_IsLoadCompleted = false;

    /// <summary> 読み込み完了::TRUE </summary>
    public bool IsLoadCompleted { get { return m_IsLoadCompleted; } }

    /// <summary>
    /// 読み込みエラー一覧
    /// </summary>
    private List<string> m_ErrorUrlList = new List<string>();
    public List<string> ErrorUrlList { get { return m_ErrorUrlList; } }

    /// <summary>
    /// リスト情報
    /// </summary>
    List<ArchivePartVO> m_PartList;

    /// <summary>
    /// 「ArchivePartContent」へのコールバック
    /// </summary>
    System.Action<ArchivePartVO> m_PartContentCallback;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(List<ArchivePartVO> partList, System.Action<ArchivePartVO> partCallback)
    {
        m_PartList = partList;
        m_PartContentCallback = partCallback;
        // Reset before either path, so a second Init starts as not loaded and with no old errors.
        m_IsLoadCompleted = false;
        m_ErrorUrlList.Clear();

        // 部がない場合
        if (m_PartList == null || m_PartList.Count <= 0)
        {
            m_NotExistListText.SetActive(true);
            var text = m_NotExistListText.GetComponentInChildren<Text>();
            if (text != null)
            {
                text.text = text_mast_Proxy.Get_string("ARCHIVE_NOT_EXIST_QUEST");
            }
            m_ScrollRect.gameObject.SetActive(false);
            m_IsLoadCompleted = true;
            return;
        }
        m_NotExistListText.SetActive(false);
        m_ScrollRect.gameObject.SetActive(true);
        StartCoroutine(LoadPartImageForWeb());
    }

    /// <summary>
    /// WEB上からの部のバナー読み込み (全部読み終えてからリストを作る)
    /// </summary>
    IEnumerator LoadPartImageForWeb()
    {
        for (int i = 0; i < m_PartList.Count; i++)
        {
            // Each download is awaited before the next one starts. The part number string is the
            // key that both LoadEndCallback and OnUpdateItem use.
            yield return StartCoroutine(SA.m_ServerResourceManager.DownloadBanner(m_PartList[i].part_no.ToString(), SVO.m_SakashoAssetBaseUrl + m_PartList[i].part_image_url, "Server_Asset/Event/NormalQuestPartButton", LoadEndCallback));
        }

        // 初期化
        if (!m_InfiniteScroll.isInitListComplete)
        {
            // The scroll is built only once; later passes only update the item count.
            m_InfiniteScroll.InitForLimited(this, m_ScrollRect);
        }
        m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, m_PartList.Count);
        m_IsLoadCompleted = true;
    }

    /// <summary>
    /// 読み込み終了後 (読み込めなければ代替画像にしてエラーに残す)
    /// </summary>
    void LoadEndCallback(Sprite sprite, string id, string errorString)
    {
        // A failed download still stores an entry, the fallback sprite, so every part has a
        // banner. Any non-empty error text is also kept.
        m_PartImageDictionary[id] = sprite != null ? sprite : m_NonSprite;
        if (errorString != string.Empty)
        {
            m_ErrorUrlList.Add(errorString);
        }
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
        if (m_PartList == null || m_PartList.Count <= 0)
        {
            return;
        }

        var component = obj.GetComponent<ArchivePartContentCtrl>();
        if (itemIndex < 0 || itemIndex >= m_PartList.Count)
        {
            // Rows outside the list, which the scroll can request, have their slide forced to
            // finish and are hidden.
            component.GetSlideContent().SetForceFinish();
            obj.SetActive(false);
            return;
        }

        // 部のバナー
        Sprite partSprite;
        if (!m_PartImageDictionary.TryGetValue(m_PartList[itemIndex].part_no.ToString(), out partSprite))
        {
            // The same fallback sprite is used when no download result was stored for that part
            // number.
            partSprite = m_NonSprite;
        }

        obj.SetActive(true);
        component.Set(itemIndex, partSprite, (index) =>
        {
            // Indexes with the value handed back by the row rather than the captured itemIndex.
            m_PartContentCallback(m_PartList[index]);
        });
    }

    #endregion
}
