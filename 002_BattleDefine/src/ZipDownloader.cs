/*
 * Downloads the asset zip archives that the cached server list marks as new or changed.
 * SetDownloadList compares that list with the already-downloaded list by file name and hash and
 * splits entries into pending and finished. Init wires a CommonDownloader, then Run queues each
 * pending zip, and the downloader reports back through the ICommonDownloader methods. Each success
 * adds the entry to the finished list and rewrites that list to disk, so a later SetDownloadList
 * leaves out zips already fetched. Progress and the final result go out through the callbacks set
 * with SetCallbackProgress and SetCallbackFinished.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class ZipDownloader : MonoBehaviour, ICommonDownloader
{
    /// <summary>
    /// Started in Run and read in OnFinished to log the total elapsed seconds.
    /// </summary>
    System.Diagnostics.Stopwatch DownloadTimer = new System.Diagnostics.Stopwatch();

    /// <summary>
    /// Pending entries, each a Hashtable read here through its "fileName", "hash" and "fileSize"
    /// keys. The request index given to the downloader is the entry's position in this list.
    /// </summary>
    List<Hashtable> m_DownLoadAssetZipList;
    /// <summary>
    /// Entries treated as downloaded. After every success this list is written as
    /// BaseAssetZipList.json, which SetDownloadList and ZipExtractor read back.
    /// </summary>
    List<Hashtable> m_DownLoadFinishedAssetZipList;

    /// <summary>
    /// Holds one value per pending entry, including entries Run skips, so the downloader's request
    /// index can address it directly.
    /// </summary>
    List<float> m_DownloadProgressList;

    CommonDownloader m_CommonDownloader;

    Action<int, int> m_CallbackProgress;
    Action<string> m_CallbackFinished;

    /// <summary>
    /// Number of successful downloads in this run.
    /// </summary>
    int m_CurCount;
    /// <summary>
    /// Number of zips Run actually queued; skipped and rejected entries are not counted.
    /// </summary>
    int m_MaxCount;

    bool m_IsAllDownload;

    private BaseDebug m_Debug;

    //=============== プロパティ ===============
    //=============== Unity組み込み関数 ===============
    private void OnDestroy()
    {
        if(m_DownLoadAssetZipList != null)
        {
            m_DownLoadAssetZipList.Clear();
            m_DownLoadAssetZipList = null;
        }

        if(m_DownLoadFinishedAssetZipList != null)
        {
            m_DownLoadFinishedAssetZipList.Clear();
            m_DownLoadFinishedAssetZipList = null;
        }
    }
    //=============== パブリック関数(.NET準拠) ===============
    public float GetProgress()
    {
        // Adds up per-zip progress and divides by the queued count. With four queued zips at 1, 1,
        // 0.5 and 0, the result is 2.5 / 4 = 0.625; skipped entries stay at 0 and add nothing.
        float progress = 0.0f;
        for (int i = 0; i < m_DownloadProgressList.Count; ++i)
        {
            progress += m_DownloadProgressList[i];
        }
        return progress / m_MaxCount;
    }
    //=============== パブリック関数(カスタム) ===============

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Init(CommonDownloader commonDownloader)
    {
        m_Debug = new BaseDebug();

        m_CommonDownloader = commonDownloader;
        // Registers this object as the receiver of the downloader's per-request and finish
        // callbacks.
        m_CommonDownloader.Init(this);

		m_DownloadProgressList = new List<float>();

        m_CurCount = 0;
        m_MaxCount = 0;

        // Sub-folder zips are downloaded only when the stored value is 2, which is also the
        // default when nothing is stored.
        m_IsAllDownload = PlayerPrefsEx.GetInt(OutGameConst.flag_IsDownloadAll, 2) == 2;
    }

    /// <summary>
    /// 副フォルダに追加したzipファイルかどうか、フォルダ名で判定。
    /// </summary>
    /// <returns><c>true</c>, if sub file was ised, <c>false</c> otherwise.</returns>
    /// <param name="fileName">File name.</param>
    private bool IsSubFile(string fileName)
    {
        // Case-sensitive substring test on the whole name.
        if (fileName.Contains("SubExternalResources"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 指定パスが基準フォルダ配下にあるかどうか
    /// </summary>
    private static bool IsInsideFolder(string baseFolder, string path)
    {
        // Both paths are made absolute, and the base ends with exactly one separator, so a base of
        // "Archive" does not match a sibling such as "Archive2". An empty base falls back to the
        // current directory.
        string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder)
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(path);
        // Ordinal comparison, so case and culture are not folded.
        return fullPath.StartsWith(fullBase, StringComparison.Ordinal);
    }

    /// <summary>
    /// ダウンロードの実行処理
    /// </summary>
    public void Run()
    {
        DownloadTimer.Start();

        int index = 0;

        // i goes to the downloader as the request index so callbacks map back to this list; index
        // counts only the entries actually queued.
        for(int i=0; i<m_DownLoadAssetZipList.Count; ++i)
        {
            string fileName = m_DownLoadAssetZipList[i]["fileName"] as string;

            if (m_IsAllDownload == false)
            {
                // Unless all downloads are enabled, zips for the sub folder are left out.
                if (IsSubFile(fileName))
                {
                    continue;
                }
            }
            

            fileName = fileName + ".zip";
            string url = GetUrl(fileName);
            string downloadDstFilePath = LocalFileManager.getFilePath("Archive");
            // Names containing the external sound folder name are saved under that folder instead
            // of under Archive.
            if (fileName.Contains(Adx2Const.EXTERNAL_SOUND_FOLDER_NAME))
            {
                downloadDstFilePath = LocalFileManager.getFilePath(Adx2Const.EXTERNAL_SOUND_FOLDER_NAME);
            }
            string filePath = Path.Combine(downloadDstFilePath, fileName);
            // A name that resolves outside the target folder, such as one containing "../", is
            // logged and not queued.
            if (!IsInsideFolder(downloadDstFilePath, filePath))
            {
                m_Debug.Log("ZipDownloader >> invalid file name : " + fileName);
                continue;
            }

            m_CommonDownloader.AddRequestQueue(i, url, filePath);
            ++index;
        }
        m_CommonDownloader.Run();

        // With five entries, one sub-folder zip skipped and one name rejected, m_MaxCount is 3,
        // and GetProgress and the progress callback use that count.
        m_MaxCount = index;

        // Sends an initial report of the current count against the queued total.
        if (m_CallbackProgress != null)
        {
            m_CallbackProgress(m_CurCount, m_MaxCount);
        }

        // Reset to one 0 per pending entry so that downloader indices line up with
        // m_DownLoadAssetZipList.
        m_DownloadProgressList.Clear();
        for (int i = 0; i < m_DownLoadAssetZipList.Count; ++i)
        {
            m_DownloadProgressList.Add(0.0f);
        }
    }

    /// <summary>
    /// リトライ処理
    /// </summary>
    public void Retry()
    {
        // m_CurCount, m_MaxCount and the progress list are left unchanged, so progress continues
        // from the earlier run's values.
        m_CommonDownloader.RetryAll();
        m_CommonDownloader.Run();
    }
    /// <summary>
    /// URLを取得
    /// </summary>
    /// <returns>The URL.</returns>
    /// <param name="fileName">File name.</param>
    private string GetUrl(string fileName)
    {
        // The URL is the zip base URL, the separator and the file name including ".zip".
        string url = AssetBundleConst.GetAssetZipBaseUrl() + AssetBundleConst._CHAR_URL_SEPARATOR;
        return url + fileName;
    }
    /// <summary>
    /// 進捗コールバックを設定
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void SetCallbackProgress(Action<int, int> callback)
    {
        m_CallbackProgress = callback;
    }
    /// <summary>
    /// ダウンロード終了時のコールバックを設定
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void SetCallbackFinished(Action<string> callback)
    {
        m_CallbackFinished = callback;
    }
    /// <summary>
    /// ダウンロードリスト(ZipList)の、合計サイズを取得
    /// </summary>
    /// <returns>The total bytes zip list.</returns>
    public long GetTotalBytesZipList()
    {
        long totalSize = 0;
        for(int i=0; i<m_DownLoadAssetZipList.Count; ++i)
        {
            long size = 0;
            // TryParse leaves size at 0 when parsing fails, so an unreadable size adds nothing to
            // the total.
            long.TryParse(m_DownLoadAssetZipList[i]["fileSize"].ToString(), out size);
            totalSize += size;
        }
        return totalSize;
    }
    /// <summary>
    /// ダウンロードリスト(ZipList)のうち、副フォルダに追加したzipファイル以外のサイズを取得する。
    /// 初期プラグインサイズ算出用。
    /// </summary>
    /// <returns></returns>
    public long GetMainBytesZipList()
    {
        // Works like GetTotalBytesZipList but leaves out sub-folder zips, whatever m_IsAllDownload
        // is set to.
        long totalSize = 0;
        for (int i=0; i<m_DownLoadAssetZipList.Count; ++i)
        {
            string fileName = m_DownLoadAssetZipList[i]["fileName"] as string;
            if (IsSubFile(fileName))
            {
                continue;
            }

            long size = 0;
            long.TryParse(m_DownLoadAssetZipList[i]["fileSize"].ToString(), out size);
            totalSize += size;
        }
        return totalSize;
    }



    /// <summary>
    /// すでにダウンロードされているZipリストを設定
    /// </summary>
    public void SetDownloadList()
    {
        // ziplist.json is the file that ZipListDownloader saves to this same folder;
        // BaseAssetZipList.json is the finished list that OnWorkerSuccess writes.
        var cachedDownloadedListPath = Path.Combine(LocalFileManager.getFilePath("Archive/jsons"), "ziplist.json");
        var cachedDownloadedListPathOldjson = Path.Combine(LocalFileManager.getFilePath("Archive/jsons"), "BaseAssetZipList.json");

        // File.ReadAllText throws if ziplist.json does not exist, so the list download must have
        // succeeded first.
        string localFileText = File.ReadAllText(cachedDownloadedListPath);
        string localAssetListJsonText = KendamaFileUtil.ReadAllText(cachedDownloadedListPathOldjson);

        m_DownLoadAssetZipList = new List<Hashtable>();
        m_DownLoadFinishedAssetZipList = new List<Hashtable>();

        // With no finished list on disk, every server entry is pending.
        if (string.IsNullOrEmpty(localAssetListJsonText))
        {
            m_DownLoadAssetZipList = AssetBundleConst.GetAssetListHashTable(localFileText);
        }
        else
        {
            List<Hashtable> serverAssetZip = AssetBundleConst.GetAssetListHashTable(localFileText);
            List<Hashtable> localAssetZip = AssetBundleConst.GetAssetListHashTable(localAssetListJsonText);
            // Each server entry is matched to a local entry by name: a different hash makes it
            // pending, the same hash makes it finished, and no match makes it pending. Server
            // {a:h1, b:h2, c:h3} against local {a:h1, b:h9} gives a finished, b and c pending.
            for (int i=0; i<serverAssetZip.Count; ++i)
            {
                bool isFind = false;

                string sFileName = serverAssetZip[i]["fileName"] as string;
                string sHash = serverAssetZip[i]["hash"] as string;

                for (int j=0; j<localAssetZip.Count; ++j)
                {
                    string lFileName = localAssetZip[j]["fileName"] as string;
                    string lHash = localAssetZip[j]["hash"] as string;

                    // Only the first local entry with the same name is used; local entries missing
                    // from the server list never reach the finished list.
                    if(sFileName.CompareTo(lFileName) == 0)
                    {
                        isFind = true;
                        if (sHash.CompareTo(lHash) != 0)
                        {
                            m_DownLoadAssetZipList.Add(serverAssetZip[i]);
                        }
                        else
                        {
                            m_DownLoadFinishedAssetZipList.Add(localAssetZip[j]);
                        }
                        break;
                    }
                }

                if(isFind == false)
                {
                    m_DownLoadAssetZipList.Add(serverAssetZip[i]);
                }
            }
        }
    }


    /// <summary>
    /// ダウンロード中の処理
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="progress">Progress.</param>
    public void OnWorkerDownloading(int index, float progress)
    {
        // Only rising values are stored, so a lower report cannot move a zip's progress back.
        if (m_DownloadProgressList[index] <= progress)
        {
            m_DownloadProgressList[index] = progress;
        }
    }
    /// <summary>
    /// ダウンロードに成功した時の処理
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="leftCount">Left count.</param>
    /// <param name="elapsedTime">Elapsed time.</param>
    public void OnWorkerSuccess(int index, int leftCount, float elapsedTime)
    {
        // index is the entry's position in m_DownLoadAssetZipList, as passed to AddRequestQueue in
        // Run.
        m_DownloadProgressList[index] = 1f;

        var fileName = m_DownLoadAssetZipList[index]["fileName"] as string;
        fileName = fileName + ".zip";

        m_Debug.Log("ZipDownloader >> OnWorkerSuccess");
        m_Debug.Log("ZipDownloader >> FileName : " + fileName);
        m_Debug.Log("ZipDownloader >> ElapsedTime : " + elapsedTime);

        // The whole finished list is rewritten after each success, so the file on disk stays
        // current if the run stops partway.
        m_DownLoadFinishedAssetZipList.Add(m_DownLoadAssetZipList[index]);

        string path = LocalFileManager.getFilePath("Archive/jsons");
        string filePath = Path.Combine(path, "BaseAssetZipList.json");
        KendamaFileUtil.WriteAllText(filePath, JSONUtil.Stringify(m_DownLoadFinishedAssetZipList));

        ++m_CurCount;
        if (m_CallbackProgress != null)
        {
            m_CallbackProgress(m_CurCount, m_MaxCount);
        }
    }
    /// <summary>
    /// ダウンロードに失敗した時の処理
    /// </summary>
    /// <param name="errorCode">Error code.</param>
    public void OnWorkerError(string errorCode)
    {

    }
    /// <summary>
    /// ダウンロード終了時の処理
    /// </summary>
    /// <param name="errorCount">Error count.</param>
    public void OnFinished(int errorCount)
    {
        m_Debug.Log("ZipDownloader >> OnFinished");
        m_Debug.Log("ZipDownloader >> ErrorCount : " + errorCount);
        m_Debug.Log("ZipDownloader >> TotalElapsedTime : " + (DownloadTimer.Elapsed.TotalSeconds).ToString("F3"));
        // The elapsed time is logged before Stop, so the logged value covers the whole run up to
        // this call.
        DownloadTimer.Stop();

        //ダウンロード失敗
        if (errorCount != 0)
        {
            // A non-zero error count passes the downloader's error code; success passes null, so
            // callers read null as success.
            if (m_CallbackFinished != null)
            {
                m_CallbackFinished(m_CommonDownloader.GetErrorCode());
            }
        }
        //ダウンロード成功
        else
        {
            if (m_CallbackFinished != null)
            {
                m_CallbackFinished(null);
            }
        }
    }
    /// <summary>
    /// ダウンロードリスト(ZipList)から、指定ファイルを除外する
    /// </summary>
    /// <param name="fileNameTarget">File name.</param>
    public void ExcludeFileFromDownloadList(string fileNameTarget)
    {
        // Rebuilds the finished list from the file on disk rather than from memory, drops entries
        // whose name matches exactly (names are stored without ".zip"), and writes the result
        // back. A later SetDownloadList then treats that zip as pending again.
        m_Debug.Log(string.Format("ExcludeFileFromDownloadList[{0}]", fileNameTarget));


        string path = LocalFileManager.getFilePath("Archive/jsons");
        string filePath = Path.Combine(path, "BaseAssetZipList.json");
        string stringJonStr = KendamaFileUtil.ReadAllText(filePath);


        // The in-memory finished list is replaced below by the filtered contents of this file.
        List<Hashtable> downloadedAssetList = AssetBundleConst.GetAssetListHashTable(stringJonStr);


        if(m_DownLoadFinishedAssetZipList != null)
        {
            m_DownLoadFinishedAssetZipList.Clear();
        }
        else
        {
            m_DownLoadFinishedAssetZipList = new List<Hashtable>();
        }


        for (int i = 0; i < downloadedAssetList.Count; ++i)
        {
            var fileName = downloadedAssetList[i]["fileName"] as string;

            //一致していたら
            if(fileNameTarget.CompareTo(fileName) == 0)
            {
                continue;
            }

            m_DownLoadFinishedAssetZipList.Add(downloadedAssetList[i]);
        }


        // The file keeps every entry except the excluded name.
        KendamaFileUtil.WriteAllText(filePath, JSONUtil.Stringify(m_DownLoadFinishedAssetZipList));
    }
}
