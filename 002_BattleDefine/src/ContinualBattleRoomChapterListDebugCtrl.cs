/*
 * Builds a debug chapter list. Init keeps only the battle chapter master entries whose event
 * control entry has event_type "E6", and hands that count to the InfiniteScroll. The scroll calls
 * back through IInfiniteScrollSetup: OnPostSetupItems subscribes OnUpdateItem, which binds each
 * row object to a chapter by index along with the tap callback. Init must run before rows are
 * updated, since it fills the list and stores the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ContinualBattleRoomChapterListDebugCtrl : MonoBehaviour, IInfiniteScrollSetup
{
	#region メンバ変数
	[SerializeField]
	private InfiniteScroll m_InfiniteScroll;	//!< インフィニット・スクロール.

	[SerializeField]
	private ScrollRect m_ScrollRect;			//!< スクロールビュー.
	
	private Action<string> m_CallbackContent;	//!< コンテンツがタップされたときに呼ばれるコールバック.

	private BaseDebug m_BaseDebug;				//!< 連戦バトルルームデバッグ基礎クラス.

	private bool m_IsCreatedList;				//!< リストを生成済みかどうか.

	private List<battle_chapter_mast_VO> m_ContinualBattleRoomList = new List<battle_chapter_mast_VO>();	//!< 連戦バトルルームリスト.
	#endregion // メンバ変数

	#region メソッド
	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="callbackContent">コンテンツがタップされたときのコールバック.</param>
	public void Init(Action<string> callbackContent)
	{
		// 基礎クラスのインスタンスを生成.
		m_BaseDebug = new BaseDebug();

		// 連戦チャプターの情報がなければエラーチェック.
		if(battle_chapter_mast_Proxy.m_battle_chapter_mast_VOs == null)
		{
			this.m_BaseDebug.LogError("battle_chapter_mast_VOsの読み込みに失敗しました。");
		}

		// The list is rebuilt on every Init, so repeated calls show the current master data
		// instead of adding to the previous result.
		m_ContinualBattleRoomList = new List<battle_chapter_mast_VO>();
		for (var i = 0; i < battle_chapter_mast_Proxy.m_battle_chapter_mast_VOs.elements.Count; i++)
		{
			// バトル種類が連戦バトルかを判定.
			var eventControlMastVo = event_control_mast_Proxy.GetEventControlMastFromChapterId(battle_chapter_mast_Proxy.m_battle_chapter_mast_VOs.elements[i].chapter_id);
			if (eventControlMastVo != null && eventControlMastVo.event_type == "E6")
			{
				// バトル種類が連戦バトルの場合、リストに追加.
				m_ContinualBattleRoomList.Add(battle_chapter_mast_Proxy.m_battle_chapter_mast_VOs.elements[i]);
			}
		}

		m_CallbackContent = callbackContent;
		
		// Only the first Init creates the scroll. Later calls reuse it and refresh it with the new
		// count: for example, 5 chapters and then 3 gives a 3-row update.
		if(m_IsCreatedList == false)
		{
			// リストが生成されていなければ、生成する.
			m_InfiniteScroll.InitForLimited(this, m_ScrollRect, m_ContinualBattleRoomList.Count);
			m_IsCreatedList = true;
		}
		else
		{
			// リストの表示を更新.
			UpdateList();
		}
	}

	/// <summary>
	/// リストを更新する.
	/// </summary>
	public void UpdateList()
	{
		// 連戦チャプターの情報がなければエラーチェック.
		if(battle_chapter_mast_Proxy.m_battle_chapter_mast_VOs == null)
		{
			this.m_BaseDebug.LogError("battle_chapter_mast_VOsの読み込みに失敗しました。");
		}

		m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, m_ContinualBattleRoomList.Count, true);
	}

	/// <summary>
	/// アイテムが設定されたときにコールバックでコールされる.
	/// </summary>
	public void OnPostSetupItems()
	{
		m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
	}

	/// <summary>
	/// アイテムが生った/更新された時に呼ばれるコールバック.
	/// </summary>
	/// <param name="itemIndex"> アイテムのインデックス.</param>
	/// <param name="obj">アイテムのゲームオブジェクト.</param>
	public void OnUpdateItem(int itemIndex, GameObject obj)
	{
		// Rows outside the filtered list are hidden instead of bound: for example, index 3 when
		// the list holds 3 chapters.
		if( itemIndex < 0 || itemIndex >= m_ContinualBattleRoomList.Count)
		{
			obj.SetActive(false);
			return;
		}
		obj.SetActive(true);
		var ctrl = obj.GetComponent<ContinualBattleRoomChapterContentDebugCtrl>();
		ctrl.Init(m_ContinualBattleRoomList[itemIndex], m_CallbackContent);
	}
	#endregion // メソッド
}
