/*
 * Sets up a fixed set of main archive buttons from a list of labels; each slot's position becomes
 * the type number its click reports.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ArchiveMainListCtrl : QuestBaseListCtrl
{
    /// <summary> メインリストの各コンテンツ </summary>
    [SerializeField, Header("メインリストコンテンツ")]
    private ArchiveMainContentCtrl[] m_ContentList = new ArchiveMainContentCtrl[3];

    /// <summary>
    /// デバックログ
    /// </summary>
    private BaseDebug m_BaseDebug = new BaseDebug();

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(List<string> buttonTextList,
        System.Action<int> contentCallback)
    {
        // A missing or empty button array only logs an error, and no button is configured.
        if (m_ContentList == null || m_ContentList.Length <= 0)
        {
            m_BaseDebug.LogError("ボタンリストが空です");
            return;
        }

        // 各ボタンの設定
        for (int i = 0; i < m_ContentList.Length; i++)
        {
            // Slots without a label are hidden; with two labels and three slots, slots 0 and 1
            // show types 0 and 1 and slot 2 is hidden, and labels beyond the slot count are
            // ignored.
            if (i < buttonTextList.Count)
            {
                m_ContentList[i].gameObject.SetActive(true);
                m_ContentList[i].Init(i, buttonTextList[i], contentCallback);
            }
            else
            {
                // Indexがないので除外
                m_ContentList[i].gameObject.SetActive(false);
            }
        }
    }
}
