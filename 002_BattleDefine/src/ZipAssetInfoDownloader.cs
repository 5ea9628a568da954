/*
 * Downloads one asset bundle list for each name in the locally saved zipAssetlist.json, then
 * merges the lists into the current ones. Run reads the names and queues one download per name,
 * writing to TEMP when a NOW file already exists. When CommonDownloader calls OnFinished, each
 * TEMP list for a sub-list name is merged into its NOW list, all TEMP files are cleared, and the
 * finish callback receives the error code or null. Progress is reported as finished count over
 * total, and Init must come before Run.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// アセットバンドル情報をzipファイルからダウンロードする
/// </summary>
public class ZipAssetInfoDownloader : MonoBehaviour, ICommonDownloader
{
	//共通ダウンローダー
	private CommonDownloader m_CommonDownloader;
	//アセットバンドル情報リスト
	private List<string> m_AssetInfoList; 

	//コールバック
	private Action<int, int> m_CallbackProgress;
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

	public void SetCallbackProgress(Action<int, int> callbackProgress)
	{
		m_CallbackProgress = callbackProgress;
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
		string filePath = Path.Combine(LocalFileManager.getFilePath("Archive/jsons"), "zipAssetlist.json");
		string buf = KendamaFileUtil.ReadAllText(filePath);

		// The file must parse to an ArrayList of name strings. Its order gives each request its
		// queue index, which OnWorkerSuccess uses to look up the name.
		var jsonList = JSONUtil.Parse(buf) as ArrayList;
		string baseURL = AssetBundleConst.GetAssetZipBaseUrl() + AssetBundleConst._CHAR_URL_SEPARATOR;

		m_AssetInfoList = new List<string>();
		for (int i = 0; i < jsonList.Count; i++)
		{
			string json = jsonList[i] as string;
			m_AssetInfoList.Add(json);
			// The URL is built before the name can be blanked below, so the platform list still
			// downloads under its own name.
			string url = baseURL + json + ".json"; //拡張子を付けないとzip扱いになってしまう
			// The entry equal to the platform name maps to the root list, which is saved under an
			// empty name.
			if (json.CompareTo(AssetBundleConst.GetPlatformName()) == 0)
			{
				json = string.Empty;
			}

			//キャラアイコンのダウンロードはZipにしたいので、古くなっているAssetBundleInfoが更新がかかっている場合は、NOW
			string fullSavePath = SA.m_AssetBundleManager.GetSaveAssetBundleListJsonPath(AssetBundleConst.enUpdateType.NOW, json);
			// An existing NOW file is kept, and the new copy goes to TEMP for merging; otherwise
			// the download is written straight to NOW.
			if (File.Exists(fullSavePath)) //ファイルがあるのならtempにダウンロードさせよう
			{
				fullSavePath = SA.m_AssetBundleManager.GetSaveAssetBundleListJsonPath(AssetBundleConst.enUpdateType.TEMP, json);
			}

			m_CommonDownloader.AddRequestQueue(i, url, fullSavePath);
		}
		m_CommonDownloader.Run();

		if (m_CallbackProgress != null)
		{
			// Reports 0 finished out of the total as soon as everything is queued.
			m_CallbackProgress(0, m_AssetInfoList.Count);
		}
	}

	/// <summary>
	/// AssetBundleInfoを更新する
	/// </summary>
	private void UpdateAssetBundleFileList()
	{
		string filePath = Path.Combine(LocalFileManager.getFilePath("Archive/jsons"), "zipAssetlist.json");

		string buf = KendamaFileUtil.ReadAllText(filePath);

		var jsonList = JSONUtil.Parse(buf) as ArrayList;
		// Names without a TEMP file, or not marked as sub-lists, are left untouched.
		for (int index = 0; index < jsonList.Count; index++)
		{
			string envName = jsonList[index] as String;
			string _sTempPath = SA.m_AssetBundleManager.GetSaveAssetBundleListJsonPath(AssetBundleConst.enUpdateType.TEMP, envName);

			if (!File.Exists(_sTempPath))
			{
				continue; //更新元がないので、とばす
			}

			if (!AssetBundleConst.IsSubList(envName + AssetBundleConst._CHAR_PATH_SEPARATOR))
			{
				continue;	//サブリストじゃなければスキップ
			}

			//JSONファイルを取得してクラスにする
			string _sJsonNow = SA.m_AssetBundleManager.mfLoadAssetBundleListJsonByLocal(AssetBundleConst.enUpdateType.NOW, envName);
			string _sJsonTemp = SA.m_AssetBundleManager.mfLoadAssetBundleListJsonByLocal(AssetBundleConst.enUpdateType.TEMP, envName);

			clsAssetBundleFileList _cNow = null;
			clsAssetBundleFileList _cTemp = null;

			// A parse failure is only logged; the null check below then handles it.
			try
			{
				_cNow = JsonUtility.FromJson<clsAssetBundleFileList>(_sJsonNow);
				_cTemp = JsonUtility.FromJson<clsAssetBundleFileList>(_sJsonTemp);
			}
			catch (System.Exception e)
			{
				Debug.LogWarning(e);
			}

			// If either list could not be read, the NOW list is cleared instead of merged, and the
			// TEMP file is left for DeleteTempFiles.
			if (_cNow == null || _cTemp == null)
			{
				//エラー回避用で、初期化しておく
				SA.m_AssetBundleManager.mfClearAssetBundleListJsonToLocal(AssetBundleConst.enUpdateType.NOW, envName);
				continue;
			}

			//バージョンの更新
			for (int _iIndex_Temp = 0; _iIndex_Temp < _cTemp._lAssetBundleFileLists.Count; _iIndex_Temp++)
			{
				var _cAseetFile_Temp = _cTemp._lAssetBundleFileLists[_iIndex_Temp];

				// Entries are matched by name. New names are appended to NOW, and existing ones
				// take TEMP's version and hash, except paths excluded from sub-lists, which keep
				// their NOW values.
				var _cAseetFile_Now = _cNow.mfGetAssetBundleFile(_cAseetFile_Temp._sName);

				if (_cAseetFile_Now == null)
				{
					//NOWの方にアセットがないので、追加する
					_cNow.mfAddAssetBundleFile(_cAseetFile_Temp);
				}
				else
				{
					//不要なパスは除く
					if (AssetBundleConst.IsExceptListFromSub(_cAseetFile_Temp._sPath))
					{
						continue;
					}

					//NOWの方が同じ名前のアセットがあるので、Temp内のファイルのバージョン、ハッシュを上書き
					_cAseetFile_Now._iVersion = _cAseetFile_Temp._iVersion;
					_cAseetFile_Now._sHashCode = _cAseetFile_Temp._sHashCode;
				}

			}
			//上書き指定が終わったので、保存する
			SA.m_AssetBundleManager.mfSaveAssetBundleListJsonToLocal(JsonUtility.ToJson(_cNow, true), AssetBundleConst.enUpdateType.NOW, envName);
		}
	}

	/// <summary>
	/// AssetBundleInfoを更新したので、一時ファイルを削除
	/// </summary>
	private void DeleteTempFiles()
	{
		string filePath = Path.Combine(LocalFileManager.getFilePath("Archive/jsons"), "zipAssetlist.json");

		string buf = KendamaFileUtil.ReadAllText(filePath);

		var jsonList = JSONUtil.Parse(buf) as ArrayList;
		// Clears every listed name's TEMP file, whether or not it was merged.
		for (int index = 0; index < jsonList.Count; index++)
		{
			string envName = jsonList[index] as String;
			SA.m_AssetBundleManager.mfClearAssetBundleListJsonToLocal(AssetBundleConst.enUpdateType.TEMP, envName);
		}

		//Rootの方も削除しておく
		SA.m_AssetBundleManager.mfClearAssetBundleListJsonToLocal(AssetBundleConst.enUpdateType.TEMP, string.Empty);
	}
	/// <summary>
	/// エラー時のリトライ
	/// </summary>
	public void Retry()
	{
		// Requeues failed requests and restarts without running Run again, so m_AssetInfoList
		// keeps its indexes.
		m_CommonDownloader.RetryAll();
		m_CommonDownloader.Run();
	}

	#region Callback From Common Downloader

	public void OnWorkerDownloading(int index, float progress)
	{
	}

	/// <summary>
	/// ダウンロード成功
	/// </summary>
	/// <param name="index"></param> 成功したAssetInfoのリスト番号
	/// <param name="leftCount"></param> ダウンロード待ちのリストの数
	/// <param name="elapsedTime"></param> 経過時間
	public void OnWorkerSuccess(int index, int leftCount, float elapsedTime)
	{
		//情報ファイルをセーブ先にダウンロードしたので、ファイルがあるか確認
		string _sTempPath = SA.m_AssetBundleManager.GetSaveAssetBundleListJsonPath(AssetBundleConst.enUpdateType.NOW, m_AssetInfoList[index]);

		m_Debug.Log("ZipAssetInfoDownloader >> OnWorkerSuccess");
		m_Debug.Log("ZipAssetInfoDownloader >> Path : " + _sTempPath);

		//パーセンテージ表示
		if (m_CallbackProgress != null)
		{
			// leftCount is the number still waiting, so with 10 lists and 3 left the callback
			// receives 7 of 10.
			m_CallbackProgress(m_AssetInfoList.Count - leftCount, m_AssetInfoList.Count);
		}
	}

	public void OnWorkerError(string errorCode)
	{
	}

	public void OnFinished(int errorCount)
	{
		// The merge and TEMP cleanup below run even when some downloads failed, and they finish
		// before the callback reports the result.
		m_Debug.Log("ZipAssetInfoDownloader >> OnFinished");
		m_Debug.Log("ZipAssetInfoDownloader >> ErrorCount : " + errorCount);

		//アセットバンドル情報ファイルを更新する
		UpdateAssetBundleFileList();
		//ファイルを削除する
		DeleteTempFiles();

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
