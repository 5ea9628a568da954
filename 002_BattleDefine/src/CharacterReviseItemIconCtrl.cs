/*
 * Displays one material requirement: a pooled item icon, the needed and owned counts with shortage
 * colouring, and an optional tap or long-press callback that receives the item's ItemVO. Make
 * fills everything synchronously, so IsLoadCompleted is already true when it returns. The pooled
 * icon is requested on the first Make and kept for later calls, then handed back to the pool in
 * OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UiOutline2Dを触るスクリプトです
/// </summary>
public class CharacterReviseItemIconCtrl : MonoBehaviour
{
	/// <summary>
	/// アイコンを出す親
	/// </summary>
	[SerializeField]
	Transform m_Parent;

	/// <summary>
	/// 個数の標準カラー
	/// </summary>
	[SerializeField]
	Color m_NormalColor;

	/// <summary>
	/// 個数のエラーカラー
	/// </summary>
	[SerializeField]
	Color m_ErrorColor;

	/// <summary>
	/// 必要個数タイトル
	/// </summary>
	[SerializeField]
	Text m_NeedNumTitle;

	/// <summary>
	/// 所持個数タイトル
	/// </summary>
	[SerializeField]
	Text m_StockNumTitle;

	/// <summary>
	/// 必要個数
	/// </summary>
	[SerializeField]
	Text m_NeedNum;

	/// <summary>
	/// 所持テキスト
	/// </summary>
	[SerializeField]
	Text m_StockLabel;

	/// <summary>
	/// 所持個数
	/// </summary>
	[SerializeField]
	Text m_StockNum;

	/// <summary>
	/// タップボタン
	/// </summary>
	[SerializeField]
	LongPressButtonCtrl m_ButtonCtrl;


	//2dアウトライン
	UiOutline2D m_uiOutLine2D;

	/// <summary>
	/// アイコンController
	/// </summary>
	cItemIconController m_Icon = null;

	/// <summary>
	/// ロードが完了したか
	/// </summary>
	bool m_IsLoadComplete;

	/// <summary>
	/// プレハブにセットする改築アイテムのid
	/// </summary>
	string m_ItemId = string.Empty;

	/// <summary>
	/// プレハブにセットするItemVo
	/// </summary>
	ItemVO m_ItemVo;

	/// <summary>
	/// クリック時のイベント
	/// </summary>
	Action<ItemVO> m_OnClickCallback;

	/// <summary>
	/// 終了時に呼ばれます
	/// </summary>
	void OnDestroy()
	{
		// The icon is returned only while the pool controller still exists; otherwise the
		// reference is kept.
		if( m_Icon != null && SA.m_ItemIconPoolCtrl != null )
		{
			SA.m_ItemIconPoolCtrl.Return( m_Icon );
			m_Icon = null;
		}
	}

	/// <summary>
	/// 起き抜けに呼ばれます
	/// </summary>
	void Awake()
	{
		// 必要個数タイトル
		m_NeedNumTitle.text = text_mast_Proxy.Get_string( "TEXT_NEED_NUM" );
		// 所持個数タイトル
		m_StockNumTitle.text = text_mast_Proxy.Get_string( "TEXT_STOCK_NUM" );
	}

	/// <summary>
	/// 生成します
	/// </summary>
	public void Make( string itemId, int needNum, int StockNum, Action<ItemVO> callback = null )
	{
		m_IsLoadComplete = false;
		m_ItemId = itemId;
		m_NeedNum.text = needNum.ToString();
		m_StockNum.text = StockNum.ToString();
		// 2Dアウトラインをつける
		if( m_uiOutLine2D == null )
		{
			// The outline is cached from the need-number text. A shortage therefore tints the need
			// number's outline while the stock text changes colour.
			m_uiOutLine2D = m_NeedNum.GetComponent<UiOutline2D>();
		}

		// For example, needing 5 with 3 owned uses the error colours; owning exactly 5 counts as
		// enough.
		if( StockNum < needNum )
		{
			m_StockNum.color = m_ErrorColor;
			// 不足していたら色を赤にする
			m_uiOutLine2D.Color = OutGameConst.warningOutLineColor;
		}
		else
		{
			m_StockNum.color = m_NormalColor;
			m_uiOutLine2D.Color = Color.black;
		}

		if( m_Icon == null )
		{
			// Requested once and reused on later Make calls, so remaking does not draw another
			// icon from the pool.
			m_Icon = SA.m_ItemIconPoolCtrl.Request( m_Parent );
		}

		item_mast_VO itemMastVO = item_mast_Proxy.GetItemMasterFromID( m_ItemId );
		m_ItemVo = ItemBoxProxy.GetItemVo( itemMastVO );

		// Item types not matched below keep icon number 0.
		int iconNo = 0;
		var iconType = itemMastVO.icon_type;
		if( iconType == OutGameConst.item_icon_gift )
		{
			iconNo = 4;
		}
		else if( iconType == OutGameConst.item_icon_other )
		{
			iconNo = 3;
		}
		else if( iconType == OutGameConst.item_icon_bg )
		{
			iconNo = 6;
		}
		else if( iconType == OutGameConst.item_icon_costume )
		{
			iconNo = 5;
		}
		else if( iconType == OutGameConst.item_icon_consume )
		{
			iconNo = 7;
		}

		// Rarity and element are cast through int into the icon's enum types.
		m_Icon.Initialize( iconNo,
			itemMastVO.item_id,
			null,
			( RarityType ) ( int ) itemMastVO.rarity,
			( Element ) ( int ) itemMastVO.element_type,
			CharacterType.UNDEFINED,
			CharacterStatusType.None,
			string.Empty,
			"normal",
			false );

		m_IsLoadComplete = true;

		// Without a callback the button is disabled, but a callback stored by an earlier Make is
		// still kept.
		if( callback != null )
		{
			m_ButtonCtrl.enabled = true;
			m_ButtonCtrl.SetOnPointerClickCallback( OnClick );
			// A long press triggers the same OnClick as a short tap.
			m_ButtonCtrl.SetOnPointerLongPressCallback( OnClick );
			m_OnClickCallback = callback;
		}
		else
		{
			m_ButtonCtrl.enabled = false;
		}
	}

	/// <summary>
	/// クリック時
	/// </summary>
	public void OnClick()
	{
		if( m_OnClickCallback != null )
		{
			m_OnClickCallback( m_ItemVo );
		}
	}

	/// <summary>
	/// LoadCompleteされているかどうか
	/// </summary>
	public bool IsLoadCompleted()
	{
		return m_IsLoadComplete;
	}

	/// <summary>
	/// 所持数の表示
	/// </summary>
	/// <param name="active"></param>
	public void SetActiveStockNum( bool active )
	{
		m_StockLabel.gameObject.SetActive( active );
		m_StockNum.gameObject.SetActive( active );
	}
}
