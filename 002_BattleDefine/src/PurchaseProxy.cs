/*
 * Calls the server's purchase sync endpoints and copies the resulting gold coin balance into SVO.
 * Each method creates its own BaseProxy, sends the request and returns that proxy at once, so the
 * caller can poll its m_callback_task_finish. On success, the before and after balances go into
 * SVO.purchase_sync_response and the after value into SVO.user_data.gold_coin. The optional
 * success callback then runs; on failure only the flag is set and the optional failure callback
 * runs. In both cases the flag is set before the caller's callback runs.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;
using System;

/// <summary>
/// ゲーム内通貨(pg=0)決済コードをまとめたクラス
/// </summary>
public class PurchaseProxy
{
    /// <summary>
    /// Plain sync with an empty request body. The stored response carries only the two coin
    /// balances, with no item or purchase count.
    /// </summary>
    public static BaseProxy Sync(Action callbackSuccess = null, Action callbackFailed = null)
    {
        BaseProxy proxy = new BaseProxy();
        Dictionary<string, object> sendData = new Dictionary<string, object>();

        proxy.Call("PurchaseSync", sendData, delegate (Dictionary<string, object> response)
        {
            Dictionary<string, object> gold_coin_dict = DictionaryUtil.GetDictionary(response, "gold_coin");

            int gold_coin_before = DictionaryUtil.GetInt(gold_coin_dict, "gold_coin_before");
            int gold_coin_after = DictionaryUtil.GetInt(gold_coin_dict, "gold_coin_after");

            SVO.purchase_sync_response = new PurchaseSyncResponseVO(gold_coin_before, gold_coin_after);
            SVO.user_data.gold_coin = DictionaryUtil.GetInt(gold_coin_dict, "gold_coin_after");

            // Set before the callback, so a callback that checks the returned proxy already sees
            // it finished.
            proxy.m_callback_task_finish = true;

            if (callbackSuccess != null)
            {
                callbackSuccess();
            }

        }, delegate (Dictionary<string, object> response)
        {
            proxy.m_callback_task_finish = true;

            if (callbackFailed != null)
            {
                callbackFailed();
            }
        });

        return proxy;
    }

    /// <summary>
    /// Sync for one purchased item id. Besides the coins, the stored response keeps only the first
    /// item_got entry (null when there is none) plus purchase_count. The whole item_got array is
    /// merged into the item list.
    /// </summary>
    public static BaseProxy Sync(string sakasho_item_id, Action callbackSuccess = null, Action callbackFailed = null)
    {
        BaseProxy proxy = new BaseProxy();

        #region HTTPリクエスト送信データ
        Dictionary<string, object> sendData = new Dictionary<string, object>();
        sendData.Add("sakasho_item_id", sakasho_item_id);
        #endregion

        proxy.Call("PurchaseSync", sendData, delegate (Dictionary<string, object> response)
        {
            Dictionary<string, object> gold_coin_dict = DictionaryUtil.GetDictionary(response, "gold_coin");

            int gold_coin_before = DictionaryUtil.GetInt(gold_coin_dict, "gold_coin_before");
            int gold_coin_after = DictionaryUtil.GetInt(gold_coin_dict, "gold_coin_after");

            SVO.user_data.gold_coin = DictionaryUtil.GetInt(gold_coin_dict, "gold_coin_after");

            List<Dictionary<string, object>> l_item_got = DictionaryUtil.GetListDictionary(response, "item_got");
            int purchase_count = DictionaryUtil.GetInt(response, "purchase_count");
            // A missing or empty item_got both lead to the branch that stores a null item.
            if (l_item_got != null && l_item_got.Count > 0)
            {
                SVO.purchase_sync_response = new PurchaseSyncResponseVO(gold_coin_before, gold_coin_after, l_item_got[0], purchase_count);
            }
            else
            {
                SVO.purchase_sync_response = new PurchaseSyncResponseVO(gold_coin_before, gold_coin_after, null, purchase_count);
            }

            // If the item master is not loaded yet, ItemListDeserialize returns without merging,
            // though the gold balance above is already updated.
            PresentBoxProxy.ItemListDeserialize(response);

            proxy.m_callback_task_finish = true;

            if (callbackSuccess != null)
            {
                callbackSuccess();
            }

        }, delegate (Dictionary<string, object> response)
        {
            proxy.m_callback_task_finish = true;

            if (callbackFailed != null)
            {
                callbackFailed();
            }
        });

        return proxy;
    }

    /// <summary>
    /// Same flow as the parameterless Sync but against PurchaseSyncKorea, sending the int value in
    /// the request body.
    /// </summary>
    public static BaseProxy SyncKorea(int value, Action callbackSuccess = null, Action callbackFailed = null)
    {
        BaseProxy proxy = new BaseProxy();
        Dictionary<string, object> sendData = new Dictionary<string, object>();
        sendData.Add("value", value);

        proxy.Call("PurchaseSyncKorea", sendData, delegate (Dictionary<string, object> response)
        {
            Dictionary<string, object> gold_coin_dict = DictionaryUtil.GetDictionary(response, "gold_coin");

            int gold_coin_before = DictionaryUtil.GetInt(gold_coin_dict, "gold_coin_before");
            int gold_coin_after = DictionaryUtil.GetInt(gold_coin_dict, "gold_coin_after");

            SVO.purchase_sync_response = new PurchaseSyncResponseVO(gold_coin_before, gold_coin_after);
            SVO.user_data.gold_coin = DictionaryUtil.GetInt(gold_coin_dict, "gold_coin_after");

            proxy.m_callback_task_finish = true;

            if (callbackSuccess != null)
            {
                callbackSuccess();
            }

        }, delegate (Dictionary<string, object> response)
        {
            proxy.m_callback_task_finish = true;

            if (callbackFailed != null)
            {
                callbackFailed();
            }
        });

        return proxy;
    }
}
