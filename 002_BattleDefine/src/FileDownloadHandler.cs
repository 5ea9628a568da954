/*
 * Streams a UnityWebRequest download to a file, tracking bytes received, progress, a free-space
 * error and the time since data last arrived. The constructor creates or truncates the file.
 * ReceiveContentLength checks storage before any data arrives, and on a shortage ReceiveData
 * returns false, which stops the download. Close flushes and closes the file only once, whether
 * CompleteContent or the caller invokes it.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;


internal class FileDownloadHandler : DownloadHandlerScript
{
    private FileStream m_FileStream = null;

    private int m_Offset;
    private int m_Length;
    private string m_ErrorCode;
    private bool m_IsClose;

    private float m_ReceiveTime;

    public FileDownloadHandler( string path, byte[] buffer ) : base( buffer )
    {
        m_Offset     = 0;
        m_Length     = 0;
        m_ErrorCode  = string.Empty;
        m_IsClose    = false;

        // The receive time starts at construction, so IsTimeOut also covers a server that never
        // responds.
        m_ReceiveTime = Time.realtimeSinceStartup;

        m_FileStream = new FileStream( path, System.IO.FileMode.Create, FileAccess.Write );

    }

    protected override bool ReceiveData(byte[] data, int dataLength)
    {
        // Returning false here makes UnityWebRequest abort the transfer.
        if ("errors.notenough.free.size".CompareTo( m_ErrorCode ) == 0)
        {
            return false;
        }

        m_ReceiveTime = Time.realtimeSinceStartup;

        m_FileStream.Write(data, 0, dataLength);
        m_Offset += dataLength;

        return true;
    }

    protected override void CompleteContent()
    {
        Close();
    }

    protected override void ReceiveContentLength(int contentLength)
    {
        m_ReceiveTime = Time.realtimeSinceStartup;
        m_Length      = contentLength;

        // A positive result means the content is larger than the free storage.
        long lMinusFreeSize = StorageUtil.GetMinusFromFreeSize( m_Length );
        if( 0 < lMinusFreeSize )
        {
            m_ErrorCode   = "errors.notenough.free.size";
        }
    }

    public float GetProgress()
    {
        if (m_Length == 0)
        {
            return 0.0f;
        }
        // Example: 512 of 2048 bytes gives 0.25. The result is 0 while the length is unknown.
        return (float)m_Offset / (float)m_Length;
    }

    public string GetErrorCode()
    {
        return m_ErrorCode;
    }

    public bool IsTimeOut( float timeOutSec )
    {
        // Measures the time since construction or since the last length or data callback.
        return Time.realtimeSinceStartup - m_ReceiveTime >= timeOutSec;
    }

    /// <summary>
    /// 書き込み用ｆの終了。
    /// </summary>
    public void Close()
    {
        // The flag makes repeated calls do nothing after the first.
        if (m_IsClose == false)
        {
            m_FileStream.Flush();
            m_FileStream.Close();

            m_IsClose = true;
        }
    }
}
