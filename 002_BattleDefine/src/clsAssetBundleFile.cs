/*
 * Describes one asset bundle file: its own hash plus asset and type-tree hashes, version, date,
 * path, name, directory, size and platform. It also holds the names of the assets it contains and
 * of the bundles it depends on. The public serializable fields let instances live inside
 * clsAssetBundleFileList, which matches entries by _sName and _sHashCode. mfShowLog gathers the
 * values into one string and writes it with a single Debug.Log call.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
/// <summary>
/// アセットバンドルファイルを管理するクラス
/// </summary>
public class clsAssetBundleFile :
  ISerializationCallbackReceiver
{
  /// <summary>ハッシュコード</summary>
  public string _sHashCode;
  /// <summary>Assetのハッシュコード</summary>
  public string _sAssetFileHash;
  /// <summary>TypeTreeのハッシュコード</summary>
  public string _sTypeTreeHash;
  /// <summary>バージョン</summary>
  public int _iVersion;
  /// <summary>作成日</summary>
  public string _sDate;
  /// <summary>ファイルパス</summary>
  public string _sPath;
  /// <summary>ファイル名</summary>
  public string _sName;
  /// <summary>ファイルディレクトリ</summary>
  public string _sDir;
  /// <summary>ファイルサイズ</summary>
  public long _lFileSize;
  /// <summary>対応デバイス</summary>
  public string _sPlatform;
  /// <summary>内包アセット</summary>
  public List<string> _lsInAssets;
  /// <summary>依存先アセット</summary>
  public List<string> _lsDependentAssetsBundles;

  /// <summary>Constructor</summary>
  public clsAssetBundleFile()
  {
    _sHashCode = string.Empty;
    _sAssetFileHash = string.Empty;
    _sTypeTreeHash = string.Empty;
    _iVersion = 0;
    _sDate = string.Empty;
    _sPath = string.Empty;
    _sName = string.Empty;
    _sDir = string.Empty;
    _lFileSize = 0;
    _sPlatform = string.Empty;
    // Both lists start empty rather than null, so mfShowLog's loops and callers adding names can
    // use a fresh instance directly.
    _lsInAssets = new List<string>();
    _lsDependentAssetsBundles = new List<string>();
  }

  /// <summary>
  /// デバック用：ログ表示
  /// </summary>
  public void mfShowLog()
  {
    string sString = string.Empty;
    sString += "_sHashCode:" + _sHashCode + "\n";
    sString += "_sAssetFileHash:" + _sAssetFileHash + "\n";
    sString += "_sTypeTreeHashCode:" + _sTypeTreeHash + "\n";
    sString += "_iVersion:" + _iVersion + "\n";
    sString += "_sDate:" + _sDate + "\n";
    sString += "_sName:" + _sName + "\n";
    sString += "_sPath:" + _sPath + "\n";
    sString += "_lFileSize:" + _lFileSize + "\n";
    // Contained assets are tagged F[...] and dependencies D[...]. _sDir and _sPlatform are not
    // part of this dump.
    foreach (string sInString in _lsInAssets)
    {
      sString += "F[" + sInString + "]\n";
    }
    foreach (string sInString in _lsDependentAssetsBundles)
    {
      sString += "D[" + sInString + "]\n";
    }
    Debug.Log(sString);
  }

  /// <summary>
  /// UnityEditorのシリアライズ前処理
  /// </summary>
  public void OnBeforeSerialize()
  {
  }

  /// <summary>
  /// UnityEditorのデシリアライズ後処理
  /// </summary>
  public void OnAfterDeserialize()
  {
  }
}
