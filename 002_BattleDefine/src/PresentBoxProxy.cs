/*
 * Sends the present-box requests to the server and folds each response into the shared SVO state.
 * These requests cover listing, receiving chosen presents, receiving all, history, and direct
 * sale. Each *_Call method builds a send dictionary and calls its static BaseProxy. Its callbacks
 * parse the response and then set that proxy's m_callback_task_finish, so a caller polling the
 * flag knows the request is done. The receive paths share the accessory, chara, item and story
 * merge helpers, run in that order so story unlocks look up charas already merged. With
 * SVO.IsDummyProxy set, list, history and sale responses are swapped for the embedded JSON, and
 * receive responses are dropped.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;
using System;

public class PresentBoxProxy
{

    /// <summary>
    /// Canned GetPresentList response used instead of the server reply in dummy mode. It has the
    /// shape DeserializePresent reads: total_count plus a present array whose entries each carry a
    /// nested present reward array.
    /// </summary>
    private const string DummyList_Present = "{\"total_count\":5,\"present\":[{\"present_id\":5210,\"reward_order\":[\"present\"],\"receive_time\":1444730814000,\"expire_time\":1447322814000,\"message\":\"デバッグ送信です\",\"present\":[{\"reward_type\":\"item\",\"item_id\":\"i00001\",\"param\":1,\"item_type\":\"soul\",\"cnt\":1}]}]}";
    /// <summary>
    /// Canned history response for dummy mode, shaped like the list response but with open_time
    /// filled in.
    /// </summary>
    private const string DummyList_History = "{\"total_count\":26,\"present\":[{\"present_id\":5247,\"reward_order\":[\"present\"],\"receive_time\":1445499328000,\"open_time\":1445824617000,\"expire_time\":1448091328000,\"message\":\"デバッグ送信です\",\"present\":[{\"reward_type\":\"item\",\"item_id\":\"i00001\",\"param\":1,\"item_type\":\"soul\",\"cnt\":1}]}]}";
    /// <summary>
    /// Canned direct-sale response holding just the two balances DirectSale_Call reads.
    /// </summary>
    private const string DummyDirectSale_History = "{\"copper_coin_before\":1500,\"copper_coin_after\":2000}";

    /// <summary>
    /// Requests one page of the present box, optionally filtered by category. Types 1 to 4 send a
    /// present_type filter, type 5 returns before any request is made, and 0, -1 or any other value
    /// sends no filter. Parsed presents go into the caller's presentList when given, and always
    /// into a fresh SVO.m_PresentList.
    /// </summary>
    public static void GetPresentList_Call(PresentListVO presentList = null, int pageNum = -1, int type = -1){
        Dictionary<string, object> sendData = new Dictionary<string, object>();

        switch(type){
            case 1:
                sendData.Add("present_type", "chara");
                break;
            case 2:
                sendData.Add("present_type", "skl");
                break;
            case 3:
                sendData.Add("present_type", "equ");
                break;
            case 4:
                sendData.Add("present_type", "etc");
                break;
            case 5:
                return;
            default:
                break;
        }

        // range_from is the 1-based index of the first present on a 10-item page: pageNum 3 gives
        // (3-1)*10+1 = 21. It is added when a type is given, while count below is added when a
        // page is given.
        if (type != -1){
            sendData.Add("range_from", (pageNum-1)*10+1);
        }
        // Page size is 10, the same stride range_from uses.
        if(pageNum != -1){
            sendData.Add("count", 10);
        }

        m_GetPresentList.Call("GetPresentList", sendData, delegate(Dictionary<string, object> response) {
            // Clearing first makes the caller's list hold only this response's page instead of
            // appending to earlier pages.
            if(presentList != null){
                presentList.presents.Clear();
            }

            // SVO.m_PresentList is replaced on every successful response, so it also reflects only
            // the latest page.
            SVO.m_PresentList = new PresentListVO();

            // In dummy mode the server reply is discarded and the canned list is parsed instead.
            if(SVO.IsDummyProxy){
                response = Json.Deserialize(DummyList_Present) as Dictionary<string, object>;
            }

            List<Dictionary<string, object>> l_preset = DictionaryUtil.GetListDictionary(response, "present");
            for(int i = 0; i < l_preset.Count; i++)
            {
                // The same PresentVO instance goes into both lists, so a later change to it shows
                // in both.
                PresentVO l_present = DeserializePresent(l_preset[i]);
                if(presentList != null){
                    presentList.presents.Add(l_present);
                }
                SVO.m_PresentList.presents.Add(l_present);
            }
            
            int l_total = DictionaryUtil.GetInt(response, "total_count");
            // Only an unfiltered request (type 0 or -1) updates the user's present count; a
            // filtered total would count just one category.
            if(type == 0 || type == -1){
                SVO.user_data.present_cnt = l_total;
            }
            Debug.Log("type: " + type + ", total: " + l_total);
            if(presentList != null){
                presentList.total_count = l_total;
            }

            m_GetPresentList.m_callback_task_finish = true;
        }, delegate(Dictionary<string, object> response) {
            m_GetPresentList.m_callback_task_finish = true;
        });
    }
    public static BaseProxy m_GetPresentList = new BaseProxy();

    public static int RECEIVE_ALL_MAX_NUM = 0;


    /// <summary>
    /// Receives the presents with the given ids. With a uiCtrl, the callback fills its success/fail
    /// ids, message and reward list, merges accessories, charas, items and story unlocks into SVO,
    /// and syncs user data. Without a uiCtrl, only the finish flag is set and nothing from the
    /// response is merged.
    /// </summary>
    public static void ReceivePresent_Call(List<long> presentIds, PresentBoxUICtrl uiCtrl = null)
    {
        Dictionary<string, object> sendData = new Dictionary<string, object>();
        sendData.Add("present_id", presentIds);

        Debug.Log(DictionaryUtil.GetListInt(sendData, "present_id"));
        m_ReceivePresent.Call("ReceivePresent", sendData, delegate(Dictionary<string, object> response)
        {
            // In dummy mode the response is dropped before any state is touched.
            if(SVO.IsDummyProxy){
                return;
            }
            if(uiCtrl != null){
                uiCtrl.success_present_id = DictionaryUtil.GetListLong(response, "success_present_id");
                uiCtrl.fail_present_id = DictionaryUtil.GetListLong(response, "fail_present_id");
                uiCtrl.message = DictionaryUtil.GetString(response, "message");

                // 報酬情報
                List<Dictionary<string, object>> l_present = DictionaryUtil.GetListDictionary(response, "present");
                uiCtrl.rewardList = ItemBoxProxy.DeserializeRewardList(l_present, false, true, false, false);
                
                // レスポンスbody：アクセサリ取得情報
                AccessoryListDeserialize(response, uiCtrl);
                // レスポンスbody：カード取得情報
                CharaListDeserialize(response);
                // レスポンスbody：アイテム取得情報
                ItemListDeserialize(response);

                //レスポンスbody：カードストーリー取得情報
                CharaStoryListDeserialize(response);

                // The present array is deserialized a second time only to look for a
                // CharaRewardVO. The first one found clears SVO.m_CallCharaProxyList and ends the
                // scan.
                List<Dictionary<string, object>> l_evolution_present = DictionaryUtil.GetListDictionary(response, "present");
                List<RewardBase> l_evolutionReward = ItemBoxProxy.DeserializeRewardList(l_evolution_present, false, true, false, false);
                for (int j = 0; j < l_evolutionReward.Count; j++)
                {
                    CharaRewardVO l_CharaReward = l_evolutionReward[j] as CharaRewardVO;
                    if (l_CharaReward != null)
                    {
                        SVO.m_CallCharaProxyList = false; // 進化が必要なので、あとからキャラプロキシから情報を入手したい
                        break;
                    }
                }
                // Runs after the per-category merges, once the accessory, chara and item lists
                // hold the received entries.
                ItemBoxProxy.SyncUserdataFromReward(response);
        
                m_ReceivePresent.m_callback_task_finish = true;
            }else{
                m_ReceivePresent.m_callback_task_finish = true;
            }
        }, delegate(Dictionary<string, object> response)
        {
            Debug.Log("Receive Failed.");
            m_ReceivePresent.m_callback_task_finish = true;
        });
    }

    /// <summary>
    /// Appends each accessory_got entry to SVO.accessory_list. When uiCtrl is given, it also adds
    /// each entry to uiCtrl's accessoryList, which is cleared first. The UI list therefore shows
    /// only this batch, while the global list keeps growing. Entries are not checked for duplicates
    /// here.
    /// </summary>
    public static void AccessoryListDeserialize(Dictionary<string, object> a_response, PresentBoxUICtrl uiCtrl = null)
    {
        // アクセサリ情報
        List<Dictionary<string, object>> l_accessory_list = DictionaryUtil.GetListDictionary(a_response, "accessory_got");
        if(uiCtrl != null){
            uiCtrl.accessoryList.accessory.Clear();
        }
        for (int i = 0; i < l_accessory_list.Count; i++)
        {
            AccessoryVO l_accessoryVO = AccessoryProxy.ListDeserialize_accessory(l_accessory_list[i]);
            if(uiCtrl != null){
                uiCtrl.accessoryList.accessory.Add(l_accessoryVO);
            }
            SVO.accessory_list.accessory.Add(l_accessoryVO);
        }
    }

    /// <summary>
    /// Merges chara_got into SVO.chara_list. An unknown chara_id is appended, and a known one is
    /// replaced in place by the freshly deserialized CharaVO. The inner loop does not break, so
    /// every slot with that id is overwritten.
    /// </summary>
    public static void CharaListDeserialize(Dictionary<string, object> a_response)
    {
        // カード情報
        List<Dictionary<string, object>> l_chara_list = DictionaryUtil.GetListDictionary(a_response, "chara_got");
        for (int i = 0; i < l_chara_list.Count; i++)
        {
            CharaVO l_charaVO = CharaProxy.ListDeserialize_chara(l_chara_list[i], true);

            if (!CharaProxy.IsSameCharaInList(l_charaVO.chara_id))
            {
                SVO.chara_list.chara.Add(l_charaVO);
            }
            else
            {
                for (int j = 0; j < SVO.chara_list.chara.Count; j++)
                {
                    if (l_charaVO.chara_id == SVO.chara_list.chara[j].chara_id)
                    {
                        SVO.chara_list.chara[j] = l_charaVO;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Requires the item master to be loaded. Otherwise it logs a warning and returns without
    /// merging anything, since the later sort reads m_item_mast_VO.no.
    /// </summary>
    public static void ItemListDeserialize(Dictionary<string, object> a_response)
    {
        if (!item_mast_Proxy.mfIsLoadFinish())
        {
            new BaseDebug().LogWarning("item_mast not Ready!!");
            return;
        }

        // アイテム情報
        List<Dictionary<string, object>> l_item_list = DictionaryUtil.GetListDictionary(a_response, "item_got");
        bool l_sort = false;
        for (int i = 0; i < l_item_list.Count; i++)
        {
            ItemVO l_itemVO = ItemBoxProxy.ListDeserializeItemPresentBox(l_item_list[i]);

            // A substring test, so "cos" anywhere in the item id matches, not only at the start.
            if (0 <= l_itemVO.item_id.IndexOf("cos"))
            {
                SVO.m_CallCharaProxyList = false; // おそらくコスチュームで進化素材が増えるので、あとからキャラプロキシから情報を入手したい
            }

            // A known id only has its stored count raised by the received cnt. An unknown id is
            // appended and marks the list for re-sorting.
            if (ItemBoxProxy.IsSameItemIdInList(l_itemVO.item_id))
            {
                ItemBoxProxy.AfterCountInList(l_itemVO.item_id, l_itemVO.cnt);
            }
            else
            {
                System.Collections.Generic.List<ItemVO> l_itemVOList = SVO.item_list.items;
                l_itemVOList.Add(l_itemVO);
                l_sort = true;
            }
        }

        if (l_sort)
        {
            // Sorts ascending by master no, once after the loop and only if something was
            // appended. The subtraction comparator gives, for no 5 vs 12, 5-12 = -7, so 5 sorts
            // first.
            SVO.item_list.items.Sort((itemA, itemB) => itemA.m_item_mast_VO.no - itemB.m_item_mast_VO.no);
        }
    }

    /// <summary>
    /// Reads the chara_story_open array and hands it to the list overload.
    /// </summary>
    public static void CharaStoryListDeserialize(Dictionary<string, object> a_response)
    {
        List<Dictionary<string, object>> l_stories = DictionaryUtil.GetListDictionary(a_response, "chara_story_open");
        CharaStoryListDeserialize(l_stories);
    }
    /// <summary>
    /// Each story is matched to its chara by the chara_id in its condition master. Stories whose
    /// chara is not in SVO.chara_list are skipped, so charas must be merged before this runs.
    /// </summary>
    public static void CharaStoryListDeserialize(List<Dictionary<string, object>> a_dictionary)
    {
        for (int i = 0; i < a_dictionary.Count; i++)
        {
            Dictionary<string, object> l_dictionary = a_dictionary[i];

            CharaStoryVO l_story = CharaProxy.ListDeserialize_CharaStory(l_dictionary, false);
            CharaVO l_chara = SVO.chara_list.GetCharaVOByCharaId(l_story.m_chara_story_condition_mast_VO.chara_id);
            if (l_chara != null)
            {
                SetStoryOpen(l_chara, l_story);
            }
        }
    }

    /// <summary>
    /// Marks the story unread. It is opened only when the chara meets both the level and trust
    /// requirements: a story needing level 20 and trust 3 stays closed for a level 25 chara with
    /// trust 2.
    /// </summary>
    static void SetStoryOpen(CharaVO chara, CharaStoryVO story)
    {
        story.read = false;

        if(story.m_chara_story_condition_mast_VO.chara_level > chara.level ||
           story.m_chara_story_condition_mast_VO.chara_trust_level > chara.trust_level){
            story.open = false;
        }else{
            story.open = true;
        }

        // Main and costume stories replace the entry with the same scenario_id and are dropped if
        // none matches. Sub and awake stories are appended without a duplicate check, and any
        // other scenario type is ignored.
        if(story.m_chara_story_condition_mast_VO.scenario_type == CharaStoryVO.SCENARIO_TYPE_MAIN){
            for (int i = 0; i < chara.chara_story.main.Count; i++)
            {
                if (chara.chara_story.main[i].scenario_id == story.scenario_id)
                {
                    chara.chara_story.main[i] = story;
                    break;
                }
            }
        }else if(story.m_chara_story_condition_mast_VO.scenario_type == CharaStoryVO.SCENARIO_TYPE_SUB){
            chara.chara_story.sub.Add(story);
        }else if(story.m_chara_story_condition_mast_VO.scenario_type == CharaStoryVO.SCENARIO_TYPE_COSTUME){
            for (int i = 0; i < chara.chara_story.costume.Count; i++)
            {
                if (chara.chara_story.costume[i].scenario_id == story.scenario_id)
                {
                    chara.chara_story.costume[i] = story;
                    break;
                }
            }
        }else if(story.m_chara_story_condition_mast_VO.scenario_type == CharaStoryVO.SCENARIO_TYPE_AWAKE){
            chara.chara_story.awake.Add(story);
        }
    }

    public static BaseProxy m_ReceivePresent = new BaseProxy();

    /// <summary>
    /// Receives every present in one request with an empty body. With no UI target, it merges the
    /// response straight into SVO. A non-empty server message is shown in the common dialog with
    /// one OK button that closes it.
    /// </summary>
    public static void ReceiveAllPresent_Call()
    {
        Dictionary<string, object> sendData = new Dictionary<string, object>();

        m_ReceiveAllPresent.Call("ReceiveAllPresent", sendData, delegate(Dictionary<string, object> response)
        {
            if(SVO.IsDummyProxy){
                return;
            }

            string message = DictionaryUtil.GetString(response, "message");
            if(!string.IsNullOrEmpty(message)){
                SA.m_CommonDialogCtrl.OpenRq(
                    1,
                    text_mast_Proxy.Get_string("PRESENT_BOX_RECEIVE_CONFIRM"),
                    message,
                    false,
                    string.Empty,
                    null,
                    true ,
                    text_mast_Proxy.Get_string("TEXT_OK"),
                    SA.m_CommonDialogCtrl.CloseRq
                    );
            }

            Debug.Log("ReceiveAll Success.");;

            // レスポンスbody：アクセサリ取得情報
            AccessoryListDeserialize(response);
            // レスポンスbody：カード取得情報
            CharaListDeserialize(response);
            // レスポンスbody：アイテム取得情報
            ItemListDeserialize(response);

            //レスポンスbody：カードストーリー取得情報
            CharaStoryListDeserialize(response);

            // Same CharaRewardVO scan as in ReceivePresent_Call; a chara reward clears
            // SVO.m_CallCharaProxyList.
            List<Dictionary<string, object>> l_evolution_present = DictionaryUtil.GetListDictionary(response, "present");
            List<RewardBase> l_evolutionReward = ItemBoxProxy.DeserializeRewardList(l_evolution_present, false, true, false, false);
            for (int j = 0; j < l_evolutionReward.Count; j++)
            {
                CharaRewardVO l_CharaReward = l_evolutionReward[j] as CharaRewardVO;
                if (l_CharaReward != null)
                {
                    SVO.m_CallCharaProxyList = false; // 進化が必要なので、あとからキャラプロキシから情報を入手したい
                    break;
                }
            }
            ItemBoxProxy.SyncUserdataFromReward(response);

            m_ReceiveAllPresent.m_callback_task_finish = true;
        }, delegate(Dictionary<string, object> response)
        {
            Debug.Log("Receive Failed.");
            m_ReceiveAllPresent.m_callback_task_finish = true;
        });
    }
    public static BaseProxy m_ReceiveAllPresent = new BaseProxy();


    public static BaseProxy m_GetReceiveHistoryList = new BaseProxy();
    /// <summary>
    /// Fetches one page of already received presents, 10 per page starting at (pageNum-1)*10+1.
    /// presentList must not be null, because the callback clears and fills it. Unlike
    /// GetPresentList_Call, nothing in SVO is updated.
    /// </summary>
    public static void GetReceiveHistoryList_Call(int pageNum, PresentListVO presentList)
    {
        Dictionary<string, object> sendData = new Dictionary<string, object>();
        sendData.Add("range_from", (pageNum-1)*10+1);
        sendData.Add("count", 10);
        m_GetReceiveHistoryList.Call("GetReceiveHistoryList", sendData, delegate(Dictionary<string, object> response)
        {
            presentList.presents.Clear();

            if(SVO.IsDummyProxy){
                response = Json.Deserialize(DummyList_History) as Dictionary<string, object>;
            }

            DeserializeHistoryPresentList(response, presentList);

            m_GetReceiveHistoryList.m_callback_task_finish = true;
        }, delegate(Dictionary<string, object> response)
        {
            m_GetReceiveHistoryList.m_callback_task_finish = true;
        });
    }

    /// <summary>
    /// Sets the list's total_count from the response, then appends the parsed presents to it.
    /// </summary>
    private static void DeserializeHistoryPresentList(Dictionary<string, object> a_response, PresentListVO presentList)
    {
        presentList.total_count = DictionaryUtil.GetInt(a_response, "total_count");

        List<Dictionary<string, object>> l_preset = DictionaryUtil.GetListDictionary(a_response, "present");
        DeserializePresents(l_preset, presentList.presents);

    }

    /// <summary>
    /// Appends to a_list without clearing it; GetReceiveHistoryList_Call clears the list
    /// beforehand. Each entry gets the same field mapping as DeserializePresent, including its
    /// nested reward list.
    /// </summary>
    private static void DeserializePresents(List<Dictionary<string, object>> a_response, List<PresentVO> a_list)
    {

        foreach (var l_preset in a_response)
        {
            PresentVO l_present = new PresentVO();
            l_present.present_id = DictionaryUtil.GetLong(l_preset, "present_id");
            l_present.message = DictionaryUtil.GetString(l_preset, "message");
            l_present.receive_time = DictionaryUtil.GetLong(l_preset, "receive_time");
            l_present.expire_time = DictionaryUtil.GetLong(l_preset, "expire_time");
            l_present.open_time = DictionaryUtil.GetLong(l_preset, "open_time");
            l_present.reward_order = DictionaryUtil.GetListString(l_preset, "reward_order");
            l_present.receive_status = DictionaryUtil.GetString(l_preset, "receive_status");

            List<Dictionary<string, object>> l_list_present = DictionaryUtil.GetListDictionary(l_preset, "present");
            l_present.present = ItemBoxProxy.DeserializeRewardList(l_list_present, false, true, false, false);

            a_list.Add(l_present);
        }
    }

    /// <summary>
    /// Builds a single PresentVO so GetPresentList_Call can add one instance to both the caller's
    /// list and SVO.m_PresentList.
    /// </summary>
    private static PresentVO DeserializePresent(Dictionary<string, object> l_present){
        PresentVO l_preset_vo = new PresentVO();
        l_preset_vo.present_id = DictionaryUtil.GetLong(l_present, "present_id");
        l_preset_vo.message = DictionaryUtil.GetString(l_present, "message");
        l_preset_vo.receive_time = DictionaryUtil.GetLong(l_present, "receive_time");
        l_preset_vo.expire_time = DictionaryUtil.GetLong(l_present, "expire_time");
        l_preset_vo.open_time = DictionaryUtil.GetLong(l_present, "open_time");
        l_preset_vo.reward_order = DictionaryUtil.GetListString(l_present, "reward_order");
        l_preset_vo.receive_status = DictionaryUtil.GetString(l_present, "receive_status");

        List<Dictionary<string, object>> l_list_present = DictionaryUtil.GetListDictionary(l_present, "present");
        l_preset_vo.present = ItemBoxProxy.DeserializeRewardList(l_list_present, false, true, false, false);
        return l_preset_vo;
    }

    /// <summary>
    /// Sort comparison that puts the newest receive_time first: a later time returns -1 so it sorts
    /// ahead. The same present_id, or an equal time, returns 0.
    /// </summary>
    private static int CompareReceiveTime(PresentVO a, PresentVO b){
        if (a.present_id == b.present_id)
        {
            return 0;
        }
        else if (a.receive_time < b.receive_time)
        {
            return 1;
        }
        else if (a.receive_time > b.receive_time)
        {
            return -1;
        }

        return 0;
    }
    /// <summary>
    /// Same ordering as CompareReceiveTime but by open_time, newest opened first.
    /// </summary>
    private static int CompareOpenTime(PresentVO a, PresentVO b){
        if (a.present_id == b.present_id)
        {
            return 0;
        }
        else if (a.open_time < b.open_time)
        {
            return 1;
        }
        else if (a.open_time > b.open_time)
        {
            return -1;
        }
        return 0;
    }
    /// <summary>
    /// Sells the given presents directly for copper coins. The callback clears
    /// SVO.m_AccessorySaleResponseVO, stores the before and after balances in it, and sets the
    /// user's copper_coin to the after value.
    /// </summary>
    public static void DirectSale_Call(List<long> presentIdList)
    {
        Dictionary<string, object> sendData = new Dictionary<string, object>();
        sendData.Add("present_id", presentIdList);

        m_DirectSale.Call("DirectSale", sendData, delegate(Dictionary<string, object> response)
        {
            if(SVO.IsDummyProxy){
                response = Json.Deserialize(DummyDirectSale_History) as Dictionary<string, object>;
            }
            SVO.m_AccessorySaleResponseVO.Clear(); // 古いデータを削除
            SVO.m_AccessorySaleResponseVO.copper_coin_before = DictionaryUtil.GetLong(response, "copper_coin_before");
            SVO.m_AccessorySaleResponseVO.copper_coin_after = DictionaryUtil.GetLong(response, "copper_coin_after");
            SVO.user_data.copper_coin = SVO.m_AccessorySaleResponseVO.copper_coin_after;

            m_DirectSale.m_callback_task_finish = true;
        }, delegate(Dictionary<string, object> response)
        {
            m_DirectSale.m_callback_task_finish = true;
        });
    }
    public static BaseProxy m_DirectSale = new BaseProxy();
}
