/*
 * Downloads zipAssetlist.json, the list of asset bundle list names, into the local Archive/jsons
 * folder through a CommonDownloader. The finish callback receives the downloader's error code, or
 * null on success. Init must run first, and the saved file is the one ZipAssetInfoDownloader later
 * reads.
 */
using System;
using UnityEngine;
using System.IO;

/// <summary>
/// ダウンロードすべきアセットバンドル情報のJsonをダウンロードするクラス
/// </summary>
public class ZipAssetListDownloader : MonoBehaviour, ICommonDownloader
{
	//共通ダウンローダー
	private CommonDownloader m_CommonDownloader;

	//コールバック
	private Action<string> m_CallbackFinished;
	private BaseDebug m_Debug;

	//========================================
	//
	//  Public Functions
	//
	//========================================

	public void Init(CommonDownloader commonDownloader)
	{
		m_Debug = new BaseDebug();
		m_CommonDownloader = commonDownloader;
		m_CommonDownloader.Init(this);
	}

	public void SetCallbackFinished(Action<string> callbackFinished)
	{
		m_CallbackFinished = callbackFinished;
	}

	/// <summary>
	/// アセットバンドル情報一覧のダウンロードを開始する
	/// </summary>
	public void Run()
	{
		string baseURL = AssetBundleConst.GetAssetZipBaseUrl() + AssetBundleConst._CHAR_URL_SEPARATOR;

		// 一覧DL
		string url = baseURL + "zipAssetlist.json";

		string path = LocalFileManager.getFilePath("Archive/jsons");

		string filePath = Path.Combine(path, "zipAssetlist.json");

		// The remote and local file names are the same; only the base location differs.
		m_CommonDownloader.AddRequestQueue(0, url, filePath);

		m_CommonDownloader.Run();
	}

	/// <summary>
	/// エラー時のリトライ
	/// </summary>
	public void Retry()
	{
		// Requeues failed requests and restarts without queuing the list again.
		m_CommonDownloader.RetryAll();
		m_CommonDownloader.Run();
	}

	#region Callback From Composit Downloader

	public void OnWorkerDownloading(int index, float progress)
	{
	}

	public void OnWorkerSuccess(int index, int leftCount, float elapsedTime)
	{
	}

	public void OnWorkerError(string errorCode)
	{
	}

	public void OnFinished(int errorCount)
	{
		m_Debug.Log("ZipAssetListDownloader >> OnFinished");
		m_Debug.Log("ZipAssetListDownloader >> ErrorCount : " + errorCount);

		// Only errorCount decides the outcome, since the per-worker callbacks above do nothing.
		if (errorCount != 0)
		{
			if (m_CallbackFinished != null)
			{
				m_CallbackFinished(m_CommonDownloader.GetErrorCode());
			}
			return;
		}

		if (m_CallbackFinished != null)
		{
			m_CallbackFinished(null);
		}
	}
	#endregion
}
