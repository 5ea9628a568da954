/*
 * Holds the metadata of one asset bundle directory (hash, version, creation date, name, size,
 * platform and contained file names) as public serializable fields, with a debug dump to the Unity
 * console. The parameterless constructor leaves every string empty for the serializer to fill in.
 * The name constructor also stamps the current time into _sDate. The serialization callbacks are
 * empty, so the fields are stored and restored as they are.
 */
using UnityEngine;
using System;

[System.Serializable]
/// <summary>
/// アセットバンドルリストを管理するクラス
/// </summary>
public class clsAssetBundleDir :
  ISerializationCallbackReceiver
{
  /// <summary>ハッシュコード</summary>
  public string _sHashCode;
  /// <summary>バージョン</summary>
  public int _iVersion;
  /// <summary>作成日</summary>
  public string _sDate;
  /// <summary>ディレクトリ名</summary>
  public string _sDirName;
  /// <summary>ディレクトリサイズ</summary>
  public long _lDirSize;
  /// <summary>対応デバイス</summary>
  public string _sPlatform;
  /// <summary>内包アセット</summary>
  public string[] _sInFiles;

  /// <summary>Constructor</summary>
  public clsAssetBundleDir()
  {
    _sHashCode = string.Empty;
    _iVersion = 0;
    _sDate = string.Empty;
    _sDirName = string.Empty;
    _lDirSize = 0;
    _sPlatform = string.Empty;
    _sInFiles = null;
  }

  /// <summary>Constructor</summary>
  public clsAssetBundleDir(
    string sDirName)
  {
    _sHashCode = string.Empty;
    _iVersion = 0;
    // Unlike the parameterless constructor, this one records a creation time at construction,
    // formatted by the ToPattern extension.
    _sDate = DateTime.Now.ToPattern();
    _sDirName = sDirName;
    _lDirSize = 0;
    _sPlatform = string.Empty;
    _sInFiles = null;
  }

  /// <summary>
  /// デバック用：ログ表示
  /// </summary>
  public void mfShowLog()
  {
    string sString = string.Empty;
    sString += "_sHashCode:" + _sHashCode + "\n";
    sString += "_iVersion:" + _iVersion + "\n";
    sString += "_sDate:" + _sDate + "\n";
    sString += "_sDirName:" + _sDirName + "\n";
    sString += "_lDirSize:" + _lDirSize + "\n";
    sString += "_sPlatform:" + _sPlatform + "\n";
    // Requires _sInFiles to be non-null, and neither constructor assigns an array. Each entry is
    // logged as A[index] followed by its file name.
    for (int index = 0; index < _sInFiles.Length; ++index)
    {
      sString += "A[" + index + "] >" + _sInFiles[index] + "\n";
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
