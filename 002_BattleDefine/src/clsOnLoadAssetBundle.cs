using UnityEngine;

/// <summary>
/// アセットバンドル管理クラス
/// </summary>
class clsOnLoadAssetBundle
{
  /// <summary>アセットバンドル本体</summary>
  public AssetBundle m_aAssetBundleBody;
  /// <summary>参照カウンタ（依存関係の参照数）</summary>
  public int m_iRefCount;
  /// <summary>ユーザー参照カウンタ（依存関係を除いた参照数）</summary>
  public int m_iUseCount;

  /// <summary>
  /// Constructor
  /// </summary>
  public clsOnLoadAssetBundle()
  {
    m_aAssetBundleBody = null;
    m_iRefCount = 0;
    m_iUseCount = 0;
  }
}
