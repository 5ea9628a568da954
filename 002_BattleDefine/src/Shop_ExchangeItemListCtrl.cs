/*
 * Builds and shows the list of exchange entries for one category. Entries come from the shared
 * exchange list and are filtered by goods type, event flag, featured flag, surprise-ticket id and
 * selected event or banner, and, outside the "All" display mode, by whether the player's items and
 * remaining stock allow the exchange. Init and UpdateListItem both rebuild m_SelectList through
 * ChangeExchangeType, switch between the empty-list panel and the infinite scroll, and pass the
 * count to the scroll, which calls OnUpdateItem for each row it shows. Selecting a row stores the
 * selection, saves its exchange id as no longer NEW and invokes the callback given to Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 交換アイテムリストコントローラ
/// </summary>
public class Shop_ExchangeItemListCtrl : ShopListCtrlBase
{
	[SerializeField] private GameObject m_ObjectEmptyList;
	[SerializeField] private Text       m_TextEmptyList;

	private System.Action            m_CallbackContent       = null;
	/// <summary>
	/// These scratch fields are overwritten on every IsExchangeMaterial call, so they only ever
	/// hold the results for the last entry checked.
	/// </summary>
	private string[]                 m_ConsumeItemArray      = null;
	private int                      m_MaterialCount         = 0;
	private string[]                 m_MaterialItemSplits    = null;
	private bool[]                   m_IsExchanges           = null;
	// NEWマークを外したアイテムIDのリスト
	private List<string>             m_NewItemIds            = new List<string>();
	/// <summary>
	/// Filtered entries in source order; the itemIndex passed to OnUpdateItem indexes straight into
	/// this list.
	/// </summary>
	private List<ExchangerVO>        m_SelectList            = new List<ExchangerVO>();
	/// <summary>
	/// Ticket item ids accepted by CreateSpecialList; when this is empty the special category shows
	/// nothing.
	/// </summary>
	private List<string >			 m_SupriseTicketIdList   = new List<string>();
	/// <summary>
	/// Id prefix read from the constants master; CreateCharaList and CreateSkillAndEquipList skip
	/// entries whose first item id starts with it.
	/// </summary>
	private string					 m_SupriseTicketFrontIdName = string.Empty;
	/// <summary>
	/// Event or banner filter used by CreateEventList and CreateSpecialList; ALL_EVENT_BANNER_ID or
	/// an empty value turns the filter off.
	/// </summary>
	private string                   m_SelectedEventId          = SQ_ShopCtrl.ALL_EVENT_BANNER_ID;
	// 選択された交換アイテムのVO
	public ExchangerVO m_SelectedExchangerVO{ get; set; }

	// 選択された交換アイテムのContentCrr.
	public Shop_ExchangerItem  m_SelectedContentCtrl{ get; private set; }

	/// <summary>
	/// 初期化済みフラグ
	/// </summary>
	public bool isInitListComplete
	{
		get { return m_InfiniteScroll.isInitListComplete; }
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init( System.Action callbackContent,ExchangerType type, ExchangerDisplayType displayType,List<string> supriseTicketIdList)
	{
		isAnimationCompleted = true;
		m_SelectedEventId = SQ_ShopCtrl.ALL_EVENT_BANNER_ID;
		m_CallbackContent = callbackContent;
		m_SupriseTicketIdList = supriseTicketIdList;
		m_SlideContentCtrls = new List<SlideContentCtrl>();
		// Reloads the saved ids whose NEW mark was already removed, so marks cleared on earlier
		// visits stay cleared.
		m_NewItemIds = ExchangerProxy.LoadNewItemIds();
		m_TextEmptyList.text = text_mast_Proxy.Get_string("EXCHANGER_NO_LIST");
		m_SupriseTicketFrontIdName = game_const_mast_Proxy.Get_string("EXCHANGER_SCT_EXCLUSIVE_ID");

		// With no exchange list loaded, only the empty panel is shown and the scroll is never
		// initialised.
		if( SVO.m_ExchangerList == null )
		{
			m_ObjectEmptyList.gameObject.SetActive( true );
			m_InfiniteScroll.gameObject.SetActive( false );
			return;
		}

		ChangeExchangeType(type, displayType);

		m_ObjectEmptyList.gameObject.SetActive( m_SelectList.Count == 0 );
		m_InfiniteScroll.gameObject.SetActive( !(m_SelectList.Count == 0) );

		// Init sets up the scroll with InitForLimited, while UpdateListItem reuses it through
		// UpdateList.
		m_InfiniteScroll.InitForLimited(this, m_ScrollRect, m_SelectList.Count);
	}

	/// <summary>
	/// NEWマークがついているアイテムがリスト内にあるかどうか
	/// </summary>
	public bool IsExistNewItems()
	{
		// m_NewItemIds lists ids already seen, so an entry counts as NEW when its id is not found
		// there. For example, entries A and B with seen ids [A] return true on B. An empty list
		// returns false.
		for( int i = 0; i < m_SelectList.Count; i++ )
		{
			bool isExistNewItem = true;

			for( int j = 0; j < m_NewItemIds.Count; j++ )
			{
				if (m_SelectList[i].exchange_id == m_NewItemIds[j])
				{
					isExistNewItem = false;
					break;
				}
			}

			if( isExistNewItem )
			{
				return true;
			}
		}
		return false;
	}
	public void UpdateListItem( ExchangerType type, ExchangerDisplayType displayType,string selectEventId )
	{
		// The event id is stored before rebuilding because CreateEventList and CreateSpecialList
		// read it.
		m_SelectedEventId = selectEventId;
		if( SVO.m_ExchangerList == null )
		{
			m_ObjectEmptyList.gameObject.SetActive( true );
			m_InfiniteScroll.gameObject.SetActive( false );
			return;
		}
		
		ChangeExchangeType(type, displayType);
		
		m_ObjectEmptyList.gameObject.SetActive( m_SelectList.Count == 0 );
		m_InfiniteScroll.gameObject.SetActive( !(m_SelectList.Count == 0) );
		
		m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, m_SelectList.Count, true);
	}

	/// <summary>
	/// イベントハンドラ作成
	/// </summary>
	public override void OnPostSetupItems()
	{
		// onUpdateItem.Invokeで呼ばれる
		m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
	}

	/// <summary>
	/// 表示更新
	/// </summary>
	public override void OnUpdateItem(int itemIndex, GameObject obj)
	{
		Shop_ExchangerItem contentCtrl = obj.GetComponent< Shop_ExchangerItem >();
		// Out-of-range indices finish the row's slide at once and hide the row instead of binding
		// data.
		if( itemIndex < 0 || itemIndex >= m_SelectList.Count )
		{
			contentCtrl.GetSlideContent().SetForceFinish();
			obj.SetActive( false );
			return;
		}

		obj.SetActive( true );

		// 枠データ更新
		contentCtrl.Init( m_SelectList[ itemIndex ], (Shop_ExchangerItem content, ExchangerVO selectedItemVO)=>{
			this.m_SelectedContentCtrl = content;
			this.m_SelectedExchangerVO = selectedItemVO;

			// 選択したアイテムのNEWマークを外す
			this.m_NewItemIds.Add( this.m_SelectedExchangerVO.exchange_id );
			ExchangerProxy.SaveNewItemIds(this.m_NewItemIds);
			contentCtrl.SetNewIcon(m_NewItemIds);
			if( this.m_CallbackContent != null )
			{
				this.m_CallbackContent();
			}
		});
		// The NEW icon is refreshed on every bind because the same row object can be shown for
		// different entries.
		contentCtrl.SetNewIcon(m_NewItemIds);
	}

	/// <summary>
	/// 選択されたVOを返す
	/// </summary>
	public ExchangerVO GetSelectedItemVO()
	{
		return m_SelectedExchangerVO;
	}

	/// <summary>
	/// 選択した項目がキャラクターかどうか
	/// </summary>
	public bool IsTypeCharacter()
	{
		// This assumes a row has been selected; until then m_SelectedExchangerVO is null.
		return m_SelectedExchangerVO.goods_type == ExchangerVO.GoodsType.cha;
	}

	/// <summary>
	/// 選択した項目の名前を返す
	/// </summary>
	public string GetSelectItemName()
	{
		exchange_mast_VO mast;
		mast = ExchangerProxy.Get_exchange_mast_VO(m_SelectedExchangerVO.exchange_id);
		return mast.name;
	}

	private void ChangeExchangeType( ExchangerType type, ExchangerDisplayType displayType )
	{
		// A type with no case here leaves m_SelectList unchanged from the previous build.
		switch (type) 
		{
		case ExchangerType.Event:
			CreateEventList(displayType);
			break;
		case ExchangerType.Character:
			CreateCharaList(displayType);
			break;
		case ExchangerType.SkillAndEquip:
			CreateSkillAndEquipList(displayType);
			break;
		case ExchangerType.Gift:
			CreateGiftList(displayType);
			break;
		case ExchangerType.Background:
			CreateBackGroundList(displayType);
			break;
		case ExchangerType.Special:
	        CreateSpecialList(displayType);
			break;
		case ExchangerType.Featured:
			CreateFeaturedList(displayType);
			break;
		}
	}

	/// <summary>
	/// In any display mode other than All, an entry needs both enough materials and remaining
	/// stock.
	/// </summary>
	private bool IsAddableIntoList(ExchangerVO item,ExchangerDisplayType displayType)
	{
		//全て表示の場合は常にtrueを返す
		if(displayType == ExchangerDisplayType.All) return true;
		//交換可能な素材かつ在庫のあるアイテムのみ表示の場合は
		if(IsExchangeMaterial(item.consume_item_info) && IsExchangeStock(item.term_times,item.stock_num_per_term))
			return true;

		return false;
	}

	private bool IsSetItemInfoSupriseTicket(string consumeItemInfo)
	{
		// The item id is the second colon field of the first comma-separated row, so
		// "x:ID:1,y:ID2:1" yields "ID". A row without a colon throws.
		string[] itemRows = consumeItemInfo.Split(',');
		string itemInfo = itemRows[0].Split(':')[1];

		return itemInfo.StartsWith(m_SupriseTicketFrontIdName);
	}

	/// <summary>
	/// イベントがらみのデータを追加
	/// </summary>
	private void CreateEventList(ExchangerDisplayType displayType)
	{
		m_SelectList.Clear();
		for (int i = 0; i < SVO.m_ExchangerList.Count; i++)
		{
			// "exchange_id" でソートされた "exchange_m"の配列を作成
			ExchangerVO exchangerVO = SVO.m_ExchangerList[i];

			// The event filter runs before the master lookup, so unrelated entries skip the
			// lookup. Entries of the sol goods type are left out of this category.
			if (!IsExchangeItemRelatedEventId(exchangerVO, m_SelectedEventId)) continue;


			exchange_mast_VO mast;
			mast = ExchangerProxy.Get_exchange_mast_VO(exchangerVO.exchange_id);

			if (mast == null) continue; //eventの交換所が無いときのvoが空になる

			//イベントアイテムじゃなければ追加しない
			if (!mast.event_flg)
				continue;

			if (!IsAddableIntoList(exchangerVO,displayType))
				continue;

			//ソロライブ券は追加しない
			if(exchangerVO.goods_type == ExchangerVO.GoodsType.sol)
				continue;

			m_SelectList.Add( exchangerVO );
		}
	}

	/// <summary>
	/// キャラアイテムのみ追加
	/// </summary>
	private void CreateCharaList(ExchangerDisplayType displayType)
	{
		// The character category keeps only non-event cha entries that are not surprise tickets.
		m_SelectList.Clear();
		for (int i = 0; i < SVO.m_ExchangerList.Count; i++)
		{
			// "exchange_id" でソートされた "exchange_m"の配列を作成
			ExchangerVO exchangerVO = SVO.m_ExchangerList[i];
			exchange_mast_VO mast;
			mast = ExchangerProxy.Get_exchange_mast_VO(exchangerVO.exchange_id);
			if (mast == null) continue; //eventの交換所が無いときのvoが空になる

			//チケットはこっちで表示しない
			if(IsSetItemInfoSupriseTicket(mast.item_info))
				continue;

			//交換アイテムタイプによって分別
			if (exchangerVO.goods_type != ExchangerVO.GoodsType.cha)
				continue;

			//イベントアイテムなら追加しない
			if (mast.event_flg)
				continue;

			if (!IsAddableIntoList(exchangerVO,displayType))
				continue;

			m_SelectList.Add( exchangerVO );
		}
	}

	private void CreateSkillAndEquipList(ExchangerDisplayType displayType)
	{
		// Same filters as the character list, but either the ski or the acc goods type is
		// accepted.
		m_SelectList.Clear();
		for (int i = 0; i < SVO.m_ExchangerList.Count; i++)
		{
			// "exchange_id" でソートされた "exchange_m"の配列を作成
			ExchangerVO exchangerVO = SVO.m_ExchangerList[i];
			exchange_mast_VO mast;
			mast = ExchangerProxy.Get_exchange_mast_VO(exchangerVO.exchange_id);
			if (mast == null) continue; //eventの交換所が無いときのvoが空になる

			//チケットはこっちで表示しない
			if(IsSetItemInfoSupriseTicket(mast.item_info))
				continue;

			//交換アイテムタイプによって分別
			if (exchangerVO.goods_type != ExchangerVO.GoodsType.ski &&
			    exchangerVO.goods_type != ExchangerVO.GoodsType.acc )
				continue;

			//イベントアイテムならば追加しない
			if (mast.event_flg)
				continue;

			if (!IsAddableIntoList(exchangerVO,displayType))
				continue;

			m_SelectList.Add( exchangerVO );
		}
	}

	private void CreateGiftList(ExchangerDisplayType displayType)
	{
		// Gift and background lists follow the same pattern with a single goods type and no ticket
		// check.
		m_SelectList.Clear();
		for (int i = 0; i < SVO.m_ExchangerList.Count; i++)
		{
			// "exchange_id" でソートされた "exchange_m"の配列を作成
			ExchangerVO exchangerVO = SVO.m_ExchangerList[i];
			exchange_mast_VO mast;
			mast = ExchangerProxy.Get_exchange_mast_VO(exchangerVO.exchange_id);
			if (mast == null) continue; //eventの交換所が無いときのvoが空になる

			//交換アイテムタイプによって分別
			if (exchangerVO.goods_type != ExchangerVO.GoodsType.gft)
				continue;

			//イベントアイテムなら追加しない
			if (mast.event_flg)
				continue;

			if (!IsAddableIntoList(exchangerVO,displayType))
				continue;

			m_SelectList.Add( exchangerVO );
		}
	}

	private void CreateBackGroundList(ExchangerDisplayType displayType)
	{
		m_SelectList.Clear();
		for (int i = 0; i < SVO.m_ExchangerList.Count; i++)
		{
			// "exchange_id" でソートされた "exchange_m"の配列を作成
			ExchangerVO exchangerVO = SVO.m_ExchangerList[i];
			exchange_mast_VO mast;
			mast = ExchangerProxy.Get_exchange_mast_VO(exchangerVO.exchange_id);
			if (mast == null) continue; //eventの交換所が無いときのvoが空になる

			//交換アイテムタイプによって分別
			if (exchangerVO.goods_type != ExchangerVO.GoodsType.bg)
				continue;

			//イベントアイテムなら追加しない
			if (mast.event_flg)
				continue;

			if (!IsAddableIntoList(exchangerVO,displayType))
				continue;

			m_SelectList.Add( exchangerVO );
		}
	}

	/// <summary>
	/// 特別交換データリストを追加
	/// </summary>
	private void CreateSpecialList(ExchangerDisplayType displayType)
	{
		// The list is cleared before the early return so an empty ticket list leaves no stale
		// entries.
		m_SelectList.Clear();
		//特別交換アイテムがない場合
		if(m_SupriseTicketIdList.Count <= 0) 
		{
			return;
		}
		
		for (int i = 0; i < SVO.m_ExchangerList.Count; i++)
		{
			// "exchange_id" でソートされた "exchange_m"の配列を作成
			ExchangerVO exchangerVO = SVO.m_ExchangerList[i];
			exchange_mast_VO mast;
			mast = ExchangerProxy.Get_exchange_mast_VO(exchangerVO.exchange_id);
			//eventの交換所が無いときのvoが空になる
			if (mast == null) continue; 

			// The second colon field of item_info is the ticket item id. It must be in
			// m_SupriseTicketIdList and, when a banner is selected, equal to that banner id.
			string[] itemInfo = mast.item_info.Split(':');
			//IDリストに含まれていない場合追加しない
			if(!m_SupriseTicketIdList.Exists(x=>x == itemInfo[1] ))continue;
			//ディスプレイタイプによって追加しない
			if (!IsAddableIntoList(exchangerVO,displayType))continue;
			//ガチャとイベントの交換リスト関連付けられているか
			if (!IsExchangeSummonRelatedBannerId(itemInfo[1],m_SelectedEventId)) continue;
						

			m_SelectList.Add( exchangerVO );
		}
	}

	private void CreateFeaturedList(ExchangerDisplayType displayType)
	{
		// Only featured_flg decides membership here; goods type and event flag are not checked.
		m_SelectList.Clear();
		for (int i = 0; i < SVO.m_ExchangerList.Count; i++)
		{
			// "exchange_id" でソートされた "exchange_m"の配列を作成
			ExchangerVO exchangerVO = SVO.m_ExchangerList[i];
			exchange_mast_VO mast;
			mast = ExchangerProxy.Get_exchange_mast_VO(exchangerVO.exchange_id);
			if (mast == null) continue; //eventの交換所が無いときのvoが空になる

			//特集キャラじゃなければ追加しない
			if (!mast.featured_flg)
				continue;

			if (!IsAddableIntoList(exchangerVO,displayType))
				continue;

			m_SelectList.Add( exchangerVO );
		}
	}

	//交換所のitemInfoを分割して素材との数を比較して交換できるか判定する
	private bool IsExchangeMaterial(string consume_item_info)
	{
		// consume_item_info holds entries separated by ';', each "x:itemId:count". For
		// "a:100:5;a:200:2" with item 100 held 7 times and item 200 held once, the flags become
		// [true,false] and the result is false.
		m_ConsumeItemArray    = consume_item_info.Split(';');
		m_MaterialCount       = m_ConsumeItemArray.Length;
		int itemListIndex     = 0;

		//在庫と素材の表示情報の要素を用意
		m_IsExchanges = new bool[m_MaterialCount];

		//全素材分回して交換できるかチェック
		for (int i = 0; i < m_MaterialCount; i++)
		{
			m_MaterialItemSplits = m_ConsumeItemArray[i].Split(':');

			//素材が所持数のリストに含まれていなかった場合には交換不可
			m_IsExchanges[i] = false;
			//該当の素材アイテムと素材内の品物を比較するために、該当の素材アイテムのリストでの要素番号を保持
			for (int j = 0; j < SVO.item_list.items.Count;j++ )
			{
				// The loop does not break, so if an item id appears more than once in the owned
				// list, the last match's index is used.
				if(SVO.item_list.items[j].item_id != m_MaterialItemSplits[1])continue;

				itemListIndex = j;
				//素材が所持数のリストに含まれていたら交換条件を満たしていると記録
				m_IsExchanges[i] = true;
			}
			//交換条件を満たしているものの中で足りていないものは記録
			if(m_IsExchanges[i])
			{
				//所持数が必要数より少なければ交換不可と記録
				if (SVO.item_list.items[itemListIndex].cnt            < int.Parse(m_MaterialItemSplits[2]))
				{
					m_IsExchanges[i] = false;
				}
			}
		}
		//素材がすべて交換条件を満たしていなかったら交換不可
		for (int i = 0; i < m_IsExchanges.Length; i++)
		{
			if (m_IsExchanges[i] == false)
			{
				return false;
			}
		}
		return true;
	}

	//交換所のsotck_num_per_termとterm_timesで交換できる個数を判定して交換できるか判定する
	private bool IsExchangeStock(int term_times , int stock_num_per_term)
	{
		//両方0の場合は在庫制限なし
		if( term_times == 0 && stock_num_per_term == 0)return true;
		//交換回数が在庫数に達していれば交換所には無い
		if( term_times == stock_num_per_term )return false;
		//在庫が0でなく制限も超えていないなら交換可能
		return true;
	}

	//イベントと関連のある交換アイテムかどうか判定
	private bool IsExchangeItemRelatedEventId( ExchangerVO exchangerVO,string eventBannerId )
	{
		//指定がなかったり全ての場合は関連がないということで全て表示
		if(StringExtension.IsNullOrNullStringOrEmpty(eventBannerId) || eventBannerId.Equals(SQ_ShopCtrl.ALL_EVENT_BANNER_ID))return true;
		//event_achievement_control_idを使って関連性があるか判定する
		return exchangerVO.event_achievement_control_id.Equals(eventBannerId);
	}

	//ガチャと連動した交換アイテムかどうか判定
	private bool IsExchangeSummonRelatedBannerId(string exchange_item_id,string bannerId)
	{
		//指定がない場合は関連がないということで全て表示
		if(StringExtension.IsNullOrNullStringOrEmpty(bannerId) || bannerId.Equals(SQ_ShopCtrl.ALL_EVENT_BANNER_ID))return true;
		//サプライズチケットIDが連動する値か判定しtureかfalseで判断する
		return exchange_item_id.Equals(bannerId);
	}

	/// <summary>
	/// This checks materials only, not stock, and returns true as soon as any entry in the current
	/// list passes. Each check overwrites the scratch fields.
	/// </summary>
	public bool IsExistsExchangeableItemList()
	{
		// リストが無いなら早々に返す
		if(m_SelectList == null) return false;

		bool result = m_SelectList.Exists(x =>IsExchangeMaterial(x.consume_item_info));
		return result;
	}
}
