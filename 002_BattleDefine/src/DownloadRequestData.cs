/*
 * Holds one download's index, URL, save path, attempt count, error code and state. The state moves
 * from Ready to Downloading when a worker sends the request, then to Success or Error when the
 * worker checks the finished request. The full constructor creates the save path's directory if it
 * is missing, so the file can be written there.
 */
using System.IO;

/// <summary>
/// ダウンロードのリクエスト用データ
/// </summary>
public class DownloadRequestData
{
  private int                   m_Index;
  private int                   m_TryCount;
  private string                m_Url;
  private string                m_SavePath;
  private string                m_ErrorCode;
  /// <summary>
  /// Both constructors start at Ready, and the downloader only sends a request in this state.
  /// </summary>
  private DownloadRequestState  m_State;

  /// <summary>
  /// コンストラクタ
  /// </summary>
  public DownloadRequestData()
  {
    m_Url           = null;
    m_SavePath      = null;
    m_ErrorCode     = null;
    m_State         = DownloadRequestState.Ready;
    m_Index         = 0;
    m_TryCount      = 0;
  }

  /// <summary>
  /// コンストラクタ
  /// </summary>
  public DownloadRequestData( int index, string url, string savePath )
  {
    m_Url         = url;
    m_SavePath    = savePath;
    m_ErrorCode   = null;
    m_State       = DownloadRequestState.Ready;
    m_Index       = index;
    m_TryCount    = 0;

    // ディレクトリの存在をチェック、なければ生成
    string directory = Path.GetDirectoryName( m_SavePath );
    if( Directory.Exists( directory ) == false ) {
      Directory.CreateDirectory( directory );
    }
  }

  /// <summary>
  /// リトライ用に情報をリセット
  /// </summary>
  public void SetRetry()
  {
    // The try count is kept, so a worker retry still counts toward the attempt limit; RetryAll
    // resets it separately with ResetTryCount.
    SetState( DownloadRequestState.Ready );
    SetErrorCode( null );
  }

  /// <summary>
  /// トライアルの回数リセット
  /// </summary>
  public void ResetTryCount()
  {
    m_TryCount    = 0;
  }

  /// <summary>
  /// ステップカウントを追加
  /// </summary>
  public void AddTryCount()
  {
    m_TryCount ++;
  }

  /// <summary>
  /// エラーコード
  /// </summary>
  public void SetErrorCode( string errorCode )
  {
    m_ErrorCode = errorCode;
  }

  /// <summary>
  /// 現在のステートを設定
  /// </summary>
  public void SetState( DownloadRequestState state )
  {
    m_State   = state;
  }

  /// <summary>
  /// トライカウントを上書きする
  /// </summary>
  public void SetTryCount( int count )
  {
    // Setting the count to the downloader's maximum makes the next check treat the request as out
    // of attempts, as is done for missing files.
    m_TryCount = count;
  }

  /// <summary>
  /// 管理番号を取得
  /// </summary>
  public int GetIndex()
  {
    return m_Index;
  }

  /// <summary>
  /// ダウンロードするURLを取得
  /// </summary>
  public string GetUrl()
  {
    return m_Url;
  }

  /// <summary>
  /// ファイルの保存するパスを取得
  /// </summary>
  public string GetSavePath()
  {
    return m_SavePath;
  }

  /// <summary>
  /// エラーコードを取得
  /// </summary>
  public string GetErrorCode()
  {
    return m_ErrorCode;
  }

  /// <summary>
  /// トライアルの回数を取得
  /// </summary>
  public int GetTryCount()
  {
    return m_TryCount;
  }

  /// <summary>
  /// ステートが等しいかどうかを判定
  /// </summary>
  public bool IsEqualState( DownloadRequestState state )
  {
    return m_State == state;
  }
}
