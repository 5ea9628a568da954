/*
 * Fills a reusable scroll list with one ContinualBattleRoomQuestContentDebugCtrl per quest of a
 * chapter. Init builds the scroll only once. UpdateList records the chapter and callback and sizes
 * the list to that chapter's quest count. OnUpdateItem is registered after setup and binds each
 * recycled row to the quest at its index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// デバッグ用回廊バトルルーム選択クエストの配置
/// </summary>
public class ContinualBattleRoomQuestListDebugCtrl : MonoBehaviour, IInfiniteScrollSetup
{
	[SerializeField]
	private InfiniteScroll	m_InfiniteScroll;		//	右側の横への無限スクロール
	[SerializeField]
	private ScrollRect		m_ScrollRect;			//	右側の横への無限スクロール

	private string			m_ChapterId;
	System.Action<bool, string, string, int>
							m_CallbackContent;
	/// <summary>
	/// Guards Init so that later opens reuse the scroll built the first time.
	/// </summary>
	private bool			m_IsCreatedList = false;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		//	作成済みの場合、無限スクロールの大量生成はしない
		if( m_IsCreatedList == false )
		{
			m_InfiniteScroll.InitForLimited( this, m_ScrollRect, 0 );
			m_IsCreatedList = true;
		}
	}

	public void UpdateList( string chapterId, System.Action<bool, string, string, int> callbackContent )
	{
		m_ChapterId = chapterId;
		m_CallbackContent = callbackContent;
		// The chapter and callback are stored before the refresh because OnUpdateItem reads both
		// for each row.
		m_InfiniteScroll.UpdateList( this, m_ScrollRect.content,
										battle_quest_mast_Proxy.Get_battle_quest_VO_list_From_id( m_ChapterId ).Count, true );
	}

	/// <summary>
	/// 無限スクロールセットアップ完了
	/// </summary>
	public void OnPostSetupItems()
	{
		m_InfiniteScroll.onUpdateItem.AddListener( OnUpdateItem );
	}

	/// <summary>
	/// ノード毎のボタンを反映
	/// </summary>
	public void OnUpdateItem( int itemIndex, GameObject obj )
	{
		// Indexes outside the chapter's quest list hide the row instead of binding it.
		if (	( 0 > itemIndex ) ||
				( battle_quest_mast_Proxy.Get_battle_quest_VO_list_From_id( m_ChapterId ).Count <= itemIndex ) )
		{
			obj.SetActive( false );
			return;
		}

		obj.SetActive( true );
		
		var content = obj.GetComponent<ContinualBattleRoomQuestContentDebugCtrl>();
		content.Init( battle_quest_mast_Proxy.Get_battle_quest_VO_list_From_id( m_ChapterId )[ itemIndex ], m_CallbackContent );
	}
}
