/*
 * Builds a list of quest parts from SVO.main_quests, sorted by part number from highest to lowest,
 * and downloads each part's banner image one at a time. The downloaded sprites are stored in
 * m_ImageDictionary, keyed by the part number as a string. Only after the last download ends does
 * it fill the infinite scroll and set the flags that mark the list as built. The scroll then calls
 * OnUpdateItem for each visible item, which looks up that item's sprite. A click on a part stores
 * its number in SelectPartNo and invokes the callback set through SetOnPartClickCallback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class QuestPartListCtrl : QuestBaseListCtrl, IInfiniteScrollSetup
{
    private List<QuestPartVO> m_QuestPartVOList = new List<QuestPartVO>();
    private Dictionary<string, Sprite> m_ImageDictionary = new Dictionary<string, Sprite>();
    private List<string> m_ErrorUrlList = new List<string>();
    private Action m_OnPartClickCallback;
    public bool m_IsLoadCompletedWebImage { get; set; } 
    public int SelectPartNo { get; private set; }
    private BaseDebug m_BaseDebug = new BaseDebug();

    public List<string> ErrorUrlList{ get { return m_ErrorUrlList; } }

    public void Init()
    {
        SelectPartNo = 0;
        // The rebuild is skipped only when an earlier load has completed and the number of parts
        // is unchanged; the part data itself is not compared.
        if (m_IsCreateList)
        {
            if (m_QuestPartVOList.Count == SVO.main_quests.Count)
            {
                return;
            }
        }

        m_IsCreateList = false;
        m_IsLoadCompletedWebImage = false;
        m_QuestPartVOList.Clear();
        m_ErrorUrlList.Clear();
        // The scroll starts with zero items here, and ScrollSetting gives it the real count only
        // after every image has loaded.
        m_InfiniteScroll.InitForLimited(this, m_ScrollRect, 0);
        for (int i = 0; i < SVO.main_quests.Count; i++)
        {
            var tmpData = new QuestPartVO();
            tmpData.part_no = SVO.main_quests[i].part_no;
            tmpData.part_image_url = SVO.main_quests[i].part_image_url;
            tmpData.data_update_time = SVO.main_quests[i].data_update_time;
            m_QuestPartVOList.Add(tmpData);
        }

        // Sorts by part number, highest first, so parts 1, 3, 2 become 3, 2, 1.
        m_QuestPartVOList.Sort((QuestPartVO a, QuestPartVO b) => { return b.part_no - a.part_no; });
        m_NotExistListText.gameObject.SetActive(m_QuestPartVOList.Count <= 0);
        m_ScrollRect.gameObject.SetActive(m_QuestPartVOList.Count > 0);
        StartCoroutine(LoadPartSprite());
    }

    private IEnumerator LoadPartSprite()
    {
        if (m_QuestPartVOList == null || m_QuestPartVOList.Count <= 0)
        {
            m_BaseDebug.LogError("Webから通常任務のパート画像を取得できません");
            yield break;
        }

        for (var i = 0; i < m_QuestPartVOList.Count; i++)
        {
            // Each download is awaited before the next one starts, and the part number string
            // passed first matches the key that OnUpdateItem looks up.
            yield return StartCoroutine(SA.m_ServerResourceManager.DownloadBanner(m_QuestPartVOList[i].part_no.ToString(), SVO.m_SakashoAssetBaseUrl + m_QuestPartVOList[i].part_image_url, "Server_Asset/Event/NormalQuestPartButton", LoadEndCallback));
        }

        m_BaseDebug.LogFormat("部数 : {0}", m_ImageDictionary.Count);
        // Reached only when the list is not empty; an empty list exits early with both flags still
        // false, so the next Init rebuilds.
        ScrollSetting();
        CompleteInit();
    }


    private void LoadEndCallback(Sprite sprite, string id, string errorString)
    {
        if (sprite == null)
        {
            // A failed download stores m_NonSprite, so every part that was attempted has a
            // dictionary entry.
            m_ImageDictionary[id] = m_NonSprite;
        }
        else
        {
            m_ImageDictionary[id] = sprite;
        }

        // Any non-empty error text is collected for ErrorUrlList, which only a rebuild in Init
        // clears.
        if (errorString != string.Empty)
        {
            m_ErrorUrlList.Add(errorString);
        }
    }

    private void ScrollSetting()
    {
        m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, m_QuestPartVOList.Count, true);
    }

    private void CompleteInit()
    {
        m_IsLoadCompletedWebImage = true;
        m_IsCreateList = true;
    }

    protected override void SetSlideContents()
    {
        if (m_SlideContents != null)
        {
            m_SlideContents.Clear();
        }

        // When the list is empty the scroll is inactive, so no slide contents are gathered.
        if (!m_ScrollRect.gameObject.activeSelf)
        {
            return;
        }

        for (int i = 0; i < m_InfiniteScroll.m_ItemList.Count; i++)
        {
            var questPart = m_InfiniteScroll.m_ItemList[i].GetComponent<QuestPartCtrl>();
            // Pooled items that OnUpdateItem hid because their index fell outside the list are
            // left out.
            if (m_InfiniteScroll.m_ItemList[i].gameObject.activeSelf)
            {
                m_SlideContents.Add(questPart.GetSlideContent());
            }
        }
    }

    public void OnPostSetupItems()
    {
        m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
    }

    public void OnUpdateItem(int itemIndex, GameObject obj)
    {
        if (m_QuestPartVOList == null || m_QuestPartVOList.Count <= 0)
        {
            return;
        }
        QuestPartCtrl questPart = obj.GetComponent<QuestPartCtrl>();
        // An index outside the list still receives a slot, but the item is finished and hidden so
        // that it leaves an empty space.
        if (itemIndex < 0 || itemIndex >= m_QuestPartVOList.Count)
        {
            //配置だけ空で見栄えを残す際のメソッド
            questPart.GetSlideContent().SetForceFinish();
            obj.SetActive(false);
            return;
        }
        Sprite sprite = null;
        int partNo = m_QuestPartVOList[itemIndex].part_no;
        if (m_ImageDictionary.ContainsKey(partNo.ToString()))
        {
            sprite = m_ImageDictionary[partNo.ToString()];
        }
        else
        {
            // A part with no dictionary entry, because its download has not yet run, shows
            // m_NonSprite.
            sprite = m_NonSprite;
        }

        obj.SetActive(true);
        questPart.Set(partNo, sprite, OnPartClickCallback);
    }

    public void OnPartClickCallback(int partNo)
    {
        SelectPartNo = partNo;
        // SetOnPartClickCallback must be called before any click, since Invoke is called with no
        // null check.
        m_OnPartClickCallback.Invoke();
    }

    public void SetOnPartClickCallback(Action onPartClickCallback)
    {
        m_OnPartClickCallback = onPartClickCallback;
    }
}
