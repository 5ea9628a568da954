/*
 * Sends two requests: "CbtRewardSearch" with a uid, and "CbtRewardDelete" with a uid and memid.
 * Each goes through its own static BaseProxy, so a search and a delete can run at the same time,
 * while a second request of the same kind is dropped until the first finishes. Every handler runs
 * the caller's optional action and then raises that proxy's m_callback_task_finish.
 */
using System;
using System.Collections.Generic;

public class CbtRewardProxy
{
    //通信
    public static BaseProxy m_Search = new BaseProxy();
    public static BaseProxy m_Delete = new BaseProxy();

    public static void Search_Call(string uid, Action callbackSuccess = null, Action callbackFailed = null)
    {
        var param = new Dictionary<string, object>() { { "uid", uid } };

        m_Search.Call("CbtRewardSearch", param,
            (Dictionary<string, object> response) =>
            {
                // A successful response alone is not enough; callbackSuccess runs only when
                // "contains" in the data is 1, and any other value calls neither callback.
                if (DictionaryUtil.GetInt(response, "contains") == 1)
                {
                    if (callbackSuccess != null)
                    {
                        callbackSuccess();
                    }
                }
                m_Search.m_callback_task_finish = true;
            },
            (Dictionary<string, object> response) =>
            {
                if (callbackFailed != null)
                {
                    callbackFailed();
                }
                m_Search.m_callback_task_finish = true;
            }
            );
    }

    public static void Delete_Call(string uid, int memid, Action callbackSuccess = null, Action callbackFailed = null)
    {
        var param = new Dictionary<string, object>() { { "uid", uid }, { "memid", memid } };

        m_Delete.Call("CbtRewardDelete", param,
            (Dictionary<string, object> response) =>
            {
                // Unlike the search, any successful response counts, whatever the data holds.
                if (callbackSuccess != null)
                {
                    callbackSuccess();
                }
                m_Delete.m_callback_task_finish = true;
            },
            (Dictionary<string, object> response) =>
            {
                if (callbackFailed != null)
                {
                    callbackFailed();
                }
                m_Delete.m_callback_task_finish = true;
            }
            );
    }
}
