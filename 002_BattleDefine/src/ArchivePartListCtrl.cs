using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メインストーリーの部の一覧. 部のバナーはプレハブが部番号の順に持つ (無い部は代替画像).
/// </summary>
public class ArchivePartListCtrl : QuestBaseListCtrl, IInfiniteScrollSetup
{
    /// <summary>
    /// 部のバナー (部番号1から順)
    /// </summary>
    [SerializeField, Header("部のバナー")]
    private Sprite[] m_PartSprites = new Sprite[0];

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

        // 初期化
        if (!m_InfiniteScroll.isInitListComplete)
        {
            m_InfiniteScroll.InitForLimited(this, m_ScrollRect);
        }
        m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, m_PartList.Count);
        m_IsLoadCompleted = true;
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
            component.GetSlideContent().SetForceFinish();
            obj.SetActive(false);
            return;
        }

        // 部のバナー
        int spriteIndex = m_PartList[itemIndex].part_no - 1;
        Sprite partSprite = (spriteIndex >= 0 && spriteIndex < m_PartSprites.Length) ? m_PartSprites[spriteIndex] : m_NonSprite;

        obj.SetActive(true);
        component.Set(itemIndex, partSprite, (index) =>
        {
            m_PartContentCallback(m_PartList[index]);
        });
    }

    #endregion
}
