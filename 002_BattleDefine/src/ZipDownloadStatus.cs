using UnityEngine;

public class ZipDownloadStatus : MonoBehaviour
{
	/// <summary>
	/// ゲームの動作に必須なファイルすべてのダウンロードは終了していない
	/// </summary>
	public const int STATUS_DOWNLOAD_ZIP_NONE = 0;

	// 1 はダウンロードのやり直し (許可の確認から始める) に書く値

	/// <summary>
	/// ゲームの動作に必須なzipのダウンロードが終わっていて、まだ解凍していない
	/// </summary>
	public const int STATUS_DOWNLOAD_ZIP_FILES = 2;

	/// <summary>
	/// 必須のzipの解凍まで終わっていて、次はアセット情報の一覧を取る
	/// </summary>
	public const int STATUS_DOWNLOAD_ZIP_EXTRACT = 3;

	/// <summary>
	/// 総合ダウンロードは完了している
	/// </summary>
	public const int STATUS_DOWNLOAD_FINISHED = 4;

	/// <summary>
	/// ゲームの全ての状態が終わっている
	/// </summary>
	public const int STATUS_TOTAL_DOWNLOAD_FINISHED = 5;

	/// <summary>
	/// The TYPE values are separate from the STATUS values and are not stored by Set.
	/// </summary>
	public const int TYPE_NONE = 0;

	public const int TYPE_ONLY_MAIN = 1;

	public const int TYPE_ALL = 2;

	public void Set(int status)
	{
		// The status is saved immediately, so it survives a crash or restart in the middle of a
		// download.
		PlayerPrefsEx.SetInt("BaseAssetZipStatus", status);
		PlayerPrefsEx.Save();
	}

	public int Get()
	{
		// With no saved value yet, the status defaults to none, meaning the required files have
		// not finished downloading.
		return PlayerPrefsEx.GetInt("BaseAssetZipStatus", STATUS_DOWNLOAD_ZIP_NONE);
	}
}
