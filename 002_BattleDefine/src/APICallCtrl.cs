using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// APIを叩くスクリプト
/// </summary>
public class APICallCtrl : MonoBehaviour
{
    private KendamaCrypt m_kCrypt    = new KendamaCrypt();
    private BaseDebug    m_BaseDebug = new BaseDebug();
    private string       m_URL;
    /// <summary> 返すコールバック </summary>
    private System.Action<string> m_callback;
    /// <summary> 経過時間カウント用の時間変数 </summary>
    private float m_ElapseTime;

    /// <summary>
    /// 初期処理
    /// </summary>
    /// <param name="apiName">作成したprefabの名前に使われます</param>
    /// <param name="url">叩くURL</param>
    public void Init(string apiName, string url)
    {
        gameObject.name = apiName + "CallPrefab";
        m_URL           = url;
        m_callback      = null;

        m_BaseDebug.on  = true;
    }

    /// <summary>
    /// API叩く
    /// </summary>
    /// <param name="post">送るパラメータ</param>
    /// <param name="callback">返ってきた値</param>
    public void Call(Dictionary<string, object> post, System.Action<string> callback)
    {
        // 空文字もしくはnullかチェック
        if (!string.IsNullOrEmpty(m_URL)) {
            // Stored so OnTimeOut, which has no callback parameter, can report the timeout to the
            // same caller.
            m_callback = callback;
            // ここでコルーチン開始
            StartCoroutine(APICall(post, callback));
        } else callback("URL is disabled.");
    }
    
    /// <summary>
    /// API叩くコルーチン
    /// </summary>
    private IEnumerator APICall(Dictionary<string, object> post, System.Action<string> callback)
    {
        m_BaseDebug.Log("<color=magenta>Post url</color> : {0}" + m_URL);
        string serializeString = MiniJSON.Json.Serialize(post);
        m_BaseDebug.Log("<color=magenta>Post parameter</color> : {0}" + serializeString);
        // The JSON body is encrypted before sending and the response is decrypted before it
        // reaches the callback.
        string postString      = m_kCrypt.EnCrypt(serializeString);
        
        WWWForm form = new WWWForm();
        form.AddField("data", postString);
        WWW www = new WWW(m_URL, form);

        // HTTPレスポンスを待つ
        yield return StartCoroutine(WaitAPIResponse(www));

        // エラーの場合エラーの値を返す
        if (!string.IsNullOrEmpty(www.error)) {
            callback(www.error);
            DisposeWWW(www);
            // 処理を終了
            yield break;
        }
        // 正常に値が取れた場合、デクリプト処理後の値を返す
        callback(m_kCrypt.Decrypt(System.Text.Encoding.UTF8.GetString(www.bytes)));
        DisposeWWW(www);
    }

    /// <summary>
    /// 返すのを一定時間待つ
    /// </summary>
    /// <param name="www"></param>
    /// <returns></returns>
    private IEnumerator WaitAPIResponse(WWW www)
    {
        m_BaseDebug.Log("Elapse Time : " + m_ElapseTime);
        // The check runs every frame until the request finishes, and fires once more than 10
        // seconds have passed since this request was sent, whatever the time scale.
        m_ElapseTime = 0;
        while (!www.isDone) {
            if (m_ElapseTime > 10) {
                m_BaseDebug.Log("WWW TimeOut");
                m_ElapseTime = 0;
                StopAllCoroutines();
                OnTimeOut();
                DisposeWWW(www);
                yield break;
            }
            // 例外処理発生しない様に経過時間を加算
            m_ElapseTime += Time.unscaledDeltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// WWW開放
    /// </summary>
    /// <param name="www"></param> 
    private void DisposeWWW(WWW www)
    {
        www.Dispose();
        www = null;
        // Destroys this whole object after each request, so one instance serves a single Call.
        Destroy(this.gameObject);
    }

    /// <summary> タイムアウト返す </summary>
    private void OnTimeOut()
    {
        string errorText = internal_app_error_text_Proxy.Get_string("errors.timeout");
        if(errorText.IsNullOrNullStringOrEmpty()){
            errorText = string.Empty;
        }
        // The timeout reply is shaped as JSON with a status field so the caller can parse it like
        // a server response.
        m_callback("{ \"status\":\"" + errorText + "\" }");
    }    
}
