/*
 * Wraps the accessory server calls (list, power-up check, power-up, limit-over check, limit-over,
 * sale and protect) and stores list sort settings and accessory id lists in PlayerPrefs. Each
 * server operation has its own static BaseProxy. Its method builds a request dictionary and calls
 * the proxy. On success it runs a Deserialize step that writes into shared SVO state and, for the
 * mutating calls, an AfterNormalize step that drops consumed accessories from SVO.accessory_list
 * and copies the changed accessory into character slots. Both the success and error paths set the
 * proxy's m_callback_task_finish before the optional callbacks run. PowerUp reads the check result
 * that PowerUpCheck stores on the accessory, so the check has to complete first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

/// <summary>
/// Every member is static, so the proxies, their finish flags and the SVO state they write are
/// shared by all callers.
/// </summary>
public class AccessoryProxy
{
	///////////////////////////////////////////////////////////////
	// DEBUG

	private static BaseDebug						m_BaseDebug						= new BaseDebug();
	/// <summary>
	/// List parses this constant in place of the server response when SVO.IsDummyProxy is true; its
	/// keys match what ListDeserialize and ListDeserialize_accessory read.
	/// </summary>
	private const string							List_DummyResponse				= "{\"sort_order\":1,\"accessory\":[{\"accessory_uqid\":654321,\"accessory_id\":\"r00001\",\"is_protect\":true,\"is_busy\":true,\"get_time\":\"1412660094000\",\"level\":5,\"max_level\":20,\"limit_over\":2,\"max_limit_over\":3,\"exp\":45,\"exp_table\":[42,50],\"material_exp\":100,\"sale_price\":40,\"evolution_accessory_id\":\"z20002\"},{\"accessory_uqid\":654322,\"accessory_id\":\"r00002\",\"is_protect\":true,\"is_busy\":true,\"get_time\":\"1412660094000\",\"level\":5,\"max_level\":20,\"limit_over\":1,\"max_limit_over\":2,\"exp\":45,\"exp_table\":[42,50],\"material_exp\":100,\"sale_price\":40,\"evolution_accessory_id\":\"z20002\"}]}";
	/// <summary>
	/// PowerUpCheck parses this in place of the response when SVO.IsDummyProxy is true; it carries
	/// the per-material coin cost and the exp table that PowerUpCheckDeserialize reads.
	/// </summary>
	private const string							PowerUpCheck_DummyResponse = "{\"consume_copper_coin_par_material\": 100,\"exp_table\": [0, 15, 50, 106, 184]}";
	private const string							PowerUp_DummyResponse			= "\"success_degree\":\"success\",\"copper_coin_before\":1000,\"copper_coin_after\":900,\"accessory\":{\"accessory_uqid\":12345678,\"accessory_id\":\"z10002\",\"level_before\":5,\"level_after\":6,\"exp_before\":45,\"exp_after\":80,\"max_level\":20,\"exp_table\":[42,50,90]}";
	/// <summary>
	/// LimitOverCheck parses this in place of the response when SVO.IsDummyProxy is true.
	/// </summary>
	private const string							LimitOverCheck_DummyResponse = "{\"limit_over\": 0,\"max_limit_over\": 3}";
	private const string							LimitOver_DummyResponse			= "\"success_degree\":\"success\",\"copper_coin_before\":1000,\"copper_coin_after\":900,\"accessory\":{\"accessory_uqid\":12345678,\"accessory_id\":\"z10002\",\"level_before\":5,\"level_after\":6,\"exp_before\":45,\"exp_after\":80,\"max_level\":20,\"exp_table\":[42,50,90]}";
	/// <summary>
	/// Sale parses this in place of the response when SVO.IsDummyProxy is true; SaleDeserialize
	/// reads the coin fields from it.
	/// </summary>
	private const string							Sale_DummyResponse				= "\"success_degree\":\"success\",\"copper_coin_before\":900,\"copper_coin_after\":1000";
	private const string							Protect_DummyResponse			= "{\"consume_copper_coin_par_material\": 100,\"exp_table\": [0, 15, 50, 106, 184]}";

	// ローカルファイルソートモード
	/// <summary>ローカルファイルのソート方法「種類分け」.</summary>
	private const int								SORT_TYPE						= 0;

	/// <summary>ローカルファイルのソート方法「順番」.</summary>
	private const int								SORT_ORDER						= 1;

	/// <summary>ローカルファイルのフィルター種別の数.</summary>
	private const int								FILTER_KIND						= 2;

	/////////////////////////////////////////////////////
	// Item一覧
	/////////////////////////////////////////////////////

	public static BaseProxy							m_List = new BaseProxy();
	/// <summary>
	/// Fetches the whole accessory inventory once per session and rebuilds SVO.accessory_list from
	/// it.
	/// </summary>
	public static void List( Action callback=null, Action error_callbak=null )
	{
		// After one successful fetch this flag stays true, so later calls only mark the proxy
		// finished and return. Neither callback runs on this path, so callers must poll
		// m_callback_task_finish.
		if( SVO.m_CallAccessoryProxyList == true )
		{
			m_BaseDebug.Log( "Accessory List API is Called" );
			m_List.m_callback_task_finish = true;
			return;
		}

		// The list request sends no parameters.
		Dictionary<string,object> data = new Dictionary<string,object>(); // GLOBAL
		m_List.Call( "AccessoryList", data,
			(Dictionary<string,object> response)=>{
				// API CALL
				if( SVO.IsDummyProxy == true ) response = Json.Deserialize( List_DummyResponse ) as Dictionary<string,object>;
				// The list is rebuilt before the finish flag and the callback, so anything
				// reacting to completion sees the new contents.
				ListDeserialize( response );
				m_List.m_callback_task_finish = true;
				// This is set only on success, so a failed fetch leaves the guard open and the
				// next List call reaches the server again.
				SVO.m_CallAccessoryProxyList = true;

				if( callback != null ) callback.Invoke();
			},
			(Dictionary<string,object> response)=>{
				// The finish flag is raised on failure too, so code waiting on it does not hang;
				// success is told apart only by which callback runs.
				m_List.m_callback_task_finish = true;
				
				if( error_callbak != null ) error_callbak.Invoke();
			}
			);
	}

	/// <summary>
	/// Replaces the cached accessory list with the server's copy and stores the server-chosen
	/// sort_order alongside it.
	/// </summary>
	public static void ListDeserialize( Dictionary<string,object> a_response )
	{
		SVO.accessory_list.sort_order = DictionaryUtil.GetInt( a_response, "sort_order" );
		
		// Each element of the "accessory" array is one accessory's field dictionary, handed to
		// ListDeserialize_accessory.
		List<Dictionary<string,object>> l_accessory = DictionaryUtil.GetListDictionary( a_response, "accessory" );
		// Clearing first means each call is a full replacement: every entry is a new AccessoryVO,
		// and objects from earlier lists are no longer in SVO.accessory_list.
		SVO.accessory_list.accessory.Clear();
		// Server order is kept; index s of the response becomes index s of the list.
		for( int s=0; s<l_accessory.Count; s++ ) SVO.accessory_list.accessory.Add( ListDeserialize_accessory(l_accessory[s]) );
	}

	/// <summary>
	/// Maps one accessory dictionary onto a new AccessoryVO field by field and returns it. The
	/// number types differ per field (long uqid and exp, ulong material_exp, uint limit_over, int
	/// for the rest), matching the declared types on AccessoryVO. get_time goes through
	/// GetDateTimeAddMilliseconds because the server sends it as a millisecond count string.
	/// </summary>
	public static AccessoryVO ListDeserialize_accessory( Dictionary<string,object> l_accessory )
	{
		AccessoryVO m_AccessoryVO = new AccessoryVO(); // RESULT
		
		// accessory_uqid
		m_AccessoryVO.accessory_uqid = DictionaryUtil.GetLong( l_accessory, "accessory_uqid" );
		
		// accessory_id
		m_AccessoryVO.accessory_id = DictionaryUtil.GetString( l_accessory, "accessory_id" );
		
		// is_protect
		m_AccessoryVO.is_protect = DictionaryUtil.GetBool( l_accessory, "is_protect" );
		
		// is_busy
		m_AccessoryVO.is_busy = DictionaryUtil.GetBool( l_accessory, "is_busy" );
		
		// get_time
		m_AccessoryVO.get_time = DictionaryUtil.GetDateTimeAddMilliseconds( l_accessory, "get_time" );

		// level
		m_AccessoryVO.level = DictionaryUtil.GetInt( l_accessory, "level" );

		// max_level
		m_AccessoryVO.max_level = DictionaryUtil.GetInt( l_accessory, "max_level" );

		// exp
		m_AccessoryVO.exp = DictionaryUtil.GetLong( l_accessory, "exp" );

		// exp_table
		m_AccessoryVO.exp_table = DictionaryUtil.GetListLong( l_accessory, "exp_table" );

		// material_exp
		m_AccessoryVO.material_exp = DictionaryUtil.GetULong( l_accessory, "material_exp" );

		// sale_price
		m_AccessoryVO.sale_price = DictionaryUtil.GetInt( l_accessory, "sale_price" );

		// limit_over
		m_AccessoryVO.limit_over = DictionaryUtil.GetUInt( l_accessory, "limit_over" );
		
		// max_limit_over
		m_AccessoryVO.max_limit_over = DictionaryUtil.GetInt( l_accessory, "max_limit_over" );
		
		// equip_chara_group_id
		m_AccessoryVO.equip_chara_group_id = DictionaryUtil.GetString( l_accessory, "equip_chara_group_id" );
		
		// evolution_accessory_id
		m_AccessoryVO.evolution_accessory_id = DictionaryUtil.GetString( l_accessory, "evolution_accessory_id" );
		
		// ADD
		m_AccessoryVO.GetClientMaster();
		// GetClientMaster runs just before this return, after every server field including
		// accessory_id is filled in.
		return m_AccessoryVO;
	}



	/////////////////////////////////////////////////////
	// 強化可能チェック
	/////////////////////////////////////////////////////
	//
	public static BaseProxy							m_PowerUpCheck = new BaseProxy();

	/// <summary>
	/// Asks the server for the power-up parameters of one base accessory and attaches them to that
	/// accessory; PowerUp depends on this result.
	/// </summary>
	public static void PowerUpCheck( AccessoryVO a_AccessoryVO, Action callback=null, Action error_callbak=null )
	{
		// GLOBAL
		Dictionary<string,object> data = new Dictionary<string,object>(); // GLOBAL
		// Only the base accessory's unique id is sent; materials are not known yet at this stage.
		data.Add ( "base_accessory_uqid",	a_AccessoryVO.accessory_uqid );
		
		m_PowerUpCheck.Call("AccessoryPowerUpCheck", data,
		                     (Dictionary<string,object> response)=>{
			// API CALL
			if( SVO.IsDummyProxy == true ) response = Json.Deserialize( PowerUpCheck_DummyResponse ) as Dictionary<string,object>;
			// The parsed check result is written onto a_AccessoryVO itself, not into SVO, so it
			// lives as long as that accessory object.
			PowerUpCheckDeserialize( a_AccessoryVO, response );
			m_PowerUpCheck.m_callback_task_finish = true;

			if( callback != null ) callback.Invoke();
			},
		                     (Dictionary<string,object> response)=>{
			m_PowerUpCheck.m_callback_task_finish = true;
			
			if( error_callbak != null ) error_callbak.Invoke();
		}
		);
	}

	public static void PowerUpCheckDeserialize( AccessoryVO a_AccessoryVO, Dictionary<string,object> a_response )
	{
		// A fresh VO is built each time, so a repeated check replaces the earlier result instead
		// of merging into it.
		AccessoryPowerUpCheckVO m_AccessoryPowerUpCheckVO = new AccessoryPowerUpCheckVO(); // RESULT
		
		// consume_copper_coin_par_material
		m_AccessoryPowerUpCheckVO.consume_copper_coin_par_material = DictionaryUtil.GetLong( a_response, "consume_copper_coin_par_material" );

		// exp_element_bonus_rate
		m_AccessoryPowerUpCheckVO.exp_element_bonus_rate = DictionaryUtil.GetFloat( a_response, "exp_element_bonus_rate" );
		
		// exp_table
		m_AccessoryPowerUpCheckVO.exp_table = DictionaryUtil.GetListLong( a_response, "exp_table" );

		// PowerUp later reads consume_copper_coin_par_material and exp_element_bonus_rate from
		// this field.
		a_AccessoryVO.m_AccessoryPowerUpCheckVO = m_AccessoryPowerUpCheckVO;
	}


	/////////////////////////////////////////////////////
	// 強化
	/////////////////////////////////////////////////////
	//
	/// <summary>The m power up.</summary>
	public static BaseProxy							m_PowerUp = new BaseProxy();
	
	/// <summary>Power up.</summary>
	/// <param name="a_AccessoryVO">A_ accessory vo.</param>
	/// <param name="callback">Callback.</param>
	/// <param name="error_callbak">Error callbak.</param>
	public static void PowerUp( AccessoryVO a_AccessoryVO, List<AccessoryData> a_PowerUp_Material, Action callback=null, Action error_callbak=null )
	{
		// GLOBAL
		Dictionary<string,object> data = new Dictionary<string,object>(); // GLOBAL
		// Builds the power-up request. Besides the material ids, the client computes and sends the
		// coin cost and the experience gain it expects.
		data.Add ( "base_accessory_uqid",	a_AccessoryVO.accessory_uqid );
		// These are the ids the server consumes; the two string lists below only feed the
		// analytics log written on success.
		List<Int64> material_accessory_uqid = new List<Int64>();
		List<string>								material_item_ids		= new List<string>();	/// 素材になったアクセサリ一覧
		List<string>								material_item_names		= new List<string>();	/// 素材になったアクセサリ一覧
		// Kept as float while summing, then cast to long when added to the request, so any
		// fraction is dropped once at the end.
		float gain_exp = 0;
		for( int s=0; s<a_PowerUp_Material.Count; s++ )
		{
			// Materials are read through AccessoryData.AccessoryVo, the same objects
			// PowerUpAfterNormalize later removes from SVO.accessory_list.
			material_accessory_uqid.Add( a_PowerUp_Material[s].AccessoryVo.accessory_uqid );
			material_item_ids.Add  ( a_PowerUp_Material[s].AccessoryVo.accessory_id ); // LOGGING
			material_item_names.Add( a_PowerUp_Material[s].AccessoryVo.accessory_name ); // LOGGING
			
			//素材からの経験値算出
			long gain_work = (Int64)a_PowerUp_Material[s].AccessoryVo.material_exp;
			// The bonus applies only when the base accessory has an element (element_type not 0)
			// and the material has the same element; a base with element 0 never gets a bonus even
			// from element-0 materials.
			if( a_AccessoryVO.m_accessory_mast_VO.element_type != 0 &&
				// 属性強化素材の時
				a_AccessoryVO.m_accessory_mast_VO.element_type == a_PowerUp_Material[s].AccessoryVo.m_accessory_mast_VO.element_type )
			{
				//強化対象アクセサリが属性持ちで素材アクセサリの属性が同じなら素材アクセサリの強化ボーナスを得る
				//属性強化ボーナスは切り上げ
				gain_work = (long)Math.Ceiling ( gain_work * a_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_element_bonus_rate ) ;
			}
			// Example: materials worth 100 and 101 exp, both same-element with a rate of 1.25,
			// give ceil(125.0)=125 and ceil(126.25)=127, so gain_exp is 252; a non-matching 100
			// adds a plain 100.
			gain_exp += gain_work;
		}
		
		data.Add ( "material_accessory_uqid",	material_accessory_uqid );

		// The cost is flat per material, independent of the material's own exp. Example: 100 coins
		// per material with 3 materials sends 300.
		long consume_copper_coin = a_AccessoryVO.m_AccessoryPowerUpCheckVO.consume_copper_coin_par_material * a_PowerUp_Material.Count;
		
		data.Add ( "consume_copper_coin",	consume_copper_coin );
		// The (long) cast truncates toward zero; each term is already whole, so the sum normally
		// has no fraction to lose.
		data.Add ( "gain_exp",				(long)gain_exp );
	
		m_PowerUp.Call("AccessoryPowerup", data,
		                    (Dictionary<string,object> response)=>{
			// API CALL
			if( SVO.IsDummyProxy == true ) response = Json.Deserialize( PowerUp_DummyResponse ) as Dictionary<string,object>;
			// Skill and equip accessories are logged under different event names with the same
			// fields; logging happens only after the server has accepted the request.
			if( a_AccessoryVO.IsSkill() == true )
			{
				SA.m_HadoopLogManager.Add(
					"ACCESSORY_SKILL_POWER_UP_LIST_PLAY",
					"item_id", a_AccessoryVO.accessory_id,
					"item_name", a_AccessoryVO.accessory_name,
					"material_item_ids", material_item_ids,
					"material_item_names", material_item_names
				);
			}
			else
			{
				SA.m_HadoopLogManager.Add(
					"ACCESSORY_EQUIP_POWER_UP_LIST_PLAY",
					"item_id", a_AccessoryVO.accessory_id,
					"item_name", a_AccessoryVO.accessory_name,
					"material_item_ids", material_item_ids,
					"material_item_names", material_item_names
				);
			}
			// Deserialize must precede normalize, because PowerUpAfterNormalize reads the values
			// just stored in SVO.m_AccessoryPowerUpResponseVO.
			PowerUpDeserialize( response );
			// The materials are removed locally instead of refetching the list, keeping
			// SVO.accessory_list in step with the server without another call.
			PowerUpAfterNormalize( a_AccessoryVO, a_PowerUp_Material );
			m_PowerUp.m_callback_task_finish = true;
			
			if( callback != null ) callback.Invoke();
		},
		                    (Dictionary<string,object> response)=>{
			m_PowerUp.m_callback_task_finish = true;
			
			if( error_callbak != null ) error_callbak.Invoke();
		}
		);
	}
	
	/// <summary>
	/// Stores the power-up result in the shared SVO.m_AccessoryPowerUpResponseVO, so a later
	/// power-up overwrites it.
	/// </summary>
	public static void PowerUpDeserialize( Dictionary<string,object> a_response )
	{
		// success_degree
		SVO.m_AccessoryPowerUpResponseVO.success_degree = DictionaryUtil.GetString( a_response, "success_degree" );
		
		// copper_coin_before
		SVO.m_AccessoryPowerUpResponseVO.copper_coin_before = DictionaryUtil.GetInt( a_response, "copper_coin_before" );
		
		// copper_coin_after
		SVO.m_AccessoryPowerUpResponseVO.copper_coin_after = DictionaryUtil.GetInt( a_response, "copper_coin_after" );
		// The player's coin balance is taken from the server's after value, not computed locally
		// from the cost sent in the request.
		SVO.user_data.copper_coin = SVO.m_AccessoryPowerUpResponseVO.copper_coin_after;

		// accessory
		Dictionary<string,object> accessory = DictionaryUtil.GetDictionary( a_response, "accessory" );
		
		// accessory_uqid
		SVO.m_AccessoryPowerUpResponseVO.accessory_uqid = DictionaryUtil.GetLong( accessory, "accessory_uqid" );
		
		// accessory_id
		SVO.m_AccessoryPowerUpResponseVO.accessory_id = DictionaryUtil.GetString( accessory, "accessory_id" );
		
		// level_before
		SVO.m_AccessoryPowerUpResponseVO.level_before = DictionaryUtil.GetInt( accessory, "level_before" );
		
		// level_after
		SVO.m_AccessoryPowerUpResponseVO.level_after = DictionaryUtil.GetInt( accessory, "level_after" );
		
		// exp_before
		SVO.m_AccessoryPowerUpResponseVO.exp_before = DictionaryUtil.GetLong( accessory, "exp_before" );
		
		// exp_after
		SVO.m_AccessoryPowerUpResponseVO.exp_after = DictionaryUtil.GetLong( accessory, "exp_after" );
		
		// max_level
		SVO.m_AccessoryPowerUpResponseVO.max_level = DictionaryUtil.GetInt( accessory, "max_level" );
		
		// exp_table
		SVO.m_AccessoryPowerUpResponseVO.exp_table = DictionaryUtil.GetListLong( accessory, "exp_table" );
	}
	
	/// <summary>
	/// Applies a finished power-up to local state in three steps: it drops the consumed materials,
	/// copies the new values onto the base accessory, and updates any character slot showing that
	/// accessory.
	/// </summary>
	public static void PowerUpAfterNormalize( AccessoryVO a_AccessoryVO, List<AccessoryData> a_PowerUp_Material )
	{
		for( int s=0; s<a_PowerUp_Material.Count; s++ )
		{
			// List.Remove deletes only the first entry equal to the material VO and does nothing
			// if none is found, so an item already missing is skipped without error.
			SVO.accessory_list.accessory.Remove( a_PowerUp_Material[s].AccessoryVo );
		}
		
		// The uqid and id are overwritten from the response, so if the server returns a different
		// accessory_id the base object takes it on.
		a_AccessoryVO.accessory_uqid = SVO.m_AccessoryPowerUpResponseVO.accessory_uqid;
		a_AccessoryVO.accessory_id = SVO.m_AccessoryPowerUpResponseVO.accessory_id;
		a_AccessoryVO.level = SVO.m_AccessoryPowerUpResponseVO.level_after;
		a_AccessoryVO.exp = SVO.m_AccessoryPowerUpResponseVO.exp_after;
		a_AccessoryVO.max_level = SVO.m_AccessoryPowerUpResponseVO.max_level;
		
		// The exp table is refilled in place rather than replaced, so every holder of this list
		// reference sees the new values.
		a_AccessoryVO.exp_table.Clear();
		for( int s=0; s<SVO.m_AccessoryPowerUpResponseVO.exp_table.Count; s++ ) a_AccessoryVO.exp_table.Add( SVO.m_AccessoryPowerUpResponseVO.exp_table[s]);

		// Only characters whose chara_group_id equals the accessory's equip_chara_group_id are
		// searched, and within them only slots holding this uqid.
		for( int charaListCount = 0; charaListCount < SVO.chara_list.chara.Count; charaListCount++ )
		{
			if( SVO.chara_list.chara[charaListCount].chara_group_id == a_AccessoryVO.equip_chara_group_id )
			{
				for( int slotCount = 0; slotCount < SVO.chara_list.chara[charaListCount].slot.Count; slotCount++ )
				{
					// The comparison uses the uqid just copied from the response, so it must run
					// after the assignments above.
					if( SVO.chara_list.chara[charaListCount].slot[slotCount].accessory_uqid == a_AccessoryVO.accessory_uqid )
					{
						SVO.chara_list.chara[charaListCount].slot[slotCount].level = a_AccessoryVO.level;
						// limit_over is uint on the VO but int on the slot, hence the cast.
						SVO.chara_list.chara[charaListCount].slot[slotCount].limit_over = (int)a_AccessoryVO.limit_over;
						SVO.chara_list.chara[charaListCount].slot[slotCount].accessory_vo = a_AccessoryVO;
					}
				}
			}
		}
	}

	/////////////////////////////////////////////////////
	// 限界突破可能チェック
	/////////////////////////////////////////////////////
	//
	public static BaseProxy							m_LimitOverCheck = new BaseProxy();
	
	/// <summary>
	/// Asks the server for the accessory's current and maximum limit-over counts and stores them on
	/// the accessory as a new VO each call.
	/// </summary>
	public static void LimitOverCheck( AccessoryVO a_AccessoryVO, Action callback=null, Action error_callbak=null )
	{
		// GLOBAL
		Dictionary<string,object> data = new Dictionary<string,object>(); // GLOBAL
		data.Add ( "base_accessory_uqid",	a_AccessoryVO.accessory_uqid );

		m_LimitOverCheck.Call("AccessoryLimitOverCheck", data,
		                    (Dictionary<string,object> response)=>{
			// API CALL
			if( SVO.IsDummyProxy == true ) response = Json.Deserialize( LimitOverCheck_DummyResponse ) as Dictionary<string,object>;
			// The result goes onto a_AccessoryVO.m_AccessoryLimitOverCheckVO, not into SVO.
			LimitOverCheckDeserialize( a_AccessoryVO, response );
			m_LimitOverCheck.m_callback_task_finish = true;

			if( callback != null ) callback.Invoke();
			},
		                    (Dictionary<string,object> response)=>{
			m_LimitOverCheck.m_callback_task_finish = true;
			
			if( error_callbak != null ) error_callbak.Invoke();
		}
			);
	}
	
	public static void LimitOverCheckDeserialize( AccessoryVO a_AccessoryVO, Dictionary<string,object> a_response )
	{
		// Only limit_over and max_limit_over are read; any other keys in the response are ignored.
		AccessoryLimitOverCheckVO m_AccessoryLimitOverCheckVO = new AccessoryLimitOverCheckVO(); // RESULT
		
		// limit_over
		m_AccessoryLimitOverCheckVO.limit_over = DictionaryUtil.GetInt( a_response, "limit_over" );
		
		// max_limit_over
		m_AccessoryLimitOverCheckVO.max_limit_over = DictionaryUtil.GetInt( a_response, "max_limit_over" );

		// A repeated check replaces the earlier result on this accessory.
		a_AccessoryVO.m_AccessoryLimitOverCheckVO = m_AccessoryLimitOverCheckVO;
	}

	
	/////////////////////////////////////////////////////
	// 限界突破
	/////////////////////////////////////////////////////
	//
	/// <summary>The m limit over.</summary>
	public static BaseProxy							m_LimitOver = new BaseProxy();
	
	/// <summary>Limits the over.</summary>
	/// <param name="callback">Callback.</param>
	/// <param name="error_callbak">Error callbak.</param>
	public static void LimitOver( AccessoryVO a_AccessoryVO, List<AccessoryData> a_LimitOver_Material, Action callback=null, Action error_callbak=null )
	{
		// GLOBAL
		Dictionary<string,object> data = new Dictionary<string,object>(); 
		data.Add ( "base_accessory_uqid",	a_AccessoryVO.accessory_uqid );
		List<Int64> material_accessory_uqid = new List<Int64>();
		List<string>    material_item_ids         = new List<string>(); /// 素材になったアクセサリ一覧（ログ用）
		List<string>    material_item_names       = new List<string>(); /// 素材になったアクセサリ一覧（ログ用）
		// Unlike PowerUp, no cost or gain is computed here; only the material uqids go to the
		// server, with id and name lists kept for the success log.
		for( int lincentCnt = 0; lincentCnt < a_LimitOver_Material.Count; lincentCnt++ )
		{
			material_accessory_uqid.Add( a_LimitOver_Material[lincentCnt].AccessoryVo.accessory_uqid );
			material_item_ids.Add  ( a_LimitOver_Material[lincentCnt].AccessoryVo.accessory_id ); // LOGGING
			material_item_names.Add( a_LimitOver_Material[lincentCnt].AccessoryVo.accessory_name ); // LOGGING
		}
		// The key name and the List<Int64> type match the power-up request.
		data.Add ( "material_accessory_uqid", material_accessory_uqid );
		
		m_LimitOver.Call("AccessoryLimitOver", data,
		                 (Dictionary<string,object> response)=>{
			// API CALL
			if( SVO.IsDummyProxy == true ) response = Json.Deserialize( LimitOver_DummyResponse ) as Dictionary<string,object>;
			if( a_AccessoryVO.IsSkill() == true )
			{
				SA.m_HadoopLogManager.Add(
					"ACCESSORY_SKILL_LIMIT_OVER_LIST_SELECT_PLAY",
					"item_id", a_AccessoryVO.accessory_id,
					"item_name", a_AccessoryVO.accessory_name,
					"material_item_ids", material_item_ids,
					"material_item_names", material_item_names
				);
			}
			else
			{
				SA.m_HadoopLogManager.Add(
					"ACCESSORY_EQUIP_LIMIT_OVER_LIST_SELECT_PLAY",
					"item_id", a_AccessoryVO.accessory_id,
					"item_name", a_AccessoryVO.accessory_name,
					"material_item_ids", material_item_ids,
					"material_item_names", material_item_names
				);
			}
			// Same order as PowerUp: the response is stored in SVO first, then read by
			// LimitOverAfterNormalize.
			LimitOverDeserialize( response );
			// Removes the materials from the cached list and pushes the new limit-over state into
			// character slots.
			LimitOverAfterNormalize( a_AccessoryVO, a_LimitOver_Material );
			m_LimitOver.m_callback_task_finish = true;
			
			if( callback != null ) callback.Invoke();
		},
		                 (Dictionary<string,object> response)=>{
			m_LimitOver.m_callback_task_finish = true;
			
			if( error_callbak != null ) error_callbak.Invoke();
		}
		);
	}
	
	/// <summary>
	/// Fills the shared SVO.m_AccessoryLimitOverResponseVO. Here the exp_table is read with
	/// GetListInt, while power-up reads it as long.
	/// </summary>
	public static void LimitOverDeserialize( Dictionary<string,object> a_response )
	{
		// copper_coin_before
		SVO.m_AccessoryLimitOverResponseVO.copper_coin_before = DictionaryUtil.GetInt( a_response, "copper_coin_before" );
		
		// copper_coin_after
		SVO.m_AccessoryLimitOverResponseVO.copper_coin_after = DictionaryUtil.GetInt( a_response, "copper_coin_after" );
		// As with power-up, the coin balance is taken directly from the server's after value.
		SVO.user_data.copper_coin = SVO.m_AccessoryLimitOverResponseVO.copper_coin_after;
		
		// accessory
		Dictionary<string,object> accessory = DictionaryUtil.GetDictionary( a_response, "accessory" );
		
		// accessory_uqid
		SVO.m_AccessoryLimitOverResponseVO.accessory_uqid = DictionaryUtil.GetLong( accessory, "accessory_uqid" );
		
		// accessory_id
		SVO.m_AccessoryLimitOverResponseVO.accessory_id = DictionaryUtil.GetString( accessory, "accessory_id" );
		
		// max_level_before
		SVO.m_AccessoryLimitOverResponseVO.max_level_before = DictionaryUtil.GetInt( accessory, "max_level_before" );
		
		// max_level_after
		SVO.m_AccessoryLimitOverResponseVO.max_level_after = DictionaryUtil.GetInt( accessory, "max_level_after" );

		// limit_over_before
		SVO.m_AccessoryLimitOverResponseVO.limit_over_before = DictionaryUtil.GetUInt( accessory, "limit_over_before" );
		
		// limit_over_after
		SVO.m_AccessoryLimitOverResponseVO.limit_over_after = DictionaryUtil.GetUInt( accessory, "limit_over_after" );
		
		// exp_table
		SVO.m_AccessoryLimitOverResponseVO.exp_table = DictionaryUtil.GetListInt( accessory, "exp_table" );
	}
	
	/// <summary>
	/// Mirrors PowerUpAfterNormalize, but copies max_level and limit_over instead of level and exp.
	/// </summary>
	public static void LimitOverAfterNormalize( AccessoryVO a_AccessoryVO, List<AccessoryData> a_LimitOver_Material )
	{
		for( int s=0; s<a_LimitOver_Material.Count; s++ )
		{
			SVO.accessory_list.accessory.Remove( a_LimitOver_Material[s].AccessoryVo );
		}
		
		a_AccessoryVO.accessory_uqid = SVO.m_AccessoryLimitOverResponseVO.accessory_uqid;
		a_AccessoryVO.accessory_id = SVO.m_AccessoryLimitOverResponseVO.accessory_id;
		// The new max_level comes from max_level_after; level and exp on the accessory are left
		// unchanged.
		a_AccessoryVO.max_level = SVO.m_AccessoryLimitOverResponseVO.max_level_after;
		a_AccessoryVO.limit_over = SVO.m_AccessoryLimitOverResponseVO.limit_over_after;
		
		// The int values from the response are added one at a time into the accessory's existing
		// exp_table list.
		a_AccessoryVO.exp_table.Clear();
		for( int s=0; s<SVO.m_AccessoryLimitOverResponseVO.exp_table.Count; s++ ) a_AccessoryVO.exp_table.Add( SVO.m_AccessoryLimitOverResponseVO.exp_table[s]);
		
		for( int charaListCount = 0; charaListCount < SVO.chara_list.chara.Count; charaListCount++ )
		{
			if( SVO.chara_list.chara[charaListCount].chara_group_id == a_AccessoryVO.equip_chara_group_id )
			{
				for( int slotCount = 0; slotCount < SVO.chara_list.chara[charaListCount].slot.Count; slotCount++ )
				{
					if( SVO.chara_list.chara[charaListCount].slot[slotCount].accessory_uqid == a_AccessoryVO.accessory_uqid )
					{
						// The slot's level is refreshed from the accessory's unchanged level, so
						// only limit_over and the VO reference actually change in the slot.
						SVO.chara_list.chara[charaListCount].slot[slotCount].level = a_AccessoryVO.level;
						SVO.chara_list.chara[charaListCount].slot[slotCount].limit_over = (int)a_AccessoryVO.limit_over;
						SVO.chara_list.chara[charaListCount].slot[slotCount].accessory_vo = a_AccessoryVO;
					}
				}
			}
		}
	}
	
	/////////////////////////////////////////////////////
	// 売却
	/////////////////////////////////////////////////////
	//
	/// <summary>The m sale.</summary>
	public static BaseProxy							m_Sale = new BaseProxy();
	
	/// <summary>Sale.</summary>
	public static void Sale( List<AccessoryData> a_SellAccessory, Action callback=null, Action error_callbak=null )
	{
		// GLOBAL
		Dictionary<string,object> data = new Dictionary<string,object>(); // GLOBAL
		
		List<Int64> accessory_uqid = new List<Int64>();
		List<string>								logListId				= new List<string>();	/// 売却するアクセサリ一覧
		List<string>								logListName				= new List<string>();	/// 売却するアクセサリ一覧
		// The skill-or-equip kind is read from the first item only and used for the whole batch
		// log. An empty list throws here before any request is made.
		bool isSkill = a_SellAccessory[0].AccessoryVo.IsSkill();
		for( int s=0; s<a_SellAccessory.Count; s++ )
		{
			accessory_uqid.Add( a_SellAccessory[s].AccessoryVo.accessory_uqid );
			logListId.Add( a_SellAccessory[s].AccessoryVo.accessory_id ); // LOGGING
			logListName.Add( a_SellAccessory[s].AccessoryVo.accessory_name ); // LOGGING
		}
		data.Add ( "accessory_uqid",	accessory_uqid );
		
		m_Sale.Call("AccessorySale", data,
		                    (Dictionary<string,object> response)=>{
			// API CALL
			if( SVO.IsDummyProxy == true ) response = Json.Deserialize( Sale_DummyResponse ) as Dictionary<string,object>;
			// isSkill was captured before the request, so the log uses the kind as it stood when
			// the sale was sent.
			if( isSkill == true )
			{
				SA.m_HadoopLogManager.Add(
					"ACCESSORY_SKILL_LIST_SALE",
					"item_ids", logListId,
					"item_names", logListName
				);
			}
			else
			{
				SA.m_HadoopLogManager.Add(
					"ACCESSORY_EQUIP_LIST_SALE",
					"item_ids", logListId,
					"item_names", logListName
				);
			}
			SaleDeserialize( response );
			// Sold accessories are dropped from the local list once the server has confirmed the
			// sale.
			SaleAfterNormalize( a_SellAccessory );
			m_Sale.m_callback_task_finish = true;
			
			if( callback != null ) callback.Invoke();
		},
		                    (Dictionary<string,object> response)=>{
			m_Sale.m_callback_task_finish = true;
			
			if( error_callbak != null ) error_callbak.Invoke();
		}
		);
	}
	
	public static void SaleDeserialize( Dictionary<string,object> a_response )
	{
		// success_degree
		SVO.m_AccessorySaleResponseVO.success_degree = DictionaryUtil.GetString( a_response, "success_degree" );
		
		// copper_coin_before
		SVO.m_AccessorySaleResponseVO.copper_coin_before = DictionaryUtil.GetLong( a_response, "copper_coin_before" );
		
		// copper_coin_after
		SVO.m_AccessorySaleResponseVO.copper_coin_after = DictionaryUtil.GetLong( a_response, "copper_coin_after" );
		// Here the coin values are read as long, while the power-up and limit-over paths read them
		// as int.
		SVO.user_data.copper_coin = SVO.m_AccessorySaleResponseVO.copper_coin_after;
	}
	
	public static void SaleAfterNormalize( List<AccessoryData> a_SellAccessory )
	{
		for( int s=0; s<a_SellAccessory.Count; s++ )
		{
			// As with power-up materials, only the first equal entry is removed per sold item.
			SVO.accessory_list.accessory.Remove( a_SellAccessory[s].AccessoryVo );
		}
	}

	/////////////////////////////////////////////////////
	// プロテクト
	/////////////////////////////////////////////////////
	//
	public static BaseProxy							m_Protect = new BaseProxy();
	/// <summary>
	/// Sets or clears the protect flag on the server, then mirrors it on the local VO; the response
	/// body is not read.
	/// </summary>
	public static void Protect( AccessoryVO a_AccessoryVO, bool a_protect, Action callback=null, Action error_callbak=null )
	{
		// GLOBAL
		Dictionary<string,object> data = new Dictionary<string,object>(); // GLOBAL
		data.Add ( "accessory_uqid",	a_AccessoryVO.accessory_uqid );
		data.Add ( "protect",			a_protect );
		
		// The local is_protect changes only in the success callback, so a failed call leaves the
		// object as it was.
		m_Protect.Call("AccessoryProtect", data,
		                    (Dictionary<string,object> response)=>{
								// API CALL
								a_AccessoryVO.is_protect = a_protect;
								m_Protect.m_callback_task_finish = true;
					
								if( callback != null ) callback.Invoke();
							},
		                    (Dictionary<string,object> response)=>{
								m_Protect.m_callback_task_finish = true;
								
								if( error_callbak != null ) error_callbak.Invoke();
							}
							);
	}

	/////////////////////////////////////////////////////
	// Item前回選択状態の保存
	/////////////////////////////////////////////////////
	public static void LoadAccessorySortInfo( int listMode, int tabMode )
	{
		// work starts from Init(listMode) defaults and receives the loaded values; env is replaced
		// in the switch by the shared SVO environment for this list.
		AccessoryEnvironmentVO env = new AccessoryEnvironmentVO();
		AccessoryEnvironmentVO work = new AccessoryEnvironmentVO();
		work.Init( listMode );

		string keyString = string.Empty;

		// listMode selects both the PlayerPrefs key and the shared environment object; any value
		// outside 0 to 5 returns without loading.
		switch( listMode )
		{
		case 0:
			keyString = "AccessorySort_List";
			env = SVO.m_AccessoryEnvironmentVO_List;
			break;
		case 1:
			keyString = "AccessorySort_PowerUp";
			env = SVO.m_AccessoryEnvironmentVO_PowerUp;
			break;
		case 2:
			keyString = "AccessorySort_LimitOver";
			env = SVO.m_AccessoryEnvironmentVO_LimitOver;
			break;
		case 3:
			keyString = "AccessorySort_Sell";
			env = SVO.m_AccessoryEnvironmentVO_Sell;
			break;
		case 4:
			keyString = "AccessorySort_MaterialPowerUp";
			env = SVO.m_AccessoryEnvironmentVO_PowerUpMaterial;
			break;
		case 5:
			keyString = "AccessorySort_MaterialLimitOver";
			env = SVO.m_AccessoryEnvironmentVO_LimitOverMaterial;
			break;
		default:
			return;
		}
		// tabMode 0 adds "_S" and every other value adds "_E". Example: listMode 1 with tabMode 0
		// reads "AccessorySort_PowerUp_S".
		if( tabMode == 0 )
		{
			keyString += "_S";
		}
		else
		{
			keyString += "_E";
		}

		// With no saved entry the method returns early and env keeps its current settings.
		string loadString = PlayerPrefs.GetString( keyString, string.Empty );
		if( string.IsNullOrEmpty( loadString ) == true )
		{
			return ;
		}

		// The saved format is "kind;order;f0,f1,...;" as written by SaveAccessorySortInfo.
		// Example: "2;1;1,0,1;" splits into "2", "1", "1,0,1" and a trailing empty string.
		string[] split = loadString.Split( ';' );

		// The tab index is asked of env, the shared object, but used to index work.
		int tabIndex = env.GetTabIndexFromTabMode( tabMode );
		work.m_SortKind[ tabIndex ] = int.Parse( split[0] );
		work.m_SortOrderMode[ tabIndex ] = int.Parse( split[1] );

		// The filter flags are the comma-separated third field.
		string[] filter = split[ 2 ].Split( ',' );
		for( int i = 0; i < AccessoryEnvironmentVO.FILTER_KIND_COUNT; i++ )
		{
			// Saves with fewer flags than FILTER_KIND_COUNT still load: each missing flag defaults
			// to selected (true), except the one at FILTER_KIND_MU, which starts unselected
			// (false).
			if( i >= filter.Length )
			{
				// 新しいフィルターが追加された分は「全て」を表示
				// ただし、SkillSlotCategory.Noneは初期状態から選択しておく
				if( i == AccessoryEnvironmentVO.FILTER_KIND_MU )
				{
					work.m_FilterKind[tabIndex][i] = false;
				}
				else
				{
					work.m_FilterKind[tabIndex][i] = true;
				}
			}
			else
			{
				// Any text other than "0" counts as selected, so "1" and other non-"0" values all
				// load as true.
				work.m_FilterKind[tabIndex][i] = (filter[i] != "0");
			}
		}

		// SetSortInfo copies the loaded settings from work into the shared environment for this
		// tab.
		env.SetSortInfo( work, tabMode );

		return ;
	}
	
	public static void SaveAccessorySortInfo( int listMode, int tabMode )
	{
		// 保存用文字列
		string saveString = string.Empty;
		string keyString = string.Empty;

		AccessoryEnvironmentVO env = new AccessoryEnvironmentVO();
		int tabIndex = 0;
		switch( listMode )
		{
		case 0:
			keyString = "AccessorySort_List";
			env = SVO.m_AccessoryEnvironmentVO_List;
			break;
		case 1:
			keyString = "AccessorySort_PowerUp";
			env = SVO.m_AccessoryEnvironmentVO_PowerUp;
			break;
		case 2:
			keyString = "AccessorySort_LimitOver";
			env = SVO.m_AccessoryEnvironmentVO_LimitOver;
			break;
		case 3:
			keyString = "AccessorySort_Sell";
			env = SVO.m_AccessoryEnvironmentVO_Sell;
			break;
		case 4:
			keyString = "AccessorySort_MaterialPowerUp";
			env = SVO.m_AccessoryEnvironmentVO_PowerUpMaterial;
			break;
		case 5:
			keyString = "AccessorySort_MaterialLimitOver";
			env = SVO.m_AccessoryEnvironmentVO_LimitOverMaterial;
			break;
		default:
			return;
		}
		if( tabMode == 0 )
		{
			keyString += "_S";
		}
		else
		{
			keyString += "_E";
		}
		// Key building and list selection match LoadAccessorySortInfo, so the two methods read and
		// write the same entry.
		tabIndex = env.GetTabIndexFromTabMode( tabMode );
		
		// フラグを「;」で区切られた文字列に変換（「,」で区切って格納）
		string filter = string.Empty;
		// All flags are joined with commas and the last one ends with ";". Example: flags true,
		// false, true give "1,0,1;".
		for( int i = 0; i < env.m_FilterKind[ tabIndex ].Count; i++ )
		{
			// With an empty flag list this loop adds nothing and the saved string ends after the
			// order field's ";".
			if( i != (env.m_FilterKind[ tabIndex ].Count-1) )
			{
				filter += ( env.m_FilterKind[ tabIndex ][ i ] ? "1," : "0," );
			}
			else
			{
				filter += ( env.m_FilterKind[ tabIndex ][ i ] ? "1;" : "0;" );
			}
		}

		// Example: sort kind 2 and order mode 1 with the flags above save "2;1;1,0,1;".
		saveString = env.m_SortKind[ tabIndex ] + ";" + env.m_SortOrderMode[ tabIndex ] + ";" + filter;

		// Save() writes to disk right away instead of waiting for PlayerPrefs to flush on its own.
		PlayerPrefs.SetString( keyString, saveString );
		PlayerPrefs.Save();
	}
	
	/////////////////////////////////////////////////////
	// 新規アクセサリUqIDの情報保存
	/////////////////////////////////////////////////////
	public static List<string> LoadNewAccessoryIds()
	{
		// Returns the semicolon-separated ids stored under "NewAccessoryIds", or an empty list
		// when nothing is saved.
		List<string> newIds = new List<string>();

		// An empty string stands for both no key and an empty list, so saving an empty list and
		// loading it gives an empty list again.
		string getString = PlayerPrefs.GetString( "NewAccessoryIds", string.Empty );
		if( string.IsNullOrEmpty( getString ) == true )
		{
			return newIds;
		}

		// Ids are kept as strings; nothing here parses them to numbers.
		string[] getIds = getString.Split( ';' );
		for( int i = 0; i < getIds.Length; i++ )
		{
			newIds.Add( getIds[i] );
		}

		return newIds;
	}

	/// <summary>
	/// Joins the ids with ";" and no trailing separator. Example: "a" and "b" save as "a;b".
	/// </summary>
	public static void SaveNewAccessoryIds( List<string> newIds )
	{
		string saveState = string.Empty;
		// Writing the whole list each time replaces the earlier value instead of appending to it.
		for( int i = 0; i < newIds.Count; i++ )
		{
			saveState += newIds[i];
			if( i != newIds.Count-1 )
			{
				saveState += ";";
			}
		}

		PlayerPrefs.SetString( "NewAccessoryIds", saveState );
		PlayerPrefs.Save();
	}

	// 既知アクセサリUqIDの情報保存
	/// <summary>Loads the known accessory unique identifiers.</summary>
	/// <returns>The known accessory unique identifiers.</returns>
	public static List<string> LoadKnownAccessoryUniqueIDs()
	{
		// Reads the known-id list from the current key. If the old key is still present, it
		// converts once instead: it keeps at most one old id and deletes the old key.
		List<string> knownUniqueIDs = new List<string>();

		// The old key is deleted below whatever it held, so this branch runs at most once per
		// device, and the old data is never read again.
		if( PlayerPrefs.HasKey( OutGameConst.OldKnownUniqueIdsKey ) == true )
		{
			// 旧仕様データのキーが見つかったら、アクセサリが所持数に追加されたか探して、一度だけ追加する。
			string getString = PlayerPrefs.GetString( OutGameConst.OldKnownUniqueIdsKey, string.Empty );
			if( string.IsNullOrEmpty( getString ) == false )
			{
				string[] getIds = getString.Split( ';' );
				for( int i = 0; i < getIds.Length; i++ )
				{
					long findUqId = long.Parse( getIds[i] );
					// The first stored id whose uqid is still in SVO.accessory_list is kept; ids
					// for accessories no longer owned are skipped. This relies on List having
					// filled SVO.accessory_list beforehand.
					if( SVO.accessory_list.accessory.Exists( x => x.accessory_uqid == findUqId ) == true )
					{
						// 例外的に一つ追加して終了
						knownUniqueIDs.Add( getIds[i] );
						// The loop stops after the first match, so the converted list has zero or
						// one entries.
						break;
					}
				}
			}

			// 旧仕様データを削除
			PlayerPrefs.DeleteKey( OutGameConst.OldKnownUniqueIdsKey );

			m_BaseDebug.Log( "LoadKnownAccessoryUniqueIDs<REPLACE> : Count = " + knownUniqueIDs.Count );
		}
		else
		{
			// In the normal path every stored id is returned as-is, with no check against the
			// current inventory.
			string getString = PlayerPrefs.GetString( OutGameConst.NewKnownUniqueIdsKey, string.Empty );
			if( string.IsNullOrEmpty( getString ) == false )
			{
				string[] getIds = getString.Split( ';' );
				for( int i = 0; i < getIds.Length; i++ )
				{
					knownUniqueIDs.Add( getIds[i] );
				}
			}

			m_BaseDebug.Log( "LoadKnownAccessoryUniqueIDs : Count = " + knownUniqueIDs.Count );
		}

		return knownUniqueIDs;
	}
	
	public static void SaveKnownAccessoryUniqueIDs( List<string> knownUniqueIDs )
	{
		// Uses the same ";" joining as SaveNewAccessoryIds, but writes under the new known-id key
		// that LoadKnownAccessoryUniqueIDs reads in its normal path.
		string saveText = string.Empty;
		for( int i = 0; i < knownUniqueIDs.Count; i++ )
		{
			saveText += knownUniqueIDs[i];
			if( i != knownUniqueIDs.Count-1 )
			{
				saveText += ";";
			}
		}

		m_BaseDebug.Log( "SaveKnownAccessoryUniqueIDs : Count = " + knownUniqueIDs.Count + ", Length = " + saveText.Length );

		PlayerPrefs.SetString( OutGameConst.NewKnownUniqueIdsKey, saveText );
		PlayerPrefs.Save();
	}

	/// <summary>Gets the accessory vo.</summary>
	/// <returns>The accessory vo.</returns>
	/// <param name="vo">Vo.</param>
	public static AccessoryVO GetAccessoryVO( accessory_mast_VO vo, int count=0 )
	{
		// Builds an AccessoryVO from a master record's accessory_id and the given count (0 by
		// default); nothing is sent to the server and no list is changed.
		AccessoryVO vo2 = new AccessoryVO( vo.accessory_id, count );
		return vo2;
	}
}
