/*
 * Carries one pending asset bundle request: the directory and bundle name to fetch, a slot for the
 * loaded AssetBundle, the callback to run when loading finishes, a download-only flag and an
 * expected download size. Both constructors start m_aAssetBundleBody at null, so the loaded bundle
 * is filled in later rather than supplied.
 */
using UnityEngine;
using System;

/// <summary>
/// アセットバンドルのキューイング管理クラス
/// </summary>
class clsAssetBundleQueue
{
  /// <summary>アセットバンドルのディレクトリ</summary>
  public string m_sAssetBundleDir;
  /// <summary>アセットバンドル名</summary>
  public string m_sAssetBundleName;
  /// <summary>アセットバンドル本体</summary>
  public AssetBundle m_aAssetBundleBody;
  /// <summary>ロード完了後のコールバック</summary>
  public Action<AssetBundle> m_cbfLoadFinished;
  /// <summary>ロードせず、ダウンロードだけする</summary>
  public bool m_tIsDownloadOnly;
  //ロードサイズ
  public long m_DownloadSize;

  /// <summary>
  /// Constructor
  /// </summary>
  public clsAssetBundleQueue()
  {
    m_sAssetBundleDir = string.Empty;
    m_sAssetBundleName = string.Empty;
    m_aAssetBundleBody = null;
    m_cbfLoadFinished = null;
    m_tIsDownloadOnly = false;
    m_DownloadSize = 0;
  }

  /// <summary>
  /// Constructor
  /// </summary>
  /// <param name="sAssetBundleDir">アセットバンドルのディレクトリ名</param>
  /// <param name="sAssetBundleName">アセットバンドル名</param>
  public clsAssetBundleQueue(
    string sAssetBundleDir,
    string sAssetBundleName,
    Action<AssetBundle> cbfLoadFinished,
    bool tIsDownloadOnly = false,
    long lDownloadSize = 0)
  {
    m_sAssetBundleDir = sAssetBundleDir;
    m_sAssetBundleName = sAssetBundleName;
    m_aAssetBundleBody = null;
    // The defaults make this a plain load request with size 0 unless the last two arguments are
    // given.
    m_cbfLoadFinished = cbfLoadFinished;
    m_tIsDownloadOnly = tIsDownloadOnly;
    m_DownloadSize = lDownloadSize;
  }
}
