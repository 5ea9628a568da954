/*
 * Sends one server request at a time and turns its answer into callbacks. Call stores the success
 * and error callbacks, creates a new GameObject with an APIProxy component, and hands it Callback,
 * ErrorCallback and RetryCallback. On success, Callback copies server time, asset and app versions
 * and code digests into SVO, then passes only the "data" part of the response to the stored
 * callback. ErrorCallback records the "status" string as the error code. m_call blocks a second
 * Call until one of the three callbacks clears it.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// サーバーAPIと通信するプロキシクラスの基底クラス
/// </summary>
public class BaseProxy
{
   /// <summary>
   /// Set by Call and cleared by Callback, ErrorCallback or RetryCallback; while it is true, any
   /// further Call on this instance is logged and dropped.
   /// </summary>
   public bool m_call;  //呼び出されてるか

    public APIProxy m_APIProxy;

    /// <summary>
    /// These are the values held by m_statusCode: STATUS_NONE until a response arrives,
    /// STATUS_SUCCESS after a non-null success response, and STATUS_ERROR after a non-null error
    /// response; STATUS_DUMMY_SUCCESS is not assigned in this class.
    /// </summary>
    public const int STATUS_NONE = -1;
    public const int STATUS_SUCCESS = 0;
    public const int STATUS_ERROR = 1;
    public const int STATUS_DUMMY_SUCCESS = 2;

    private System.Action<Dictionary<string, object>> m_callback;               //成功時コールバック
    private System.Action<Dictionary<string, object>> m_error_callback;         //エラー時のコールバック
    private int m_statusCode;       //成功か失敗か
    private string m_errorCode;      //エラー時のエラーコード
    private BaseDebug m_BaseDebug = new BaseDebug();



    #region 初期化
    public BaseProxy()
    {
        m_BaseDebug.on = true;
        // Starting at STATUS_NONE lets GetStatusCode tell "no answer yet" apart from success or
        // error.
        m_statusCode = STATUS_NONE;
    }

    /// <summary>
    /// Clears the busy flag and status so Call can be issued again; the stored callbacks, the error
    /// code and m_callback_task_finish keep their old values.
    /// </summary>
    public void Reset()
    {
        m_call = false;
        m_statusCode = STATUS_NONE;
    }
    #endregion
    #region API呼び出し
    /// <summary>
    /// APIを呼び、成功時はa_successで答えを読んでから、失敗時はそのままa_errorを呼ぶ。
    /// どちらの場合もm_callback_task_finishを立てる。
    /// </summary>
    public static void Call(BaseProxy a_proxy, string a_api, Dictionary<string, object> a_params, System.Action<Dictionary<string, object>> a_success, System.Action a_error = null)
    {
        // The success lambda runs a_success before raising the finish flag, so a poller that sees
        // the flag also sees what a_success did. On error the flag is raised first, and the
        // response is not passed on because a_error takes no arguments.
        a_proxy.Call(a_api, a_params,
            (Dictionary<string, object> response) =>
            {
                a_success(response);
                a_proxy.m_callback_task_finish = true;
            },
            (Dictionary<string, object> response) =>
            {
                a_proxy.m_callback_task_finish = true;
                if (a_error != null) { a_error(); }
            });
    }

    /// <summary>
    /// 答えのリスト(無い時は空)
    /// </summary>
    public static List<Dictionary<string, object>> List(Dictionary<string, object> a_dictionary, string a_key)
    {
        // A null result for the key becomes a new empty list, so callers can loop over the answer
        // without a null check.
        return DictionaryUtil.GetListDictionary(a_dictionary, a_key) ?? new List<Dictionary<string, object>>();
    }

    /// <summary>
    /// API呼び出し
    /// </summary>
    public void Call(string apiName, Dictionary<string, object> param, System.Action<Dictionary<string, object>> callback = null, System.Action<Dictionary<string, object>> error_callback = null)
    {
        // The name is recorded before the busy check, so even a dropped duplicate call overwrites
        // it; a non-null success response resets it to empty.
        SVO.CalledAPIName = apiName;

        if (m_call)
        {
            m_BaseDebug.Log("BaseProxy 多重呼び出し apiName = " + apiName);
                return;
        }

        // Busy flag, status and finish flag are reset before sending, so values left from an
        // earlier request are not read as this request's result.
        m_call              = true;
        m_statusCode        = STATUS_NONE;
        m_callback_task_finish = false;
        
        //コールバックを保存
        m_callback            = callback;
        m_error_callback      = error_callback;

        //APIProxyオブジェクト作成
        var obj = new GameObject(apiName + "APIProxy");
        m_APIProxy = obj.AddComponent<APIProxy>();    

        //サーバーアドレス設定
        m_APIProxy.SetServerDefine();

                
        //API呼び出し
        m_APIProxy.Call(apiName, param, Callback, ErrorCallback,RetryCallback);
    }
    /// <summary>
    /// Callbackメソッド
    /// </summary>
    private void Callback(Dictionary<string, object> response)
    {
        SVO.CalledAPIName = string.Empty;
        // The busy flag is cleared before the stored callback runs, so that callback may start
        // another Call on this same proxy.
        m_call = false;
        // A null response skips all status and server-info handling and still calls m_callback.
        if (response == null)
        {
            if (m_callback != null) m_callback(response);
            return;
        }
             
        // Status, server time and versions are updated and the APIProxy object is destroyed even
        // without a success callback.
        {
            //レスポンスの成功ステータスをセットする
            //再試行した場合はフラグを初期化
            SA.m_APIErrorDialogCtrl.IsRetried = false;

            SVO.transaction_id = null;
            m_statusCode = STATUS_SUCCESS;

            long ltim = DictionaryUtil.GetLong(response, "time");
            SVO.SetServerTime(ltim);

            //API呼び出し時刻を保存
            SVO.last_api_call_time = Time.time;

            // バージョンなどのサーバ固定情報切り出し
            var asset_version = DictionaryUtil.GetDictionary(response, "asset_version");
            SVO.masterVersion = DictionaryUtil.GetInt(asset_version, "master");
            SVO.fileListName = DictionaryUtil.GetString(asset_version, "file_list");

            var app_version = DictionaryUtil.GetDictionary(response, "app_version");
            SVO.requiredAppVersion = DictionaryUtil.GetString(app_version, "required");
            SVO.latestAppVersion = DictionaryUtil.GetString(app_version, "latest");

            var digest = DictionaryUtil.GetDictionary(response, "digest");
            var olderDigest = string.Empty;
            var latestDigest = string.Empty;
            // The digest block may be absent; both strings then stay empty and no digest is added
            // below.
            if (digest != null)
            {
                olderDigest = DictionaryUtil.GetString(digest, "older");
                latestDigest = DictionaryUtil.GetString(digest, "latest");
            }

            // Both lists are emptied on every success, so at most one entry exists afterwards. It
            // is the latest digest when the latest app version equals the fixed string, otherwise
            // the older digest, and it is added only if non-empty.
            SVO.latestCodeDigest.Clear();
            SVO.olderCodeDigest.Clear();
            if (SVO.latestAppVersion == "2.13.8")
            {
                if (!string.IsNullOrEmpty(latestDigest))
                {
                    SVO.latestCodeDigest.Add(latestDigest);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(olderDigest))
                {
                    SVO.olderCodeDigest.Add(olderDigest);
                }
            }

            // データ格納部分を切り出し
            var data = DictionaryUtil.GetDictionary(response, "data");
            //登録コールバック呼び出し
            if (m_callback != null) m_callback(data);
            //API管理オブジェクト破棄
            Object.Destroy(m_APIProxy.gameObject);
        }
    }
    /// <summary>
    /// エラーCallbackメソッド
    /// </summary>
    void ErrorCallback(Dictionary<string, object> response)
    {
        //通信終了
        m_call = false;
        //通信失敗
        if (response == null)
        {
            //登録コールバック呼び出し
            if (m_error_callback != null) m_error_callback(response);
            // Returning here leaves the status at STATUS_NONE, leaves the error code unchanged and
            // keeps the APIProxy object.
            return;
        }
        // With or without an error callback, the status is recorded and the proxy object destroyed.
        {
            //Statusを失敗にする
            m_statusCode = STATUS_ERROR;
            //エラーステータス記憶
            m_errorCode = DictionaryUtil.GetString(response, "status");
            //登録コールバック呼び出し
            if (m_error_callback != null) m_error_callback(response);

            //API管理オブジェクト破棄
            if( m_APIProxy != null )
            {
                // This runs after the error callback, so that callback can still reach m_APIProxy.
                Object.Destroy(m_APIProxy.gameObject);
            }
        }

    }

    /// <summary>
    /// Retryコールバックメソッド
    /// </summary>
    void RetryCallback()
    {
        //通信終了
        m_call = false;
    }
    #endregion
    #region ステータス取得
    /// <summary>
    /// 成功かどうかを返す
    /// </summary>
    public int GetStatusCode()
    {
        return m_statusCode;
    }
    /// <summary>
    /// エラー時にエラーコードを返す
    /// </summary>
    public string GetErrorCode()
    {
        // Holds the "status" string of the last non-null error response; neither Reset nor a later
        // success clears it.
        return m_errorCode;
    }




    #endregion

    /// <summary>
    /// The instance Call clears this at the start of each request but never sets it itself;
    /// callers' lambdas set it after running their own handler.
    /// </summary>
    public bool m_callback_task_finish;
}
