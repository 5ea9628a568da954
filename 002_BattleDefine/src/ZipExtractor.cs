/*
 * Unpacks each zip listed in the finished-download file that ZipDownloader writes. Callbacks must
 * be set before Run, which starts the CoRun coroutine. CoRun walks the list in order, checks free
 * storage for each archive, and extracts it on a worker thread while yielding frames. Each archive
 * is deleted after a successful extraction. The finished callback receives an error key and a
 * detail string, or two nulls on success; a storage shortfall ends the run early with its own key.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class ZipExtractor : MonoBehaviour
{
    /// <summary>
    /// Maximum attempts per archive for read or unpack failures.
    /// </summary>
    private const int _RETRY_UNPACK_MAX = 10;
    
    private Action<int,int> m_CallbackProgress;
    private Action<string,string> m_CallbackFinished;
    BaseDebug m_BaseDebug = new BaseDebug();
    
    private void Awake()
    {
        // Logging on m_BaseDebug is switched off, so the Log calls below normally print nothing.
        m_BaseDebug.on = false;
    }

    public void SetCallbackProgress(Action<int, int> callbackProgress)
    {
        m_CallbackProgress = callbackProgress;
    }
    public void SetCallbackFinished(Action<string, string> callbackFinished)
    {
        m_CallbackFinished = callbackFinished;
    }

    public void Run()
    {
        StartCoroutine( CoRun() );
    }

    /// <summary>
    /// 指定パスが基準フォルダ配下にあるかどうか
    /// </summary>
    private static bool IsInsideFolder(string baseFolder, string path)
    {
        string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder)
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(path);
        return fullPath.StartsWith(fullBase, StringComparison.Ordinal);
    }
    IEnumerator CoRun()
    {
        bool isErrorStatus = false; //例外が発生したかどうかフラグ。
        string isErrorInfo = string.Empty; //例外発生時のファイル名。
        
        //jsonを読み込む
        var cachedDownloadedListPath = Path.Combine(LocalFileManager.getFilePath("Archive/jsons"), "BaseAssetZipList.json");
        // The list read here is the finished-download list saved after each successful zip
        // download.
        string localDownloadList = KendamaFileUtil.ReadAllText(cachedDownloadedListPath);

        //リトライ回数
        int retryCntUnpack = _RETRY_UNPACK_MAX;
        //リトライ必要がどうか
        bool isRetryUnpack = false;

        //Hashtableリスト
        List<Hashtable> downLoadFinishedAssetZipList = AssetBundleConst.GetAssetListHashTable(localDownloadList);

        int maxCount = downLoadFinishedAssetZipList.Count;

        //進捗
        if (m_CallbackProgress != null)
        {
            // Reports 0 of the total before any archive is processed.
            m_CallbackProgress(0, maxCount);
        }

        for (int i = 0; i < maxCount; ++i)
        {
            bool isUnzipChk;

            //ファイル名（zip拡張子つき）
            string fileNameBase = downLoadFinishedAssetZipList[i]["fileName"] as string;
            // Entries store the name without its extension, so ".zip" is added here.
            string fileNameFull = fileNameBase + ".zip";

            string destinationPath = LocalFileManager.getFilePath("Archive");
            string sourcePath = LocalFileManager.getFilePath(Path.Combine("Archive", fileNameFull));
            // Archives whose name contains the external sound folder name are read from that
            // folder and extracted into it.
            if (fileNameFull.Contains(Adx2Const.EXTERNAL_SOUND_FOLDER_NAME))
            {
                sourcePath = LocalFileManager.getFilePath(Path.Combine(Adx2Const.EXTERNAL_SOUND_FOLDER_NAME, fileNameFull));
                destinationPath = LocalFileManager.getFilePath(Adx2Const.EXTERNAL_SOUND_FOLDER_NAME);
            }


            // Missing archives, such as ones already extracted and deleted by an earlier run
            // because the list is not changed, count as done. Paths outside the destination folder
            // are also skipped this way.
            if (!IsInsideFolder(destinationPath, sourcePath) || !File.Exists(sourcePath))
            {
                if (m_CallbackProgress != null)
                {
                    m_CallbackProgress(i + 1, maxCount);
                }
                continue;
            }

            FileInfo fileInfo = new FileInfo(sourcePath);



            // A positive result is the shortfall for the archive's size. It ends the whole run
            // immediately, and the closing callback below is not reached.
            long diffAmount = StorageUtil.GetMinusFromFreeSize(fileInfo.Length);

            if (diffAmount > 0)
            {
                var description = string.Format("解凍に必要な容量 : {0}", StorageUtil.GetStringConvert(diffAmount));
                

                if (m_CallbackFinished != null)
                {
                    m_CallbackFinished("errors.notenough.free.size", description);
                }
                yield break;

            }



            //---------------スレットでアンパック---------------
            isUnzipChk = false;
            // The attempt budget resets for each archive.
            retryCntUnpack = _RETRY_UNPACK_MAX;
            while (true)
            {
                isRetryUnpack = false;
                // Extraction runs on a separate thread so the coroutine can keep yielding frames.
                // The closure shares isUnzipChk, isRetryUnpack and retryCntUnpack with that
                // thread, and the coroutine reads them only after the thread has ended.
                System.Threading.Thread thread = new System.Threading.Thread(() =>
                {
                    m_BaseDebug.Log("File.Exists(" + sourcePath + ")");
                    if (File.Exists(sourcePath))
                    {
                        m_BaseDebug.Log("ZipUtil.Extract(" + sourcePath + "," + destinationPath + ")");
                        var result = ZipUtil.Extract(sourcePath, destinationPath);
                        switch (result)
                        {
                            case ZipUtil.eResponse.OK:
                                isUnzipChk = true;
                                break;
                            // Access and other errors are not retried; isUnzipChk stays false,
                            // the archive is kept and the whole run fails on this file.
                            case ZipUtil.eResponse.NG_ACCESS:
                            case ZipUtil.eResponse.NG_OTHER:
                                break;
                            case ZipUtil.eResponse.NG_READ:
                            case ZipUtil.eResponse.NG_UNPACK:
                                // With a budget of 10, the tenth read or unpack failure drops the
                                // counter to 0, so no retry is set and at most 10 attempts are
                                // made.
                                --retryCntUnpack;
                                if (0 < retryCntUnpack)
                                {
                                    isRetryUnpack = true;
                                }
                                break;
                        }
                        // The archive is deleted only after a successful extraction; a failed
                        // delete is only logged and still counts as success.
                        if (isUnzipChk)
                        {
                            try
                            {
                                m_BaseDebug.Log("File.Delete(" + sourcePath + ")");
                                File.Delete(sourcePath);
                            }
                            catch (IOException e)
                            {
                                m_BaseDebug.Log(e.Message);
                            }
                            catch (Exception e)
                            {
                                m_BaseDebug.Log(e.Message);
                            }
                        }
                    }
                    else
                    {
                        m_BaseDebug.Log("file not found![" + sourcePath + "]");
                    }
                });
                thread.Start();
                // Yields one frame at a time until the worker thread ends.
                while (thread.IsAlive)
                {
                    yield return true;
                }
                thread = null;

                // Progress is reported after every attempt, so the same i + 1 can repeat while an
                // archive is retried.
                if (m_CallbackProgress != null)
                {
                    m_CallbackProgress(i + 1, maxCount);
                }
                if (isRetryUnpack)
                {
                    isRetryUnpack = false;
                    new BaseDebug().Log("isRetryUnpack[" + retryCntUnpack + "]");
                    // Waits 0.05 seconds before starting a new thread for the same archive.
                    yield return new WaitForSeconds(0.05f);
                    continue;
                }
                else
                {
                    break;
                }
            }
            m_BaseDebug.Log("isUnzipChk[" + isUnzipChk + "]");
            // A failed archive stops the loop; later archives are not attempted, and its name
            // without ".zip" becomes the error detail.
            if (!isUnzipChk)
            {
                isErrorStatus = true;
                isErrorInfo = fileNameBase;
                break;
            }
        }

        // Two nulls mean every listed archive was extracted or skipped.
        if (m_CallbackFinished != null)
        {
            if (isErrorStatus)
            {
                m_CallbackFinished("errors.assetbundle.unzip",isErrorInfo);
            }
            else
            {
                m_CallbackFinished(null,null);
            }
        }
    }
}
