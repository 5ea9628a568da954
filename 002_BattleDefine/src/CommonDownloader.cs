/*
 * Runs up to four downloads at once from a request queue, driven each frame by Update after Init
 * has built the queues and workers and Run has been called. A free worker takes the next queued
 * request. A busy worker is polled for progress and timeout. A finished worker is disposed, and
 * its request is then retried on the same worker, moved to the error queue, or reported as a
 * success. When every worker is free and the queue is empty, running stops and OnFinished reports
 * the error-queue size. RetryAll requeues failed requests with fresh attempts for another Run.
 */
using System.Collections.Generic;
using System.Net;
using UnityEngine;
using UnityEngine.Networking;

public class DontDestroyObject : MonoBehaviour
{
  private void Awake()
  {
    Object.DontDestroyOnLoad(this);
  }
}

/// <summary>
/// ファイルのダウンローダ
/// ※使いきりではない
/// </summary>
public class CommonDownloader : MonoBehaviour
{
  /// <summary>
  /// Init creates exactly this many workers, and Update and IsFinishedWorkers index the list up to
  /// this count.
  /// </summary>
  private const int          MAX_WORKER    = 4;      // ダウンロードワーカーの最大数
  /// <summary>
  /// Send increments the try count before each attempt, so a request gets at most three attempts.
  /// </summary>
  private const int          MAX_TRY_COUNT = 3;      // ダウンロードのトライアルの最大数
  private const float        TIMEOUT_SEC   = 30.0f;  // ダウンロードのタイムアウト(秒)

  private BaseDebug                         m_Debug               = new BaseDebug();
  private ICommonDownloader                 m_ICommonDownloader   = null;         // ダウンロードに対するイベント通知用のインターフェース
  private Queue<DownloadRequestData>        m_RequestQueues       = null;         // ダウンロード用のキュー
  private Queue<DownloadRequestData>        m_ErrorQueues         = null;         // ダウンロード失敗のキュー
  private List<DownloadRequestWorker>       m_Workers             = null;         // ダウンロードのワーカー
  /// <summary>
  /// Set by Run and cleared when all work finishes or a free-space error stops the workers; Update
  /// does nothing while it is false.
  /// </summary>
  private bool                              m_IsRun               = false;        // ダウンロードの更新中か否か

  /// <summary>
  /// 終了処理
  /// </summary>
  private void OnDestroy()
  {
    m_ICommonDownloader = null;
    if( m_RequestQueues != null ) {
      m_RequestQueues.Clear();
      m_RequestQueues = null;
    }
    if( m_ErrorQueues != null ) {
      m_ErrorQueues.Clear();
      m_ErrorQueues = null;
    }
    if( m_Workers != null ) {
      for( int i=0; i<m_Workers.Count; i++ ) {
        m_Workers[i].Abort();
        m_Workers[i].Dispose();
      }
      m_Workers.Clear();
      m_Workers = null;
    }
  }

  /// <summary>
  /// 初期化
  /// </summary>
  public void Init( ICommonDownloader iCommonDownloader )
  {
    // 最大接続数を追加
    ServicePointManager.DefaultConnectionLimit = 10;

    m_IsRun             = false;
    m_ICommonDownloader = iCommonDownloader;
    if( m_RequestQueues == null ) {
      m_RequestQueues   = new Queue<DownloadRequestData>();
    }
    if( m_ErrorQueues == null ) {
      m_ErrorQueues   = new Queue<DownloadRequestData>();
    }
    if( m_Workers == null ) {
      m_Workers         = new List<DownloadRequestWorker>();
    }
    // Calling Init again drops all pending and failed requests and replaces every worker, so it
    // also acts as a reset.
    m_RequestQueues.Clear();
    m_ErrorQueues.Clear();
    m_Workers.Clear();
    for( int i=0; i<MAX_WORKER; i++ ) {
      m_Workers.Add( new DownloadRequestWorker() );
    }
  }

  /// <summary>
  /// ダウンロードの実行
  /// </summary>
  public void Run()
  {
    // Init must have run first, because Update indexes the worker list that Init creates.
    m_IsRun = true;
  }

  /// <summary>
  /// エラーで残ってしまったものの再試行
  /// </summary>
  public void RetryAll()
  {
    while( m_ErrorQueues.Count > 0 ) {
      DownloadRequestData data  = m_ErrorQueues.Dequeue();
      // Update only sends Ready requests, so SetRetry is needed; resetting the count gives three
      // fresh attempts.
      data.SetRetry();
      data.ResetTryCount();
      AddRequestQueue( data );
    }
    m_ErrorQueues.Clear();
  }

  /// <summary>
  /// リクエスト用のキューを追加
  /// </summary>
  public void AddRequestQueue( int index, string url, string savepath )
  {
    m_RequestQueues.Enqueue( new DownloadRequestData( index, url, savepath ) );
  }

  /// <summary>
  /// リクエスト用のキューを追加
  /// </summary>
  public void AddRequestQueue( DownloadRequestData data )
  {
    m_RequestQueues.Enqueue( data );
  }

  /// <summary>
  /// 失敗用のキューの一番先頭からエラーコードを取得
  /// </summary>
  public string GetErrorCode()
  {
    if( m_ErrorQueues.Count == 0 ) {
      return null;
    }
    DownloadRequestData data = m_ErrorQueues.Peek();
    return data.GetErrorCode();
  }

  /// <summary>
  /// ワーカーの失敗用のキューに追加
  /// </summary>
  private void AddErrorQueue( DownloadRequestData data )
  {
    m_ErrorQueues.Enqueue( data );
  }

  /// <summary>
  /// 全ワーカーが終了したかどうか判定
  /// </summary>
  private bool IsFinishedWorkers()
  {
    for( int i=0; i<MAX_WORKER; i++ ) {
      if( m_Workers[i].IsEmpty() == false ) {
        return false;
      }
    }
    return true;
  }

  /// <summary>
  /// ダウンロードの更新処理
  /// </summary>
  private void Update()
  {
    if( m_IsRun == false ) {
      return;
    }

    // 選択したワーカーを進行する
    for( int i=0; i<MAX_WORKER; i++ ) {
      // Dispose nulls a worker's web request, which frees the worker. A worker freed earlier in
      // this loop is only refilled on the next frame.
      if( m_Workers[i].IsEmpty() == true ) {
        // 残りのキューがある場合はリクエスト送信
        if( m_RequestQueues.Count != 0 ) {
          DownloadRequestData data  = m_RequestQueues.Dequeue();
          // A dequeued request that is not Ready or has used up its attempts is dropped: it is
          // neither sent nor added to the error queue.
          if( data.IsEqualState( DownloadRequestState.Ready ) == true
          &&  data.GetTryCount() <= MAX_TRY_COUNT ) {
            m_Debug.Log( "CommonDownloader >> Send" );
            m_Debug.Log( data.GetUrl() );
            m_Workers[i].Send( data );
          }
        }
      } else {
        if( m_Workers[i].IsDownloading() == true ) {
          // ダウンロードが進行中
          if( m_ICommonDownloader != null ) {
            m_ICommonDownloader.OnWorkerDownloading( m_Workers[i].RequestData.GetIndex(), m_Workers[i].GetProgress() );
          }

          // ダウンロード処理の経過をチェック
          m_Workers[i].CheckDownloadProgress( TIMEOUT_SEC );

        } else {
          // ダウンロードが完了しているかエラーの場合の処理
          m_Workers[i].Dispose();

          if( m_Workers[i].IsSuccess() == false ) {

            // A free-space error stops everything at once. The return skips the remaining workers
            // and the completion check, because AllStopWorkers already reports OnFinished.
            if( m_Workers[i].RequestData.GetErrorCode() == "errors.notenough.free.size" ) {
              // 空き容量不足エラーだったら全ワーカー停止
              AllStopWorkers();
              return;
            } else if( m_Workers[i].RequestData.GetErrorCode() == "errors.assetbundle.notexist" ) {
              // 存在しないファイルのリトライはしない
              m_Workers[i].RequestData.SetTryCount( MAX_TRY_COUNT );
            }

            // Example: the first failure leaves the count at 1, so the same worker resends and the
            // count becomes 2. After the third failure, 3 < 3 is false and the request goes to the
            // error queue. A missing file, set to the maximum above, goes there at once.
            if( m_Workers[i].RequestData.GetTryCount() < MAX_TRY_COUNT ) {
              m_Debug.Log( "CommonDownloader >> Retry" );
              m_Debug.Log( m_Workers[i].RequestData.GetUrl() );
              // リトライ
              m_Workers[i].Retry();
            } else {
              // 失敗キューにデータを追加
              AddErrorQueue( m_Workers[i].RequestData );

              // エラーイベント発行
              if( m_ICommonDownloader != null ) {
                m_ICommonDownloader.OnWorkerError( m_Workers[i].RequestData.GetErrorCode() );
              }
            }
          } else {

            // 成功したイベント発行
            if( m_ICommonDownloader != null ) {
              m_ICommonDownloader.OnWorkerSuccess( m_Workers[i].RequestData.GetIndex(), m_RequestQueues.Count, m_Workers[i].GetElapsedTime() );
            }
          }
        }
      }
    }

    // 完了判定
    if( IsFinishedWorkers() == true
    &&  m_RequestQueues.Count == 0 ) {
      // A retry keeps its worker busy, so it delays completion until the retry ends.
      m_IsRun = false;

      // 完了イベント発行
      if( m_ICommonDownloader != null ) {
        m_ICommonDownloader.OnFinished( m_ErrorQueues.Count );
      }
    }
  }

  /// <summary>
  /// 全ワーカー停止
  /// </summary>
  private void AllStopWorkers()
  {
    for( int i=0; i<m_Workers.Count; i++ ) {
      m_Workers[i].Abort();
      m_Workers[i].Dispose();
      if( m_Workers[i].RequestData != null ) {
        AddErrorQueue( m_Workers[i].RequestData );
      }
    }
    // Requests still waiting in the request queue stay there, so a later Run resumes them.
    m_IsRun = false;
    if( m_ICommonDownloader != null ) {
      m_ICommonDownloader.OnFinished( m_ErrorQueues.Count );
    }
  }
}
