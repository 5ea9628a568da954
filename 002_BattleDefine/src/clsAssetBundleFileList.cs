/*
 * Keeps a named, versioned list of clsAssetBundleFile entries plus summary metadata, and answers
 * lookups against it. Every lookup walks the list in order and compares _sName exactly and
 * case-sensitively, so with duplicate names only the first entry is found or removed. mfCompare
 * checks one name/hash pair. mfCompareAndUpdate checks every entry of another list against this
 * one and then copies only that list's header fields, leaving the entries as they are.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
/// <summary>
/// アセットバンドルリストを管理するクラス
/// </summary>
public class clsAssetBundleFileList :
  ISerializationCallbackReceiver
{
  /// <summary>ハッシュコード</summary>
  public string _sHashCode;
  /// <summary>バージョン</summary>
  public int _iVersion;
  /// <summary>作成日</summary>
  public string _sDate;
  /// <summary>リスト名</summary>
  public string _sName;
  /// <summary>ファイル総サイズ</summary>
  public long _lTotalFileSize;
  /// <summary>対応デバイス</summary>
  public string _sPlatform;
  /// <summary>アセットバンドルリスト</summary>
  public List<clsAssetBundleFile> _lAssetBundleFileLists;

  /// <summary>Constructor</summary>
  public clsAssetBundleFileList()
  {
    _sHashCode = string.Empty;
    _iVersion = 0;
    _sDate = string.Empty;
    _sName = string.Empty;
    _lTotalFileSize = 0;
    _sPlatform = string.Empty;
    _lAssetBundleFileLists = new List<clsAssetBundleFile>();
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
    sString += "_sName:" + _sName + "\n";
    sString += "_lTotalFileSize;" + _lTotalFileSize + "\n";
    sString += "_sPlatform:" + _sPlatform + "\n";
    // The header is logged first. Each entry then logs itself through its own Debug.Log call, so
    // the output appears as separate console messages.
    Debug.Log(sString);
    foreach (clsAssetBundleFile cABFile in _lAssetBundleFileLists)
    {
      cABFile.mfShowLog();
    }
  }

  /// <summary>
  /// アセットバンドルの存在チェック
  /// </summary>
  /// <param name="sAssetBundleFileName">アセットバンドルファイル名</param>
  /// <returns>存在フラグ</returns>
  public bool mfIsAssetBundleFile(
    string sAssetBundleFileName)
  {
    foreach (clsAssetBundleFile cABFile in _lAssetBundleFileLists)
    {
      if (cABFile._sName == sAssetBundleFileName)
      {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// アセットバンドルを取得
  /// </summary>
  /// <param name="sAssetBundleFileName">アセットバンドルファイル名</param>
  public clsAssetBundleFile mfGetAssetBundleFile(
    string sAssetBundleFileName)
  {
    foreach (clsAssetBundleFile cABFile in _lAssetBundleFileLists)
    {
      if (cABFile._sName == sAssetBundleFileName)
      {
        return cABFile;
      }
    }
    return null;
  }

  /// <summary>
  /// アセットバンドルを削除
  /// </summary>
  /// <param name="sAssetBundleFileName">アセットバンドルファイル名</param>
  public void mfRemoveAssetBundleFile(
    string sAssetBundleFileName)
  {
    foreach (clsAssetBundleFile cABFile in _lAssetBundleFileLists)
    {
      if (cABFile._sName == sAssetBundleFileName)
      {
        // Removing inside the foreach works only because the method returns at once; continuing
        // the enumeration after Remove would throw InvalidOperationException. An unknown name
        // removes nothing.
        _lAssetBundleFileLists.Remove(cABFile);
        return;
      }
    }
  }

  /// <summary>
  /// ファイルの検査
  /// </summary>
  /// <param name="targetName">アセットバンドル名</param>
  /// <param name="targetHash">ハッシュコード</param>
  /// <returns>成否</returns>
  public bool mfCompare(
    string targetName,
    string targetHash)
  {
    // The result is true only when a single entry matches both name and hash. A known name with a
    // different hash returns false, just like an unknown name.
    bool tFind = false;
    foreach (clsAssetBundleFile cABFile in _lAssetBundleFileLists)
    {
      if (cABFile._sName == targetName &&
        cABFile._sHashCode == targetHash)
      {
        tFind = true;
        break;
      }
    }
    if (!tFind)
    {
      return false;
    }
    return true;
  }

  /// <summary>
  /// リストの検査と更新
  /// </summary>
  /// <param name="cABFList">アセットバンドルリスト</param>
  public bool mfCompareAndUpdate(
    clsAssetBundleFileList cABFList)
  {
    bool tFind = false;
    foreach (clsAssetBundleFile cABFileNew in cABFList._lAssetBundleFileLists)
    {
      // Reset for each new entry, because each one must find an old entry with the same name and
      // hash. Example: new a.bundle/h2 against old a.bundle/h1 returns false at once. Entries
      // present only in this list cause no failure, and an empty cABFList passes.
      tFind = false;
      foreach (clsAssetBundleFile cABFileOld in _lAssetBundleFileLists)
      {
        if (cABFileOld._sName == cABFileNew._sName &&
          cABFileOld._sHashCode == cABFileNew._sHashCode)
        {
          tFind = true;
          break;
        }
      }
      if (!tFind)
      {
        return false;
      }
    }
    // Reached only when every entry matched, so a failed check leaves this object unchanged.
    _sHashCode = cABFList._sHashCode;
    _iVersion = cABFList._iVersion;
    _sDate = cABFList._sDate;
    _sName = cABFList._sName;
    _sPlatform = cABFList._sPlatform;
    _lTotalFileSize = cABFList._lTotalFileSize;
    return true;
  }

  /// <summary>
  /// ファイルを追加
  /// </summary>
  /// <param name="cABFile">アセットバンドルファイル</param>
  public void mfAddAssetBundleFile(
    clsAssetBundleFile cABFile)
  {
    // Appends without checking for an existing name, so a duplicate name can be added, and lookups
    // will then see only the earlier entry.
    _lAssetBundleFileLists.Add(cABFile);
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
