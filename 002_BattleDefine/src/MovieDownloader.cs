/*
 * Downloads an opening movie into the local Movies folder through a shared CommonDownloader, which
 * reports back through the ICommonDownloader callbacks. Init must run before Run or Retry.
 * Progress keeps the highest value reported, and the finish callback receives the downloader's
 * error code, or null on success.
 */
using UnityEngine;
using System.IO;
using System;

/// <summary>
/// 起動動画のダウンロード
/// </summary>
public class MovieDownloader : MonoBehaviour, ICommonDownloader
{
	private const string MOVIE_URL_FORMAT = "{0}/mov/{1}";
	//共通ダウンローダー
	private CommonDownloader m_CommonDownloader;

	private Action<string> m_CallbackFinished;
	private float m_Progress;

	//========================================
	//
	//  Public Functions
	//
	//========================================

	public void Init(CommonDownloader commonDownloader)
	{
		m_CommonDownloader = commonDownloader;
		m_CommonDownloader.Init(this);
	}

	public void SetCallbackFinished(Action<string> callbackFinished)
	{
		m_CallbackFinished = callbackFinished;
	}

	/// <summary>
	/// 起動動画のダウンロード開始
	/// </summary>
	public void Run()
	{
		string sUrl = string.Format(MOVIE_URL_FORMAT, AssetBundleConst._URL_S3BASE_PATH, SVO.common_defines.opening_movie_file_name);
		// The null check keeps Path.Combine from receiving a null name; an empty or null-string
		// name is then replaced by the fixed default file below.
		string sPath = SVO.common_defines.opening_movie_file_name == null ? null : LocalFileManager.getFilePath(Path.Combine("Movies", SVO.common_defines.opening_movie_file_name));

		if (StringExtension.IsNullOrNullStringOrEmpty(SVO.common_defines.opening_movie_file_name))
		{
			sUrl = string.Format(MOVIE_URL_FORMAT, AssetBundleConst._URL_S3BASE_PATH, "tenhyaku_OP_1280x720.usm");
			sPath = LocalFileManager.getFilePath(Path.Combine("Movies", "tenhyaku_OP_1280x720.usm"));
		}

		m_CommonDownloader.AddRequestQueue(0, sUrl, sPath);
		m_CommonDownloader.Run();
		m_Progress = 0.0f;
	}

	/// <summary>
	/// Downloads a named movie. An empty or null-like name is logged as an error, and nothing is
	/// queued.
	/// </summary>
	public void Run(string fileName)
	{
		string sUrl = string.Format(MOVIE_URL_FORMAT, AssetBundleConst._URL_S3BASE_PATH, fileName);
		string sPath = LocalFileManager.getFilePath(Path.Combine("Movies", fileName));

		if (StringExtension.IsNullOrNullStringOrEmpty(fileName))
		{
			var baseDebug = new BaseDebug();
			baseDebug.LogError("ダウンロードするファイル名が入力されていません。");
			return;
		}

		m_CommonDownloader.AddRequestQueue(0, sUrl, sPath);
		m_CommonDownloader.Run();
		m_Progress = 0.0f;
	}

	/// <summary>
	/// エラー時のリトライ
	/// </summary>
	public void Retry()
	{
		// Requeues every failed request and starts again, so OnFinished and the finish callback
		// fire once more.
		m_CommonDownloader.RetryAll();
		m_CommonDownloader.Run();
	}

	/// <summary>
	/// 進捗を取得する
	/// </summary>
	/// <returns></returns>
	public float GetProgress()
	{
		return m_Progress;
	}

	//========================================
	//
	//  Callback From Common Downloader
	//
	//========================================

	public void OnWorkerDownloading(int index, float progress)
	{
		// Keeps only the largest reported value, so progress never moves backward.
		if (m_Progress <= progress)
		{
			m_Progress = progress;
		}
	}

	public void OnWorkerSuccess(int index, int leftCount, float elapsedTime)
	{
	}

	public void OnWorkerError(string errorCode)
	{
	}

	/// <summary>
	/// Any error passes the downloader's error code to the callback; a clean run passes null.
	/// </summary>
	public void OnFinished(int errorCount)
	{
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
}
