/*
 * Runs URL downloads one at a time. DownloadResourceAsync queues a request, and Update starts one
 * WWW coroutine when IsReady is set. Every finish path reports through the callback, disposes the
 * WWW and sets IsReady again. Requests are dropped while the manager is not initialized. The
 * object registers itself in SA and survives scene loads, and it runs banner loading on its own
 * coroutines through a BannerDownloader.
 */
using UnityEngine;    // MonoBehaviour Vector2
using System.Collections;    // IEnumerator
using System.Collections.Generic;    // List<>
using System;
using UnityEngine.UI;
using System.IO;

/// <summary>
/// サーバーリソース管理クラス
/// </summary>
public class ServerResourceManager : MonoBehaviour
{
	public enum ErrorType
	{
		None,
		WWWError,
		TimeOut,
	}

	private bool InitializedFlag = false;

	private bool IsReady = false;

	// １ファイルダウンロードの時間制限
	private const float _TIME_OUT_LIMIT = 30.0f;
	private float TimeOutCounter = 0;

	private class QueueData
	{
		public string Url { get; set; }
		public Action<WWW, ErrorType> LoadEndCallback { get; set; }
	}
	private Queue<QueueData> LoadQueue = new Queue<QueueData>();

	private BaseDebug m_BaseDebug = new BaseDebug();

	BannerDownloader m_BannerDownloader = new BannerDownloader();


	//#######################################################
	// ライフサイクル

	private void Awake()
	{
		// インスタンス登録
		SA.m_ServerResourceManager = this;

		Initialize();
	}

	//#######################################################
	// パブリック

	public void Initialize()
	{
		// 初期化済みの場合は終了させる
		if( CheckInitialized() )
		{
			m_BaseDebug.Log("ServerResourceManager already initialize");
			return;
		}

		// 破壊不可
		DontDestroyOnLoad( this );

		InitializedFlag = true;

		IsReady = true;
	}

	//################################################################################
	// プライベート

	private bool CheckInitialized()
	{
		if( !InitializedFlag )
		{
			m_BaseDebug.Log("ServerResourceManager is not initialized");
		}

		return InitializedFlag;
	}

	public void DownloadResourceAsync( string url, Action<WWW, ErrorType> loadEndCallback )
	{
		// Before Initialize or after Destroy, the request is discarded and its callback never
		// runs.
		if( !CheckInitialized() ) { return; }

		var data = new QueueData();
		data.Url = url;
		data.LoadEndCallback = loadEndCallback;
		LoadQueue.Enqueue(data);
	}

	private void Update()
	{
		// IsReady is false while a download runs, so at most one request is in flight and at most
		// one starts per frame.
		if( IsReady && LoadQueue.Count > 0 )
		{
			var data = LoadQueue.Dequeue();
			IsReady = false;
			StartCoroutine(CoDownloadResourceProcess(data.Url, data.LoadEndCallback));
		}
	}

	private IEnumerator CoDownloadResourceProcess(string url, Action<WWW, ErrorType> loadEndCallback)
	{
		// ネットワーク経由で取得開始する.
		var www = new WWW( url );

		// ネットワーク関連は、必ず、状態を確認しないといけない
		TimeOutCounter = 0;

		while (!www.isDone)
		{
			TimeOutCounter += Time.deltaTime;

			// エラーチェック
			if( TimeOutCounter > _TIME_OUT_LIMIT )
			{
				// タイムアウト
				CallDownloadEndCallback( loadEndCallback, www, ErrorType.TimeOut );
				// 後片付け処理も必要、すぐに使用しなくなるインスタンスに関してはDispose()しておく.
				www.Dispose();
				www = null;

				IsReady = true;

				yield break;
			}

			yield return null;
		}

		// エラー、出力ウィンドウと、画面に結果を出力.
		if( !StringExtension.IsNullOrNullStringOrEmpty( www.error ) )
		{
			// サーバーリソース読み込み＞WWW.errorが空じゃない
			CallDownloadEndCallback( loadEndCallback, www, ErrorType.WWWError );
			www.Dispose();
			www = null;

			IsReady = true;

			yield break;
		}

		CallDownloadEndCallback( loadEndCallback, www, ErrorType.None );
		www.Dispose();
		www = null;

		IsReady = true;
	}

	private void CallDownloadEndCallback( Action<WWW, ErrorType> callback, WWW www, ErrorType errorType )
	{
		if( callback != null )
		{
			// 静的メソッド
			if( callback.Method.IsStatic )
			{
				callback( www, errorType );
			}
			else	// インスタンスメソッド
			{
				if( callback.Target != null && callback.Target.ToString() != "null" )
				{
					callback( www, errorType );
				}
			}
		}
	}

	/// <summary>
	/// データをファイルへ非同期出力
	/// </summary>
	/// <param name="sFileName">書き出すファイル名</param>
	/// <param name="bBytes">書き出すデータ</param>
	public void WriteByteAsync( string sFileName, byte[] bBytes, string directoryPass, Action writeEndCallback )
	{
		//書きだすファイル名
		string path = System.IO.Path.Combine( directoryPass, sFileName );

		string dir = System.IO.Path.GetDirectoryName( path );
		if( !LocalFileManager.DirectoryExists( dir ) )
		{
			LocalFileManager.DirectoryMake( dir );
		}
		//ファイル書き込み
		LocalFileManager.WriteByteAsync( path, bBytes, writeEndCallback );
	}

	public void ClearQueue()
	{
		LoadQueue.Clear();
	}

	public void Destroy()
	{
		// Clears pending requests and the init flag; a download already running still finishes and
		// calls back.
		ClearQueue();

		InitializedFlag = false;
	}


	/// <summary>
	/// バナーをダウンロードし、スプライトとして返却する。
	/// </summary>
	public IEnumerator DownloadBanner( string id, string url, string saveImageDirectoryPath, Action<Sprite,string, string> loadEndCallback )
	{
		// Runs the banner coroutine on this MonoBehaviour so BannerDownloader, a plain class, can
		// yield across frames; the caller resumes when it ends.
		yield return StartCoroutine( m_BannerDownloader.DownloadBanner( id, url, saveImageDirectoryPath, loadEndCallback ) );
	}
}
