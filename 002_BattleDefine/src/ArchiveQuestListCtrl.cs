/*
 * Lists a chapter's quests in an infinite scroll. Each row is named from the battle quest master,
 * and clicks go to the callback set by SetClickCallback. Unlike the part list, it builds the
 * scroll straight away in Init because no images are loaded. Clicks on uncleared quests are
 * ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 章のシナリオクエストの一覧. クエスト名のボタンを並べ、クリア済みのクエストだけ選べる.
/// </summary>
public class ArchiveQuestListCtrl : QuestBaseListCtrl, IInfiniteScrollSetup
{
    /// <summary>
    /// リスト情報
    /// </summary>
    List<ArchiveQuestVO> m_QuestList;

    /// <summary>
    /// 「ArchiveQuestContent」へのコールバック
    /// </summary>
    System.Action<ArchiveQuestVO> m_QuestContentCallback;

    /// <summary>
    /// クリックのイベント設定
    /// </summary>
    public void SetClickCallback(System.Action<ArchiveQuestVO> callback)
    {
        // Must be set before a cleared quest row is clicked, because the row handler calls it
        // without a null check.
        m_QuestContentCallback = callback;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(List<ArchiveQuestVO> questList)
    {
        m_QuestList = questList;

        // クエストがない場合
        if (m_QuestList == null || m_QuestList.Count <= 0)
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

        // 初期化
        if (!m_InfiniteScroll.isInitListComplete)
        {
            // Built only on first use; later Init calls only reset the item count.
            m_InfiniteScroll.InitForLimited(this, m_ScrollRect);
        }
        m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, m_QuestList.Count);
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
        if (m_QuestList == null || m_QuestList.Count <= 0)
        {
            return;
        }

        // Indexes past the end of the list are hidden, since the scroll can request more rows than
        // there are quests.
        if (itemIndex < 0 || itemIndex >= m_QuestList.Count)
        {
            obj.SetActive(false);
            return;
        }
        obj.SetActive(true);

        ArchiveQuestVO questVO = m_QuestList[itemIndex];
        battle_quest_mast_VO questMast = battle_quest_mast_Proxy.Get_battle_quest_VO_From_id(questVO.chapter_id, questVO.quest_id);
        // A quest missing from the master shows its raw quest_id.
        string questName = (questMast != null) ? questMast.quest_name : questVO.quest_id;

        obj.GetComponent<ArchiveMainContentCtrl>().Init(itemIndex, questName, (index) =>
        {
            // 未クリアのクエストは選べない
            if (!m_QuestList[index].is_cleared)
            {
                return;
            }
            m_QuestContentCallback(m_QuestList[index]);
        });
    }

    #endregion
}
