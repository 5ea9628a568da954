/*
 * Fills a scroll list with the quests of one chapter. Init sets up the InfiniteScroll only once,
 * guarded by m_IsCreatedList. UpdateList stores the chapter id and callback, then asks the scroll
 * for as many rows as the chapter has quests. OnPostSetupItems subscribes OnUpdateItem, which
 * hides rows outside that count and gives each visible row its quest record and the shared
 * callback through BattleQuestContentDebugCtrl.Init.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// テスト進行クエスト 進行リストコントローラー
/// </summary>
public class BattleQuestListDebugCtrl : MonoBehaviour, IInfiniteScrollSetup 
{
	/// <summary>
	/// スクロールリスト
	/// </summary>
	[SerializeField]
	private InfiniteScroll m_InfiniteScroll;
	[SerializeField]
	private ScrollRect m_ScrollRect;
	
	/// <summary>
	/// 章ID
	/// </summary>
	private string m_ChapterId;

	/// <summary>
	/// Apiで進めるときコールバック
	/// </summary>
	private System.Action<bool, string, string, int> m_CallbackContent;

	/// <summary>
	/// リストを作ったか
	/// </summary>
	private bool m_IsCreatedList;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		if( m_IsCreatedList == false )
		{
			m_InfiniteScroll.InitForLimited( this, m_ScrollRect );
			m_IsCreatedList = true;
		}
	}

	/// <summary>
	/// リストの更新
	/// </summary>
	/// <param name="chapterId"></param>
	/// <param name="callbackContent"></param>
	public void UpdateList( string chapterId, System.Action<bool, string, string, int> callbackContent )
	{
		m_ChapterId = chapterId;
		m_CallbackContent = callbackContent;
		m_InfiniteScroll.UpdateList( this, m_ScrollRect.content, battle_quest_mast_Proxy.Get_battle_quest_VO_list_From_id( m_ChapterId ).Count, true );
	}
	
	public void OnPostSetupItems() 
	{
		m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
	}
	
	public void OnUpdateItem( int itemIndex, GameObject obj ) 
	{
		//限界を超えていないかチェック
		if( itemIndex < 0 || itemIndex >= battle_quest_mast_Proxy.Get_battle_quest_VO_list_From_id( m_ChapterId ).Count )
		{
			obj.SetActive( false );
			return;
		}

		//オブジェクトの有効設定
		obj.SetActive( true );

		var content = obj.GetComponent<BattleQuestContentDebugCtrl>();
		content.Init( battle_quest_mast_Proxy.Get_battle_quest_VO_list_From_id( m_ChapterId )[itemIndex], m_CallbackContent );
	}

	/// <summary>
	/// リストの有効切り替え
	/// </summary>
	/// <param name="isActive"></param>
	public void SetActiveScroll( bool isActive )
	{
		m_ScrollRect.gameObject.SetActive( isActive );
	}
}
