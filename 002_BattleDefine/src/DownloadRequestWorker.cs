/*
 * Performs one HTTP GET at a time and streams the response through a FileDownloadHandler to the
 * request's save path, using a 4 MB buffer allocated once per worker. Send starts a request and
 * marks it Downloading. The owner then calls CheckDownloadProgress each frame until the state
 * becomes Success or Error. Dispose then frees the worker, and Retry can resend the same request.
 */
using System;
using System.Net;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// ダウンロードのワーカー
/// </summary>
public class DownloadRequestWorker
{
  private const int BUFFER_SIZE = 1024 * 4 * 1024;   // 4MB

  public    DownloadRequestData           RequestData           = null;       // リクエスト用のデータ
  public    UnityWebRequest               WebRequest            = null;       // パケット用のオブジェクト

  private   FileDownloadHandler           m_FileDownloadHandler = null;       // ダウンロードハンドラ
  private   byte[]                        m_DownLoadBuffer      = null;       // ダウンロードバッファ
  /// <summary>
  /// Holds the start time from Send until success, when it is replaced by that attempt's duration
  /// in seconds.
  /// </summary>
  private   float                         m_ElapsedTime         = 0;            // 経過時間

  /// <summary>
  /// コンストラクタ
  /// </summary>
  public DownloadRequestWorker()
  {
    RequestData           = null;
    WebRequest            = null;
    m_FileDownloadHandler = null;

    m_DownLoadBuffer      = new byte[ BUFFER_SIZE ];  // 4MB
  }

  /// <summary>
  /// データをリクエスト
  /// </summary>
  public void Send( DownloadRequestData requestData )
  {
    m_ElapsedTime         = Time.realtimeSinceStartup;
    RequestData           = requestData;
    RequestData.SetState( DownloadRequestState.Downloading );
    RequestData.AddTryCount();

    m_DownLoadBuffer.Initialize();
    // Every handler this worker creates is handed the same buffer.
    m_FileDownloadHandler = new FileDownloadHandler( RequestData.GetSavePath(), m_DownLoadBuffer );

    WebRequest            = UnityWebRequest.Get( RequestData.GetUrl() );
    WebRequest.downloadHandler = m_FileDownloadHandler;
    WebRequest.Send();
  }

  /// <summary>
  /// データをリクエスト（リトライ）
  /// </summary>
  public void Retry()
  {
    RequestData.SetRetry();
    Send( RequestData );
  }

  /// <summary>
  /// 経過時間を取得
  /// </summary>
  public float GetElapsedTime()
  {
    return m_ElapsedTime;
  }

  /// <summary>
  /// ダウンロードの経過を取得（進捗率）
  /// </summary>
  public float GetProgress()
  {
    return m_FileDownloadHandler.GetProgress();
  }

  /// <summary>
  /// ダウンロードを中断させる
  /// </summary>
  public void Abort()
  {
    if( WebRequest == null ) {
      return;
    }
    WebRequest.Abort();
  }

  /// <summary>
  /// 正常終了かエラーで終了した場合に呼び出す
  /// </summary>
  public void Dispose()
  {
    // The early return makes a second Dispose, such as one after an abort-and-dispose, do nothing.
    if( WebRequest == null ) {
      return;
    }
    if( m_FileDownloadHandler != null ) {
      m_FileDownloadHandler.Close();
    }
    WebRequest.Dispose();
    WebRequest            = null;
  }

  /// <summary>
  /// 空いているかどうか判定
  /// </summary>
  public bool IsEmpty()
  {
    // RequestData is kept after Dispose, so the state checks below still read the last request;
    // they need at least one Send before use.
    return ( WebRequest == null );
  }

  /// <summary>
  /// ダウンロード中か判定
  /// </summary>
  public bool IsDownloading()
  {
    return RequestData.IsEqualState( DownloadRequestState.Downloading );
  }

  /// <summary>
  /// エラーが発生しているかどうか判定
  /// </summary>
  public bool IsError()
  {
    return RequestData.IsEqualState( DownloadRequestState.Error );
  }

  /// <summary>
  /// エラーが発生せずに完了したかどうか判定
  /// </summary>
  public bool IsSuccess()
  {
    return RequestData.IsEqualState( DownloadRequestState.Success );
  }

  /// <summary>
  /// ダウンロードの経過をチェック
  /// </summary>
  public void CheckDownloadProgress( float timeout )
  {
    // The free-space check comes first, so it takes priority over any web error. Error text is
    // checked next, then the response code.
    if( WebRequest.isDone == true ) {
      // 保存で容量不足
      if( m_FileDownloadHandler.GetErrorCode() == "errors.notenough.free.size" ) {
          RequestData.SetState( DownloadRequestState.Error );
          RequestData.SetErrorCode( "errors.notenough.free.size" );
          return;
      }

      if( StringExtension.IsNullOrNullStringOrEmpty( WebRequest.error ) == false ) {
        RequestData.SetState( DownloadRequestState.Error );
        RequestData.SetErrorCode( WebRequest.error );
        // Host-resolution failures become the network code. The "timed out" check runs afterwards,
        // so it takes precedence if both match.
        if( WebRequest.error == "Cannot resolve destination host"
        ||  WebRequest.error.Contains( "Couldn't resolve host" )) {
          // 名前解決できてない
          RequestData.SetErrorCode( "errors.assetbundle.network" );
        }
        if( WebRequest.error.Contains( "timed out" ) ) {
          // タイムアウト
          RequestData.SetErrorCode( "errors.timeout" );
        }
        return;
      }
      // A finished request with no error text but response code 0 received no HTTP response.
      if( WebRequest.responseCode == 0 ) {
        RequestData.SetState( DownloadRequestState.Error );
        RequestData.SetErrorCode( "errors.assetbundle.network" );
        return;
      }
      if( WebRequest.responseCode == 404 ) {
        RequestData.SetState( DownloadRequestState.Error );
        RequestData.SetErrorCode( "errors.assetbundle.notexist" );
        return;
      }
      // Any other non-200 status becomes its number as text; for example, 503 gives the error code
      // "503".
      if( WebRequest.responseCode != 200 ) {
        RequestData.SetState( DownloadRequestState.Error );
        RequestData.SetErrorCode( WebRequest.responseCode.ToString() );
        return;
      }
      // Example: sent at 12.0 s and done at 15.5 s gives 3.5 s.
      m_ElapsedTime       = Time.realtimeSinceStartup - m_ElapsedTime;
      RequestData.SetState( DownloadRequestState.Success );

    } else {
      // タイムアウトエラー
      if( m_FileDownloadHandler.IsTimeOut( timeout ) == true ) {
        // Only the handler's timeout ends an unfinished request; otherwise the request stays
        // Downloading and is checked again next frame.
        RequestData.SetErrorCode( "errors.timeout" );
        RequestData.SetState( DownloadRequestState.Error );
      }
    }
  }
}
