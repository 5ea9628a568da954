using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 端末に保存したアセットバンドルのファイルを開く.
/// </summary>
public static class AssetBundleExtensions
{
	/// <summary>
	/// path のアセットバンドルをその場で (同期で) 開き, callback に渡す. 開けなければ null を渡す.
	/// ここでは復号しない (ファイルの鍵はこのプロジェクトに無い): 暗号化されていないバンドルだけが開ける.
	/// </summary>
	public static IEnumerator CoLoadFromEncryptoFileSync(string path, Action<AssetBundle> callback)
	{
		AssetBundle bundle = AssetBundle.LoadFromFile(path);
		callback(bundle);
		yield break;
	}
}
