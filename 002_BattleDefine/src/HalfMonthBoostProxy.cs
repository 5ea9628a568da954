/*
 * Sends the four half-month boost requests (insert, select, update and delete) for a member id.
 * Each method puts memid into the argument dictionary and calls its own static BaseProxy. That
 * proxy's delegates run the optional caller action and then set m_callback_task_finish, on success
 * and on failure alike. Only Select reads the response, passing its lastday and limitday strings
 * to the caller unparsed. The proxies are static fields, so each operation shares one instance
 * across all calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class HalfMonthBoostProxy {

    /// <summary>
    /// There is one shared proxy per operation, and every call of that kind reuses it.
    /// </summary>
    public static BaseProxy m_Insert = new BaseProxy ();
    public static BaseProxy m_Select = new BaseProxy ();
    public static BaseProxy m_Update = new BaseProxy ();
    public static BaseProxy m_Delete = new BaseProxy ();

    #region Insert

    /// <summary>
    /// Asks the server to add a boost record for memid. No response data is read; the caller only
    /// learns whether it succeeded or failed.
    /// </summary>
    public static void Insert_Call(int memid, Action callbackSuccess = null, Action callbackFailed = null){
        //引数の作成
        Dictionary<string, object> arg = new Dictionary<string, object> ();

        // 引数ここから---

        arg.Add ("memid", memid);

        // 引数ここまで---

        m_Insert.Call (
            "HalfMonthBoostInsert",
            arg,
            delegate (Dictionary<string, object> response) {

                if (callbackSuccess != null) {
                    callbackSuccess();
                }

                m_Insert.m_callback_task_finish = true;
            },
            delegate (Dictionary<string, object> response) {

                if (callbackFailed != null) {
                    callbackFailed();
                }

                m_Insert.m_callback_task_finish = true;
            }
        );
    }

    #endregion

    #region Select

    /// <summary>
    /// Reads the boost dates for memid and hands them to the success action as (lastday, limitday).
    /// </summary>
    public static void Select_Call(int memid, Action<string, string> callbackSuccess = null, Action callbackFailed = null){
        //引数の作成
        Dictionary<string, object> arg = new Dictionary<string, object> ();

        // 引数ここから---

        arg.Add ("memid", memid);

        // 引数ここまで---

        m_Select.Call (
            "HalfMonthBoostSelect",
            arg,
            delegate (Dictionary<string, object> response) {
				
                // ここにレスポンスを処理するコード記入---

                string lastday = DictionaryUtil.GetString(response, "lastday");
                // Both values stay raw strings, and any date parsing is left to the callback.
                string limitday = DictionaryUtil.GetString(response, "limitday");

                // ここまで---

                if (callbackSuccess != null) {
                    callbackSuccess(lastday, limitday);
                }

                // Set after the callback returns, so a caller polling the flag sees the callback's
                // work already done.
                m_Select.m_callback_task_finish = true;
            },
            delegate (Dictionary<string, object> response) {

                if (callbackFailed != null) {
                    callbackFailed();
                }

                m_Select.m_callback_task_finish = true;
            }
        );
    }

    #endregion

    #region Update

    /// <summary>
    /// Same shape as Insert but calls HalfMonthBoostUpdate; only success or failure reaches the
    /// caller.
    /// </summary>
    public static void Update_Call(int memid, Action callbackSuccess = null, Action callbackFailed = null){
        //引数の作成
        Dictionary<string, object> arg = new Dictionary<string, object> ();

        // 引数ここから---

        arg.Add ("memid", memid);

        // 引数ここまで---

        m_Update.Call (
            "HalfMonthBoostUpdate",
            arg,
            delegate (Dictionary<string, object> response) {

                if (callbackSuccess != null) {
                    callbackSuccess();
                }

                m_Update.m_callback_task_finish = true;
            },
            delegate (Dictionary<string, object> response) {

                if (callbackFailed != null) {
                    callbackFailed();
                }

                m_Update.m_callback_task_finish = true;
            }
        );
    }

    #endregion

    #region Delete

    /// <summary>
    /// Removes memid's boost record through HalfMonthBoostDelete. Failure still marks the task
    /// finished.
    /// </summary>
    public static void Delete_Call(int memid, Action callbackSuccess = null, Action callbackFailed = null){
        //引数の作成
        Dictionary<string, object> arg = new Dictionary<string, object> ();

        // 引数ここから---

        arg.Add ("memid", memid);

        // 引数ここまで---

        m_Delete.Call (
            "HalfMonthBoostDelete",
            arg,
            delegate (Dictionary<string, object> response) {

                if (callbackSuccess != null) {
                    callbackSuccess();
                }

                m_Delete.m_callback_task_finish = true;
            },
            delegate (Dictionary<string, object> response) {

                if (callbackFailed != null) {
                    callbackFailed();
                }

                m_Delete.m_callback_task_finish = true;
            }
        );
    }

    #endregion
}
