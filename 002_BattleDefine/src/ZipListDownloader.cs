/*
 * Fetches "ziplist.json" from the zip base URL into Archive/jsons, where
 * ZipDownloader.SetDownloadList reads it. Init must wire a CommonDownloader first. Run queues a
 * single request and stores the finish callback, and OnFinished passes null on success or the
 * downloader's error code on failure. Progress and per-request callbacks do nothing here.
 */
using System;
using System.IO;
using UnityEngine;
public class ZipListDownloader : MonoBehaviour, ICommonDownloader
{
    CommonDownloader m_CommonDownloader;
    Action<string> m_CallbackFinished;

    private BaseDebug m_Debug;

    //=============== プロパティ ===============
    //=============== Unity組み込み関数 ===============
    //=============== パブリック関数(カスタム) ===============

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Init(CommonDownloader commonDownloader)
    {
        m_Debug = new BaseDebug();

        m_CommonDownloader = commonDownloader;
        m_CommonDownloader.Init(this);
    }
    /// <summary>
    /// ダウンロードの実行処理
    /// </summary>
    public void Run(Action<string> callbackFinished)
    {
        var fileName = "ziplist.json";

        string url = AssetBundleConst.GetAssetZipBaseUrl() + AssetBundleConst._CHAR_URL_SEPARATOR + fileName;
        string path = LocalFileManager.getFilePath("Archive/jsons");
        string filePath = Path.Combine(path, fileName);

        // This is the only request, so it uses index 0.
        m_CommonDownloader.AddRequestQueue(0, url, filePath);
        m_CommonDownloader.Run();

        m_CallbackFinished = callbackFinished;
    }
    /// <summary>
    /// リトライ処理
    /// </summary>
    public void Retry()
    {
        // A retry reuses the callback stored by Run, so the result goes to the same caller.
        m_CommonDownloader.RetryAll();
        m_CommonDownloader.Run();
    }
    /// <summary>
    /// ダウンロード中の処理
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="progress">Progress.</param>
    public void OnWorkerDownloading(int index, float progress)
    {

    }
    /// <summary>
    /// ダウンロードに成功した時の処理
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="leftCount">Left count.</param>
    /// <param name="elapsedTime">Elapsed time.</param>
    public void OnWorkerSuccess(int index, int leftCount, float elapsedTime)
    {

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
        m_Debug.Log("ZipListDownloader >> Download Finished");
        m_Debug.Log("ZipListDownloader >> ErrorCount : " + errorCount);

        //ダウンロード失敗
        if (errorCount != 0)
        {
            // Any error passes the downloader's error code; null below means the list file was
            // downloaded.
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
}
