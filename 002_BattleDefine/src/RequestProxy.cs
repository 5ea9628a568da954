/*
 * Client-side wrapper for the server calls behind request slots: check, list, proposal, start,
 * pickup, time reduction, abort and support. Each public method builds a parameter dictionary and
 * hands it to its own static BaseProxy with a success and a failure callback. Success callbacks
 * parse the reply into shared SVO state such as request_slots, request_types, request_proposal,
 * request_result, user_data and chara_list. Both callbacks set m_callback_task_finish, so the flag
 * marks that a call ended, not that it succeeded. Pickup, TimeReduction and Abort look up slots
 * and quests loaded earlier by Check or List, and already-played request numbers are kept in
 * PlayerPrefs as a semicolon list.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// Every member is static, so each BaseProxy and its finish flag is shared by all callers of the
/// matching method.
/// </summary>
public class RequestProxy : object
{
    /// <summary>
    /// Canned reply that Check parses only when SVO.IsDummyProxy is true. Its three completed slots
    /// take the full path of DeserializeSlot, and its unreleased slot takes the early return that
    /// reads only release_rank.
    /// </summary>
    private const string Check_DummyResponse = "{  \"next_max_slot_count\": 4,  \"exp_table\": [    1050,    1100  ],  \"slots\": [    {      \"slot_no\": 1,      \"status\": \"completed\",      \"request_no\": 1,      \"request_type_id\": \"rt00001\",      \"request_id\": \"req00001\",      \"clear_cnt\": 0,      \"progress\": 0,      \"chara\": {        \"chara_id\": \"c00550\",        \"level\": 12,        \"trust_level\": 10      },      \"from_time\": 1429539159000,      \"to_time\": 1429539999000,      \"return_fee\": null    },    {      \"slot_no\": 2,      \"status\": \"completed\",      \"request_no\": 2,      \"request_type_id\": \"rt00001\",      \"request_id\": \"req00001\",      \"clear_cnt\": 0,      \"progress\": 0,      \"chara\": {        \"chara_id\": \"c00270\",        \"level\": 12,        \"trust_level\": 10      },      \"from_time\": 1429539159000,      \"to_time\": 1429539999000,      \"return_fee\": null    },    {      \"slot_no\": 3,      \"status\": \"completed\",      \"request_no\": 3,      \"request_type_id\": \"rt00001\",      \"request_id\": \"req00001\",      \"clear_cnt\": 0,      \"progress\": 0,      \"chara\": {        \"chara_id\": \"c00370\",        \"level\": 12,        \"trust_level\": 10      },      \"from_time\": 1429539159000,      \"to_time\": 1429539999000,      \"return_fee\": null    },    {      \"slot_no\": 4,      \"status\": \"unreleased\",      \"release_rank\": 20    }  ]}";
    /// <summary>
    /// Used by Proposal when either the dummy flag or the home-event debug flag is on. The single
    /// proposal object is parsed by the same DeserializeSlot that parses slots.
    /// </summary>
    private const string Proposal_DummyResponse = "{\"proposal\":{\"request_proposal_no\":728,\"slot_no\":1,\"request_type_id\":\"rt00003\",\"request_id\":\"req00005\",\"clear_cnt\":0,\"progress\":0,\"scenario_id\":\"c01630201\",\"chara\":{\"chara_id\":\"c01630\",\"chara_group_id\":\"c01630\",\"level\":12,\"trust_level\":1}}}";
    private const string List_DummyResponse = "";
    private const string Start_DummyResponse = "";
    private const string Pickup_DummyResponse = "";
    /// <summary>
    /// Canned TimeReduction reply. Its reward_order lists pickup_reward and then
    /// trust_level_up_reward_2, so DeserializeResult skips the first entry and takes the first
    /// reward under the second key.
    /// </summary>
    private const string TimeReduction_DummyResponse = "{\"chara_got\":[],\"accessory_got\":[],\"chara_story_open\":[],\"chara\":{\"trust_exp_table\":[0,22,55],\"trust_level_after\":2,\"trust_exp_before\":0,\"trust_exp_after\":38,\"chara_id\":\"c00190\",\"trust_level_before\":1},\"trust_up_event\":{\"scenario_id\":\"c00190301\"},\"copper_coin_before\":20000,\"gold_coin_before\":10000,\"pickup_reward\":[{\"reward_type\":\"accessory\",\"present\":false,\"box_rarity\":1,\"chest_id\":\"a\",\"accessory_id\":\"r20400201\",},{\"reward_type\":\"accessory\",\"present\":false,\"box_rarity\":3,\"chest_id\":\"a\",\"accessory_id\":\"r20400201\",},{\"reward_type\":\"accessory\",\"present\":false,\"box_rarity\":1,\"chest_id\":\"a\",\"accessory_id\":\"r20400201\",},{\"reward_type\":\"accessory\",\"present\":false,\"box_rarity\":3,\"chest_id\":\"a\",\"accessory_id\":\"r20400201\",},{\"reward_type\":\"accessory\",\"present\":false,\"box_rarity\":1,\"chest_id\":\"a\",\"accessory_id\":\"r20400201\",}],\"trust_level_up_reward_2\":[{\"reward_type\":\"silver_coin\",\"present\":true,\"silver_coin\":1}],\"success_degree\":\"success\",\"reward_order\":[\"pickup_reward\",\"trust_level_up_reward_2\"],\"item_got\":[{\"cnt_before\":0,\"item_id\":\"i22101\",\"item_type\":\"material\",\"cnt_after\":3}],\"copper_coin_after\":20137,\"silver_coin_before\":10275,\"gold_coin_after\":10000,\"silver_coin_after\":10274,\"progress_before\":0,\"progress_after\":15}";

    //------------------------------------------------------------------------
    // request_check
    //------------------------------------------------------------------------
    public static BaseProxy m_Check = new BaseProxy();

    /// <summary>
    /// Rebuilds the slot list from scratch: the success path clears SVO.request_slots before
    /// parsing, so any slot missing from the reply is dropped. A failed call leaves the existing
    /// slots untouched.
    /// </summary>
    public static void Check()
    {
        Dictionary<string, object> api_params = new Dictionary<string, object>();
        
        m_Check.Call( "RequestCheck", api_params,
        ( response ) =>
        {
            // The dummy swap happens inside the success callback, so the real call must still
            // succeed before the canned reply is used.
            if( SVO.IsDummyProxy == true ){ response = Json.Deserialize( Check_DummyResponse ) as Dictionary<string, object>; }
            // クリアする
            SVO.request_slots.Clear();
            
            // ユーザー情報に反映
            List<Dictionary<string, object>> api_slots = DictionaryUtil.GetListDictionary( response, "slots");
            DeserializeSlots( api_slots );
            // The flag is set after the slots are rebuilt and sorted, so code waiting on it sees
            // the new list.
            m_Check.m_callback_task_finish = true;
            
        },
        ( response ) => {
            
            // The failure path sets the same flag, so a waiter cannot tell success from failure
            // through it.
            m_Check.m_callback_task_finish = true;	
        } );
    }

    /// <summary>
    /// Merges parsed slots into SVO.request_slots by slot_no and then sorts the list. For example,
    /// with slots 1, 2 and 3 held and a reply that carries slot 2, the old slot 2 is removed, the
    /// new one is appended at the end, and the sort moves it back into place.
    /// </summary>
    private static void DeserializeSlots(  List<Dictionary<string, object>> a_slots )
    {
        RequestSlotVO add_SlotVO;
        
        for( int i = 0; i < a_slots.Count; i++ )
        {
            add_SlotVO = DeserializeSlot( a_slots[ i ] );
            
            // Only a positive slot_no replaces an existing entry. A slot numbered zero or below is
            // appended without removing anything, so such entries can pile up across calls.
            if( add_SlotVO.slot_no > 0 )
            {
                SVO.request_slots.RemoveAll( x => x.slot_no == add_SlotVO.slot_no );
            }
            
            SVO.request_slots.Add( add_SlotVO );
        }
        // ソートする
        SVO.request_slots.Sort( SORT_FROM_STATUS );
    }
    
    /// <summary>
    /// Builds one RequestSlotVO from a slot or proposal dictionary. Empty slots carry only slot_no
    /// and status, and unreleased slots add release_rank. Every other status, including a proposal
    /// whose status matches neither, reads the request, character, time, scenario, fee and progress
    /// fields.
    /// </summary>
    private static RequestSlotVO DeserializeSlot( Dictionary<string, object> a_slot )
    {
        RequestSlotVO add_SlotVO = new RequestSlotVO();
        add_SlotVO.slot_no = DictionaryUtil.GetInt( a_slot, "slot_no" );
        add_SlotVO.status = DictionaryUtil.GetString( a_slot, "status" );
        
        // 開放前
        if( add_SlotVO.status == RequestSlotVO.STATUS_EMPTY )
        {
            return add_SlotVO;
        }
        if( add_SlotVO.status == RequestSlotVO.STATUS_UNRELEASED )
        {
            add_SlotVO.release_rank = DictionaryUtil.GetInt( a_slot, "release_rank" );
            return add_SlotVO;
        }
        
        add_SlotVO.request_no = DictionaryUtil.GetLong( a_slot, "request_no" );
        add_SlotVO.request_type_id = DictionaryUtil.GetString( a_slot, "request_type_id" );
        add_SlotVO.request_id = DictionaryUtil.GetString( a_slot, "request_id" );
        Dictionary<string, object> charaInfo = DictionaryUtil.GetDictionary( a_slot, "chara" );
        add_SlotVO.chara_id = DictionaryUtil.GetString( charaInfo, "chara_id" );
        add_SlotVO.chara_group_id = DictionaryUtil.GetString( charaInfo, "chara_group_id" );
        add_SlotVO.chara_level = DictionaryUtil.GetInt( charaInfo, "level" );
        add_SlotVO.chara_trust_level = DictionaryUtil.GetInt( charaInfo, "trust_level" );
        add_SlotVO.from_time = DictionaryUtil.GetLong( a_slot, "from_time" );
        add_SlotVO.to_time = DictionaryUtil.GetLong( a_slot, "to_time" );
        string support_scenario_id = DictionaryUtil.GetString( a_slot, "support_scenario_id" );
        string scenario_id = DictionaryUtil.GetString( a_slot, "scenario_id" );
        // support_scenario_id wins over scenario_id. With support "x" and scenario "y" the slot
        // gets "x". When both are empty, scenario_id keeps the RequestSlotVO default.
        if( string.IsNullOrEmpty( support_scenario_id ) == false )
        {
            add_SlotVO.scenario_id = support_scenario_id;
        }
        else if( string.IsNullOrEmpty( scenario_id ) == false )
        {
            add_SlotVO.scenario_id = scenario_id;
        }
        // The fee fields are filled only when return_fee is an object. The dummy reply sends null,
        // so those fields keep their defaults. The keys "G" and "S" are the same letters as
        // CURRENCY_GOLD and CURRENCY_SILVER.
        Dictionary<string, object> return_fee = DictionaryUtil.GetDictionary( a_slot, "return_fee" );
        if( return_fee != null )
        {
            add_SlotVO.return_fee_gold_coin = DictionaryUtil.GetInt( return_fee, "G" );
            add_SlotVO.return_fee_silver_coin = DictionaryUtil.GetInt( return_fee, "S" );
        }
        
        add_SlotVO.clear_cnt = DictionaryUtil.GetInt( a_slot, "clear_cnt" );
        add_SlotVO.progress = DictionaryUtil.GetInt( a_slot, "progress" );
        // Read for every non-empty slot. It matters for proposals, whose number is the optional
        // last argument of Start.
        add_SlotVO.request_proposal_no = DictionaryUtil.GetLong( a_slot, "request_proposal_no" );
        
        return add_SlotVO;
    }
    
    
    /// <summary>
    /// Comparison for List.Sort that ranks completed first, then requesting, then empty, then
    /// unreleased, and breaks ties within a rank by slot_no. For example, slots {1 empty, 2
    /// completed, 3 requesting, 4 unreleased} sort to 2, 3, 1, 4.
    /// </summary>
    public static int SORT_FROM_STATUS( RequestSlotVO a, RequestSlotVO b )
    {
        if( a.status == RequestSlotVO.STATUS_COMPLETED )
        {
            if( b.status == RequestSlotVO.STATUS_COMPLETED )
            {
                return A_SORT_FROM_NO( a, b );
            }
            return -1;
        }
        
        if( a.status == RequestSlotVO.STATUS_REQUESTING )
        {
            if( b.status == RequestSlotVO.STATUS_COMPLETED )
            {
                return 1;
            }
            if( b.status == RequestSlotVO.STATUS_REQUESTING )
            {
                return A_SORT_FROM_NO( a, b );
            }
            return -1;
        }
        
        // An empty slot comes after completed and requesting slots and before unreleased ones.
        if( a.status == RequestSlotVO.STATUS_EMPTY )
        {
            if( b.status == RequestSlotVO.STATUS_EMPTY )
            {
                return A_SORT_FROM_NO( a, b );
            }
            if( b.status == RequestSlotVO.STATUS_UNRELEASED )
            {
                return -1;
            }
            return 1;
        }
        
        // Reached when a is none of completed, requesting or empty. It sorts after everything
        // except another unreleased slot, which is ordered by number.
        if( b.status == RequestSlotVO.STATUS_UNRELEASED )
        {
            return A_SORT_FROM_NO( a, b );
        }
        return 1;
    }
    
    /// <summary>
    /// Ascending slot_no. Equal numbers return 0, and because List.Sort is unstable, such entries
    /// may end up in either order.
    /// </summary>
    public static int A_SORT_FROM_NO( RequestSlotVO a, RequestSlotVO b )
    {
        if( a.slot_no < b.slot_no )
        {
            return -1;
        }
        if( a.slot_no > b.slot_no )
        {
            return 1;
        }
        return 0;
    }
    
    //------------------------------------------------------------------------
    // request_list
    //------------------------------------------------------------------------
    public static BaseProxy m_Proposal = new BaseProxy();

    /// <summary>
    /// 提案の依頼を取得
    /// </summary>
    public static void Proposal()
    {
        Dictionary<string, object> api_params = new Dictionary<string, object>();
        
        // The success path always overwrites SVO.request_proposal, with the parsed proposal or
        // with null. A failed call keeps the previous value.
        string keyApiName = "RequestProposal";
        m_Proposal.Call( keyApiName, api_params,
        ( response ) =>
        {
            // The home-event debug flag also forces the canned proposal, even when the real proxy
            // is in use.
            if( SVO.IsDummyProxy == true || SVO.m_DebugMode_HomeEventAlwaysOn == true ){ response = Json.Deserialize( Proposal_DummyResponse ) as Dictionary<string, object>; }
        
            Dictionary<string, object> api_proposal = DictionaryUtil.GetDictionary( response, "proposal" );
            // A reply without a proposal resets the stored one to null, so an old proposal is not
            // kept after the server stops sending it.
            if( api_proposal != null )
            {
                SVO.request_proposal = RequestProxy.DeserializeSlot( api_proposal );
            }
            else
            {
                SVO.request_proposal = null;
            }
            m_Proposal.m_callback_task_finish = true;
            
        },
        ( response ) => {
            
            m_Proposal.m_callback_task_finish = true;	
        } );
    }

    public static BaseProxy m_List = new BaseProxy();


    /// <summary>
    /// Clears and rebuilds SVO.request_types from "ready_list". Unlike Check, it does not clear the
    /// slots: it merges "slots" through DeserializeSlots, so slots absent from this reply stay in
    /// the list.
    /// </summary>
    public static void List()
    {
        Dictionary<string, object> api_params = new Dictionary<string, object>();
        
        m_List.Call( "RequestList", api_params,
        ( response ) =>
        {
            if( SVO.IsDummyProxy == true ){ response = Json.Deserialize( List_DummyResponse ) as Dictionary<string, object>; }
        
            // 今までの美味しい依頼削除
            SVO.request_types.Clear();
            
            // ユーザー情報に反映
            List<Dictionary<string, object>> api_slots = DictionaryUtil.GetListDictionary( response, "slots");
            DeserializeSlots( api_slots );

            List<Dictionary<string, object>> api_quest_list = DictionaryUtil.GetListDictionary( response, "ready_list");
            DeserializeRequests( api_quest_list );
            m_List.m_callback_task_finish = true;
            
        },
        ( response ) => {
            
            m_List.m_callback_task_finish = true;	
        } );
    }
    
    /// <summary>
    /// Groups quests by request_type_id into RequestTypeVO buckets in first-seen order. For
    /// example, a ready_list with types rt1, rt2 and rt1 yields two types, and rt1 holds two quests
    /// in reply order.
    /// </summary>
    private static void DeserializeRequests( List<Dictionary<string, object>> a_quest_list )
    {
        RequestQuestVO add_QuestVO;
        
        for( int i = 0; i < a_quest_list.Count; i++ )
        {
            add_QuestVO = new RequestQuestVO();
            add_QuestVO.request_type_id = DictionaryUtil.GetString( a_quest_list[ i ], "request_type_id" );
            add_QuestVO.request_id = DictionaryUtil.GetString( a_quest_list[ i ], "request_id" );
            add_QuestVO.flag = DictionaryUtil.GetString( a_quest_list[ i ], "flag" );
            add_QuestVO.clear_cnt = DictionaryUtil.GetInt( a_quest_list[ i ], "clear_cnt" );
            add_QuestVO.progress = DictionaryUtil.GetInt( a_quest_list[ i ], "progress" );
            
            List<Dictionary<string, object>> apiResult = DictionaryUtil.GetListDictionary( a_quest_list[ i ], "drop_reward" );
            // drop_reward is parsed only when the list is present. Otherwise the quest's
            // drop_reward keeps its default.
            if( apiResult != null )
            {
                add_QuestVO.drop_reward = ItemBoxProxy.DeserializeRewardList( apiResult, false, true, false, false );
            }
            
            add_QuestVO.GetClientMaster();
            
            // リクエストタイプを探す
            int index = SVO.request_types.FindIndex( x => x.request_type_id == add_QuestVO.request_type_id );
            // FindIndex returns -1 when no bucket exists yet, which triggers creation of a new
            // RequestTypeVO.
            if( index < 0 )
            {
                // 無かったら新規作成
                RequestTypeVO add_TypeVO = new RequestTypeVO();
                add_TypeVO.request_type_id = add_QuestVO.request_type_id;
                add_TypeVO.GetClientMaster();
                add_TypeVO.requests.Add( add_QuestVO );
                SVO.request_types.Add( add_TypeVO );
            }
            else
            {
                SVO.request_types[ index ].requests.Add( add_QuestVO );
            }
        }
    }
    
    //------------------------------------------------------------------------
    // request_start
    //------------------------------------------------------------------------
    public static BaseProxy m_Start = new BaseProxy();

    /// <summary>
    /// Starts a request in a slot with a character group. request_proposal_no goes in the
    /// parameters only when given, so an ordinary start sends no such key.
    /// </summary>
    public static void Start( int slot_no, string request_type_id, string request_id, string chara_group_id, long? request_proposal_no = null )
    {
        Dictionary<string, object> api_params = new Dictionary<string, object>();
        api_params.Add( "slot_no", slot_no );
        api_params.Add( "request_type_id", request_type_id );
        api_params.Add( "request_id", request_id );
        api_params.Add( "chara_group_id", chara_group_id );
        if( request_proposal_no != null )
        {
            api_params.Add( "request_proposal_no", request_proposal_no );
        }
        
        m_Start.Call( "RequestStart", api_params,
        ( response ) =>
        {
            if( SVO.IsDummyProxy == true ){ response = Json.Deserialize( Start_DummyResponse ) as Dictionary<string, object>; }
            // ユーザー情報に反映
            List<Dictionary<string, object>> api_slots = new List<Dictionary<string, object>>();
            // The single "slot" object is wrapped in a list so that DeserializeSlots replaces the
            // old entry with the same slot_no and re-sorts the list.
            api_slots.Add( DictionaryUtil.GetDictionary( response, "slot" ) );
            DeserializeSlots( api_slots );
            
            // Marks the sent character in chara_list. The flag is set before candidates are
            // gathered below, so this character is never picked as its own substitute.
            SVO.chara_list.GetCharaVOByCharaGroupId( chara_group_id ).is_salvage = true;
            
            // A new substitute is chosen only when the sent character is the main favorite or the
            // current substitute. Sending any other character leaves the substitute fields alone.
            if( chara_group_id == SVO.user_data.favorite.GetCharaVO( FavoriteCharaIndex.MAIN ).chara_group_id ||
                chara_group_id == SVO.user_data.substitute_chara_group_id )
            {
                // The favorite's own CharaVO gets the flag as well, besides the chara_list entry
                // set above.
                if( chara_group_id == SVO.user_data.favorite.GetCharaVO( FavoriteCharaIndex.MAIN ).chara_group_id )
                {
                    SVO.user_data.favorite.GetCharaVO( FavoriteCharaIndex.MAIN ).is_salvage = true;
                }
                
                // Candidates are all characters in chara_list whose is_salvage is false, in list
                // order.
                List<CharaVO> achievable_characters = new List<CharaVO>();
                for (int i = 0; i < SVO.chara_list.chara.Count; ++i)
                {
                    if (SVO.chara_list.chara[i].is_salvage == true)
                    {
                        continue;
                    }
                    achievable_characters.Add(SVO.chara_list.chara[i]);
                }

                CharaVO substitute_chara_vo;
                // With no candidate left, a new CharaVO is built with the constant NAVI_CHARA_ID
                // and costume_id taken from on_view_chara's chara_id. Its other fields keep their
                // constructor defaults and are copied into user_data as such.
                if (achievable_characters.Count == 0)//ナビ
                {
                    substitute_chara_vo = new CharaVO();
                    substitute_chara_vo.chara_id = game_const_mast_Proxy.Get_string( "NAVI_CHARA_ID" );
                    substitute_chara_vo.costume_id = SVO.on_view_chara.chara_id;
                }
                else
                {
                    // The int overload of Random.Range excludes the maximum. With 3 candidates,
                    // the index is 0, 1 or 2, and the pick is copied through the CharaVO(CharaVO)
                    // constructor.
                    substitute_chara_vo = new CharaVO(achievable_characters[UnityEngine.Random.Range(0, achievable_characters.Count)]);
                }

                SVO.user_data.substitute_chara_id = substitute_chara_vo.chara_id;
                SVO.user_data.substitute_chara_group_id = substitute_chara_vo.chara_group_id;
                SVO.user_data.substitute_chara_level = substitute_chara_vo.level;
                SVO.user_data.substitute_chara_max_level = substitute_chara_vo.max_level;
                SVO.user_data.substitute_chara_trust_level = substitute_chara_vo.trust_level;
                SVO.user_data.substitute_chara_trust_state = substitute_chara_vo.trust_state;
                SVO.user_data.substitute_chara_costume_id = substitute_chara_vo.costume_id;
            }
            
            // Precondition: List must already have loaded a type with this id, and that type must
            // contain request_id, because both results are dereferenced directly.
            RequestTypeVO type_vo = SVO.request_types.Find( x => x.request_type_id == request_type_id );
            // リクエスト側にフラグを設定
            type_vo.GetRequestQuest( request_id ).flag = null;
            
            // A successful start clears any held proposal.
            SVO.request_proposal = null;
            
            m_Start.m_callback_task_finish = true;
            
        },
        ( response ) => {
            
            m_Start.m_callback_task_finish = true;	
        } );
    }
    
    //------------------------------------------------------------------------
    // request_pickup
    //------------------------------------------------------------------------
    public static BaseProxy m_Pickup = new BaseProxy();

    /// <summary>
    /// Collects the result of a finished request. The callback parses the result, tags it with the
    /// slot's ids, updates the quest, frees the character, applies presents and the substitute
    /// change, forgets the request number, empties the slot and re-sorts.
    /// </summary>
    public static void Pickup( long request_no )
    {
        Dictionary<string, object> api_params = new Dictionary<string, object>();
        api_params.Add( "request_no", request_no );
        
        m_Pickup.Call( "RequestPickup", api_params,
        ( response ) =>
        {
            if( SVO.IsDummyProxy == true ){ response = Json.Deserialize( Pickup_DummyResponse ) as Dictionary<string, object>; }
            // DeserializeResult also changes shared state: it replaces SVO.request_proposal, syncs
            // reward data and updates the grown character's trust values.
            SVO.request_result = DeserializeResult( response );
            
            // The lookup must run before the slot is reset below, because its type and request ids
            // are copied into the result and used to find the quest.
            RequestSlotVO slot_vo = SVO.request_slots.Find( x => x.request_no == request_no );
            
            SVO.request_result.cleared_request_type_id = slot_vo.request_type_id;
            SVO.request_result.cleared_request_id = slot_vo.request_id;
            
            // Any success_degree other than "failure" marks the quest cleared and stores the new
            // progress. For example, a progress_after of 15 sets quest.progress to 15.
            if( SVO.request_result.success_degree != "failure" )
            {
                RequestQuestVO quest = FindQuest( slot_vo.request_type_id, slot_vo.request_id );
                if( quest != null )
                {
                    quest.flag = "cleared";
                    quest.progress = SVO.request_result.progress_after;
                }
            }
            
            // Releases the character by clearing the flag that Start set.
            SVO.chara_list.GetCharaVOByCharaId( slot_vo.chara_id ).is_salvage = false;
            
            if( slot_vo.chara_id == SVO.user_data.favorite.GetCharaVO( FavoriteCharaIndex.MAIN ).chara_id )
            {
                SVO.user_data.favorite.GetCharaVO( FavoriteCharaIndex.MAIN ).is_salvage = false;
            }
            
            // プレゼントのデシリアライズ
            PresentBoxProxy.AccessoryListDeserialize( response );
            PresentBoxProxy.CharaListDeserialize( response );
            PresentBoxProxy.ItemListDeserialize( response );
            PresentBoxProxy.CharaStoryListDeserialize( response );
            
            UpdateSubstituteChara(slot_vo.chara_id);
            
            // Removes this request number from complete_request_no and writes the shortened list
            // straight to PlayerPrefs.
            SVO.complete_request_no.Remove( slot_vo.request_no );
            Save_RenditionPlayedRequestNOs( SVO.complete_request_no );
            // The slot is emptied in place. Only status and the two ids are reset, so request_no
            // and the character fields keep their old values.
            slot_vo.status = RequestSlotVO.STATUS_EMPTY;
            slot_vo.request_type_id = string.Empty;
            slot_vo.request_id = string.Empty;
            // ソートする
            SVO.request_slots.Sort( SORT_FROM_STATUS );
            
            // アイテム付与のデシリアライズ
            ItemBoxProxy.SyncUserdataFromReward( response );
            
            m_Pickup.m_callback_task_finish = true;
        },
        ( response ) => {
            
            m_Pickup.m_callback_task_finish = true;	
        } );
    }

    /// <summary>
    /// Currency codes for TimeReduction's currency_type. They use the same letters as the
    /// return_fee keys read in DeserializeSlot.
    /// </summary>
    public static string CURRENCY_GOLD = "G";
    public static string CURRENCY_SILVER = "S";
    /// <summary>
    /// Builds a RequestResultVO from a pickup or time-reduction reply. On the way it replaces the
    /// held proposal, syncs reward data and copies the grown character's new trust values into
    /// chara_list.
    /// </summary>
    private static RequestResultVO DeserializeResult( Dictionary<string, object> a_result )
    {
        RequestResultVO result = new RequestResultVO();
        result.success_degree = DictionaryUtil.GetString( a_result, "success_degree" );
        result.progress_before = DictionaryUtil.GetInt( a_result, "progress_before" );
        result.progress_after = DictionaryUtil.GetInt( a_result, "progress_after" );
        
        // プレイヤー自身強化情報'
        result.gold_coin_before = DictionaryUtil.GetInt( a_result, "gold_coin_before" );
        result.gold_coin_after = DictionaryUtil.GetInt( a_result, "gold_coin_after" );
        result.silver_coin_before = DictionaryUtil.GetInt( a_result, "silver_coin_before" );
        result.silver_coin_after = DictionaryUtil.GetInt( a_result, "silver_coin_after" );
        result.copper_coin_before = DictionaryUtil.GetInt( a_result, "copper_coin_before" );
        result.copper_coin_after = DictionaryUtil.GetInt( a_result, "copper_coin_after" );
        
        //「絆レベルが上がったら会話シナリオ」の発生
        Dictionary<string, object> trust_up_event = DictionaryUtil.GetDictionary( a_result, "trust_up_event" );
        // The event flag and scenario are set only when trust_up_event is present. Otherwise they
        // keep the RequestResultVO defaults.
        if( trust_up_event != null )
        {
            result.trust_up_event = true;
            result.scenario_id = DictionaryUtil.GetString( trust_up_event, "scenario_id");
        }
        
        // 報酬の順番リスト
        result.reward_order = DictionaryUtil.GetListString( a_result, "reward_order" );
        
        // pickup
        List<Dictionary<string, object>> pickup_reward = DictionaryUtil.GetListDictionary( a_result, "pickup_reward" );
        // The pickup list is parsed with true as the first flag, while the other reward lists
        // below pass false.
        result.pickup_reward = ItemBoxProxy.DeserializeRewardList( pickup_reward, true, true, false, false );
        
        // リストの数分回す
        for( int i = 0; i < result.reward_order.Count; i++ )
        {
            // pickupなら飛ばす
            if( result.reward_order[ i ] == "pickup_reward" ) continue;
            
            // javascript側で指定したAPIResult名称からAPIResultをDictionaryで取得
            List<Dictionary<string, object>> trust_level_up_reward = DictionaryUtil.GetListDictionary( a_result, result.reward_order[ i ] );
            
            // For each reward_order key other than pickup_reward, the list under that key is
            // parsed and only its first reward is kept. For example, ["pickup_reward",
            // "trust_level_up_reward_2"] adds one reward, taken from the second key.
            List<RewardBase> apiResult = ItemBoxProxy.DeserializeRewardList( trust_level_up_reward, false, true, false, false );
            // VOを追加
            result.trust_level_up_reward.Add( apiResult[ 0 ] );
        }

        //キャラ成長パターン返却情報
        result.grown_chara = DeserializeCharaGrowthPatternResonse( DictionaryUtil.GetDictionary( a_result, "chara" ) );
         
        // キャラの会話解禁情報
        result.chara_story_open = DictionaryUtil.GetListDictionary( a_result, "chara_story_open" );
        
        // 提案依頼リストをデシリアライズ
        Dictionary<string, object> api_proposal = DictionaryUtil.GetDictionary( a_result, "proposal" );
        // The held proposal is replaced by the one in this reply, or set to null when the reply
        // has none.
        if( api_proposal != null )
        {
            SVO.request_proposal = RequestProxy.DeserializeSlot( api_proposal );
        }
        else
        {
            SVO.request_proposal = null;
        }
        
        ItemBoxProxy.SyncUserdataFromReward( a_result );
        
        // 成長した仲間の絆レベルと絆を更新..キャラ成長情報参照
        CharaVO charaVO = SVO.chara_list.GetCharaVOByCharaId( result.grown_chara.chara_id);
        // Trust values are copied only when the character is found with a matching id. The on-view
        // character's trust state is then refreshed from the new values.
        if(charaVO != null && charaVO.chara_id == result.grown_chara.chara_id)
        {
            charaVO.trust_level = result.grown_chara.trust_level_after;
            charaVO.trust_exp = result.grown_chara.trust_exp_after;
            charaVO.trust_exp_table = result.grown_chara.trust_exp_table;
            OutGameUtility.ChanegOnViewCharaTrustState();
        }

        return result;
    }

    // キャラ成長情報返却処理
    //------------------------------------------------------------------------
    /// <summary>
    /// キャラ成長情報返却処理
    /// キャラ絆成長情報返却処理よりコールバック
    /// </summary>
    private static CharaGrowthPatternResponseVO DeserializeCharaGrowthPatternResonse( Dictionary<string, object> a_response )
	{
        // The constructor takes sixteen positional arguments, so their order has to match it
        // exactly. GetFailureResult passes the same fields in the same order.
        CharaGrowthPatternResponseVO charactor 
            = new CharaGrowthPatternResponseVO
                ( DictionaryUtil.GetString( a_response, "chara_id" ),           // キャラID
                  DictionaryUtil.GetString( a_response, "chara_group_id" ),     // キャラグループID
                  DictionaryUtil.GetInt( a_response, "level_before" ),          // キャラレベル
                  DictionaryUtil.GetInt( a_response, "level_after" ),           // キャラレベル_After追加
                  DictionaryUtil.GetLong( a_response, "exp" ),                  // Exp
                  DictionaryUtil.GetLong( a_response, "exp_boost_effect" ),     // Exp_boost_effect
                  DictionaryUtil.GetLong( a_response, "exp_buff" ),             // Exp_Buff
                  DictionaryUtil.GetLong( a_response, "exp_buff_boost_effect" ),// Exp_buff_boost_effect

                  DictionaryUtil.GetLong( a_response, "exp_before" ),           // 現在の強化Exp
                  DictionaryUtil.GetLong( a_response, "exp_after" ),            // 成長後強化Exp
                  DictionaryUtil.GetListLong( a_response, "exp_table" ),	    // キャラExp配列
                     
                  DictionaryUtil.GetInt( a_response, "trust_level_before" ),    // キャラ絆成長 (Before)     

                  DictionaryUtil.GetInt( a_response, "trust_level_after" ),     // キャラ絆成長 (After)     
                  DictionaryUtil.GetLong( a_response, "trust_exp_before" ),     // 現点Exp
                  DictionaryUtil.GetLong( a_response, "trust_exp_after" ),      // 成長後Exp
                  DictionaryUtil.GetListLong( a_response, "trust_exp_table" )   //キャラExp配列
                  );
		return charactor;
	}


    public static BaseProxy m_TimeReduction = new BaseProxy();

    /// <summary>
    /// Finishes a running request early by paying currency. The callback follows the same steps as
    /// Pickup, except that presents are parsed after the slot is reset.
    /// </summary>
    public static void TimeReduction( long request_no, string currency_type )
    {
        Dictionary<string, object> api_params = new Dictionary<string, object>();
        api_params.Add( "request_no", request_no );
        // currency_type is sent exactly as given. Nothing here checks it against CURRENCY_GOLD or
        // CURRENCY_SILVER.
        api_params.Add( "currency", currency_type );
        m_TimeReduction.Call( "RequestTimeReduction", api_params,
        ( response ) =>
        {
            if( SVO.IsDummyProxy == true ){ response = Json.Deserialize( TimeReduction_DummyResponse ) as Dictionary<string, object>; }
            SVO.request_result = DeserializeResult( response );
            
            // As in Pickup, the slot must be found while it still holds its ids, before the reset
            // below.
            RequestSlotVO slot_vo = SVO.request_slots.Find( x => x.request_no == request_no );
            
            SVO.request_result.cleared_request_type_id = slot_vo.request_type_id;
            SVO.request_result.cleared_request_id = slot_vo.request_id;
            
            if( SVO.request_result.success_degree != "failure" )
            {
                RequestQuestVO quest = FindQuest( slot_vo.request_type_id, slot_vo.request_id );
                if( quest != null )
                {
                    quest.flag = "cleared";
                    quest.progress = SVO.request_result.progress_after;
                }
            }
            
            SVO.chara_list.GetCharaVOByCharaId( slot_vo.chara_id ).is_salvage = false;
            
            if( slot_vo.chara_id == SVO.user_data.favorite.GetCharaVO( FavoriteCharaIndex.MAIN ).chara_id )
            {
                SVO.user_data.favorite.GetCharaVO( FavoriteCharaIndex.MAIN ).is_salvage = false;
            }
            
            UpdateSubstituteChara(slot_vo.chara_id);

            SVO.complete_request_no.Remove( slot_vo.request_no );
            Save_RenditionPlayedRequestNOs( SVO.complete_request_no );
            slot_vo.status = RequestSlotVO.STATUS_EMPTY;
            slot_vo.request_type_id = string.Empty;
            slot_vo.request_id = string.Empty;
            // ソートする
            SVO.request_slots.Sort( SORT_FROM_STATUS );
            
            // アイテム付与のデシリアライズ
            PresentBoxProxy.AccessoryListDeserialize( response );
            PresentBoxProxy.CharaListDeserialize( response );
            PresentBoxProxy.ItemListDeserialize( response );
            PresentBoxProxy.CharaStoryListDeserialize( response );

            // アイテム付与のデシリアライズ
            ItemBoxProxy.SyncUserdataFromReward( response );
            
            m_TimeReduction.m_callback_task_finish = true;
            
        },
        ( response ) => {
            
            m_TimeReduction.m_callback_task_finish = true;	
        } );
    }

    //------------------------------------------------------------------------
    // request_abort
    //------------------------------------------------------------------------
    
    public static BaseProxy m_Abort = new BaseProxy();

    /// <summary>
    /// Cancels a request. The reply content is ignored: the slot is emptied, the character is
    /// released, the substitute is updated and the proposal is cleared. complete_request_no is not
    /// changed.
    /// </summary>
    public static void Abort( long request_no )
    {
        Dictionary<string, object> api_params = new Dictionary<string, object>();
        api_params.Add( "request_no", request_no );
        
        m_Abort.Call( "RequestAbort", api_params,
        ( response ) =>
        {
            
            // Assumes that Check or List loaded a slot with this request_no, since slot_vo is used
            // without a null check.
            RequestSlotVO slot_vo = SVO.request_slots.Find( x => x.request_no == request_no );
            
            SVO.chara_list.GetCharaVOByCharaId( slot_vo.chara_id ).is_salvage = false;
            
            if( slot_vo.chara_id == SVO.user_data.favorite.GetCharaVO( FavoriteCharaIndex.MAIN ).chara_id )
            {
                SVO.user_data.favorite.GetCharaVO( FavoriteCharaIndex.MAIN ).is_salvage = false;
            }
            
            UpdateSubstituteChara(slot_vo.chara_id);
            
            slot_vo.status = RequestSlotVO.STATUS_EMPTY;
            slot_vo.request_type_id = string.Empty;
            slot_vo.request_id = string.Empty;
            
            SVO.request_proposal = null;
            // ソートする
            SVO.request_slots.Sort( SORT_FROM_STATUS );
            
            m_Abort.m_callback_task_finish = true;
        },
        ( response ) => {
            
            m_Abort.m_callback_task_finish = true;	
        } );
    }


    /// <summary>
    /// Builds a failure result locally, without a server reply. Progress, levels and experience
    /// have equal before and after values and all gains are zero, so showing it reports no change.
    /// </summary>
    private static RequestResultVO GetFailureResult( RequestSlotVO slot )
    {
        RequestResultVO result = new RequestResultVO();
        result.success_degree = "failure";
        
        RequestQuestVO quest = FindQuest( slot.request_type_id, slot.request_id );
        
        // FindQuest must return a quest here, because its progress is read directly.
        result.progress_before = quest.progress;
        result.progress_after = quest.progress;

        result.reward_order = null;

        result.pickup_reward = null;

        // chara_list must contain the slot's character, because its level, exp and trust fields
        // are read directly.
        CharaVO character = SVO.chara_list.GetCharaVOByCharaId(slot.chara_id);
        CharaGrowthPatternResponseVO parsed_result = new
              CharaGrowthPatternResponseVO
              (
                slot.chara_id,           // キャラID
                slot.chara_group_id,     // キャラグループID
                character.level,  // キャラレベル
                character.level,  // キャラレベル
                0,                  // Exp
                0,                  // Exp
                0,                  // Exp
                0,                  // Exp
                character.exp,    // 現在の強化Exp
                character.exp, // 成長後強化Exp
                character.exp_table, // キャラExp配列

                character.trust_level,    // 現在の絆レベル
                character.trust_level,    // 絆レベル
                character.trust_exp,  // 現点Exp
                character.trust_exp,  // 成長後Exp
                character.trust_exp_table  // キャラExp配列
              );

        result.grown_chara = parsed_result;
        return result;
    }

    /// <summary>
    /// Adjusts the substitute after a character comes back. The main favorite returning clears
    /// substitute_chara_id. Otherwise, when the navigator is the current substitute, the returning
    /// character takes its place. In every other case nothing changes.
    /// </summary>
    private static void UpdateSubstituteChara( string requested_chara_id )
    {
        if( requested_chara_id == SVO.user_data.favorite.GetCharaVO( FavoriteCharaIndex.MAIN ).chara_id )
        {
            SVO.user_data.substitute_chara_id = string.Empty;
        }
        else if( SVO.user_data.substitute_chara_id == game_const_mast_Proxy.Get_string( "NAVI_CHARA_ID" ) )
        {
            // The returned character must be in chara_list, because its fields are read without a
            // null check.
            CharaVO requested_chara_vo = SVO.chara_list.GetCharaVOByCharaId( requested_chara_id );
            SVO.user_data.substitute_chara_id = requested_chara_vo.chara_id;
            SVO.user_data.substitute_chara_level = requested_chara_vo.level;
            SVO.user_data.substitute_chara_max_level = requested_chara_vo.max_level;
            SVO.user_data.substitute_chara_trust_level = requested_chara_vo.trust_level;
            SVO.user_data.substitute_chara_trust_state = requested_chara_vo.trust_state;
            SVO.user_data.substitute_chara_costume_id = requested_chara_vo.costume_id;
        }
    }
    
    //------------------------------------------------------------------------
    // request_support
    //------------------------------------------------------------------------
    public static BaseProxy m_Support = new BaseProxy();

    /// <summary>
    /// 依頼の協力（援助）の依頼を表示した際に、ユーザーがキャラ数を選択し、APIを呼び出す。
    /// </summary>
    public static void Support( long request_no, int request_support_id )
    {
        // On success, Support only clears the held proposal. The reply body is not read.
        Dictionary<string, object> api_params = new Dictionary<string, object>();
        api_params.Add( "request_no", request_no );
        api_params.Add( "request_support_id", request_support_id );
        
        m_Support.Call( "RequestSupport", api_params,
        ( response ) =>
        {
            SVO.request_proposal = null;
            
            m_Support.m_callback_task_finish = true;
            
        },
        ( response ) => {
            m_Support.m_callback_task_finish = true;	
        } );
    }
    
    /// <summary>
    /// A single builder shared by every Save call and cleared at its start, so two saves must not
    /// run at the same time.
    /// </summary>
    private static System.Text.StringBuilder requestNOs = new System.Text.StringBuilder();
    /// <summary>
    /// Reads the stored list of played request numbers. A missing or empty value gives an empty
    /// list. Entries that fail long.TryParse are skipped, so "12;x;15" gives [12, 15].
    /// </summary>
    public static List<long> Load_RenditionPlayedRequestNOs()
    {
        List<long> noList = new List<long>();
        string result = PlayerPrefs.GetString( "RenditionPlayedRequestNOs", string.Empty );
        
        if( string.IsNullOrEmpty( result ) == true )
        {
            return noList;
        }
        
        string[] nos = result.Split(';');
        
        for( int i = 0; i < nos.Length; i++ )
        {
            long no;
            if( long.TryParse( nos[ i ], out no ) == false )
            {
                continue;
            }
            noList.Add( no );
        }
        
        return noList;
    }

    /// <summary>
    /// Joins the numbers with ';' and no trailing separator, so [12, 15] is stored as "12;15". An
    /// empty list stores "", which Load reads back as an empty list. PlayerPrefs.Save writes the
    /// value right away.
    /// </summary>
    public static void Save_RenditionPlayedRequestNOs( List<long> a_NOs )
    {
        requestNOs.Length = 0;
        
        for( int i = 0; i < a_NOs.Count; i++ )
        {
            requestNOs.Append( a_NOs[ i ].ToString() );
            if( i != a_NOs.Count - 1 )
            {
                requestNOs.Append(";");
            }
        }
        
        PlayerPrefs.SetString( "RenditionPlayedRequestNOs", requestNOs.ToString() );
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Returns the quest from the first type whose id matches. The search stops at that type even
    /// if the quest is not in it, and the method returns null when no type matches.
    /// </summary>
    public static RequestQuestVO FindQuest( string a_request_type_id, string a_request__id )
    {
        for( int i = 0; i < SVO.request_types.Count; i++ )
        {
            if( SVO.request_types[ i ].request_type_id != a_request_type_id ) continue;
            
            return SVO.request_types[  i ].requests.Find( x => x.request_id == a_request__id );
        }
        return null;
    }
}
