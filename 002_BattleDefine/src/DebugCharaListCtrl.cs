/*
 * Lists characters from the master data as debug buttons that hand an identifier to a callback.
 * Init counts the master rows and, when costumes are included, appends every comma-separated
 * costume ID, so indexes past the master rows address costumes. OnUpdateItem is registered after
 * scroll setup; it labels each recycled row with identifier, name, level and rank and binds its
 * button to the callback. Update refreshes the list once, when the character data finishes
 * loading, so real level and rank can replace the placeholders.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// デバッグ用のキャラ選択リスト
/// </summary>
public class DebugCharaListCtrl : MonoBehaviour, IInfiniteScrollSetup
{
	[SerializeField]
	private InfiniteScroll	m_InfiniteScroll;		//	右側の横への無限スクロール
	[SerializeField]
	private ScrollRect		m_ScrollRect;			//	右側の横への無限スクロール

	System.Action<string>	m_CallbackContent;
	private BaseDebug		m_BaseDebug;
	/// <summary>
	/// Set once the refresh in Update has run. It is public, so setting it from outside also stops
	/// that refresh.
	/// </summary>
	public bool				m_LoadFlg;
	private bool			m_PlusCostume;

	private int				m_ContentCnt;
	/// <summary>
	/// Costume IDs in master-row order; costume k is shown at list index master count plus k.
	/// </summary>
	private List<string>	m_CostumeIdList = new List<string>();

	private StringBuilder	m_StringBuilder = new StringBuilder();

	/// <summary>
	/// デバッグ用のキャラ選択リストの初期化
	/// </summary>
	public void Init( System.Action<string> callbackContent, bool plusCostume = false )
	{
		m_BaseDebug = new BaseDebug();
		if ( chara_mast_Proxy.m_chara_mast_VOs == null )
		{
			m_BaseDebug.LogError( "chara_mast_VOsの読み込みに失敗しました。" );
		}
		m_CallbackContent = callbackContent;

		m_PlusCostume = plusCostume;
		m_CostumeIdList.Clear();

		m_ContentCnt = chara_mast_Proxy.m_chara_mast_VOs.elements.Count;
		
		//	コスチュームを含めない場合
		if( m_PlusCostume == false )
		{
			m_InfiniteScroll.InitForLimited( this, m_ScrollRect, m_ContentCnt );
		}
		else
		{
			//	コスチュームIDを収集する
			for( int i = 0; i < chara_mast_Proxy.m_chara_mast_VOs.elements.Count; ++i )
			{
				var costumeIdBuf = chara_mast_Proxy.m_chara_mast_VOs.elements[ i ].costume_id;
				if( costumeIdBuf.IsNullOrNullStringOrEmpty() == false )
				{
					// A field of a,b adds two IDs, so 10 master rows with costume fields a,b and c
					// give a count of 13.
					m_CostumeIdList.AddRange( costumeIdBuf.Split(','));
				}
			}
			
			m_ContentCnt += m_CostumeIdList.Count;
			
			m_InfiniteScroll.InitForLimited( this, m_ScrollRect, m_ContentCnt );
		}
	}

	/// <summary>
	/// リストの更新
	/// </summary>
	public void UpdateList()
	{
		if ( chara_mast_Proxy.m_chara_mast_VOs == null )
		{
			m_BaseDebug.LogError( "chara_mast_VOsの読み込みに失敗しました。" );
		}
		
		m_InfiniteScroll.UpdateList( this, m_ScrollRect.content, m_ContentCnt, true );
	}

	/// <summary>
	/// 無限スクロールセットアップ完了.
	/// </summary>
	public void OnPostSetupItems()
	{
		m_InfiniteScroll.onUpdateItem.AddListener( OnUpdateItem );
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		//	一度でも読み込み完了してたらチェック不要
		if( m_LoadFlg == true )
		{
			return;
		}
		
		//	CharaProxyの読み込み完了フラグが立ち次第Updateにて更新させる
		if( CharaProxy.m_List.m_callback_task_finish == true )
		{
			//フラグが立ったら更新
			m_LoadFlg = true;
			// Runs at most once, because the flag checked above stops the polling after the first
			// refresh.
			m_InfiniteScroll.UpdateList( this, m_ScrollRect.content, m_ContentCnt, true );	
		}
	}

	/// <summary>
	/// アイテム毎の情報を反映
	/// </summary>
	public void OnUpdateItem( int itemIndex, GameObject obj )
	{
		// Rows at or past m_ContentCnt are hidden; with 10 master rows and 3 costumes, index 13 is
		// hidden.
		if ( ( 0 > itemIndex ) ||
				( m_ContentCnt <= itemIndex ) )
		{
			obj.SetActive( false );
			return;
		}
		
		string identify;	//	リストで使用する名称
		chara_mast_VO charaMast;
		// Index 11 with 10 master rows gives offset 1, the second collected costume ID, which is
		// then mapped to its master row.
		if( itemIndex >= chara_mast_Proxy.m_chara_mast_VOs.elements.Count )
		{
			//	増えた分はコスチューム扱い
			var costumeOffset = itemIndex - chara_mast_Proxy.m_chara_mast_VOs.elements.Count;
			charaMast = chara_mast_Proxy.Get_chara_mast_VOd_From_cos_id( m_CostumeIdList[ costumeOffset ] );
			identify = m_CostumeIdList[ costumeOffset ];
		}
		else
		{
			charaMast = chara_mast_Proxy.m_chara_mast_VOs.elements[ itemIndex ];
			identify = charaMast.chara_id;
		}
		
		// Level and rank stay -- when the character list has no entry for this chara_id.
		CharaVO charaVO = SVO.chara_list.GetCharaVOByCharaId( charaMast.chara_id );
		string level = "--";
		string rank = "--";
		// The builder is shared by all rows, so it is emptied before each label is built.
		m_StringBuilder.Length = 0;
		
		if( charaVO != null )
		{
			level = charaVO.level.ToString();
			rank = charaVO.chara_rank.ToString();
		}
		m_StringBuilder.Append( identify );
		m_StringBuilder.Append( "\n" );
		m_StringBuilder.Append( charaMast.chara_name );
		m_StringBuilder.Append( ": LV" );
		m_StringBuilder.Append( level );
		m_StringBuilder.Append( "/ Rank " );
		m_StringBuilder.Append( rank );
		
		obj.SetActive( true );
		obj.name = identify;
		obj.GetComponentInChildren<Text>().text = m_StringBuilder.ToString();
		var button = obj.GetComponentInChildren<Button>();
		// Rows are recycled, so old listeners are removed first to keep one callback per tap. The
		// lambda captures this row's identify.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(
				() =>
				{
					m_CallbackContent( identify );
				} );
	}
}
