/*
 * Downloads, caches and loads Unity asset bundles through one per-frame state machine driven by
 * Update. Public load methods only append clsAssetBundleQueue entries, dependencies first, to
 * m_cAssetBundleQueues. Update first refreshes the server and downloaded directory and file lists,
 * held in memory and saved on disk as JSON. It then takes queue entries one at a time: it reads
 * each bundle from local storage or fetches it over WWW, writes it, updates the downloaded lists
 * and finally invokes the entry's callback. Coroutine callbacks move the machine on by setting
 * m_Mode and the shared current-entry fields, so queued transfers run one after another. Loaded
 * bundles sit in a reference-counted cache that mfCacheUnLoadTask empties while idle, and failures
 * open an error dialog whose close resumes at m_RecoverMode.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Linq;

public class AssetBundleManager : MonoBehaviour
{
	[SerializeField]
	public enLoadMode m_eLoadMode = enLoadMode.SERVER_ASSETBUNDLE;

	/// <summary>
	/// Set at the end of each list refresh, in ABFList_Standby_List, from
	/// mfGetAssetBundleInServerCount and mfGetAssetBundleDownloadedCount.
	/// </summary>
	public int m_iAssetBundleCnt_Server_AtFirst = 0;
	public int m_iAssetBundleCnt_Local_AtFirst = 0;

	[SerializeField]
	public List<string> m_DebugLoadAssetNames;
	[SerializeField]
	public List<GameObject> m_DebugLoadAssets;
	[SerializeField]
	private float m_DebugLoadTimeDelay;

	public enum enLoadMode {
		SERVER_ASSETBUNDLE,		// サーバーから取得したアセットバンドルロード
		LOCAL_ASSET,			// ローカルから直接アセットロード
	};

	//	デバッグ用
	private string m_sAssetVersionName = "-";

	/// <summary>
	/// Shared by mfLoadFileFromWWW and mfLoadAssetBundleFromLocal. WaitAPIResponse disposes it and
	/// sets it to null on a stall, which is how those coroutines detect a timeout once the wait
	/// returns.
	/// </summary>
	private WWW m_WWW;


	/// <summary>
	/// Update switches on this value. ABDList and ABFList values refresh the server and downloaded
	/// directory and file lists, STANDBY waits for queued work, and ABQueus values handle one queue
	/// entry. Each _Loop value holds the loop until a coroutine callback moves the mode on.
	/// </summary>
	public enum MODE{
		NONE,
		INIT,
		ABDList_Server_IsEnable,
		ABDList_Server_FindLocal,
		ABDList_Server_FindServer,
		ABDList_Server_FindServer_Loop,
		ABDList_Server_FindServer_Finish,
		ABDList_Server_FindServer_Error,
		ABDList_Server_Standby,
		ABFList_Server_IsEnable,
		ABFList_Server_Sub_IsEnable,
		ABFList_Server_Sub_FindLocal,
		ABFList_Server_Sub_FindServer,
		ABFList_Server_Sub_FindServer_Loop,
		ABFList_Server_Sub_FindServer_Finish,
		ABFList_Server_Sub_FindServer_Error,
		ABFList_Server_Standby,

		ABDList_Downloaded_IsEnable,
		ABDList_Downloaded_FindLocal,
		ABDList_Downloaded_AtFirst,
		ABDList_Downloaded_Standby,
		ABFList_Downloaded_IsEnable,
		ABFList_Downloaded_Sub_IsEnable,
		ABFList_Downloaded_Sub_FindLocal,
		ABFList_Downloaded_Sub_Invalid,
		ABFList_Downloaded_Standby,
		ABFList_Standby_List,


		STANDBY,


		ABQueus_IsFinish,
		ABQueus_FindLocalList,
		ABQueus_FindServerList,
		ABQueus_Error,

		ABQueus_FindLocalData,
		ABQueus_FindLocalData_Loop,
		ABQueus_FindLocalData_Finish,
		ABQueus_FindLocalData_Error,

		ABQueus_FindServerData,
		ABQueus_FindServerData_Loop,
		ABQueus_FindServerData_Finish,
		ABQueus_FindServerData_Error,
		ABQueus_FindServerData_UpdateDlList,

		/// エラーダイアログ
		ABQueus_ErrorDialog,
	};
	public enum enStatus{
		FAILURE,
		SUCCESS,
		_MAX,
	};
	public enum enUpdateList{
		READY,
		LOCAL,
		DOWNLOAD,
		ERROR,
	};

	private BaseDebug m_BaseDebug = new BaseDebug ();


	/// <summary>
	/// Current state of Update's machine, changed through mfChangeMode both from Update and from
	/// coroutine callbacks.
	/// </summary>
	private MODE m_Mode;
	/// <summary>
	/// Mode that HandleError's dialog callback returns to. It starts at INIT, so after an error the
	/// lists are rechecked before the queue resumes. mfLoadFileFromWWW sets it to STANDBY when
	/// called with isNorecover true.
	/// </summary>
	private MODE m_RecoverMode = MODE.INIT;
	/// <summary>
	/// Request flag read in NONE and STANDBY. When it is set, those states clear it and restart the
	/// list refresh at INIT.
	/// </summary>
	private bool m_TryUpdate = false;
	/// <summary>
	/// Set while checking the downloaded directory list when its version name differs from the
	/// server list's. It makes ABFList_Downloaded_Sub_FindLocal drop downloaded entries whose hash
	/// no longer matches the server.
	/// </summary>
	private bool m_tIsDifferenceList = false;

	/// <summary>
	/// Loaded-bundle cache keyed by path. m_iRefCount counts holders that have not released the
	/// bundle. m_iUseCount is a countdown that mfCacheUnLoadTask lowers only once the reference
	/// count has reached zero.
	/// </summary>
	private Dictionary<string, clsOnLoadAssetBundle> m_dcOnLoadAssetBundles = new Dictionary<string, clsOnLoadAssetBundle> ();
	private List<clsTutorialAssetBundleInfo> m_TutorialAssetInfos;

    /// <summary>
    /// Returns SERVER_ASSETBUNDLE without reading m_eLoadMode, so the serialized field does not
    /// affect which branch the load methods take.
    /// </summary>
    public enLoadMode LoadMode
    {
        get
        {
            return enLoadMode.SERVER_ASSETBUNDLE;
        }
    }
    public MODE Mode { get { return m_Mode; } }

    /// <summary>
    /// Publishes this instance through SA.m_AssetBundleManager; the STANDBY state also calls back
    /// through that reference.
    /// </summary>
    void Awake()
    {
        SA.m_AssetBundleManager = this;
        
        SetNoBackUpDirectories();
    }

    /// <summary>
    /// Name of the entry being processed. It is null before any entry is taken and after
    /// HandleError clears the current entry.
    /// </summary>
    public string CurrentQueueName
    {
        get { return m_cABQueue_Cur != null ? m_cABQueue_Cur.m_sAssetBundleName : null; }
    }

	// 外部共有変数(非同期でアセットバンドルを落として貯めるキュー)

	clsAssetBundleDirList				m_cABDList_Local = new clsAssetBundleDirList ();										// ビルドによって生成されたリスト
	clsAssetBundleDirList				m_cABDList_Server = new clsAssetBundleDirList ();											// 新サーバーから落として来たもの

	/// <summary>
	/// Both dictionaries map a directory name, the path part of a bundle path, to that directory's
	/// file list. Local holds what has been downloaded and Server what the server offers; queue
	/// processing compares the two by hash.
	/// </summary>
	Dictionary<string,clsAssetBundleFileList> 		m_dcABFList_Local = new Dictionary<string, clsAssetBundleFileList>();		// ビルドによって生成されたリスト
	Dictionary<string,clsAssetBundleFileList> 		m_dcABFList_Server = new Dictionary<string, clsAssetBundleFileList>();	// 新サーバーから落として来たもの

	/// <summary>
	/// Worklist of directory names still to resolve during a list refresh. LOCAL means read the
	/// saved JSON and DOWNLOAD means fetch the list from the server. Each resolved name is removed,
	/// and the Sub_IsEnable states take names one at a time from First().
	/// </summary>
	Dictionary<string,enUpdateList>			m_dcChkTmpABFList = new Dictionary<string, enUpdateList>();// List取得用テンポラリ
	/// <summary>
	/// Directory currently being resolved; it also names the per-directory JSON file that is read,
	/// saved or deleted.
	/// </summary>
	string									m_sChkTmpABFListName = string.Empty;

	/// <summary>
	/// Pending work in order of arrival. ABQueus_IsFinish takes the first entry, and the entry is
	/// removed only after its callback has run, so an entry interrupted by an error is retried
	/// first.
	/// </summary>
	List<clsAssetBundleQueue>					m_cAssetBundleQueues = new List<clsAssetBundleQueue>();				// 処理待ちに入るキュー
	clsAssetBundleQueue							m_cABQueue_Cur = null;												// 処理待ちから取り出された現在処理中のモノ
	clsAssetBundleFileList						m_cABFList_Local_Cur = null;										// 処理中で現在参照しているAB一覧リスト
	clsAssetBundleFileList						m_cABFList_Server_Cur = null;										// 処理中で現在参照しているAB一覧リスト
	/// <summary>
	/// Server file entry found in ABQueus_FindServerList. mfAssetBundleUpdateDownloadList copies it
	/// into the downloaded list after the bundle file is written.
	/// </summary>
	clsAssetBundleFile							m_cABFile_Server_Cur = null;										// 処理中で現在参照しているAB情報
	/// <summary>
	/// Extra text shown in the error dialog. WaitAPIResponse clears it and mfLoadFileFromWWW fills
	/// it with the missing storage amount.
	/// </summary>
	string m_ErrorOptionString = string.Empty;

	/// デバッグ用タイムアウト計測
	private float m_ElapseTime = 0;
	/// <summary>
	/// Both flags are cleared at the start of WaitAPIResponse. HandleError reads them, and when set
	/// they replace the error code passed in.
	/// </summary>
	private bool  m_tWwwIsTimeout = false;
	private bool  m_tWwwIsNotEnoughFreeSize = false;

	/// <summary>
	/// Gate for CoLoadAssetFromLocalDirectly: while it is true, later calls yield each frame until
	/// the running call clears it.
	/// </summary>
	private bool m_IsLoadedDirectly = false;

	/// 更新チェック
	public bool mfCheckUpdateAssetVersion() {
		// True when the version this manager last adopted differs from SVO.fileListName. After a
		// reset the stored name is "-", so any other server name counts as a change.
		if (GetAssetVersionName () != mfGetServerAssetVersionName()) {
			return true;
		} else {
			return false;
		}
	}

	/// アセットバンドル更新判定
	public void mfUpdateAssetVersion() {
		// Only requests an update. Update picks up m_TryUpdate in NONE or STANDBY and restarts
		// through INIT.
		if (GetAssetVersionName() != mfGetServerAssetVersionName()) {
			m_TryUpdate = true;
		}
	}

	/// <summary>
	/// Returns to NONE and drops pending queue entries and the in-memory downloaded lists; the
	/// server lists and the bundle cache are kept. The refresh starts again only after m_TryUpdate
	/// is set, for example by mfUpdateAssetVersion.
	/// </summary>
	public void mfResetStatusAtFirst() {
		m_Mode = MODE.NONE;
		m_TryUpdate = false;
		m_tIsDifferenceList = false;

		mfAssetBundleDownlodedListClear ();

		m_cAssetBundleQueues.Clear ();
	}

	/// 未待機かどうか
	public bool mfIsNotStandby() {
		// True only while idle in NONE with no update requested, that is, before any list refresh
		// has started.
		if (m_Mode == MODE.NONE && m_TryUpdate == false) {
			return true;
		} else {
			return false;
		}
	}

	/// キューによるダウンロード一時停止設定
	private bool m_IsPauseQueueRun = false;
	/// <summary>
	/// While paused, STANDBY leaves queued entries untouched; an entry already taken by the state
	/// machine still runs to its end.
	/// </summary>
	public void mfPauseQueueDownload() {
		m_IsPauseQueueRun = true;
    }

	/// キューによるダウンロード再開設定
	public void mfRunQueueDownload() {
		m_IsPauseQueueRun = false;
    }

	/// 処理待ちのキューを全て破棄する
	public void AllStop() {
		// Nothing is dropped unless an entry is in progress.
		if (m_cABQueue_Cur == null) {
			return;
		}

		m_BaseDebug.Log("AsserbundleManager AllStop >> LoadingFile >> " + m_cABQueue_Cur.m_sAssetBundleName);

		// With one entry the list holds only the current one, so there is nothing to drop. With
		// two or more, the whole list is cleared, current entry included. The state machine still
		// finishes it through m_cABQueue_Cur, and the later Remove finds nothing to remove.
		if (m_cAssetBundleQueues.Count < 2) {
			return;
		}

		m_BaseDebug.Log("AsserbundleManager AllStop >> Stop Count : " + m_cAssetBundleQueues.Count);
		m_cAssetBundleQueues.Clear ();
	}

	/// <summary>
	/// True only while an entry is being processed: the mode is neither NONE nor STANDBY and
	/// m_cABQueue_Cur is set.
	/// </summary>
	public bool IsRunningQueue() 
	{
		if (m_Mode == MODE.NONE)
			return false;
		if (m_Mode == MODE.STANDBY)
			return false;
		if (m_cABQueue_Cur == null)
			return false;

		return true;
	}
				
	///----------------------------------------------------
	///	アセットバンドル 情報 Get/Set
	///----------------------------------------------------

	///	サーバー搭載のアセットバンドル版数取得
	private string mfGetServerAssetVersionName() {
		// The server version name comes from SVO.fileListName and becomes part of every download
		// URL once adopted in INIT.
		string sTmpName = SVO.fileListName;

		return sTmpName;
	}

	/// 現在のアセットバンドル版数取得
	private string GetAssetVersionName() {
		return m_sAssetVersionName;
	}

	/// アセットバンドル版数更新
	public void mfUpdateAssetVersionName() {
		// Called from the INIT state, so each refresh adopts the current server version before any
		// list is compared.
		m_sAssetVersionName = mfGetServerAssetVersionName ();
	}

	/// 待機状態かどうか
	public bool mfIsStandby() {
		if (m_Mode == MODE.STANDBY) {
			return true;
		}

		return false;
    }

	/// ダウンロードキューの数を返す
	public int mfGetQueuesCount() {
		return m_cAssetBundleQueues.Count;
	}

	/// 現在ダウンロードキューに入っているファイルの総サイズを返す
	public long mfGetQueuesDownloadTotalFileSize() {
		long sum = 0;
		// Entries queued by mfAssetbundleDownloadOnly and the load methods carry size 0, so only
		// entries from mfDownloadAllAssetBundles add to this total.
		for(int i = 0, count = m_cAssetBundleQueues.Count; i < count; i++) {
			sum += m_cAssetBundleQueues [i].m_DownloadSize;
		}
		return sum;
	}

	/// アセットバンドルLoad済みの数を返す
	public int mfGetAssetBundleHeapLoadedCount() {
		return m_dcOnLoadAssetBundles.Count;
	}

	/// アセットバンドルダウンロード済みの数を返す
	public int mfGetAssetBundleDownloadedCount() {
		int iRet = 0;

		// Counts file-list entries, not files present on disk; null lists are skipped.
		foreach(var v in m_dcABFList_Local) {
			if(v.Value != null) {
				iRet += v.Value._lAssetBundleFileLists.Count;
			}
		}

		return iRet;
	}

	/// アセットバンドルサーバーに展開している数を返す
	public int mfGetAssetBundleInServerCount() {
		int iRet = 0;

		foreach(var v in m_dcABFList_Server) {
			if(v.Value != null) {
				iRet += v.Value._lAssetBundleFileLists.Count;
			}
		}

		return iRet;
	}

	#region AssetBundleManager

	/// 一括ダウンロード用

	/// <summary>
	/// 全AssetBundleをダウンロードする
	/// </summary>
	public void mfDownloadAllAssetBundles() {
		if (LoadMode != enLoadMode.SERVER_ASSETBUNDLE) {
			return;
		}

		// Walks every file of every server list and queues the ones
		// mfAssetbundleDownloadOnlyForAll finds missing or outdated. Nothing is fetched until
		// Update reaches STANDBY and starts on the queue.
		foreach (var v in m_dcABFList_Server) {
			foreach (clsAssetBundleFile clsAssetBundleFile in v.Value._lAssetBundleFileLists) {
				mfAssetbundleDownloadOnlyForAll (clsAssetBundleFile);
			}
		}
	}

	/// <summary>
	/// AssetBundleをダウンロードする
	/// </summary>
	/// <param name="clsAssetBundleFile">落とすファイルの情報</param>
	private void mfAssetbundleDownloadOnlyForAll(clsAssetBundleFile clsAssetBundleFile) 
	{
		//	パス整形
		string sAssetBundlePath = clsAssetBundleFile._sPath.ToLower();

		if (LoadMode == enLoadMode.LOCAL_ASSET) {
			return;
		}

		//	Path分解
		string sAssetBundleDir = Path.GetDirectoryName(sAssetBundlePath);
		string sAssetBundleName = Path.GetFileName(sAssetBundlePath);

		/// サブリスト内であるか
		if (AssetBundleConst.IsSubList (sAssetBundleDir + AssetBundleConst._CHAR_PATH_SEPARATOR)) {
			// For a directory that AssetBundleConst.IsSubList reports as a sub list, only files
			// already present under Archive are refreshed; files not on disk are not queued here.
			if (!File.Exists (LocalFileManager.getFilePath (System.IO.Path.Combine ("Archive", sAssetBundlePath)))) {
				return;
			}
		}

		/// 同じファイルが入っていないかのチェック
		clsAssetBundleFile tAssetBundleFileLocal = null;
		/// ローカルファイルリストに存在するか
		if (m_dcABFList_Local.ContainsKey (sAssetBundleDir)) {
			/// リストからアセットバンドル情報取得
			clsAssetBundleFileList tABFList = m_dcABFList_Local [sAssetBundleDir];
			// Skips the file when the downloaded list has an entry with the same hash. For
			// example, local "a1" against server "a1" returns here, while "a1" against "b2" falls
			// through and queues a download.
			if (tABFList != null) {
				tAssetBundleFileLocal = tABFList.mfGetAssetBundleFile (clsAssetBundleFile._sName);

				if (tAssetBundleFileLocal != null) {
					/// ハッシュチェック
					if (tAssetBundleFileLocal._sHashCode == clsAssetBundleFile._sHashCode) {
						return;
					}
				}
			}
		}

		/// キューに積む
		clsAssetBundleQueue tABQueue = new clsAssetBundleQueue (sAssetBundleDir, sAssetBundleName
			, (aAssetBundle) => {
				aAssetBundle = null;
			}, true, clsAssetBundleFile._lFileSize);
		// Queued as download-only with the server file size. ABQueus_FindLocalData therefore
		// finishes the entry without loading it, and mfGetQueuesDownloadTotalFileSize counts it.
		m_cAssetBundleQueues.Add (tABQueue);
	}

	/// <summary>
	/// Queues a download-only entry without the hash check of the batch path. If the local list has
	/// the bundle with a hash and mfIsAssetBundleFile confirms it, the entry finishes without
	/// network access. The callback runs when the entry completes.
	/// </summary>
	public void mfAssetbundleDownloadOnly(string sAssetBundlePath, Action callbackLoadFinished){
		//	パス整形
		sAssetBundlePath = sAssetBundlePath.ToLower();

		if (LoadMode == enLoadMode.SERVER_ASSETBUNDLE) {
		} else if (LoadMode == enLoadMode.LOCAL_ASSET) {
			if (callbackLoadFinished != null) {
				callbackLoadFinished ();
			}
			return;
		}




		//	Path分解
		string sAssetBundleDir = Path.GetDirectoryName(sAssetBundlePath);
		string sAssetBundleName = Path.GetFileName(sAssetBundlePath);


		/// キューに積む
		clsAssetBundleQueue tABQueue = new clsAssetBundleQueue (sAssetBundleDir, sAssetBundleName
			, (aAssetBundle) => {
				if (callbackLoadFinished != null) {
					callbackLoadFinished ();
				}
				aAssetBundle = null;
			}, true,0);
		m_cAssetBundleQueues.Add (tABQueue);
	}

	/// <summary>
	/// AssetBundleをロードする
	/// </summary>
	/// <param name="sAssetBundlePath">ロードするファイルのパス</param>
	/// <param name="tIsFinishUnload">完了後unloadを行うか</param>
	public void mfAssetbundleLoad(string sAssetBundlePath, Action<AssetBundle> callbackLoadFinished, bool tIsFinishUnload = true) {
		//	パス整形
		sAssetBundlePath = sAssetBundlePath.ToLower();

		// Each dependency is queued first through a recursive mfAssetbundleLoad. Dependencies of
		// dependencies therefore also land in the list ahead of the requested bundle and are
		// processed before it.
		if (LoadMode == enLoadMode.SERVER_ASSETBUNDLE) {
			string[] tLoadLinkAbNames = mfAssetGetDependencies( sAssetBundlePath );

			if (0 < tLoadLinkAbNames.Length) {
				for(int i = 0, max = tLoadLinkAbNames.Length; i < max; i++ ) {
					//	ここでのロードでは、Unloadしない（リファレンスカウントで維持する）
					mfAssetbundleLoad( tLoadLinkAbNames[i], null, false );
				}
			}
		} else if (LoadMode == enLoadMode.LOCAL_ASSET) {
			return;
		}



		//	Path分解
		string sAssetBundleDir = Path.GetDirectoryName(sAssetBundlePath);
		string sAssetBundleName = Path.GetFileName(sAssetBundlePath);


		/// キューに積む
		clsAssetBundleQueue tABQueue = new clsAssetBundleQueue (sAssetBundleDir, sAssetBundleName
			, (aAssetBundle) => {

				if( aAssetBundle == null){
					if (callbackLoadFinished != null) {
						callbackLoadFinished (null);
					}
					return;
				}


				if (callbackLoadFinished != null) {
					callbackLoadFinished (aAssetBundle);
				}
			}, false,0);
		// The loaded bundle stays registered in the cache with its reference held. The caller
		// releases it with mfCacheUnLoad; after that, mfCacheUnLoadTask can unload it while idle.
		m_cAssetBundleQueues.Add (tABQueue);
	}

	/// <summary>
	/// 汎用Assetbundleロード
	/// </summary>
	/// <param name="sAssetBundlePath">ロードするファイルのパス</param>
	/// <param name="sAssetName">読み込むファイル名</param>
	/// <param name="callbackLoadFinished">完了後のコールバック</param>
	/// <param name="tIsFinishUnload">読み込み後のUnload</param>
	/// 
	public void mfAssetLoadAny<T>(string sAssetBundlePath, string sAssetName, Action<T> callbackLoadFinished, bool tIsFinishUnload = true)
		where T : class {
		//	パス整形
		sAssetBundlePath = sAssetBundlePath.ToLower();

		/// サーバと接続して、アセットを取得するモードの場合
		if (LoadMode == enLoadMode.SERVER_ASSETBUNDLE) {


			// ローカルにアセットがない場合はチュートリアル用アセットからロードする
			if ((!SVO.user_data.IsFinishedTutorial(TutorialManager.CATEGORY.BATTLE) && m_cABDList_Local == null) ||
				m_cABDList_Local._sDate.IsNullOrNullStringOrEmpty())
			{
				// Takes the streaming-asset path when the downloaded directory list has no date,
				// or when the battle tutorial is unfinished and there is no downloaded list. That
				// path loads from StreamingAssets and bypasses the queue.
				StartCoroutine (LoadStreamingAsset<T> (sAssetBundlePath, sAssetName, callbackLoadFinished));
				return;
			}

            /// 通常時の読み込み
            string[] tLoadLinkAbNames = mfAssetGetDependencies(sAssetBundlePath);

			if (0 < tLoadLinkAbNames.Length) {
				for(int i = 0, max = tLoadLinkAbNames.Length; i < max; i++ ) {
					//	ここでのロードでは、Unloadしない（リファレンスカウントで維持する）
					mfAssetbundleLoad( tLoadLinkAbNames[i], null, false );
				}
			}

			// Dependencies are queued before the main entry, so they are loaded and referenced by
			// the time the main bundle's asset is read.
			this.mfAssetLoadAny_Server<T> (sAssetBundlePath, sAssetName, callbackLoadFinished, tIsFinishUnload);

		}
		/// 直接ロードモードの場合
		else if(LoadMode == enLoadMode.LOCAL_ASSET)
		{
			this.mfAssetLoadAny_Local<T>( sAssetBundlePath, sAssetName, callbackLoadFinished, tIsFinishUnload );
		}
	}

	/// サーバー上のアセットバンドルをロードする
	public void mfAssetLoadServerAssetAny<T> ( string sAssetBundlePath, string sAssetName, Action<T> callbackLoadFinished, bool tIsFinishUnload = true )
		where T : class 
	{
		//	パス整形
		sAssetBundlePath = sAssetBundlePath.ToLower();


		//	サーバから読み込み
		string[] tLoadLinkAbNames = mfAssetGetDependencies( sAssetBundlePath );

		if (0 < tLoadLinkAbNames.Length) {
			for(int i = 0, max = tLoadLinkAbNames.Length; i < max; i++ ) {
				//	ここでのロードでは、Unloadしない（リファレンスカウントで維持する）
				mfAssetbundleLoad( tLoadLinkAbNames[i], null, false );
			}
		}

		// Unlike mfAssetLoadAny, this skips the load-mode and tutorial checks and goes through the
		// queue directly.
		this.mfAssetLoadAny_Server<T> (sAssetBundlePath, sAssetName, callbackLoadFinished, tIsFinishUnload);
	}

	/// <summary>
	/// ストリーミングアセットの中からアセットをロードする
	/// チュートリアル用
	/// </summary>
	/// <param name="streamingAssetPath">ストリーミングアセットのパス</param>
	/// <param name="externalResourcesPath">ロードするアセットのパス(アセットバンドル化した時のフォルダ名)</param>
	/// <param name="callback">ロード完了時のコールバック</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	private IEnumerator LoadStreamingAsset<T>(string streamingAssetPath, string externalResourcesPath, Action<T> callback)
	{
		// Lower-casing here keeps the cache key in step with the lower-cased keys used by queue
		// loads.
		streamingAssetPath = streamingAssetPath.ToLower();

		// A cache hit also re-registers the bundle, raising its reference count; the WWW branch
		// below registers it for the first time.
		AssetBundle nAssetBundle = mfCacheGet (streamingAssetPath);
		if (nAssetBundle != null) {
			mfCacheRegist (streamingAssetPath, nAssetBundle);
			UnityEngine.Object assetObject = nAssetBundle.LoadAsset (externalResourcesPath, typeof(T));
			callback ((T)(object)assetObject);

			yield break;
		}


		string streamingAssetsPath = string.Empty;

		const string contentsFolder = "Android/Tutorial/Archive/";
		// For example, a bundle path "ui/title" resolves to
		// StreamingAssets/Android/Tutorial/Archive/ui/title.
		string path = string.Format ("{0}{1}", contentsFolder, streamingAssetPath);

		streamingAssetsPath = Path.Combine (Application.streamingAssetsPath, path);

		using (var www = new WWW (streamingAssetsPath)) {
			yield return www;

			if (www.error == null) {
				AssetBundle assetBundle = www.assetBundle;
				// Registered before the asset is read, so the next call for the same path is
				// served from the cache.
				mfCacheRegist (streamingAssetPath, assetBundle);

				UnityEngine.Object asset = assetBundle.LoadAsset (externalResourcesPath, typeof(T));
				if (callback != null)
					callback ((T)(object)asset);

				m_BaseDebug.LogFormat ("StreamingAssetLoadSuccess:{0}", streamingAssetPath);
			} else {
				m_BaseDebug.LogWarningFormat ("<StreamingAsset> ファイル[{0}]の読み込みに失敗しました : {1}", 
					streamingAssetsPath, 
					www.error);
			}
		}
	}

	/// <summary>
	/// シーンをロードする
	/// </summary>
	/// <param name="sAssetBundlePath">ロードするファイルのパス</param>
	/// <param name="callbackLoadFinished">完了後コールバック</param>
	public void mfAssetLoadScene (string sAssetBundlePath, Action<string> callbackLoadFinished) {
		//	パス整形
		sAssetBundlePath = sAssetBundlePath.ToLower();

		// Scene bundles follow the same order as mfAssetbundleLoad: dependencies are queued first,
		// then the bundle itself.
		if (LoadMode == enLoadMode.SERVER_ASSETBUNDLE) {
			string[] tLoadLinkAbNames = mfAssetGetDependencies( sAssetBundlePath );

			if (0 < tLoadLinkAbNames.Length) {
				for(int i = 0, max = tLoadLinkAbNames.Length; i < max; i++ ) {
					//	ここでのロードでは、Unloadしない（リファレンスカウントで維持する）
					mfAssetbundleLoad( tLoadLinkAbNames[i], null, false );
				}
			}
		} else if (LoadMode == enLoadMode.LOCAL_ASSET) {
			string sSceneName = Path.GetFileNameWithoutExtension (sAssetBundlePath);
			if (callbackLoadFinished != null) {
				callbackLoadFinished (sSceneName);
			}
			return;
		}

		//	Path分解
		string sAssetBundleDir = Path.GetDirectoryName(sAssetBundlePath);
		string sAssetBundleName = Path.GetFileName(sAssetBundlePath);


		/// キューに積む
		clsAssetBundleQueue tABQueue = new clsAssetBundleQueue (sAssetBundleDir, sAssetBundleName
			, (aAssetBundle) => {

				if( aAssetBundle == null){
					if (callbackLoadFinished != null) {
						callbackLoadFinished (null);
					}
					return;
				}

				if (callbackLoadFinished != null) {
					// Only the first scene path is reported, reduced to its name without
					// extension; "assets/scenes/stage01.unity" gives "stage01". A bundle without
					// scenes reports null.
					string[] sScenePaths = aAssetBundle.GetAllScenePaths ();
					if (sScenePaths == null || sScenePaths.Length == 0) {
						if (callbackLoadFinished != null) {
							callbackLoadFinished (null);
						}
					} else {
						string sScenePath = sScenePaths [0];
						if (callbackLoadFinished != null) {
							string sSceneName = Path.GetFileNameWithoutExtension (sScenePath);
							callbackLoadFinished (sSceneName);
						}
					}
				}
			}, false,0);
		m_cAssetBundleQueues.Add (tABQueue);
	}

	/// <summary>
	/// アセットの依存先を解放する
	/// </summary>
	/// <param name="sAssetBundlePath">AB path.</param>
	public void mfAssetUnLoadDependencies(string sAssetBundlePath) {
		//	パス整形
		sAssetBundlePath = sAssetBundlePath.ToLower();

		// Releases one reference on each direct dependency listed in the server file list;
		// dependencies of those dependencies are not visited here.
		if (LoadMode == enLoadMode.SERVER_ASSETBUNDLE) {
			string[] tLoadLinkAbNames = mfAssetGetDependencies( sAssetBundlePath );

			if (0 < tLoadLinkAbNames.Length) {
				foreach( string sDepend in tLoadLinkAbNames ) {
					string sDependAssetBundlePath = sDepend.ToLower();


					//	Path分解
					string sAssetBundleDir = Path.GetDirectoryName(sDependAssetBundlePath);
					string sAssetBundleName = Path.GetFileName(sDependAssetBundlePath);

					//	依存解放
					string sKeyName = Path.Combine(sAssetBundleDir,sAssetBundleName);
					// The key is built from directory and name in the same way
					// ABQueus_FindLocalData builds its cache key, so the release matches the entry
					// the load registered.
					this.mfCacheUnLoad( sKeyName, false );
				}
			}
		} else if (LoadMode == enLoadMode.LOCAL_ASSET) {
			return;
		}
	}

	/// <summary>
	/// アセットの依存先の一覧を取得する
	/// 
	/// ※ステージシーンをロードする時に同時にロードしておくアセット（デコイとか）の登録用
	/// </summary>
	/// <returns>The asset get dependencies.</returns>
	/// <param name="sAssetBundlePath">AB path.</param>
	public string[] mfAssetGetDependencies(string sAssetBundlePath) {
		//	パス整形

		sAssetBundlePath = sAssetBundlePath.ToLower();


		//	Path分解
		string sAssetBundleDir = Path.GetDirectoryName(sAssetBundlePath);
		// Looks only at the server file list. A directory or file missing from it yields an empty
		// array, and callers then queue the bundle alone.
		string sAssetBundleName = Path.GetFileName(sAssetBundlePath);


		clsAssetBundleFileList		tABFList = null;
		clsAssetBundleFile			tAssetBundleFile = null;
		List<string> lSrt = new List<string>();

		/// サーバのリストに存在するか
		if( m_dcABFList_Server.ContainsKey(sAssetBundleDir) ) 
		{

			/// リストからアセットバンドル情報取得
			tABFList = m_dcABFList_Server[sAssetBundleDir];
			tAssetBundleFile = tABFList.mfGetAssetBundleFile( sAssetBundleName );

			if( tAssetBundleFile != null ) 
			{
				foreach( string sDep in tAssetBundleFile._lsDependentAssetsBundles )
				{
					lSrt.Add( sDep );
				}
			}
		}

		return lSrt.ToArray();
	}

	/// <summary>
	/// アセットバンドルに入っているAssetデータ名前一覧を取得する
	/// </summary>
	public List<string> GetAssetFileNameList(string sAssetBundlePath, string searchPattern = "", string extension = "") {


		clsAssetBundleFileList		tABFList = null;
		List<string> lSrt = new List<string>();

        // Asset paths inside bundles are stored under assets/externalresources/<directory>/, and
        // that prefix is stripped from each returned name.
        string replaceString = "assets/externalresources/{0}/";

        string bundleName;

        string fileName;

		/// サーバのリストに存在するか
		if( m_dcABFList_Server.ContainsKey(sAssetBundlePath) ) 
		{
			/// リストからアセットバンドル情報取得
            tABFList = m_dcABFList_Server[sAssetBundlePath];

            for (int i = 0; i < tABFList._lAssetBundleFileLists.Count; i++)
            {
                bundleName = tABFList._lAssetBundleFileLists[i]._sName.Replace(".bytes", string.Empty);

                for (int j = 0; j < tABFList._lAssetBundleFileLists[i]._lsInAssets.Count; j++)
                {
                    if(searchPattern != string.Empty && 
                        !(tABFList._lAssetBundleFileLists[i]._lsInAssets[j].Contains(searchPattern)))
                    {
                        continue;
                    }

                    // A bundle with one asset keeps the rest of its path, so
                    // "assets/externalresources/chara/c001.prefab" gives "c001.prefab". With
                    // several assets the bundle-name folder is stripped too, so
                    // ".../chara/c001/body.prefab" in "c001.bytes" gives "body.prefab".
                    if (tABFList._lAssetBundleFileLists[i]._lsInAssets.Count == 1)
                        fileName = tABFList._lAssetBundleFileLists[i]._lsInAssets[j].Replace(string.Format(replaceString, sAssetBundlePath), string.Empty);
                    else
					fileName = tABFList._lAssetBundleFileLists [i]._lsInAssets [j].Replace (string.Format (replaceString, sAssetBundlePath) + bundleName + "/", string.Empty);

                    lSrt.Add(fileName);

					m_BaseDebug.LogFormat("GetFileName: {0}",fileName);
                }
            }
		}
        
        return lSrt;
	}

    /// <summary>
    /// まだダウンロードされてなかったらWWWでダウンロードしてアセットバンドルをロード
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="sAssetBundlePath">サーバ上にあるアセットバンドルが入ってるフォルダパス</param>
    /// <param name="sAssetName">ロードするファイルのパス</param>
    /// <param name="callbackLoadFinished">ロード完了コールバック</param>
    /// <param name="tIsFinishUnload">アセットバンドルの解放をするか</param>
    void mfAssetLoadAny_Server<T>(string sAssetBundlePath, string sAssetName, Action<T> callbackLoadFinished, bool tIsFinishUnload=true)
        where T : class
    {
        //	Path分解
        string sAssetBundleDir = Path.GetDirectoryName(sAssetBundlePath);
        // Splits the path to match the keys of the file lists; "chara/c001.bytes" gives directory
        // "chara" and name "c001.bytes".
        string sAssetBundleName = Path.GetFileName(sAssetBundlePath);

        /// キューに積む
        clsAssetBundleQueue tABQueue = new clsAssetBundleQueue(sAssetBundleDir, sAssetBundleName
            , (aAssetBundle) =>
            {
                if (aAssetBundle == null)
                {
                    if (callbackLoadFinished != null)
                    {
                        callbackLoadFinished(null);
                    }
                    return;
                }

                if (callbackLoadFinished != null)
                {
                    m_BaseDebug.Log("sAssetName[" + sAssetName + "]");
                    // The asset is read first. The release below only lowers the reference count;
                    // mfCacheUnLoadTask unloads the bundle later.
                    UnityEngine.Object obj = aAssetBundle.LoadAsset(sAssetName, typeof(T));
                    callbackLoadFinished(obj as T);
                }


                //	このタイミングで、読み終わったから解放。
                if (tIsFinishUnload) 
                {

                    //	参照を手放す
                    string sKeyName = Path.Combine(sAssetBundleDir, sAssetBundleName);
                    this.mfCacheUnLoad(sKeyName, false);
                }

                aAssetBundle = null;
            }, false, 0);
        m_cAssetBundleQueues.Add(tABQueue);
    }


	/// <summary>
	/// ローカルディレクトリのファイルをロードする
	/// </summary>
	/// <param name="sAssetBundlePath">アセットがあるフォルダパス</param>
	/// <param name="sAssetName">アセットファイル名</param>
	/// <param name="callbackLoadFinished">ロード完了コールバック</param>
	/// <param name="tIsFinishUnload">アセットバンドルの解放をするか</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	void mfAssetLoadAny_Local<T>(string sAssetBundlePath, string sAssetName, Action<T> callbackLoadFinished, bool tIsFinishUnload = true)
		where T : class
	{
		// Loads by asset name through LocalFileManager, and a null result reaches the caller as
		// null.
		LocalFileManager.mfAssetLoadAny<T> (sAssetName, (aAssets) => {

			if (aAssets == null) {
				if (callbackLoadFinished != null) {
					callbackLoadFinished (null);
				}
				return;
			}

			if (callbackLoadFinished != null) {
				callbackLoadFinished(aAssets as T);
			}

			aAssets = null;
		});
	}

	public List<string> GetAssetBundleFileNames(string a_directoryName)
	{
		List<string> fileNames = new List<string> ();

		// Returns bundle names without the .bytes extension, so "c001.bytes" becomes "c001". An
		// unknown directory yields an empty list.
		if (m_dcABFList_Server.ContainsKey (a_directoryName)) {
			foreach(var assetBundleFileInfo in m_dcABFList_Server[a_directoryName]._lAssetBundleFileLists) {
				fileNames.Add(assetBundleFileInfo._sName.Replace(".bytes",string.Empty));
			}
		}

		return fileNames;
	}

	/// <summary>
	/// 指定パスからAssetBundleを直接読み込む
	/// </summary>
	/// <returns>The load immediately and destroy.</returns>
	/// <param name="path">Path.</param>
	/// <param name="callback">Callback.</param>
	public IEnumerator CoLoadAssetFromLocalDirectly<T>(string path, string assetName, Action<T> callbackLoadFinished) 
	{
		// Only one direct load runs at a time; other calls wait here one frame at a time.
		while (m_IsLoadedDirectly) {
			yield return true;
		}
		m_IsLoadedDirectly = true;

		AssetBundle bundle = null;
		yield return StartCoroutine (AssetBundleExtensions.CoLoadFromEncryptoFileSync (path, (req) =>
		{
			bundle = req;
		}));
		
		if (bundle == null)
		{
			callbackLoadFinished(default(T));
			m_IsLoadedDirectly = false;
			yield break;
		}
		
		UnityEngine.Object assetObject = bundle.LoadAsset(assetName, typeof(T));
		callbackLoadFinished((T)(object)assetObject);
		
		// The bundle is unloaded with false right after the asset is read, so the returned asset
		// stays usable. Nothing from this path is put into the cache.
		bundle.Unload(false);
		bundle = null;

		m_IsLoadedDirectly = false;
	}

	/// <summary>
	/// ストリーミングアセットのリストを読み込む
	/// </summary>
	public void LoadStreamingAssetListJson()
	{
		// Reads the NEW JSON named StreamingAssetList and uses it as the server directory list.
		string tJsonStreamingDirList = mfLoadAssetBundleListJsonByLocal (AssetBundleConst.enUpdateType.NEW, "StreamingAssetList");
		if (string.IsNullOrEmpty (tJsonStreamingDirList)) {
			return;
		}

		try{
			m_cABDList_Server = JsonUtility.FromJson<clsAssetBundleDirList> (tJsonStreamingDirList);
		}catch(System.Exception e) {
			m_cABDList_Server = null;
			m_BaseDebug.LogWarning("データが破損しています");
			m_BaseDebug.LogWarning(e);
		}

		if (m_cABDList_Server == null) {
			m_BaseDebug.LogError("ストリーミングアセットリストのjson読み込みに失敗しました。");
		}

		// Jumps straight to STANDBY and skips the list refresh states, so queued entries use
		// whichever file lists AddAssetBundleLocalListFromStreamingAsset has registered.
		mfChangeMode (MODE.STANDBY);
	}

	/// <summary>
	/// ストリーミングアセットのファイルリストをローカル・サーバーのリストに追加する
	/// </summary>
	public void AddAssetBundleLocalListFromStreamingAsset(string fileName, string directoryName)
	{
		// An empty or missing JSON switches to ABFList_Downloaded_Sub_Invalid, which acts on
		// m_sChkTmpABFListName rather than on directoryName.
		string tJsonStreamingFileList = mfLoadAssetBundleListJsonByLocal (AssetBundleConst.enUpdateType.NEW, fileName);
		if (string.IsNullOrEmpty (tJsonStreamingFileList)) {
			mfChangeMode (MODE.ABFList_Downloaded_Sub_Invalid);
			return;
		}

		clsAssetBundleFileList tClsAssetBundleFileList = null;
		try{
			tClsAssetBundleFileList = JsonUtility.FromJson<clsAssetBundleFileList> (tJsonStreamingFileList);
		}catch(System.Exception e) {
			m_BaseDebug.LogWarning(e);
			m_BaseDebug.LogWarning(fileName);

			tClsAssetBundleFileList = null;
		}

		if (tClsAssetBundleFileList == null) {
			m_BaseDebug.LogError("ストリーミングアセットのjson読み込みに失敗しました。");
			return;
		}

		// The same list object goes into both dictionaries, so queue lookups see matching hashes
		// and treat its bundles as downloaded. Dictionary.Add throws for a directory already
		// present, so call InitAssetbundleList before registering the same directory again.
		m_dcABFList_Local.Add (directoryName, tClsAssetBundleFileList);
		m_dcABFList_Server.Add (directoryName, tClsAssetBundleFileList);
	}

	/// <summary>
	/// アセットバンドルのファイルリストを初期化する
	/// </summary>
	public void InitAssetbundleList()
	{
		// Call before AddAssetBundleLocalListFromStreamingAsset to start from empty file lists.
		m_dcABFList_Local = new Dictionary<string, clsAssetBundleFileList>();
		m_dcABFList_Server = new Dictionary<string, clsAssetBundleFileList>();
	}

	#endregion

	#region AssetBundleCache

	/// キャッシュ登録
	private void mfCacheRegist(string sKeyName, AssetBundle aAssetBundle) {
		// Keys pass through ChangePathSeparator so that paths built with either separator reach
		// the same entry.
		sKeyName = AssetBundleConst.ChangePathSeparator (sKeyName);

		if (m_dcOnLoadAssetBundles.ContainsKey (sKeyName)) {
			clsOnLoadAssetBundle e = m_dcOnLoadAssetBundles [sKeyName];
			if (e != null) {
				e.m_iRefCount++;
				// A repeat registration keeps the first bundle object, adds a reference and resets
				// the countdown to 1.
				e.m_iUseCount = 1;	// 1:最初だよ　
			}
		} else {
			clsOnLoadAssetBundle e = new clsOnLoadAssetBundle();
			e.m_aAssetBundleBody = aAssetBundle;
			e.m_iRefCount = 1;	// 1:最初だよ
			e.m_iUseCount = 1;	// 1:最初だよ
			m_dcOnLoadAssetBundles.Add( sKeyName,e);
		}
	}

	/// キャッシュ取得
	private AssetBundle mfCacheGet(string sKeyName) {
		// A hit raises the use countdown but not the reference count; callers in this class follow
		// it with mfCacheRegist.
		sKeyName = AssetBundleConst.ChangePathSeparator (sKeyName);

		if (m_dcOnLoadAssetBundles.ContainsKey (sKeyName)) {
			clsOnLoadAssetBundle e = m_dcOnLoadAssetBundles [sKeyName];
			if (e != null) {
				e.m_iUseCount++;

				return e.m_aAssetBundleBody;
			}
		}

		return null;
	}

	/// キャッシュ解放
	/// 次のキャッシュクリア時にUseCountが0以下のもののアセットバンドルが解放される
	/// 再度参照された場合はUseCountがインクリメントされるので、解放はされない
	public void mfCacheUnLoad(string sKeyName, bool unloadAllLoadedObjects = false) {
		// Only lowers the reference count, clamped at 0; mfCacheUnLoadTask unloads the bundle
		// later. Unknown keys are ignored.
		sKeyName = AssetBundleConst.ChangePathSeparator (sKeyName);

		if (m_dcOnLoadAssetBundles.ContainsKey (sKeyName)) {
			clsOnLoadAssetBundle e = m_dcOnLoadAssetBundles [sKeyName];
			if (e != null) {

				e.m_iRefCount--;
				if (e.m_iRefCount <= 0) {
					e.m_iRefCount = 0;
				}
			}
		}
	}

	/// 未使用キャッシュ解放
	public void mfCacheUnLoadTask() {


		if (m_dcOnLoadAssetBundles.Count == 0) {
			return;
		}

		// Targets are collected first because the dictionary cannot be changed while it is being
		// enumerated.
		List<string> lUnLoadTargets = new List<string> ();

		foreach (KeyValuePair<string, clsOnLoadAssetBundle> temp in m_dcOnLoadAssetBundles) {
			string					tKeyName = temp.Key;
			clsOnLoadAssetBundle	tABLoaded = temp.Value;

			// For example, a bundle registered once (ref 1, use 1) and released once (ref 0) drops
			// to use 0 on the next pass and is unloaded then. If it is fetched from the cache
			// again before that pass, its countdown is reset to 1 and its reference count rises
			// above 0.
			if (tABLoaded.m_iRefCount <= 0) {
				//	使用数が少ないもの
				tABLoaded.m_iUseCount--;

				if( tABLoaded.m_iUseCount <= 0){
					//	使用していない物
					//	解放準備

					lUnLoadTargets.Add(tKeyName);
				}
			}
		}

		//	解放実施

		foreach(string sKeyName in lUnLoadTargets ) {
			if (m_dcOnLoadAssetBundles.ContainsKey (sKeyName)) {
				clsOnLoadAssetBundle	tABLoaded = m_dcOnLoadAssetBundles[sKeyName];
				if( tABLoaded != null){
					// Entries with a null body are left in the dictionary.
					if (tABLoaded.m_aAssetBundleBody != null) {

						//	解放
						tABLoaded.m_aAssetBundleBody.Unload (false);

						//	辞書からクリアする
						m_dcOnLoadAssetBundles.Remove(sKeyName);
					}
				}
			}
		}
	}

	/// 	全アセットバンドル解放
	///		基本的に使いません
	public void mfCacheUnLoadAll() {
		// Unloads every cached bundle with false, regardless of reference counts, so objects
		// already loaded from the bundles are kept.
		while (0 < m_dcOnLoadAssetBundles.Count) {
			KeyValuePair<string,clsOnLoadAssetBundle>	tABLoaded = m_dcOnLoadAssetBundles.First ();

			if (tABLoaded.Value != null) {
				if (tABLoaded.Value.m_aAssetBundleBody != null) {
					tABLoaded.Value.m_aAssetBundleBody.Unload(false);
				}
			}

			m_dcOnLoadAssetBundles.Remove(tABLoaded.Key);
		}

		m_dcOnLoadAssetBundles.Clear ();
	}

	#endregion

	#region AssetBundleList保存系

    /// AssetBundle全削除
    public void mfAssetBundleDeleteAll() {
        string sTmpPath;

        // Deletes the downloaded bundle, sound, movie and server-asset folders recursively. The
        // in-memory lists are not touched here; mfAssetBundleDownlodedListClear clears the
        // matching memory state.
        sTmpPath = LocalFileManager.getFilePath("Archive");
        if (Directory.Exists(sTmpPath)) {
            Directory.Delete(sTmpPath, true);
        }

        sTmpPath = LocalFileManager.getFilePath("ExternalSounds");
        if (Directory.Exists(sTmpPath)) {
            Directory.Delete(sTmpPath, true);
        }

        sTmpPath = LocalFileManager.getFilePath("Movies");
        if (Directory.Exists(sTmpPath)) {
            Directory.Delete(sTmpPath, true);
        }

        sTmpPath = LocalFileManager.getFilePath("Server_Asset");
        if (Directory.Exists(sTmpPath)) {
            Directory.Delete(sTmpPath, true);
        }

        SetNoBackUpDirectories();
    }

	/// ダウンロード済み情報をメモリから消去
	public void mfAssetBundleDownlodedListClear() {

		// Resetting the name to "-" makes the next mfCheckUpdateAssetVersion report a change. Only
		// the downloaded lists are cleared; the server lists stay.
		m_sAssetVersionName = "-";

		m_cABDList_Local.mfReset ();
		m_dcABFList_Local.Clear ();
	}

	#endregion

	#region AssetBundleList保存系

	/// ずっと待機
	private void Update() {

		bool tIsEnd = false;
		// Runs up to 100 state transitions per frame so that chains of instant states finish in
		// one frame. A state that must wait for a coroutine, a dialog or idle time sets tIsEnd to
		// stop for the frame.
		for (int i = 0; i < 100; i++) {
			tIsEnd = false;
			switch (m_Mode) {
			case MODE.NONE:
				if (m_TryUpdate) {
					m_TryUpdate = false;

					mfChangeMode (MODE.INIT);
				} else {
					tIsEnd = true;
				}
				break;
			case MODE.INIT:
				m_tIsDifferenceList = false;

				// Adopts the server version before comparing, so ABDList_Server_IsEnable compares
				// against the new name.
				mfUpdateAssetVersionName ();

				mfChangeMode (MODE.ABDList_Server_IsEnable);
				break;
			case MODE.ABDList_Server_IsEnable:
				// A list without a date counts as not loaded. A loaded list whose version name
				// differs from the adopted version is fetched again.
				if (m_cABDList_Server == null || string.IsNullOrEmpty(m_cABDList_Server._sDate)) {
					mfChangeMode (MODE.ABDList_Server_FindLocal);
				} else {
					if (GetAssetVersionName() != m_cABDList_Server._sAssetVersionName) {
						mfChangeMode (MODE.ABDList_Server_FindServer);
					} else {
						mfChangeMode (MODE.ABDList_Server_Standby);
					}
				}
				break;
			case MODE.ABDList_Server_FindLocal:
				// Reads the saved NEW base list. A missing or unreadable file falls back to the
				// server download; a good one loops back to the version check.
				string tJsonLocalDirList = mfLoadAssetBundleListJsonByLocal (AssetBundleConst.enUpdateType.NEW);
				if (string.IsNullOrEmpty (tJsonLocalDirList)) {
					mfChangeMode (MODE.ABDList_Server_FindServer);
				} else {
					try{
						m_cABDList_Server = JsonUtility.FromJson<clsAssetBundleDirList> (tJsonLocalDirList);
					}catch(System.Exception e) {
						m_cABDList_Server = null;
						m_BaseDebug.LogWarning("データが破損しています");
						m_BaseDebug.LogWarning(e);
					}

					if (m_cABDList_Server == null) {
						mfChangeMode (MODE.ABDList_Server_FindServer);
					} else {
						mfChangeMode (MODE.ABDList_Server_IsEnable);
					}
				}
				break;
			case MODE.ABDList_Server_FindServer:
				mfChangeMode( MODE.ABDList_Server_FindServer_Loop );

				// The mode moves to _Loop before the coroutine starts, and
				// cbDownloadABDList_Server later sets Finish or Error. An empty file name requests
				// the platform's own list, {platform}.json.
				StartCoroutine (mfLoadListFileFromWWW (string.Empty, cbDownloadABDList_Server));
				break;
			case MODE.ABDList_Server_FindServer_Loop:
				tIsEnd = true;
				break;
			case MODE.ABDList_Server_FindServer_Finish:
				if (m_cABDList_Server != null) {
					// ABDList_Server_FindLocal then reloads the list from this saved file, so the
					// in-memory list is the one read back from disk.
					string tJsonServerDirList = JsonUtility.ToJson (m_cABDList_Server, true);
					mfSaveAssetBundleListJsonToLocal (tJsonServerDirList, AssetBundleConst.enUpdateType.NEW);
				}

				mfChangeMode (MODE.ABDList_Server_FindLocal);
				break;
			case MODE.ABDList_Server_FindServer_Error:
				// HandleError replaces the mode, so the frame stops here and waits for the dialog.
				tIsEnd = true;
                // エラー
                HandleError("errors.assetbundle.network");
				break;



			case MODE.ABDList_Server_Standby:
				mfChangeMode (MODE.ABFList_Server_IsEnable);
				break;

			case MODE.ABFList_Server_IsEnable:

				m_dcChkTmpABFList.Clear();

				// Builds the worklist. Directories with no server file list in memory are marked
				// LOCAL, and those whose stored list hash differs from the directory hash are
				// marked DOWNLOAD. An empty result means every list is current.
				foreach( clsAssetBundleDir tABDInfo in m_cABDList_Server._lAssetBundleDirLists) {
					if( m_dcABFList_Server.ContainsKey(tABDInfo._sDirName) ){
						clsAssetBundleFileList tABFList = m_dcABFList_Server[tABDInfo._sDirName];

						if( tABDInfo._sHashCode == tABFList._sHashCode) {

						} else {
							m_dcChkTmpABFList.Add( tABDInfo._sDirName, enUpdateList.DOWNLOAD);
						}
					} else {
						m_dcChkTmpABFList.Add( tABDInfo._sDirName, enUpdateList.LOCAL);
					}
				}

				if (0 < m_dcChkTmpABFList.Count) {
					mfChangeMode( MODE.ABFList_Server_Sub_IsEnable );
				} else {
					mfChangeMode (MODE.ABFList_Server_Standby);
				}
				break;

			case MODE.ABFList_Server_Sub_IsEnable:

				if (0 < m_dcChkTmpABFList.Count) {
					// Takes one directory per pass; any value other than DOWNLOAD or LOCAL falls
					// through to a full recheck.
					KeyValuePair<string,enUpdateList> aData = m_dcChkTmpABFList.First();

					m_sChkTmpABFListName = aData.Key;

					if( aData.Value == enUpdateList.DOWNLOAD) {
						mfChangeMode( MODE.ABFList_Server_Sub_FindServer );
						break;
					} else if( aData.Value == enUpdateList.LOCAL) {
						mfChangeMode( MODE.ABFList_Server_Sub_FindLocal );
						break;
					}
				}
		
					
				// Reached when the worklist is empty or held no usable value. The recheck rebuilds
				// it and moves to ABFList_Server_Standby once nothing differs.
				mfChangeMode( MODE.ABFList_Server_IsEnable );
				break;

			case MODE.ABFList_Server_Sub_FindLocal:
				// Reads the saved NEW list for this directory. If it is missing or broken, the
				// list is fetched from the server, saved and read again here.
				string tCurServerJsonFileData = mfLoadAssetBundleListJsonByLocal (AssetBundleConst.enUpdateType.NEW,m_sChkTmpABFListName);
				if (string.IsNullOrEmpty (tCurServerJsonFileData)) {
					mfChangeMode (MODE.ABFList_Server_Sub_FindServer);
				} else {
					clsAssetBundleFileList tCurServerABFList = null;

					try{

					tCurServerABFList = JsonUtility.FromJson<clsAssetBundleFileList> (tCurServerJsonFileData);

					}catch(System.Exception e) {
						tCurServerABFList = null;
						m_BaseDebug.LogWarning("データが破損しています");
						m_BaseDebug.LogWarning(e);
					}

					if (tCurServerABFList == null) {
						mfChangeMode (MODE.ABFList_Server_Sub_FindServer);
					} else {
						if (m_dcABFList_Server.ContainsKey (m_sChkTmpABFListName)) {
							m_dcABFList_Server [m_sChkTmpABFListName] = tCurServerABFList;
						} else {
							m_dcABFList_Server.Add (m_sChkTmpABFListName, tCurServerABFList);
						}

						// Removing the name lets Sub_IsEnable move on to the next directory.
						m_dcChkTmpABFList.Remove (m_sChkTmpABFListName);
						mfChangeMode (MODE.ABFList_Server_Sub_IsEnable);
					}
				}
				break;
			case MODE.ABFList_Server_Sub_FindServer:
				mfChangeMode( MODE.ABFList_Server_Sub_FindServer_Loop );
				
				// The request becomes "<dir>.json" under the ArcList path, and
				// cbDownloadABFList_Server stores the parsed list in m_cABFList_Server_Cur.
				StartCoroutine (mfLoadListFileFromWWW (m_sChkTmpABFListName, cbDownloadABFList_Server));
				break;
			case MODE.ABFList_Server_Sub_FindServer_Loop:
				tIsEnd = true;
				break;
			case MODE.ABFList_Server_Sub_FindServer_Finish:


				if (m_cABFList_Server_Cur != null) {
					// Saved under the directory name, so the Sub_FindLocal step that follows loads
					// it into m_dcABFList_Server.
					tCurServerJsonFileData = JsonUtility.ToJson (m_cABFList_Server_Cur, true);
					mfSaveAssetBundleListJsonToLocal (tCurServerJsonFileData, AssetBundleConst.enUpdateType.NEW,m_sChkTmpABFListName);
				}

				mfChangeMode (MODE.ABFList_Server_Sub_FindLocal);
				break;
			case MODE.ABFList_Server_Sub_FindServer_Error:
				tIsEnd = true;
                // エラー
                HandleError("errors.assetbundle.network");
                break;



			case MODE.ABFList_Server_Standby:
				mfChangeMode (MODE.ABDList_Downloaded_IsEnable);
				break;

			case MODE.ABDList_Downloaded_IsEnable:
				
				// Applies the same date check as for the server list, this time to the downloaded
				// directory list.
				if (m_cABDList_Local == null || string.IsNullOrEmpty(m_cABDList_Local._sDate)) {
					mfChangeMode (MODE.ABDList_Downloaded_FindLocal);
				} else {

					// Publishes the downloaded version name, and flags a version change so the
					// per-directory reads below filter out stale entries.
					SVO.localFileListName = m_cABDList_Local._sAssetVersionName;
					if( m_cABDList_Local._sAssetVersionName != m_cABDList_Server._sAssetVersionName) {
						m_tIsDifferenceList = true;
					}
					mfChangeMode (MODE.ABDList_Downloaded_Standby);
				}
				break;
			case MODE.ABDList_Downloaded_FindLocal:
				// NOW files describe what has been downloaded. A missing or broken base list
				// starts the downloaded state from scratch.
				string tJsonDownloadedDirList = mfLoadAssetBundleListJsonByLocal (AssetBundleConst.enUpdateType.NOW);
				if (string.IsNullOrEmpty (tJsonDownloadedDirList)) {
					mfChangeMode (MODE.ABDList_Downloaded_AtFirst);
				} else {

					try{
					m_cABDList_Local = JsonUtility.FromJson<clsAssetBundleDirList> (tJsonDownloadedDirList);
					}catch(System.Exception e) {
						m_cABDList_Local = null;
						m_BaseDebug.LogWarning("データが破損しています");
						m_BaseDebug.LogWarning(e);
					}

					if (m_cABDList_Local == null) {
						mfChangeMode (MODE.ABDList_Downloaded_AtFirst);
					} else {
						mfChangeMode (MODE.ABDList_Downloaded_IsEnable);
					}
				}
				break;
			case MODE.ABDList_Downloaded_AtFirst:

				// Starts an empty downloaded list that carries the server's version name, version
				// number and platform, dated now. It clears the in-memory downloaded file lists,
				// deletes the saved NOW base list and goes straight to counting.
				m_cABDList_Local = null;
				m_cABDList_Local = new clsAssetBundleDirList();

				m_cABDList_Local._sAssetVersionName = m_cABDList_Server._sAssetVersionName;
				m_cABDList_Local._iVersion = 		  m_cABDList_Server._iVersion;
				m_cABDList_Local._sDate = 			  DateTimeExtensions.ToPattern(DateTime.Now);
				m_cABDList_Local._sPlatform = 		  m_cABDList_Server._sPlatform;

				m_dcABFList_Local.Clear();
		
				mfClearAssetBundleListJsonToLocal (AssetBundleConst.enUpdateType.NOW);

				mfChangeMode( MODE.ABFList_Standby_List );
				break;
			case MODE.ABDList_Downloaded_Standby:

				mfChangeMode( MODE.ABFList_Downloaded_IsEnable );
				break;
			case MODE.ABFList_Downloaded_IsEnable:

				m_dcChkTmpABFList.Clear();

				// Only directories not yet loaded into memory are queued; this side does no hash
				// comparison.
				foreach( clsAssetBundleDir tABDInfo in m_cABDList_Local._lAssetBundleDirLists) {
					if( m_dcABFList_Local.ContainsKey(tABDInfo._sDirName) ){
					} else {
						m_dcChkTmpABFList.Add( tABDInfo._sDirName, enUpdateList.LOCAL);
					}
				}

				mfChangeMode( MODE.ABFList_Downloaded_Sub_IsEnable );
				break;

			case MODE.ABFList_Downloaded_Sub_IsEnable:

				if (0 < m_dcChkTmpABFList.Count) {

					KeyValuePair<string,enUpdateList> aData = m_dcChkTmpABFList.First();

					m_sChkTmpABFListName = aData.Key;

					if( aData.Value == enUpdateList.LOCAL) {
						mfChangeMode( MODE.ABFList_Downloaded_Sub_FindLocal );
						break;
					}
				}

				mfChangeMode( MODE.ABFList_Downloaded_Standby );
				break;

			case MODE.ABFList_Downloaded_Sub_FindLocal:
				// A missing or unreadable NOW file for a directory marks the directory invalid,
				// which drops it from the downloaded lists.
				string tCurCurJsonFileData = mfLoadAssetBundleListJsonByLocal (AssetBundleConst.enUpdateType.NOW,m_sChkTmpABFListName);
				if (string.IsNullOrEmpty (tCurCurJsonFileData)) {
					mfChangeMode (MODE.ABFList_Downloaded_Sub_Invalid);
				} else {
					clsAssetBundleFileList tClsAssetBundleFileList = null;
					try{
						tClsAssetBundleFileList = JsonUtility.FromJson<clsAssetBundleFileList> (tCurCurJsonFileData);
					}catch(System.Exception e) {

						m_BaseDebug.LogWarning(e);
						m_BaseDebug.LogWarning(m_sChkTmpABFListName);

						tClsAssetBundleFileList = null;
					}
					if (tClsAssetBundleFileList == null) {
						mfChangeMode( MODE.ABFList_Downloaded_Sub_Invalid );
					} else {




						if (m_tIsDifferenceList) {
							/// 差分更新がある場合は、ダウンロード済みのアセットバンドルのリストを更新する。
							/// （ここでしか更新されなければ、差分リストに存在するのに更新されていないアセットバンドルだけのがあれば
							/// 消す）

							clsAssetBundleFileList				tABFServerList = null;
							// Filtering needs the server list for the same directory; without it,
							// the directory is treated as invalid.
							if( m_dcABFList_Server.ContainsKey(m_sChkTmpABFListName) ) {
								tABFServerList = m_dcABFList_Server[m_sChkTmpABFListName];
							}

							if( tABFServerList == null) {
								/// エラー処理
								mfChangeMode( MODE.ABFList_Downloaded_Sub_Invalid );
								break;
							} else 
							{
								//	リストから既にdlリストにあるものだけを登録

								List<clsAssetBundleFile>	lResetSubList = new List<clsAssetBundleFile> ();
								clsAssetBundleFile			tAssetBundleFile = null;
								
								// Keeps only entries whose name exists in the server list with an
								// equal hash. For example, downloaded a(h1), b(h2), c(h3) against
								// server a(h1), b(h9) keeps only a: b is outdated and c is gone.
								foreach( clsAssetBundleFile tClsAssetBundleFile in tClsAssetBundleFileList._lAssetBundleFileLists) {
									tAssetBundleFile = tABFServerList.mfGetAssetBundleFile( tClsAssetBundleFile._sName );

									if( tAssetBundleFile != null) {

										//	ハッシュが一致するもののみ
										if( tClsAssetBundleFile._sHashCode == tAssetBundleFile._sHashCode) {
											lResetSubList.Add(tClsAssetBundleFile);
										} else {
											//	ここで最新じゃないっていうのがわかるんだけど。
										}
									} else {
										//	みつからない＝差分更新により消されたファイル
									}
								}

								// The filtered list replaces the old one and is written back, so
								// the next start reads the trimmed list.
								tClsAssetBundleFileList._lAssetBundleFileLists = null;
								tClsAssetBundleFileList._lAssetBundleFileLists = lResetSubList;

								tCurCurJsonFileData = JsonUtility.ToJson( tClsAssetBundleFileList, true);
								mfSaveAssetBundleListJsonToLocal( tCurCurJsonFileData, AssetBundleConst.enUpdateType.NOW ,m_sChkTmpABFListName);
							}
						}

						// Assigning or adding covers both a first load and a reload of the same
						// directory.
						if (m_dcABFList_Local.ContainsKey (m_sChkTmpABFListName)) {
							m_dcABFList_Local [m_sChkTmpABFListName] = tClsAssetBundleFileList;
						} else {
							m_dcABFList_Local.Add (m_sChkTmpABFListName, tClsAssetBundleFileList);
						}

						m_dcChkTmpABFList.Remove (m_sChkTmpABFListName);
						mfChangeMode (MODE.ABFList_Downloaded_Sub_IsEnable);
					}
				}
				break;
			case MODE.ABFList_Downloaded_Sub_Invalid:

				// Removes the directory from the downloaded directory list and refreshes that
				// list's version, platform and date from the server list.
				m_cABDList_Local.mfRemoveAssetBundleDir(m_sChkTmpABFListName);
				m_cABDList_Local._iVersion = m_cABDList_Server._iVersion;
				m_cABDList_Local._sAssetVersionName = m_cABDList_Server._sAssetVersionName;
				m_cABDList_Local._sDate = 			  DateTimeExtensions.ToPattern(DateTime.Now);
				m_cABDList_Local._sPlatform = 		  m_cABDList_Server._sPlatform;

				string tCurLCJsonFileData = JsonUtility.ToJson (m_cABDList_Local, true);
				mfSaveAssetBundleListJsonToLocal (tCurLCJsonFileData, AssetBundleConst.enUpdateType.NOW, m_sChkTmpABFListName);

				// The directory's in-memory list and its saved NOW file are both dropped, so its
				// bundles are fetched again when requested.
				if (m_dcABFList_Local.ContainsKey (m_sChkTmpABFListName)) {
					m_dcABFList_Local.Remove(m_sChkTmpABFListName);
				}

				mfClearAssetBundleListJsonToLocal (AssetBundleConst.enUpdateType.NOW,m_sChkTmpABFListName);
				m_dcChkTmpABFList.Remove (m_sChkTmpABFListName);
				mfChangeMode (MODE.ABFList_Downloaded_Sub_IsEnable);
				break;



			case MODE.ABFList_Downloaded_Standby:
				mfChangeMode (MODE.ABFList_Standby_List);
				break;


			case MODE.ABFList_Standby_List:
				// Counting happens after both sides' lists are loaded, just before STANDBY.
				m_iAssetBundleCnt_Local_AtFirst = mfGetAssetBundleDownloadedCount();
				m_iAssetBundleCnt_Server_AtFirst = mfGetAssetBundleInServerCount();

				mfChangeMode (MODE.STANDBY);
				break;



			case MODE.STANDBY:
                // Breaking out of the switch leaves tIsEnd false, so the for loop repeats STANDBY
                // for its remaining passes this frame without doing work.
                if (m_IsPauseQueueRun) {
                    break;
                }

				/// 溜まり状態
				if (0 < m_cAssetBundleQueues.Count) {
                    // チュートリアル中はダウンロードに関する処理を全てしない
                    if (SVO.user_data.tutorial_progress[(int)TutorialManager.CATEGORY.BATTLE] != 99) {
                        // When the battle tutorial progress value is not 99, queued entries are
                        // processed at once, without checking for a newer version.
                        mfChangeMode(MODE.ABQueus_IsFinish);
                        break;
                    }

                    // チュートリアル終了かつ新しいアセットバージョンがあったらそれを探しに行く
                    if (SA.m_AssetBundleManager.mfCheckUpdateAssetVersion())
                    {
                        // 取得
                        SA.m_AssetBundleManager.mfUpdateAssetVersion();
                        // 一旦処理を抜ける
                    }
                    else
                    {
                        // At 99 with an unchanged version, queued entries are processed. With a
                        // changed version, mfUpdateAssetVersion sets m_TryUpdate, and the check
                        // below restarts at INIT before the queue runs.
                        mfChangeMode(MODE.ABQueus_IsFinish);
                        break;
                    }
				}

				if (m_TryUpdate) {
					m_TryUpdate = false;
					mfChangeMode (MODE.INIT);
				} else {

					// Idle STANDBY frames are the only point in the state machine where released
					// bundles get unloaded.
					mfCacheUnLoadTask ();
					tIsEnd = true;
				}
				break;


			case MODE.ABQueus_IsFinish:
				// 待機中のキューを探す
				if (0 < m_cAssetBundleQueues.Count) {
					// The entry stays in the list while it is processed and is removed in
					// ABQueus_FindLocalData_Finish.
					m_cABQueue_Cur = m_cAssetBundleQueues.First ();
					mfChangeMode (MODE.ABQueus_FindLocalList);
				} else {
					m_cABQueue_Cur = null;
					mfChangeMode (MODE.STANDBY);
				}
				break;
			case MODE.ABQueus_FindLocalList:
				// ローカルファイルリストに存在するか

				if (m_dcABFList_Local.ContainsKey (m_cABQueue_Cur.m_sAssetBundleDir)) {
					m_cABFList_Local_Cur = m_dcABFList_Local [m_cABQueue_Cur.m_sAssetBundleDir];

					// リストからアセットバンドル情報取得
					clsAssetBundleFile aAssetBundle_Tmp = m_cABFList_Local_Cur.mfGetAssetBundleFile(m_cABQueue_Cur.m_sAssetBundleName);

					// An empty hash, as set by ABQueus_FindLocalData_Error, rejects the local copy
					// and forces a server download.
					if (aAssetBundle_Tmp ==null ||
					    aAssetBundle_Tmp._sHashCode.IsNullOrNullStringOrEmpty() == true ) {

						/// リストにファイルがない
						mfChangeMode( MODE.ABQueus_FindServerList );
						break;
					}

					// ファイルがあるかのチェック
					if (m_cABFList_Local_Cur.mfIsAssetBundleFile (m_cABQueue_Cur.m_sAssetBundleName)) {
						// The local copy is used only when mfIsAssetBundleFile also confirms it;
						// otherwise the server list is tried.
						mfChangeMode( MODE.ABQueus_FindLocalData );
						break;

					}
				}

				mfChangeMode( MODE.ABQueus_FindServerList );
				break;
			case MODE.ABQueus_FindServerList:

				/// サーバのリストに存在するか
				if( m_dcABFList_Server.ContainsKey(m_cABQueue_Cur.m_sAssetBundleDir) ) {
					m_cABFList_Server_Cur = m_dcABFList_Server[m_cABQueue_Cur.m_sAssetBundleDir];

					/// リストからアセットバンドル情報取得
					m_cABFile_Server_Cur = m_cABFList_Server_Cur.mfGetAssetBundleFile( m_cABQueue_Cur.m_sAssetBundleName );

					if( m_cABFile_Server_Cur != null) {
						mfChangeMode (MODE.ABQueus_FindServerData );
						break;						
					}
				}

				// A bundle missing from both lists cannot be loaded. The entry stays queued and
				// the error dialog opens.
				mfChangeMode (MODE.ABQueus_Error );
				break;

			case MODE.ABQueus_Error:

				tIsEnd = true;

				// エラー
                HandleError("errors.assetbundle.notexist");

				break;

			case MODE.ABQueus_FindLocalData:
				string sFileName = string.Empty;

				sFileName = Path.Combine( m_cABQueue_Cur.m_sAssetBundleDir, m_cABQueue_Cur.m_sAssetBundleName );

				/// ダウンロードのみ
				if( m_cABQueue_Cur.m_tIsDownloadOnly) {
					// Download-only entries finish without loading the bundle, so their callbacks
					// receive null.
					m_cABQueue_Cur.m_aAssetBundleBody = null;
					mfChangeMode( MODE.ABQueus_FindLocalData_Finish);
					break;
				}

				/// メモリキャッシュにあるかどうか
				AssetBundle tAsreCache = mfCacheGet(sFileName);
				// For example, take two queued loads of chara/c001.bytes. The first reads the file
				// and registers it (ref 1). If the first caller has not released it, the second
				// hits the cache here (ref 2), so both callers must release it before it can be
				// unloaded.
				if (tAsreCache != null) {
					mfCacheRegist (sFileName, tAsreCache);
					m_cABQueue_Cur.m_aAssetBundleBody = tAsreCache;
					mfChangeMode (MODE.ABQueus_FindLocalData_Finish);
					break;
				} 
				/// ローカル読み込み開始
				else {

					mfChangeMode (MODE.ABQueus_FindLocalData_Loop);

					// cbDownloadAssetBundle_Local moves the mode to Finish or FindLocalData_Error
					// when the read ends.
					StartCoroutine( mfLoadAssetBundleFromLocalTest( sFileName, cbDownloadAssetBundle_Local));
				}
				break;


			case MODE.ABQueus_FindLocalData_Loop:
				tIsEnd = true;
				break;

			case MODE.ABQueus_FindLocalData_Finish:
				// コールバック実行
				if (m_cABQueue_Cur.m_cbfLoadFinished != null) {
					// The callback runs before the entry is removed, so a callback that queues new
					// work appends it after the remaining entries.
					m_cABQueue_Cur.m_cbfLoadFinished( m_cABQueue_Cur.m_aAssetBundleBody);
				}

				// キューから除去
				m_cAssetBundleQueues.Remove( m_cABQueue_Cur );

				mfChangeMode( MODE.ABQueus_IsFinish );
				break;

			case MODE.ABQueus_FindLocalData_Error:
			
				// リストから除去
				if (m_dcABFList_Local.ContainsKey (m_cABQueue_Cur.m_sAssetBundleDir)) {
					clsAssetBundleFile tMyAssetBundle = m_dcABFList_Local [m_cABQueue_Cur.m_sAssetBundleDir].mfGetAssetBundleFile (m_cABQueue_Cur.m_sAssetBundleName);

					// Blanking the hash makes FindLocalList reject the local copy, so the bundle
					// is downloaded again and then reread.
					tMyAssetBundle._sHashCode = string.Empty;
				}

				mfChangeMode (MODE.ABQueus_FindLocalList);
				break;



			case MODE.ABQueus_FindServerData:
				string sFileName1 = string.Empty;

				sFileName1 = Path.Combine( m_cABQueue_Cur.m_sAssetBundleDir, m_cABQueue_Cur.m_sAssetBundleName );

				mfChangeMode (MODE.ABQueus_FindServerData_Loop);

				// cbDownloadAssetBundle_Server writes the bytes, and save completion sets
				// UpdateDlList. Only after the lists are updated does Finish return to
				// FindLocalData to read the new file.
				StartCoroutine( mfLoadAssetBundleFromWWW( sFileName1, cbDownloadAssetBundle_Server));
				break;

			case MODE.ABQueus_FindServerData_Loop:
				tIsEnd = true;
				break;

			case MODE.ABQueus_FindServerData_Finish:
				// Back to FindLocalData, which now finds the file both listed and on disk.
				mfChangeMode( MODE.ABQueus_FindLocalData );
				break;

			case MODE.ABQueus_FindServerData_Error:
			
				tIsEnd = true;
                // エラー
                HandleError("errors.assetbundle.network");
				break;

			case MODE.ABQueus_FindServerData_UpdateDlList:
				// Records the downloaded file in the local lists and on disk, then moves to
				// FindServerData_Finish.
				mfAssetBundleUpdateDownloadList();
				break;

			case MODE.ABQueus_ErrorDialog:
				// Idles until the dialog callback restores m_RecoverMode.
				tIsEnd = true;
				break;
			}

			if (tIsEnd) {
				break;
			}
		}
	}

    void HandleError(string responceCode) {
        
        // Timeout and low-storage flags from the last transfer override the given code; low
        // storage wins when both are set.
        var err = m_ErrorOptionString;

        if (m_tWwwIsTimeout) {
            responceCode = "errors.timeout";
        }

        if(m_tWwwIsNotEnoughFreeSize){
            responceCode = "errors.notenough.free.size";
        }

        // Closing the dialog returns to m_RecoverMode, INIT by default. The lists are refreshed,
        // and the failed entry, still first in the queue, is retried.
        SA.m_APIErrorDialogCtrl.OpenErrorDialog(responceCode, (errorType) => {
			mfChangeMode(m_RecoverMode);
        },err,true);

        // Clearing the current entry makes CurrentQueueName report null while the dialog is shown.
        m_cABQueue_Cur = null;
        mfChangeMode(MODE.ABQueus_ErrorDialog);

    }

    void mfChangeMode( MODE tTargetMode ) {
        m_Mode = tTargetMode;
    }

    /// 通信処理(=www)生成
    public IEnumerator mfLoadListFileFromWWW( string sFileName,Action<string, enStatus, byte[]> onFisnish ) {

		string platform = AssetBundleConst.GetPlatformName ();
		if (string.Empty == sFileName) {
			sFileName = platform + ".json";
		} else {
			sFileName += ".json";
		}

		string URL_S3BASE_PATH = AssetBundleConst._URL_S3BASE_PATH;

		string sWwwPath = string.Format ("{0}/{1}/ArcList/{2}", URL_S3BASE_PATH, GetAssetVersionName (), platform);

		sWwwPath = Path.Combine (sWwwPath, sFileName);

		return mfLoadFileFromWWW (sWwwPath, sFileName, onFisnish);
    }

	/// 通信処理(=www)生成
	public IEnumerator mfLoadAssetBundleFromWWW( string sFileName,Action<string, enStatus, byte[]> onFisnish ) {

		string platform = AssetBundleConst.GetPlatformName ();

		string URL_S3BASE_PATH = AssetBundleConst._URL_S3BASE_PATH;

		string sWwwPath = string.Format ("{0}/{1}/Archive/{2}", URL_S3BASE_PATH, GetAssetVersionName (), platform);

		sWwwPath = Path.Combine (sWwwPath, sFileName);

		return mfLoadFileFromWWW (sWwwPath, sFileName, onFisnish);
	}


	/// 通信処理(=www)生成
	public IEnumerator mfLoadFileFromWWW( string sWwwPath,  string sFileName, Action<string, enStatus, byte[]> onFisnish ,bool isNorecover = false) {

		// Separators are normalised so that a path combined with backslashes still forms a valid
		// URL.
		sWwwPath = AssetBundleConst.ChangePathSeparator (sWwwPath);

		m_BaseDebug.Log("sWwwPath[" + sWwwPath + "]");

		if (isNorecover) {
			m_RecoverMode = MODE.STANDBY;
		}

		byte[] readedBytes = null;
		// Yields one frame before the request is created.
		yield return  null;

		m_WWW = new WWW (sWwwPath);
		if (m_WWW != null) 
		{
			yield return StartCoroutine( WaitAPIResponse(m_WWW, null));

			// WaitAPIResponse disposes m_WWW and sets it to null on a stall, and that is read here
			// as a timeout.
			if(m_WWW == null)
			{
				m_BaseDebug.LogWarning("time out");
                if(onFisnish != null){
				    onFisnish( sFileName, enStatus.FAILURE, null);
                }
				mfDisPoseWWW ();
				yield break;
			}

			if ( m_WWW.error != null) {
				m_BaseDebug.LogWarning (m_WWW.error);
                m_BaseDebug.LogError("WWWダウンロードにエラーがありました : " + m_WWW.error);
                if(onFisnish != null){
				    onFisnish( sFileName, enStatus.FAILURE, null);
                }
				mfDisPoseWWW ();
				yield break;
			}


			// A positive result is treated as the free-storage shortfall for the downloaded size.
			// The flag makes HandleError show the storage error with the amount as extra text.
			long diffAmount = StorageUtil.GetMinusFromFreeSize((long)m_WWW.size);
			if (diffAmount > 0)
			{
				m_tWwwIsNotEnoughFreeSize = true;

				/// デバッグ用表示情報
				m_ErrorOptionString = string.Format("書き込みに必要な容量 : {0}",StorageUtil.GetStringConvert(diffAmount));

				if(onFisnish != null){
				    onFisnish( sFileName, enStatus.FAILURE, null);
				}
				mfDisPoseWWW ();
				yield break;
			}


			// The bytes are handed to the callback before the request is disposed below.
			readedBytes = m_WWW.bytes;
            if (onFisnish != null) {
                onFisnish( sFileName, enStatus.SUCCESS, readedBytes);
            }
		} else {
			m_BaseDebug.Log("www null:NG");
            if (onFisnish != null) {
                onFisnish( sFileName, enStatus.FAILURE, null);
            }
		}


		m_BaseDebug.Log("# LoadFile finished : " + sWwwPath);
		mfDisPoseWWW ();
	}

	private void mfDisPoseWWW() {
		if (m_WWW != null) {
			m_WWW.Dispose();
			m_WWW = null;
		}
	}

	/// AssetBundleロード
	public IEnumerator mfLoadAssetBundleFromLocal( string sFileName, Action<string, enStatus, AssetBundle> onFisnish ) {

		m_BaseDebug.Log("mfLoadAssetBundleFromLocal(" + sFileName + ")");


		yield return null;


		string sWritePath = System.IO.Path.Combine( "Archive", sFileName );
		string sTargetPath = LocalFileManager.getFilePath( sWritePath );

		if (! File.Exists (sTargetPath)) {
			m_BaseDebug.LogError (sTargetPath + "のアセットバンドルがありません！");
			if (onFisnish != null) {
				onFisnish (sFileName, enStatus.FAILURE, null);
			}
			yield break;
		}

		// Reads the file through WWW using a file URL, and waits with the same stall timeout as
		// downloads.
		string sLocalWwwPath = "file://" + sTargetPath;

		m_WWW = new WWW (sLocalWwwPath);

		if (m_WWW != null) {
			yield return StartCoroutine( WaitAPIResponse(m_WWW,onFisnish));

			if(m_WWW == null)
			{
				m_BaseDebug.LogWarning("time out");
				m_BaseDebug.LogWarning("FileName : " + sTargetPath);
				if (onFisnish != null) {
					onFisnish( sFileName,enStatus.FAILURE,null);
				}
				mfDisPoseWWW ();
				yield break;
			}

			if ( m_WWW.error != null) {
				m_BaseDebug.LogWarning(m_WWW.error);
				m_BaseDebug.LogWarning("FileName : " + sTargetPath);
				if (onFisnish != null) {
					onFisnish( sFileName, enStatus.FAILURE, null);
				}
				mfDisPoseWWW ();
				yield break;
			}

			AssetBundle assetBundle = m_WWW.assetBundle;
			if (null != assetBundle) {

			} else {
				m_BaseDebug.LogError ("AssetBundleLoad Error FileName = " + sTargetPath);
			}

			if (onFisnish != null) {
				onFisnish (sFileName, enStatus.SUCCESS, assetBundle);
			}
		} else {
			m_BaseDebug.Log("www null:NG");

			if (onFisnish != null) {
				onFisnish (sFileName, enStatus.FAILURE, null);
			}
		}
        mfDisPoseWWW ();
    }

	private IEnumerator WaitAPIResponse(WWW www,
	                                    Action<string, enStatus, AssetBundle> onFisnish)
	{
		// startTime marks the last progress change, so the timeout measures a stall rather than
		// the total duration.
		var startTime = Time.realtimeSinceStartup;
		var prevProgress = 0;
		m_ErrorOptionString = string.Empty;
		m_tWwwIsTimeout = false;
		m_tWwwIsNotEnoughFreeSize = false;

		while(!www.isDone)
		{
			// Progress is scaled to an integer, so 0.12345 becomes 12345 and even small advances
			// reset the stall timer.
			int curProgress = Mathf.FloorToInt(www.progress*100000);
			if (curProgress-prevProgress > 0)
			{
				startTime = Time.realtimeSinceStartup;
				prevProgress = curProgress;
			}

			// After 30 seconds without progress, the request is disposed and m_WWW is set to null,
			// which the calling coroutine checks.
			if(Time.realtimeSinceStartup-startTime >= 30f)
			{
				m_tWwwIsTimeout = true;
				m_BaseDebug.Log("WWW TimeOut");
				mfDisPoseWWW ();
				yield break;
			}

			yield return null;
		}
	}

	public IEnumerator mfLoadAssetBundleFromLocalTest( string sFileName, Action<string, enStatus, AssetBundle> onFisnish )
	{
		m_BaseDebug.Log("mfLoadAssetBundleFromLocalTest(" + sFileName + ")");
		yield return null;


		string sWritePath = System.IO.Path.Combine( "Archive", sFileName );
		string sTargetPath = LocalFileManager.getFilePath( sWritePath );

		if( !File.Exists(sTargetPath) ) {
			m_BaseDebug.LogError( sTargetPath + "のアセットバンドルがありません！" );
			if( onFisnish != null) {
				onFisnish( sFileName, enStatus.FAILURE, null);
			}
			yield break;
		}



		AssetBundle bundle = null;
		yield return StartCoroutine (AssetBundleExtensions.CoLoadFromEncryptoFileSync (sTargetPath, (req) =>
		{
			bundle = req;
		}));

		// The callback reports FAILURE when decoding gave no bundle, so the queue takes the
		// local-data error path and fetches the file from the server again.
		if (null != bundle){
		} else {
			m_BaseDebug.LogError ("AssetBundleLoad Error FileName = " + sTargetPath);
			//	ファイルが壊れている
		}

		if (onFisnish != null) {
			onFisnish (sFileName, null != bundle ? enStatus.SUCCESS : enStatus.FAILURE, bundle);
		}
	}

	#endregion

	private IEnumerator BundleRequestWait(AssetBundleCreateRequest assetBundleCreateRequest)
	{
		m_tWwwIsTimeout = false;

		// Elapsed time adds Time.fixedDeltaTime per yielded frame, so the 30 limit counts frames
		// times the fixed step rather than real time.
		m_ElapseTime = 0;
		
		while(!assetBundleCreateRequest.isDone)
		{
			m_BaseDebug.Log("wait[" + m_ElapseTime + "]"); 
			if(m_ElapseTime > 30f)
			{
				m_tWwwIsTimeout = true;
				m_BaseDebug.Log("WWW TimeOut");
				yield break;
			}
			m_ElapseTime += Time.fixedDeltaTime;
			yield return 0;
		}
	}

    ///-----------------------------------------------------
    ///	
    /// 以下コールバックメソッド
    /// 
    ///-----------------------------------------------------

    ///		AssetBundleLoad:ローカル
    public void cbDownloadAssetBundle_Local( string sFileName, enStatus eStatus, AssetBundle aAssetBundle ) {
        // On SUCCESS the bundle is registered in the cache under the queue's file name, so later
        // loads of the same path hit the cache.
        if (eStatus == enStatus.SUCCESS) {
            m_cABQueue_Cur.m_aAssetBundleBody = aAssetBundle;
            mfCacheRegist(sFileName, aAssetBundle);
            mfChangeMode(MODE.ABQueus_FindLocalData_Finish);
        } else {
            mfChangeMode(MODE.ABQueus_FindLocalData_Error);
        }
    }
	
    ///	ダウンロードリストサーバーから取得完了コールバック
    public void cbDownloadABDList_Server( string sFileName, enStatus eStatus, byte[] bBytes ) {
        if (eStatus == enStatus.SUCCESS) {
			
            // The downloaded bytes are decoded as UTF-8 JSON.
            string sTmpByteArrayStream = System.Text.Encoding.UTF8.GetString ( bBytes );
			m_cABDList_Server = JsonUtility.FromJson<clsAssetBundleDirList> (sTmpByteArrayStream);

			if (m_cABDList_Server != null) {
				/// なぜか落としに来たファイルにはバージョンが明示的に入っていないので、ここで省略しないで指定する
				m_cABDList_Server._sAssetVersionName = GetAssetVersionName();
			}

            // Finish is set even when parsing yields null; Finish then skips saving and the list
            // is re-read from the saved file.
            mfChangeMode(MODE.ABDList_Server_FindServer_Finish);
        } else {
            mfChangeMode(MODE.ABDList_Server_FindServer_Error);
        }
    }

    ///	ファイルリストサーバーから取得完了コールバック
	public void cbDownloadABFList_Server( string sFileName, enStatus eStatus, byte[] bBytes ) {
        if(eStatus == enStatus.SUCCESS) {
			string sTmpByteArrayStream = System.Text.Encoding.UTF8.GetString ( bBytes );			
			m_cABFList_Server_Cur = JsonUtility.FromJson<clsAssetBundleFileList> (sTmpByteArrayStream);
			
			if( m_cABFList_Server_Cur == null) {
				mfChangeMode( MODE.ABFList_Server_Sub_FindServer_Error);
				return;
			}

			// The request name carries the .json suffix added by mfLoadListFileFromWWW, so
			// "chara.json" becomes "chara", the key the Finish state saves under.
			m_sChkTmpABFListName = System.IO.Path.GetFileNameWithoutExtension(sFileName);

			mfChangeMode( MODE.ABFList_Server_Sub_FindServer_Finish );
        } else {
			mfChangeMode( MODE.ABFList_Server_Sub_FindServer_Error );
		}
    }

    ///	アセットバンドルをダウンロードしたコールバック
		public void cbDownloadAssetBundle_Server( string sFileName, enStatus eStatus, byte[] bBytes ) {

			m_BaseDebug.Log("cbDownloadAssetBundle_Server(" + sFileName + "," + eStatus +")");

			if( eStatus == enStatus.SUCCESS) {


				/// 書き込み先のパスを生成
				string sWritePath = System.IO.Path.Combine( "Archive", sFileName );

				cbCommonFileDirection (sWritePath, sFileName, bBytes);
			} else {
				mfChangeMode( MODE.ABQueus_FindServerData_Error );
			}
		}

		public void cbDownloadServerAsset_Server( string sFileName, enStatus eStatus, byte[] bBytes, string directoryPass) {
		
			m_BaseDebug.Log("cbDownloadServerAsset_Server(" + sFileName + "," + eStatus +")");
		
			if( eStatus == enStatus.SUCCESS) {

				/// 書き込み先のパスを生成
				string sWritePath = System.IO.Path.Combine(directoryPass, sFileName);

				// Written without a completion callback, so on success this does not change the
				// mode.
				cbCommonFileDirection(sWritePath, sFileName, bBytes, false);
			} else {
				mfChangeMode( MODE.ABQueus_FindServerData_Error );
			}
		}

		private void cbCommonFileDirection(string sWritePath, string sFileName, byte[] bBytes, bool isCallback = true)
		{
			// Creates the target folder before writing.
			string directoryPass = Path.GetDirectoryName(sWritePath);
			/// ディレクトリが存在しない場合は作成
			if (!LocalFileManager.DirectoryExists(directoryPass)) {
				LocalFileManager.DirectoryMake(directoryPass);
			}
			/// ファイル書き込み
			m_BaseDebug.Log("LocalFileManager(" + sWritePath + ")");
			if (isCallback) {
				LocalFileManager.WriteByteAsync (sWritePath, bBytes, () => { cbSaveAssetBundle_Local (); });
			} else {
				LocalFileManager.WriteByteAsync (sWritePath, bBytes, null);
			}
		}


	///	アセットバンドルローカルにファイルを保存するのが完了したコールバック
	public void cbSaveAssetBundle_Local() {

		m_BaseDebug.Log("cbSaveAssetBundle_Local()");

		// Moving to UpdateDlList lets the next Update pass record the new file in the downloaded
		// lists.
		mfChangeMode (MODE.ABQueus_FindServerData_UpdateDlList);
	}

	///	ダウンロード済みリストを更新する
	public void mfAssetBundleUpdateDownloadList() {
		
		clsAssetBundleFileList tLocalFileList = null;
		clsAssetBundleFileList tServerFileList = null;
		string tJsonLocalFileData = string.Empty;
		// Any old entry for the bundle is removed before the server entry is added, so the list
		// holds one entry per name carrying the server's hash.
		if (m_dcABFList_Local.ContainsKey (m_cABQueue_Cur.m_sAssetBundleDir)) {
			tLocalFileList = m_dcABFList_Local [m_cABQueue_Cur.m_sAssetBundleDir];

			if( tLocalFileList.mfIsAssetBundleFile(m_cABQueue_Cur.m_sAssetBundleName)) {
				/// 一旦必ず消す
				tLocalFileList.mfRemoveAssetBundleFile(m_cABQueue_Cur.m_sAssetBundleName);
			}
		} else {
			tLocalFileList = new clsAssetBundleFileList ();
		}

		tLocalFileList.mfAddAssetBundleFile(m_cABFile_Server_Cur);

		if( m_dcABFList_Server.ContainsKey(m_cABQueue_Cur.m_sAssetBundleDir)) {
			tServerFileList = m_dcABFList_Server[m_cABQueue_Cur.m_sAssetBundleDir] as clsAssetBundleFileList;
			if( tServerFileList != null) {
				// The local list is then passed through mfCompareAndUpdate with the server list
				// before being stored and saved.
				tLocalFileList.mfCompareAndUpdate( tServerFileList );
			}
		}

		if (m_dcABFList_Local.ContainsKey(m_cABQueue_Cur.m_sAssetBundleDir)) {
			m_dcABFList_Local[m_cABQueue_Cur.m_sAssetBundleDir] = tLocalFileList;
		} else {
			m_dcABFList_Local.Add (m_cABQueue_Cur.m_sAssetBundleDir, tLocalFileList);
		}

		tJsonLocalFileData = JsonUtility.ToJson (tLocalFileList, true);
		// The per-directory NOW file and, further down, the NOW base list are both rewritten, so a
		// restart sees the new bundle as downloaded.
		mfSaveAssetBundleListJsonToLocal (tJsonLocalFileData, AssetBundleConst.enUpdateType.NOW,m_cABQueue_Cur.m_sAssetBundleDir);

		if( m_cABDList_Local.mfIsAssetBundleDir(m_cABQueue_Cur.m_sAssetBundleDir)) {
			/// 一旦必ず消す
			m_cABDList_Local.mfRemoveAssetBundleDir(m_cABQueue_Cur.m_sAssetBundleDir);
		}

		// A new directory entry built from the name replaces any previous one; removing first
		// avoids a duplicate.
		clsAssetBundleDir tLocalABD = new clsAssetBundleDir (m_cABQueue_Cur.m_sAssetBundleDir);
		m_cABDList_Local.mfAddAssetBundleDir (tLocalABD);

		/// バージョンを最新に
		m_cABDList_Local._sAssetVersionName = m_cABDList_Server._sAssetVersionName;

		tJsonLocalFileData = JsonUtility.ToJson (m_cABDList_Local, true);
		// The base list is saved with the server's version name, which ABDList_Downloaded_IsEnable
		// compares on the next refresh.
		mfSaveAssetBundleListJsonToLocal (tJsonLocalFileData, AssetBundleConst.enUpdateType.NOW);

		mfChangeMode (MODE.ABQueus_FindServerData_Finish);
	}

	//	保存ファイル個別呼び出し

	///		ABリストパス取得
	public string GetSaveAssetBundleListJsonPath(AssetBundleConst.enUpdateType eUpdateType, string sFileName="") {
		// Empty names select the base list. For example, NEW with "chara" gives
		// Archive/jsons/<prefix>chara.json, where the prefix comes from GetStrAssetUpdateType;
		// ChangeExtension also turns "chara.bytes" into "chara.json".
		if (string.IsNullOrEmpty (sFileName)) {
			sFileName = "BaseAssetList";
		}

		string sWriteUpdataFilePath = string.Empty;

		sWriteUpdataFilePath = AssetBundleConst.GetStrAssetUpdateType(eUpdateType);
		sWriteUpdataFilePath += Path.ChangeExtension (sFileName, ".json");
		
		string ABJsonsDir = LocalFileManager.getFilePath("Archive/jsons");
		string tTmpFileName = Path.Combine( ABJsonsDir, sWriteUpdataFilePath );

		return tTmpFileName;
	}

	///		ABリストデータ(テキスト)保存
	public void mfSaveAssetBundleListJsonToLocal(string sJsonBuff, AssetBundleConst.enUpdateType eUpdateType, string sFileName="") {
		if (string.IsNullOrEmpty (sFileName)) {
			sFileName = "BaseAssetList";
		}

		string sWriteUpdataFilePath = string.Empty;

		sWriteUpdataFilePath = AssetBundleConst.GetStrAssetUpdateType(eUpdateType);
		sWriteUpdataFilePath += Path.ChangeExtension (sFileName, ".json");
		
		string ABJsonsDir = LocalFileManager.getFilePath("Archive/jsons");
		string tTmpFileName = Path.Combine( ABJsonsDir, sWriteUpdataFilePath );

        // Builds the same path as GetSaveAssetBundleListJsonPath and overwrites the file with the
        // JSON text.
        KendamaFileUtil.WriteAllText(tTmpFileName, sJsonBuff);

	}

	///		ABリストデータ(テキスト)一覧取得
	public string mfLoadAssetBundleListJsonByLocal(AssetBundleConst.enUpdateType eUpdateType, string sFileName="") {
		if (string.IsNullOrEmpty (sFileName)) {
			sFileName = "BaseAssetList";
		}

		string sWriteUpdataFilePath = string.Empty;

		sWriteUpdataFilePath = AssetBundleConst.GetStrAssetUpdateType(eUpdateType);
		sWriteUpdataFilePath += Path.ChangeExtension (sFileName, ".json");
		
		string ABJsonsDir = LocalFileManager.getFilePath("Archive/jsons");
		string tTmpFileName = Path.Combine( ABJsonsDir, sWriteUpdataFilePath );

        // The text is returned as read; callers treat null or empty as a missing list.
        string sTmpBytes =  KendamaFileUtil.ReadAllText(tTmpFileName);

		/// 終了
		return sTmpBytes;
	}

	///		ABリストデータ(テキスト)削除
	public void mfClearAssetBundleListJsonToLocal(AssetBundleConst.enUpdateType eUpdateType, string sFileName="") {
		if (string.IsNullOrEmpty (sFileName)) {
			sFileName = "BaseAssetList";
		}

		string sWriteUpdataFilePath = string.Empty;

		sWriteUpdataFilePath = AssetBundleConst.GetStrAssetUpdateType(eUpdateType);
		sWriteUpdataFilePath += Path.ChangeExtension (sFileName, ".json");
		
		string ABJsonsDir = LocalFileManager.getFilePath("Archive/jsons");
		string tTmpFileName = Path.Combine( ABJsonsDir, sWriteUpdataFilePath );

        // Deletes the same path that the save and load helpers build.
        KendamaFileUtil.Delete(tTmpFileName);
	}

	/// DLしたデータをクリアする
	public void mfClearAssetBundleZipListJsonToLocal(){
		/// 保存場所
		string ABJsonsDir = LocalFileManager.getFilePath("Archive/jsons");

		// リスト以外全消去
		string tLsitFileName = Path.Combine (ABJsonsDir, "BaseAssetZipList.json" + ".json");
		KendamaFileUtil.Delete(tLsitFileName);

		/// データの状態をお戻し
		PlayerPrefsEx.SetInt("BaseAssetZipStatus", 0);
		// Deletes the zip list JSON and resets the related PlayerPrefsEx flags to 0, saving them
		// immediately.
		PlayerPrefsEx.SetInt(OutGameConst.flag_FinishedMovieDownload, 0);
		PlayerPrefsEx.SetInt(OutGameConst.flag_IsDownloadAll, 0);
		PlayerPrefsEx.Save ();
	}

    public void SetNoBackUpDirectories()
    {
    }
}
