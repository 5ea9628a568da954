/*
 * Keeps a serializable list of asset bundle directories together with version, date, asset version
 * name and platform fields. The constructor and mfReset start it empty, and lookups and removals
 * match directory names with exact, case-sensitive string equality.
 */
using System.Collections.Generic;

/// <summary>
/// アセットバンドルのディレクトリリストを管理するクラス
/// (ビルドで作られたもの・サーバーから落としたものをJSONで持つ). ディレクトリ名は大文字小文字まで一致で比べる.
/// </summary>
[System.Serializable]
public class clsAssetBundleDirList
{
  /// <summary>バージョン</summary>
  public int _iVersion;
  /// <summary>作成日</summary>
  public string _sDate;
  /// <summary>アセットバージョン名</summary>
  public string _sAssetVersionName;
  /// <summary>対応デバイス</summary>
  public string _sPlatform;
  /// <summary>ディレクトリリスト</summary>
  public List<clsAssetBundleDir> _lAssetBundleDirLists;

  /// <summary>Constructor</summary>
  public clsAssetBundleDirList()
  {
    // Resetting here means _lAssetBundleDirLists is never null on a fresh instance, so the lookups
    // can iterate it at once.
    mfReset();
  }

  /// <summary>
  /// 空に戻す
  /// </summary>
  public void mfReset()
  {
    _iVersion = 0;
    _sDate = string.Empty;
    _sAssetVersionName = string.Empty;
    _sPlatform = string.Empty;
    _lAssetBundleDirLists = new List<clsAssetBundleDir>();
  }

  /// <summary>
  /// ディレクトリの存在チェック
  /// </summary>
  /// <param name="sAssetBundleDirName">ディレクトリ名</param>
  /// <returns>存在フラグ</returns>
  public bool mfIsAssetBundleDir(
    string sAssetBundleDirName)
  {
    // Linear scan using ordinal string ==, so "Chara" and "chara" count as different directories.
    foreach (clsAssetBundleDir cABDir in _lAssetBundleDirLists)
    {
      if (cABDir._sDirName == sAssetBundleDirName)
      {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// ディレクトリを削除 (同じ名前の最初の1件)
  /// </summary>
  /// <param name="sAssetBundleDirName">ディレクトリ名</param>
  public void mfRemoveAssetBundleDir(
    string sAssetBundleDirName)
  {
    foreach (clsAssetBundleDir cABDir in _lAssetBundleDirLists)
    {
      if (cABDir._sDirName == sAssetBundleDirName)
      {
        // The return straight after Remove is required: continuing the foreach over a list just
        // modified would throw InvalidOperationException. It also means only the first of any
        // duplicate names is removed.
        _lAssetBundleDirLists.Remove(cABDir);
        return;
      }
    }
  }

  /// <summary>
  /// ディレクトリを追加
  /// </summary>
  /// <param name="cABDir">ディレクトリ</param>
  public void mfAddAssetBundleDir(
    clsAssetBundleDir cABDir)
  {
    _lAssetBundleDirLists.Add(cABDir);
  }
}
