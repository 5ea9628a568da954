/*
 * Drives a reusable scroll list of adventure script entries taken from ScrollDrawList.
 * InfinitescrollInit builds the scroll and sizes it to the list, and InfinitescrollUpdate resizes
 * it after the list changes. OnUpdateItem is registered after setup; it labels each recycled row
 * and wires its button either to the entry's own callback or to the script viewer's start action.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// 無限スクロールコントロール
/// </summary>
public class DebugAdventureScrollCtrl : MonoBehaviour ,IInfiniteScrollSetup {

	[SerializeField]
	private InfiniteScroll					m_InfiniteScroll;           // スクリプト一覧の無限スクロール.
	[SerializeField]
	private ScrollRect                      scrollRect;
	[SerializeField]
	private ScriptViewer                    scriptViewer;
	/// <summary>
	/// 無限スクロールの情報を所得.
	/// </summary>
	public InfiniteScroll infiniteScroll {
		get {
			return m_InfiniteScroll;
		}
	}
	/// <summary>
	/// Must be assigned before InfinitescrollInit or InfinitescrollUpdate, since both read its
	/// Count.
	/// </summary>
	public List<ScriptViewer.ScrollbaseData> ScrollDrawList{ get;set; }
	
	/// <summary>
	/// 無限スクロールを作成.
	/// </summary>
	public void InfinitescrollInit()
	{
		m_InfiniteScroll.InitForLimited(this, scrollRect,0);
		m_InfiniteScroll.UpdateList(this, scrollRect.content, ScrollDrawList.Count, true);
	}
		
	public void InfinitescrollUpdate()
	{
		m_InfiniteScroll.UpdateList(this, scrollRect.content, ScrollDrawList.Count, true);
	}
	/// <summary>
	/// ノード毎のボタンイベント.
	/// </summary>
	public void OnPostSetupItems()
	{
		// 項目更新時のコールバックを登録.
		m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
	}
	/// <summary>
	/// ノード毎のボタンを反映.
	/// </summary>
	public void OnUpdateItem(int itemCount, GameObject obj)
	{
		//データがロードされているか
		if ((ScrollDrawList == null || ScrollDrawList.Count <= 0)) return;
		//個数オーバーの際の配置場所
		if (itemCount < 0|| itemCount >= ScrollDrawList.Count) { obj.SetActive(false); return; }

		obj.SetActive(true);
		// The row object takes the entry name, which is then copied into its label text.
		obj.name = ScrollDrawList[itemCount].Name;
		ScrViewNodeBoardCtrl info = null;
		info = obj.GetComponent<ScrViewNodeBoardCtrl>();
		//表示
		info.m_AdventureScrName.text = obj.name;
		
		
		//ボタン内容が設定されていないノードも存在しているので条件を付ける
		if (info.m_ButtonCtrl != null)
		{
			// Nodes that have their own button control run the entry's callback. The others start
			// the script named by the entry through the viewer.
			info.m_ButtonCtrl.SetOnPointerClickCallback(ScrollDrawList[itemCount].CallbackProcess);
		}
		else
		{
			info.m_AdventureScrButton.SetOnPointerClickCallback(scriptViewer.OnClickScriptStartButton, ScrollDrawList[itemCount].Name);
		}
	}
}
