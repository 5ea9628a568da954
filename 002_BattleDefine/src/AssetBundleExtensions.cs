using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 端末に保存したアセットバンドルのファイルを開く.
/// </summary>
public static class AssetBundleExtensions
{
	/// <summary>
	/// path のアセットバンドルを開き終えるまで待って, callback に渡す. 開けなければ null を渡す.
	/// </summary>
	public static IEnumerator CoLoadFromEncryptoFileSync(string path, Action<AssetBundle> callback)
	{
		AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(path);
		yield return request;
		callback(request.assetBundle);
	}
}
