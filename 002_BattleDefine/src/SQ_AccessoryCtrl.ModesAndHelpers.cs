/*
 * Defines the accessory screen's modes, its button and tap callbacks, and its helpers for the
 * material lists and the guide character. The input callbacks share one pattern: return if
 * m_ClickLock is set, set it, play a sound, then either open a common dialog or call ModeChange
 * with a MODE value, which hands control to the mode-driven state machine. The integer m_ListMode
 * picks the branch in several helpers: 3, 4 and 5 select the sale, power-up and limit-over
 * material lists. InitVoice builds m_TouchVoices, one voice list per touch area, and
 * OnCharacterClickCallback indexes it by tap id minus one. The idle timers m_InputWaitElapseTime
 * and m_LeftAnimPlayTime are advanced by UpdateLeaveAnimation and reset by the tap and voice
 * helpers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//! アクセサリ画面シーン制御.
public partial class SQ_AccessoryCtrl : MonoBehaviour
{
	private static readonly string BGM_NAME = "bgm005001";




	/// <summary>
	/// Each member has an explicit value: None 0, Equip 1, Skill 2. InitTabMode maps both None and
	/// Skill to tab 0 and Equip to tab 1.
	/// </summary>
	public enum AccessoryType
	{
		None		= 0,
		Equip		= 1,
		Skill		= 2,
	}

	/// <summary> 開始モード </summary>
	public enum MODE
	{
		/// <summary>
		/// No member has an explicit value, so members count up from NONE = 0. Inserting or
		/// reordering an entry shifts the numeric value of every later member. Most steps come as
		/// an _INIT and _LOOP pair, but some have only one half, such as EXCHANGE_LIST_CHECK_INIT,
		/// ERROR_DIALOG_LOOP and MY_PAGE_LOOP.
		/// </summary>
		NONE									,
		START									,
		LOAD_INIT								,
		LOAD_LOOP								,

		ACCESSORY_LIST_API_INIT					, //!< アクセサリ一覧API初期化.
		ACCESSORY_LIST_API_LOOP					, //!< アクセサリ一覧API更新.
		CHARA_LIST_API_INIT						, //!< キャラ一覧API初期化.
		CHARA_LIST_API_LOOP						, //!< キャラ一覧API更新.
		EXCHANGE_LIST_API_INIT					, //!< 交換所一覧API初期化.
		EXCHANGE_LIST_API_LOOP					, //!< 交換所一覧API更新.
		ITEMBOXLIST_API_INIT					, //!< アイテムBOX一覧API初期化.
		ITEMBOXLIST_API_LOOP					, //!< アイテムBOX一覧API更新.
		ACCESSORY_POWER_UP_CHECK_API_INIT		, //!< アクセサリ強化チェックAPI初期化.
		ACCESSORY_POWER_UP_CHECK_API_LOOP		,
		ACCESSORY_POWER_UP_API_INIT				, //!< アクセサリ強化API初期化.
		ACCESSORY_POWER_UP_API_LOOP				,
		ACCESSORY_LIMIT_OVER_CHECK_API_INIT		, //!< アクセサリ限界突破チェックAPI初期化.
		ACCESSORY_LIMIT_OVER_CHECK_API_LOOP		,
		ACCESSORY_LIMIT_OVER_API_INIT			, //!< アクセサリ限界突破API初期化.
		ACCESSORY_LIMIT_OVER_API_LOOP			,
		ACCESSORY_SALE_API_INIT					, //!< アクセサリ売却API初期化.
		ACCESSORY_SALE_API_LOOP					,
		ACCESSORY_PROTECT_API_INIT				, //!< アクセサリ保護API(ロック).
		ACCESSORY_PROTECT_API_LOOP				,

		// 共通のUI初期化.
		COM_UI_INIT								, //!< COM_UI_INIT.
		COM_UI_LOOP								, //!< COM_UI_LOOP.

		// 状態別UI
		TOP_MENU_LOAD_INIT						, //!< TOP_MENU_LOAD_INIT.
		TOP_MENU_LOAD_LOOP						, //!< TOP_MENU_LOAD_LOOP.
		TOP_MENU_EMOTE_LOAD_INIT				, //!< TOP_MENU_EMOTE_LOAD_INIT.
		TOP_MENU_EMOTE_LOAD_LOOP				, //!< TOP_MENU_EMOTE_LOAD_LOOP.
		TOP_MENU_OPEN_INIT						, //!< TOP_MENU_OPEN_INIT.
		TOP_MENU_OPEN_LOOP						, //!< TOP_MENU_OPEN_LOOP.

		TOP_MENU_HEADER_OPEN_INIT				, //!< TOP_MENU_HEADER_OPEN_INIT.
		TOP_MENU_HEADER_OPEN_LOOP				, //!< TOP_MENU_HEADER_OPEN_LOOP.
		TOP_MENU_TYPE_OPEN_INIT					, //!< TOP_MENU_TYPE_OPEN_INIT.
		TOP_MENU_TYPE_OPEN_LOOP					, //!< TOP_MENU_TYPE_OPEN_LOOP.
		TOP_MENU_TYPE_CLOSE_INIT				, //!< TOP_MENU_TYPE_CLOSE_INIT.
		TOP_MENU_TYPE_CLOSE_LOOP				, //!< TOP_MENU_TYPE_CLOSE_LOOP.
		TOP_MENU_SUB_OPEN_INIT					, //!< TOP_MENU_SUB_OPEN_INIT.
		TOP_MENU_SUB_OPEN_LOOP					, //!< TOP_MENU_SUB_OPEN_LOOP.
		TOP_MENU_SUB_CLOSE_INIT					, //!< TOP_MENU_SUB_CLOSE_INIT.
		TOP_MENU_SUB_CLOSE_LOOP					, //!< TOP_MENU_SUB_CLOSE_LOOP.
		TOP_MENU_CLOSE_INIT						, //!< TOP_MENU_CLOSE_INIT.
		TOP_MENU_CLOSE_LOOP						, //!< TOP_MENU_CLOSE_LOOP.

		LIST_LOAD_INIT							, //!< LIST_LOAD_INIT.
		LIST_LOAD_LOOP							, //!< LIST_LOAD_LOOP.
		LIST_OPEN_FADE_OUT_INIT					, //!< LIST_OPEN_FADE_OUT_INIT.
		LIST_OPEN_FADE_OUT_LOOP					, //!< LIST_OPEN_FADE_OUT_LOOP.
		LIST_OPEN_INIT							, //!< LIST_OPEN_INIT.
		LIST_OPEN_LOOP							, //!< LIST_OPEN_LOOP.
		LIST_CLOSE_INIT							, //!< LIST_CLOSE_INIT.
		LIST_CLOSE_LOOP							, //!< LIST_CLOSE_LOOP.

		LIST_ONLY_OPEN_INIT						, //!< LIST_ONLY_OPEN_INIT.
		LIST_ONLY_OPEN_LOOP						, //!< LIST_ONLY_OPEN_LOOP.
		LIST_ONLY_CLOSE_INIT					, //!< LIST_ONLY_CLOSE_INIT.
		LIST_ONLY_CLOSE_LOOP					, //!< LIST_ONLY_CLOSE_LOOP.

		DETAIL_LOAD_INIT						, //!< DETAIL_LOAD_INIT.
		DETAIL_LOAD_LOOP						, //!< DETAIL_LOAD_LOOP.
		DETAIL_OPEN_INIT						, //!< DETAIL_OPEN_INIT.
		DETAIL_OPEN_LOOP						, //!< DETAIL_OPEN_LOOP.
		DETAIL_CLOSE_INIT						, //!< DETAIL_CLOSE_INIT.
		DETAIL_CLOSE_LOOP						, //!< DETAIL_CLOSE_LOOP.

		SORT_DIALOG_OPEN_INIT					, //!< SORT_DIALOG_OPEN_INIT.
		SORT_DIALOG_OPEN_LOOP					, //!< SORT_DIALOG_OPEN_LOOP.
		SORT_DIALOG_CLOSE_INIT					, //!< SORT_DIALOG_CLOSE_INIT.
		SORT_DIALOG_CLOSE_LOOP					, //!< SORT_DIALOG_CLOSE_LOOP.

		POWER_UP_WINDOW_OPEN_INIT				, //!< POWER_UP_WINDOW_OPEN_INIT.
		POWER_UP_WINDOW_OPEN_LOOP				, //!< POWER_UP_WINDOW_OPEN_LOOP.
		POWER_UP_MATERIAL_CLOSE_INIT			, //!< POWER_UP_MATERIAL_CLOSE_INIT.
		POWER_UP_MATERIAL_CLOSE_LOOP			, //!< POWER_UP_MATERIAL_CLOSE_LOOP.

		LIMIT_OVER_WINDOW_OPEN_INIT				, //!< LIMIT_OVER_WINDOW_OPEN_INIT.
		LIMIT_OVER_WINDOW_OPEN_LOOP				, //!< LIMIT_OVER_WINDOW_OPEN_LOOP.
		LIMIT_OVER_MATERIAL_CLOSE_INIT			, //!< LIMIT_OVER_MATERIAL_CLOSE_INIT.
		LIMIT_OVER_MATERIAL_CLOSE_LOOP			, //!< LIMIT_OVER_MATERIAL_CLOSE_LOOP.

		DROP_EXCHANGE_LIST_OPEN_FADE_IN_INIT	, //!< DROP_EXCHANGE_LIST_OPEN_FADE_IN_INIT.
		DROP_EXCHANGE_LIST_OPEN_FADE_IN_LOOP	, //!< DROP_EXCHANGE_LIST_OPEN_FADE_IN_LOOP.
		DROP_EXCHANGE_LIST_OPEN_FADE_OUT_INIT	, //!< DROP_EXCHANGE_LIST_OPEN_FADE_OUT_INIT.
		DROP_EXCHANGE_LIST_OPEN_FADE_OUT_LOOP	, //!< DROP_EXCHANGE_LIST_OPEN_FADE_OUT_LOOP.
		DROP_EXCHANGE_LIST_OPEN_INIT			, //!< DROP_EXCHANGE_LIST_OPEN_INIT.
		DROP_EXCHANGE_LIST_OPEN_LOOP			, //!< DROP_EXCHANGE_LIST_OPEN_LOOP.
		DROP_EXCHANGE_LIST_CLOSE_INIT			, //!< DROP_EXCHANGE_LIST_CLOSE_INIT.
		DROP_EXCHANGE_LIST_CLOSE_LOOP			, //!< DROP_EXCHANGE_LIST_CLOSE_LOOP.

		EXCHANGE_DIALOG_OPEN_INIT				, //!< EXCHANGE_DIALOG_OPEN_INIT.
		EXCHANGE_DIALOG_OPEN_LOOP				, //!< EXCHANGE_DIALOG_OPEN_LOOP.

		EXCHANGE_DIALOG_LOOP					, //!< EXCHANGE_DIALOG_LOOP.

		EXCHANGE_DIALOG_CLOSE_INIT				, //!< EXCHANGE_DIALOG_CLOSE_INIT.
		EXCHANGE_DIALOG_CLOSE_LOOP				, //!< EXCHANGE_DIALOG_CLOSE_LOOP.

		EXCHANGE_MATERIAL_DIALOG_OPEN_INIT		,
		EXCHANGE_MATERIAL_DIALOG_OPEN_LOOP		,
		EXCHANGE_MATERIAL_DIALOG_CLOSE_INIT		,
		EXCHANGE_MATERIAL_DIALOG_CLOSE_LOOP		,

		EXCHANGE_MATERIAL_DROP_LOCATION_API_INIT	,
		EXCHANGE_MATERIAL_DROP_LOCATION_API_LOOP	,
		EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_OPEN_INIT,
		EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_OPEN_LOOP,
		EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_CLOSE_INIT,
		EXCHANGE_MATERIAL_DROP_LOCATION_DIALOG_CLOSE_LOOP,

		EXCHANGE_API_INIT						, //!< EXCHANGE_API_INIT.
		EXCHANGE_API_LOOP						, //!< EXCHANGE_API_LOOP.

		EXCHANGE_LIST_CHECK_INIT				, //!< EXCHANGE_LIST_CHECK_INIT.

		EXCHANGE_RECEIVE_DIALOG_OPEN_INIT		, //!< EXCHANGE_RECEIVE_DIALOG_OPEN_INIT.
		EXCHANGE_RECEIVE_DIALOG_OPEN_LOOP		, //!< EXCHANGE_RECEIVE_DIALOG_OPEN_LOOP.
		EXCHANGE_RECEIVE_DIALOG_CLOSE_INIT		, //!< EXCHANGE_RECEIVE_DIALOG_CLOSE_INIT.
		EXCHANGE_RECEIVE_DIALOG_CLOSE_LOOP		, //!< EXCHANGE_RECEIVE_DIALOG_CLOSE_LOOP.

		DROP_EXCHANGE_UPDATE_INIT				, //!< DROP_EXCHANGE_UPDATE_INIT.

		FADE_IN_INIT							, //!< FADE_IN_INIT.
		FADE_IN_LOOP							, //!< FADE_IN_LOOP.

		MOVIE_LOAD_INIT							, //!< MOVIE_LOAD_INIT.
		MOVIE_LOAD_LOOP							, //!< MOVIE_LOAD_LOOP.

		CONFIRM_CONSUME_MATERIAL_LIMITOVER_OPEN_INIT		, //!< CONFIRM_CONSUME_MATERIAL_LIMITOVER_OPEN_INIT.
		CONFIRM_CONSUME_MATERIAL_LIMITOVER_OPEN_LOOP		, //!< CONFIRM_CONSUME_MATERIAL_LIMITOVER_OPEN_LOOP.
		CONFIRM_CONSUME_MATERIAL_LIMITOVER_CLOSE_INIT		, //!< CONFIRM_CONSUME_MATERIAL_LIMITOVER_CLOSE_INIT.
		CONFIRM_CONSUME_MATERIAL_LIMITOVER_CLOSE_LOOP		, //!< CONFIRM_CONSUME_MATERIAL_LIMITOVER_CLOSE_LOOP.

		CONFIRM_CONSUME_MATERIAL_LEVEL_OPEN_INIT			, //!< CONFIRM_CONSUME_MATERIAL_LEVEL_OPEN_INIT
		CONFIRM_CONSUME_MATERIAL_LEVEL_OPEN_LOOP			,
		CONFIRM_CONSUME_MATERIAL_LEVEL_CLOSE_INIT			,
		CONFIRM_CONSUME_MATERIAL_LEVEL_CLOSE_LOOP			,

		CONFIRM_CONSUME_MATERIAL_RARITY_OPEN_INIT			, //!< CONFIRM_CONSUME_MATERIAL_RARITY_OPEN_INIT
		CONFIRM_CONSUME_MATERIAL_RARITY_OPEN_LOOP			,
		CONFIRM_CONSUME_MATERIAL_RARITY_CLOSE_INIT			,
		CONFIRM_CONSUME_MATERIAL_RARITY_CLOSE_LOOP			,

		MOVIE_OPEN_INIT							, //!< MOVIE_OPEN_INIT.
		MOVIE_OPEN_LOOP							, //!< MOVIE_OPEN_LOOP.
		MOVIE_CLOSE_INIT						, //!< MOVIE_CLOSE_INIT.
		MOVIE_CLOSE_LOOP						, //!< MOVIE_CLOSE_LOOP.

		FADE_OUT_INIT							, //!< FADE_OUT_INIT.
		FADE_OUT_LOOP							, //!< FADE_OUT_LOOP.

		RESULT_LOAD_INIT						, //!< RESULT_LOAD_INIT.
		RESULT_LOAD_LOOP						, //!< RESULT_LOAD_LOOP.
		RESULT_OPEN_INIT						, //!< RESULT_OPEN_INIT.
		RESULT_OPEN_LOOP						, //!< RESULT_OPEN_LOOP.
		RESULT_CLOSE_INIT						, //!< RESULT_CLOSE_INIT.
		RESULT_CLOSE_LOOP						, //!< RESULT_CLOSE_LOOP.

		SELL_DIALOG_OPEN_INIT					, //!< SELL_DIALOG_OPEN_INIT.
		SELL_DIALOG_OPEN_LOOP					, //!< SELL_DIALOG_OPEN_LOOP.
		SELL_DIALOG_CLOSE_INIT					, //!< SELL_DIALOG_CLOSE_INIT.
		SELL_DIALOG_CLOSE_LOOP					, //!< SELL_DIALOG_CLOSE_LOOP.
		RESULT_SELL_OPEN_INIT					, //!< RESULT_SELL_OPEN_INIT.
		RESULT_SELL_OPEN_LOOP					, //!< RESULT_SELL_OPEN_LOOP.
		RESULT_SELL_CLOSE_INIT					, //!< RESULT_SELL_CLOSE_INIT.
		RESULT_SELL_CLOSE_LOOP					, //!< RESULT_SELL_CLOSE_LOOP.

		SELL_END_FADE_IN_INIT					, //!< SELL_END_FADE_IN_INIT.
		SELL_END_FADE_IN_LOOP					, //!< SELL_END_FADE_IN_LOOP.
		SELL_END_LOAD_INIT						, //!< SELL_END_LOAD_INIT.
		SELL_END_LOAD_LOOP						, //!< SELL_END_LOAD_LOOP.
		SELL_END_FADE_OUT_INIT					, //!< SELL_END_FADE_OUT_INIT.
		SELL_END_FADE_OUT_LOOP					, //!< SELL_END_FADE_OUT_LOOP.

		AUTO_SELECT_DIALOG_OPEN_INIT			, //!< AUTO_SELECT_DIALOG_OPEN_INIT.
		AUTO_SELECT_DIALOG_OPEN_LOOP			, //!< AUTO_SELECT_DIALOG_OPEN_LOOP.
		AUTO_SELECT_DIALOG_CLOSE_INIT			, //!< AUTO_SELECT_DIALOG_CLOSE_INIT.
		AUTO_SELECT_DIALOG_CLOSE_LOOP			, //!< AUTO_SELECT_DIALOG_CLOSE_LOOP.

		CLICK_INIT								, //!< CLICK_INIT.
		CLICK_LOOP								, //!< CLICK_LOOP.

		ERROR_DIALOG_LOOP						, //!< ERROR_DIALOG_LOOP.

		CLOSE_INIT								, //!< CLOSE_INIT.
		CLOSE_LOOP								, //!< CLOSE_LOOP.
		CLOSE									,

		MY_PAGE_LOOP							, //!< MY_PAGE_LOOP.

		RETURN_QUEST							, //!< クエストシーン戻り.
		RETURN_REQUEST							, //!< リクエストシーン戻り.

		TUTORIAL_LOAD_INIT						,
		TUTORIAL_LOAD_LOOP						,
		TUTORIAL_INIT							,
		TUTORIAL_LOOP							,
		TUTORIAL_PROGRESS_API_INIT				,
		TUTORIAL_PROGRESS_API_LOOP				,

		//	ちゅーとりある　ヘルプ関係
		TUTORIAL_HELP_IMAGE_INIT				,
		TUTORIAL_HELP_IMAGE_OPEN_INIT			,
		TUTORIAL_HELP_IMAGE_OPEN_LOOP			,
		TUTORIAL_HELP_IMAGE_WAIT_LOOP			,
		TUTORIAL_HELP_IMAGE_END_LOOP			,
	}

	/// <summary>
	/// Both sell dialog buttons lead to the same SELL_DIALOG_CLOSE_INIT mode, so the button that
	/// was pressed is kept in m_DialogResult. NONE (0) is the field's default before any choice is
	/// made.
	/// </summary>
	enum DialogResult
	{
		NONE = 0,
		YES,
		NO,
	}

	/// <summary>
	/// Checks run in a fixed order: the limit-over cap first, then the copper coin cost, and only
	/// if both pass does the confirmation step start. Each failing check opens an error dialog and
	/// returns with m_ClickLock still set.
	/// </summary>
	public void OnLimitOverRunButtonCallback()
	{
		if(m_ClickLock) { return; }	// 操作を受け付けない
		m_ClickLock = true;

		// 限界突破Max else コイン足りない elase 確認ダイアログ
		if(m_SelectAccessoryVO.limit_over == m_SelectAccessoryVO.max_limit_over)
		{
			// エラー
			SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_OK );
			// Only the lambda passed with the confirmation label clears m_ClickLock. The screen
			// ignores input until that dialog button closes the dialog.
			SA.m_CommonDialogCtrl.OpenRq( 
				SCENE_MOVEMODE_LIMIT_OVER_DETAIL_TO_MATERIAL,
				text_mast_Proxy.Get_string("ACCESSORY_LIMIT_OVER_LIMIT"),
				text_mast_Proxy.Get_string("ACCESSORY_LIMIT_OVER_LIMIT_REACHED"),
				false,
				" " ,
				()=>{},
				true, 
				text_mast_Proxy.Get_string("TEXT_CONFIRMATION"),
				()=> 
				{
					SA.m_CommonDialogCtrl.CloseRq();
					SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_CLOSE );
					m_ClickLock = false;	// 操作を受け付ける
				},
				false,
				" " ,
				()=> {},
				false
			);
			return;
		}

		// The cost for one material comes from the accessory's rarity and its current limit_over,
		// multiplied by the number of chosen materials. For example, a cost of 1000 with 3
		// materials needs 3000 coins, so a balance of 2500 leads to the error dialog.
		long needCoin = accessory_rebirth_cost_mast_Proxy.GetCost( m_SelectAccessoryVO.m_accessory_mast_VO.rarity, m_SelectAccessoryVO.limit_over ) * m_LimitOver_Material.Count;
		// The coin balance is cast to long so that both sides compare as long.
		if(needCoin > (long)SVO.user_data.copper_coin)
		{
			// エラー
			SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_OK );
			SA.m_CommonDialogCtrl.OpenRq( 
				SCENE_MOVEMODE_LIMIT_OVER_DETAIL_TO_MATERIAL,
				text_mast_Proxy.Get_string("ACCESSORY_COPPER_NOT_ENOUGH"),
				text_mast_Proxy.Get_string("ACCESSORY_COPPER_NOT_ENOUGH"),
				false,
				" " ,
				() => {},
				true, 
				text_mast_Proxy.Get_string("TEXT_CLOSE"),
				()=> 
				{
					SA.m_CommonDialogCtrl.CloseRq();
					SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_CLOSE );
					m_ClickLock = false;	// 操作を受け付ける
				},
				false,
				" " ,
				()=> {},
				false
			);
			return;
		}

		// OKか Cancelか!!
		SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_OK );
		// No dialog opens here, so m_ClickLock stays set when control passes to the
		// consume-material confirmation mode.
		ModeChange( MODE.CONFIRM_CONSUME_MATERIAL_LIMITOVER_OPEN_INIT );

		return;

	}




	/// <summary>
	/// Unlike the limit-over button, the sale button makes no cost or count check before moving to
	/// the sell dialog mode.
	/// </summary>
	public void OnSellRunButtonCallback()
	{
		if(m_ClickLock) { return; }	// 操作を受け付けない
		m_ClickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_OK );
		ModeChange( MODE.SELL_DIALOG_OPEN_INIT );
	}

	/// <summary>
	/// The sale sound effect plays on Yes, and the common cancel sound plays on No. Both callbacks
	/// record the choice before the shared close mode starts.
	/// </summary>
	public void SellDialog_OnYesButtonCallback()
	{
		if(m_ClickLock) { return; }	// 操作を受け付けない
		m_ClickLock = true;

		SA.m_SoundManagerCtrl.PlaySE( OutGameConst.se_ACCESSORY_SELL, 1f ,1f );

		m_DialogResult = DialogResult.YES;
		ModeChange( MODE.SELL_DIALOG_CLOSE_INIT );
	}

	public void SellDialog_OnNoButtonCallback()
	{
		if(m_ClickLock) { return; }	// 操作を受け付けない
		m_ClickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_CANCEL );

		m_DialogResult = DialogResult.NO;
		ModeChange( MODE.SELL_DIALOG_CLOSE_INIT );
	}

	public void ResultSell_OnCloseButtonCallback()
	{
		if(m_ClickLock) { return; }	// 操作を受け付けない
		m_ClickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_CANCEL );
		ModeChange( MODE.RESULT_SELL_CLOSE_INIT );


		return;
	}

	//-----------------------------------------------------

	private void InitHeaderTopMenuSub()
	{
		// Any type other than Equip, including None, gets the skill title.
		string param = string.Empty;
		if(m_AccessoryType == AccessoryType.Equip)
		{
			param = text_mast_Proxy.Get_string("ACCESSORY_TOP_EQUIP");
		}
		else
		{
			param = text_mast_Proxy.Get_string("ACCESSORY_TOP_SKILL");
		}
		SA.m_HeaderCtrl.SetTitleName(param);
	}

	/// <summary>
	/// Only list modes 3 (sale), 4 (power-up) and 5 (limit-over) have a material list. Any other
	/// m_ListMode falls through the switch and does nothing. Each case renumbers its list first and
	/// then refreshes the matching panels from the pruned list.
	/// </summary>
	private void UpdateAccessoryListSortAll()
	{
		switch(m_ListMode)
		{
			case 4: // PowerUp
				UpdateAccessoryListSort( m_PowerUp_Material );
				UpdatePowerUpMaterial();
				break;

			case 5: // LimitOver
				UpdateAccessoryListSort( m_LimitOver_Material );
				UpdateLimitOverMaterial();
				break;
			case 3:
				UpdateAccessoryListSort( m_SellList );
				UpdateSellMaterial();
				break;
		}
	}

	/// <summary> アクセサリーの保持しているリストを使ってソートを実行する。</summary>
	private void UpdateAccessoryListSort( List<AccessoryData> accessoryList )
	{
		// 一旦セレクト番号をリセット
		for(int i = 0 ; i < accessoryList.Count ; ++i)
		{
			// All numbers are cleared first, so items removed below keep 0 rather than a stale
			// position.
			accessoryList[i].SetSelectNumber( 0 );
		}

		// ソート対象外のデータを削除
		accessoryList.RemoveAll((AccessoryData item)=>{ bool ture = true; return item.IsFilterTarget == ture;});

		// ソート
		for(int i = 0 ; i < accessoryList.Count ; ++i)
		{
			// The list order itself is not changed; items are numbered from 1 in their current
			// order. For example, [A, B, C] with B flagged as IsFilterTarget becomes [A, C],
			// numbered 1 and 2, and B keeps 0.
			accessoryList[i].SetSelectNumber( i+1 );
		}
	}

	private void UpdatePowerUpMaterial()
	{
		// The power-up panel is updated first because its result, isOver, decides whether more
		// items can be selected.
		bool isOver = m_AccessoryPowerUpCtrl.UpdateData(m_PowerUp_Material);
		// Selection is capped at 50 materials. With 49 chosen the list still accepts a pick, and
		// with 50 it is disabled.
		bool isMax = m_PowerUp_Material.Count >= 50;
		m_AccessoryListCtrl.SetEnableSelect( (!isMax) && (!isOver) );
		m_AccessoryPowerUpUnderCtrl.UpdateData( m_PowerUp_Material );
	}

	private void UpdateLimitOverMaterial()
	{
		// Limit-over has no count cap here; only the panel's isOver result disables selection.
		bool isOver = m_AccessoryLimitOverCtrl.UpdateData(m_LimitOver_Material);
		m_AccessoryLimitOverUnderCtrl.UpdateData( m_LimitOver_Material );
		m_AccessoryListCtrl.SetEnableSelect(!isOver);
	}

	private void UpdateSellMaterial()
	{
		// The sale list uses the same 50-item cap as power-up, but has no isOver check.
		bool isMax = m_SellList.Count >= 50;
		m_AccessoryListCtrl.SetEnableSelect( (!isMax) );
		m_AccessorySellUnderCtrl.UpdateData( m_SellList );
	}

	private void InitVoice()
	{
		// A fresh CharaVO replaces the current one. The lines below read chara_id from it after
		// NaviCharaIdConfig is called, so their lookups depend on that call coming first.
		SVO.on_view_chara = new CharaVO();
		OutGameUtility.NaviCharaIdConfig( game_const_mast_Proxy.Get_string("ACCESSORY_NAVI_CHARA_ID") );
		// costume_id is set to the same value as chara_id.
		SVO.on_view_chara.costume_id           = SVO.on_view_chara.chara_id;
		SVO.on_view_chara.m_chara_image_position_mast_VO = chara_image_position_mast_Proxy.Get_chara_image_position_mast_VO_From_chara_id( SVO.on_view_chara.chara_id );
		SVO.on_view_chara.m_chara_touch_rect_mast_VOs               = chara_touch_rect_mast_Proxy.Get_chara_touch_rect_mast_VOs_From_chara_id( SVO.on_view_chara.chara_id );
		SVO.on_view_chara.m_chara_zoom_rect_mast_VOs                = chara_zoom_rect_mast_Proxy.Get_chara_zoom_rect_mast_VOs_From_chara_id( SVO.on_view_chara.chara_id );
		SVO.on_view_chara.m_chara_voice_mast_VOs                    = chara_voice_mast_Proxy.Get_chara_voice_mast_VOs_From_chara_id( SVO.on_view_chara.chara_id );

		List<chara_touch_rect_mast_VO> touchRects = SVO.on_view_chara.m_chara_touch_rect_mast_VOs;
		// Without touch rects, m_TouchVoices is not rebuilt at all.
		if(touchRects == null) { return; }

		int[] touchRectIndexs = new int[ touchRects.Count ];
		for(int i = 0 ; i < touchRects.Count ; ++i)
		{
			// Each rect is stored by its area number, so slot area_no - 1 holds that rect's
			// position in the list. This requires area_no values to run from 1 to Count. For
			// example, rects with area_no 2, 1, 3 give the index array [1, 0, 2].
			touchRectIndexs[ touchRects[i].area_no - 1 ] = i;
		}

		// Entry i holds the trust-level voices for the touch area with area_no i + 1.
		// OnCharacterClickCallback relies on that order when it maps a tap id to id - 1.
		m_TouchVoices = new List<List<chara_voice_mast_VO>>();
		for(int i = 0 ; i < touchRectIndexs.Length ; ++i)
		{
			m_TouchVoices.Add( chara_voice_mast_Proxy.Get_chara_voice_mast_VOs_From_TrustLevel(
				SVO.on_view_chara.voice_key_id, 
				SVO.on_view_chara.trust_level, 
				touchRects[ touchRectIndexs[i] ].voice_id, 
				0 ) );
		}
	}

	/// <summary>
	/// Both timers advance only while no emote animation is playing.
	/// </summary>
	private void UpdateLeaveAnimation()
	{
		// 無反応時の待ち時間
		if (!m_EmoteCtrl.IsPlayingAnimation())
		{
			m_InputWaitElapseTime += Time.deltaTime;
			m_LeftAnimPlayTime += Time.deltaTime;
			// Once the no-voice wait is reached, the sad animation plays and only
			// m_LeftAnimPlayTime resets, so m_InputWaitElapseTime keeps growing. When it passes
			// the with-voice wait, the next expiry takes the voice branch and both timers reset.
			if (m_LeftAnimPlayTime >= OutGameConst.myPageLeaveNoVoiceWaitTime && m_InputWaitElapseTime < OutGameConst.myPageLeaveWithVoiceWaitTime)
			{
				// しょんぼりさせて、すぐにぷるぷるスタンバイ状態に戻す
				m_EmoteCtrl.PlaySadAnimation();
				m_LeftAnimPlayTime = 0f;
				m_IsAnimLeaveNoVoice = true;
				m_TalkTimer = OutGameConst.LeaveAnimPlayTime;
			}
			else if (m_LeftAnimPlayTime >= OutGameConst.myPageLeaveNoVoiceWaitTime && m_InputWaitElapseTime >= OutGameConst.myPageLeaveWithVoiceWaitTime)
			{
				// ボイス付きで放置系
				int voiceIdx = UnityEngine.Random.Range(0, 2);
				// Random.Range with int arguments excludes the upper bound, so only keys 0 and 1
				// of AccessoryLeaveVoiceKeys are ever chosen.
				OpenMessage(OutGameConst.AccessoryLeaveVoiceKeys[voiceIdx]);
				m_EmoteVoiceSynchronicity.Play(SVO.on_view_chara.chara_id, m_EmoteCtrl, OutGameConst.AccessoryLeaveVoiceKeys[voiceIdx], m_EmoteVoiceParameter, true);
				m_TalkTimer = OutGameConst.MessageOpenTime;
				m_IsAnimClickTalk = true;
				m_InputWaitElapseTime = 0f;
				m_LeftAnimPlayTime = 0f;
			}
		}
	}

	/// <summary>
	/// Shows the text of the first voice entry that matches both the current character id and the
	/// given voice key. If nothing matches, the window is positioned but no message opens.
	/// </summary>
	private void OpenMessage( string key )
	{
		string chara_id            = SVO.on_view_chara.chara_id;
		List<chara_voice_mast_VO> chara_voice_mast_VOs = SVO.on_view_chara.m_chara_voice_mast_VOs;
		
		// The window position is set even when no entry matches.
		m_CharacterViewMessageCtrl.SetWindowPosition( Vector3.zero );
		for(int i = 0 ; i < chara_voice_mast_VOs.Count ; ++i)
		{
			if(chara_id != chara_voice_mast_VOs[i].chara_id) { continue; }	// 同じキャラを見る
			if(key != chara_voice_mast_VOs[i].voice_id) { continue; }	// 同じキーを見る
			
			m_CharacterViewMessageCtrl.SetMessageText( chara_voice_mast_VOs[i].message );
			m_CharacterViewMessageCtrl.FallOpenRq();

			break;
		}
	}

	/// <summary>
	/// Unlike the button callbacks, this callback only reads m_ClickLock and never sets it.
	/// </summary>
	public void OnCharacterClickCallback( int id )
	{
		if(m_ClickLock) { return; }

		// 最初にタップしたらアニメは止める
		if( m_IsAnimClickTalk )
		{	
			// While a talk is marked active, a tap only resets the animation and stops all voices.
			// This method does not clear m_IsAnimClickTalk on that path, so later taps keep taking
			// it until another part of the controller clears the flag.
			m_EmoteCtrl.PlayDefaultAnimation();
			SA.m_SoundManagerCtrl.StopAllVoice();
			return;
		}

		// 後方互換性で残す. Bodyは剥き出しのUnityCollider化チェック時代に作られたボイスがあるのでそれだけ参照する.
		if(id <= 0)  { return; }
		if(id == OutGameConst.touchRectId_Body)
		{
			SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_CHARA_TAP_OTHER );
		}
		else
		{
			SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_CHARA_TAP_OTHER );
		}


		// touchRectをクリックするとタッチボイスが再生される.
		chara_voice_mast_VO pickedVoice = null;
		// Tap ids are 1-based area numbers, and m_TouchVoices is 0-based by area, so id 3 reads
		// list entry 2.
		int idx1 = id-1;
		if(idx1 >= m_TouchVoices.Count) { m_BaseDebug.Log("idx1 >= m_TouchVoices.Count"); return; }
		if(m_TouchVoices[idx1].Count <= 0) { m_BaseDebug.Log("m_TouchVoices[idx1].Count <= 0"); return; }
		// This redraws at random until the voice is not one of NaviCharaLeaveVoiceKeys. If every
		// voice in the area is a leave key, it returns without a voice.
		if(!m_TouchVoices[idx1].Exists(v => v != null && Array.IndexOf(OutGameConst.NaviCharaLeaveVoiceKeys, v.voice_id) < 0)) { m_BaseDebug.Log("no touch voice"); return; }
		while(pickedVoice == null || Array.IndexOf(OutGameConst.NaviCharaLeaveVoiceKeys, pickedVoice.voice_id) >= 0)
		{
			int selectedVoiceIdx = UnityEngine.Random.Range(0,  m_TouchVoices[idx1].Count);
			pickedVoice = m_TouchVoices[idx1][ selectedVoiceIdx ];
		}
		if(pickedVoice == null) { return; }

		// When a voice is already playing, the new voice is skipped, but the message text below
		// still changes to the picked entry.
		if((m_EmoteVoiceSynchronicity != null) && !m_EmoteVoiceSynchronicity.m_IsPlaying/*これを外すと触ったパーツを変えた時割り込まれる. トークがある時に再打刻されないように*/)
		{
			m_PlayTalkSEKey = pickedVoice.voice_id;
			m_EmoteVoiceSynchronicity.Play(SVO.on_view_chara.chara_id, m_EmoteCtrl, m_PlayTalkSEKey, m_EmoteVoiceParameter, true);
		}

		// The tap resets both idle timers and the no-voice leave flag, so the leave animation
		// starts counting from zero again.
		m_TalkTimer = 1.5f;
		m_InputWaitElapseTime = 0.0f;
		m_LeftAnimPlayTime = 0.0f;
		m_IsAnimLeaveNoVoice = false;
		m_CharacterViewMessageCtrl.SetMessageText( pickedVoice.message );
		m_CharacterViewMessageCtrl.FallOpenRq();
		m_IsAnimClickTalk = true;
	}

	private void InitTabMode()
	{
		// This maps the accessory type to a tab index: None and Skill give 0, and Equip gives 1.
		int index = 0;
		switch(m_AccessoryType)
		{
			case AccessoryType.None:
			case AccessoryType.Skill:
				index = 0;
				break;
			case AccessoryType.Equip:
				index = 1;
				break;
		}
		m_AccessoryEnvironmentVO.SetTabIndexFromTabMode(index);
	}

	/// <summary>
	/// Resets the selection and enters list mode 1 with the power-up environment. InitTabMode must
	/// run after m_AccessoryEnvironmentVO is reassigned, because it writes the tab index into that
	/// object.
	/// </summary>
	private void InitPowerUpBase()
	{
		m_SelectAccessoryVO			= null;
		m_ListMode					= 1;
		m_AccessoryEnvironmentVO	= SVO.m_AccessoryEnvironmentVO_PowerUp;
		m_OpenMode = 0;
		InitTabMode();
	}

	/// <summary>
	/// Removes the string form of each listed accessory's unique id from
	/// SVO.m_KnownAccessoryUniqueIDs, then saves the collection once. A null or empty list returns
	/// before the save.
	/// </summary>
	void RemoveNewAccessoryUqId( List<AccessoryData> accessoryList )
	{
		if(accessoryList == null) { return; }
		if(accessoryList.Count <= 0) { return; }
		for(int i = 0 ; i < accessoryList.Count ; ++i)
		{
			string uqid = accessoryList[i].AccessoryVo.accessory_uqid.ToString();
			SVO.m_KnownAccessoryUniqueIDs.Remove(uqid);
		}
		AccessoryProxy.SaveKnownAccessoryUniqueIDs( SVO.m_KnownAccessoryUniqueIDs );
	}

	/// <summary>
	/// Modes 1 and 4 share the power-up title, and modes 2 and 5 share the limit-over title, so the
	/// material modes show the same title as their parent list. Any other mode falls back to the
	/// equipment list key whatever the type.
	/// </summary>
	string GetTitleForList()
	{
		string textKey = string.Empty;
		switch(m_ListMode)
		{
			case 0:
				if(m_AccessoryType == AccessoryType.Equip)
				{	// "装備品＞一覧"
					textKey = "ACCESSORY_TOP_SUB_1_1";
				}
				else
				{	// "スキル＞一覧"
					textKey = "ACCESSORY_TOP_SUB_2_1";
				}
				break;

			case 1:
			case 4:
				if(m_AccessoryType == AccessoryType.Equip)
				{	// "装備品＞強化"
					textKey = "ACCESSORY_TOP_SUB_1_2";
				}
				else
				{	// "スキル＞強化"
					textKey = "ACCESSORY_TOP_SUB_2_2";
				}
				break;

			case 2:
			case 5:
				if(m_AccessoryType == AccessoryType.Equip)
				{	// "装備品＞限界突破"
					textKey = "ACCESSORY_TOP_SUB_1_3";
				}
				else
				{	// "スキル＞限界突破"
					textKey = "ACCESSORY_TOP_SUB_2_3";
				}
				break;

			case 3:
				if(m_AccessoryType == AccessoryType.Equip)
				{	// "装備品＞売却"
					textKey = "ACCESSORY_TOP_SUB_1_4";
				}
				else
				{	// "スキル＞売却"
					textKey = "ACCESSORY_TOP_SUB_2_4";
				}
				break;

			default:
				textKey = "ACCESSORY_TOP_SUB_1_1";
				break;
		}

		return text_mast_Proxy.Get_string(textKey);
	}

	/// <summary>
	/// If a voice is still playing, this method does nothing. It neither interrupts the voice nor
	/// resets the timers.
	/// </summary>
	void PlayVoiceWithTopView()
	{
		// ボイスが充分再生されていなかったら、キャンセルする
		if( m_EmoteVoiceSynchronicity.m_IsPlaying ) { return; }

		// The integer Range covers the whole AccessoryTopViewVoiceList, since the upper bound is
		// exclusive.
		int voiceIdx = UnityEngine.Random.Range(0, OutGameConst.AccessoryTopViewVoiceList.Length);
		m_EmoteVoiceSynchronicity.Play(SVO.on_view_chara.chara_id, m_EmoteCtrl, OutGameConst.AccessoryTopViewVoiceList[voiceIdx], m_EmoteVoiceParameter, true);
		OpenMessage(OutGameConst.AccessoryTopViewVoiceList[voiceIdx]);
		m_IsAnimClickTalk = true;
		m_InputWaitElapseTime = 0f;
		m_LeftAnimPlayTime = 0f;
	}

	/// <summary>
	/// Unlike PlayVoiceWithTopView, this stops any playing voice first, so the new voice always
	/// starts.
	/// </summary>
	void PlayNaviVoice(string voice_id)
	{
		if(m_EmoteVoiceSynchronicity.m_IsPlaying)
		{
			m_EmoteVoiceSynchronicity.Stop(m_EmoteCtrl);
		}

		m_EmoteVoiceSynchronicity.Play(SVO.on_view_chara.chara_id, m_EmoteCtrl, voice_id, m_EmoteVoiceParameter, true);
	}

	/// <summary>
	/// Picks the log event from m_ListMode 0 to 3 and from whether the detail item is a skill.
	/// Modes 4 and 5, and any other value, log nothing. Each event carries the item's id and name.
	/// </summary>
	void SetDetailLogInfo()
	{
		if(m_ListMode == 0)
		{
			if(m_DetailAccessoryData.AccessoryVo.IsSkill())
			{
				SA.m_HadoopLogManager.Add("ACCESSORY_SKILL_LIST_SELECT_ITEM", "item_id", m_DetailAccessoryData.AccessoryVo.accessory_id, "item_name", m_DetailAccessoryData.AccessoryVo.accessory_name);
			}
			else
			{
				SA.m_HadoopLogManager.Add("ACCESSORY_EQUIP_LIST_SELECT_ITEM", "item_id", m_DetailAccessoryData.AccessoryVo.accessory_id, "item_name", m_DetailAccessoryData.AccessoryVo.accessory_name);
			}
		}
		else if(m_ListMode == 1)
		{
			if(m_DetailAccessoryData.AccessoryVo.IsSkill())
			{
				SA.m_HadoopLogManager.Add("ACCESSORY_SKILL_POWER_UP_LIST_SELECT_INFO", "item_id", m_DetailAccessoryData.AccessoryVo.accessory_id, "item_name", m_DetailAccessoryData.AccessoryVo.accessory_name);
			}
			else
			{
				SA.m_HadoopLogManager.Add("ACCESSORY_EQUIP_POWER_UP_LIST_SELECT_INFO", "item_id", m_DetailAccessoryData.AccessoryVo.accessory_id, "item_name", m_DetailAccessoryData.AccessoryVo.accessory_name);
			}
		}
		else if(m_ListMode == 2)
		{
			if(m_DetailAccessoryData.AccessoryVo.IsSkill())
			{
				SA.m_HadoopLogManager.Add("ACCESSORY_SKILL_LIMIT_OVER_LIST_SELECT_INFO", "item_id", m_DetailAccessoryData.AccessoryVo.accessory_id, "item_name", m_DetailAccessoryData.AccessoryVo.accessory_name);
			}
			else
			{
				SA.m_HadoopLogManager.Add("ACCESSORY_EQUIP_LIMIT_OVER_LIST_SELECT_INFO", "item_id", m_DetailAccessoryData.AccessoryVo.accessory_id, "item_name", m_DetailAccessoryData.AccessoryVo.accessory_name);
			}
		}
		else if(m_ListMode == 3)
		{
			if(m_DetailAccessoryData.AccessoryVo.IsSkill())
			{
				SA.m_HadoopLogManager.Add("ACCESSORY_SKILL_SALE_LIST_SELECT_INFO", "item_id", m_DetailAccessoryData.AccessoryVo.accessory_id, "item_name", m_DetailAccessoryData.AccessoryVo.accessory_name);
			}
			else
			{
				SA.m_HadoopLogManager.Add("ACCESSORY_EQUIP_SALE_LIST_SELECT_INFO", "item_id", m_DetailAccessoryData.AccessoryVo.accessory_id, "item_name", m_DetailAccessoryData.AccessoryVo.accessory_name);
			}
		}
	}

	void HelpButtonOpenRq()
	{
		// Shows or hides the help button by toggling its GameObject's active state.
		m_HelpButtonCtrl.gameObject.SetActive(true);
	}

	void HelpButtonCloseRq()
	{
		m_HelpButtonCtrl.gameObject.SetActive(false);
	}

	/// <summary>
	/// Sets m_ClickLock before changing mode so that further taps are ignored while the help image
	/// starts.
	/// </summary>
	private void HelpButtonCallbackProcess()
	{
		if(m_ClickLock) { return; }	// 操作を受け付けない
		m_ClickLock = true;

		ModeChange( MODE.TUTORIAL_HELP_IMAGE_INIT );
	}

	//! TutorialManagerを１つ生成
	private void CreateTutorialManager()
	{
		// The prefab loads through a callback and is placed under the dialog layer's
		// RectTransform. Creation is skipped whenever SA.m_TutorialManager is already set.
		if(SA.m_TutorialManager == null)
		{
			ResourceUtil.LoadUIPrefab( "Tutorial/TutorialManager",  ( GameObject prefab )=>
			{
				PrefabHolder.InstantiatePrefabTo<TutorialManager>( prefab, m_AccessoryPageLayerCtrl.m_DialogRectTransform );
			});
		}
	}

}
