/*
 * Sends gold-shop purchase requests to the server through BaseProxy and copies each result into
 * the shared SVO state. Every method builds an argument dictionary, hands it to a new BaseProxy
 * together with a success delegate and a failure delegate, and returns that proxy so the caller
 * can watch its m_callback_task_finish flag. On success the delegate writes the coin balances, and
 * any bought item or capacity data, from the response into SVO. When SVO.IsDummyProxy is set, the
 * delegate first replaces the server response with one of the canned JSON bodies below. Both
 * delegates end by setting m_callback_task_finish, so the flag turns true on either outcome.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class GoldShopProxy {

    /// <summary>
    /// Canned JSON bodies used in dummy mode, parsed with MiniJSON. They are parsed only inside the
    /// success delegates, and never on the failure path.
    /// </summary>
    private const string List_DummyResponse = "{\"goldshop\": [{\"category\": \"addaccessorybox\",\"cost\": 1},{\"category\": \"continuegame\",\"cost\": 1}]}";
    private const string ContinueGame_DummyResponse = "{\"gold_coin_before\":13,\"gold_coin_after\":10}";
    private const string CoopContinueGame_DummyResponse = "{\"gold_coin_before\":13,\"gold_coin_after\":10,\"silver_coin_before\":200,\"silver_coin_after\":200}";
    private const string QuestKey_DummyResponse = "{\"gold_coin_before\":13,\"gold_coin_after\":10}";
    private const string AddAccessory_DummyResponse = "{\"gold_coin_before\":13,\"gold_coin_after\":10}";

    /// <summary>
    /// Requests the shop item list with no arguments and rebuilds SVO.gold_shop from the "goldshop"
    /// array. The old list is replaced, not merged.
    /// </summary>
    public static BaseProxy List() {
        BaseProxy m_list = new BaseProxy();

        Dictionary<string, object> arg = new Dictionary<string, object>();

        m_list.Call(
            "GoldShopList", 
            arg,
            delegate( Dictionary<string, object> response ){
            // The swap happens inside the success delegate, so dummy data is used only when Call
            // reports success.
            if (SVO.IsDummyProxy) {
                response = Json.Deserialize(List_DummyResponse) as Dictionary<string, object>;
            }

            // One GoldShopVO is built per array entry, in response order. An empty array still
            // replaces SVO.gold_shop, with an empty list.
            List<GoldShopListVO.GoldShopVO> gold_shop_list = new List<GoldShopListVO.GoldShopVO>();
            List<Dictionary<string, object>> gold_shop_list_res = DictionaryUtil.GetListDictionary(response, "goldshop");

            foreach (Dictionary<string, object> res_data in gold_shop_list_res) {
                var gold_shop = new GoldShopListVO.GoldShopVO();
                gold_shop.category = DictionaryUtil.GetString(res_data, "category");
                gold_shop.gold_coin = DictionaryUtil.GetInt(res_data, "gold_coin");
                gold_shop.silver_coin = DictionaryUtil.GetInt(res_data, "silver_coin");
                gold_shop.apply_num = DictionaryUtil.GetInt(res_data, "apply_num");
                gold_shop_list.Add(gold_shop);
            }

            SVO.gold_shop = new GoldShopListVO(gold_shop_list);

            // Set after SVO.gold_shop is assigned, so a caller that sees the flag can already read
            // the new list.
            m_list.m_callback_task_finish = true;
			},
            delegate( Dictionary<string, object> response ){
				// Failure leaves SVO.gold_shop as it was but still marks the task finished.
				m_list.m_callback_task_finish = true;
			}
		);

        return m_list;
    }

    /// <summary>
    /// Pays to continue the current quest. The quest number comes from the stored quest-start
    /// response in SVO, so a quest must have been started first. isGold selects
    /// OutGameConst.gold_coin and false selects silver_coin; the same choice is used by every
    /// method below.
    /// </summary>
    public static BaseProxy ContinueGame(bool isGold) {
        BaseProxy m_ContinueGame = new BaseProxy();

        Dictionary<string, object> arg = new Dictionary<string, object>();
        arg.Add("quest_no", SVO.m_QuestStartResponseVO.quest_no);
        arg.Add("coin_type", isGold ? OutGameConst.gold_coin : OutGameConst.silver_coin);

        m_ContinueGame.Call(
            "GoldShopContinueGame",
            arg,
            delegate( Dictionary<string, object> response ){
                if (SVO.IsDummyProxy) {
                    response = Json.Deserialize(ContinueGame_DummyResponse) as Dictionary<string, object>;
                }

                // Both balances are overwritten with the server's after-values, whichever coin
                // type was spent.
                SVO.user_data.gold_coin = DictionaryUtil.GetInt(response, "gold_coin_after");
                SVO.user_data.silver_coin = DictionaryUtil.GetInt(response, "silver_coin_after");

                m_ContinueGame.m_callback_task_finish = true;
			},
            delegate( Dictionary<string, object> response ){
				m_ContinueGame.m_callback_task_finish = true;
			}
		);

        return m_ContinueGame;
    }

    /// <summary>
    /// Co-op form of ContinueGame: it sends coop_quest_no as a string under its own key to a
    /// different API, and applies the response the same way.
    /// </summary>
    public static BaseProxy CoopContinueGame(bool isGold) {
        BaseProxy m_CoopContinueGame = new BaseProxy();

        Dictionary<string, object> arg = new Dictionary<string, object>();
        arg.Add("coop_quest_no", SVO.m_QuestStartResponseVO.coop_quest_no.ToString());
        arg.Add("coin_type", isGold ? OutGameConst.gold_coin : OutGameConst.silver_coin);

        m_CoopContinueGame.Call(
            "CoopGoldShopContinueGame",
            arg,
            delegate( Dictionary<string, object> response ){
                if (SVO.IsDummyProxy) {
                    response = Json.Deserialize(CoopContinueGame_DummyResponse) as Dictionary<string, object>;
                }

                SVO.user_data.gold_coin = DictionaryUtil.GetInt(response, "gold_coin_after");
                SVO.user_data.silver_coin = DictionaryUtil.GetInt(response, "silver_coin_after");

                m_CoopContinueGame.m_callback_task_finish = true;
			},
            delegate( Dictionary<string, object> response ){
				m_CoopContinueGame.m_callback_task_finish = true;
			}
		);

        return m_CoopContinueGame;
    }

    /// <summary>
    /// Buys a quest key. Besides the balances, it replaces SVO.user_data.quest_key with the object
    /// that MemberProxy.DeserializeMandateVO builds from the response's quest_key dictionary.
    /// </summary>
    public static BaseProxy QuestKey(bool isGold) {
        BaseProxy m_Recover = new BaseProxy();

        Dictionary<string, object> arg = new Dictionary<string, object>();
        arg.Add("coin_type", isGold ? OutGameConst.gold_coin : OutGameConst.silver_coin);

        m_Recover.Call(
            "GoldShopQuestKey",
            arg,
            delegate( Dictionary<string, object> response ){
                if (SVO.IsDummyProxy) {
                    response = Json.Deserialize(QuestKey_DummyResponse) as Dictionary<string, object>;
                }

                SVO.user_data.gold_coin = DictionaryUtil.GetInt(response, "gold_coin_after");
                SVO.user_data.silver_coin = DictionaryUtil.GetInt(response, "silver_coin_after");
                SVO.user_data.quest_key = MemberProxy.DeserializeMandateVO(DictionaryUtil.GetDictionary(response, "quest_key"));

                m_Recover.m_callback_task_finish = true;
			},
            delegate( Dictionary<string, object> response ){
				m_Recover.m_callback_task_finish = true;
			}
		);

        return m_Recover;
    }

    /// <summary>
    /// isSkill chooses both the API (skill or equipment accessory box) and which pair of capacity
    /// fields in SVO.user_data gets updated.
    /// </summary>
    public static BaseProxy AddAccessoryBox(bool isSkill, bool isGold) {
        BaseProxy m_AddAccessoryBox = new BaseProxy();

        Dictionary<string, object> arg = new Dictionary<string, object>();
        arg.Add("coin_type", isGold ? OutGameConst.gold_coin : OutGameConst.silver_coin);

        m_AddAccessoryBox.Call(
            isSkill ? "GoldShopAddSklAccessoryBox" : "GoldShopAddEquAccessoryBox",
            arg,
            delegate( Dictionary<string, object> response ){
                if (SVO.IsDummyProxy) {
                    response = Json.Deserialize(AddAccessory_DummyResponse) as Dictionary<string, object>;
                }

                SVO.user_data.gold_coin = DictionaryUtil.GetInt(response, "gold_coin_after");
                SVO.user_data.silver_coin = DictionaryUtil.GetInt(response, "silver_coin_after");

                if (isSkill) {
                    SVO.user_data.max_skl_accessory_cnt = DictionaryUtil.GetInt(response, "max_skl_accessory_cnt_after");
                    SVO.user_data.max_skl_accessory_cnt_limit = DictionaryUtil.GetInt(response, "max_skl_accessory_cnt_limit");
                    // The whole response, not just the counters, goes to the extension VO
                    // constructor; the equipment branch does the same.
                    SVO.skill_extension_response = new SkillExtensionResponseVO(response);
                } else {
                    SVO.user_data.max_equ_accessory_cnt = DictionaryUtil.GetInt(response, "max_equ_accessory_cnt_after");
                    SVO.user_data.max_equ_accessory_cnt_limit = DictionaryUtil.GetInt(response, "max_equ_accessory_cnt_limit");
                    SVO.equip_extension_response = new EquipExtensionResponseVO(response);
                }

                m_AddAccessoryBox.m_callback_task_finish = true;
			},
            delegate( Dictionary<string, object> response ){
				m_AddAccessoryBox.m_callback_task_finish = true;
			}
		);

        return m_AddAccessoryBox;
    }

    /// <summary>
    /// Buys an experience boost. It works like QuestKey but calls GoldShopExpBoost and stores the
    /// exp_boost dictionary. In dummy mode it uses the QuestKey canned body.
    /// </summary>
    public static BaseProxy ExpBoost(bool isGold ) {
        BaseProxy m_Recover = new BaseProxy();

        Dictionary<string, object> arg = new Dictionary<string, object>();
        arg.Add("coin_type", isGold ? OutGameConst.gold_coin : OutGameConst.silver_coin);

        m_Recover.Call(
            "GoldShopExpBoost",
            arg,
            delegate( Dictionary<string, object> response ){
                if (SVO.IsDummyProxy) {
                    response = Json.Deserialize(QuestKey_DummyResponse) as Dictionary<string, object>;
                }

                SVO.user_data.gold_coin = DictionaryUtil.GetInt(response, "gold_coin_after");
                SVO.user_data.silver_coin = DictionaryUtil.GetInt(response, "silver_coin_after");
                SVO.user_data.exp_boost = MemberProxy.DeserializeMandateVO(DictionaryUtil.GetDictionary(response, "exp_boost"));

                m_Recover.m_callback_task_finish = true;
			},
            delegate( Dictionary<string, object> response ){
				m_Recover.m_callback_task_finish = true;
			}
		);

        return m_Recover;
    }
}
