/*
 * Relays clicks from every tab content to one callback and marks the selected tab. In
 * SetSelectTab, the selected tab receives SetActive(false) and every other tab receives true. With
 * tabs A, B and C and B selected, only B shows the inactive look and has its button disabled.
 */
using System;
using UnityEngine;

public class QuestHelperTabCtrl : MonoBehaviour
{
    [SerializeField]
    private QuestHelperTabContentCtrl[] m_ContentArray;

    private Action<FavoriteCharaIndex> m_OnClickTabContentCallback;

	private void Awake()
	{
		for(int i = 0; i < m_ContentArray.Length; ++i)
		{
			m_ContentArray[i].SetOnClickTabContentCallback(OnClickTabContentCallback);
		}
	}
	
	private void OnClickTabContentCallback(FavoriteCharaIndex contentID)
	{
        if (m_OnClickTabContentCallback != null)
        {
            m_OnClickTabContentCallback(contentID);
        }
	}

	public void SetOnClickTabContentCallback(Action<FavoriteCharaIndex> callback)
	{
		m_OnClickTabContentCallback = callback;
	}
	
	public void SetSelectTab(FavoriteCharaIndex selectTab)
	{
		for (int i = 0; i < m_ContentArray.Length; ++i)
		{
			m_ContentArray[i].SetActive(m_ContentArray[i].ContentID != selectTab);
		}
	}
}
