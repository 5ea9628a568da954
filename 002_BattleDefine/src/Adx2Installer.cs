/*
 * Downloads the external sound files into the device's persistent folder and keeps them current
 * using per-file hash sidecar files. A check call (CoCheckFiles or CoCheckFilesTest) must run
 * first: it downloads the server's comma-separated file list and parses it into a full list and a
 * pending list of files whose stored hash is missing or different. An execute call (CoExecute or
 * CoExecuteTest) then downloads each pending file, writes its hash and advances the shared
 * counters that GetProgress reads. CoInstallOneFile fetches a single listed file on demand. Every
 * failure pauses the coroutine until Retry is called, and then the step is attempted again.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System;
using UnityEngine.Events;

/// <summary>
/// ADXがつかうサウンドデータのダウンロード・アプリ内に保存するクラス
/// </summary>
public class Adx2Installer : MonoBehaviour
{
	#region param
	/// <summary>
	/// One parsed line of the file list. Size stays a string and is empty when the line has only
	/// two columns.
	/// </summary>
	private class InstallFileInfo
    {
		public string RelativePath { get; set; }
		public string Hash { get; set; }
		public string Size { get; set; }
    }
	#endregion

	#region variable
	// CRI提供のダウンロードクラス
	private CriFsWebInstaller m_CriFsWebInstaller;
	// ダウローとするファイルのリスト
	private List<InstallFileInfo> m_InstallList = new List<InstallFileInfo>();
	// 全ファイルリスト
	private List<InstallFileInfo> m_TotalFileList = new List<InstallFileInfo>();
	// ダウンロードのベースURL
	private string m_BaseRemoteURL;
	// ダウンロードの保存先ベースパス
	private string m_BaseLocalPath;
	// ダウンロードエラー時に呼びだされるコールバック
	private Action<string> m_CallbackOnError;
	// ダウンロード完了時に呼びだされるコールバック
	private Action m_CallbackOnFinished;
	// エラー発生時にRetryが押されるまで待機するか
	private bool m_WaitRetry;
	// 現在インストールしたファイルの数
	private int m_CurrentInstallCount;
	// インストールするファイルの総数
	private int m_MaxInstallCount;
	// エラー詳細
	private string m_ErrorDetail;
	// ログ出力
	private BaseDebug m_BaseDebug = new BaseDebug();
	#endregion

	#region const
	/// <summary>
	/// A sidecar named after the file plus ".hash" stores the server hash of the last completed
	/// download, and CheckUpdateFile compares the server's hash against it.
	/// </summary>
	private static readonly string HASHFILE_EXTESION = ".hash";
	/// <summary>
	/// Column counts: a line needs at least 2 columns (path and hash) to be used, and 3 columns to
	/// carry a size.
	/// </summary>
	private readonly int FILE_INFO_SPLIT_TO_HASH = 2;
	private readonly int FILE_INFO_SPLIT_TO_SIZE = 3;
	/// <summary>
	/// A download fails with TIMEOUT_ERROR when its progress does not rise for this many seconds,
	/// not when the whole download takes longer than that.
	/// </summary>
	private const float DOWNLOAD_TIMEOUT_SECOND = 30f;
	private const string TIMEOUT_ERROR = "errors.timeout";
	private const string ERROR_MESSAGE = "errors.assetbundle.network";
	#endregion

	#region unity method
	/// <summary>
	/// The first instance initializes the download module with one installer slot and registers
	/// itself in SA.m_Adx2Installer. Later instances skip initialization and use the module that is
	/// already set up.
	/// </summary>
	private void Awake() {
		// ADXのダウンロードは一つだけしか処理しないので、他のダウンロード処理と分ける
		if (SA.m_Adx2Installer == null) {
			// CRI提供のダウンロードクラスの初期化
			CriFsWebInstaller.ModuleConfig config = CriFsWebInstaller.defaultModuleConfig;
			config.numInstallers = 1;
			config.inactiveTimeoutSec = 60;
			CriFsWebInstaller.InitializeModule(config);
			SA.m_Adx2Installer = this;
		}
	}

    /// <summary>
    /// Disposes any download in flight. Only the registered instance finalizes the module and
    /// clears the registration, so destroying a second instance leaves the first one working.
    /// </summary>
    void OnDestroy()
    {
		if (m_CriFsWebInstaller != null) {
			m_CriFsWebInstaller.Dispose();
			m_CriFsWebInstaller = null;
		}
		if (SA.m_Adx2Installer == this) {
			CriFsWebInstaller.FinalizeModule();
			SA.m_Adx2Installer = null;
		}
	}

	/// <summary>
	/// Calls ExecuteMain every frame once the module is initialized. The status that the install
	/// loops poll comes from this same module.
	/// </summary>
	void Update () {
		if (!CriFsWebInstaller.isInitialized) {
			return;
		}
		CriFsWebInstaller.ExecuteMain();
	}
	#endregion

	#region public
	/// <summary>
	/// ダウンロードするファイル数を取得
	/// </summary>
	/// <returns>ダウンロードするファイル数</returns>
	public int GetInstallListCount() {
		return m_InstallList.Count;
	}

	/// <summary>
	/// ダウンロードするファイルのサイズを取得
	/// </summary>
	/// <returns>ダウンロードするファイルのベースのサイズ</returns>
	public long GetInstallListTotalSize() {
		// Sums the Size column of pending files and skips empty sizes. For example, sizes 1024,
		// empty and 2048 give 3072. A non-numeric size makes long.Parse throw.
		long result = 0;
		for (int i = 0; i < m_InstallList.Count; i++) {
			if (m_InstallList[i].Size.IsNullOrNullStringOrEmpty()) {
				continue;
			}
			result += long.Parse(m_InstallList[i].Size);
		}
		return result;
	}

	/// <summary>
	/// サーバーのダウンロードのベースURLを取得
	/// </summary>
	/// <returns>ベースのURL</returns>
	private string GetBaseRemoteUrl() {
		// For base B and list name L the result is B/L/ExternalSounds/Android/, the folder that
		// holds external_sound.list and every file it lists.
		string fileListName = SVO.fileListName;
        string file = string.Format(Adx2Const.ADX2_DEFAULT_REMOTE_URL_FORMAT, AssetBundleConst._URL_S3BASE_PATH, fileListName);
        if (!file.EndsWith("/")) {
            file += "/";
        }
        string remoteUrl = string.Empty;

        remoteUrl = file + Adx2Const.EXTERNAL_SOUND_FOLDER_NAME + "/Android/";

        return remoteUrl;
    }

	/// <summary>
	/// ダウンロードを行わずに、ダウンロードするファイルリストを作成する
	/// </summary>
	/// <param name="callbackOnError">ダウンロードのエラー通知コールバック</param>
	/// <param name="callbackFinished">ダウンロードするファイルリストを作成終了のコールバック</param>
	/// <returns></returns>
	public IEnumerator CoCheckFiles (Action<string> callbackOnError, Action callbackFinished) {
		// Outside SERVER_ASSETBUNDLE mode the finish callback runs at once and neither list is
		// rebuilt.
		if (SA.m_AssetBundleManager.LoadMode != AssetBundleManager.enLoadMode.SERVER_ASSETBUNDLE)
		{
			callbackFinished();
			yield break;
		}

		m_CallbackOnError = callbackOnError;

		// The base URL and local path are stored in fields because CheckInstallFiles and
		// CheckUpdateFile read them instead of taking parameters.
		m_BaseRemoteURL = GetBaseRemoteUrl();
		m_BaseLocalPath = Adx2Const.GetLocalInstallPath();

		// CheckList
		yield return StartCoroutine(CheckInstallFiles());

		if (callbackFinished != null) {
			callbackFinished();
		}
	}

	/// <summary>
	/// ダウンロードを実行する
	/// </summary>
	/// <param name="callbackOnError">ダウンロードのエラー通知コールバック</param>
	/// <param name="callbackOnFinished">ダウンロード終了のコールバック</param>
	/// <returns></returns>
	public IEnumerator CoExecute(Action<string> callbackOnError, Action callbackOnFinished) {

		// The extra 1 in the total and the start value of 1 count the file-list step. With 3
		// pending files, the count runs from 1 of 4 up to 4 of 4 as InstallInternal increments it.
		m_MaxInstallCount = m_InstallList.Count + 1;
		m_CurrentInstallCount = 1;
		m_BaseRemoteURL = GetBaseRemoteUrl();
		m_BaseLocalPath = Adx2Const.GetLocalInstallPath();

		m_CallbackOnError = callbackOnError;
		m_CallbackOnFinished = callbackOnFinished;
		m_WaitRetry = false;

		m_BaseDebug.LogFormat("<Adx2Installer> インストールを開始します(リモート：{0})", m_BaseRemoteURL);

		// アセットバンドルの機能が無効なら中断
		if (SA.m_AssetBundleManager.LoadMode != AssetBundleManager.enLoadMode.SERVER_ASSETBUNDLE)
		{
			m_BaseDebug.Log("<Adx2Installer> インストール機能をスキップします");
			m_CurrentInstallCount = 1;
			m_MaxInstallCount = 1;
			m_CallbackOnFinished();
			yield break;
		}

		// m_InstallList must already be filled by a check call. On a fresh instance it is empty,
		// and this coroutine only logs and finishes.
		if (m_InstallList.Count > 0) {
			// ファイルリンクにあるファイルをインストールする
			m_BaseDebug.LogFormat("<Adx2Installer> install {0} files", m_InstallList.Count);
			yield return StartCoroutine(InstallAll(m_InstallList));
		} else {
			m_BaseDebug.Log("<Adx2Installer> all files already installed");
		}

		// Reached only after InstallAll returns, which happens once every file and its hash have
		// been written, because failures wait for Retry instead of ending the loop.
		m_CallbackOnFinished();
		m_BaseDebug.LogFormat("<Adx2Installer> install finished");
	}

	/// <summary>
	/// パーサーで作成したダウンロードするファイルリストに、引数の相対パスのファイルがあるかどうか
	/// </summary>
	/// <param name="relativePath">チェックしたいファイルの相対パス</param>
	/// <returns>ダウンロードするファイルリストにありならtrue</returns>
	private bool IsExistInList(string relativePath) {
		// Searches the full list, not the pending list, so any file named in the last parsed list
		// can be fetched on demand, including files excluded from the first download.
		for ( int i = 0 ; i < m_TotalFileList.Count ; i++  ) {
			if (m_TotalFileList[i].RelativePath.CompareTo(relativePath) == 0) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// ダウンロードリストにある指定したファイルを一つだけ、ダウンロードする
	/// 相対パスからの取得
	/// </summary>
	/// <param name="relativePath">ダウンロードするファイルの相対パス</param>
	/// <returns></returns>
	public IEnumerator CoInstallOneFile(string relativePath) {

		// Depends on the full list built by a prior check call. A path that is not in that list is
		// ignored with a warning.
		if (!IsExistInList(relativePath)) {
			m_BaseDebug.LogWarningFormat("<Adx2Installer> ダウンロードリストに存在しません。Path={0}", relativePath);
			yield break;
		}

		m_BaseRemoteURL = GetBaseRemoteUrl();
		m_BaseLocalPath = Adx2Const.GetLocalInstallPath();

		string fileRemoteURL = m_BaseRemoteURL + relativePath;
		string fileLocalPath = CombinePath(m_BaseLocalPath, relativePath);

		// Follows the same retry loop as InstallInternal, but reports failures through
		// ShowErrorDialog instead of m_CallbackOnError and never changes m_CurrentInstallCount.
		bool installSuccess = false;
		while (!installSuccess) {
			bool installFailed = false;

			// 保存先ディレクトリの作成
			string directoryPath = Path.GetDirectoryName(fileLocalPath);
			try {
				if (!Directory.Exists(directoryPath)) {
					Directory.CreateDirectory(directoryPath);
				}
			} catch (Exception ex) {
				m_BaseDebug.LogWarningFormat("<Adx2Installer> [{0}]のフォルダ作成に失敗しました({1})", directoryPath, ex);
				m_ErrorDetail = string.Format("{0}のフォルダ作成に失敗", directoryPath);
				installFailed = true;
			}

			// 保存先に存在するファイルは事前に削除
			if (!installFailed) {
				// The old copy is deleted before copying. If the download then fails, the missing
				// file makes CheckUpdateFile request it again on the next check.
				if (File.Exists(fileLocalPath)) {
					File.Delete(fileLocalPath);
				}

				float startTime = Time.realtimeSinceStartup;
				int prevProgress = 0;

				// CRI提供のダウンロードを行うクラス
				m_CriFsWebInstaller = new CriFsWebInstaller();
				m_CriFsWebInstaller.Copy(fileRemoteURL, fileLocalPath);
				m_BaseDebug.LogFormat("<Adx2Installer> [{0}]からダウンロードします", fileRemoteURL);
				while (true) {
					CriFsWebInstaller.StatusInfo statusInfo = m_CriFsWebInstaller.GetStatusInfo();
					if (statusInfo.status != CriFsWebInstaller.Status.Busy) {

						break;
					}

					// ダウンロードの速度を取得する
					float progress = ((float)statusInfo.receivedSize / ((float)(statusInfo.contentsSize == -1 ? 1 : statusInfo.contentsSize)));

					// ダウンロードの速度を元に通信状況が良くないと30秒でタイムアウトエラーにする。
					int curProgress = Mathf.FloorToInt(progress * 100000);
					// Same stall detection as InstallInternal: the timer restarts only when the
					// scaled progress rises.
					if ((curProgress - prevProgress) <= 0) {

						if ((Time.realtimeSinceStartup - startTime) >= DOWNLOAD_TIMEOUT_SECOND) {
							m_ErrorDetail = TIMEOUT_ERROR;
							installFailed = true;
							break;
						}
					} else {
						startTime = Time.realtimeSinceStartup;
						prevProgress = curProgress;
					}

					// Yields one frame per poll, so the rest of the game keeps running while the
					// download status is checked.
					yield return true;
				}

				// ダウーンロードエラーのハンドリング
				if (m_CriFsWebInstaller.GetStatusInfo().status == CriFsWebInstaller.Status.Error) {
					// A timeout breaks out while the status is still Busy, so this check only
					// catches failures that the library itself reported.
					string error = m_CriFsWebInstaller.GetStatusInfo().error.ToString();
					m_BaseDebug.LogWarningFormat("<Adx2Installer> [{0}]のインストールに失敗しました({1})", relativePath, error);
					m_ErrorDetail = string.Format("{0}のインストール中にエラー({1})", relativePath, error);
					installFailed = true;
				}
			}

			// On failure the coroutine waits until Retry clears m_WaitRetry, then repeats the
			// whole attempt, starting again from directory creation.
			if (installFailed) {
				m_WaitRetry = true;
				ShowErrorDialog(m_ErrorDetail);
				while (m_WaitRetry) {
					yield return null;
				}
				installSuccess = false;
			} else {
				installSuccess = true;
			}

			// インストールが終わればCriFsWebInstallerを破棄
			if (m_CriFsWebInstaller != null) {
				m_CriFsWebInstaller.Dispose();
				m_CriFsWebInstaller = null;
			}
		}

		// ハッシュファイルは事後に保存
		string hashFileLoalPath = fileLocalPath + HASHFILE_EXTESION;
		bool writeSuccess = false;
		while (!writeSuccess) {
			try {
				// The hash written is taken from the full-list entry whose path matches. A write
				// failure shows the dialog, and the write is repeated after each Retry.
				for (int i = 0; i < m_TotalFileList.Count; i++) {
					if (m_TotalFileList[i].RelativePath.CompareTo(relativePath) == 0) {
						File.WriteAllText(hashFileLoalPath, m_TotalFileList[i].Hash);
						break;
					}
				}
				writeSuccess = true;
			} catch (Exception ex) {
				m_BaseDebug.LogWarningFormat("<Adx2Installer> [{0}]のHash書き込み時にエラーが発生しました({1})", hashFileLoalPath, ex);
				m_ErrorDetail = string.Format("{0}の書き込みに失敗", hashFileLoalPath);
				writeSuccess = false;
			}

			if (!writeSuccess) {
				m_WaitRetry = true;
				ShowErrorDialog(m_ErrorDetail);
				while (m_WaitRetry) {
					yield return null;
				}
			}
		}

		m_BaseDebug.LogWarningFormat("<Adx2Installer> [{0}]のインストールに成功しました", relativePath);

	}

	/// <summary>
	/// エラー時にSAのダイアログを表示
	/// </summary>
	private void ShowErrorDialog(string errorDetail) {
		// The timeout key selects its own message. Any other detail, including null or empty,
		// shows the network message. The dialog's callback calls Retry, which releases the waiting
		// loop.
		string message = ERROR_MESSAGE;
		if (string.IsNullOrEmpty(errorDetail)) {
			errorDetail = string.Empty;
		}
		if (errorDetail.CompareTo(TIMEOUT_ERROR) == 0) {
			message = TIMEOUT_ERROR;
		}
		SA.m_APIErrorDialogCtrl.OpenErrorDialog(message, (_) => Retry(), m_ErrorDetail, true);
	}

	/// <summary>
	/// URLを上書きしてダウンロードを行わずに、ダウンロードするファイルリストを作成する
	/// </summary>
	/// <param name="remoteUrl">ダウンロードのベースになるURL</param>
	/// <param name="callbackFinished">ダウンロードするファイルリストを作成終了のコールバック</param>
	/// <returns></returns>
	public IEnumerator CoCheckFilesTest(string remoteUrl, Action callbackFinished) {
		// The test variants take the base URL directly and append the same ExternalSounds/Android/
		// suffix, without the list-name segment that GetBaseRemoteUrl adds.
		if (!remoteUrl.EndsWith("/")) {
			remoteUrl += "/";
		}

		if (SA.m_AssetBundleManager.LoadMode != AssetBundleManager.enLoadMode.SERVER_ASSETBUNDLE)
		{
			callbackFinished();
			yield break;
		}

		m_BaseRemoteURL = remoteUrl + Adx2Const.EXTERNAL_SOUND_FOLDER_NAME + "/Android/";
		m_BaseLocalPath = Adx2Const.GetLocalInstallPath();

		// CheckList
		yield return StartCoroutine(CheckInstallFiles());

		if (callbackFinished != null) {
			callbackFinished();
		}
	}

	/// <summary>
	/// URLを上書きしてダウンロードを実行する
	/// </summary>
	/// <param name="remoteUrl">ダウンロードのベースになるURL</param>
	/// <param name="callbackOnError">ダウンロードのエラー通知コールバック</param>
	/// <param name="callbackOnFinished">ダウンロード終了のコールバック</param>
	/// <returns></returns>
	public IEnumerator CoExecuteTest(string remoteUrl, Action<string> callbackOnError, Action callbackOnFinished) {
		if (!remoteUrl.EndsWith("/")) {
			remoteUrl += "/";
		}

		// Same counting and flow as CoExecute; only the source of the base URL differs.
		m_MaxInstallCount = m_InstallList.Count + 1;
		m_CurrentInstallCount = 1;
		m_BaseRemoteURL = remoteUrl + Adx2Const.EXTERNAL_SOUND_FOLDER_NAME + "/Android/";
		m_BaseLocalPath = Adx2Const.GetLocalInstallPath();

		m_CallbackOnError = callbackOnError;
		m_CallbackOnFinished = callbackOnFinished;
		m_WaitRetry = false;

		m_BaseDebug.LogFormat("<Adx2Installer> インストールを開始します(リモート：{0})", remoteUrl);

		// アセットバンドルの機能が無効なら中断
		if (SA.m_AssetBundleManager.LoadMode != AssetBundleManager.enLoadMode.SERVER_ASSETBUNDLE)
		{
			m_BaseDebug.Log("<Adx2Installer> インストール機能をスキップします");
			m_CurrentInstallCount = 1;
			m_MaxInstallCount = 1;
			m_CallbackOnFinished();
			yield break;
		}		

		if (m_InstallList.Count > 0) {
			// ファイルリンクにあるファイルをインストールする
			m_BaseDebug.LogFormat("<Adx2Installer> install {0} files", m_InstallList.Count);
			yield return StartCoroutine(InstallAll(m_InstallList));
		} else {
			m_BaseDebug.Log("<Adx2Installer> all files already installed");
		}

		m_CallbackOnFinished();
		m_BaseDebug.LogFormat("<Adx2Installer> install finished");
	}

	/// <summary>
	/// ダウンロード進行状況の取得
	/// </summary>
	/// <returns>0.0〜1.0のprogress</returns>
	public float GetProgress() {
		float progress = 0.0f;

		// Returns 0 before any execute call has set the total, and whenever no download is in
		// flight, including the gaps between files.
		if (m_MaxInstallCount <= 0) {
			return progress;
		}

        if (m_CriFsWebInstaller == null)
        {
			// アセットバンドルを読み込まない時は、ダウンロードも終了。
			return progress;
        }

        float maxInstallDataForCalcPer = 100.0f;
		CriFsWebInstaller.StatusInfo statusInfo = m_CriFsWebInstaller.GetStatusInfo();
		float installProgress = ((float)statusInfo.receivedSize / ((float)(statusInfo.contentsSize == -1 ? 1 : statusInfo.contentsSize)));
		// Finished steps plus the current file's fraction, divided by the total. With a total of
		// 4, a count of 2 and the current file at 50%, the result is (200 + 50) / 400 = 0.625.
		// Clamping caps any result above 1.
		float ratio = (m_CurrentInstallCount * maxInstallDataForCalcPer + installProgress * maxInstallDataForCalcPer) / (m_MaxInstallCount * maxInstallDataForCalcPer);
		return Mathf.Clamp(ratio, 0.0f, 1.0f);
	}

	/// <summary>
	/// 現在インストールしたファイルの数を取得
	/// </summary>
	/// <returns>現在インストールしたファイルの数</returns>
	public int GetCurrentInstallCount() {
		return m_CurrentInstallCount;
	}

	/// <summary>
	/// インストールするファイルの総数を取得
	/// </summary>
	/// <returns>インストールするファイルの総数</returns>
	public int GetMaxInstallCount() {
		return m_MaxInstallCount;
	}

	/// <summary>
	/// ダウンロードをリトライする
	/// </summary>
	public void Retry() {
		// Releases whichever install or hash-write loop is waiting, and has no effect when none is
		// waiting.
		m_WaitRetry = false;
	}
	#endregion

	#region private
	/// <summary>
	/// ダウンロードするファイルリストを作成する
	/// </summary>
	/// <returns></returns>
	private IEnumerator CheckInstallFiles() {
		// Both lists are rebuilt from scratch on every check, so entries from an earlier list do
		// not carry over.
		m_InstallList.Clear();
		m_TotalFileList.Clear();
		// ファイルリストのダウンロード
		string fileListRemoteURL = m_BaseRemoteURL + Adx2Const.EXTERNAL_SOUND_LIST_NAME;
		string fileListLocalPath = CombinePath(m_BaseLocalPath, Adx2Const.EXTERNAL_SOUND_LIST_NAME);
		// The list goes through the same download path as the sound files. It is therefore
		// downloaded on every check, and its success also increments m_CurrentInstallCount.
		yield return StartCoroutine(InstallInternal(fileListRemoteURL, fileListLocalPath));

		// ファイルリストを読み込む
		string fileListText = File.ReadAllText(fileListLocalPath);
		// An empty list text leaves both lists empty, so a later execute call installs nothing.
		if (fileListText.Length <= 0) {
			m_BaseDebug.LogErrorFormat("<Adx2Installer> ファイル[{0}]が読み込めませんでした", fileListLocalPath);
			yield break;
		}

		// 読み込んだファイルリストをパースしてインストールリストを作成する
		StringReader stringReader = new StringReader(fileListText);
		string line;
		while ((line = stringReader.ReadLine()) != null) {
			// 1行ずつ文字列を取得する
			string[] columns = line.Split(new string[] { Adx2Const.EXTERNAL_SOUND_LIST_SEPARATOR }, StringSplitOptions.None);
			// Lines without a comma, such as blank lines, are skipped. For example,
			// "se/a.acb,abc,1024" gives path se/a.acb, hash abc and size 1024, while
			// "se/b.acb,def" leaves the size empty.
			if (columns.Length < FILE_INFO_SPLIT_TO_HASH) {
				continue;
			}

			string path = columns[0];
			// Entries that resolve outside the local base folder are dropped from both lists.
			if (!IsInsideBasePath(path)) {
				m_BaseDebug.LogWarningFormat("<Adx2Installer> ファイル[{0}]は保存先フォルダの外を指しているので、スキップします", path);
				continue;
			}
			string hash = columns[1];
			string size = string.Empty;
			if (columns.Length >= FILE_INFO_SPLIT_TO_SIZE) {
				size = columns[2];
			}

			// Every accepted entry goes into the full list, but only entries that need an update
			// go into the pending list.
			if (CheckUpdateFile(path, hash)) {
				m_InstallList.Add(new InstallFileInfo() { RelativePath = path, Hash = hash, Size = size });
			}
			m_TotalFileList.Add(new InstallFileInfo() { RelativePath = path, Hash = hash, Size = size });
		}
	}

	/// <summary>
	/// アップデート対象のファイルかどうか
	/// 相対パスから確認する
	/// </summary>
	/// <param name="relativeFilePath">ファイルの相対パス</param>
	/// <param name="hash">ファイルサーバー上のハッシュ値</param>
	/// <returns></returns>
	private bool CheckUpdateFile(string relativeFilePath, string hash) {
		// ファイルが存在するかチェック
		string filePath = CombinePath(m_BaseLocalPath, relativeFilePath);
		// Decides in this order: a missing file, a missing hash file, an empty stored hash or a
		// differing hash each trigger a download, and only a matching stored hash skips it.
		if (!File.Exists(filePath)) {

            /* 追加 UT-11004 1次DLから除外するファイルは、ダウンロードしない */
            if (Adx2Const.IsExceptDownLoadDirectory(relativeFilePath))
            {
                // The exclusion applies only when the file is absent. An excluded file already on
                // disk is still hash-checked and updated.
                return false;
            }
            /* 追加 UT-11004 1次DLから除外するファイルは、ダウンロードしない ここまで */

			m_BaseDebug.LogFormat("<Adx2Installer> ファイル[{0}]は存在しないので、ダウンロードします", filePath);
			return true;
		}

		// ハッシュファイルが存在するかチェック
		string hashFilePath = filePath + HASHFILE_EXTESION;
		if (!File.Exists(hashFilePath)) {
			m_BaseDebug.LogFormat("<Adx2Installer> ファイル[{0}]のハッシュファイルが存在しないので、ダウンロードします", filePath);
			return true;
		}

		// ハッシュファイルからハッシュ値を取得
		string oldHash = File.ReadAllText(hashFilePath);
		if (oldHash.Length <= 0) {
			m_BaseDebug.LogFormat("<Adx2Installer> ファイル[{0}]のハッシュ値が異常なので、ダウンロードします", filePath);
			return true;
		}

		// ハッシュ値をチェック
		if (hash != oldHash) {
			m_BaseDebug.LogFormat("<Adx2Installer> ファイル[{0}]の最新版がサーバーに上がっているので、ダウンロードします", filePath);
			return true;
		}

		m_BaseDebug.LogFormat("<Adx2Installer> ファイル[{0}]は最新です", filePath);
		return false;
	}

	/// <summary>
	/// ファイルリストにあるファイルをインストールする
	/// </summary>
	/// <param name="list">インストールするファイルリスト</param>
	/// <returns></returns>
	private IEnumerator InstallAll(List<InstallFileInfo> list) {
		// Files are fetched one after another. Each hash sidecar is written only after its
		// download succeeds, so a stored hash never names a version whose download did not finish.
		for (int i = 0; i < list.Count; i++) {
			InstallFileInfo fileInfo = list[i];
			string fileRemoteURL = m_BaseRemoteURL + fileInfo.RelativePath;
			string fileLocalPath = CombinePath(m_BaseLocalPath, fileInfo.RelativePath);

			yield return StartCoroutine(InstallInternal(fileRemoteURL, fileLocalPath));

			// ハッシュファイルは事後に保存
			string hashFileLoalPath = fileLocalPath + HASHFILE_EXTESION;
			bool writeSuccess = false;
			while (!writeSuccess) {
				try {
					File.WriteAllText(hashFileLoalPath, fileInfo.Hash);
					writeSuccess = true;
				} catch (Exception ex) {
					m_BaseDebug.LogWarningFormat("<Adx2Installer> [{0}]の書き込み時にエラーが発生しました({1})", hashFileLoalPath, ex);
					m_ErrorDetail = string.Format("{0}の書き込みに失敗", hashFileLoalPath);
					writeSuccess = false;
				}
				if (!writeSuccess) {
					m_WaitRetry = true;
					// Unlike CoInstallOneFile, errors here go to m_CallbackOnError, which
					// CoExecute or CoExecuteTest must have set beforehand.
					m_CallbackOnError(m_ErrorDetail);
					while (m_WaitRetry) {
						yield return null;
					}
				}
			}
		}
	}

	/// <summary>
	/// ファイル一つをインストールする
	/// </summary>
	/// <param name="remoteURL">ダウンロードのベースURL</param>
	/// <param name="localPath">保存先パス</param>
	/// <returns></returns>
	private IEnumerator InstallInternal(string remoteURL, string localPath) {
		// Retries the same file until it succeeds. There is no limit on attempts, only the wait
		// for Retry between them.
		bool installSuccess = false;
		while (!installSuccess) {
			bool installFailed = false;

			// 保存先ディレクトリの作成
			string directoryPath = Path.GetDirectoryName(localPath);
			try {
				if (!Directory.Exists(directoryPath)) {
					Directory.CreateDirectory(directoryPath);
				}
			} catch (Exception ex) {
				m_BaseDebug.LogWarningFormat("<Adx2Installer> [{0}]のフォルダ作成に失敗しました({1})", directoryPath, ex);
				m_ErrorDetail = string.Format("{0}のフォルダ作成に失敗", directoryPath);
				installFailed = true;
			}

			// 保存先に存在するファイルは事前に削除
			if (!installFailed) {
				if (File.Exists(localPath)) {
					File.Delete(localPath);
				}

				float startTime = Time.realtimeSinceStartup;
				int prevProgress = 0;

				// CRI提供のダウンロードを行うクラス
				m_CriFsWebInstaller = new CriFsWebInstaller();
				m_CriFsWebInstaller.Copy(remoteURL, localPath);
				m_BaseDebug.LogFormat("<Adx2Installer> [{0}]からダウンロードします", remoteURL);
				while (true) {
					CriFsWebInstaller.StatusInfo statusInfo = m_CriFsWebInstaller.GetStatusInfo();
					if (statusInfo.status != CriFsWebInstaller.Status.Busy) {

						break;
					}

					// ダウンロードの速度を取得する
					float progress = ((float)statusInfo.receivedSize / ((float)(statusInfo.contentsSize == -1 ? 1 : statusInfo.contentsSize)));

					// ダウンロードの速度を元に通信状況が良くないと30秒でタイムアウトエラーにする。
					int curProgress = Mathf.FloorToInt(progress * 100000);
					// Progress is scaled by 100000 and floored, so it counts as advancing only
					// when at least 1/100000 of the file arrives; for example, 0.123456 gives
					// 12345. Each rise restarts the 30-second window. When the size is unknown
					// (-1) the divisor is 1, so raw byte counts are compared instead.
					if ((curProgress - prevProgress) <= 0) {

						if ((Time.realtimeSinceStartup - startTime) >= DOWNLOAD_TIMEOUT_SECOND) {
							m_ErrorDetail = TIMEOUT_ERROR;
							installFailed = true;
							break;
						}
					} else {
						startTime = Time.realtimeSinceStartup;
						prevProgress = curProgress;
					}

					yield return true;
				}

				// ダウーンロードエラーのハンドリング
				if (m_CriFsWebInstaller.GetStatusInfo().status == CriFsWebInstaller.Status.Error) {
					string error = m_CriFsWebInstaller.GetStatusInfo().error.ToString();
					m_BaseDebug.LogWarningFormat("<Adx2Installer> [{0}]のインストールに失敗しました({1})", remoteURL, error);
					m_ErrorDetail = string.Format("{0}のインストール中にエラー({1})", remoteURL, error);
					installFailed = true;
				}
			}

			if (installFailed) {
				m_WaitRetry = true;
				m_CallbackOnError(m_ErrorDetail);
				while (m_WaitRetry) {
					yield return null;
				}
				installSuccess = false;
			} else {
				installSuccess = true;
				// Incremented only on success, and GetProgress uses this value as the number of
				// finished steps.
				++m_CurrentInstallCount;
			}

			// インストールが終わればCriFsWebInstallerを破棄
			if (m_CriFsWebInstaller != null) {
				// Disposed after every attempt, so m_CriFsWebInstaller is null between files and
				// GetProgress returns 0 during that gap.
				m_CriFsWebInstaller.Dispose();
				m_CriFsWebInstaller = null;
			}
		}
	}

	/// <summary>
	/// パスを結合する
	/// </summary>
	/// <param name="a">パス１</param>
	/// <param name="b">パス２</param>
	/// <returns>パス１のディレクトリにパス２があるパス</returns>
	private string CombinePath(string a, string b) {
		// Path.Combine may join the two parts with a backslash on Windows, and replacing it keeps
		// URLs and paths in one form. If b is rooted, Path.Combine returns b alone.
		string result = Path.Combine(a, b);
		return result.Replace("\\", "/");
	}

	/// <summary>
	/// 相対パスが保存先ベースパスの中を指しているかどうか
	/// </summary>
	/// <param name="relativePath">ファイルの相対パス</param>
	/// <returns>ベースパスの中ならtrue</returns>
	private bool IsInsideBasePath(string relativePath) {
		// Empty and rooted paths are rejected first, because Path.Combine would return a rooted
		// path unchanged.
		if (string.IsNullOrEmpty(relativePath) || Path.IsPathRooted(relativePath)) {
			return false;
		}
		try {
			// Both paths are resolved to absolute form with forward slashes. The trailing slash on
			// the base stops a sibling such as ExternalSoundsX from passing the prefix test, and
			// "../x" resolves above the base and fails. Any exception during resolution counts as
			// outside.
			string basePath = Path.GetFullPath(string.IsNullOrEmpty(m_BaseLocalPath) ? "." : m_BaseLocalPath).Replace("\\", "/").TrimEnd('/') + "/";
			string fullPath = Path.GetFullPath(CombinePath(m_BaseLocalPath, relativePath)).Replace("\\", "/");
			return fullPath.StartsWith(basePath, StringComparison.Ordinal);
		} catch (Exception) {
			return false;
		}
	}
	#endregion
}
