using UnityEngine;

public class ZipDownloadStatus : MonoBehaviour
{
	/// <summary>
	/// ゲームの動作に必須なファイルすべてのダウンロードは終了していない
	/// </summary>
	public const int STATUS_DOWNLOAD_ZIP_NONE = 0;

	/// <summary>
	/// ゲームの動作に必須なファイルすべてのダウンロードが終了していて、解凍も終わっている
	/// ただし、総合DLは終わってないためシーンをまたいだDLがいる
	/// ここは”途中終了”とみなす
	/// </summary>
	public const int STATUS_DOWNLOAD_ZIP_FILES = 1;

	/// <summary>
	/// 必須DLが終わって、バックグラウンドでDLしている状態
	/// ただし解凍済みなので、ユーザーは"ゲームを遊べる状態"とみなす
	/// </summary>
	public const int STATUS_DOWNLOAD_ZIP_EXTRACT = 2;

	/// <summary>
	/// zipのDLも終わってjsonなどの必要最低限のDLは終わっているものの、PCの場合git管理のファイルが解凍されていない状態
	/// </summary>
	public const int STATUS_DOWNLOAD_JSON_ASSET_LIST = 3;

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

	/// <summary>
	/// SQ_DataLoadで保存するダウンロードの進み具合 (1 はやり直し: 許可の確認から始める)
	/// </summary>
	public enum STATUS
	{
		NOT_DOWNLOADED = 0,
		DOWNLOAD_SUCCESS = 2,						// 必須のzipのダウンロードが終わっていて、まだ解凍していない
		EXTRACT_SUCCESS = 3,						// 解凍まで終わっていて、次はアセット情報の一覧を取る
		DOWNLOAD_ASSET_ONE_INFO_SUCCESS = 4,		// 通常のダウンロードは完了している
		SETTING_DOWNLOAD_ASSET_ONE_INFO_SUCCESS = 5,	// 設定からの一括ダウンロードまで完了している
	}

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
